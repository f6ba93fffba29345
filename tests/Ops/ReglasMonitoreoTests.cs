/*
 * Checks the monitoring rules as pure functions given a fixed present: the expiry status of a date
 * against a warning window, and the CAE numbers left per CFE type with their alert level and
 * expiry flag.
 */
using System;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Monitor;
using BelreVex.Cfe.Core.Services;
using Xunit;

namespace UcfeSuite.Tests.Ops
{
    public class ReglasMonitoreoTests
    {
        /// <summary>
        /// A fixed present keeps every result independent of the clock.
        /// </summary>
        private static readonly DateTime Ahora = new DateTime(2024, 6, 1);

        [Fact]
        public void ExpiryIsRedWhenPastOrMissingAndNeutralInsideTheWindow()
        {
            Assert.Equal(MonitorStatus.Red, ReglasMonitoreo.EstadoVencimiento(Ahora.AddDays(-1), 30, Ahora));
            Assert.Equal(MonitorStatus.Red, ReglasMonitoreo.EstadoVencimiento(null, 30, Ahora));
            // Ten days ahead falls inside the 30-day window, so Neutral; 60 days ahead is past it,
            // so Green.
            Assert.Equal(MonitorStatus.Neutral, ReglasMonitoreo.EstadoVencimiento(Ahora.AddDays(10), 30, Ahora));
            Assert.Equal(MonitorStatus.Green, ReglasMonitoreo.EstadoVencimiento(Ahora.AddDays(60), 30, Ahora));
        }

        [Fact]
        public void CaeAvailabilityCountsTheNumbersLeftAgainstTheMinimum()
        {
            // Range 1 to 100 delivered up to 95 leaves 5 numbers; the new range has delivered none
            // and leaves 100.
            var usado = new Cae { NumeroDesde = 1, NumeroHasta = 100, EntregadoHasta = 95, FechaVencimiento = Ahora.AddYears(1) };
            var nuevo = new Cae { NumeroDesde = 1, NumeroHasta = 100, FechaVencimiento = Ahora.AddYears(1) };

            var bajo = ReglasMonitoreo.Disponibilidad(CfeTypes.eTicket, new[] { usado }, 20, Ahora);
            Assert.Equal(5, bajo.Disponibilidad);
            Assert.Equal(100, bajo.DisponibilidadTotal);
            Assert.Equal(NivelTipoDeNotificacion.AlertaNivelAlta, bajo.NivelTipoDeNotificacion);

            var medio = ReglasMonitoreo.Disponibilidad(CfeTypes.eTicket, new[] { usado, nuevo }, 60, Ahora);
            // Numbers left add across CAEs: 5 + 100 = 105.
            Assert.Equal(105, medio.Disponibilidad);
            Assert.Equal(NivelTipoDeNotificacion.AlertaNivelMedia, medio.NivelTipoDeNotificacion);
            Assert.False(medio.TieneAlertaVencimientoCae);

            // An expired CAE raises the expiry alert whatever its numbers left.
            nuevo.FechaVencimiento = Ahora.AddDays(-1);
            Assert.True(ReglasMonitoreo.Disponibilidad(CfeTypes.eTicket, new[] { nuevo }, 20, Ahora).TieneAlertaVencimientoCae);
        }
    }
}
