/*
 * Answers monitoring queries for the whole system or one company: queued envelopes, yesterday's
 * DGI report, the parameters needed to issue (UI value, certificate expiries, CAE availability),
 * alarms, activity and the tills that report through the UCFE library. Each query opens its own
 * short DAL transaction and grades what it reads as Green, Neutral or Red, using ReglasMonitoreo
 * for expiry windows and CAE percentages. ObtenerEstadoSituacionEmpresa calls most of the other
 * public methods, builds one summary per company and keeps it in a process-wide cache. Two
 * thresholds of the status report are stored as system parameters and read and written through the
 * helpers below.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using System.Security.Cryptography.X509Certificates;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Cache;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Monitor;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal;
using Trx.Logging;

namespace BelreVex.Cfe.Core.Services
{
    /// <summary>
    /// Server side of IMonitorServices: the state of the queues, the daily reports, the
    /// parameters a company needs to issue (UI value, certificates, CAE), alarms, activity and the
    /// points of issue, each read through the DAL services and graded green, neutral or red.
    /// </summary>
    [ErrorHandlingBehavior(
        ExceptionToFaultConverter = typeof(CfeServiceFaultProvider),
        EnforceFaultContract = false
    )]
    public class MonitorServices : IMonitorServices
    {
        /// <summary>
        /// Static, so every MonitorServices instance in the process shares these cached summaries,
        /// keyed by company id.
        /// </summary>
        private static readonly MemoryCache CacheEstadoSituacion = new MemoryCache("EstadoSituacionEmpresa");
        private readonly IDalServices dalServices;
        private ILogger logger;

        public MonitorServices()
        {
            // The DAL services come from the provider's current factory when the instance is
            // built, so that factory must be set before any MonitorServices is created.
            dalServices = DalFactoryProvider.GetInstance().GetDalServices();
        }

        public string LoggerName { get; set; }

        public ILogger Logger
        {
            // Created on first use. Setting LoggerName after that has no effect unless Logger is
            // reset to null or replaced.
            get => logger ?? (logger = LogManager.GetLogger(LoggerName ?? "BelreVex.UCFE.Logger"));
            set => logger = value;
        }

        #region Ayudantes

        /// <summary>
        /// Reads a system parameter in a read-only transaction and returns null when the parameter
        /// does not exist, which lets callers fall back to defaults.
        /// </summary>
        private string ParametroSistema(string nombre)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
                return dalServices.GetParametroNvDeSistema(td, nombre)?.Valor;
        }

        /// <summary>
        /// Inserts the parameter when it is missing and updates it otherwise, all inside one
        /// writable transaction.
        /// </summary>
        private void GuardarParametroSistema(string nombre, string valor)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                var parametro = dalServices.GetParametroNvDeSistema(td, nombre);
                if (parametro == null)
                    dalServices.InsertParametroNvDeSistema(td, new ParametroNvDeSistema { Nombre = nombre, Valor = valor });
                else
                {
                    parametro.Valor = valor;
                    dalServices.UpdateParametroNvDeSistema(td, parametro);
                }
                // The insert or update is committed here, before the descriptor is disposed.
                td.Transaction.Commit();
            }
        }

        private CantidadSobresEmitidosEncolados SobresEncolados(int? idEmpresa, bool esEnvioADgi)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                long cantidad = dalServices.GetCantidadSobresEmitidosEncolados(td, idEmpresa, esEnvioADgi);
                // A queue is never graded red: zero envelopes is Green, and any positive count is
                // only Neutral.
                return new CantidadSobresEmitidosEncolados(cantidad == 0 ? MonitorStatus.Green : MonitorStatus.Neutral, cantidad);
            }
        }

        /// <summary>
        /// The signing certificate's expiry, read from the certificate file the company names;
        /// null when it cannot be read.
        /// </summary>
        private DateTime? VencimientoCertificado(Empresa empresa)
        {
            // Every failure, from a malformed URI to a wrong password, ends as a logged warning
            // and a null result, which the grading later treats as red.
            try
            {
                var ruta = empresa.UriCertificado;
                if (string.IsNullOrEmpty(ruta))
                    return null;
                // A file: URI is turned into a local path so that File.Exists and the certificate
                // constructor receive a plain path.
                if (ruta.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                    ruta = new Uri(ruta).LocalPath;
                if (!File.Exists(ruta))
                    return null;
                // The stored password is decrypted only when one exists. The certificate is
                // disposed as soon as NotAfter has been read.
                using (var certificado = new X509Certificate2(ruta, string.IsNullOrEmpty(empresa.ClaveCertificado) ? null : CryptoHelper.DecryptToString(empresa.ClaveCertificado)))
                    return certificado.NotAfter;
            }
            catch (Exception ex)
            {
                Logger.Warn("No se pudo leer el certificado de la empresa " + empresa.Rut + ": " + ex.Message);
                return null;
            }
        }

        #endregion

        #region Sobres encolados

        public CantidadSobresEmitidosEncolados CantidadSobresEmitidosADgiEncolados()
        {
            return SobresEncolados(null, true);
        }

        public CantidadSobresEmitidosEncolados CantidadSobresEmitidosADgiEncoladosByEmpresa(int idEmpresa)
        {
            return SobresEncolados(idEmpresa, true);
        }

        public CantidadSobresEmitidosEncolados CantidadSobresEmitidosAEmisoresEncolados()
        {
            return SobresEncolados(null, false);
        }

        public CantidadSobresEmitidosEncolados CantidadSobresEmitidosAEmisoresEncoladosByEmpresa(int idEmpresa)
        {
            return SobresEncolados(idEmpresa, false);
        }

        #endregion

        #region Reporte diario

        public MonitorResult ReporteDelDiaAnterior()
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // System-wide view: Red as soon as any company appears in the DAL's list of report
                // problems, with no Neutral stage.
                return new MonitorResult(dalServices.GetEmpresasConProblemasEnReporte(td).Count == 0 ? MonitorStatus.Green : MonitorStatus.Red);
            }
        }

        /// <summary>
        /// Green once DGI accepted (or processed) yesterday's report, neutral while it is on its
        /// way, red when it is missing, rejected or failed.
        /// </summary>
        public MonitorResult ReporteDelDiaAnteriorByEmpresa(int idEmpresa)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                var reporte = dalServices.GetReporteByEmpresaFecha(td, idEmpresa, DateTime.Today.AddDays(-1));
                // A missing report is treated like a rejected or failed one.
                if (reporte == null || reporte.Estado == EstadoReporte.Rechazado || reporte.Estado == EstadoReporte.Error)
                    return new MonitorResult(MonitorStatus.Red);
                // Any other state, such as one still being sent or awaiting an answer, is Neutral.
                return new MonitorResult(reporte.Estado == EstadoReporte.Aceptado || reporte.Estado == EstadoReporte.ProcesadoPorDgi ? MonitorStatus.Green : MonitorStatus.Neutral);
            }
        }

        #endregion

        #region Parametros

        /// <summary>
        /// The system-wide parameter issuing needs: today's UI value.
        /// </summary>
        public EstadoParametrosSistema ValidarParametros()
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // The UI table is keyed by today's date as an eight-digit yyyyMMdd integer built
                // from the formatted string.
                var valorUi = dalServices.GetValorUi(td, int.Parse(DateTime.Today.ToString("yyyyMMdd")));
                return new EstadoParametrosSistema(valorUi == null ? MonitorStatus.Red : MonitorStatus.Green)
                {
                    ValorUi = valorUi == null ? "Sin valor de UI para hoy" : valorUi.Valor.ToString(),
                    ValorUiRed = valorUi == null
                };
            }
        }

        /// <summary>
        /// The ref arguments are loaded only when the caller passes null, and the loaded values are
        /// handed back. A caller that already holds the company, its tills or the certificate
        /// expiry avoids rereading them, and one that passes nulls receives them for later use.
        /// </summary>
        public EstadoParametrosSistema ValidarParametrosByEmpresa(int idEmpresa, ref Empresa empresa, ref List<CajaResumido> cajas, ref DateTime? vencimientoCertificado, bool deshabilitarEmpresaPorCertificadoVencidoONulo)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                if (empresa == null)
                    empresa = dalServices.GetEmpresa(td, idEmpresa);
                if (cajas == null)
                    cajas = dalServices.GetCajasByEmpresa(td, idEmpresa);
            }
            // A certificate that cannot be read stays null here, so the file is read again on the
            // next call with a null argument.
            if (!vencimientoCertificado.HasValue)
                vencimientoCertificado = VencimientoCertificado(empresa);

            // The company is disabled only when the caller asks for it, the certificate is missing
            // or already expired, and the company is not disabled yet, so repeated calls do not
            // disable it twice.
            if (deshabilitarEmpresaPorCertificadoVencidoONulo && (!vencimientoCertificado.HasValue || vencimientoCertificado.Value < DateTime.Now) && empresa.Deshabilitada != true)
            {
                Logger.Warn("La empresa " + empresa.Rut + " se deshabilita: su certificado está vencido o no se pudo leer");
                // The in-memory flag is set too, so the company returned through ref already shows
                // the change.
                empresa.Deshabilitada = true;
                using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
                {
                    dalServices.DeshabilitarEmpresa(td, empresa.Id);
                    td.Transaction.Commit();
                }
            }

            // The system-wide UI check is merged into the company result, and a missing UI value
            // turns the whole result red even when every company-level check is green.
            var estado = ValidarParametrosCajaByEmpresa(empresa, cajas, vencimientoCertificado);
            var sistema = ValidarParametros();
            estado.ValorUi = sistema.ValorUi;
            estado.ValorUiRed = sistema.ValorUiRed;
            if (sistema.ValorUiRed)
                estado.Status = MonitorStatus.Red;
            return estado;
        }

        public EstadoParametrosSistema ValidarParametrosCajaByEmpresa(Empresa empresa, List<CajaResumido> cajas, DateTime? vencimientoCertficado)
        {
            var ahora = DateTime.Now;
            // One timestamp is used for every check so that they all agree on the same moment.
            // Neutral, meaning inside the warning window, does not make the overall status red,
            // but it does set VencimientoCertificadoFirmaRed, because that flag is true for
            // anything other than Green.
            var estadoCertificado = ReglasMonitoreo.EstadoVencimiento(vencimientoCertficado, empresa.VencCertificadoVentanaEnDias, ahora);

            // Only enabled tills with a known UCFE certificate expiry count, and the earliest
            // expiry is the one graded. With no such till, the UCFE check is Green and its text is
            // empty.
            var vencimientosCajas = (cajas ?? new List<CajaResumido>()).Where(c => c.Deshabilitada != true && c.VencimientoCertificadoUcfe.HasValue).Select(c => c.VencimientoCertificadoUcfe.Value).ToList();
            DateTime? vencimientoUcfe = vencimientosCajas.Count == 0 ? (DateTime?)null : vencimientosCajas.Min();
            var estadoUcfe = vencimientosCajas.Count == 0 ? MonitorStatus.Green : ReglasMonitoreo.EstadoVencimiento(vencimientoUcfe, empresa.VencCertificadoVentanaEnDias, ahora);

            List<ResumenDisponibilidadCae> disponibilidad;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                // Annulled and fully used CAE ranges are dropped, and the rest are grouped by CFE
                // type so each type gets one availability summary. For example, a range from 1 to
                // 100 handed out up to 40 has 60 of 100 numbers left (60%). With a minimum of 20%,
                // that is informative; 15% would be a medium alert and 9% a high one.
                disponibilidad = dalServices.GetCaesDeEmpresa(td, empresa.Id).Where(c => !c.Anulado && !c.TotalmenteUtilizado)
                    .GroupBy(c => c.TipoCfe).Select(g => ReglasMonitoreo.Disponibilidad(g.Key, g, empresa.PorcentajeCaeDisponibles, ahora)).ToList();
            }
            // The stored switch disables only the availability alarm. Expired CAE ranges still
            // turn the result red.
            bool monitorearCae = !ObtenerDeshabilitarMonitoreoDisponibilidadCaeReporteEstado();
            bool caeRojo = monitorearCae && disponibilidad.Any(d => d.NivelTipoDeNotificacion == NivelTipoDeNotificacion.AlertaNivelAlta);
            bool caeVencido = disponibilidad.Any(d => d.TieneAlertaVencimientoCae);

            // Only a high-level availability alert counts as red. A medium alert appears in the
            // description but leaves the status green.
            bool rojo = estadoCertificado == MonitorStatus.Red || estadoUcfe == MonitorStatus.Red || caeRojo || caeVencido;
            return new EstadoParametrosSistema(rojo ? MonitorStatus.Red : MonitorStatus.Green)
            {
                VencimientoCertificadoFirma = vencimientoCertficado.HasValue ? vencimientoCertficado.Value.ToString("yyyy-MM-dd") : "Sin certificado",
                VencimientoCertificadoFirmaRed = estadoCertificado != MonitorStatus.Green,
                VencimientoCertificadoUcfe = vencimientoUcfe.HasValue ? vencimientoUcfe.Value.ToString("yyyy-MM-dd") : string.Empty,
                VencimientoCertificadoUcfeRed = estadoUcfe != MonitorStatus.Green,
                DetalleDisponibilidadCae = disponibilidad,
                DisponibilidadFolios = string.Join("; ", disponibilidad.Select(d => d.Descripcion)),
                DisponibilidadFoliosRed = caeRojo,
                VencimientoCae = caeVencido ? "Hay CAE vencidos" : string.Empty,
                VencimientoCaeRed = caeVencido
            };
        }

        #endregion

        #region Alarmas y actividad

        public CantidadAlarmasGeneradas CantidadAlarmasGeneradas()
        {
            return Alarmas(null);
        }

        public CantidadAlarmasGeneradas CantidadAlarmasGeneradasByEmpresa(int idEmpresa)
        {
            return Alarmas(idEmpresa);
        }

        private CantidadAlarmasGeneradas Alarmas(int? idEmpresa)
        {
            var desde = DateTime.Today;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
                return new CantidadAlarmasGeneradas(dalServices.CantidadAlarmasGeneradas(td, desde, idEmpresa), desde);
        }

        public ResumenActividadDelSistema ActividadDelSistema()
        {
            return ContadorActividadDelSistema.GetInstance().GetResumen();
        }

        public ResumenActividadDelSistema ActividadDelSistemaByEmpresa(int idEmpresa)
        {
            return ContadorActividadDelSistema.GetInstance().GetResumen(idEmpresa);
        }

        #endregion

        #region Situacion de la empresa

        /// <summary>
        /// The company's state as the status page shows it, kept for the minutes the system
        /// parameter sets.
        /// </summary>
        public EstadoSituacionEmpresa ObtenerEstadoSituacionEmpresa(int idEmpresa)
        {
            // A cached summary is returned as is until its absolute expiry, so changes made in the
            // meantime appear only after it expires.
            string clave = idEmpresa.ToString();
            var enCache = CacheEstadoSituacion.Get(clave) as EstadoSituacionEmpresa;
            if (enCache != null)
                return enCache;

            Empresa empresa = null;
            List<CajaResumido> cajas = null;
            DateTime? vencimiento = null;
            // False is passed, so building the summary never disables the company. All three ref
            // values start as null and are loaded inside that call.
            var parametros = ValidarParametrosByEmpresa(idEmpresa, ref empresa, ref cajas, ref vencimiento, false);
            var ahora = DateTime.Now;
            // Maps a red flag to a high-level alert and anything else to an informative one.
            Func<bool, NivelTipoDeNotificacion> nivel = rojo => rojo ? NivelTipoDeNotificacion.AlertaNivelAlta : NivelTipoDeNotificacion.Informativo;
            var aDgi = CantidadSobresEmitidosADgiEncoladosByEmpresa(idEmpresa);
            var aEmisores = CantidadSobresEmitidosAEmisoresEncoladosByEmpresa(idEmpresa);
            var reporte = ReporteDelDiaAnteriorByEmpresa(idEmpresa);
            // Only tills graded red are kept. Their count drives the text and the notification
            // level below.
            var puntos = ObtenerEstadoDePuntosDeEmisionConLibUcfe(idEmpresa).Where(p => p.Status == MonitorStatus.Red).ToList();

            var estado = new EstadoSituacionEmpresa
            {
                Rut = empresa.Rut,
                RazonSocial = empresa.RazonSocial,
                NombreComercial = empresa.NombreFantasia,
                FechaSalidaProduccion = empresa.FechaSalidaProduccion,
                ValorUi = parametros.ValorUi,
                ValorUiNivelNotificacion = nivel(parametros.ValorUiRed),
                ValorUiNivelNotificacionFechaGeneracion = ahora,
                DisponibilidadFolios = parametros.DisponibilidadFolios,
                DisponibilidadFoliosNivelNotificacion = nivel(parametros.DisponibilidadFoliosRed),
                DisponibilidadFoliosNivelNotificacionFechaGeneracion = ahora,
                DetalleDisponibilidadCae = parametros.DetalleDisponibilidadCae,
                DisponibilidadFoliosRed = parametros.DisponibilidadFoliosRed,
                VencimientoCae = parametros.VencimientoCae,
                VencimientoCertificadoFirma = parametros.VencimientoCertificadoFirma,
                VencimientoCertificadoFirmaNivelNotificacion = nivel(parametros.VencimientoCertificadoFirmaRed),
                VencimientoCertificadoFirmaNivelNotificacionFechaGeneracion = ahora,
                VencimientoCertificadoUcfe = parametros.VencimientoCertificadoUcfe,
                VencimientoCertificadoUcfeNivelNotificacion = nivel(parametros.VencimientoCertificadoUcfeRed),
                VencimientoCertificadoUcfeNivelNotificacionFechaGeneracion = ahora,
                ReporteDelDiaAnterior = reporte.Status.ToString(),
                ReporteDelDiaAnteriorNivelNotificacion = nivel(reporte.Status == MonitorStatus.Red),
                ReporteDelDiaAnteriorNivelNotificacionFechaGeneracion = ahora,
                SobresEncoladosDgi = aDgi.Cantidad.ToString(),
                SobresEncoladosDgiNivelNotificacion = NivelTipoDeNotificacion.Informativo,
                SobresEncoladosDgiNivelNotificacionFechaGeneracion = ahora,
                SobresEncoladosEmisores = aEmisores.Cantidad.ToString(),
                SobresEncoladosEmisoresNivelNotificacion = NivelTipoDeNotificacion.Informativo,
                SobresEncoladosEmisoresNivelNotificacionFechaGeneracion = ahora,
                EstadoPuntosDeEmision = puntos.Count == 0 ? "OK" : puntos.Count + " puntos de emisión sin reportar",
                PuntosDeEmisionConProblemasNotificacion = nivel(puntos.Count > 0),
                PuntosDeEmisionConProblemasNotificacionFechaGeneracion = ahora,
                PuntosDeEmisionConProblemas = puntos
            };
            // The expiry is absolute, counted from the moment the summary is stored, so a later
            // read never extends it.
            int minutos = ParametrosManager.GetInstance().MinutosCacheEstadoSituacionEmpresa();
            CacheEstadoSituacion.Set(clave, estado, DateTimeOffset.Now.AddMinutes(minutos));
            return estado;
        }

        /// <summary>
        /// Each till linked through the UCFE library with the time since it last reported; a
        /// till silent for longer than the configured minutes is red.
        /// </summary>
        public List<EstadoCajaLibUcfe> ObtenerEstadoDePuntosDeEmisionConLibUcfe(int idEmpresa)
        {
            // The threshold is read once per call, before the DAL query, and applied to every
            // till.
            int maximo = ObtenerCantidadMinutosSinReportarTerminalReporteEstado();
            List<EstadoCajaLibUcfe> estados;
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
                estados = dalServices.ObtenerEstadoDePuntosDeEmisionConLibUcfe(td, idEmpresa);
            foreach (var estado in estados)
            {
                // A till that never reported has no minute count and is red. Otherwise only a
                // count strictly above the threshold is red: with a threshold of 60, 60 minutes is
                // green and 61 is red.
                bool silencioso = !estado.CantidadDeMinutosSinReportar.HasValue || estado.CantidadDeMinutosSinReportar.Value > maximo;
                estado.Status = silencioso ? MonitorStatus.Red : MonitorStatus.Green;
                estado.NivelTipoDeNotificacion = silencioso ? NivelTipoDeNotificacion.AlertaNivelAlta : NivelTipoDeNotificacion.Informativo;
                // The description shows the last report time and the minutes, or "Nunca informó"
                // when there is no report date.
                estado.Descripcion = estado.FechaUltimoInforme.HasValue
                    ? string.Format("Último informe {0:yyyy-MM-dd HH:mm} ({1:0} minutos)", estado.FechaUltimoInforme.Value, estado.CantidadDeMinutosSinReportar)
                    : "Nunca informó";
            }
            return estados;
        }

        #endregion

        #region Parametros del reporte de estado

        public int ObtenerCantidadMinutosSinReportarTerminalReporteEstado()
        {
            int minutos;
            // A parameter that is missing or not a valid integer falls back to the default
            // constant.
            return int.TryParse(ParametroSistema(Monitoreo.CantidadMinutosSinReportarTerminalReporteEstado), out minutos)
                ? minutos : Monitoreo.CantidadMinutosSinReportarTerminalReporteEstadoPorDefecto;
        }

        public void ActualizarCantidadMinutosSinReportarTerminalReporteEstado(int cantidadMinutos)
        {
            // Zero and negative values are rejected before anything is stored.
            if (cantidadMinutos <= 0)
                throw new ApplicationException("La cantidad de minutos debe ser positiva");
            GuardarParametroSistema(Monitoreo.CantidadMinutosSinReportarTerminalReporteEstado, cantidadMinutos.ToString());
        }

        public bool ObtenerDeshabilitarMonitoreoDisponibilidadCaeReporteEstado()
        {
            bool deshabilitar;
            // Only text that parses as true disables the check. A missing or unparsable value
            // leaves CAE availability monitored.
            return bool.TryParse(ParametroSistema(Monitoreo.DeshabilitarMonitoreoDisponibilidadCaeReporteEstado), out deshabilitar) && deshabilitar;
        }

        public void ActualizarMonitoreoDisponibilidadCaeReporteEstado(bool deshabilitar)
        {
            // Stores bool.ToString() text, which bool.TryParse in the getter reads back unchanged.
            GuardarParametroSistema(Monitoreo.DeshabilitarMonitoreoDisponibilidadCaeReporteEstado, deshabilitar.ToString());
        }

        #endregion
    }
}
