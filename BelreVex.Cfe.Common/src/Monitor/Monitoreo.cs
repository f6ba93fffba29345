/*
 * Static entry point for the monitoring checks. Most methods resolve the monitor services anew on
 * every call and forward to them, using the ByEmpresa variant when a company id is passed.
 * Received CFEs awaiting commercial approval are counted through CfeRecibido directly. The
 * web-query check and the company-less emission-point check return Green without inspecting
 * anything. The per-company emission-point check compares terminal states with the configured
 * minute limit to choose between Green and Red.
 */
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common.Cache;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;

namespace BelreVex.Cfe.Common.Monitor
{
    public static class Monitoreo
    {
        /// <summary>
        /// Clave de parámetro que indica si se deshabilita el monitoreo de disponibilidad de CAE en el reporte de estado
        /// </summary>
        public static string DeshabilitarMonitoreoDisponibilidadCaeReporteEstado = "DeshabilitarMonitoreoDisponibilidadCaeReporteEstado";
        /// <summary>
        /// Clave de parámetro que indica la cantidad de minutos que debe estar sin reportar el último trx-term para
        /// que sea considerado con estado rojo en el reporte de estado.
        /// </summary>
        public static string CantidadMinutosSinReportarTerminalReporteEstado = "CantidadMinutosSinReportarTerminalReporteEstado";
        /// <summary>
        /// Cantidad de minutos por defecto que se utiliza cuando no está definido el parámetro CantidadMinutosSinReportarTerminalReporteEstado.
        /// </summary>
        public static int CantidadMinutosSinReportarTerminalReporteEstadoPorDefecto = 720;

        /// <summary>
        /// Not stored: each access asks ServicesFactoryProvider for its instance and the monitor
        /// services again.
        /// </summary>
        private static IMonitorServices MonitorServices
        {
            get { return ServicesFactoryProvider.GetInstance().GetMonitorServices(); }
        }

        /// <summary>
        /// The parameterless overload calls the general service method and the idEmpresa overload
        /// calls its ByEmpresa variant; the other forwarding pairs below follow the same pattern.
        /// </summary>
        public static CantidadSobresEmitidosEncolados CantidadSobresEmitidosADgiEncolados()
        {
            return MonitorServices.CantidadSobresEmitidosADgiEncolados();
        }

        public static CantidadSobresEmitidosEncolados CantidadSobresEmitidosADgiEncolados(int idEmpresa)
        {
            return MonitorServices.CantidadSobresEmitidosADgiEncoladosByEmpresa(idEmpresa);
        }

        public static CantidadSobresEmitidosEncolados CantidadSobresEmitidosAEmisoresEncolados()
        {
            return MonitorServices.CantidadSobresEmitidosAEmisoresEncolados();
        }

        public static CantidadSobresEmitidosEncolados CantidadSobresEmitidosAEmisoresEncolados(int idEmpresa)
        {
            return MonitorServices.CantidadSobresEmitidosAEmisoresEncoladosByEmpresa(idEmpresa);
        }

        public static MonitorResult ReporteDelDiaAnterior()
        {
            return MonitorServices.ReporteDelDiaAnterior();
        }

        public static MonitorResult ReporteDelDiaAnterior(int idEmpresa)
        {
            return MonitorServices.ReporteDelDiaAnteriorByEmpresa(idEmpresa);
        }

        /// <summary>
        /// The value returned by GetWithFilterByEstadoFirst is ignored. Only the count written to
        /// the out parameter is used, covering CFEs in either DebeSerEnviadoAlErp or
        /// EnviadoAlErpSeEsperaRespuesta state.
        /// </summary>
        public static CantidadCfeRecibidosPendientesAprobacion CfeRecibidosPendienteAprobacionComercial()
        {
            int intCantidadCfeRecibidosPendienteAprobacionComercial;
            CfeRecibido.GetWithFilterByEstadoFirst(
                new CfeRecibidoFilterByEstado() {
                    Estado = EstadoCfeRecibido.DebeSerEnviadoAlErp,
                    EstadoAlternativo = EstadoCfeRecibido.EnviadoAlErpSeEsperaRespuesta
                },
                1, 
                out intCantidadCfeRecibidosPendienteAprobacionComercial
            );

            return new CantidadCfeRecibidosPendientesAprobacion(intCantidadCfeRecibidosPendienteAprobacionComercial);
        }

        /// <summary>
        /// Same count as the overload above, with IdEmpresa added to the filter.
        /// </summary>
        public static CantidadCfeRecibidosPendientesAprobacion CfeRecibidosPendienteAprobacionComercial(int idEmpresa)
        {
            int intCantidadCfeRecibidosPendienteAprobacionComercial;
            CfeRecibido.GetWithFilterByEstadoFirst(
                new CfeRecibidoFilterByEstado()
                {
                    Estado = EstadoCfeRecibido.DebeSerEnviadoAlErp,
                    EstadoAlternativo = EstadoCfeRecibido.EnviadoAlErpSeEsperaRespuesta,
                    IdEmpresa = idEmpresa
                },
                1,
                out intCantidadCfeRecibidosPendienteAprobacionComercial
            );

            return new CantidadCfeRecibidosPendientesAprobacion(intCantidadCfeRecibidosPendienteAprobacionComercial);
        }

        /// <summary>
        /// Always Green with no check performed; the idEmpresa overload below also ignores its
        /// argument.
        /// </summary>
        public static MonitorResult EstadoConsultaWeb()
        {
            return new MonitorResult(MonitorStatus.Green);
        }

        public static MonitorResult EstadoConsultaWeb(int idEmpresa)
        {
            return new MonitorResult(MonitorStatus.Green);
        }

        public static EstadoParametrosSistema ValidarParametros()
        {
            return MonitorServices.ValidarParametros();
        }

        /// <summary>
        /// The ref parameters let the service hand back the company, its cash registers and the
        /// certificate expiry it used. A caller can then pass them to ValidarParametrosCaja, whose
        /// parameters match them. The last flag is forwarded unchanged.
        /// </summary>
        public static EstadoParametrosSistema ValidarParametros(int idEmpresa, ref Empresa empresa, ref List<CajaResumido> cajas, ref DateTime? vencimientoCertificado, bool deshabilitarEmpresaPorCertificadoVencidoONulo = false)
        {
            return MonitorServices.ValidarParametrosByEmpresa(idEmpresa, ref empresa, ref cajas, ref vencimientoCertificado, deshabilitarEmpresaPorCertificadoVencidoONulo);
        }

        public static EstadoParametrosSistema ValidarParametrosCaja(Empresa empresa, List<CajaResumido> cajas, DateTime? vencimientoCertificado)
        {
            return MonitorServices.ValidarParametrosCajaByEmpresa(empresa, cajas, vencimientoCertificado);
        }

        public static CantidadAlarmasGeneradas CantidadAlarmasGeneradas()
        {
            return MonitorServices.CantidadAlarmasGeneradas();
        }

        public static CantidadAlarmasGeneradas CantidadAlarmasGeneradas(int idEmpresa)
        {
            return MonitorServices.CantidadAlarmasGeneradasByEmpresa(idEmpresa);
        }

        /// <summary>
        /// Always Green; only the idEmpresa overload below inspects terminals.
        /// </summary>
        public static MonitorResult EstadoPuntosDeEmision()
        {
            return new MonitorResult(MonitorStatus.Green);
        }

        public static MonitorResult EstadoPuntosDeEmision(int idEmpresa)
        {
            // Starts Green and can only change to Red, so the loop stops at the first terminal
            // that fails any check.
            var resultado = new MonitorResult(MonitorStatus.Green);

            var estados = ObtenerEstadoDePuntosDeEmisionConLibUcfe(idEmpresa);
            // A null list leaves the result Green, and so does an empty one, since the loop never
            // runs.
            if (estados != null) {
                // Read once before the loop so every terminal is compared with the same limit.
                var minutosLimite = ObtenerCantidadMinutosSinReportarTerminalReporteEstado();
                foreach (var estado in estados) {
                    // A terminal with no FechaUltimoInforme is Red at once. A terminal with a
                    // report date but a null minute count is not judged by the minute limit.
                    if (!estado.FechaUltimoInforme.HasValue) {
                        resultado.Status = MonitorStatus.Red;
                        break;
                    }
                    // The limit comes from the
                    // CantidadMinutosSinReportarTerminalReporteEstado parameter. For example, with 720,
                    // 719 minutes stays Green and 720 turns Red.
                    if (estado.CantidadDeMinutosSinReportar.HasValue && estado.CantidadDeMinutosSinReportar >= minutosLimite) {
                        resultado.Status = MonitorStatus.Red;
                        break;
                    }
                    // Any terminal with FechaEncoladoMasAntiguo set turns the result Red, whatever
                    // that date is.
                    if (estado.FechaEncoladoMasAntiguo.HasValue) {
                        resultado.Status = MonitorStatus.Red;
                        break;
                    }
                }
            }
            return resultado;
        }

        public static ResumenActividadDelSistema ActividadDelSistema()
        {
            return MonitorServices.ActividadDelSistema();
        }

        public static ResumenActividadDelSistema ActividadDelSistema(int idEmpresa)
        {
            return MonitorServices.ActividadDelSistemaByEmpresa(idEmpresa);
        }

        public static EstadoSituacionEmpresa ObtenerEstadoSituacionEmpresa(int idEmpresa)
        {
            return MonitorServices.ObtenerEstadoSituacionEmpresa(idEmpresa);
        }

        /// <summary>
        /// EstadoPuntosDeEmision above tolerates a null result from this call.
        /// </summary>
        public static List<EstadoCajaLibUcfe> ObtenerEstadoDePuntosDeEmisionConLibUcfe(int idEmpresa)
        {
            return MonitorServices.ObtenerEstadoDePuntosDeEmisionConLibUcfe(idEmpresa);
        }

        // Cantidad de minutos sin reportar que debe estar el último trx-term para considerarlo en estado Rojo (crítico).
        public static int ObtenerCantidadMinutosSinReportarTerminalReporteEstado()
        {
            // Does not itself apply CantidadMinutosSinReportarTerminalReporteEstadoPorDefecto; it
            // returns whatever the service returns.
            return MonitorServices.ObtenerCantidadMinutosSinReportarTerminalReporteEstado();
        }

        /// <summary>
        /// No range check here. A limit of zero makes any terminal with a non-negative minute count
        /// Red in EstadoPuntosDeEmision.
        /// </summary>
        public static void ActualizarCantidadMinutosSinReportarTerminalReporteEstado(int cantidadMinutos)
        {
            MonitorServices.ActualizarCantidadMinutosSinReportarTerminalReporteEstado(cantidadMinutos);
        }

        /// <summary>
        /// Reads the setting named by DeshabilitarMonitoreoDisponibilidadCaeReporteEstado through
        /// the service; true means the CAE availability monitoring is disabled.
        /// </summary>
        public static bool ObtenerDeshabilitarMonitoreoDisponibilidadCaeReporteEstado()
        {
            return MonitorServices.ObtenerDeshabilitarMonitoreoDisponibilidadCaeReporteEstado();
        }

        /// <summary>
        /// The argument is the disable flag, so passing true turns the monitoring off, not on.
        /// </summary>
        public static void ActualizarMonitoreoDisponibilidadCaeReporteEstado(bool deshabilitar)
        {
            MonitorServices.ActualizarMonitoreoDisponibilidadCaeReporteEstado(deshabilitar);
        }
    }
}
