namespace CfeInbox
{
    partial class CertificateSelector
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.rbNoUsarCertificado = new System.Windows.Forms.RadioButton();
            this.LabelPerfil = new System.Windows.Forms.Label();
            this.cbRequiereClavePrivada = new System.Windows.Forms.CheckBox();
            this.cbCertCertAc = new System.Windows.Forms.CheckBox();
            this.lbNumeroCertCertAc = new System.Windows.Forms.Label();
            this.lbValidoHastaCertCertAc = new System.Windows.Forms.Label();
            this.lbWindowsPersonalCertCertAc = new System.Windows.Forms.Label();
            this.cbCertCertAcWindows = new System.Windows.Forms.ComboBox();
            this.lbCertCertAc = new System.Windows.Forms.Label();
            this.lbClavePrivadaCertCertAc = new System.Windows.Forms.Label();
            this.lbRutaCertificado = new System.Windows.Forms.Label();
            this.txtClavePrivadaCertCertAc = new System.Windows.Forms.TextBox();
            this.cbMarcaCertCertAc = new System.Windows.Forms.ComboBox();
            this.pbBuscarCertCertAcArchivo = new System.Windows.Forms.Button();
            this.txtUriCertCertAc = new System.Windows.Forms.TextBox();
            this.cbSubjectNameCertCertAc = new System.Windows.Forms.ComboBox();
            this.rbUsarCertificadoWindowsCertCertAc = new System.Windows.Forms.RadioButton();
            this.rbUsarCaertificadoAlmacenadoCertCertAc = new System.Windows.Forms.RadioButton();
            this.rbUsarCertificadoArchivoCertCertAc = new System.Windows.Forms.RadioButton();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.rbUsarCertificadoZenriDex = new System.Windows.Forms.RadioButton();
            this.lbWindowsPersonalCertCertAcZenriDex = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // rbNoUsarCertificado
            // 
            this.rbNoUsarCertificado.AutoSize = true;
            this.rbNoUsarCertificado.Checked = true;
            this.rbNoUsarCertificado.Location = new System.Drawing.Point(3, 0);
            this.rbNoUsarCertificado.Name = "rbNoUsarCertificado";
            this.rbNoUsarCertificado.Size = new System.Drawing.Size(535, 21);
            this.rbNoUsarCertificado.TabIndex = 106;
            this.rbNoUsarCertificado.TabStop = true;
            this.rbNoUsarCertificado.Text = "No usar el certificado adjunto y evitar la validación de la firma";
            this.rbNoUsarCertificado.UseVisualStyleBackColor = true;
            this.rbNoUsarCertificado.CheckedChanged += new System.EventHandler(this.rbNoUsarCertificado_CheckedChanged);
            // 
            // LabelPerfil
            // 
            this.LabelPerfil.AutoSize = true;
            this.LabelPerfil.Enabled = false;
            this.LabelPerfil.Location = new System.Drawing.Point(431, 398);
            this.LabelPerfil.Name = "LabelPerfil";
            this.LabelPerfil.Size = new System.Drawing.Size(71, 17);
            this.LabelPerfil.TabIndex = 105;
            this.LabelPerfil.Text = "Utilizada por:";
            // 
            // cbRequiereClavePrivada
            // 
            this.cbRequiereClavePrivada.AutoSize = true;
            this.cbRequiereClavePrivada.Enabled = false;
            this.cbRequiereClavePrivada.Location = new System.Drawing.Point(115, 227);
            this.cbRequiereClavePrivada.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cbRequiereClavePrivada.Name = "cbRequiereClavePrivada";
            this.cbRequiereClavePrivada.Size = new System.Drawing.Size(272, 21);
            this.cbRequiereClavePrivada.TabIndex = 93;
            this.cbRequiereClavePrivada.Text = "El certificado requiere que se proporcione la clave";
            this.cbRequiereClavePrivada.UseVisualStyleBackColor = true;
            this.cbRequiereClavePrivada.CheckedChanged += new System.EventHandler(this.cbRequiereClavePrivada_CheckedChanged);
            // 
            // cbCertCertAc
            // 
            this.cbCertCertAc.AutoSize = true;
            this.cbCertCertAc.Enabled = false;
            this.cbCertCertAc.Location = new System.Drawing.Point(114, 370);
            this.cbCertCertAc.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cbCertCertAc.Name = "cbCertCertAc";
            this.cbCertCertAc.Size = new System.Drawing.Size(272, 21);
            this.cbCertCertAc.TabIndex = 97;
            this.cbCertCertAc.Text = "El certificado requiere que se proporcione la clave";
            this.cbCertCertAc.UseVisualStyleBackColor = true;
            this.cbCertCertAc.CheckedChanged += new System.EventHandler(this.cbCertCertAc_CheckedChanged);
            // 
            // lbNumeroCertCertAc
            // 
            this.lbNumeroCertCertAc.AutoSize = true;
            this.lbNumeroCertCertAc.Location = new System.Drawing.Point(112, 342);
            this.lbNumeroCertCertAc.Name = "lbNumeroCertCertAc";
            this.lbNumeroCertCertAc.Size = new System.Drawing.Size(0, 17);
            this.lbNumeroCertCertAc.TabIndex = 104;
            // 
            // lbValidoHastaCertCertAc
            // 
            this.lbValidoHastaCertCertAc.AutoSize = true;
            this.lbValidoHastaCertCertAc.Location = new System.Drawing.Point(23, 97);
            this.lbValidoHastaCertCertAc.Name = "lbValidoHastaCertCertAc";
            this.lbValidoHastaCertCertAc.Size = new System.Drawing.Size(0, 17);
            this.lbValidoHastaCertCertAc.TabIndex = 103;
            // 
            // lbWindowsPersonalCertCertAc
            // 
            this.lbWindowsPersonalCertCertAc.AutoSize = true;
            this.lbWindowsPersonalCertCertAc.Enabled = false;
            this.lbWindowsPersonalCertCertAc.Location = new System.Drawing.Point(23, 318);
            this.lbWindowsPersonalCertCertAc.Name = "lbWindowsPersonalCertCertAc";
            this.lbWindowsPersonalCertCertAc.Size = new System.Drawing.Size(79, 17);
            this.lbWindowsPersonalCertCertAc.TabIndex = 102;
            this.lbWindowsPersonalCertCertAc.Text = "Certificados:";
            // 
            // cbCertCertAcWindows
            // 
            this.cbCertCertAcWindows.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCertCertAcWindows.Enabled = false;
            this.cbCertCertAcWindows.FormattingEnabled = true;
            this.cbCertCertAcWindows.Location = new System.Drawing.Point(115, 315);
            this.cbCertCertAcWindows.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cbCertCertAcWindows.Name = "cbCertCertAcWindows";
            this.cbCertCertAcWindows.Size = new System.Drawing.Size(553, 24);
            this.cbCertCertAcWindows.TabIndex = 96;
            this.cbCertCertAcWindows.SelectedIndexChanged += new System.EventHandler(this.cbCertCertAcWindows_SelectedIndexChanged);
            // 
            // lbCertCertAc
            // 
            this.lbCertCertAc.AutoSize = true;
            this.lbCertCertAc.Enabled = false;
            this.lbCertCertAc.Location = new System.Drawing.Point(23, 288);
            this.lbCertCertAc.Name = "lbCertCertAc";
            this.lbCertCertAc.Size = new System.Drawing.Size(80, 17);
            this.lbCertCertAc.TabIndex = 101;
            this.lbCertCertAc.Text = "Certificados:";
            // 
            // lbClavePrivadaCertCertAc
            // 
            this.lbClavePrivadaCertCertAc.AutoSize = true;
            this.lbClavePrivadaCertCertAc.Enabled = false;
            this.lbClavePrivadaCertCertAc.Location = new System.Drawing.Point(23, 204);
            this.lbClavePrivadaCertCertAc.Name = "lbClavePrivadaCertCertAc";
            this.lbClavePrivadaCertCertAc.Size = new System.Drawing.Size(59, 17);
            this.lbClavePrivadaCertCertAc.TabIndex = 100;
            this.lbClavePrivadaCertCertAc.Text = "Archivo:";
            // 
            // lbRutaCertificado
            // 
            this.lbRutaCertificado.AutoSize = true;
            this.lbRutaCertificado.Enabled = false;
            this.lbRutaCertificado.Location = new System.Drawing.Point(23, 398);
            this.lbRutaCertificado.Name = "lbRutaCertificado";
            this.lbRutaCertificado.Size = new System.Drawing.Size(86, 17);
            this.lbRutaCertificado.TabIndex = 99;
            this.lbRutaCertificado.Text = "Contraseña:";
            // 
            // txtClavePrivadaCertCertAc
            // 
            this.txtClavePrivadaCertCertAc.Enabled = false;
            this.txtClavePrivadaCertCertAc.Location = new System.Drawing.Point(114, 395);
            this.txtClavePrivadaCertCertAc.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txtClavePrivadaCertCertAc.MaxLength = 100;
            this.txtClavePrivadaCertCertAc.Name = "txtClavePrivadaCertCertAc";
            this.txtClavePrivadaCertCertAc.Size = new System.Drawing.Size(311, 22);
            this.txtClavePrivadaCertCertAc.TabIndex = 98;
            this.txtClavePrivadaCertCertAc.TextChanged += new System.EventHandler(this.txtClavePrivadaCertCertAc_TextChanged);
            // 
            // cbMarcaCertCertAc
            // 
            this.cbMarcaCertCertAc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMarcaCertCertAc.Enabled = false;
            this.cbMarcaCertCertAc.FormattingEnabled = true;
            this.cbMarcaCertCertAc.Items.AddRange(new object[] {
            "Security Data - 102",
            "Security Data - 204",
            "Alfasigma",
            "Safescrypt - Sign-IT"});
            this.cbMarcaCertCertAc.Location = new System.Drawing.Point(115, 285);
            this.cbMarcaCertCertAc.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cbMarcaCertCertAc.Name = "cbMarcaCertCertAc";
            this.cbMarcaCertCertAc.Size = new System.Drawing.Size(311, 24);
            this.cbMarcaCertCertAc.TabIndex = 95;
            this.cbMarcaCertCertAc.SelectedIndexChanged += new System.EventHandler(this.cbMarcaCertCertAc_SelectedIndexChanged);
            // 
            // pbBuscarCertCertAcArchivo
            // 
            this.pbBuscarCertCertAcArchivo.Enabled = false;
            this.pbBuscarCertCertAcArchivo.Location = new System.Drawing.Point(614, 200);
            this.pbBuscarCertCertAcArchivo.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.pbBuscarCertCertAcArchivo.Name = "pbBuscarCertCertAcArchivo";
            this.pbBuscarCertCertAcArchivo.Size = new System.Drawing.Size(36, 24);
            this.pbBuscarCertCertAcArchivo.TabIndex = 92;
            this.pbBuscarCertCertAcArchivo.Text = "...";
            this.pbBuscarCertCertAcArchivo.UseVisualStyleBackColor = true;
            this.pbBuscarCertCertAcArchivo.Click += new System.EventHandler(this.pbBuscarCertCertAcArchivo_Click);
            // 
            // txtUriCertCertAc
            // 
            this.txtUriCertCertAc.Enabled = false;
            this.txtUriCertCertAc.Location = new System.Drawing.Point(115, 201);
            this.txtUriCertCertAc.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txtUriCertCertAc.Name = "txtUriCertCertAc";
            this.txtUriCertCertAc.ReadOnly = true;
            this.txtUriCertCertAc.Size = new System.Drawing.Size(493, 22);
            this.txtUriCertCertAc.TabIndex = 91;
            this.txtUriCertCertAc.TabStop = false;
            this.txtUriCertCertAc.TextChanged += new System.EventHandler(this.txtUriCertCertAc_TextChanged);
            // 
            // cbSubjectNameCertCertAc
            // 
            this.cbSubjectNameCertCertAc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSubjectNameCertCertAc.FormattingEnabled = true;
            this.cbSubjectNameCertCertAc.Location = new System.Drawing.Point(26, 70);
            this.cbSubjectNameCertCertAc.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cbSubjectNameCertCertAc.Name = "cbSubjectNameCertCertAc";
            this.cbSubjectNameCertCertAc.Size = new System.Drawing.Size(643, 24);
            this.cbSubjectNameCertCertAc.TabIndex = 89;
            this.cbSubjectNameCertCertAc.SelectedIndexChanged += new System.EventHandler(this.cbSubjectNameCertCertAc_SelectedIndexChanged);
            // 
            // rbUsarCertificadoWindowsCertCertAc
            // 
            this.rbUsarCertificadoWindowsCertCertAc.AutoSize = true;
            this.rbUsarCertificadoWindowsCertCertAc.Location = new System.Drawing.Point(3, 258);
            this.rbUsarCertificadoWindowsCertCertAc.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.rbUsarCertificadoWindowsCertCertAc.Name = "rbUsarCertificadoWindowsCertCertAc";
            this.rbUsarCertificadoWindowsCertCertAc.Size = new System.Drawing.Size(286, 21);
            this.rbUsarCertificadoWindowsCertCertAc.TabIndex = 94;
            this.rbUsarCertificadoWindowsCertCertAc.Text = "Usar un certificado digital del almacén de Windows";
            this.rbUsarCertificadoWindowsCertCertAc.UseVisualStyleBackColor = true;
            this.rbUsarCertificadoWindowsCertCertAc.CheckedChanged += new System.EventHandler(this.rbNoUsarCertificado_CheckedChanged);
            // 
            // rbUsarCaertificadoAlmacenadoCertCertAc
            // 
            this.rbUsarCaertificadoAlmacenadoCertCertAc.AutoSize = true;
            this.rbUsarCaertificadoAlmacenadoCertCertAc.Location = new System.Drawing.Point(3, 174);
            this.rbUsarCaertificadoAlmacenadoCertCertAc.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.rbUsarCaertificadoAlmacenadoCertCertAc.Name = "rbUsarCaertificadoAlmacenadoCertCertAc";
            this.rbUsarCaertificadoAlmacenadoCertCertAc.Size = new System.Drawing.Size(383, 21);
            this.rbUsarCaertificadoAlmacenadoCertCertAc.TabIndex = 90;
            this.rbUsarCaertificadoAlmacenadoCertCertAc.Text = "Usar certificado digital almacenado en una dirección Web";
            this.rbUsarCaertificadoAlmacenadoCertCertAc.UseVisualStyleBackColor = true;
            this.rbUsarCaertificadoAlmacenadoCertCertAc.CheckedChanged += new System.EventHandler(this.rbNoUsarCertificado_CheckedChanged);
            // 
            // rbUsarCertificadoArchivoCertCertAc
            // 
            this.rbUsarCertificadoArchivoCertCertAc.AutoSize = true;
            this.rbUsarCertificadoArchivoCertCertAc.Location = new System.Drawing.Point(3, 43);
            this.rbUsarCertificadoArchivoCertCertAc.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.rbUsarCertificadoArchivoCertCertAc.Name = "rbUsarCertificadoArchivoCertCertAc";
            this.rbUsarCertificadoArchivoCertCertAc.Size = new System.Drawing.Size(424, 21);
            this.rbUsarCertificadoArchivoCertCertAc.TabIndex = 88;
            this.rbUsarCertificadoArchivoCertCertAc.Text = "Usar uno de los certificado digitales del archivo PFX almacenado";
            this.rbUsarCertificadoArchivoCertCertAc.UseVisualStyleBackColor = true;
            this.rbUsarCertificadoArchivoCertCertAc.CheckedChanged += new System.EventHandler(this.rbNoUsarCertificado_CheckedChanged);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "Archivos PFX de certificados digitales|*.pfx|Todos los archivos|*.*";
            // 
            // rbUsarCertificadoZenriDex
            // 
            this.rbUsarCertificadoZenriDex.AutoSize = true;
            this.rbUsarCertificadoZenriDex.Location = new System.Drawing.Point(3, 126);
            this.rbUsarCertificadoZenriDex.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.rbUsarCertificadoZenriDex.Name = "rbUsarCertificadoZenriDex";
            this.rbUsarCertificadoZenriDex.Size = new System.Drawing.Size(607, 21);
            this.rbUsarCertificadoZenriDex.TabIndex = 107;
            this.rbUsarCertificadoZenriDex.Text = "Usar el certificado digital de ZenriDex del almacén de Windows";
            this.rbUsarCertificadoZenriDex.UseVisualStyleBackColor = true;
            this.rbUsarCertificadoZenriDex.CheckedChanged += new System.EventHandler(this.rbNoUsarCertificado_CheckedChanged);
            // 
            // lbWindowsPersonalCertCertAcZenriDex
            // 
            this.lbWindowsPersonalCertCertAcZenriDex.AutoSize = true;
            this.lbWindowsPersonalCertCertAcZenriDex.Location = new System.Drawing.Point(23, 149);
            this.lbWindowsPersonalCertCertAcZenriDex.Name = "lbWindowsPersonalCertCertAcZenriDex";
            this.lbWindowsPersonalCertCertAcZenriDex.Size = new System.Drawing.Size(0, 17);
            this.lbWindowsPersonalCertCertAcZenriDex.TabIndex = 108;
            // 
            // CertificateSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbWindowsPersonalCertCertAcZenriDex);
            this.Controls.Add(this.rbUsarCertificadoZenriDex);
            this.Controls.Add(this.rbNoUsarCertificado);
            this.Controls.Add(this.LabelPerfil);
            this.Controls.Add(this.cbRequiereClavePrivada);
            this.Controls.Add(this.cbCertCertAc);
            this.Controls.Add(this.lbNumeroCertCertAc);
            this.Controls.Add(this.lbValidoHastaCertCertAc);
            this.Controls.Add(this.lbWindowsPersonalCertCertAc);
            this.Controls.Add(this.cbCertCertAcWindows);
            this.Controls.Add(this.lbCertCertAc);
            this.Controls.Add(this.lbClavePrivadaCertCertAc);
            this.Controls.Add(this.lbRutaCertificado);
            this.Controls.Add(this.txtClavePrivadaCertCertAc);
            this.Controls.Add(this.cbMarcaCertCertAc);
            this.Controls.Add(this.pbBuscarCertCertAcArchivo);
            this.Controls.Add(this.txtUriCertCertAc);
            this.Controls.Add(this.cbSubjectNameCertCertAc);
            this.Controls.Add(this.rbUsarCertificadoWindowsCertCertAc);
            this.Controls.Add(this.rbUsarCaertificadoAlmacenadoCertCertAc);
            this.Controls.Add(this.rbUsarCertificadoArchivoCertCertAc);
            this.Name = "CertificadoAC";
            this.Size = new System.Drawing.Size(709, 439);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private System.Windows.Forms.RadioButton rbNoUsarCertificado;
        private System.Windows.Forms.Label LabelPerfil;
        private System.Windows.Forms.CheckBox cbRequiereClavePrivada;
        private System.Windows.Forms.CheckBox cbCertCertAc;
        private System.Windows.Forms.Label lbNumeroCertCertAc;
        private System.Windows.Forms.Label lbValidoHastaCertCertAc;
        private System.Windows.Forms.Label lbWindowsPersonalCertCertAc;
        private System.Windows.Forms.ComboBox cbCertCertAcWindows;
        private System.Windows.Forms.Label lbCertCertAc;
        private System.Windows.Forms.Label lbClavePrivadaCertCertAc;
        private System.Windows.Forms.Label lbRutaCertificado;
        private System.Windows.Forms.TextBox txtClavePrivadaCertCertAc;
        private System.Windows.Forms.ComboBox cbMarcaCertCertAc;
        private System.Windows.Forms.Button pbBuscarCertCertAcArchivo;
        private System.Windows.Forms.TextBox txtUriCertCertAc;
        private System.Windows.Forms.ComboBox cbSubjectNameCertCertAc;
        private System.Windows.Forms.RadioButton rbUsarCertificadoWindowsCertCertAc;
        private System.Windows.Forms.RadioButton rbUsarCaertificadoAlmacenadoCertCertAc;
        private System.Windows.Forms.RadioButton rbUsarCertificadoArchivoCertCertAc;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.RadioButton rbUsarCertificadoZenriDex;
        private System.Windows.Forms.Label lbWindowsPersonalCertCertAcZenriDex;
    }
}
