using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace CfeInbox
{
    internal partial class SettingsForm
    {
        // Controls that the other pieces name and SettingsForm.cs does not declare.
        private TextBox responseFolderTextBox;
        private TextBox userSendTimeoutTextBox;
        private TextBox printingDir1TextBox;
        private TextBox sqlInboxConnectionTextBox;
        private DateTimePicker untilTimePicker;
        private FolderBrowserDialog cd199658b476ca754afb6916d9aa7e081;
        private TextBox c6a228ba8b0e27ddf6fd6b533f61e7b52;
        private Button c7cf1e35e7bc69b06f5f8d439b1b5be38;
        private OpenFileDialog ccad38a6c6170ec859880ae0548f84e63;

        /// <summary>
        /// Runs a piece that shows a common dialog on a single-threaded apartment thread, as those
        /// dialogs need; an exception of the piece is thrown again here.
        /// </summary>
        internal static void RunDialog(Action action)
        {
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                action();
                return;
            }
            Exception error = null;
            var thread = new Thread(() => { try { action(); } catch (Exception ex) { error = ex; } });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
                throw error;
        }

        private void SetDepurationEnabled(bool enabled)
        {
            depurationCfeDaysTextBox.Enabled = enabled;
            depurationCfeFileWeeksTextBox.Enabled = enabled;
            depurationXmlDaysTextBox.Enabled = enabled;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private static TextBox NewTextBox(string name)
        {
            return new TextBox { Name = name };
        }

        private static CheckBox NewCheckBox(string name, string text)
        {
            return new CheckBox { Name = name, Text = text, AutoSize = true };
        }

        /// <summary>
        /// Adds a row to a tab: a caption on the left (none for a check box) and the field at its
        /// right. Text, check and choice changes mark the settings as changed unless the caller
        /// wires the field itself.
        /// </summary>
        private void Place(Control page, ref int top, string caption, Control field, int width = 260, bool wireChange = true)
        {
            int left = 16;
            if (caption != null)
            {
                page.Controls.Add(new Label { Text = caption, Location = new Point(16, top + 3), Size = new Size(250, 18) });
                left = 270;
            }
            field.Location = new Point(left, top);
            if (!(field is CheckBox))
                field.Size = new Size(width, 20);
            page.Controls.Add(field);
            top += 26;
            if (!wireChange)
                return;
            if (field is TextBox)
                field.TextChanged += OnInboxOptionChanged;
            else if (field is CheckBox)
                ((CheckBox)field).CheckedChanged += OnInboxOptionChanged;
            else if (field is ComboBox)
                ((ComboBox)field).SelectedIndexChanged += OnInboxOptionChanged;
            else if (field is DateTimePicker)
                ((DateTimePicker)field).ValueChanged += OnInboxOptionChanged;
        }

        private static Label NewNote(string name, string text, int top)
        {
            return new Label { Name = name, Text = text, Location = new Point(16, top), Size = new Size(700, 18), ForeColor = Color.DarkRed };
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            mainTabs = new TabControl { Name = "mainTabs", Location = new Point(8, 8), Size = new Size(744, 470) };
            serviceTab = new TabPage("Servicio") { Name = "serviceTab" };
            terminalsTab = new TabPage("Terminales") { Name = "terminalsTab" };
            ucfeTab = new TabPage("UCFE") { Name = "ucfeTab" };
            tcpFileInboxTab = new TabPage("Bandeja TCP y archivos") { Name = "tcpFileInboxTab" };
            sqlWsMySqlInboxTab = new TabPage("Bandejas SQL, WS y MySQL") { Name = "sqlWsMySqlInboxTab" };
            proxyTab = new TabPage("Proxy") { Name = "proxyTab" };
            printingTab = new TabPage("Impresión") { Name = "printingTab" };
            depurationTab = new TabPage("Depuración") { Name = "depurationTab" };
            caeRangesTab = new TabPage("Rangos CAE") { Name = "caeRangesTab" };
            certificateTab = new TabPage("Certificado") { Name = "certificateTab" };
            mainTabs.TabPages.AddRange(new[] { serviceTab, terminalsTab, ucfeTab, tcpFileInboxTab, sqlWsMySqlInboxTab, proxyTab, printingTab, depurationTab, caeRangesTab, certificateTab });
            SuspendLayout();
            int top;

            // Service instance
            top = 16;
            instanceNameBox = NewTextBox("instanceNameBox");
            instanceNameBox.ReadOnly = true;
            instanceNameBox.BackColor = SystemColors.ButtonFace;
            Place(serviceTab, ref top, "Nombre de la instancia del servicio:", instanceNameBox, 260, false);
            installButton = new Button { Name = "installButton", Text = "Instalar", Enabled = false, Location = new Point(270, top), Size = new Size(110, 23) };
            installButton.Click += InstallClick;
            uninstallButton = new Button { Name = "uninstallButton", Text = "Desinstalar", Enabled = false, Location = new Point(390, top), Size = new Size(110, 23) };
            uninstallButton.Click += UninstallClick;
            serviceTab.Controls.Add(installButton);
            serviceTab.Controls.Add(uninstallButton);
            top += 30;
            adminInstallNoteLabel = NewNote("adminInstallNoteLabel", "Se necesitan permisos de administrador para instalar o desinstalar el servicio.", top + 10);
            runAsAdminNoteLabel = NewNote("runAsAdminNoteLabel", "Ejecute el administrador de configuración como administrador.", top + 30);
            adminInstallNoteLabel.Visible = false;
            runAsAdminNoteLabel.Visible = false;
            serviceTab.Controls.Add(adminInstallNoteLabel);
            serviceTab.Controls.Add(runAsAdminNoteLabel);

            // Terminals
            terminalsListView = new ListView { Name = "terminalsListView", View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false, Location = new Point(8, 8), Size = new Size(720, 380) };
            branchColumn = new ColumnHeader { Text = "Comercio", Width = 100 };
            terminalColumn = new ColumnHeader { Text = "Terminal", Width = 90 };
            wsUserColumn = new ColumnHeader { Text = "Usuario WS", Width = 90 };
            wsPasswordColumn = new ColumnHeader { Text = "Clave WS", Width = 70 };
            printerColumn = new ColumnHeader { Text = "Impresora", Width = 110 };
            formatColumn = new ColumnHeader { Text = "Formato", Width = 60 };
            copiesColumn = new ColumnHeader { Text = "Copias", Width = 55 };
            configurationColumn = new ColumnHeader { Text = "Configuración", Width = 120 };
            terminalsListView.Columns.AddRange(new[] { branchColumn, terminalColumn, wsUserColumn, wsPasswordColumn, printerColumn, formatColumn, copiesColumn, configurationColumn });
            terminalsListView.SelectedIndexChanged += TerminalSelectionChanged;
            terminalsListView.DoubleClick += EditTerminalClick;
            addTerminalButton = new Button { Name = "addTerminalButton", Text = "Agregar", Location = new Point(8, 396), Size = new Size(100, 25) };
            addTerminalButton.Click += AddTerminalClick;
            editTerminalButton = new Button { Name = "editTerminalButton", Text = "Editar", Enabled = false, Location = new Point(114, 396), Size = new Size(100, 25) };
            editTerminalButton.Click += EditTerminalClick;
            removeTerminalButton = new Button { Name = "removeTerminalButton", Text = "Quitar", Enabled = false, Location = new Point(220, 396), Size = new Size(100, 25) };
            removeTerminalButton.Click += RemoveTerminalClick;
            terminalsTab.Controls.AddRange(new Control[] { terminalsListView, addTerminalButton, editTerminalButton, removeTerminalButton });

            // UCFE server
            top = 16;
            ucfeHostTextBox = NewTextBox("ucfeHostTextBox");
            Place(ucfeTab, ref top, "Host UCFE:", ucfeHostTextBox);
            ucfeHostIsWsInboxCheck = NewCheckBox("ucfeHostIsWsInboxCheck", "El host UCFE es una bandeja web service");
            Place(ucfeTab, ref top, null, ucfeHostIsWsInboxCheck);
            ucfePortTextBox = NewTextBox("ucfePortTextBox");
            Place(ucfeTab, ref top, "Puerto UCFE:", ucfePortTextBox, 80);
            workingFolderTextBox = NewTextBox("workingFolderTextBox");
            Place(ucfeTab, ref top, "Carpeta de trabajo:", workingFolderTextBox, 420);
            dgiPublicationUrlTextBox = NewTextBox("dgiPublicationUrlTextBox");
            Place(ucfeTab, ref top, "URL de publicación DGI:", dgiPublicationUrlTextBox, 420);
            statusReportIntervalTextBox = NewTextBox("statusReportIntervalTextBox");
            Place(ucfeTab, ref top, "Intervalo de envío de reportes de estado:", statusReportIntervalTextBox, 80);
            pendingCfeIntervalTextBox = NewTextBox("pendingCfeIntervalTextBox");
            Place(ucfeTab, ref top, "Reenvío de CFEs pendientes (páginas):", pendingCfeIntervalTextBox, 80);
            caeRangeCheckIntervalTextBox = NewTextBox("caeRangeCheckIntervalTextBox");
            Place(ucfeTab, ref top, "Revisión de rangos CAE (minutos):", caeRangeCheckIntervalTextBox, 80);
            userSendTimeoutTextBox = NewTextBox("userSendTimeoutTextBox");
            Place(ucfeTab, ref top, "Tiempo de inactividad de la sesión:", userSendTimeoutTextBox, 80);
            queueSendTimeoutTextBox = NewTextBox("queueSendTimeoutTextBox");
            Place(ucfeTab, ref top, "Tiempo entre envíos en lote:", queueSendTimeoutTextBox, 80);

            // TCP, file and Pos2000 inboxes
            top = 12;
            listeningPortTextBox = NewTextBox("listeningPortTextBox");
            Place(tcpFileInboxTab, ref top, "Puerto de escucha:", listeningPortTextBox, 80);
            listeningInterfaceTextBox = NewTextBox("listeningInterfaceTextBox");
            Place(tcpFileInboxTab, ref top, "Interfaz de escucha:", listeningInterfaceTextBox, 160);
            enableLoggingCheck = NewCheckBox("enableLoggingCheck", "Habilitar bandeja de archivos");
            enableLoggingCheck.CheckedChanged += FileInboxCheckedChanged;
            Place(tcpFileInboxTab, ref top, null, enableLoggingCheck, 0, false);
            noteLabel = new Label { Name = "noteLabel", Text = "(requiere clave de activación)", Location = new Point(270, enableLoggingCheck.Top + 3), AutoSize = true };
            tcpFileInboxTab.Controls.Add(noteLabel);
            fileInboxFolderTextBox = NewTextBox("fileInboxFolderTextBox");
            Place(tcpFileInboxTab, ref top, "Carpeta de la bandeja:", fileInboxFolderTextBox, 420);
            requestFolderTextBox = NewTextBox("requestFolderTextBox");
            Place(tcpFileInboxTab, ref top, "Carpeta de requerimientos:", requestFolderTextBox, 200);
            responseFolderTextBox = NewTextBox("responseFolderTextBox");
            Place(tcpFileInboxTab, ref top, "Carpeta de respuestas:", responseFolderTextBox, 200);
            temporaryFolderTextBox = NewTextBox("temporaryFolderTextBox");
            Place(tcpFileInboxTab, ref top, "Carpeta temporal:", temporaryFolderTextBox, 200);
            errorFolderTextBox = NewTextBox("errorFolderTextBox");
            Place(tcpFileInboxTab, ref top, "Carpeta de errores:", errorFolderTextBox, 200);
            requestWildcardTextBox = NewTextBox("requestWildcardTextBox");
            Place(tcpFileInboxTab, ref top, "Filtro de archivos:", requestWildcardTextBox, 120);
            fileInboxTxtCheck = NewCheckBox("fileInboxTxtCheck", "CFE entrante en formato TXT");
            Place(tcpFileInboxTab, ref top, null, fileInboxTxtCheck);
            fileInboxPassthroughCheck = NewCheckBox("fileInboxPassthroughCheck", "Pasar el CFE sin procesar (passthrough)");
            Place(tcpFileInboxTab, ref top, null, fileInboxPassthroughCheck);
            pos2000ListeningPortTextBox = NewTextBox("pos2000ListeningPortTextBox");
            Place(tcpFileInboxTab, ref top, "Puerto de escucha Pos2000:", pos2000ListeningPortTextBox, 80);
            pos2000ListeningInterfaceTextBox = NewTextBox("pos2000ListeningInterfaceTextBox");
            Place(tcpFileInboxTab, ref top, "Interfaz de escucha Pos2000:", pos2000ListeningInterfaceTextBox, 160);

            // SQL Server, web-service and MySQL inboxes
            top = 12;
            sqlInboxCheck = NewCheckBox("sqlInboxCheck", "Habilitar bandeja SQL Server");
            sqlInboxCheck.CheckedChanged += SqlInboxCheckedChanged;
            Place(sqlWsMySqlInboxTab, ref top, null, sqlInboxCheck, 0, false);
            sqlInboxConnectionTextBox = NewTextBox("sqlInboxConnectionTextBox");
            sqlInboxConnectionTextBox.ReadOnly = true;
            Place(sqlWsMySqlInboxTab, ref top, "Cadena de conexión SQL Server:", sqlInboxConnectionTextBox, 380, false);
            testConnectionButton = new Button { Name = "testConnectionButton", Text = "...", Location = new Point(656, sqlInboxConnectionTextBox.Top - 1), Size = new Size(30, 22) };
            testConnectionButton.Click += EditConnectionStringClick;
            sqlWsMySqlInboxTab.Controls.Add(testConnectionButton);
            sqlInboxPollTextBox = NewTextBox("sqlInboxPollTextBox");
            Place(sqlWsMySqlInboxTab, ref top, "Lectura de la base cada (ms):", sqlInboxPollTextBox, 80);
            sqlInboxTxtCheck = NewCheckBox("sqlInboxTxtCheck", "CFE entrante en formato TXT");
            Place(sqlWsMySqlInboxTab, ref top, null, sqlInboxTxtCheck);
            sqlInboxPassthroughCheck = NewCheckBox("sqlInboxPassthroughCheck", "Pasar el CFE sin procesar (passthrough)");
            Place(sqlWsMySqlInboxTab, ref top, null, sqlInboxPassthroughCheck);
            wsInboxCheck = NewCheckBox("wsInboxCheck", "Habilitar bandeja web service");
            wsInboxCheck.CheckedChanged += WsInboxCheckedChanged;
            Place(sqlWsMySqlInboxTab, ref top, null, wsInboxCheck, 0, false);
            wsInboxUrlTextBox = NewTextBox("wsInboxUrlTextBox");
            Place(sqlWsMySqlInboxTab, ref top, "URL de la bandeja web service:", wsInboxUrlTextBox, 380);
            wsInboxTxtCheck = NewCheckBox("wsInboxTxtCheck", "CFE entrante en formato TXT");
            Place(sqlWsMySqlInboxTab, ref top, null, wsInboxTxtCheck);
            wsInboxPassthroughCheck = NewCheckBox("wsInboxPassthroughCheck", "Pasar el CFE sin procesar (passthrough)");
            Place(sqlWsMySqlInboxTab, ref top, null, wsInboxPassthroughCheck);
            wsInboxLtGtCheck = NewCheckBox("wsInboxLtGtCheck", "Compatibilidad con < y >");
            Place(sqlWsMySqlInboxTab, ref top, null, wsInboxLtGtCheck);
            mySqlInboxCheck = NewCheckBox("mySqlInboxCheck", "Habilitar bandeja MySQL");
            mySqlInboxCheck.CheckedChanged += MySqlInboxCheckedChanged;
            Place(sqlWsMySqlInboxTab, ref top, null, mySqlInboxCheck, 0, false);
            mySqlInboxConnectionTextBox = NewTextBox("mySqlInboxConnectionTextBox");
            Place(sqlWsMySqlInboxTab, ref top, "Cadena de conexión MySQL:", mySqlInboxConnectionTextBox, 380);
            mySqlInboxPollTextBox = NewTextBox("mySqlInboxPollTextBox");
            Place(sqlWsMySqlInboxTab, ref top, "Lectura de la base cada (ms):", mySqlInboxPollTextBox, 80);
            mySqlInboxTxtCheck = NewCheckBox("mySqlInboxTxtCheck", "CFE entrante en formato TXT");
            Place(sqlWsMySqlInboxTab, ref top, null, mySqlInboxTxtCheck);
            mySqlInboxPassthroughCheck = NewCheckBox("mySqlInboxPassthroughCheck", "Pasar el CFE sin procesar (passthrough)");
            Place(sqlWsMySqlInboxTab, ref top, null, mySqlInboxPassthroughCheck);

            // Proxy
            top = 16;
            useProxyCheckBox = NewCheckBox("useProxyCheckBox", "Usar proxy");
            useProxyCheckBox.CheckedChanged += OnUseProxyChanged;
            Place(proxyTab, ref top, null, useProxyCheckBox, 0, false);
            proxyUriTextBox = NewTextBox("proxyUriTextBox");
            Place(proxyTab, ref top, "Dirección del proxy:", proxyUriTextBox, 380);
            proxyUserTextBox = NewTextBox("proxyUserTextBox");
            Place(proxyTab, ref top, "Usuario:", proxyUserTextBox, 200);
            proxyPasswordTextBox = NewTextBox("proxyPasswordTextBox");
            proxyPasswordTextBox.UseSystemPasswordChar = true;
            Place(proxyTab, ref top, "Clave:", proxyPasswordTextBox, 200);
            proxyBypassLocalCheckBox = NewCheckBox("proxyBypassLocalCheckBox", "No usar proxy para direcciones locales");
            proxyBypassLocalCheckBox.CheckedChanged += OnProxyBypassLocalChanged;
            Place(proxyTab, ref top, null, proxyBypassLocalCheckBox, 0, false);

            // Printing
            top = 16;
            acceptLicenseCheck = NewCheckBox("acceptLicenseCheck", "Habilitar impresión");
            Place(printingTab, ref top, null, acceptLicenseCheck);
            printingDir1TextBox = NewTextBox("printingDir1TextBox");
            Place(printingTab, ref top, "Carpeta del servicio de impresión 1:", printingDir1TextBox, 420);
            versionTextBox = NewTextBox("versionTextBox");
            Place(printingTab, ref top, "Carpeta del servicio de impresión 2:", versionTextBox, 420);
            qrImageFormatCombo = new ComboBox { Name = "qrImageFormatCombo", DropDownStyle = ComboBoxStyle.DropDownList };
            qrImageFormatCombo.Items.AddRange(new object[] { "BMP", "JPEG", "PNG", "GIF", "TIFF", "WMF", "No generar" });
            Place(printingTab, ref top, "Formato de la imagen QR:", qrImageFormatCombo, 160);
            printingTimeoutTextBox = NewTextBox("printingTimeoutTextBox");
            Place(printingTab, ref top, "Tiempo de espera de la impresión:", printingTimeoutTextBox, 80);
            copyrightLabel = NewNote("copyrightLabel", "Se necesitan permisos de administrador para configurar la impresión.", top + 10);
            copyrightLabel.Visible = false;
            printingTab.Controls.Add(copyrightLabel);

            // Purging, logs and update window
            top = 16;
            depurationCheck = NewCheckBox("depurationCheck", "Habilitar depuración");
            depurationCheck.CheckedChanged += OnRetentionChanged;
            Place(depurationTab, ref top, null, depurationCheck, 0, false);
            depurationCfeDaysTextBox = NewTextBox("depurationCfeDaysTextBox");
            Place(depurationTab, ref top, "Días para borrar CFEs:", depurationCfeDaysTextBox, 80);
            depurationCfeFileWeeksTextBox = NewTextBox("depurationCfeFileWeeksTextBox");
            Place(depurationTab, ref top, "Días para borrar en carpetas temporales:", depurationCfeFileWeeksTextBox, 80);
            depurationXmlDaysTextBox = NewTextBox("depurationXmlDaysTextBox");
            Place(depurationTab, ref top, "Días para borrar XMLs:", depurationXmlDaysTextBox, 80);
            maxLogsTextBox = NewTextBox("maxLogsTextBox");
            Place(depurationTab, ref top, "Cantidad máxima de archivos de log:", maxLogsTextBox, 80);
            sizeLogsTextBox = NewTextBox("sizeLogsTextBox");
            Place(depurationTab, ref top, "Tamaño máximo de los archivos de log:", sizeLogsTextBox, 80);
            fromTimePicker = new DateTimePicker { Name = "fromTimePicker", Format = DateTimePickerFormat.Custom, CustomFormat = "HH:mm", ShowUpDown = true };
            Place(depurationTab, ref top, "Actualizaciones desde la hora:", fromTimePicker, 80);
            untilTimePicker = new DateTimePicker { Name = "untilTimePicker", Format = DateTimePickerFormat.Custom, CustomFormat = "HH:mm", ShowUpDown = true };
            Place(depurationTab, ref top, "Actualizaciones hasta la hora:", untilTimePicker, 80);

            // CAE ranges and certificate panels
            caeRangesPanel = new ReserveRangePanel { Name = "caeRangesPanel", Location = new Point(4, 4), Size = new Size(728, 430) };
            caeRangesPanel.ValueChanged += OnRetentionChanged;
            caeRangesTab.Controls.Add(caeRangesPanel);
            certificateSelector = new CertificateSelector { Name = "certificateSelector", Location = new Point(4, 4), Size = new Size(728, 430) };
            certificateSelector.Changed += OnCertificateChanged;
            certificateTab.Controls.Add(certificateSelector);

            // Loading a saved configuration or format
            cd199658b476ca754afb6916d9aa7e081 = new FolderBrowserDialog();
            c6a228ba8b0e27ddf6fd6b533f61e7b52 = NewTextBox("c6a228ba8b0e27ddf6fd6b533f61e7b52");
            c7cf1e35e7bc69b06f5f8d439b1b5be38 = new Button { Name = "c7cf1e35e7bc69b06f5f8d439b1b5be38", Enabled = false };
            ccad38a6c6170ec859880ae0548f84e63 = new OpenFileDialog { Filter = "XML (*.xml)|*.xml" };

            okButton = new Button { Name = "okButton", Text = "Aceptar", Location = new Point(434, 488), Size = new Size(100, 27) };
            okButton.Click += OkButtonClick;
            saveButton = new Button { Name = "saveButton", Text = "Guardar", Location = new Point(542, 488), Size = new Size(100, 27) };
            saveButton.Click += OnSaveClick;
            cancelButton = new Button { Name = "cancelButton", Text = "Cancelar", Enabled = false, Location = new Point(650, 488), Size = new Size(100, 27) };
            cancelButton.Click += CancelClick;

            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(760, 524);
            Controls.Add(mainTabs);
            Controls.Add(okButton);
            Controls.Add(saveButton);
            Controls.Add(cancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            Name = "SettingsForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "LibUcfeService - Configuración";
            Load += LoadSettings;
            Shown += CheckPasswordAndNotify;
            ResumeLayout(false);
        }
    }
}
