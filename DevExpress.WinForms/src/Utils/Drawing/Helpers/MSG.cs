/*
 * Collects Win32 integer constants under one class so that window procedures and native calls can
 * compare and send them by name. Most are window message identifiers, but a few are values carried
 * inside messages: virtual-key codes, mouse key-state flags, a WM_ACTIVATE state and a WM_SIZE
 * type. Some entries are range bounds rather than single messages, and several are built by adding
 * an offset to WM_USER. Since every member is a constant, code compiled against the class embeds
 * the values instead of reading them at run time.
 */
using System.Security.Permissions;
namespace DevExpress.Utils.Drawing.Helpers {
	#region MSG
	public class MSG {
		public const int WM_DWMCOMPOSITIONCHANGED = 0x031E;
	/// <summary>
	/// SIZE_RESTORED is a WM_SIZE wParam value, not a message identifier.
	/// </summary>
	public const int SIZE_RESTORED = 0;
		#region WindowMessage
		public const int WM_DESTROY = 0x0002;
		/// <summary>
		/// VK_ values are virtual-key codes, whereas MK_ values are flags in the key-state word of
		/// mouse messages; VK_LBUTTON and MK_LBUTTON share the value 1 but must not be mixed up.
		/// </summary>
		public const int VK_LBUTTON = 0x01;
		public const int VK_RBUTTON = 0x02;
		public const int MK_LBUTTON = 0x0001;
		public const int MK_RBUTTON = 0x0002;
		/// <summary>
		/// WA_INACTIVE is the low word of the WM_ACTIVATE wParam when a window is being
		/// deactivated.
		/// </summary>
		public const int WA_INACTIVE = 0;
		public const int WM_SETCURSOR = 0x0020;
		public const int WM_MOUSEACTIVATE = 0x0021;
		public const int WM_ACTIVATE = 0x0006;
		public const int WM_SETFOCUS = 0x0007;
		public const int WM_KILLFOCUS = 0x0008;
		public const int WM_MDICREATE = 0x0220;
		public const int WM_MDIDESTROY = 0x0221;
		public const int WM_MDIACTIVATE = 0x0222;
		public const int WM_MDIRESTORE = 0x0223;
		public const int WM_MDINEXT = 0x0224;
		public const int WM_MDIMAXIMIZE = 0x0225;
		public const int WM_MDISETMENU = 0x0230;
		public const int WM_CONTEXTMENU = 0x007B;
		public const int WM_SYSCOLORCHANGE = 0x0015;
		public const int WM_EXITMENULOOP = 0x0212;
		public const int WM_MENUCHAR = 0x0120;
		public const int WM_SYSCHAR = 0x0106;
		public const int WM_VSCROLL = 0x0115;
		public const int WM_HSCROLL = 0x0114;
		public const int WM_COMMAND = 0x0111;
		public const int WM_MENUSELECT = 0x011F;
		public const int WM_CHILDACTIVATE = 0x0022;
		public const int WM_NCCALCSIZE = 0x0083;
		public const int WM_GETMINMAXINFO = 0x0024;
		public const int WM_ENABLE = 0x000A;
		public const int WM_NCHITTEST = 0x0084;
		public const int WM_NCRBUTTONDOWN = 0x00A4;
		public const int WM_NCRBUTTONUP = 0x00A5;
		public const int WM_NCRBUTTONDBLCLK = 0x00A6;
		public const int WM_NCLBUTTONDOWN = 0x00A1;
		public const int WM_NCLBUTTONDBLCLK = 0x00A3;
		public const int WM_NCLBUTTONUP = 0x00A2;
		public const int WM_NCMBUTTONDOWN = 0x00A7;
		public const int WM_NCMBUTTONUP = 0x00A8;
		public const int WM_NCMBUTTONDBLCLK = 0x00A9;
		public const int WM_NCMOUSEMOVE = 0x00A0;
		/// <summary>
		/// The hover and leave messages are delivered only after mouse tracking has been requested
		/// for the window.
		/// </summary>
		public const int WM_NCMOUSELEAVE = 0x02A2;
		public const int WM_MOUSELEAVE = 0x02A3;
		public const int WM_MOUSEHOVER = 0x2A1;
		public const int WM_NCMOUSEHOVER = 0x2A0;
		public const int WM_NCPAINT = 0x0085;
		public const int WM_NCACTIVATE = 0x0086;
		public const int WM_SETICON = 0x0080;
		public const int WM_GETICON = 0x007F;
		public const int WM_GETTEXT = 0x000D;
		public const int WM_SETTEXT = 0x000C;
		public const int WM_LBUTTONDOWN = 0x0201;
		public const int WM_LBUTTONUP = 0x0202;
		public const int WM_LBUTTONDBLCLK = 0x0203;
		public const int WM_RBUTTONDOWN = 0x0204;
		public const int WM_RBUTTONUP = 0x0205;
		public const int WM_RBUTTONDBLCLK = 0x0206;
		public const int WM_MBUTTONDOWN = 0x0207;
		public const int WM_MBUTTONUP = 0x0208;
		public const int WM_MBUTTONDBLCLK = 0x0209;
		public const int WM_MOUSEHWHEEL = 0x020E;
		public const int WM_MOUSEWHEEL = 0x020A;
		public const int WM_MOUSEMOVE = 0x0200;
		public const int WM_PRINTCLIENT = 0x0318;
		public const int WM_IME_NOTIFY = 0x282;
		public const int WM_DEADCHAR = 0x0103;
		public const int WM_SYSKEYDOWN = 0x0104;
		public const int WM_KEYUP = 0x0101;
		public const int WM_KEYDOWN = 0x0100;
		/// <summary>
		/// WM_KEYFIRST and WM_KEYLAST bound the keyboard message range used for filtering, so
		/// WM_KEYFIRST equals WM_KEYDOWN.
		/// </summary>
		public const int WM_KEYFIRST = 0x0100;
		public const int WM_KEYLAST = 0x0109;
		public const int WM_CTLCOLOREDIT = 0x0133;
		public const int WM_CAPTURECHANGED = 0x0215;
		public const int WM_SYSCOMMAND = 0x0112;
		public const int WM_SYSKEYUP = 0x0105;
		public const int WM_CHAR = 0x0102;
		public const int WM_SIZE = 0x0005;
		public const int WM_SIZING = 0x0214;
		public const int WM_ENTERSIZEMOVE = 0x0231;
		public const int WM_EXITSIZEMOVE = 0x0232;
		public const int WM_SYNCPAINT = 0x0088;
		public const int WM_PAINT = 0x000F;
		public const int WM_PRINT = 0x0317;
		public const int WM_ERASEBKGND = 0x0014;
		public const int WM_SHOWWINDOW = 0x0018;
		public const int WM_NCCREATE = 0x0081;
		public const int WM_NCDESTROY = 0x0082;
		public const int WM_MOVE = 0x0003;
		public const int WM_ACTIVATEAPP = 0x001C;
		/// <summary>
		/// WM_APP starts the range of private messages that an application may define for its own
		/// use.
		/// </summary>
		public const int WM_APP = 0x8000;
		public const int WM_CREATE = 0x0001;
		public const int WM_WINDOWPOSCHANGING = 0x0046;
		public const int WM_WINDOWPOSCHANGED = 0x0047;
		/// <summary>
		/// WM_USER starts the range of private messages for a window class; the entries built on it
		/// below are offsets within that range.
		/// </summary>
		public const int WM_USER = 0x0400;
		public const int WM_NCUAHDRAWCAPTION = 0x00AE;
		public const int WM_NCUAHDRAWFRAME = 0x00AF;
		public const int WM_IME_STARTCOMPOSITION = 0x010D;
		public const int WM_IME_ENDCOMPOSITION = 0x010E;
		public const int WM_IME_COMPOSITION = 0x010F;
		/// <summary>
		/// WM_IME_KEYLAST has the same value as WM_IME_COMPOSITION, because it marks the top of the
		/// IME key range.
		/// </summary>
		public const int WM_IME_KEYLAST = 0x010F;
		/// <summary>
		/// These values lie inside the private WM_USER range, so they can also be used by other
		/// window classes; they are only meaningful to windows that handle them.
		/// </summary>
		public const int WM_XREDRAW = WM_USER + 100;
		public const int WM_XREDRAWC = WM_USER + 101;
		public const int WM_USER7441 = WM_USER + 7441;
		public const int WM_QUERYOPEN = 0x0013;
		public const int WM_GESTURENOTIFY = 0x011A;
		public const int WM_GESTURE = 0x0119;
		public const int WM_NCXBUTTONDOWN = 0x00AB;
		public const int WM_NCXBUTTONUP = 0x00AC;
		public const int WM_NCXBUTTONDBLCLK = 0x00AD;
		public const int WM_DISPLAYCHANGE = 0x007E;
		public const int WM_QUERYDRAGICON = 0x0037;
		/// <summary>
		/// WM_DPICHANGED is sent to top-level windows, while the BEFOREPARENT and AFTERPARENT
		/// variants reach child windows around the parent's DPI change.
		/// </summary>
		public const int WM_DPICHANGED = 0x2E0;
		public const int WM_DPICHANGED_BEFOREPARENT = 0x02E2;
		public const int WM_DPICHANGED_AFTERPARENT = 0x02E3;
		#endregion
	}
	#endregion
}
