/*
 * Takes the data a company enters in the issuing assistant and stores it, and signs a
 * fiscal-benefit declaration with that company's certificate. Saving the assistant does several
 * steps in a fixed order. It first updates the company's enabled CFE-type flags and its preferred
 * printed format. It then upserts a company parameter holding the serialized invoicer
 * configuration, and upserts a second parameter marking that the assistant was saved. Last, it
 * writes a user audit entry whose text says whether the configuration was created or updated. Two
 * small delegating helpers at the end cover a DGI RUT lookup and currency conversion of totals.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Reports;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core.Services.Wcf;
using BelreVex.Cfe.Dal;
using Cylarix.LibUcfe.Entities;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Fills the caller's declaration in place with the company's RUT, business name and a UTC
        /// delivery time, then serializes it to XML. The XML is signed with the company's
        /// certificate and returned as a string, so the caller's object keeps the stamped values.
        /// </summary>
        public string FirmarDeclaracionBeneficioFiscal(Empresa empresa,
            DeclaracionBeneficioFiscal declaracionBeneficioFiscal)
        {
            declaracionBeneficioFiscal.RutEmpresa = empresa.Rut;
            declaracionBeneficioFiscal.RazonSocial = empresa.RazonSocial;
            declaracionBeneficioFiscal.FechaEntregaFormaBeneficioFiscal = DateTime.UtcNow;
            // Without a byte-order mark, the bytes decoded below start directly with the XML
            // declaration; Encoding.GetString does not strip a preamble, so a BOM would become a
            // leading character in the string given to LoadXml.
            var xwSettings = new XmlWriterSettings()
            {
                Encoding = new UTF8Encoding(false)
            };
            // Keeps whitespace exactly as serialized, so the signed content and the returned
            // OuterXml carry the same text the signature was computed over.
            var xDoc = new XmlDocument {PreserveWhitespace = true};
            var xSer = new XmlSerializer(typeof(DeclaracionBeneficioFiscal));
            using (var memStream = new MemoryStream())
            using (var writer = XmlWriter.Create(memStream, xwSettings))
            {
                xSer.Serialize(writer, declaracionBeneficioFiscal);
                xDoc.LoadXml(xwSettings.Encoding.GetString(memStream.ToArray()));
            }
            
            //Firmar
            var certificateManager = CertificateManager.GetInstance();
            // The holder comes from the shared CertificateManager instance and must be handed
            // back, which the finally below ensures even when signing throws.
            var signer = certificateManager.GetValidCertificateHolder(empresa);
            try
            {
                signer.SignDocument(xDoc, true, null);
            }
            finally
            {
                certificateManager.ReleaseCertificateHolder(signer);
            }

            return xDoc.OuterXml;
        }

        /// <summary>
        /// Works on the company identified in the data and attributes the audit entry to the
        /// session user, which is read before anything is written. Each entity and parameter
        /// persists through its own Update or Insert call, in the order shown.
        /// </summary>
        public void GuardarDatosAsistenteAlEmitir(DatosAsistenteAlEmitir datosAsistenteAlEmitir)
        {
            var usuario = GetSessionUser();

            #region Empresa + Usuario + tipos preferidos por usuario
            var idEmpresa = datosAsistenteAlEmitir.IdEmpresa;
            var empresa = Empresa.Get(idEmpresa);

            // A null list leaves the company's CAE flags as they were. An empty list instead
            // clears all of them to 0, because SetCaeRanges writes every flag.
            if (datosAsistenteAlEmitir.TiposCfeQueEmiteLaEmpresa != null)
                empresa = SetCaeRanges(empresa, datosAsistenteAlEmitir.TiposCfeQueEmiteLaEmpresa);

            // The preferred print format is written whether or not the CFE types were sent.
            empresa.OpcionesRepImpresa.Formato = datosAsistenteAlEmitir.ConfiguracionDeRepresentacionImpresaPreferida;
            empresa.Update();
            #endregion

            ConfiguracionFacturador configuracionFacturador = BuildFacturadorConfig(datosAsistenteAlEmitir);

            string comentarioBitacoraDatosAsistente;
            #region Guardar Configuraciones
            // Upsert keyed by company id and parameter name: an existing parameter has its value
            // replaced, and a missing one is created. The branch taken also picks the audit text.
            var configPreferidaParam = ParametroNvDeEmpresa.Get(idEmpresa,
                CommonConstantes.ConfiguracionFacturadorParameterName);
            if (configPreferidaParam != null)
            {
                //ya existe el parametro con alguna config
                var serializedConfig = configuracionFacturador.Serialize();
                configPreferidaParam.Valor = serializedConfig;
                configPreferidaParam.Update();
                comentarioBitacoraDatosAsistente = "Se actualizó la configuración.";
            }
            else
            {
                //es la 1ra vez que guarda la config preferida (se le crea el param)
                var parametroEmpresaConfigPreferida = new ParametroNvDeEmpresa();
                parametroEmpresaConfigPreferida.IdEmpresa = idEmpresa;
                parametroEmpresaConfigPreferida.Nombre = CommonConstantes.ConfiguracionFacturadorParameterName;
                parametroEmpresaConfigPreferida.Valor = configuracionFacturador.Serialize();
                parametroEmpresaConfigPreferida.Insert();
                comentarioBitacoraDatosAsistente = "Se guardó la configuración.";
            }

            #region Guardar que ya guardó la configuracion

            // The same upsert pattern applies to the flag parameter, which is always left holding
            // "1" whether it existed before or not.
            var parametroConfPreferidaGuardada = ParametroNvDeEmpresa.Get(idEmpresa,
                    CommonConstantes.YaGuardoElAsistenteAlEmitir);
            if (parametroConfPreferidaGuardada != null)
            {
                parametroConfPreferidaGuardada.Valor = UbiTools.ValueOfBoolTrue;
                parametroConfPreferidaGuardada.Update();
            }
            else
            {
                var parametroAsistenteGuardado = new ParametroNvDeEmpresa();
                parametroAsistenteGuardado.IdEmpresa = idEmpresa;
                parametroAsistenteGuardado.Nombre = CommonConstantes.YaGuardoElAsistenteAlEmitir;
                parametroAsistenteGuardado.Valor = UbiTools.ValueOfBoolTrue;
                parametroAsistenteGuardado.Insert();
            }
            #endregion
            #endregion

            #region Bitacora
            // The entry is stamped with local time, unlike the UTC date on the declaration above.
            // Its RutEmpresa comes from the session user, not from the company being edited.
            var bitacora = new BitacoraUsuario
            {
                Comentario = comentarioBitacoraDatosAsistente,
                FechaEntrada = DateTime.Now,
                RutEmpresa = usuario.RutEmpresa,
                TipoEntrada = BitacoraUsuarioTiposEntrada.AsistenteAlEmitir,
                TipoUsuario = usuario.Tipo,
                Usuario = usuario.Login
            };
            bitacora.Insert();
            #endregion

        }

        /// <summary>
        /// Maps the assistant's preferences onto a ConfiguracionFacturador. A missing payment
        /// method becomes 0, while a missing CFE type stays null. For example, FormaPagoPreferida =
        /// null and TipoCfePreferido = null give FormaPago 0 and TipoCfe null.
        /// </summary>
        private ConfiguracionFacturador BuildFacturadorConfig(DatosAsistenteAlEmitir datosAsistenteAlEmitir)
        {
            var configuracionFacturador = new ConfiguracionFacturador
            {
                FormaPago =
                    datosAsistenteAlEmitir.FormaPagoPreferida.HasValue
                        ? (int) datosAsistenteAlEmitir.FormaPagoPreferida.Value
                        : 0,
                Moneda = datosAsistenteAlEmitir.MonedaPreferida,
                UsarTipoCambioBcu = datosAsistenteAlEmitir.TipoCambioAutomatico,
                IndFact = datosAsistenteAlEmitir.IndicadorDeFacturacionPreferido,
                UnidadMedida = datosAsistenteAlEmitir.UnidadDeMedidaPreferida,
                TipoCfe = datosAsistenteAlEmitir.TipoCfePreferido.HasValue
                    ? (int?) datosAsistenteAlEmitir.TipoCfePreferido.Value
                    : null
            };
            return configuracionFacturador;
        }

        /// <summary>
        /// Sets each of the company's 21 RangoCae flags to 1 when the matching CFE type is in the
        /// list and to 0 otherwise. Duplicates in the list change nothing, and types outside these
        /// 21 are ignored. For example, a list holding only EFactura yields RangoCae111 = 1 and
        /// every other flag 0. The same instance it received is mutated and returned.
        /// </summary>
        private Empresa SetCaeRanges(Empresa empresa, List<TipoCfe> tiposCfeSeleccionados)
        {
            if (tiposCfeSeleccionados.Contains(TipoCfe.ETicket))
            {
                empresa.RangoCae101 = 1;
            }
            else
            {
                empresa.RangoCae101 = 0;
            }

            if (tiposCfeSeleccionados.Contains(TipoCfe.NotaCreditoETicket))
            {
                empresa.RangoCae102 = 1;
            }
            else
            {
                empresa.RangoCae102 = 0;
            }

            if (tiposCfeSeleccionados.Contains(TipoCfe.NotaDebitoETicket))
            {
                empresa.RangoCae103 = 1;
            }
            else
            {
                empresa.RangoCae103 = 0;
            }

            if (tiposCfeSeleccionados.Contains(TipoCfe.EFactura))
            {
                empresa.RangoCae111 = 1;
            }
            else
            {
                empresa.RangoCae111 = 0;
            }

            if (tiposCfeSeleccionados.Contains(TipoCfe.NotaCreditoEFactura))
            {
                empresa.RangoCae112 = 1;
            }
            else
            {
                empresa.RangoCae112 = 0;
            }

            if (tiposCfeSeleccionados.Contains(TipoCfe.NotaDebitoEFactura))
            {
                empresa.RangoCae113 = 1;
            }
            else
            {
                empresa.RangoCae113 = 0;
            }

            if (tiposCfeSeleccionados.Contains(TipoCfe.EFacturaExp))
            {
                empresa.RangoCae121 = 1;
            }
            else
            {
                empresa.RangoCae121 = 0;
            }

            if (tiposCfeSeleccionados.Contains(TipoCfe.NotaCreditoEFacturaExp))
            {
                empresa.RangoCae122 = 1;
            }
            else
            {
                empresa.RangoCae122 = 0;
            }

            if (tiposCfeSeleccionados.Contains(TipoCfe.NotaDebitoEFacturaExp))
            {
                empresa.RangoCae123 = 1;
            }
            else
            {
                empresa.RangoCae123 = 0;
            }

            if (tiposCfeSeleccionados.Contains(TipoCfe.ERemitoExp))
            {
                empresa.RangoCae124 = 1;
            }
            else
            {
                empresa.RangoCae124 = 0;
            }

            if (tiposCfeSeleccionados.Contains(TipoCfe.ETicketCtaAjena))
            {
                empresa.RangoCae131 = 1;
            }
            else
            {
                empresa.RangoCae131 = 0;
            }

            if (tiposCfeSeleccionados.Contains(TipoCfe.NotaCreditoETicketCtaAjena))
            {
                empresa.RangoCae132 = 1;
            }
            else
            {
                empresa.RangoCae132 = 0;
            }

            if (tiposCfeSeleccionados.Contains(TipoCfe.NotaDebitoETicketCtaAjena))
            {
                empresa.RangoCae133 = 1;
            }
            else
            {
                empresa.RangoCae133 = 0;
            }

            if (tiposCfeSeleccionados.Contains(TipoCfe.EFacturaCtaAjena))
            {
                empresa.RangoCae141 = 1;
            }
            else
            {
                empresa.RangoCae141 = 0;
            }

            if (tiposCfeSeleccionados.Contains(TipoCfe.NotaCreditoEFacturaCtaAjena))
            {
                empresa.RangoCae142 = 1;
            }
            else
            {
                empresa.RangoCae142 = 0;
            }

            if (tiposCfeSeleccionados.Contains(TipoCfe.NotaDebitoEFacturaCtaAjena))
            {
                empresa.RangoCae143 = 1;
            }
            else
            {
                empresa.RangoCae143 = 0;
            }

            if (tiposCfeSeleccionados.Contains(TipoCfe.EBoletaEntrada))
            {
                empresa.RangoCae151 = 1;
            }
            else
            {
                empresa.RangoCae151 = 0;
            }

            if (tiposCfeSeleccionados.Contains(TipoCfe.NotaCreditoEBoletaEntrada))
            {
                empresa.RangoCae152 = 1;
            }
            else
            {
                empresa.RangoCae152 = 0;
            }

            if (tiposCfeSeleccionados.Contains(TipoCfe.NotaDebitoEBoletaEntrada))
            {
                empresa.RangoCae153 = 1;
            }
            else
            {
                empresa.RangoCae153 = 0;
            }

            if (tiposCfeSeleccionados.Contains(TipoCfe.ERemito))
            {
                empresa.RangoCae181 = 1;
            }
            else
            {
                empresa.RangoCae181 = 0;
            }

            if (tiposCfeSeleccionados.Contains(TipoCfe.EResguardo))
            {
                empresa.RangoCae182 = 1;
            }
            else
            {
                empresa.RangoCae182 = 0;
            }
            return empresa;
        }
        /// <summary>
        /// The transaction descriptor is scoped to this single lookup and disposed as soon as the
        /// result is returned.
        /// </summary>
        public string GetRutInhabilitadoDgi(string rut)
        {
            using (var td = dalServices.GetTransactionDescriptor(false))
                return dalServices.GetRutInhabilitadoDgi(td, rut);
        }
        #region devoluciones
        /// <summary>
        /// Only delegates to ConvertToLocalCurrency, so the totals come back converted exactly as
        /// that method converts them.
        /// </summary>
        private ComprobanteTotalesFechaComprobante GetComprobanteTotales(ComprobanteTotalesFechaComprobante old) => ConvertToLocalCurrency(old);
        #endregion
    }
}
