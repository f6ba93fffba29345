/*
 * Settings-form handlers that pick a folder path, load a configuration file into the settings, and
 * export text to a chosen file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Trx.Utilities.Dom2Obj;
using Cylarix.LibUcfe.Entities;

namespace CfeInbox
{
  internal partial class SettingsForm : Form
  {
    private void onButtonLoadConfiguration_Click()
    {
      // The text and enabled state change only when the chosen path differs from the current text.
      // Cancelling or re-picking the same path does nothing.
      if (cd199658b476ca754afb6916d9aa7e081.ShowDialog() == DialogResult.OK && c6a228ba8b0e27ddf6fd6b533f61e7b52.Text != cd199658b476ca754afb6916d9aa7e081.SelectedPath)
      {
        c6a228ba8b0e27ddf6fd6b533f61e7b52.Text = cd199658b476ca754afb6916d9aa7e081.SelectedPath;
        c7cf1e35e7bc69b06f5f8d439b1b5be38.Enabled = true;
      }
    }

    private void onButtonLoadFormat_Click()
    {
      if (this.ccad38a6c6170ec859880ae0548f84e63.ShowDialog() == DialogResult.OK
				&& MessageBox.Show(this, "Desea cargar el formato? Se perderá la configuración anterior.", "Confirmar", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes )
      {
        try
        {
                    ConfiguracionPosCfe ca = 
						Digester.DigestFile(ccad38a6c6170ec859880ae0548f84e63.FileName) as ConfiguracionPosCfe;
          // A file that digests to another type yields null through the as cast and is rejected
          // before the settings are touched.
          if (ca == null)
          {
						MessageBox.Show(this, "Error al cargar configuración. El archivo es inválido.", "Error", MessageBoxButtons.OK);
            return;
          }
          // The configuration goes to ServerSettings before the form reloads its settings and
          // enables OK.
          ServerSettings.cd7e63102cac85a9a7bf6ea4011bdfb98(ca, false);
          LoadUcfeSettings();
          EnableOkButton();
        }
        catch (Exception ex)
        {
          MessageBox.Show(this, string.Format("No se pudo cargar el archivo. Error: {0}", ex.Message), "Error", MessageBoxButtons.OK);
        }
      }
    }

    private sealed class ExportContext
    {
      public SaveFileDialog saveDialog;
      public string contentText;

      /// <summary>
      /// Writes the held text only if the dialog is confirmed. File.WriteAllText overwrites an
      /// existing file.
      /// </summary>
      internal void Export()
      {
        if (saveDialog.ShowDialog() == DialogResult.OK)
        {
          File.WriteAllText(saveDialog.FileName, contentText);
          MessageBox.Show("El archivo se guardó correctamente.", "Exportar", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
      }
    }
  }
}
