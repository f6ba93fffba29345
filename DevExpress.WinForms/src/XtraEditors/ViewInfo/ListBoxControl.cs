/*
 * Declares the event-handler delegate for list-box context-button customization, in the usual
 * sender-plus-arguments shape.
 */
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.DataProcessing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ButtonPanel;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Data.Native;
namespace DevExpress.XtraEditors.ViewInfo {
    /// <summary>
    /// Any void method that takes an object sender and a
    /// ListBoxControlContextButtonCustomizeEventArgs can be attached.
    /// </summary>
    public delegate void ListBoxControlContextButtonCustomizeEventHandler(object sender, ListBoxControlContextButtonCustomizeEventArgs e);
}
