/*
 * Holds process-wide static state for the service: its program name, version numbers, a root
 * directory and the current settings object. LoadSettings reads ServicioUcfePos2000Settings.config
 * from the root directory into Settings, and SaveSettings writes Settings back to the same path.
 * Settings stays null until LoadSettings runs or a value is assigned.
 */
using System;

namespace BelreVex.Cfe.ServicioUcfePos2000.Common
{
    public static class ServicioUcfePos2000Info 
	{
        public const string ProgramName = "UCFEPOS2000";

        public static int CurrentServicioUcfePos2000Version = 1;
        public static decimal CurrentUcfePublicacionWebDbVersion = 20140114.1M;
        public static decimal OldUcfePublicacionWebDbVersion = 20140114.1M;

        private static string _rootPath = null;
        public static string RootPath
        {
            get
            {
                // The root path is filled in from the application base directory, with a trailing
                // backslash, when first read. A null or empty value, including one assigned
                // through the setter, is recomputed on the next read. If that lookup throws, the
                // error is swallowed and the stored null or empty value is returned.
                if (string.IsNullOrEmpty(_rootPath))
                {
                    try
                    {
                        string path = AppDomain.CurrentDomain.BaseDirectory;
                        if (!path.EndsWith("\\")) path += "\\";

                        _rootPath = path;
                    }
                    catch { }
                }

                return _rootPath;
            }
            set
            {
                _rootPath = value;
            }
        }


        private static ServicioUcfePos2000Settings _Settings;
        public static ServicioUcfePos2000Settings Settings
        {
            get
            {
                return _Settings;
            }

            set
            {
                _Settings = value;
            }
        }

        private static string GetSettingsPath()
		{
			return string.Format("{0}\\ServicioUcfePos2000Settings.config", RootPath);
		}

        public static void LoadSettings()
		{
			// Deserialize returns a default object when the file is absent, so Settings ends up
			// non-null unless reading throws.
			Settings = ServicioUcfePos2000Settings.Deserialize(GetSettingsPath());
        }

        public static void SaveSettings()
		{
            // Nothing is written when settings were never loaded or assigned.
            if (Settings != null) Settings.Serialize(GetSettingsPath());
        }
    }
}
