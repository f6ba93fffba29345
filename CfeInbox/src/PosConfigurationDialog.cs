/*
 * A modal dialog edits POS CFE settings on two tabs, CAE reserve ranges and certificate. The
 * panels load from the caller's settings object when the dialog is built, and OK writes them back
 * only after both panels validate. Import reads an XML file into a ConfiguracionPosCfe, copies it
 * into the same settings object and reloads the panels. Export builds a separate settings object
 * from the panel values plus connection and timing values taken from the current settings, then
 * serializes it and saves it to a chosen file. Both file dialogs are passed to
 * SettingsForm.RunDialog as parameterless actions.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.ServiceProcess;
using System.Configuration.Install;
using Trx.Utilities;
using Cylarix.LibUcfe;
using Cylarix.LibUcfe.Entities;

namespace CfeInbox {
  internal class PosConfigurationDialog : Form {
    private readonly LibUcfeSettings settings;
    /// <summary>
    /// When true, Export only shows a warning and builds or writes nothing.
    /// </summary>
    private readonly bool exportBlocked;
    private TabControl tabControl;
    private TabPage caeRangesTabPage;
    private TabPage certificateTabPage;
    private ReserveRangePanel caeRangesPanel;
    private CertificateSelector certificateSelector;
    private Button cancelButton;
    private Button okButton;
    private OpenFileDialog openFileDialog;
    private Button importButton;
    private Button exportButton;
    private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// The settings object is shared with the caller, and OK and Import change it in place.
    /// InitializeComponent must run before LoadSettings because it creates the panels that
    /// LoadSettings fills.
    /// </summary>
    public PosConfigurationDialog(LibUcfeSettings settings, bool exportBlocked) {
      this.settings = settings;
      this.exportBlocked = exportBlocked;
      InitializeComponent();
      LoadSettings();
    }
    private void OnCancelClick(object sender, EventArgs e) {
      DialogResult = DialogResult.Cancel;
      Close();
    }
    private void OnOkClick(Object sender, EventArgs e) {
      if (!caeRangesPanel.IsInputValid())
        return;
      if (!certificateSelector.Validate())
        return;
      // Both panels are validated before either saves, so a failure on the certificate tab leaves the
      // settings untouched by the CAE ranges tab as well.
      caeRangesPanel.SaveSettings(settings);
      certificateSelector.SaveSettings(settings);
      // DialogResult is set to OK only after both saves complete, so a validation failure leaves
      // the dialog open.
      DialogResult = DialogResult.OK;
      Close();
    }
    private void LoadSettings() {
      caeRangesPanel.LoadSettings(settings);
      certificateSelector.LoadSettings(settings);
    }
    private void OnImportClick(Object sender, EventArgs e) {
      SettingsForm.RunDialog(new Action(ImportConfiguration));
    }
    private void OnExportClick(Object sender, EventArgs e) {
      if (exportBlocked) {
        var warningResult = MessageBox.Show(ResourceStrings.Get(37945), ResourceStrings.Get(38169), MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      else {
        if (!caeRangesPanel.IsInputValid())
          return;
        if (!certificateSelector.Validate())
          return;
        // A fresh object is used so that exporting never changes the caller's settings. The export
        // holds the current panel values even if OK is never pressed.
        var exportSettings = new LibUcfeSettings();
        caeRangesPanel.SaveSettings(exportSettings);
        certificateSelector.SaveSettings(exportSettings);
        // Neither panel owns these values, so they are copied from the current settings to give
        // the exported file the full connection and interval setup.
        exportSettings.HostUcfe = settings.HostUcfe;
        exportSettings.HostUcfeEsBandejaWebService = settings.HostUcfeEsBandejaWebService;
        exportSettings.PuertoUcfe = settings.PuertoUcfe;
        exportSettings.CarpetaDeTrabajo = settings.CarpetaDeTrabajo;
        exportSettings.UrlPublicacionDgi = settings.UrlPublicacionDgi;
        exportSettings.IntervaloReporteEstado = settings.IntervaloReporteEstado;
        exportSettings.IntervaloProcesamientoCfePendientes = settings.IntervaloProcesamientoCfePendientes;
        exportSettings.RangosCaeIntervaloChequeo = settings.RangosCaeIntervaloChequeo;
        exportSettings.TimeOutEnvioCfeUsuario = settings.TimeOutEnvioCfeUsuario;
        exportSettings.TimeOutEnvioCfeCola = settings.TimeOutEnvioCfeCola;
        try {
          var exportContext = new ExportContext();
          // The file text is built before any save dialog opens, so a serialization error reaches
          // the catch below before a file is chosen.
          exportContext.configurationText = exportSettings.ObtenerConfiguracionPosCfe().ToXmlString(false);
          exportContext.saveFileDialog = new SaveFileDialog {
            Filter = ResourceStrings.Get(38230), 
            FileName = ResourceStrings.Get(38265)};
          SettingsForm.RunDialog(new Action(exportContext.SaveConfiguration));
        }
        catch (Exception ex) {
          var errorResult = MessageBox.Show(ResourceStrings.Get(38310) + Environment.NewLine + ex.Message, ResourceStrings.Get(38169), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }
    private void ImportConfiguration() {
      if (openFileDialog.ShowDialog() == DialogResult.OK) {
        if (MessageBox.Show(this, ResourceStrings.Get(39068), ResourceStrings.Get(39145), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
          try {
            // The "as" cast gives null when the file digests to some other type. That case shows a
            // message and returns without touching the settings.
            var configuration = Trx.Utilities.Dom2Obj.Digester.DigestFile(openFileDialog.FileName) as ConfiguracionPosCfe;
            if (configuration == null) {
              var invalidResult = MessageBox.Show(this, ResourceStrings.Get(39182), ResourceStrings.Get(39145), MessageBoxButtons.OK);
              return;
            }
            // This overwrites the shared settings at once, so pressing Cancel afterwards does not
            // undo the import. LoadSettings then refreshes both panels from the new values.
            settings.CopyFromPosCfe(configuration, false);
            LoadSettings();
          }
          catch (Exception ex) {
            MessageBox.Show(this, string.Format(ResourceStrings.Get(39336), ex.Message), ResourceStrings.Get(39145), MessageBoxButtons.OK);
          }
        }
      }
    }
    /// <summary>
    /// Holds the dialog and the text so that SaveConfiguration can be passed to RunDialog as an
    /// Action with no arguments.
    /// </summary>
    private sealed class ExportContext {
      public SaveFileDialog saveFileDialog;
      public string configurationText;
      public ExportContext() {
      }
      internal void SaveConfiguration() {
        var dialogResult = saveFileDialog.ShowDialog();
        if (dialogResult == DialogResult.OK) {
          // WriteAllText replaces any existing file at the chosen path.
          File.WriteAllText(saveFileDialog.FileName, configurationText);
          var infoResult = MessageBox.Show(ResourceStrings.Get(82931), ResourceStrings.Get(38169), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
      }
    }
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    /// <summary>
    /// Export, Import, OK and Cancel sit in one row below the tab control, left to right, at x =
    /// 261, 369, 479 and 589, each 104 wide.
    /// </summary>
    private void InitializeComponent() {
      tabControl = new TabControl();
      caeRangesTabPage = new TabPage();
      caeRangesPanel = new ReserveRangePanel();
      certificateTabPage = new TabPage();
      certificateSelector = new CertificateSelector();
      cancelButton = new Button();
      okButton = new Button();
      openFileDialog = new OpenFileDialog();
      importButton = new Button();
      exportButton = new Button();
      tabControl.SuspendLayout();
      caeRangesTabPage.SuspendLayout();
      certificateTabPage.SuspendLayout();
      SuspendLayout();
      tabControl.Controls.Add(caeRangesTabPage);
      tabControl.Controls.Add(certificateTabPage);
      tabControl.Location = new Point(9, 10);
      tabControl.Margin = new System.Windows.Forms.Padding(2);
      tabControl.Name = ResourceStrings.Get(38411);
      tabControl.SelectedIndex = 0;
      tabControl.Size = new Size(688, 396);
      tabControl.TabIndex = 0;
      caeRangesTabPage.Controls.Add(caeRangesPanel);
      caeRangesTabPage.Location = new Point(4, 22);
      caeRangesTabPage.Margin = new System.Windows.Forms.Padding(2);
      caeRangesTabPage.Name = ResourceStrings.Get(38434);
      caeRangesTabPage.Padding = new System.Windows.Forms.Padding(2);
      caeRangesTabPage.Size = new Size(680, 370);
      caeRangesTabPage.TabIndex = 0;
      caeRangesTabPage.Text = ResourceStrings.Get(38451);
      caeRangesTabPage.UseVisualStyleBackColor = true;
      caeRangesPanel.Location = new Point(4, 26);
      caeRangesPanel.Margin = new System.Windows.Forms.Padding(2);
      caeRangesPanel.Name = ResourceStrings.Get(38484);
      caeRangesPanel.Size = new Size(674, 341);
      caeRangesPanel.TabIndex = 0;
      certificateTabPage.Controls.Add(certificateSelector);
      certificateTabPage.Location = new Point(4, 22);
      certificateTabPage.Margin = new System.Windows.Forms.Padding(2);
      certificateTabPage.Name = ResourceStrings.Get(38513);
      certificateTabPage.Padding = new System.Windows.Forms.Padding(2);
      certificateTabPage.Size = new Size(680, 370);
      certificateTabPage.TabIndex = 1;
      certificateTabPage.Text = ResourceStrings.Get(38530);
      certificateTabPage.UseVisualStyleBackColor = true;
      certificateSelector.Location = new Point(4, 26);
      certificateSelector.Margin = new System.Windows.Forms.Padding(2);
      certificateSelector.Name = ResourceStrings.Get(38571);
      certificateSelector.Size = new Size(563, 305);
      certificateSelector.TabIndex = 0;
      cancelButton.Location = new Point(589, 411);
      cancelButton.Name = ResourceStrings.Get(38610);
      cancelButton.Size = new Size(104, 26);
      cancelButton.TabIndex = 38;
      cancelButton.Text = ResourceStrings.Get(32948);
      cancelButton.UseVisualStyleBackColor = true;
      cancelButton.Click += new EventHandler(OnCancelClick);
      okButton.Location = new Point(479, 411);
      okButton.Name = ResourceStrings.Get(38635);
      okButton.Size = new Size(104, 26);
      okButton.TabIndex = 36;
      okButton.Text = ResourceStrings.Get(38656);
      okButton.UseVisualStyleBackColor = true;
      okButton.Click += new EventHandler(OnOkClick);
      openFileDialog.Filter = ResourceStrings.Get(38689);
      importButton.Location = new Point(369, 411);
      importButton.Margin = new System.Windows.Forms.Padding(2);
      importButton.Name = ResourceStrings.Get(38726);
      importButton.Size = new Size(104, 26);
      importButton.TabIndex = 39;
      importButton.Text = ResourceStrings.Get(38773);
      importButton.UseVisualStyleBackColor = true;
      importButton.Click += new EventHandler(OnImportClick);
      exportButton.Location = new Point(261, 411);
      exportButton.Margin = new System.Windows.Forms.Padding(2);
      exportButton.Name = ResourceStrings.Get(38810);
      exportButton.Size = new Size(104, 26);
      exportButton.TabIndex = 40;
      exportButton.Text = ResourceStrings.Get(38857);
      exportButton.UseVisualStyleBackColor = true;
      exportButton.Click += new EventHandler(OnExportClick);
      AutoScaleDimensions = new SizeF(6f, 13f);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new Size(706, 446);
      Controls.Add(exportButton);
      Controls.Add(importButton);
      Controls.Add(cancelButton);
      Controls.Add(okButton);
      Controls.Add(tabControl);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      Margin = new System.Windows.Forms.Padding(2);
      Name = ResourceStrings.Get(38894);
      Text = ResourceStrings.Get(38953);
      tabControl.ResumeLayout(false);
      caeRangesTabPage.ResumeLayout(false);
      certificateTabPage.ResumeLayout(false);
      ResumeLayout(false);
    }
  }
}
