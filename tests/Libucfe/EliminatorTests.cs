using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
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
                // The services run under the stand-in service control manager: a process with its lock file.
                string temp = Directory.CreateDirectory(folder.File("tmp")).FullName;
                var services = new List<Process>();
                foreach (string name in new[] { "LibUcfeTest", "RenlaNor-1", "RenlaNor-2" })
                {
                    Process service = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false });
                    services.Add(service);
                    File.WriteAllText(Path.Combine(temp, name + ".lock"), service.Id.ToString());
                }

                string output = folder.Run("Eliminator.exe", "", new Dictionary<string, string> { ["TMPDIR"] = temp });

                foreach (Process service in services)
                    Assert.True(service.WaitForExit(5000));
                Assert.Empty(Directory.GetFiles(temp));
                string log = File.ReadAllText(folder.File("Logs/LibUcfeServiceEliminator.log"));
                Assert.Contains("Los servicios de Ucfe Cliente se han detenido", log);
                Assert.Contains("Los servicios de impresión se han detenido", log);
                Assert.DoesNotContain("ERROR", log);
                Assert.Contains("Se ha completado el proceso.", output);
            }
        }
    }
}
