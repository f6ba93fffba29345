using System.Drawing;
using System.Windows.Forms;

namespace CfeInbox
{
    partial class PosConfigForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var buttonCancelar = new System.Windows.Forms.Button();
            var buttonAceptar = new System.Windows.Forms.Button();
            var labelCodigoTerminal = new System.Windows.Forms.Label();
            var labelCodigoComercio = new System.Windows.Forms.Label();
            TextBoxCodigoTerminal = new System.Windows.Forms.TextBox();
            TextBoxCodigoComercio = new System.Windows.Forms.TextBox();
            GroupBoxDatosConexion = new System.Windows.Forms.GroupBox();
            ComboCopias = new System.Windows.Forms.ComboBox();
            LabelCopias = new System.Windows.Forms.Label();
            ButtonConfigurarPosCfe = new System.Windows.Forms.Button();
            ComboOrigenConfiguracionPos = new System.Windows.Forms.ComboBox();
            LabelConfiguracionPosCfe = new System.Windows.Forms.Label();
            ComboFormatoImpresion = new System.Windows.Forms.ComboBox();
            LabelFormatoImpresion = new System.Windows.Forms.Label();
            ComboImpresora = new System.Windows.Forms.TextBox();
            LabelImpresora = new System.Windows.Forms.Label();
            TextBoxClave = new System.Windows.Forms.TextBox();
            LabelClave = new System.Windows.Forms.Label();
            TextBoxUsuario = new System.Windows.Forms.TextBox();
            LabelUsuario = new System.Windows.Forms.Label();
            GroupBoxDatosConexion.SuspendLayout();
            SuspendLayout();
            //
            // ButtonCancelar
            //
            buttonCancelar.FlatStyle = System.Windows.Forms.FlatStyle.System;
            buttonCancelar.Location = new System.Drawing.Point(388, 255);
            buttonCancelar.Margin = new System.Windows.Forms.Padding(4);
            buttonCancelar.Name = "ButtonCancelar";
            buttonCancelar.Size = new System.Drawing.Size(100, 28);
            buttonCancelar.TabIndex = 6;
            buttonCancelar.Text = "&Cancelar";
            buttonCancelar.Click += ButtonCancelar_Click;
            //
            // ButtonAceptar
            //
            buttonAceptar.FlatStyle = System.Windows.Forms.FlatStyle.System;
            buttonAceptar.Location = new System.Drawing.Point(280, 255);
            buttonAceptar.Margin = new System.Windows.Forms.Padding(4);
            buttonAceptar.Name = "ButtonAceptar";
            buttonAceptar.Size = new System.Drawing.Size(100, 28);
            buttonAceptar.TabIndex = 5;
            buttonAceptar.Text = "&Aceptar";
            buttonAceptar.Click += ButtonAceptar_Click;
            //
            // LabelCodigoTerminal
            //
            labelCodigoTerminal.Location = new System.Drawing.Point(8, 51);
            labelCodigoTerminal.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            labelCodigoTerminal.Name = "LabelCodigoTerminal";
            labelCodigoTerminal.Size = new System.Drawing.Size(197, 20);
            labelCodigoTerminal.TabIndex = 3;
            labelCodigoTerminal.Text = "Código de terminal";
            //
            // LabelCodigoComercio
            //
            labelCodigoComercio.Location = new System.Drawing.Point(8, 21);
            labelCodigoComercio.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            labelCodigoComercio.Name = "LabelCodigoComercio";
            labelCodigoComercio.Size = new System.Drawing.Size(197, 20);
            labelCodigoComercio.TabIndex = 4;
            labelCodigoComercio.Text = "Código de comercio";
            //
            // TextBoxCodigoTerminal
            //
            TextBoxCodigoTerminal.Location = new System.Drawing.Point(228, 48);
            TextBoxCodigoTerminal.Margin = new System.Windows.Forms.Padding(4);
            TextBoxCodigoTerminal.MaxLength = 8;
            TextBoxCodigoTerminal.Name = "TextBoxCodigoTerminal";
            TextBoxCodigoTerminal.Size = new System.Drawing.Size(135, 22);
            TextBoxCodigoTerminal.TabIndex = 1;
            //
            // TextBoxCodigoComercio
            //
            TextBoxCodigoComercio.Location = new System.Drawing.Point(229, 18);
            TextBoxCodigoComercio.Margin = new System.Windows.Forms.Padding(4);
            TextBoxCodigoComercio.MaxLength = 15;
            TextBoxCodigoComercio.Name = "TextBoxCodigoComercio";
            TextBoxCodigoComercio.Size = new System.Drawing.Size(232, 22);
            TextBoxCodigoComercio.TabIndex = 0;
            //
            // GroupBoxDatosConexion
            //
            GroupBoxDatosConexion.Controls.Add(ComboCopias);
            GroupBoxDatosConexion.Controls.Add(LabelCopias);
            GroupBoxDatosConexion.Controls.Add(ButtonConfigurarPosCfe);
            GroupBoxDatosConexion.Controls.Add(ComboOrigenConfiguracionPos);
            GroupBoxDatosConexion.Controls.Add(LabelConfiguracionPosCfe);
            GroupBoxDatosConexion.Controls.Add(ComboFormatoImpresion);
            GroupBoxDatosConexion.Controls.Add(LabelFormatoImpresion);
            GroupBoxDatosConexion.Controls.Add(ComboImpresora);
            GroupBoxDatosConexion.Controls.Add(LabelImpresora);
            GroupBoxDatosConexion.Controls.Add(TextBoxClave);
            GroupBoxDatosConexion.Controls.Add(LabelClave);
            GroupBoxDatosConexion.Controls.Add(TextBoxUsuario);
            GroupBoxDatosConexion.Controls.Add(LabelUsuario);
            GroupBoxDatosConexion.Controls.Add(TextBoxCodigoComercio);
            GroupBoxDatosConexion.Controls.Add(labelCodigoTerminal);
            GroupBoxDatosConexion.Controls.Add(TextBoxCodigoTerminal);
            GroupBoxDatosConexion.Controls.Add(labelCodigoComercio);
            GroupBoxDatosConexion.FlatStyle = System.Windows.Forms.FlatStyle.System;
            GroupBoxDatosConexion.Location = new System.Drawing.Point(5, 0);
            GroupBoxDatosConexion.Margin = new System.Windows.Forms.Padding(4);
            GroupBoxDatosConexion.Name = "GroupBoxDatosConexion";
            GroupBoxDatosConexion.Padding = new System.Windows.Forms.Padding(4);
            GroupBoxDatosConexion.Size = new System.Drawing.Size(483, 247);
            GroupBoxDatosConexion.TabIndex = 0;
            GroupBoxDatosConexion.TabStop = false;
            //
            // ComboCopias
            //
            ComboCopias.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            ComboCopias.FormattingEnabled = true;
            ComboCopias.Items.AddRange(new object[] { "1", "2", "3", "4", "5" });
            ComboCopias.Location = new System.Drawing.Point(420, 168);
            ComboCopias.Margin = new System.Windows.Forms.Padding(4);
            ComboCopias.Name = "ComboCopias";
            ComboCopias.Size = new System.Drawing.Size(41, 24);
            ComboCopias.TabIndex = 19;
            //
            // LabelCopias
            //
            LabelCopias.Location = new System.Drawing.Point(367, 171);
            LabelCopias.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            LabelCopias.Name = "LabelCopias";
            LabelCopias.Size = new System.Drawing.Size(58, 20);
            LabelCopias.TabIndex = 18;
            LabelCopias.Text = "Copias";
            //
            // ButtonConfigurarPosCfe
            //
            ButtonConfigurarPosCfe.Location = new System.Drawing.Point(370, 203);
            ButtonConfigurarPosCfe.Name = "ButtonConfigurarPosCfe";
            ButtonConfigurarPosCfe.Size = new System.Drawing.Size(36, 25);
            ButtonConfigurarPosCfe.TabIndex = 17;
            ButtonConfigurarPosCfe.Text = "...";
            ButtonConfigurarPosCfe.UseVisualStyleBackColor = true;
            ButtonConfigurarPosCfe.Click += ButtonConfigurarPosCfe_Click;
            //
            // ComboOrigenConfiguracionPos
            //
            ComboOrigenConfiguracionPos.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            ComboOrigenConfiguracionPos.FormattingEnabled = true;
            ComboOrigenConfiguracionPos.Items.AddRange(new object[] { "Predeterminada", "Personalizada" });
            ComboOrigenConfiguracionPos.Location = new System.Drawing.Point(228, 203);
            ComboOrigenConfiguracionPos.Margin = new System.Windows.Forms.Padding(4);
            ComboOrigenConfiguracionPos.Name = "ComboOrigenConfiguracionPos";
            ComboOrigenConfiguracionPos.Size = new System.Drawing.Size(135, 24);
            ComboOrigenConfiguracionPos.TabIndex = 16;
            ComboOrigenConfiguracionPos.SelectedIndexChanged += ComboOrigenConfiguracionPos_SelectedIndexChanged;
            //
            // LabelConfiguracionPosCfe
            //
            LabelConfiguracionPosCfe.Location = new System.Drawing.Point(8, 206);
            LabelConfiguracionPosCfe.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            LabelConfiguracionPosCfe.Name = "LabelConfiguracionPosCfe";
            LabelConfiguracionPosCfe.Size = new System.Drawing.Size(213, 20);
            LabelConfiguracionPosCfe.TabIndex = 15;
            LabelConfiguracionPosCfe.Text = "Configuracion POS CFE";
            //
            // ComboFormatoImpresion
            //
            ComboFormatoImpresion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            ComboFormatoImpresion.FormattingEnabled = true;
            ComboFormatoImpresion.Items.AddRange(new object[] { "TK", "A4", "FC" });
            ComboFormatoImpresion.Location = new System.Drawing.Point(228, 168);
            ComboFormatoImpresion.Margin = new System.Windows.Forms.Padding(4);
            ComboFormatoImpresion.Name = "ComboFormatoImpresion";
            ComboFormatoImpresion.Size = new System.Drawing.Size(135, 24);
            ComboFormatoImpresion.TabIndex = 14;
            //
            // LabelFormatoImpresion
            //
            LabelFormatoImpresion.Location = new System.Drawing.Point(8, 171);
            LabelFormatoImpresion.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            LabelFormatoImpresion.Name = "LabelFormatoImpresion";
            LabelFormatoImpresion.Size = new System.Drawing.Size(213, 20);
            LabelFormatoImpresion.TabIndex = 13;
            LabelFormatoImpresion.Text = "Formato del documento";
            //
            // ComboImpresora
            //
            ComboImpresora.Location = new System.Drawing.Point(228, 138);
            ComboImpresora.Margin = new System.Windows.Forms.Padding(4);
            ComboImpresora.MaxLength = 128;
            ComboImpresora.Name = "ComboImpresora";
            ComboImpresora.Size = new System.Drawing.Size(233, 22);
            ComboImpresora.TabIndex = 10;
            ComboImpresora.TextChanged += ComboImpresora_TextChanged;
            //
            // LabelImpresora
            //
            LabelImpresora.Location = new System.Drawing.Point(8, 141);
            LabelImpresora.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            LabelImpresora.Name = "LabelImpresora";
            LabelImpresora.Size = new System.Drawing.Size(213, 20);
            LabelImpresora.TabIndex = 11;
            LabelImpresora.Text = "Impresora";
            //
            // TextBoxClave
            //
            TextBoxClave.Location = new System.Drawing.Point(228, 108);
            TextBoxClave.Margin = new System.Windows.Forms.Padding(4);
            TextBoxClave.MaxLength = 128;
            TextBoxClave.Name = "TextBoxClave";
            TextBoxClave.PasswordChar = '*';
            TextBoxClave.Size = new System.Drawing.Size(233, 22);
            TextBoxClave.TabIndex = 4;
            //
            // LabelClave
            //
            LabelClave.Location = new System.Drawing.Point(8, 111);
            LabelClave.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            LabelClave.Name = "LabelClave";
            LabelClave.Size = new System.Drawing.Size(213, 20);
            LabelClave.TabIndex = 9;
            LabelClave.Text = "Clave de comunicación Tordavio";
            //
            // TextBoxUsuario
            //
            TextBoxUsuario.Location = new System.Drawing.Point(228, 78);
            TextBoxUsuario.Margin = new System.Windows.Forms.Padding(4);
            TextBoxUsuario.MaxLength = 128;
            TextBoxUsuario.Name = "TextBoxUsuario";
            TextBoxUsuario.Size = new System.Drawing.Size(233, 22);
            TextBoxUsuario.TabIndex = 3;
            //
            // LabelUsuario
            //
            LabelUsuario.Location = new System.Drawing.Point(8, 81);
            LabelUsuario.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            LabelUsuario.Name = "LabelUsuario";
            LabelUsuario.Size = new System.Drawing.Size(213, 20);
            LabelUsuario.TabIndex = 7;
            LabelUsuario.Text = "Usuario de Tordavio";
            //
            // ArchivoConfigConexionForm
            //
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(500, 296);
            Controls.Add(buttonCancelar);
            Controls.Add(buttonAceptar);
            Controls.Add(GroupBoxDatosConexion);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Margin = new System.Windows.Forms.Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ArchivoConfigConexionForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Configuración de conexión";
            GroupBoxDatosConexion.ResumeLayout(false);
            GroupBoxDatosConexion.PerformLayout();
            ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.TextBox TextBoxCodigoTerminal;
        private System.Windows.Forms.TextBox TextBoxCodigoComercio;
        private System.Windows.Forms.GroupBox GroupBoxDatosConexion;
        private System.Windows.Forms.TextBox TextBoxClave;
        private System.Windows.Forms.Label LabelClave;
        private System.Windows.Forms.TextBox TextBoxUsuario;
        private System.Windows.Forms.Label LabelUsuario;
        private System.Windows.Forms.Label LabelFormatoImpresion;
        private System.Windows.Forms.TextBox ComboImpresora;
        private System.Windows.Forms.Label LabelImpresora;
        private System.Windows.Forms.ComboBox ComboFormatoImpresion;
        private System.Windows.Forms.ComboBox ComboOrigenConfiguracionPos;
        private System.Windows.Forms.Label LabelConfiguracionPosCfe;
        private System.Windows.Forms.Button ButtonConfigurarPosCfe;
        private System.Windows.Forms.Label LabelCopias;
        private System.Windows.Forms.ComboBox ComboCopias;
    }
}
