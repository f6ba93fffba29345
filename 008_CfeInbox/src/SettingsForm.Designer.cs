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
            reportPathTextBox.Enabled = enabled;
            reportNameTextBox.Enabled = enabled;
            reportFormatTextBox.Enabled = enabled;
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
            generalTab = new TabPage("Servicio") { Name = "generalTab" };
            logTab = new TabPage("Terminales") { Name = "logTab" };
            networkTab = new TabPage("UCFE") { Name = "networkTab" };
            pathsTab = new TabPage("Bandeja TCP y archivos") { Name = "pathsTab" };
            loggingTab = new TabPage("Bandejas SQL, WS y MySQL") { Name = "loggingTab" };
            securityTab = new TabPage("Proxy") { Name = "securityTab" };
            displayTab = new TabPage("Impresión") { Name = "displayTab" };
            advancedTab = new TabPage("Depuración") { Name = "advancedTab" };
            reportsTab = new TabPage("Rangos CAE") { Name = "reportsTab" };
            extraTab = new TabPage("Certificado") { Name = "extraTab" };
            mainTabs.TabPages.AddRange(new[] { generalTab, logTab, networkTab, pathsTab, loggingTab, securityTab, displayTab, advancedTab, reportsTab, extraTab });
            SuspendLayout();
            int top;

            // Service instance
            top = 16;
            instanceNameBox = NewTextBox("instanceNameBox");
            instanceNameBox.ReadOnly = true;
            instanceNameBox.BackColor = SystemColors.ButtonFace;
            Place(generalTab, ref top, "Nombre de la instancia del servicio:", instanceNameBox, 260, false);
            browseButton = new Button { Name = "browseButton", Text = "Instalar", Enabled = false, Location = new Point(270, top), Size = new Size(110, 23) };
            browseButton.Click += InstallClick;
            resetButton = new Button { Name = "resetButton", Text = "Desinstalar", Enabled = false, Location = new Point(390, top), Size = new Size(110, 23) };
            resetButton.Click += UninstallClick;
            generalTab.Controls.Add(browseButton);
            generalTab.Controls.Add(resetButton);
            top += 30;
            portLabel = NewNote("portLabel", "Se necesitan permisos de administrador para instalar o desinstalar el servicio.", top + 10);
            pathLabel = NewNote("pathLabel", "Ejecute el administrador de configuración como administrador.", top + 30);
            portLabel.Visible = false;
            pathLabel.Visible = false;
            generalTab.Controls.Add(portLabel);
            generalTab.Controls.Add(pathLabel);

            // Terminals
            logListView = new ListView { Name = "logListView", View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false, Location = new Point(8, 8), Size = new Size(720, 380) };
            idColumn = new ColumnHeader { Text = "Comercio", Width = 100 };
            timeColumn = new ColumnHeader { Text = "Terminal", Width = 90 };
            levelColumn = new ColumnHeader { Text = "Usuario WS", Width = 90 };
            sourceColumn = new ColumnHeader { Text = "Clave WS", Width = 70 };
            messageColumn = new ColumnHeader { Text = "Impresora", Width = 110 };
            codeColumn = new ColumnHeader { Text = "Formato", Width = 60 };
            detailColumn = new ColumnHeader { Text = "Copias", Width = 55 };
            statusColumn = new ColumnHeader { Text = "Configuración", Width = 120 };
            logListView.Columns.AddRange(new[] { idColumn, timeColumn, levelColumn, sourceColumn, messageColumn, codeColumn, detailColumn, statusColumn });
            logListView.SelectedIndexChanged += TerminalSelectionChanged;
            logListView.DoubleClick += EditTerminalClick;
            importButton = new Button { Name = "importButton", Text = "Agregar", Location = new Point(8, 396), Size = new Size(100, 25) };
            importButton.Click += AddTerminalClick;
            editButton = new Button { Name = "editButton", Text = "Editar", Enabled = false, Location = new Point(114, 396), Size = new Size(100, 25) };
            editButton.Click += EditTerminalClick;
            clearLogButton = new Button { Name = "clearLogButton", Text = "Quitar", Enabled = false, Location = new Point(220, 396), Size = new Size(100, 25) };
            clearLogButton.Click += RemoveTerminalClick;
            logTab.Controls.AddRange(new Control[] { logListView, importButton, editButton, clearLogButton });

            // UCFE server
            top = 16;
            bufferTextBox = NewTextBox("bufferTextBox");
            Place(networkTab, ref top, "Host UCFE:", bufferTextBox);
            showDebugCheck = NewCheckBox("showDebugCheck", "El host UCFE es una bandeja web service");
            Place(networkTab, ref top, null, showDebugCheck);
            tagTextBox = NewTextBox("tagTextBox");
            Place(networkTab, ref top, "Puerto UCFE:", tagTextBox, 80);
            sourceTextBox = NewTextBox("sourceTextBox");
            Place(networkTab, ref top, "Carpeta de trabajo:", sourceTextBox, 420);
            importPathTextBox = NewTextBox("importPathTextBox");
            Place(networkTab, ref top, "URL de publicación DGI:", importPathTextBox, 420);
            exportPathTextBox = NewTextBox("exportPathTextBox");
            Place(networkTab, ref top, "Intervalo de envío de reportes de estado:", exportPathTextBox, 80);
            logPathTextBox = NewTextBox("logPathTextBox");
            Place(networkTab, ref top, "Reenvío de CFEs pendientes (páginas):", logPathTextBox, 80);
            maxLinesTextBox = NewTextBox("maxLinesTextBox");
            Place(networkTab, ref top, "Revisión de rangos CAE (minutos):", maxLinesTextBox, 80);
            userSendTimeoutTextBox = NewTextBox("userSendTimeoutTextBox");
            Place(networkTab, ref top, "Tiempo de inactividad de la sesión:", userSendTimeoutTextBox, 80);
            filterTextBox = NewTextBox("filterTextBox");
            Place(networkTab, ref top, "Tiempo entre envíos en lote:", filterTextBox, 80);

            // TCP, file and Pos2000 inboxes
            top = 12;
            cacheDirTextBox = NewTextBox("cacheDirTextBox");
            Place(pathsTab, ref top, "Puerto de escucha:", cacheDirTextBox, 80);
            cacheSizeTextBox = NewTextBox("cacheSizeTextBox");
            Place(pathsTab, ref top, "Interfaz de escucha:", cacheSizeTextBox, 160);
            enableLoggingCheck = NewCheckBox("enableLoggingCheck", "Habilitar bandeja de archivos");
            enableLoggingCheck.CheckedChanged += FileInboxCheckedChanged;
            Place(pathsTab, ref top, null, enableLoggingCheck, 0, false);
            noteLabel = new Label { Name = "noteLabel", Text = "(requiere clave de activación)", Location = new Point(270, enableLoggingCheck.Top + 3), AutoSize = true };
            pathsTab.Controls.Add(noteLabel);
            hostTextBox = NewTextBox("hostTextBox");
            Place(pathsTab, ref top, "Carpeta de la bandeja:", hostTextBox, 420);
            portTextBox = NewTextBox("portTextBox");
            Place(pathsTab, ref top, "Carpeta de requerimientos:", portTextBox, 200);
            responseFolderTextBox = NewTextBox("responseFolderTextBox");
            Place(pathsTab, ref top, "Carpeta de respuestas:", responseFolderTextBox, 200);
            retryTextBox = NewTextBox("retryTextBox");
            Place(pathsTab, ref top, "Carpeta temporal:", retryTextBox, 200);
            userTextBox = NewTextBox("userTextBox");
            Place(pathsTab, ref top, "Carpeta de errores:", userTextBox, 200);
            timeoutTextBox = NewTextBox("timeoutTextBox");
            Place(pathsTab, ref top, "Filtro de archivos:", timeoutTextBox, 120);
            useSslCheck = NewCheckBox("useSslCheck", "CFE entrante en formato TXT");
            Place(pathsTab, ref top, null, useSslCheck);
            useProxyCheck = NewCheckBox("useProxyCheck", "Pasar el CFE sin procesar (passthrough)");
            Place(pathsTab, ref top, null, useProxyCheck);
            themeTextBox = NewTextBox("themeTextBox");
            Place(pathsTab, ref top, "Puerto de escucha Pos2000:", themeTextBox, 80);
            fontTextBox = NewTextBox("fontTextBox");
            Place(pathsTab, ref top, "Interfaz de escucha Pos2000:", fontTextBox, 160);

            // SQL Server, web-service and MySQL inboxes
            top = 12;
            traceCheckBox = NewCheckBox("traceCheckBox", "Habilitar bandeja SQL Server");
            traceCheckBox.CheckedChanged += OptionCheckedChanged;
            Place(loggingTab, ref top, null, traceCheckBox, 0, false);
            sqlInboxConnectionTextBox = NewTextBox("sqlInboxConnectionTextBox");
            sqlInboxConnectionTextBox.ReadOnly = true;
            Place(loggingTab, ref top, "Cadena de conexión SQL Server:", sqlInboxConnectionTextBox, 380, false);
            testConnectionButton = new Button { Name = "testConnectionButton", Text = "...", Location = new Point(656, sqlInboxConnectionTextBox.Top - 1), Size = new Size(30, 22) };
            testConnectionButton.Click += EditConnectionStringClick;
            loggingTab.Controls.Add(testConnectionButton);
            proxyTextBox = NewTextBox("proxyTextBox");
            Place(loggingTab, ref top, "Lectura de la base cada (ms):", proxyTextBox, 80);
            keepAliveCheck = NewCheckBox("keepAliveCheck", "CFE entrante en formato TXT");
            Place(loggingTab, ref top, null, keepAliveCheck);
            proxyAuthCheck = NewCheckBox("proxyAuthCheck", "Pasar el CFE sin procesar (passthrough)");
            Place(loggingTab, ref top, null, proxyAuthCheck);
            encryptCheck = NewCheckBox("encryptCheck", "Habilitar bandeja web service");
            encryptCheck.CheckedChanged += VerboseCheckedChanged;
            Place(loggingTab, ref top, null, encryptCheck, 0, false);
            certPathTextBox = NewTextBox("certPathTextBox");
            Place(loggingTab, ref top, "URL de la bandeja web service:", certPathTextBox, 380);
            requireAuthCheck = NewCheckBox("requireAuthCheck", "CFE entrante en formato TXT");
            Place(loggingTab, ref top, null, requireAuthCheck);
            runOnStartCheck = NewCheckBox("runOnStartCheck", "Pasar el CFE sin procesar (passthrough)");
            Place(loggingTab, ref top, null, runOnStartCheck);
            minimizeCheck = NewCheckBox("minimizeCheck", "Compatibilidad con < y >");
            Place(loggingTab, ref top, null, minimizeCheck);
            debugCheckBox = NewCheckBox("debugCheckBox", "Habilitar bandeja MySQL");
            debugCheckBox.CheckedChanged += DebugCheckedChanged;
            Place(loggingTab, ref top, null, debugCheckBox, 0, false);
            updateUrlTextBox = NewTextBox("updateUrlTextBox");
            Place(loggingTab, ref top, "Cadena de conexión MySQL:", updateUrlTextBox, 380);
            channelTextBox = NewTextBox("channelTextBox");
            Place(loggingTab, ref top, "Lectura de la base cada (ms):", channelTextBox, 80);
            checkBetaCheck = NewCheckBox("checkBetaCheck", "CFE entrante en formato TXT");
            Place(loggingTab, ref top, null, checkBetaCheck);
            autoUpdateCheck = NewCheckBox("autoUpdateCheck", "Pasar el CFE sin procesar (passthrough)");
            Place(loggingTab, ref top, null, autoUpdateCheck);

            // Proxy
            top = 16;
            logCheckBox = NewCheckBox("logCheckBox", "Usar proxy");
            logCheckBox.CheckedChanged += OnLogCheckChanged;
            Place(securityTab, ref top, null, logCheckBox, 0, false);
            intervalTextBox = NewTextBox("intervalTextBox");
            Place(securityTab, ref top, "Dirección del proxy:", intervalTextBox, 380);
            endTimeTextBox = NewTextBox("endTimeTextBox");
            Place(securityTab, ref top, "Usuario:", endTimeTextBox, 200);
            proxyPasswordTextBox = NewTextBox("proxyPasswordTextBox");
            proxyPasswordTextBox.UseSystemPasswordChar = true;
            Place(securityTab, ref top, "Clave:", proxyPasswordTextBox, 200);
            proxyBypassLocalCheckBox = NewCheckBox("proxyBypassLocalCheckBox", "No usar proxy para direcciones locales");
            proxyBypassLocalCheckBox.CheckedChanged += OnLogLevelChanged;
            Place(securityTab, ref top, null, proxyBypassLocalCheckBox, 0, false);

            // Printing
            top = 16;
            acceptLicenseCheck = NewCheckBox("acceptLicenseCheck", "Habilitar impresión");
            Place(displayTab, ref top, null, acceptLicenseCheck);
            printingDir1TextBox = NewTextBox("printingDir1TextBox");
            Place(displayTab, ref top, "Carpeta del servicio de impresión 1:", printingDir1TextBox, 420);
            versionTextBox = NewTextBox("versionTextBox");
            Place(displayTab, ref top, "Carpeta del servicio de impresión 2:", versionTextBox, 420);
            frequencyCombo = new ComboBox { Name = "frequencyCombo", DropDownStyle = ComboBoxStyle.DropDownList };
            frequencyCombo.Items.AddRange(new object[] { "BMP", "JPEG", "PNG", "GIF", "TIFF", "WMF", "No generar" });
            Place(displayTab, ref top, "Formato de la imagen QR:", frequencyCombo, 160);
            notesTextBox = NewTextBox("notesTextBox");
            Place(displayTab, ref top, "Tiempo de espera de la impresión:", notesTextBox, 80);
            copyrightLabel = NewNote("copyrightLabel", "Se necesitan permisos de administrador para configurar la impresión.", top + 10);
            copyrightLabel.Visible = false;
            displayTab.Controls.Add(copyrightLabel);

            // Purging, logs and update window
            top = 16;
            advancedEnabledCheck = NewCheckBox("advancedEnabledCheck", "Habilitar depuración");
            advancedEnabledCheck.CheckedChanged += OnRetentionChanged;
            Place(advancedTab, ref top, null, advancedEnabledCheck, 0, false);
            reportPathTextBox = NewTextBox("reportPathTextBox");
            Place(advancedTab, ref top, "Días para borrar CFEs:", reportPathTextBox, 80);
            reportNameTextBox = NewTextBox("reportNameTextBox");
            Place(advancedTab, ref top, "Días para borrar en carpetas temporales:", reportNameTextBox, 80);
            reportFormatTextBox = NewTextBox("reportFormatTextBox");
            Place(advancedTab, ref top, "Días para borrar XMLs:", reportFormatTextBox, 80);
            advancedValueTextBox = NewTextBox("advancedValueTextBox");
            Place(advancedTab, ref top, "Cantidad máxima de archivos de log:", advancedValueTextBox, 80);
            advancedKeyTextBox = NewTextBox("advancedKeyTextBox");
            Place(advancedTab, ref top, "Tamaño máximo de los archivos de log:", advancedKeyTextBox, 80);
            toDatePicker = new DateTimePicker { Name = "toDatePicker", Format = DateTimePickerFormat.Custom, CustomFormat = "HH:mm", ShowUpDown = true };
            Place(advancedTab, ref top, "Actualizaciones desde la hora:", toDatePicker, 80);
            untilTimePicker = new DateTimePicker { Name = "untilTimePicker", Format = DateTimePickerFormat.Custom, CustomFormat = "HH:mm", ShowUpDown = true };
            Place(advancedTab, ref top, "Actualizaciones hasta la hora:", untilTimePicker, 80);

            // CAE ranges and certificate panels
            exportOptions = new ReserveRangePanel { Name = "exportOptions", Location = new Point(4, 4), Size = new Size(728, 430) };
            exportOptions.ValueChanged += OnRetentionChanged;
            reportsTab.Controls.Add(exportOptions);
            scheduleOptions = new CertificateSelector { Name = "scheduleOptions", Location = new Point(4, 4), Size = new Size(728, 430) };
            scheduleOptions.Changed += OnCertificateChanged;
            extraTab.Controls.Add(scheduleOptions);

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
