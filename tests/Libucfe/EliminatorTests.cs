using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UcfeSuite.Tests.Cfeinbox;
using Xunit;

namespace UcfeSuite.Tests.Libucfe
{
    public class EliminatorTests
    {
        [Fact]
        public void StopsAndUninstallsTheClientAndPrintingServices()
        {
            using (var folder = new ProgramFolder("Eliminator.exe",
                "<ServiceInstanceName>LibUcfeTest</ServiceInstanceName><EnablePrinting>true</EnablePrinting>"))
            {
                // The client service runs under mono-service, its lock file in the temp folder of the
                // stand-in service control manager; the printing services are processes with a lock file.
                string temp = Directory.CreateDirectory(folder.File("tmp")).FullName;
                string data = folder.File("data"), lockFile = Path.Combine(temp, "LibUcfeTest.lock");
                LibUcfeServiceFixture.EscribirSettings(data, LibUcfeServiceFixture.PuertoLibre());
                LibUcfeServiceFixture.IniciarConMonoService(data, lockFile);
                for (int i = 0; i < 100 && !File.Exists(lockFile); i++) Thread.Sleep(200);
                var services = new List<Process> { Process.GetProcessById(int.Parse(File.ReadAllText(lockFile))) };
                foreach (string name in new[] { "RenlaNor-1", "RenlaNor-2" })
                {
                    Process service = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false });
                    services.Add(service);
                    File.WriteAllText(Path.Combine(temp, name + ".lock"), service.Id.ToString());
                }

                string output = folder.Run("Eliminator.exe", "", new Dictionary<string, string> { ["TMPDIR"] = temp });

                // Stopped is seen once the lock file is gone; the process may end a moment later, and
                // Mono's WaitForExit does not wait for a process that is not its child.
                foreach (Process service in services)
                {
                    for (int i = 0; i < 50 && !service.HasExited; i++) Thread.Sleep(100);
                    Assert.True(service.HasExited);
                }
                Assert.Empty(Directory.GetFiles(temp));
                string log = File.ReadAllText(folder.File("Logs/LibUcfeServiceEliminator.log"));
                Assert.Contains("Los servicios de Ucfe Cliente se han detenido", log);
                Assert.Contains("Los servicios de impresión se han detenido", log);
                Assert.DoesNotContain("ERROR", log);
                Assert.DoesNotContain("no se ha encontrado", log);
                Assert.Contains("Se ha completado el proceso.", output);
            }
        }
    }
}
