using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Monitor;

namespace BelreVex.Cfe.Common.Cache
{
    [DataContract]
    public class EstadoSituacionEmpresa: CachedItemBase, ICloneable
    {

        /// <summary>
        /// Obtiene o establece el RUT del Emisor
        /// </summary>
        [DataMember]
        public System.String Rut { get; set; }


        /// <summary>
        /// Obtiene o establece la Razon Social del Emisor
        /// </summary>
        [DataMember]
        public System.String RazonSocial { get; set; }


        /// <summary>
        /// Obtiene o establece el Nombre Comercial del Emisor
        /// </summary>
        [DataMember]
        public System.String NombreComercial { get; set; }


        /// <summary>
        /// Obtiene o establece la fecha de salida a producción
        /// </summary>
        [DataMember]
        public System.DateTime FechaSalidaProduccion { get; set; }


        /// <summary>
        /// Obtiene o establece el valor actual de la unidad indexada para el mes actual y el siguiente
        /// </summary>
        [DataMember]
        public System.String ValorUi { get; set; }

        /// <summary>
        /// Obtiene o establece el nivel de notificación para la alerta ValorUi
        /// </summary>
        [DataMember]
        public NivelTipoDeNotificacion ValorUiNivelNotificacion { get; set; } = NivelTipoDeNotificacion.Pendiente;

        /// <summary>
        /// Obtiene o establece la fecha de generación del cache ValorUiNivelNotificacion
        /// </summary>
        [DataMember]
        public DateTime? ValorUiNivelNotificacionFechaGeneracion { get; set; }


        /// <summary>
        /// Obtiene o establece la la situación de los folios para facturación de la empresa
        /// </summary>
        [DataMember]
        public System.String DisponibilidadFolios { get; set; }

        /// <summary>
        /// Obtiene o establece el nivel de notificación para la alerta DisponibilidadFolios
        /// </summary>
        [DataMember]
        public NivelTipoDeNotificacion DisponibilidadFoliosNivelNotificacion { get; set; } = NivelTipoDeNotificacion.Pendiente;

        /// <summary>
        /// Obtiene o establece la fecha de generación del cache DisponibilidadFoliosNivelNotificacion
        /// </summary>
        [DataMember]
        public DateTime? DisponibilidadFoliosNivelNotificacionFechaGeneracion { get; set; }

        /// <summary>
        /// Obtiene o establece el detalle resumido de la Disponibilidad de CAEs
        /// </summary>
        [DataMember]
        public List<ResumenDisponibilidadCae> DetalleDisponibilidadCae { get; set; }

        /// <summary>
        /// Obtiene o establece si la información se alimentó accediendo a la Red o no
        /// </summary>
        [DataMember]
        public bool DisponibilidadFoliosRed { get; set; }

        /// <summary>
        /// Obtiene o establece la fecha de mayor vencimiento de CAEs
        /// </summary>
        [DataMember]
        public System.String VencimientoCae { get; set; }


        /// <summary>
        /// Obtiene o establece si la empresa utilizar el mismo o distinto certificado de firma 
        /// </summary>
        [DataMember]
        public bool SeUtilizaMismoCertificado { get; set; }


        /// <summary>
        /// Obtiene o establece si el certificado digital de la empresa está vigente
        /// </summary>
        [DataMember]
        public System.String VencimientoCertificadoFirma { get; set; }

        /// <summary>
        /// Obtiene o establece el nivel de notificación para la alerta VencimientoCertificadoFirma
        /// </summary>
        [DataMember]
        public NivelTipoDeNotificacion VencimientoCertificadoFirmaNivelNotificacion { get; set; } = NivelTipoDeNotificacion.Pendiente;

        /// <summary>
        /// Obtiene o establece la fecha de generación del cache VencimientoCertificadoFirmaNivelNotificacion
        /// </summary>
        [DataMember]
        public DateTime? VencimientoCertificadoFirmaNivelNotificacionFechaGeneracion { get; set; }


        /// <summary>
        /// Obtiene o establece si el certificado digital de WS de la empresa está vigente (si la empresa utiliza el mismo o distinto certificado de firma)
        /// </summary>
        [DataMember]
        public System.String VencimientoCertificadoWs { get; set; }
        
        /// <summary>
        /// Obtiene o establece el nivel de notificación para la alerta VencimientoCertificadoWs
        /// </summary>
        [DataMember]
        public NivelTipoDeNotificacion VencimientoCertificadoWsNivelNotificacion { get; set; } = NivelTipoDeNotificacion.Pendiente;

        /// <summary>
        /// Obtiene o establece la fecha de generación del cache VencimientoCertificadoWsNivelNotificacion
        /// </summary>
        [DataMember]
        public DateTime? VencimientoCertificadoWsNivelNotificacionFechaGeneracion { get; set; }

        /// <summary>
        /// Obtiene o establece si el certificado digital de WS de la empresa está vigente
        /// </summary>
        [DataMember]
        public System.String VencimientoCertificadoUcfe { get; set; }
        
        /// <summary>
        /// Obtiene o establece el nivel de notificación para la alerta VencimientoCertificadoUcfe
        /// </summary>
        [DataMember]
        public NivelTipoDeNotificacion VencimientoCertificadoUcfeNivelNotificacion { get; set; } = NivelTipoDeNotificacion.Pendiente;

        /// <summary>
        /// Obtiene o establece la fecha de generación del cache VencimientoCertificadoUcfeNivelNotificacion
        /// </summary>
        [DataMember]
        public DateTime? VencimientoCertificadoUcfeNivelNotificacionFechaGeneracion { get; set; }


        /// <summary>
        /// Obtiene o establece la última lectura de la casilla de correo de intercambio
        /// </summary>
        [DataMember]
        public System.String UltimaLecturaCorreoIntercambio { get; set; }

        /// <summary>
        /// Obtiene o establece el nivel de notificación para la alerta UltimaLecturaCorreoIntercambio
        /// </summary>
        [DataMember]
        public NivelTipoDeNotificacion UltimaLecturaCorreoIntercambioNivelNotificacion { get; set; } = NivelTipoDeNotificacion.Pendiente;

        /// <summary>
        /// Obtiene o establece la fecha de generación del cache UltimaLecturaCorreoIntercambioNivelNotificacion
        /// </summary>
        [DataMember]
        public DateTime? UltimaLecturaCorreoIntercambioNivelNotificacionFechaGeneracion { get; set; }


		/// <summary>
		/// Obtiene o establece la cantidad de correos mandados a mas de dos días para ser leidos en el mail de intercambio
		/// </summary>
		[DataMember]
		public System.String PendienteCorreoIntercambio { get; set; }

		/// <summary>
		/// Obtiene o establece el nivel de notificación para la alerta PendienteCorreoIntercambio
		/// </summary>
		[DataMember]
		public NivelTipoDeNotificacion PendienteCorreoIntercambioNivelNotificacion { get; set; } = NivelTipoDeNotificacion.Pendiente;

		/// <summary>
		/// Obtiene o establece la fecha de generación del cache PendienteCorreoIntercambioNivelNotificacion
		/// </summary>
		[DataMember]
		public DateTime? PendienteCorreoIntercambioNivelNotificacionFechaGeneracion { get; set; }


		/// <summary>
		/// Obtiene o establece la cantidad de correos con error de envío en el mail de intercambio
		/// </summary>
		[DataMember]
		public System.String NoSePudoEnviarCorreoIntercambio { get; set; }

		/// <summary>
		/// Obtiene o establece el nivel de notificación para la alerta NoSePudoEnviarCorreoIntercambio
		/// </summary>
		[DataMember]
		public NivelTipoDeNotificacion NoSePudoEnviarCorreoIntercambioNivelNotificacion { get; set; } = NivelTipoDeNotificacion.Pendiente;

		/// <summary>
		/// Obtiene o establece la fecha de generación del cache NoSePudoEnviarCorreoIntercambioNivelNotificacion
		/// </summary>
		[DataMember]
		public DateTime? NoSePudoEnviarCorreoIntercambioNivelNotificacionFechaGeneracion { get; set; }


        /// <summary>
        /// Obtiene o establece la última generación del reporte de surtido de rangos del día anterior
        /// </summary>
        [DataMember]
        public System.String ReporteDelDiaAnterior { get; set; }

        /// <summary>
        /// Obtiene o establece el nivel de notificación para la alerta ReporteDelDiaAnterior
        /// </summary>
        [DataMember]
        public NivelTipoDeNotificacion ReporteDelDiaAnteriorNivelNotificacion { get; set; } = NivelTipoDeNotificacion.Pendiente;

        /// <summary>
        /// Obtiene o establece la fecha de generación del cache ReporteDelDiaAnteriorNivelNotificacion
        /// </summary>
        [DataMember]
        public DateTime? ReporteDelDiaAnteriorNivelNotificacionFechaGeneracion { get; set; }


		/// <summary>
		/// Obtiene o establece la cantidad de Sobres encolados manualmente a DGI
		/// </summary>
		[DataMember]
		public System.String SobresEncoladosDgi { get; set; }

		/// <summary>
		/// Obtiene o establece el nivel de notificación para la alerta SobresEncoladosDgi
		/// </summary>
		[DataMember]
		public NivelTipoDeNotificacion SobresEncoladosDgiNivelNotificacion { get; set; } = NivelTipoDeNotificacion.Pendiente;

		/// <summary>
		/// Obtiene o establece la fecha de generación del cache SobresEncoladosDgi
		/// </summary>
		[DataMember]
		public DateTime? SobresEncoladosDgiNivelNotificacionFechaGeneracion { get; set; }

		/// <summary>
		/// Obtiene o establece la cantidad de Sobres encolados manualmente a DGI
		/// </summary>
		[DataMember]
		public Int64? CantidadSobresEncoladosDgi { get; set; }

        /// <summary>
        /// Obtiene o establece la cantidad de Sobres encolados manualmente a Emisores
        /// </summary>
        [DataMember]
        public System.String SobresEncoladosEmisores { get; set; }

        /// <summary>
        /// Obtiene o establece el nivel de notificación para la alerta SobresEncoladosEmisores
        /// </summary>
        [DataMember]
        public NivelTipoDeNotificacion SobresEncoladosEmisoresNivelNotificacion { get; set; } = NivelTipoDeNotificacion.Pendiente;

        /// <summary>
        /// Obtiene o establece la fecha de generación del cache SobresEncoladosEmisores
        /// </summary>
        [DataMember]
        public DateTime? SobresEncoladosEmisoresNivelNotificacionFechaGeneracion { get; set; }

        /// <summary>
        /// Obtiene o establece la cantidad de Sobres encolados manualmente a Emisores
        /// </summary>
        [DataMember]
        public Int64? CantidadSobresEncoladosEmisores { get; set; }


        /// <summary>
        /// Obtiene o establece la cantidad de  CFE's de la empresa que no fueron aprobados aún.
        /// </summary>
        [DataMember]
        public System.String CfePendientesAprobacionComercial { get; set; }

        /// <summary>
        /// Obtiene o establece el nivel de notificación para la alerta CFEPendientesAprobacionComercial
        /// </summary>
        [DataMember]
        public NivelTipoDeNotificacion CfePendientesAprobacionComercialNivelNotificacion { get; set; } = NivelTipoDeNotificacion.Pendiente;

        /// <summary>
        /// Obtiene o establece la fecha de generación del cache CfePendientesAprobacionComercialNivelNotificacion
        /// </summary>
        [DataMember]
        public DateTime? CfePendientesAprobacionComercialNivelNotificacionFechaGeneracion { get; set; }

        /// <summary>
        /// Obtiene o establece la cantidad de  CFE's de la empresa que no fueron aprobados aún.
        /// </summary>
        [DataMember]
        public Int64? CantidadCfePendientesAprobacionComercial { get; set; }


		/// <summary>
		/// Obtiene o establece la última carga de padrón de emisores.
		/// </summary>
		[DataMember]
		public System.String UltimaCargaPadronEmisores { get; set; }

		/// <summary>
		/// Obtiene o establece el nivel de notificación para la alerta UltimaCargaPadronEmisores
		/// </summary>
		[DataMember]
		public NivelTipoDeNotificacion UltimaCargaPadronEmisoresNivelNotificacion { get; set; } = NivelTipoDeNotificacion.Pendiente;

		/// <summary>
		/// Obtiene o establece la fecha de generación del cache UltimaCargaPadronEmisoresNivelNotificacion
		/// </summary>
		[DataMember]
		public DateTime? UltimaCargaPadronEmisoresNivelNotificacionFechaGeneracion { get; set; }

		/// <summary>
		/// Obtiene o establece la última fecha de carga de padrón de emisores dada por DGI.
		/// </summary>
		[DataMember]
		public DateTime? FechaUltimaCargaPadronEmisores { get; set; }


        /// <summary>
        /// Obtiene o establece el resumen del estado del envío de notificaciones a sistemas externos
        /// </summary>
        [DataMember]
        public System.String Notificaciones { get; set; }

        /// <summary>
        /// Obtiene o establece el nivel de notificación para las Notificaciones
        /// </summary>
        [DataMember]
        public NivelTipoDeNotificacion NotificacionesNivelNotificacion { get; set; } = NivelTipoDeNotificacion.Pendiente;

        /// <summary>
        /// Obtiene o establece la fecha de generación del cache NotificacionesNivelNotificacion
        /// </summary>
        [DataMember]
        public DateTime? NotificacionesNivelNotificacionFechaGeneracion { get; set; }

        /// <summary>
        /// Obtiene o establece el detalle de las notificaciones a sistemas externos
        /// </summary>
        [DataMember]
        public List<ResumenEstadoNotificacion> DetalleNotificaciones { get; set; }


		/// <summary>
		/// Obtiene o establece el estado de los reportes diarios
		/// </summary>
		[DataMember]
		public System.String EstadoReportes { get; set; }

		/// <summary>
		/// Obtiene o establece el nivel de notificación para el control de Estado de los Reportes diarios
		/// </summary>
		[DataMember]
		public NivelTipoDeNotificacion EstadoReportesNivelNotificacion { get; set; } = NivelTipoDeNotificacion.Pendiente;

		/// <summary>
		/// Obtiene o establece la fecha de generación del cache EstadoReportesNivelNotificacion
		/// </summary>
		[DataMember]
		public DateTime? EstadoReportesNivelNotificacionFechaGeneracion { get; set; }

		/// <summary>
		/// Obtiene o establece el detalle de los reportes diarios con problemas
		/// </summary>
		[DataMember]
		public List<EstadoReporteDiario> ReportesDiariosConProblemas { get; set; }


		/// <summary>
		/// Obtiene o establece el resumen de los puntos de emisión
		/// </summary>
		[DataMember]
		public System.String EstadoPuntosDeEmision { get; set; }

		/// <summary>
		/// Obtiene o establece el nivel de notificación para el control de Estado de los puntos de emisión
		/// </summary>
		[DataMember]
		public NivelTipoDeNotificacion PuntosDeEmisionConProblemasNotificacion { get; set; } = NivelTipoDeNotificacion.Pendiente;

		/// <summary>
		/// Obtiene o establece la fecha de generación del cache PuntosDeEmisionConProblemasNotificacion
		/// </summary>
		[DataMember]
		public DateTime? PuntosDeEmisionConProblemasNotificacionFechaGeneracion { get; set; }

		/// <summary>
		/// Obtiene o establece el detalle de los puntos de emisión
		/// </summary>
		[DataMember]
		public List<EstadoCajaLibUcfe> PuntosDeEmisionConProblemas { get; set; }


        /// <summary>
        /// Obtiene o establece el resumen de los validadores de la empresa
        /// </summary>
        [DataMember]
        public System.String ValidadoresHabilitados { get; set; }

        /// <summary>
        /// Obtiene o establece el nivel de notificación para el control de Validadores habilitados
        /// </summary>
        [DataMember]
        public NivelTipoDeNotificacion ValidadoresHabilitadosNivelNotificacion { get; set; } = NivelTipoDeNotificacion.Pendiente;

        /// <summary>
        /// Obtiene o establece la fecha de generación del cache ValidadoresHabilitadosNivelNotificacion
        /// </summary>
        [DataMember]
        public DateTime? ValidadoresHabilitadosNivelNotificacionFechaGeneracion { get; set; }


        /// <summary>
        /// Obtiene o establece el estado de los errores en la bitácora de recepción del día anterior
        /// </summary>
        [DataMember]
        public System.String ErroresBitacoraDeRecepcionDiaAnterior { get; set; }

        /// <summary>
        /// Obtiene o establece el nivel de notificación para la alerta ErroresBitacoraRecepcionDiaAnterior
        /// </summary>
        [DataMember]
        public NivelTipoDeNotificacion ErroresBitacoraDeRecepcionDiaAnteriorNivelNotificacion { get; set; } = NivelTipoDeNotificacion.Pendiente;

        /// <summary>
        /// Obtiene o establece la fecha de generación del cache ErroresBitacoraRecepcionDiaAnteriorNivelNotificacion
        /// </summary>
        [DataMember]
        public DateTime? ErroresBitacoraDeRecepcionDiaAnteriorNivelNotificacionFechaGeneracion { get; set; }

        /// <summary>
        /// Obtiene o establece la cantidad de errores en la bitácora de recepción del día anterior
        /// </summary>
        [DataMember]
        public Int64? CantidadDeErroresBitacoraDeRecepcionDiaAnterior { get; set; }

        /// <summary>
        /// Obtiene o establece el período de trancisión
        /// </summary>
        [DataMember]
		public System.String PeriodoTransicion { get; set; }

		/// <summary>
		/// Obtiene o establece el nivel de notificación para la alerta PeriodoTransicion
		/// </summary>
		[DataMember]
		public NivelTipoDeNotificacion PeriodoTransicionNivelNotificacion { get; set; } = NivelTipoDeNotificacion.Pendiente;

		/// <summary>
		/// Obtiene o establece la fecha de generación del cache PeriodoTransicionNivelNotificacion
		/// </summary>
		[DataMember]
		public DateTime? PeriodoTransicionNivelNotificacionFechaGeneracion { get; set; }


        /// <summary>
        /// Construye el cuerpo del mail a ienviar con la información de este objeto
        /// </summary>
        /// <param name="soloAlarmas">indica si debe mostrar solo el resumen de las alarmas para la cabecera del email</param>
        /// <param name="alertasEsperadas">cuando no es null, sirve para indicar cuáles son las alertas que deben sobreescribirse forzadamente para identificar en el mail.</param>
        /// <returns></returns>
        public String ConstruirCuerpoMailNotificacionEstado(bool soloAlarmas = false, bool descartarAlarmaCae = false, bool descartarTransicion = false, bool descartarPuntosEmision = false, AlertasFrecuenciaEnvioReporteEstado alertasEsperadas = null)
        {
            // Sections are appended in a fixed order: certificates, indexed unit, ranges and CAE,
            // exchange mailbox, validators, reports, envelopes, mailbox counts, reception log,
            // approvals, emitter registry, transition, notifications and issuing points.
            StringBuilder sbCuerpo = new StringBuilder(System.String.Empty);

            // Becomes true as soon as any section is written because it matches an expected alert;
            // it is read only when alertasEsperadas is not null.
            bool consultandoUnicaAlarma = false;

            // In full mode the signing certificate line is always written; in alarms-only mode
            // only when its level is not informative.
            if (!soloAlarmas || VencimientoCertificadoFirmaNivelNotificacion != NivelTipoDeNotificacion.Informativo)
            {
                //Es requerido revisar la próxima corrida?
                if (alertasEsperadas != null)
                {
                    //Validación de vencimiento de CFE
                    if (alertasEsperadas.VencimientoCertificadoDigital == true && VencimientoCertificadoFirmaNivelNotificacion != NivelTipoDeNotificacion.Informativo)
                    {
                        consultandoUnicaAlarma = true;
                        sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(VencimientoCertificadoFirmaNivelNotificacion, VencimientoCertificadoFirma + "<br/>"));
                    }
                }
                else
                {
                    sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(VencimientoCertificadoFirmaNivelNotificacion, VencimientoCertificadoFirma + "<br/>"));
                }
            }

            // This check ignores soloAlarmas: the UCFE certificate line is written only when its
            // level is not informative, in full and alarms-only bodies alike.
            if (VencimientoCertificadoUcfeNivelNotificacion != NivelTipoDeNotificacion.Informativo)
            {
                //Es requerido revisar la próxima corrida?
                if (alertasEsperadas != null)
                {
                    //Validación de vencimiento de UCFE
                    if (alertasEsperadas.VencimientoCertificadoDigital == true && VencimientoCertificadoUcfeNivelNotificacion != NivelTipoDeNotificacion.Informativo)
                    {
                        consultandoUnicaAlarma = true;
                        // Line breaks inside the stored text are turned into HTML breaks before
                        // formatting; a null VencimientoCertificadoUcfe is treated as empty.
                        sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(VencimientoCertificadoUcfeNivelNotificacion, (VencimientoCertificadoUcfe ?? System.String.Empty).Replace(Environment.NewLine, "<br/>") + "<br/>"));
                    }
                }
                else
                {
                    // Same conversion as above; a null text is treated as empty.
                    sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(VencimientoCertificadoUcfeNivelNotificacion, (VencimientoCertificadoUcfe ?? System.String.Empty).Replace(Environment.NewLine, "<br/>") + "<br/>"));
                }
            }

            //Pregunta si la empresa tiene distinto certificado para firmar que para WS SISTEMA CFE
            if (SeUtilizaMismoCertificado == false)
            {
                if (!soloAlarmas || VencimientoCertificadoWsNivelNotificacion != NivelTipoDeNotificacion.Informativo)
                {
                    //Es requerido revisar la próxima corrida?
                    if (alertasEsperadas != null)
                    {
                        //Validación de vencimiento de WS SISTEMA CFE
                        if (alertasEsperadas.VencimientoCertificadoDigital == true && VencimientoCertificadoWsNivelNotificacion != NivelTipoDeNotificacion.Informativo)
                        {
                            consultandoUnicaAlarma = true;
                            sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(VencimientoCertificadoWsNivelNotificacion, VencimientoCertificadoWs + "<br/>"));
                        }
                    }
                    else
                    {
                        sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(VencimientoCertificadoWsNivelNotificacion, VencimientoCertificadoWs + "<br/>"));
                    }
                }
            }

                // ValorUi also ignores soloAlarmas and appears only when its level is not
                // informative.
                if (ValorUiNivelNotificacion != NivelTipoDeNotificacion.Informativo)
                {
                    //Es requerido revisar la próxima corrida?
                    if (alertasEsperadas != null)
                    {
                        //Validación de ValorUi de la alerta
                        if (alertasEsperadas.FaltaCargarValorUnidadIndexada == true && ValorUiNivelNotificacion != NivelTipoDeNotificacion.Informativo)
                        {
                            consultandoUnicaAlarma = true;
                            sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(ValorUiNivelNotificacion, ValorUi + "<br/>"));
                        }
                    }
                    else
                    {
                        sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(ValorUiNivelNotificacion, ValorUi + "<br/>"));
                    }
                }

                // descartarAlarmaCae only takes effect in alarms-only mode; a full body always
                // includes the range section.
                if (!soloAlarmas || (descartarAlarmaCae == false && DisponibilidadFoliosNivelNotificacion != NivelTipoDeNotificacion.Informativo))
                {
                    //Es requerido revisar la próxima corrida?
                    if (alertasEsperadas != null)
                    {
                        //Validación de DisponibilidadFolios y VencimientoCae de la alerta
                        if ((alertasEsperadas.DisponibilidadVencimientoCAE == true
                            && DisponibilidadFoliosNivelNotificacion != NivelTipoDeNotificacion.Informativo))
                        {
                            consultandoUnicaAlarma = true;
                            // The range availability summary and its detail are shown only when
                            // the data was obtained over the network; the CAE expiry part below is
                            // shown regardless.
                            if (DisponibilidadFoliosRed)
                            {
                                sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(DisponibilidadFoliosNivelNotificacion, DisponibilidadFolios + "<br/>"));

                                if (DisponibilidadFoliosNivelNotificacion != NivelTipoDeNotificacion.Informativo && DetalleDisponibilidadCae != null && DetalleDisponibilidadCae.Count > 0)
                                {
                                    foreach (ResumenDisponibilidadCae detalle in DetalleDisponibilidadCae)
                                    {
                                        // Entries flagged with a CAE expiry alert are left out
                                        // here and listed under the expiry line instead, so each
                                        // service appears under at most one heading.
                                        if (detalle.NivelTipoDeNotificacion != NivelTipoDeNotificacion.Informativo && !detalle.TieneAlertaVencimientoCae)
                                        {
                                            sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(detalle.NivelTipoDeNotificacion, "    Servicio " + detalle.Descripcion + "<br/>"));
                                        }
                                    }
                                }
                            }

                            // A non-empty VencimientoCae is always rendered at high alert level,
                            // independent of DisponibilidadFoliosNivelNotificacion.
                            if (!System.String.IsNullOrEmpty(VencimientoCae))
                            {
                                sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(NivelTipoDeNotificacion.AlertaNivelAlta, VencimientoCae + "<br/>"));
                                if (DetalleDisponibilidadCae != null && DetalleDisponibilidadCae.Count > 0)
                                {
                                    foreach (ResumenDisponibilidadCae detalle in DetalleDisponibilidadCae)
                                    {
                                        // Only the services with an expiry alert are listed here,
                                        // the complement of the list above.
                                        if (detalle.NivelTipoDeNotificacion != NivelTipoDeNotificacion.Informativo && detalle.TieneAlertaVencimientoCae)
                                        {
                                            sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(detalle.NivelTipoDeNotificacion, "    Servicio " + detalle.Descripcion + "<br/>"));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (DisponibilidadFoliosRed)
                        {
                            sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(DisponibilidadFoliosNivelNotificacion, DisponibilidadFolios + "<br/>"));

                            if (DisponibilidadFoliosNivelNotificacion != NivelTipoDeNotificacion.Informativo && DetalleDisponibilidadCae != null && DetalleDisponibilidadCae.Count > 0)
                            {
                                foreach (ResumenDisponibilidadCae detalle in DetalleDisponibilidadCae)
                                {
                                    if (detalle.NivelTipoDeNotificacion != NivelTipoDeNotificacion.Informativo && !detalle.TieneAlertaVencimientoCae)
                                    {
                                        sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(detalle.NivelTipoDeNotificacion,
                                            "    Servicio " + detalle.Descripcion + "<br/>"));
                                    }
                                }
                            }
                        }

                        if (!System.String.IsNullOrEmpty(VencimientoCae))
                        {
                            sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(NivelTipoDeNotificacion.AlertaNivelAlta, VencimientoCae + "<br/>"));
                            if (DetalleDisponibilidadCae != null && DetalleDisponibilidadCae.Count > 0)
                            {
                                foreach (ResumenDisponibilidadCae detalle in DetalleDisponibilidadCae)
                                {
                                    if (detalle.NivelTipoDeNotificacion != NivelTipoDeNotificacion.Informativo && detalle.TieneAlertaVencimientoCae)
                                    {
                                        sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(detalle.NivelTipoDeNotificacion, "    Servicio " + detalle.Descripcion + "<br/>"));
                                    }
                                }
                            }
                        }
                    }
                }

            if (!soloAlarmas || UltimaLecturaCorreoIntercambioNivelNotificacion != NivelTipoDeNotificacion.Informativo)
            {
                //Es requerido revisar la próxima corrida?
                if (alertasEsperadas != null)
                {
                    //Validación de UltimaLecturaCorreoIntercambio
                    if ((alertasEsperadas.ProblemaCasillaCorreoIntercambio == true
                        && UltimaLecturaCorreoIntercambioNivelNotificacion != NivelTipoDeNotificacion.Informativo))
                    {
                        consultandoUnicaAlarma = true;
                        sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(UltimaLecturaCorreoIntercambioNivelNotificacion, UltimaLecturaCorreoIntercambio +
                            "<br/>"));
                    }
                }
                else
                {
                    sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(UltimaLecturaCorreoIntercambioNivelNotificacion, UltimaLecturaCorreoIntercambio + "<br/>"));
                }
            }

            if (!soloAlarmas || ValidadoresHabilitadosNivelNotificacion != NivelTipoDeNotificacion.Informativo)
            {
                //Es requerido revisar la próxima corrida?
                if (alertasEsperadas != null)
                {
                    //Validación de ValidadoresHabilitados
                    if (alertasEsperadas.ValidadoresCFEDeshabilitados == true && ValidadoresHabilitadosNivelNotificacion != NivelTipoDeNotificacion.Informativo)
                    {
                        consultandoUnicaAlarma = true;
                        sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(ValidadoresHabilitadosNivelNotificacion, ValidadoresHabilitados + "<br/>"));
                    }
                }
                else
                {
                    sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(ValidadoresHabilitadosNivelNotificacion, ValidadoresHabilitados + "<br/>"));
                }
            }

            // SinMonitorear is treated like informative for alarms: an unmonitored reports state
            // never enters an alarms-only body.
            if (!soloAlarmas || (EstadoReportesNivelNotificacion != NivelTipoDeNotificacion.Informativo && EstadoReportesNivelNotificacion != NivelTipoDeNotificacion.SinMonitorear))
            {
                //Es requerido revisar la próxima corrida?
                if (alertasEsperadas != null)
                {
                    if (alertasEsperadas.ProblemasReportesDiarios == true && (EstadoReportesNivelNotificacion != NivelTipoDeNotificacion.Informativo && EstadoReportesNivelNotificacion != NivelTipoDeNotificacion.SinMonitorear))
                    {
                        consultandoUnicaAlarma = true;
                        sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(EstadoReportesNivelNotificacion, EstadoReportes + "<br/>"));

                        // Sub-items of the daily reports are listed only when there are two or
                        // more of them; with exactly one, only the summary line in EstadoReportes
                        // is written.
                        if (EstadoReportesNivelNotificacion != NivelTipoDeNotificacion.Informativo && EstadoReportesNivelNotificacion != NivelTipoDeNotificacion.SinMonitorear && ReportesDiariosConProblemas != null && ReportesDiariosConProblemas.Count > 1)
                        {
                            foreach (EstadoReporteDiario detalle in ReportesDiariosConProblemas)
                            {
                                if (detalle.NivelTipoDeNotificacion != NivelTipoDeNotificacion.Informativo)
                                {
                                    sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(detalle.NivelTipoDeNotificacion, detalle.Descripcion + "<br/>"));
                                }
                            }
                        }
                    }

                }
                else
                {
                    sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(EstadoReportesNivelNotificacion, EstadoReportes + "<br/>"));
                    // Same rule as the expected-alerts branch: the per-report lines appear only
                    // when the list holds more than one entry.
                    if (EstadoReportesNivelNotificacion != NivelTipoDeNotificacion.Informativo && EstadoReportesNivelNotificacion != NivelTipoDeNotificacion.SinMonitorear && ReportesDiariosConProblemas != null && ReportesDiariosConProblemas.Count > 1)
                    {
                        foreach (EstadoReporteDiario detalle in ReportesDiariosConProblemas)
                        {
                            if (detalle.NivelTipoDeNotificacion != NivelTipoDeNotificacion.Informativo)
                            {
                                sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(detalle.NivelTipoDeNotificacion, detalle.Descripcion + "<br/>"));
                            }
                        }
                    }
                }
            }

            if (!soloAlarmas || SobresEncoladosDgiNivelNotificacion != NivelTipoDeNotificacion.Informativo)
            {
                //Es requerido revisar la próxima corrida?
                if (alertasEsperadas != null)
                {
                    //Validación de Sobres con ProblemasDgi
                    if (alertasEsperadas.SobresDGIPendientesError == true && SobresEncoladosDgiNivelNotificacion != NivelTipoDeNotificacion.Informativo)
                    {
                        consultandoUnicaAlarma = true;
                        // The link is a relative path, so it resolves only where the body is
                        // rendered from a page at the matching depth.
                        sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(SobresEncoladosDgiNivelNotificacion, SobresEncoladosDgi + " (<a href='../LM/ConsultaSobres/ConsultaSobres.aspx'>Ver</a>)<br/>"));
                    }
                }
                else
                {
                    sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(SobresEncoladosDgiNivelNotificacion, SobresEncoladosDgi + " (<a href='../LM/ConsultaSobres/ConsultaSobres.aspx'>Ver</a>)<br/>"));
                }
            }

            // The emitter envelopes section is skipped entirely when soloAlarmas is true, whatever
            // its level, so it never appears in an alarms-only header.
            if (!soloAlarmas)
            {
                //Es requerido revisar la próxima corrida?
                if (alertasEsperadas != null)
                {
                    //Validación de Sobres con SobresEncoladosEmisores
                    if (alertasEsperadas.SobresEmisoresPendientesError == true && SobresEncoladosEmisoresNivelNotificacion != NivelTipoDeNotificacion.Informativo)
                    {
                        consultandoUnicaAlarma = true;
                        sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(SobresEncoladosEmisoresNivelNotificacion, SobresEncoladosEmisores + " (<a href='../LM/ConsultaSobres/ConsultaSobres.aspx'>Ver</a>)<br/>"));
                    }
                }
                else
                {
                    sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(SobresEncoladosEmisoresNivelNotificacion, SobresEncoladosEmisores + " (<a href='../LM/ConsultaSobres/ConsultaSobres.aspx'>Ver</a>)<br/>"));
                }
            }

            // With soloAlarmas false this still hides the pending exchange mail when it is
            // informative, so in a full body this line shows only when it carries an alert; in an
            // alarms-only body it never shows.
            if (!soloAlarmas && PendienteCorreoIntercambioNivelNotificacion != NivelTipoDeNotificacion.Informativo)
            {
                //Es requerido revisar la próxima corrida?
                if (alertasEsperadas != null)
                {
                    //Validación de Sobres con PendienteCorreoIntercambio
                    if (alertasEsperadas.SobresEmisoresPendientesError == true && PendienteCorreoIntercambioNivelNotificacion != NivelTipoDeNotificacion.Informativo)
                    {
                        consultandoUnicaAlarma = true;
                        sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(PendienteCorreoIntercambioNivelNotificacion, PendienteCorreoIntercambio + "<br/>"));
                    }
                }
                else
                    sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(PendienteCorreoIntercambioNivelNotificacion, PendienteCorreoIntercambio + "<br/>"));
            }

            if (!soloAlarmas && NoSePudoEnviarCorreoIntercambioNivelNotificacion != NivelTipoDeNotificacion.Informativo)
            {
                //Es requerido revisar la próxima corrida?
                if (alertasEsperadas != null)
                {
                    //Validación de Sobres con NoSePudoEnviarCorreoIntercambio
                    if (alertasEsperadas.SobresEmisoresPendientesError == true && NoSePudoEnviarCorreoIntercambioNivelNotificacion != NivelTipoDeNotificacion.Informativo)
                    {
                        consultandoUnicaAlarma = true;
                        sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(NoSePudoEnviarCorreoIntercambioNivelNotificacion, NoSePudoEnviarCorreoIntercambio + "<br/>"));
                    }
                }
                else
                {
                    sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(NoSePudoEnviarCorreoIntercambioNivelNotificacion, NoSePudoEnviarCorreoIntercambio + "<br/>"));
                }
            }

            // Errors in the previous day's reception log are never part of an alarms-only body.
            if (!soloAlarmas)
            {
                //Es requerido revisar la próxima corrida?
                if (alertasEsperadas != null)
                {
                    //Validación de Sobres con ErroresBitacoraDeRecepcionDiaAnterior
                    if (alertasEsperadas.ErroresBitacoraDeRecepcion == true && ErroresBitacoraDeRecepcionDiaAnteriorNivelNotificacion != NivelTipoDeNotificacion.Informativo)
                    {
                        consultandoUnicaAlarma = true;
                        sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(ErroresBitacoraDeRecepcionDiaAnteriorNivelNotificacion, ErroresBitacoraDeRecepcionDiaAnterior + "<br/>"));
                    }
                }
                else
                    sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(ErroresBitacoraDeRecepcionDiaAnteriorNivelNotificacion, ErroresBitacoraDeRecepcionDiaAnterior + "<br/>"));
            }

            // Pending commercial approvals are never part of an alarms-only body.
            if (!soloAlarmas)
            {
                //Es requerido revisar la próxima corrida?
                if (alertasEsperadas != null)
                {
                    //Validación de CfePendientesAprobacionComercial
                    if (alertasEsperadas.CFEPendientesAprobacionComercial == true && CfePendientesAprobacionComercialNivelNotificacion != NivelTipoDeNotificacion.Informativo)
                    {
                        consultandoUnicaAlarma = true;
                        // Relative link to the approval page, resolved against wherever the body
                        // is shown.
                        sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(CfePendientesAprobacionComercialNivelNotificacion, CfePendientesAprobacionComercial + " (<a href='../Aprobacion.aspx'>Ver</a>)<br/>"));
                    }
                }
                else
                    sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(CfePendientesAprobacionComercialNivelNotificacion, CfePendientesAprobacionComercial + " (<a href='../Aprobacion.aspx'>Ver</a>)<br/>"));
            }

            if (!soloAlarmas || UltimaCargaPadronEmisoresNivelNotificacion != NivelTipoDeNotificacion.Informativo)
            {
                //Es requerido revisar la próxima corrida?
                if (alertasEsperadas != null)
                {
                    //Validación de Sobres con PadronEmisores
                    if (alertasEsperadas.ProblemasInformacionEmisoresProvistaPorDGI == true && UltimaCargaPadronEmisoresNivelNotificacion != NivelTipoDeNotificacion.Informativo)
                    {
                        consultandoUnicaAlarma = true;
                        sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(UltimaCargaPadronEmisoresNivelNotificacion, UltimaCargaPadronEmisores + "<br/>"));
                    }
                }
                else
                    sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(UltimaCargaPadronEmisoresNivelNotificacion, UltimaCargaPadronEmisores + "<br/>"));
            }

            // descartarTransicion, like the other descartar flags, has effect only when
            // soloAlarmas is true.
            if (!soloAlarmas || (descartarTransicion == false && PeriodoTransicionNivelNotificacion != NivelTipoDeNotificacion.Informativo))
            {
                //Es requerido revisar la próxima corrida?
                if (alertasEsperadas != null)
                {
                    //Validación de Sobres con PeriodoTransicion
                    if (PeriodoTransicionNivelNotificacion != NivelTipoDeNotificacion.Informativo)
                    {
                        consultandoUnicaAlarma = true;
                        sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(PeriodoTransicionNivelNotificacion, PeriodoTransicion + "<br/>"));
                    }
                }
                else
                {
                    sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(PeriodoTransicionNivelNotificacion, PeriodoTransicion + "<br/>"));
                }
            }

            if (!soloAlarmas || NotificacionesNivelNotificacion != NivelTipoDeNotificacion.Informativo)
            {
                //Es requerido revisar la próxima corrida?
                if (alertasEsperadas != null)
                {
                    if (alertasEsperadas.ProblemasNotificacionesSistemasExternos == true && NotificacionesNivelNotificacion != NivelTipoDeNotificacion.Informativo)
                    {
                        consultandoUnicaAlarma = true;
                        sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(NotificacionesNivelNotificacion, Notificaciones + "<br/>"));

                        if (DetalleNotificaciones != null && DetalleNotificaciones.Count > 0)
                        {
                            foreach (ResumenEstadoNotificacion detalle in DetalleNotificaciones)
                            {
                                if (detalle.NivelTipoDeNotificacion != NivelTipoDeNotificacion.Informativo)
                                {
                                    sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(detalle.NivelTipoDeNotificacion, detalle.Descripcion + "<br/>"));
                                }
                            }
                        }
                    }
                }
                else
                {
                    sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(NotificacionesNivelNotificacion, Notificaciones + "<br/>"));
                    if (DetalleNotificaciones != null && DetalleNotificaciones.Count > 0)
                    {
                        foreach (ResumenEstadoNotificacion detalle in DetalleNotificaciones)
                        {
                            if (detalle.NivelTipoDeNotificacion != NivelTipoDeNotificacion.Informativo)
                                sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(detalle.NivelTipoDeNotificacion, detalle.Descripcion + "<br/>"));
                        }
                    }
                }
            }

            // descartarPuntosEmision only applies in alarms-only mode.
            if (!soloAlarmas || (descartarPuntosEmision == false && PuntosDeEmisionConProblemasNotificacion != NivelTipoDeNotificacion.Informativo))
            {
                //Es requerido revisar la próxima corrida?
                if (alertasEsperadas != null)
                {
                    if (alertasEsperadas.PuntosEmisionConProblemas == true && PuntosDeEmisionConProblemasNotificacion != NivelTipoDeNotificacion.Informativo)
                    {
                        consultandoUnicaAlarma = true;

                        sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(PuntosDeEmisionConProblemasNotificacion, EstadoPuntosDeEmision + "<br/>"));

                        if (PuntosDeEmisionConProblemasNotificacion != NivelTipoDeNotificacion.Informativo && PuntosDeEmisionConProblemas != null && PuntosDeEmisionConProblemas.Count > 0)
                        {
                            foreach (EstadoCajaLibUcfe detalle in PuntosDeEmisionConProblemas)
                            {
                                if (detalle.NivelTipoDeNotificacion != NivelTipoDeNotificacion.Informativo)
                                {
                                    sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(detalle.NivelTipoDeNotificacion, detalle.Descripcion + "<br/>"));
                                }
                            }
                        }
                    }
                }
                else
                {
                    sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(PuntosDeEmisionConProblemasNotificacion, EstadoPuntosDeEmision + "<br/>"));
                    if (PuntosDeEmisionConProblemasNotificacion != NivelTipoDeNotificacion.Informativo && PuntosDeEmisionConProblemas != null && PuntosDeEmisionConProblemas.Count > 0)
                    {
                        foreach (EstadoCajaLibUcfe detalle in PuntosDeEmisionConProblemas)
                        {
                            if (detalle.NivelTipoDeNotificacion != NivelTipoDeNotificacion.Informativo)
                            {
                                sbCuerpo.Append(FormateadorMensajeDeCorreoDeEstado.Formatear(detalle.NivelTipoDeNotificacion, detalle.Descripcion + "<br/>"));
                            }
                        }
                    }
                }
            }
            var resultado = sbCuerpo.ToString();

            // When expected alerts are given, a leading break is added only if at least one
            // section matched, so an empty result stays empty and the caller can tell that no
            // expected alert fired.
            if (alertasEsperadas != null)
            {
                resultado = (consultandoUnicaAlarma ? "<br/>" : System.String.Empty) + resultado;
            }

            return resultado;
        }

        /// <summary>
        /// Retorna un clon del objeto actual
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The four detail lists are assigned by reference, so the clone shares them with this
            // instance and adding to or removing from a list in one is visible in the other; every
            // other member is a string, value type or nullable value and is copied as is.
            var clon = new EstadoSituacionEmpresa
            {
                Rut = this.Rut,
                RazonSocial = this.RazonSocial,
                NombreComercial = this.NombreComercial,
                FechaSalidaProduccion = this.FechaSalidaProduccion,
                ValorUi = this.ValorUi,
                ValorUiNivelNotificacion = this.ValorUiNivelNotificacion,
                ValorUiNivelNotificacionFechaGeneracion = this.ValorUiNivelNotificacionFechaGeneracion,
                DisponibilidadFolios = this.DisponibilidadFolios,
                DisponibilidadFoliosRed = this.DisponibilidadFoliosRed,
                VencimientoCae = this.VencimientoCae,
                DisponibilidadFoliosNivelNotificacion = this.DisponibilidadFoliosNivelNotificacion,
                DisponibilidadFoliosNivelNotificacionFechaGeneracion = this.DisponibilidadFoliosNivelNotificacionFechaGeneracion,
                SeUtilizaMismoCertificado = this.SeUtilizaMismoCertificado,
                VencimientoCertificadoFirma = this.VencimientoCertificadoFirma,
                VencimientoCertificadoFirmaNivelNotificacion = this.VencimientoCertificadoFirmaNivelNotificacion,
                VencimientoCertificadoFirmaNivelNotificacionFechaGeneracion = this.VencimientoCertificadoFirmaNivelNotificacionFechaGeneracion,
                VencimientoCertificadoWs = this.VencimientoCertificadoWs,
                VencimientoCertificadoWsNivelNotificacion = this.VencimientoCertificadoWsNivelNotificacion,
                VencimientoCertificadoWsNivelNotificacionFechaGeneracion = this.VencimientoCertificadoWsNivelNotificacionFechaGeneracion,
                VencimientoCertificadoUcfe = this.VencimientoCertificadoUcfe,
                VencimientoCertificadoUcfeNivelNotificacion = this.VencimientoCertificadoUcfeNivelNotificacion,
                VencimientoCertificadoUcfeNivelNotificacionFechaGeneracion = this.VencimientoCertificadoUcfeNivelNotificacionFechaGeneracion,
                UltimaLecturaCorreoIntercambio = this.UltimaLecturaCorreoIntercambio,
                UltimaLecturaCorreoIntercambioNivelNotificacion = this.UltimaLecturaCorreoIntercambioNivelNotificacion,
                UltimaLecturaCorreoIntercambioNivelNotificacionFechaGeneracion = this.UltimaLecturaCorreoIntercambioNivelNotificacionFechaGeneracion,
				PendienteCorreoIntercambio = this.PendienteCorreoIntercambio,
				PendienteCorreoIntercambioNivelNotificacion = this.PendienteCorreoIntercambioNivelNotificacion,
				PendienteCorreoIntercambioNivelNotificacionFechaGeneracion = this.PendienteCorreoIntercambioNivelNotificacionFechaGeneracion,
				NoSePudoEnviarCorreoIntercambio = this.NoSePudoEnviarCorreoIntercambio,
				NoSePudoEnviarCorreoIntercambioNivelNotificacion = this.NoSePudoEnviarCorreoIntercambioNivelNotificacion,
				NoSePudoEnviarCorreoIntercambioNivelNotificacionFechaGeneracion = this.NoSePudoEnviarCorreoIntercambioNivelNotificacionFechaGeneracion,
                ReporteDelDiaAnterior = this.ReporteDelDiaAnterior,
                ReporteDelDiaAnteriorNivelNotificacion = this.ReporteDelDiaAnteriorNivelNotificacion,
                ReporteDelDiaAnteriorNivelNotificacionFechaGeneracion = this.ReporteDelDiaAnteriorNivelNotificacionFechaGeneracion,
				SobresEncoladosDgi = this.SobresEncoladosDgi,
				SobresEncoladosDgiNivelNotificacion = this.SobresEncoladosDgiNivelNotificacion,
				SobresEncoladosDgiNivelNotificacionFechaGeneracion = this.SobresEncoladosDgiNivelNotificacionFechaGeneracion,
				CantidadSobresEncoladosDgi = this.CantidadSobresEncoladosDgi,
				SobresEncoladosEmisores = this.SobresEncoladosEmisores,
				SobresEncoladosEmisoresNivelNotificacion = this.SobresEncoladosEmisoresNivelNotificacion,
				SobresEncoladosEmisoresNivelNotificacionFechaGeneracion = this.SobresEncoladosEmisoresNivelNotificacionFechaGeneracion,
				CantidadSobresEncoladosEmisores = this.CantidadSobresEncoladosEmisores,
                CfePendientesAprobacionComercial = this.CfePendientesAprobacionComercial,
                CfePendientesAprobacionComercialNivelNotificacion = this.CfePendientesAprobacionComercialNivelNotificacion,
                CfePendientesAprobacionComercialNivelNotificacionFechaGeneracion = this.CfePendientesAprobacionComercialNivelNotificacionFechaGeneracion,
                CantidadCfePendientesAprobacionComercial = this.CantidadCfePendientesAprobacionComercial,
				UltimaCargaPadronEmisores = this.UltimaCargaPadronEmisores,
				UltimaCargaPadronEmisoresNivelNotificacion = this.UltimaCargaPadronEmisoresNivelNotificacion,
				UltimaCargaPadronEmisoresNivelNotificacionFechaGeneracion = this.UltimaCargaPadronEmisoresNivelNotificacionFechaGeneracion,
				FechaUltimaCargaPadronEmisores = this.FechaUltimaCargaPadronEmisores,
				Notificaciones = this.Notificaciones,
				NotificacionesNivelNotificacion = this.NotificacionesNivelNotificacion,
				NotificacionesNivelNotificacionFechaGeneracion = this.NotificacionesNivelNotificacionFechaGeneracion,
				EstadoReportes = this.EstadoReportes,
				EstadoReportesNivelNotificacion = this.EstadoReportesNivelNotificacion,
				EstadoReportesNivelNotificacionFechaGeneracion = this.EstadoReportesNivelNotificacionFechaGeneracion,
				EstadoPuntosDeEmision = this.EstadoPuntosDeEmision,
				PuntosDeEmisionConProblemasNotificacion = this.PuntosDeEmisionConProblemasNotificacion,
				PuntosDeEmisionConProblemasNotificacionFechaGeneracion = this.PuntosDeEmisionConProblemasNotificacionFechaGeneracion,
                ValidadoresHabilitados = this.ValidadoresHabilitados,
                ValidadoresHabilitadosNivelNotificacion = this.ValidadoresHabilitadosNivelNotificacion,
                ValidadoresHabilitadosNivelNotificacionFechaGeneracion = this.ValidadoresHabilitadosNivelNotificacionFechaGeneracion,
                ErroresBitacoraDeRecepcionDiaAnterior = this.ErroresBitacoraDeRecepcionDiaAnterior,
                ErroresBitacoraDeRecepcionDiaAnteriorNivelNotificacion = this.ErroresBitacoraDeRecepcionDiaAnteriorNivelNotificacion,
                ErroresBitacoraDeRecepcionDiaAnteriorNivelNotificacionFechaGeneracion = this.ErroresBitacoraDeRecepcionDiaAnteriorNivelNotificacionFechaGeneracion,
                CantidadDeErroresBitacoraDeRecepcionDiaAnterior = this.CantidadDeErroresBitacoraDeRecepcionDiaAnterior,
				PeriodoTransicion = this.PeriodoTransicion,
				PeriodoTransicionNivelNotificacion = this.PeriodoTransicionNivelNotificacion,
				PeriodoTransicionNivelNotificacionFechaGeneracion = this.PeriodoTransicionNivelNotificacionFechaGeneracion,
                DetalleDisponibilidadCae = DetalleDisponibilidadCae,
                DetalleNotificaciones = DetalleNotificaciones,
                ReportesDiariosConProblemas = ReportesDiariosConProblemas,
                PuntosDeEmisionConProblemas = PuntosDeEmisionConProblemas,
            };

            return clon;
        }
    }
}
