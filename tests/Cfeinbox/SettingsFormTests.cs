/*
 * Drives the settings window of the LibUcfeService assembly through reflection. Each test writes a
 * LibUcfeSettings file into a new temporary folder, and InWindow points UCFE_DATA at that folder
 * and shows the window on its own STA thread. The steps passed in then fill controls and press
 * buttons. Click records and closes each message box a button brings up, so a test can assert on
 * the refusal text, or take an empty list as a save that showed nothing. Read deserializes the
 * same file afterwards to check what the window wrote, and exceptions on the window thread are
 * carried back and fail the test once that thread has ended.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Cylarix.LibUcfe;
using Xunit;

namespace UcfeSuite.Tests.Cfeinbox
{
    /// <summary>
    /// The settings window of LibUcfeService (`/s`), opened in this process on its settings file
    /// (UCFE_DATA): the message boxes it shows are read and closed as a user would.
    /// </summary>
    public class SettingsFormTests
    {
        /// <summary>
        /// Loaded by name once, when the class is first used; the window, its database helper and
        /// the static config class are all reached from it by full type name.
        /// </summary>
        private static readonly Assembly Service = Assembly.Load("LibUcfeService");

        /// <summary>
        /// Reads back the file InWindow writes, so both must use the same file name in the same
        /// folder.
        /// </summary>
        private static LibUcfeSettings Read(string carpeta)
        {
            using (var stream = File.OpenRead(Path.Combine(carpeta, "LibUcfeSettings.config")))
                return (LibUcfeSettings)new XmlSerializer(typeof(LibUcfeSettings)).Deserialize(stream);
        }

        /// <summary>Clicks the control and returns the texts of the message boxes the click shows.</summary>
        private static List<string> Click(Form form, string button)
        {
            var messages = new List<string>();
            // The timer ticks on this thread, so it only runs while a modal box pumps messages; a
            // click that shows no box returns before any tick, and disposing the timer at the end
            // of the using stops it, leaving the list empty.
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    // Every open form other than the settings window is taken as a box the click
                    // brought up; ToList takes a copy so that closing forms cannot change the
                    // collection being walked.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                    {
                        // The recorded text is the box's title, a colon, then the values of its
                        // private string fields joined by spaces, which is why the tests match
                        // messages with Contains rather than equality.
                        messages.Add(box.Text + ": " + string.Join(" ", box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                            .Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(box))));
                        // Closing the box ends its modal loop so PerformClick can return; a box
                        // left open would hold the thread until the 60-second join in InWindow
                        // fails.
                        box.Close();
                    }
                };
                timer.Start();
                ((Button)form.Controls.Find(button, true)[0]).PerformClick();
            }
            return messages;
        }

        private static void Set(Form form, string control, string text)
        {
            // Find searches nested containers too; a name that matches nothing throws at the
            // index.
            form.Controls.Find(control, true)[0].Text = text;
        }

        /// <summary>Opens the window on these settings, as `/s` does, and runs the steps given on it.</summary>
        private static void InWindow(string carpeta, LibUcfeSettings settings, Action<Form> steps)
        {
            // The settings are written before the window thread starts, under the file name Read
            // expects.
            Directory.CreateDirectory(carpeta);
            using (var stream = File.Create(Path.Combine(carpeta, "LibUcfeSettings.config")))
                new XmlSerializer(typeof(LibUcfeSettings)).Serialize(stream, settings);

            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    Environment.SetEnvironmentVariable("UCFE_DATA", carpeta);
                    // Settings is a static property, so a value set while an earlier test ran
                    // would still be there; it is cleared only after UCFE_DATA points at this
                    // test's folder.
                    Service.GetType("CfeInbox.AppConfig").GetProperty("Settings").SetValue(null, null);
                    // The window's constructor takes the helper; both are created with non-public
                    // constructors allowed.
                    var helper = Activator.CreateInstance(Service.GetType("CfeInbox.DatabaseHelper"), true);
                    using (var form = (Form)Activator.CreateInstance(Service.GetType("CfeInbox.SettingsForm"),
                               BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { helper }, null))
                    {
                        // An exception in a handler of the window would otherwise close it unseen.
                        Application.ThreadException += (o, e) => error = e.Exception;
                        form.Show();
                        // DoEvents handles the messages queued by Show before the steps read or
                        // change any control.
                        Application.DoEvents();
                        // Steps run on the window thread, so values they capture, such as refused
                        // or visible, are read by the test only after Join.
                        steps(form);
                        form.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including an Assert that fails inside the steps, is kept here
                    // and reported after Join instead of ending this thread unseen.
                    error = ex;
                }
            });
            // Windows Forms requires its controls to live on a single-threaded apartment thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Join returns false after 60000 ms, 60 seconds, when the thread is still held, for
            // instance by a box nobody closed.
            Assert.True(thread.Join(60000), "the settings window did not close");
            Assert.True(error == null, error?.ToString());
        }

        [Fact]
        public void SettingsWindowOpensWhenItsDatabaseCannotAnswer()
        {
            // Each test gets a folder of its own, named with the Guid as 32 hex digits and no
            // dashes; it is deleted only after every assertion has passed.
            string carpeta = Path.Combine(Path.GetTempPath(), "cfeinbox-settings-" + Guid.NewGuid().ToString("N"));
            bool visible = false;
            // Only the connection string and instance name are set; the test requires no more than
            // that the window was shown.
            InWindow(carpeta, new LibUcfeSettings { ConnectionString = "Server=127.0.0.1", ServiceInstanceName = "LibUcfeServiceTest" }, form => visible = form.Visible);
            Assert.True(visible);
            Directory.Delete(carpeta, true);
        }

        [Fact]
        public void SettingsWindowRefusesAnEmptyUcfeHostAndSavesAChangedOne()
        {
            string carpeta = Path.Combine(Path.GetTempPath(), "cfeinbox-settings-" + Guid.NewGuid().ToString("N"));
            var settings = new LibUcfeSettings { Terminals = "S1:T1", HostUcfe = "ucfe.antes", PuertoUcfe = 7001, ListeningPort = 7002, ServiceInstanceName = "LibUcfeServiceTest" };
            List<string> refused = null, saved = null;
            string hostAfterRefusal = null;
            InWindow(carpeta, settings, form =>
            {
                Assert.Equal("ucfe.antes", form.Controls.Find("ucfeHostTextBox", true)[0].Text);
                // A single space is expected to be refused in the same way as an empty host.
                Set(form, "ucfeHostTextBox", " ");
                refused = Click(form, "saveButton");
                // Read between the two clicks: after the refusal the file must still hold the old
                // host.
                hostAfterRefusal = Read(carpeta).HostUcfe;
                Set(form, "ucfeHostTextBox", "ucfe.despues");
                saved = Click(form, "saveButton");
            });

            Assert.Contains(refused, m => m.Contains("Falta ingresar UCFE HOST"));
            Assert.Equal("ucfe.antes", hostAfterRefusal);
            // An empty list after the second click means that save showed no box at all.
            Assert.Empty(saved);
            var written = Read(carpeta);
            Assert.Equal("ucfe.despues", written.HostUcfe);
            // The port was never touched in the window and must come through the save unchanged.
            Assert.Equal(7001, written.PuertoUcfe);
            Directory.Delete(carpeta, true);
        }

        [Fact]
        public void SettingsWindowRefusesAStoreCertificateModeWithNoCertificateChosen()
        {
            string carpeta = Path.Combine(Path.GetTempPath(), "cfeinbox-settings-" + Guid.NewGuid().ToString("N"));
            var settings = new LibUcfeSettings { Terminals = "S1:T1", HostUcfe = "ucfe.antes", PuertoUcfe = 7001, ListeningPort = 7002, ServiceInstanceName = "LibUcfeServiceTest" };
            List<string> refused = null;
            InWindow(carpeta, settings, form =>
            {
                ((RadioButton)form.Controls.Find("rbUsarCertificadoWindowsCertCertAc", true)[0]).Checked = true;
                ((ComboBox)form.Controls.Find("cbMarcaCertCertAc", true)[0]).SelectedIndex = 0;
                // With the store mode on and index 0 picked in the brand list, no certificate has
                // been chosen, so saving is expected to be refused.
                refused = Click(form, "saveButton");
            });

            Assert.Contains(refused, m => m.Contains("no se seleccionó ningún certificado"));
            Directory.Delete(carpeta, true);
        }

        [Fact]
        public void SettingsWindowSavesTheProxyEntered()
        {
            string carpeta = Path.Combine(Path.GetTempPath(), "cfeinbox-settings-" + Guid.NewGuid().ToString("N"));
            var settings = new LibUcfeSettings { Terminals = "S1:T1", HostUcfe = "ucfe.antes", PuertoUcfe = 7001, ListeningPort = 7002, ServiceInstanceName = "LibUcfeServiceTest" };
            List<string> saved = null;
            InWindow(carpeta, settings, form =>
            {
                ((CheckBox)form.Controls.Find("useProxyCheckBox", true)[0]).Checked = true;
                Set(form, "proxyUriTextBox", "http://proxy.local:3128");
                Set(form, "proxyUserTextBox", "usuario.proxy");
                saved = Click(form, "saveButton");
            });

            // Saving with the proxy on must show no box, and the file must then hold the flag,
            // address and user that were entered.
            Assert.Empty(saved);
            var written = Read(carpeta);
            Assert.True(written.UseProxy);
            Assert.Equal("http://proxy.local:3128", written.ProxyGlobalUri);
            Assert.Equal("usuario.proxy", written.ProxyGlobalUser);
            Directory.Delete(carpeta, true);
        }
    }
}
