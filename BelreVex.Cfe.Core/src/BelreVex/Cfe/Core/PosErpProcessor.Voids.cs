/*
 * Handles two void requests from POS/ERP and answers each by changing and returning the request
 * message itself. ProcessVoidCfe voids an issued CFE: it resolves the register, branch and company
 * from fields 41 and 42, and checks that they are enabled and that the register may void. It then
 * finds the CFE by field 2 or by fields 4 and 5, and in one ReadCommitted transaction marks it
 * void, reverses the account statement, indicators and stock, flags past accounting periods and
 * writes an audit entry. ProcessVoidSummary voids a series and number that has no issued CFE, and
 * checks the CAE range's register inside its own transaction. SetSignatureTimestamp truncates a
 * signing time to whole seconds and writes it both to the entity and to the matching CFE item.
 */
using System;
using System.Data;
using System.IO;
using System.Xml.Serialization;

using Trx.Messaging;
using Trx.Messaging.Iso8583;
using Trx.Exceptions;
using Trx.Utilities;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Xml.Types;

using BelreVex.Cfe.Dal;

using BelreVex.Cfe.Core.Services;

namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Clase encargada de procesar mensajes provenientes del canal POS/ERP.
    /// </summary>
    public partial class PosErpProcessor : global::BelreVex.IProcessor
    {
        #region Privates

        #region Methods

        /// <summary>
        /// Le indica a POS/ERP que el comprobante de CFE recibido fué anulado.
        /// </summary>
        /// <param name="message">El mensaje original a priori.</param>
        /// <remarks>
        /// El número de campo 2 ó 5+4 debe venir en el mensaje.
        /// El número de campo 2 debe ser correcto.
        /// El número de campo 3 debe ser válido.
        /// El número de campo 4 debe existir cuando 2 no viene.
        /// El número de campo 5 debe existir cuando 2 no viene.
        /// Se tienen 2 situaciones posibles al anular en forma manual un CFE en que se tenga o no el UUID DGI.
        /// Si no lo tenemos, se deberá obtener mediante una consulta en la BD de los campos internos Serie, Numero y EmpresaId donde se encuentra para devolver luego el mismo.
        /// Si lo tenemos, se obtiene el mismo completo accediendo a sus datos internos, se marca como anulado y por tanto el mensaje de retorno es el mismo que el original con la única diferencia que el MTI debe ser el 321.
        /// </remarks>
        private Iso8583Message ProcessVoidCfe(Iso8583Message message)
        {
            // Both are filled by ResolveCashRegister, and every later lookup is scoped to
            // empresa.Id.
            Sucursal sucursal;
            Empresa empresa;

            Caja caja = ResolveCashRegister(message.Fields[41].ToString(), message.Fields[42].ToString(), out sucursal, out empresa);

            // Both the enabled check and the permission check run before any CFE field is parsed,
            // so a refused register is rejected even when the rest of the message is malformed.
            ValidateEnabledHierarchy(caja, sucursal, empresa);

            if (!caja.PuedeAnularCfe)
                throw new CfeMessageException(CfeMessageError.UNSUCCESSFULL_OPERATION, Messages.AnulacionDenegada);

            Int32 codigoTipoCfe;

            // The code must parse as an Int32 and also be a defined CfeTypes member; a number that
            // parses but is not a member still gets INVALID_DATA.
            if (!Int32.TryParse(message.Fields[3].ToString(), out codigoTipoCfe) || !Enum.IsDefined(typeof(CfeTypes), codigoTipoCfe))
                throw new CfeMessageException(CfeMessageError.INVALID_DATA, Messages.EL_Campo_3_El_TipoCfe_V1);

            CfeTypes tipoCfe = (CfeTypes)codigoTipoCfe;
            CfeEmitido cfeEmitido = null;
            
            // The UUID in field 2 takes priority: when it is present, fields 4 and 5 are ignored,
            // and a miss throws instead of falling back to the series and number lookup.
            if (message.Fields.Contains(2))
            {
                cfeEmitido = CfeEmitido.GetByEmpresaAndUuid(empresa.Id,message.Fields[2].ToString(), false, true, false);
                
                if (cfeEmitido == null)
                    throw new CfeMessageException(CfeMessageError.UNSUCCESSFULL_OPERATION, Messages.CfeNoExistente);
            }
            else if (!message.Fields.Contains(4) || !message.Fields.Contains(5))
                    throw new CfeMessageException(CfeMessageError.INVALID_DATA, Messages.EL_Campo_2_La_Serie_Y_VenticuatroByteHexadecimalesValido);
            // This branch is reached only without field 2, because a field-2 miss already threw;
            // the check above guarantees fields 4 and 5 are here.
            if (cfeEmitido == null)
            {
                string serie = null;
                
                if (message.Fields.Contains(4))
                    serie = message.Fields[4].ToString();

                Int32 numero;

                if (!Int32.TryParse(message.Fields[5].ToString(), out numero))
                    throw new CfeMessageException(CfeMessageError.INVALID_DATA, Messages.CampoEnElCampo5_NumeroInvalido);

                cfeEmitido = CfeEmitido.GetByEmpresaTipoSerieYNumero(empresa.Id, tipoCfe, serie, numero, false, true, false);

                if (cfeEmitido == null)
                    throw new CfeMessageException(CfeMessageError.UNSUCCESSFULL_OPERATION, Messages.NoExisteElCfe);
            }

            // A CFE that already has a DGI envelope id is refused before anything is written, with
            // the same text as a zero row count below.
            if (cfeEmitido.IdSobreEmitidoDgi.HasValue)
                throw new CfeMessageException(CfeMessageError.UNSUCCESSFULL_OPERATION, Messages.ElCfeYaFueAnuladoPorNotasDeDebitoYCredito);

            // The success code is set before the database work; if anything below throws, the
            // exception leaves this method and the message is not returned.
            message.Fields.Add(39, "00");

            IDalServices dal = GetOrCreateDalServices();

            // All writes below share td, and none is committed until Commit at the end of this
            // block.
            using (ITransactionDescriptor td = dal.GetTransactionDescriptor(IsolationLevel.ReadCommitted))
            {
                // r is compared as a row count: 0 is answered as already voided, and anything
                // other than 0 or 1 throws BugException.
                int r = dal.VoidCfeEmitido(td, cfeEmitido);

                if (r == 0)
                    throw new CfeMessageException(CfeMessageError.UNSUCCESSFULL_OPERATION, Messages.ElCfeYaFueAnuladoPorNotasDeDebitoYCredito);

                if (r < 0 || r > 1)
                    throw new BugException();

                decimal montoAnulacion = ServicesFactoryProvider.GetInstance().GetEntityServices().AnularCfeEstadoCuenta(td, cfeEmitido, false, false);

                this.dalServices.AnularCfeIndicador(td, cfeEmitido.IdEmpresa, EntidadIndicador.CfeEmitido, cfeEmitido.Id, cfeEmitido.TipoCfe, false);

                // Stock is adjusted only when ERP functions are enabled, and the adjustment needs
                // the parsed document, so the stored XML is deserialized into a CFE first.
                if (ServiciosUcfe.TieneFuncionesErp())
                {
                    var xs = new XmlSerializer(typeof(CFE));
                    CFE cfe;

                    using (TextReader stringReader = new StringReader(cfeEmitido.Xml))
                        cfe = (CFE)xs.Deserialize(stringReader);

                    // The branch passed is the requesting register's branch, not one read from the
                    // CFE.
                    ServicesFactoryProvider.GetInstance().GetEntityServices().ControlarStock(td, cfe, (int)cfeEmitido.TipoCfe, cfeEmitido.IdEmpresa, sucursal.Id, cfeEmitido.Serie, cfeEmitido.Numero, false, true, false);
                }

                // The check compares against local DateTime.Now. A CFE dated in an earlier month
                // of this year, or in any earlier year, invalidates its accounting period; one
                // dated in the current month does not.
                if (cfeEmitido.FechaComprobante.Year < DateTime.Now.Year || (cfeEmitido.FechaComprobante.Year == DateTime.Now.Year && cfeEmitido.FechaComprobante.Month < DateTime.Now.Month))
                {
                    var motivo = $"CFE Anulado Serie: {cfeEmitido.Serie} Numero: {cfeEmitido.Numero} Fecha de Comprobante: {cfeEmitido.FechaComprobante}";
                    ServicesFactoryProvider.GetInstance().GetEntityServices().InvalidarPeriodoContable(td, cfeEmitido.FechaComprobante, cfeEmitido.IdEmpresa, InvalidacionPeriodoContable.CfeEmitidoAnulado, motivo);
                }

                // The audit entry is attributed to the system user, with the POS/ERP request text
                // as its comment.
                var cfeEmitidoBitacora = new BitacoraCfeEmitido
                {
                    IdCfeEmitido = cfeEmitido.Id,
                    FechaEntrada = DateTime.Now,
                    Usuario = Constants.UsuarioSistema,
                    Comentario = Messages.DE_Solicitud_POS_ERP,
                };                

                long cfeEmitidoBitacoraId = this.dalServices.InsertBitacoraCfeEmitido(td, cfeEmitidoBitacora);                

                td.Transaction.Commit();                
            }

            // The response type is set only after the commit succeeded.
            message.MessageTypeIdentifier = (int)CfeMessageTypes.AnulacionDeCfeRsp;

            return message;
        }
        /// <summary>
        /// Le indica a POS/ERP que el comprobante de CFE recibido fué anulado.
        /// </summary>
        /// <param name="message">El mensaje original a priori.</param>
        /// <remarks>
        /// El número de campo 3 debe ser válido.
        /// El número de campo 4 debe existir.
        /// El número de campo 5 debe existir.
        /// </remarks>
        private Iso8583Message ProcessVoidSummary(Iso8583Message message)
        {
            Sucursal sucursal;
            Empresa empresa;

            Caja caja = ResolveCashRegister(message.Fields[41].ToString(), message.Fields[42].ToString(), out sucursal, out empresa);

            ValidateEnabledHierarchy(caja, sucursal, empresa);

            if (!caja.PuedeAnularCfe)
                throw new CfeMessageException(CfeMessageError.UNSUCCESSFULL_OPERATION, Messages.AnulacionDenegada);

            Int32 codigoTipoCfe;

            if (!Int32.TryParse(message.Fields[3].ToString(), out codigoTipoCfe) || !Enum.IsDefined(typeof(CfeTypes), codigoTipoCfe))
                throw new CfeMessageException(CfeMessageError.INVALID_DATA, Messages.EL_Campo_3_El_TipoCfe_V1);

            CfeTypes tipoCfe = (CfeTypes)codigoTipoCfe;

            // Unlike ProcessVoidCfe, the series is trimmed and upper-cased here, so " a " is
            // looked up and stored as "A".
            string serie = message.Fields[4].ToString().Trim().ToUpper();
            Int32 numero;

            if (!Int32.TryParse(message.Fields[5].ToString(), out numero))
                throw new CfeMessageException(CfeMessageError.INVALID_DATA, Messages.CampoEnElCampo5_NumeroInvalido);

            // The lookup must find nothing, because a number already issued as a CFE cannot be
            // voided without a document.
            CfeEmitido cfeEmitido = CfeEmitido.GetByEmpresaTipoSerieYNumero(empresa.Id, tipoCfe, serie, numero, false, false, false);

            if (cfeEmitido != null)
                throw new CfeMessageException(CfeMessageError.UNSUCCESSFULL_OPERATION, Messages.CfeFueAceptadoPorLaDgiPorLoTantoNoPuedeAnularseSinComprobanteFiscal);

            // On an ApplicationException the catch below adds fields 39 and 63 again, with the
            // error code and text.
            message.Fields.Add(39, "00");

            // One reading of the clock feeds both dates: FechaComprobante keeps only the day and
            // FechaFirma keeps the full time.
            DateTime ahora = DateTime.Now;

            var cfeEmitidoAnuladoResumido = new CfeEmitidoAnuladoResumido()
            {
                IdEmpresa = empresa.Id,

                IdSucursal = sucursal.Id,
                IdCaja = caja.Id,

                FechaComprobante = ahora.Date,
                FechaFirma = ahora,
                CodigoCasaDgi = sucursal.CodigoCasaDgi,

                IvaTasaMinima = this.parametrosManager.GetParametros().IvaTasaMinima,
                IvaTasaBasica = this.parametrosManager.GetParametros().IvaTasaBasica,

                TipoCfe = tipoCfe,
                Serie = serie,
                Numero = numero,
            };

            IDalServices dal = GetOrCreateDalServices();

            // Only ApplicationException is turned into an error answer; any other exception leaves
            // the method.
            try
            {

                using (ITransactionDescriptor td = dal.GetTransactionDescriptor(IsolationLevel.ReadCommitted))
                {
                    // The CAE range covering this type, series and number is fetched inside the
                    // same transaction, before the void is written.
                    var cae = this.dalServices.ObtenerYBloquearRangoCaeParaNumeroYSerie(td, cfeEmitidoAnuladoResumido.TipoCfe, cfeEmitidoAnuladoResumido.IdEmpresa, cfeEmitidoAnuladoResumido.Serie, cfeEmitidoAnuladoResumido.Numero);

                    // Only a range tied to a register restricts the void: a null range, or one
                    // without IdCaja, lets any register go on.
                    if (cae != null)
                        if(cae.IdCaja.HasValue)
                            if (cae.IdCaja.Value != caja.Id)
                                throw new ApplicationException(Messages.CaeSePuedenAnularComprobantesUnicamenteEnLaCajaAsociada);

                    // The void and the commit run only after the register check has passed.
                    var id = this.entityServices.AnularCfeEmitidoInTransaction(td, cfeEmitidoAnuladoResumido, false);

                    td.Transaction.Commit();
                }
            }
            catch (ApplicationException e1)
            {
                // An error answer still leaves by the same path and gets the same response type as
                // a success.
                message.Fields.Add(39, CfeMessageError.UNSUCCESSFULL_OPERATION);
                message.Fields.Add(63, e1.Message);
            }

            message.MessageTypeIdentifier = (int)CfeMessageTypes.AnulacionDeNumeroSinUsarRsp;

            return message;
        }

        /// <summary>
        /// FechaFirma is rebuilt from the parts down to the second and keeps its Kind, so
        /// 10:15:30.789 becomes 10:15:30.000. That value is then written to TmstFirma of whichever
        /// of the seven item types cfe.Item is; any other item throws INVALID_DATA after FechaFirma
        /// has already been set.
        /// </summary>
        private DateTime SetSignatureTimestamp(CFE cfe, CfeEmitido cfeEmitido, DateTime fechaFirmaAuxiliar)
        {
            cfeEmitido.FechaFirma = new DateTime(
                fechaFirmaAuxiliar.Year,
                fechaFirmaAuxiliar.Month,
                fechaFirmaAuxiliar.Day,
                fechaFirmaAuxiliar.Hour,
                fechaFirmaAuxiliar.Minute,
                fechaFirmaAuxiliar.Second,
                fechaFirmaAuxiliar.Kind
            );

            if (cfe.Item is CFEDefTypeEFact eFact)
                eFact.TmstFirma = cfeEmitido.FechaFirma.Value;
            else if (cfe.Item is CFEDefTypeERem eRem)
                eRem.TmstFirma = cfeEmitido.FechaFirma.Value;
            else if (cfe.Item is CFEDefTypeEResg eResg)
                eResg.TmstFirma = cfeEmitido.FechaFirma.Value;
            else if (cfe.Item is CFEDefTypeETck eTck)
                eTck.TmstFirma = cfeEmitido.FechaFirma.Value;
            else if (cfe.Item is CFEDefTypeEFact_Exp eFactExp)
                eFactExp.TmstFirma = cfeEmitido.FechaFirma.Value;
            else if (cfe.Item is CFEDefTypeERem_Exp eRemExp)
                eRemExp.TmstFirma = cfeEmitido.FechaFirma.Value;
            else if (cfe.Item is CFEDefTypeEBoleta eBoleta)
                eBoleta.TmstFirma = cfeEmitido.FechaFirma.Value;
            else
                throw new CfeMessageException(CfeMessageError.INVALID_DATA, Messages.ErrorFechaFirma);

            // Returns the truncated time, the same value now held by both cfeEmitido and the CFE
            // item.
            return cfeEmitido.FechaFirma.Value;
        }

        #endregion // Methods
        #endregion // Privates
    }
}
