/*
 * Holds only the shared ResourceManager and a Culture setting for its resource table, with no
 * string properties. Reading an entry means passing a key and Culture to ResourceManager.GetString
 * directly.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace DevExpress.XtraScheduler.Reporting.DevExpress.XtraScheduler.Properties
{
    [DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    internal class Resources
    {
        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    // Built on first access and then kept. A base name that matches no embedded
                    // resource surfaces only when a lookup is made.
                    resourceMan = new ResourceManager("DevExpress.XtraScheduler.Reporting.DevExpress.XtraScheduler.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;
    }
}
