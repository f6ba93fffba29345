/*
 * Exposes static permission entry points whose bodies do no work; Request only forwards to
 * UnmanagedCode.
 */
using System.Security.Permissions;
using System.Security;

namespace DevExpress.Utils {
	public class Permissions {
        public static void UnmanagedCode() { }
	    public static void UnmanagedCodeDemand() { }
	    public static void Request() { UnmanagedCode(); }
	}
}
