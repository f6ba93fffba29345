/*
 * A PropertyGrid edits UcfeInfo.Settings directly, so each committed change already holds in
 * memory. Aceptar saves the settings and then closes the dialog as OK, while closing it any other
 * way skips the save.
 */
using System.Drawing;
using System.Windows.Forms;
using BelreVex.Cfe.Common;

namespace App.UcfeConfiguration
{
    /// <summary>
    /// Shows the program's global settings (UcfeInfo.Settings) for editing; OK saves them.
    /// </summary>
    internal class EntryEditDialog : Form
    {
        public EntryEditDialog(Form owner)
        {
            // Setting the owner gives CenterParent a window to center on.
            Owner = owner;
            var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = UcfeInfo.Settings };
            var okButton = new Button { Text = "Aceptar", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            okButton.Click += (sender, e) => UcfeInfo.SaveSettings();
            Controls.Add(grid);
            Controls.Add(okButton);
            AcceptButton = okButton;
            Text = "Datos globales";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(520, 480);
        }
    }
}
