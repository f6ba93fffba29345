/*
 * Modal dialog that gathers SQL Server connection details, pre-filling them from the saved
 * connection string. It then either tests the connection through the DAL or builds a new database
 * with optional test data and the DGI environment chosen in the combo box. Both buttons first
 * require server and database names, then build a fresh connection string from the fields. Success
 * stores that string in UcfeInfo.Settings, records whether a database was created and closes the
 * dialog, while failures show a message box and leave the dialog open for another try.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using BelreVex.Cfe.Common;

namespace BelreVex.Cfe.Dal.SqlServer
{
    /// <summary>
    /// Asks for the SQL Server connection: server, Windows or SQL authentication and the
    /// database. "Conectar" uses an existing database the DAL can reach; "Crear base" creates it
    /// with the test data the provider collects. Either way the connection string goes to
    /// UcfeInfo.Settings and the dialog closes with OK; DatabaseWasCreated tells which.
    /// </summary>
    internal class DatabaseSetupForm : Form, IDatabaseSetupForm
    {
        private readonly SqlServerDalServices dalServices;
        private readonly ITestDataProvider testDataProvider;
        private readonly TextBox txtServer = new TextBox();
        private readonly CheckBox chkWindowsSecurity = new CheckBox { Text = "Seguridad integrada de Windows", AutoSize = true };
        private readonly TextBox txtUserID = new TextBox();
        private readonly TextBox txtPassword = new TextBox { UseSystemPasswordChar = true };
        private readonly TextBox txtDatabase = new TextBox();
        private readonly ComboBox cboEntorno = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Label lblProgress = new Label { AutoSize = true };
        private readonly ProgressBar progressBar = new ProgressBar { Width = 340 };

        public DatabaseSetupForm(SqlServerDalServices dalServices, ITestDataProvider testDataProvider)
        {
            this.dalServices = dalServices;
            this.testDataProvider = testDataProvider;
            InitializeComponent();

            // With no settings or an empty string the fields stay blank; the password is never
            // read back, so SQL authentication needs it typed again.
            string connectionString = UcfeInfo.Settings == null ? null : UcfeInfo.Settings.ConnectionString;
            if (!string.IsNullOrEmpty(connectionString))
            {
                try
                {
                    var builder = new SqlConnectionStringBuilder(connectionString);
                    txtServer.Text = builder.DataSource;
                    chkWindowsSecurity.Checked = builder.IntegratedSecurity;
                    txtUserID.Text = builder.UserID;
                    txtDatabase.Text = builder.InitialCatalog;
                }
                catch (ArgumentException)
                {
                    // A malformed saved string leaves the fields empty.
                }
            }
        }

        /// <summary>
        /// Stays false until Accept runs, so cancelling leaves it false.
        /// </summary>
        public bool DatabaseWasCreated { get; private set; }

        private void InitializeComponent()
        {
            Text = "Base de datos de uCFE";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;

            cboEntorno.Items.AddRange(new object[] { EntornoDgi.Test, EntornoDgi.Homologacion, EntornoDgi.Produccion });
            cboEntorno.SelectedItem = EntornoDgi.Test;
            chkWindowsSecurity.CheckedChanged += (sender, e) => txtUserID.Enabled = txtPassword.Enabled = !chkWindowsSecurity.Checked;

            var btnConnect = new Button { Text = "Conectar", AutoSize = true };
            var btnCreate = new Button { Text = "Crear base", AutoSize = true };
            var btnCancel = new Button { Text = "Cancelar", AutoSize = true, DialogResult = DialogResult.Cancel };
            btnConnect.Click += (sender, e) => Connect();
            btnCreate.Click += (sender, e) => CreateDatabase();
            CancelButton = btnCancel;

            var layout = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Fill, Padding = new Padding(10), AutoSize = true };
            AddRow(layout, "Servidor", txtServer);
            AddRow(layout, string.Empty, chkWindowsSecurity);
            AddRow(layout, "Usuario", txtUserID);
            AddRow(layout, "Contraseña", txtPassword);
            AddRow(layout, "Base de datos", txtDatabase);
            AddRow(layout, "Entorno DGI (nueva base)", cboEntorno);
            var buttons = new FlowLayoutPanel { AutoSize = true };
            buttons.Controls.AddRange(new Control[] { btnConnect, btnCreate, btnCancel });
            AddRow(layout, string.Empty, buttons);
            AddRow(layout, string.Empty, progressBar);
            AddRow(layout, string.Empty, lblProgress);
            Controls.Add(layout);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }

        /// <summary>
        /// With two columns the panel fills left to right, so each call adds one label and its
        /// control as a row, and text boxes get a common width.
        /// </summary>
        private static void AddRow(TableLayoutPanel layout, string label, Control control)
        {
            if (control is TextBox)
                control.Width = 240;
            layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            layout.Controls.Add(control);
        }

        /// <summary>
        /// Integrated security leaves user and password out; otherwise both are set, even when
        /// empty.
        /// </summary>
        private string BuildConnectionString()
        {
            var builder = new SqlConnectionStringBuilder { DataSource = txtServer.Text, InitialCatalog = txtDatabase.Text };
            if (chkWindowsSecurity.Checked)
                builder.IntegratedSecurity = true;
            else
            {
                builder.UserID = txtUserID.Text;
                builder.Password = txtPassword.Text;
            }
            return builder.ConnectionString;
        }

        private bool CheckFields()
        {
            // Only server and database are required, so empty credentials pass this check.
            if (txtServer.Text.Length > 0 && txtDatabase.Text.Length > 0)
                return true;
            MessageBox.Show("Ingrese el servidor y la base de datos.", "Base de datos", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        private void Connect()
        {
            if (!CheckFields()) return;
            string connectionString = BuildConnectionString();
            // CanConnect runs on the UI thread, so the wait cursor is the only feedback until it
            // returns.
            Cursor = Cursors.WaitCursor;
            bool canConnect = dalServices.CanConnect(connectionString);
            Cursor = Cursors.Default;
            if (!canConnect)
            {
                MessageBox.Show("No se pudo conectar a la base de datos con los datos ingresados.", "Base de datos", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Accept(connectionString, false);
        }

        private void CreateDatabase()
        {
            if (!CheckFields()) return;
            // With no provider, creation proceeds with null test data; a provider that returns
            // null stops creation silently, with no message.
            TestData testData = testDataProvider == null ? null : testDataProvider.GetTestData();
            if (testDataProvider != null && testData == null)
                return;

            string connectionString = BuildConnectionString();
            var database = new UcfeDatabase(connectionString, txtDatabase.Text);
            database.ProgressChanged += ShowProgress;
            Cursor = Cursors.WaitCursor;
            // Disabling the form stops clicks from starting a second creation while ShowProgress
            // pumps messages through DoEvents, and finally restores it even after the catch
            // returns.
            Enabled = false;
            try
            {
                dalServices.CreateNewDatabase(database, testData, false, (EntornoDgi)cboEntorno.SelectedItem);
            }
            catch (Exception ex)
            {
                MessageBox.Show("No se pudo crear la base de datos." + Environment.NewLine + ex.Message, "Base de datos", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                Enabled = true;
                Cursor = Cursors.Default;
            }
            Accept(connectionString, true);
        }

        /// <summary>
        /// ProgressBar.Value outside its default 0 to 100 range throws, so such values leave the
        /// bar unchanged, and an empty message keeps the previous text.
        /// </summary>
        private void ShowProgress(string message, int progress)
        {
            if (!string.IsNullOrEmpty(message))
                lblProgress.Text = message;
            if (progress >= 0 && progress <= 100)
                progressBar.Value = progress;
            Application.DoEvents();
        }

        /// <summary>
        /// Called only after a successful check or creation; setting DialogResult to OK is what
        /// ShowDialog returns to the caller.
        /// </summary>
        private void Accept(string connectionString, bool created)
        {
            UcfeInfo.Settings.ConnectionString = connectionString;
            DatabaseWasCreated = created;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
