/*
 * Reports the running assembly's product version from its file version info, using a fixed default
 * when that value is empty; getVersion returns the same text with every parenthesis removed.
 */
using System;
using System.Web;

using System.Reflection;
using System.Diagnostics;

namespace GestionCFE.Utils
{
    public class Version
    {
        private const String VERSION_DEFAULT = "v20130909.1";

        public Version() { }

        public static String getVersion()
        {
            String version = getVersionConParentesis();
            // For example, "(1.0.2)" comes out as "1.0.2".
            version = version.Replace("(", "");
            version = version.Replace(")", "");
            return version;
        }

        public static String getVersionConParentesis()
        {
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            FileVersionInfo myInfo = FileVersionInfo.GetVersionInfo(myAssembly.Location);

            return myInfo.ProductVersion == String.Empty ? VERSION_DEFAULT : myInfo.ProductVersion;
        }
    }
}
