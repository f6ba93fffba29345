using System;
using System.Collections.Generic;
using System.Runtime.Caching;
using System.ServiceModel;
using BelreVex.Cfe.Common.Cache;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Monitor;
using BelreVex.Cfe.Common.Services.Wcf;

namespace BelreVex.Cfe.Common.Services
{
    /// <summary>
    /// WCF contract: each member marked OperationContract is exposed to clients, so renaming a
    /// method, changing a parameter or reordering ref parameters breaks clients built against the
    /// current contract.
    /// </summary>
    [ServiceContract]
    public interface IMonitorServices
    {
        #region SOBRES EMITIDOS CON ESTADO ENCOLADO

                /// <summary>
                /// Counts envelopes still queued for the tax authority across all companies; the
                /// ByEmpresa variant limits the count to one company.
                /// </summary>
                [OperationContract]
                [FaultContract(typeof(ApplicationFault))]
                CantidadSobresEmitidosEncolados CantidadSobresEmitidosADgiEncolados();

                [OperationContract]
                [FaultContract(typeof(ApplicationFault))]
                CantidadSobresEmitidosEncolados CantidadSobresEmitidosADgiEncoladosByEmpresa(int idEmpresa);

                /// <summary>
                /// Same count as the tax-authority queue, but for envelopes queued for issuers.
                /// </summary>
                [OperationContract]
                [FaultContract(typeof(ApplicationFault))]
                CantidadSobresEmitidosEncolados CantidadSobresEmitidosAEmisoresEncolados();

                [OperationContract]
                [FaultContract(typeof(ApplicationFault))]
                CantidadSobresEmitidosEncolados CantidadSobresEmitidosAEmisoresEncoladosByEmpresa(int idEmpresa);

        #endregion //#region SOBRES EMITIDOS CON ESTADO ENCOLADO

        #region REPORTE DE MONITOR DIARIO

                /// <summary>
                /// The ByEmpresa overload returns the same daily report for a single company.
                /// </summary>
                [OperationContract]
                [FaultContract(typeof(ApplicationFault))]
                MonitorResult ReporteDelDiaAnterior();

                [OperationContract]
                [FaultContract(typeof(ApplicationFault))]
                MonitorResult ReporteDelDiaAnteriorByEmpresa(int idEmpresa);

        #endregion //#region REPORTE DE MONITOR DIARIO

                #region ESTADO.CAJA

                /// <summary>
                ///  Devuelve el estado actual de los parametros del sistema
                ///  que son realmente criticos y que deben estar configurados
                ///  para que la plataforma pueda funcionar correctamente.
                /// </summary>
                /// <remarks>
                ///  Estos parametros son exluyentes, es decir, si alguno de estos parametros falta
                ///  no se podrá interactuar con el sistema hasta que se corrija el mismo. El resultado
                ///  del metodo determinara que estado posee la plataforma.
                /// </remarks>
                [OperationContract]
                [FaultContract(typeof(ApplicationFault))]
                EstadoParametrosSistema ValidarParametros();

                /// <summary>
                /// The ref parameters are serialized both ways by WCF, so the caller receives the
                /// company, its tills and the certificate expiry loaded here, and can pass them to
                /// ValidarParametrosCajaByEmpresa without reading them again. The certificate
                /// expiry is nullable because a company may have no certificate.
                /// </summary>
                [OperationContract    ]
                [FaultContract(typeof(ApplicationFault))]
                EstadoParametrosSistema ValidarParametrosByEmpresa(int idEmpresa,
                                                                                                ref Empresa empresa,
                                                                                                ref List<CajaResumido> cajas,
                                                                                                ref Nullable<DateTime> vencimientoCertificado,
                                                                                                bool deshabilitarEmpresaPorCertificadoVencidoONulo);

                /// <summary>
                /// Takes the company, its tills and the certificate expiry as values instead of
                /// ids, so callers that already hold them, as returned by the ref parameters of
                /// ValidarParametrosByEmpresa, can check the tills without another lookup.
                /// </summary>
                [OperationContract]
                [FaultContract(typeof(ApplicationFault))]
                EstadoParametrosSistema ValidarParametrosCajaByEmpresa(Empresa empresa, List<CajaResumido> cajas, Nullable<DateTime> vencimientoCertficado);

                #endregion  //#region ESTADO.CAJA

                #region cantidad de alarmas generadas

                /// <summary>
                /// The per-company overload counts only one company's alarms; this one counts them
                /// across the server.
                /// </summary>
                [OperationContract]
                [FaultContract(typeof(ApplicationFault))]
                CantidadAlarmasGeneradas CantidadAlarmasGeneradas();

                [OperationContract]
                [FaultContract(typeof(ApplicationFault))]
                CantidadAlarmasGeneradas CantidadAlarmasGeneradasByEmpresa(int idEmpresa);

                #endregion  //#region cantidad de alarmas generadas

                #region Resumen de la actividad del sistema

                /// <summary>
                /// The ByEmpresa overload limits the activity summary to one company.
                /// </summary>
                [OperationContract]
                [FaultContract(typeof(ApplicationFault))]
                ResumenActividadDelSistema ActividadDelSistema();

                [OperationContract]
                [FaultContract(typeof(ApplicationFault))]
                ResumenActividadDelSistema ActividadDelSistemaByEmpresa(int idEmpresa);

                #endregion //#region Resumen de la actividad del sistema

                #region Estado del servicio del servidor por empresa

                /// <summary>
                /// Returns the server service status for a single company.
                /// </summary>
                [OperationContract]
                [FaultContract(typeof(ApplicationFault))]
                EstadoSituacionEmpresa ObtenerEstadoSituacionEmpresa(int idEmpresa);

                #endregion //#region Estado del servicio del servidor por empresa

                #region Estado de las cajas conectadas con Libreria UCFe

                /// <summary>
                /// Returns one entry per point of sale linked through the UCFe library for the
                /// given company; the result is a list, so a company with no linked tills can yield
                /// an empty one.
                /// </summary>
                [OperationContract]
                [FaultContract(typeof(ApplicationFault))]
                List<EstadoCajaLibUcfe> ObtenerEstadoDePuntosDeEmisionConLibUcfe(int idEmpresa);

                #endregion //#region Estado de las cajas conectadas con Libreria UCFe

                #region Parametro del reporte de estado

                /// <summary>
                /// Obtiene la cantidad de minutos sin reportar al terminal la hora del ultimo reporte
                /// para validar que el servicio de exportación de estado se encuentre funcionando.
                /// </summary>
                [OperationContract]
                [FaultContract(typeof(ApplicationFault))]
                int ObtenerCantidadMinutosSinReportarTerminalReporteEstado();

                /// <summary>
                /// Actualiza la cantidad de minutos sin reportar al terminal la hora del ultimo reporte
                /// para validar que el servicio de exportación de estado se encuentre funcionando.
                /// </summary>
                [OperationContract]
                [FaultContract(typeof(ApplicationFault))]
                void ActualizarCantidadMinutosSinReportarTerminalReporteEstado(int cantidadMinutos);

                /// <summary>
                /// Obtiene si esta deshabilitado el monitoreo de disponibilidad de CAE
                /// en el reporte de estado.
                /// </summary>
                [OperationContract]
                [FaultContract(typeof(ApplicationFault))]
                bool ObtenerDeshabilitarMonitoreoDisponibilidadCaeReporteEstado();

                /// <summary>
                /// Actualiza si se deshabilita el monitoreo de disponibilidad de CAE
                /// en el reporte de estado.
                /// </summary>
                [OperationContract]
                [FaultContract(typeof(ApplicationFault))]
                void ActualizarMonitoreoDisponibilidadCaeReporteEstado(bool deshabilitar);

                #endregion //#region Parametro del reporte de estado
    }
}
