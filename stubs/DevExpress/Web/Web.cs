// Stand-in for DevExpress ASP.NET (DevExpress.Web, DevExpress.Web.Mvc): only the members the suite calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    /// <summary>Registry of the themes a page may use; applications derive from it to add their own.</summary>
    public class ThemesProvider
    {
    }

    public delegate void CustomJSPropertiesEventHandler(object sender, CustomJSPropertiesEventArgs e);

    public class CustomJSPropertiesEventArgs : EventArgs
    {
        public CustomJSPropertiesEventArgs() { Properties = new Dictionary<string, object>(); }
        public Dictionary<string, object> Properties { get; private set; }
    }

    public abstract class ImagesBase { }

    public abstract class StylesBase { }

    /// <summary>Client-side event handlers of a control: event name to JavaScript handler text.</summary>
    public class ClientSideEventsBase
    {
        private readonly Dictionary<string, string> handlers = new Dictionary<string, string>();
        public string GetEventHandler(string name) { string h; return handlers.TryGetValue(name, out h) ? h : string.Empty; }
        public void SetEventHandler(string name, string handler) { handlers[name] = handler; }
        public void Assign(ClientSideEventsBase source)
        {
            handlers.Clear();
            if (source != null)
                foreach (var pair in source.handlers) handlers[pair.Key] = pair.Value;
        }
    }

    /// <summary>Base of the web controls: a WebControl that renders a div and keeps its script includes.</summary>
    public abstract class ASPxWebControl : WebControl
    {
        private readonly List<string> includeScripts = new List<string>();
        protected ASPxWebControl() : base(HtmlTextWriterTag.Div) { }
        public IList<string> IncludeScripts { get { return includeScripts; } }
        public event CustomJSPropertiesEventHandler CustomJSProperties;
        protected virtual void RegisterIncludeScripts() { }
        public void RegisterIncludeScript(Type type, string resourceName)
        {
            if (!includeScripts.Contains(resourceName)) includeScripts.Add(resourceName);
        }
        protected Dictionary<string, object> GetCustomJSProperties()
        {
            var e = new CustomJSPropertiesEventArgs();
            if (CustomJSProperties != null) CustomJSProperties(this, e);
            return e.Properties;
        }
        protected override void OnPreRender(EventArgs e)
        {
            includeScripts.Clear();
            RegisterIncludeScripts();
            base.OnPreRender(e);
        }
    }
}

namespace DevExpress.Web.Internal
{
    public static class HttpUtils
    {
        /// <summary>MIME type of an export file format (its extension without the dot).</summary>
        public static string GetContentType(string fileFormat)
        {
            switch ((fileFormat ?? string.Empty).ToLowerInvariant())
            {
                case "pdf": return "application/pdf";
                case "png": return "image/png";
                case "jpg":
                case "jpeg": return "image/jpeg";
                case "gif": return "image/gif";
                case "svg": return "image/svg+xml";
                case "xls": return "application/vnd.ms-excel";
                case "xlsx": return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                case "csv": return "text/csv";
                default: return "application/octet-stream";
            }
        }
    }
}

namespace DevExpress.Web.Mvc
{
    /// <summary>Common settings of an MVC extension.</summary>
    public abstract class SettingsBase
    {
        private ClientSideEventsBase clientSideEvents;
        protected SettingsBase()
        {
            EnableTheming = true;
            Width = Unit.Empty;
            Height = Unit.Empty;
        }
        public string Name { get; set; }
        public bool EnableTheming { get; set; }
        public string SkinID { get; set; }
        public string Theme { get; set; }
        public Unit Width { get; set; }
        public Unit Height { get; set; }
        protected abstract ImagesBase CreateImages();
        protected abstract StylesBase CreateStyles();
        protected virtual ClientSideEventsBase CreateClientSideEvents() { return new ClientSideEventsBase(); }
        protected internal ClientSideEventsBase ClientSideEventsInternal
        {
            get { return clientSideEvents ?? (clientSideEvents = CreateClientSideEvents()); }
        }
    }

    /// <summary>An MVC extension: creates its web control, copies the settings onto it and renders it.</summary>
    public abstract class ExtensionBase
    {
        private ASPxWebControl control;

        protected ExtensionBase(SettingsBase settings) : this(settings, null) { }
        protected ExtensionBase(SettingsBase settings, ViewContext viewContext)
        {
            // The licence of the extension type is checked when it is created.
            License license = LicenseManager.Validate(GetType(), this);
            var dxLicense = license as DevExpress.Internal.DXLicense;
            if (dxLicense != null && dxLicense.LicenseType != DevExpress.Internal.DXLicenseType.Valid)
                throw new LicenseException(GetType(), this);
            Settings = settings;
            ViewContext = viewContext;
        }

        protected internal SettingsBase Settings { get; private set; }
        protected ViewContext ViewContext { get; private set; }
        protected internal ASPxWebControl Control
        {
            get
            {
                if (control == null)
                {
                    control = CreateControl();
                    AssignInitialProperties();
                }
                return control;
            }
        }

        protected abstract ASPxWebControl CreateControl();

        protected virtual void AssignInitialProperties()
        {
            control.ID = Settings.Name;
            control.EnableTheming = Settings.EnableTheming;
            control.SkinID = Settings.SkinID ?? string.Empty;
            control.Width = Settings.Width;
            control.Height = Settings.Height;
        }

        /// <summary>Renders the control to HTML.</summary>
        public MvcHtmlString GetHtml()
        {
            var writer = new System.IO.StringWriter();
            using (var html = new HtmlTextWriter(writer))
                Control.RenderControl(html);
            return MvcHtmlString.Create(writer.ToString());
        }
    }

    /// <summary>Marker type whose assembly holds the MVC extension scripts.</summary>
    public static class DevExpressHelper
    {
    }

    /// <summary>The HTML editor extension: reads the HTML that the editor posts under its name.</summary>
    public class HtmlEditorExtension
    {
        public static string GetHtml(string name)
        {
            return HttpContext.Current.Request.Unvalidated.Form[name];
        }
    }
}

namespace DevExpress.Web.Mvc.UI
{
    /// <summary>The factory that views reach through Html.DevExpress(); extension methods add the extensions.</summary>
    public class ExtensionsFactory
    {
        public ExtensionsFactory(HtmlHelper html) { Html = html; }
        public HtmlHelper Html { get; private set; }
    }
}

namespace DevExpress.Web.Mvc.Internal
{
    public static class Utils
    {
        /// <summary>URL of a controller action from route values, in the current request.</summary>
        public static string GetUrl(object routeValues)
        {
            var values = new RouteValueDictionary(routeValues);
            var requestContext = HttpContext.Current.Request.RequestContext;
            return UrlHelper.GenerateUrl(null, null, null, values, RouteTable.Routes, requestContext, false);
        }
    }

    /// <summary>Pairs an extension type with its settings type.</summary>
    public abstract class ExtensionRegistrator
    {
        public abstract Type ExtensionClass { get; }
        public abstract Type SettingsClass { get; }
        protected abstract ASPxWebControl[] GetControls();
    }

    public static class ExportUtils
    {
        /// <summary>Makes the result a file download named after fileName and its format.</summary>
        public static void PrepareDownloadResult(string defaultName, string fileName, bool saveAsFile, string fileFormat, ref FileStreamResult result)
        {
            string name = string.IsNullOrEmpty(fileName) ? defaultName : fileName;
            if (!string.IsNullOrEmpty(fileFormat) && !string.IsNullOrEmpty(name) && !name.EndsWith("." + fileFormat, StringComparison.OrdinalIgnoreCase))
                name += "." + fileFormat;
            if (saveAsFile)
                result.FileDownloadName = name;
        }
    }
}
