/*
 * Converts CFE requests and responses between the RequerimientoParaUcfe and RespuestaDeUcfe
 * entities and Trx Iso8583Message objects, and builds per-message-type tables of field numbers.
 * Each entity property is tied to one fixed ISO 8583 field number, declared once as a constant.
 * Both directions of conversion use those constants, so changing a number changes the wire layout
 * for encoding and decoding alike. Encoding adds a field only when the source value is non-empty,
 * and decoding copies only fields the message contains, so an unset property and an absent field
 * map onto each other. NombreCampo turns a field number back into a readable name, and
 * InicializarCamposMensajes fills caller-supplied dictionaries with required and removable field
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Trx.Messaging.Iso8583;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Common.Inbox
{
    /// <summary>
    /// Holds no instance or static mutable state: every member is either a compile-time constant or
    /// a method that works only on its arguments.
    /// </summary>
    public static class InboxUtils
    {
        /// <summary>
        /// ISO 8583 field numbers. Each constant is the index passed to Fields.Add, Fields.Contains
        /// and the Fields indexer, so a value here is the on-the-wire position of the matching
        /// property.
        /// </summary>
        public const int Uuid = 2;
        public const int TipoCfe = 3;
        public const int Serie = 4;
        public const int NumeroCfe = 5;
        public const int IdReq = 11;
        public const int HoraReq = 12;
        public const int FechaReq = 13;
        public const int TipoNotificacion = 15;
        /// <summary>
        /// Has no property in either entity, so no converter reads or writes it. It appears only in
        /// NombreCampo and in the removal lists built by InicializarCamposMensajes.
        /// </summary>
        public const int InformacionAdicional = 20;
        public const int EstadoEnDgiCfeRecibido = 21;
        public const int Etiquetas = 22;
        public const int CodRta = 39;
        public const int RechCom = 40;
        public const int CodTerminal = 41;
        public const int CodComercio = 42;
        public const int IdCae = 43;
        public const int CaeNroDesde = 44;
        public const int CaeNroHasta = 45;
        public const int VencimientoCae = 46;
        public const int RangoDesde = 47;
        public const int RangoHasta = 48;
        public const int EmailEnvioPdfReceptor = 49;
        public const int Impresora = 50;
        /// <summary>
        /// The only field carried as bytes rather than text. It is added as a byte array and read
        /// back with GetBytes, while every other field goes through ToString.
        /// </summary>
        public const int ImagenQr = 51;
        public const int CodigoSeguridad = 52;
        public const int FechaFirma = 53;
        public const int RutEmisor = 54;
        public const int CifrarComplementoFiscal = 55;
        public const int Adenda = 56;
        public const int Certificado = 57;
        public const int EstadoSituacion = 58;
        /// <summary>
        /// One field number serves two properties: CfeXmlOTexto on requests and XmlCfeFirmado on
        /// responses.
        /// </summary>
        public const int XmlOTexto = 60;
        public const int DatosQr = 61;
        public const int CertificadoParaFirmarCfe = 62;
        public const int MensajeRta = 63;
        public const int ClaveCertificadoFirma = 64;
        /// <summary>
        /// Above 64, so under ISO 8583 it is signalled through the secondary bitmap. Only the two
        /// RequerimientoParaUcfe2Msg overloads that take a user write it. No decoder reads it, and
        /// NombreCampo has no case for it, so NombreCampo returns "invalido" for it.
        /// </summary>
        public const int UsuarioRequerimiento = 128;

        /// <summary>
        /// Encodes a request using its TipoMensaje as the message type identifier. It writes the
        /// same 21 fields that Msg2RequerimientoParaUcfe reads, so the two stay symmetric.
        /// Response-only fields such as IdCae or MensajeRta are never written here.
        /// </summary>
        public static Iso8583Message RequerimientoParaUcfe2Msg(RequerimientoParaUcfe req)
        {
            Iso8583Message rsp = new Iso8583Message(req.TipoMensaje);

            // string.IsNullOrEmpty skips both null and "", so a property cannot be sent as an
            // empty field; the receiver sees the field as absent. A whitespace-only value such as
            // " " passes the check and is sent.
            if (!string.IsNullOrEmpty(req.Uuid)) rsp.Fields.Add(Uuid, req.Uuid);
            if (!string.IsNullOrEmpty(req.TipoCfe)) rsp.Fields.Add(TipoCfe, req.TipoCfe);
            if (!string.IsNullOrEmpty(req.Serie)) rsp.Fields.Add(Serie, req.Serie);
            if (!string.IsNullOrEmpty(req.NumeroCfe)) rsp.Fields.Add(NumeroCfe, req.NumeroCfe);
            if (!string.IsNullOrEmpty(req.IdReq)) rsp.Fields.Add(IdReq, req.IdReq);
            if (!string.IsNullOrEmpty(req.HoraReq)) rsp.Fields.Add(HoraReq, req.HoraReq);
            if (!string.IsNullOrEmpty(req.FechaReq)) rsp.Fields.Add(FechaReq, req.FechaReq);
            if (!string.IsNullOrEmpty(req.CodTerminal)) rsp.Fields.Add(CodTerminal, req.CodTerminal);
            if (!string.IsNullOrEmpty(req.CodComercio)) rsp.Fields.Add(CodComercio, req.CodComercio);
            if (!string.IsNullOrEmpty(req.Adenda)) rsp.Fields.Add(Adenda, req.Adenda);
            if (!string.IsNullOrEmpty(req.Certificado)) rsp.Fields.Add(Certificado, req.Certificado);
            if (!string.IsNullOrEmpty(req.EstadoSituacion)) rsp.Fields.Add(EstadoSituacion, req.EstadoSituacion);
            if (!string.IsNullOrEmpty(req.CfeXmlOTexto)) rsp.Fields.Add(XmlOTexto, req.CfeXmlOTexto);
            if (!string.IsNullOrEmpty(req.Impresora)) rsp.Fields.Add(Impresora, req.Impresora);
            if (!string.IsNullOrEmpty(req.RutEmisor)) rsp.Fields.Add(RutEmisor, req.RutEmisor);
            if (!string.IsNullOrEmpty(req.RechCom)) rsp.Fields.Add(RechCom, req.RechCom);
            if (!string.IsNullOrEmpty(req.EmailEnvioPdfReceptor)) rsp.Fields.Add(EmailEnvioPdfReceptor, req.EmailEnvioPdfReceptor);
            if (!string.IsNullOrEmpty(req.CodRta)) rsp.Fields.Add(CodRta, req.CodRta);
            if (!string.IsNullOrEmpty(req.DatosQr)) rsp.Fields.Add(DatosQr, req.DatosQr);
            if (!string.IsNullOrEmpty(req.CifrarComplementoFiscal)) rsp.Fields.Add(CifrarComplementoFiscal, req.CifrarComplementoFiscal);
            if (!string.IsNullOrEmpty(req.TipoNotificacion)) rsp.Fields.Add(TipoNotificacion, req.TipoNotificacion);
            
            return rsp;
        }

        /// <summary>
        /// Builds the base message first, then appends field 128. When usuario is null, the message
        /// is identical to the single-argument overload's output.
        /// </summary>
        public static Iso8583Message RequerimientoParaUcfe2Msg(RequerimientoParaUcfe req, Usuario usuario)
        {
            Iso8583Message iso8583 = RequerimientoParaUcfe2Msg(req);
            // The null check covers only the Usuario object. Whatever its Login holds is passed
            // straight to Fields.Add.
            if (usuario != null) iso8583.Fields.Add(UsuarioRequerimiento, usuario.Login);
            return iso8583;
        }

        /// <summary>
        /// Unlike the other fields, the login is added without an emptiness check. An empty or null
        /// argument still reaches Fields.Add for field 128.
        /// </summary>
        public static Iso8583Message RequerimientoParaUcfe2Msg(RequerimientoParaUcfe req, string login)
        {
            Iso8583Message iso8583 = RequerimientoParaUcfe2Msg(req);
            iso8583.Fields.Add(UsuarioRequerimiento, login);
            return iso8583;
        }

        /// <summary>
        /// Decodes a request message into a new entity. The message type identifier becomes
        /// TipoMensaje. Properties whose field is absent keep whatever default
        /// RequerimientoParaUcfe gives them. Field 128, the user login, is not read back.
        /// </summary>
        public static RequerimientoParaUcfe Msg2RequerimientoParaUcfe(Iso8583Message msg)
        {
            RequerimientoParaUcfe rsp = new RequerimientoParaUcfe { TipoMensaje = msg.MessageTypeIdentifier };

            // Checking Contains before using the indexer means a missing field is skipped rather
            // than read. The value is taken through the field's ToString.
            if (msg.Fields.Contains(Uuid)) rsp.Uuid = msg.Fields[Uuid].ToString();
            if (msg.Fields.Contains(TipoCfe)) rsp.TipoCfe = msg.Fields[TipoCfe].ToString();
            if (msg.Fields.Contains(Serie)) rsp.Serie = msg.Fields[Serie].ToString();
            if (msg.Fields.Contains(NumeroCfe)) rsp.NumeroCfe = msg.Fields[NumeroCfe].ToString();
            if (msg.Fields.Contains(IdReq)) rsp.IdReq = msg.Fields[IdReq].ToString();
            if (msg.Fields.Contains(HoraReq)) rsp.HoraReq = msg.Fields[HoraReq].ToString();
            if (msg.Fields.Contains(FechaReq)) rsp.FechaReq = msg.Fields[FechaReq].ToString();
            if (msg.Fields.Contains(CodTerminal)) rsp.CodTerminal = msg.Fields[CodTerminal].ToString();
            if (msg.Fields.Contains(CodComercio)) rsp.CodComercio = msg.Fields[CodComercio].ToString();
            if (msg.Fields.Contains(Adenda)) rsp.Adenda = msg.Fields[Adenda].ToString();
            if (msg.Fields.Contains(Certificado)) rsp.Certificado = msg.Fields[Certificado].ToString();
            if (msg.Fields.Contains(EstadoSituacion)) rsp.EstadoSituacion = msg.Fields[EstadoSituacion].ToString();
            // The field number and the property name differ here: XmlOTexto fills CfeXmlOTexto.
            if (msg.Fields.Contains(XmlOTexto)) rsp.CfeXmlOTexto = msg.Fields[XmlOTexto].ToString();
            if (msg.Fields.Contains(Impresora)) rsp.Impresora = msg.Fields[Impresora].ToString();
            if (msg.Fields.Contains(RutEmisor)) rsp.RutEmisor = msg.Fields[RutEmisor].ToString();
            if (msg.Fields.Contains(RechCom)) rsp.RechCom = msg.Fields[RechCom].ToString();
            if (msg.Fields.Contains(EmailEnvioPdfReceptor)) rsp.EmailEnvioPdfReceptor = msg.Fields[EmailEnvioPdfReceptor].ToString();
            if (msg.Fields.Contains(CodRta)) rsp.CodRta = msg.Fields[CodRta].ToString();
            if (msg.Fields.Contains(DatosQr)) rsp.DatosQr = msg.Fields[DatosQr].ToString();
            if (msg.Fields.Contains(CifrarComplementoFiscal)) rsp.CifrarComplementoFiscal = msg.Fields[CifrarComplementoFiscal].ToString();
            if (msg.Fields.Contains(TipoNotificacion)) rsp.TipoNotificacion = msg.Fields[TipoNotificacion].ToString();

            return rsp;
        }

        /// <summary>
        /// Decodes a response message, covering 31 fields. That set includes the CAE range, the
        /// number range, the signing certificate and its key, the security code and the QR image.
        /// It is exactly the set RespuestaDeUcfe2Msg writes, so encoding then decoding a response
        /// touches the same fields.
        /// </summary>
        public static RespuestaDeUcfe Msg2RespuestaDeUcfe(Iso8583Message msg)
        {
            RespuestaDeUcfe rsp = new RespuestaDeUcfe { TipoMensaje = msg.MessageTypeIdentifier };

            if (msg.Fields.Contains(Uuid)) rsp.Uuid = msg.Fields[Uuid].ToString();
            if (msg.Fields.Contains(TipoCfe)) rsp.TipoCfe = msg.Fields[TipoCfe].ToString();
            if (msg.Fields.Contains(Serie)) rsp.Serie = msg.Fields[Serie].ToString();
            if (msg.Fields.Contains(NumeroCfe)) rsp.NumeroCfe = msg.Fields[NumeroCfe].ToString();
            if (msg.Fields.Contains(IdReq)) rsp.IdReq = msg.Fields[IdReq].ToString();
            if (msg.Fields.Contains(HoraReq)) rsp.HoraReq = msg.Fields[HoraReq].ToString();
            if (msg.Fields.Contains(FechaReq)) rsp.FechaReq = msg.Fields[FechaReq].ToString();
            if (msg.Fields.Contains(CodRta)) rsp.CodRta = msg.Fields[CodRta].ToString();
            if (msg.Fields.Contains(CodTerminal)) rsp.CodTerminal = msg.Fields[CodTerminal].ToString();
            if (msg.Fields.Contains(CodComercio)) rsp.CodComercio = msg.Fields[CodComercio].ToString();
            if (msg.Fields.Contains(IdCae)) rsp.IdCae = msg.Fields[IdCae].ToString();
            if (msg.Fields.Contains(CaeNroDesde)) rsp.CaeNroDesde = msg.Fields[CaeNroDesde].ToString();
            if (msg.Fields.Contains(CaeNroHasta)) rsp.CaeNroHasta = msg.Fields[CaeNroHasta].ToString();
            if (msg.Fields.Contains(VencimientoCae)) rsp.VencimientoCae = msg.Fields[VencimientoCae].ToString();
            if (msg.Fields.Contains(RangoDesde)) rsp.RangoDesde = msg.Fields[RangoDesde].ToString();
            if (msg.Fields.Contains(RangoHasta)) rsp.RangoHasta = msg.Fields[RangoHasta].ToString();
            if (msg.Fields.Contains(Adenda)) rsp.Adenda = msg.Fields[Adenda].ToString();
            if (msg.Fields.Contains(Certificado)) rsp.Certificado = msg.Fields[Certificado].ToString();
            if (msg.Fields.Contains(EstadoSituacion)) rsp.EstadoSituacion = msg.Fields[EstadoSituacion].ToString();
            // On responses the same field number fills XmlCfeFirmado instead of CfeXmlOTexto.
            if (msg.Fields.Contains(XmlOTexto)) rsp.XmlCfeFirmado = msg.Fields[XmlOTexto].ToString();
            if (msg.Fields.Contains(DatosQr)) rsp.DatosQr = msg.Fields[DatosQr].ToString();
            if (msg.Fields.Contains(CertificadoParaFirmarCfe)) rsp.CertificadoParaFirmarCfe = msg.Fields[CertificadoParaFirmarCfe].ToString();
            if (msg.Fields.Contains(MensajeRta)) rsp.MensajeRta = msg.Fields[MensajeRta].ToString();
            if (msg.Fields.Contains(ClaveCertificadoFirma)) rsp.ClaveCertificadoFirma = msg.Fields[ClaveCertificadoFirma].ToString();
            // GetBytes keeps the QR image as raw bytes. Going through ToString, as the text fields
            // do, would not yield the byte array that RespuestaDeUcfe.ImagenQr holds.
            if (msg.Fields.Contains(ImagenQr)) rsp.ImagenQr = msg.Fields[ImagenQr].GetBytes();
            if (msg.Fields.Contains(CodigoSeguridad)) rsp.CodigoSeguridad = msg.Fields[CodigoSeguridad].ToString();
            if (msg.Fields.Contains(RutEmisor)) rsp.RutEmisor = msg.Fields[RutEmisor].ToString();
            if (msg.Fields.Contains(FechaFirma)) rsp.FechaFirma = msg.Fields[FechaFirma].ToString();
            if (msg.Fields.Contains(EstadoEnDgiCfeRecibido)) rsp.EstadoEnDgiCfeRecibido = msg.Fields[EstadoEnDgiCfeRecibido].ToString();
            if (msg.Fields.Contains(Etiquetas)) rsp.Etiquetas = msg.Fields[Etiquetas].ToString();
            if (msg.Fields.Contains(TipoNotificacion)) rsp.TipoNotificacion = msg.Fields[TipoNotificacion].ToString();

            return rsp;
        }

        /// <summary>
        /// Encodes a response, mirroring Msg2RespuestaDeUcfe field for field. The message type
        /// identifier comes from rsp.TipoMensaje, and text fields are added only when non-empty.
        /// </summary>
        public static Iso8583Message RespuestaDeUcfe2Msg(RespuestaDeUcfe rsp)
        {
            Iso8583Message msg = new Iso8583Message(rsp.TipoMensaje);

            if (!string.IsNullOrEmpty(rsp.Uuid)) msg.Fields.Add(Uuid, rsp.Uuid);
            if (!string.IsNullOrEmpty(rsp.TipoCfe)) msg.Fields.Add(TipoCfe, rsp.TipoCfe);
            if (!string.IsNullOrEmpty(rsp.Serie)) msg.Fields.Add(Serie, rsp.Serie);
            if (!string.IsNullOrEmpty(rsp.NumeroCfe)) msg.Fields.Add(NumeroCfe, rsp.NumeroCfe);
            if (!string.IsNullOrEmpty(rsp.IdReq)) msg.Fields.Add(IdReq, rsp.IdReq);
            if (!string.IsNullOrEmpty(rsp.HoraReq)) msg.Fields.Add(HoraReq, rsp.HoraReq);
            if (!string.IsNullOrEmpty(rsp.FechaReq)) msg.Fields.Add(FechaReq, rsp.FechaReq);
            if (!string.IsNullOrEmpty(rsp.CodRta)) msg.Fields.Add(CodRta, rsp.CodRta);
            if (!string.IsNullOrEmpty(rsp.CodTerminal)) msg.Fields.Add(CodTerminal, rsp.CodTerminal);
            if (!string.IsNullOrEmpty(rsp.CodComercio)) msg.Fields.Add(CodComercio, rsp.CodComercio);
            if (!string.IsNullOrEmpty(rsp.IdCae)) msg.Fields.Add(IdCae, rsp.IdCae);
            if (!string.IsNullOrEmpty(rsp.CaeNroDesde)) msg.Fields.Add(CaeNroDesde, rsp.CaeNroDesde);
            if (!string.IsNullOrEmpty(rsp.CaeNroHasta)) msg.Fields.Add(CaeNroHasta, rsp.CaeNroHasta);
            if (!string.IsNullOrEmpty(rsp.VencimientoCae)) msg.Fields.Add(VencimientoCae, rsp.VencimientoCae);
            if (!string.IsNullOrEmpty(rsp.RangoDesde)) msg.Fields.Add(RangoDesde, rsp.RangoDesde);
            if (!string.IsNullOrEmpty(rsp.RangoHasta)) msg.Fields.Add(RangoHasta, rsp.RangoHasta);
            if (!string.IsNullOrEmpty(rsp.Adenda)) msg.Fields.Add(Adenda, rsp.Adenda);
            if (!string.IsNullOrEmpty(rsp.Certificado)) msg.Fields.Add(Certificado, rsp.Certificado);
            if (!string.IsNullOrEmpty(rsp.EstadoSituacion)) msg.Fields.Add(EstadoSituacion, rsp.EstadoSituacion);
            // XmlCfeFirmado goes out under the shared XmlOTexto number, the same one requests use
            // for CfeXmlOTexto.
            if (!string.IsNullOrEmpty(rsp.XmlCfeFirmado)) msg.Fields.Add(XmlOTexto, rsp.XmlCfeFirmado);
            if (!string.IsNullOrEmpty(rsp.DatosQr)) msg.Fields.Add(DatosQr, rsp.DatosQr);
            if (!string.IsNullOrEmpty(rsp.CertificadoParaFirmarCfe)) msg.Fields.Add(CertificadoParaFirmarCfe, rsp.CertificadoParaFirmarCfe);
            if (!string.IsNullOrEmpty(rsp.MensajeRta)) msg.Fields.Add(MensajeRta, rsp.MensajeRta);
            if (!string.IsNullOrEmpty(rsp.ClaveCertificadoFirma)) msg.Fields.Add(ClaveCertificadoFirma, rsp.ClaveCertificadoFirma);
            // The byte-array counterpart of the IsNullOrEmpty guard: a null image and a
            // zero-length image are both left out. An image of one or more bytes is added as
            // bytes.
            if (rsp.ImagenQr != null && rsp.ImagenQr.Length > 0) msg.Fields.Add(ImagenQr, rsp.ImagenQr);
            if (!string.IsNullOrEmpty(rsp.CodigoSeguridad)) msg.Fields.Add(CodigoSeguridad, rsp.CodigoSeguridad);
            if (!string.IsNullOrEmpty(rsp.RutEmisor)) msg.Fields.Add(RutEmisor, rsp.RutEmisor);
            if (!string.IsNullOrEmpty(rsp.FechaFirma)) msg.Fields.Add(FechaFirma, rsp.FechaFirma);
            if (!string.IsNullOrEmpty(rsp.EstadoEnDgiCfeRecibido)) msg.Fields.Add(EstadoEnDgiCfeRecibido, rsp.EstadoEnDgiCfeRecibido);
            if (!string.IsNullOrEmpty(rsp.Etiquetas)) msg.Fields.Add(Etiquetas, rsp.Etiquetas);
            if (!string.IsNullOrEmpty(rsp.TipoNotificacion)) msg.Fields.Add(TipoNotificacion, rsp.TipoNotificacion);

            return msg;
        }

        /// <summary>
        /// Maps a field number to its constant's name, for example NombreCampo(60) gives
        /// "XmlOTexto". Because the case labels are constants, the compiler rejects two listed
        /// constants that share a value.
        /// </summary>
        public static string NombreCampo(int campo)
        {
            switch (campo)
            {
                case Uuid: return "Uuid";
                case TipoCfe: return "TipoCfe";
                case Serie: return "Serie";
                case NumeroCfe: return "NumeroCfe";
                case IdReq: return "IdReq";
                case HoraReq: return "HoraReq";
                case FechaReq: return "FechaReq";
                case InformacionAdicional: return "InformacionAdicional";
                case EstadoEnDgiCfeRecibido: return "EstadoEnDgiCfeRecibido";
                case Etiquetas: return "Etiquetas";
                case CodRta: return "CodRta";
                case RechCom: return "RechCom";
                case CodTerminal: return "CodTerminal";
                case CodComercio: return "CodComercio";
                case IdCae: return "IdCae";
                case CaeNroDesde: return "CaeNroDesde";
                case CaeNroHasta: return "CaeNroHasta";
                case VencimientoCae: return "VencimientoCae";
                case RangoDesde: return "RangoDesde";
                case RangoHasta: return "RangoHasta";
                case EmailEnvioPdfReceptor: return "EmailEnvioPdfReceptor";
                case Impresora: return "Impresora";
                case ImagenQr: return "ImagenQr";
                case CodigoSeguridad: return "CodigoSeguridad";
                case FechaFirma: return "FechaFirma";
                case RutEmisor: return "RutEmisor";
                case CifrarComplementoFiscal: return "CifrarComplementoFiscal";
                case Adenda: return "Adenda";
                case Certificado: return "Certificado";
                case EstadoSituacion: return "EstadoSituacion";
                case XmlOTexto: return "XmlOTexto";
                case DatosQr: return "DatosQr";
                case CertificadoParaFirmarCfe: return "CertificadoParaFirmarCfe";
                case MensajeRta: return "MensajeRta";
                case ClaveCertificadoFirma: return "ClaveCertificadoFirma";
                case TipoNotificacion: return "TipoNotificacion";
            }

            // Reached for any number without a case, including UsuarioRequerimiento (128) and
            // unused numbers such as 1 or 14.
            return "invalido";
        }

        /// <summary>
        /// Fills the two caller-owned dictionaries and creates the error list. Dictionary.Add
        /// throws ArgumentException on a key that is already present. Calling this twice with the
        /// same dictionaries, or with dictionaries that already hold any of these message types,
        /// therefore fails part-way, leaving the entries added so far. Both dictionaries must be
        /// non-null.
        /// </summary>
        public static void InicializarCamposMensajes(Dictionary<CfeMessageTypes, int[]> mandatoryFields, Dictionary<CfeMessageTypes, int[]> fieldsToRemoveInResponse, out int[] fieldsToRemoveOnErrors)
        {
            // Fields that must be present for each message type. EnvioDeCfeFirmadoBatchReq has the
            // EnvioDeCfeFirmadoReq list plus DatosQr, so it has 12 entries against 11.
            mandatoryFields.Add(CfeMessageTypes.InicioDeSesionReq, new[] { IdReq, HoraReq, FechaReq, CodTerminal, CodComercio });
            mandatoryFields.Add(CfeMessageTypes.SolicitudDeCertificadoReq, new[] { IdReq, CodTerminal, CodComercio });
            mandatoryFields.Add(CfeMessageTypes.SolicitudDeClaveDeCertificadoReq, new[] { IdReq, CodTerminal, CodComercio });
            mandatoryFields.Add(CfeMessageTypes.SolicitudDeRangoDeNumeracionReq, new[] { TipoCfe, IdReq, FechaReq, CodTerminal, CodComercio });
            mandatoryFields.Add(CfeMessageTypes.EnvioDeCfeFirmadoReq, new[] { Uuid, TipoCfe, Serie, NumeroCfe, IdReq, HoraReq, FechaReq, CodTerminal, CodComercio, Certificado, XmlOTexto });
            mandatoryFields.Add(CfeMessageTypes.SolicitudDeFirmaDeCfeReq, new[] { Uuid, TipoCfe, IdReq, HoraReq, FechaReq, CodTerminal, CodComercio, XmlOTexto });
            mandatoryFields.Add(CfeMessageTypes.AnulacionDeCfeReq, new[] { TipoCfe, IdReq, HoraReq, FechaReq, CodTerminal, CodComercio });
            // The only response-type key in this table, and it needs just Uuid, IdReq and CodRta.
            mandatoryFields.Add(CfeMessageTypes.EnvioDeCfeRecibidoRsp, new[] { Uuid, IdReq, CodRta });
            mandatoryFields.Add(CfeMessageTypes.MensajeDeReporteDeEstadoReq, new[] { IdReq, HoraReq, FechaReq, CodTerminal, CodComercio, EstadoSituacion });
            // EchoTestReq requires no IdReq, unlike InicioDeSesionReq, which otherwise needs the
            // same four fields.
            mandatoryFields.Add(CfeMessageTypes.EchoTestReq, new[] { HoraReq, FechaReq, CodTerminal, CodComercio });
            // Message types such as ConsultaEstadoCfeReq require only the terminal and merchant
            // codes. Any other field they carry is optional as far as this table goes.
            mandatoryFields.Add(CfeMessageTypes.ConsultaEstadoCfeReq, new[] { CodTerminal, CodComercio });
            mandatoryFields.Add(CfeMessageTypes.ValidarCfeReq, new[] { CodTerminal, CodComercio, XmlOTexto });
            mandatoryFields.Add(CfeMessageTypes.NotificacionAceptacionComReq, new[] { TipoCfe, CodRta });
            mandatoryFields.Add(CfeMessageTypes.ConsultaCaeReq, new[] { TipoCfe, Serie, NumeroCfe, CodTerminal, CodComercio });
            mandatoryFields.Add(CfeMessageTypes.ReimpresionCfeReq, new[] { TipoCfe, CodTerminal, CodComercio, Impresora });
            mandatoryFields.Add(CfeMessageTypes.EnvioDeCfeFirmadoBatchReq, new[] { Uuid, TipoCfe, Serie, NumeroCfe, IdReq, HoraReq, FechaReq, CodTerminal, CodComercio, Certificado, XmlOTexto, DatosQr });
            mandatoryFields.Add(CfeMessageTypes.SolicitudDeFirmaDeCfeBatchReq, new[] { Uuid, TipoCfe, IdReq, HoraReq, FechaReq, CodTerminal, CodComercio, XmlOTexto });
            mandatoryFields.Add(CfeMessageTypes.AnulacionDeNumeroSinUsarReq, new[] { TipoCfe, Serie, NumeroCfe, CodTerminal, CodComercio });
            mandatoryFields.Add(CfeMessageTypes.ConsultaDgiDatosRutReq, new[] { CodTerminal, CodComercio, RutEmisor });
            mandatoryFields.Add(CfeMessageTypes.ConsultarSiRutEsEmisorElectronicoReq, new[] { CodTerminal, CodComercio, RutEmisor });
            mandatoryFields.Add(CfeMessageTypes.ConsultaSiguienteNumeroReq, new[] { TipoCfe, CodTerminal, CodComercio });
            mandatoryFields.Add(CfeMessageTypes.ConsultaNotificacionDisponibleReq, new[] { CodTerminal, CodComercio });
            mandatoryFields.Add(CfeMessageTypes.RecuperarDatosNotificacionReq, new[] { CodTerminal, CodComercio });
            mandatoryFields.Add(CfeMessageTypes.DescartarNotificacionReq, new[] { IdReq, CodTerminal, CodComercio, TipoNotificacion });
            mandatoryFields.Add(CfeMessageTypes.ConsultaDgiPorCfeRecibidoReq, new[] { TipoCfe, Serie, NumeroCfe, CodTerminal, CodComercio, RutEmisor });
            mandatoryFields.Add(CfeMessageTypes.EnvioBatchReq, new[] { HoraReq, FechaReq, CodTerminal, CodComercio, XmlOTexto });
            mandatoryFields.Add(CfeMessageTypes.EjecucionBatchReq, new[] { HoraReq, FechaReq, CodTerminal, CodComercio });
            mandatoryFields.Add(CfeMessageTypes.ConsultaBatchReq, new[] { HoraReq, FechaReq, CodTerminal, CodComercio, XmlOTexto });
            // Field lists stored per request type in fieldsToRemoveInResponse. The keys differ
            // from the mandatory table: EnsobradoBatchReq and AlmacenarTransaccionTarjetaReq
            // appear only here, and types such as SolicitudDeCertificadoReq have no entry.
            fieldsToRemoveInResponse.Add(CfeMessageTypes.InicioDeSesionReq, new[] { HoraReq, FechaReq, InformacionAdicional });
            fieldsToRemoveInResponse.Add(CfeMessageTypes.EnvioDeCfeFirmadoReq, new[] { TipoCfe, Serie, NumeroCfe, HoraReq, FechaReq, InformacionAdicional, Impresora, Adenda, Certificado, XmlOTexto, DatosQr, CertificadoParaFirmarCfe });
            // Includes CifrarComplementoFiscal. The batch variant on SolicitudDeFirmaDeCfeBatchReq
            // lists the same fields except that one.
            fieldsToRemoveInResponse.Add(CfeMessageTypes.SolicitudDeFirmaDeCfeReq, new[] { HoraReq, FechaReq, InformacionAdicional, Impresora, CifrarComplementoFiscal, Adenda, CertificadoParaFirmarCfe });
            fieldsToRemoveInResponse.Add(CfeMessageTypes.AnulacionDeCfeReq, new[] { TipoCfe, Serie, NumeroCfe, HoraReq, FechaReq, InformacionAdicional });
            fieldsToRemoveInResponse.Add(CfeMessageTypes.MensajeDeReporteDeEstadoReq, new[] { HoraReq, FechaReq, InformacionAdicional, EstadoSituacion });
            fieldsToRemoveInResponse.Add(CfeMessageTypes.EchoTestReq, new[] { HoraReq, FechaReq, InformacionAdicional });
            fieldsToRemoveInResponse.Add(CfeMessageTypes.ValidarCfeReq, new[] { InformacionAdicional, XmlOTexto });
            fieldsToRemoveInResponse.Add(CfeMessageTypes.ReimpresionCfeReq, new[] { Impresora });
            fieldsToRemoveInResponse.Add(CfeMessageTypes.EnsobradoBatchReq, new[] { HoraReq, FechaReq });
            // Identical in content to the EnvioDeCfeFirmadoReq list, including XmlOTexto and
            // CertificadoParaFirmarCfe.
            fieldsToRemoveInResponse.Add(CfeMessageTypes.EnvioDeCfeFirmadoBatchReq, new[] { TipoCfe, Serie, NumeroCfe, HoraReq, FechaReq, InformacionAdicional, Impresora, Adenda, Certificado, XmlOTexto, DatosQr, CertificadoParaFirmarCfe });
            fieldsToRemoveInResponse.Add(CfeMessageTypes.SolicitudDeFirmaDeCfeBatchReq, new[] { HoraReq, FechaReq, InformacionAdicional, Impresora, Adenda, CertificadoParaFirmarCfe });
            fieldsToRemoveInResponse.Add(CfeMessageTypes.AlmacenarTransaccionTarjetaReq, new[] { XmlOTexto });
            // Lists FechaReq before HoraReq, the reverse of earlier entries. The order in these
            // arrays has no effect on which fields they name.
            fieldsToRemoveInResponse.Add(CfeMessageTypes.EnvioBatchReq, new[] { FechaReq, HoraReq, XmlOTexto });
            fieldsToRemoveInResponse.Add(CfeMessageTypes.EjecucionBatchReq, new[] { FechaReq, HoraReq });
            fieldsToRemoveInResponse.Add(CfeMessageTypes.ConsultaBatchReq, new[] { FechaReq, HoraReq });
            // A single list shared by every message type. A new array is created on each call, so
            // callers never share one instance.
            fieldsToRemoveOnErrors = new[] { Certificado, EstadoSituacion, XmlOTexto, DatosQr };
        }
    }
}
