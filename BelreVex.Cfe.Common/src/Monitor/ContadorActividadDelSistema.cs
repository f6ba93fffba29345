namespace BelreVex.Cfe.Common.Monitor
{
    using Trx;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Globalization;

    /// <summary>
    /// Permite contabilizar la actividad del sistema utilizando el patrón singleton
    /// </summary>
    public class ContadorActividadDelSistema
    {
        /// <summary>
        /// Name of the system parameter (ParametroNvDeSistema) that keeps the counters between runs.
        /// </summary>
        public const string CampoEnParametrosSistemaParaGuardarElContador = "ContadorActividadDelSistema";
        /// <summary>
        /// Cache de la instancia
        /// </summary>
        private static volatile ContadorActividadDelSistema instance;
        /// <summary>
        /// Contiene las contabilizaciones de la actividad de TRX
        /// </summary>
        private Dictionary<int, ContabilizacionActividadDelSistema> _actividad = new Dictionary<int,ContabilizacionActividadDelSistema>();
        /// <summary>
        /// Empresa cacheada para el método GetHistoricoCfeTodasEmpresas
        /// </summary>
        private ContabilizacionActividadDelSistema _act;

        /// <summary>
        /// Constructor privado
        /// </summary>
        private ContadorActividadDelSistema()
        {
        }

        /// <summary>
        /// Información de contabilización por empresa
        /// </summary>
        public Dictionary<int, ContabilizacionActividadDelSistema> Actividad
        {
            get
            {
                return _actividad;
            }
            set
            {
                _actividad = value;
            }
        }

        /// <summary>
        /// Obtiene la instancia del contador de actividad
        /// </summary>
        /// <returns>Retorna la instancia del contador de actividad</returns>
        public static ContadorActividadDelSistema GetInstance()
        {
            if (instance == null)
            {
                // Double-checked locking: instance is volatile so the second null test inside the
                // lock sees any write made by another thread.
                lock (typeof(ContadorActividadDelSistema))
                {
                    if (instance == null)
                    {
                        instance = new ContadorActividadDelSistema();
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// Creates and registers the company's counter on first use. Callers must hold the lock on
        /// _actividad, because Dictionary is not thread-safe.
        /// </summary>
        private ContabilizacionActividadDelSistema GetContabilizacionEmpresa(int idEmpresa)
        {
            ContabilizacionActividadDelSistema cact;

            if(_actividad.ContainsKey(idEmpresa))
                cact = _actividad[idEmpresa];
            else
            {
                cact = new ContabilizacionActividadDelSistema(idEmpresa);
                _actividad.Add(idEmpresa, cact);
            }

            return cact;
        }

        /// <summary>
        /// Contabiliza un CFE recibido
        /// </summary>
        /// <param name="idEmpresa">Id de la empresa de la actividad a contabilizar</param>
        public void ContabilizarCfeRecibido(int idEmpresa)
        {
            // Locks the same dictionary object that GetResumen locks through Actividad, so
            // counting and summarizing never overlap. If the Actividad setter replaced the
            // dictionary, the two locks would no longer match.
            lock (_actividad)
            {
                try
                {
                    ContabilizacionActividadDelSistema cact = GetContabilizacionEmpresa(idEmpresa);
                    cact.ContabilizarCfe();
                }
                catch (Exception) 
                { }
            }
        }

        /// <summary>
        /// Accumulates into res, so several companies can be summed into the same result. Cpm is
        /// the sum of the last 60 seconds. Cph is the current minute's seconds plus the 60 newest
        /// minute buckets.
        /// </summary>
        private void GetResumen(ContabilizacionActividadDelSistema cact, ResumenActividadDelSistema res)
        {
            LinkedListNode<UnidadContabilizacionActividadDelSistema> itCfeRec = cact.HistorialCfeRecibido.First;

            // Cuenta solicitudes por minuto y las solicitudes por hora
            foreach (var contabSeg in cact.Tpm)
            {
                // Cuenta la cantidad de comprobantes recibidos por minuto
                res.Cpm += contabSeg.Cantidad;
                // Cuenta la cantidad de comprobantes recibidos por hora
                if (itCfeRec.Value.UtcFecha.Year == contabSeg.UtcFecha.Year
                    && itCfeRec.Value.UtcFecha.Month == contabSeg.UtcFecha.Month
                    && itCfeRec.Value.UtcFecha.Day == contabSeg.UtcFecha.Day
                    && itCfeRec.Value.UtcFecha.Hour == contabSeg.UtcFecha.Hour
                    && itCfeRec.Value.UtcFecha.Minute == contabSeg.UtcFecha.Minute)
                    res.Cph += contabSeg.Cantidad;

            }

            // The 60 newest minute buckets are taken from the head. The head is the current
            // minute, whose own count only comes from the second buckets matched above.
            for (int i = 60; i > 0; i--)
            {
                if (itCfeRec == null)
                    return;
                res.Cph += itCfeRec.Value.Cantidad;
                itCfeRec = itCfeRec.Next;
            }
        }

        /// <summary>
        /// Builds the chart's value and label arrays, walking listOrigen from its oldest bucket to
        /// its newest. Minutes are grouped into blocks of intervalo. Only minutes at or after ahora
        /// are plotted; earlier ones just reset the running sum at block boundaries.
        /// </summary>
        private void GetDatosEtiquetasResumen(ResumenActividadDelSistema res, LinkedList<UnidadContabilizacionActividadDelSistema> Tpm, LinkedList<UnidadContabilizacionActividadDelSistema> listOrigen, DateTime ahora, int intervalo)
        {
            // Valor para cada unidad: tiempo = x, cantidad = y
            StringBuilder sbValues = new StringBuilder();
            sbValues.Append('[');
            // Etiqueta de cada unidad: valores del eje x
            StringBuilder sbLabels = new StringBuilder();
            sbLabels.Append('[');

            LinkedListNode<UnidadContabilizacionActividadDelSistema> iter = listOrigen.Last;
            bool primeraEtiq = false;
            bool primerValor = false;
            bool espPrimeraImpr = false;
            long cantDur = 0L;
            cantDur = 0L;
            // espPrimeraImpr controls output: when the head minute is not on an interval boundary,
            // the first boundary reached only arms output and emits nothing, which keeps a partial
            // leading block out of the chart.
            DateTime auxMin = listOrigen.First.Value.UtcFecha;
            espPrimeraImpr = (auxMin.Minute % intervalo) == 0 ? true : false;
            while (iter != null)
            {
                cantDur += iter.Value.Cantidad;

                // inserta el valor tpm en la lista de correspondencia directa y si el proximo es nulo inserta el primero
                // de la otra lista comparando fechas
                if (iter.Previous == null && Tpm != null)
                    foreach (UnidadContabilizacionActividadDelSistema contab in Tpm)
                    {
                        if (iter.Value.UtcFecha.Year == contab.UtcFecha.Year
                            && iter.Value.UtcFecha.Month == contab.UtcFecha.Month
                            && iter.Value.UtcFecha.Day == contab.UtcFecha.Day
                            && iter.Value.UtcFecha.Hour == contab.UtcFecha.Hour
                            && iter.Value.UtcFecha.Minute == contab.UtcFecha.Minute)
                            cantDur += contab.Cantidad;
                    }

                if (iter.Value.UtcFecha >= ahora)
                {
                    if (iter.Previous != null)
                    {
                        // Si segundo rango es multiplo de 2 horas
                        if (iter.Value.UtcFecha.Minute == 0 && iter.Value.UtcFecha.Hour % 2 == 0)
                        {
                            if (espPrimeraImpr)
                            {
                                if (primeraEtiq) { sbLabels.Append(','); }
                                sbLabels.Append(string.Format("'{0}hs'",iter.Value.UtcFecha.ToLocalTime().Hour));
                                primeraEtiq = true;
                            }
                        }
                        else
                            // Si minuto rango es multiplo del intervalo
                            if (iter.Value.UtcFecha.Minute % intervalo == 0)
                                if (espPrimeraImpr)
                                {
                                    if (primeraEtiq) sbLabels.Append(',');
                                    sbLabels.Append("''");
                                    primeraEtiq = true;
                                }

                        if (iter.Value.UtcFecha.Minute % intervalo == 0)
                        {
                            if (espPrimeraImpr)
                            {
                                if (primerValor)
                                {
                                    sbValues.Append(',');
                                }
                                sbValues.Append(cantDur.ToString(CultureInfo.InvariantCulture));
                                primerValor = true;
                                cantDur = 0;
                            }

                            espPrimeraImpr = true;
                        }
                    }
                }
                else
                {
                    // Si minuto rango es multiplo del intervalo
                    if (iter.Value.UtcFecha.Minute % intervalo == 0)
                    {
                        cantDur = 0;
                    }
                }


                // The newest bucket always closes the series with its partial block. Its label
                // shows the next hour when the block crosses into an odd hour.
                if (iter.Previous == null)
                {
                    DateTime rangoFin = iter.Value.UtcFecha.AddMinutes(intervalo - 1);
                    if (primeraEtiq) sbLabels.Append(',');
                    sbLabels.Append(iter.Value.UtcFecha.Hour != rangoFin.Hour && iter.Value.UtcFecha.Hour % 2 != 0 ? string.Format("'{0}hs'", rangoFin.ToLocalTime().Hour) : "''");
                    sbValues.Append(',');
                    sbValues.Append(cantDur.ToString(CultureInfo.InvariantCulture));
                }

                iter = iter.Previous;
            }
            sbValues.Append("]");
            res.DatosSerieCfeRecibido = sbValues.ToString();
            sbLabels.Append("]");
            res.EtiquetasSerieCfeRecibido = sbLabels.ToString();
        }

        /// <summary>
        /// Builds a combined minute history for all companies. With no companies, an empty default
        /// history is kept so the chart still has its full time axis.
        /// </summary>
        private LinkedList<UnidadContabilizacionActividadDelSistema> GetHistoricoCfeTodasEmpresas(DateTime ahora)
        {
            LinkedList<UnidadContabilizacionActividadDelSistema> listOrigen = null;

            if (Actividad.Values.Count == 0)
            {
                // Empresa por defecto
                if (_act == null)
                    _act = new ContabilizacionActividadDelSistema(0);
                _act.Actualizar(ahora);
                listOrigen = _act.HistorialCfeRecibido;
            }
            else
                _act = null;

            // Cuenta CFE recibidos:
            foreach (ContabilizacionActividadDelSistema cact in Actividad.Values)
            {
                UnidadContabilizacionActividadDelSistema auxMin;

                if (listOrigen == null)
                {
                    listOrigen = new LinkedList<UnidadContabilizacionActividadDelSistema>();
                    foreach (UnidadContabilizacionActividadDelSistema unidadOld in cact.HistorialCfeRecibido)
                    {
                        LinkedListNode<UnidadContabilizacionActividadDelSistema> node = listOrigen.AddLast(new UnidadContabilizacionActividadDelSistema() { UtcFecha = unidadOld.UtcFecha, Cantidad = unidadOld.Cantidad });
                    }
                }
                else
                    for (int i = listOrigen.Count - 1; i >= 0; i--)
                        listOrigen.ElementAt(i).Cantidad += cact.HistorialCfeRecibido.ElementAt(i).Cantidad;
                // The head is the current minute; that company's per-second counts for it are
                // added here, since they have not yet been folded into the minute history.
                auxMin = listOrigen.ElementAt(0);

                // Recorre CFE procesados por segundo
                foreach (UnidadContabilizacionActividadDelSistema item in cact.Tpm)
                {
                    if ((auxMin.UtcFecha.Year == item.UtcFecha.Year)
                        && (auxMin.UtcFecha.Month == item.UtcFecha.Month)
                        && (auxMin.UtcFecha.Day == item.UtcFecha.Day)
                        && (auxMin.UtcFecha.Hour == item.UtcFecha.Hour)
                        && (auxMin.UtcFecha.Minute == item.UtcFecha.Minute))
                        auxMin.Cantidad += item.Cantidad;
                }
            }

            return listOrigen;
        }

        /// <summary>
        /// Obtiene la contabilización de la actividad del sistema
        /// </summary>
        /// <returns>Devuelve la contabilización de la actividad del sistema</returns>
        public ResumenActividadDelSistema GetResumen()
        {
            // Cerrando el bloqueo antes de finalizar
            // el bloque, se asegura de que se libere incluso
            // si se produce una excepción

            lock (Actividad)
            {
                ResumenActividadDelSistema res = new ResumenActividadDelSistema();
                DateTime ahora = DateTime.UtcNow;

                foreach (var cact in Actividad.Values)
                {
                    cact.Actualizar(ahora);
                    GetResumen(cact, res);
                }

                // The chart covers the last 720 minutes (12 hours) including the current one,
                // truncated to whole minutes. For example, at 14:35:20 it starts at 02:36:00.
                DateTime dtPrimeroPlot = ahora.AddMinutes(-719);
                dtPrimeroPlot = new DateTime(dtPrimeroPlot.Year, dtPrimeroPlot.Month, dtPrimeroPlot.Day, dtPrimeroPlot.Hour, dtPrimeroPlot.Minute, 0, DateTimeKind.Utc);

                // Tpm is passed as null because the combined history already includes each
                // company's current-minute seconds.
                GetDatosEtiquetasResumen(res, null, GetHistoricoCfeTodasEmpresas(ahora), dtPrimeroPlot, 10);
                
                return res;
            }
        }

        /// <summary>
        /// Obtiene la contabilización de la actividad del sistema
        /// </summary>
        /// <param name="idEmpresa">Id de la empresa</param>
        /// <returns>Devuelve la contabilización de la actividad del sistema para la empresa</returns>
        public ResumenActividadDelSistema GetResumen(int idEmpresa)
        {
            // Cerrando el bloqueo antes de finalizar
            // el bloque, se asegura de que se libere incluso
            // si se produce una excepción
            lock (Actividad)
            {
                // Asking for an unknown company registers an empty counter for it, which
                // GetResumen() then includes in its totals.
                ContabilizacionActividadDelSistema cact = GetContabilizacionEmpresa(idEmpresa);
                DateTime ahora = DateTime.UtcNow;

                cact.Actualizar(ahora);

                ResumenActividadDelSistema res = new ResumenActividadDelSistema();
                GetResumen(cact, res);

                DateTime dtPrimeroPlot = ahora.AddMinutes(-719);
                dtPrimeroPlot = new DateTime(dtPrimeroPlot.Year, dtPrimeroPlot.Month, dtPrimeroPlot.Day, dtPrimeroPlot.Hour, dtPrimeroPlot.Minute, 0, DateTimeKind.Utc);

                GetDatosEtiquetasResumen(res, cact.Tpm, cact.HistorialCfeRecibido, dtPrimeroPlot, 10);

                return res;
            }
        }
    }
}
