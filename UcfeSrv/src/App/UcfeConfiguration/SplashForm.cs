using System.Drawing;
using System.Windows.Forms;

namespace App.UcfeConfiguration
{
    /// <summary>
    /// Start-up window of the window mode: shows what the start is doing (<see cref="Caption"/>).
    /// </summary>
    internal class SplashForm : Form
    {
        private readonly Label captionLabel;

        public SplashForm()
        {
            captionLabel = new Label { Dock = DockStyle.Bottom, Height = 40, TextAlign = ContentAlignment.MiddleCenter };
            var titleLabel = new Label { Dock = DockStyle.Fill, Text = "uCFE Server", Font = new Font(FontFamily.GenericSansSerif, 20f), TextAlign = ContentAlignment.MiddleCenter };
            Controls.Add(titleLabel);
            Controls.Add(captionLabel);
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 180);
            Text = "uCFE Server";
        }

        public string Caption
        {
            get { return captionLabel.Text; }
            set { captionLabel.Text = value; }
        }

        /// <summary>
        /// The start works on the UI thread before any message loop runs; Mono paints a window only
        /// when its messages are pumped, so a refresh pumps them.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            Application.DoEvents();
        }
    }
}
