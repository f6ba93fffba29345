/*
 * A Windows Forms dialog edits the settings held in UcfeInfo.Settings: the configuration and
 * schema directories, the proxy, Redis integration and the Windows service name; it also shows
 * license data. The constructor copies UcfeInfo.Settings into a local UcfeSettings instance. The
 * Load handler fills the controls from that copy and queries the Service Control Manager to decide
 * which install and uninstall buttons to enable. On save, ApplySettings writes the copy and the
 * current control values back, then UcfeInfo.SaveSettings persists them. The Save button's Enabled
 * state also serves as the pending-changes flag that Accept and Cancel check; service and printer
 * installs take effect immediately, independent of Save.
 */
using System;
using System.Windows.Forms;
using System.Configuration.Install;
using System.Configuration;
using System.IO;
using System.Collections;
using System.ServiceProcess;
using System.Reflection;
using System.Drawing;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Text;
using StackExchange.Redis;
using Trx.Exceptions;
using BelreVex.Cfe.Core;
using BelreVex.Cfe.Core.Services;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal;
using Ucfe;

namespace App.UcfeConfiguration
{
    /// <summary>
    /// Modal settings dialog; the caller reads DialogResult, which is OK only after Accept and
    /// Cancel otherwise, including when the window is closed from its frame.
    /// </summary>
    internal class UcfeSettingsForm : Form
    {
        private readonly IDalServices dalServices;
        /// <summary>
        /// Created lazily by EnsureServiceInstaller and reused across clicks; reset to null after a
        /// failed install so the next attempt starts from a fresh instance.
        /// </summary>
        private UcfeServiceInstaller serviceInstaller;
        /// <summary>
        /// Static and reassigned by every constructor call, so all instances share the value set by
        /// the most recently built form. Service names are this prefix plus a number, e.g.
        /// "UcfeMySqlServices_" + "1".
        /// </summary>
        private static string printerServicePrefix;
        /// <summary>
        /// Read from the DatabaseConnectionString app setting; its contents select the printer
        /// service prefix and the database name shown in captions.
        /// </summary>
        private static string connectionString;
        private Label titleLabel;
        private Panel headerPanel;
        private Label subtitleLabel;
        private TabControl tabControl;
        private TabPage directoriesTabPage;
        private TabPage licenseTabPage;
        private TabPage serviceTabPage;
        private Button installServiceButton;
        private TextBox serviceNameTextBox;
        private Label serviceNameLabel;
        private Button acceptButton;
        private Button saveButton;
        private Button uninstallServiceButton;
        private Button cancelButton;
        private Label configDirectoryLabel;
        private Button browseConfigDirectoryButton;
        private TextBox configDirectoryTextBox;
        private FolderBrowserDialog folderBrowserDialog;
        private ListView licenseListView;
        private ColumnHeader keyColumnHeader;
        private ColumnHeader valueColumnHeader;
        private Button configureLicenseButton;
        private Label schemasDirectoryLabel;
        private Button browseSchemasDirectoryButton;
        private TextBox schemasDirectoryTextBox;
        private TabPage proxyTabPage;
        private CheckBox useProxyCheckBox;
        private CheckBox bypassLocalCheckBox;
        private Label proxyPasswordLabel;
        private TextBox proxyPasswordTextBox;
        private TextBox proxyUserTextBox;
        private Label proxyUserLabel;
        private Label proxyUriLabel;
        private TextBox proxyUriTextBox;
        private Button browsePrintedDirectoryButton;
        private TextBox printedDirectoryTextBox;
        private Label printedDirectoryLabel;
        private Label certificatesDirectoryLabel;
        private Button browseCertificatesDirectoryButton;
        private TextBox certificatesDirectoryTextBox;
        private Label notAdministratorHintLabel;
        private Label notAdministratorLabel;
        private TabPage redisTabPage;
        private CheckBox enableRedisCheckBox;
        private GroupBox redisGroupBox;
        private Label redisKeyLabel;
        private TextBox redisKeyTextBox;
        private TextBox redisConnectionTextBox;
        private Label redisConnectionLabel;
        private Label noCompaniesLabel;
        private PictureBox noCompaniesPictureBox;
        private Button uninstallPrinterButton;
        private Button installPrinterButton;
        private TextBox printerInfoTextBox;
        private Label printerLabel;
        /// <summary>
        /// Working copy of UcfeInfo.Settings. The directory paths and the service name are edited
        /// here, while the proxy and Redis values are read straight from the controls when
        /// ApplySettings runs.
        /// </summary>
        private readonly UcfeSettings settings = new UcfeSettings();
        /// <summary>
        /// Stays true while the Load handler fills the controls, so the TextChanged and
        /// CheckedChanged events fired by that filling do not enable Save; it is cleared in a
        /// finally block even if Load throws.
        /// </summary>
        private bool loading = true;
        private System.ComponentModel.IContainer components = null;

        public UcfeSettingsForm(IDalServices dalServices)
        {
            // Runs before the settings are touched, because LoadLicenseInfo later queries
            // SystemServices and Empresa through that layer.
            InitializationUtils.InitializeDalAndBrl();
            this.dalServices = dalServices;
            // LoadSettings and the Load handler dereference UcfeInfo.Settings without further
            // checks, so a missing settings object stops construction here.
            if (UcfeInfo.Settings == null)
                throw new BugException();

            // Only fills the settings copy and touches no control, which is why it can run before
            // InitializeComponent creates them.
            LoadSettings();
            DialogResult = DialogResult.Cancel;

            InitializeComponent();

            // Checks run in the order mssql, mysql, oracle and each match overwrites the prefix,
            // so when several substrings occur the last match wins; with none, the prefix stays
            // "TrxUCFE".
            printerServicePrefix = "TrxUCFE";
            connectionString = ConfigurationManager.AppSettings["DatabaseConnectionString"];
            if (!string.IsNullOrEmpty(connectionString))
            {
                if (connectionString.Contains("mssql"))
                    printerServicePrefix = "UcfeSQLServerServices_";
                if (connectionString.Contains("mysql"))
                    printerServicePrefix = "UcfeMySqlServices_";
                if (connectionString.Contains("oracle"))
                    printerServicePrefix = "UcfeOracleServices_";
                // Replaces the designer caption, so this must follow InitializeComponent;
                // GetDatabaseName may return null here, leaving an empty name in the text.
                printerInfoTextBox.Text = string.Format("Impresión - Base de Datos: {0} (no es posible instalar un servicio nuevo)", GetDatabaseName());
            }
        }

        /// <summary>
        /// Maps the connection string to a display name by substring, testing mssql, then oracle,
        /// then mysql and returning the first hit; for example, a string containing "mysql" yields
        /// "MySQL". Returns null when the setting is empty or nothing matches; callers treat null
        /// as "no database suffix".
        /// </summary>
        private string GetDatabaseName()
        {
            if (!string.IsNullOrEmpty(connectionString))
            {
                if (connectionString.Contains("mssql"))
                    return "SQL Server";
                if (connectionString.Contains("oracle"))
                    return "oracle";
                if (connectionString.Contains("mysql"))
                    return "MySQL";
            }
            return null;
        }

        /// <summary>
        /// Persists the edits without closing the form; Save is disabled afterwards, so Accept and
        /// Cancel no longer ask to confirm.
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            // The Redis connection string is validated only when integration is enabled, so a
            // malformed string is still saved while the checkbox is off.
            if (enableRedisCheckBox.Checked)
            {
                try
                {
                    // StackExchange.Redis throws ArgumentException on a malformed option string;
                    // the parsed result is discarded because only the validation matters.
                    ConfigurationOptions.Parse(redisConnectionTextBox.Text);
                }
                catch (ArgumentException ex)
                {
                    MessageBox.Show
                        (
                            string.Format("Error en la cadena de conexión de integración con Redis:{0}Verifique la información ingresada.", ex.Message),
                            "Error en Conexión",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error
                        );
                    // Looks the page up by its Name key, which InitializeComponent sets to
                    // "redisTabPage"; renaming the page would make this lookup return null.
                    tabControl.SelectedTab = tabControl.TabPages["redisTabPage"];
                    redisConnectionTextBox.Focus();
                    // Leaves Save enabled and nothing applied, so the user can correct the string
                    // and retry.
                    return;
                }
            }

            ApplySettings();
            UcfeInfo.SaveSettings();
            saveButton.Enabled = false;
        }

        /// <summary>
        /// The "assemblypath" parameter names the executable the installed service will run, here
        /// the entry assembly that hosts this form.
        /// </summary>
        private void EnsureServiceInstaller()
        {
            if (serviceInstaller != null)
                return;

            serviceInstaller = new UcfeServiceInstaller
            {
                Context = new InstallContext()
            };

            serviceInstaller.Context.Parameters.Add("assemblypath", Assembly.GetEntryAssembly().Location);
        }

        private void UcfeSettingsForm_Load(object sender, EventArgs e)
        {
            try
            {
                useProxyCheckBox.Checked = settings.UseProxy;
                bypassLocalCheckBox.Checked = settings.ProxyBypassLocalAddress;
                proxyUriTextBox.Text = settings.ProxyGlobalUri;
                proxyUserTextBox.Text = settings.ProxyGlobalUser;
                proxyPasswordTextBox.Text = settings.ProxyGlobalPassword;
                EnableProxyControls(useProxyCheckBox.Checked);

                enableRedisCheckBox.Checked = settings.HabilitarIntegracionRedis;
                redisConnectionTextBox.Text = settings.CadenaConexionRedis;
                redisKeyTextBox.Text = settings.ClaveRedis;
                EnableRedisControls(enableRedisCheckBox.Checked);

                // With no saved name, the installer's default ServiceName is proposed; either way
                // the chosen name is copied into the working settings so ApplySettings stores it.
                if (string.IsNullOrEmpty(UcfeInfo.Settings.ServiceInstanceName))
                {
                    EnsureServiceInstaller();
                    serviceNameTextBox.Text = serviceInstaller.ServiceName;
                }
                else
                    serviceNameTextBox.Text = UcfeInfo.Settings.ServiceInstanceName;
                settings.ServiceInstanceName = serviceNameTextBox.Text;

                configDirectoryTextBox.Text = settings.ConfigDirectory;
                schemasDirectoryTextBox.Text = settings.SchemasDirectory;
                printedDirectoryTextBox.Text = settings.RepImpresasDirectory;
                certificatesDirectoryTextBox.Text = settings.CertificadosDirectory;

                LoadLicenseInfo();

                // Without administrator rights no probing is done, and every install and uninstall
                // button keeps the disabled state set by the designer.
                if (SystemUtils.IsUserAdministrator())
                {
                    try
                    {
                        // Reading DisplayName forces a lookup of the service. A missing service
                        // raises InvalidOperationException and an invalid name such as an empty
                        // one raises ArgumentException; both mean "not installed", and any other
                        // exception is rethrown.
                        ServiceController controller = new ServiceController(settings.ServiceInstanceName);
                        string displayName = controller.DisplayName;
                        // The service exists, so only uninstall is offered and the name box stays
                        // read-only.
                        uninstallServiceButton.Enabled = true;
                    }
                    catch (Exception ex)
                    {
                        if (!(ex is ArgumentException) && !(ex is InvalidOperationException))
                            throw;

                        installServiceButton.Enabled = true;
                        string databaseName = GetDatabaseName();
                        // Only the default name is rewritten; for example, with an oracle
                        // connection it becomes "Ucfe - Impresión en oracle para Linux". Custom
                        // saved names are left unchanged.
                        if (!string.IsNullOrEmpty(databaseName) && serviceNameTextBox.Text == "Ucfe - Impresión")
                        {
                            serviceNameTextBox.Text = "Ucfe - Impresión en " + databaseName + " para Linux";
                            settings.ServiceInstanceName = serviceNameTextBox.Text;
                        }
                        // The name can be edited only while the service is not installed;
                        // InstallServiceButton_Click locks it again.
                        serviceNameTextBox.ReadOnly = false;
                        serviceNameTextBox.BackColor = SystemColors.Window;
                    }

                    var curDir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                    // The printer services are offered only when a "Printer0" folder sits beside
                    // the entry assembly. Only the first service (prefix plus "1") is probed, and
                    // its presence decides both printer buttons.
                    if (!string.IsNullOrEmpty(curDir) && Directory.Exists(Path.Combine(curDir, "Printer0")))
                    {
                        try
                        {
                            var sc = new ServiceController(printerServicePrefix + "1");
                            var displayName = sc.DisplayName;
                            uninstallPrinterButton.Enabled = true;
                        }
                        catch (Exception ex)
                        {
                            if (!(ex is ArgumentException) && !(ex is InvalidOperationException))
                                throw;

                            installPrinterButton.Enabled = true;
                        }
                    }
                    else
                        printerInfoTextBox.Text =
                            "No está instalado el proceso Printer para el Servicio de Impresión";
                }
                else
                {
                    notAdministratorLabel.Visible = true;
                    notAdministratorHintLabel.Visible = true;
                }
            }
            finally
            {
                loading = false;
            }
        }

        /// <summary>
        /// Copies each persisted field into the working settings; ServiceInstanceName is not copied
        /// here because the Load handler decides it.
        /// </summary>
        private void LoadSettings()
        {
            settings.IdentificadorInstalacion = UcfeInfo.Settings.IdentificadorInstalacion;
            settings.ConfigDirectory = UcfeInfo.Settings.ConfigDirectory;
            settings.SchemasDirectory = UcfeInfo.Settings.SchemasDirectory;
            settings.RepImpresasDirectory = UcfeInfo.Settings.RepImpresasDirectory;
            settings.CertificadosDirectory = UcfeInfo.Settings.CertificadosDirectory;
            settings.UseProxy = UcfeInfo.Settings.UseProxy;
            settings.ProxyAuthenticationSchemes = UcfeInfo.Settings.ProxyAuthenticationSchemes;
            settings.ProxyBypassLocalAddress = UcfeInfo.Settings.ProxyBypassLocalAddress;
            settings.ProxyUseGlobalSettings = UcfeInfo.Settings.ProxyUseGlobalSettings;
            settings.ProxyGlobalUri = UcfeInfo.Settings.ProxyGlobalUri;
            settings.ProxyGlobalUser = UcfeInfo.Settings.ProxyGlobalUser;
            settings.ProxyGlobalPassword = UcfeInfo.Settings.ProxyGlobalPassword;
            settings.ProxyCustomUri = UcfeInfo.Settings.ProxyCustomUri;
            settings.HabilitarIntegracionRedis = UcfeInfo.Settings.HabilitarIntegracionRedis;
            settings.CadenaConexionRedis = UcfeInfo.Settings.CadenaConexionRedis;
            settings.ClaveRedis = UcfeInfo.Settings.ClaveRedis;
        }

        /// <summary>
        /// Mixes sources: directories and the service name come from the working copy, while proxy
        /// and Redis values are taken from the controls. ProxyAuthenticationSchemes and
        /// ProxyCustomUri are always cleared, and only UcfeInfo.SaveSettings makes the result
        /// persistent.
        /// </summary>
        private void ApplySettings()
        {
            UcfeInfo.Settings.ConfigDirectory = settings.ConfigDirectory;
            UcfeInfo.Settings.SchemasDirectory = settings.SchemasDirectory;
            UcfeInfo.Settings.RepImpresasDirectory = settings.RepImpresasDirectory;
            UcfeInfo.Settings.CertificadosDirectory = settings.CertificadosDirectory;
            UcfeInfo.Settings.UseProxy = useProxyCheckBox.Checked;
            UcfeInfo.Settings.ProxyAuthenticationSchemes = null;
            UcfeInfo.Settings.ProxyBypassLocalAddress = bypassLocalCheckBox.Checked;
            UcfeInfo.Settings.ProxyUseGlobalSettings = true; //lo dejamos siempre en true
            UcfeInfo.Settings.ProxyGlobalUri = proxyUriTextBox.Text;
            UcfeInfo.Settings.ProxyGlobalUser = proxyUserTextBox.Text;
            UcfeInfo.Settings.ProxyGlobalPassword = proxyPasswordTextBox.Text;
            UcfeInfo.Settings.ProxyCustomUri = null;
            UcfeInfo.Settings.ServiceInstanceName = settings.ServiceInstanceName;
            UcfeInfo.Settings.HabilitarIntegracionRedis = enableRedisCheckBox.Checked;
            UcfeInfo.Settings.CadenaConexionRedis = redisConnectionTextBox.Text;
            UcfeInfo.Settings.ClaveRedis = redisKeyTextBox.Text;
        }

        /// <summary>
        /// Asks only when Save is enabled; answering No drops the edits, since both callers close
        /// the form right after.
        /// </summary>
        private void ConfirmPendingChanges()
        {
            // Unlike SaveButton_Click, this path applies the values without parsing the Redis
            // connection string.
            if (saveButton.Enabled &&
                MessageBox.Show("Hay cambios pendientes de grabar, ¿Desea confirmarlos?", "Cambios Pendientes", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                ApplySettings();
                UcfeInfo.SaveSettings();
            }
        }

        private void AcceptButton_Click(
            object sender, EventArgs e)
        {
            if (saveButton.Enabled)
                ConfirmPendingChanges();
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Installs the Windows service at once under the typed name, independent of Save.
        /// </summary>
        private void InstallServiceButton_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // The button and the name box are locked first; the catch block restores both, so
                // after a failure the user can change the name and try again.
                installServiceButton.Enabled = false;
                serviceNameTextBox.ReadOnly = true;
                serviceNameTextBox.BackColor = SystemColors.ButtonFace;

                EnsureServiceInstaller();
                serviceInstaller.ServiceName = serviceNameTextBox.Text;
                // An empty Hashtable serves as the saved-state dictionary the installer fills
                // during installation.
                serviceInstaller.Install(new Hashtable());

                uninstallServiceButton.Enabled = true;
                // Only the service name is written and saved to UcfeInfo.Settings here; other
                // pending edits in the form are not applied by this step.
                UcfeInfo.Settings.ServiceInstanceName = serviceNameTextBox.Text;
                UcfeInfo.SaveSettings();
                settings.ServiceInstanceName = serviceNameTextBox.Text;
            }
            catch (Exception ex)
            {
                // The message joins the outer and the first inner exception message on separate
                // lines, since installer failures often wrap the underlying cause.
                var message = new StringBuilder();
                message.Append(ex.Message);
                if (ex.InnerException != null)
                {
                    message.Append(Environment.NewLine);
                    message.Append(ex.InnerException.Message);
                }
                MessageBox.Show(message.ToString(), "Ucfe", MessageBoxButtons.OK, MessageBoxIcon.Error);
                installServiceButton.Enabled = true;
                serviceNameTextBox.ReadOnly = false;
                serviceNameTextBox.BackColor = SystemColors.Window;
                serviceInstaller = null;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Removes the service named in the text box, which holds the name that was probed or
        /// installed, because the box is read-only while a service exists.
        /// </summary>
        private void UninstallServiceButton_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                uninstallServiceButton.Enabled = false;

                EnsureServiceInstaller();
                serviceInstaller.ServiceName = serviceNameTextBox.Text;
                // Called with a null saved state, since no state from the install is kept.
                serviceInstaller.Uninstall(null);

                // After a successful uninstall, the name becomes editable and install is offered
                // again.
                serviceNameTextBox.ReadOnly = false;
                serviceNameTextBox.BackColor = SystemColors.Window;
                installServiceButton.Enabled = true;
            }
            catch (Exception ex)
            {
                var message = new StringBuilder();
                message.Append(ex.Message);
                if (ex.InnerException != null)
                {
                    message.Append(Environment.NewLine);
                    message.Append(ex.InnerException.Message);
                }
                MessageBox.Show(message.ToString(), "Ucfe", MessageBoxButtons.OK, MessageBoxIcon.Error);
                uninstallServiceButton.Enabled = true;
                // On failure, the form returns to the "installed" state: uninstall enabled and the
                // name locked.
                serviceNameTextBox.ReadOnly = true;
                serviceNameTextBox.BackColor = SystemColors.ButtonFace;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Even when the pending changes are confirmed and saved, the dialog result stays Cancel.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            if (saveButton.Enabled)
                ConfirmPendingChanges();
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Save is enabled only when the user confirms the dialog with a path different from the
        /// current one. The path goes into the working settings and reaches UcfeInfo.Settings only
        /// through ApplySettings.
        /// </summary>
        private void BrowseConfigDirectoryButton_Click(object sender, EventArgs e)
        {
            folderBrowserDialog.Description = "Seleccione el directorio raíz del repositorio de configuración:";
            folderBrowserDialog.SelectedPath = configDirectoryTextBox.Text;
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK &&
                configDirectoryTextBox.Text != folderBrowserDialog.SelectedPath)
            {
                configDirectoryTextBox.Text = folderBrowserDialog.SelectedPath;
                settings.ConfigDirectory = folderBrowserDialog.SelectedPath;
                saveButton.Enabled = true;
            }
        }

        /// <summary>
        /// Rebuilds the license list from a fresh summary, so it can be called again after the
        /// activation dialog changes the license.
        /// </summary>
        private void LoadLicenseInfo()
        {
            var services = new SystemServices();
            var summary = services.ObtenerResumenLicenciaUcfe(null);

            // La información de licencia a mostrar
            var licenseInfo =
                new NameValueCollection
                {
                    {"Versión Ucfe", summary.VersionLicenciada},
                    {"ID. Instalación", summary.IdentificadorInstalacion},
                    {"ID. Licencia", summary.IdentificadorLicencia}
                };

            // Si es de demo, no se incluye el licenciatario
            if (!summary.EsDemo && !summary.EsInstalacionNueva)
            {
                // The licensee row and the "Configurar Licenciatario" caption are added only for
                // installations that are neither demo nor new.
                licenseInfo.Add("Licenciatario", summary.Licenciatario);
                configureLicenseButton.Text = "Configurar Licenciatario";
            }

            // Si es de demo y tiene fecha de vencimiento seteada se informa
            if (summary.EsDemo && summary.VencimientoLicencia.HasValue &&
                summary.VencimientoLicencia.Value < DateTime.MaxValue)
            {
                // Demo licenses show the date as the license expiry and others as the maintenance
                // expiry. No row is added when the date is missing or equals DateTime.MaxValue.
                licenseInfo.Add(
                    "Vencimiento licencia", summary.VencimientoLicencia.Value.ToLongDateString());
            }
            else if (summary.VencimientoLicencia.HasValue &&
                     summary.VencimientoLicencia.Value < DateTime.MaxValue)
            {
                licenseInfo.Add("Vencimiento mantenimiento", summary.VencimientoLicencia.Value.ToLongDateString());
            }

            // La información de soporte
            licenseInfo.Add("Soporte", summary.InformacionSoporte);

            licenseInfo.Add("RUTs Licenciados", summary.RutsLicenciados);

            // Si está setando el comenrario de la licencia se añade
            if (!string.IsNullOrEmpty(summary.ComentariosLicencia))
                licenseInfo.Add("Comentarios Licencia", summary.ComentariosLicencia);

            licenseListView.Items.Clear();
            string[] keys = licenseInfo.AllKeys;
            foreach (string key in keys)
            {
                // A key starting with '_' is shown without that character, in bold red; all other
                // keys appear as written.
                var item = new ListViewItem(new[]
                {key[0] == '_' ? key.Substring(1) : key, licenseInfo[key]});
                if (key[0] == '_')
                {
                    item.Font = new Font(item.Font, FontStyle.Bold);
                    item.ForeColor = Color.Red;
                }
                licenseListView.Items.Add(item);
            }
            licenseListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);

            var alEmpres = Empresa.GetAll();
            // The license can be configured only when at least one company exists; otherwise the
            // warning label and icon are shown instead. A null result from Empresa.GetAll counts
            // as none.
            configureLicenseButton.Enabled = alEmpres != null && alEmpres.Count > 0;
            noCompaniesLabel.Visible = !configureLicenseButton.Enabled;
            noCompaniesPictureBox.Visible = !configureLicenseButton.Enabled;
        }

        /// <summary>
        /// Reloads the list only when the activation dialog returns OK.
        /// </summary>
        private void ConfigureLicenseButton_Click(object sender, EventArgs e)
        {
            var fb = new LicenseActivationForm(dalServices, false);
            if (fb.ShowDialog() == DialogResult.OK)
                LoadLicenseInfo();
        }

        private void BrowseSchemasDirectoryButton_Click(object sender, EventArgs e)
        {
            folderBrowserDialog.Description = "Seleccione el directorio raíz del repositorio de los esquemas y sus referencias:";
            folderBrowserDialog.SelectedPath = schemasDirectoryTextBox.Text;
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK &&
                schemasDirectoryTextBox.Text != folderBrowserDialog.SelectedPath)
            {
                schemasDirectoryTextBox.Text = folderBrowserDialog.SelectedPath;
                settings.SchemasDirectory = folderBrowserDialog.SelectedPath;
                saveButton.Enabled = true;
            }
        }

        /// <summary>
        /// Shared by the proxy and Redis change handlers; it enables Save only after loading has
        /// finished.
        /// </summary>
        private void MarkChanged()
        {
            if (!loading)
                saveButton.Enabled = true;
        }

        private void UseProxyCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            EnableProxyControls(useProxyCheckBox.Checked);
            MarkChanged();
        }

        /// <summary>
        /// The "use proxy" checkbox itself stays enabled, so the proxy fields can be switched back
        /// on.
        /// </summary>
        private void EnableProxyControls(bool enabled)
        {
            proxyUriTextBox.Enabled = enabled;
            proxyUserTextBox.Enabled = enabled;
            proxyPasswordTextBox.Enabled = enabled;
            bypassLocalCheckBox.Enabled = enabled;
        }

        private void ProxyUriTextBox_TextChanged(object sender, EventArgs e)
        {
            MarkChanged();
        }

        private void ProxyUserTextBox_TextChanged(object sender, EventArgs e)
        {
            MarkChanged();
        }

        private void ProxyPasswordTextBox_TextChanged(object sender, EventArgs e)
        {
            MarkChanged();
        }

        private void BypassLocalCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            MarkChanged();
        }

        private void BrowsePrintedDirectoryButton_Click(object sender, EventArgs e)
        {
            // The description names UcfeRootWebController.BaseInformePath as the required parent
            // folder, but the chosen path is stored without checking it.
            folderBrowserDialog.Description =
                $"Seleccione el directorio del repositorio de documentos representación impresa (debe ser subdirectorio de {UcfeRootWebController.BaseInformePath}):";
            folderBrowserDialog.SelectedPath = printedDirectoryTextBox.Text;
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK &&
                printedDirectoryTextBox.Text != folderBrowserDialog.SelectedPath)
            {
                printedDirectoryTextBox.Text = folderBrowserDialog.SelectedPath;
                settings.RepImpresasDirectory = folderBrowserDialog.SelectedPath;
                saveButton.Enabled = true;
            }
        }

        private void BrowseCertificatesDirectoryButton_Click(object sender, EventArgs e)
        {
            folderBrowserDialog.Description = "Seleccione el directorio base del repositorio de Certificados:";
            folderBrowserDialog.SelectedPath = certificatesDirectoryTextBox.Text;
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK &&
                certificatesDirectoryTextBox.Text != folderBrowserDialog.SelectedPath)
            {
                certificatesDirectoryTextBox.Text = folderBrowserDialog.SelectedPath;
                settings.CertificadosDirectory = folderBrowserDialog.SelectedPath;
                saveButton.Enabled = true;
            }
        }

        private void EnableRedisCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            EnableRedisControls(enableRedisCheckBox.Checked);
            MarkChanged();
        }

        /// <summary>
        /// The enable checkbox stays usable, and disabling the fields keeps their text, which
        /// ApplySettings still saves.
        /// </summary>
        private void EnableRedisControls(bool enabled)
        {
            redisConnectionTextBox.Enabled = enabled;
            redisKeyTextBox.Enabled = enabled;
        }

        private void RedisConnectionTextBox_TextChanged(object sender, EventArgs e)
        {
            MarkChanged();
        }

        private void RedisKeyTextBox_TextChanged(object sender, EventArgs e)
        {
            MarkChanged();
        }

        /// <summary>
        /// The executable path is built from the folder that holds the entry assembly, not from
        /// the current working directory. For number 2 with MySQL, the display
        /// name is "Procesador de Impresión PDF 2 sobre MySQL".
        /// </summary>
        private PrintingServiceInstaller CreatePrinterInstaller(string serviceName, int number)
        {
            PrintingServiceInstaller ret = new PrintingServiceInstaller(serviceName)
            {
                Context = new InstallContext()
            };
            ret.Context.Parameters.Add("assemblypath", Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Ucfe - Procesador Impresión.exe"));
            ret.ServiceName = serviceName;

            var databaseName = GetDatabaseName();
            // With no database match the suffix is empty, so number 1 gives "Procesador de
            // Impresión PDF 1".
            ret.DisplayName = string.Format("Procesador de Impresión PDF {0}{1}", number, databaseName != null ? $" sobre { databaseName }" : string.Empty);

            return ret;
        }

        /// <summary>
        /// Installs (true) or removes (false) both printer services, prefix plus "1" and prefix
        /// plus "2". It returns true when the work is done or when the probe shows the first
        /// service already in the requested state, and false after showing an error. Callers change
        /// the buttons only on true.
        /// </summary>
        private bool InstallPrinterServices(bool install)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                try
                {
                    // Only service 1 is probed: if it already exists, the install is skipped, and
                    // if it is missing, the uninstall is skipped, without checking service 2.
                    var controller = new ServiceController(printerServicePrefix + "1");
                    string displayName = controller.DisplayName;
                    if (install) return true;
                }
                catch (Exception ex)
                {
                    if (!(ex is ArgumentException) && !(ex is InvalidOperationException))
                        throw;

                    if (!install) return true;
                }

                // Se puede instalar hasta dos procesos de impresión en la misma máquina
                if (install)
                {
                    // Installs service 1, then service 2; if an install throws, the loop stops
                    // there, the error is shown and false is returned.
                    for (int number = 1; number <= 2; number++)
                    {
                        var installer = CreatePrinterInstaller(printerServicePrefix + number.ToString(), number);
                        installer.Install(new Hashtable());
                    }
                }
                else
                {
                    for (int number = 1; number <= 2; number++)
                    {
                        var installer = CreatePrinterInstaller(printerServicePrefix + number.ToString(), number);
                        installer.Uninstall(null);
                    }
                }

                Cursor = Cursors.Default;
                return true;
            }
            catch (Exception ex)
            {
                var message = new StringBuilder();
                message.Append(ex.Message);
                if (ex.InnerException != null)
                {
                    message.Append(Environment.NewLine);
                    message.Append(ex.InnerException.Message);
                }
                MessageBox.Show(message.ToString(), "Ucfe", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Cursor = Cursors.Default;
                return false;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void UninstallPrinterButton_Click(object sender, EventArgs e)
        {
            if (InstallPrinterServices(false))
            {
                installPrinterButton.Enabled = true;
                uninstallPrinterButton.Enabled = false;
            }
        }

        private void InstallPrinterButton_Click(object sender, EventArgs e)
        {
            if (InstallPrinterServices(true))
            {
                installPrinterButton.Enabled = false;
                uninstallPrinterButton.Enabled = true;
            }
        }

        /// <summary>
        /// Releases the designer component container along with the form's own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls, wires every event handler, and takes all captions and
        /// font family names from StringTable.GetString lookups. The install, uninstall and Save
        /// buttons start disabled, and the printed and certificates directory controls start
        /// hidden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcfeSettingsForm));
            titleLabel = new Label();
            headerPanel = new Panel();
            subtitleLabel = new Label();
            tabControl = new TabControl();
            directoriesTabPage = new TabPage();
            certificatesDirectoryLabel = new Label();
            browseCertificatesDirectoryButton = new Button();
            certificatesDirectoryTextBox = new TextBox();
            browsePrintedDirectoryButton = new Button();
            printedDirectoryTextBox = new TextBox();
            printedDirectoryLabel = new Label();
            schemasDirectoryLabel = new Label();
            browseSchemasDirectoryButton = new Button();
            schemasDirectoryTextBox = new TextBox();
            configDirectoryLabel = new Label();
            browseConfigDirectoryButton = new Button();
            configDirectoryTextBox = new TextBox();
            serviceTabPage = new TabPage();
            uninstallPrinterButton = new Button();
            installPrinterButton = new Button();
            printerInfoTextBox = new TextBox();
            printerLabel = new Label();
            notAdministratorHintLabel = new Label();
            notAdministratorLabel = new Label();
            uninstallServiceButton = new Button();
            serviceNameLabel = new Label();
            serviceNameTextBox = new TextBox();
            installServiceButton = new Button();
            proxyTabPage = new TabPage();
            useProxyCheckBox = new CheckBox();
            proxyUriLabel = new Label();
            proxyUriTextBox = new TextBox();
            proxyPasswordLabel = new Label();
            proxyPasswordTextBox = new TextBox();
            proxyUserTextBox = new TextBox();
            proxyUserLabel = new Label();
            bypassLocalCheckBox = new CheckBox();
            redisTabPage = new TabPage();
            redisGroupBox = new GroupBox();
            redisKeyLabel = new Label();
            redisKeyTextBox = new TextBox();
            redisConnectionTextBox = new TextBox();
            redisConnectionLabel = new Label();
            enableRedisCheckBox = new CheckBox();
            licenseTabPage = new TabPage();
            noCompaniesPictureBox = new PictureBox();
            noCompaniesLabel = new Label();
            configureLicenseButton = new Button();
            licenseListView = new ListView();
            keyColumnHeader = new ColumnHeader();
            valueColumnHeader = new ColumnHeader();
            acceptButton = new Button();
            saveButton = new Button();
            cancelButton = new Button();
            folderBrowserDialog = new FolderBrowserDialog();
            headerPanel.SuspendLayout();
            tabControl.SuspendLayout();
            directoriesTabPage.SuspendLayout();
            serviceTabPage.SuspendLayout();
            proxyTabPage.SuspendLayout();
            redisTabPage.SuspendLayout();
            redisGroupBox.SuspendLayout();
            licenseTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(noCompaniesPictureBox)).BeginInit();
            SuspendLayout();
            // 
            // titleLabel
            // 
            titleLabel.Font = new Font(StringTable.GetString(296), 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            titleLabel.Location = new Point(15, 8);
            titleLabel.Name = "titleLabel";
            titleLabel.Size = new Size(389, 17);
            titleLabel.TabIndex = 0;
            titleLabel.Text = StringTable.GetString(18578);
            // 
            // headerPanel
            // 
            headerPanel.BackColor = Color.White;
            headerPanel.Controls.Add(subtitleLabel);
            headerPanel.Controls.Add(titleLabel);
            headerPanel.Location = new Point(-1, -1);
            headerPanel.Name = "headerPanel";
            headerPanel.Size = new Size(561, 65);
            headerPanel.TabIndex = 18;
            // 
            // subtitleLabel
            // 
            subtitleLabel.Font = new Font(StringTable.GetString(195), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            subtitleLabel.Location = new Point(26, 32);
            subtitleLabel.Name = "subtitleLabel";
            subtitleLabel.Size = new Size(364, 15);
            subtitleLabel.TabIndex = 1;
            subtitleLabel.Text = StringTable.GetString(18675);
            // 
            // tabControl
            // 
            tabControl.Controls.Add(directoriesTabPage);
            tabControl.Controls.Add(serviceTabPage);
            tabControl.Controls.Add(proxyTabPage);
            tabControl.Controls.Add(redisTabPage);
            tabControl.Controls.Add(licenseTabPage);
            tabControl.Location = new Point(12, 70);
            tabControl.Name = "tabControl";
            tabControl.SelectedIndex = 0;
            tabControl.Size = new Size(538, 268);
            tabControl.TabIndex = 0;
            // 
            // directoriesTabPage
            // 
            directoriesTabPage.Controls.Add(certificatesDirectoryLabel);
            directoriesTabPage.Controls.Add(browseCertificatesDirectoryButton);
            directoriesTabPage.Controls.Add(certificatesDirectoryTextBox);
            directoriesTabPage.Controls.Add(browsePrintedDirectoryButton);
            directoriesTabPage.Controls.Add(printedDirectoryTextBox);
            directoriesTabPage.Controls.Add(printedDirectoryLabel);
            directoriesTabPage.Controls.Add(schemasDirectoryLabel);
            directoriesTabPage.Controls.Add(browseSchemasDirectoryButton);
            directoriesTabPage.Controls.Add(schemasDirectoryTextBox);
            directoriesTabPage.Controls.Add(configDirectoryLabel);
            directoriesTabPage.Controls.Add(browseConfigDirectoryButton);
            directoriesTabPage.Controls.Add(configDirectoryTextBox);
            directoriesTabPage.Location = new Point(4, 22);
            directoriesTabPage.Name = "directoriesTabPage";
            directoriesTabPage.Padding = new Padding(3);
            directoriesTabPage.Size = new Size(530, 242);
            directoriesTabPage.TabIndex = 0;
            directoriesTabPage.Text = StringTable.GetString(18865);
            directoriesTabPage.UseVisualStyleBackColor = true;
            // 
            // certificatesDirectoryLabel
            // 
            certificatesDirectoryLabel.AutoSize = true;
            certificatesDirectoryLabel.Location = new Point(6, 101);
            certificatesDirectoryLabel.Name = "certificatesDirectoryLabel";
            certificatesDirectoryLabel.Size = new Size(127, 13);
            certificatesDirectoryLabel.TabIndex = 16;
            certificatesDirectoryLabel.Text = StringTable.GetString(18880);
            certificatesDirectoryLabel.Visible = false;
            // 
            // browseCertificatesDirectoryButton
            // 
            browseCertificatesDirectoryButton.Location = new Point(484, 98);
            browseCertificatesDirectoryButton.Name = "browseCertificatesDirectoryButton";
            browseCertificatesDirectoryButton.Size = new Size(41, 20);
            browseCertificatesDirectoryButton.TabIndex = 15;
            browseCertificatesDirectoryButton.Text = StringTable.GetString(12798);
            browseCertificatesDirectoryButton.UseVisualStyleBackColor = true;
            browseCertificatesDirectoryButton.Visible = false;
            browseCertificatesDirectoryButton.Click += new EventHandler(BrowseCertificatesDirectoryButton_Click);
            // 
            // certificatesDirectoryTextBox
            // 
            certificatesDirectoryTextBox.Location = new Point(138, 98);
            certificatesDirectoryTextBox.Name = "certificatesDirectoryTextBox";
            certificatesDirectoryTextBox.ReadOnly = true;
            certificatesDirectoryTextBox.Size = new Size(345, 20);
            certificatesDirectoryTextBox.TabIndex = 14;
            certificatesDirectoryTextBox.Visible = false;
            // 
            // browsePrintedDirectoryButton
            // 
            browsePrintedDirectoryButton.Location = new Point(484, 73);
            browsePrintedDirectoryButton.Name = "browsePrintedDirectoryButton";
            browsePrintedDirectoryButton.Size = new Size(41, 20);
            browsePrintedDirectoryButton.TabIndex = 13;
            browsePrintedDirectoryButton.Text = StringTable.GetString(12798);
            browsePrintedDirectoryButton.UseVisualStyleBackColor = true;
            browsePrintedDirectoryButton.Visible = false;
            browsePrintedDirectoryButton.Click += new EventHandler(BrowsePrintedDirectoryButton_Click);
            // 
            // printedDirectoryTextBox
            // 
            printedDirectoryTextBox.Location = new Point(138, 74);
            printedDirectoryTextBox.Name = "printedDirectoryTextBox";
            printedDirectoryTextBox.ReadOnly = true;
            printedDirectoryTextBox.Size = new Size(345, 20);
            printedDirectoryTextBox.TabIndex = 12;
            printedDirectoryTextBox.Visible = false;
            // 
            // printedDirectoryLabel
            // 
            printedDirectoryLabel.AutoSize = true;
            printedDirectoryLabel.Location = new Point(6, 76);
            printedDirectoryLabel.Name = "printedDirectoryLabel";
            printedDirectoryLabel.Size = new Size(123, 13);
            printedDirectoryLabel.TabIndex = 11;
            printedDirectoryLabel.Text = StringTable.GetString(19127);
            printedDirectoryLabel.Visible = false;
            // 
            // schemasDirectoryLabel
            // 
            schemasDirectoryLabel.AutoSize = true;
            schemasDirectoryLabel.Location = new Point(6, 52);
            schemasDirectoryLabel.Name = "schemasDirectoryLabel";
            schemasDirectoryLabel.Size = new Size(121, 13);
            schemasDirectoryLabel.TabIndex = 8;
            schemasDirectoryLabel.Text = StringTable.GetString(19180);
            // 
            // browseSchemasDirectoryButton
            // 
            browseSchemasDirectoryButton.Location = new Point(484, 49);
            browseSchemasDirectoryButton.Name = "browseSchemasDirectoryButton";
            browseSchemasDirectoryButton.Size = new Size(41, 20);
            browseSchemasDirectoryButton.TabIndex = 10;
            browseSchemasDirectoryButton.Text = StringTable.GetString(12798);
            browseSchemasDirectoryButton.UseVisualStyleBackColor = true;
            browseSchemasDirectoryButton.Click += new EventHandler(BrowseSchemasDirectoryButton_Click);
            // 
            // schemasDirectoryTextBox
            // 
            schemasDirectoryTextBox.Location = new Point(138, 50);
            schemasDirectoryTextBox.Name = "schemasDirectoryTextBox";
            schemasDirectoryTextBox.ReadOnly = true;
            schemasDirectoryTextBox.Size = new Size(345, 20);
            schemasDirectoryTextBox.TabIndex = 9;
            // 
            // configDirectoryLabel
            // 
            configDirectoryLabel.AutoSize = true;
            configDirectoryLabel.Location = new Point(6, 27);
            configDirectoryLabel.Name = "configDirectoryLabel";
            configDirectoryLabel.Size = new Size(114, 13);
            configDirectoryLabel.TabIndex = 5;
            configDirectoryLabel.Text = StringTable.GetString(19319);
            // 
            // browseConfigDirectoryButton
            // 
            browseConfigDirectoryButton.Location = new Point(484, 24);
            browseConfigDirectoryButton.Name = "browseConfigDirectoryButton";
            browseConfigDirectoryButton.Size = new Size(41, 20);
            browseConfigDirectoryButton.TabIndex = 7;
            browseConfigDirectoryButton.Text = StringTable.GetString(12798);
            browseConfigDirectoryButton.UseVisualStyleBackColor = true;
            browseConfigDirectoryButton.Click += new EventHandler(BrowseConfigDirectoryButton_Click);
            // 
            // configDirectoryTextBox
            // 
            configDirectoryTextBox.Location = new Point(138, 24);
            configDirectoryTextBox.Name = "configDirectoryTextBox";
            configDirectoryTextBox.ReadOnly = true;
            configDirectoryTextBox.Size = new Size(345, 20);
            configDirectoryTextBox.TabIndex = 6;
            // 
            // serviceTabPage
            // 
            serviceTabPage.Controls.Add(uninstallPrinterButton);
            serviceTabPage.Controls.Add(installPrinterButton);
            serviceTabPage.Controls.Add(printerInfoTextBox);
            serviceTabPage.Controls.Add(printerLabel);
            serviceTabPage.Controls.Add(notAdministratorHintLabel);
            serviceTabPage.Controls.Add(notAdministratorLabel);
            serviceTabPage.Controls.Add(uninstallServiceButton);
            serviceTabPage.Controls.Add(serviceNameLabel);
            serviceTabPage.Controls.Add(serviceNameTextBox);
            serviceTabPage.Controls.Add(installServiceButton);
            serviceTabPage.Location = new Point(4, 22);
            serviceTabPage.Name = "serviceTabPage";
            serviceTabPage.Size = new Size(530, 242);
            serviceTabPage.TabIndex = 2;
            serviceTabPage.Text = StringTable.GetString(19473);
            serviceTabPage.UseVisualStyleBackColor = true;
            // 
            // uninstallPrinterButton
            // 
            uninstallPrinterButton.Enabled = false;
            uninstallPrinterButton.Location = new Point(340, 122);
            uninstallPrinterButton.Name = "uninstallPrinterButton";
            uninstallPrinterButton.Size = new Size(85, 26);
            uninstallPrinterButton.TabIndex = 20;
            uninstallPrinterButton.Text = StringTable.GetString(19569);
            uninstallPrinterButton.UseVisualStyleBackColor = true;
            uninstallPrinterButton.Click += new EventHandler(UninstallPrinterButton_Click);
            // 
            // installPrinterButton
            // 
            installPrinterButton.Enabled = false;
            installPrinterButton.Location = new Point(431, 122);
            installPrinterButton.Name = "installPrinterButton";
            installPrinterButton.Size = new Size(85, 26);
            installPrinterButton.TabIndex = 19;
            installPrinterButton.Text = StringTable.GetString(19653);
            installPrinterButton.UseVisualStyleBackColor = true;
            installPrinterButton.Click += new EventHandler(InstallPrinterButton_Click);
            // 
            // printerInfoTextBox
            // 
            printerInfoTextBox.BackColor = SystemColors.ButtonFace;
            printerInfoTextBox.Location = new Point(130, 96);
            printerInfoTextBox.Name = "printerInfoTextBox";
            printerInfoTextBox.ReadOnly = true;
            printerInfoTextBox.Size = new Size(386, 20);
            printerInfoTextBox.TabIndex = 18;
            printerInfoTextBox.Text = StringTable.GetString(19727);
            // 
            // printerLabel
            // 
            printerLabel.AutoSize = true;
            printerLabel.Location = new Point(6, 99);
            printerLabel.Name = "printerLabel";
            printerLabel.Size = new Size(115, 13);
            printerLabel.TabIndex = 17;
            printerLabel.Text = StringTable.GetString(19798);
            // 
            // notAdministratorHintLabel
            // 
            notAdministratorHintLabel.AutoSize = true;
            notAdministratorHintLabel.Font = new Font(StringTable.GetString(296), 7.8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            notAdministratorHintLabel.ForeColor = Color.Red;
            notAdministratorHintLabel.Location = new Point(167, 188);
            notAdministratorHintLabel.Margin = new Padding(2, 0, 2, 0);
            notAdministratorHintLabel.Name = "notAdministratorHintLabel";
            notAdministratorHintLabel.Size = new Size(180, 13);
            notAdministratorHintLabel.TabIndex = 12;
            notAdministratorHintLabel.Text = StringTable.GetString(19880);
            notAdministratorHintLabel.Visible = false;
            // 
            // notAdministratorLabel
            // 
            notAdministratorLabel.AutoSize = true;
            notAdministratorLabel.Font = new Font(StringTable.GetString(296), 7.8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            notAdministratorLabel.ForeColor = Color.Red;
            notAdministratorLabel.Location = new Point(23, 174);
            notAdministratorLabel.Margin = new Padding(2, 0, 2, 0);
            notAdministratorLabel.Name = "notAdministratorLabel";
            notAdministratorLabel.Size = new Size(478, 13);
            notAdministratorLabel.TabIndex = 11;
            notAdministratorLabel.Text = StringTable.GetString(19976);
            notAdministratorLabel.Visible = false;
            // 
            // uninstallServiceButton
            // 
            uninstallServiceButton.Enabled = false;
            uninstallServiceButton.Location = new Point(339, 50);
            uninstallServiceButton.Name = "uninstallServiceButton";
            uninstallServiceButton.Size = new Size(85, 26);
            uninstallServiceButton.TabIndex = 10;
            uninstallServiceButton.Text = StringTable.GetString(19569);
            uninstallServiceButton.UseVisualStyleBackColor = true;
            uninstallServiceButton.Click += new EventHandler(UninstallServiceButton_Click);
            // 
            // serviceNameLabel
            // 
            serviceNameLabel.AutoSize = true;
            serviceNameLabel.Location = new Point(6, 27);
            serviceNameLabel.Name = "serviceNameLabel";
            serviceNameLabel.Size = new Size(118, 13);
            serviceNameLabel.TabIndex = 4;
            serviceNameLabel.Text = StringTable.GetString(20189);
            // 
            // serviceNameTextBox
            // 
            serviceNameTextBox.BackColor = SystemColors.ButtonFace;
            serviceNameTextBox.Location = new Point(130, 24);
            serviceNameTextBox.Name = "serviceNameTextBox";
            serviceNameTextBox.ReadOnly = true;
            serviceNameTextBox.Size = new Size(385, 20);
            serviceNameTextBox.TabIndex = 5;
            // 
            // installServiceButton
            // 
            installServiceButton.Enabled = false;
            installServiceButton.Location = new Point(430, 50);
            installServiceButton.Name = "installServiceButton";
            installServiceButton.Size = new Size(85, 26);
            installServiceButton.TabIndex = 7;
            installServiceButton.Text = StringTable.GetString(19653);
            installServiceButton.UseVisualStyleBackColor = true;
            installServiceButton.Click += new EventHandler(InstallServiceButton_Click);
            // 
            // proxyTabPage
            // 
            proxyTabPage.Controls.Add(proxyUriLabel);
            proxyTabPage.Controls.Add(proxyUriTextBox);
            proxyTabPage.Controls.Add(useProxyCheckBox);
            proxyTabPage.Controls.Add(proxyPasswordLabel);
            proxyTabPage.Controls.Add(bypassLocalCheckBox);
            proxyTabPage.Controls.Add(proxyUserLabel);
            proxyTabPage.Controls.Add(proxyUserTextBox);
            proxyTabPage.Controls.Add(proxyPasswordTextBox);
            proxyTabPage.Location = new Point(4, 22);
            proxyTabPage.Margin = new Padding(2);
            proxyTabPage.Name = "proxyTabPage";
            proxyTabPage.Padding = new Padding(2);
            proxyTabPage.Size = new Size(530, 242);
            proxyTabPage.TabIndex = 3;
            proxyTabPage.Text = StringTable.GetString(20335);
            proxyTabPage.UseVisualStyleBackColor = true;
            // 
            // useProxyCheckBox
            // 
            useProxyCheckBox.AutoSize = true;
            useProxyCheckBox.Location = new Point(14, 20);
            useProxyCheckBox.Margin = new Padding(2);
            useProxyCheckBox.Name = "useProxyCheckBox";
            useProxyCheckBox.Size = new Size(92, 17);
            useProxyCheckBox.TabIndex = 1;
            useProxyCheckBox.Text = StringTable.GetString(20385);
            useProxyCheckBox.UseVisualStyleBackColor = true;
            useProxyCheckBox.CheckedChanged += new EventHandler(UseProxyCheckBox_CheckedChanged);
            // 
            // proxyUriLabel
            // 
            proxyUriLabel.AutoSize = true;
            proxyUriLabel.Location = new Point(30, 47);
            proxyUriLabel.Margin = new Padding(2, 0, 2, 0);
            proxyUriLabel.Name = "proxyUriLabel";
            proxyUriLabel.Size = new Size(117, 13);
            proxyUriLabel.TabIndex = 11;
            proxyUriLabel.Text = StringTable.GetString(20416);
            // 
            // proxyUriTextBox
            // 
            proxyUriTextBox.Location = new Point(152, 44);
            proxyUriTextBox.Name = "proxyUriTextBox";
            proxyUriTextBox.Size = new Size(358, 20);
            proxyUriTextBox.TabIndex = 12;
            proxyUriTextBox.TextChanged += new EventHandler(ProxyUriTextBox_TextChanged);
            // 
            // proxyPasswordLabel
            // 
            proxyPasswordLabel.AutoSize = true;
            proxyPasswordLabel.Location = new Point(30, 99);
            proxyPasswordLabel.Margin = new Padding(2, 0, 2, 0);
            proxyPasswordLabel.Name = "proxyPasswordLabel";
            proxyPasswordLabel.Size = new Size(86, 13);
            proxyPasswordLabel.TabIndex = 10;
            proxyPasswordLabel.Text = StringTable.GetString(20510);
            // 
            // proxyPasswordTextBox
            // 
            proxyPasswordTextBox.Location = new Point(152, 96);
            proxyPasswordTextBox.Name = "proxyPasswordTextBox";
            proxyPasswordTextBox.PasswordChar = '*';
            proxyPasswordTextBox.Size = new Size(199, 20);
            proxyPasswordTextBox.TabIndex = 9;
            proxyPasswordTextBox.TextChanged += new EventHandler(ProxyPasswordTextBox_TextChanged);
            // 
            // proxyUserTextBox
            // 
            proxyUserTextBox.Location = new Point(152, 70);
            proxyUserTextBox.Name = "proxyUserTextBox";
            proxyUserTextBox.Size = new Size(199, 20);
            proxyUserTextBox.TabIndex = 8;
            proxyUserTextBox.TextChanged += new EventHandler(ProxyUserTextBox_TextChanged);
            // 
            // proxyUserLabel
            // 
            proxyUserLabel.AutoSize = true;
            proxyUserLabel.Location = new Point(30, 73);
            proxyUserLabel.Margin = new Padding(2, 0, 2, 0);
            proxyUserLabel.Name = "proxyUserLabel";
            proxyUserLabel.Size = new Size(95, 13);
            proxyUserLabel.TabIndex = 7;
            proxyUserLabel.Text = StringTable.GetString(20633);
            // 
            // bypassLocalCheckBox
            // 
            bypassLocalCheckBox.AutoSize = true;
            bypassLocalCheckBox.Location = new Point(152, 121);
            bypassLocalCheckBox.Margin = new Padding(2);
            bypassLocalCheckBox.Name = "bypassLocalCheckBox";
            bypassLocalCheckBox.Size = new Size(244, 17);
            bypassLocalCheckBox.TabIndex = 2;
            bypassLocalCheckBox.Text = StringTable.GetString(20711);
            bypassLocalCheckBox.UseVisualStyleBackColor = true;
            bypassLocalCheckBox.CheckedChanged += new EventHandler(BypassLocalCheckBox_CheckedChanged);
            // 
            // redisTabPage
            // 
            redisTabPage.Controls.Add(redisGroupBox);
            redisTabPage.Controls.Add(enableRedisCheckBox);
            redisTabPage.Location = new Point(4, 22);
            redisTabPage.Margin = new Padding(2);
            redisTabPage.Name = "redisTabPage";
            redisTabPage.Size = new Size(530, 242);
            redisTabPage.TabIndex = 4;
            redisTabPage.Text = StringTable.GetString(20810);
            redisTabPage.UseVisualStyleBackColor = true;
            // 
            // redisGroupBox
            // 
            redisGroupBox.Controls.Add(redisKeyLabel);
            redisGroupBox.Controls.Add(redisKeyTextBox);
            redisGroupBox.Controls.Add(redisConnectionTextBox);
            redisGroupBox.Controls.Add(redisConnectionLabel);
            redisGroupBox.Location = new Point(13, 34);
            redisGroupBox.Margin = new Padding(2);
            redisGroupBox.Name = "redisGroupBox";
            redisGroupBox.Padding = new Padding(2);
            redisGroupBox.Size = new Size(505, 71);
            redisGroupBox.TabIndex = 12;
            redisGroupBox.TabStop = false;
            // 
            // redisKeyLabel
            // 
            redisKeyLabel.AutoSize = true;
            redisKeyLabel.Location = new Point(5, 39);
            redisKeyLabel.Name = "redisKeyLabel";
            redisKeyLabel.Size = new Size(37, 13);
            redisKeyLabel.TabIndex = 13;
            redisKeyLabel.Text = StringTable.GetString(10956);
            // 
            // redisKeyTextBox
            // 
            redisKeyTextBox.Location = new Point(125, 37);
            redisKeyTextBox.Name = "redisKeyTextBox";
            redisKeyTextBox.PasswordChar = '*';
            redisKeyTextBox.Size = new Size(199, 20);
            redisKeyTextBox.TabIndex = 12;
            redisKeyTextBox.TextChanged += new EventHandler(RedisKeyTextBox_TextChanged);
            // 
            // redisConnectionTextBox
            // 
            redisConnectionTextBox.Location = new Point(125, 12);
            redisConnectionTextBox.Name = "redisConnectionTextBox";
            redisConnectionTextBox.Size = new Size(375, 20);
            redisConnectionTextBox.TabIndex = 11;
            redisConnectionTextBox.TextChanged += new EventHandler(RedisConnectionTextBox_TextChanged);
            // 
            // redisConnectionLabel
            // 
            redisConnectionLabel.AutoSize = true;
            redisConnectionLabel.Location = new Point(5, 15);
            redisConnectionLabel.Name = "redisConnectionLabel";
            redisConnectionLabel.Size = new Size(108, 13);
            redisConnectionLabel.TabIndex = 10;
            redisConnectionLabel.Text = StringTable.GetString(20936);
            // 
            // enableRedisCheckBox
            // 
            enableRedisCheckBox.AutoSize = true;
            enableRedisCheckBox.Location = new Point(13, 12);
            enableRedisCheckBox.Margin = new Padding(2);
            enableRedisCheckBox.Name = "enableRedisCheckBox";
            enableRedisCheckBox.Size = new Size(170, 17);
            enableRedisCheckBox.TabIndex = 2;
            enableRedisCheckBox.Text = StringTable.GetString(21020);
            enableRedisCheckBox.UseVisualStyleBackColor = true;
            enableRedisCheckBox.CheckedChanged += new EventHandler(EnableRedisCheckBox_CheckedChanged);
            // 
            // licenseTabPage
            // 
            licenseTabPage.Controls.Add(noCompaniesPictureBox);
            licenseTabPage.Controls.Add(noCompaniesLabel);
            licenseTabPage.Controls.Add(configureLicenseButton);
            licenseTabPage.Controls.Add(licenseListView);
            licenseTabPage.Location = new Point(4, 22);
            licenseTabPage.Name = "licenseTabPage";
            licenseTabPage.Padding = new Padding(3);
            licenseTabPage.Size = new Size(530, 242);
            licenseTabPage.TabIndex = 1;
            licenseTabPage.Text = StringTable.GetString(21112);
            licenseTabPage.UseVisualStyleBackColor = true;
            // 
            // noCompaniesPictureBox
            // 
            noCompaniesPictureBox.Image = ((Image)(resources.GetObject(StringTable.GetString(21159))));
            noCompaniesPictureBox.InitialImage = null;
            noCompaniesPictureBox.Location = new Point(3, 217);
            noCompaniesPictureBox.Margin = new Padding(2);
            noCompaniesPictureBox.Name = "noCompaniesPictureBox";
            noCompaniesPictureBox.Size = new Size(16, 16);
            noCompaniesPictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            noCompaniesPictureBox.TabIndex = 3;
            noCompaniesPictureBox.TabStop = false;
            // 
            // noCompaniesLabel
            // 
            noCompaniesLabel.Font = new Font(StringTable.GetString(195), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            noCompaniesLabel.Location = new Point(20, 219);
            noCompaniesLabel.Name = "noCompaniesLabel";
            noCompaniesLabel.Size = new Size(418, 15);
            noCompaniesLabel.TabIndex = 2;
            noCompaniesLabel.Text = StringTable.GetString(21280);
            // 
            // configureLicenseButton
            // 
            configureLicenseButton.Location = new Point(445, 213);
            configureLicenseButton.Margin = new Padding(2);
            configureLicenseButton.Name = "configureLicenseButton";
            configureLicenseButton.Size = new Size(85, 26);
            configureLicenseButton.TabIndex = 1;
            configureLicenseButton.Text = StringTable.GetString(2169);
            configureLicenseButton.UseVisualStyleBackColor = true;
            configureLicenseButton.Click += new EventHandler(ConfigureLicenseButton_Click);
            // 
            // licenseListView
            // 
            licenseListView.Columns.AddRange(new ColumnHeader[] {
            keyColumnHeader,
            valueColumnHeader});
            licenseListView.Dock = DockStyle.Top;
            licenseListView.FullRowSelect = true;
            licenseListView.HeaderStyle = ColumnHeaderStyle.None;
            licenseListView.Location = new Point(3, 3);
            licenseListView.Margin = new Padding(2);
            licenseListView.Name = "licenseListView";
            licenseListView.Size = new Size(524, 206);
            licenseListView.TabIndex = 0;
            licenseListView.UseCompatibleStateImageBehavior = false;
            licenseListView.View = View.Details;
            // 
            // keyColumnHeader
            // 
            keyColumnHeader.Width = 280;
            // 
            // valueColumnHeader
            // 
            valueColumnHeader.Width = 415;
            // 
            // acceptButton
            // 
            acceptButton.Location = new Point(369, 344);
            acceptButton.Name = "acceptButton";
            acceptButton.Size = new Size(85, 26);
            acceptButton.TabIndex = 1;
            acceptButton.Text = StringTable.GetString(21531);
            acceptButton.UseVisualStyleBackColor = true;
            acceptButton.Click += new EventHandler(AcceptButton_Click);
            // 
            // saveButton
            // 
            saveButton.Enabled = false;
            saveButton.Location = new Point(278, 344);
            saveButton.Name = "saveButton";
            saveButton.Size = new Size(85, 26);
            saveButton.TabIndex = 2;
            saveButton.Text = StringTable.GetString(21571);
            saveButton.UseVisualStyleBackColor = true;
            saveButton.Click += new EventHandler(SaveButton_Click);
            // 
            // cancelButton
            // 
            cancelButton.Location = new Point(460, 344);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(85, 26);
            cancelButton.TabIndex = 19;
            cancelButton.Text = StringTable.GetString(2057);
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += new EventHandler(CancelButton_Click);
            // 
            // folderBrowserDialog
            // 
            folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
            folderBrowserDialog.ShowNewFolderButton = false;
            // 
            // UcfeSettingsForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(559, 380);
            Controls.Add(cancelButton);
            Controls.Add(saveButton);
            Controls.Add(acceptButton);
            Controls.Add(tabControl);
            Controls.Add(headerPanel);
            FormBorderStyle = FormBorderStyle.Fixed3D;
            Icon = ((Icon)(resources.GetObject(StringTable.GetString(542))));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "UcfeSettingsForm";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = StringTable.GetString(21603);
            Load += new EventHandler(UcfeSettingsForm_Load);
            headerPanel.ResumeLayout(false);
            tabControl.ResumeLayout(false);
            directoriesTabPage.ResumeLayout(false);
            directoriesTabPage.PerformLayout();
            serviceTabPage.ResumeLayout(false);
            serviceTabPage.PerformLayout();
            proxyTabPage.ResumeLayout(false);
            proxyTabPage.PerformLayout();
            redisTabPage.ResumeLayout(false);
            redisTabPage.PerformLayout();
            redisGroupBox.ResumeLayout(false);
            redisGroupBox.PerformLayout();
            licenseTabPage.ResumeLayout(false);
            licenseTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(noCompaniesPictureBox)).EndInit();
            ResumeLayout(false);
        }
    }
}
