/*
 * Validates the settings form's input, writes it into the shared libUcfeSettings object and saves
 * it, installing or removing the background service instances along the way. ValidateSettings
 * parses each field in a fixed order and stops at the first bad value with a message box. Only
 * after every check passes, including the panel, certificate and Master Configurator password
 * checks, does it copy most values into libUcfeSettings, let caeRangesPanel and
 * certificateSelector add theirs, and then call SaveToConfiguration and AppConfig.Save.
 * ConfigureService, called partway through that chain, probes for the service and uses
 * CreateInstaller to add or remove two instances. The remaining helpers build a reusable project
 * installer and turn authentication schemes and QR image formats into integer codes.
 */
using System.Windows.Forms;
using Cylarix.LibUcfe;
using System;
using System.Collections;
using System.Configuration.Install;
using System.ServiceProcess;
using Trx.Exceptions;
using System.Text;
using ServiceController = ServiceControlManager.ServiceController;

namespace CfeInbox
{
    partial class SettingsForm : Form
    {
        /// <summary>
        /// Returns true only when every field parses and the settings were saved. Each failing
        /// check shows its own message and returns false at once, so later fields are left
        /// unchecked. Most writes to libUcfeSettings wait until all checks pass, so a rejected form
        /// leaves that object mostly untouched. The MySQL connection string and whatever
        /// ConfigureService does are the exceptions.
        /// </summary>
        bool ValidateSettings()
        {
            // An empty Terminals value is only a warning: answering Yes goes on with validation,
            // and answering No aborts without saving.
            if (string.IsNullOrEmpty(libUcfeSettings.Terminals))
            {
                DialogResult dg = MessageBox.Show("Falta parámetro en archivo maestro. No hay equipos definidos (Terminals).\r\nSi no realiza configuración no estará disponible el servicio.\r\n\r\n¿Desea continuar?", "Falta configuración", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dg == DialogResult.No)
                    return false;
            }

            //HOST UCFE
            if (string.IsNullOrEmpty(ucfeHostTextBox.Text.Trim()))
            {
                DialogResult ds = MessageBox.Show("Falta ingresar UCFE HOST.", "Validando datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            int intPuerto;
            if (!int.TryParse(ucfePortTextBox.Text.Trim(), out intPuerto))
            {
                // A non-numeric port is accepted only when ucfeHostIsWsInboxCheck is checked (saved as
                // HostUcfeEsBandejaWebService). intPuerto then stays 0, and that 0 is stored in
                // PuertoUcfe.
                if (!ucfeHostIsWsInboxCheck.Checked)
                {
                    DialogResult ds = MessageBox.Show("Falta ingresar UCFE Puerto.", "Validando datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            // Only emptiness is checked for the working folder and the DGI publication URL; the
            // path or URL format is not examined.
            if (string.IsNullOrEmpty(workingFolderTextBox.Text.Trim()))
            {
                DialogResult ds = MessageBox.Show("Falta ingresar Carpeta de Trabajo.", "Validando datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (string.IsNullOrEmpty(dgiPublicationUrlTextBox.Text.Trim()))
            {
                MessageBox.Show("Falta ingresar URL de publicación DGI.", "Validando datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Installs the service instances when acceptLicenseCheck is checked and removes them
            // when it is unchecked. It runs before the remaining fields are parsed, so a later
            // validation failure does not undo the install or removal. On failure it clears
            // acceptLicenseCheck itself.
            if (!ConfigureService(acceptLicenseCheck.Checked))
                return false;

            int intPuertoEscucha;
            if (!int.TryParse(listeningPortTextBox.Text.Trim(), out intPuertoEscucha))
            {
                DialogResult ds = MessageBox.Show("Falta ingresar puerto de escucha.", "Validando datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            int intSqlInboxDatabaseReadPollInMs;
            if (!int.TryParse(sqlInboxPollTextBox.Text.Trim(), out intSqlInboxDatabaseReadPollInMs))
            {
                DialogResult ds = MessageBox.Show("Falta ingresar polling buzón elect.", "Validando datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // The SQL Server connection string is not read from a text box here. It must already
            // be in libUcfeSettings, set elsewhere through the icon the message refers to.
            if (sqlInboxCheck.Checked && string.IsNullOrEmpty(libUcfeSettings.SqlInboxConnectionString))
            {
                MessageBox.Show("Por favor clic en el ícono para configurar la Cadena de Conexión de SQL Server.", "Validando datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            int intMySqlInboxDatabaseReadPollInMs;
            if (!int.TryParse(mySqlInboxPollTextBox.Text.Trim(), out intMySqlInboxDatabaseReadPollInMs))
            {
                DialogResult ds = MessageBox.Show("Falta ingresar polling buzón elect.", "Validando datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Unlike the other fields, the MySQL connection string is copied into libUcfeSettings
            // before validation finishes, so it stays assigned even if this check or a later one
            // returns false.
            libUcfeSettings.MySqlInboxConnectionString = mySqlInboxConnectionTextBox.Text;
            if (mySqlInboxCheck.Checked && string.IsNullOrEmpty(libUcfeSettings.MySqlInboxConnectionString))
            {
                DialogResult ds = MessageBox.Show("Por favor clic en el ícono para configurar la Cadena de Conexión de MySql.", "Validando datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            int intPuertoPos2000;
            if (!int.TryParse(pos2000ListeningPortTextBox.Text.Trim(), out intPuertoPos2000))
            {
                DialogResult ds = MessageBox.Show("Falta ingresar puerto de escucha Pos2000.", "Validando datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            int intIntervaloEnvioReportesEstado;
            if (!int.TryParse(statusReportIntervalTextBox.Text.Trim(), out intIntervaloEnvioReportesEstado))
            {
                DialogResult ds = MessageBox.Show("Falta ingresar Intervalo velorio reportes estado.", "Validando datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            
            int intReenvioCfesPendPaginas;
            // These parse checks reject any non-integer text, including empty text. Zero and
            // negative numbers are accepted here, unlike in the day and log checks further down.
            if (!int.TryParse(pendingCfeIntervalTextBox.Text.Trim(), out intReenvioCfesPendPaginas))
            {
                DialogResult ds = MessageBox.Show("Falta ingresar Reenvio CFEs paginas.", "Validando datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            int intRangosCaeIntervaloChequeoEnMinutos;
            if (!int.TryParse(caeRangeCheckIntervalTextBox.Text.Trim(), out intRangosCaeIntervaloChequeoEnMinutos))
            {
                MessageBox.Show("Falta ingresar intervalo revisión rangos CAE.", "Validando datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            int intTimeOutEnvioCfeUsuario;
            if (!int.TryParse(userSendTimeoutTextBox.Text.Trim(), out intTimeOutEnvioCfeUsuario))
            {
                DialogResult ds = MessageBox.Show("Falta ingresar tiempo inactividad sesión.", "Validando datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            int intTimeOutEnvioCfeCola;
            if (!int.TryParse(queueSendTimeoutTextBox.Text.Trim(), out intTimeOutEnvioCfeCola))
            {
                MessageBox.Show("Falta ingresar tiempo entre envíos en lote.", "Validando datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // The CAE ranges panel and the certificate selector check their own controls; no
            // message is shown here when either returns false.
            if (!caeRangesPanel.IsInputValid())
                return false;

            if (!certificateSelector.Validate())
                return false;

            // Si hay clave en la base de datos, obligo a teclearla para vencer el cache.
            // Si no hago esto, puedo guardar el config cuando el master.config no tiene clave
            // y aún sigue en cache
            string sConnectionString = ConnectionStringHelper.SelectSystemConfigString(AppConfig.Settings.ConnectionString);
            // The password prompt appears only when a system config connection string is found.
            // Cancelling the dialog returns false with no message, and a wrong password shows a
            // warning and also returns false; in both cases nothing is saved.
            if (!string.IsNullOrEmpty(sConnectionString))
            {
                using (PasswordDialog frm = new PasswordDialog("Por favor ingrese la clave de Master Configurator."))
                {
                    if (frm.ShowDialog(this) == DialogResult.OK)
                    {
                        if (settingsContext.GetPassword(sConnectionString) != frm.Password)
                        {
                            DialogResult ds = MessageBox.Show("Clave equivocada. No se guardó el config file.", "Master Configuration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                    else
                        return false;
                }
            }

            int intPrintingTimeout;
            if (!int.TryParse(printingTimeoutTextBox.Text.Trim(), out intPrintingTimeout))
            {
                DialogResult ds = MessageBox.Show("Falta ingresar timeout del servicio de impresión.", "Validando datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            int intBorradoCantidadDiasCfesParaBorrar;
            // Zero is rejected along with non-numeric text, so "0" fails and "15" passes. The same
            // rule applies to the next four fields.
            if (!int.TryParse(depurationCfeDaysTextBox.Text.Trim(), out intBorradoCantidadDiasCfesParaBorrar) || intBorradoCantidadDiasCfesParaBorrar == 0)
            {
                DialogResult ds = MessageBox.Show("Falta ingresar cantidad de días\r\npara borrar CFEs.", "Validando datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            int intBorradoCantidadDiasFileParaBorrar;
            if (!int.TryParse(depurationCfeFileWeeksTextBox.Text.Trim(), out intBorradoCantidadDiasFileParaBorrar) || intBorradoCantidadDiasFileParaBorrar == 0)
            {
                DialogResult ds = MessageBox.Show("Falta ingresar cantidad de días\r\npara borrar en Carpetas Temporales.", "Validando datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            int intBorradoCantidadDiasXmlParaBorrar;
            if (!int.TryParse(depurationXmlDaysTextBox.Text.Trim(), out intBorradoCantidadDiasXmlParaBorrar) || intBorradoCantidadDiasXmlParaBorrar == 0)
            {
                DialogResult ds = MessageBox.Show("Falta ingresar cantidad de días\r\npara borrar XMLs.", "Validando datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            int intMaxLogs;
            if (!int.TryParse(maxLogsTextBox.Text.Trim(), out intMaxLogs) || intMaxLogs == 0)
            {
                DialogResult ds = MessageBox.Show("Falta ingresar cantidad máxima de log files.", "Validando datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            int intSizeLogs;
            if (!int.TryParse(sizeLogsTextBox.Text.Trim(), out intSizeLogs) || intSizeLogs == 0)
            {
                DialogResult ds = MessageBox.Show("Falta ingresar tamaño máximo de log files.", "Validando datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Every check has passed from here on, so values are copied from the controls into
            // libUcfeSettings. The integers parsed above are reused rather than parsed again.
            libUcfeSettings.ListeningPort = intPuertoEscucha;
            libUcfeSettings.ListeningInterface = listeningInterfaceTextBox.Text;
            libUcfeSettings.EnableFileInbox = enableLoggingCheck.Checked;
            libUcfeSettings.FileInboxWorkingFolder = fileInboxFolderTextBox.Text;
            libUcfeSettings.FileInboxRequestFolderName = requestFolderTextBox.Text;
            libUcfeSettings.FileInboxResponseFolderName = responseFolderTextBox.Text;
            libUcfeSettings.FileInboxTemporaryFolderName = temporaryFolderTextBox.Text;
            libUcfeSettings.FileInboxErrorFolderName = errorFolderTextBox.Text;
            libUcfeSettings.FileInboxRequestWildcard = requestWildcardTextBox.Text;
            libUcfeSettings.FileInboxUseIncomingCfeInTxtFormat = fileInboxTxtCheck.Checked;
            libUcfeSettings.FileInboxPassthrough = fileInboxPassthroughCheck.Checked;

            libUcfeSettings.EnableSqlServerInbox = sqlInboxCheck.Checked;
            libUcfeSettings.SqlInboxDatabaseReadPollInMs = intSqlInboxDatabaseReadPollInMs;
            libUcfeSettings.SqlInboxUseIncomingCfeInTxtFormat = sqlInboxTxtCheck.Checked;
            libUcfeSettings.SqlInboxPassthrough = sqlInboxPassthroughCheck.Checked;

            libUcfeSettings.EnableWsInbox = wsInboxCheck.Checked;
            libUcfeSettings.WsInboxUrl = wsInboxUrlTextBox.Text;
            libUcfeSettings.WsInboxUseIncomingCfeInTxtFormat = wsInboxTxtCheck.Checked;
            libUcfeSettings.WsInboxPassthrough = wsInboxPassthroughCheck.Checked;
            libUcfeSettings.WsInboxCompatibilityLtGt = wsInboxLtGtCheck.Checked;

            libUcfeSettings.EnableMySqlInbox = mySqlInboxCheck.Checked;
            libUcfeSettings.MySqlInboxDatabaseReadPollInMs = intMySqlInboxDatabaseReadPollInMs;
            libUcfeSettings.MySqlInboxUseIncomingCfeInTxtFormat = mySqlInboxTxtCheck.Checked;
            libUcfeSettings.MySqlInboxPassthrough = mySqlInboxPassthroughCheck.Checked;

            libUcfeSettings.Pos2000ListeningPort = intPuertoPos2000;
            libUcfeSettings.Pos2000ListeningInterface = pos2000ListeningInterfaceTextBox.Text;

            libUcfeSettings.EnablePrinting = acceptLicenseCheck.Checked;
            libUcfeSettings.PrintingServiceDir1 = printingDir1TextBox.Text;
            libUcfeSettings.PrintingServiceDir2 = versionTextBox.Text;

            libUcfeSettings.HostUcfe = ucfeHostTextBox.Text;
            libUcfeSettings.HostUcfeEsBandejaWebService = ucfeHostIsWsInboxCheck.Checked;
            // intPuerto is 0 here when the port text was not numeric and the web service inbox
            // option let it through.
            libUcfeSettings.PuertoUcfe = intPuerto;
            libUcfeSettings.CarpetaDeTrabajo = workingFolderTextBox.Text;
            libUcfeSettings.UrlPublicacionDgi = dgiPublicationUrlTextBox.Text;

            libUcfeSettings.IntervaloReporteEstado = intIntervaloEnvioReportesEstado;
            libUcfeSettings.IntervaloProcesamientoCfePendientes = intReenvioCfesPendPaginas;
            libUcfeSettings.RangosCaeIntervaloChequeo = intRangosCaeIntervaloChequeoEnMinutos;
            libUcfeSettings.TimeOutEnvioCfeUsuario = intTimeOutEnvioCfeUsuario;
            libUcfeSettings.TimeOutEnvioCfeCola = intTimeOutEnvioCfeCola;
            // Always set to true, whatever the form shows.
            libUcfeSettings.GuardarCopiaXmlEnFileSystem = true;
            libUcfeSettings.PrintingTimeout = intPrintingTimeout;
            libUcfeSettings.EnableDepuration = depurationCheck.Checked;
            libUcfeSettings.DepurationCfeDays = intBorradoCantidadDiasCfesParaBorrar;
            libUcfeSettings.DepurationCfeFileWeeks = intBorradoCantidadDiasFileParaBorrar;
            libUcfeSettings.DepurationXmlDays = intBorradoCantidadDiasXmlParaBorrar;
            libUcfeSettings.MaxLogs = intMaxLogs;
            libUcfeSettings.SizeLogs = intSizeLogs;

            // Times are stored as four-digit HHmm strings, so a picker value of 9:05 gives "09" +
            // "05" = "0905"; seconds are dropped.
            libUcfeSettings.UpdateTimeFrom = fromTimePicker.Value.Hour.ToString().PadLeft(2, '0') + fromTimePicker.Value.Minute.ToString().PadLeft(2, '0');
            libUcfeSettings.UpdateTimeTo = untilTimePicker.Value.Hour.ToString().PadLeft(2, '0') + untilTimePicker.Value.Minute.ToString().PadLeft(2, '0');

            // The panel and the selector write their own values into the same settings object
            // before it is saved, so these two calls must stay ahead of SaveToConfiguration.
            caeRangesPanel.SaveSettings(libUcfeSettings);
            certificateSelector.SaveSettings(libUcfeSettings);

            // Saving happens only at this point, after all checks and all writes to
            // libUcfeSettings have succeeded.
            SaveToConfiguration();
            AppConfig.Save();

            // Once the settings are saved, Cancel is disabled; the method still returns true to
            // its caller.
            cancelButton.Enabled = false;

            return true;
        }

        /// <summary>
        /// Builds an installer for one named service instance that runs under the given account.
        /// Each call gets a fresh InstallContext whose only parameter is assemblypath.
        /// ConfigureService passes a null user and password when uninstalling.
        /// </summary>
        ServiceInstaller2 CreateInstaller(string userName, string password, string serviceName)
        {
            ServiceInstaller2 ret = new ServiceInstaller2(serviceName, userName, password)
            {
                Context = new System.Configuration.Install.InstallContext()
            };
            // The service binary is resolved against the folder of this executable, not the
            // current working directory, so the form can be started from any directory.
            ret.Context.Parameters.Add("assemblypath", System.IO.Path.Combine(Application.StartupPath, "LibUcfeService.exe"));
            ret.ServiceName = serviceName;            
            return ret;
        }

        /// <summary>
        /// Brings the installed state of the service in line with instalarServicio and returns
        /// whether that worked. Any exception the inner probe does not absorb lands in the outer
        /// catch, including the one thrown for a cancelled setup dialog. That catch unchecks
        /// acceptLicenseCheck, turns printing off, shows the exception message and returns false.
        /// </summary>
        bool ConfigureService(bool instalarServicio)
        {
            try
            {
                try
                {
                    // Checks whether a service named "LibUcfe WCF interface" exists by reading
                    // DisplayName. If it exists and install was requested, nothing more is done.
                    // If it exists and removal was requested, control falls through to the
                    // uninstall loop.
                    ServiceController sc = new ServiceController("LibUcfe WCF interface");
                    string displayName = sc.DisplayName;
                    if (instalarServicio)
                    {
                        // OK, existe y quiero instalar
                        return true;
                    }
                }
                catch (Exception e)
                {
                    // An ArgumentException or InvalidOperationException from the probe is taken to
                    // mean the service is absent. Any other exception is rethrown to the outer
                    // catch.
                    if (e is ArgumentException || e is InvalidOperationException)
                    {
                        // OK
                        if (!instalarServicio)
                        {
                            // Estoy desinstalando, pero el servicio no existe, así que no es error.
                            return true;
                        }
                    }
                    else
                        // siga el flujo que ésto es un error.
                        throw;
                }

                // Reached when the service is absent and install was requested, or when it is
                // present and removal was requested.
                if (instalarServicio)
                {
                    ServiceSetupDialog frm = new ServiceSetupDialog();
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        // Two instances, Instance1 and Instance2, are installed, both with the
                        // account and password from the setup dialog. Each call to Install gets
                        // its own new Hashtable.
                        for (int i = 1; i <= 2; i++)
                        {
                            // Servicio NO instalado, pero quiero instalar.
                            ServiceInstaller2 spi = CreateInstaller(frm.LogOnAsUser, frm.Clave, "Instance" + i);
                            Hashtable myDict = new Hashtable();
                            spi.Install(myDict);
                        }
                    }
                    else
                    {
                        // Throwing here sends a cancelled dialog through the outer catch, so the
                        // user sees this message and the license check is cleared.
                        throw new Exception("Debe ingresar clave de servicio para poder instalarlo.");
                    }
                }
                else
                {
                    // Removes both instances by name, passing null to Uninstall.
                    for (int i = 1; i <= 2; i++)
                    {
                        ServiceInstaller2 spi = CreateInstaller(null, null, "Instance" + i);
                        spi.Uninstall(null);
                    }
                }

                Cursor = Cursors.Default;
                return true;
            }
            catch (Exception ex)
            {
                // On any failure the license check is cleared and printing is turned off through
                // SetPrintingEnabled before the error is shown.
                acceptLicenseCheck.Checked = false;
                SetPrintingEnabled(false);

                StringBuilder sb = new StringBuilder();
                sb.Append(ex.Message);
                // Only one level of InnerException is added: for an outer message A that wraps B,
                // the box shows A, a newline, then B.
                if (ex.InnerException != null)
                {
                    sb.Append(Environment.NewLine);
                    sb.Append(ex.InnerException.Message);
                }
                MessageBox.Show(
                    sb.ToString(),
                    "LibUcfe WCF Interface configuration",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                this.Cursor = Cursors.Default;
                return false;
            }
        }

        private void OnSaveClick(object sender, EventArgs e)
        {
            // The boolean result is ignored. Success or failure reaches the user only through the
            // message boxes and the disabled Cancel button.
            ValidateSettings();
        }

        void EnsureProjectInstaller()
        {
            // The installer is created once and reused. Its assembly path is taken from the entry
            // assembly's location, while CreateInstaller uses the application's startup folder.
            if (installer == null)
            {
                // installer is shared form state: the first call builds it, and later calls leave
                // it as it is.
                installer = new ProjectInstaller();
                installer.Context = new System.Configuration.Install.InstallContext();
                installer.Context.Parameters.Add("assemblypath", System.Reflection.Assembly.GetEntryAssembly().Location);
            }
        }

        int GetAuthenticationCode(System.Net.AuthenticationSchemes? authentication)
        {
            // Maps a single authentication scheme, or null, to a fixed integer code; for example,
            // Basic gives 5 and null gives 0. AuthenticationSchemes is a flags enum, so a combined
            // value such as Basic | Digest matches no case and throws BugException.
            switch (authentication)
            {
                case System.Net.AuthenticationSchemes.Anonymous:
                    return 6;
                case System.Net.AuthenticationSchemes.Basic:
                    return 5;
                case System.Net.AuthenticationSchemes.Digest:
                    return 2;
                case System.Net.AuthenticationSchemes.IntegratedWindowsAuthentication:
                    return 7;
                case System.Net.AuthenticationSchemes.Negotiate:
                    return 3;
                case System.Net.AuthenticationSchemes.None:
                    return 1;
                case System.Net.AuthenticationSchemes.Ntlm:
                    return 4;
                case null:
                    return 0;
                default:
                    throw new BugException();
            }
        }

        int GetQrImageFormatCode(QrImageFormat? format)
        {
            // A null format maps to 1, the same code as Jpeg, so null and Jpeg cannot be told
            // apart from the code.
            if (format == null)
                return 1;

            // Each listed format maps to a fixed code, for example Png to 2 and NoGenerar to 6.
            // Any other value throws BugException.
            switch (format)
            {
                case QrImageFormat.Bmp:
                    return 0;
                case QrImageFormat.Jpeg:
                    return 1;
                case QrImageFormat.Png:
                    return 2;
                case QrImageFormat.Gif:
                    return 3;
                case QrImageFormat.Tiff:
                    return 4;
                case QrImageFormat.Wmf:
                    return 5;
                case QrImageFormat.NoGenerar:
                    return 6;
                default:
                    throw new BugException();
            }
        }
    }
}
