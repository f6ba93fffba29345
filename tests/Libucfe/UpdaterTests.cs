/*
 * Runs LibUcfeServiceUpdater.exe end to end under mono against a local update site. RunUpdate
 * installs a compiled service and a data.txt reading "old", then builds an update zip holding a
 * new service and a data.txt reading "new". It also builds a descriptor carrying the zip's SHA-256
 * digest unless another hash is given. It serves both files from an UpdateSite named in the
 * updater's config and runs the updater with the given argument. Each test then checks the output,
 * the deployed or restored files, the backup folder and the log.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Xunit;

namespace UcfeSuite.Tests.Libucfe
{
    public class UpdaterTests
    {
        private const string Updater = "LibUcfeServiceUpdater.exe";

        /// <summary>
        /// Installs client 0.0.0.0 with data.txt "old" in a test folder, serves update 0.0.1 (data.txt
        /// "new" and a LibUcfeService.exe whose database upgrade exits with upgradeExitCode) and runs
        /// the updater with the argument given.
        /// </summary>
        private static string RunUpdate(ProgramFolder folder, string argument, int upgradeExitCode, string hash = null, IDictionary<string, string> environment = null)
        {
            // The installed service is built first, so a deployed update must replace it.
            ProgramFolder.CompileService(folder.File("LibUcfeService.exe"), 0);
            File.WriteAllText(folder.File("data.txt"), "old");

            // The new service is compiled beside the test folder rather than inside it, so it
            // never counts as an installed file, and it is deleted once zipped.
            string newService = Path.Combine(folder.Path, "..", Path.GetFileName(folder.Path) + "-service.exe");
            ProgramFolder.CompileService(newService, upgradeExitCode);
            byte[] zip;
            using (var stream = new MemoryStream())
            {
                // The archive is disposed before ToArray because ZipArchive writes the zip's
                // closing directory only on dispose.
                using (var archive = new ZipArchive(stream, ZipArchiveMode.Create))
                {
                    archive.CreateEntryFromFile(newService, "LibUcfeService.exe");
                    using (var writer = new StreamWriter(archive.CreateEntry("data.txt").Open()))
                        writer.Write("new");
                }
                zip = stream.ToArray();
            }
            File.Delete(newService);
            // Lowercase hex, two characters per byte, so the 32-byte digest becomes 64 characters;
            // a given hash replaces it to test refusal.
            hash = hash ?? string.Concat(SHA256.Create().ComputeHash(zip).Select(b => b.ToString("x2")));
            string descriptor = $"<UpdateDescriptor><Version>0.0.1</Version><Hash>{hash}</Hash></UpdateDescriptor>";

            // The updater asks for these two names; the site is disposed after the run, so it is
            // reachable only while the updater runs.
            using (var site = new UpdateSite(new Dictionary<string, byte[]>
            {
                ["UcfeCliente-0.0.xml"] = Encoding.UTF8.GetBytes(descriptor),
                ["UcfeCliente-0.0.zip"] = zip
            }))
            {
                // UrlUpdater in the updater's own config points it at the local site.
                File.WriteAllText(folder.File(Updater + ".config"),
                    $"<configuration><appSettings><add key=\"UrlUpdater\" value=\"{site.Url}\" /></appSettings></configuration>");
                return folder.Run(Updater, argument, environment);
            }
        }

        /// <summary>
        /// A working folder of "." resolves to the program folder, since Run starts the program
        /// there.
        /// </summary>
        private static ProgramFolder NewFolder() => new ProgramFolder(Updater, "<CarpetaDeTrabajo>.</CarpetaDeTrabajo>");

        [Fact]
        public void GetDownloadsVerifiesAndDeploysTheUpdate()
        {
            using (var folder = NewFolder())
            {
                string output = RunUpdate(folder, "get", 0);

                Assert.Contains("La actualización ha sido desplegada exitosamente", output);
                Assert.Equal("new", File.ReadAllText(folder.File("data.txt")));
                // "/u" in the upgraded file shows the new service was run for the database upgrade
                // with that argument.
                Assert.Equal("/u", File.ReadAllText(folder.File("upgraded")));
                // The backup folder is named after the installed version and keeps the replaced
                // file.
                Assert.Equal("old", File.ReadAllText(folder.File("UpdaterBackup-0.0.0.0/data.txt")));
                Assert.False(Directory.Exists(folder.File("UpdaterTemp")));
                Assert.Contains("La actualización ha sido desplegada exitosamente", File.ReadAllText(folder.File("Logs/LibUcfeServiceUpdater.log")));
            }
        }

        [Fact]
        public void AWrongHashIsRefused()
        {
            using (var folder = NewFolder())
            {
                // Sixty-four zeros never match the real digest, so the download is refused before
                // any deployment.
                string output = RunUpdate(folder, "get=0.0", 0, new string('0', 64));

                Assert.Contains("difiere del informado en el descriptor", output);
                Assert.DoesNotContain("Desplegando la actualización", output);
                Assert.Equal("old", File.ReadAllText(folder.File("data.txt")));
                // No "upgraded" file means the new service was never run.
                Assert.False(File.Exists(folder.File("upgraded")));
            }
        }

        [Fact]
        public void AFailedDatabaseUpgradeRestoresTheBackup()
        {
            using (var folder = NewFolder())
            {
                // An upgrade exit code of 1 makes the updater restore the backup.
                string output = RunUpdate(folder, "get", 1);

                Assert.Contains("Restaurando respaldo de archivos", output);
                Assert.Contains("La actualización no ha podido ser desplegada", output);
                Assert.Equal("old", File.ReadAllText(folder.File("data.txt")));
            }
        }

        [Fact]
        public void WithTheProgramFolderAsWorkingFolderAFailedDatabaseUpgradeRestoresTheBackup()
        {
            using (var folder = new ProgramFolder(Updater, ""))
            {
                // The working folder is the program folder itself, as when the setting is left empty.
                File.WriteAllText(folder.File("LibUcfeSettings.config"), "<?xml version=\"1.0\"?><LibUcfeSettings><ConfigFile>LibUcfe.config</ConfigFile>" +
                    $"<CarpetaDeTrabajo>{folder.Path}/</CarpetaDeTrabajo></LibUcfeSettings>");
                // Here the working folder is given as the program folder's absolute path with a
                // trailing slash.
                RunUpdate(folder, "get", 1);

                Assert.Equal("old", File.ReadAllText(folder.File("data.txt")));
            }
        }

        [Fact]
        public void WithoutAClientServiceNameThePrintingServicesAreStartedAgain()
        {
            using (var folder = new ProgramFolder(Updater, "<CarpetaDeTrabajo>.</CarpetaDeTrabajo><EnablePrinting>true</EnablePrinting>"))
            {
                // Printing services of the stand-in service control manager: recorded, running, and
                // writing their lock file each time they start.
                string temp = Directory.CreateDirectory(folder.File("tmp")).FullName;
                string[] names = { "RenlaNor-1", "RenlaNor-2" };
                foreach (string name in names)
                {
                    // The shell writes its own PID to the lock file and exec keeps that PID for
                    // sleep, so the lock file names the running process.
                    string[] command = { "/bin/sh", "-c", $"echo $$ > {name}.lock; exec sleep 60" };
                    // The .service file holds the working folder on its first line and then the
                    // command parts.
                    File.WriteAllLines(Path.Combine(temp, name + ".service"), new[] { temp }.Concat(command));
                    Process.Start(new ProcessStartInfo(command[0], $"-c \"{command[2]}\"") { WorkingDirectory = temp, UseShellExecute = false });
                }
                // Waits at most about five seconds (50 × 100 ms) for both lock files before
                // running the update.
                for (int i = 0; i < 50 && !names.All(n => File.Exists(Path.Combine(temp, n + ".lock"))); i++) Thread.Sleep(100);

                // TMPDIR points the updater at the folder holding the service and lock files.
                string output = RunUpdate(folder, "get", 0, null, new Dictionary<string, string> { ["TMPDIR"] = temp });

                Assert.Contains("Los servicios de impresión han sido iniciados", output);
                // The lock files are rewritten on each start, so these PIDs are the restarted
                // processes that must be killed.
                foreach (string name in names)
                    Process.GetProcessById(int.Parse(File.ReadAllText(Path.Combine(temp, name + ".lock")).Trim())).Kill();
            }
        }

        [Fact]
        public void ABadArgumentPrintsTheUsage()
        {
            using (var folder = NewFolder())
            {
                // "install" is not an accepted argument, so the updater prints its usage.
                string output = folder.Run(Updater, "install");

                Assert.Contains("Modo de uso: LibUcfeServiceUpdater [deploy|get[=version_number]]", output);
            }
        }
    }
}
