namespace CfeInbox
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Windows.Forms;
	using Cylarix.LibUcfe;
	
	
	internal class ReserveRangePanel : System.Windows.Forms.UserControl
	{
		#region Eventos
		
		public event System.EventHandler ValueChanged;
		#endregion
		#region Controles
		
		private TextBox txtRango143;
		private Label lblRango143;
		private TextBox txtRango133;
		private Label lblRango133;
		private TextBox txtRango142;
		private Label lblRango142;
		private TextBox txtRango132;
		private Label lblRango132;
		private TextBox txtRango141;
		private Label lblRango141;
		private TextBox txtRango131;
		private Label lblRango131;
		private TextBox txtRango123;
		private Label lblRango123;
		private Label lblRango124;
		private TextBox txtRango124;
		private TextBox txtRango122;
		private Label lblRango122;
		private TextBox txtRango121;
		private Label lblRango121;
		private TextBox txtRangoUnico;
		private Label lblRangoUnico;
		private Label lblRango182;
		private Label lblRango181;
		private TextBox txtRango181;
		private TextBox txtRango182;
		private TextBox txtRango113;
		private TextBox txtRango112;
		private TextBox txtRango111;
		private Label lblRango113;
		private Label lblRango112;
		private Label lblRango111;
		private TextBox txtRango103;
		private TextBox txtRango102;
		private TextBox txtRango101;
		private Label lblRango103;
		private Label lblRango102;
		private Label lblRango101;
		private RadioButton rbVariosValores;
		private RadioButton rbValorUnico;
		private TextBox txtRango153;
		private TextBox txtRango152;
		private TextBox txtRango151;
		private Label lblRango153;
		private Label lblRango152;
		private Label lblRango151;
		private System.ComponentModel.IContainer components = null;
		#endregion
		#region Manejadores
		
		private void txtRango_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
			{
				e.Handled = true;
			}
		}
		
		private void rbVariosValores_CheckedChanged(object sender, EventArgs e)
		{
			bool varios = rbVariosValores.Checked;
			
			txtRango101.Enabled = varios;
			txtRango102.Enabled = varios;
			txtRango103.Enabled = varios;
			txtRango111.Enabled = varios;
			txtRango112.Enabled = varios;
			txtRango113.Enabled = varios;
			txtRango181.Enabled = varios;
			txtRango182.Enabled = varios;
			txtRango121.Enabled = varios;
			txtRango122.Enabled = varios;
			txtRango123.Enabled = varios;
			txtRango124.Enabled = varios;
			txtRango131.Enabled = varios;
			txtRango132.Enabled = varios;
			txtRango133.Enabled = varios;
			txtRango141.Enabled = varios;
			txtRango142.Enabled = varios;
			txtRango143.Enabled = varios;
			txtRango151.Enabled = varios;
			txtRango152.Enabled = varios;
			txtRango153.Enabled = varios;
			txtRangoUnico.Enabled = !varios;
			
			lblRango101.Enabled = varios;
			lblRango102.Enabled = varios;
			lblRango103.Enabled = varios;
			lblRango111.Enabled = varios;
			lblRango112.Enabled = varios;
			lblRango113.Enabled = varios;
			lblRango181.Enabled = varios;
			lblRango182.Enabled = varios;
			lblRango121.Enabled = varios;
			lblRango122.Enabled = varios;
			lblRango123.Enabled = varios;
			lblRango124.Enabled = varios;
			lblRango131.Enabled = varios;
			lblRango132.Enabled = varios;
			lblRango133.Enabled = varios;
			lblRango141.Enabled = varios;
			lblRango142.Enabled = varios;
			lblRango143.Enabled = varios;
			lblRango151.Enabled = varios;
			lblRango152.Enabled = varios;
			lblRango153.Enabled = varios;
			lblRangoUnico.Enabled = !varios;
			
			ValueChanged?.Invoke(this, e);
		}
		
		private void rbValorUnico_CheckedChanged(object sender, EventArgs e)
		{
			ValueChanged?.Invoke(this, e);
		}
		
		private static void SetDefaultIfEmpty(TextBox textBox, string defaultValue)
		{
			if (string.IsNullOrEmpty(textBox.Text))
			{
				textBox.Text = defaultValue;
			}
		}
		
		private void txtRango101_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRango101, "0");
		}
		
		private void txtRango102_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRango102, "100");
		}
		
		private void txtRango103_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRango103, "150");
		}
		
		private void txtRango111_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRango111, "100");
		}
		
		private void txtRango112_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRango112, "0");
		}
		
		private void txtRango113_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRango113, "0");
		}
		
		private void txtRango181_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRango181, "0");
		}
		
		private void txtRango182_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRango182, "0");
		}
		
		private void txtRango121_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRango121, "0");
		}
		
		private void txtRango122_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRango122, "0");
		}
		
		private void txtRango123_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRango123, "0");
		}
		
		private void txtRango124_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRango124, "0");
		}
		
		private void txtRango131_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRango131, "0");
		}
		
		private void txtRango132_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRango132, "0");
		}
		
		private void txtRango133_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRango133, "0");
		}
		
		private void txtRango141_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRango141, "0");
		}
		
		private void txtRango142_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRango142, "0");
		}
		
		private void txtRango143_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRango143, "0");
		}
		
		private void txtRango151_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRango151, "0");
		}
		
		private void txtRango152_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRango152, "0");
		}
		
		private void txtRango153_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRango153, "0");
		}
		
		private void txtRangoUnico_Leave(object sender, EventArgs e)
		{
			SetDefaultIfEmpty(txtRangoUnico, "100");
		}
		
		private void txtRango_TextChanged(object sender, EventArgs e)
		{
			ValueChanged?.Invoke(this, e);
		}
		#endregion
		#region Configuración
		
		public void LoadSettings(LibUcfeSettings settings)
		{
			txtRango101.Text = settings.RangoReservaMinima101.ToString(CultureInfo.InvariantCulture);
			txtRango102.Text = settings.RangoReservaMinima102.ToString(CultureInfo.InvariantCulture);
			txtRango103.Text = settings.RangoReservaMinima103.ToString(CultureInfo.InvariantCulture);
			txtRango111.Text = settings.RangoReservaMinima111.ToString(CultureInfo.InvariantCulture);
			txtRango112.Text = settings.RangoReservaMinima112.ToString(CultureInfo.InvariantCulture);
			txtRango113.Text = settings.RangoReservaMinima113.ToString(CultureInfo.InvariantCulture);
			txtRango181.Text = settings.RangoReservaMinima181.ToString(CultureInfo.InvariantCulture);
			txtRango182.Text = settings.RangoReservaMinima182.ToString(CultureInfo.InvariantCulture);
			txtRango121.Text = settings.RangoReservaMinima121.ToString(CultureInfo.InvariantCulture);
			txtRango122.Text = settings.RangoReservaMinima122.ToString(CultureInfo.InvariantCulture);
			txtRango123.Text = settings.RangoReservaMinima123.ToString(CultureInfo.InvariantCulture);
			txtRango124.Text = settings.RangoReservaMinima124.ToString(CultureInfo.InvariantCulture);
			txtRango131.Text = settings.RangoReservaMinima131.ToString(CultureInfo.InvariantCulture);
			txtRango132.Text = settings.RangoReservaMinima132.ToString(CultureInfo.InvariantCulture);
			txtRango133.Text = settings.RangoReservaMinima133.ToString(CultureInfo.InvariantCulture);
			txtRango141.Text = settings.RangoReservaMinima141.ToString(CultureInfo.InvariantCulture);
			txtRango142.Text = settings.RangoReservaMinima142.ToString(CultureInfo.InvariantCulture);
			txtRango143.Text = settings.RangoReservaMinima143.ToString(CultureInfo.InvariantCulture);
			txtRango151.Text = settings.RangoReservaMinima151.ToString(CultureInfo.InvariantCulture);
			txtRango152.Text = settings.RangoReservaMinima152.ToString(CultureInfo.InvariantCulture);
			txtRango153.Text = settings.RangoReservaMinima153.ToString(CultureInfo.InvariantCulture);
			txtRangoUnico.Text = settings.RangoReservaMinimaUnico.ToString(CultureInfo.InvariantCulture);
			
			if (settings.RangoReservaMinimaUnicoAsignado)
			{
				rbValorUnico.Checked = true;
			}
			else
			{
				rbVariosValores.Checked = true;
			}
		}
		
		private static bool TryReadValue(TextBox textBox, int messageId, out int value)
		{
			if (int.TryParse(textBox.Text.Trim(), out value))
			{
				return true;
			}
			
			MessageBox.Show(ResourceStrings.GetString(messageId), ResourceStrings.GetString(31229), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			return false;
		}
		
		private bool ValidateAndApply(LibUcfeSettings settings)
		{
			int rango101, rango102, rango103, rango111, rango112, rango113, rango181, rango182;
			int rango121, rango122, rango123, rango124, rango131, rango132, rango133;
			int rango141, rango142, rango143, rango151, rango152, rango153, rangoUnico;
			
			if (!TryReadValue(txtRango101, 52209, out rango101)) return false;
			if (!TryReadValue(txtRango102, 52292, out rango102)) return false;
			if (!TryReadValue(txtRango103, 52413, out rango103)) return false;
			if (!TryReadValue(txtRango111, 52532, out rango111)) return false;
			if (!TryReadValue(txtRango112, 52617, out rango112)) return false;
			if (!TryReadValue(txtRango113, 52740, out rango113)) return false;
			if (!TryReadValue(txtRango181, 52861, out rango181)) return false;
			if (!TryReadValue(txtRango182, 52944, out rango182)) return false;
			if (!TryReadValue(txtRango121, 53033, out rango121)) return false;
			if (!TryReadValue(txtRango122, 53142, out rango122)) return false;
			if (!TryReadValue(txtRango123, 53290, out rango123)) return false;
			if (!TryReadValue(txtRango124, 53436, out rango124)) return false;
			if (!TryReadValue(txtRango131, 53543, out rango131)) return false;
			if (!TryReadValue(txtRango132, 53652, out rango132)) return false;
			if (!TryReadValue(txtRango133, 53800, out rango133)) return false;
			if (!TryReadValue(txtRango141, 53946, out rango141)) return false;
			if (!TryReadValue(txtRango142, 54057, out rango142)) return false;
			if (!TryReadValue(txtRango143, 54207, out rango143)) return false;
			if (!TryReadValue(txtRango151, 54355, out rango151)) return false;
			if (!TryReadValue(txtRango152, 54438, out rango152)) return false;
			if (!TryReadValue(txtRango153, 54559, out rango153)) return false;
			if (!TryReadValue(txtRangoUnico, 54678, out rangoUnico)) return false;
			
			if (settings != null)
			{
				settings.RangoReservaMinima101 = rango101;
				settings.RangoReservaMinima102 = rango102;
				settings.RangoReservaMinima103 = rango103;
				settings.RangoReservaMinima111 = rango111;
				settings.RangoReservaMinima112 = rango112;
				settings.RangoReservaMinima113 = rango113;
				settings.RangoReservaMinima181 = rango181;
				settings.RangoReservaMinima182 = rango182;
				settings.RangoReservaMinima121 = rango121;
				settings.RangoReservaMinima122 = rango122;
				settings.RangoReservaMinima123 = rango123;
				settings.RangoReservaMinima124 = rango124;
				settings.RangoReservaMinima131 = rango131;
				settings.RangoReservaMinima132 = rango132;
				settings.RangoReservaMinima133 = rango133;
				settings.RangoReservaMinima141 = rango141;
				settings.RangoReservaMinima142 = rango142;
				settings.RangoReservaMinima143 = rango143;
				settings.RangoReservaMinima151 = rango151;
				settings.RangoReservaMinima152 = rango152;
				settings.RangoReservaMinima153 = rango153;
				settings.RangoReservaMinimaUnico = rangoUnico;
				settings.RangoReservaMinimaUnicoAsignado = rbValorUnico.Checked;
			}
			return true;
		}
		
		public bool IsInputValid()
		{
			return ValidateAndApply(null);
		}
		
		public void SaveSettings(LibUcfeSettings settings)
		{
			ValidateAndApply(settings);
		}
		#endregion
		#region código generado por el Diseñador de Windows Forms
		public ReserveRangePanel()
		{
			
			//Llamada necesaria para el diseñador.
			InitializeComponent();
			
		}
		
		/// <summary>
		/// Limpiar los recursos que se estén utilizando.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		//NOTE: el Diseñador de Windows Forms necesita el siguiente procedimiento
		//Se puede modificar utilizando el Diseñador de Windows Forms.
		//No lo modifique con el editor de código.
		private void InitializeComponent()
		{
			this.txtRango143 = new System.Windows.Forms.TextBox();
			this.lblRango143 = new System.Windows.Forms.Label();
			this.txtRango133 = new System.Windows.Forms.TextBox();
			this.lblRango133 = new System.Windows.Forms.Label();
			this.txtRango142 = new System.Windows.Forms.TextBox();
			this.lblRango142 = new System.Windows.Forms.Label();
			this.txtRango132 = new System.Windows.Forms.TextBox();
			this.lblRango132 = new System.Windows.Forms.Label();
			this.txtRango141 = new System.Windows.Forms.TextBox();
			this.lblRango141 = new System.Windows.Forms.Label();
			this.txtRango131 = new System.Windows.Forms.TextBox();
			this.lblRango131 = new System.Windows.Forms.Label();
			this.txtRango123 = new System.Windows.Forms.TextBox();
			this.lblRango123 = new System.Windows.Forms.Label();
			this.lblRango124 = new System.Windows.Forms.Label();
			this.txtRango124 = new System.Windows.Forms.TextBox();
			this.txtRango122 = new System.Windows.Forms.TextBox();
			this.lblRango122 = new System.Windows.Forms.Label();
			this.txtRango121 = new System.Windows.Forms.TextBox();
			this.lblRango121 = new System.Windows.Forms.Label();
			this.txtRangoUnico = new System.Windows.Forms.TextBox();
			this.lblRangoUnico = new System.Windows.Forms.Label();
			this.lblRango182 = new System.Windows.Forms.Label();
			this.lblRango181 = new System.Windows.Forms.Label();
			this.txtRango181 = new System.Windows.Forms.TextBox();
			this.txtRango182 = new System.Windows.Forms.TextBox();
			this.txtRango113 = new System.Windows.Forms.TextBox();
			this.txtRango112 = new System.Windows.Forms.TextBox();
			this.txtRango111 = new System.Windows.Forms.TextBox();
			this.lblRango113 = new System.Windows.Forms.Label();
			this.lblRango112 = new System.Windows.Forms.Label();
			this.lblRango111 = new System.Windows.Forms.Label();
			this.txtRango103 = new System.Windows.Forms.TextBox();
			this.txtRango102 = new System.Windows.Forms.TextBox();
			this.txtRango101 = new System.Windows.Forms.TextBox();
			this.lblRango103 = new System.Windows.Forms.Label();
			this.lblRango102 = new System.Windows.Forms.Label();
			this.lblRango101 = new System.Windows.Forms.Label();
			this.rbVariosValores = new System.Windows.Forms.RadioButton();
			this.rbValorUnico = new System.Windows.Forms.RadioButton();
			this.txtRango153 = new System.Windows.Forms.TextBox();
			this.txtRango152 = new System.Windows.Forms.TextBox();
			this.txtRango151 = new System.Windows.Forms.TextBox();
			this.lblRango153 = new System.Windows.Forms.Label();
			this.lblRango152 = new System.Windows.Forms.Label();
			this.lblRango151 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//
			//txtRango143
			//
			this.txtRango143.Location = new System.Drawing.Point(1130, 383);
			this.txtRango143.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRango143.MaxLength = 7;
			this.txtRango143.Name = "txtRango143";
			this.txtRango143.Size = new System.Drawing.Size(200, 31);
			this.txtRango143.TabIndex = 106;
			this.txtRango143.Text = "0";
			this.txtRango143.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRango143.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRango143.Leave += new System.EventHandler(this.txtRango143_Leave);
			//
			//lblRango143
			//
			this.lblRango143.AutoSize = true;
			this.lblRango143.Location = new System.Drawing.Point(698, 386);
			this.lblRango143.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRango143.Name = "lblRango143";
			this.lblRango143.Size = new System.Drawing.Size(416, 25);
			this.lblRango143.TabIndex = 118;
			this.lblRango143.Text = "Rpta Util Desde Texto Obs";
			//
			//txtRango133
			//
			this.txtRango133.Location = new System.Drawing.Point(471, 383);
			this.txtRango133.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRango133.MaxLength = 7;
			this.txtRango133.Name = "txtRango133";
			this.txtRango133.Size = new System.Drawing.Size(200, 31);
			this.txtRango133.TabIndex = 104;
			this.txtRango133.Text = "0";
			this.txtRango133.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRango133.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRango133.Leave += new System.EventHandler(this.txtRango133_Leave);
			//
			//lblRango133
			//
			this.lblRango133.AutoSize = true;
			this.lblRango133.Location = new System.Drawing.Point(52, 388);
			this.lblRango133.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRango133.Name = "lblRango133";
			this.lblRango133.Size = new System.Drawing.Size(401, 25);
			this.lblRango133.TabIndex = 117;
			this.lblRango133.Text = "Rango Reserva Minima 143 Incompleto";
			//
			//txtRango142
			//
			this.txtRango142.Location = new System.Drawing.Point(1130, 342);
			this.txtRango142.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRango142.MaxLength = 7;
			this.txtRango142.Name = "txtRango142";
			this.txtRango142.Size = new System.Drawing.Size(200, 31);
			this.txtRango142.TabIndex = 102;
			this.txtRango142.Text = "0";
			this.txtRango142.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRango142.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRango142.Leave += new System.EventHandler(this.txtRango142_Leave);
			//
			//lblRango142
			//
			this.lblRango142.AutoSize = true;
			this.lblRango142.Location = new System.Drawing.Point(698, 347);
			this.lblRango142.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRango142.Name = "lblRango142";
			this.lblRango142.Size = new System.Drawing.Size(422, 25);
			this.lblRango142.TabIndex = 116;
			this.lblRango142.Text = "Rpta Ya Proc Pg Afectado Scrip Obs";
			//
			//txtRango132
			//
			this.txtRango132.Location = new System.Drawing.Point(471, 342);
			this.txtRango132.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRango132.MaxLength = 7;
			this.txtRango132.Name = "txtRango132";
			this.txtRango132.Size = new System.Drawing.Size(200, 31);
			this.txtRango132.TabIndex = 100;
			this.txtRango132.Text = "0";
			this.txtRango132.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRango132.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRango132.Leave += new System.EventHandler(this.txtRango132_Leave);
			//
			//lblRango132
			//
			this.lblRango132.AutoSize = true;
			this.lblRango132.Location = new System.Drawing.Point(52, 347);
			this.lblRango132.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRango132.Name = "lblRango132";
			this.lblRango132.Size = new System.Drawing.Size(407, 25);
			this.lblRango132.TabIndex = 115;
			this.lblRango132.Text = "Rango Reserva Minima 142 Incompleto";
			//
			//txtRango141
			//
			this.txtRango141.Location = new System.Drawing.Point(1130, 302);
			this.txtRango141.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRango141.MaxLength = 7;
			this.txtRango141.Name = "txtRango141";
			this.txtRango141.Size = new System.Drawing.Size(200, 31);
			this.txtRango141.TabIndex = 99;
			this.txtRango141.Text = "0";
			this.txtRango141.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRango141.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRango141.Leave += new System.EventHandler(this.txtRango141_Leave);
			//
			//lblRango141
			//
			this.lblRango141.AutoSize = true;
			this.lblRango141.Location = new System.Drawing.Point(698, 306);
			this.lblRango141.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRango141.Name = "lblRango141";
			this.lblRango141.Size = new System.Drawing.Size(240, 25);
			this.lblRango141.TabIndex = 114;
			this.lblRango141.Text = "Rpta Ya Proc Comp Dup";
			//
			//txtRango131
			//
			this.txtRango131.Location = new System.Drawing.Point(471, 302);
			this.txtRango131.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRango131.MaxLength = 7;
			this.txtRango131.Name = "txtRango131";
			this.txtRango131.Size = new System.Drawing.Size(200, 31);
			this.txtRango131.TabIndex = 98;
			this.txtRango131.Text = "0";
			this.txtRango131.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRango131.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRango131.Leave += new System.EventHandler(this.txtRango131_Leave);
			//
			//lblRango131
			//
			this.lblRango131.AutoSize = true;
			this.lblRango131.Location = new System.Drawing.Point(52, 306);
			this.lblRango131.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRango131.Name = "lblRango131";
			this.lblRango131.Size = new System.Drawing.Size(225, 25);
			this.lblRango131.TabIndex = 113;
			this.lblRango131.Text = "Rango Reserva Minima 141";
			//
			//txtRango123
			//
			this.txtRango123.Location = new System.Drawing.Point(1130, 261);
			this.txtRango123.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRango123.MaxLength = 7;
			this.txtRango123.Name = "txtRango123";
			this.txtRango123.Size = new System.Drawing.Size(200, 31);
			this.txtRango123.TabIndex = 97;
			this.txtRango123.Text = "0";
			this.txtRango123.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRango123.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRango123.Leave += new System.EventHandler(this.txtRango123_Leave);
			//
			//lblRango123
			//
			this.lblRango123.AutoSize = true;
			this.lblRango123.Location = new System.Drawing.Point(698, 266);
			this.lblRango123.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRango123.Name = "lblRango123";
			this.lblRango123.Size = new System.Drawing.Size(404, 25);
			this.lblRango123.TabIndex = 112;
			this.lblRango123.Text = "Rpta Ya Proc Pg No Afcta Scrip Obs";
			//
			//lblRango124
			//
			this.lblRango124.AutoSize = true;
			this.lblRango124.Location = new System.Drawing.Point(698, 225);
			this.lblRango124.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRango124.Name = "lblRango124";
			this.lblRango124.Size = new System.Drawing.Size(222, 25);
			this.lblRango124.TabIndex = 111;
			this.lblRango124.Text = "Rpta Util Dscrto Obs";
			//
			//txtRango124
			//
			this.txtRango124.Location = new System.Drawing.Point(1130, 220);
			this.txtRango124.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRango124.MaxLength = 7;
			this.txtRango124.Name = "txtRango124";
			this.txtRango124.Size = new System.Drawing.Size(200, 31);
			this.txtRango124.TabIndex = 94;
			this.txtRango124.Text = "0";
			this.txtRango124.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRango124.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRango124.Leave += new System.EventHandler(this.txtRango124_Leave);
			//
			//txtRango122
			//
			this.txtRango122.Location = new System.Drawing.Point(471, 261);
			this.txtRango122.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRango122.MaxLength = 7;
			this.txtRango122.Name = "txtRango122";
			this.txtRango122.Size = new System.Drawing.Size(200, 31);
			this.txtRango122.TabIndex = 96;
			this.txtRango122.Text = "0";
			this.txtRango122.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRango122.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRango122.Leave += new System.EventHandler(this.txtRango122_Leave);
			//
			//lblRango122
			//
			this.lblRango122.AutoSize = true;
			this.lblRango122.Location = new System.Drawing.Point(52, 266);
			this.lblRango122.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRango122.Name = "lblRango122";
			this.lblRango122.Size = new System.Drawing.Size(410, 25);
			this.lblRango122.TabIndex = 110;
			this.lblRango122.Text = "Rango Reserva Minima 131 Incompleto";
			//
			//txtRango121
			//
			this.txtRango121.Location = new System.Drawing.Point(471, 220);
			this.txtRango121.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRango121.MaxLength = 7;
			this.txtRango121.Name = "txtRango121";
			this.txtRango121.Size = new System.Drawing.Size(200, 31);
			this.txtRango121.TabIndex = 93;
			this.txtRango121.Text = "0";
			this.txtRango121.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRango121.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRango121.Leave += new System.EventHandler(this.txtRango121_Leave);
			//
			//lblRango121
			//
			this.lblRango121.AutoSize = true;
			this.lblRango121.Location = new System.Drawing.Point(52, 225);
			this.lblRango121.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRango121.Name = "lblRango121";
			this.lblRango121.Size = new System.Drawing.Size(228, 25);
			this.lblRango121.TabIndex = 109;
			this.lblRango121.Text = "Rango Reserva Minima 12";
			//
			//txtRangoUnico
			//
			this.txtRangoUnico.Enabled = false;
			this.txtRangoUnico.Location = new System.Drawing.Point(471, 614);
			this.txtRangoUnico.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRangoUnico.MaxLength = 7;
			this.txtRangoUnico.Name = "txtRangoUnico";
			this.txtRangoUnico.Size = new System.Drawing.Size(200, 31);
			this.txtRangoUnico.TabIndex = 108;
			this.txtRangoUnico.Text = "100";
			this.txtRangoUnico.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRangoUnico.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRangoUnico.Leave += new System.EventHandler(this.txtRangoUnico_Leave);
			//
			//lblRangoUnico
			//
			this.lblRangoUnico.AutoSize = true;
			this.lblRangoUnico.Enabled = false;
			this.lblRangoUnico.Location = new System.Drawing.Point(52, 618);
			this.lblRangoUnico.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRangoUnico.Name = "lblRangoUnico";
			this.lblRangoUnico.Size = new System.Drawing.Size(139, 25);
			this.lblRangoUnico.TabIndex = 105;
			this.lblRangoUnico.Text = "Valor explícito";
			//
			//lblRango182
			//
			this.lblRango182.AutoSize = true;
			this.lblRango182.Location = new System.Drawing.Point(698, 184);
			this.lblRango182.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRango182.Name = "lblRango182";
			this.lblRango182.Size = new System.Drawing.Size(142, 25);
			this.lblRango182.TabIndex = 103;
			this.lblRango182.Text = "Mensaje Error";
			//
			//lblRango181
			//
			this.lblRango181.AutoSize = true;
			this.lblRango181.Location = new System.Drawing.Point(52, 184);
			this.lblRango181.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRango181.Name = "lblRango181";
			this.lblRango181.Size = new System.Drawing.Size(104, 25);
			this.lblRango181.TabIndex = 101;
			this.lblRango181.Text = "Mensaje OK";
			//
			//txtRango181
			//
			this.txtRango181.Location = new System.Drawing.Point(471, 180);
			this.txtRango181.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRango181.MaxLength = 7;
			this.txtRango181.Name = "txtRango181";
			this.txtRango181.Size = new System.Drawing.Size(200, 31);
			this.txtRango181.TabIndex = 89;
			this.txtRango181.Text = "0";
			this.txtRango181.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRango181.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRango181.Leave += new System.EventHandler(this.txtRango181_Leave);
			//
			//txtRango182
			//
			this.txtRango182.Location = new System.Drawing.Point(1130, 180);
			this.txtRango182.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRango182.MaxLength = 7;
			this.txtRango182.Name = "txtRango182";
			this.txtRango182.Size = new System.Drawing.Size(200, 31);
			this.txtRango182.TabIndex = 90;
			this.txtRango182.Text = "0";
			this.txtRango182.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRango182.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRango182.Leave += new System.EventHandler(this.txtRango182_Leave);
			//
			//txtRango113
			//
			this.txtRango113.Location = new System.Drawing.Point(1130, 139);
			this.txtRango113.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRango113.MaxLength = 7;
			this.txtRango113.Name = "txtRango113";
			this.txtRango113.Size = new System.Drawing.Size(200, 31);
			this.txtRango113.TabIndex = 88;
			this.txtRango113.Text = "0";
			this.txtRango113.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRango113.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRango113.Leave += new System.EventHandler(this.txtRango113_Leave);
			//
			//txtRango112
			//
			this.txtRango112.Location = new System.Drawing.Point(1130, 98);
			this.txtRango112.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRango112.MaxLength = 7;
			this.txtRango112.Name = "txtRango112";
			this.txtRango112.Size = new System.Drawing.Size(200, 31);
			this.txtRango112.TabIndex = 85;
			this.txtRango112.Text = "150";
			this.txtRango112.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRango112.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRango112.Leave += new System.EventHandler(this.txtRango112_Leave);
			//
			//txtRango111
			//
			this.txtRango111.Location = new System.Drawing.Point(1130, 58);
			this.txtRango111.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRango111.MaxLength = 7;
			this.txtRango111.Name = "txtRango111";
			this.txtRango111.Size = new System.Drawing.Size(200, 31);
			this.txtRango111.TabIndex = 82;
			this.txtRango111.Text = "100";
			this.txtRango111.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRango111.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRango111.Leave += new System.EventHandler(this.txtRango111_Leave);
			//
			//lblRango113
			//
			this.lblRango113.AutoSize = true;
			this.lblRango113.Location = new System.Drawing.Point(698, 144);
			this.lblRango113.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRango113.Name = "lblRango113";
			this.lblRango113.Size = new System.Drawing.Size(286, 25);
			this.lblRango113.TabIndex = 95;
			this.lblRango113.Text = "Rango Reserva Minima 113";
			//
			//lblRango112
			//
			this.lblRango112.AutoSize = true;
			this.lblRango112.Location = new System.Drawing.Point(698, 103);
			this.lblRango112.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRango112.Name = "lblRango112";
			this.lblRango112.Size = new System.Drawing.Size(292, 25);
			this.lblRango112.TabIndex = 92;
			this.lblRango112.Text = "Rango Reserva Minima 112";
			//
			//lblRango111
			//
			this.lblRango111.AutoSize = true;
			this.lblRango111.Location = new System.Drawing.Point(698, 62);
			this.lblRango111.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRango111.Name = "lblRango111";
			this.lblRango111.Size = new System.Drawing.Size(110, 25);
			this.lblRango111.TabIndex = 91;
			this.lblRango111.Text = "Rpta Util OK";
			//
			//txtRango103
			//
			this.txtRango103.Location = new System.Drawing.Point(471, 139);
			this.txtRango103.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRango103.MaxLength = 7;
			this.txtRango103.Name = "txtRango103";
			this.txtRango103.Size = new System.Drawing.Size(200, 31);
			this.txtRango103.TabIndex = 87;
			this.txtRango103.Text = "0";
			this.txtRango103.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRango103.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRango103.Leave += new System.EventHandler(this.txtRango103_Leave);
			//
			//txtRango102
			//
			this.txtRango102.Location = new System.Drawing.Point(471, 98);
			this.txtRango102.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRango102.MaxLength = 7;
			this.txtRango102.Name = "txtRango102";
			this.txtRango102.Size = new System.Drawing.Size(200, 31);
			this.txtRango102.TabIndex = 84;
			this.txtRango102.Text = "100";
			this.txtRango102.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRango102.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRango102.Leave += new System.EventHandler(this.txtRango102_Leave);
			//
			//txtRango101
			//
			this.txtRango101.Location = new System.Drawing.Point(471, 58);
			this.txtRango101.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRango101.MaxLength = 7;
			this.txtRango101.Name = "txtRango101";
			this.txtRango101.Size = new System.Drawing.Size(200, 31);
			this.txtRango101.TabIndex = 80;
			this.txtRango101.Text = "0.01";
			this.txtRango101.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRango101.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRango101.Leave += new System.EventHandler(this.txtRango101_Leave);
			//
			//lblRango103
			//
			this.lblRango103.AutoSize = true;
			this.lblRango103.Location = new System.Drawing.Point(52, 144);
			this.lblRango103.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRango103.Name = "lblRango103";
			this.lblRango103.Size = new System.Drawing.Size(271, 25);
			this.lblRango103.TabIndex = 86;
			this.lblRango103.Text = "Rango Reserva Minima 111";
			//
			//lblRango102
			//
			this.lblRango102.AutoSize = true;
			this.lblRango102.Location = new System.Drawing.Point(52, 103);
			this.lblRango102.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRango102.Name = "lblRango102";
			this.lblRango102.Size = new System.Drawing.Size(277, 25);
			this.lblRango102.TabIndex = 83;
			this.lblRango102.Text = "Rango Reserva Minima 102";
			//
			//lblRango101
			//
			this.lblRango101.AutoSize = true;
			this.lblRango101.Location = new System.Drawing.Point(52, 62);
			this.lblRango101.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRango101.Name = "lblRango101";
			this.lblRango101.Size = new System.Drawing.Size(95, 25);
			this.lblRango101.TabIndex = 81;
			this.lblRango101.Text = "Rango 101";
			//
			//rbVariosValores
			//
			this.rbVariosValores.AutoSize = true;
			this.rbVariosValores.Checked = true;
			this.rbVariosValores.Location = new System.Drawing.Point(4, 3);
			this.rbVariosValores.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.rbVariosValores.Name = "rbVariosValores";
			this.rbVariosValores.Size = new System.Drawing.Size(1066, 29);
			this.rbVariosValores.TabIndex = 79;
			this.rbVariosValores.TabStop = true;
			this.rbVariosValores.Text = "Dar valores para varios campos en función de Comp Nro1,  Util Scrip, Flete Scrip";
			this.rbVariosValores.UseVisualStyleBackColor = true;
			this.rbVariosValores.CheckedChanged += new System.EventHandler(this.rbVariosValores_CheckedChanged);
			//
			//rbValorUnico
			//
			this.rbValorUnico.AutoSize = true;
			this.rbValorUnico.Location = new System.Drawing.Point(4, 558);
			this.rbValorUnico.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.rbValorUnico.Name = "rbValorUnico";
			this.rbValorUnico.Size = new System.Drawing.Size(640, 29);
			this.rbValorUnico.TabIndex = 107;
			this.rbValorUnico.Text = "Valor único (rango reserva mínima 181)";
			this.rbValorUnico.UseVisualStyleBackColor = true;
			this.rbValorUnico.CheckedChanged += new System.EventHandler(this.rbValorUnico_CheckedChanged);
			//
			//txtRango153
			//
			this.txtRango153.Location = new System.Drawing.Point(471, 508);
			this.txtRango153.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRango153.MaxLength = 7;
			this.txtRango153.Name = "txtRango153";
			this.txtRango153.Size = new System.Drawing.Size(200, 31);
			this.txtRango153.TabIndex = 124;
			this.txtRango153.Text = "0";
			this.txtRango153.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRango153.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRango153.Leave += new System.EventHandler(this.txtRango153_Leave);
			//
			//txtRango152
			//
			this.txtRango152.Location = new System.Drawing.Point(471, 467);
			this.txtRango152.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRango152.MaxLength = 7;
			this.txtRango152.Name = "txtRango152";
			this.txtRango152.Size = new System.Drawing.Size(200, 31);
			this.txtRango152.TabIndex = 122;
			this.txtRango152.Text = "0";
			this.txtRango152.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRango152.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRango152.Leave += new System.EventHandler(this.txtRango152_Leave);
			//
			//txtRango151
			//
			this.txtRango151.Location = new System.Drawing.Point(471, 425);
			this.txtRango151.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.txtRango151.MaxLength = 7;
			this.txtRango151.Name = "txtRango151";
			this.txtRango151.Size = new System.Drawing.Size(200, 31);
			this.txtRango151.TabIndex = 119;
			this.txtRango151.Text = "0";
			this.txtRango151.TextChanged += new System.EventHandler(this.txtRango_TextChanged);
			this.txtRango151.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtRango_KeyPress);
			this.txtRango151.Leave += new System.EventHandler(this.txtRango151_Leave);
			//
			//lblRango153
			//
			this.lblRango153.AutoSize = true;
			this.lblRango153.Location = new System.Drawing.Point(52, 511);
			this.lblRango153.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRango153.Name = "lblRango153";
			this.lblRango153.Size = new System.Drawing.Size(274, 25);
			this.lblRango153.TabIndex = 123;
			this.lblRango153.Text = "Escalonada -5 Con Frt";
			//
			//lblRango152
			//
			this.lblRango152.AutoSize = true;
			this.lblRango152.Location = new System.Drawing.Point(52, 470);
			this.lblRango152.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRango152.Name = "lblRango152";
			this.lblRango152.Size = new System.Drawing.Size(280, 25);
			this.lblRango152.TabIndex = 121;
			this.lblRango152.Text = "Escalonada -5";
			//
			//lblRango151
			//
			this.lblRango151.AutoSize = true;
			this.lblRango151.Location = new System.Drawing.Point(52, 428);
			this.lblRango151.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRango151.Name = "lblRango151";
			this.lblRango151.Size = new System.Drawing.Size(98, 25);
			this.lblRango151.TabIndex = 120;
			this.lblRango151.Text = "Intr Simple";
			//
			//LibUcfeRangoReservaMinimaControl
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(12.0f, 25.0f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.txtRango153);
			this.Controls.Add(this.txtRango152);
			this.Controls.Add(this.txtRango151);
			this.Controls.Add(this.lblRango153);
			this.Controls.Add(this.lblRango152);
			this.Controls.Add(this.lblRango151);
			this.Controls.Add(this.txtRango143);
			this.Controls.Add(this.lblRango143);
			this.Controls.Add(this.txtRango133);
			this.Controls.Add(this.lblRango133);
			this.Controls.Add(this.txtRango142);
			this.Controls.Add(this.lblRango142);
			this.Controls.Add(this.txtRango132);
			this.Controls.Add(this.lblRango132);
			this.Controls.Add(this.txtRango141);
			this.Controls.Add(this.lblRango141);
			this.Controls.Add(this.txtRango131);
			this.Controls.Add(this.lblRango131);
			this.Controls.Add(this.txtRango123);
			this.Controls.Add(this.lblRango123);
			this.Controls.Add(this.lblRango124);
			this.Controls.Add(this.txtRango124);
			this.Controls.Add(this.txtRango122);
			this.Controls.Add(this.lblRango122);
			this.Controls.Add(this.txtRango121);
			this.Controls.Add(this.lblRango121);
			this.Controls.Add(this.txtRangoUnico);
			this.Controls.Add(this.lblRangoUnico);
			this.Controls.Add(this.lblRango182);
			this.Controls.Add(this.lblRango181);
			this.Controls.Add(this.txtRango181);
			this.Controls.Add(this.txtRango182);
			this.Controls.Add(this.txtRango113);
			this.Controls.Add(this.txtRango112);
			this.Controls.Add(this.txtRango111);
			this.Controls.Add(this.lblRango113);
			this.Controls.Add(this.lblRango112);
			this.Controls.Add(this.lblRango111);
			this.Controls.Add(this.txtRango103);
			this.Controls.Add(this.txtRango102);
			this.Controls.Add(this.txtRango101);
			this.Controls.Add(this.lblRango103);
			this.Controls.Add(this.lblRango102);
			this.Controls.Add(this.lblRango101);
			this.Controls.Add(this.rbVariosValores);
			this.Controls.Add(this.rbValorUnico);
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.Name = "LibUcfeRangoReservaMinimaControl";
			this.Size = new System.Drawing.Size(1338, 664);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
