using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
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
        private static string RunUpdate(ProgramFolder folder, string argument, int upgradeExitCode, string hash = null)
        {
            ProgramFolder.CompileService(folder.File("LibUcfeService.exe"), 0);
            File.WriteAllText(folder.File("data.txt"), "old");

            string newService = Path.Combine(folder.Path, "..", Path.GetFileName(folder.Path) + "-service.exe");
            ProgramFolder.CompileService(newService, upgradeExitCode);
            byte[] zip;
            using (var stream = new MemoryStream())
            {
                using (var archive = new ZipArchive(stream, ZipArchiveMode.Create))
                {
                    archive.CreateEntryFromFile(newService, "LibUcfeService.exe");
                    using (var writer = new StreamWriter(archive.CreateEntry("data.txt").Open()))
                        writer.Write("new");
                }
                zip = stream.ToArray();
            }
            File.Delete(newService);
            hash = hash ?? string.Concat(SHA256.Create().ComputeHash(zip).Select(b => b.ToString("x2")));
            string descriptor = $"<UpdateDescriptor><Version>0.0.1</Version><Hash>{hash}</Hash></UpdateDescriptor>";

            using (var site = new UpdateSite(new Dictionary<string, byte[]>
            {
                ["UcfeCliente-0.0.xml"] = Encoding.UTF8.GetBytes(descriptor),
                ["UcfeCliente-0.0.zip"] = zip
            }))
            {
                File.WriteAllText(folder.File(Updater + ".config"),
                    $"<configuration><appSettings><add key=\"UrlUpdater\" value=\"{site.Url}\" /></appSettings></configuration>");
                return folder.Run(Updater, argument);
            }
        }

        private static ProgramFolder NewFolder() => new ProgramFolder(Updater, "<CarpetaDeTrabajo>.</CarpetaDeTrabajo>");

        [Fact]
        public void GetDownloadsVerifiesAndDeploysTheUpdate()
        {
            using (var folder = NewFolder())
            {
                string output = RunUpdate(folder, "get", 0);

                Assert.Contains("La actualización ha sido desplegada exitosamente", output);
                Assert.Equal("new", File.ReadAllText(folder.File("data.txt")));
                Assert.Equal("/u", File.ReadAllText(folder.File("upgraded")));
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
                string output = RunUpdate(folder, "get=0.0", 0, new string('0', 64));

                Assert.Contains("difiere del informado en el descriptor", output);
                Assert.DoesNotContain("Desplegando la actualización", output);
                Assert.Equal("old", File.ReadAllText(folder.File("data.txt")));
                Assert.False(File.Exists(folder.File("upgraded")));
            }
        }

        [Fact]
        public void AFailedDatabaseUpgradeRestoresTheBackup()
        {
            using (var folder = NewFolder())
            {
                string output = RunUpdate(folder, "get", 1);

                Assert.Contains("Restaurando respaldo de archivos", output);
                Assert.Contains("La actualización no ha podido ser desplegada", output);
                Assert.Equal("old", File.ReadAllText(folder.File("data.txt")));
            }
        }

        [Fact]
        public void ABadArgumentPrintsTheUsage()
        {
            using (var folder = NewFolder())
            {
                string output = folder.Run(Updater, "install");

                Assert.Contains("Modo de uso: LibUcfeServiceUpdater [deploy|get[=version_number]]", output);
            }
        }
    }
}
