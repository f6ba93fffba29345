using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Monitor;

namespace BelreVex.Cfe.Core.Services
{
    /// <summary>
    /// How the monitor services grade what they read: an expiry date against its warning
    /// window, and the CAE numbers still to hand out against the company's minimum.
    /// </summary>
    public static class ReglasMonitoreo
    {
        /// <summary>
        /// Red when the date is past, neutral inside the warning window before it, green
        /// otherwise; no date is red.
        /// </summary>
        public static MonitorStatus EstadoVencimiento(DateTime? vencimiento, int ventanaEnDias, DateTime ahora)
        {
            if (!vencimiento.HasValue || vencimiento.Value < ahora)
                return MonitorStatus.Red;
            return vencimiento.Value < ahora.AddDays(ventanaEnDias) ? MonitorStatus.Neutral : MonitorStatus.Green;
        }

        /// <summary>
        /// Share of the CAE numbers of one CFE type still to hand out, graded against the
        /// company's minimum percentage.
        /// </summary>
        public static ResumenDisponibilidadCae Disponibilidad(CfeTypes tipo, IEnumerable<Cae> caes, decimal porcentajeMinimo, DateTime ahora)
        {
            decimal total = 0, disponible = 0;
            bool vencido = false;
            foreach (var cae in caes)
            {
                total += cae.NumeroHasta - cae.NumeroDesde + 1;
                disponible += cae.NumeroHasta - (cae.EntregadoHasta ?? cae.NumeroDesde - 1);
                vencido |= cae.FechaVencimiento < ahora;
            }
            decimal porcentaje = total == 0 ? 0 : Math.Round(disponible * 100 / total, 2);
            return new ResumenDisponibilidadCae
            {
                TipoCfe = tipo,
                Disponibilidad = disponible,
                DisponibilidadTotal = total,
                TieneAlertaVencimientoCae = vencido,
                NivelTipoDeNotificacion = total == 0 || porcentaje < porcentajeMinimo / 2 ? NivelTipoDeNotificacion.AlertaNivelAlta
                    : porcentaje < porcentajeMinimo ? NivelTipoDeNotificacion.AlertaNivelMedia : NivelTipoDeNotificacion.Informativo,
                Descripcion = string.Format("{0}: {1} de {2} números disponibles ({3}%)", tipo, disponible, total, porcentaje)
            };
        }
    }
}
