/*
 * Reporting and re-envelope operations on the partial EntityServices class. Most report methods
 * open a transaction descriptor, pass the filter to dalServices and return its list. The PDF and
 * Excel exports reuse those query methods, pick the pesos or non-pesos variant from a flag or a
 * TipoMonedaReporte, and hand the rows to ReportGenerator. Excel exports write a temporary file,
 * read it back as Base64, compress it with ZlibUtils and delete it.
 * ReensobrarCfeRechazadoPorReceptor runs CreateReenvelopeSobre inside one transaction that it
 * commits. That step builds a new receptor envelope for a rejected CFE and relinks the CFE and the
 * envelopes to it.
 */
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Trx.Exceptions;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Utils;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Streams issued CFEs matching the date filter as delimited text, with the header row and
        /// field separator taken from the export parameters, and returns the export result with its
        /// record count set.
        /// </summary>
        public ResultadoExportacion ExportarCfeEmitidoPorFechaComprobante(ParametrosExportacion parametros,
            CfeEmitidosColumnasReporte columnas, CfeEmitidoFilterByFechaComprobante filter)
        {
            var usuario = GetSessionUser();

            // Stays null unless the session user holds the UsuarioAscendenciaReporte permission,
            // in which case that user's login is passed to the data layer export.
            string campoAscendencia = null;
            if (usuario != null && usuario.Permisos.Contains(Features.UsuarioAscendenciaReporte))
                campoAscendencia = usuario.Login;

            using (var td = dalServices.GetTransactionDescriptor(false))
            {

                TextWriter tw;
                // CreateFlatExportResult supplies the TextWriter through the out parameter, and
                // the data layer writes the header and the rows straight into that writer.
                ResultadoExportacion resultado = CreateFlatExportResult(parametros, columnas, out tw);
                int exportados;
                dalServices.ExportarCfeEmitidoPorFechaComprobante(td, filter, columnas.ObtenerCabezal(parametros.SeparadorCampos), parametros.SeparadorCampos, out exportados, tw, campoAscendencia);
                             
                // The cast gives null when the result is not a ResultadoExportacionFinalizada, so
                // the count is passed along only for that result type.
                SetExportedRecordCount(resultado as ResultadoExportacionFinalizada, exportados);
                return resultado;
            }
        }
        #region Reporte De Totales Por Fecha Comprobante
        /// <summary>
        /// The plain and the Pesos variants take the same filter and differ only in which data
        /// layer query they call.
        /// </summary>
        public List<ComprobanteTotalesFechaComprobante> ReporteDeTotalesPorFechaComprobante(ComprobanteFiltroTotalesFechaComprobante filtro)
        {
       
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.ReporteDeTotalesPorFechaComprobante(td, filtro);
            }
        }
        public List<ComprobanteTotalesFechaComprobante> ReporteDeTotalesPesosPorFechaComprobante(ComprobanteFiltroTotalesFechaComprobante filtro)
        {
         
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.ReporteDeTotalesPesosPorFechaComprobante(td, filtro);
            }
        }
        #endregion

        #region Totales por Mandante
        public List<ComprobanteTotalesPorMandante> ReporteDeTotalesPorMandante(ComprobanteFiltroTotalesPorMandante filtro)
        {
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.ReporteDeTotalesPorMandante(td, filtro);
            }
        }

        public List<ComprobanteTotalesPorMandante> ReporteDeTotalesPesosPorMandante(ComprobanteFiltroTotalesPorMandante filtro)
        {
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.ReporteDeTotalesPesosPorMandante(td, filtro);
            }
        }

        /// <summary>
        /// When pesos is true the rows come from the pesos query and the flag is also passed to the
        /// PDF builder, so data and layout use the same choice.
        /// </summary>
        public byte[] ExportarReportePdfDeTotalesPorMandante(ComprobanteFiltroTotalesPorMandante filtro, bool pesos)
        {
            var data = pesos ? ReporteDeTotalesPesosPorMandante(filtro) : ReporteDeTotalesPorMandante(filtro);
            return ReportGenerator.GenerarExportacionTotalesPdfPorMandante(data, filtro, pesos);
        }

        public ResultadoExportacion ExportarReporteExcelDeTotalesPorMandante(ComprobanteFiltroTotalesPorMandante filtro, bool pesos)
        {
            var data = pesos ? ReporteDeTotalesPesosPorMandante(filtro) : ReporteDeTotalesPorMandante(filtro);

            var dataTables = ReportGenerator.GenerarExportacionTotalesPorMandanteExcel(data, filtro);
            string razonSocial = null;
            // The company name shown in the title is used only when the filter names a mandante
            // document. It is read from the first result row, so an empty result leaves it null.
            if (!string.IsNullOrEmpty(filtro.DocMandante))
            {
                razonSocial = data.Count > 0 ? data[0].RazonSocial : null;
            }

            if (!Directory.Exists(UcfeInfo.Settings.ExportExcelDirectory))
                Directory.CreateDirectory(UcfeInfo.Settings.ExportExcelDirectory);

            // The path comes from the configured export directory setting with a new Guid
            // appended, so each call writes to a distinct name.
            var filename = UcfeInfo.Settings.ExportExcelDirectory + ".xlsx" + Guid.NewGuid();

            var titulos = ReportGenerator.TituloReporteTotalesPorMandanteExcel(filtro,  pesos, razonSocial);

            // GenerarExportacionExcelXL takes a list of table groups and a matching list of column
            // widths. Here each list holds one entry, built from the same rows.
            var adataTables = new List<List<DataTable>> { dataTables };
            var listaAnchos = new List<List<int>> { ReportGenerator.GenerarAnchosColumnasExportacionTotalesPorMandante(data) };

            ReportGenerator.GenerarExportacionExcelXL(adataTables, filename, listaAnchos, null, titulos);

            // The workbook bytes are encoded as Base64 and then compressed. The temporary file is
            // deleted only after its bytes have been read here.
            var resultado = new ResultadoExportacionComprimidaExcel
            {
                Datos = ZlibUtils.ZlibCodecCompress(Convert.ToBase64String(File.ReadAllBytes(filename))),
                ExportacionExitosa = true
            };

            File.Delete(filename);
            return resultado;
        }
        #endregion

        public byte[] ExportarReportePdfDeTotalesPorFechaComprobante(ComprobanteFiltroTotalesFechaComprobante filtro, TipoMonedaReporte tipoMonedaReporte)
        {
            // Only TipoMonedaReporte.Pesos selects the pesos query; every other value uses the
            // plain query.
            var data = tipoMonedaReporte == TipoMonedaReporte.Pesos ? ReporteDeTotalesPesosPorFechaComprobante(filtro) : ReporteDeTotalesPorFechaComprobante(filtro);
            if (tipoMonedaReporte == TipoMonedaReporte.MonedaOriginal)
            {
                // For MonedaOriginal the plain rows are merged into one row per day and CFE type
                // before the PDF is built.
                data = GroupAndSortTotals(data);
            }
            return ReportGenerator.GenerarExportacionTotalesPdf(data, filtro, tipoMonedaReporte);
        }
        /// <summary>
        /// Each input row is first mapped through GetComprobanteTotales. The rows are then grouped
        /// by day, month, year and TipoCfe, and Cantidad plus every amount field is summed. For
        /// example, two rows for day 5, month 3 and the same TipoCfe, with Cantidad 2 and 3, become
        /// one row with Cantidad 5. TipoMoneda is not copied into the grouped rows.
        /// </summary>
        private List<ComprobanteTotalesFechaComprobante> GroupAndSortTotals(List<ComprobanteTotalesFechaComprobante> data)
        {
            var query = data.Select(GetComprobanteTotales);
            query = query.GroupBy(x => new { x.Dia, x.Mes, x.Year, x.TipoCfe }).Select(x =>
                    new ComprobanteTotalesFechaComprobante()
                    {
                        Dia = x.Key.Dia,
                        Mes = x.Key.Mes,
                        Year = x.Key.Year,
                        TipoCfe = x.Key.TipoCfe,
                        Cantidad = x.Sum(m => m.Cantidad),
                        MontoExportacionYAsimilados = x.Sum(m => m.MontoExportacionYAsimilados),
                        MontoImpuestoPercibido = x.Sum(m => m.MontoImpuestoPercibido),
                        MontoIvaEnSuspenso = x.Sum(m => m.MontoIvaEnSuspenso),
                        MontoNetoIvaOtraTasa = x.Sum(m => m.MontoNetoIvaOtraTasa),
                        MontoNetoIvaTasaBasica = x.Sum(m => m.MontoNetoIvaTasaBasica),
                        MontoNetoIvaTasaMinima = x.Sum(m => m.MontoNetoIvaTasaMinima),
                        MontoNoGravado = x.Sum(m => m.MontoNoGravado),
                        MontoNoFacturable = x.Sum(m => m.MontoNoFacturable),
                        MontoTotal = x.Sum(m => m.MontoTotal),
                        MontoTotalAPagar = x.Sum(m => m.MontoTotalAPagar),
                        TotalCreditosFiscales = x.Sum(m => m.TotalCreditosFiscales),
                        TotalIvaOtraTasa = x.Sum(m => m.TotalIvaOtraTasa),
                        TotalIvaTasaBasica = x.Sum(m => m.TotalIvaTasaBasica),
                        TotalIvaTasaMinima = x.Sum(m => m.TotalIvaTasaMinima),
                        TotalMontoRetenido = x.Sum(m => m.TotalMontoRetenido),
                    });

            // Output is ordered ascending by year, then month, day and TipoCfe.
            return data = query.OrderBy(m => m.Year).ThenBy(m => m.Mes).ThenBy(m => m.Dia).ThenBy(m => m.TipoCfe).ToList();
        }
        /// <summary>
        /// Converts a totals row in place to UYU using the BCU exchange rate for the row's own
        /// date, and returns the same object.
        /// </summary>
        private ComprobanteTotalesFechaComprobante ConvertToLocalCurrency(ComprobanteTotalesFechaComprobante x)
        {
            // Rows already in UYU are returned unchanged.
            if (x.TipoMoneda != "UYU")
            {
                // The row's Year, Mes and Dia build the rate date, so an impossible day or month
                // makes the DateTime constructor throw.
                var tc = ParametrosManager.GetInstance().TipoCambioBCU(new DateTime(x.Year, x.Mes, x.Dia), x.TipoMoneda,
                    Logger);
                // A null result aborts with an ApplicationException. A true Item2 also aborts,
                // since the message says the rate may not match the requested date.
                if (tc == null) throw new ApplicationException("No se ha podido obtener el tipo de cambio interbancario para la moneda " + x.TipoMoneda);
                if (tc.Item2) throw new ApplicationException("El tipo de cambio obtenido proviene de la página del BCU pero quizás no corresponde a la fecha indicada");
                var tipocambio = tc.Item1;
                    // When Item1 is null, no amount is scaled and TipoMoneda keeps its original
                    // value.
                    if (tipocambio != null)
                    {
                    // Each amount is multiplied by the rate, for example a MontoTotal of 100 at a
                    // rate of 40 becomes 4000. Cantidad is a count and is not scaled.
                    x.MontoExportacionYAsimilados = x.MontoExportacionYAsimilados * tipocambio.Value;
                    x.MontoImpuestoPercibido = x.MontoImpuestoPercibido * tipocambio.Value;
                    x.MontoIvaEnSuspenso = x.MontoIvaEnSuspenso * tipocambio.Value;
                    x.MontoNetoIvaOtraTasa = x.MontoNetoIvaOtraTasa * tipocambio.Value;
                    x.MontoNetoIvaTasaBasica = x.MontoNetoIvaTasaBasica * tipocambio.Value;
                    x.MontoNetoIvaTasaMinima = x.MontoNetoIvaTasaMinima * tipocambio.Value;
                    x.MontoNoFacturable = x.MontoNoFacturable * tipocambio.Value;
                    x.MontoNoGravado = x.MontoNoGravado * tipocambio.Value;
                    x.MontoTotal = x.MontoTotal * tipocambio.Value;
                    x.MontoTotalAPagar = x.MontoTotalAPagar * tipocambio.Value;
                    x.TotalCreditosFiscales = x.TotalCreditosFiscales * tipocambio.Value;
                    x.TotalIvaOtraTasa = x.TotalIvaOtraTasa * tipocambio.Value;
                    x.TotalIvaTasaBasica = x.TotalIvaTasaBasica * tipocambio.Value;
                    x.TotalIvaTasaMinima = x.TotalIvaTasaMinima * tipocambio.Value;
                    x.TotalMontoRetenido = x.TotalMontoRetenido * tipocambio.Value;
                    // The row is marked UYU only after every amount field has been converted.
                    x.TipoMoneda = "UYU";
                }
            }
            return x;
        }
        public ResultadoExportacion ExportarReporteExcelDeTotalesPorFechaComprobante(ComprobanteFiltroTotalesFechaComprobante filtro, TipoMonedaReporte tipoMonedaReporte)
        {
            // This selection is the reverse of the PDF's. PorMoneda and MonedaOriginal use the
            // plain query, and every other value, Pesos included, uses the pesos query.
            var data = tipoMonedaReporte == TipoMonedaReporte.PorMoneda || tipoMonedaReporte == TipoMonedaReporte.MonedaOriginal ? ReporteDeTotalesPorFechaComprobante(filtro) : ReporteDeTotalesPesosPorFechaComprobante(filtro);
            if (tipoMonedaReporte == TipoMonedaReporte.MonedaOriginal)
            {
                data = GroupAndSortTotals(data);
            }

            var dataTables = ReportGenerator.GenerarExportacionTotalesExcel(data, filtro);
            string razonSocial = null;
            // When a document is given, the title's company name comes from the first client found
            // for that company, document and type. The filter's Emitidos flag decides whether
            // issuers or receivers are searched.
            if (!string.IsNullOrEmpty(filtro.Doc))
            {
                var clientes = Cliente.BuscarClientes(new ClientesFilter
                {
                    IdEmpresa = filtro.IdEmpresa,
                    NroDocumento = filtro.Doc,
                    TipoDocumento = filtro.TipoDoc,
                    Tipo = filtro.Emitidos ? TipoCliente.Emisor : TipoCliente.Receptor
                });
                // The null-conditional operators leave razonSocial null when the search returns
                // null or no clients.
                razonSocial = clientes?.FirstOrDefault()?.RazonSocial;
            }

            if (!Directory.Exists(UcfeInfo.Settings.ExportExcelDirectory))
                Directory.CreateDirectory(UcfeInfo.Settings.ExportExcelDirectory);

            var filename = UcfeInfo.Settings.ExportExcelDirectory + ".xlsx" + Guid.NewGuid();

            var titulos = ReportGenerator.TituloReporteTotalesExcel(filtro, tipoMonedaReporte, razonSocial);

            var adataTables = new List<List<DataTable>> { dataTables };
            var listaAnchos = new List<List<int>> { ReportGenerator.GenerarAnchosColumnasExportacionTotales(data) };

            // Compared with the mandante export, this call also passes true and filtro.Emitidos to
            // the Excel generator.
            ReportGenerator.GenerarExportacionExcelXL(adataTables, filename, listaAnchos, null, titulos, null, true, filtro.Emitidos);

            var resultado = new ResultadoExportacionComprimidaExcel
            {
                Datos = ZlibUtils.ZlibCodecCompress(Convert.ToBase64String(File.ReadAllBytes(filename))),
                ExportacionExitosa = true
            };

            File.Delete(filename);
            return resultado;
        }

        /// <summary>
        /// Returns false when the CFE is missing or has no receptor envelope. It throws when the
        /// CFE is not flagged as rejected by the receptor, and returns true after the re-envelope
        /// is committed.
        /// </summary>
        public bool ReensobrarCfeRechazadoPorReceptor(long idCfeEmitido)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(true))
            {
                var cfe = dalServices.GetCfeEmitido(td, idCfeEmitido, true, true);
                if (cfe == null || cfe.IdSobreEmitidoReceptor == null) 
                    return false;
                    
                // A null RechazadoPorReceptor counts as not rejected, the same as false.
                if (cfe.RechazadoPorReceptor == null || cfe.RechazadoPorReceptor.Value == false)
                    throw new ApplicationException("El comprobante no se encuentra rechazado por el receptor.");
                
                CreateReenvelopeSobre(td, cfe);
                
                // Every insert and update made by CreateReenvelopeSobre becomes permanent only at
                // this commit. An exception raised before it skips the commit.
                td.Transaction.Commit();
            }
            return true;
        }

        /// <summary>
        /// Builds a new receptor envelope around an already issued CFE. The new envelope and the
        /// envelope holding the CFE are linked to each other, the old receptor envelope is closed,
        /// and log entries are written for both envelopes and the CFE.
        /// </summary>
        private void CreateReenvelopeSobre(ITransactionDescriptor td, CfeEmitido cfeEmitido)
        {
            // The signing certificate is looked up by the issuer and serial stored on the CFE, and
            // a missing certificate is raised as a BugException.
            var certificadoFirma = dalServices.GetCertificadoFirma(td, cfeEmitido.EmisorCertificadoFirma, cfeEmitido.SerialCertificadoFirma);
            if(certificadoFirma == null)
                throw new BugException(string.Format("No se encontró el certificado del CfeEmitido {0}", cfeEmitido.Id));

            // Despite its name, base64Cert holds the decoded certificate bytes, which are passed
            // to the envelope builder.
            var base64Cert = Convert.FromBase64String(certificadoFirma.Certificado);

            if (cfeEmitido.IdSobreEmitidoReceptor == null) throw new BugException();

            // The envelope currently linked as the CFE's receptor envelope, whose counterpart is
            // the envelope that holds the CFE.
            SobreEmitido sobreEmitidoContraparte = dalServices.GetSobreEmitido(td, cfeEmitido.IdSobreEmitidoReceptor.Value, false, false);
            
            if (sobreEmitidoContraparte.IdSobreEmitidoContraparte == null) throw new BugException();
            SobreEmitido sobreEmitidoComprobante = dalServices.GetSobreEmitido(td, sobreEmitidoContraparte.IdSobreEmitidoContraparte.Value, false, false);

            // The new envelope copies the send mode, company, RUT and RUC from the old receptor
            // envelope. It is not sent to DGI, holds one CFE, starts as Aprobado and points to the
            // CFE's envelope as its counterpart.
            var sobreNuevo = new SobreEmitido()
            {
                ModoDeEnvio = sobreEmitidoContraparte.ModoDeEnvio,
                EsEnvioADgi = false,
                IdEmpresa = sobreEmitidoContraparte.IdEmpresa,
                RutReceptor = sobreEmitidoContraparte.RutReceptor,
                RucEmisor = sobreEmitidoContraparte.RucEmisor,
                CantidadComprobantes = 1,
                FechaHoraSobre = DateTime.Now,
                Estado = EstadoSobreEmitido.Aprobado,
                IdSobreEmitidoContraparte = sobreEmitidoComprobante.Id
            };

            // Later steps read sobreNuevo.Id, so they rely on this insert having assigned it.
            dalServices.InsertSobreEmitido(td, sobreNuevo, new[] { cfeEmitido.Id });
            
            var usuario = GetSessionUser();
            // Log entries fall back to the SYSTEMUCFE login when no session user exists.
            string usuarioLogin = usuario == null ? "SYSTEMUCFE" : usuario.Login;

            dalServices.InsertBitacoraSobreEmitido(td, new BitacoraSobreEmitido()
            {
                IdSobreEmitido = sobreNuevo.Id,
                FechaEntrada = DateTime.Now,
                Usuario = usuarioLogin,
                Comentario = "Se crea el sobre para reensobrar los comprobantes."
            });

            // The old receptor envelope is moved to Procesado and logged only if it is not already
            // in that state.
            if (sobreEmitidoContraparte.Estado != EstadoSobreEmitido.Procesado)
            {
                sobreEmitidoContraparte.Estado = EstadoSobreEmitido.Procesado;
                dalServices.UpdateSobreEmitidoEstado(td, sobreEmitidoContraparte);
                dalServices.InsertBitacoraSobreEmitido(td, new BitacoraSobreEmitido()
                {
                    IdSobreEmitido = sobreEmitidoContraparte.Id,
                    FechaEntrada = DateTime.Now,
                    Usuario = usuarioLogin,
                    Comentario = "Se actualiza el pasaje al estado Auto-Reensobrado"
                });
            }

            // PreserveWhitespace keeps the stored CFE XML's whitespace as it is while the document
            // is embedded in the new envelope.
            var xEmitido = new System.Xml.XmlDocument() { PreserveWhitespace = true };
            xEmitido.LoadXml(cfeEmitido.Xml);
            
            // The envelope XML is built only after the insert and is saved with a separate update.
            sobreNuevo.Xml = XmlServices.EnvelopeCfeReceptor(sobreNuevo, new[] { new CfeAdenda { CfeDocument = xEmitido, Adenda = cfeEmitido.Adenda } }, base64Cert);
            dalServices.UpdateSobreEmitidoXml(td, sobreNuevo);
                        
            // Clearing the rejection flag and pointing the CFE at the new envelope are saved
            // through two separate data layer updates.
            cfeEmitido.RechazadoPorReceptor = null;
            cfeEmitido.IdSobreEmitidoReceptor = sobreNuevo.Id;
            dalServices.UpdateEstadoCfeEmitido(td, cfeEmitido);
            dalServices.UpdateRechazadoPorReceptorCfeEmitido(td, cfeEmitido);

            // This completes the two-way link: the new envelope already points to the CFE's
            // envelope, and that envelope now points back to the new one instead of the old
            // receptor envelope.
            sobreEmitidoComprobante.IdSobreEmitidoContraparte = sobreNuevo.Id;
            dalServices.UpdateSobreEmitidoIdSobreContraparte(td, sobreEmitidoComprobante);

            dalServices.InsertBitacoraCfeEmitido(td, new BitacoraCfeEmitido
            {
                IdCfeEmitido = cfeEmitido.Id,
                FechaEntrada = DateTime.Now,
                Usuario = usuarioLogin,
                Comentario = string.Format("Se reensobrra el comprobante en el sobre de recepción {0}", sobreNuevo.Id)
            });
        }
    }
}
