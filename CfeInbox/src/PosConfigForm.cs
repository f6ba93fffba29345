/*
 * Collects merchant and terminal codes, web-service user and key, printer, print format, copy
 * count and the POS CFE configuration source, then exposes them through properties once both codes
 * are non-blank. The caller fills the controls with LoadValues, shows the dialog and reads the
 * properties after an OK result. The "..." button edits the POS CFE configuration held in the
 * shared settings object, and accepting with "Personalizada" serializes that configuration to XML.
 * Format and copies can be chosen only while the printer text is non-empty.
 */
using System;
using System.Windows.Forms;

using Cylarix.LibUcfe;

namespace CfeInbox
{
    partial class PosConfigForm : Form
    {
        /// <summary>
        /// Shared with the caller: edits confirmed through the "..." button are written back here
        /// even if this dialog is later cancelled.
        /// </summary>
        private readonly LibUcfeSettings _settings;
        private readonly bool _isServiceInstance;

        public PosConfigForm(LibUcfeSettings settings, bool isServiceInstance)
        {
            _settings = settings;
            _isServiceInstance = isServiceInstance;

            InitializeComponent();

            // Index 0 is "Predeterminada", and the change event it raises disables the "..."
            // button; format and copies start disabled because the printer box is still empty.
            ComboOrigenConfiguracionPos.SelectedIndex = 0;
            ComboFormatoImpresion.Enabled = false;
            ComboCopias.Enabled = false;
        }

        /// <summary>
        /// Set only by ButtonAceptar_Click, so these stay null after a cancel;
        /// ConfiguracionPosCfePersonalizada keeps its earlier value unless the source is
        /// "Personalizada".
        /// </summary>
        public string CodigoComercio { get; private set; }
        public string CodigoTerminal { get; private set; }
        public string UsuarioBandejaWs { get; private set; }
        public string ClaveBandejaWs { get; private set; }
        public string Impresora { get; private set; }
        public string FormatoImpresion { get; private set; }
        public string Copias { get; private set; }
        public string OrigenConfiguracionPosCfe { get; private set; }
        public string ConfiguracionPosCfePersonalizada { get; set; }

        private void ButtonCancelar_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void ButtonAceptar_Click(object sender, EventArgs e)
        {
            // Trimming is used only for this check; the stored value keeps its spaces, so "   " is
            // rejected but " 12 " is saved as " 12 ".
            if (TextBoxCodigoComercio.Text.Trim().Length == 0)
            {
                DialogResult res = MessageBox.Show("Falta el código de comercio",
                    "CYLARIX", MessageBoxButtons.OK, MessageBoxIcon.Information);
                TextBoxCodigoComercio.Focus();
            }
            else if (TextBoxCodigoTerminal.Text.Trim().Length == 0)
            {
                DialogResult res = MessageBox.Show("Falta el código de terminal",
                    "CYLARIX", MessageBoxButtons.OK, MessageBoxIcon.Information);
                TextBoxCodigoTerminal.Focus();
            }
            else
            {
                CodigoComercio = TextBoxCodigoComercio.Text;
                CodigoTerminal = TextBoxCodigoTerminal.Text;
                UsuarioBandejaWs = TextBoxUsuario.Text;
                ClaveBandejaWs = TextBoxClave.Text;
                Impresora = ComboImpresora.Text;
                FormatoImpresion = ComboFormatoImpresion.Text;
                Copias = ComboCopias.Text;
                OrigenConfiguracionPosCfe = ComboOrigenConfiguracionPos.Text;

                if (OrigenConfiguracionPosCfe == "Personalizada")
                    ConfiguracionPosCfePersonalizada = _settings.ObtenerConfiguracionPosCfe().ToXmlString(true);

                DialogResult = DialogResult.OK;
                Close();
            }
        }

        public void LoadValues(string codigoComercio, string codigoTerminal, string usuarioBandejaWs, string claveBandejaWs, string impresora, string formatoImpresion, string copias, string origenConfiguracionPosCfe)
        {
            TextBoxCodigoComercio.Text = codigoComercio;
            TextBoxCodigoTerminal.Text = codigoTerminal;
            TextBoxUsuario.Text = usuarioBandejaWs;
            TextBoxClave.Text = claveBandejaWs;
            // Assigning the printer fires ComboImpresora_TextChanged, which resets format to "TK"
            // and copies to "1"; the next lines then restore the saved values, so this order must
            // be kept.
            ComboImpresora.Text = impresora;
            if (!string.IsNullOrEmpty(ComboImpresora.Text))
            {
                ComboFormatoImpresion.Enabled = true;
                ComboCopias.Enabled = true;
                ComboFormatoImpresion.Text = formatoImpresion;
                ComboCopias.Text = copias;
            }
            ComboOrigenConfiguracionPos.Text = origenConfiguracionPosCfe;
            // Set directly because the saved source may equal the current selection, in which case
            // no change event fires.
            ButtonConfigurarPosCfe.Enabled = origenConfiguracionPosCfe == "Personalizada";
        }

        private void ComboImpresora_TextChanged(object sender, EventArgs e)
        {
            // Runs on every keystroke, so editing the printer name discards any chosen format and
            // copy count.
            if (!string.IsNullOrEmpty(ComboImpresora.Text))
            {
                ComboFormatoImpresion.Enabled = true;
                ComboCopias.Enabled = true;
                ComboFormatoImpresion.Text = "TK";
                ComboCopias.Text = "1";
            }
            else
            {
                ComboFormatoImpresion.Enabled = false;
                ComboCopias.Enabled = false;
                ComboFormatoImpresion.Text = "";
                ComboCopias.Text = "";
            }
        }

        private void ButtonConfigurarPosCfe_Click(object sender, EventArgs e)
        {
            // Works on a copy so that cancelling PosConfigurationDialog leaves _settings
            // unchanged.
            LibUcfeSettings localSettings = new LibUcfeSettings();
            localSettings.CopyFromPosCfe(_settings.ObtenerConfiguracionPosCfe(), false);
            PosConfigurationDialog f = new PosConfigurationDialog(localSettings, _isServiceInstance);
            if (f.ShowDialog() == DialogResult.OK)
                _settings.CopyFromPosCfe(localSettings.ObtenerConfiguracionPosCfe(), false);
        }

        private void ComboOrigenConfiguracionPos_SelectedIndexChanged(object sender, EventArgs e)
        {
            ButtonConfigurarPosCfe.Enabled = ComboOrigenConfiguracionPos.Text == "Personalizada";
        }
    }
}
