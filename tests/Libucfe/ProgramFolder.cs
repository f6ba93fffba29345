/*
 * Sets up a temporary folder holding a copy of a client program taken from the test output folder,
 * plus a Logs folder and a LibUcfeSettings.config wrapping the given settings. Run starts the
 * program under mono in that folder with MONO_PATH set to the test output folder, so the program's
 * dependencies resolve from there. Run returns the program's combined output. CompileService
 * builds a small executable that tests install as LibUcfeService.exe. Dispose removes the folder.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.CSharp;

namespace UcfeSuite.Tests.Libucfe
{
    /// <summary>
    /// A test folder holding one of the client programs, run with mono as its user runs it; the
    /// assemblies it needs are found in the test's own output folder through MONO_PATH.
    /// </summary>
    internal sealed class ProgramFolder : IDisposable
    {
        /// <summary>
        /// This property hides System.IO.Path inside the class, which is why every path call is
        /// written out in full.
        /// </summary>
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "libucfe-" + Guid.NewGuid().ToString("N"));

        public ProgramFolder(string programName, string settingsXml)
        {
            Directory.CreateDirectory(System.IO.Path.Combine(Path, "Logs"));
            // The File method below likewise hides System.IO.File; the copy fails if the program
            // is not in the test output folder.
            System.IO.File.Copy(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, programName), System.IO.Path.Combine(Path, programName));
            // settingsXml is inserted as raw child elements, so callers pass well-formed XML
            // fragments.
            System.IO.File.WriteAllText(System.IO.Path.Combine(Path, "LibUcfeSettings.config"),
                "<?xml version=\"1.0\"?><LibUcfeSettings><ConfigFile>LibUcfe.config</ConfigFile>" + settingsXml + "</LibUcfeSettings>");
        }

        public string File(string name) => System.IO.Path.Combine(Path, name);

        public string Run(string program, string arguments, IDictionary<string, string> environment = null)
        {
            // Arguments follow the program name after one space; the working folder is the test
            // folder, so relative paths in settings resolve there.
            var start = new ProcessStartInfo("mono", program + " " + arguments)
            {
                WorkingDirectory = Path, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            start.EnvironmentVariables["MONO_PATH"] = AppDomain.CurrentDomain.BaseDirectory;
            if (environment != null)
                foreach (var variable in environment)
                    start.EnvironmentVariables[variable.Key] = variable.Value;
            using (Process process = Process.Start(start))
            {
                // Standard output and standard error are read to their ends and returned as one
                // string.
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>A stand-in LibUcfeService.exe: run with /u (the database upgrade) it writes "upgraded" and exits with the code given.</summary>
        public static void CompileService(string path, int upgradeExitCode)
        {
            // The compiled program writes its arguments, joined by spaces, to a file named
            // "upgraded" in its working folder and returns the given exit code; run with /u it
            // leaves "/u".
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { GenerateExecutable = true, OutputAssembly = path },
                "class P { static int Main(string[] a) { System.IO.File.WriteAllText(\"upgraded\", string.Join(\" \", a)); return " + upgradeExitCode + "; } }");
            // The first compiler error is raised so a broken build stops the test.
            if (results.Errors.HasErrors)
                throw new InvalidOperationException(results.Errors[0].ToString());
        }

        public void Dispose()
        {
            // An IOException is ignored so that a file still in use does not fail a test that
            // already passed.
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }
}
