/*
 * Drives ValidadorIp with failure records and checks its blocking on the in-memory cache. In the
 * first test, three failures block one address but not another, the listed block ends 300 seconds
 * after the record's creation time, and unblocking resets the failure count. In the second, a
 * two-second block runs out, and the address is blocked again at its next failure. Random last
 * octets keep addresses apart from those left in the shared cache by earlier runs.
 */
using System;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Core;
using Xunit;

namespace UcfeSuite.Tests.CoreServices
{
    /// <summary>
    /// The address blocking the kernel applies to failed sign-ins (UcfeKernel.RegistrarFalloDeAccesoIp),
    /// on the in-memory cache (no Redis configured). Reads the global settings, so it runs in the
    /// collection of the tests that set them.
    /// </summary>
    [Collection("Ops global settings")]
    public class ValidadorIpTests
    {
        private static RequestParameters Fallo(string ip)
        {
            return new RequestParameters { Ip = ip, FechaCreacion = DateTime.Now, Usuario = "usuario" };
        }

        [Fact]
        public void AnAddressIsBlockedAtTheConfiguredFailuresAndUnblockingForgetsItsHistory()
        {
            // The validator reads the global settings, so they are created only if no other test
            // has set them.
            if (UcfeInfo.Settings == null)
                UcfeInfo.Settings = new UcfeSettings();
            string ip = "10.1.1." + new Random().Next(1, 250);
            string otra = "10.2.2." + new Random().Next(1, 250);
            // As the assertions show, three failures block an address, and the block lasts 300
            // seconds.
            var validador = new ValidadorIp(3, 300, 60);

            validador.RegistrarFalloDeAccesoIp(Fallo(ip));
            validador.RegistrarFalloDeAccesoIp(Fallo(ip));
            Assert.False(validador.EstaBloqueadaIp(ip));
            // A failure from another address in between does not count for ip, so ip's third
            // failure is the one that blocks it.
            validador.RegistrarFalloDeAccesoIp(Fallo(otra));
            validador.RegistrarFalloDeAccesoIp(Fallo(ip));

            Assert.True(validador.EstaBloqueadaIp(ip));
            Assert.False(validador.EstaBloqueadaIp(otra));
            var bloqueada = Assert.Single(validador.ObtenerIpBloqueadas(), r => r.Ip == ip);
            // For example, a record created at 10:00:00 is blocked until 10:05:00.
            Assert.Equal(bloqueada.FechaCreacion.AddSeconds(300), bloqueada.BloqueadoHasta);

            validador.DesbloquearIp(ip);
            // A single failure after unblocking does not block, so the earlier failures were
            // forgotten.
            validador.RegistrarFalloDeAccesoIp(Fallo(ip));
            Assert.False(validador.EstaBloqueadaIp(ip));
        }

        [Fact]
        public void AnAddressWhoseBlockEndedIsBlockedAgainWhileOthersKeepTheListAlive()
        {
            if (UcfeInfo.Settings == null)
                UcfeInfo.Settings = new UcfeSettings();
            string ip = "10.3.3." + new Random().Next(1, 250);
            string otra = "10.4.4." + new Random().Next(1, 250);
            // Here a single failure blocks, and the block lasts 2 seconds.
            var validador = new ValidadorIp(1, 2, 60);

            validador.RegistrarFalloDeAccesoIp(Fallo(ip));
            Assert.True(validador.EstaBloqueadaIp(ip));
            // Two sleeps of 1.2 seconds add up to 2.4 seconds, more than the 2-second block. The
            // failure from otra in between keeps the blocked list in use while ip's block runs
            // out.
            System.Threading.Thread.Sleep(1200);
            validador.RegistrarFalloDeAccesoIp(Fallo(otra));
            System.Threading.Thread.Sleep(1200);
            Assert.False(validador.EstaBloqueadaIp(ip));

            validador.RegistrarFalloDeAccesoIp(Fallo(ip));
            Assert.True(validador.EstaBloqueadaIp(ip));
        }
    }
}
