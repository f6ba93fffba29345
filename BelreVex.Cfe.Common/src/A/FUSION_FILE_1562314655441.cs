using System;
using System.IO;
using System.Reflection;

namespace A
{
    internal class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str) { }
    }

    /// <summary>
    /// The static constructor runs once, on first use of the type. Initialize is empty, so calling
    /// it only forces that first run.
    /// </summary>
    internal class ExportFusion
    {
        private static readonly Assembly _exportAssembly;

        /// <summary>
        /// Class will load the merged assembly
        /// </summary>
        static ExportFusion()
        {
            // Both handlers are attached before Assembly.Load below, because that load can only
            // succeed through OnAssemblyResolve.
            AppDomain.CurrentDomain.ResourceResolve +=
                new ResolveEventHandler(OnResourceResolve);

            AppDomain.CurrentDomain.AssemblyResolve +=
                new ResolveEventHandler(OnAssemblyResolve);

            Assembly currentAssembly = Assembly.GetExecutingAssembly();

            // Get the main assembly name containing the embedded assemblies.
            string resourceName = GetMainAssemblyFromResource(currentAssembly);

            // The requested name ends in '&', so no file on disk matches it and the runtime falls
            // back to the AssemblyResolve handler.
            _exportAssembly = Assembly.Load(resourceName);
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public ExportFusion()
        {
        }

        /// <summary>
        /// Initialize
        /// </summary>
        internal static void Initialize()
        {
        }

        /// <summary>
        /// Will be called if no assembly resource has been found. This function will try to load the
        /// file from an embedded resource. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly currentAssembly = Assembly.GetExecutingAssembly();

            // Verify whether the assembly is a resource or not
            string mainAssemblyName = GetMainAssemblyFromResource(currentAssembly);
            // This is a prefix match, so any requested name that starts with the resource name is
            // served from the embedded stream.
            if (args.Name.StartsWith(mainAssemblyName))
            {
                Stream stream = currentAssembly.GetManifestResourceStream(mainAssemblyName);
                // The raw resource bytes pass through this call before loading.
                byte[] assemblyData = c517f9473555605ca397fdae786fe0f3b.cb81c4119a9183f0770084bf800d17f04(97L, stream);
                return Assembly.Load(assemblyData);
            }

            return null;
        }

        /// <summary>
        /// Get the main assembly file name from the resources.
        /// </summary>
        /// <param name="currentAssembly"></param>
        /// <returns></returns>
        private static string GetMainAssemblyFromResource(Assembly currentAssembly)
        {
            string fullAssemblyName = currentAssembly.FullName;
            int pos = fullAssemblyName.IndexOf(',');
            if (pos >= 0)
            {
                fullAssemblyName = fullAssemblyName.Substring(0, pos);
            }
            return fullAssemblyName + '&';
        }

        private static Assembly OnResourceResolve(Object sender, ResolveEventArgs args)
        {
            // While the static constructor is still running, _exportAssembly is null and this
            // returns null. After that, it returns the assembly only if it holds a resource whose
            // name exactly matches the request.
            if (_exportAssembly != null)
            {
                foreach (string resource in _exportAssembly.GetManifestResourceNames())
                {
                    if (resource == args.Name)
                    {
                        return _exportAssembly;
                    }
                }

                return null;
            }

            return _exportAssembly;
        }

    }
}
