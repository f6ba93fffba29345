/*
 * Shows which certificate source is chosen for LibUcfeSettings and turns that choice into a URI
 * string and back. LoadSettings first fills one shared certificate list from the current-user and
 * local-machine My stores, then reads the saved URI by its prefix to check a radio button and fill
 * that option's fields. One shared radio handler enables only the controls of the checked option.
 * Validate and SaveSettings check that the chosen option is complete, and SaveSettings then writes
 * the URI rebuilt by ObtenerUri. Each user edit raises Changed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using TNetdComunes;
using Cylarix.LibUcfe;

namespace CfeInbox
{
    internal partial class CertificateSelector : UserControl
    {
        /// <summary>
        /// Raised after any radio, combo, check box or text edit in this control, so the host can
        /// react to unsaved changes.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Index-aligned with both cbSubjectNameCertCertAc and cbCertCertAcWindows, because each
        /// accepted certificate is added to all three at once. Code that reads
        /// certificados[SelectedIndex] depends on this alignment.
        /// </summary>
        readonly List<X509Certificate2> certificados = new List<X509Certificate2>();
        /// <summary>
        /// The accepted certificate with the latest NotAfter across both stores, or null if none
        /// matched; it backs the ZenriDex option.
        /// </summary>
        X509Certificate2 lastCert = null;

        public CertificateSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Appends the matching certificates from the My store at the given location to the list
        /// and to both combo boxes, each labelled with ubicacion. Nothing is cleared first, so
        /// every call adds entries.
        /// </summary>
        private void CargarCertificados(StoreLocation location, string ubicacion)
        {
            X509Store store = new X509Store(StoreName.My, location);
            
            // The collection is taken while the store is open, and the certificate objects are
            // used after Close.
            store.Open(OpenFlags.ReadOnly);
            X509Certificate2Collection certs = store.Certificates;
            store.Close();

            // Starting from lastCert's expiry lets the second call compare against the winner of
            // the first. Example: the personal store's best cert expires earlier than one in the
            // local store, so the local one becomes lastCert.
            DateTime maxExpirationDate = (lastCert == null) ? DateTime.MinValue : lastCert.NotAfter;

            foreach (var cert in certs)
            {
                // Only certificates whose issuer name contains one of the two SeguridadComun names
                // are kept; a null issuer name is skipped.
                if (cert.IssuerName.Name != null && (cert.IssuerName.Name.Contains(SeguridadComun.SECURITY_DATA_NAME) || cert.IssuerName.Name.Contains(SeguridadComun.EG540_NAME)))
                {
                    certificados.Add(cert);
                    // The same text goes into both combo boxes, which keeps their indexes equal to
                    // the list index.
                    string desc = String.Format("{0} - Vencimiento {1} - ({2})", CertificateHelper2.GetSecondSubjectEntry(cert), CertificateHelper2.GetFirstSubjectEntry(cert), ubicacion);
                    int idxCbSubject = cbSubjectNameCertCertAc.Items.Add(desc);
                    int idxCbCert =  cbCertCertAcWindows.Items.Add(desc);
                    
                    // Strict comparison: on equal expiry the certificate found first stays as
                    // lastCert.
                    if (cert.NotAfter > maxExpirationDate)
                    {
                        maxExpirationDate = cert.NotAfter;
                        lastCert = cert;
                    }
                }
            }
        }
        
        /// <summary>
        /// Shared CheckedChanged handler for all five radio buttons. It runs for the button being
        /// unchecked and again for the one being checked, so a switch raises Changed twice.
        /// </summary>
        private void rbNoUsarCertificado_CheckedChanged(object sender, EventArgs e)
        {
            txtUriCertCertAc.Enabled = rbUsarCaertificadoAlmacenadoCertCertAc.Checked;
            pbBuscarCertCertAcArchivo.Enabled = rbUsarCaertificadoAlmacenadoCertCertAc.Checked;
            cbRequiereClavePrivada.Enabled = rbUsarCaertificadoAlmacenadoCertCertAc.Checked;
            lbClavePrivadaCertCertAc.Enabled = rbUsarCaertificadoAlmacenadoCertCertAc.Checked;

            cbSubjectNameCertCertAc.Enabled = rbUsarCertificadoArchivoCertCertAc.Checked;
            lbValidoHastaCertCertAc.Enabled = rbUsarCertificadoArchivoCertCertAc.Checked;

            cbMarcaCertCertAc.Enabled = rbUsarCertificadoWindowsCertCertAc.Checked;
            cbCertCertAcWindows.Enabled = rbUsarCertificadoWindowsCertCertAc.Checked;
            txtClavePrivadaCertCertAc.Enabled = rbUsarCertificadoWindowsCertCertAc.Checked;
            cbCertCertAc.Enabled = rbUsarCertificadoWindowsCertCertAc.Checked;
            lbCertCertAc.Enabled = rbUsarCertificadoWindowsCertCertAc.Checked;
            lbWindowsPersonalCertCertAc.Enabled = rbUsarCertificadoWindowsCertCertAc.Checked;
            lbRutaCertificado.Enabled = rbUsarCertificadoWindowsCertCertAc.Checked;
            LabelPerfil.Enabled = rbUsarCertificadoWindowsCertCertAc.Checked;
            lbNumeroCertCertAc.Enabled = rbUsarCertificadoWindowsCertCertAc.Checked;

            // The label is refreshed whenever the ZenriDex option is on; it stays empty when no
            // certificate matched, and VerificarDatosHabilitar rejects that case.
            lbWindowsPersonalCertCertAcZenriDex.Enabled = rbUsarCertificadoZenriDex.Checked;
            if (lbWindowsPersonalCertCertAcZenriDex.Enabled)
            {
                string texto = "";
                if (lastCert != null)
                {
                    texto = String.Format("Número de serie: {0} - Válido hasta: {1}\nSujeto: {2}",
                        CertificateHelper2.GetSecondSubjectEntry(lastCert),
                        CertificateHelper2.GetFirstSubjectEntry(lastCert),
                        lastCert.NotAfter.ToLongDateString());
                }
                lbWindowsPersonalCertCertAcZenriDex.Text = texto;
            }

            if (Changed != null)
            {
                Changed(this, e);
            }
        }

        
        /// <summary>
        /// Must run before any selection or save, because every handler that indexes certificados
        /// needs the list filled. Calling it again appends duplicate entries.
        /// </summary>
        public void LoadSettings(LibUcfeSettings libucfeSettings)
        {
            CargarCertificados(StoreLocation.CurrentUser, "Almacén personal");                               // Personal
            CargarCertificados(StoreLocation.LocalMachine, "Almacén local");                                 // Local

            // Defaults to no certificate; a known prefix below replaces this choice.
            rbNoUsarCertificado.Checked = true;

            if (!String.IsNullOrEmpty(libucfeSettings.UriCertificado))
            {
                // The upper-cased copy is only for prefix tests and the values split from it; the
                // original string is reused where case must be kept.
                string uriCertificado = libucfeSettings.UriCertificado.ToUpper();
                if (uriCertificado.StartsWith(SeguridadComun.PREFIJO_FILESTOREWIN))
                {
                    rbUsarCertificadoArchivoCertCertAc.Checked = true;
                    if (certificados.Count > 0)
                    {
                        // Takes the text after the first '=' as the serial to select; it comes
                        // from the upper-cased copy.
                        string[] result = uriCertificado.Split('=');
                        if (result.Length > 1)
                        {
                            CertificateHelper2.SelectCertificate(cbSubjectNameCertCertAc, result[1], certificados);
                        }
                    }
                }
                if (uriCertificado.StartsWith(SeguridadComun.PREFIJO_ZENRIDEX))
                {
                    string subject = "";
                    rbUsarCertificadoZenriDex.Checked = true;
                    if (lastCert != null)
                    {
                        subject = String.Format("Número de serie: {0} - Válido hasta: {1}\nSujeto: {2}",
                            CertificateHelper2.GetSecondSubjectEntry(lastCert),
                            CertificateHelper2.GetFirstSubjectEntry(lastCert),
                            lastCert.NotAfter.ToLongDateString());
                    }
                    lbWindowsPersonalCertCertAcZenriDex.Text = subject;
                }

                if (uriCertificado.StartsWith(SeguridadComun.PREFIJO_TEXTO))
                {
                    rbUsarCaertificadoAlmacenadoCertCertAc.Checked = true;
                    string[] result = uriCertificado.Split(':');
                    if (result.Length > 1)
                    {
                        // Drops the first four characters of the original-case setting, so the
                        // stored path keeps its case.
                        txtUriCertCertAc.Text = libucfeSettings.UriCertificado.Substring(4);
                        cbRequiereClavePrivada.Checked = libucfeSettings.RequiereClaveCertificado;
                    }
                }
                // Expected layout is prefix=serial|mode|password. Example: "P=AB12|M|x" gives
                // serial "AB12" from the upper-cased copy, and mode "M" and password "x" from the
                // original string.
                if (uriCertificado.StartsWith(SeguridadComun.PREFIJO_SECURITYDATAPFX))
                {
                    rbUsarCertificadoWindowsCertCertAc.Checked = true;
                    string[] result = uriCertificado.Split('|');
                    string[] values = result[0].Split('=');

                    if (values.Length > 1)
                        CertificateHelper2.SelectCertificate(cbCertCertAcWindows, values[1], certificados);

                    // Split again on the original string so the mode and password keep their case.
                    result = libucfeSettings.UriCertificado.Split('|');
                    if (result.Length > 1)
                        cbMarcaCertCertAc.SelectedIndex = CertificateHelper2.ToModeIndex(result[1]);

                    cbCertCertAc.Checked = libucfeSettings.RequiereClaveCertificado;

                    if (result.Length > 2)
                        txtClavePrivadaCertCertAc.Text = result[2];
                }
            }
        }

        /// <summary>
        /// Builds UriCertificado from the checked radio button, in the layouts LoadSettings reads.
        /// It indexes certificados with the combo selection, so it relies on
        /// VerificarDatosHabilitar having rejected SelectedIndex -1 first.
        /// </summary>
        private string ObtenerUri()
        {
            if (rbUsarCertificadoArchivoCertCertAc.Checked)
            {
                // A null serial becomes empty, and the serial is stored lower-case.
                string aux = certificados[cbSubjectNameCertCertAc.SelectedIndex].GetSerialNumberString() ?? String.Empty;
                return String.Format(
                    "{0}={1}",
                    SeguridadComun.PREFIJO_FILESTOREWIN,
                    aux.ToLower());
            }
            else if (rbUsarCertificadoZenriDex.Checked)
            {
                // Written as a fixed literal, while LoadSettings matches this option by
                // SeguridadComun.PREFIJO_ZENRIDEX.
                return "ZENRIDEX=YES";
            }
            else if (rbUsarCaertificadoAlmacenadoCertCertAc.Checked)
            {
                return String.Format("{0}{1}", SeguridadComun.PREFIJO_TEXTO, txtUriCertCertAc.Text);
            }
            else if (rbUsarCertificadoWindowsCertCertAc.Checked)
            {
                X509Certificate2 cert = certificados[cbCertCertAcWindows.SelectedIndex];
                string aux = cert.GetSerialNumberString() ?? String.Empty;

                // The password segment is added only when the text box is non-empty. Example:
                // serial "0A1B", mode "M", no password gives "prefix=0a1b|M".
                return String.IsNullOrEmpty(txtClavePrivadaCertCertAc.Text)
                    ? String.Format(
                        "{0}={1}|{2}",
                        SeguridadComun.PREFIJO_SECURITYDATAPFX,
                        aux.ToLower(),
                        CertificateHelper2.GetModeName(cbMarcaCertCertAc))
                    : String.Format(
                        "{0}={1}|{2}|{3}",
                        SeguridadComun.PREFIJO_SECURITYDATAPFX,
                        aux.ToLower(),
                        CertificateHelper2.GetModeName(cbMarcaCertCertAc),
                        txtClavePrivadaCertCertAc.Text);
            }
            // Reached when no certificate is used, which stores an empty URI.
            return String.Empty;
        }

        /// <summary>
        /// Runs the checks in order, shows a warning for the first one that fails and returns false
        /// without writing anything. On success with non-null settings it writes the URI and
        /// whether a key is required.
        /// </summary>
        private bool VerificarDatosHabilitar(LibUcfeSettings libucfeSettings)
        {
            if (rbUsarCertificadoArchivoCertCertAc.Checked && cbSubjectNameCertCertAc.SelectedIndex == -1)
            {
                MessageBox.Show("Se indicó utilizar un certificado digital del almacén de Windows y no se seleccionó ningún certificado.", "Trx", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // Relies on the label text being empty exactly when lastCert was null while the option
            // was shown.
            if (rbUsarCertificadoZenriDex.Checked && lbWindowsPersonalCertCertAcZenriDex.Text == "")
            {
                DialogResult result = MessageBox.Show("Se indico utilizar un certificado digital de ZenriDex del almacén de Windows y no existe el certificado. ", "Trx", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (rbUsarCaertificadoAlmacenadoCertCertAc.Checked && String.IsNullOrEmpty(txtUriCertCertAc.Text))
            {
                DialogResult result = MessageBox.Show("Se indicó utilizar un certificado digital del almacén de Windows y no se seleccionó ningún certificado.", "Trx", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (rbUsarCertificadoWindowsCertCertAc.Checked && cbMarcaCertCertAc.SelectedIndex == -1) 
            {
                MessageBox.Show("Se indicó utilizar uno de los certificados digitales del archivo PFX y no se seleccionó ninguna marca.", "Trx", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (rbUsarCertificadoWindowsCertCertAc.Checked && cbCertCertAcWindows.SelectedIndex == -1)
            {
                MessageBox.Show("Se indicó utilizar uno de los certificados digitales del archivo PFX y no se seleccionó ningún certificado.", "Trx", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (libucfeSettings != null)
            {
                libucfeSettings.UriCertificado = ObtenerUri();
                // Only the web-path and Windows-store options carry their own check box; the other
                // options always store false.
                libucfeSettings.RequiereClaveCertificado = 
                    rbUsarCertificadoArchivoCertCertAc.Checked ? false :
                    rbUsarCaertificadoAlmacenadoCertCertAc.Checked ? cbRequiereClavePrivada.Checked :
                    rbUsarCertificadoWindowsCertCertAc.Checked ? cbCertCertAc.Checked : false;
            }

            return true;
        }

        /// <summary>
        /// Hides UserControl.Validate; passing null makes it a check only, with nothing written.
        /// </summary>
        public new bool Validate()
        {
            return VerificarDatosHabilitar(null);
        }

        /// <summary>
        /// The result is discarded, so when validation fails the settings stay as they were, and
        /// the warning shown is the only feedback.
        /// </summary>
        public void SaveSettings(LibUcfeSettings libucfeSettings)
        {
            bool valido = VerificarDatosHabilitar(libucfeSettings);
        }
        
        private void pbBuscarCertCertAcArchivo_Click(object sender, EventArgs e)
        {
            // Hands the file dialog to SettingsForm.RunDialog instead of opening it directly.
            SettingsForm.RunDialog(new Action(BuscarArchivoCertificado));
        }

        private void BuscarArchivoCertificado()
        {
            if(openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // Assigns only when the chosen path differs from the current text.
                if(txtUriCertCertAc.Text != openFileDialog1.FileName) txtUriCertCertAc.Text = openFileDialog1.FileName;
            }
        }

        private void cbCertCertAc_CheckedChanged(object sender, EventArgs e)
        {
            if (Changed != null) Changed(this, e);
        }

        /// <summary>
        /// Shows the serial and expiry of the certificate at the same list index. The index must be
        /// valid, which the shared list alignment is there to ensure.
        /// </summary>
        private void cbCertCertAcWindows_SelectedIndexChanged(object sender, EventArgs e)
        {
            X509Certificate2 cert = certificados[cbCertCertAcWindows.SelectedIndex];
            string serialNumberStr = cert.GetSerialNumberString() ?? String.Empty;
            lbNumeroCertCertAc.Text = String.Format(
                "Número de serie: {0} - Válido hasta: {1}",
                serialNumberStr.ToLower(),
                cert.NotAfter.ToLongDateString());
            
            if (Changed != null) Changed(this, e);
        }

        private void cbMarcaCertCertAc_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Changed != null) Changed(this, e);
        }

        private void cbSubjectNameCertCertAc_SelectedIndexChanged(object sender, EventArgs e)
        {
            X509Certificate2 cert = certificados[cbSubjectNameCertCertAc.SelectedIndex];
            string serialNumberStr = cert.GetSerialNumberString() ?? String.Empty;
            lbValidoHastaCertCertAc.Text = String.Format(
                "Número de serie: {0} - Válido hasta: {1}",
                serialNumberStr.ToLower(),
                cert.NotAfter.ToLongDateString());

            if (Changed != null) Changed(this, e);
        }

        private void cbRequiereClavePrivada_CheckedChanged(object sender, EventArgs e)
        {
            if (Changed != null) Changed(this, e);
        }

        private void txtUriCertCertAc_TextChanged(object sender, EventArgs e)
        {
            if (Changed != null) Changed(this, e);
        }

        private void txtClavePrivadaCertCertAc_TextChanged(object sender, EventArgs e)
        {
            if (Changed != null) Changed(this, e);
        }
    }
}
