/*
 * Extension methods that query an IServiceProvider for design-time services and fall back to
 * defaults when a service is absent.
 */
using System;
namespace System.ComponentModel.Design {
	public static class ServiceProviderExtensions {
		/// <summary>
		/// False for a null provider or when no IDebugService is registered.
		/// </summary>
		public static bool IsDebugging(this IServiceProvider serviceProvider) {
			if(serviceProvider == null) return false;
			IDebugService debugService = serviceProvider.GetService(typeof(IDebugService)) as IDebugService;
			return debugService != null && debugService.IsDebugging;
		}
		/// <summary>
		/// With no IDebugService, modification is allowed, but a null provider still returns false.
		/// </summary>
		public static bool CanModify(this IServiceProvider serviceProvider) {
			if(serviceProvider == null) return false;
			IDebugService debugService = serviceProvider.GetService(typeof(IDebugService)) as IDebugService;
			return debugService == null || (!debugService.IsDebugging && !debugService.IsReadOnly);
		}
		public static System.Windows.Forms.IWin32Window GetOwnerWindow(this IServiceProvider provider) {
			System.Windows.Forms.Design.IUIService service = provider.GetService(typeof(System.Windows.Forms.Design.IUIService)) as System.Windows.Forms.Design.IUIService;
			// Returns null when no IUIService is registered.
			if(service == null) {
				return null;
			}
			return service.GetDialogOwnerWindow();
		}
		/// <summary>
		/// Tries ILookAndFeelService first, then a registered UserLookAndFeel, and ends with the
		/// shared UserLookAndFeel.Default.
		/// </summary>
		public static DevExpress.LookAndFeel.UserLookAndFeel GetLookAndFeel(this IServiceProvider provider) {
			var ifaceServ = provider.GetService(typeof(DevExpress.LookAndFeel.DesignService.ILookAndFeelService)) as DevExpress.LookAndFeel.DesignService.ILookAndFeelService;
			if(ifaceServ != null) return ifaceServ.LookAndFeel;
			var uiLookAndFeel = provider.GetService(typeof(DevExpress.LookAndFeel.UserLookAndFeel)) as DevExpress.LookAndFeel.UserLookAndFeel;
			if(uiLookAndFeel != null) return uiLookAndFeel;
			return DevExpress.LookAndFeel.UserLookAndFeel.Default;
		}
	}
}
