/*
 * Drains the queue of received CFE records and forwards each one to its company's ERP tuple space
 * as an ISO 8583 message. Work walks the queue with CfeRecibido.GetPrimerEncolado and loads each
 * record's SobreRecibido and Empresa. It keeps the company and its tuple space from one record to
 * the next while the company stays the same. Records whose company has no ERP tuple space
 * configured, or whose tuple space cannot be found, are logged and skipped. For the rest,
 * ReservarProximoIntentoDeEnvioErp stamps the send count and times before the record is updated
 * and written to the tuple space.
 */
using Trx.Coordination.TupleSpace;
using Trx.Exceptions;
using Trx.Messaging;
using Trx.Messaging.Iso8583;
using BelreVex;
using System;
using System.Diagnostics;
using System.Globalization;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Reports;

namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Descripcion de la tarea CfeRecibidoErpSender
    /// </summary>
    public class CfeRecibidoErpSenderTask : global::BelreVex.ITask
    {
        #region ITask Members

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ITrxService _TrxService;
        /// <summary>
        /// Valor o referencia al servicio al cual pertenece la tarea.
        /// </summary>
        public ITrxService TrxService
        {
            get { return this._TrxService; }
            set { this._TrxService = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Construye una nueva tarea CfeRecibidoErpSender
        /// </summary>
        public CfeRecibidoErpSenderTask()
        {
            // Runs InitializationUtils.InitializeDalAndBrl when the task is built, so it happens
            // before Work uses the entity lookups.
            InitializationUtils.InitializeDalAndBrl();
        }

        #endregion

        #region ITask Methods

        /// <summary>
        /// Implementa el trabajo de esta tarea.
        /// </summary>
        public void Work()
        {
            // TrxService and its BelreVex instance must be set, because tuple spaces are looked up
            // through BelreVex; otherwise Work fails before reading the queue.
            if ((TrxService == null) || (TrxService.BelreVex == null))
                throw new ConfigurationException(StringTable.GetString(19771));

            // Both values live across loop iterations, so consecutive records of the same company
            // reuse one Empresa and one tuple space lookup.
            IBelreVexTupleSpace tpErp = null;
            Empresa empresaProcesada = null;

            CfeRecibido cfeRecibido = CfeRecibido.GetPrimerEncolado(true, true, false);
            while (cfeRecibido != null)
            {
                SobreRecibido sobre = SobreRecibido.Get(cfeRecibido.IdSobreRecibido, false, false);
                // A queued record without its envelope ends Work with BugException instead of
                // being skipped.
                if (sobre == null) throw new BugException();

                if (empresaProcesada == null || empresaProcesada.Id != sobre.IdEmpresa)
                {
                    // Si se cambio la empresa debo buscar su espacio de tuplas también.
                    empresaProcesada = Empresa.Get(sobre.IdEmpresa);
                    // Clearing tpErp on a company change forces the tuple space lookup below for
                    // the new company.
                    tpErp = null;
                }

                // Verificar que la empresa tenga configurado el ERP.
                if (string.IsNullOrEmpty(empresaProcesada.ErpTupleSpaceName) || string.IsNullOrEmpty(empresaProcesada.ErpTupleSpaceContextName))
                {
                    TrxService.Logger.Warn(string.Format(StringTable.GetString(19890), empresaProcesada.Id, empresaProcesada.NombreFantasia));
                    // Moves on by fetching the next queued record with the current Id, leaving
                    // this record untouched.
                    cfeRecibido = CfeRecibido.GetPrimerEncolado(true, true, cfeRecibido.Id, false);
                    continue;
                }
                // Busco si se cambio el ERP o no tenia TupleSpace cargado.
                if (tpErp == null || tpErp.Name != empresaProcesada.ErpTupleSpaceName)
                    tpErp = TrxService.BelreVex.GetTupleSpaceByName(empresaProcesada.ErpTupleSpaceName);

                // Verificar que el ERP esté donde corresponde y hacer el envío
                if (tpErp == null)
                {
                    // The name is configured but BelreVex returned no tuple space with it; the
                    // record is logged and skipped the same way.
                    TrxService.Logger.Warn(string.Format(StringTable.GetString(20114), empresaProcesada.Id, empresaProcesada.NombreFantasia, empresaProcesada.ErpTupleSpaceName));
                    cfeRecibido = CfeRecibido.GetPrimerEncolado(true, true, cfeRecibido.Id, false);
                    continue;
                }

                // Enviar el CFE recibido al ERP
                try
                {
                    // The send count and retry time are set on the object before the state change
                    // and before UpdateEnviadoErp is called.
                    ReservarProximoIntentoDeEnvioErp(cfeRecibido);

                    cfeRecibido.Estado = EstadoCfeRecibido.EnviadoAlErpSeEsperaRespuesta;

                    // Crear mensaje de notificacion a sistemas ERP con espacio de tuplas ERP
                    Iso8583Message message = new Iso8583Message(400);
                    // Numeric values are written with the invariant culture, so their text does
                    // not depend on the server's locale.
                    message.Fields.Add(2, cfeRecibido.Uuid);
                    message.Fields.Add(3, ((int)cfeRecibido.TipoCfe).ToString(CultureInfo.InvariantCulture));
                    message.Fields.Add(4, cfeRecibido.Serie);
                    message.Fields.Add(5, cfeRecibido.Numero.ToString(CultureInfo.InvariantCulture));
                    message.Fields.Add(11, cfeRecibido.Id.ToString(CultureInfo.InvariantCulture));
                    // The envelope's registration time goes into field 12 and its date into field
                    // 13, each built from its parts with a format from StringTable.
                    message.Fields.Add(12, string.Format(StringTable.GetString(20344), sobre.FechaHoraAlta.Hour, sobre.FechaHoraAlta.Minute, sobre.FechaHoraAlta.Second));
                    message.Fields.Add(13, string.Format(StringTable.GetString(20381), sobre.FechaHoraAlta.Year, sobre.FechaHoraAlta.Month, sobre.FechaHoraAlta.Day));
                    // Field 56 is added only when Adenda is non-empty; field 60 always carries the
                    // full XML.
                    if (!string.IsNullOrEmpty(cfeRecibido.Adenda)) message.Fields.Add(56, cfeRecibido.Adenda);
                    message.Fields.Add(60, cfeRecibido.Xml);

                    // Actualizar base de datos
                    cfeRecibido.UpdateEnviadoErp();

                    // Escribir en el tuple space
                    IContext<TrxServiceMessage> ctxtGenErp = tpErp.Write(new TrxServiceMessage(empresaProcesada.ErpTupleSpaceContextName, message), 60000, empresaProcesada.ErpTupleSpaceContextName);
                }
                catch (Exception ex)
                {
                    // Any failure while reserving, building, updating or writing is logged with
                    // the record Id and the loop goes on; changes already made on the object are
                    // not undone here.
                    TrxService.Logger.Error(string.Format(StringTable.GetString(20422), cfeRecibido.Id), ex);
                }

                // Stopping is checked only after a send attempt, so Work ends between records; the
                // skip paths above do not check it.
                if (Equals(TrxService.State, TrxServiceState.Stopping)) return;

                cfeRecibido = CfeRecibido.GetPrimerEncolado(true, true, cfeRecibido.Id, false);
            }
        }

        /// <summary>
        /// Records this attempt and schedules the next one: it sets the send time, sets the first
        /// send time only once, and raises the send count, starting at 1 when it is null.
        /// </summary>
        private static void ReservarProximoIntentoDeEnvioErp(CfeRecibido cfeRecibido)
        {
            var ahora = DateTime.Now;

            cfeRecibido.FechaEnvioErp = ahora;

            if (!cfeRecibido.FechaPrimerEnvioErp.HasValue)
            {
                cfeRecibido.FechaPrimerEnvioErp = ahora;
            }

            if (cfeRecibido.CantidadDeEnviosErp.HasValue)
            {
                cfeRecibido.CantidadDeEnviosErp = cfeRecibido.CantidadDeEnviosErp.Value + 1;
            }
            else
            {
                cfeRecibido.CantidadDeEnviosErp = 1;
            }

            // Back-off by send count: sends 1 to 3 retry after 10 minutes, 4 to 6 after 1 hour, 7
            // after 4 hours, and 8 or more after 1 day. For example, a fifth send at 10:00 sets
            // the retry time to 11:00.
            switch (cfeRecibido.CantidadDeEnviosErp.Value)
            {
                case 1:
                case 2:
                case 3:  cfeRecibido.FechaReintentoEnvioErp = ahora.AddMinutes(10d); break;
                case 4:
                case 5:
                case 6:  cfeRecibido.FechaReintentoEnvioErp = ahora.AddHours(1d);    break;
                case 7:  cfeRecibido.FechaReintentoEnvioErp = ahora.AddHours(4d);    break;
                default: cfeRecibido.FechaReintentoEnvioErp = ahora.AddDays(1d);     break;
            }
        }
        #endregion
    }
}
