/*
 * Shows a dialog that builds, tests and stores a SQL connection string, either for an existing
 * catalog or for a new one it creates. It works in one of two modes, chosen by the inbox flag,
 * which picks the labels, the setup call on DatabaseHelper and the configuration entry that the
 * fields are filled from. When the form loads, that stored string is split into the server,
 * catalog and credential fields. GenerarCadenaConexion turns the current field values back into a
 * string for testing, listing catalogs, changing the password and the final result. The flags
 * m_mostrarAyuda and m_limpiarTextDataSource decide when editing the server or catalog combos
 * empties the password box.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace CfeInbox
{
  internal class DatabaseConnectionForm : Form
  {
    /// <summary>
    /// Progress window for database setup. It is created on the first progress event and released
    /// when code 100 arrives.
    /// </summary>
    private ProgressDialog m_fsSplash;

    private readonly DatabaseHelper m_databaseHelper;
    /// <summary>
    /// Selects inbox mode. It picks CreateInboxDatabase over CreateDatabase and
    /// SqlInboxConnectionString over ConnectionString, and it stops GuardarCadenaConexion from
    /// writing settings.
    /// </summary>
    private readonly bool Inbox;
    /// <summary>
    /// Stays true until Load finishes. While it is true, password edits and combo edits made by
    /// initialization code do not touch m_limpiarTextDataSource or the password box.
    /// </summary>
    private bool m_mostrarAyuda = true;
    /// <summary>
    /// Title passed to the progress window. TestearCadena sets it before any progress event can
    /// arrive.
    /// </summary>
    private string m_tituloActual = String.Empty;
    private string m_titulo = String.Empty;
    /// <summary>
    /// While true after load, the first server or catalog edit empties the password box. Any
    /// password change after load sets it to false.
    /// </summary>
    private bool m_limpiarTextDataSource;

    public DatabaseConnectionForm(DatabaseHelper databaseHelper, bool inbox, bool limpiarTextDataSource)
    {
      m_databaseHelper = databaseHelper;
      Inbox = inbox;
      m_limpiarTextDataSource = limpiarTextDataSource;

      InitializeComponent();
      // Replaces the RES.Constants.Database placeholder inside the heading with the name of the
      // inbox or emission database.
      lblCompletar.Text = lblCompletar.Text.Replace(RES.Constants.Database, Inbox ? RES.Constants.DatabaseInbox : RES.Constants.DatabaseEmision);
      btnCreateDatabase.Text = Inbox ? RES.Help.CrearBaseInbox : RES.Help.CrearBase;
    }

    /// <summary>
    /// Set only when the dialog is accepted, so it stays null after a cancel.
    /// </summary>
    public string ConnectionString { get; private set; }

    public string FormTitle
    {
      // Applied only in Load, so it must be set before the form is shown.
      set { m_titulo = value; }
    }

    /// <summary>
    /// True only after the new-database path has created the catalog.
    /// </summary>
    public bool DatabaseWasCreated { get; private set; }

    /// <summary>
    /// Appends the pieces in a fixed order: data source, then either SQL credentials or integrated
    /// security, then the catalog. With completa true it always targets RES.Settings.DatabaseMaster
    /// instead of a chosen catalog. Otherwise it uses the new name from cboServer in new-database
    /// mode, or the existing name from cboCatalog.
    /// </summary>
    private string GenerarCadenaConexion(
        Boolean completa,
        String passwordParametro
    )
    {
      StringBuilder ConnectionString = new StringBuilder();
      ConnectionString.Append(RES.Settings.Data + tstDataSource.Text + RES.Settings.Catalog);

      if (!rbWindowsSecurity.Checked)
        ConnectionString.Append(RES.Settings.UserID + txtUserID.Text + RES.Settings.Password + passwordParametro + RES.Settings.Catalog);
      else
        ConnectionString.Append(RES.Settings.IntegratedSecurity);

      if (completa)
        ConnectionString.Append(RES.Settings.DatabaseMaster);
      else if (rbInstanciaRemota.Checked)
        ConnectionString.Append(RES.Settings.InitialCatalog + cboServer.Text + RES.Settings.Catalog);
      else
        ConnectionString.Append(RES.Settings.InitialCatalog + cboCatalog.Text + RES.Settings.Catalog);

      return ConnectionString.ToString();
    }

    private string GenerarCadenaConexion()
    {
      return GenerarCadenaConexion(false, txtPassword.Text);
    }

    private void btnCancelar_Click(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
    }

    private void rbLocal_CheckedChanged(object sender, EventArgs e)
    {
      // Resets the button text that rbInstanciaRemota_CheckedChanged replaced, and enables only
      // the controls used with an existing catalog.
      btnCreateDatabase.Text = Inbox ? RES.Help.CrearBaseInbox : RES.Help.CrearBase;
      cboServer.Enabled = false;
      btnUserPassword.Enabled = true;
      cboCatalog.Enabled = true;
      chkSobreescribir.Enabled = false;
      this.cboCatalog.Focus();
    }

    private void rbInstanciaRemota_CheckedChanged(object sender, EventArgs e)
    {
      // In new-database mode the test button is disabled, and the overwrite checkbox becomes
      // available.
      btnCreateDatabase.Text = RES.Constants.CrearInstancia;
      cboServer.Enabled = true;
      cboCatalog.Enabled = false;
      btnUserPassword.Enabled = false;
      chkSobreescribir.Enabled = true;
      this.cboServer.Focus();
    }

    /// <summary>
    /// Creates the database through DatabaseHelper and reports progress through
    /// EventoDatabaseSetup. It returns false after logging and showing the error, and the cursor is
    /// reset in every case.
    /// </summary>
    private Boolean TestearCadena(ConnectionNotifier dsDatabaseSetup)
    {
      try
      {
        this.Cursor = Cursors.WaitCursor;

        // Must be set before subscribing, because the first event builds the progress window with
        // this title.
        m_tituloActual = RES.Info.VerificandoCadenaConexion;

        // Each call subscribes to a new notifier, so handlers do not pile up on one instance.
        dsDatabaseSetup.Message += new ConnectionNotifier.MessageEventHandler(this.EventoDatabaseSetup);

        if (Inbox)
        {
          m_databaseHelper.CreateInboxDatabase(dsDatabaseSetup, chkSobreescribir.Checked);
        }
        else
          m_databaseHelper.CreateDatabase(dsDatabaseSetup, chkSobreescribir.Checked);

        // Copies the new name into cboCatalog and switches to existing-catalog mode. This makes
        // the caller's next GenerarCadenaConexion target the catalog just created.
        cboCatalog.Text = cboServer.Text;
        rbLocal.Checked = true;

        return true;

      }
      catch (Exception Er)
      {
        Logger.LogError(Logger.FormatExceptionDetails(RES.Error.ErrorCrearBase, Er), false);
        DialogResult Opcion = MessageBox.Show(RES.Error.ErrorCrearBase + Environment.NewLine + Er.Message, RES.Constants.AttentionError, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return false;

      }
      finally
      {
        this.Cursor = Cursors.Default;
      }
    }

    private void btnCreateDatabase_Click(object sender, EventArgs e)
    {
      // The mode that is selected decides which combo must hold a name.
      if ((rbInstanciaRemota.Checked && cboServer.Text.Length == 0) ||
      (rbLocal.Checked && cboCatalog.Text.Length == 0))
      {
        MessageBox.Show(RES.Error.SeleccionarBaseSql,
           RES.Constants.AttentionError,
           MessageBoxButtons.OK,
           MessageBoxIcon.Error);
        return;
      }
      // SQL logins need a password. Integrated security skips this check.
      if (!rbWindowsSecurity.Checked && String.IsNullOrEmpty(txtPassword.Text))
      {
        DialogResult Opcion = MessageBox.Show(RES.Constants.ConfirmarSinPassword,
           RES.Error.VerifiqueInformacion,
           MessageBoxButtons.OK,
           MessageBoxIcon.Warning);
        txtPassword.Focus();
        return;
      }
      else
      {
        string strConnectionString = GenerarCadenaConexion();
        if (rbInstanciaRemota.Checked)
        {
          try
          {
            btnCancel.Enabled = false;
            btnCreateDatabase.Enabled = false;
            // Refresh and DoEvents let the disabled buttons repaint before the long setup call
            // blocks the UI thread.
            this.Refresh();
            Application.DoEvents();

            if (!TestearCadena(new ConnectionNotifier(strConnectionString, cboServer.Text)))
              return;

            this.DatabaseWasCreated = true;
            // This string is rebuilt after TestearCadena has switched to existing-catalog mode, so
            // it names cboCatalog rather than the creation target.
            this.ConnectionString = GenerarCadenaConexion();

            GuardarCadenaConexion(this.ConnectionString);

            this.DialogResult = DialogResult.OK;
            this.Close();
          }
          finally
          {
            // Runs on success, on failure and on the early return, so both buttons are always
            // enabled again.
            btnCancel.Enabled = true;
            btnCreateDatabase.Enabled = true;
          }
        }
        else if (m_databaseHelper.TestearConexion(strConnectionString))
        {
          // Saves the tested string, then rebuilds it from the unchanged fields, so both strings
          // hold the same text.
          GuardarCadenaConexion(strConnectionString);
          this.ConnectionString = GenerarCadenaConexion();

          this.DialogResult = DialogResult.OK;
          this.Close();
        }
        else
        {
          DialogResult Opcion = MessageBox.Show(RES.Error.CadenaConexionIncorrecta,
             RES.Constants.AttentionError,
             MessageBoxButtons.OK,
             MessageBoxIcon.Error);
        }
      }
    }

    /// <summary>
    /// Receives setup progress. If the window is missing or was disposed it opens a new one, so
    /// events that arrive after completion open a fresh window.
    /// </summary>
    private void EventoDatabaseSetup(Object sender, ProgressEventArgs e)
    {
      if (m_fsSplash == null || m_fsSplash.IsDisposed)
      {
        m_fsSplash = new ProgressDialog(m_tituloActual, RES.Info.CreandoBase);
        m_fsSplash.Show();
      }
      // Code 100 marks completion. Any other code, for example 40, updates the bar and shows the
      // event's message.
      if (e.Code == 100)
      {
        m_fsSplash.Close();
        m_fsSplash.Dispose();
        m_fsSplash = null;
        this.Refresh();
      }
      else
      {
        m_fsSplash.UpdateProgress(e.Message, e.Code);
      }
    }

    private void DatabaseConnectionForm_Load(object sender, EventArgs e)
    {
      try
      {
        // An empty title keeps the designer's default text.
        if (m_titulo != string.Empty)
        {
          this.Text = m_titulo;
        }

        string ConnectionString;

        if (AppConfig.Settings == null)
          return;

        if (!Inbox)
          ConnectionString = AppConfig.Settings.ConnectionString;
        else
          ConnectionString = AppConfig.Settings.SqlInboxConnectionString;

        if (AppConfig.Settings == null || String.IsNullOrEmpty(ConnectionString))
          return;

        // Each "name=value" segment is matched by its lowercased name, so only RES.Settings keys
        // written in lowercase can ever match.
        string[] aConnectionString = ConnectionString.Split(';');

        foreach (string strSetting in aConnectionString)
        {

          string[] aSetting = strSetting.Split('=');
          string name = aSetting[0].ToLower();

          if (name == RES.Settings.DataSource ||
             name == RES.Settings.Server)
          {
            tstDataSource.Text = aSetting[1];
          }
          else if (name == RES.Settings.Database ||
             name == RES.Settings.DatabaseInitialCatalog)
          {
            cboCatalog.Text = aSetting[1];
            // A stored catalog means existing-catalog mode.
            rbLocal.Checked = true;
          }
          else if (name == RES.Settings.UserId ||
             name == RES.Settings.Uid)
          {
            txtUserID.Text = aSetting[1];
            // A user id or a password switches the form to SQL authentication.
            rbUserPassword.Checked = true;
          }
          else if (name == RES.Settings.PasswordKey ||
            name == RES.Settings.Pwd)
          {
            // The flag is flipped here. If it started true, the box is emptied and the flag
            // becomes false, so later edits clear nothing. If it started false, the stored
            // password is shown and the flag becomes true, so the first server or catalog edit
            // clears it.
            txtPassword.Text = (m_limpiarTextDataSource) ? String.Empty : aSetting[1];
            m_limpiarTextDataSource = !m_limpiarTextDataSource;
            rbUserPassword.Checked = true;
          }
          else if (name == RES.Settings.IntegratedSecurityKey)
            rbWindowsSecurity.Checked = true;
        }
      }
      finally
      {
        // Runs on every exit, including the early returns, so the password and combo handlers are
        // always armed once loading ends.
        m_mostrarAyuda = false;
      }
    }

    /// <summary>
    /// Expects AppConfig.Settings to be non-null. It marks the setting as modified only when the
    /// value actually changes.
    /// </summary>
    private void GuardarCadenaConexion(string cadenaConexion)
    {
      if (!Inbox && AppConfig.Settings.ConnectionString != cadenaConexion)
      {
        AppConfig.Settings.ConnectionString = cadenaConexion;
        AppConfig.Settings.SeModificoCadenaConexion = true;
      }
    }

    /// <summary>
    /// Tests the current string. In emission mode with an existing catalog it also compares the
    /// server version with AppConfig.MminSupported.
    /// </summary>
    private void btnUserPassword_Click_1(object sender, EventArgs e)
    {
      if (!rbWindowsSecurity.Checked && String.IsNullOrEmpty(txtPassword.Text))
      {
        DialogResult Opcion = MessageBox.Show(
           RES.Constants.ConfirmarSinPassword,
           RES.Error.ProbarConexion,
           MessageBoxButtons.OK,
           MessageBoxIcon.Warning);
        txtPassword.Focus();
      }
      else
      {
        try
        {
          this.Cursor = Cursors.WaitCursor;
          btnUserPassword.Enabled = false;
          Application.DoEvents();
          string strConnectionString = GenerarCadenaConexion();

          if (m_databaseHelper.TestearConexion(strConnectionString))
          {
            if (Inbox)
            {
              DialogResult Opcion = MessageBox.Show(
              RES.Error.CadenaConexionOk,
              RES.Error.AIniciarSession,
              MessageBoxButtons.OK,
              MessageBoxIcon.Information);
            }
            else
            {
              // Stays 0 unless existing-catalog mode is selected and the version query succeeds,
              // and 0 leads to the plain success message.
              decimal majorVersion = 0;
              if (rbLocal.Checked)
              {
                try
                {
                  majorVersion = m_databaseHelper.GetInfoServerMySQL(strConnectionString);
                }
                catch (ConnectionException)
                {
                  DialogResult Opcion = MessageBox.Show(
                  RES.Error.ErrorConexionServidor,
                  RES.Error.ErrorConexion,
                  MessageBoxButtons.OK,
                  MessageBoxIcon.Warning);
                  // These returns still pass through the outer finally, which enables the button
                  // again and resets the cursor.
                  return;
                }
                catch (Exception Er)
                {
                  Logger.LogError(Logger.FormatExceptionDetails(RES.Error.ErrorObtenerVersion, Er), false);
                  DialogResult Opcion = MessageBox.Show(
                  RES.Error.ErrorObtenerVersionMensaje,
                  RES.Error.VerificarVersion,
                  MessageBoxButtons.OK,
                  MessageBoxIcon.Warning);
                  return;
                }
              }

              if (majorVersion > 0)
              {
                if (majorVersion == AppConfig.MminSupported)
                  MessageBox.Show(
                  RES.Error.CadenaConexionOkVersion,
                  RES.Error.AIniciarSession,
                  MessageBoxButtons.OK,
                  MessageBoxIcon.Information);
                else
                { 
                  // Invariant formatting keeps the decimal point the same whatever the user's
                  // locale is.
                  string majorVersionString = majorVersion.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace(',', '.');
                  DialogResult Opcion = MessageBox.Show(
                  string.Format(RES.Error.CadenaConexionOkVersionIncorrecta, majorVersionString),
                  RES.Error.AIniciarSession,
                  MessageBoxButtons.OK,
                  MessageBoxIcon.Warning);
                }
              }
              else
                MessageBox.Show(
                RES.Error.CadenaConexionOk,
                RES.Error.AIniciarSession,
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);

            }
          }
          else
          {
            DialogResult Opcion = MessageBox.Show(
              RES.Error.CadenaConexionIncorrecta,
              RES.Constants.Attention,
              MessageBoxButtons.OK,
              MessageBoxIcon.Warning);

          }
        }
        finally
        {
          btnUserPassword.Enabled = true;
          this.Cursor = Cursors.Default;
        }
      }
    }

    private void EnableIntegratedSecurity(object sender, EventArgs e)
    {
      // This also fires when the option is unchecked. The final state of these fields therefore
      // also depends on EnableUserPassword, the handler for the other option.
      txtUserID.Enabled = false;
      txtPassword.Enabled = false;
      btnPasteUserPass.Enabled = false;
    }

    private void EnableUserPassword(object sender, EventArgs e)
    {
      txtUserID.Enabled = true;
      txtPassword.Enabled = true;
      btnPasteUserPass.Enabled = true;
      txtUserID.Focus();
    }

    /// <summary>
    /// Actualiza las opciones del combo pasado como parametro
    /// </summary>
    /// <param name="strConnectionString">Cadena de conexion al servidor.</param>
    /// <param name="cboSource">Combobox a actualizar.</param>
    private void ActualizarCombo(String strConnectionString, ComboBox cboSource)
    {
      // Cleared first, so a null or empty catalog list leaves the combo with no items.
      cboSource.Items.Clear();
      List<String> lstCatalogos = m_databaseHelper.GetCatalogs(strConnectionString);

      if (lstCatalogos == null || lstCatalogos.Count <= 0)
        return;

      foreach (string strCatalog in lstCatalogos)
      {
        // System catalogs and the BRAROZA catalog are hidden so they cannot be picked as the
        // target.
        if (strCatalog != RES.Constants.SystemCatalog1 &&
            strCatalog != RES.Constants.SystemCatalog2 &&
            strCatalog != RES.Constants.SystemCatalog3 &&
            strCatalog != RES.Constants.SystemCatalog4 &&
            strCatalog != RES.Constants.BRAROZA)
          cboSource.Items.Add(strCatalog);
      }            
    }

    /// <summary>
    /// Actualiza el combo con las bases de datos del servidor
    /// </summary>
    private void ActualizarCatalogosBBDD(ComboBox cboSource, Boolean btnState)
    {
      try
      {
        this.Cursor = Cursors.WaitCursor;
        btnUserPassword.Enabled = false;
        Application.DoEvents();

        // Lists catalogs through the master-database string, which does not depend on the combo's
        // current text.
        string strConnectionString = GenerarCadenaConexion(true, txtPassword.Text);
        if (!m_databaseHelper.TestearConexion(strConnectionString))
        {
          MessageBox.Show(
             RES.Error.CadenaConexionIncorrecta,
             RES.Constants.Attention,
             MessageBoxButtons.OK,
             MessageBoxIcon.Warning);
          return;
        }

        ActualizarCombo(strConnectionString, cboSource);
      }
      finally
      {
        // Restores the test button's state for the mode that is selected: off when cboServer is
        // refreshed, on when cboCatalog is.
        btnUserPassword.Enabled = btnState;
        this.Cursor = Cursors.Default;
      }
    }

    private void cboServer_DropDown(object sender, EventArgs e)
    {
      ActualizarCatalogosBBDD(this.cboServer, false);
    }

    private void cboCatalog_DropDown(object sender, EventArgs e)
    {
      ActualizarCatalogosBBDD(this.cboCatalog, true);
    }

    private void cboServer_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Picking a listed catalog as the creation target means it already exists, so overwrite is
      // switched on.
      chkSobreescribir.Checked = true;
      if (!m_mostrarAyuda && m_limpiarTextDataSource)
        txtPassword.Text = String.Empty;
    }

    private void btnPasteUserPass_Click(object sender, EventArgs e)
    {
      PasswordChangeDialog dlgCambioPassword = new PasswordChangeDialog(RES.Info.CambiarPassword);
      if (dlgCambioPassword.ShowDialog(this) == DialogResult.OK)
      {
        try
        {
          // Connects with the current password typed in the dialog, not the one in txtPassword.
          // The box is updated only after the change succeeds, which fires
          // txtPassword_TextChanged.
          m_databaseHelper.CambiarPassword(GenerarCadenaConexion(true, dlgCambioPassword.PasswordActual), txtUserID.Text, dlgCambioPassword.NuevaPassword);
          DialogResult Opcion = MessageBox.Show(RES.Info.PasswordCambiada, RES.Info.CambioPassword, MessageBoxButtons.OK, MessageBoxIcon.Information);
          txtPassword.Text = dlgCambioPassword.NuevaPassword;
        }
        catch (Exception Er)
        {
          DialogResult Opcion = MessageBox.Show(RES.Error.ErrorCambiarPassword + Environment.NewLine + Er.Message, RES.Constants.Attention, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
      dlgCambioPassword.Dispose();
    }

    private void txtPassword_TextChanged(object sender, EventArgs e)
    {
      // After load, any password change, including one made by the clearing handlers, turns
      // clearing off, so the password is cleared at most once.
      if (!m_mostrarAyuda)
        m_limpiarTextDataSource = false;
    }

    private void cboCatalog_TextUpdate(object sender, EventArgs e)
    {
      if (!m_mostrarAyuda && m_limpiarTextDataSource)
        txtPassword.Text = String.Empty;
    }

    private void cboServer_TextUpdate(object sender, EventArgs e)
    {
      if (!m_mostrarAyuda && m_limpiarTextDataSource)
        txtPassword.Text = String.Empty;
    }

    private void cboCatalog_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!m_mostrarAyuda && m_limpiarTextDataSource)
        txtPassword.Text = String.Empty;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private System.ComponentModel.IContainer components = null;

    private Button btnCancel;
    private RadioButton rbLocal;
    private RadioButton rbInstanciaRemota;
    private Button btnCreateDatabase;
    private RadioButton rbUserPassword;
    private RadioButton rbWindowsSecurity;
    private Label lblUserID;
    private Label lblPassword;
    private TextBox txtUserID;
    private TextBox txtPassword;
    private Label lblDataSource;
    private Button btnUserPassword;
    private TextBox tstDataSource;
    private Label lblBaseNueva;
    private Label lblBaseExistente;
    private GroupBox grpSeguridad;
    private GroupBox grpBaseDatos;
    private Panel pnlEncabezado;
    private Label lblCompletar;
    private Label lblTitulo;
    private ComboBox cboCatalog;
    private CheckBox chkSobreescribir;
    private ComboBox cboServer;
    private Button btnPasteUserPass;

    /// <summary>
    /// The designer defaults must match the handlers: an existing catalog with Windows security,
    /// the user fields and cboServer disabled. The password text set here runs while m_mostrarAyuda
    /// is still true, so the clearing flag is unaffected. btnCancel also closes the dialog through
    /// its DialogResult.
    /// </summary>
    private void InitializeComponent()
    {
      this.btnCancel = new System.Windows.Forms.Button();
      this.tstDataSource = new System.Windows.Forms.TextBox();
      this.lblBaseNueva = new System.Windows.Forms.Label();
      this.lblBaseExistente = new System.Windows.Forms.Label();
      this.rbLocal = new System.Windows.Forms.RadioButton();
      this.btnUserPassword = new System.Windows.Forms.Button();
      this.rbInstanciaRemota = new System.Windows.Forms.RadioButton();
      this.rbWindowsSecurity = new System.Windows.Forms.RadioButton();
      this.lblPassword = new System.Windows.Forms.Label();
      this.txtPassword = new System.Windows.Forms.TextBox();
      this.rbUserPassword = new System.Windows.Forms.RadioButton();
      this.lblUserID = new System.Windows.Forms.Label();
      this.txtUserID = new System.Windows.Forms.TextBox();
      this.lblDataSource = new System.Windows.Forms.Label();
      this.btnCreateDatabase = new System.Windows.Forms.Button();
      this.grpSeguridad = new System.Windows.Forms.GroupBox();
      this.btnPasteUserPass = new System.Windows.Forms.Button();
      this.grpBaseDatos = new System.Windows.Forms.GroupBox();
      this.cboServer = new System.Windows.Forms.ComboBox();
      this.chkSobreescribir = new System.Windows.Forms.CheckBox();
      this.cboCatalog = new System.Windows.Forms.ComboBox();
      this.pnlEncabezado = new System.Windows.Forms.Panel();
      this.lblCompletar = new System.Windows.Forms.Label();
      this.lblTitulo = new System.Windows.Forms.Label();
      this.grpSeguridad.SuspendLayout();
      this.grpBaseDatos.SuspendLayout();
      this.pnlEncabezado.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnCancel.Location = new System.Drawing.Point(381, 386);
      this.btnCancel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(90, 23);
      this.btnCancel.TabIndex = 13;
      this.btnCancel.Text = RES.Designer.Cancelar;
      this.btnCancel.Click += new System.EventHandler(this.btnCancelar_Click);
      // 
      // tstDataSource
      // 
      this.tstDataSource.Location = new System.Drawing.Point(171, 72);
      this.tstDataSource.Name = "tstDataSource";
      this.tstDataSource.Size = new System.Drawing.Size(301, 20);
      this.tstDataSource.TabIndex = 0;
      this.tstDataSource.Text = RES.Designer.DataSourceInicial;
      // 
      // lblBaseNueva
      // 
      this.lblBaseNueva.AutoSize = true;
      this.lblBaseNueva.Location = new System.Drawing.Point(24, 114);
      this.lblBaseNueva.Name = "lblBaseNueva";
      this.lblBaseNueva.Size = new System.Drawing.Size(47, 13);
      this.lblBaseNueva.TabIndex = 10;
      this.lblBaseNueva.Text = RES.Designer.Nombre;
      // 
      // lblBaseExistente
      // 
      this.lblBaseExistente.AutoSize = true;
      this.lblBaseExistente.Location = new System.Drawing.Point(24, 42);
      this.lblBaseExistente.Name = "lblBaseExistente";
      this.lblBaseExistente.Size = new System.Drawing.Size(47, 13);
      this.lblBaseExistente.TabIndex = 9;
      this.lblBaseExistente.Text = RES.Designer.Nombre;
      // 
      // rbLocal
      // 
      this.rbLocal.Checked = true;
      this.rbLocal.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbLocal.Location = new System.Drawing.Point(7, 19);
      this.rbLocal.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
      this.rbLocal.Name = "rbLocal";
      this.rbLocal.Size = new System.Drawing.Size(290, 16);
      this.rbLocal.TabIndex = 6;
      this.rbLocal.TabStop = true;
      this.rbLocal.Text = RES.Designer.BaseExistente;
      this.rbLocal.CheckedChanged += new System.EventHandler(this.rbLocal_CheckedChanged);
      // 
      // btnUserPassword
      // 
      this.btnUserPassword.Location = new System.Drawing.Point(337, 65);
      this.btnUserPassword.Name = "btnUserPassword";
      this.btnUserPassword.Size = new System.Drawing.Size(113, 23);
      this.btnUserPassword.TabIndex = 8;
      this.btnUserPassword.Text = RES.Designer.ProbarConexion;
      this.btnUserPassword.UseVisualStyleBackColor = true;
      this.btnUserPassword.Click += new System.EventHandler(this.btnUserPassword_Click_1);
      // 
      // rbInstanciaRemota
      // 
      this.rbInstanciaRemota.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbInstanciaRemota.Location = new System.Drawing.Point(7, 89);
      this.rbInstanciaRemota.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
      this.rbInstanciaRemota.Name = "rbInstanciaRemota";
      this.rbInstanciaRemota.Size = new System.Drawing.Size(290, 16);
      this.rbInstanciaRemota.TabIndex = 9;
      this.rbInstanciaRemota.Text = RES.Designer.BaseNueva;
      this.rbInstanciaRemota.CheckedChanged += new System.EventHandler(this.rbInstanciaRemota_CheckedChanged);
      // 
      // rbWindowsSecurity
      // 
      this.rbWindowsSecurity.Checked = true;
      this.rbWindowsSecurity.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbWindowsSecurity.Location = new System.Drawing.Point(7, 19);
      this.rbWindowsSecurity.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
      this.rbWindowsSecurity.Name = "rbWindowsSecurity";
      this.rbWindowsSecurity.Size = new System.Drawing.Size(398, 16);
      this.rbWindowsSecurity.TabIndex = 1;
      this.rbWindowsSecurity.TabStop = true;
      this.rbWindowsSecurity.Text = RES.Designer.SeguridadWindows;
      this.rbWindowsSecurity.CheckedChanged += new System.EventHandler(this.EnableIntegratedSecurity);
      // 
      // lblPassword
      // 
      this.lblPassword.Location = new System.Drawing.Point(24, 90);
      this.lblPassword.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lblPassword.Name = "lblPassword";
      this.lblPassword.Size = new System.Drawing.Size(92, 14);
      this.lblPassword.TabIndex = 0;
      this.lblPassword.Text = RES.Designer.Password;
      this.lblPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // txtPassword
      // 
      this.txtPassword.Enabled = false;
      this.txtPassword.Location = new System.Drawing.Point(156, 88);
      this.txtPassword.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
      this.txtPassword.Name = "txtPassword";
      this.txtPassword.PasswordChar = '*';
      this.txtPassword.Size = new System.Drawing.Size(196, 20);
      this.txtPassword.TabIndex = 4;
      this.txtPassword.Text = RES.Designer.PasswordInicial;
      this.txtPassword.TextChanged += new System.EventHandler(this.txtPassword_TextChanged);
      // 
      // rbUserPassword
      // 
      this.rbUserPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbUserPassword.Location = new System.Drawing.Point(7, 39);
      this.rbUserPassword.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
      this.rbUserPassword.Name = "rbUserPassword";
      this.rbUserPassword.Size = new System.Drawing.Size(398, 16);
      this.rbUserPassword.TabIndex = 2;
      this.rbUserPassword.Text = RES.Designer.UsuarioPassword;
      this.rbUserPassword.CheckedChanged += new System.EventHandler(this.EnableUserPassword);
      // 
      // lblUserID
      // 
      this.lblUserID.Location = new System.Drawing.Point(24, 64);
      this.lblUserID.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lblUserID.Name = "lblUserID";
      this.lblUserID.Size = new System.Drawing.Size(124, 14);
      this.lblUserID.TabIndex = 0;
      this.lblUserID.Text = RES.Designer.Usuario;
      this.lblUserID.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // txtUserID
      // 
      this.txtUserID.Enabled = false;
      this.txtUserID.Location = new System.Drawing.Point(156, 62);
      this.txtUserID.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
      this.txtUserID.Name = "txtUserID";
      this.txtUserID.Size = new System.Drawing.Size(294, 20);
      this.txtUserID.TabIndex = 3;
      this.txtUserID.Text = RES.Designer.UsuarioInicial;
      // 
      // lblDataSource
      // 
      this.lblDataSource.Location = new System.Drawing.Point(9, 74);
      this.lblDataSource.Name = "lblDataSource";
      this.lblDataSource.Size = new System.Drawing.Size(315, 16);
      this.lblDataSource.TabIndex = 0;
      this.lblDataSource.Text = RES.Designer.Servidor;
      // 
      // btnCreateDatabase
      // 
      this.btnCreateDatabase.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnCreateDatabase.Location = new System.Drawing.Point(284, 386);
      this.btnCreateDatabase.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
      this.btnCreateDatabase.Name = "btnCreateDatabase";
      this.btnCreateDatabase.Size = new System.Drawing.Size(90, 23);
      this.btnCreateDatabase.TabIndex = 12;
      this.btnCreateDatabase.Text = RES.Help.CrearBase;
      this.btnCreateDatabase.Click += new System.EventHandler(this.btnCreateDatabase_Click);
      // 
      // grpSeguridad
      // 
      this.grpSeguridad.Controls.Add(this.btnPasteUserPass);
      this.grpSeguridad.Controls.Add(this.lblPassword);
      this.grpSeguridad.Controls.Add(this.rbWindowsSecurity);
      this.grpSeguridad.Controls.Add(this.txtPassword);
      this.grpSeguridad.Controls.Add(this.rbUserPassword);
      this.grpSeguridad.Controls.Add(this.lblUserID);
      this.grpSeguridad.Controls.Add(this.txtUserID);
      this.grpSeguridad.Location = new System.Drawing.Point(15, 94);
      this.grpSeguridad.Name = "grpSeguridad";
      this.grpSeguridad.Size = new System.Drawing.Size(457, 115);
      this.grpSeguridad.TabIndex = 1;
      this.grpSeguridad.TabStop = false;
      this.grpSeguridad.Text = RES.Designer.Seguridad;
      // 
      // btnPasteUserPass
      // 
      this.btnPasteUserPass.Enabled = false;
      this.btnPasteUserPass.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnPasteUserPass.Location = new System.Drawing.Point(360, 86);
      this.btnPasteUserPass.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
      this.btnPasteUserPass.Name = "btnPasteUserPass";
      this.btnPasteUserPass.Size = new System.Drawing.Size(90, 23);
      this.btnPasteUserPass.TabIndex = 5;
      this.btnPasteUserPass.Text = RES.Designer.CambiarPassword;
      this.btnPasteUserPass.Click += new System.EventHandler(this.btnPasteUserPass_Click);
      // 
      // grpBaseDatos
      // 
      this.grpBaseDatos.Controls.Add(this.cboServer);
      this.grpBaseDatos.Controls.Add(this.chkSobreescribir);
      this.grpBaseDatos.Controls.Add(this.cboCatalog);
      this.grpBaseDatos.Controls.Add(this.lblBaseNueva);
      this.grpBaseDatos.Controls.Add(this.rbLocal);
      this.grpBaseDatos.Controls.Add(this.lblBaseExistente);
      this.grpBaseDatos.Controls.Add(this.btnUserPassword);
      this.grpBaseDatos.Controls.Add(this.rbInstanciaRemota);
      this.grpBaseDatos.Location = new System.Drawing.Point(15, 216);
      this.grpBaseDatos.Name = "grpBaseDatos";
      this.grpBaseDatos.Size = new System.Drawing.Size(457, 163);
      this.grpBaseDatos.TabIndex = 2;
      this.grpBaseDatos.TabStop = false;
      this.grpBaseDatos.Text = RES.Designer.BaseDatos;
      // 
      // cboServer
      // 
      this.cboServer.Enabled = false;
      this.cboServer.FormattingEnabled = true;
      this.cboServer.Location = new System.Drawing.Point(82, 111);
      this.cboServer.Name = "cboServer";
      this.cboServer.Size = new System.Drawing.Size(368, 21);
      this.cboServer.TabIndex = 10;
      this.cboServer.DropDown += new System.EventHandler(this.cboServer_DropDown);
      this.cboServer.SelectedIndexChanged += new System.EventHandler(this.cboServer_SelectedIndexChanged);
      this.cboServer.TextUpdate += new System.EventHandler(this.cboServer_TextUpdate);
      // 
      // chkSobreescribir
      // 
      this.chkSobreescribir.AutoSize = true;
      this.chkSobreescribir.Enabled = false;
      this.chkSobreescribir.Location = new System.Drawing.Point(82, 135);
      this.chkSobreescribir.Margin = new System.Windows.Forms.Padding(2);
      this.chkSobreescribir.Name = "chkSobreescribir";
      this.chkSobreescribir.Size = new System.Drawing.Size(269, 17);
      this.chkSobreescribir.TabIndex = 11;
      this.chkSobreescribir.Text = RES.Designer.Sobreescribir;
      this.chkSobreescribir.UseVisualStyleBackColor = true;
      // 
      // cboCatalog
      // 
      this.cboCatalog.FormattingEnabled = true;
      this.cboCatalog.Location = new System.Drawing.Point(82, 39);
      this.cboCatalog.Name = "cboCatalog";
      this.cboCatalog.Size = new System.Drawing.Size(368, 21);
      this.cboCatalog.TabIndex = 7;
      this.cboCatalog.DropDown += new System.EventHandler(this.cboCatalog_DropDown);
      this.cboCatalog.SelectedIndexChanged += new System.EventHandler(this.cboCatalog_SelectedIndexChanged);
      this.cboCatalog.TextUpdate += new System.EventHandler(this.cboCatalog_TextUpdate);
      // 
      // pnlEncabezado
      // 
      this.pnlEncabezado.BackColor = System.Drawing.Color.White;
      this.pnlEncabezado.Controls.Add(this.lblCompletar);
      this.pnlEncabezado.Controls.Add(this.lblTitulo);
      this.pnlEncabezado.Location = new System.Drawing.Point(-7, -1);
      this.pnlEncabezado.Name = "pnlEncabezado";
      this.pnlEncabezado.Size = new System.Drawing.Size(494, 65);
      this.pnlEncabezado.TabIndex = 7;
      // 
      // lblCompletar
      // 
      this.lblCompletar.Font = new System.Drawing.Font(RES.Designer.FuenteDescripcion, 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblCompletar.Location = new System.Drawing.Point(26, 32);
      this.lblCompletar.Name = "lblCompletar";
      this.lblCompletar.Size = new System.Drawing.Size(452, 15);
      this.lblCompletar.TabIndex = 1;
      this.lblCompletar.Text = RES.Designer.Completar;
      // 
      // lblTitulo
      // 
      this.lblTitulo.Font = new System.Drawing.Font(RES.Designer.FuenteTitulo, 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblTitulo.Location = new System.Drawing.Point(15, 8);
      this.lblTitulo.Name = "lblTitulo";
      this.lblTitulo.Size = new System.Drawing.Size(464, 17);
      this.lblTitulo.TabIndex = 0;
      this.lblTitulo.Text = RES.Designer.Titulo;
      // 
      // DatabaseConnectionForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(484, 418);
      this.Controls.Add(this.pnlEncabezado);
      this.Controls.Add(this.grpBaseDatos);
      this.Controls.Add(this.grpSeguridad);
      this.Controls.Add(this.btnCreateDatabase);
      this.Controls.Add(this.tstDataSource);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.lblDataSource);
      this.DoubleBuffered = true;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
      this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "DatabaseConnectionForm";
      this.ShowIcon = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = RES.Designer.TituloFormulario;
      this.Load += new System.EventHandler(this.DatabaseConnectionForm_Load);
      this.grpSeguridad.ResumeLayout(false);
      this.grpSeguridad.PerformLayout();
      this.grpBaseDatos.ResumeLayout(false);
      this.grpBaseDatos.PerformLayout();
      this.pnlEncabezado.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
