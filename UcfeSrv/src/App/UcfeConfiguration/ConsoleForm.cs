/*
 * Builds the server window: a read-only, monospace, unwrapped text box fills it, with a settings
 * button below that stays disabled until EnableUigButton is called. TextBoxWriter appends
 * everything written to it to that text box, handing the append to the UI thread when the caller
 * is on another thread.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using BelreVex.Cfe.Dal;

namespace App.UcfeConfiguration
{
    /// <summary>
    /// Main window of the window mode: shows the server's output (<see cref="OutputAreaTexbox"/>
    /// is the writer it goes to) and opens the settings once the server runs.
    /// </summary>
    internal class ConsoleForm : Form
    {
        private readonly IDalServices dalServices;
        private readonly TextBox outputTextBox;
        private readonly Button settingsButton;

        public ConsoleForm(IDalServices dalServices)
        {
            this.dalServices = dalServices;
            outputTextBox = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9f) };
            settingsButton = new Button { Text = "Configuración", Dock = DockStyle.Bottom, Enabled = false };
            // Each click opens a new modal settings form owned by this window, built with the same
            // DAL services.
            settingsButton.Click += (sender, e) => new UcfeSettingsForm(this.dalServices).ShowDialog(this);
            Controls.Add(outputTextBox);
            Controls.Add(settingsButton);
            Text = "uCFE Server";
            ClientSize = new Size(800, 500);
            OutputAreaTexbox = new TextBoxWriter(outputTextBox);
        }

        /// <summary>
        /// Writer whose text is appended to the output area, from any thread.
        /// </summary>
        public TextWriter OutputAreaTexbox { get; private set; }

        public void EnableUigButton()
        {
            settingsButton.Enabled = true;
        }

        private class TextBoxWriter : TextWriter
        {
            private readonly TextBox textBox;

            public TextBoxWriter(TextBox textBox)
            {
                this.textBox = textBox;
            }

            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }

            /// <summary>
            /// TextWriter overloads not overridden here end in Write(char), so each of their
            /// characters becomes its own append through the string overload.
            /// </summary>
            public override void Write(char value)
            {
                Write(value.ToString());
            }

            public override void Write(string value)
            {
                // Once the form is closed and the box disposed, output is dropped instead of
                // throwing.
                if (textBox.IsDisposed)
                    return;
                // From another thread, BeginInvoke queues the append on the UI thread without
                // blocking the writer. Queued appends run in the order they were written.
                if (textBox.InvokeRequired && textBox.IsHandleCreated)
                    textBox.BeginInvoke(new Action<string>(textBox.AppendText), value);
                else
                    textBox.AppendText(value);
            }
        }
    }
}
