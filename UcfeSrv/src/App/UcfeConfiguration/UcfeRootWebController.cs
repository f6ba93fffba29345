using System;

namespace App.UcfeConfiguration
{
    /// <summary>
    /// Where the web side of the installation serves its documents from: the installation
    /// directory, of which the printed-representation directory must be a subdirectory.
    /// </summary>
    internal static class UcfeRootWebController
    {
        public static string BaseInformePath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }
    }
}
