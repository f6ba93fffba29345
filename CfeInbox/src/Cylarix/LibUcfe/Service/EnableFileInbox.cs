/*
 * Shows a fixed-size dialog that displays a numeric code and asks for the matching activation key.
 * Accept derives the expected key from the displayed code. When it equals the typed text, Accept
 * tells the owning SettingsForm to enable the file inbox and closes the dialog. Cancel closes with
 * a Cancel result.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using CfeInbox;

namespace Cylarix.LibUcfe.Service
{
    /// <summary>
    /// Implementa el formulario para habilitar la bandeja de entrada local mediante el ingreso de una clave de activación.
    /// </summary>
    public class EnableFileInbox : Form
    {
        private Button btnAceptar;
        private Button btnCancelar;
        private TextBox txtclave;
        private IContainer components = null;

        public EnableFileInbox(int codigoAutogenerado)
        {
            InitializeComponent();
            // The code label is found by its Name "txtcodigo", which InitializeComponent gives to
            // lblCodigo, and Accept reads the code back the same way, so both names must stay in
            // step.
            Controls["txtcodigo"].Text = codigoAutogenerado.ToString();
        }

        private void btnAceptar_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtclave.Text))
            {
                DialogResult result = MessageBox.Show("Debe ingresar " +
                      "la clave de activación", "Sistema de Inboxes UcfeSrv",
                       MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // The shown code is offset by a fixed amount, and the eight bytes from
                // BitConverter are hashed with SHA-1, so a shown code of 100 is hashed as
                // 457895534.
                long codigo = long.Parse(Controls["txtcodigo"].Text);
                codigo += 457895434;
                System.Security.Cryptography.SHA1 sha = System.Security.Cryptography.SHA1.Create();
                byte[] hash = sha.ComputeHash(BitConverter.GetBytes(codigo));
                string cad = "";
                // Each of the first six hash bytes is appended as an unpadded decimal, so bytes 7
                // and 200 give "7200" and the key is 6 to 18 digits long.
                for (int i = 0; i < 6; i++)
                    cad += hash[i].ToString();
                if (cad == txtclave.Text)
                {
                    ((SettingsForm)(object)Owner).ResetFileInboxCheck();
                    ((SettingsForm)(object)Owner).SetFileInboxEnabled(true);
                    ((SettingsForm)(object)Owner).EnableOkButton();
                    Close();
                    return;
                }
                else
                {
                    DialogResult result = MessageBox.Show("La clave no corresponde " +
                       "con la clave autogenerada", "Sistema de Inboxes UcfeSrv",
                       MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            btnAceptar = new Button();
            btnCancelar = new Button();
            txtclave = new TextBox();
            Label lblDescripcion = new Label();
            Label lblClave = new Label();
            Label lblCodigoTitulo = new Label();
            Label lblCodigo = new Label();
            SuspendLayout();
            lblDescripcion.Location = new System.Drawing.Point(12, 21);
            lblDescripcion.Name = "lblDescripcion";
            lblDescripcion.Size = new System.Drawing.Size(320, 26);
            lblDescripcion.TabIndex = 19;
            lblDescripcion.Text = "Ingrese la clave de activación para habilitar la bandeja de entrada.";
            lblClave.AutoSize = true;
            lblClave.Location = new System.Drawing.Point(25, 78);
            lblClave.Name = "lblClave";
            lblClave.Size = new System.Drawing.Size(77, 13);
            lblClave.TabIndex = 39;
            lblClave.Text = "Clave:";
            lblCodigoTitulo.AutoSize = true;
            lblCodigoTitulo.Location = new System.Drawing.Point(25, 110);
            lblCodigoTitulo.Name = "lblCodigoTitulo";
            lblCodigoTitulo.Size = new System.Drawing.Size(112, 13);
            lblCodigoTitulo.TabIndex = 40;
            lblCodigoTitulo.Text = "Código autogenerado:";
            lblCodigo.AutoSize = true;
            lblCodigo.Location = new System.Drawing.Point(146, 110);
            lblCodigo.Name = "txtcodigo";
            lblCodigo.Size = new System.Drawing.Size(67, 13);
            lblCodigo.TabIndex = 41;
            lblCodigo.Text = "0";
            btnAceptar.Location = new System.Drawing.Point(135, 151);
            btnAceptar.Name = "btnAceptar";
            btnAceptar.Size = new System.Drawing.Size(85, 26);
            btnAceptar.TabIndex = 37;
            btnAceptar.Text = "Aceptar";
            btnAceptar.UseVisualStyleBackColor = true;
            btnAceptar.Click += new EventHandler(btnAceptar_Click);
            btnCancelar.Location = new System.Drawing.Point(227, 151);
            btnCancelar.Name = "btnCancelar";
            btnCancelar.Size = new System.Drawing.Size(85, 26);
            btnCancelar.TabIndex = 38;
            btnCancelar.Text = "Cancelar";
            btnCancelar.UseVisualStyleBackColor = true;
            btnCancelar.Click += new EventHandler(btnCancelar_Click);
            txtclave.Location = new System.Drawing.Point(149, 76);
            txtclave.Margin = new Padding(2);
            txtclave.Name = "txtclave";
            txtclave.Size = new System.Drawing.Size(82, 20);
            txtclave.TabIndex = 42;
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(324, 189);
            Controls.Add(txtclave);
            Controls.Add(lblCodigo);
            Controls.Add(lblCodigoTitulo);
            Controls.Add(lblClave);
            Controls.Add(btnCancelar);
            Controls.Add(btnAceptar);
            Controls.Add(lblDescripcion);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "EnableFileInbox";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Habilitar bandeja de entrada";
            ResumeLayout(false);
            PerformLayout();
        }
    }

}
