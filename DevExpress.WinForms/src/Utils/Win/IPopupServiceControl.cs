/*
 * Service hooks for popups: visibility changes and window messages return bools, and ref Message
 * lets WndProc alter the message. PopupShowing and PopupClosed bracket each popup, and IsDummy
 * marks a placeholder implementation.
 */
using System;
using DevExpress.Utils.Drawing.Helpers;

namespace DevExpress.Utils.Win
{
    public interface IPopupServiceControl
    {
        bool SetVisibleCore(System.Windows.Forms.Control control, bool newVisible);
        bool SetSimpleVisibleCore(System.Windows.Forms.Control control, IntPtr parentForm, bool newVisible);
        bool WndProc(ref System.Windows.Forms.Message m);
        bool IsDummy { get; }
        void UpdateTopMost(IntPtr handle);
        void PopupShowing(IPopupControl popup);
        void PopupClosed(IPopupControl popup);
        void EmulateFormFocus(IntPtr formHandle);
    }
}
