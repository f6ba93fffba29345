/*
 * Holds the settings form's event handlers: they track unsaved edits, install and uninstall the
 * Windows service, and maintain a list view of POS terminals. The cancel button's Enabled state
 * serves as the dirty flag. EnableOkButton sets it, and the OK and Cancel paths and
 * ConfirmSaveChanges read it to decide whether to prompt. Adding, editing or removing a terminal
 * rebuilds libUcfeSettings.Terminals from the list view rows through SerializeTerminals.
 * Per-terminal overrides live separately in ConfiguracionesPosCfePersonalizadas, keyed by
 * BuildTerminalKey. Install and uninstall share the installer field and lock or unlock the
 * instance name box to match the service state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Drawing;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.Windows.Forms;
using BelreVex.Cfe.Common;
namespace CfeInbox
{
    partial class SettingsForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns whether closing may go ahead. With no pending edits, or when the user answers No
        /// to saving, the result is true. Only a Yes answer makes the result depend on
        /// ValidateSettings, so failed validation keeps the form open.
        /// </summary>
        private bool ConfirmSaveChanges()
        {
            if (cancelButton.Enabled)
                if (MessageBox.Show(
                        "La configuración no se ha guardado, ¿desea guardarla?",
                        "Guardar cambios", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    return ValidateSettings();
                }

            return true;
        }

        private void OkButtonClick(object sender, EventArgs e)
        {
            if (cancelButton.Enabled)
                if (!ConfirmSaveChanges())
                    return;

            // A false result from ConfirmSaveChanges returns before this point, so the form closes
            // with OK only after the edits were validated or the user chose not to save them.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InstallClick(object sender, EventArgs e)
        {
            try
            {
                // The name box is locked before installing because the service is registered under
                // that name. The catch block undoes each of these steps if installation throws.
                Cursor = Cursors.WaitCursor;
                installButton.Enabled = false;
                instanceNameBox.ReadOnly = true;
                instanceNameBox.BackColor = SystemColors.ButtonFace;
                EnsureProjectInstaller();
                installer.ServiceName = instanceNameBox.Text;
                // Install receives an empty state dictionary. If it throws, nothing below runs, so
                // the name is neither stored nor saved.
                installer.Install(new Hashtable());
                uninstallButton.Enabled = true;
                // The instance name is written to both the app config and the library settings,
                // and AppConfig.Guardar persists it, only after Install succeeded.
                AppConfig.Settings.ServiceInstanceName = instanceNameBox.Text;
                libUcfeSettings.ServiceInstanceName = instanceNameBox.Text;
                AppConfig.Guardar();
            }
            catch (Exception ex)
            {
                // The message joins the exception's text and its inner exception's text on
                // separate lines, going only one level deep.
                StringBuilder msg = new StringBuilder();
                msg.Append(ex.Message);
                if (ex.InnerException != null)
                {
                    msg.Append(Environment.NewLine);
                    msg.Append(ex.InnerException.Message);
                }
                DialogResult tmp = MessageBox.Show(msg.ToString(), "Error de instalación del servicio",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                installButton.Enabled = true;
                instanceNameBox.ReadOnly = false;
                instanceNameBox.BackColor = SystemColors.Window;
                // After a failure the installer field is dropped, so a later attempt does not
                // reuse this instance.
                installer = null;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void UninstallClick(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // The uninstall button is disabled before uninstalling. The catch block restores it
                // and keeps the name locked, because the service is still considered installed.
                uninstallButton.Enabled = false;
                EnsureProjectInstaller();
                installer.ServiceName = instanceNameBox.Text;
                // Uninstall receives null as the saved state. On success the name becomes editable
                // again and install is re-enabled, while uninstall stays disabled.
                installer.Uninstall(null);
                instanceNameBox.ReadOnly = false;
                instanceNameBox.BackColor = SystemColors.Window;
                installButton.Enabled = true;
            }
            catch (Exception ex)
            {
                StringBuilder msg = new StringBuilder();
                msg.Append(ex.Message);
                if (ex.InnerException != null)
                {
                    msg.Append(Environment.NewLine);
                    msg.Append(ex.InnerException.Message);
                }
                DialogResult tmp = MessageBox.Show(msg.ToString(), "Error de desinstalación del servicio",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                uninstallButton.Enabled = true;
                instanceNameBox.ReadOnly = true;
                instanceNameBox.BackColor = SystemColors.ButtonFace;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Asks for confirmation only when there are unsaved edits. Answering No keeps the form
        /// open; any other path closes it with Cancel.
        /// </summary>
        private void CancelClick(object sender, EventArgs e)
        {
            if (cancelButton.Enabled)
            {
                if (MessageBox.Show("Si no guarda la configuración, se perderán todos los cambios, ¿desea continuar?",
                        "Guardar cambios", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;
            }

            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Builds a new settings object and fills it with the current POS configuration obtained
        /// from libUcfeSettings. The terminal dialogs therefore receive this separate instance
        /// instead of libUcfeSettings itself.
        /// </summary>
        private Cylarix.LibUcfe.LibUcfeSettings CloneSettings()
        {
            var tmp = new Cylarix.LibUcfe.LibUcfeSettings();
            tmp.CopyFromPosCfe(libUcfeSettings.ObtenerConfiguracionPosCfe(), false);
            return tmp;
        }

        private void AddTerminalClick(object sender, EventArgs e)
        {
            var configuracionPosCfe = CloneSettings();
            // The second argument hands the dialog the form's current dirty state.
            using (var form = new PosConfigForm(configuracionPosCfe,
                       cancelButton.Enabled))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // Column order is commerce code, terminal code, user, masked password,
                    // printer, print format, copies, configuration origin. SerializeTerminals and
                    // EditSelectedTerminal read the row by these indexes.
                    var newItem = new ListViewItem(new string[]
                    {
                        form.CodigoComercio,
                        form.CodigoTerminal,
                        form.UsuarioBandejaWs,
                        string.IsNullOrEmpty(form.ClaveBandejaWs) ? string.Empty : "********",
                        form.Impresora,
                        form.FormatoImpresion,
                        form.Copias,
                        form.OrigenConfiguracionPosCfe
                    });
                    // The list view shows only asterisks, or nothing for an empty password. The
                    // actual password is kept in the Tag of column 3, which is where
                    // SerializeTerminals reads it.
                    newItem.SubItems[3].Tag = form.ClaveBandejaWs;
                    terminalsListView.Items.Add(newItem);
                    libUcfeSettings.Terminals = SerializeTerminals();
                    cancelButton.Enabled = true;
                    // The override is stored only when the dialog returned a non-empty one.
                    SavePersonalizedConfiguration(form.CodigoComercio, form.CodigoTerminal, form.ConfiguracionPosCfePersonalizada);
                }
            }
        }

        private void TerminalSelectionChanged(object sender, EventArgs e)
        {
            // RemoveTerminalClick takes SelectedItems[0] without checking, so it relies on this
            // button being disabled when nothing is selected.
            removeTerminalButton.Enabled = terminalsListView.SelectedItems.Count > 0;
            editTerminalButton.Enabled = terminalsListView.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Produces comma-separated records, each with nine pipe-separated fields: commerce,
        /// terminal, an empty field, user, password from the Tag, printer, format, origin, copies.
        /// Origin is written before copies, the reverse of the column order. Missing columns fall
        /// back to "DEFAULT" for origin, and copies fall back to "1" if a format exists, otherwise
        /// empty. For example, a row 100, 7, u, password p, LPT1, A4, 2, DEFAULT becomes
        /// "100|7||u|p|LPT1|A4|DEFAULT|2".
        /// </summary>
        private string SerializeTerminals()
        {
            var trminals = new StringBuilder();

            for (int i = 0; i < terminalsListView.Items.Count; i++)
            {
                // Commas go only between records, so the string has none at the end and is empty
                // when the list is empty.
                if (i > 0)
                    trminals.Append(",");
                var lvi = terminalsListView.Items[i];
                trminals.Append(terminalsListView.Items[i].Text);
                trminals.Append("|");
                trminals.Append(lvi.SubItems[1].Text);
                trminals.Append("|");
                trminals.Append(string.Empty);
                trminals.Append("|");
                trminals.Append(lvi.SubItems.Count > 2 ? lvi.SubItems[2].Text : string.Empty);
                trminals.Append("|");
                // Append(object) appends nothing for a null Tag, so a missing password leaves the
                // field empty.
                trminals.Append(lvi.SubItems.Count > 3 ? lvi.SubItems[3].Tag : string.Empty);
                trminals.Append("|");
                trminals.Append(lvi.SubItems.Count > 4 ? lvi.SubItems[4].Text : string.Empty);
                trminals.Append("|");
                trminals.Append(lvi.SubItems.Count > 5 ? lvi.SubItems[5].Text : string.Empty);
                trminals.Append("|");
                trminals.Append(lvi.SubItems.Count > 7 ? lvi.SubItems[7].Text : "DEFAULT");
                trminals.Append("|");
                trminals.Append(lvi.SubItems.Count > 6 ?
                    lvi.SubItems[6].Text : string.IsNullOrEmpty(lvi.SubItems[5].Text) ?
                        string.Empty : "1");
            }

            return trminals.ToString();
        }

        private void RemoveTerminalClick(object sender, EventArgs e)
        {
            // Removes the first selected row and then rebuilds the serialized terminal string from
            // the rows that remain.
            terminalsListView.Items.Remove(terminalsListView.SelectedItems[0]);
            libUcfeSettings.Terminals = SerializeTerminals();
            cancelButton.Enabled = true;
        }

        /// <summary>
        /// Sets the dirty flag unless loading is true, so change events raised while loading leave
        /// the form unmarked.
        /// </summary>
        public void EnableOkButton()
        {
            if (!loading)
                cancelButton.Enabled = true;
        }

        private void OnInboxOptionChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        /// <summary>
        /// Checking the box does not leave it checked. The box is reset to unchecked with this
        /// handler detached, and then the EnableFileInbox dialog opens for inboxNumber. If the
        /// dialog is cancelled, the box stays unchecked. Unchecking instead disables the file
        /// inbox, marks the form dirty and shows the note.
        /// </summary>
        private void FileInboxCheckedChanged(object sender, EventArgs e)
        {
            bool isChecked = enableLoggingCheck.Checked;

            if (isChecked)
            {
                // Detaching the handler stops the assignment below from raising CheckedChanged
                // back into this method.
                enableLoggingCheck.CheckedChanged -= FileInboxCheckedChanged;
                enableLoggingCheck.Checked = false;
                enableLoggingCheck.CheckedChanged += FileInboxCheckedChanged;

                var frm = new Cylarix.LibUcfe.Service.EnableFileInbox(inboxNumber);
                frm.StartPosition = FormStartPosition.CenterScreen;
                // Either dialog result leaves the box unchecked here. ResetFileInboxCheck is the
                // member that sets it checked without re-entering this handler.
                if (frm.ShowDialog(this) == DialogResult.Cancel)
                    return;
            }
            else
            {
                SetFileInboxEnabled(isChecked);
                EnableOkButton();
                noteLabel.Visible = true;
            }
        }

        /// <summary>
        /// Checks the box with the handler detached, so FileInboxCheckedChanged and its dialog are
        /// not triggered, and hides the note.
        /// </summary>
        public void ResetFileInboxCheck()
        {
            enableLoggingCheck.CheckedChanged -= FileInboxCheckedChanged;
            enableLoggingCheck.Checked = true;
            enableLoggingCheck.CheckedChanged += FileInboxCheckedChanged;
            noteLabel.Visible = false;
        }

        /// <summary>
        /// Like the other one-line change handlers in this file, its only effect is to mark the
        /// form dirty through EnableOkButton.
        /// </summary>
        private void OnPortChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnTimeoutChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnRetryCountChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnLogPathChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnBatchSizeChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnPollIntervalChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnSenderChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnReceiverChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnEncodingChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        /// <summary>
        /// Switches the SQL inbox controls to match the checkbox before marking the form dirty.
        /// </summary>
        private void SqlInboxCheckedChanged(object sender, EventArgs e)
        {
            SetSqlInboxEnabled(sqlInboxCheck.Checked);
            EnableOkButton();
        }

        /// <summary>
        /// The connection string is replaced only when the dialog is not cancelled and returns a
        /// non-empty string. Otherwise the setting and the dirty flag stay unchanged.
        /// </summary>
        private void EditConnectionStringClick(object sender, EventArgs e)
        {
            var frm = new DatabaseConnectionForm(new DatabaseHelper(), true, false);
            if (frm.ShowDialog() == DialogResult.Cancel)
                return;

            if (!string.IsNullOrEmpty(frm.ConnectionString))
            {
                libUcfeSettings.SqlInboxConnectionString = frm.ConnectionString;
                EnableOkButton();
            }
        }

        private void OnSchemaChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnTableChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnFolderChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        /// <summary>
        /// Switches the web-service inbox controls to match the checkbox, then marks the form
        /// dirty.
        /// </summary>
        private void WsInboxCheckedChanged(object sender, EventArgs e)
        {
            SetWsInboxEnabled(wsInboxCheck.Checked);
            EnableOkButton();
        }

        private void OnSuffixChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnPrefixChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        /// <summary>
        /// Switches the MySQL inbox controls to match the checkbox, then marks the form dirty.
        /// </summary>
        private void MySqlInboxCheckedChanged(object sender, EventArgs e)
        {
            SetMySqlInboxEnabled(mySqlInboxCheck.Checked);
            EnableOkButton();
        }

        private void OnTimeZoneChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnHostNameChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnUserNameChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnPasswordChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnDomainChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnCertificateChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        /// <summary>
        /// Inserts or updates the override for one terminal. An empty or null override returns at
        /// once, so an existing override for that terminal is kept, not cleared.
        /// </summary>
        private void SavePersonalizedConfiguration(
            string codigoComercio, string codigoTerminal, string configuracionPosCfePersonalizada)
        {
            if (string.IsNullOrEmpty(configuracionPosCfePersonalizada))
                return;

            var terminal = Cylarix.LibUcfe.LibUcfeSettings.BuildTerminalKey(codigoComercio, codigoTerminal);
            // With no array yet, the array is created holding just this entry.
            if (libUcfeSettings.ConfiguracionesPosCfePersonalizadas == null)
            {
                libUcfeSettings.ConfiguracionesPosCfePersonalizadas = new Cylarix.LibUcfe.ConfiguracionPosCfePersonalizada[]
                {
                    new Cylarix.LibUcfe.ConfiguracionPosCfePersonalizada
                    {
                        Terminal = terminal,
                        Configuracion = configuracionPosCfePersonalizada
                    }
                };
            }
            else
            {
                bool found = false;
                // The first entry with the same key gets its Configuracion replaced in place, and
                // the search stops there.
                foreach (var posCfePersonalizada in libUcfeSettings.ConfiguracionesPosCfePersonalizadas)
                    if (posCfePersonalizada.Terminal == terminal)
                    {
                        posCfePersonalizada.Configuracion = configuracionPosCfePersonalizada;
                        found = true;
                        break;
                    }

                if (!found)
                {
                    // With no matching key, the entry is appended by copying the array into a list
                    // and back. For example, two existing entries become an array of three.
                    var l = new List<Cylarix.LibUcfe.ConfiguracionPosCfePersonalizada>(
                        libUcfeSettings.ConfiguracionesPosCfePersonalizadas)
                    {
                        new Cylarix.LibUcfe.ConfiguracionPosCfePersonalizada { Terminal = terminal,
                                Configuracion = configuracionPosCfePersonalizada }
                    };
                    libUcfeSettings.ConfiguracionesPosCfePersonalizadas = l.ToArray();
                }
            }
        }

        /// <summary>
        /// Does nothing without a selection. Otherwise the dialog gets a copy of the global POS
        /// configuration, overlaid with the terminal's stored override when FindCustomPosCfe finds
        /// one.
        /// </summary>
        private void EditSelectedTerminal()
        {
            if (terminalsListView.SelectedItems.Count == 0)
                return;

            var item = terminalsListView.SelectedItems[0];
            var codigoTerminal = item.SubItems.Count > 0 ? item.SubItems[1].Text : string.Empty;

            var configuracionPosCfe = CloneSettings();

            var codigoComercio = item.Text;
            var configPosCfePersonalizada = libUcfeSettings.FindCustomPosCfe(codigoComercio,
                codigoTerminal);
            if (configPosCfePersonalizada != null)
                configuracionPosCfe.CopyFromPosCfe(configPosCfePersonalizada, true);

            var form = new PosConfigForm(
                configuracionPosCfe, cancelButton.Enabled)
            {
                Text = "Editar terminal"
            };
            try
            {
                // Missing columns default the same way SerializeTerminals does: origin becomes
                // "DEFAULT", and copies become "1" when a format is set, otherwise empty.
                var usuarioBandejaWs = item.SubItems.Count > 2 ? item.SubItems[2].Text : string.Empty;
                var claveBandejaWs = item.SubItems.Count > 3 ? (string)item.SubItems[3].Tag : string.Empty;
                var impresora = item.SubItems.Count > 4 ? item.SubItems[4].Text : string.Empty;
                var formatoImpresion = item.SubItems.Count > 5 ? item.SubItems[5].Text : string.Empty;
                var copias = item.SubItems.Count > 6 ?
                    item.SubItems[6].Text : !string.IsNullOrEmpty(formatoImpresion) ? "1" : string.Empty;
                var origenConfiguracionPosCfe = item.SubItems.Count > 7 ? item.SubItems[7].Text : "DEFAULT";
                form.LoadValues(codigoComercio, codigoTerminal, usuarioBandejaWs,
                    claveBandejaWs, impresora, formatoImpresion, copias, origenConfiguracionPosCfe);
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // Writes all eight columns by index, matching the eight-column rows
                    // AddTerminalClick creates, then reserializes the terminal list.
                    item.Text = form.CodigoComercio;
                    item.SubItems[1].Text = form.CodigoTerminal;
                    item.SubItems[2].Text = form.UsuarioBandejaWs;
                    item.SubItems[3].Text = string.IsNullOrEmpty(form.ClaveBandejaWs) ? string.Empty : "********";
                    item.SubItems[3].Tag = form.ClaveBandejaWs;
                    item.SubItems[4].Text = form.Impresora;
                    item.SubItems[5].Text = form.FormatoImpresion;
                    item.SubItems[6].Text = form.Copias;
                    item.SubItems[7].Text = form.OrigenConfiguracionPosCfe;
                    libUcfeSettings.Terminals = SerializeTerminals();
                    cancelButton.Enabled = true;
                    // The override is stored under the commerce and terminal codes the row has
                    // after the edit.
                    SavePersonalizedConfiguration(form.CodigoComercio, form.CodigoTerminal, form.ConfiguracionPosCfePersonalizada);
                }
            }
            finally
            {
                // The dialog is disposed even when ShowDialog or LoadValues throws.
                form.Dispose();
            }
        }

        /// <summary>
        /// Double-click or button handlers share EditSelectedTerminal, which does its own selection
        /// check.
        /// </summary>
        private void EditTerminalClick(object sender, EventArgs e)
        {
            EditSelectedTerminal();
        }

        private void OnUseProxyChanged(object sender, EventArgs e)
        {
            // The proxy controls follow the use-proxy checkbox, so every handler that may change it
            // refreshes them.
            SetProxyControlsEnabled(useProxyCheckBox.Checked);
            EnableOkButton();
        }

        private void OnProxyBypassLocalChanged(object sender, EventArgs e)
        {
            SetProxyControlsEnabled(useProxyCheckBox.Checked);
            EnableOkButton();
        }

        /// <summary>
        /// Also refreshes the proxy controls from the use-proxy checkbox before marking the form
        /// dirty.
        /// </summary>
        private void OnLogTargetChanged(object sender, EventArgs e)
        {
            SetProxyControlsEnabled(useProxyCheckBox.Checked);
            EnableOkButton();
        }

        private void OnQueueNameChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnRouteChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnFilterChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnMappingChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        /// <summary>
        /// Marks the form dirty through EnableOkButton, like the neighbouring handlers.
        /// </summary>
        private void OnEndpointChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnProxyChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnTokenChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnSecretChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        private void OnRetentionChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }

        /// <summary>
        /// Last of the plain change handlers; like the others, it only sets the dirty flag through
        /// EnableOkButton.
        /// </summary>
        private void OnAuditChanged(object sender, EventArgs e)
        {
            EnableOkButton();
        }
    }
}
