/*
 * Serves three ISO 8583 requests through which a POS/ERP client works through the notifications
 * queued for its company: asking whether one is available, reading one's details, and confirming
 * it. Each handler first resolves the cash register from fields 41 and 42, along with its branch
 * and company, and validates that hierarchy before opening a DAL transaction. It then fills field
 * 39 with a result code and other fields with data, sets the response message type, and returns
 * the same message object it received. A client normally pulls, then reads (which counts a
 * delivery attempt and returns the next id in field 11), then confirms with both id and type. An
 * optional field 15 narrows every lookup to one notification type, which must be a defined value
 * of at least 5.
 */
using System;
using System.Text;
using Trx.Exceptions;
using Trx.Messaging.Iso8583;
using BelreVex;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Core
{
    public partial class PosErpProcessor : IProcessor
    {
        /// <summary>
        /// Reports the next notification waiting for the company without changing it. The
        /// transaction is disposed without Commit, so nothing stored is modified here.
        /// </summary>
        Iso8583Message PullNextNotification(Iso8583Message message)
        {
            Sucursal sucursal;
            Empresa empresa;
            // Fields 41 and 42 identify the cash register; the branch and company come back
            // through the out parameters, and only the company id is used in the lookups below.
            var caja = ResolveCashRegister(message.Fields[41].ToString(), message.Fields[42].ToString(), out sucursal, out empresa);
            ValidateEnabledHierarchy(caja, sucursal, empresa);
            Notificacion notificacion;
            var dal = GetOrCreateDalServices();
            using (var transaction = dal.GetTransactionDescriptor(false))
            {
                // With field 15 the search is limited to that notification type; without it, the
                // first pending notification of any type is taken.
                if (message.Fields.Contains(15))
                {
                    int tipoNotificacion;
                    // The type must parse as an integer and be a defined TipoNotificacion value.
                    // For example, "abc" fails the parse, and an integer not in the enum fails
                    // IsDefined; both throw the same message exception.
                    if (!int.TryParse(message.Fields[15].ToString(), out tipoNotificacion) || !Enum.IsDefined(typeof(TipoNotificacion), tipoNotificacion)) throw new CfeMessageException(StringLookup.StringTable.GetString(143519), StringLookup.StringTable.GetString(150270));
                    
                    // Defined values below 5 are refused too. A defined 3 passes the check above
                    // but throws here, while a defined 7 passes both checks.
                    if (tipoNotificacion < 5) throw new CfeMessageException(StringLookup.StringTable.GetString(143519), StringLookup.StringTable.GetString(150270));

                    notificacion = dal.SelectFirstNotificacionPorTipoPullToSend(transaction, empresa.Id, (TipoNotificacion)tipoNotificacion);
                }
                else
                {
                    notificacion = dal.SelectFirstNotificacionPullToSend(transaction, empresa.Id);
                }
            }
            // Field 39 gets one string-table code when nothing is pending and another when a
            // notification is found.
            if (notificacion == null) message.Fields.Add(39, StringLookup.StringTable.GetString(146164)); else
            {
                message.Fields.Add(39, StringLookup.StringTable.GetString(10278));
                // The id in field 11 and the type in field 15 are what the client sends back to
                // ReadNotificationDetails or ConfirmNotification.
                message.Fields.Add(11, notificacion.Id.ToString());
                message.Fields.Add(15, ((int)notificacion.TipoNotificacion).ToString());
            }
            message.MessageTypeIdentifier = (int)CfeMessageTypes.ConsultaNotificacionDisponibleRsp;
            return message;
        }

        /// <summary>
        /// Returns the data of one notification, either the one named in field 11 or the first
        /// pending one, optionally filtered by the type in field 15. It also records a delivery
        /// attempt and tells the client which notification follows.
        /// </summary>
        Iso8583Message ReadNotificationDetails(Iso8583Message message)
        {
            Sucursal sucursal;
            Empresa empresa;
            var caja = ResolveCashRegister(message.Fields[41].ToString(), message.Fields[42].ToString(), out sucursal, out empresa);
            ValidateEnabledHierarchy(caja, sucursal, empresa);
            Notificacion notificacion = null;
            Notificacion siguiente = null;
            var dal = GetOrCreateDalServices();
            // The only Commit is at the end of the found branch. The early return below and the
            // nothing-found path leave this block without committing.
            using (var transaction = dal.GetTransactionDescriptor(true))
            {
                if (message.Fields.Contains(11))
                {
                    int idNotificacion;
                    // Field 11 is optional here, but when present it must be an integer, or a
                    // message exception is thrown.
                    if (!int.TryParse(message.Fields[11].ToString(), out idNotificacion)) throw new CfeMessageException(StringLookup.StringTable.GetString(143519), StringLookup.StringTable.GetString(150329));
                    
                    notificacion = dal.SelectNotificacionByIdEnCola(transaction, empresa.Id, idNotificacion);
                    
                    // An id that is given but not found is answered at once with the not-found
                    // code, before field 15 is looked at and without any update.
                    if (notificacion == null)
                    {
                        message.Fields.Add(39, StringLookup.StringTable.GetString(146164));
                        message.MessageTypeIdentifier = (int)CfeMessageTypes.RecuperarDatosNotificacionRsp;
                        return message;
                    }
                }

                if (message.Fields.Contains(15))
                {
                    int tipoNotificacion;
                    if (!int.TryParse(message.Fields[15].ToString(), out tipoNotificacion) || !Enum.IsDefined(typeof(TipoNotificacion), tipoNotificacion)) throw new CfeMessageException(StringLookup.StringTable.GetString(143519), StringLookup.StringTable.GetString(150270));
                    
                    if (tipoNotificacion < 5) throw new CfeMessageException(StringLookup.StringTable.GetString(143519), StringLookup.StringTable.GetString(150270));

                    // Without an id, the first pending notification of the requested type is
                    // taken. With an id, that notification's stored type must equal field 15, or a
                    // message exception is thrown.
                    if (notificacion == null) notificacion = dal.SelectFirstNotificacionPorTipoPullToSend(transaction, empresa.Id, (TipoNotificacion)tipoNotificacion); else if (!((int)notificacion.TipoNotificacion == tipoNotificacion)) throw new CfeMessageException(StringLookup.StringTable.GetString(143519), StringLookup.StringTable.GetString(150418));
                    
                    // The following notification is searched after the current id within the same
                    // type, so paging stays inside the filter the client asked for.
                    if (notificacion != null)
                        siguiente = dal.SelectNextNotificacionPorTipoPullToSend(transaction, empresa.Id, (TipoNotificacion)tipoNotificacion, notificacion.Id);
                }
                else
                {
                    // With no type filter, the first pending notification of any type is used when
                    // no id was given, and the next one is searched after it.
                    if (notificacion == null) notificacion = dal.SelectFirstNotificacionPullToSend(transaction, empresa.Id);
                    if (notificacion != null) siguiente = dal.SelectNextNotificacionPullToSend(transaction, empresa.Id, notificacion.Id);
                }

                if (notificacion == null) message.Fields.Add(39, StringLookup.StringTable.GetString(146164)); else
                {
                    message.Fields.Add(39, StringLookup.StringTable.GetString(10278));
                    // Field 11 now carries the id of the following notification, so the client can
                    // request it next. When there is none the field is removed, which tells the
                    // client the end has been reached.
                    if (siguiente == null) message.Fields.Remove(11); else message.Fields.Add(11, siguiente.Id.ToString());
                    // The notification type decides whether it points to an issued CFE
                    // (CfeEmitido) or a received one (CfeRecibido) through IdRegistro, and which
                    // optional fields are added.
                    switch (notificacion.TipoNotificacion)
                    {
                        case TipoNotificacion.CfeAcuseEmitidoDgi:
                        case TipoNotificacion.CfeAcuseEmitidoRuc:
                        case TipoNotificacion.CfeAcuseEmitidoRucXml:
                        case TipoNotificacion.CfeRespuestaEmitidoRuc:
                        case TipoNotificacion.CfeResolucionEmitidoReceptor:
                        case TipoNotificacion.CfeResolucionEmitidoProveedor:
                        case TipoNotificacion.CfeResolucionEmitidoCylarix:
                        case TipoNotificacion.CfeResolucionEmitidoRemitente:
                            // A notification whose IdRegistro points to no issued CFE is treated
                            // as an internal inconsistency and raises BugException with the
                            // notification id.
                            CfeEmitido emitido = dal.GetCfeEmitido(transaction, notificacion.IdRegistro, true, true, false, false);
                            if (emitido == null) throw new BugException(String.Format(StringLookup.StringTable.GetString(150491), notificacion.Id));

                            // Fields 2 to 5 identify the document by UUID, numeric CFE type,
                            // series and number. All issued and received cases fill them the same
                            // way.
                            message.Fields.Add(2, emitido.Uuid);
                            message.Fields.Add(3, ((int)emitido.TipoCfe).ToString());
                            message.Fields.Add(4, emitido.Serie);
                            message.Fields.Add(5, emitido.Numero.ToString());
                            // Only these two types ship the full XML in field 60; the addenda goes
                            // in field 56 only when it is non-empty.
                            if (notificacion.TipoNotificacion == TipoNotificacion.CfeAcuseEmitidoRucXml || notificacion.TipoNotificacion == TipoNotificacion.CfeRespuestaEmitidoRuc)
                            {
                                message.Fields.Add(60, emitido.Xml);
                                if (!string.IsNullOrEmpty(emitido.Adenda)) message.Fields.Add(56, emitido.Adenda);
                            }
                            // The two acknowledgement types use different reason lists. The DGI
                            // one loads MotivosRechazo, and the RUC one below loads
                            // MotivosRechazoReceptor. Since a notification has one type, at most
                            // one of them writes field 63.
                            if (notificacion.TipoNotificacion == TipoNotificacion.CfeAcuseEmitidoDgi)
                            {
                                emitido.LoadMotivoRechazoObsCfeEmitido();
                                if (emitido.MotivosRechazo != null && emitido.MotivosRechazo.Count > 0)
                                {
                                    StringBuilder motivosBuilder = new StringBuilder();
                                    bool separar = false;

                                    // The flag puts the separator between entries only, never
                                    // before the first. Three reasons yield reason, separator,
                                    // reason, separator, reason.
                                    foreach (MotivoRechazoObsCfeEmitido motivo in emitido.MotivosRechazo)
                                    {
                                        if (separar)
                                        {
                                            motivosBuilder = motivosBuilder.Append(StringLookup.StringTable.GetString(7835));
                                        }
                                        else separar = true;
                                        // Each entry joins the formatted reason code cut to its
                                        // first 3 characters with the formatted description cut to
                                        // its first 50. The same layout is used for every reason
                                        // list in this method.
                                        motivosBuilder = motivosBuilder.Append(String.Format(StringLookup.StringTable.GetString(150631), String.Format(StringLookup.StringTable.GetString(150646), motivo.Motivo).Substring(0, 3), String.Format(StringLookup.StringTable.GetString(150659), motivo.Glosa).Substring(0, 50)));
                                    }

                                    string motivos = motivosBuilder.ToString();
                                    if (!string.IsNullOrEmpty(motivos)) message.Fields.Add(63, motivos);
                                }
                            }
                            if (notificacion.TipoNotificacion == TipoNotificacion.CfeAcuseEmitidoRuc)
                            {
                                emitido.LoadMotivoRechazoObsReceptorCfeEmitido();
                                if (emitido.MotivosRechazoReceptor != null && emitido.MotivosRechazoReceptor.Count > 0)
                                {
                                    StringBuilder motivosReceptorBuilder = new StringBuilder();
                                    bool separarReceptor = false;

                                    foreach (MotivoRechazoObsCfeEmitido motivoReceptor in emitido.MotivosRechazoReceptor)
                                    {
                                        if (separarReceptor)
                                        {
                                            motivosReceptorBuilder = motivosReceptorBuilder.Append(StringLookup.StringTable.GetString(7835));
                                        }
                                        else separarReceptor = true;
                                        motivosReceptorBuilder = motivosReceptorBuilder.Append(String.Format(StringLookup.StringTable.GetString(150631), String.Format(StringLookup.StringTable.GetString(150646), motivoReceptor.Motivo).Substring(0, 3), String.Format(StringLookup.StringTable.GetString(150659), motivoReceptor.Glosa).Substring(0, 50)));
                                    }

                                    string motivosReceptor = motivosReceptorBuilder.ToString();
                                    if (!string.IsNullOrEmpty(motivosReceptor)) message.Fields.Add(63, motivosReceptor);
                                }
                            }
                            // Tags attached to the issued CFE go into field 22 for these four
                            // types only. If the CFE has no tags, the field is left out.
                            if (notificacion.TipoNotificacion == TipoNotificacion.CfeAcuseEmitidoRucXml || notificacion.TipoNotificacion == TipoNotificacion.CfeRespuestaEmitidoRuc || notificacion.TipoNotificacion == TipoNotificacion.CfeResolucionEmitidoRemitente || notificacion.TipoNotificacion == TipoNotificacion.CfeResolucionEmitidoProveedor)
                            {
                                var padre = dal.GetEtiquetasDeCfeEmitidoEmpresa(transaction, emitido.Id);
                                StringBuilder etiquetasBuilder = new StringBuilder();
                                bool separarEtiqueta = false;

                                if (padre != null && padre.Count > 0)
                                {
                                    foreach (int idEtiqueta in padre)
                                    {
                                        // Every tag id linked to the CFE must resolve to a tag
                                        // record; a missing one raises BugException carrying that
                                        // id.
                                        EtiquetaCfeEmitido etiqueta = dal.GetEtiquetaCfeEmitido(transaction, idEtiqueta);
                                        if (etiqueta == null) throw new BugException(String.Format(StringLookup.StringTable.GetString(150674), idEtiqueta));
                                        if (separarEtiqueta)
                                        {
                                            etiquetasBuilder = etiquetasBuilder.Append(StringLookup.StringTable.GetString(7835));
                                        }
                                        else separarEtiqueta = true;
                                        // Each tag entry pairs its numeric id with its acronym,
                                        // using the same entry format and separator as the reason
                                        // lists.
                                        etiquetasBuilder = etiquetasBuilder.Append(String.Format(StringLookup.StringTable.GetString(150631), idEtiqueta, etiqueta.Acronimo));
                                    }
                                }

                                string etiquetas = etiquetasBuilder.ToString();
                                if (!string.IsNullOrEmpty(etiquetas)) message.Fields.Add(22, etiquetas);
                            }
                            break;
                        case TipoNotificacion.CfeAcuseRecibidoDgi:
                        case TipoNotificacion.CfeAcuseRecibidoRuc:
                        case TipoNotificacion.CfeAcuseRecibidoRucXml:
                        case TipoNotificacion.CfeRespuestaRecibidoRuc:
                        case TipoNotificacion.CfeResolucionRecibidoProveedor:
                        case TipoNotificacion.CfeResolucionRecibidoReceptor:
                        case TipoNotificacion.CfeResolucionRecibidoRemitente:
                        case TipoNotificacion.CfeResolucionRecibidoCylarix:
                            // This mirrors the issued case for received CFEs. A missing record
                            // again raises BugException with the notification id.
                            CfeRecibido recibido = dal.GetCfeRecibido(transaction, notificacion.IdRegistro, true, true, false);
                            if (recibido == null) throw new BugException(String.Format(StringLookup.StringTable.GetString(150741), notificacion.Id));

                            message.Fields.Add(2, recibido.Uuid);
                            message.Fields.Add(3, ((int)recibido.TipoCfe).ToString());
                            message.Fields.Add(4, recibido.Serie);
                            message.Fields.Add(5, recibido.Numero.ToString());
                            // For received CFEs, only the XML acknowledgement type ships the XML
                            // and addenda.
                            if (notificacion.TipoNotificacion == TipoNotificacion.CfeAcuseRecibidoRucXml)
                            {
                                message.Fields.Add(60, recibido.Xml);
                                if (!string.IsNullOrEmpty(recibido.Adenda)) message.Fields.Add(56, recibido.Adenda);
                            }
                            // Rejection reasons are read straight from the loaded received CFE,
                            // with no separate load call, and only for the supplier and receiver
                            // resolutions.
                            if (notificacion.TipoNotificacion == TipoNotificacion.CfeResolucionRecibidoProveedor || notificacion.TipoNotificacion == TipoNotificacion.CfeResolucionRecibidoReceptor)
                            {
                                if (recibido.MotivosRechazo != null && recibido.MotivosRechazo.Count > 0)
                                {
                                    StringBuilder motivosRecibidoBuilder = new StringBuilder();
                                    bool separarRecibido = false;

                                    foreach (MotivoRechazoCfeRecibido motivoRecibido in recibido.MotivosRechazo)
                                    {
                                        if (separarRecibido)
                                        {
                                            motivosRecibidoBuilder = motivosRecibidoBuilder.Append(StringLookup.StringTable.GetString(7835));
                                        }
                                        else separarRecibido = true;
                                        motivosRecibidoBuilder.Append(String.Format(StringLookup.StringTable.GetString(150631), String.Format(StringLookup.StringTable.GetString(150646), motivoRecibido.Motivo).Substring(0, 3), String.Format(StringLookup.StringTable.GetString(150659), motivoRecibido.Glosa).Substring(0, 50)));
                                    }

                                    string motivosRecibido = motivosRecibidoBuilder.ToString();
                                    if (!string.IsNullOrEmpty(motivosRecibido)) message.Fields.Add(63, motivosRecibido);
                                }
                            }
                            // The issuer's RUC in field 54 is added for every received-CFE
                            // notification, whatever its subtype.
                            message.Fields.Add(54, recibido.RucEmisor);
                            if (notificacion.TipoNotificacion == TipoNotificacion.CfeAcuseRecibidoRucXml || notificacion.TipoNotificacion == TipoNotificacion.CfeResolucionRecibidoRemitente || notificacion.TipoNotificacion == TipoNotificacion.CfeResolucionRecibidoCylarix)
                            {
                                // Tag lookup uses the received-CFE tables and is limited to these
                                // three types; empty results leave field 22 out.
                                var padre = dal.GetEtiquetasDeCfeRecibidoEmpresa(transaction, recibido.Id);
                                StringBuilder etiquetasRecibidoBuilder = new StringBuilder();
                                bool separarEtiquetaRecibido = false;

                                if (padre != null && padre.Count > 0)
                                {
                                    foreach (int idEtiquetaRecibido in padre)
                                    {
                                        EtiquetaCfeRecibido etiquetaRecibido = dal.GetEtiquetaCfeRecibido(transaction, idEtiquetaRecibido);
                                        if (etiquetaRecibido == null) throw new BugException(String.Format(StringLookup.StringTable.GetString(150674), idEtiquetaRecibido));
                                        if (separarEtiquetaRecibido)
                                        {
                                            etiquetasRecibidoBuilder = etiquetasRecibidoBuilder.Append(StringLookup.StringTable.GetString(7835));
                                        }
                                        else separarEtiquetaRecibido = true;
                                        etiquetasRecibidoBuilder = etiquetasRecibidoBuilder.Append(String.Format(StringLookup.StringTable.GetString(150631), idEtiquetaRecibido, etiquetaRecibido.Acronimo));
                                    }
                                }

                                string etiquetasRecibido = etiquetasRecibidoBuilder.ToString();
                                if (!string.IsNullOrEmpty(etiquetasRecibido)) message.Fields.Add(22, etiquetasRecibido);
                            }
                            // Field 21 always carries the received CFE's DGI status as computed by
                            // entityServices.
                            message.Fields.Add(21, entityServices.ObtenerEstadoEnDgiCfeRecibido(recibido));
                            break;
                        // Any type not listed above, including defined values of 5 or more that
                        // this switch does not handle, raises BugException.
                        default:
                            throw new BugException();
                    }
                    // Field 15 echoes the type of the notification returned, not the type of the
                    // following one named in field 11.
                    message.Fields.Add(15, ((int)notificacion.TipoNotificacion).ToString());
                    // Each successful read counts as one delivery attempt and stamps the send
                    // time, but the state is left unchanged. The same notification can therefore
                    // be read again until it is confirmed.
                    notificacion.CantidadIntentos = notificacion.CantidadIntentos + 1;
                    notificacion.FechaUltimoEnvio = DateTime.Now;
                    dal.UpdateNotificacion(transaction, notificacion);
                    transaction.Transaction.Commit();
                }
            }
            message.MessageTypeIdentifier = (int)CfeMessageTypes.RecuperarDatosNotificacionRsp;
            return message;
        }

        /// <summary>
        /// Marks a notification as accepted by the client. Unlike the other two handlers, both id
        /// and type are required here.
        /// </summary>
        Iso8583Message ConfirmNotification(Iso8583Message message)
        {
            Sucursal sucursal;
            Empresa empresa;
            var caja = ResolveCashRegister(message.Fields[41].ToString(), message.Fields[42].ToString(), out sucursal, out empresa);
            ValidateEnabledHierarchy(caja, sucursal, empresa);
            int idNotificacion;

            // Fields 11 and 15 are both parsed unconditionally, and a value that does not parse
            // raises a message exception before any DAL access.
            if (!int.TryParse(message.Fields[11].ToString(), out idNotificacion)) throw new CfeMessageException(StringLookup.StringTable.GetString(143519), StringLookup.StringTable.GetString(150329));

            int tipoNotificacion;
            if (!int.TryParse(message.Fields[15].ToString(), out tipoNotificacion) || !Enum.IsDefined(typeof(TipoNotificacion), tipoNotificacion)) throw new CfeMessageException(StringLookup.StringTable.GetString(143519), StringLookup.StringTable.GetString(150270));
            
            // The same type rules as the other handlers apply: the value must be defined and at
            // least 5.
            if (tipoNotificacion < 5) throw new CfeMessageException(StringLookup.StringTable.GetString(143519), StringLookup.StringTable.GetString(150270));
            Notificacion notificacion;
            var dal = GetOrCreateDalServices();
            using (var transaction = dal.GetTransactionDescriptor(true))
            {
                notificacion = dal.SelectNotificacionByIdEnCola(transaction, empresa.Id, idNotificacion);
                // An id with no match is not an error. Nothing is updated, and field 39 reports
                // not-found below.
                if (notificacion != null)
                {
                    // Confirming with a type that differs from the stored one is rejected, so the
                    // id and type sent must match the pair the client was given.
                    if (!((int)notificacion.TipoNotificacion == tipoNotificacion)) throw new CfeMessageException(StringLookup.StringTable.GetString(143519), StringLookup.StringTable.GetString(150418));
                    // Confirmation sets the state to Aceptada and refreshes the send time.
                    // CantidadIntentos keeps the count reached by earlier reads.
                    notificacion.Estado = EstadoNotificacion.Aceptada;
                    notificacion.FechaUltimoEnvio = DateTime.Now;
                    dal.UpdateNotificacion(transaction, notificacion);
                }
                // The commit runs whether or not a notification was found; in the not-found case
                // no update precedes it.
                transaction.Transaction.Commit();
            }
            // The result code depends only on whether the id matched; a type mismatch never gets
            // here because it throws above.
            message.Fields.Add(39, notificacion == null ? StringLookup.StringTable.GetString(146164) : StringLookup.StringTable.GetString(10278));
            message.MessageTypeIdentifier = (int)CfeMessageTypes.DescartarNotificacionRsp;
            return message;
        }
    }
}
