/*
 * Sends issued CFEs to payment platforms, cancels a CFE on the platform whose URL is the K_URL_PFE
 * system parameter, and moves homologation processes through their states. EnviarPlataformasDePago
 * runs a chain of early returns (global switch, receiver, company options, document type, zero
 * total, payment form, per-customer flags, per-type options, optional rules) and only then hands
 * the CFE id to EnviarCfeEmitidoAPlataformaDePago. The homologation methods form a chain:
 * Iniciado, PostulacionEfectiva, CertificadoDigital or CertificadoComplementario, EnPruebas. Each
 * method that changes a process commits its own transaction first and then writes a Comercial
 * entry in the user log through the security services.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Acciones;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Dal;
using System.ServiceModel.Security;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

using Trx.Logging;
using static BelreVex.Cfe.Common.Constants;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core.DgiWebServices;
using BelreVex.Cfe.Core.Pfe;
using BelreVex.Cfe.Core.Conectores;
using Reports;


namespace BelreVex.Cfe.Core.Services
{
	public partial class EntityServices : BaseServices, global::BelreVex.Cfe.Common.Services.IEntityServices
	{
		/// <summary>
		/// Asks the platform at the K_URL_PFE parameter to cancel one issued CFE, identified by its
		/// number, series, type and serieHomologada. It throws ApplicationException when the URL is
		/// unset or when the answer's ErrorCode is not 0. The caller supplies the certificate that
		/// authenticates the request.
		/// </summary>
		private void CancelDocumentInDgi(CfeEmitido cfe, string serieHomologada, X509Certificate2 certificado)
		{
			ParametroNvDeSistema po = ParametroNvDeSistema.Get(ConstantesSistema.K_URL_PFE);
			// A missing parameter and an empty value both count as unset, so the check below
			// covers both.
			string urlPfe = po?.Valor;

			// Si el URL no existe ya no se puede realizar la cancelación del CFE por plataforma.
			if (string.IsNullOrEmpty(urlPfe))
			{
				throw new ApplicationException("La URL de la plataforma PFE no está configurada.");
			}

			StringDecryptor pb = new StringDecryptor();

			CustomBinding customBinding = DgiWsWcfUtils.SetupBinding(logger, pb, true, false);
			cancelDocumentResponse response;


			// Disposing the factory at the end of the block also closes the channel, so the call
			// has to complete inside it; only the response object is read after the block.
			using (var cf = new ChannelFactory<ReceptionServicesChannel>(customBinding, urlPfe))
			{
				// Setear el protectionLevelBehavior de la solicitud a Sign para poder pasar la firma requerida por la DGI, 
				// por defecto se intenta firmar y encriptar generando error
				cf.Endpoint.Behaviors.Add(new ProtectionLevelBehavior(ProtectionLevel.Sign));

				cf.Credentials.ClientCertificate.Certificate = certificado;
				// The client certificate is also set as the default service certificate for the
				// binding's security.
				cf.Credentials.ServiceCertificate.DefaultCertificate = cf.Credentials.ClientCertificate.Certificate;

				ReceptionServicesChannel bc = cf.CreateChannel();
				// DPEType is the numeric value of the CfeTypes enum. The series goes in
				// DPESerialCode and serieHomologada in DPESellerRUT.
				response = bc.cancelDocument(new cancelDocument()
				{
					DPE = new DPEId()
					{
						DPENumber = cfe.Numero,
						DPESellerRUT = serieHomologada,
						DPESerialCode = cfe.Serie,
						DPEType = (int)cfe.TipoCfe,
					}
				});
			}
			// Only ErrorCode 0 counts as success; any other code surfaces the platform's
			// ErrorMessage in the exception.
			if (response.CancelDocumentResponse1.ErrorCode != 0)
			{
				throw new System.ApplicationException("La cancelación del CFE falló. Detalle: " + response.CancelDocumentResponse1.ErrorMessage);
			}

		}

		/// <summary>
		/// Decides whether an issued CFE goes to the payment platforms, and to which ones. Every
		/// disqualifying condition returns without an error, so the caller gets no sign of whether
		/// the CFE was skipped or sent.
		/// </summary>
		public void EnviarPlataformasDePago(CfeEmitido cfeEmitido, Cliente c, Empresa empresa, string usuario)
		{
			var opPP = empresa.OpcionesPlataformasPago;

			// Nothing is sent when the global switch is off, the CFE has no receiver or the
			// company has no platform options. The same holds for e-boletas, remitos (plain,
			// export and their contingency forms) and resguardos (plain or contingency).
			if (!ServiciosUcfe.EnvioPlataformasPagoHabilitado() || cfeEmitido.Receptor == null || opPP == null
				|| global::BelreVex.Cfe.Common.Xml.XmlUtils.EsEBoleta(cfeEmitido.TipoCfe) || cfeEmitido.TipoCfe == CfeTypes.ERemito
				|| cfeEmitido.TipoCfe == CfeTypes.ERemitoContingencia || cfeEmitido.TipoCfe == CfeTypes.ERemitoExp
				|| cfeEmitido.TipoCfe == CfeTypes.ERemitoExpContingencia || cfeEmitido.TipoCfe == CfeTypes.EResguardo ||
				cfeEmitido.TipoCfe == CfeTypes.EResguardoContingencia)
			{
				return;
			}

			// A total of exactly 0 stops here, but a null total goes on to the later checks.
			if (cfeEmitido.MontoTotalAPagar.HasValue && cfeEmitido.MontoTotalAPagar.Value == 0)
				return;

			// && binds tighter than ||, so this reads as two pairs: a cash CFE stops when Contado
			// is off, and a credit CFE stops when Credito is off. Any other FormaPago passes both
			// pairs.
			if (!opPP.Contado && cfeEmitido.FormaPago == FormaPago.Contado || !opPP.Credito && cfeEmitido.FormaPago == FormaPago.Credito)
			{
				return;
			}

			// A platform stays enabled when the company turns it on and, if the company sends only
			// per customer, the customer exists and has its own flag set. Example: EnviarAPfe
			// true, EnviarPorClientePfe true and c null leave enviarPfe false. The same rule
			// builds enviarSistarbanc below.
			bool enviarPfe = true;
			// Si no está habilitado que se envíe a PFE, u opciones para pasar PFE y asociado no lo permite no se hace
			if (!opPP.EnviarAPfe || (opPP.EnviarPorClientePfe && (c == null || !c.EnviarPfe)))
				enviarPfe = false;

			// Mismo caso que antes pero con el envío a SISTARBANC
			bool enviarSistarbanc = true;
			if (!opPP.EnviarASistarbanc || (opPP.EnviarPorClienteSistarbanc && (c == null || !c.EnviarSistarbanc)))
				enviarSistarbanc = false;

			// Si no está habilitado el envío ni a PFE ni a SISTARBANC ya no hay nada que hacer, retornamos.
			if (!enviarPfe && !enviarSistarbanc)
				return;

			// Si el CFE es un e-ticket y no esta marcar la opcion de envio de e-ticket, se retorna
			if ((cfeEmitido.TipoCfe == CfeTypes.ETicket || cfeEmitido.TipoCfe == CfeTypes.ETicketContingencia) && !opPP.Eticket)
				return;

			// Mismo caso pero para la ND eticket
			if ((cfeEmitido.TipoCfe == CfeTypes.NotaDebitoETicket || cfeEmitido.TipoCfe == CfeTypes.NotaDebitoETicketContingencia) && !opPP.NotaDebitoEticket)
				return;

			// E-factura
			if ((cfeEmitido.TipoCfe == CfeTypes.EFactura || cfeEmitido.TipoCfe == CfeTypes.EFacturaContingencia) && !opPP.Efactura)
				return;

			// Mismo caso pero para la ND eFactura
			if ((cfeEmitido.TipoCfe == CfeTypes.NotaDebitoEFactura || cfeEmitido.TipoCfe == CfeTypes.NotaDebitoEFacturaContingencia) && !opPP.NotaDebitoEFactura)
				return;

			// E-factura Exportacion
			if ((cfeEmitido.TipoCfe == CfeTypes.EFacturaExp || cfeEmitido.TipoCfe == CfeTypes.EFacturaExpContingencia) && !opPP.EfacturaExportacion)
				return;

			// Mismo caso para la ND eFactura Exportacion
			if ((cfeEmitido.TipoCfe == CfeTypes.NotaDebitoEFacturaExp || cfeEmitido.TipoCfe == CfeTypes.NotaDebitoEFacturaExpContingencia) && !opPP.NotaDebitoEFacturaExportacion)
				return;

			// E-ticket cuenta ajena
			if ((cfeEmitido.TipoCfe == CfeTypes.ETicketCtaAjena || cfeEmitido.TipoCfe == CfeTypes.ETicketCtaAjenaContingencia) && !opPP.EticketCtaAjena)
				return;

			// Mismo caso para la ND eticket cuenta ajena
			if ((cfeEmitido.TipoCfe == CfeTypes.NotaDebitoETicketCtaAjena || cfeEmitido.TipoCfe == CfeTypes.NotaDebitoETicketCtaAjenaContingencia) && !opPP.NotaDebitoEticketCtaAjena)
				return;

			// E-factura cuenta ajena
			if ((cfeEmitido.TipoCfe == CfeTypes.EFacturaCtaAjena || cfeEmitido.TipoCfe == CfeTypes.EFacturaCtaAjenaContingencia) && !opPP.EfacturaCtaAjena)
				return;

			// Mismo caso para la ND eFactura cuenta ajena
			if ((cfeEmitido.TipoCfe == CfeTypes.NotaDebitoEFacturaCtaAjena || cfeEmitido.TipoCfe == CfeTypes.NotaDebitoEFacturaCtaAjenaContingencia) && !opPP.NotaDebitoEFacturaCtaAjena)
				return;

			// mismo caso para la NC eFactura
			if ((cfeEmitido.TipoCfe == CfeTypes.NotaCreditoEFactura || cfeEmitido.TipoCfe == CfeTypes.NotaCreditoEFacturaContingencia) && !opPP.NotaCreditoEFactura)
				return;

			// Mismo caso anterior pero para la NC eticket
			if ((cfeEmitido.TipoCfe == CfeTypes.NotaCreditoETicket || cfeEmitido.TipoCfe == CfeTypes.NotaCreditoETicketContingencia) && !opPP.NotaCreditoEticket)
				return;

			// Mismo caso pero para la NC eFactura Exportacion
			if ((cfeEmitido.TipoCfe == CfeTypes.NotaCreditoEFacturaExp || cfeEmitido.TipoCfe == CfeTypes.NotaCreditoEFacturaExpContingencia) && !opPP.NotaCreditoEFacturaExportacion)
				return;

			// Mismo caso pero para la NC eFactura cuenta ajena
			if ((cfeEmitido.TipoCfe == CfeTypes.NotaCreditoEFacturaCtaAjena || cfeEmitido.TipoCfe == CfeTypes.NotaCreditoEFacturaCtaAjenaContingencia) && !opPP.NotaCreditoEFacturaCtaAjena)
				return;

			// Mismo caso pero para la NC eticket cuenta ajena
			if ((cfeEmitido.TipoCfe == CfeTypes.NotaCreditoETicketCtaAjena || cfeEmitido.TipoCfe == CfeTypes.NotaCreditoETicketCtaAjenaContingencia) && !opPP.NotaCreditoEticketCtaAjena)
				return;

			// Rules run only for platforms still enabled after the per-type checks, and types with
			// no check of their own are not filtered there. Each rule is evaluated in its own
			// transaction against the Firmar trigger. Its result replaces the flag, so a rule can
			// turn a platform off but never turn it on.
			if (enviarPfe && !string.IsNullOrEmpty(opPP.Regla))
			{
				ReglaSobreXmlCfe r = new ReglaSobreXmlCfe() { Regla = opPP.Regla };
				CfeRuleEvaluator af = new CfeRuleEvaluator(r, dalServices);
				using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
				{
					enviarPfe = af.EvaluateEmitted(td, TipoDesencadenadorAccion.Firmar, cfeEmitido, usuario);
				}
			}

			if (enviarSistarbanc && !string.IsNullOrEmpty(opPP.ReglaSistarbanc))
			{
				ReglaSobreXmlCfe r = new ReglaSobreXmlCfe() { Regla = opPP.ReglaSistarbanc };
				CfeRuleEvaluator af = new CfeRuleEvaluator(r, dalServices);
				using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
				{
					enviarSistarbanc = af.EvaluateEmitted(td, TipoDesencadenadorAccion.Firmar, cfeEmitido, usuario);
				}
			}

			// Both rules may have turned their platforms off, and that ends the method here.
			if (!enviarPfe && !enviarSistarbanc)
				return;

			// null is passed when both platforms remain; otherwise the single remaining platform's
			// TipoPlataformaPago value is passed.
			EnviarCfeEmitidoAPlataformaDePago(cfeEmitido.Id,
				(enviarPfe && enviarSistarbanc)
				? (TipoPlataformaPago?)null
				: (enviarPfe ? TipoPlataformaPago.Pfe : TipoPlataformaPago.Sistarbanc));
		}

		/// <summary>
		/// Creates a process in state Iniciado for the company, with the chosen document groups and
		/// DGI credentials, and commits it. It then logs the postulation with the session user's
		/// login (the text "null" when there is no session) and the company's RUT. The log text
		/// uses ph.Id after the insert.
		/// </summary>
		public ProcesoHomologacion IniciarProcesoHomologacion(int idEmpresa,
																DateTime fechaPostulacion,
																bool setBasico,
																bool exportacion,
																bool remito,
																bool resguardo,
																bool cuentaAjena,
																bool boleta,
																string usuario,
																string password,
																bool esProveedorResponsable
																)
		{
			ProcesoHomologacion ph = null;
			using (var td = dalServices.GetTransactionDescriptor())
			{
				ph = new ProcesoHomologacion();
				ph.IdEmpresa = idEmpresa;
				ph.FechaPostulacion = fechaPostulacion;
				ph.Estado = EstadoProcesoHomologacion.Iniciado;
				ph.SetBasico = setBasico;
				ph.Exportacion = exportacion;
				ph.Remito = remito;
				ph.Resguardo = resguardo;
				ph.CuentaAjena = cuentaAjena;
				ph.Boleta = boleta;

				ph.UsuarioDgi = usuario;
				// The password is saved as it arrives. GetProcesosHomologacion and
				// GetProcesoHomologacion pass PasswordDgi through CryptoHelper.DecryptToString
				// when asked, so the value saved here is the one they decrypt.
				ph.PasswordDgi = password;

				ph.EsProveedorResponsable = esProveedorResponsable;

				dalServices.InsertProcesoHomologacion(td, ph);

				td.Transaction.Commit();
			}


			// The log entry is written after the commit in a separate call, so a failure at this
			// point leaves the process stored.
			var myUsr = GetSessionUser();
			string rut = Empresa.Get(idEmpresa)?.Rut;
			string loginUsuario = myUsr == null ? "null" : myUsr.Login;

			String comentario = string.Format("Se ingresó la postulación {0} del proceso de homologación ({1}).", ph.Id, ph.DescripcionComprobantes());

			ISecurityServices ss = ServicesFactoryProvider.GetInstance().GetSecurityServices();
			long idBitacora = ss.InsertBitacoraUsuario(new global::BelreVex.Cfe.Common.Entities.BitacoraUsuario()
			{
				TipoEntrada = BitacoraUsuarioTiposEntrada.Comercial,
				Comentario = comentario,
				Usuario = loginUsuario,
				FechaEntrada = DateTime.Now,
				RutEmpresa = rut,
				TipoUsuario = (myUsr == null ? (TipoUsuario?)null : myUsr.Tipo)
			});

			return ph;
		}



		/// <summary>
		/// Lists a company's processes. With decryptPassword, each process that has a PasswordDgi
		/// also gets PlainPasswordDgi filled. A null list is returned as it is.
		/// </summary>
		public List<ProcesoHomologacion> GetProcesosHomologacion(int idEmpresa, bool decryptPassword)
		{
			using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
			{
				List<ProcesoHomologacion> lProc = dalServices.GetProcesosHomologacion(td, idEmpresa);

				if (lProc != null && decryptPassword)
				{
					foreach (ProcesoHomologacion p in lProc)
					{
						if (p.PasswordDgi != null)
						{
							p.PlainPasswordDgi = CryptoHelper.DecryptToString(p.PasswordDgi);
						}
					}
				}

				return lProc;
			}
		}


		/// <summary>
		/// Loads one process by id and fills PlainPasswordDgi as GetProcesosHomologacion does. A
		/// null result is returned untouched.
		/// </summary>
		public ProcesoHomologacion GetProcesoHomologacion(int id, bool decryptPassword)
		{
			using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
			{
				ProcesoHomologacion ph = dalServices.GetProcesoHomologacion(td, id);
				if (ph != null && decryptPassword && ph.PasswordDgi != null)
					ph.PlainPasswordDgi = CryptoHelper.DecryptToString(ph.PasswordDgi);
				return ph;

			}
		}

		/// <summary>
		///     Pasa un proceso de homologación al estado de postulación efectiva cuando ya
		///     fue habilitado a iniciar trámites.
		/// </summary>
		public ProcesoHomologacion PasarProcesoHomologacionAPostulacion2(int idProceso, string usuario, string password)
		{
			ProcesoHomologacion ph;
			using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
			{
				ph = dalServices.GetProcesoHomologacion(td, idProceso);
				// Only a process in Iniciado can advance. The DGI credentials are replaced in the
				// same update that sets PostulacionEfectiva.
				if (ph.Estado != EstadoProcesoHomologacion.Iniciado)
				{
					throw new System.ApplicationException("El proceso de homologación no se encuentra en un estado que permita pasarlo a postulación efectiva.");
				}

				ph.UsuarioDgi = usuario;
				ph.PasswordDgi = password;

				ph.Estado = EstadoProcesoHomologacion.PostulacionEfectiva;
				dalServices.UpdateProcesoHomologacion(td, ph);

				td.Transaction.Commit();
			}

			// In this step the log's RutEmpresa is the session user's own RUT, not the RUT of the
			// process's company, and it is null when there is no session.
			var myUsr = GetSessionUser();
			string loginUsuario = myUsr == null ? "null" : myUsr.Login;

			String comentario = string.Format("Se confirmó el inicio del proceso de postulación {0} del proceso de homologación ({1}).", ph.Id, ph.DescripcionComprobantes());

			ISecurityServices ss = ServicesFactoryProvider.GetInstance().GetSecurityServices();
			long idBitacora = ss.InsertBitacoraUsuario(new global::BelreVex.Cfe.Common.Entities.BitacoraUsuario()
			{
				TipoEntrada = BitacoraUsuarioTiposEntrada.Comercial,
				Comentario = comentario,
				Usuario = loginUsuario,
				FechaEntrada = DateTime.Now,
				RutEmpresa = myUsr?.RutEmpresa,
				TipoUsuario = (myUsr == null ? (TipoUsuario?)null : myUsr.Tipo)
			});
			return ph;
		}

		/// <summary>
		/// Advances a process that is in PostulacionEfectiva. Here the log entry is written inside
		/// the using block, but still after the commit.
		/// </summary>
		public ProcesoHomologacion PasarProcesoHomologacionACertificadoDigital(int idProceso)
		{
			using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
			{
				ProcesoHomologacion ph = dalServices.GetProcesoHomologacion(td, idProceso);
				if (ph.Estado != EstadoProcesoHomologacion.PostulacionEfectiva)
				{
					throw new System.ApplicationException("El proceso de homologación no se encuentra en un estado que permita pasarlo a certificado digital.");
				}

				// A process without SetBasico goes to CertificadoComplementario.
				// PasarProcesoHomologacionAPruebas accepts only CertificadoDigital, so such a
				// process cannot reach EnPruebas through that method.
				ph.Estado = ph.SetBasico ? EstadoProcesoHomologacion.CertificadoDigital : EstadoProcesoHomologacion.CertificadoComplementario;
				dalServices.UpdateProcesoHomologacion(td, ph);

				td.Transaction.Commit();

				var myUsr = GetSessionUser();
				string rut = Empresa.Get(ph.IdEmpresa)?.Rut;
				string loginUsuario = myUsr == null ? "null" : myUsr.Login;

				String comentario = string.Format("Se habilitó al proveedor para que inicie los trámites para obtención del certificado digital del proceso de homologación {0} ({1}).", ph.Id, ph.DescripcionComprobantes());

				ISecurityServices ss = ServicesFactoryProvider.GetInstance().GetSecurityServices();
				long idBitacora = ss.InsertBitacoraUsuario(new global::BelreVex.Cfe.Common.Entities.BitacoraUsuario()
				{
					TipoEntrada = BitacoraUsuarioTiposEntrada.Comercial,
					Comentario = comentario,
					Usuario = loginUsuario,
					FechaEntrada = DateTime.Now,
					RutEmpresa = rut,
					TipoUsuario = (myUsr == null ? (TipoUsuario?)null : myUsr.Tipo)
				});
				return ph;
			}
		}

		/// <summary>
		/// Overwrites the credentials, dates and document groups of a process without checking its
		/// state. phAntes is loaded separately before the changes and is passed with ph to
		/// BuildProcesoChangeSummary to build the log text.
		/// </summary>
		public ProcesoHomologacion ModificarDatosPostulacion(int idProceso,
													string usuario,
													string password,
													DateTime fechaPostulacionEfectiva,
													DateTime fechaHomologacionPlanificada,
													bool setBasico,
													bool exportacion,
													bool remito,
													bool resguardo,
													bool cuentaAjena,
													bool boleta)

		{
			ProcesoHomologacion ph, phAntes;
			using (var td = dalServices.GetTransactionDescriptor())
			{
				phAntes = dalServices.GetProcesoHomologacion(td, idProceso);
				ph = dalServices.GetProcesoHomologacion(td, idProceso);

				ph.UsuarioDgi = usuario;
				ph.PasswordDgi = password;

				ph.FechaPostulacionEfectiva = fechaPostulacionEfectiva;
				ph.FechaHomologacionPlanificada = fechaHomologacionPlanificada;
				ph.SetBasico = setBasico;
				ph.Exportacion = exportacion;
				ph.Remito = remito;
				ph.Resguardo = resguardo;
				ph.CuentaAjena = cuentaAjena;
				ph.Boleta = boleta;

				// FechaHomologacion is derived only for a postulation dated before this fixed
				// cutoff: six months after the postulation, capped at the cutoff. Example: a
				// postulation seven months before the cutoff gets a date six months later, and one
				// four months before gets the cutoff itself. On or after the cutoff,
				// FechaHomologacion keeps its stored value.
				DateTime plazoVto = new DateTime(2024,12,31);
				if (fechaPostulacionEfectiva < plazoVto)
				{
					if (fechaPostulacionEfectiva.AddMonths(6) < plazoVto)
						ph.FechaHomologacion = fechaPostulacionEfectiva.AddMonths(6);
					else ph.FechaHomologacion = plazoVto;
				}

				dalServices.UpdateProcesoHomologacion(td, ph);
				td.Transaction.Commit();
			}

			var myUsr = GetSessionUser();
			string loginUsuario = myUsr == null ? "null" : myUsr.Login;
			string rut = Empresa.Get(ph.IdEmpresa)?.Rut;
			String comentario = string.Format("Se modificó la postulación {0} del proceso de homologación ({1}) {2}.", ph.Id, ph.DescripcionComprobantes(), BuildProcesoChangeSummary(phAntes, ph));

			ISecurityServices ss = ServicesFactoryProvider.GetInstance().GetSecurityServices();
			long idBitacora = ss.InsertBitacoraUsuario(new global::BelreVex.Cfe.Common.Entities.BitacoraUsuario()
			{
				TipoEntrada = BitacoraUsuarioTiposEntrada.Comercial,
				Comentario = comentario,
				Usuario = loginUsuario,
				FechaEntrada = DateTime.Now,
				RutEmpresa = rut,
				TipoUsuario = (myUsr == null ? (TipoUsuario?)null : myUsr.Tipo)
			});
			return ph;
		}

		/// <summary>
		/// Moves a process from CertificadoDigital to EnPruebas with its test URL and commits. It
		/// then sends the start-of-tests mail and writes the log entry. If the mail step throws,
		/// the state is already changed and the log entry is not written.
		/// </summary>
		public ProcesoHomologacion PasarProcesoHomologacionAPruebas(int idProceso, string urlPruebas)
		{
			using (var td = dalServices.GetTransactionDescriptor())
			{
				ProcesoHomologacion ph = dalServices.GetProcesoHomologacion(td, idProceso);
				if (ph.Estado != EstadoProcesoHomologacion.CertificadoDigital)
				{
					throw new System.ApplicationException("El proceso de homologación no se encuentra en un estado que permita pasarlo a iniciar pruebas.");
				}

				ph.UrlPruebas = urlPruebas;
				ph.Estado = EstadoProcesoHomologacion.EnPruebas;
				dalServices.UpdateProcesoHomologacion(td, ph);


				td.Transaction.Commit();

				GeneradorNotificacionMail.NotificarComienzoPruebas(Logger, ph, Common.Entities.Empresa.Get(ph.IdEmpresa));

				var myUsr = GetSessionUser();
				string rut = Empresa.Get(ph.IdEmpresa)?.Rut;
				string loginUsuario = myUsr == null ? "null" : myUsr.Login;

				String comentario = string.Format("Se habilitó al proveedor para que inicie las pruebas del proceso de homologación ({0}) {1}.", ph.Id, ph.DescripcionComprobantes());

				ISecurityServices ss = ServicesFactoryProvider.GetInstance().GetSecurityServices();
				long idBitacora = ss.InsertBitacoraUsuario(new global::BelreVex.Cfe.Common.Entities.BitacoraUsuario()
				{
					TipoEntrada = BitacoraUsuarioTiposEntrada.Comercial,
					Comentario = comentario,
					Usuario = loginUsuario,
					FechaEntrada = DateTime.Now,
					RutEmpresa = rut,
					TipoUsuario = (myUsr == null ? (TipoUsuario?)null : myUsr.Tipo)
				});
				return ph;
			}
		}
	}
}
