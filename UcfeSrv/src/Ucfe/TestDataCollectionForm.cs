/*
 * Runs a modal dialog that collects the data for a test setup: company identity, incoming and
 * outgoing mail settings, terminal codes and one certificate source. The constructor fills one
 * certificate list from the personal stores of the current user and the local machine. That list
 * is shared by index with two combos. The radio button and checkbox handlers switch which inputs
 * are enabled. Picking a certificate in either combo also fills the RUT and business name. On OK,
 * ValidarFormulario marks each missing field with its red label and keeps the dialog open. Once
 * every check passes, btnOk_Click builds a TestData from the controls, encrypting the passwords
 * through PasswordProtector and describing the certificate through GetCertInfo.
 */
namespace Ucfe
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Security.Cryptography.X509Certificates;
    using System.Windows.Forms;
    using App.UcfeConfiguration;
    using Trx.Exceptions;
    using BelreVex.Cfe.Common;
    using BelreVex.Cfe.Common.Utils;

#pragma warning disable RCS1001, RCS1018

    /// <summary>
    /// The caller gets its result from two places: DialogResult, and the TestData property, which
    /// holds a value only after an OK click that passed validation.
    /// </summary>
    public class TestDataCollectionForm : Form
    {
        /// <summary>
        /// Replaced by a new object on each OK click that passes validation. btnOk_Click then adds
        /// the outgoing mail values before the dialog closes.
        /// </summary>
        private TestData _testData;
        private Panel clientPanel;
        private TabControl tabControl;
        private TabPage tabGeneral;
        private TabPage tabMail;
        private TabPage tabCertificado;
        private Button btnOk;
        private Button btnCancel;
        private TextBox textMailServidorE;
        private GroupBox gbSalientes;
        private TextBox textMailPassS;
        private TextBox textMailServidorS;
        private TextBox textMailUserS;
        private CheckBox checkMailMismoServidor;
        private ComboBox cmbMailAutenticacion;
        private GroupBox gbEntrantes;
        private TextBox textMailPassE;
        private TextBox textMailUserE;
        private TextBox textCiudad;
        private TextBox textDomicilioFiscal;
        private TextBox textRazonSocial;
        private TextBox textNombreComercial;
        private Label captionMailRemitente;
        private TextBox textMailRemitente;
        private RadioButton radioAzureCert;
        private RadioButton radioPemCert;
        private RadioButton radioFileCert;
        private Button btnBuscarPathCert;
        private TextBox textPassCert;
        private TextBox textPathCert;
        private ComboBox cmbCertificados;
        private TextBox textAzureClientSecret;
        private TextBox textAzurePassCert;
        private ComboBox cmbAzureAuthenticator;
        private TextBox textDepartamento;
        private TabPage tabDgi;
        private CheckBox checkCAEHomologacion;
        private TextBox textTerminalFd;
        private TextBox textTerminalFc;
        private TextBox textCodigoComercio;
        private Label labelCodigoCasaDgi;
        private Label labelRut;
        private Label labelDepartamento;
        private Label labelCiudad;
        private Label labelDomicilioFiscal;
        private Label labelRazonSocial;
        private Label labelNombreComercial;
        private MaskedTextBox textRut;
        private MaskedTextBox textCodigoCasaDgi;
        private Label lblMailRemitente;
        private Label lblMailUsuarioS;
        private Label lblMailServidorS;
        private Label lblMailUsuarioE;
        private Label lblMailServidorE;
        private Label lblTerminalFd;
        private Label lblTerminalFc;
        private Label lblCodigoComercio;
        private Label lblCertificados;
        private Label lblDescPathDerCert;
        private Label lblAzurePassCert;
        private Label lblAzureAuthenticator;
        private Label lblDescPassCert;
        private Label lblDescCert;
        private OpenFileDialog openFileDialog;
        private RadioButton radioCertOther;
        private Label lblDescCertSubscriberId;
        private Label lblCertSubscriberId;
        private ComboBox cmbCertSubscriberId;
        /// <summary>
        /// Parallel to the items of both cmbCertificados and cmbCertSubscriberId. Entry i here is
        /// the certificate shown at item i in each combo, so the list and both combos must only
        /// ever be filled together, in the same order.
        /// </summary>
        private readonly List<X509Certificate2> _certificados = new List<X509Certificate2>();
        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null and Dispose only
        /// reaches the base call.
        /// </summary>
        private IContainer components = null;

        public TestDataCollectionForm()
        {
            // Must run before LoadCertificates, because the two certificate combos that
            // LoadCertificates fills are created here.
            this.InitializeComponent();
            // CurrentUser is loaded before LocalMachine, and both append to the same list.
            // Changing this order changes which index maps to which certificate, though the
            // mapping stays consistent.
            this.LoadCertificates(StoreLocation.CurrentUser);
            this.LoadCertificates(StoreLocation.LocalMachine);
        }

        /// <summary>
        /// Null until btnOk_Click succeeds, so the caller should read it only when DialogResult is
        /// OK.
        /// </summary>
        public TestData TestData =>
            this._testData;

        #region Métodos.

        /// <summary>
        /// Setting DialogResult closes the modal form without validating, and _testData is left
        /// untouched.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Indexes 0 to 3 must match the four items of cmbMailAutenticacion in order. Any other
        /// index, including -1, throws BugException.
        /// </summary>
        private string GetSmtpAuthenticationMode()
        {
            string str;
            // The Load handler selects index 0, so if the user never opens the combo, the first
            // string from the table is returned.
            switch (this.cmbMailAutenticacion.SelectedIndex)
            {
                case 0:
                    str = StringTable.GetString(9177);
                    break;

                case 1:
                    str = StringTable.GetString(9216);
                    break;

                case 2:
                    str = StringTable.GetString(9225);
                    break;

                case 3:
                    str = StringTable.GetString(9234);
                    break;

                default:
                    throw new BugException();
            }
            return str;
        }

        /// <summary>
        /// A certificate taken from the Windows store needs no password here, so it falls through
        /// to null. The passwords that are entered are returned encrypted, never as plain text.
        /// </summary>
        private string GetCertPassword()
        {
            if (this.radioPemCert.Checked)
            {
                // Encrypt receives the box's text as typed. When the PEM option is chosen,
                // ValidarFormulario has already rejected an empty password.
                return PasswordProtector.Encrypt(this.textPassCert.Text);
            }
            else if (this.radioAzureCert.Checked)
            {
                // ValidarFormulario also requires this box to be non-empty when the Azure option
                // is chosen, so an empty Azure password never reaches Encrypt.
                return PasswordProtector.Encrypt(this.textAzurePassCert.Text);
            }
            return null;
        }

        /// <summary>
        /// Indexes 0 to 4 must match the five items of cmbAzureAuthenticator in order. Validation
        /// rejects -1 before this is reached.
        /// </summary>
        private string GetAzureAuthenticator()
        {
            switch (this.cmbAzureAuthenticator.SelectedIndex)
            {
                case 0:
                    return StringTable.GetString(9249);

                case 1:
                    return StringTable.GetString(9306);

                case 2:
                    return StringTable.GetString(9357);

                case 3:
                    return StringTable.GetString(9426);

                case 4:
                    return StringTable.GetString(9505);

                default:
                    throw new BugException();
            }
        }

        /// <summary>
        /// Builds the text that describes the chosen certificate by filling a format string from
        /// the table. The store and Azure options give the certificate's serial number, and the PEM
        /// option gives the file path. Which format is used depends only on the checked radio
        /// button.
        /// </summary>
        private string GetCertInfo()
        {
            if (this.radioFileCert.Checked)
            {
                // Cannot be -1 here. Validation requires a selection whenever radioFileCert is
                // checked, and it runs before this method.
                X509Certificate2 certificado = this._certificados[this.cmbCertificados.SelectedIndex];
                // The serial is lowercased before formatting, so a serial reported as 5F3A is
                // written as 5f3a.
                string numSerie = certificado.GetSerialNumberString() ?? string.Empty;
                return string.Format(StringTable.GetString(9562), numSerie.ToLower());
            }
            else if (this.radioPemCert.Checked)
            {
                // The path is used as it stands. The box is read-only, so its text comes only from
                // btnBuscarPathCert_Click.
                return string.Format(StringTable.GetString(9615), this.textPathCert.Text);
            }
            else if (this.radioAzureCert.Checked)
            {
                // The Azure option reuses the same certificate list through cmbCertSubscriberId,
                // so the same index rule applies.
                X509Certificate2 certificado = this._certificados[this.cmbCertSubscriberId.SelectedIndex];
                string numSerie = certificado.GetSerialNumberString() ?? string.Empty;

                // The client secret is optional. With it empty, the two-argument format is used;
                // otherwise the secret is added as a third value.
                if (string.IsNullOrEmpty(this.textAzureClientSecret.Text))
                {
                    return string.Format(StringTable.GetString(9699), numSerie.ToLower(), this.GetAzureAuthenticator());
                }
                else
                {
                    // The client secret goes into the text as typed, whereas GetCertPassword
                    // always returns the certificate password encrypted.
                    return string.Format(StringTable.GetString(9630), numSerie.ToLower(), this.GetAzureAuthenticator(), this.textAzureClientSecret.Text);
                }
            }
            // Null when radioCertOther is selected. GetCertPassword likewise returns null for
            // every source except the PEM file and Azure options.
            return null;
        }

        /// <summary>
        /// Validates first, then builds TestData, then sets DialogResult and closes. If validation
        /// fails, nothing is built and the form stays open.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (!this.ValidarFormulario())
            {
                // Returning here keeps the dialog open. The red labels that ValidarFormulario just
                // set show which fields still need input.
                MessageBox.Show(StringTable.GetString(9760), StringTable.GetString(10086), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // The mask only guarantees non-empty text. If parsing fails, codigoCasa stays 0 and is
            // stored as 0 without any warning.
            int.TryParse(this.textCodigoCasaDgi.Text, out int codigoCasa);

            // GetSmtpAuthenticationMode can throw BugException only when no item is selected, and
            // the Load handler prevents that. The mail passwords are encrypted even when empty,
            // because validation does not require them.
            this._testData = new TestData
            {
                UriCertificado = this.GetCertInfo(),
                ClaveCertificado = this.GetCertPassword(),

                NombreComercial = this.textNombreComercial.Text,
                RazonSocial = this.textRazonSocial.Text,
                DomicilioFiscal = this.textDomicilioFiscal.Text,
                Ciudad = this.textCiudad.Text,
                Departamento = this.textDepartamento.Text,
                Rut = this.textRut.Text,
                CodigoCasaDgi = codigoCasa,

                MailTipoAutenticacion = this.GetSmtpAuthenticationMode(),

                MailRemitente = this.textMailRemitente.Text,
                MailServidorEntrante = this.textMailServidorE.Text,
                MailUsuarioEntrante = this.textMailUserE.Text,
                MailClaveEntrante = PasswordProtector.Encrypt(this.textMailPassE.Text),

                CodigoComercio = this.textCodigoComercio.Text,
                CodigoTerminalFc = this.textTerminalFc.Text,
                CodigoTerminalFd = this.textTerminalFd.Text,
                ConfigurarCaeParaHomologacion = this.checkCAEHomologacion.Checked,
            };

            // With one server for both directions, the outgoing values are copies of the incoming
            // ones, including an encrypted copy of the incoming password. Anything typed in the
            // outgoing group is discarded.
            if (this.checkMailMismoServidor.Checked)
            {
                this._testData.MailServidorSaliente = this.textMailServidorE.Text;
                this._testData.MailUsuarioSaliente = this.textMailUserE.Text;
                this._testData.MailClaveSaliente = PasswordProtector.Encrypt(this.textMailPassE.Text);
            }
            else
            {
                this._testData.MailServidorSaliente = this.textMailServidorS.Text;
                this._testData.MailUsuarioSaliente = this.textMailUserS.Text;
                this._testData.MailClaveSaliente = PasswordProtector.Encrypt(this.textMailPassS.Text);
            }

            // Set before Close so that the caller reading DialogResult sees OK. TestData is only
            // assigned on this path; after Cancel it stays null.
            base.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Every check runs even after an earlier one fails, because the label must be shown or
        /// hidden for each field on every pass. Each field's label is set before the result is
        /// combined, so a short-circuit cannot leave a label stale.
        /// </summary>
        private bool ValidarFormulario()
        {
            // Starts from the first check and becomes false as soon as any later check fails. All
            // later checks still update their labels.
            bool isValid;

            bool tempIsEmpty = string.IsNullOrEmpty(this.textNombreComercial.Text);
            this.labelNombreComercial.Visible = tempIsEmpty;
            isValid = !tempIsEmpty;

            tempIsEmpty = string.IsNullOrEmpty(this.textRazonSocial.Text);
            this.labelRazonSocial.Visible = tempIsEmpty;
            isValid = isValid && !tempIsEmpty;

            tempIsEmpty = string.IsNullOrEmpty(this.textDomicilioFiscal.Text);
            this.labelDomicilioFiscal.Visible = tempIsEmpty;
            isValid = isValid && !tempIsEmpty;

            tempIsEmpty = string.IsNullOrEmpty(this.textCiudad.Text);
            this.labelCiudad.Visible = tempIsEmpty;
            isValid = isValid && !tempIsEmpty;

            tempIsEmpty = string.IsNullOrEmpty(this.textDepartamento.Text);
            this.labelDepartamento.Visible = tempIsEmpty;
            isValid = isValid && !tempIsEmpty;

            // The RUT must be exactly 12 characters. This matches the 12 characters that the
            // certificate handlers copy into textRut.
            tempIsEmpty = string.IsNullOrEmpty(this.textRut.Text) || this.textRut.Text.Length != 12;
            this.labelRut.Visible = tempIsEmpty;
            isValid = isValid && !tempIsEmpty;

            tempIsEmpty = string.IsNullOrEmpty(this.textCodigoCasaDgi.Text);
            this.labelCodigoCasaDgi.Visible = tempIsEmpty;
            isValid = isValid && !tempIsEmpty;

            // The sender is rejected when empty, or when its lowercased text equals a fixed string
            // from the table.
            tempIsEmpty = string.IsNullOrEmpty(this.textMailRemitente.Text) || this.textMailRemitente.Text.ToLower() == StringTable.GetString(10117);
            this.lblMailRemitente.Visible = tempIsEmpty;
            isValid = isValid && !tempIsEmpty;

            tempIsEmpty = string.IsNullOrEmpty(this.textMailServidorE.Text);
            this.lblMailServidorE.Visible = tempIsEmpty;
            isValid = isValid && !tempIsEmpty;

            tempIsEmpty = string.IsNullOrEmpty(this.textMailUserE.Text);
            this.lblMailUsuarioE.Visible = tempIsEmpty;
            isValid = isValid && !tempIsEmpty;

            // When the incoming server is reused, the outgoing fields are neither checked nor
            // marked. btnOk_Click then ignores them as well.
            if (this.checkMailMismoServidor.Checked)
            {
                this.lblMailServidorS.Visible = false;
                this.lblMailUsuarioS.Visible = false;
            }
            else
            {
                tempIsEmpty = string.IsNullOrEmpty(this.textMailServidorS.Text);
                this.lblMailServidorS.Visible = tempIsEmpty;
                isValid = isValid && !tempIsEmpty;

                tempIsEmpty = string.IsNullOrEmpty(this.textMailUserS.Text);
                this.lblMailUsuarioS.Visible = tempIsEmpty;
                isValid = isValid && !tempIsEmpty;
            }

            tempIsEmpty = string.IsNullOrEmpty(this.textCodigoComercio.Text);
            this.lblCodigoComercio.Visible = tempIsEmpty;
            isValid = isValid && !tempIsEmpty;

            tempIsEmpty = string.IsNullOrEmpty(this.textTerminalFc.Text);
            this.lblTerminalFc.Visible = tempIsEmpty;
            isValid = isValid && !tempIsEmpty;

            tempIsEmpty = string.IsNullOrEmpty(this.textTerminalFd.Text);
            this.lblTerminalFd.Visible = tempIsEmpty;
            isValid = isValid && !tempIsEmpty;

            // Certificado en archivo.
            if (this.radioPemCert.Checked)
            {
                tempIsEmpty = string.IsNullOrEmpty(this.textPathCert.Text);
                this.lblDescPathDerCert.Visible = tempIsEmpty;
                isValid = isValid && !tempIsEmpty;

                tempIsEmpty = string.IsNullOrEmpty(this.textPassCert.Text);
                this.lblDescPassCert.Visible = tempIsEmpty;
                isValid = isValid && !tempIsEmpty;
            }
            else
            {
                // Hiding these labels when another source is chosen clears any mark left from an
                // earlier pass under the PEM option.
                this.lblDescPathDerCert.Visible = false;
                this.lblDescPassCert.Visible = false;
            }

            // Certificado del sistema.
            if (this.radioFileCert.Checked)
            {
                // SelectedIndex stays -1 if no certificate was picked or if no store certificate
                // matched the issuer filter. With an empty list, the store option can never pass.
                tempIsEmpty = this.cmbCertificados.SelectedIndex == -1;
                this.lblCertificados.Visible = tempIsEmpty;
                isValid = isValid && !tempIsEmpty;
            }
            else
            {
                this.lblCertificados.Visible = false;
            }

            // Certificado de Azure.
            if (this.radioAzureCert.Checked)
            {
                // The Azure option requires an authenticator, a certificate and a password. The
                // client secret is not checked because GetCertInfo accepts it empty.
                tempIsEmpty = this.cmbAzureAuthenticator.SelectedIndex == -1;
                this.lblAzureAuthenticator.Visible = tempIsEmpty;
                isValid = isValid && !tempIsEmpty;

                tempIsEmpty = this.cmbCertSubscriberId.SelectedIndex == -1;
                this.lblCertSubscriberId.Visible = tempIsEmpty;
                isValid = isValid && !tempIsEmpty;

                tempIsEmpty = string.IsNullOrEmpty(this.textAzurePassCert.Text);
                this.lblAzurePassCert.Visible = tempIsEmpty;
                isValid = isValid && !tempIsEmpty;
            }
            else
            {
                // As with the other sources, all three Azure labels are hidden when Azure is not
                // chosen, so switching sources removes old marks.
                this.lblAzureAuthenticator.Visible = false;
                this.lblCertSubscriberId.Visible = false;
                this.lblAzurePassCert.Visible = false;
            }

            // True only if every check that applied to the current options found its field filled.
            return isValid;
        }

        /// <summary>
        /// The outgoing group starts disabled because the checkbox starts checked.
        /// </summary>
        private void checkMailMismoServidor_CheckedChanged(object sender, EventArgs e) =>
            this.gbSalientes.Enabled = !this.checkMailMismoServidor.Checked;

        /// <summary>
        /// Runs before the form is first shown, after the constructor has already filled both
        /// certificate combos.
        /// </summary>
        private void TestDataCollectionForm_Load(object sender, EventArgs e)
        {
            // Selecting the first item up front guarantees that GetSmtpAuthenticationMode never
            // sees -1.
            this.cmbMailAutenticacion.SelectedIndex = 0;
            // radioFileCert starts checked in the designer, but the enable state of the
            // certificate controls is only applied here and when a radio button changes.
            this.UpdateCertControls();
        }

        /// <summary>
        /// Appends matching certificates from the personal store of one location. Each match is
        /// added once to _certificados and once to each combo, which keeps the three aligned.
        /// </summary>
        private void LoadCertificates(StoreLocation storeLocation)
        {
            // Called once per location. A certificate installed for both the current user and the
            // machine is therefore listed twice, at two different indexes.
            X509Store store = new X509Store(StoreName.My, storeLocation);
            // The collection is read before Close, so the loop below works on certificates already
            // taken from the store. An empty store adds nothing and leaves both combos empty.
            store.Open(OpenFlags.ReadOnly);
            X509Certificate2Collection certificados = store.Certificates;
            store.Close();

            foreach (X509Certificate2 certificado in certificados)
            {
                // Only certificates whose issuer name contains the string from the table are
                // listed. Certificates with no issuer name are skipped rather than throwing.
                if (certificado.IssuerName.Name != null && certificado.IssuerName.Name.Contains(StringTable.GetString(10188)))
                {
                    this._certificados.Add(certificado);

                    // The same display text goes into both combos. string.Format shows a null CN
                    // or RUT as empty text instead of throwing.
                    string text = string.Format(StringTable.GetString(10229), CertUtils.GetCn(certificado), CertUtils.GetRutOrBps(certificado));
                    this.cmbCertificados.Items.Add(text);
                    this.cmbCertSubscriberId.Items.Add(text);
                }
            }
        }

        /// <summary>
        /// Enables only the inputs of the selected source. When radioCertOther is chosen, every
        /// input here is disabled.
        /// </summary>
        private void UpdateCertControls()
        {
            // The path box remains read-only even when enabled, so the browse button is the only
            // way to fill it.
            this.textPathCert.Enabled = this.radioPemCert.Checked;
            this.btnBuscarPathCert.Enabled = this.radioPemCert.Checked;
            this.textPassCert.Enabled = this.radioPemCert.Checked;
            this.cmbCertificados.Enabled = this.radioFileCert.Checked;
            this.cmbAzureAuthenticator.Enabled = this.radioAzureCert.Checked;
            this.cmbCertSubscriberId.Enabled = this.radioAzureCert.Checked;
            this.textAzurePassCert.Enabled = this.radioAzureCert.Checked;
            this.textAzureClientSecret.Enabled = this.radioAzureCert.Checked;
        }

        /// <summary>
        /// When the user switches sources, CheckedChanged fires on the radio that clears and on the
        /// one that becomes checked. UpdateCertControls runs twice and reaches the same state both
        /// times.
        /// </summary>
        private void radioPemCert_CheckedChanged(object sender, EventArgs e) =>
            this.UpdateCertControls();

        private void radioFileCert_CheckedChanged(object sender, EventArgs e) =>
            this.UpdateCertControls();

        private void radioAzureCert_CheckedChanged(object sender, EventArgs e) =>
            this.UpdateCertControls();

        /// <summary>
        /// Also fills the RUT and business name from the chosen certificate. Anything the user
        /// typed there before is overwritten.
        /// </summary>
        private void cmbCertificados_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both combos use DropDownList, so the user can only choose listed entries. Each index
            // therefore points at the matching entry of _certificados.
            X509Certificate2 certificado = this._certificados[this.cmbCertificados.SelectedIndex];
            string numSerie = certificado.GetSerialNumberString() ?? string.Empty;
            // The expiry date is shown in the long date format of the current culture.
            this.lblDescCert.Text = string.Format(StringTable.GetString(10248), numSerie.ToLower(), certificado.NotAfter.ToLongDateString());

            string rut = CertUtils.GetRutOrBps(certificado) ?? string.Empty;
            // Lowercasing happens before the prefix test, so the prefixes from the table are
            // compared against lowercase text.
            rut = rut.ToLower();
            // Only a 15-character value whose first three characters match one of two prefixes is
            // copied. The prefix is dropped, so 15 - 3 = 12 characters remain, the length
            // validation requires. Any other value leaves textRut as it was.
            if (rut.Length == 15 && (rut.Substring(0, 3) == StringTable.GetString(10291) || rut.Substring(0, 3) == StringTable.GetString(10298)))
            {
                this.textRut.Text = rut.Substring(3);
            }

            // A missing CN clears the business name, which validation then flags as empty.
            this.textRazonSocial.Text = CertUtils.GetCn(certificado) ?? string.Empty;
        }

        private void btnBuscarPathCert_Click(object sender, EventArgs e)
        {
            // ShowDialog returns OK only when a file was chosen. Cancelling leaves the current
            // path unchanged.
            if (this.openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // Assigns only when the path differs, so TextChanged does not fire for an unchanged
            // path.
            if (this.textPathCert.Text != this.openFileDialog.FileName)
            {
                this.textPathCert.Text = this.openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Same filling as cmbCertificados_SelectedIndexChanged, but the expiry date is passed as
        /// separate year, month and day values.
        /// </summary>
        private void cmbCertSubscriberId_SelectedIndexChanged(object sender, EventArgs e)
        {
            X509Certificate2 certificado = this._certificados[this.cmbCertSubscriberId.SelectedIndex];
            string numSerie = certificado.GetSerialNumberString() ?? string.Empty;
            this.lblDescCertSubscriberId.Text = string.Format(
                StringTable.GetString(10305),
                new object[] { numSerie.ToLower(), certificado.NotAfter.Year, certificado.NotAfter.Month, certificado.NotAfter.Day });

            string rut = CertUtils.GetRutOrBps(certificado) ?? string.Empty;
            rut = rut.ToLower();
            // Uses the same length and prefix rule as cmbCertificados_SelectedIndexChanged. If
            // only one of the two handlers changes, the two sources would fill textRut
            // differently.
            if (rut.Length == 15 && (rut.Substring(0, 3) == StringTable.GetString(10291) || rut.Substring(0, 3) == StringTable.GetString(10298)))
            {
                this.textRut.Text = rut.Substring(3);
            }

            // Both combo handlers write textRazonSocial and textRut, so the combo changed last
            // sets their values.
            this.textRazonSocial.Text = CertUtils.GetCn(certificado) ?? string.Empty;
        }

        #endregion

        #region Designer

        /// <summary>
        /// base.Dispose also disposes the form's child controls through its Controls collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Required method for Designer support - do not modify
        // the contents of this method with the code editor.
        private void InitializeComponent()
        {
            this.clientPanel = new System.Windows.Forms.Panel();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabCertificado = new System.Windows.Forms.TabPage();
            this.lblDescCertSubscriberId = new System.Windows.Forms.Label();
            this.lblCertSubscriberId = new System.Windows.Forms.Label();
            this.cmbCertSubscriberId = new System.Windows.Forms.ComboBox();
            this.radioCertOther = new System.Windows.Forms.RadioButton();
            this.lblDescCert = new System.Windows.Forms.Label();
            this.lblCertificados = new System.Windows.Forms.Label();
            this.lblDescPathDerCert = new System.Windows.Forms.Label();
            this.lblAzurePassCert = new System.Windows.Forms.Label();
            this.lblAzureAuthenticator = new System.Windows.Forms.Label();
            this.lblDescPassCert = new System.Windows.Forms.Label();
            this.textAzureClientSecret = new System.Windows.Forms.TextBox();
            this.textAzurePassCert = new System.Windows.Forms.TextBox();
            this.cmbAzureAuthenticator = new System.Windows.Forms.ComboBox();
            this.btnBuscarPathCert = new System.Windows.Forms.Button();
            this.textPassCert = new System.Windows.Forms.TextBox();
            this.textPathCert = new System.Windows.Forms.TextBox();
            this.cmbCertificados = new System.Windows.Forms.ComboBox();
            this.radioAzureCert = new System.Windows.Forms.RadioButton();
            this.radioPemCert = new System.Windows.Forms.RadioButton();
            this.radioFileCert = new System.Windows.Forms.RadioButton();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.labelCodigoCasaDgi = new System.Windows.Forms.Label();
            this.labelRut = new System.Windows.Forms.Label();
            this.labelDepartamento = new System.Windows.Forms.Label();
            this.labelCiudad = new System.Windows.Forms.Label();
            this.labelDomicilioFiscal = new System.Windows.Forms.Label();
            this.labelRazonSocial = new System.Windows.Forms.Label();
            this.labelNombreComercial = new System.Windows.Forms.Label();
            this.textRut = new System.Windows.Forms.MaskedTextBox();
            this.textCodigoCasaDgi = new System.Windows.Forms.MaskedTextBox();
            this.textDepartamento = new System.Windows.Forms.TextBox();
            this.textCiudad = new System.Windows.Forms.TextBox();
            this.textDomicilioFiscal = new System.Windows.Forms.TextBox();
            this.textRazonSocial = new System.Windows.Forms.TextBox();
            this.textNombreComercial = new System.Windows.Forms.TextBox();
            this.tabMail = new System.Windows.Forms.TabPage();
            this.lblMailRemitente = new System.Windows.Forms.Label();
            this.captionMailRemitente = new System.Windows.Forms.Label();
            this.textMailRemitente = new System.Windows.Forms.TextBox();
            this.gbSalientes = new System.Windows.Forms.GroupBox();
            this.lblMailUsuarioS = new System.Windows.Forms.Label();
            this.lblMailServidorS = new System.Windows.Forms.Label();
            this.textMailPassS = new System.Windows.Forms.TextBox();
            this.textMailServidorS = new System.Windows.Forms.TextBox();
            this.textMailUserS = new System.Windows.Forms.TextBox();
            this.checkMailMismoServidor = new System.Windows.Forms.CheckBox();
            this.cmbMailAutenticacion = new System.Windows.Forms.ComboBox();
            this.gbEntrantes = new System.Windows.Forms.GroupBox();
            this.lblMailUsuarioE = new System.Windows.Forms.Label();
            this.lblMailServidorE = new System.Windows.Forms.Label();
            this.textMailPassE = new System.Windows.Forms.TextBox();
            this.textMailServidorE = new System.Windows.Forms.TextBox();
            this.textMailUserE = new System.Windows.Forms.TextBox();
            this.tabDgi = new System.Windows.Forms.TabPage();
            this.lblTerminalFd = new System.Windows.Forms.Label();
            this.lblTerminalFc = new System.Windows.Forms.Label();
            this.lblCodigoComercio = new System.Windows.Forms.Label();
            this.checkCAEHomologacion = new System.Windows.Forms.CheckBox();
            this.textTerminalFd = new System.Windows.Forms.TextBox();
            this.textTerminalFc = new System.Windows.Forms.TextBox();
            this.textCodigoComercio = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            System.Windows.Forms.Label captionTitulo = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionSubtitulo = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionCiudad = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionDepartamento = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionCodigoCasaDgi = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionDomicilioFiscal = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionRut = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionRazonSocial = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionNombreComercial = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionMailPassS = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionMailServidorS = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionMailUserS = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionMailAutenticacion = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionMailPassE = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionMailServidorE = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionMailUserE = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionPathCert = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionAzureClientSecret = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionAzurePassCert = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionPassCert = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionTerminalFd = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionTerminalFc = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionCodigoComercio = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionAzureAuthenticator = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionCertOther = new System.Windows.Forms.Label();
            System.Windows.Forms.Label captionCertSubscriberId = new System.Windows.Forms.Label();
            this.clientPanel.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabCertificado.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.tabMail.SuspendLayout();
            this.gbSalientes.SuspendLayout();
            this.gbEntrantes.SuspendLayout();
            this.tabDgi.SuspendLayout();
            this.SuspendLayout();
            // 
            // captionTitulo
            // 
            captionTitulo.Font = new System.Drawing.Font(StringTable.GetString(296), 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            captionTitulo.Location = new System.Drawing.Point(15, 8);
            captionTitulo.Name = StringTable.GetString(337);
            captionTitulo.Size = new System.Drawing.Size(460, 17);
            captionTitulo.TabIndex = 0;
            captionTitulo.Text = StringTable.GetString(10392);
            // 
            // captionSubtitulo
            // 
            captionSubtitulo.Font = new System.Drawing.Font(StringTable.GetString(195), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            captionSubtitulo.Location = new System.Drawing.Point(26, 32);
            captionSubtitulo.Name = StringTable.GetString(208);
            captionSubtitulo.Size = new System.Drawing.Size(448, 15);
            captionSubtitulo.TabIndex = 1;
            captionSubtitulo.Text = StringTable.GetString(10509);
            // 
            // captionCiudad
            // 
            captionCiudad.AutoSize = true;
            captionCiudad.Location = new System.Drawing.Point(6, 95);
            captionCiudad.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionCiudad.Name = StringTable.GetString(10679);
            captionCiudad.Size = new System.Drawing.Size(43, 13);
            captionCiudad.TabIndex = 20;
            captionCiudad.Text = StringTable.GetString(10694);
            // 
            // captionDepartamento
            // 
            captionDepartamento.AutoSize = true;
            captionDepartamento.Location = new System.Drawing.Point(6, 118);
            captionDepartamento.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionDepartamento.Name = StringTable.GetString(10709);
            captionDepartamento.Size = new System.Drawing.Size(77, 13);
            captionDepartamento.TabIndex = 19;
            captionDepartamento.Text = StringTable.GetString(10724);
            // 
            // captionCodigoCasaDgi
            // 
            captionCodigoCasaDgi.AutoSize = true;
            captionCodigoCasaDgi.Location = new System.Drawing.Point(6, 163);
            captionCodigoCasaDgi.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionCodigoCasaDgi.Name = StringTable.GetString(10751);
            captionCodigoCasaDgi.Size = new System.Drawing.Size(106, 13);
            captionCodigoCasaDgi.TabIndex = 16;
            captionCodigoCasaDgi.Text = StringTable.GetString(10766);
            // 
            // captionDomicilioFiscal
            // 
            captionDomicilioFiscal.AutoSize = true;
            captionDomicilioFiscal.Location = new System.Drawing.Point(6, 72);
            captionDomicilioFiscal.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionDomicilioFiscal.Name = StringTable.GetString(10805);
            captionDomicilioFiscal.Size = new System.Drawing.Size(79, 13);
            captionDomicilioFiscal.TabIndex = 14;
            captionDomicilioFiscal.Text = StringTable.GetString(10820);
            // 
            // captionRut
            // 
            captionRut.AutoSize = true;
            captionRut.Location = new System.Drawing.Point(6, 142);
            captionRut.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionRut.Name = StringTable.GetString(10855);
            captionRut.Size = new System.Drawing.Size(33, 13);
            captionRut.TabIndex = 11;
            captionRut.Text = StringTable.GetString(10870);
            // 
            // captionRazonSocial
            // 
            captionRazonSocial.AutoSize = true;
            captionRazonSocial.Location = new System.Drawing.Point(6, 50);
            captionRazonSocial.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionRazonSocial.Name = StringTable.GetString(10879);
            captionRazonSocial.Size = new System.Drawing.Size(71, 13);
            captionRazonSocial.TabIndex = 9;
            captionRazonSocial.Text = StringTable.GetString(10894);
            // 
            // captionNombreComercial
            // 
            captionNombreComercial.AutoSize = true;
            captionNombreComercial.Location = new System.Drawing.Point(6, 27);
            captionNombreComercial.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionNombreComercial.Name = StringTable.GetString(3660);
            captionNombreComercial.Size = new System.Drawing.Size(95, 13);
            captionNombreComercial.TabIndex = 7;
            captionNombreComercial.Text = StringTable.GetString(10921);
            // 
            // captionMailPassS
            // 
            captionMailPassS.AutoSize = true;
            captionMailPassS.Location = new System.Drawing.Point(8, 75);
            captionMailPassS.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionMailPassS.Name = StringTable.GetString(4160);
            captionMailPassS.Size = new System.Drawing.Size(37, 13);
            captionMailPassS.TabIndex = 4;
            captionMailPassS.Text = StringTable.GetString(10956);
            // 
            // captionMailServidorS
            // 
            captionMailServidorS.AutoSize = true;
            captionMailServidorS.Location = new System.Drawing.Point(8, 28);
            captionMailServidorS.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionMailServidorS.Name = StringTable.GetString(4049);
            captionMailServidorS.Size = new System.Drawing.Size(49, 13);
            captionMailServidorS.TabIndex = 0;
            captionMailServidorS.Text = StringTable.GetString(10969);
            // 
            // captionMailUserS
            // 
            captionMailUserS.AutoSize = true;
            captionMailUserS.Location = new System.Drawing.Point(8, 52);
            captionMailUserS.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionMailUserS.Name = StringTable.GetString(3925);
            captionMailUserS.Size = new System.Drawing.Size(46, 13);
            captionMailUserS.TabIndex = 3;
            captionMailUserS.Text = StringTable.GetString(10988);
            // 
            // captionMailAutenticacion
            // 
            captionMailAutenticacion.AutoSize = true;
            captionMailAutenticacion.Location = new System.Drawing.Point(4, 27);
            captionMailAutenticacion.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionMailAutenticacion.Name = StringTable.GetString(4275);
            captionMailAutenticacion.Size = new System.Drawing.Size(113, 13);
            captionMailAutenticacion.TabIndex = 6;
            captionMailAutenticacion.Text = StringTable.GetString(11005);
            // 
            // captionMailPassE
            // 
            captionMailPassE.AutoSize = true;
            captionMailPassE.Location = new System.Drawing.Point(8, 75);
            captionMailPassE.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionMailPassE.Name = StringTable.GetString(4499);
            captionMailPassE.Size = new System.Drawing.Size(37, 13);
            captionMailPassE.TabIndex = 4;
            captionMailPassE.Text = StringTable.GetString(10956);
            // 
            // captionMailServidorE
            // 
            captionMailServidorE.AutoSize = true;
            captionMailServidorE.Location = new System.Drawing.Point(8, 28);
            captionMailServidorE.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionMailServidorE.Name = StringTable.GetString(4710);
            captionMailServidorE.Size = new System.Drawing.Size(49, 13);
            captionMailServidorE.TabIndex = 0;
            captionMailServidorE.Text = StringTable.GetString(10969);
            // 
            // captionMailUserE
            // 
            captionMailUserE.AutoSize = true;
            captionMailUserE.Location = new System.Drawing.Point(8, 52);
            captionMailUserE.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionMailUserE.Name = StringTable.GetString(4441);
            captionMailUserE.Size = new System.Drawing.Size(46, 13);
            captionMailUserE.TabIndex = 3;
            captionMailUserE.Text = StringTable.GetString(10988);
            // 
            // captionPathCert
            // 
            captionPathCert.AutoSize = true;
            captionPathCert.Location = new System.Drawing.Point(21, 118);
            captionPathCert.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionPathCert.Name = StringTable.GetString(11050);
            captionPathCert.Size = new System.Drawing.Size(46, 13);
            captionPathCert.TabIndex = 14;
            captionPathCert.Text = StringTable.GetString(11065);
            // 
            // captionAzureClientSecret
            // 
            captionAzureClientSecret.AutoSize = true;
            captionAzureClientSecret.Location = new System.Drawing.Point(21, 277);
            captionAzureClientSecret.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionAzureClientSecret.Name = StringTable.GetString(11082);
            captionAzureClientSecret.Size = new System.Drawing.Size(65, 13);
            captionAzureClientSecret.TabIndex = 13;
            captionAzureClientSecret.Text = StringTable.GetString(11097);
            // 
            // captionAzurePassCert
            // 
            captionAzurePassCert.AutoSize = true;
            captionAzurePassCert.Location = new System.Drawing.Point(21, 254);
            captionAzurePassCert.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionAzurePassCert.Name = StringTable.GetString(11120);
            captionAzurePassCert.Size = new System.Drawing.Size(37, 13);
            captionAzurePassCert.TabIndex = 11;
            captionAzurePassCert.Text = StringTable.GetString(10956);
            // 
            // captionPassCert
            // 
            captionPassCert.AutoSize = true;
            captionPassCert.Location = new System.Drawing.Point(21, 141);
            captionPassCert.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionPassCert.Name = StringTable.GetString(11135);
            captionPassCert.Size = new System.Drawing.Size(37, 13);
            captionPassCert.TabIndex = 7;
            captionPassCert.Text = StringTable.GetString(10956);
            // 
            // captionTerminalFd
            // 
            captionTerminalFd.AutoSize = true;
            captionTerminalFd.Location = new System.Drawing.Point(6, 72);
            captionTerminalFd.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionTerminalFd.Name = StringTable.GetString(11150);
            captionTerminalFd.Size = new System.Drawing.Size(199, 13);
            captionTerminalFd.TabIndex = 34;
            captionTerminalFd.Text = StringTable.GetString(11165);
            // 
            // captionTerminalFc
            // 
            captionTerminalFc.AutoSize = true;
            captionTerminalFc.Location = new System.Drawing.Point(6, 50);
            captionTerminalFc.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionTerminalFc.Name = StringTable.GetString(11248);
            captionTerminalFc.Size = new System.Drawing.Size(182, 13);
            captionTerminalFc.TabIndex = 33;
            captionTerminalFc.Text = StringTable.GetString(11263);
            // 
            // captionCodigoComercio
            // 
            captionCodigoComercio.AutoSize = true;
            captionCodigoComercio.Location = new System.Drawing.Point(6, 27);
            captionCodigoComercio.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionCodigoComercio.Name = StringTable.GetString(11340);
            captionCodigoComercio.Size = new System.Drawing.Size(100, 13);
            captionCodigoComercio.TabIndex = 32;
            captionCodigoComercio.Text = StringTable.GetString(11355);
            // 
            // captionAzureAuthenticator
            // 
            captionAzureAuthenticator.AutoSize = true;
            captionAzureAuthenticator.Location = new System.Drawing.Point(21, 192);
            captionAzureAuthenticator.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionAzureAuthenticator.Name = StringTable.GetString(11394);
            captionAzureAuthenticator.Size = new System.Drawing.Size(61, 13);
            captionAzureAuthenticator.TabIndex = 29;
            captionAzureAuthenticator.Text = StringTable.GetString(11409);
            // 
            // captionCertOther
            // 
            captionCertOther.AutoSize = true;
            captionCertOther.Location = new System.Drawing.Point(21, 319);
            captionCertOther.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionCertOther.Name = StringTable.GetString(11434);
            captionCertOther.Size = new System.Drawing.Size(409, 13);
            captionCertOther.TabIndex = 33;
            captionCertOther.Text = StringTable.GetString(11449);
            // 
            // captionCertSubscriberId
            // 
            captionCertSubscriberId.AutoSize = true;
            captionCertSubscriberId.Location = new System.Drawing.Point(21, 216);
            captionCertSubscriberId.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            captionCertSubscriberId.Name = StringTable.GetString(11621);
            captionCertSubscriberId.Size = new System.Drawing.Size(60, 13);
            captionCertSubscriberId.TabIndex = 38;
            captionCertSubscriberId.Text = StringTable.GetString(11636);
            // 
            // clientPanel
            // 
            this.clientPanel.BackColor = System.Drawing.Color.White;
            this.clientPanel.Controls.Add(captionSubtitulo);
            this.clientPanel.Controls.Add(captionTitulo);
            this.clientPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.clientPanel.Location = new System.Drawing.Point(0, 0);
            this.clientPanel.Name = StringTable.GetString(124);
            this.clientPanel.Size = new System.Drawing.Size(494, 65);
            this.clientPanel.TabIndex = 8;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabCertificado);
            this.tabControl.Controls.Add(this.tabGeneral);
            this.tabControl.Controls.Add(this.tabMail);
            this.tabControl.Controls.Add(this.tabDgi);
            this.tabControl.Location = new System.Drawing.Point(9, 71);
            this.tabControl.Margin = new System.Windows.Forms.Padding(2);
            this.tabControl.Name = StringTable.GetString(11661);
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(479, 371);
            this.tabControl.TabIndex = 9;
            // 
            // tabCertificado
            // 
            this.tabCertificado.Controls.Add(captionCertSubscriberId);
            this.tabCertificado.Controls.Add(this.lblDescCertSubscriberId);
            this.tabCertificado.Controls.Add(this.lblCertSubscriberId);
            this.tabCertificado.Controls.Add(this.cmbCertSubscriberId);
            this.tabCertificado.Controls.Add(captionCertOther);
            this.tabCertificado.Controls.Add(this.radioCertOther);
            this.tabCertificado.Controls.Add(this.lblDescCert);
            this.tabCertificado.Controls.Add(captionAzureAuthenticator);
            this.tabCertificado.Controls.Add(this.lblCertificados);
            this.tabCertificado.Controls.Add(this.lblDescPathDerCert);
            this.tabCertificado.Controls.Add(this.lblAzurePassCert);
            this.tabCertificado.Controls.Add(this.lblAzureAuthenticator);
            this.tabCertificado.Controls.Add(this.lblDescPassCert);
            this.tabCertificado.Controls.Add(captionPathCert);
            this.tabCertificado.Controls.Add(captionAzureClientSecret);
            this.tabCertificado.Controls.Add(this.textAzureClientSecret);
            this.tabCertificado.Controls.Add(captionAzurePassCert);
            this.tabCertificado.Controls.Add(this.textAzurePassCert);
            this.tabCertificado.Controls.Add(this.cmbAzureAuthenticator);
            this.tabCertificado.Controls.Add(this.btnBuscarPathCert);
            this.tabCertificado.Controls.Add(captionPassCert);
            this.tabCertificado.Controls.Add(this.textPassCert);
            this.tabCertificado.Controls.Add(this.textPathCert);
            this.tabCertificado.Controls.Add(this.cmbCertificados);
            this.tabCertificado.Controls.Add(this.radioAzureCert);
            this.tabCertificado.Controls.Add(this.radioPemCert);
            this.tabCertificado.Controls.Add(this.radioFileCert);
            this.tabCertificado.Location = new System.Drawing.Point(4, 22);
            this.tabCertificado.Margin = new System.Windows.Forms.Padding(2);
            this.tabCertificado.Name = StringTable.GetString(11684);
            this.tabCertificado.Size = new System.Drawing.Size(471, 345);
            this.tabCertificado.TabIndex = 2;
            this.tabCertificado.Text = StringTable.GetString(11721);
            this.tabCertificado.UseVisualStyleBackColor = true;
            // 
            // lblDescCertSubscriberId
            // 
            this.lblDescCertSubscriberId.AutoSize = true;
            this.lblDescCertSubscriberId.Location = new System.Drawing.Point(88, 236);
            this.lblDescCertSubscriberId.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDescCertSubscriberId.Name = StringTable.GetString(11760);
            this.lblDescCertSubscriberId.Size = new System.Drawing.Size(0, 13);
            this.lblDescCertSubscriberId.TabIndex = 37;
            // 
            // lblCertSubscriberId
            // 
            this.lblCertSubscriberId.AutoSize = true;
            this.lblCertSubscriberId.ForeColor = System.Drawing.Color.Red;
            this.lblCertSubscriberId.Location = new System.Drawing.Point(454, 216);
            this.lblCertSubscriberId.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblCertSubscriberId.Name = StringTable.GetString(11811);
            this.lblCertSubscriberId.Size = new System.Drawing.Size(11, 13);
            this.lblCertSubscriberId.TabIndex = 36;
            this.lblCertSubscriberId.Text = StringTable.GetString(11860);
            this.lblCertSubscriberId.Visible = false;
            // 
            // cmbCertSubscriberId
            // 
            this.cmbCertSubscriberId.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCertSubscriberId.FormattingEnabled = true;
            this.cmbCertSubscriberId.Location = new System.Drawing.Point(90, 214);
            this.cmbCertSubscriberId.Margin = new System.Windows.Forms.Padding(2);
            this.cmbCertSubscriberId.Name = StringTable.GetString(11863);
            this.cmbCertSubscriberId.Size = new System.Drawing.Size(361, 21);
            this.cmbCertSubscriberId.TabIndex = 8;
            this.cmbCertSubscriberId.SelectedIndexChanged += new System.EventHandler(this.cmbCertSubscriberId_SelectedIndexChanged);
            // 
            // radioCertOther
            // 
            this.radioCertOther.AutoSize = true;
            this.radioCertOther.Location = new System.Drawing.Point(6, 304);
            this.radioCertOther.Margin = new System.Windows.Forms.Padding(2);
            this.radioCertOther.Name = StringTable.GetString(11920);
            this.radioCertOther.Size = new System.Drawing.Size(454, 17);
            this.radioCertOther.TabIndex = 11;
            this.radioCertOther.Text = StringTable.GetString(11971);
            this.radioCertOther.UseVisualStyleBackColor = true;
            // 
            // lblDescCert
            // 
            this.lblDescCert.AutoSize = true;
            this.lblDescCert.Location = new System.Drawing.Point(21, 71);
            this.lblDescCert.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDescCert.Name = StringTable.GetString(12155);
            this.lblDescCert.Size = new System.Drawing.Size(0, 13);
            this.lblDescCert.TabIndex = 30;
            // 
            // lblCertificados
            // 
            this.lblCertificados.AutoSize = true;
            this.lblCertificados.ForeColor = System.Drawing.Color.Red;
            this.lblCertificados.Location = new System.Drawing.Point(454, 51);
            this.lblCertificados.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblCertificados.Name = StringTable.GetString(12190);
            this.lblCertificados.Size = new System.Drawing.Size(11, 13);
            this.lblCertificados.TabIndex = 28;
            this.lblCertificados.Text = StringTable.GetString(11860);
            this.lblCertificados.Visible = false;
            // 
            // lblDescPathDerCert
            // 
            this.lblDescPathDerCert.AutoSize = true;
            this.lblDescPathDerCert.ForeColor = System.Drawing.Color.Red;
            this.lblDescPathDerCert.Location = new System.Drawing.Point(454, 118);
            this.lblDescPathDerCert.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDescPathDerCert.Name = StringTable.GetString(12229);
            this.lblDescPathDerCert.Size = new System.Drawing.Size(11, 13);
            this.lblDescPathDerCert.TabIndex = 27;
            this.lblDescPathDerCert.Text = StringTable.GetString(11860);
            this.lblDescPathDerCert.Visible = false;
            // 
            // lblAzurePassCert
            // 
            this.lblAzurePassCert.AutoSize = true;
            this.lblAzurePassCert.ForeColor = System.Drawing.Color.Red;
            this.lblAzurePassCert.Location = new System.Drawing.Point(327, 254);
            this.lblAzurePassCert.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblAzurePassCert.Name = StringTable.GetString(12266);
            this.lblAzurePassCert.Size = new System.Drawing.Size(11, 13);
            this.lblAzurePassCert.TabIndex = 25;
            this.lblAzurePassCert.Text = StringTable.GetString(11860);
            this.lblAzurePassCert.Visible = false;
            // 
            // lblAzureAuthenticator
            // 
            this.lblAzureAuthenticator.AutoSize = true;
            this.lblAzureAuthenticator.ForeColor = System.Drawing.Color.Red;
            this.lblAzureAuthenticator.Location = new System.Drawing.Point(327, 192);
            this.lblAzureAuthenticator.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblAzureAuthenticator.Name = StringTable.GetString(12303);
            this.lblAzureAuthenticator.Size = new System.Drawing.Size(11, 13);
            this.lblAzureAuthenticator.TabIndex = 24;
            this.lblAzureAuthenticator.Text = StringTable.GetString(11860);
            this.lblAzureAuthenticator.Visible = false;
            // 
            // lblDescPassCert
            // 
            this.lblDescPassCert.AutoSize = true;
            this.lblDescPassCert.ForeColor = System.Drawing.Color.Red;
            this.lblDescPassCert.Location = new System.Drawing.Point(327, 141);
            this.lblDescPassCert.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblDescPassCert.Name = StringTable.GetString(12352);
            this.lblDescPassCert.Size = new System.Drawing.Size(11, 13);
            this.lblDescPassCert.TabIndex = 23;
            this.lblDescPassCert.Text = StringTable.GetString(11860);
            this.lblDescPassCert.Visible = false;
            // 
            // textAzureClientSecret
            // 
            this.textAzureClientSecret.Location = new System.Drawing.Point(90, 275);
            this.textAzureClientSecret.Margin = new System.Windows.Forms.Padding(2);
            this.textAzureClientSecret.MaxLength = 100;
            this.textAzureClientSecret.Name = StringTable.GetString(12385);
            this.textAzureClientSecret.PasswordChar = '*';
            this.textAzureClientSecret.Size = new System.Drawing.Size(234, 20);
            this.textAzureClientSecret.TabIndex = 10;
            // 
            // textAzurePassCert
            // 
            this.textAzurePassCert.Location = new System.Drawing.Point(90, 252);
            this.textAzurePassCert.Margin = new System.Windows.Forms.Padding(2);
            this.textAzurePassCert.MaxLength = 100;
            this.textAzurePassCert.Name = StringTable.GetString(12436);
            this.textAzurePassCert.PasswordChar = '*';
            this.textAzurePassCert.Size = new System.Drawing.Size(234, 20);
            this.textAzurePassCert.TabIndex = 9;
            // 
            // cmbAzureAuthenticator
            // 
            this.cmbAzureAuthenticator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAzureAuthenticator.FormattingEnabled = true;
            this.cmbAzureAuthenticator.Items.AddRange(new object[] {
            StringTable.GetString(12477),
            StringTable.GetString(12524),
            StringTable.GetString(12565),
            StringTable.GetString(12614),
            StringTable.GetString(12651)});
            this.cmbAzureAuthenticator.Location = new System.Drawing.Point(90, 189);
            this.cmbAzureAuthenticator.Margin = new System.Windows.Forms.Padding(2);
            this.cmbAzureAuthenticator.Name = StringTable.GetString(12698);
            this.cmbAzureAuthenticator.Size = new System.Drawing.Size(234, 21);
            this.cmbAzureAuthenticator.TabIndex = 7;
            // 
            // btnBuscarPathCert
            // 
            this.btnBuscarPathCert.Location = new System.Drawing.Point(409, 115);
            this.btnBuscarPathCert.Margin = new System.Windows.Forms.Padding(2);
            this.btnBuscarPathCert.Name = StringTable.GetString(12753);
            this.btnBuscarPathCert.Size = new System.Drawing.Size(41, 20);
            this.btnBuscarPathCert.TabIndex = 4;
            this.btnBuscarPathCert.Text = StringTable.GetString(12798);
            this.btnBuscarPathCert.UseVisualStyleBackColor = true;
            this.btnBuscarPathCert.Click += new System.EventHandler(this.btnBuscarPathCert_Click);
            // 
            // textPassCert
            // 
            this.textPassCert.Location = new System.Drawing.Point(90, 138);
            this.textPassCert.Margin = new System.Windows.Forms.Padding(2);
            this.textPassCert.MaxLength = 100;
            this.textPassCert.Name = StringTable.GetString(12805);
            this.textPassCert.PasswordChar = '*';
            this.textPassCert.Size = new System.Drawing.Size(234, 20);
            this.textPassCert.TabIndex = 5;
            // 
            // textPathCert
            // 
            this.textPathCert.Location = new System.Drawing.Point(90, 115);
            this.textPathCert.Margin = new System.Windows.Forms.Padding(2);
            this.textPathCert.Name = StringTable.GetString(12842);
            this.textPathCert.ReadOnly = true;
            this.textPathCert.Size = new System.Drawing.Size(315, 20);
            this.textPathCert.TabIndex = 3;
            this.textPathCert.TabStop = false;
            // 
            // cmbCertificados
            // 
            this.cmbCertificados.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCertificados.FormattingEnabled = true;
            this.cmbCertificados.Location = new System.Drawing.Point(23, 49);
            this.cmbCertificados.Margin = new System.Windows.Forms.Padding(2);
            this.cmbCertificados.Name = StringTable.GetString(12883);
            this.cmbCertificados.Size = new System.Drawing.Size(428, 21);
            this.cmbCertificados.TabIndex = 1;
            this.cmbCertificados.SelectedIndexChanged += new System.EventHandler(this.cmbCertificados_SelectedIndexChanged);
            // 
            // radioAzureCert
            // 
            this.radioAzureCert.AutoSize = true;
            this.radioAzureCert.Location = new System.Drawing.Point(6, 167);
            this.radioAzureCert.Margin = new System.Windows.Forms.Padding(2);
            this.radioAzureCert.Name = StringTable.GetString(12930);
            this.radioAzureCert.Size = new System.Drawing.Size(223, 17);
            this.radioAzureCert.TabIndex = 6;
            this.radioAzureCert.Text = StringTable.GetString(12959);
            this.radioAzureCert.UseVisualStyleBackColor = true;
            this.radioAzureCert.CheckedChanged += new System.EventHandler(this.radioAzureCert_CheckedChanged);
            // 
            // radioPemCert
            // 
            this.radioPemCert.AutoSize = true;
            this.radioPemCert.Location = new System.Drawing.Point(6, 93);
            this.radioPemCert.Margin = new System.Windows.Forms.Padding(2);
            this.radioPemCert.Name = StringTable.GetString(13040);
            this.radioPemCert.Size = new System.Drawing.Size(290, 17);
            this.radioPemCert.TabIndex = 2;
            this.radioPemCert.Text = StringTable.GetString(13075);
            this.radioPemCert.UseVisualStyleBackColor = true;
            this.radioPemCert.CheckedChanged += new System.EventHandler(this.radioPemCert_CheckedChanged);
            // 
            // radioFileCert
            // 
            this.radioFileCert.AutoSize = true;
            this.radioFileCert.Checked = true;
            this.radioFileCert.Location = new System.Drawing.Point(6, 27);
            this.radioFileCert.Margin = new System.Windows.Forms.Padding(2);
            this.radioFileCert.Name = StringTable.GetString(13184);
            this.radioFileCert.Size = new System.Drawing.Size(323, 17);
            this.radioFileCert.TabIndex = 0;
            this.radioFileCert.TabStop = true;
            this.radioFileCert.Text = StringTable.GetString(13213);
            this.radioFileCert.UseVisualStyleBackColor = true;
            this.radioFileCert.CheckedChanged += new System.EventHandler(this.radioFileCert_CheckedChanged);
            // 
            // tabGeneral
            // 
            this.tabGeneral.Controls.Add(this.labelCodigoCasaDgi);
            this.tabGeneral.Controls.Add(this.labelRut);
            this.tabGeneral.Controls.Add(this.labelDepartamento);
            this.tabGeneral.Controls.Add(this.labelCiudad);
            this.tabGeneral.Controls.Add(this.labelDomicilioFiscal);
            this.tabGeneral.Controls.Add(this.labelRazonSocial);
            this.tabGeneral.Controls.Add(this.labelNombreComercial);
            this.tabGeneral.Controls.Add(this.textRut);
            this.tabGeneral.Controls.Add(this.textCodigoCasaDgi);
            this.tabGeneral.Controls.Add(captionCiudad);
            this.tabGeneral.Controls.Add(captionDepartamento);
            this.tabGeneral.Controls.Add(this.textDepartamento);
            this.tabGeneral.Controls.Add(captionCodigoCasaDgi);
            this.tabGeneral.Controls.Add(captionDomicilioFiscal);
            this.tabGeneral.Controls.Add(this.textCiudad);
            this.tabGeneral.Controls.Add(this.textDomicilioFiscal);
            this.tabGeneral.Controls.Add(captionRut);
            this.tabGeneral.Controls.Add(this.textRazonSocial);
            this.tabGeneral.Controls.Add(captionRazonSocial);
            this.tabGeneral.Controls.Add(this.textNombreComercial);
            this.tabGeneral.Controls.Add(captionNombreComercial);
            this.tabGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabGeneral.Margin = new System.Windows.Forms.Padding(2);
            this.tabGeneral.Name = StringTable.GetString(13334);
            this.tabGeneral.Padding = new System.Windows.Forms.Padding(2);
            this.tabGeneral.Size = new System.Drawing.Size(471, 345);
            this.tabGeneral.TabIndex = 0;
            this.tabGeneral.Text = StringTable.GetString(13367);
            this.tabGeneral.UseVisualStyleBackColor = true;
            // 
            // labelCodigoCasaDgi
            // 
            this.labelCodigoCasaDgi.AutoSize = true;
            this.labelCodigoCasaDgi.ForeColor = System.Drawing.Color.Red;
            this.labelCodigoCasaDgi.Location = new System.Drawing.Point(204, 163);
            this.labelCodigoCasaDgi.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelCodigoCasaDgi.Name = StringTable.GetString(13406);
            this.labelCodigoCasaDgi.Size = new System.Drawing.Size(11, 13);
            this.labelCodigoCasaDgi.TabIndex = 27;
            this.labelCodigoCasaDgi.Text = StringTable.GetString(11860);
            this.labelCodigoCasaDgi.Visible = false;
            // 
            // labelRut
            // 
            this.labelRut.AutoSize = true;
            this.labelRut.ForeColor = System.Drawing.Color.Red;
            this.labelRut.Location = new System.Drawing.Point(294, 142);
            this.labelRut.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelRut.Name = StringTable.GetString(13437);
            this.labelRut.Size = new System.Drawing.Size(11, 13);
            this.labelRut.TabIndex = 26;
            this.labelRut.Text = StringTable.GetString(11860);
            this.labelRut.Visible = false;
            // 
            // labelDepartamento
            // 
            this.labelDepartamento.AutoSize = true;
            this.labelDepartamento.ForeColor = System.Drawing.Color.Red;
            this.labelDepartamento.Location = new System.Drawing.Point(380, 118);
            this.labelDepartamento.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelDepartamento.Name = StringTable.GetString(13454);
            this.labelDepartamento.Size = new System.Drawing.Size(11, 13);
            this.labelDepartamento.TabIndex = 25;
            this.labelDepartamento.Text = StringTable.GetString(11860);
            this.labelDepartamento.Visible = false;
            // 
            // labelCiudad
            // 
            this.labelCiudad.AutoSize = true;
            this.labelCiudad.ForeColor = System.Drawing.Color.Red;
            this.labelCiudad.Location = new System.Drawing.Point(380, 95);
            this.labelCiudad.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelCiudad.Name = StringTable.GetString(13489);
            this.labelCiudad.Size = new System.Drawing.Size(11, 13);
            this.labelCiudad.TabIndex = 24;
            this.labelCiudad.Text = StringTable.GetString(11860);
            this.labelCiudad.Visible = false;
            // 
            // labelDomicilioFiscal
            // 
            this.labelDomicilioFiscal.AutoSize = true;
            this.labelDomicilioFiscal.ForeColor = System.Drawing.Color.Red;
            this.labelDomicilioFiscal.Location = new System.Drawing.Point(455, 72);
            this.labelDomicilioFiscal.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelDomicilioFiscal.Name = StringTable.GetString(13512);
            this.labelDomicilioFiscal.Size = new System.Drawing.Size(11, 13);
            this.labelDomicilioFiscal.TabIndex = 23;
            this.labelDomicilioFiscal.Text = StringTable.GetString(11860);
            this.labelDomicilioFiscal.Visible = false;
            // 
            // labelRazonSocial
            // 
            this.labelRazonSocial.AutoSize = true;
            this.labelRazonSocial.ForeColor = System.Drawing.Color.Red;
            this.labelRazonSocial.Location = new System.Drawing.Point(455, 50);
            this.labelRazonSocial.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelRazonSocial.Name = StringTable.GetString(13553);
            this.labelRazonSocial.Size = new System.Drawing.Size(11, 13);
            this.labelRazonSocial.TabIndex = 22;
            this.labelRazonSocial.Text = StringTable.GetString(11860);
            this.labelRazonSocial.Visible = false;
            // 
            // labelNombreComercial
            // 
            this.labelNombreComercial.AutoSize = true;
            this.labelNombreComercial.ForeColor = System.Drawing.Color.Red;
            this.labelNombreComercial.Location = new System.Drawing.Point(455, 27);
            this.labelNombreComercial.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelNombreComercial.Name = StringTable.GetString(13586);
            this.labelNombreComercial.Size = new System.Drawing.Size(11, 13);
            this.labelNombreComercial.TabIndex = 21;
            this.labelNombreComercial.Text = StringTable.GetString(11860);
            this.labelNombreComercial.Visible = false;
            // 
            // textRut
            // 
            this.textRut.Location = new System.Drawing.Point(130, 140);
            this.textRut.Margin = new System.Windows.Forms.Padding(2);
            this.textRut.Mask = StringTable.GetString(13627);
            this.textRut.Name = StringTable.GetString(13652);
            this.textRut.Size = new System.Drawing.Size(161, 20);
            this.textRut.TabIndex = 5;
            // 
            // textCodigoCasaDgi
            // 
            this.textCodigoCasaDgi.Location = new System.Drawing.Point(130, 161);
            this.textCodigoCasaDgi.Margin = new System.Windows.Forms.Padding(2);
            this.textCodigoCasaDgi.Mask = StringTable.GetString(13685);
            this.textCodigoCasaDgi.Name = StringTable.GetString(13694);
            this.textCodigoCasaDgi.Size = new System.Drawing.Size(71, 20);
            this.textCodigoCasaDgi.TabIndex = 6;
            this.textCodigoCasaDgi.Text = StringTable.GetString(13741);
            // 
            // textDepartamento
            // 
            this.textDepartamento.Location = new System.Drawing.Point(130, 115);
            this.textDepartamento.Margin = new System.Windows.Forms.Padding(2);
            this.textDepartamento.MaxLength = 30;
            this.textDepartamento.Name = StringTable.GetString(13744);
            this.textDepartamento.Size = new System.Drawing.Size(247, 20);
            this.textDepartamento.TabIndex = 4;
            this.textDepartamento.Text = StringTable.GetString(13783);
            // 
            // textCiudad
            // 
            this.textCiudad.Location = new System.Drawing.Point(130, 93);
            this.textCiudad.Margin = new System.Windows.Forms.Padding(2);
            this.textCiudad.MaxLength = 30;
            this.textCiudad.Name = StringTable.GetString(13804);
            this.textCiudad.Size = new System.Drawing.Size(247, 20);
            this.textCiudad.TabIndex = 3;
            this.textCiudad.Text = StringTable.GetString(13783);
            // 
            // textDomicilioFiscal
            // 
            this.textDomicilioFiscal.Location = new System.Drawing.Point(130, 70);
            this.textDomicilioFiscal.Margin = new System.Windows.Forms.Padding(2);
            this.textDomicilioFiscal.MaxLength = 70;
            this.textDomicilioFiscal.Name = StringTable.GetString(13831);
            this.textDomicilioFiscal.Size = new System.Drawing.Size(322, 20);
            this.textDomicilioFiscal.TabIndex = 2;
            // 
            // textRazonSocial
            // 
            this.textRazonSocial.Location = new System.Drawing.Point(130, 47);
            this.textRazonSocial.Margin = new System.Windows.Forms.Padding(2);
            this.textRazonSocial.MaxLength = 150;
            this.textRazonSocial.Name = StringTable.GetString(13876);
            this.textRazonSocial.Size = new System.Drawing.Size(322, 20);
            this.textRazonSocial.TabIndex = 1;
            // 
            // textNombreComercial
            // 
            this.textNombreComercial.Location = new System.Drawing.Point(130, 24);
            this.textNombreComercial.Margin = new System.Windows.Forms.Padding(2);
            this.textNombreComercial.MaxLength = 30;
            this.textNombreComercial.Name = StringTable.GetString(13913);
            this.textNombreComercial.Size = new System.Drawing.Size(322, 20);
            this.textNombreComercial.TabIndex = 0;
            // 
            // tabMail
            // 
            this.tabMail.Controls.Add(this.lblMailRemitente);
            this.tabMail.Controls.Add(this.captionMailRemitente);
            this.tabMail.Controls.Add(this.textMailRemitente);
            this.tabMail.Controls.Add(this.gbSalientes);
            this.tabMail.Controls.Add(this.checkMailMismoServidor);
            this.tabMail.Controls.Add(this.cmbMailAutenticacion);
            this.tabMail.Controls.Add(captionMailAutenticacion);
            this.tabMail.Controls.Add(this.gbEntrantes);
            this.tabMail.Location = new System.Drawing.Point(4, 22);
            this.tabMail.Margin = new System.Windows.Forms.Padding(2);
            this.tabMail.Name = StringTable.GetString(13958);
            this.tabMail.Padding = new System.Windows.Forms.Padding(2);
            this.tabMail.Size = new System.Drawing.Size(471, 345);
            this.tabMail.TabIndex = 1;
            this.tabMail.Text = StringTable.GetString(13983);
            this.tabMail.UseVisualStyleBackColor = true;
            // 
            // lblMailRemitente
            // 
            this.lblMailRemitente.AutoSize = true;
            this.lblMailRemitente.ForeColor = System.Drawing.Color.Red;
            this.lblMailRemitente.Location = new System.Drawing.Point(446, 51);
            this.lblMailRemitente.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMailRemitente.Name = StringTable.GetString(14020);
            this.lblMailRemitente.Size = new System.Drawing.Size(11, 13);
            this.lblMailRemitente.TabIndex = 22;
            this.lblMailRemitente.Text = StringTable.GetString(11860);
            this.lblMailRemitente.Visible = false;
            // 
            // captionMailRemitente
            // 
            this.captionMailRemitente.AutoSize = true;
            this.captionMailRemitente.Location = new System.Drawing.Point(4, 51);
            this.captionMailRemitente.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.captionMailRemitente.Name = StringTable.GetString(14047);
            this.captionMailRemitente.Size = new System.Drawing.Size(108, 13);
            this.captionMailRemitente.TabIndex = 10;
            this.captionMailRemitente.Text = StringTable.GetString(14062);
            // 
            // textMailRemitente
            // 
            this.textMailRemitente.Location = new System.Drawing.Point(128, 49);
            this.textMailRemitente.Margin = new System.Windows.Forms.Padding(2);
            this.textMailRemitente.MaxLength = 200;
            this.textMailRemitente.Name = StringTable.GetString(14105);
            this.textMailRemitente.Size = new System.Drawing.Size(314, 20);
            this.textMailRemitente.TabIndex = 1;
            this.textMailRemitente.Text = StringTable.GetString(14136);
            // 
            // gbSalientes
            // 
            this.gbSalientes.Controls.Add(this.lblMailUsuarioS);
            this.gbSalientes.Controls.Add(this.lblMailServidorS);
            this.gbSalientes.Controls.Add(this.textMailPassS);
            this.gbSalientes.Controls.Add(captionMailPassS);
            this.gbSalientes.Controls.Add(captionMailServidorS);
            this.gbSalientes.Controls.Add(captionMailUserS);
            this.gbSalientes.Controls.Add(this.textMailServidorS);
            this.gbSalientes.Controls.Add(this.textMailUserS);
            this.gbSalientes.Enabled = false;
            this.gbSalientes.Location = new System.Drawing.Point(6, 199);
            this.gbSalientes.Margin = new System.Windows.Forms.Padding(2);
            this.gbSalientes.Name = StringTable.GetString(14207);
            this.gbSalientes.Padding = new System.Windows.Forms.Padding(2);
            this.gbSalientes.Size = new System.Drawing.Size(457, 101);
            this.gbSalientes.TabIndex = 9;
            this.gbSalientes.TabStop = false;
            this.gbSalientes.Text = StringTable.GetString(14244);
            // 
            // lblMailUsuarioS
            // 
            this.lblMailUsuarioS.AutoSize = true;
            this.lblMailUsuarioS.ForeColor = System.Drawing.Color.Red;
            this.lblMailUsuarioS.Location = new System.Drawing.Point(332, 52);
            this.lblMailUsuarioS.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMailUsuarioS.Name = StringTable.GetString(14319);
            this.lblMailUsuarioS.Size = new System.Drawing.Size(11, 13);
            this.lblMailUsuarioS.TabIndex = 27;
            this.lblMailUsuarioS.Text = StringTable.GetString(11860);
            this.lblMailUsuarioS.Visible = false;
            // 
            // lblMailServidorS
            // 
            this.lblMailServidorS.AutoSize = true;
            this.lblMailServidorS.ForeColor = System.Drawing.Color.Red;
            this.lblMailServidorS.Location = new System.Drawing.Point(440, 28);
            this.lblMailServidorS.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMailServidorS.Name = StringTable.GetString(14360);
            this.lblMailServidorS.Size = new System.Drawing.Size(11, 13);
            this.lblMailServidorS.TabIndex = 26;
            this.lblMailServidorS.Text = StringTable.GetString(11860);
            this.lblMailServidorS.Visible = false;
            // 
            // textMailPassS
            // 
            this.textMailPassS.Location = new System.Drawing.Point(124, 72);
            this.textMailPassS.Margin = new System.Windows.Forms.Padding(2);
            this.textMailPassS.MaxLength = 100;
            this.textMailPassS.Name = StringTable.GetString(14403);
            this.textMailPassS.PasswordChar = '*';
            this.textMailPassS.Size = new System.Drawing.Size(204, 20);
            this.textMailPassS.TabIndex = 8;
            // 
            // textMailServidorS
            // 
            this.textMailServidorS.Location = new System.Drawing.Point(124, 25);
            this.textMailServidorS.Margin = new System.Windows.Forms.Padding(2);
            this.textMailServidorS.MaxLength = 200;
            this.textMailServidorS.Name = StringTable.GetString(14454);
            this.textMailServidorS.Size = new System.Drawing.Size(312, 20);
            this.textMailServidorS.TabIndex = 6;
            // 
            // textMailUserS
            // 
            this.textMailUserS.Location = new System.Drawing.Point(124, 50);
            this.textMailUserS.Margin = new System.Windows.Forms.Padding(2);
            this.textMailUserS.MaxLength = 200;
            this.textMailUserS.Name = StringTable.GetString(14511);
            this.textMailUserS.Size = new System.Drawing.Size(204, 20);
            this.textMailUserS.TabIndex = 7;
            // 
            // checkMailMismoServidor
            // 
            this.checkMailMismoServidor.AutoSize = true;
            this.checkMailMismoServidor.Checked = true;
            this.checkMailMismoServidor.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkMailMismoServidor.Location = new System.Drawing.Point(6, 177);
            this.checkMailMismoServidor.Margin = new System.Windows.Forms.Padding(2);
            this.checkMailMismoServidor.Name = StringTable.GetString(14566);
            this.checkMailMismoServidor.Size = new System.Drawing.Size(301, 17);
            this.checkMailMismoServidor.TabIndex = 5;
            this.checkMailMismoServidor.Text = StringTable.GetString(14613);
            this.checkMailMismoServidor.UseVisualStyleBackColor = true;
            this.checkMailMismoServidor.CheckedChanged += new System.EventHandler(this.checkMailMismoServidor_CheckedChanged);
            // 
            // cmbMailAutenticacion
            // 
            this.cmbMailAutenticacion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMailAutenticacion.FormattingEnabled = true;
            this.cmbMailAutenticacion.Items.AddRange(new object[] {
            StringTable.GetString(14736),
            StringTable.GetString(14767),
            StringTable.GetString(14830),
            StringTable.GetString(14851)});
            this.cmbMailAutenticacion.Location = new System.Drawing.Point(128, 24);
            this.cmbMailAutenticacion.Margin = new System.Windows.Forms.Padding(2);
            this.cmbMailAutenticacion.Name = StringTable.GetString(14922);
            this.cmbMailAutenticacion.Size = new System.Drawing.Size(204, 21);
            this.cmbMailAutenticacion.TabIndex = 0;
            // 
            // gbEntrantes
            // 
            this.gbEntrantes.Controls.Add(this.lblMailUsuarioE);
            this.gbEntrantes.Controls.Add(this.lblMailServidorE);
            this.gbEntrantes.Controls.Add(this.textMailPassE);
            this.gbEntrantes.Controls.Add(captionMailPassE);
            this.gbEntrantes.Controls.Add(captionMailServidorE);
            this.gbEntrantes.Controls.Add(captionMailUserE);
            this.gbEntrantes.Controls.Add(this.textMailServidorE);
            this.gbEntrantes.Controls.Add(this.textMailUserE);
            this.gbEntrantes.Location = new System.Drawing.Point(6, 72);
            this.gbEntrantes.Margin = new System.Windows.Forms.Padding(2);
            this.gbEntrantes.Name = StringTable.GetString(14969);
            this.gbEntrantes.Padding = new System.Windows.Forms.Padding(2);
            this.gbEntrantes.Size = new System.Drawing.Size(457, 101);
            this.gbEntrantes.TabIndex = 4;
            this.gbEntrantes.TabStop = false;
            this.gbEntrantes.Text = StringTable.GetString(14988);
            // 
            // lblMailUsuarioE
            // 
            this.lblMailUsuarioE.AutoSize = true;
            this.lblMailUsuarioE.ForeColor = System.Drawing.Color.Red;
            this.lblMailUsuarioE.Location = new System.Drawing.Point(332, 52);
            this.lblMailUsuarioE.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMailUsuarioE.Name = StringTable.GetString(15063);
            this.lblMailUsuarioE.Size = new System.Drawing.Size(11, 13);
            this.lblMailUsuarioE.TabIndex = 24;
            this.lblMailUsuarioE.Text = StringTable.GetString(11860);
            this.lblMailUsuarioE.Visible = false;
            // 
            // lblMailServidorE
            // 
            this.lblMailServidorE.AutoSize = true;
            this.lblMailServidorE.ForeColor = System.Drawing.Color.Red;
            this.lblMailServidorE.Location = new System.Drawing.Point(440, 28);
            this.lblMailServidorE.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMailServidorE.Name = StringTable.GetString(15104);
            this.lblMailServidorE.Size = new System.Drawing.Size(11, 13);
            this.lblMailServidorE.TabIndex = 23;
            this.lblMailServidorE.Text = StringTable.GetString(11860);
            this.lblMailServidorE.Visible = false;
            // 
            // textMailPassE
            // 
            this.textMailPassE.Location = new System.Drawing.Point(124, 72);
            this.textMailPassE.Margin = new System.Windows.Forms.Padding(2);
            this.textMailPassE.MaxLength = 100;
            this.textMailPassE.Name = StringTable.GetString(15147);
            this.textMailPassE.PasswordChar = '*';
            this.textMailPassE.Size = new System.Drawing.Size(204, 20);
            this.textMailPassE.TabIndex = 4;
            // 
            // textMailServidorE
            // 
            this.textMailServidorE.Location = new System.Drawing.Point(124, 25);
            this.textMailServidorE.Margin = new System.Windows.Forms.Padding(2);
            this.textMailServidorE.MaxLength = 200;
            this.textMailServidorE.Name = StringTable.GetString(15198);
            this.textMailServidorE.Size = new System.Drawing.Size(312, 20);
            this.textMailServidorE.TabIndex = 2;
            // 
            // textMailUserE
            // 
            this.textMailUserE.Location = new System.Drawing.Point(124, 50);
            this.textMailUserE.Margin = new System.Windows.Forms.Padding(2);
            this.textMailUserE.MaxLength = 200;
            this.textMailUserE.Name = StringTable.GetString(15255);
            this.textMailUserE.Size = new System.Drawing.Size(204, 20);
            this.textMailUserE.TabIndex = 3;
            // 
            // tabDgi
            // 
            this.tabDgi.Controls.Add(this.lblTerminalFd);
            this.tabDgi.Controls.Add(this.lblTerminalFc);
            this.tabDgi.Controls.Add(this.lblCodigoComercio);
            this.tabDgi.Controls.Add(this.checkCAEHomologacion);
            this.tabDgi.Controls.Add(captionTerminalFd);
            this.tabDgi.Controls.Add(this.textTerminalFd);
            this.tabDgi.Controls.Add(this.textTerminalFc);
            this.tabDgi.Controls.Add(captionTerminalFc);
            this.tabDgi.Controls.Add(captionCodigoComercio);
            this.tabDgi.Controls.Add(this.textCodigoComercio);
            this.tabDgi.Location = new System.Drawing.Point(4, 22);
            this.tabDgi.Margin = new System.Windows.Forms.Padding(2);
            this.tabDgi.Name = StringTable.GetString(15310);
            this.tabDgi.Size = new System.Drawing.Size(471, 345);
            this.tabDgi.TabIndex = 3;
            this.tabDgi.Text = StringTable.GetString(15341);
            this.tabDgi.UseVisualStyleBackColor = true;
            // 
            // lblTerminalFd
            // 
            this.lblTerminalFd.AutoSize = true;
            this.lblTerminalFd.ForeColor = System.Drawing.Color.Red;
            this.lblTerminalFd.Location = new System.Drawing.Point(286, 72);
            this.lblTerminalFd.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblTerminalFd.Name = StringTable.GetString(15368);
            this.lblTerminalFd.Size = new System.Drawing.Size(11, 13);
            this.lblTerminalFd.TabIndex = 37;
            this.lblTerminalFd.Text = StringTable.GetString(11860);
            this.lblTerminalFd.Visible = false;
            // 
            // lblTerminalFc
            // 
            this.lblTerminalFc.AutoSize = true;
            this.lblTerminalFc.ForeColor = System.Drawing.Color.Red;
            this.lblTerminalFc.Location = new System.Drawing.Point(286, 50);
            this.lblTerminalFc.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblTerminalFc.Name = StringTable.GetString(15411);
            this.lblTerminalFc.Size = new System.Drawing.Size(11, 13);
            this.lblTerminalFc.TabIndex = 36;
            this.lblTerminalFc.Text = StringTable.GetString(11860);
            this.lblTerminalFc.Visible = false;
            // 
            // lblCodigoComercio
            // 
            this.lblCodigoComercio.AutoSize = true;
            this.lblCodigoComercio.ForeColor = System.Drawing.Color.Red;
            this.lblCodigoComercio.Location = new System.Drawing.Point(380, 27);
            this.lblCodigoComercio.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblCodigoComercio.Name = StringTable.GetString(15454);
            this.lblCodigoComercio.Size = new System.Drawing.Size(11, 13);
            this.lblCodigoComercio.TabIndex = 35;
            this.lblCodigoComercio.Text = StringTable.GetString(11860);
            this.lblCodigoComercio.Visible = false;
            // 
            // checkCAEHomologacion
            // 
            this.checkCAEHomologacion.AutoSize = true;
            this.checkCAEHomologacion.Location = new System.Drawing.Point(67, 117);
            this.checkCAEHomologacion.Margin = new System.Windows.Forms.Padding(2);
            this.checkCAEHomologacion.Name = StringTable.GetString(15493);
            this.checkCAEHomologacion.Size = new System.Drawing.Size(363, 17);
            this.checkCAEHomologacion.TabIndex = 3;
            this.checkCAEHomologacion.Text = StringTable.GetString(15516);
            this.checkCAEHomologacion.UseVisualStyleBackColor = true;
            // 
            // textTerminalFd
            // 
            this.textTerminalFd.Location = new System.Drawing.Point(212, 70);
            this.textTerminalFd.Margin = new System.Windows.Forms.Padding(2);
            this.textTerminalFd.MaxLength = 8;
            this.textTerminalFd.Name = StringTable.GetString(15652);
            this.textTerminalFd.Size = new System.Drawing.Size(71, 20);
            this.textTerminalFd.TabIndex = 2;
            this.textTerminalFd.Text = StringTable.GetString(15687);
            // 
            // textTerminalFc
            // 
            this.textTerminalFc.Location = new System.Drawing.Point(212, 47);
            this.textTerminalFc.Margin = new System.Windows.Forms.Padding(2);
            this.textTerminalFc.MaxLength = 8;
            this.textTerminalFc.Name = StringTable.GetString(15704);
            this.textTerminalFc.Size = new System.Drawing.Size(71, 20);
            this.textTerminalFc.TabIndex = 1;
            this.textTerminalFc.Text = StringTable.GetString(15739);
            // 
            // textCodigoComercio
            // 
            this.textCodigoComercio.Location = new System.Drawing.Point(212, 24);
            this.textCodigoComercio.Margin = new System.Windows.Forms.Padding(2);
            this.textCodigoComercio.MaxLength = 15;
            this.textCodigoComercio.Name = StringTable.GetString(15756);
            this.textCodigoComercio.Size = new System.Drawing.Size(164, 20);
            this.textCodigoComercio.TabIndex = 0;
            this.textCodigoComercio.Text = StringTable.GetString(15799);
            // 
            // btnOk
            // 
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOk.Location = new System.Drawing.Point(298, 448);
            this.btnOk.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnOk.Name = StringTable.GetString(15812);
            this.btnOk.Size = new System.Drawing.Size(90, 23);
            this.btnOk.TabIndex = 12;
            this.btnOk.Text = StringTable.GetString(15837);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(395, 448);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnCancel.Name = StringTable.GetString(15852);
            this.btnCancel.Size = new System.Drawing.Size(90, 23);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = StringTable.GetString(2057);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = StringTable.GetString(15877);
            this.openFileDialog.Filter = StringTable.GetString(15906);
            this.openFileDialog.Title = StringTable.GetString(15981);
            // 
            // TestDataCollectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(494, 479);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.clientPanel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.GetString(16094);
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringTable.GetString(16139);
            this.Load += new System.EventHandler(this.TestDataCollectionForm_Load);
            this.clientPanel.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabCertificado.ResumeLayout(false);
            this.tabCertificado.PerformLayout();
            this.tabGeneral.ResumeLayout(false);
            this.tabGeneral.PerformLayout();
            this.tabMail.ResumeLayout(false);
            this.tabMail.PerformLayout();
            this.gbSalientes.ResumeLayout(false);
            this.gbSalientes.PerformLayout();
            this.gbEntrantes.ResumeLayout(false);
            this.gbEntrantes.PerformLayout();
            this.tabDgi.ResumeLayout(false);
            this.tabDgi.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
