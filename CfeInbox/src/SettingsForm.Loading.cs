/*
 * Fills the settings form's controls from the libUcfeSettings object and AppConfig.Settings, and
 * gates the form behind an optional stored password. LoadSettings copies each value into its
 * control and parses the semicolon-separated terminals string into list rows. It then decides
 * whether install or uninstall is offered from whether a service with the instance name can be
 * found and whether the process is elevated, and ends with LoadUcfeSettings; its finally block
 * clears the loading flag even when a step throws. The Set...Enabled helpers switch each section's
 * controls as one group, so a section's check box and its fields agree. CheckPasswordAndNotify
 * closes the form with Cancel on a wrong or dismissed password, and otherwise shows notices driven
 * by the template-import and connection-string flags.
 */
namespace CfeInbox
{
  using System;
  using System.Configuration.Install;
  using System.Drawing;
  using System.Globalization;
  using System.IO;
  using System.Reflection;
  using System.ServiceProcess;
  using System.Windows.Forms;
  using Cylarix.LibUcfe;
  using ServiceController = ServiceControlManager.ServiceController;

  internal partial class SettingsForm : Form
  {
    /// <summary>
    /// Maps the combo index to a QR format, 0 to 6 in the order of QrImageFormat. Any other index, including -1 for no selection, throws BugException,
    /// so the combo items and this switch must change together.
    /// </summary>
    private QrImageFormat GetQrImageFormat()
    {
      switch (qrImageFormatCombo.SelectedIndex)
      {
        case 0:
          return QrImageFormat.Bmp;
        case 1:
          return QrImageFormat.Jpeg;
        case 2:
          return QrImageFormat.Png;
        case 3:
          return QrImageFormat.Gif;
        case 4:
          return QrImageFormat.Tiff;
        case 5:
          return QrImageFormat.Wmf;
        case 6:
          return QrImageFormat.NoGenerar;
        default:
          throw new Trx.Exceptions.BugException();
      }
    }

    /// <summary>
    /// Switches the four proxy fields as one group. LoadSettings calls it with the use-proxy state,
    /// so the fields start disabled when no proxy is configured.
    /// </summary>
    private void SetProxyControlsEnabled(bool enabled)
    {
      proxyUriTextBox.Enabled = enabled;
      proxyUserTextBox.Enabled = enabled;
      proxyPasswordTextBox.Enabled = enabled;
      proxyBypassLocalCheckBox.Enabled = enabled;
    }

    /// <summary>
    /// Has an event-handler signature and reads every section in a fixed order. Because the loading
    /// flag is reset in finally, it is cleared even when a parse or service lookup throws, and the
    /// exception still propagates to the caller.
    /// </summary>
    private void LoadSettings(object sender, EventArgs e)
    {
      try
      {
        useProxyCheckBox.Checked = libUcfeSettings.UseProxy;
        proxyBypassLocalCheckBox.Checked = libUcfeSettings.ProxyBypassLocalAddress;
        proxyUriTextBox.Text = libUcfeSettings.ProxyGlobalUri;
        proxyUserTextBox.Text = libUcfeSettings.ProxyGlobalUser;
        proxyPasswordTextBox.Text = libUcfeSettings.ProxyGlobalPassword;
        this.SetProxyControlsEnabled(useProxyCheckBox.Checked);
        // Numbers are formatted with the invariant culture, so they carry no culture-specific
        // group separators in any locale; the other numeric fields below follow the same rule.
        listeningPortTextBox.Text = libUcfeSettings.ListeningPort.ToString(System.Globalization.CultureInfo.InvariantCulture);
        listeningInterfaceTextBox.Text = libUcfeSettings.ListeningInterface;
        string terminalsSetting;
        terminalsSetting = libUcfeSettings.Terminals;
        // A null setting becomes empty so Split cannot fail. Splitting an empty string yields one
        // empty entry with a single part, which matches no branch, so no row is added.
        if (terminalsSetting == null)
        {
          terminalsSetting = String.Empty;
        }
        string terminals;
        terminals = terminalsSetting;
        string[] entries;
        string appDirectory;
        // Entries are separated by ';' and fields by ':', and the field count picks the row
        // layout. Every row has eight columns, and parts[2] is placed in none of them. Counts of 1
        // or above 9 are skipped without notice, so a value containing ':' shifts the count. For
        // example, "T1:pos:x:caja:secret" has 5 parts and becomes {T1, pos, caja, ***, "", "", "",
        // "Oficina central"}, with "secret" kept in the Tag.
        entries = terminals.Split(new char[] {';'});
        foreach (string entry in entries)
        {
          string[] parts = entry.Split(new char[] {':'});
          if (parts.Length == 2)
            terminalsListView.Items.Add(new ListViewItem(new string[] {parts[0], parts[1], String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, "Oficina central"}));
          else if (parts.Length == 3)
          {
            terminalsListView.Items.Add(new ListViewItem(new string[]
              {parts[0], parts[1], String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, "Oficina central"}));
          }
          else if (parts.Length == 4)
            terminalsListView.Items.Add(new ListViewItem(new string[] {parts[0], parts[1], parts[3], String.Empty, String.Empty, String.Empty, String.Empty, "Oficina central"}));
          else if (parts.Length == 5)
          {
            // The column shows "***" only when parts[4] is non-empty, so an empty value stays
            // visibly empty.
            String passwordMask = String.IsNullOrEmpty(parts[4]) ? String.Empty : "***";
            ListViewItem item = new ListViewItem(new string[] {parts[0], parts[1], parts[3], passwordMask, String.Empty, String.Empty, String.Empty, "Oficina central"});
            // The real value lives only in the Tag of sub-item 3, and the visible text is just the
            // mask, so any code reading it back must use the Tag.
            item.SubItems[3].Tag = parts[4];
            terminalsListView.Items.Add(item);
          }
          else if (parts.Length == 6)
          {
            String passwordMask = String.IsNullOrEmpty(parts[4]) ? String.Empty : "***";
            ListViewItem item = new ListViewItem(new string[] {parts[0], parts[1], parts[3], passwordMask, parts[5], String.Empty, String.Empty, "Oficina central"});
            item.SubItems[3].Tag = parts[4];
            terminalsListView.Items.Add(item);
          }
          else if (parts.Length == 7)
          {
            String passwordMask = String.IsNullOrEmpty(parts[4]) ? String.Empty : "***";
            // With seven parts, column 6 receives the fixed text "523" only when parts[6] is
            // non-empty, and the last column keeps the default "Oficina central".
            ListViewItem item = new ListViewItem(new string[] {parts[0], parts[1], parts[3], passwordMask, parts[5], parts[6], String.IsNullOrEmpty(parts[6]) ? "" : "523", "Oficina central"});
            item.SubItems[3].Tag = parts[4];
            terminalsListView.Items.Add(item);
          }
          else if (parts.Length == 8)
          {
            String passwordMask = String.IsNullOrEmpty(parts[4]) ? String.Empty : "***";
            // With eight parts, parts[7] replaces the default "Oficina central" in the last
            // column, while column 6 follows the same "523" rule as the seven-part case.
            ListViewItem item = new ListViewItem(new string[]
              {parts[0], parts[1], parts[3], passwordMask, parts[5], parts[6], String.IsNullOrEmpty(parts[6]) ? "" : "523", parts[7]});
            item.SubItems[3].Tag = parts[4];
            terminalsListView.Items.Add(item);
          }
          else if (parts.Length == 9)
          {
            String passwordMask = String.IsNullOrEmpty(parts[4]) ? String.Empty : "***";
            // With nine parts, parts[8] fills column 6 and parts[7] fills column 7, so their order
            // in the row is the reverse of their order in the string.
            ListViewItem item = new ListViewItem(new string[] {parts[0], parts[1], parts[3], passwordMask, parts[5], parts[6], parts[8], parts[7]});
            item.SubItems[3].Tag = parts[4];
            terminalsListView.Items.Add(item);
          }
        }

        // With no instance name in the app config, the installer's default name is shown instead.
        // This requires EnsureProjectInstaller to have set up installer first.
        if (string.IsNullOrEmpty(AppConfig.Settings.ServiceInstanceName))
        {
          // Instalacion
          this.EnsureProjectInstaller();
          instanceNameBox.Text = installer.DefaultInstanceName;
        }
        else
          instanceNameBox.Text = AppConfig.Settings.ServiceInstanceName;
        // Writes the shown name back to libUcfeSettings, because the service lookup below reads it
        // from there.
        libUcfeSettings.ServiceInstanceName = instanceNameBox.Text;
        if (ElevationHelper.IsRunningAsAdministrator())
        {
          try
          {
            // Constructing the controller and reading DisplayName act as an existence probe; the
            // value read is not otherwise used. If the read succeeds, the service is treated as
            // installed and only uninstall is offered.
            ServiceController controller = new ServiceController(libUcfeSettings.ServiceInstanceName);
            string displayName = controller.DisplayName;
            uninstallButton.Enabled = true;
          }
          catch (Exception ex)
          {
            // Only ArgumentException and InvalidOperationException count as "not installed"; any
            // other exception is rethrown. In that case install is enabled and the name box
            // becomes editable, with the normal window background.
            if (!(ex is ArgumentException) && !(ex is InvalidOperationException))
              throw;
            installButton.Enabled = true;
            instanceNameBox.ReadOnly = false;
            instanceNameBox.BackColor = SystemColors.Window;
          }
        }
        else
        {
          // Without elevation, neither install button is enabled, and the two notes explain why.
          adminInstallNoteLabel.Visible = true;
          runAsAdminNoteLabel.Visible = true;
        }
        // Each file-inbox folder field is overwritten only when its setting is non-empty, so
        // otherwise the control keeps the text it already has.
        if (!string.IsNullOrEmpty(libUcfeSettings.FileInboxWorkingFolder))
          fileInboxFolderTextBox.Text = libUcfeSettings.FileInboxWorkingFolder;
        if (!string.IsNullOrEmpty(libUcfeSettings.FileInboxRequestFolderName))
          requestFolderTextBox.Text = libUcfeSettings.FileInboxRequestFolderName;
        if (!string.IsNullOrEmpty(libUcfeSettings.FileInboxResponseFolderName))
          responseFolderTextBox.Text = libUcfeSettings.FileInboxResponseFolderName;
        if (!string.IsNullOrEmpty(libUcfeSettings.FileInboxTemporaryFolderName))
          temporaryFolderTextBox.Text = libUcfeSettings.FileInboxTemporaryFolderName;
        if (!string.IsNullOrEmpty(libUcfeSettings.FileInboxErrorFolderName))
          errorFolderTextBox.Text = libUcfeSettings.FileInboxErrorFolderName;
        if (!string.IsNullOrEmpty(libUcfeSettings.FileInboxRequestWildcard))
          requestWildcardTextBox.Text = libUcfeSettings.FileInboxRequestWildcard;
        fileInboxTxtCheck.Checked = libUcfeSettings.FileInboxUseIncomingCfeInTxtFormat;
        fileInboxPassthroughCheck.Checked = libUcfeSettings.FileInboxPassthrough;
        if (libUcfeSettings.EnableFileInbox)
        {
          // The handler is detached while Checked is set, so FileInboxCheckedChanged does not run
          // during loading. The enabled state and the note are then applied directly instead.
          enableLoggingCheck.CheckedChanged -= new EventHandler(this.FileInboxCheckedChanged);
          enableLoggingCheck.Checked = true;
          enableLoggingCheck.CheckedChanged += new EventHandler(this.FileInboxCheckedChanged);
          this.SetFileInboxEnabled(true);
          noteLabel.Visible = false;
        }
        else
        {
          this.SetFileInboxEnabled(false);
          noteLabel.Visible = true;
        }
        sqlInboxPollTextBox.Text = libUcfeSettings.SqlInboxDatabaseReadPollInMs.ToString(System.Globalization.CultureInfo.InvariantCulture);
        sqlInboxTxtCheck.Checked = libUcfeSettings.SqlInboxUseIncomingCfeInTxtFormat;
        sqlInboxPassthroughCheck.Checked = libUcfeSettings.SqlInboxPassthrough;
        if (libUcfeSettings.EnableSqlServerInbox)
        {
          sqlInboxCheck.Checked = true;
          this.SetSqlInboxEnabled(true);
        }
        else
          this.SetSqlInboxEnabled(false);
        wsInboxUrlTextBox.Text = libUcfeSettings.WsInboxUrl;
        wsInboxTxtCheck.Checked = libUcfeSettings.WsInboxUseIncomingCfeInTxtFormat;
        wsInboxPassthroughCheck.Checked = libUcfeSettings.WsInboxPassthrough;
        wsInboxLtGtCheck.Checked = libUcfeSettings.WsInboxCompatibilityLtGt;
        if (libUcfeSettings.EnableWsInbox)
        {
          wsInboxCheck.Checked = true;
          this.SetWsInboxEnabled(true);
        }
        else
          this.SetWsInboxEnabled(false);
        mySqlInboxPollTextBox.Text = libUcfeSettings.MySqlInboxDatabaseReadPollInMs.ToString(System.Globalization.CultureInfo.InvariantCulture);
        mySqlInboxTxtCheck.Checked = libUcfeSettings.MySqlInboxUseIncomingCfeInTxtFormat;
        mySqlInboxPassthroughCheck.Checked = libUcfeSettings.MySqlInboxPassthrough;
        mySqlInboxConnectionTextBox.Text = libUcfeSettings.MySqlInboxConnectionString;
        if (libUcfeSettings.EnableMySqlInbox)
        {
          mySqlInboxCheck.Checked = true;
          this.SetMySqlInboxEnabled(true);
        }
        else
          this.SetMySqlInboxEnabled(false);
        pos2000ListeningPortTextBox.Text = libUcfeSettings.Pos2000ListeningPort.ToString(System.Globalization.CultureInfo.InvariantCulture);
        pos2000ListeningInterfaceTextBox.Text = libUcfeSettings.Pos2000ListeningInterface;
        // The index returned here must fall in the 0 to 6 range that GetQrImageFormat maps back,
        // or reading the combo later throws BugException.
        qrImageFormatCombo.SelectedIndex = this.GetQrImageFormatCode(libUcfeSettings.QrImageFormat);
        printingTimeoutTextBox.Text = libUcfeSettings.PrintingTimeout.ToString(System.Globalization.CultureInfo.InvariantCulture);
        depurationXmlDaysTextBox.Text = libUcfeSettings.DepurationXmlDays.ToString(System.Globalization.CultureInfo.InvariantCulture);
        depurationCfeFileWeeksTextBox.Text = libUcfeSettings.DepurationCfeFileWeeks.ToString(System.Globalization.CultureInfo.InvariantCulture);
        depurationCfeDaysTextBox.Text = libUcfeSettings.DepurationCfeDays.ToString(System.Globalization.CultureInfo.InvariantCulture);
        maxLogsTextBox.Text = libUcfeSettings.MaxLogs.ToString(System.Globalization.CultureInfo.InvariantCulture);
        sizeLogsTextBox.Text = libUcfeSettings.SizeLogs.ToString(System.Globalization.CultureInfo.InvariantCulture);
        // Both times are read as four-character HHmm text placed on today's date with zero
        // seconds, so "0730" becomes 07:30. Text shorter than four characters makes Substring
        // throw, and non-digits make int.Parse throw; either one aborts the rest of loading.
        if (!string.IsNullOrEmpty(libUcfeSettings.UpdateTimeFrom) && !string.IsNullOrEmpty(libUcfeSettings.UpdateTimeTo))
        {
          DateTime now = DateTime.Now;
          fromTimePicker.Value = new DateTime(now.Year, now.Month, now.Day, int.Parse(libUcfeSettings.UpdateTimeFrom.Substring(0, 2)), int.Parse(libUcfeSettings.UpdateTimeFrom.Substring(2, 2)), 0);
          untilTimePicker.Value = new DateTime(now.Year, now.Month, now.Day, int.Parse(libUcfeSettings.UpdateTimeTo.Substring(0, 2)), int.Parse(libUcfeSettings.UpdateTimeTo.Substring(2, 2)), 0);
        }
        if (libUcfeSettings.EnablePrinting)
        {
          acceptLicenseCheck.Checked = true;
          this.SetPrintingEnabled(true);
        }
        else
          this.SetPrintingEnabled(false);
        printingDir1TextBox.Text = libUcfeSettings.PrintingServiceDir1;
        versionTextBox.Text = libUcfeSettings.PrintingServiceDir2;
        appDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        if (!Directory.Exists(Path.Combine(appDirectory, "A\\cb15f49b6f6cf698b1ff16e64562222f9.exe")) || !( ElevationHelper.IsRunningAsAdministrator() ))
        {
          acceptLicenseCheck.Enabled = false;
          printingDir1TextBox.Enabled = false;
          versionTextBox.Enabled = false;
          if (!( ElevationHelper.IsRunningAsAdministrator() ))
          {
            copyrightLabel.Visible = true;
          }
        }
        if (libUcfeSettings.EnableDepuration)
        {
          depurationCheck.Checked = true;
          this.SetDepurationEnabled(true);
        }
        else
          this.SetDepurationEnabled(false);
        // The UCFE fields and panels load last, after all inbox and printing sections.
        this.LoadUcfeSettings();
        // Cancel is available only when a template was imported or the connection string was
        // modified.
        cancelButton.Enabled = (AppConfig.Settings.SeHaImportadoUnaPlantilla || AppConfig.Settings.SeModificoCadenaConexion);
      }
      finally
      {
        loading = false;
      }
    }

    /// <summary>
    /// The password gate runs first, and the notices below are reached only if it passes or no
    /// password is stored.
    /// </summary>
    private void CheckPasswordAndNotify(object sender, EventArgs e)
    {
      // A database that cannot answer counts as one with no password stored: the form opens.
      string password = null;
      try { password = settingsContext.GetPassword(AppConfig.Settings.ConnectionString); } catch (Exception) { }
      if (!string.IsNullOrEmpty(password))
      {
        // The stored value is transformed by the LibUcfeSettings method before being compared with
        // the typed text. The != comparison is ordinal and case-sensitive.
        password = LibUcfeSettings.c38c1100bb5bda63b6f490d24e8cb87e5(password);
        PasswordDialog dialog = new PasswordDialog("Tenga presente que la carpeta no contiene archivos. Son creados automaticamente cuando el servicio realiza su inicializacion. Una vez que el servicio haya iniciado, la carpeta contendra todos los archivos necesarios de configuracion. Posteriormente la podra editar o borrar las veces que desee.");
        try
        {
          if (dialog.ShowDialog(this) == DialogResult.OK)
          {
            if (password != dialog.Password)
            {
              MessageBox.Show("Roo! No tienepermitido ejecutar esta funci贸n.", "Administrador de configuraci贸n", MessageBoxButtons.OK, MessageBoxIcon.Warning);
              // Setting DialogResult to Cancel before Close tells the caller that the form was
              // refused, and the return skips the notices.
              DialogResult = DialogResult.Cancel;
              Close();
              return;
            }
          }
          else
          {
            // Dismissing the password dialog is handled the same way as a wrong password.
            DialogResult = DialogResult.Cancel;
            Close();
            return;
          }
        }
        finally
        {
          // A form shown with ShowDialog is not disposed when it closes, so the finally block
          // releases it on every path, including the early returns.
          dialog.Dispose();
        }
      }
      // Both notices can appear, one after the other, in this order.
      if (AppConfig.Settings.SeHaImportadoUnaPlantilla)
      {
        MessageBox.Show(this, "La plantilla que ha importado contiene datos de la antenna para la numeraci贸n de comprobantes fiscales electr贸nicos.\n\nNotar que este directorio de trabajo del servicio esta compartido entre todas las instancias que el servicio corra y si no existe solo sera creado por el servicio, en el ultimo inicio del mismo.\n\nSi existe la carpeta, una ves que el servicio inicie corectamente, lo podra borrar y empezar en una PC en blanco.\n\nRecordar que los servicios estan instalados para que inicien con el Sistema Operativo.", "Administrador de configuraci√≥n", MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      if (AppConfig.Settings.SeModificoCadenaConexion)
        MessageBox.Show(this, "Ha modificado la cadena de conexion de este administrador de configuracion. Para aplicar los cambios deberia borrar la cadena de conexion usada por el servicio en el directorio de trabajo antes de iniciar el servicio. ", "Administrador de configuraci√≥n", MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    private void LoadUcfeSettings()
    {
      ucfeHostTextBox.Text = libUcfeSettings.HostUcfe;
      ucfeHostIsWsInboxCheck.Checked = libUcfeSettings.HostUcfeEsBandejaWebService;
      // The port field is written only when a value is present; otherwise the text box keeps its
      // current content.
      if (libUcfeSettings.PuertoUcfe.HasValue)
        ucfePortTextBox.Text = libUcfeSettings.PuertoUcfe.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
      // The working folder and publication URL are copied as stored, without the empty-string
      // guards used for the file-inbox folders.
      workingFolderTextBox.Text = libUcfeSettings.CarpetaDeTrabajo;
      dgiPublicationUrlTextBox.Text = libUcfeSettings.UrlPublicacionDgi;
      statusReportIntervalTextBox.Text = libUcfeSettings.IntervaloReporteEstado.ToString(System.Globalization.CultureInfo.InvariantCulture);
      pendingCfeIntervalTextBox.Text = libUcfeSettings.IntervaloProcesamientoCfePendientes.ToString(System.Globalization.CultureInfo.InvariantCulture);
      caeRangeCheckIntervalTextBox.Text = libUcfeSettings.RangosCaeIntervaloChequeo.ToString(System.Globalization.CultureInfo.InvariantCulture);
      userSendTimeoutTextBox.Text = libUcfeSettings.TimeOutEnvioCfeUsuario.ToString(System.Globalization.CultureInfo.InvariantCulture);
      queueSendTimeoutTextBox.Text = libUcfeSettings.TimeOutEnvioCfeCola.ToString(System.Globalization.CultureInfo.InvariantCulture);
      // The CAE-range and certificate panels load themselves from the same settings object after
      // the plain fields.
      this.caeRangesPanel.LoadSettings(libUcfeSettings);
      this.certificateSelector.LoadSettings(libUcfeSettings);
    }

    /// <summary>
    /// Unlike the other section helpers, this one is public. It toggles the file-inbox fields but
    /// not the check box that drives them.
    /// </summary>
    public void SetFileInboxEnabled(bool enabled)
    {
      fileInboxFolderTextBox.Enabled = enabled;
      requestFolderTextBox.Enabled = enabled;
      responseFolderTextBox.Enabled = enabled;
      temporaryFolderTextBox.Enabled = enabled;
      errorFolderTextBox.Enabled = enabled;
      requestWildcardTextBox.Enabled = enabled;
      fileInboxTxtCheck.Enabled = enabled;
      fileInboxPassthroughCheck.Enabled = enabled;
    }

    /// <summary>
    /// This toggles the connection box even though LoadSettings does not fill it.
    /// </summary>
    private void SetSqlInboxEnabled(bool enabled)
    {
      sqlInboxConnectionTextBox.Enabled = enabled;
      sqlInboxPollTextBox.Enabled = enabled;
      sqlInboxTxtCheck.Enabled = enabled;
      sqlInboxPassthroughCheck.Enabled = enabled;
    }

    private void SetWsInboxEnabled(bool enabled)
    {
      wsInboxUrlTextBox.Enabled = enabled;
      wsInboxTxtCheck.Enabled = enabled;
      wsInboxPassthroughCheck.Enabled = enabled;
      wsInboxLtGtCheck.Enabled = enabled;
    }

    /// <summary>
    /// LoadSettings may disable these two fields again after this call, depending on elevation and
    /// the fixed entry's presence.
    /// </summary>
    private void SetPrintingEnabled(bool enabled)
    {
      printingDir1TextBox.Enabled = enabled;
      versionTextBox.Enabled = enabled;
    }

    /// <summary>
    /// This switches all four MySQL inbox fields together, matching the state of the MySQL check
    /// box.
    /// </summary>
    private void SetMySqlInboxEnabled(bool enabled)
    {
      mySqlInboxConnectionTextBox.Enabled = enabled;
      mySqlInboxTxtCheck.Enabled = enabled;
      mySqlInboxPassthroughCheck.Enabled = enabled;
      mySqlInboxPollTextBox.Enabled = enabled;
    }
  }
}
