/*
 * Checks the user security rules: which password-policy clauses a candidate password breaks, when
 * a password expires, when failures lead to a block, and whether a company policy falls short of
 * the system policy. Each test builds its policy fresh, so changes made in one assertion do not
 * leak into another.
 */
using System;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Core.Services;
using Xunit;

namespace UcfeSuite.Tests.Ops
{
    public class ReglasSeguridadTests
    {
        private static PoliticaSeguridadUsuario Politica()
        {
            return new PoliticaSeguridadUsuario
            {
                Habilitado = true,
                LargoMinimoClave = 8,
                CantMinimaLetrasClave = 4,
                CantMinimaMinuscClave = 1,
                CantMinimaMayusClave = 1,
                CantMinimaDigitosClave = 2,
                CantMinimaSimbolosClave = 1,
                CantidadHistorialClaves = 3,
                DiasVencimientoClave = 90,
                CantidadErroresParaBloqueo = 3,
                DuracionBloqueoEnMinutos = 15
            };
        }

        [Fact]
        public void PolicyMarksEachRuleThePasswordBreaks()
        {
            // Passes every clause: 10 characters, 5 letters with 4 lowercase and 1 uppercase, 4
            // digits and the # symbol.
            Assert.True(ReglasSeguridad.VerificarPoliticaClave(Politica(), "Clave#2024").CambioExitoso);

            // 5 characters and 2 letters fall short of 8 and 4, while its 2 digits meet the
            // minimum of 2.
            var corta = ReglasSeguridad.VerificarPoliticaClave(Politica(), "aB1#2");
            Assert.False(corta.CambioExitoso);
            Assert.False(corta.LargoMinimoClave);
            Assert.False(corta.CantMinimaLetrasClave);
            Assert.True(corta.CantMinimaDigitosClave);

            // 10 characters meet the length, but there is no uppercase letter and no symbol.
            var sinMayusculasNiSimbolos = ReglasSeguridad.VerificarPoliticaClave(Politica(), "clave12345");
            Assert.False(sinMayusculasNiSimbolos.CambioExitoso);
            Assert.False(sinMayusculasNiSimbolos.CantMinimaMayusClave);
            Assert.False(sinMayusculasNiSimbolos.CantMinimaSimbolosClave);
            Assert.True(sinMayusculasNiSimbolos.LargoMinimoClave);
        }

        [Fact]
        public void DisabledOrMissingPolicyAcceptsAnyPassword()
        {
            var deshabilitada = Politica();
            deshabilitada.Habilitado = false;
            Assert.True(ReglasSeguridad.VerificarPoliticaClave(deshabilitada, "x").CambioExitoso);
            Assert.True(ReglasSeguridad.VerificarPoliticaClave(null, "").CambioExitoso);
        }

        [Fact]
        public void PasswordExpiresAfterThePolicyDaysAndBlockComesWithTheLastAllowedFailure()
        {
            var ahora = new DateTime(2024, 6, 1, 12, 0, 0);
            // With a 90-day expiry, a change 89 days ago is still valid and one 91 days ago is
            // not; a user with no change date counts as expired.
            Assert.False(ReglasSeguridad.ClaveVencida(new Usuario { FechaUltimoCambioClave = ahora.AddDays(-89) }, Politica(), ahora));
            Assert.True(ReglasSeguridad.ClaveVencida(new Usuario { FechaUltimoCambioClave = ahora.AddDays(-91) }, Politica(), ahora));
            Assert.True(ReglasSeguridad.ClaveVencida(new Usuario(), Politica(), ahora));

            Assert.Null(ReglasSeguridad.BloqueoPorFallos(1, Politica(), ahora));
            // With three failures allowed, a count of 1 gives no block and a count of 2 gives one
            // lasting the policy's 15 minutes from now.
            Assert.Equal(ahora.AddMinutes(15), ReglasSeguridad.BloqueoPorFallos(2, Politica(), ahora));
        }

        [Fact]
        public void CompanyPolicyWeakerThanTheSystemsIsRefusedWithWhatItLacks()
        {
            var propia = Politica();
            // An equal policy passes without throwing.
            ReglasSeguridad.ValidarContraPoliticaSistema(Politica(), propia);

            propia.LargoMinimoClave = 6;
            propia.DiasVencimientoClave = 0;
            // Both shortfalls appear in one message, and an expiry of 0 days counts as weaker than
            // the system's 90.
            var ex = Assert.Throws<ApplicationException>(() => ReglasSeguridad.ValidarContraPoliticaSistema(Politica(), propia));
            Assert.Contains("largo mínimo de clave 8", ex.Message);
            Assert.Contains("vencimiento de clave a lo sumo 90 días", ex.Message);
        }
    }
}
