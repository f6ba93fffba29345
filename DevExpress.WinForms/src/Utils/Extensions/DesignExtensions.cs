/*
 * Resolves typed design-time services from a component's site or any service provider, and posts
 * an action through the designer host's root control. GetRootControl and BeginInvoke build on the
 * null-tolerant GetService, so a missing provider, host or non-Control root makes BeginInvoke run
 * the action synchronously on the calling thread.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace DevExpress.Utils.Extensions {
    public static class DesignExtensions {
        
        public static T GetService<T>(this IComponent @this) {
            return GetService<T>(@this.Site);
        }

        public static T GetService<T>(this IServiceProvider @this) {
            var result = default(T);
            if(@this != null) {
                result = (T)@this.GetService(typeof(T));
            }
            return result;
        }

        public static void BeginInvoke<T>(this IServiceProvider @this, Action<T> action, T obj) {
            var rootControl = @this.GetRootControl();
            if(rootControl != null) {
                rootControl.BeginInvoke((Delegate)action, obj);
            } else {
                action(obj);
            }
        }

        public static Control GetRootControl(this IServiceProvider @this) {
            var designerService = @this.GetService<IDesignerHost>();
            return designerService?.RootComponent as Control;
        }
    }    
}
