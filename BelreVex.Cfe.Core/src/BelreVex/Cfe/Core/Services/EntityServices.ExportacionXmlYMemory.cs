/*
 * Cancels customer prepayments, schedules and queries XML exports, configures and runs the export
 * of emitted CFEs, and totals specific withholdings read from a CFE's stored XML. Most methods
 * open a transaction descriptor from dalServices and hand the work to the matching DAL call.
 * Writes use the parameterless descriptor and commit it; reads open it with false and only dispose
 * it. SetupExportacionXmlIfNecesary works out from a date which planned exports are due and passes
 * them to SetupExportacionXmlPlanificadasForRange, which merges their types into one flag value.
 * ExportarMemory loads the company's saved configuration first, then queries with the filter and
 * writes either a delimited accounting file or a compressed Excel workbook.
 */
using System;
using System.Collections.Generic;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Services;
using System.Linq;
using System.IO;
using BelreVex.Cfe.Common.Utils;
using System.Xml.Serialization;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Dal;
using System.Data;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Cancelar parcialmente un pago a cuenta
        /// </summary>
        /// <param name="movPorComp">Movimiento por comprobante original</param>
        /// <param name="montoCancelar">El monto del pago a cuenta que se cancela</param>
        /// <param name="idCliente">Identificador del cliente</param>
        /// <param name="moneda">Moneda del pago a cuenta</param>
        /// <param name="td">Transaction descriptor</param>
        public void CancelarPagoACuentaCliente(MovimientoPorComprobante movPorComp, decimal montoCancelar, long idCliente, string moneda, CfeBase comprobante,
            ITransactionDescriptor td = null)
        {
            // Records whether the caller owns the transaction. Only a descriptor created here is
            // committed and disposed at the end, so a caller that passes td must commit it itself.
            bool transactionIsExternal = true;

            if (td == null)
            {
                td = dalServices.GetTransactionDescriptor();

                transactionIsExternal = false;
            }

            // Checked before any write, so a movement of another reference type is rejected with
            // nothing changed.
            if (movPorComp.TipoReferencia != TipoReferencia.PagoACuentaCliente)
                throw new ApplicationException("El movimiento por comprobante no es de un pago a cuenta");

            // Loads the prepayment that the movement points to through IdReferencia. Its Monto
            // decides which of the three branches runs.
            PagoACuentaCliente pagoACuenta = GetPagoACuentaCliente(movPorComp.IdReferencia);

            // Partial cancellation shrinks the prepayment and its movement by the same amount.
            // Example: a prepayment of 1000 with montoCancelar 300 leaves 700, and the movement's
            // Monto drops by 300.
            if (montoCancelar < pagoACuenta.Monto)
            {
                pagoACuenta.Monto -= montoCancelar;

                dalServices.UpdatePagoACuentaCliente(td, pagoACuenta);

                movPorComp.Monto -= montoCancelar;

                dalServices.UpdateMovimientoPorComprobante(td, movPorComp);
            }
            else if (montoCancelar == pagoACuenta.Monto)
            {
                // Exact cancellation removes the prepayment and its movement instead of leaving
                // rows with a zero amount.
                dalServices.DeletePagoACuentaCliente(td, pagoACuenta.Id);

                dalServices.DeleteMovimientoPorComprobante(td, movPorComp);
            }
            else
            {
                // Cancelling more than the prepayment holds is refused before the comprobante or
                // the on-account balance is touched.
                throw new ApplicationException("El monto a cancelar supera el monto del pago a cuenta");
            }

            // Runs for both the partial and the exact case. The amount is negated so the
            // comprobante's balance goes down by what was cancelled.
            ApplySaldoToComprobante(td, comprobante, -montoCancelar, movPorComp.TipoReferenciado);

            // The cancelled amount moves to the customer's on-account balance for that currency,
            // read within the same transaction.
            SaldoACuentaCliente saldo = dalServices.GetSaldoACuentaCliente(td, idCliente, moneda);

            // When this customer has no balance row for the currency, one is created holding just
            // the cancelled amount.
            if (saldo == null)
            {
                saldo = new SaldoACuentaCliente
                {
                    IdCliente = idCliente,
                    Moneda = moneda,
                    Saldo = montoCancelar
                };

                dalServices.InsertSaldoACuentaCliente(td, saldo);
            }
            else
            {
                // An existing balance grows by the cancelled amount, e.g. 200 plus 300 gives 500.
                saldo.Saldo += montoCancelar;

                dalServices.UpdateSaldoACuentaCliente(td, saldo);
            }

            // The commit is reached only after every step above has run, so a self-owned
            // transaction applies all the updates together.
            if(!transactionIsExternal)
            {
                td.Transaction.Commit();
                td.Transaction.Dispose();
            }
        }

        /// <summary>
        /// Busca retenciones/percepciones
        /// </summary>
        public List<RetencionPercepcion> BuscarRetencionesPercepciones(string pattern)
        {
            // Read-only lookup by pattern. The descriptor opened with false is never committed;
            // the using block disposes it.
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.BuscarRetencionesPercepciones(td, pattern);
            }
        }

        #region Exportacion XML

        /// <summary>
        /// Crea, si no existían, las exportaciones xml del período indicado para los tipos de las exportaciones planificadas.
        /// </summary>
        private void SetupExportacionXmlPlanificadasForRange(int idEmpresa, DateTime fechaInicio, DateTime fechaFin, List<ExportacionXmlPlanificada> exportacionesPlanificadas)
        {
            // ORs every planned export's Tipo into one flag value, starting from None, so a single
            // DAL call covers all the types. An empty list leaves the value at None.
            var tipo = exportacionesPlanificadas.Aggregate(TipoExportacionXml.None,
                (current, exp) => current | exp.Tipo);

            // Commits one transaction per range. The DAL creates only the exports that do not
            // exist yet for that period and type set.
            using (var td = dalServices.GetTransactionDescriptor())
            {
                dalServices.SetupExportacionXmlIfNotExists(td, idEmpresa, fechaInicio, fechaFin, tipo);
                td.Transaction.Commit();
            }
        }

        /// <summary>
        /// Returns the export the DAL picks for generation. id is passed through unchanged, null
        /// included, and nothing is committed.
        /// </summary>
        public ExportacionXml GetExportacionAGenerar(int? id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetExportacionAGenerar(td, id);
            }
        }

        public void SetupExportacionXmlIfNecesary(int idEmpresa, DateTime fecha)
        {
            // Only the list that GetByEmpresa returns for true is considered. A null list ends the
            // method with nothing set up.
            var exportacionesPlanificadas = ExportacionXmlPlanificada.GetByEmpresa(idEmpresa, true);
            if (exportacionesPlanificadas == null)
                return;

            // Daily exports are due every day and use fecha as both start and end of the range.
            var exportacionesDiarias = exportacionesPlanificadas.Where(e => e.Periodicidad == PeriodicidadExportacionXml.Diario).ToList();
            if (exportacionesDiarias.Count > 0)
                SetupExportacionXmlPlanificadasForRange(idEmpresa, fecha, fecha, exportacionesDiarias);

            // Weekly exports are set up only when fecha is a Sunday. They cover the seven days
            // ending on it, from fecha minus six days through fecha.
            if (fecha.DayOfWeek == DayOfWeek.Sunday)
            {
                var exportacionesSemanales =
                    exportacionesPlanificadas.Where(e => e.Periodicidad == PeriodicidadExportacionXml.Semanal).ToList();
                if (exportacionesSemanales.Count > 0)
                    SetupExportacionXmlPlanificadasForRange(idEmpresa, fecha.AddDays(-6), fecha, exportacionesSemanales);
            }

            // Finds the last day of the month by taking the 1st, adding one month and stepping
            // back one day. In a 30-day month only day 30 matches; in a 31-day month only day 31.
            if (fecha.Day == new DateTime(fecha.Year, fecha.Month, 1).AddMonths(1).AddDays(-1).Day)
            {
                var exportacionesMensuales =
                    exportacionesPlanificadas.Where(e => e.Periodicidad == PeriodicidadExportacionXml.Mensual).ToList();
                // The monthly range runs from the 1st of fecha's month, at midnight, to fecha.
                // Each periodicity is committed in its own transaction, separately from the
                // others.
                if (exportacionesMensuales.Count > 0)
                    SetupExportacionXmlPlanificadasForRange(idEmpresa, new DateTime(fecha.Year, fecha.Month, 1), fecha,
                        exportacionesMensuales);
            }
        }

        /// <summary>
        /// Obtiene la lista de exportaciones xml planificadas a partir de una empresa
        /// </summary>
        /// <param name="idEmpresa">Identificador de la empresa</param>
        /// <param name="habilitada">Si es true, trae solo las habilitadas. Si es false, trae solo las inhabilitadas, y si es null, trae las habilitadas e inhabilitadas.</param>
        public List<ExportacionXmlPlanificada> GetExportacionesPlanificadasByEmpresa(int idEmpresa, bool? habilitada)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetExportacionesPlanificadasByEmpresa(td, idEmpresa, habilitada);
            }
        }

        /// <summary>
        /// Habilita o deshabilita una exportación xml planificada
        /// </summary>
        /// <param name="idEmpresa">Identificador de la empresa</param>
        /// <param name="tipo">Tipo de exportación</param>
        /// <param name="periodicidad">Periodicidad de la exportación</param>
        /// <param name="habilitada">true para habilitar y false para deshabilitar</param>
        public void HabilitarDeshabilitarExportacionXmlPlanificada(int idEmpresa, TipoExportacionXml tipo, PeriodicidadExportacionXml periodicidad, bool habilitada)
        {
            using (var td = dalServices.GetTransactionDescriptor())
            {
                // The planned export is picked by company, type and periodicity together. The flag
                // change lasts only through the commit that follows.
                dalServices.HabilitarDeshabilitarExportacionXmlPlanificada(td, idEmpresa, tipo, periodicidad, habilitada);
                td.Transaction.Commit();
            }
        }

        /// <summary>
        /// Genera una exportacion xml (lo que hace es estado: Pendiente)
        /// </summary>
        /// <param name="idEmpresa">Identificador de la empresa</param>
        /// <param name="fechaFrom">Desde tal fecha</param>
        /// <param name="fechaTo">Hasta tal fecha</param>
        /// <param name="tipo">Tipo de exportacion que se va a generar</param>
        public void GenerarExportacionXml(int idEmpresa, DateTime fechaFrom, DateTime fechaTo, TipoExportacionXml tipo)
        {
            using (var td = dalServices.GetTransactionDescriptor())
            {
                // The DAL records the export for the range and type, and it persists only through
                // the commit on the next line.
                dalServices.GenerarExportacionXml(td, idEmpresa, fechaFrom, fechaTo, tipo);
                td.Transaction.Commit();
            }
        }

        /// <summary>
        /// Obtiene la exportación xml a través del id
        /// </summary>
        /// <param name="id">Identificador de la exportación</param>
        public ExportacionXml GetExportacionXmlById(int id)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetExportacionXmlById(td, id);
            }
        }

        /// <summary>
        /// Obtiene la primera página de las exportaciones xml
        /// </summary>
        public List<ExportacionXml> GetExportacionesXmlWithFilterFirst(ExportacionXmlFilter filter, int pageSize, out int totalRows)
        {
            // First-page query. Besides up to pageSize rows, it reports through totalRows how many
            // exports match the filter.
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return
                    dalServices.GetExportacionesXmlWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }

        /// <summary>
        /// Obtiene la enésima página de las exportaciones xml filtradas de acuerdo a los argumentos indicados
        /// </summary>
        public List<ExportacionXml> GetExportacionesXmlWithFilterPage(ExportacionXmlFilter filter, int pageSize, int pageNumber)
        {
            // Later pages reuse the same filter and pageSize together with pageNumber. Unlike the
            // first page, no total is returned.
            using (var td = dalServices.GetTransactionDescriptor(false))
                return
                    dalServices.GetExportacionesXmlWithFilterPage(td, filter, pageSize, pageNumber);
        }

        #endregion

        #region Exportacion Excel de Emitidos

        /// <summary>
        /// Carga la configuracion de la exportación excel de emitidos en memory
        /// </summary>
        public ExportacionMemory CargarConfiguracionExportacionMemory(int idEmpresa)
        {
            // Returns the stored configuration for the company. ExportarMemory uses the same DAL
            // call and refuses to run when it yields null.
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.CargarConfiguracionExportacionMemory(td, idEmpresa);
            }
        }

        /// <summary>
        /// Guarda o actualiza la configuracion de la exportación excel de emitidos en memory
        /// </summary>
        public void GuardarConfiguracionExportacionMemory(ExportacionMemory exportacion)
        {
            using (var td = dalServices.GetTransactionDescriptor())
            {
                // The DAL call covers both a new configuration and an existing one. The change
                // lasts only through the commit.
                dalServices.GuardarConfiguracionExportacionMemory(td, exportacion);
                td.Transaction.Commit();
            }
        }

        /// <summary>
        /// Realiza la exportacion memory del filtro indicado en el formato indicado
        /// </summary>
        public ResultadoExportacion ExportarMemory(ParametrosExportacion parametros, CfeEmitidoFilter filter, bool exportarCobranzas, TipoExportacionContable tipo)
        {
            Usuario usuario = GetSessionUser();
            using (var td = dalServices.GetTransactionDescriptor(false))
            {
                // The company's configuration is required and is loaded before any CFE is queried,
                // so a missing one fails before any work is done.
                ExportacionMemory config = dalServices.CargarConfiguracionExportacionMemory(td, filter.IdEmpresa);

                if (config == null)
                    throw new ApplicationException("La configuración de exportación memory en xls no ha sido indicada");

                int totalRows = 0;
                List<CfeEmitido> cfes = null;

                // Clears the sort order on the caller's own filter object before querying. The
                // cleared value stays on that object after the call.
                filter.Order = null;
                // Chooses the DAL query by the exact runtime type name, so inheritance plays no
                // part. int.MaxValue as page size puts every matching CFE into the first page. A
                // filter type whose name is not listed leaves cfes null.
                switch (filter.GetType().Name)
                {
                    case "CfeEmitidoFilterByFechaComprobante":
                        cfes = dalServices.GetCfeEmitidoWithFilterByFechaComprobanteFirst(td, (CfeEmitidoFilterByFechaComprobante)filter, int.MaxValue, out totalRows);
                        break;
                    case "CfeEmitidoFilterBySignDate":
                        cfes = dalServices.GetCfeEmitidoWithFilterBySignDateFirst(td, (CfeEmitidoFilterBySignDate)filter, int.MaxValue, out totalRows);
                        break;
                    case "CfeEmitidoFilterByNumber":
                        cfes = dalServices.GetCfeEmitidoWithFilterByNumberFirst(td, (CfeEmitidoFilterByNumber)filter, int.MaxValue, out totalRows);
                        break;
                    case "CfeEmitidoFilterByUuid":
                        cfes = dalServices.GetCfeEmitidoWithFilterByUuidFirst(td, (CfeEmitidoFilterByUuid)filter, int.MaxValue, out totalRows);
                        break;
                    case "CfeEmitidoFilterByReceptor":
                        cfes = dalServices.GetCfeEmitidoWithFilterByReceptorFirst(td, (CfeEmitidoFilterByReceptor)filter, int.MaxValue, out totalRows);
                        break;
                    case "CfeEmitidoFilterPendientes":
                        cfes = dalServices.GetCfeEmitidosPendientesWithFilterFirst(td, (CfeEmitidoFilterPendientes)filter, int.MaxValue, out totalRows);
                        break;
                    case "CfeEmitidoFilterByTerminal":
                        cfes = dalServices.GetCfeEmitidoWithFilterByTerminalFirst(td, (CfeEmitidoFilterByTerminal)filter, int.MaxValue, out totalRows);
                        break;
                    case "CfeEmitidoFilterByMandante":
                        cfes = dalServices.GetCfeEmitidoWithFilterByMandanteFirst(td, (CfeEmitidoFilterByMandante)filter, int.MaxValue, out totalRows);
                        break;
                    case "CfeEmitidoFilterByModalidadDeVenta":
                        cfes = dalServices.GetCfeEmitidoWithFilterByModalidadDeVentaFirst(td, (CfeEmitidoFilterByModalidadDeVenta)filter, int.MaxValue, out totalRows);
                        break;
                }

                // Contpaq output is delimited text. WriteAccountingEntries writes into the writer
                // from CreateFlatExportResult using the field separator from parametros, and the
                // reported count is the query's totalRows.
                if (tipo == TipoExportacionContable.Contpaq)
                {
                    TextWriter tw;
                    var result = CreateFlatExportResult(parametros, null, out tw);
                    WriteAccountingEntries(cfes, config, tw, parametros.SeparadorCampos, exportarCobranzas);
                    SetExportedRecordCount(result as ResultadoExportacionFinalizada, totalRows);
                    return result;
                }
                // Any other type builds a DataTable from the CFEs and the configuration, then
                // renders it to a spreadsheet file.
                var tabla = BuildExportTable(cfes, config, exportarCobranzas);
                // A GUID suffix gives each call its own file name in the configured export
                // directory, so concurrent exports do not write to the same file.
                var outputFile = UcfeInfo.Settings.ExportExcelDirectory + "xlsEmitidos" + Guid.NewGuid().ToString();
                // Fifteen column widths, passed as the width list of the single table.
                var widths = new List<int>
                {
                    100, 100, 100, 300, 100, 100, 100, 100, 120, 100, 120, 100, 100, 100, 100
                };
                // One workbook holding one table, with the widths list parallel to the tables
                // list.
                var tables = new List<List<DataTable>> { new List<DataTable> { tabla } };
                var widthsByTable = new List<List<int>> { widths };
                ReportGenerator.GenerarExportacionExcelXL(tables, outputFile, widthsByTable, null, null, null, false,
                    false, false, null, false, false, false);
                var resultadoExcel = new ResultadoExportacionComprimidaExcel();
                // The file is read back whole, Base64-encoded and zlib-compressed into Datos. The
                // temporary file is deleted once its bytes are captured.
                resultadoExcel.Datos = ZlibUtils.ZlibCodecCompress(Convert.ToBase64String(File.ReadAllBytes(outputFile)));
                resultadoExcel.CntRegistrosExportados = totalRows;
                resultadoExcel.ExportacionExitosa = true;
                File.Delete(outputFile);
                return resultadoExcel;
            }
        }

        #endregion

        /// <summary>
        /// Suma los montos de las retenciones/percepciones con código 2181416 del comprobante
        /// </summary>
        /// <param name="comprobante">Comprobante emitido o recibido</param>
        /// <param name="tRetPercepN">Retenciones/percepciones de facturas y tickets leídas del xml</param>
        /// <param name="tRetResN">Retenciones/percepciones de resguardos leídas del xml</param>
        /// <returns>Monto total de las retenciones/percepciones con ese código</returns>
        private decimal SumRetencionesPercepciones(CfeBase comprobante, ref TotalesRetencPercep[] tRetPercepN, ref Totales_ResgRetencPercep[] tRetResN)
        {
            // Stays 0 when the comprobante has no positive retained total and no positive fiscal
            // credits; in that case the XML is never loaded.
            decimal montoRetencPercep = 0;

            if ((comprobante.TotalMontoRetenido.HasValue && comprobante.TotalMontoRetenido.Value > 0) ||
                (comprobante.TotalCreditosFiscales.HasValue && comprobante.TotalCreditosFiscales.Value > 0))
            {
                // Reloads the comprobante by Id, as emitted or as received, to get its stored Xml.
                CfeBase cfeBase = null;
                if (comprobante is CfeEmitido)
                {
                    cfeBase = CfeEmitido.Get(
                            comprobante.Id,
                            false,
                            true,
                            false,
                            false);
                }
                else if (comprobante is CfeRecibido)
                {
                    cfeBase = CfeRecibido.Get(
                            comprobante.Id,
                            false,
                            true,
                            false);
                }

                // The serializer is built for CFE and its result is cast to CFEDefType. Item holds
                // the concrete document, and only invoice, ticket and resguardo documents have
                // their withholdings read.
                var inSerializer = new XmlSerializer(typeof(CFE));
                var xml = (CFEDefType)Deserializar(cfeBase.Xml, inSerializer);
                var cfeDef = xml.Item;

                // Invoice and ticket arrays go to tRetPercepN and resguardo arrays to tRetResN.
                // Because both are ref parameters, the caller receives whichever array was read.
                // Any other document type leaves both arrays as the caller passed them.
                if (cfeDef is CFEDefTypeEFact)
                    tRetPercepN = ((CFEDefTypeEFact)cfeDef).Encabezado.Totales.RetencPercep;
                else if (cfeDef is CFEDefTypeETck)
                    tRetPercepN = ((CFEDefTypeETck)cfeDef).Encabezado.Totales.RetencPercep;
                else if (cfeDef is CFEDefTypeEResg)
                    tRetResN = ((CFEDefTypeEResg)cfeDef).Encabezado.Totales.RetencPercep;

                if (tRetPercepN != null)
                {
                    foreach (var tRetPercepNacional in tRetPercepN)
                    {
                        int numRetencionPercepcion;
                        // A code may carry a (-) or (+) marker, so both are removed and the rest
                        // trimmed. Example: "(-)2181416 " becomes 2181416 and its ValRetPerc is
                        // added. A code that fails to parse yields 0 and is skipped.
                        int.TryParse(tRetPercepNacional.CodRet.Replace("(-)", "").Replace("(+)", "").Trim(),
                            out numRetencionPercepcion);

                        if (numRetencionPercepcion == 2181416)
                            montoRetencPercep += tRetPercepNacional.ValRetPerc;
                    }
                }

                if (tRetResN != null)
                {
                    foreach (var tRetPercepNacional in tRetResN)
                    {
                        int numRetencionPercepcion;
                        // Same parsing and matching applied to resguardo withholdings. Both loops
                        // add to the one total.
                        int.TryParse(tRetPercepNacional.CodRet.Replace("(-)", "").Replace("(+)", "").Trim(),
                            out numRetencionPercepcion);

                        if (numRetencionPercepcion == 2181416)
                            montoRetencPercep += tRetPercepNacional.ValRetPerc;
                    }
                }
            }
            return montoRetencPercep;
        }
    }
}
