/*
 * Builds the settings window's small dialogs in code. SimpleDialog stacks an optional wrapped
 * message, then rows of a label and a text box, then the two buttons, and keeps the next free
 * vertical position in nextTop. Subclasses call AddField for every row before AddButtons, because
 * AddButtons places the buttons under the last row and sets the window height from nextTop. Each
 * dialog exposes the typed text through read-only properties. ProgressDialog stands apart, and its
 * caller refreshes it through UpdateProgress.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CfeInbox
{
    /// <summary>Base of the small modal dialogs of the settings window: a message, fields, Aceptar and Cancelar.</summary>
    internal class SimpleDialog : Form
    {
        /// <summary>
        /// Top edge in pixels for the next control; starts at a 12-pixel margin and only grows.
        /// </summary>
        private int nextTop = 12;

        protected SimpleDialog(string title, string message)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // AddButtons replaces this height once all rows are laid out.
            ClientSize = new Size(380, 10);
            if (!string.IsNullOrEmpty(message))
            {
                // A maximum width of 356 with height 0 wraps the text at 356 pixels and lets the
                // label grow downward as far as it needs.
                var label = new Label { Text = message, Location = new Point(12, nextTop), MaximumSize = new Size(356, 0), AutoSize = true };
                Controls.Add(label);
                // Adds the label height plus a 10-pixel gap; for example, a 26-pixel label moves
                // the first field down to 12+26+10 = 48.
                nextTop += label.PreferredHeight + 10;
            }
        }

        protected TextBox AddField(string label, bool password)
        {
            Controls.Add(new Label { Text = label, Location = new Point(12, nextTop + 3), Size = new Size(130, 20) });
            var box = new TextBox { Location = new Point(150, nextTop), Size = new Size(218, 20), UseSystemPasswordChar = password };
            Controls.Add(box);
            // Each row takes 28 pixels: a 20-pixel box plus 8 pixels of spacing.
            nextTop += 28;
            return box;
        }

        protected void AddButtons()
        {
            var ok = new Button { Text = "Aceptar", DialogResult = DialogResult.OK, Location = new Point(212, nextTop + 6), Size = new Size(75, 25) };
            var cancel = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel, Location = new Point(293, nextTop + 6), Size = new Size(75, 25) };
            Controls.Add(ok);
            Controls.Add(cancel);
            // Enter triggers Aceptar and Esc triggers Cancelar.
            AcceptButton = ok;
            CancelButton = cancel;
            // The height is the buttons' top (nextTop+6), plus their 25 pixels, plus a 12-pixel
            // margin. With no message and one field, nextTop is 40, so the height is 83.
            ClientSize = new Size(380, nextTop + 43);
        }
    }

    /// <summary>Asks for a password (the Master Configurator's key) under a message.</summary>
    internal class PasswordDialog : SimpleDialog
    {
        private readonly TextBox passwordBox;

        public PasswordDialog(string message) : base("Clave", message)
        {
            passwordBox = AddField("Clave:", true);
            AddButtons();
        }

        public string Password
        {
            get { return passwordBox.Text; }
        }
    }

    /// <summary>Asks for the current password and a new one, typed twice.</summary>
    internal class PasswordChangeDialog : SimpleDialog
    {
        private readonly TextBox currentBox;
        private readonly TextBox newBox;
        private readonly TextBox repeatBox;

        public PasswordChangeDialog(string title) : base(title, null)
        {
            currentBox = AddField("Contraseña actual:", true);
            newBox = AddField("Contraseña nueva:", true);
            repeatBox = AddField("Repetir contraseña:", true);
            AddButtons();
            // The OK button has already set DialogResult when FormClosing runs, so cancelling the
            // close here keeps the dialog open so the user can correct the entry.
            FormClosing += (s, e) =>
            {
                // The two new passwords must match before the dialog can close with OK.
                if (DialogResult == DialogResult.OK && newBox.Text != repeatBox.Text)
                {
                    MessageBox.Show(this, "Las contraseñas nuevas no coinciden.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    e.Cancel = true;
                }
            };
        }

        public string PasswordActual
        {
            get { return currentBox.Text; }
        }

        public string NuevaPassword
        {
            get { return newBox.Text; }
        }
    }

    /// <summary>Asks for the account the printing service instances run under.</summary>
    internal class ServiceSetupDialog : SimpleDialog
    {
        private readonly TextBox userBox;
        private readonly TextBox passwordBox;

        public ServiceSetupDialog() : base("Instalación del servicio", "Cuenta con la que se ejecuta el servicio.")
        {
            userBox = AddField("Usuario:", false);
            passwordBox = AddField("Clave:", true);
            AddButtons();
        }

        public string LogOnAsUser
        {
            get { return userBox.Text; }
        }

        public string Clave
        {
            get { return passwordBox.Text; }
        }
    }

    /// <summary>Modeless window that shows the current step and percentage of a long task.</summary>
    internal class ProgressDialog : Form
    {
        private readonly Label activityLabel;
        private readonly ProgressBar progressBar;

        public ProgressDialog(string title, string activity)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            // With no control box the user cannot close it, so the caller has to close it when the
            // task ends.
            ControlBox = false;
            ClientSize = new Size(380, 70);
            activityLabel = new Label { Text = activity, Location = new Point(12, 10), Size = new Size(356, 20) };
            progressBar = new ProgressBar { Location = new Point(12, 36), Size = new Size(356, 20), Minimum = 0, Maximum = 100 };
            Controls.Add(activityLabel);
            Controls.Add(progressBar);
        }

        public void UpdateProgress(string activity, int percentage)
        {
            activityLabel.Text = activity;
            // Clamps the percentage to 0–100, because ProgressBar.Value throws outside
            // Minimum..Maximum; 120 shows as 100 and -5 shows as 0.
            progressBar.Value = Math.Max(0, Math.Min(100, percentage));
            // Refresh repaints at once, so the change appears even while the caller's long task
            // keeps the UI thread busy.
            Refresh();
        }
    }
}
