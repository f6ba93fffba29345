/*
 * Declares the menu and drop-down contracts. A menu manager shows a DXPopupMenu at a point
 * relative to a control, can be cloned for another form, and is torn down through DisposeManager.
 * The drop-down manager also returns an object from ShowDropDownMenu. Drop-down control interfaces
 * build in layers: the Ex version adds a Show without a manager plus Popup and CloseUp events, and
 * Ex2 adds best-size calculation.
 */
using DevExpress.Utils.Drawing;
using System;
using System.Drawing;

namespace DevExpress.Utils.Menu {
    using DevExpress.XtraEditors;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// The message is passed by ref, so a handler can change it in place for whoever raised the
    /// event.
    /// </summary>
    public delegate void DXMenuWndProcHandler(object sender, ref Message m);
    public interface IDXDropDownControl {
        bool Visible { get; }
        void Show(IDXMenuManager manager, Control control, Point pos);
        void Hide();
    }
    public interface IDXDropDownControlEx : IDXDropDownControl { 
        void Show(Control control, Point pos);
        event EventHandler Popup;
        event EventHandler CloseUp;
    }
    public interface IDXDropDownControlEx2 : IDXDropDownControlEx, IDXDropDownControl {
        Size CalcBestSize();
    }
    public interface IDXDropDownMenuManager : IDXMenuManager {
        object ShowDropDownMenu(DXPopupMenu menu, Control control, Point pos);
    }
    public interface IDXMenuShowContext : IDisposable { bool Shown { get; } }
    public interface IDXMenuManager {
        void ShowPopupMenu(DXPopupMenu menu, Control control, Point pos);
        IDXMenuManager Clone(Form newForm);
        void DisposeManager();
    }
    public interface IDXMenuManagerProvider {
        IDXMenuManager MenuManager { get; }
    }
    public interface IDXMenuShowTracker { 
        void StartTracking();
        bool Track();
        void StopTracking();
    }
    /// <summary>
    /// ComVisible(false) keeps this interface out of COM type exposure.
    /// </summary>
    [ComVisible(false)]
    public interface IDXMenuSupport { 
        event DXMenuWndProcHandler WndProc;
        DXPopupMenu Menu { get; }
        void ShowMenu(Point pos);
    }
    /// <summary>
    /// View kinds numbered 0 to 2; Menu is zero and therefore the default value.
    /// </summary>
    public enum MenuViewType {
        Menu,
        Toolbar,
        RibbonMiniToolbar
    }
    public interface IDXMenuItemOwner {
        void OnPropertyChanged(string name, object value);
    }
    public interface IDXMenuItemCollectionOwner {
        Size MaxImageSize { get; }
        void OnItemClick(DXMenuItem item);
    }
    public interface IOptionsMultiColumnOwner { 
        void OnChanged();
    }
}
