/*
 * A Windows Forms dialog that installs or renews the program's license in one of two ways: by
 * pasting license text, or by asking a license server. The server request uses either registration
 * data or a license id typed as four 5-character groups. The host sets ApplicationId, ServerUrl
 * and LicenseServerEnabled before showing the dialog. On Load, ControlBotonesHabilitados reads the
 * global UcfeInfo.License to set button captions, fill the id boxes, set the licenciaValida and
 * ingresoPorLicencia flags, and decide whether Continue is offered. btnSolicitar_Activar_Click
 * calls SystemServices, stores the resulting license in UcfeInfo.License, reports the expiration
 * and closes with OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using BelreVex.Cfe.Core;
using BelreVex.Cfe.Core.Services;
using BelreVex.Cfe.Dal;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Utils;

namespace App.UcfeConfiguration {
 /// <summary>
 /// Dialog whose DialogResult tells the caller whether to go on: OK after a successful activation,
 /// after Continue, or on exit with a valid license; Cancel otherwise.
 /// </summary>
 internal class LicenseActivationForm : Form {
  #region Variables privadas de la ventana.

  /// <summary>Servicios de acceso a datos</summary>
  private readonly IDalServices dalServices;

  /// <summary>Indicador de instalacion nueva o actualizacion</summary>
  private readonly bool instalacionNueva;

  /// <summary>Indicador de licencia válida (licencia y fecha)</summary>
  private bool licenciaValida = false;

  /// <summary> Id del servidor de licencia </summary>
  private int idServidorLicencia = 0;

  /// <summary>Indicador de servidor de licencias habilitado</summary>
  private bool servidorLicenciaHabilitado = false;

  /// <summary>Indicador de ingreso por licencia (o por activacion)</summary>
  private bool ingresoPorLicencia = false;

  private Button btnSolicitar_Activar;
  private Button btnContinuar_Si;
  private Button btnSalir_No;
  private Button btnGlobales;
  private RadioButton radioActualizarLicencia;
  private RadioButton radioIngresoManualLicencia;
  private GroupBox grbMetodoIngreso;
  private Panel pnlIngreso;
  private Label lblDescripcion2;
  private Label lblDescripcion1;
  private StatusStrip ssrMensajes;
  private ToolStripStatusLabel tsLblMensajes;
  private GroupBox grbLicenciaManual;
  private GroupBox grbIngresoLicencia;
  private Label label23;
  private TextBox txtIdLicencia4;
  private TextBox txtIdLicencia3;
  private TextBox txtIdLicencia2;
  private TextBox txtIdLicencia1;
  private TextBox txtManualLicencia;
  private RadioButton radioActualizarDesdeServidor;
  private RadioButton radioIngresoManualDesdeServidor;
  private TextBox txtNumeroLicenciatario;
  private TextBox txtClaveLicencia;
  private Label lbl_SerieRegistro;
  private Label lbl_NumeroSerieRegistro;
  private Label lblSerieRegistro;
  private TextBox txtNombreKeyRegistro;
  private TextBox txtSerieRegistro;
  private Label lblNombreRegistroLabel;
  private TextBox txtKeyRegistro;
  private Label lblNumeroRegistroLabel;
  private TextBox txtNombreLicenciatario;
  private Label lblClaveLicencia;
  private Label label1;
  private Label lblConDemo;
  private Label lblNombreKeyRegistro;
  private Label lblNravs;
  private Label lblNumeroClaveLicenciaregistro;
  private Label label2;
  private CheckBox cbConDemo;
  private Label lblDatosLicenciatario;
  /// <summary>
  /// Set through ServerUrl; forwarded, together with idServidorLicencia, to the SystemServices
  /// overloads that take a URL, which are chosen according to servidorLicenciaHabilitado.
  /// </summary>
  private string urlServidor = string.Empty;
  #endregion

  #region Constructor

  /// <summary>
  /// Contructor de inicializacion de la ventana.
  /// </summary>
  public LicenseActivationForm(IDalServices servicios, bool value) {
   InitializationUtils.InitializeDalAndBrl();

   dalServices = servicios;
   // Only read in the Load handler, where it changes the caption of the exit button.
   instalacionNueva = value;

   // Builds the controls and wires every handler; the Load handler, which reads the current
   // license, runs later, when the form is shown.
   InitializeComponent();
  }
  #endregion

  #region Propiedades públicas de la ventana.

  /// <summary>
  /// Propiedad que devuelve o pasa el id del servidor de licencia.
  /// </summary>
  public int ApplicationId {
   get { return idServidorLicencia; }
   set { idServidorLicencia = value; }
  }

  public string ServerUrl {
   get { return urlServidor; }
   set { urlServidor = value; }
  }

  /// <summary>
  /// Propiedad que indica si se utiliza el servidor de licencias.
  /// </summary>
  public bool LicenseServerEnabled {
   // Write-only; it must be set before the user clicks the request button, because that handler
   // chooses the SystemServices overload from this flag.
   set { servidorLicenciaHabilitado = value; }
  }
  #endregion

  #region Métodos  privados de la ventana.

  /// <summary>
  /// Método para mostrar un mensaje de error que ocurrió al verificar la licencia.
  /// </summary>
  /// <param name="message"></param>
  private void MostrarMensajeDeError(string message) {
   MessageBox.Show(message, Resource.MensajeAnteLicenciaLabel, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
   // Refreshes the buttons after the message only when a license is loaded. This guard also stops
   // recursion, because ControlBotonesHabilitados calls back here only when the license is null.
   if (UcfeInfo.License != null)
    ControlBotonesHabilitados();
  }

  /// <summary>
  /// Evento del botón que se utiliza para actualizar la licencia.
  /// </summary>
  private void btnSolicitar_Activar_Click(object sender, EventArgs e) {
   // Stays null in the pasted-license path, so the server text is only appended to the success
   // message after a server call.
   string licenciaString = null;
   // Checked means the license is requested from a server; otherwise the pasted text in
   // txtManualLicencia is used.
   if (radioActualizarLicencia.Checked) {
    try {
     if (radioIngresoManualDesdeServidor.Checked) {
      txtClaveLicencia.Enabled = radioIngresoManualDesdeServidor.Checked;
      txtNumeroLicenciatario.Enabled = radioIngresoManualDesdeServidor.Checked;
      // Five fields are required; txtNombreKeyRegistro is optional and is sent as null when empty.
      // The licensee name is still checked in update mode, where it was prefilled from the current
      // license and locked.
      if (string.IsNullOrEmpty(txtKeyRegistro.Text) || string.IsNullOrEmpty(txtSerieRegistro.Text) || string.IsNullOrEmpty(txtClaveLicencia.Text) || string.IsNullOrEmpty(txtNumeroLicenciatario.Text) || string.IsNullOrEmpty(txtNombreLicenciatario.Text)) {
       MostrarMensajeDeError(Resource.MensajeLlenarCamposObligatorios);
       return;
      }

      Cursor = Cursors.WaitCursor;
      tsLblMensajes.Text = Resource.MensajeActualizandoLicencia;

      // True when a non-new-install license is loaded: the update call is made without the
      // licensee name. False (no prior license, or a new install): the request call also sends
      // txtNombreLicenciatario.
      if (ingresoPorLicencia) {
       if (servidorLicenciaHabilitado)
        licenciaString = new SystemServices().ActualizarLicenciaDesdeServidorLicenciamientoUcfe(txtKeyRegistro.Text, txtSerieRegistro.Text, txtClaveLicencia.Text, txtNumeroLicenciatario.Text,
            string.IsNullOrEmpty(txtNombreKeyRegistro.Text) ? null : txtNombreKeyRegistro.Text, cbConDemo.Checked);
       else
        licenciaString = new SystemServices().ActualizarLicenciaDesdeServidorLicenciamientoUcfe(txtKeyRegistro.Text, txtSerieRegistro.Text, txtClaveLicencia.Text, txtNumeroLicenciatario.Text,
            string.IsNullOrEmpty(txtNombreKeyRegistro.Text) ? null : txtNombreKeyRegistro.Text, urlServidor, idServidorLicencia, cbConDemo.Checked);
      }
      else {
       if (servidorLicenciaHabilitado)
        licenciaString = new SystemServices().SolicitarLicenciaAlServidorLicenciamientoUcfe(txtKeyRegistro.Text, txtSerieRegistro.Text, txtClaveLicencia.Text, txtNumeroLicenciatario.Text, txtNombreLicenciatario.Text,
            string.IsNullOrEmpty(txtNombreKeyRegistro.Text) ? null : txtNombreKeyRegistro.Text, cbConDemo.Checked);
       else
        licenciaString = new SystemServices().SolicitarLicenciaAlServidorLicenciamientoUcfe(txtKeyRegistro.Text, txtSerieRegistro.Text, txtClaveLicencia.Text, txtNumeroLicenciatario.Text, txtNombreLicenciatario.Text,
            string.IsNullOrEmpty(txtNombreKeyRegistro.Text) ? null : txtNombreKeyRegistro.Text, urlServidor, idServidorLicencia, cbConDemo.Checked);
      }
     }
     else {
      // Each group must have exactly 5 characters after trimming, e.g. "AB12C" passes while "AB12"
      // or an empty box shows the fill-in message and returns before any server call.
      if (txtIdLicencia1.Text.Trim().Length != 5 || txtIdLicencia2.Text.Trim().Length != 5 || txtIdLicencia3.Text.Trim().Length != 5 || txtIdLicencia4.Text.Trim().Length != 5) {
       MostrarMensajeDeError(Resource.MensajeLicenciaInvalida_CompletarCampos);
       return;
      }

      Cursor = Cursors.WaitCursor;
      tsLblMensajes.Text = Resource.MensajeActualizandoLicencia;
      // The four groups are joined through Resource.IdLicenciaFormatString before being sent.
      if (servidorLicenciaHabilitado)
       licenciaString = new SystemServices().ConsultarYActualizarLicenciaDesdeServidorLicenciamientoUcfe(string.Format(Resource.IdLicenciaFormatString, txtIdLicencia1.Text, txtIdLicencia2.Text, txtIdLicencia3.Text, txtIdLicencia4.Text), urlServidor, idServidorLicencia);
      else
       licenciaString = new SystemServices().ConsultarYActualizarLicenciaDesdeServidorLicenciamientoUcfe(string.Format(Resource.IdLicenciaFormatString, txtIdLicencia1.Text, txtIdLicencia2.Text, txtIdLicencia3.Text, txtIdLicencia4.Text));
     }

     Parametros parametros;
     // The license is read back from the parameters row with id 1 rather than taken from
     // licenciaString, so UcfeInfo.License matches what is stored in the database.
     using (var transactionDescriptor = dalServices.GetTransactionDescriptor(false)) {
      // Obtener la licencia.
      parametros = dalServices.GetParametros(transactionDescriptor, 1);
      if (parametros == null)
       throw new ApplicationException(Resource.MensajeLicenciaInvalida_InstalacionNoEncontrada);
     }

     var licencia = LicenciaUcfe.Deserialize(parametros.Licencia);
     if (licencia == null)
      throw new ApplicationException(Resource.MensajeLicenciaInvalida_LicenciaNoEncotrada);

     // Global state; the expiration check below and ControlBotonesHabilitados both read this
     // value.
     UcfeInfo.License = licencia;
    }
    catch (ApplicationException applicationException) {
     tsLblMensajes.Text = string.Empty;
     Cursor = Cursors.Default;
     MostrarMensajeDeError(applicationException.Message);
     return;
    }
    catch (Exception exception) {
     tsLblMensajes.Text = string.Empty;
     Cursor = Cursors.Default;
     LogUtils.Write2LogEventError(LogUtils.CreateExceptionMsg(Resource.MensajeErrorInesperado_ContactarSoporte, exception), false);
     MostrarMensajeDeError(Resource.MensajeErrorInesperado_ContactarSoporte);
     return;
    }

    // Reached only on success, because every catch returns.
    tsLblMensajes.Text = string.Empty;
    Cursor = Cursors.Default;
   } else {
    try {
     // Empty text is reported through the same catch as a service error.
     if (string.IsNullOrEmpty(txtManualLicencia.Text))
      throw new ApplicationException("Debe ingresar una licencia");

     // The service call comes first, so if it throws ApplicationException, UcfeInfo.License keeps
     // its previous value. Only ApplicationException is caught in this branch.
     new SystemServices().ActualizarLicenciaUcfe(txtManualLicencia.Text);
     UcfeInfo.License = LicenciaUcfe.Deserialize(txtManualLicencia.Text);
    }
    catch (ApplicationException applicationException) {
     licenciaValida = false;
     MostrarMensajeDeError(applicationException.Message);
     return;
    }
   }

   // The expiration date is derived from the database creation date, so it is computed the same
   // way here and in ControlBotonesHabilitados.
   var licenseDate = UcfeInfo.License.GetProductExpiration(dalServices.GetDatabaseCreationDate(UcfeInfo.Settings.ConnectionString));
   string DemoMessage = Resource.MensajeActualizacionLicenciaOk_SinFechas;

   // Demo and new-install licenses get the message variant that includes the long expiration date;
   // full licenses get the one without dates.
   if (UcfeInfo.License.EsDemo || UcfeInfo.License.EsInstalacionNueva())
    DemoMessage = string.Format(Resource.MensajeActualizacionLicenciaOk_ConFechas, licenseDate.ToLongDateString());

   if (!string.IsNullOrEmpty(licenciaString))
    DemoMessage = string.Format(Resource.MensajeLicenciaActualizadaDesdeServidorLicenciamiento, DemoMessage, licenciaString);

   // The prefix depends on the button caption that ControlBotonesHabilitados set: the update
   // caption gives the update message, any other caption gives the activation message.
   DialogResult messageResult = MessageBox.Show(btnSolicitar_Activar.Text == Resource.ActualizarLicenciaButton ? Resource.MensajeActualizacionLicenciaOk + DemoMessage : Resource.MensajeActivarHubOk + DemoMessage, Resource.MensajeAnteLicenciaLabel, MessageBoxButtons.OK, MessageBoxIcon.Information);
   // Runs again with the new license before closing, so an expired demo still shows its renewal
   // notice.
   ControlBotonesHabilitados();
   DialogResult = DialogResult.OK;
   Close();
  }

  /// <summary>
  /// Evento del botón Salir.
  /// </summary>
  private void btnSalir_No_Click(object sender, EventArgs e) {
   // licenciaValida is true only when ControlBotonesHabilitados found a license that is neither
   // demo nor new install.
   DialogResult = licenciaValida ? DialogResult.OK : DialogResult.Cancel;
   Close();
  }

  /// <summary>
  /// Evento "segun el caso" del botón Continuar.
  /// </summary>
  private void btnContinuar_Si_Click(object sender, EventArgs e) {
   // Continue is only visible for demo or new-install licenses and is disabled once they expire;
   // it closes with OK whatever licenciaValida holds.
   DialogResult = DialogResult.OK;
   Close();
  }

  /// <summary>
  /// Evento "segun el caso" que se genera al cargarse la ventana.
  /// </summary>
  private void IngresoLicencia_Load(object sender, System.EventArgs e) {
   // Both entry panels are moved over the same area under the method box, and only one of them is
   // visible at a time.
   grbIngresoLicencia.Left = grbMetodoIngreso.Left;
   grbLicenciaManual.Left = grbMetodoIngreso.Left;
   grbIngresoLicencia.Width = grbMetodoIngreso.Width;
   grbLicenciaManual.Width = grbMetodoIngreso.Width;
   if (instalacionNueva)
    btnSalir_No.Text = Resource.IngresarLicenciaLabel;

   // Initial control state comes from the license loaded before the form opened.
   ControlBotonesHabilitados();
  }

  /// <summary>
  /// Evento que abre el diálogo de edición de datos.
  /// </summary>
  private void btnGlobales_Click(object sender, EventArgs e) {
   // Opens a modal dialog owned by this form; its result is not used.
   EntryEditDialog verGlobales = new EntryEditDialog(this);
   DialogResult verGlobalesResult = verGlobales.ShowDialog();
  }

  /// <summary>
  /// Evento que Controla el estado de los botones, habilitados y desbilitados.
  /// </summary>
  private void ControlBotonesHabilitados() {
   // Enabled first, then disabled again when there is no license or it has expired.
   btnContinuar_Si.Enabled = true;
   LicenciaUcfe license = UcfeInfo.License;
   if (license == null) {
    licenciaValida = false;
    btnContinuar_Si.Enabled = false;
    MostrarMensajeDeError(Resource.MensajeLicenciaInvalida_Reingresar);
   }
   else {
    btnSolicitar_Activar.Text = Resource.ActualizarLicenciaButton;
    ingresoPorLicencia = true;
    // IdLicencia is upper-cased and cut at offsets 5, 11, 17 and 23, five characters each,
    // skipping one character between groups; the id must therefore be at least 28 characters long.
    string idLicencia = license.IdLicencia.ToUpper();
    txtIdLicencia1.Text = idLicencia.Substring(5, 5);
    txtIdLicencia2.Text = idLicencia.Substring(11, 5);
    txtIdLicencia3.Text = idLicencia.Substring(17, 5);
    txtIdLicencia4.Text = idLicencia.Substring(23, 5);
    // Demo and new-install licenses offer Continue until their expiration date passes.
    if (license.EsDemo || license.EsInstalacionNueva()) {
     btnContinuar_Si.Visible = true;
     var licenseDate = UcfeInfo.License.GetProductExpiration(dalServices.GetDatabaseCreationDate(UcfeInfo.Settings.ConnectionString));
     // A new install switches the dialog to activation: the id boxes are cleared, the button shows
     // the activate caption and ingresoPorLicencia becomes false, so a click sends the request
     // call.
     if (license.EsInstalacionNueva()) {
      txtIdLicencia1.Text = string.Empty;
      txtIdLicencia2.Text = string.Empty;
      txtIdLicencia3.Text = string.Empty;
      txtIdLicencia4.Text = string.Empty;
      btnSolicitar_Activar.Text = Resource.ActivarHubButton;
      tsLblMensajes.Text = UcfeInfo.License.GetTitle(licenseDate);
      ingresoPorLicencia = false;
     }
     // Expired: Continue is disabled, and Refresh paints that state before the modal box blocks
     // the form.
     if (licenseDate < DateTime.Now) {
      btnContinuar_Si.Enabled = false;
      Refresh();
      DialogResult messageResult = MessageBox.Show(Resource.MensajeActualizarLicencia, Resource.MensajeAnteLicenciaLabel, MessageBoxButtons.OK, MessageBoxIcon.Information);
     }
    }
    else {
     // A full license makes the exit button return OK and hides Continue.
     btnContinuar_Si.Visible = false;
     licenciaValida = true;
    }

    // In update mode the licensee name comes from the current license and cannot be edited; the
    // radio caption changes to match the mode.
    if (ingresoPorLicencia) {
     txtNombreLicenciatario.Text = UcfeInfo.License.NombreLicenciatario;
     txtNombreLicenciatario.Enabled = false;
     radioIngresoManualDesdeServidor.Text = Resource.MensajeModificarNumeroLicenciaDesdeServidorLicenciamiento;
    } else
     radioIngresoManualDesdeServidor.Text = Resource.MensajeIngresoPorLicenciaManual;
   }
  }

  /// <summary>
  /// Evento que Controla los datos a mostrar Desde "CFE o HUB".
  /// </summary>
  private void radioActualizarLicencia_CheckedChanged(object sender, EventArgs e) {
   // Runs both when this radio is checked and when it is unchecked. It sets the panels without
   // looking at Checked; only btnGlobales follows the radio state.
   btnGlobales.Enabled = radioActualizarLicencia.Checked;
   grbLicenciaManual.Visible = false;
   grbIngresoLicencia.Visible = true;
   btnSolicitar_Activar.Enabled = true;
  }

  /// <summary>
  /// Evento que muestra el ingreso manual de la licencia.
  /// </summary>
  private void radioIngresoManualLicencia_CheckedChanged(object sender, EventArgs e) {
   btnGlobales.Enabled = radioActualizarLicencia.Checked;
   grbLicenciaManual.Visible = true;
   grbIngresoLicencia.Visible = false;

   // In paste mode the request button is only enabled while there is text;
   // txtManualLicencia_TextChanged keeps it in step.
   btnSolicitar_Activar.Enabled = txtManualLicencia.Text.Length > 0;
  }

  /// <summary>
  /// Evento que habilita el botón de actualización según el texto de la licencia manual.
  /// </summary>
  private void txtManualLicencia_TextChanged(object sender, EventArgs e) {
   btnSolicitar_Activar.Enabled = txtManualLicencia.Text.Length > 0;
  }

  /// <summary>
  /// Evento que pasa el foco a la siguiente parte del identificador de licencia.
  /// </summary>
  private void txtIdLicencia1_TextChanged(object sender, EventArgs e) {
   // Focus moves on once a group reaches MaxLength 5; the fourth box has no such handler.
   if (txtIdLicencia1.Text.Length == 5)
    txtIdLicencia2.Focus();
  }

  /// <summary>
  /// Evento que pasa el foco a la siguiente parte del identificador de licencia.
  /// </summary>
  private void txtIdLicencia2_TextChanged(object sender, EventArgs e) {
   if (txtIdLicencia2.Text.Length == 5)
    txtIdLicencia3.Focus();
  }

  /// <summary>
  /// Evento que pasa el foco a la siguiente parte del identificador de licencia.
  /// </summary>
  private void txtIdLicencia3_TextChanged(object sender, EventArgs e) {
   if (txtIdLicencia3.Text.Length == 5)
    txtIdLicencia4.Focus();
  }

  /// <summary>
  /// Evento que selecciona todo el texto del TextBox al ingresar en él.
  /// </summary>
  private void txtIdLicencia1_Enter(object sender, EventArgs e) {
   // Selects the whole group on entry, so typing replaces a prefilled group instead of appending
   // past MaxLength.
   txtIdLicencia1.SelectionStart = 0;
   txtIdLicencia1.SelectionLength = txtIdLicencia1.Text.Length;
  }

  /// <summary>
  /// Evento que selecciona todo el texto del TextBox al ingresar en él.
  /// </summary>
  private void txtIdLicencia2_Enter(object sender, EventArgs e) {
   txtIdLicencia2.SelectionStart = 0;
   txtIdLicencia2.SelectionLength = txtIdLicencia2.Text.Length;
  }

  /// <summary>
  /// Evento que selecciona todo el texto del TextBox al ingresar en él.
  /// </summary>
  private void txtIdLicencia3_Enter(object sender, EventArgs e) {
   txtIdLicencia3.SelectionStart = 0;
   txtIdLicencia3.SelectionLength = txtIdLicencia3.Text.Length;
  }

  /// <summary>
  /// Evento que selecciona todo el texto del TextBox al ingresar en él.
  /// </summary>
  private void txtIdLicencia4_Enter(object sender, EventArgs e) {
   txtIdLicencia4.SelectionStart = 0;
   txtIdLicencia4.SelectionLength = txtIdLicencia4.Text.Length;
  }

  /// <summary>
  /// Metodo que controla el estado de los controles.
  /// </summary>
  private void ControlEnabled() {
   // The two server radios form a pair: the registration fields and their "(Obligatorio)" labels
   // follow radioIngresoManualDesdeServidor, and the id boxes follow radioActualizarDesdeServidor.
   txtKeyRegistro.Enabled = radioIngresoManualDesdeServidor.Checked;
   lblNumeroClaveLicenciaregistro.Visible = radioIngresoManualDesdeServidor.Checked;

   txtSerieRegistro.Enabled = radioIngresoManualDesdeServidor.Checked;
   lblNravs.Visible = radioIngresoManualDesdeServidor.Checked;

   // The name stays locked in update mode, where it was filled from the current license.
   txtNombreLicenciatario.Enabled = radioIngresoManualDesdeServidor.Checked && !ingresoPorLicencia;
   lblNombreKeyRegistro.Visible = radioIngresoManualDesdeServidor.Checked;

   txtClaveLicencia.Enabled = radioIngresoManualDesdeServidor.Checked;
   lblConDemo.Visible = radioIngresoManualDesdeServidor.Checked;

   txtNumeroLicenciatario.Enabled = radioIngresoManualDesdeServidor.Checked;
   label1.Visible = radioIngresoManualDesdeServidor.Checked;

   txtNombreKeyRegistro.Enabled = radioIngresoManualDesdeServidor.Checked;
   cbConDemo.Enabled = radioIngresoManualDesdeServidor.Checked;

   txtIdLicencia1.Enabled = radioActualizarDesdeServidor.Checked;
   txtIdLicencia2.Enabled = radioActualizarDesdeServidor.Checked;
   txtIdLicencia3.Enabled = radioActualizarDesdeServidor.Checked;
   txtIdLicencia4.Enabled = radioActualizarDesdeServidor.Checked;
   label2.Visible = radioActualizarDesdeServidor.Checked;
  }

  /// <summary>
  /// Evento del radio botón que actualiza el estado de los controles.
  /// </summary>
  private void radioIngresoManualDesdeServidor_CheckedChanged(object sender, EventArgs e) {
   // Both radios call ControlEnabled, so the result depends only on the final check states, not on
   // which event fires.
   ControlEnabled();
  }

  /// <summary>
  /// Evento del radio botón que actualiza el estado de los controles.
  /// </summary>
  private void radioActualizarDesdeServidor_CheckedChanged(object sender, EventArgs e) {
   ControlEnabled();
  }
  #endregion

  #region VISUAL STUDIO

  protected override void Dispose(bool disposing) {
   if (disposing && components != null) {
    components.Dispose();
   }

   base.Dispose(disposing);
  }

  private IContainer components = null;

  /// <summary>
  /// The designer sets the initial Checked values before attaching CheckedChanged, so no radio
  /// handler runs here. That is why the panel visibility, the disabled id boxes and the disabled
  /// request button are all set explicitly.
  /// </summary>
  private void InitializeComponent() {
   this.btnSolicitar_Activar = new System.Windows.Forms.Button();
   this.btnContinuar_Si = new System.Windows.Forms.Button();
   this.btnSalir_No = new System.Windows.Forms.Button();
   this.btnGlobales = new System.Windows.Forms.Button();
   this.radioActualizarLicencia = new System.Windows.Forms.RadioButton();
   this.radioIngresoManualLicencia = new System.Windows.Forms.RadioButton();
   this.grbMetodoIngreso = new System.Windows.Forms.GroupBox();
   this.pnlIngreso = new System.Windows.Forms.Panel();
   this.lblDescripcion2 = new System.Windows.Forms.Label();
   this.lblDescripcion1 = new System.Windows.Forms.Label();
   this.ssrMensajes = new System.Windows.Forms.StatusStrip();
   this.tsLblMensajes = new System.Windows.Forms.ToolStripStatusLabel();
   this.grbLicenciaManual = new System.Windows.Forms.GroupBox();
   this.txtManualLicencia = new System.Windows.Forms.TextBox();
   this.grbIngresoLicencia = new System.Windows.Forms.GroupBox();
   this.cbConDemo = new System.Windows.Forms.CheckBox();
   this.lblDatosLicenciatario = new System.Windows.Forms.Label();
   this.label2 = new System.Windows.Forms.Label();
   this.label1 = new System.Windows.Forms.Label();
   this.lblConDemo = new System.Windows.Forms.Label();
   this.lblNombreKeyRegistro = new System.Windows.Forms.Label();
   this.lblNravs = new System.Windows.Forms.Label();
   this.lblNumeroClaveLicenciaregistro = new System.Windows.Forms.Label();
   this.lblSerieRegistro = new System.Windows.Forms.Label();
   this.txtNombreKeyRegistro = new System.Windows.Forms.TextBox();
   this.txtSerieRegistro = new System.Windows.Forms.TextBox();
   this.lblNombreRegistroLabel = new System.Windows.Forms.Label();
   this.txtKeyRegistro = new System.Windows.Forms.TextBox();
   this.lblNumeroRegistroLabel = new System.Windows.Forms.Label();
   this.txtNombreLicenciatario = new System.Windows.Forms.TextBox();
   this.lblClaveLicencia = new System.Windows.Forms.Label();
   this.txtNumeroLicenciatario = new System.Windows.Forms.TextBox();
   this.txtClaveLicencia = new System.Windows.Forms.TextBox();
   this.lbl_SerieRegistro = new System.Windows.Forms.Label();
   this.lbl_NumeroSerieRegistro = new System.Windows.Forms.Label();
   this.radioActualizarDesdeServidor = new System.Windows.Forms.RadioButton();
   this.radioIngresoManualDesdeServidor = new System.Windows.Forms.RadioButton();
   this.label23 = new System.Windows.Forms.Label();
   this.txtIdLicencia4 = new System.Windows.Forms.TextBox();
   this.txtIdLicencia3 = new System.Windows.Forms.TextBox();
   this.txtIdLicencia2 = new System.Windows.Forms.TextBox();
   this.txtIdLicencia1 = new System.Windows.Forms.TextBox();
   this.grbMetodoIngreso.SuspendLayout();
   this.pnlIngreso.SuspendLayout();
   this.ssrMensajes.SuspendLayout();
   this.grbLicenciaManual.SuspendLayout();
   this.grbIngresoLicencia.SuspendLayout();
   this.SuspendLayout();
   this.btnSolicitar_Activar.Enabled = false;
   this.btnSolicitar_Activar.FlatStyle = System.Windows.Forms.FlatStyle.System;
   this.btnSolicitar_Activar.Location = new System.Drawing.Point(447, 527);
   this.btnSolicitar_Activar.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
   this.btnSolicitar_Activar.Name = "btnSolicitar_Activar";
   this.btnSolicitar_Activar.Size = new System.Drawing.Size(120, 28);
   this.btnSolicitar_Activar.TabIndex = 19;
   this.btnSolicitar_Activar.Text = "&Actualizar Licencia";
   this.btnSolicitar_Activar.Click += new System.EventHandler(this.btnSolicitar_Activar_Click);
   this.btnContinuar_Si.FlatStyle = System.Windows.Forms.FlatStyle.System;
   this.btnContinuar_Si.Location = new System.Drawing.Point(260, 527);
   this.btnContinuar_Si.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
   this.btnContinuar_Si.Name = "btnContinuar_Si";
   this.btnContinuar_Si.Size = new System.Drawing.Size(177, 28);
   this.btnContinuar_Si.TabIndex = 18;
   this.btnContinuar_Si.Text = "&Ingresar con Licencia";
   this.btnContinuar_Si.Visible = false;
   this.btnContinuar_Si.Click += new System.EventHandler(this.btnContinuar_Si_Click);
   this.btnSalir_No.FlatStyle = System.Windows.Forms.FlatStyle.System;
   this.btnSalir_No.Location = new System.Drawing.Point(577, 527);
   this.btnSalir_No.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
   this.btnSalir_No.Name = "btnSalir_No";
   this.btnSalir_No.Size = new System.Drawing.Size(120, 28);
   this.btnSalir_No.TabIndex = 20;
   this.btnSalir_No.Text = "&Salir";
   this.btnSalir_No.Click += new System.EventHandler(this.btnSalir_No_Click);
   this.btnGlobales.Enabled = false;
   this.btnGlobales.FlatStyle = System.Windows.Forms.FlatStyle.System;
   this.btnGlobales.Location = new System.Drawing.Point(295, 56);
   this.btnGlobales.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
   this.btnGlobales.Name = "btnGlobales";
   this.btnGlobales.Size = new System.Drawing.Size(120, 28);
   this.btnGlobales.TabIndex = 3;
   this.btnGlobales.Text = "Actualizar Licencia";
   this.btnGlobales.Click += new System.EventHandler(this.btnGlobales_Click);
   this.radioActualizarLicencia.FlatStyle = System.Windows.Forms.FlatStyle.System;
   this.radioActualizarLicencia.Location = new System.Drawing.Point(9, 60);
   this.radioActualizarLicencia.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
   this.radioActualizarLicencia.Name = "radioActualizarLicencia";
   this.radioActualizarLicencia.Size = new System.Drawing.Size(276, 23);
   this.radioActualizarLicencia.TabIndex = 2;
   this.radioActualizarLicencia.Text = "Solicitar licencia desde el Hub";
   this.radioActualizarLicencia.CheckedChanged += new System.EventHandler(this.radioActualizarLicencia_CheckedChanged);
   this.radioIngresoManualLicencia.Checked = true;
   this.radioIngresoManualLicencia.FlatStyle = System.Windows.Forms.FlatStyle.System;
   this.radioIngresoManualLicencia.Location = new System.Drawing.Point(9, 23);
   this.radioIngresoManualLicencia.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
   this.radioIngresoManualLicencia.Name = "radioIngresoManualLicencia";
   this.radioIngresoManualLicencia.Size = new System.Drawing.Size(484, 30);
   this.radioIngresoManualLicencia.TabIndex = 1;
   this.radioIngresoManualLicencia.TabStop = true;
   this.radioIngresoManualLicencia.Text = "Ingreso manual de licencia";
   this.radioIngresoManualLicencia.CheckedChanged += new System.EventHandler(this.radioIngresoManualLicencia_CheckedChanged);
   this.grbMetodoIngreso.Controls.Add(this.btnGlobales);
   this.grbMetodoIngreso.Controls.Add(this.radioIngresoManualLicencia);
   this.grbMetodoIngreso.Controls.Add(this.radioActualizarLicencia);
   this.grbMetodoIngreso.FlatStyle = System.Windows.Forms.FlatStyle.System;
   this.grbMetodoIngreso.Location = new System.Drawing.Point(20, 87);
   this.grbMetodoIngreso.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
   this.grbMetodoIngreso.Name = "grbMetodoIngreso";
   this.grbMetodoIngreso.Padding = new System.Windows.Forms.Padding(5, 4, 5, 4);
   this.grbMetodoIngreso.Size = new System.Drawing.Size(677, 91);
   this.grbMetodoIngreso.TabIndex = 0;
   this.grbMetodoIngreso.TabStop = false;
   this.grbMetodoIngreso.Text = "Método de ingreso de Licencia";
   this.pnlIngreso.BackColor = System.Drawing.Color.White;
   this.pnlIngreso.Controls.Add(this.lblDescripcion2);
   this.pnlIngreso.Controls.Add(this.lblDescripcion1);
   this.pnlIngreso.Location = new System.Drawing.Point(-1, -1);
   this.pnlIngreso.Margin = new System.Windows.Forms.Padding(4);
   this.pnlIngreso.Name = "pnlIngreso";
   this.pnlIngreso.Size = new System.Drawing.Size(716, 80);
   this.pnlIngreso.TabIndex = 17;
   this.lblDescripcion2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
   this.lblDescripcion2.Location = new System.Drawing.Point(35, 40);
   this.lblDescripcion2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
   this.lblDescripcion2.Name = "lblDescripcion2";
   this.lblDescripcion2.Size = new System.Drawing.Size(554, 38);
   this.lblDescripcion2.TabIndex = 1;
   this.lblDescripcion2.Text = "Debe permanecer conectado a internet mientras el sistema se comunica con el servidor de licencias.";
   this.lblDescripcion1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
   this.lblDescripcion1.Location = new System.Drawing.Point(20, 10);
   this.lblDescripcion1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
   this.lblDescripcion1.Name = "lblDescripcion1";
   this.lblDescripcion1.Size = new System.Drawing.Size(519, 21);
   this.lblDescripcion1.TabIndex = 0;
   this.lblDescripcion1.Text = "El software no se puede iniciar porque su licencia de uso no es válida o ha expirado\r\n";
   this.ssrMensajes.ImageScalingSize = new System.Drawing.Size(20, 20);
   this.ssrMensajes.Items.AddRange(new ToolStripItem[] {
            this.tsLblMensajes});
   this.ssrMensajes.Location = new System.Drawing.Point(0, 563);
   this.ssrMensajes.Name = "statusStrip1";
   this.ssrMensajes.Size = new System.Drawing.Size(715, 22);
   this.ssrMensajes.TabIndex = 18;
   this.ssrMensajes.Text = "statusStrip1";
   this.tsLblMensajes.Name = "tsLblMensajes";
   this.tsLblMensajes.Size = new System.Drawing.Size(0, 17);
   this.grbLicenciaManual.Controls.Add(this.txtManualLicencia);
   this.grbLicenciaManual.FlatStyle = System.Windows.Forms.FlatStyle.System;
   this.grbLicenciaManual.Location = new System.Drawing.Point(460, 186);
   this.grbLicenciaManual.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
   this.grbLicenciaManual.Name = "grbLicenciaManual";
   this.grbLicenciaManual.Padding = new System.Windows.Forms.Padding(5, 4, 5, 4);
   this.grbLicenciaManual.Size = new System.Drawing.Size(237, 334);
   this.grbLicenciaManual.TabIndex = 9;
   this.grbLicenciaManual.TabStop = false;
   this.grbLicenciaManual.Text = "Licencia ";
   this.txtManualLicencia.Dock = System.Windows.Forms.DockStyle.Fill;
   this.txtManualLicencia.Location = new System.Drawing.Point(5, 19);
   this.txtManualLicencia.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
   this.txtManualLicencia.Multiline = true;
   this.txtManualLicencia.Name = "txtManualLicencia";
   this.txtManualLicencia.Size = new System.Drawing.Size(227, 311);
   this.txtManualLicencia.TabIndex = 17;
   this.txtManualLicencia.TextChanged += new System.EventHandler(this.txtManualLicencia_TextChanged);
   this.grbIngresoLicencia.Controls.Add(this.cbConDemo);
   this.grbIngresoLicencia.Controls.Add(this.lblDatosLicenciatario);
   this.grbIngresoLicencia.Controls.Add(this.label2);
   this.grbIngresoLicencia.Controls.Add(this.label1);
   this.grbIngresoLicencia.Controls.Add(this.lblConDemo);
   this.grbIngresoLicencia.Controls.Add(this.lblNombreKeyRegistro);
   this.grbIngresoLicencia.Controls.Add(this.lblNravs);
   this.grbIngresoLicencia.Controls.Add(this.lblNumeroClaveLicenciaregistro);
   this.grbIngresoLicencia.Controls.Add(this.lblSerieRegistro);
   this.grbIngresoLicencia.Controls.Add(this.txtNombreKeyRegistro);
   this.grbIngresoLicencia.Controls.Add(this.txtSerieRegistro);
   this.grbIngresoLicencia.Controls.Add(this.lblNombreRegistroLabel);
   this.grbIngresoLicencia.Controls.Add(this.txtKeyRegistro);
   this.grbIngresoLicencia.Controls.Add(this.lblNumeroRegistroLabel);
   this.grbIngresoLicencia.Controls.Add(this.txtNombreLicenciatario);
   this.grbIngresoLicencia.Controls.Add(this.lblClaveLicencia);
   this.grbIngresoLicencia.Controls.Add(this.txtNumeroLicenciatario);
   this.grbIngresoLicencia.Controls.Add(this.txtClaveLicencia);
   this.grbIngresoLicencia.Controls.Add(this.lbl_SerieRegistro);
   this.grbIngresoLicencia.Controls.Add(this.lbl_NumeroSerieRegistro);
   this.grbIngresoLicencia.Controls.Add(this.radioActualizarDesdeServidor);
   this.grbIngresoLicencia.Controls.Add(this.radioIngresoManualDesdeServidor);
   this.grbIngresoLicencia.Controls.Add(this.label23);
   this.grbIngresoLicencia.Controls.Add(this.txtIdLicencia4);
   this.grbIngresoLicencia.Controls.Add(this.txtIdLicencia3);
   this.grbIngresoLicencia.Controls.Add(this.txtIdLicencia2);
   this.grbIngresoLicencia.Controls.Add(this.txtIdLicencia1);
   this.grbIngresoLicencia.FlatStyle = System.Windows.Forms.FlatStyle.System;
   this.grbIngresoLicencia.Location = new System.Drawing.Point(20, 186);
   this.grbIngresoLicencia.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
   this.grbIngresoLicencia.Name = "grbIngresoLicencia";
   this.grbIngresoLicencia.Padding = new System.Windows.Forms.Padding(5, 4, 5, 4);
   this.grbIngresoLicencia.Size = new System.Drawing.Size(417, 334);
   this.grbIngresoLicencia.TabIndex = 4;
   this.grbIngresoLicencia.TabStop = false;
   this.grbIngresoLicencia.Text = "Ingreso Manual de licencia";
   this.grbIngresoLicencia.Visible = false;
   this.cbConDemo.Location = new System.Drawing.Point(195, 233);
   this.cbConDemo.Name = "cbConDemo";
   this.cbConDemo.Size = new System.Drawing.Size(220, 22);
   this.cbConDemo.TabIndex = 0;
   this.cbConDemo.Text = "Con demo";
   this.cbConDemo.UseVisualStyleBackColor = true;
   this.lblDatosLicenciatario.AutoSize = true;
   this.lblDatosLicenciatario.Location = new System.Drawing.Point(25, 234);
   this.lblDatosLicenciatario.Name = "lblDatosLicenciatario";
   this.lblDatosLicenciatario.Size = new System.Drawing.Size(143, 17);
   this.lblDatosLicenciatario.TabIndex = 34;
   this.lblDatosLicenciatario.Text = "Datos del Licenciatario";
   this.label2.AutoSize = true;
   this.label2.Location = new System.Drawing.Point(479, 301);
   this.label2.Name = "label2";
   this.label2.Size = new System.Drawing.Size(79, 17);
   this.label2.TabIndex = 33;
   this.label2.Text = "(Obligatorio)";
   this.label2.Visible = false;
   this.label1.AutoSize = true;
   this.label1.Location = new System.Drawing.Point(590, 175);
   this.label1.Name = "label1";
   this.label1.Size = new System.Drawing.Size(79, 17);
   this.label1.TabIndex = 32;
   this.label1.Text = "(Obligatorio)";
   this.lblConDemo.AutoSize = true;
   this.lblConDemo.Location = new System.Drawing.Point(590, 147);
   this.lblConDemo.Name = "lblConDemo";
   this.lblConDemo.Size = new System.Drawing.Size(79, 17);
   this.lblConDemo.TabIndex = 31;
   this.lblConDemo.Text = "(Obligatorio)";
   this.lblNombreKeyRegistro.AutoSize = true;
   this.lblNombreKeyRegistro.Location = new System.Drawing.Point(590, 63);
   this.lblNombreKeyRegistro.Name = "lblNombreKeyRegistro";
   this.lblNombreKeyRegistro.Size = new System.Drawing.Size(79, 17);
   this.lblNombreKeyRegistro.TabIndex = 30;
   this.lblNombreKeyRegistro.Text = "(Obligatorio)";
   this.lblNravs.AutoSize = true;
   this.lblNravs.Location = new System.Drawing.Point(421, 119);
   this.lblNravs.Name = "lblNravs";
   this.lblNravs.Size = new System.Drawing.Size(79, 17);
   this.lblNravs.TabIndex = 29;
   this.lblNravs.Text = "(Obligatorio)";
   this.lblNumeroClaveLicenciaregistro.AutoSize = true;
   this.lblNumeroClaveLicenciaregistro.Location = new System.Drawing.Point(421, 91);
   this.lblNumeroClaveLicenciaregistro.Name = "lblNumeroClaveLicenciaregistro";
   this.lblNumeroClaveLicenciaregistro.Size = new System.Drawing.Size(79, 17);
   this.lblNumeroClaveLicenciaregistro.TabIndex = 24;
   this.lblNumeroClaveLicenciaregistro.Text = "(Obligatorio)";
   this.lblSerieRegistro.AutoSize = true;
   this.lblSerieRegistro.Location = new System.Drawing.Point(25, 203);
   this.lblSerieRegistro.Name = "lblSerieRegistro";
   this.lblSerieRegistro.Size = new System.Drawing.Size(91, 17);
   this.lblSerieRegistro.TabIndex = 23;
   this.lblSerieRegistro.Text = "Número nravs";
   this.txtNombreKeyRegistro.Location = new System.Drawing.Point(195, 200);
   this.txtNombreKeyRegistro.MaxLength = 64;
   this.txtNombreKeyRegistro.Name = "txtNombreKeyRegistro";
   this.txtNombreKeyRegistro.Size = new System.Drawing.Size(389, 22);
   this.txtNombreKeyRegistro.TabIndex = 11;
   this.txtSerieRegistro.Location = new System.Drawing.Point(195, 116);
   this.txtSerieRegistro.MaxLength = 64;
   this.txtSerieRegistro.Name = "txtSerieRegistro";
   this.txtSerieRegistro.PasswordChar = '*';
   this.txtSerieRegistro.Size = new System.Drawing.Size(220, 22);
   this.txtSerieRegistro.TabIndex = 8;
   this.lblNombreRegistroLabel.AutoSize = true;
   this.lblNombreRegistroLabel.Location = new System.Drawing.Point(25, 119);
   this.lblNombreRegistroLabel.Name = "lblNombreRegistroLabel";
   this.lblNombreRegistroLabel.Size = new System.Drawing.Size(141, 17);
   this.lblNombreRegistroLabel.TabIndex = 20;
   this.lblNombreRegistroLabel.Text = "Número Clave Licencia";
   this.txtKeyRegistro.Location = new System.Drawing.Point(195, 88);
   this.txtKeyRegistro.MaxLength = 64;
   this.txtKeyRegistro.Name = "txtKeyRegistro";
   this.txtKeyRegistro.Size = new System.Drawing.Size(220, 22);
   this.txtKeyRegistro.TabIndex = 7;
   this.lblNumeroRegistroLabel.AutoSize = true;
   this.lblNumeroRegistroLabel.Location = new System.Drawing.Point(25, 91);
   this.lblNumeroRegistroLabel.Name = "lblNumeroRegistroLabel";
   this.lblNumeroRegistroLabel.Size = new System.Drawing.Size(155, 17);
   this.lblNumeroRegistroLabel.TabIndex = 18;
   this.lblNumeroRegistroLabel.Text = "Número Seria de Registro";
   this.txtNombreLicenciatario.Location = new System.Drawing.Point(195, 60);
   this.txtNombreLicenciatario.MaxLength = 64;
   this.txtNombreLicenciatario.Name = "txtNombreLicenciatario";
   this.txtNombreLicenciatario.Size = new System.Drawing.Size(389, 22);
   this.txtNombreLicenciatario.TabIndex = 6;
   this.lblClaveLicencia.AutoSize = true;
   this.lblClaveLicencia.Location = new System.Drawing.Point(25, 63);
   this.lblClaveLicencia.Name = "lblClaveLicencia";
   this.lblClaveLicencia.Size = new System.Drawing.Size(164, 17);
   this.lblClaveLicencia.TabIndex = 16;
   this.lblClaveLicencia.Text = "Número  interno (o rootkey)";
   this.txtNumeroLicenciatario.Location = new System.Drawing.Point(195, 172);
   this.txtNumeroLicenciatario.MaxLength = 64;
   this.txtNumeroLicenciatario.Name = "txtNumeroLicenciatario";
   this.txtNumeroLicenciatario.Size = new System.Drawing.Size(389, 22);
   this.txtNumeroLicenciatario.TabIndex = 10;
   this.txtClaveLicencia.Location = new System.Drawing.Point(195, 144);
   this.txtClaveLicencia.MaxLength = 64;
   this.txtClaveLicencia.Name = "txtClaveLicencia";
   this.txtClaveLicencia.Size = new System.Drawing.Size(389, 22);
   this.txtClaveLicencia.TabIndex = 9;
   this.lbl_SerieRegistro.AutoSize = true;
   this.lbl_SerieRegistro.Location = new System.Drawing.Point(25, 175);
   this.lbl_SerieRegistro.Name = "lbl_SerieRegistro";
   this.lbl_SerieRegistro.Size = new System.Drawing.Size(147, 17);
   this.lbl_SerieRegistro.TabIndex = 13;
   this.lbl_SerieRegistro.Text = "Número serie registro";
   this.lbl_NumeroSerieRegistro.AutoSize = true;
   this.lbl_NumeroSerieRegistro.Location = new System.Drawing.Point(25, 147);
   this.lbl_NumeroSerieRegistro.Name = "lbl_NumeroSerieRegistro";
   this.lbl_NumeroSerieRegistro.Size = new System.Drawing.Size(81, 17);
   this.lbl_NumeroSerieRegistro.TabIndex = 12;
   this.lbl_NumeroSerieRegistro.Text = "Número    nrsn";
   this.radioActualizarDesdeServidor.FlatStyle = System.Windows.Forms.FlatStyle.System;
   this.radioActualizarDesdeServidor.Location = new System.Drawing.Point(10, 262);
   this.radioActualizarDesdeServidor.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
   this.radioActualizarDesdeServidor.Name = "radioActualizarDesdeServidor";
   this.radioActualizarDesdeServidor.Size = new System.Drawing.Size(657, 30);
   this.radioActualizarDesdeServidor.TabIndex = 12;
   this.radioActualizarDesdeServidor.Text = "Actualizar la licencia desde licencias@proveedor.example";
   this.radioActualizarDesdeServidor.CheckedChanged += new System.EventHandler(this.radioActualizarDesdeServidor_CheckedChanged);
   this.radioIngresoManualDesdeServidor.Checked = true;
   this.radioIngresoManualDesdeServidor.FlatStyle = System.Windows.Forms.FlatStyle.System;
   this.radioIngresoManualDesdeServidor.Location = new System.Drawing.Point(9, 23);
   this.radioIngresoManualDesdeServidor.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
   this.radioIngresoManualDesdeServidor.Name = "radioIngresoManualDesdeServidor";
   this.radioIngresoManualDesdeServidor.Size = new System.Drawing.Size(658, 30);
   this.radioIngresoManualDesdeServidor.TabIndex = 5;
   this.radioIngresoManualDesdeServidor.TabStop = true;
   this.radioIngresoManualDesdeServidor.Text = "Ingreso manual de licencia";
   this.radioIngresoManualDesdeServidor.CheckedChanged += new System.EventHandler(this.radioIngresoManualDesdeServidor_CheckedChanged);
   this.label23.AutoSize = true;
   this.label23.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
   this.label23.Location = new System.Drawing.Point(135, 298);
   this.label23.Name = "label23";
   this.label23.Size = new System.Drawing.Size(54, 20);
   this.label23.TabIndex = 4;
   this.label23.Text = "licencia";
   this.txtIdLicencia4.Enabled = false;
   this.txtIdLicencia4.Location = new System.Drawing.Point(408, 298);
   this.txtIdLicencia4.MaxLength = 5;
   this.txtIdLicencia4.Name = "txtIdLicencia4";
   this.txtIdLicencia4.Size = new System.Drawing.Size(65, 22);
   this.txtIdLicencia4.TabIndex = 16;
   this.txtIdLicencia4.Enter += new System.EventHandler(this.txtIdLicencia4_Enter);
   this.txtIdLicencia3.Enabled = false;
   this.txtIdLicencia3.Location = new System.Drawing.Point(337, 298);
   this.txtIdLicencia3.MaxLength = 5;
   this.txtIdLicencia3.Name = "txtIdLicencia3";
   this.txtIdLicencia3.Size = new System.Drawing.Size(65, 22);
   this.txtIdLicencia3.TabIndex = 15;
   this.txtIdLicencia3.TextChanged += new System.EventHandler(this.txtIdLicencia3_TextChanged);
   this.txtIdLicencia3.Enter += new System.EventHandler(this.txtIdLicencia3_Enter);
   this.txtIdLicencia2.Enabled = false;
   this.txtIdLicencia2.Location = new System.Drawing.Point(266, 298);
   this.txtIdLicencia2.MaxLength = 5;
   this.txtIdLicencia2.Name = "txtIdLicencia2";
   this.txtIdLicencia2.Size = new System.Drawing.Size(65, 22);
   this.txtIdLicencia2.TabIndex = 14;
   this.txtIdLicencia2.TextChanged += new System.EventHandler(this.txtIdLicencia2_TextChanged);
   this.txtIdLicencia2.Enter += new System.EventHandler(this.txtIdLicencia2_Enter);
   this.txtIdLicencia1.Enabled = false;
   this.txtIdLicencia1.Location = new System.Drawing.Point(195, 298);
   this.txtIdLicencia1.MaxLength = 5;
   this.txtIdLicencia1.Name = "txtIdLicencia1";
   this.txtIdLicencia1.Size = new System.Drawing.Size(65, 22);
   this.txtIdLicencia1.TabIndex = 13;
   this.txtIdLicencia1.TextChanged += new System.EventHandler(this.txtIdLicencia1_TextChanged);
   this.txtIdLicencia1.Enter += new System.EventHandler(this.txtIdLicencia1_Enter);
   this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
   this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
   this.ClientSize = new System.Drawing.Size(715, 585);
   this.Controls.Add(this.btnSalir_No);
   this.Controls.Add(this.btnSolicitar_Activar);
   this.Controls.Add(this.btnContinuar_Si);
   this.Controls.Add(this.grbIngresoLicencia);
   this.Controls.Add(this.ssrMensajes);
   this.Controls.Add(this.grbLicenciaManual);
   this.Controls.Add(this.pnlIngreso);
   this.Controls.Add(this.grbMetodoIngreso);
   this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
   this.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
   this.MaximizeBox = false;
   this.MinimizeBox = false;
   this.Name = "IngresoLicencia";
   this.ShowIcon = false;
   this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
   this.Text = "Activación del programa y cambio de Licencia";
   this.Load += new System.EventHandler(this.IngresoLicencia_Load);
   this.grbMetodoIngreso.ResumeLayout(false);
   this.pnlIngreso.ResumeLayout(false);
   this.ssrMensajes.ResumeLayout(false);
   this.ssrMensajes.PerformLayout();
   this.grbLicenciaManual.ResumeLayout(false);
   this.grbLicenciaManual.PerformLayout();
   this.grbIngresoLicencia.ResumeLayout(false);
   this.grbIngresoLicencia.PerformLayout();
   this.ResumeLayout(false);
   this.PerformLayout();

  }
  #endregion
 }
}
