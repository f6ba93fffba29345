/*
 * Scheduled Quartz job that asks a gateway to record, for each enabled company still pending, the
 * exchange web-service URL and the technical-contact email with the tax authority, sending each in
 * its own call, and saves flags that mark each one as done. Default values come from system
 * parameters, and a company's distributor can override them; each distributor is loaded once per
 * run and kept in a list. Each company's certificate holder is fetched before its calls and
 * released in a finally block. The Quartz attribute stops this job from running concurrently, and
 * any exception ends the run and is logged.
 */
using System;
using System.Collections.Generic;
using Quartz;
using Reports;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Core
{
	/// <summary>
	/// Trabajo para actualizar valor de la tabla URL y correo electrónico sn la DGI de un distribuidor facturador.
	/// </summary>
	[DisallowConcurrentExecution]
	public class TrabajoDeActualizacionContactoDgi : EsqueletoDeTrabajoPlanificable
	{
		/// <summary>
		/// Gateway factory, created on first use by the property below and reused by every later
		/// run of this instance.
		/// </summary>
		private IGatewayProvider m_ManejadorWsUcfe;
		private readonly Object Lock_m_ManejadorWsUcfe = new Object();

		#region Constructores publicos
		public TrabajoDeActualizacionContactoDgi()
		{
		}
		#endregion

		#region Properties privados

		/// <summary>
		/// Double-checked locking: the unlocked null test skips the lock once the factory exists,
		/// and the second test inside the lock stops two threads from each building one.
		/// </summary>
		private IGatewayProvider ManejadorWsUcfe
		{
			get
			{
				if (m_ManejadorWsUcfe == null)
				{
					lock (Lock_m_ManejadorWsUcfe)
					{
						if (m_ManejadorWsUcfe == null)
						{
							m_ManejadorWsUcfe = new SenderFactory(Logger);
						}
					}
				}

				return m_ManejadorWsUcfe;
			}
		}

		#endregion

		#region EsqueletoDeTrabajoPlanificable implementacion

		public override void Execute(IJobExecutionContext context)
		{
			try
			{
				DateTime InicioProceso = DateTime.Now;

				Logger.Info("TrabajoDeActualizacionContactoDgi.Execute: Comienza actualizacion de contacto en DGI.");

				Parametros parametros = ParametrosManager.GetInstance().GetParametros();
				if (parametros == null)
				{
					Logger.Info("TrabajoDeActualizacionContactoDgi.Execute: No se puede actualizar contactos porque no se reconocen los parametros.");
					return;
				}
				// Without the parameter URL nothing is sent, even when the system parameters below
				// are set.
				if (string.IsNullOrEmpty(parametros.UrlWebServiceActualizacionContactoDgi))
				{
					Logger.Error("TrabajoDeActualizacionContactoDgi.Execute: No se encuentra configurada la URL de Web Service al que hay que lamar para actualizar el registro en DGI.");
					return;
				}

				string emailContactoTecnicoPorDefectoDistribMailingUY = null;
				string idWsUcfeDgiOInternoPorOeft = null;
				ParametroNvDeSistema parametroModelo = ParametroNvDeSistema.Get(ParametroNvDeSistema.EMAIL_CONTACTO_TECNICO_POR_DEFECTO);
				if (parametroModelo != null)
					emailContactoTecnicoPorDefectoDistribMailingUY = parametroModelo.Valor;
				parametroModelo = ParametroNvDeSistema.Get(ParametroNvDeSistema.URL_WS_CON_CONTACTO);
				if (parametroModelo != null)
					idWsUcfeDgiOInternoPorOeft = parametroModelo.Valor;

				// The job stops only when both defaults are empty; with one of them set, the loop
				// still runs.
				if (string.IsNullOrEmpty(emailContactoTecnicoPorDefectoDistribMailingUY) && string.IsNullOrEmpty(idWsUcfeDgiOInternoPorOeft))
				{
					Logger.Error("TrabajoDeActualizacionContactoDgi.Execute: No hay nada para actualizar porque no se configuró el mail de contacto técnico ni la URL.");
					return;
				}

				// para cada empresa configurada
				List<Empresa> Empresas = Empresa.GetAll();
				if (Empresas == null || Empresas.Count == 0)
				{
					string mensaje = ("TrabajoDeActualizacionContactoDgi.Execute: No se encontraron empresas configuradas en la base de datos.");
					Logger.Info(mensaje);
					return;
				}

				CertificateManager certificateManager = CertificateManager.GetInstance();
				// Declared outside the loop so the finally block can release whatever holder the
				// current iteration obtained.
				ICfeDocument firmadorEnCertificadoAEmplear = null;

				List<Distribuidor> distribs = new List<Distribuidor>();
				ControladorDeEjecucionTrabajoPlanificable controlador = new ControladorDeEjecucionTrabajoPlanificable(context, this);
				foreach(Empresa EmpresaIterada in Empresas)
				{
					try
					{
						// Checked before each company, so a stop request takes effect between
						// companies and never during one.
						if (!controlador.ContinuarProcesoActualizacion())
							break;

						// Only companies whose flag is explicitly false are processed; a null flag
						// counts as disabled.
						if (!EmpresaIterada.Deshabilitada.HasValue || EmpresaIterada.Deshabilitada.Value)
							continue;

						// Skips the company when each of URL and email is either already done or
						// has no global default; distributor values are not consulted here.
						if ((EmpresaIterada.ActualizacionDeUrlRealizada || string.IsNullOrEmpty(idWsUcfeDgiOInternoPorOeft)) &&
							(EmpresaIterada.ActualizacionDeContactoTecnicoRealizada || string.IsNullOrEmpty(emailContactoTecnicoPorDefectoDistribMailingUY)))
							continue;

						try
						{
							// Reset first, so a lookup that throws leaves null and the company is
							// skipped rather than reusing the previous company's holder.
							firmadorEnCertificadoAEmplear = null;
							// recupera el certificado que corresponda a RUT seleccionado
							firmadorEnCertificadoAEmplear = certificateManager.GetCertificateHolderUnchecked(EmpresaIterada);
						}
						catch (ApplicationException)
						{ // si no se puede recuperar el certificado para el RUT indicado no se puede firmar
						}

						if (firmadorEnCertificadoAEmplear == null)
							continue;

						// Start from the global defaults; a non-empty distributor value replaces
						// each one.
						string idWsUcfeOInterno = idWsUcfeDgiOInternoPorOeft, emailContTecn = emailContactoTecnicoPorDefectoDistribMailingUY;
						if (EmpresaIterada.IdDistribuidor.HasValue)
						{
							// The list caches distributors already loaded in this run, so
							// companies that share a distributor trigger a single Get.
							Distribuidor distrib = distribs.Find(d => d.Id == EmpresaIterada.IdDistribuidor.Value);
							if (distrib == null)
							{
								distrib = Distribuidor.Get(EmpresaIterada.IdDistribuidor.Value);
								distribs.Add(distrib);
							}

							// A distributor that has opted out skips all of its companies, even
							// when global defaults exist.
							if (!distrib.ActualizarContactosDgi)
								continue;

							if (!string.IsNullOrEmpty(distrib.WsDeIntercambio))
								idWsUcfeOInterno = distrib.WsDeIntercambio;
							if (!string.IsNullOrEmpty(distrib.MailContactoTecnico))
								emailContTecn = distrib.MailContactoTecnico;
						}

						//actualiza url
						if (!string.IsNullOrEmpty(idWsUcfeOInterno) && !EmpresaIterada.ActualizacionDeUrlRealizada)
						{
							Logger.Info("TrabajoDeActualizacionContactoDgi.Execute: Actualizando url para :" + EmpresaIterada.RazonSocial + " Rut " + EmpresaIterada.Rut);
							// URL and email are sent in separate calls, each passing null for the
							// other value.
							string url = ManejadorWsUcfe.CreateGateway(firmadorEnCertificadoAEmplear).ActualizarContactoEnDgi(Logger, firmadorEnCertificadoAEmplear, EmpresaIterada.Rut, idWsUcfeOInterno, null);
							if (url != null)
							{
								// Only a reply containing this text counts as success; any other
								// non-null reply leaves the flag false, so the next run tries
								// again.
								if (url.Contains("mantenimiento.dgi.gub.uy"))
								{
									EmpresaIterada.ActualizacionDeUrlRealizada = true;
									Logger.Info("TrabajoDeActualizacionContactoDgi.Execute: Información recibida: " + url);
								}
								else
								{
									EmpresaIterada.ActualizacionDeUrlRealizada = false;
									Logger.Info("TrabajoDeActualizacionContactoDgi.Execute: Información recibida: " + url);
								}
							}
							else
							{
								// With a null reply the flag keeps its previous value.
								Logger.Error("TrabajoDeActualizacionContactoDgi.Execute: No se obitne respuesta de la ws de alta de usuarios");
							}
						}

						//actualiza email
						if (!string.IsNullOrEmpty(emailContTecn) && !EmpresaIterada.ActualizacionDeContactoTecnicoRealizada)
						{
							Logger.Info("TrabajoDeActualizacionContactoDgi.Execute: Actualizando email para :" + EmpresaIterada.RazonSocial + " Rut " + EmpresaIterada.Rut);
							string email = ManejadorWsUcfe.CreateGateway(firmadorEnCertificadoAEmplear).ActualizarContactoEnDgi(Logger, firmadorEnCertificadoAEmplear, EmpresaIterada.Rut, null, emailContTecn);
							if (email != null)
							{
								if(email.Contains("mantenimiento.dgi.gub.uy"))
								{
									EmpresaIterada.ActualizacionDeContactoTecnicoRealizada = true;
									Logger.Info("TrabajoDeActualizacionContactoDgi.Execute: Información recibida: " + email);
								}
								else 
								{
									EmpresaIterada.ActualizacionDeContactoTecnicoRealizada = false;
									Logger.Info("TrabajoDeActualizacionContactoDgi.Execute: Información recibida: " + email);
								}
							}
							else
							{
								Logger.Error("TrabajoDeActualizacionContactoDgi.Execute: No se obitne respuesta de la ws de alta de usuarios");
							}
						}

						// Saved only when at least one flag is true; a company whose calls both
						// fail is not written.
						if (EmpresaIterada.ActualizacionDeContactoTecnicoRealizada || EmpresaIterada.ActualizacionDeUrlRealizada)
							EmpresaIterada.Update();
					}
					finally
					{
						// Runs on every exit from the iteration, including the continue paths and
						// exceptions, so each holder fetched is handed back before the next
						// company.
						certificateManager.ReleaseCertificateHolder(firmadorEnCertificadoAEmplear);
						firmadorEnCertificadoAEmplear = null;
					}
				}

				DateTime finProceso = DateTime.Now;
				TimeSpan proceso = finProceso.Subtract(InicioProceso);	// obtengo el tiempo que duro la actualizacion
				// The last field is hundredths of a second and no field is padded: 1 h 2 min 3 s
				// 456 ms gives "1:2:3.45".
				string duracion = string.Format("{0}:{1}:{2}.{3}", proceso.Hours, proceso.Minutes, proceso.Seconds, proceso.Milliseconds / 10);
				Logger.Info("TrabajoDeActualizacionContactoDgi.Execute: Continua proceso de planificacion actualizacion:" + InicioProceso.ToString("d/M/yyyy H:mm:ss") +
					" \n finalizo: " + finProceso.ToString("d/M/yyyy H:mm:ss") + " ,  Duracion: H:" + duracion);

			}
			catch (Exception exc)
			{
				string mensaje = "TrabajoDeActualizacionContactoDgi.Execute: Excepcion ocurrida durante la ejecucion del trabajo";
				Logger.Error(mensaje, exc);
			}
		}

		#endregion
	}
}
