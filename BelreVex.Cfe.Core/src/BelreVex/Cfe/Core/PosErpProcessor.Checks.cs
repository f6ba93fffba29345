/*
 * Implements the processor's query and check handlers: status report, echo, CFE lookup, RUT
 * validation, electronic issuer check and next CAE number. Each handler first resolves the cash
 * register, branch and company from fields 41 and 42 and validates that they are enabled. It then
 * writes the result code to field 39, sets the response message type on the same message object,
 * and returns it. Bad input is reported by throwing CfeMessageException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Reports;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Core.Services;
using Trx.Messaging;
using Trx.Messaging.Iso8583;
using BelreVex;

namespace BelreVex.Cfe.Core
{
    public partial class PosErpProcessor : IProcessor
    {
        /// <summary>
        /// Field 58 holds an 8-character date header followed by 28-character records. Each record
        /// is a 3-digit type, a 2-character series, a 7-digit number, an 8-character date and an
        /// 8-digit available count. The parsed records replace the cash register's status report.
        /// </summary>
        private Iso8583Message ProcessStatusReport(Iso8583Message message)
        {
            Sucursal branch;
            Empresa issuer;
            var caja = ResolveCashRegister(message.Fields[41].ToString(), message.Fields[42].ToString(), out branch, out issuer);
            ValidateEnabledHierarchy(caja, branch, issuer);

            var fechaCaja = ParseTransactionDateTime(message);

            // Fecha del encolado mas antiguo...
            var data = message.Fields[58].ToString();
            int year = 0, month = 0, day = 0;
            DateTime? oldestQueued = null;
            // The header is parsed as yyyyMMdd unless it equals the StringTable text 149536; in
            // that case oldestQueued stays null. Empty or short data enters this branch and
            // throws.
            if (!(!String.IsNullOrEmpty(data) && data.Length >= 8) || data.Substring(0, 8) != StringTable.GetString(149536))
            {
                if (String.IsNullOrEmpty(data) || data.Length < 8 ||
                    !int.TryParse(data.Substring(0, 4), out year) ||
                    !int.TryParse(data.Substring(4, 2), out month) ||
                    !int.TryParse(data.Substring(6, 2), out day))
                    throw new CfeMessageException(StringTable.GetString(143519), StringTable.GetString(149553));

                // Values such as month 13 or day 32 parse as integers but make the DateTime
                // constructor throw, which is rethrown as the same message exception.
                try
                {
                    oldestQueued = new DateTime(year, month, day);
                }
                catch
                {
                    throw new CfeMessageException(StringTable.GetString(143519), StringTable.GetString(149553));
                }
            }

            // Detalle de los datos de entrada...
            List<IssuedCfe> statusReports = null;
            // The records start right after the header. element is a 1-based record counter used
            // in error messages.
            int index = 8;
            var element = 1;
            while (index < data.Length)
            {
                // A partial trailing record is rejected. With a length of 8+28+10, the second
                // record fails here.
                if (index + 28 > data.Length)
                    throw new CfeMessageException(StringTable.GetString(143519), string.Format(StringTable.GetString(149590), element));

                int tipo;
                if (!int.TryParse(data.Substring(index, 3), out tipo) || !Enum.IsDefined(typeof(CfeTypes), tipo))
                    throw new CfeMessageException(StringTable.GetString(143519), string.Format(StringTable.GetString(149649), element));
                var tipocfe = (CfeTypes)tipo;

                var serieTerminal = data.Substring(index + 3, 2);

                int numero;
                if (!int.TryParse(data.Substring(index + 5, 7), out numero))
                    throw new CfeMessageException(StringTable.GetString(143519), string.Format(StringTable.GetString(149700), element));

                DateTime? tsFechaUltimoCae = null;
                // A record date equal to the same StringTable text leaves IssueDateTime null.
                if (data.Substring(index + 12, 8) != StringTable.GetString(149536))
                {
                    if (!int.TryParse(data.Substring(index + 12, 4), out year) ||
                        !int.TryParse(data.Substring(index + 16, 2), out month) ||
                        !int.TryParse(data.Substring(index + 18, 2), out day))
                        throw new CfeMessageException(StringTable.GetString(143519), string.Format(StringTable.GetString(149755), element));

                    try
                    {
                        tsFechaUltimoCae = new DateTime(year, month, day);
                    }
                    catch
                    {
                        throw new CfeMessageException(StringTable.GetString(143519), string.Format(StringTable.GetString(149755), element));
                    }
                }

                int caeDisponibles;
                if (!int.TryParse(data.Substring(index + 20, 8), out caeDisponibles))
                    throw new CfeMessageException(StringTable.GetString(143519), string.Format(StringTable.GetString(149824), element));

                // The list stays null when data is only the header, and null is what
                // UpdateStatusReport receives.
                if (statusReports == null)
                    statusReports = new List<IssuedCfe>();

                var termInformeEstado = new IssuedCfe
                {
                    Type = tipocfe,
                    Serie = serieTerminal,
                    IssueDateTime = tsFechaUltimoCae,
                    AvailableCount = caeDisponibles
                };
                // A record with type 0 keeps Number at its default.
                if (tipo != 0)
                    termInformeEstado.Number = numero;
                statusReports.Add(termInformeEstado);

                element++;
                index += 28;
            }

            // Actualiza el estado en la caja...
            caja.UltimoInformeEstado = DateTime.Now;
            caja.FechaEncoladoMasAntiguo = oldestQueued;
            // fechaCaja comes from ParseTransactionDateTime, while UltimoInformeEstado uses server
            // local time.
            caja.UltimoInformeEstadoFechaCaja = fechaCaja;
            caja.UpdateStatusReport(statusReports);

            // Inserta tags...
            AddUcfeClientParameters(message, issuer, caja, null);

            // Retorna informe de estado...
            message.Fields.Add(39, "00");
            message.MessageTypeIdentifier = (int)CfeMessageTypes.MensajeDeReporteDeEstadoRsp;
            return message;
        }

        /// <summary>
        /// This is an echo test: success only means the cash register hierarchy resolved and
        /// validated, because those helpers throw otherwise.
        /// </summary>
        private Iso8583Message ProcessCajaCheck(Iso8583Message message)
        {
            Sucursal branch;
            Empresa issuer;
            var caja = ResolveCashRegister(message.Fields[41].ToString(), message.Fields[42].ToString(), out branch, out issuer);
            ValidateEnabledHierarchy(caja, branch, issuer);

            message.Fields.Add(39, "00");
            message.MessageTypeIdentifier = (int)CfeMessageTypes.EchoTestRsp;
            return message;
        }

        /// <summary>
        /// When field 5 is present, the CFE is found by type, series and number (fields 3, 4 and
        /// 5); otherwise by the Uuid in field 2. Fields 4 and 5 must arrive together. A missing CFE
        /// is a normal "90" response, not an exception.
        /// </summary>
        private Iso8583Message ProcessCfeQuery(Iso8583Message message)
        {
            Sucursal branch;
            Empresa issuer;
            var caja = ResolveCashRegister(message.Fields[41].ToString(), message.Fields[42].ToString(), out branch, out issuer);
            ValidateEnabledHierarchy(caja, branch, issuer);

            if (message.Fields.Contains(4) && !message.Fields.Contains(5))
                throw new CfeMessageException(StringTable.GetString(143519), StringTable.GetString(146747));
            if (message.Fields.Contains(5) && !message.Fields.Contains(4))
                throw new CfeMessageException(StringTable.GetString(143519), StringTable.GetString(146860));

            // Obtiene CFE emitido de la base de datos y lo asigna a la consulta...
            var conXml = (message.Fields.Contains(60) && message.Fields[60].ToString().ToLower().Contains("<truncado />"));
            CfeEmitido cfe;
            if (message.Fields.Contains(5))
            {
                if (!message.Fields.Contains(3))
                    throw new CfeMessageException(StringTable.GetString(143519), StringTable.GetString(149956));

                int cfeType;
                if (!int.TryParse(message.Fields[3].ToString(), out cfeType) || !Enum.IsDefined(typeof(CfeTypes), cfeType))
                    throw new CfeMessageException(StringTable.GetString(143519), StringTable.GetString(146973));

                var serie = message.Fields[4].ToString();

                int numero;
                if (!int.TryParse(message.Fields[5].ToString(), out numero))
                    throw new CfeMessageException(StringTable.GetString(143519), StringTable.GetString(147014));

                cfe = CfeEmitido.GetByEmpresaTipoSerieYNumero(issuer.Id, (CfeTypes)cfeType, serie, numero, false, conXml, false);
            }
            else
            {
                if (!message.Fields.Contains(2))
                    throw new CfeMessageException(StringTable.GetString(143519), StringTable.GetString(147116));

                cfe = CfeEmitido.GetByEmpresaAndUuid(issuer.Id, message.Fields[2].ToString(), false, conXml, false);
            }

            if (cfe == null)
            {
                message.Fields.Add(39, "90");
                message.Fields.Add(63, "CFE no fue emitido.");
            } else {
                // Inserta serie numero y tipo...
                message.Fields.Add(4, cfe.Serie.Trim());
                // Invariant culture keeps the number as plain digits with no group separators.
                message.Fields.Add(5, cfe.Numero.ToString(CultureInfo.InvariantCulture));
                message.Fields.Add(3, ((int) cfe.TipoCfe).ToString());

                // Inserta documento recibido...
                if (conXml && !String.IsNullOrEmpty(cfe.Xml))
                    message.Fields.Add(60, cfe.Xml);
                // Inserta la fecha de firma...
                if (cfe.FechaFirma.HasValue)
                    message.Fields.Add(53, cfe.FechaFirma.Value.ToString("yyyyMMdd"));

                // Inserta código de seguridad...
                var codigoDeSeguridad = cfe.CodigoSeguridad();
                // Field 52 is added only when the CFE yields a security code.
                if (codigoDeSeguridad != null)
                    message.Fields.Add(52, codigoDeSeguridad);
                message.Fields.Add(39, "00");
                AddSobreStatusField(message, cfe);
            }

            // Retorna consulta...
            message.MessageTypeIdentifier = (int)CfeMessageTypes.ConsultaEstadoCfeRsp;
            return message;
        }

        /// <summary>
        /// The RUT in field 54 is first checked against the local list of RUTs disabled by DGI; a
        /// hit answers with StringTable codes without calling DGI. Otherwise the DGI gateway result
        /// decides the response. The certificate holder is released in finally, even when a call
        /// throws.
        /// </summary>
        private Iso8583Message ProcessRutValidation(Iso8583Message message)
        {
            Sucursal branch;
            Empresa issuer;
            var caja = ResolveCashRegister(message.Fields[41].ToString(), message.Fields[42].ToString(), out branch, out issuer);
            ValidateEnabledHierarchy(caja, branch, issuer);

            var certificateManager = CertificateManager.GetInstance();
            var certificateHolder = certificateManager.GetCertificateHolderUnchecked(issuer);
            try
            {
                var rutInhabilitado = entityServices.GetRutInhabilitadoDgi(message.Fields[54].ToString());
                if (!string.IsNullOrEmpty(rutInhabilitado))
                {
                    message.Fields.Add(39, StringTable.GetString(150014));
                    message.Fields.Add(63, StringTable.GetString(150019));
                }
                else
                {
                    // Inserta resultado de la validación...
                    var codigo = DgiGateway.CreateGateway(certificateHolder).ValidarReceptor(TrxService.Logger, certificateHolder, message.Fields[54].ToString(), true, true);
                    // An empty result or one starting with "-S" is a failure. For example, "-S000:
                    // text" becomes "text" in field 63, and a null result gets the fixed message.
                    if (string.IsNullOrEmpty(codigo) || codigo.StartsWith("-S"))
                    {
                        message.Fields.Add(39, "90");
                        message.Fields.Add(63, codigo?.Replace("-S", "")?.Replace("000: ", "") ?? "No se pudo acceder al servicio de validación");
                    }
                    else
                    {
                        message.Fields.Add(39, "00");
                        message.Fields.Add(60, codigo);
                    }
                }
            }
            finally
            {
                certificateManager.ReleaseCertificateHolder(certificateHolder);
            }

            // Retorna resultado d la validación...
            message.MessageTypeIdentifier = (int)CfeMessageTypes.ConsultaDgiDatosRutRsp;
            return message;
        }

        /// <summary>
        /// Returns "00" only when the RUT is a known issuer whose start date is not after the local
        /// current time; otherwise "90".
        /// </summary>
        private Iso8583Message ProcessEmisorCheck(Iso8583Message message)
        {
            Sucursal branch;
            Empresa issuer;
            var caja = ResolveCashRegister(message.Fields[41].ToString(), message.Fields[42].ToString(), out branch, out issuer);
            ValidateEnabledHierarchy(caja, branch, issuer);

            var emisor = EmisorReceptor.Get(message.Fields[54].ToString());
            if (emisor == null)
                message.Fields.Add(39, "90");
            else
                message.Fields.Add(39, emisor.FechaInicioEmisor <= DateTime.Now ? "00" : "90");

            message.MessageTypeIdentifier = (int)CfeMessageTypes.ConsultarSiRutEsEmisorElectronicoRsp;
            return message;
        }

        /// <summary>
        /// Returns in field 5 the next number of the CAE range to issue for this type and cash
        /// register. If no range is available, it first reserves one.
        /// </summary>
        private Iso8583Message ProcessCaeNumberRequest(Iso8583Message message)
        {
            Sucursal branch;
            Empresa issuer;
            var caja = ResolveCashRegister(message.Fields[41].ToString(), message.Fields[42].ToString(), out branch, out issuer);
            ValidateEnabledHierarchy(caja, branch, issuer);

            var dalServices = GetOrCreateDalServices();

            int cfeType;
            if (!int.TryParse(message.Fields[3].ToString(), out cfeType) || !Enum.IsDefined(typeof(CfeTypes), cfeType))
                throw new CfeMessageException(StringTable.GetString(143519), StringTable.GetString(146973));
            var tipoCfe = (CfeTypes)cfeType;

            RangoCae caeData;
            // When no range exists, AssignRangoCae reserves the computed quantity, the lookup is
            // repeated, and the transaction is committed. When a range already exists, the
            // transaction is disposed without a commit.
            using (var transactionDescriptor = dalServices.GetTransactionDescriptor(IsolationLevel.ReadCommitted))
            {
                caeData = dalServices.GetRangoCaeParaEmitirBelreVex(transactionDescriptor, tipoCfe, issuer.Id, branch.Id, caja.Id);
                if (caeData == null)
                {
                    entityServices.AssignRangoCae(issuer, branch, caja, tipoCfe, DateTime.Now, null,
                        RangoCae.GetCantidadAReservar(tipoCfe, issuer, branch, caja), true, false);
                    caeData = dalServices.GetRangoCaeParaEmitirBelreVex(transactionDescriptor, tipoCfe, issuer.Id, branch.Id, caja.Id);
                    transactionDescriptor.Transaction.Commit();
                }
            }

            // If the range is still missing after the reservation attempt, the request fails with
            // code "90".
            if (caeData == null)
                throw new CfeMessageException("90", StringTable.GetString(148799));

            // For example, UsadoHasta 41 gives 42; when nothing has been used yet, NumeroDesde is
            // returned, so a range starting at 1 gives 1.
            caeData.UsadoHasta = caeData.UsadoHasta.HasValue ? caeData.UsadoHasta + 1 : caeData.NumeroDesde;

            message.Fields.Add(39, "00");
            message.Fields.Add(5, caeData.UsadoHasta.ToString());
            message.Fields.Add(4, caeData.Serie);
            message.MessageTypeIdentifier = (int)CfeMessageTypes.ConsultaSiguienteNumeroRsp;
            return message;
        }
    }
}
