using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace DevExpress.XtraScheduler.Reporting.DevExpress.Utils.Properties
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0"), DebuggerNonUserCode]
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
                    resourceMan = new ResourceManager("DevExpress.XtraScheduler.Reporting.DevExpress.Utils.Properties.Resources", typeof(Resources).Assembly);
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

        internal static string CategoryNameAccessibility
        {
            get
            {
                return ResourceManager.GetString("CategoryNameAccessibility", resourceCulture);
            }
        }

        internal static string CategoryNameAction
        {
            get
            {
                return ResourceManager.GetString("CategoryNameAction", resourceCulture);
            }
        }

        internal static string CategoryNameAppearance
        {
            get
            {
                return ResourceManager.GetString("CategoryNameAppearance", resourceCulture);
            }
        }

        internal static string CategoryNameAssociatedComponents
        {
            get
            {
                return ResourceManager.GetString("CategoryNameAssociatedComponents", resourceCulture);
            }
        }

        internal static string CategoryNameBehavior
        {
            get
            {
                return ResourceManager.GetString("CategoryNameBehavior", resourceCulture);
            }
        }

        internal static string CategoryNameCardOptions
        {
            get
            {
                return ResourceManager.GetString("CategoryNameCardOptions", resourceCulture);
            }
        }

        internal static string CategoryNameCustomDraw
        {
            get
            {
                return ResourceManager.GetString("CategoryNameCustomDraw", resourceCulture);
            }
        }

        internal static string CategoryNameCustomization
        {
            get
            {
                return ResourceManager.GetString("CategoryNameCustomization", resourceCulture);
            }
        }

        internal static string CategoryNameData
        {
            get
            {
                return ResourceManager.GetString("CategoryNameData", resourceCulture);
            }
        }

        internal static string CategoryNameDataAsync
        {
            get
            {
                return ResourceManager.GetString("CategoryNameDataAsync", resourceCulture);
            }
        }

        internal static string CategoryNameDragDrop
        {
            get
            {
                return ResourceManager.GetString("CategoryNameDragDrop", resourceCulture);
            }
        }

        internal static string CategoryNameEditor
        {
            get
            {
                return ResourceManager.GetString("CategoryNameEditor", resourceCulture);
            }
        }

        internal static string CategoryNameEvents
        {
            get
            {
                return ResourceManager.GetString("CategoryNameEvents", resourceCulture);
            }
        }

        internal static string CategoryNameFocus
        {
            get
            {
                return ResourceManager.GetString("CategoryNameFocus", resourceCulture);
            }
        }

        internal static string CategoryNameFormat
        {
            get
            {
                return ResourceManager.GetString("CategoryNameFormat", resourceCulture);
            }
        }

        internal static string CategoryNameGrid
        {
            get
            {
                return ResourceManager.GetString("CategoryNameGrid", resourceCulture);
            }
        }

        internal static string CategoryNameKey
        {
            get
            {
                return ResourceManager.GetString("CategoryNameKey", resourceCulture);
            }
        }

        internal static string CategoryNameLayout
        {
            get
            {
                return ResourceManager.GetString("CategoryNameLayout", resourceCulture);
            }
        }

        internal static string CategoryNameMasterDetail
        {
            get
            {
                return ResourceManager.GetString("CategoryNameMasterDetail", resourceCulture);
            }
        }

        internal static string CategoryNameMerging
        {
            get
            {
                return ResourceManager.GetString("CategoryNameMerging", resourceCulture);
            }
        }

        internal static string CategoryNameMouse
        {
            get
            {
                return ResourceManager.GetString("CategoryNameMouse", resourceCulture);
            }
        }

        internal static string CategoryNameOptions
        {
            get
            {
                return ResourceManager.GetString("CategoryNameOptions", resourceCulture);
            }
        }

        internal static string CategoryNamePrinting
        {
            get
            {
                return ResourceManager.GetString("CategoryNamePrinting", resourceCulture);
            }
        }

        internal static string CategoryNameProperties
        {
            get
            {
                return ResourceManager.GetString("CategoryNameProperties", resourceCulture);
            }
        }

        internal static string CategoryNamePropertyChanged
        {
            get
            {
                return ResourceManager.GetString("CategoryNamePropertyChanged", resourceCulture);
            }
        }

        internal static string CategoryNameSorting
        {
            get
            {
                return ResourceManager.GetString("CategoryNameSorting", resourceCulture);
            }
        }

        internal static string CategoryNameSplit
        {
            get
            {
                return ResourceManager.GetString("CategoryNameSplit", resourceCulture);
            }
        }

        internal static string CategoryNameToolTip
        {
            get
            {
                return ResourceManager.GetString("CategoryNameToolTip", resourceCulture);
            }
        }

        internal static string FlyoutPanelDesignTimeWarning
        {
            get
            {
                return ResourceManager.GetString("FlyoutPanelDesignTimeWarning", resourceCulture);
            }
        }

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;
    }
}
