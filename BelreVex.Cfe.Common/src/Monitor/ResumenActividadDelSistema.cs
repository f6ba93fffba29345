using System;
using System.Collections.Generic;

using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Monitor
{
    /// <summary>
    /// Contiene un resumen de la actividad del sistema
    /// </summary>
    [DataContract]
    public class ResumenActividadDelSistema : MonitorResult
    {
        /// <summary>
        /// Constructor por defecto para la deserialización de la clase
        /// </summary>
        public ResumenActividadDelSistema()
            : base(MonitorStatus.Neutral)
        { }

        /// <summary>
        /// Solicitudes por minuto emitidas
        /// </summary>
        [DataMember]
        public long Cpm { get; set; }
        /// <summary>
        /// Solicitudes por hora emitidas
        /// </summary>
        [DataMember]
        public long Cph { get; set; }
        /// <summary>
        /// Resumen de la actividad de cfe recibidos por unidad de tiempo
        /// </summary>
        [DataMember]
        public string DatosSerieCfeRecibido { get; set; }
        /// <summary>
        /// Etiquetas para el resumen de la actividad de cfe recibidos
        /// </summary>
        [DataMember]
        public string EtiquetasSerieCfeRecibido { get; set; }
    }

    /// <summary>
    /// Contiene la cantidad de alarmas generadas por el sistema
    /// </summary>
    [DataContract]
    public class CantidadAlarmasGeneradas : MonitorResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cantidad">Cantidad de alarmas generadas por el sistema</param>
        /// <param name="fechaAlta">Fecha de alta de las alarmas</param>
        public CantidadAlarmasGeneradas(long cantidad, DateTime fechaAlta)
            : base(MonitorStatus.Neutral)
        {
            Cantidad = cantidad;
            FechaAlta = fechaAlta;
        }

        /// <summary>
        /// Cantidad de alarmas generadas por el sistema
        /// </summary>
        [DataMember]
        public long Cantidad { get; private set; }
        /// <summary>
        /// Fecha de alta de las alarmas
        /// </summary>
        [DataMember]
        public DateTime FechaAlta { get; private set; }
    }

    /// <summary>
    /// Contiene la cantidad de comprobantes de recepción pendientes de aprobación
    /// </summary>
    [DataContract]
    public class CantidadCfeRecibidosPendientesAprobacion : MonitorResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cantidad">Cantidad de CFE recibidos pendientes de aprobación</param>
        public CantidadCfeRecibidosPendientesAprobacion(long cantidad)
            : base(MonitorStatus.Neutral)
        {
            Cantidad = cantidad;
        }

        /// <summary>
        /// Cantidad de CFE recibidos pendientes de aprobación
        /// </summary>
        [DataMember]
        public long Cantidad { get; private set; }
    }

    /// <summary>
    /// Contiene la cantidad de sobres emitidos encolados
    /// </summary>
    [DataContract]
    public class CantidadSobresEmitidosEncolados : MonitorResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="status">Estado del resultado</param>
        /// <param name="cantidad">Cantidad de sobres emitidos encolados en el sistema</param>
        public CantidadSobresEmitidosEncolados(MonitorStatus status, long cantidad)
            : base(status)
        {
            Cantidad = cantidad;
        }

        /// <summary>
        /// Cantidad de sobres emitidos encolados
        /// </summary>
        [DataMember]
        public long Cantidad { get; private set; }
    }

    /// <summary>
    /// Contabilización de actividad del sistema.
    /// </summary>
    [DataContract]
    public class ContabilizacionActividadDelSistema
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ContabilizacionActividadDelSistema()
            : this(0)
        { }

        /// <summary>
        /// Constructor por empresa
        /// </summary>
        /// <param name="idEmpresa">Empresa para la que se contabiliza</param>
        public ContabilizacionActividadDelSistema(int idEmpresa)
        {
            IdEmpresa = idEmpresa;
            Tpm = new LinkedList<UnidadContabilizacionActividadDelSistema>();
            HistorialCfeRecibido = new LinkedList<UnidadContabilizacionActividadDelSistema>();
            UltimaContabilizacion = DateTime.MinValue;
        }

        /// <summary>
        /// Identificador de empresa
        /// </summary>
        [DataMember]
        public int IdEmpresa { get; set; }
        /// <summary>
        /// Lista que representa la transacción por minuto (en segundos)
        /// </summary>
        [DataMember]
        public LinkedList<UnidadContabilizacionActividadDelSistema> Tpm { get; set; }
        /// <summary>
        /// Lista que representa el historial de CFE recibidos (en minutos)
        /// </summary>
        [DataMember]
        public LinkedList<UnidadContabilizacionActividadDelSistema> HistorialCfeRecibido { get; set; }
        /// <summary>
        /// Fecha de la última vez que se realizó una contabilización
        /// </summary>
        [DataMember]
        public DateTime UltimaContabilizacion { get; set; }

        /// <summary>
        /// Contabiliza un CFE en las listas de actividad por minuto y por hora
        /// </summary>
        public void ContabilizarCfe()
        {
            // Timestamps are taken in UTC so the per-second and per-minute buckets line up with
            // the UTC chart window built in GetResumen.
            DateTime ahora = DateTime.UtcNow;
            // Actualizar must run first: it guarantees Tpm holds a bucket for the current second
            // at its head, so First is never null here.
            Actualizar(ahora);
            UnidadContabilizacionActividadDelSistema act = Tpm.First.Value;
            act.Cantidad++;
        }

        /// <summary>
        /// Actualiza las listas para esta empresa
        /// </summary>
        public void Actualizar()
        {
            Actualizar(DateTime.UtcNow);
        }

        /// <summary>
        /// Adds to the given minute bucket every per-second count in Tpm that falls in that same
        /// minute. It is called just before a minute leaves the head of the history, so those
        /// seconds are folded into the minute history.
        /// </summary>
        private void SumaHora(UnidadContabilizacionActividadDelSistema fecha)
        {
            if (Tpm == null || Tpm.Count == 0) return;
            foreach (var contabHora in Tpm)
                if (fecha.UtcFecha.Year == contabHora.UtcFecha.Year
                    && fecha.UtcFecha.Month == contabHora.UtcFecha.Month
                    && fecha.UtcFecha.Day == contabHora.UtcFecha.Day
                    && fecha.UtcFecha.Hour == contabHora.UtcFecha.Hour
                    && fecha.UtcFecha.Minute == contabHora.UtcFecha.Minute)
                    fecha.Cantidad += contabHora.Cantidad;
        }
        /// <summary>
        /// Rolls both histories forward to dt. The minute history holds at most 1440 buckets (24
        /// hours) and the second history at most 60. The newest bucket is always First and the
        /// oldest is Last.
        /// </summary>
        internal void Actualizar(DateTime dt)
        {
            // Si los últimos datos contabilizados tienen más de 24 horas de antigüedad, se borra el historial
            if ((dt - UltimaContabilizacion).TotalMinutes > 24 * 60)
                HistorialCfeRecibido.Clear();

            // A fresh history starts 1439 minutes back, so the loop below fills exactly 1440
            // buckets ending at dt's minute. For example, with dt at 12:00 it starts at 12:01 of
            // the previous day.
            DateTime date = dt.AddMinutes(-(24 * 60 - 1));
            if (HistorialCfeRecibido.Count == 0)
                HistorialCfeRecibido.AddLast(new UnidadContabilizacionActividadDelSistema() { UtcFecha = date });

            // The head is advanced one minute at a time until it matches dt's minute. Each new
            // bucket goes in at the front and the oldest is dropped past 1440, so the count stays
            // fixed.
            UnidadContabilizacionActividadDelSistema cabeza = HistorialCfeRecibido.First.Value;
            while (cabeza.UtcFecha.Year != dt.Year
                || cabeza.UtcFecha.Month != dt.Month
                || cabeza.UtcFecha.Day != dt.Day
                || cabeza.UtcFecha.Hour != dt.Hour
                || cabeza.UtcFecha.Minute != dt.Minute)
            {
                // The per-second counts for the minute being left behind are copied in before a
                // newer minute is added at the head.
                SumaHora(cabeza);

                HistorialCfeRecibido.AddFirst(new UnidadContabilizacionActividadDelSistema() { UtcFecha = cabeza.UtcFecha.AddMinutes(1) });
                if (HistorialCfeRecibido.Count > 1440)
                    HistorialCfeRecibido.RemoveLast();
                cabeza = HistorialCfeRecibido.First.Value;
            }

            // After more than 60 seconds of inactivity, no per-second bucket is still inside the
            // window, so the list is rebuilt from scratch.
            if ((dt - UltimaContabilizacion).TotalSeconds > 60)
                Tpm.Clear();

            // A fresh per-second list starts 59 seconds back so the loop produces exactly 60
            // buckets ending at dt's second.
            date = dt.AddSeconds(-59);
            if (Tpm.Count == 0)
                Tpm.AddLast(new UnidadContabilizacionActividadDelSistema() { UtcFecha = date });
            cabeza = Tpm.First.Value;
            while (cabeza.UtcFecha.Year != dt.Year
                || cabeza.UtcFecha.Month != dt.Month
                || cabeza.UtcFecha.Day != dt.Day
                || cabeza.UtcFecha.Hour != dt.Hour
                || cabeza.UtcFecha.Minute != dt.Minute
                || cabeza.UtcFecha.Second != dt.Second)
            {
                Tpm.AddFirst(new UnidadContabilizacionActividadDelSistema() { UtcFecha = cabeza.UtcFecha.AddSeconds(1) });
                if (Tpm.Count > 60)
                    Tpm.RemoveLast();
                cabeza = Tpm.First.Value;
            }

            // This is recorded only after both lists are rolled, because the clear thresholds
            // above compare against the previous call's time.
            UltimaContabilizacion = dt;
        }
    }
}
