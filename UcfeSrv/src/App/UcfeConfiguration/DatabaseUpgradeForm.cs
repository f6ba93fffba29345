/*
 * Dialog that reports the database version found against the expected one. Actualizar builds a
 * UcfeDatabase from the current settings' connection string and asks the DAL to upgrade it from
 * the version found. Success sets the result to Yes, which closes the modal dialog. A false result
 * or an error leaves it open for another try or Cancel.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Dal;

namespace App.UcfeConfiguration
{
    /// <summary>
    /// Offers to upgrade an older database to the version this program expects; answers Yes once
    /// <see cref="IDalServices.UpgradeDatabase"/> has done it, Cancel otherwise.
    /// </summary>
    internal class DatabaseUpgradeForm : Form
    {
        private readonly IDalServices dalServices;
        private readonly decimal version;

        public DatabaseUpgradeForm(IDalServices dalServices, decimal version)
        {
            this.dalServices = dalServices;
            this.version = version;
            // The invariant culture always shows the decimal point, so 3.5 is shown as "3.5" and
            // never as "3,5".
            var messageLabel = new Label
            {
                Dock = DockStyle.Fill,
                Text = string.Format("La versión de la base de datos de Ucfe es {0}, se esperaba {1}. ¿Desea actualizarla?",
                    version.ToString(CultureInfo.InvariantCulture), UcfeInfo.CurrentUcfeDbVersion.ToString(CultureInfo.InvariantCulture))
            };
            // This button has no DialogResult, so the dialog stays open until the handler sets
            // Yes.
            var upgradeButton = new Button { Text = "Actualizar", Dock = DockStyle.Bottom };
            // Cancel closes the modal dialog without a handler, and setting CancelButton below
            // also maps Esc to it.
            var cancelButton = new Button { Text = "Cancelar", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            upgradeButton.Click += UpgradeButton_Click;
            Controls.Add(messageLabel);
            Controls.Add(upgradeButton);
            Controls.Add(cancelButton);
            CancelButton = cancelButton;
            Text = "Actualización de la base de datos";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 160);
        }

        private void UpgradeButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The finally block restores the cursor on every path.
                Cursor = Cursors.WaitCursor;
                // The connection string is read at click time, so settings changed after the
                // dialog opened are used.
                var connectionString = UcfeInfo.Settings.ConnectionString;
                var db = new UcfeDatabase(connectionString, dalServices.GetDatabaseName(connectionString));
                if (dalServices.UpgradeDatabase(db, version))
                    DialogResult = DialogResult.Yes;
            }
            catch (Exception ex)
            {
                // The error is shown and the dialog stays open, so the user can retry or cancel.
                MessageBox.Show(ex.Message, "Error al actualizar la base de datos", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
    }
}
