/*
 * Base settings for the dashboard MVC extension: the inherited theming members stay wired to the
 * base but are hidden from property grids, designers and IntelliSense. The settings also create no
 * image or style collections.
 */
using System.ComponentModel;
using DevExpress.Web;
using DevExpress.Web.Mvc;

namespace DevExpress.DashboardWeb.Mvc {
    public abstract class DashboardControlSettingsBase : SettingsBase {
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), ToolboxItem(false)]
        public new bool EnableTheming {
            get { return base.EnableTheming; }
            set { base.EnableTheming = value; }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), ToolboxItem(false)]
        public virtual new string SkinID {
            get { return base.SkinID; }
            set { base.SkinID = value; }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), ToolboxItem(false)]
        public new string Theme {
            get { return base.Theme; }
            set { base.Theme = value; }
        }

        /// <summary>
        /// Returning null here and in CreateStyles leaves the settings without image or style
        /// collections of their own.
        /// </summary>
        protected override ImagesBase CreateImages() {
            return null;
        }

        protected override StylesBase CreateStyles() {
            return null;
        }
    }
}
