/*
 * Reconciles CAE number ranges with the used and annulled intervals that a stored report's XML
 * definition lists for each CFE type, and labels the resulting subranges with emission points.
 * ValidateUsedRanges loads the report for an empresa and date and cuts each used interval out of
 * the free NumberRange lists of CaeRangeTracker entries, dropping trackers left with nothing.
 * ValidateReportRanges reads the same definition and records used and annulled intervals as
 * ordered SubRangoCae nodes on CaeSubRangeTracker entries. MergeRangeUsage adds the free ranges
 * still held by CaeRangeTracker entries as Nuevo subranges on the sub-tracker with the same CAE
 * Id. AssignEmissionPoints describes each subrange by the Caja, Sucursal or Empresa ranges it
 * overlaps. Every method changes the lists and linked lists it is passed in place, and problems
 * are reported through the caller's StringBuilder log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Core;

namespace Reports
{
    /// <summary>
    /// Has only static members and no fields, so each call works solely on the trackers, lists and
    /// log it is given, and nothing carries over between calls.
    /// </summary>
    internal class CaeRangeHelper
    {
        /// <summary>
        /// Returns false after logging one message when the report is missing, has no send file, is
        /// in the EnEsperaDeEnvio state, cannot be deserialized, or a tracker has a TipoCfe outside
        /// the switch; otherwise returns true. Trackers are trimmed one by one as the loop runs, so
        /// on a failure the earlier trackers stay trimmed and the final sweep of empty trackers
        /// does not run.
        /// </summary>
        internal static bool ValidateUsedRanges(List<CaeRangeTracker> lOrigen, Empresa empresa, DateTime reporte, StringBuilder log)
        {
            // The report is found by empresa.Id and the report date; every later step reads its
            // VersionReporte.Xml.
            var rep = BelreVex.Cfe.Common.Entities.Reporte.Get(empresa.Id, reporte);
            if (rep == null)
            {
                log.AppendLine(String.Format(Resources.Mensaje_NoPuedeRealizarProcesoRepXInexistente, reporte));
                return false;
            }
            // A report without a send file is refused before its XML is read.
            if (!rep.TieneArchivoEnvio)
            {
                log.AppendLine(String.Format(Resources.Mensaje_NoPuedeRealizarProcesoRepXSinArchivoDeEnvio, reporte));
                return false;
            }
            // Only EnEsperaDeEnvio is refused here, while ValidateReportRanges refuses a wider set
            // of states before it reads the same XML.
            if (rep.Estado == EstadoReporte.EnEsperaDeEnvio)
            {
                log.AppendLine(String.Format(Resources.Mensaje_NoPuedeRealizarProcesoRepXNONroEsperado, reporte, rep.Estado));
                return false;
            }

            // Any exception raised while reading or deserializing, including a null Xml string
            // passed to StringReader, is caught below, logged with its message, and ends the
            // method with false.
            var serReport = new XmlSerializer(typeof(BelreVex.Cfe.Common.Xml.Types.ReporteDefType));
            BelreVex.Cfe.Common.Xml.Types.ReporteDefType reportevd;

            try
            {
                using (var tr = new System.IO.StringReader(rep.VersionReporte.Xml))
                {
                    reportevd = (ReporteDefType)serReport.Deserialize(tr);
                }
            }
            catch (Exception e)
            {
                log.AppendLine(String.Format(Resources.Mensaje_NoPuedeRealizarProcesoRepXErrorAlDeserializarDefini, reporte, e.Message));
                return false;
            }

            // Each tracker is matched to the summary section for its TipoCfe. A section is used
            // only when it exists, its TipoComp is FirmaDigital and it lists used intervals;
            // otherwise the tracker is left unchanged and the loop moves on. A false result from
            // the consumer ends the whole validation at once.
            foreach (CaeRangeTracker archivoCae in lOrigen)
            {
                switch (archivoCae.SourceCae.TipoCfe)
                {
                    // An eTicket tracker is consumed against the Rsmn_Tck section; every other
                    // case repeats this shape with its own section and its own TipoComp enum.
                    case CfeTypes.eTicket:
                        if (reportevd.Rsmn_Tck != null &&
                            reportevd.Rsmn_Tck.TipoComp == ReporteDefTypeRsmn_TckTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Tck.RsmnData?.RngDocsUtil != null &&
                            !ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Tck.RsmnData.RngDocsUtil, log, reporte))
                            return false;
                        break;

                    // Credit and debit notes have separate sections, so an eTicket_NC tracker is
                    // only affected by Rsmn_Tck_Nota_Credito and never by the plain ticket
                    // intervals.
                    case CfeTypes.eTicket_NC:
                        if (reportevd.Rsmn_Tck_Nota_Credito != null &&
                            reportevd.Rsmn_Tck_Nota_Credito.TipoComp == ReporteDefTypeRsmn_Tck_Nota_CreditoTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Tck_Nota_Credito.RsmnData?.RngDocsUtil != null &&
                            !ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Tck_Nota_Credito.RsmnData.RngDocsUtil, log, reporte))
                            return false;
                        break;

                    case CfeTypes.eTicket_ND:
                        if (reportevd.Rsmn_Tck_Nota_Debito != null &&
                            reportevd.Rsmn_Tck_Nota_Debito.TipoComp == ReporteDefTypeRsmn_Tck_Nota_DebitoTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Tck_Nota_Debito.RsmnData?.RngDocsUtil != null &&
                            !ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Tck_Nota_Debito.RsmnData.RngDocsUtil, log, reporte))
                            return false;
                        break;

                    case CfeTypes.eFactura:
                        if (reportevd.Rsmn_Fac != null &&
                            reportevd.Rsmn_Fac.TipoComp == ReporteDefTypeRsmn_FacTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Fac.RsmnData?.RngDocsUtil != null &&
                            !ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Fac.RsmnData.RngDocsUtil, log, reporte))
                            return false;
                        break;

                    case CfeTypes.eFactura_NC:
                        if (reportevd.Rsmn_Fac_Nota_Credito != null &&
                            reportevd.Rsmn_Fac_Nota_Credito.TipoComp == ReporteDefTypeRsmn_Fac_Nota_CreditoTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Fac_Nota_Credito.RsmnData?.RngDocsUtil != null &&
                            !ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Fac_Nota_Credito.RsmnData.RngDocsUtil, log, reporte))
                            return false;
                        break;

                    case CfeTypes.eFactura_ND:
                        if (reportevd.Rsmn_Fac_Nota_Debito != null &&
                            reportevd.Rsmn_Fac_Nota_Debito.TipoComp == ReporteDefTypeRsmn_Fac_Nota_DebitoTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Fac_Nota_Debito.RsmnData?.RngDocsUtil != null &&
                            !ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Fac_Nota_Debito.RsmnData.RngDocsUtil, log, reporte))
                            return false;
                        break;

                    case CfeTypes.eRemito:
                        if (reportevd.Rsmn_Rem != null &&
                            reportevd.Rsmn_Rem.TipoComp == ReporteDefTypeRsmn_RemTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Rem.RsmnData?.RngDocsUtil != null &&
                            !ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Rem.RsmnData.RngDocsUtil, log, reporte))
                            return false;
                        break;

                    case CfeTypes.eResguardo:
                        if (reportevd.Rsmn_Resg != null &&
                            reportevd.Rsmn_Resg.TipoComp == ReporteDefTypeRsmn_ResgTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Resg.RsmnData?.RngDocsUtil != null &&
                            !ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Resg.RsmnData.RngDocsUtil, log, reporte))
                            return false;
                        break;

                    case CfeTypes.eFacturaExportacion:
                        if (reportevd.Rsmn_Fac_Exp != null &&
                            reportevd.Rsmn_Fac_Exp.TipoComp == ReporteDefTypeRsmn_Fac_ExpTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Fac_Exp.RsmnData?.RngDocsUtil != null &&
                            !ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Fac_Exp.RsmnData.RngDocsUtil, log, reporte))
                            return false;
                        break;

                    case CfeTypes.eFacturaExportacion_NC:
                        if (reportevd.Rsmn_Fac_Exp_Nota_Credito != null &&
                            reportevd.Rsmn_Fac_Exp_Nota_Credito.TipoComp == ReporteDefTypeRsmn_Fac_Exp_Nota_CreditoTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Fac_Exp_Nota_Credito.RsmnData?.RngDocsUtil != null &&
                            !ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Fac_Exp_Nota_Credito.RsmnData.RngDocsUtil, log, reporte))
                            return false;
                        break;

                    case CfeTypes.eFacturaExportacion_ND:
                        if (reportevd.Rsmn_Fac_Exp_Nota_Debito != null &&
                            reportevd.Rsmn_Fac_Exp_Nota_Debito.TipoComp == ReporteDefTypeRsmn_Fac_Exp_Nota_DebitoTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Fac_Exp_Nota_Debito.RsmnData?.RngDocsUtil != null &&
                            !ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Fac_Exp_Nota_Debito.RsmnData.RngDocsUtil, log, reporte))
                            return false;
                        break;

                    case CfeTypes.eRemitoExportacion:
                        if (reportevd.Rsmn_Rem_Exp != null &&
                            reportevd.Rsmn_Rem_Exp.TipoComp == ReporteDefTypeRsmn_Rem_ExpTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Rem_Exp.RsmnData?.RngDocsUtil != null &&
                            !ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Rem_Exp.RsmnData.RngDocsUtil, log, reporte))
                            return false;
                        break;

                    // The CtaAj types read sections of their own, so a report that fills only
                    // Rsmn_Tck leaves eTicket_CtaAj trackers unchanged.
                    case CfeTypes.eTicket_CtaAj:
                        if (reportevd.Rsmn_Tck_CtaAj != null &&
                            reportevd.Rsmn_Tck_CtaAj.TipoComp == ReporteDefTypeRsmn_Tck_CtaAjTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Tck_CtaAj.RsmnData?.RngDocsUtil != null &&
                            !ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Tck_CtaAj.RsmnData.RngDocsUtil, log, reporte))
                            return false;
                        break;

                    case CfeTypes.eTicket_NC_CtaAj:
                        if (reportevd.Rsmn_Tck_Nota_Credito_CtaAj != null &&
                            reportevd.Rsmn_Tck_Nota_Credito_CtaAj.TipoComp == ReporteDefTypeRsmn_Tck_Nota_Credito_CtaAjTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Tck_Nota_Credito_CtaAj.RsmnData?.RngDocsUtil != null &&
                            !ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Tck_Nota_Credito_CtaAj.RsmnData.RngDocsUtil, log, reporte))
                            return false;
                        break;

                    case CfeTypes.eTicket_ND_CtaAj:
                        if (reportevd.Rsmn_Tck_Nota_Debito_CtaAj != null &&
                            reportevd.Rsmn_Tck_Nota_Debito_CtaAj.TipoComp == ReporteDefTypeRsmn_Tck_Nota_Debito_CtaAjTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Tck_Nota_Debito_CtaAj.RsmnData?.RngDocsUtil != null &&
                            !ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Tck_Nota_Debito_CtaAj.RsmnData.RngDocsUtil, log, reporte))
                            return false;
                        break;

                    case CfeTypes.eFactura_CtaAj:
                        if (reportevd.Rsmn_Fac_CtaAj != null &&
                            reportevd.Rsmn_Fac_CtaAj.TipoComp == ReporteDefTypeRsmn_Fac_CtaAjTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Fac_CtaAj.RsmnData?.RngDocsUtil != null &&
                            !ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Fac_CtaAj.RsmnData.RngDocsUtil, log, reporte))
                            return false;
                        break;

                    case CfeTypes.eFactura_NC_CtaAj:
                        if (reportevd.Rsmn_Fac_Nota_Credito_CtaAj != null &&
                            reportevd.Rsmn_Fac_Nota_Credito_CtaAj.TipoComp == ReporteDefTypeRsmn_Fac_Nota_Credito_CtaAjTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Fac_Nota_Credito_CtaAj.RsmnData?.RngDocsUtil != null &&
                            !ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Fac_Nota_Credito_CtaAj.RsmnData.RngDocsUtil, log, reporte))
                            return false;
                        break;

                    case CfeTypes.eFactura_ND_CtaAj:
                        if (reportevd.Rsmn_Fac_Nota_Debito_CtaAj != null &&
                            reportevd.Rsmn_Fac_Nota_Debito_CtaAj.TipoComp == ReporteDefTypeRsmn_Fac_Nota_Debito_CtaAjTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Fac_Nota_Debito_CtaAj.RsmnData?.RngDocsUtil != null &&
                            !ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Fac_Nota_Debito_CtaAj.RsmnData.RngDocsUtil, log, reporte))
                            return false;
                        break;

                    case CfeTypes.eBoleta:
                        if (reportevd.Rsmn_Bol != null &&
                            reportevd.Rsmn_Bol.TipoComp == ReporteDefTypeRsmn_BolTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Bol.RsmnData?.RngDocsUtil != null &&
                            !ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Bol.RsmnData.RngDocsUtil, log, reporte))
                            return false;
                        break;

                    case CfeTypes.eBoleta_NC:
                        if (reportevd.Rsmn_Bol_Nota_Credito != null &&
                            reportevd.Rsmn_Bol_Nota_Credito.TipoComp == ReporteDefTypeRsmn_Bol_Nota_CreditoTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Bol_Nota_Credito.RsmnData?.RngDocsUtil != null &&
                            !ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Bol_Nota_Credito.RsmnData.RngDocsUtil, log, reporte))
                            return false;
                        break;

                    case CfeTypes.eBoleta_ND:
                        if (reportevd.Rsmn_Bol_Nota_Debito != null &&
                            reportevd.Rsmn_Bol_Nota_Debito.TipoComp == ReporteDefTypeRsmn_Bol_Nota_DebitoTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Bol_Nota_Debito.RsmnData?.RngDocsUtil != null &&
                            !ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Bol_Nota_Debito.RsmnData.RngDocsUtil, log, reporte))
                            return false;
                        break;

                    // A TipoCfe not listed above is logged with the report date and the type, and
                    // ends the method with false even when earlier trackers were already trimmed.
                    default:
                        log.AppendLine(String.Format(Resources.Mensaje_NoPuedeRealizarProcesoRepXTipoCfeNoPrevisto, reporte, archivoCae.SourceCae.TipoCfe));
                        return false;
                }
            }

            // Trackers whose free ranges are all used are taken out of lOrigen one per pass. The
            // foreach is left right after each Remove and started again, because continuing to
            // enumerate a List after changing it throws InvalidOperationException.
            bool borrar;
            do
            {
                borrar = false;
                foreach (CaeRangeTracker origen in lOrigen)
                {
                    if (origen.Ranges.Count == 0)
                    {
                        lOrigen.Remove(origen);
                        borrar = true;
                        break;
                    }
                }
            } while (borrar);

            return true;
        }

        /// <summary>
        /// Removes the numbers of each used interval of the tracker's serie from its free
        /// NumberRange nodes, in place. For each interval only the first node that matches one of
        /// four cases is changed: exact match, interval inside the node, interval starting inside
        /// the node, or interval ending inside the node. The last two cases then walk forward or
        /// backward to trim or delete the neighbouring nodes the interval covers. A node the
        /// interval neither starts nor ends in is left unchanged.
        /// </summary>
        private static bool ConsumirOrigenCfeTipoTransaccionNuevoDocumentoUtilizado(CaeRangeTracker fichaCaeOrigen, RngDocsUtilRDU_Item[] utilizados, StringBuilder log, DateTime reporte)
        {
            // No used intervals, or a tracker with no free ranges left, means there is nothing to
            // remove.
            if (utilizados == null || utilizados.Length == 0) return true;
            if (fichaCaeOrigen.Ranges.Count == 0) return true;

            foreach (RngDocsUtilRDU_Item util in utilizados)
            {
                // The serie comparison ignores letter case, so "a" and "A" match; intervals of
                // other series are skipped without any log entry.
                if (util.Serie.ToUpper() != fichaCaeOrigen.SourceCae.Serie.ToUpper())
                    continue;

                int desde, hasta;
                // NroDesde and NroHasta are text in the XML; an empty, non-numeric or out-of-Int32
                // value logs the interval with the report date and skips it without failing the
                // method.
                if (!int.TryParse(util.NroDesde, out desde) || !int.TryParse(util.NroHasta, out hasta))
                {
                    log.AppendLine(String.Format(Resources.Mensaje_AjustarOrigenCfeDisponibilidadRepXIntervaloAUsarDe, util.NroDesde, util.NroHasta, reporte));
                    continue;
                }

                for (LinkedListNode<NumberRange> origen = fichaCaeOrigen.Ranges.First; origen != null; origen = origen.Next)
                {
                    //borrar rango completo
                    if (origen.Value.FromNumber == desde &&
                        hasta == origen.Value.ToNumber)
                    {
                        // The interval equals the node exactly, so the whole node is dropped.
                        fichaCaeOrigen.Ranges.Remove(origen);
                        break;
                    }
                    //izquierda completo
                    if (origen.Value.FromNumber <= desde && !(hasta > origen.Value.ToNumber))
                    {
                        // Reached when the interval lies inside the node. A shared start moves the
                        // start past hasta and a shared end pulls the end before desde; with node
                        // 1..100, used 1..20 leaves 21..100 and used 80..100 leaves 1..79.
                        if (origen.Value.FromNumber == desde)
                            origen.Value.FromNumber = hasta + 1;
                        else if (origen.Value.ToNumber == hasta)
                            origen.Value.ToNumber = desde - 1;
                        else
                        {
                            // With nothing shared the node is split in two around the interval:
                            // node 1..100 with used 10..20 becomes 1..9 followed by a new node
                            // 21..100.
                            LinkedListNode<NumberRange> rem = fichaCaeOrigen.Ranges.AddAfter(origen, new NumberRange() { FromNumber = hasta + 1, ToNumber = origen.Value.ToNumber });
                            origen.Value.ToNumber = desde - 1;
                        }
                        break;
                    }
                    //derecha completo()
                    if (origen.Value.FromNumber <= desde && !(desde > origen.Value.ToNumber))
                    {
                        // Reached when the interval starts inside this node and ends past it, so
                        // the node keeps only the numbers before desde and is removed when that
                        // leaves it empty, as with node 5..10 and desde 5.
                        origen.Value.ToNumber = desde - 1;

                        // The next node is taken before Remove, because a removed LinkedListNode
                        // no longer links to its neighbours.
                        if (origen.Value.ToNumber < origen.Value.FromNumber)
                        {
                            LinkedListNode<NumberRange> go = origen.Next;
                            fichaCaeOrigen.Ranges.Remove(origen);

                            origen = go;
                        }
                        else
                            origen = origen.Next;
                        // Walk forward: nodes ending before hasta are wholly used and are removed.
                        // The first node reaching hasta, when it overlaps the interval, is made to
                        // start at hasta + 1 and is removed if that empties it. With 1..10, 20..30
                        // and 40..50, used 5..45 leaves 1..4 and 46..50.
                        while(origen != null)
                        {
                            // Stopping at the first node that reaches hasta leaves the later nodes
                            // as they are, which matches the interval only when the list is in
                            // ascending order.
                            if (origen.Value.ToNumber < hasta)
                            {
                                LinkedListNode<NumberRange> go = origen.Next;
                                fichaCaeOrigen.Ranges.Remove(origen);

                                origen = go;
                            }
                            else
                            {
                                // A node that starts after hasta is outside the interval and is
                                // kept unchanged; only an overlapping node is cut.
                                if (origen.Value.FromNumber <= hasta)
                                    origen.Value.FromNumber = hasta + 1;
                                if (origen.Value.FromNumber > origen.Value.ToNumber)
                                    fichaCaeOrigen.Ranges.Remove(origen);
                                break;
                            }
                        }

                        break;
                    }
                    // Reached when the interval ends inside this node and starts before it. The
                    // node keeps only the numbers after hasta and is removed when that leaves it
                    // empty; with node 20..30 and used 15..30 the node goes away.
                    if (origen.Value.FromNumber <= hasta && !(hasta > origen.Value.ToNumber))
                    {
                        origen.Value.FromNumber = hasta + 1;

                        if (origen.Value.FromNumber > origen.Value.ToNumber)
                        {
                            // The previous node is taken before Remove, because the backward walk
                            // starts from it.
                            LinkedListNode<NumberRange> go = origen.Previous;
                            fichaCaeOrigen.Ranges.Remove(origen);

                            origen = go;
                        }
                        else
                            origen = origen.Previous;


                        // Walk backward: nodes starting after desde are wholly used and are
                        // removed. The first node starting at or before desde, when it overlaps the
                        // interval, is set to end at desde - 1, and is removed if that empties it.
                        while (origen != null)
                        {
                            // Nodes that start after desde lie wholly inside the interval, as long
                            // as the list is ascending, so they are deleted.
                            if (origen.Value.FromNumber > desde)
                            {
                                LinkedListNode<NumberRange> go = origen.Previous;
                                fichaCaeOrigen.Ranges.Remove(origen);

                                origen = go;
                            }
                            else
                            {
                                // A node ending before desde is outside the interval and stays
                                // unchanged.
                                if (origen.Value.ToNumber >= desde)
                                    origen.Value.ToNumber = desde - 1;
                                if (origen.Value.ToNumber < origen.Value.FromNumber)
                                    fichaCaeOrigen.Ranges.Remove(origen);
                                break;
                            }
                        }
                        // Each branch ends the node loop with break, so the reassignments of
                        // origen above never feed the loop's own origen.Next step.
                        break;
                    }
                    
                }
               
                //si esta vacio terminamos
                if (fichaCaeOrigen.Ranges.Count == 0)
                    return true;
            }
            // The result is true whenever the loop finishes; unreadable intervals only add log
            // lines.
            return true;
        }

        /// <summary>
        /// Records used and annulled intervals on each sub-tracker's SubRanges instead of cutting
        /// free ranges. The report lookup, the send-file check and the deserialization work as in
        /// ValidateUsedRanges, but more report states are refused. Returns false after logging for
        /// a refused state, an unreadable definition or an unlisted TipoCfe, and also when a
        /// recording helper returns false.
        /// </summary>
        internal static bool ValidateReportRanges(List<CaeSubRangeTracker> lOrigen, Empresa empresa, DateTime reporte, StringBuilder log)
        {
            var rep = BelreVex.Cfe.Common.Entities.Reporte.Get(empresa.Id, reporte);
            if (rep == null)
            {
                log.AppendLine(String.Format(Resources.Mensaje_NoPuedeRealizarProcesoRepXInexistente, reporte));
                return false;
            }
            if (!rep.TieneArchivoEnvio)
            {
                // The StringBuilder returned by AppendLine is stored in x and not used further.
                var x = log.AppendLine(String.Format(Resources.Mensaje_NoPuedeRealizarProcesoRepXSinArchivoDeEnvio, reporte));
                return false;
            }

            // Reports in EnEsperaDeEnvio, EnProceso, Error or Cancelado state are refused, and the
            // log entry names the state found.
            if (rep.Estado == EstadoReporte.EnEsperaDeEnvio ||
                rep.Estado == EstadoReporte.EnProceso ||
                rep.Estado == EstadoReporte.Error ||
                rep.Estado == EstadoReporte.Cancelado ||
                rep.Estado == EstadoReporte.Error)
            {
                log.AppendLine(String.Format(Resources.Mensaje_NoPuedeRealizarProcesoRepXNONroEsperado, reporte, rep.Estado));
                return false;
            }
            var serReport = new XmlSerializer(typeof(BelreVex.Cfe.Common.Xml.Types.ReporteDefType));
            BelreVex.Cfe.Common.Xml.Types.ReporteDefType reportevd;

            try
            {
                using (var tr = new System.IO.StringReader(rep.VersionReporte.Xml))
                {
                    reportevd = (ReporteDefType)serReport.Deserialize(tr);
                }
            }
            catch (Exception e)
            {
                log.AppendLine(String.Format(Resources.Mensaje_NoPuedeRealizarProcesoRepXErrorAlDeserializarDefini, reporte, e.Message));
                return false;
            }

            // cor starts true for each tracker, so a type whose section is absent, not
            // FirmaDigital or without RsmnData counts as success and leaves the tracker unchanged.
            foreach (CaeSubRangeTracker archivoCae in lOrigen)
            {
                bool cor = true;
                switch (archivoCae.SourceCae.TipoCfe)
                {
                    case CfeTypes.eTicket:
                        if (reportevd.Rsmn_Tck != null && 
                            reportevd.Rsmn_Tck.TipoComp == ReporteDefTypeRsmn_TckTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Tck.RsmnData != null)
                        {
                            // Used intervals are recorded before annulled ones, so an annulled
                            // interval can split or cut a used subrange added just before it.
                            if (reportevd.Rsmn_Tck.RsmnData.RngDocsUtil != null)
                                cor = RegistrarSubRangoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Tck.RsmnData.RngDocsUtil, log, reporte);
                            // The annulled call is the left operand of &&, so it always runs; a
                            // false from the used step is still kept by the "&& cor" part.
                            if (reportevd.Rsmn_Tck.RsmnData.RngDocsAnulados != null)
                                cor = ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(archivoCae, reportevd.Rsmn_Tck.RsmnData.RngDocsAnulados, log, reporte) && cor;
                        }
                        break;

                    case CfeTypes.eTicket_NC:
                        // The credit note ticket follows the same pattern, reading
                        // Rsmn_Tck_Nota_Credito for both its used and its annulled intervals.
                        if (reportevd.Rsmn_Tck_Nota_Credito != null && 
                            reportevd.Rsmn_Tck_Nota_Credito.TipoComp == ReporteDefTypeRsmn_Tck_Nota_CreditoTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Tck_Nota_Credito.RsmnData != null)
                        {
                            if (reportevd.Rsmn_Tck_Nota_Credito.RsmnData.RngDocsUtil != null)
                                cor = RegistrarSubRangoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Tck_Nota_Credito.RsmnData.RngDocsUtil, log, reporte);
                            if (reportevd.Rsmn_Tck_Nota_Credito.RsmnData.RngDocsAnulados != null)
                                cor = ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(archivoCae, reportevd.Rsmn_Tck_Nota_Credito.RsmnData.RngDocsAnulados, log, reporte) && cor;
                        }
                        break;

                    case CfeTypes.eTicket_ND:
                        if (reportevd.Rsmn_Tck_Nota_Debito != null && 
                            reportevd.Rsmn_Tck_Nota_Debito.TipoComp == ReporteDefTypeRsmn_Tck_Nota_DebitoTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Tck_Nota_Debito.RsmnData != null)
                        {
                            if (reportevd.Rsmn_Tck_Nota_Debito.RsmnData.RngDocsUtil != null)
                                cor = RegistrarSubRangoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Tck_Nota_Debito.RsmnData.RngDocsUtil, log, reporte);
                            if (reportevd.Rsmn_Tck_Nota_Debito.RsmnData.RngDocsAnulados != null)
                                cor = ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(archivoCae, reportevd.Rsmn_Tck_Nota_Debito.RsmnData.RngDocsAnulados, log, reporte) && cor;
                        }
                        break;

                    case CfeTypes.eFactura:
                        if (reportevd.Rsmn_Fac != null && 
                            reportevd.Rsmn_Fac.TipoComp == ReporteDefTypeRsmn_FacTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Fac.RsmnData != null)
                        {
                            if (reportevd.Rsmn_Fac.RsmnData.RngDocsUtil != null)
                                cor = RegistrarSubRangoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Fac.RsmnData.RngDocsUtil, log, reporte);
                            if (reportevd.Rsmn_Fac.RsmnData.RngDocsAnulados != null)
                                cor = ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(archivoCae, reportevd.Rsmn_Fac.RsmnData.RngDocsAnulados, log, reporte) && cor;
                        }
                        break;

                    case CfeTypes.eFactura_NC:
                        if (reportevd.Rsmn_Fac_Nota_Credito != null && 
                            reportevd.Rsmn_Fac_Nota_Credito.TipoComp == ReporteDefTypeRsmn_Fac_Nota_CreditoTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Fac_Nota_Credito.RsmnData != null)
                        {
                            if (reportevd.Rsmn_Fac_Nota_Credito.RsmnData.RngDocsUtil != null)
                                cor = RegistrarSubRangoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Fac_Nota_Credito.RsmnData.RngDocsUtil, log, reporte);
                            if (reportevd.Rsmn_Fac_Nota_Credito.RsmnData.RngDocsAnulados != null)
                                cor = ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(archivoCae, reportevd.Rsmn_Fac_Nota_Credito.RsmnData.RngDocsAnulados, log, reporte) && cor;
                        }
                        break;

                    case CfeTypes.eFactura_ND:
                        if (reportevd.Rsmn_Fac_Nota_Debito != null &&
                            reportevd.Rsmn_Fac_Nota_Debito.TipoComp == ReporteDefTypeRsmn_Fac_Nota_DebitoTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Fac_Nota_Debito.RsmnData != null)
                        {
                            if (reportevd.Rsmn_Fac_Nota_Debito.RsmnData.RngDocsUtil != null)
                                cor = RegistrarSubRangoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Fac_Nota_Debito.RsmnData.RngDocsUtil, log, reporte);
                            if (reportevd.Rsmn_Fac_Nota_Debito.RsmnData.RngDocsAnulados != null)
                                cor = ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(archivoCae, reportevd.Rsmn_Fac_Nota_Debito.RsmnData.RngDocsAnulados, log, reporte) && cor;
                        }
                        break;

                    case CfeTypes.eRemito:
                        // The remito types use the same test with the conditions on fewer lines;
                        // the order of the two recording calls is the same.
                        if (reportevd.Rsmn_Rem != null && reportevd.Rsmn_Rem.TipoComp == ReporteDefTypeRsmn_RemTipoComp.FirmaDigital && 
                            reportevd.Rsmn_Rem.RsmnData != null)
                        {
                            if (reportevd.Rsmn_Rem.RsmnData.RngDocsUtil != null)
                                cor = RegistrarSubRangoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Rem.RsmnData.RngDocsUtil, log, reporte);
                            if (reportevd.Rsmn_Rem.RsmnData.RngDocsAnulados != null)
                                cor = ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(archivoCae, reportevd.Rsmn_Rem.RsmnData.RngDocsAnulados, log, reporte) && cor;
                        } 
                        break;

                    case CfeTypes.eResguardo:
                        if (reportevd.Rsmn_Resg != null && reportevd.Rsmn_Resg.TipoComp == ReporteDefTypeRsmn_ResgTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Resg.RsmnData != null)
                        {
                            if (reportevd.Rsmn_Resg.RsmnData.RngDocsUtil != null)
                                cor = RegistrarSubRangoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Resg.RsmnData.RngDocsUtil, log, reporte);
                            if (reportevd.Rsmn_Resg.RsmnData.RngDocsAnulados != null)
                                cor = ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(archivoCae, reportevd.Rsmn_Resg.RsmnData.RngDocsAnulados, log, reporte) && cor;
                        }
                        break;

                    case CfeTypes.eFacturaExportacion:
                        if (reportevd.Rsmn_Fac_Exp != null && reportevd.Rsmn_Fac_Exp.TipoComp == ReporteDefTypeRsmn_Fac_ExpTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Fac_Exp.RsmnData != null)
                        {
                            if (reportevd.Rsmn_Fac_Exp.RsmnData.RngDocsUtil != null)
                                cor = RegistrarSubRangoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Fac_Exp.RsmnData.RngDocsUtil, log, reporte);
                            if (reportevd.Rsmn_Fac_Exp.RsmnData.RngDocsAnulados != null)
                                cor = ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(archivoCae, reportevd.Rsmn_Fac_Exp.RsmnData.RngDocsAnulados, log, reporte) && cor;
                        }
                        break;

                    case CfeTypes.eFacturaExportacion_NC:
                        if (reportevd.Rsmn_Fac_Exp_Nota_Credito != null && 
                            reportevd.Rsmn_Fac_Exp_Nota_Credito.TipoComp == ReporteDefTypeRsmn_Fac_Exp_Nota_CreditoTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Fac_Exp_Nota_Credito.RsmnData != null)
                        {
                            if (reportevd.Rsmn_Fac_Exp_Nota_Credito.RsmnData.RngDocsUtil != null)
                                cor = RegistrarSubRangoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Fac_Exp_Nota_Credito.RsmnData.RngDocsUtil, log, reporte);
                            if (reportevd.Rsmn_Fac_Exp_Nota_Credito.RsmnData.RngDocsAnulados != null)
                                cor = ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(archivoCae, reportevd.Rsmn_Fac_Exp_Nota_Credito.RsmnData.RngDocsAnulados, log, reporte) && cor;
                        }
                        break;

                    case CfeTypes.eFacturaExportacion_ND:
                        if (reportevd.Rsmn_Fac_Exp_Nota_Debito != null &&
                            reportevd.Rsmn_Fac_Exp_Nota_Debito.TipoComp == ReporteDefTypeRsmn_Fac_Exp_Nota_DebitoTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Fac_Exp_Nota_Debito.RsmnData != null)
                        {
                            if (reportevd.Rsmn_Fac_Exp_Nota_Debito.RsmnData.RngDocsUtil != null)
                                cor = RegistrarSubRangoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Fac_Exp_Nota_Debito.RsmnData.RngDocsUtil, log, reporte);
                            if (reportevd.Rsmn_Fac_Exp_Nota_Debito.RsmnData.RngDocsAnulados != null)
                                cor = ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(archivoCae, reportevd.Rsmn_Fac_Exp_Nota_Debito.RsmnData.RngDocsAnulados, log, reporte) && cor;
                        }
                        break;

                    case CfeTypes.eRemitoExportacion:
                        if (reportevd.Rsmn_Rem_Exp != null && 
                            reportevd.Rsmn_Rem_Exp.TipoComp == ReporteDefTypeRsmn_Rem_ExpTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Rem_Exp.RsmnData != null)
                        {
                            if (reportevd.Rsmn_Rem_Exp.RsmnData.RngDocsUtil != null)
                                cor = RegistrarSubRangoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Rem_Exp.RsmnData.RngDocsUtil, log, reporte);
                            if (reportevd.Rsmn_Rem_Exp.RsmnData.RngDocsAnulados != null)
                                cor = ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(archivoCae, reportevd.Rsmn_Rem_Exp.RsmnData.RngDocsAnulados, log, reporte) && cor;
                        } 
                        break;

                    // CtaAj types have sections and TipoComp enums of their own, separate from
                    // those of the plain types.
                    case CfeTypes.eTicket_CtaAj:
                        if (reportevd.Rsmn_Tck_CtaAj != null && 
                            reportevd.Rsmn_Tck_CtaAj.TipoComp == ReporteDefTypeRsmn_Tck_CtaAjTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Tck_CtaAj.RsmnData != null)
                        {
                            if (reportevd.Rsmn_Tck_CtaAj.RsmnData.RngDocsUtil != null)
                                cor = RegistrarSubRangoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Tck_CtaAj.RsmnData.RngDocsUtil, log, reporte);
                            if (reportevd.Rsmn_Tck_CtaAj.RsmnData.RngDocsAnulados != null)
                                cor = ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(archivoCae, reportevd.Rsmn_Tck_CtaAj.RsmnData.RngDocsAnulados, log, reporte) && cor;
                        }
                        break;

                    case CfeTypes.eTicket_NC_CtaAj:
                        if (reportevd.Rsmn_Tck_Nota_Credito_CtaAj != null && 
                            reportevd.Rsmn_Tck_Nota_Credito_CtaAj.TipoComp == ReporteDefTypeRsmn_Tck_Nota_Credito_CtaAjTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Tck_Nota_Credito_CtaAj.RsmnData != null)
                        {
                            if (reportevd.Rsmn_Tck_Nota_Credito_CtaAj.RsmnData.RngDocsUtil != null)
                                cor = RegistrarSubRangoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Tck_Nota_Credito_CtaAj.RsmnData.RngDocsUtil, log, reporte);
                            if (reportevd.Rsmn_Tck_Nota_Credito_CtaAj.RsmnData.RngDocsAnulados != null)
                                cor = ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(archivoCae, reportevd.Rsmn_Tck_Nota_Credito_CtaAj.RsmnData.RngDocsAnulados, log, reporte) && cor;
                        }
                        break;

                    case CfeTypes.eTicket_ND_CtaAj:
                        if (reportevd.Rsmn_Tck_Nota_Debito_CtaAj != null && 
                            reportevd.Rsmn_Tck_Nota_Debito_CtaAj.TipoComp == ReporteDefTypeRsmn_Tck_Nota_Debito_CtaAjTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Tck_Nota_Debito_CtaAj.RsmnData != null)
                        {
                            if (reportevd.Rsmn_Tck_Nota_Debito_CtaAj.RsmnData.RngDocsUtil != null)
                                cor = RegistrarSubRangoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Tck_Nota_Debito_CtaAj.RsmnData.RngDocsUtil, log, reporte);
                            if (reportevd.Rsmn_Tck_Nota_Debito_CtaAj.RsmnData.RngDocsAnulados != null)
                                cor = ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(archivoCae, reportevd.Rsmn_Tck_Nota_Debito_CtaAj.RsmnData.RngDocsAnulados, log, reporte) && cor;
                        } 
                        break;

                    case CfeTypes.eFactura_CtaAj:
                        if (reportevd.Rsmn_Fac_CtaAj != null && 
                            reportevd.Rsmn_Fac_CtaAj.TipoComp == ReporteDefTypeRsmn_Fac_CtaAjTipoComp.FirmaDigital&&
                            reportevd.Rsmn_Fac_CtaAj.RsmnData != null)
                        {
                            if (reportevd.Rsmn_Fac_CtaAj.RsmnData.RngDocsUtil != null)
                                cor = RegistrarSubRangoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Fac_CtaAj.RsmnData.RngDocsUtil, log, reporte);
                            if (reportevd.Rsmn_Fac_CtaAj.RsmnData.RngDocsAnulados != null)
                                cor = ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(archivoCae, reportevd.Rsmn_Fac_CtaAj.RsmnData.RngDocsAnulados, log, reporte) && cor;
                        } 
                        break;

                    case CfeTypes.eFactura_NC_CtaAj:
                        if (reportevd.Rsmn_Fac_Nota_Credito_CtaAj != null && 
                            reportevd.Rsmn_Fac_Nota_Credito_CtaAj.TipoComp == ReporteDefTypeRsmn_Fac_Nota_Credito_CtaAjTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Fac_Nota_Credito_CtaAj.RsmnData != null)
                        {
                            if (reportevd.Rsmn_Fac_Nota_Credito_CtaAj.RsmnData.RngDocsUtil != null)
                                cor = RegistrarSubRangoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Fac_Nota_Credito_CtaAj.RsmnData.RngDocsUtil, log, reporte);
                            if (reportevd.Rsmn_Fac_Nota_Credito_CtaAj.RsmnData.RngDocsAnulados != null)
                                cor = ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(archivoCae, reportevd.Rsmn_Fac_Nota_Credito_CtaAj.RsmnData.RngDocsAnulados, log, reporte) && cor;
                        }
                        break;

                    case CfeTypes.eFactura_ND_CtaAj:
                        if (reportevd.Rsmn_Fac_Nota_Debito_CtaAj != null && 
                            reportevd.Rsmn_Fac_Nota_Debito_CtaAj.TipoComp == ReporteDefTypeRsmn_Fac_Nota_Debito_CtaAjTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Fac_Nota_Debito_CtaAj.RsmnData != null)
                        {
                            if (reportevd.Rsmn_Fac_Nota_Debito_CtaAj.RsmnData.RngDocsUtil != null)
                                cor = RegistrarSubRangoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Fac_Nota_Debito_CtaAj.RsmnData.RngDocsUtil, log, reporte);
                            if (reportevd.Rsmn_Fac_Nota_Debito_CtaAj.RsmnData.RngDocsAnulados != null)
                                cor = ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(archivoCae, reportevd.Rsmn_Fac_Nota_Debito_CtaAj.RsmnData.RngDocsAnulados, log, reporte) && cor;
                        }
                        break;

                    case CfeTypes.eBoleta:
                        if (reportevd.Rsmn_Bol != null && reportevd.Rsmn_Bol.TipoComp == ReporteDefTypeRsmn_BolTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Bol.RsmnData != null)
                        {
                            if (reportevd.Rsmn_Bol.RsmnData.RngDocsUtil != null)
                                cor = RegistrarSubRangoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Bol.RsmnData.RngDocsUtil, log, reporte);
                            if (reportevd.Rsmn_Bol.RsmnData.RngDocsAnulados != null)
                                cor = ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(archivoCae, reportevd.Rsmn_Bol.RsmnData.RngDocsAnulados, log, reporte) && cor;
                        } 
                        break;

                    case CfeTypes.eBoleta_NC:
                        if (reportevd.Rsmn_Bol_Nota_Credito != null && 
                            reportevd.Rsmn_Bol_Nota_Credito.TipoComp == ReporteDefTypeRsmn_Bol_Nota_CreditoTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Bol_Nota_Credito.RsmnData != null)
                        {
                            if (reportevd.Rsmn_Bol_Nota_Credito.RsmnData.RngDocsUtil != null)
                                cor = RegistrarSubRangoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Bol_Nota_Credito.RsmnData.RngDocsUtil, log, reporte);
                            if (reportevd.Rsmn_Bol_Nota_Credito.RsmnData.RngDocsAnulados != null)
                                cor = ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(archivoCae, reportevd.Rsmn_Bol_Nota_Credito.RsmnData.RngDocsAnulados, log, reporte) && cor;
                        }
                        break;

                    case CfeTypes.eBoleta_ND:
                        if (reportevd.Rsmn_Bol_Nota_Debito != null && 
                            reportevd.Rsmn_Bol_Nota_Debito.TipoComp == ReporteDefTypeRsmn_Bol_Nota_DebitoTipoComp.FirmaDigital &&
                            reportevd.Rsmn_Bol_Nota_Debito.RsmnData != null)
                        {
                            if (reportevd.Rsmn_Bol_Nota_Debito.RsmnData.RngDocsUtil != null)
                                cor = RegistrarSubRangoDocumentoUtilizado(archivoCae, reportevd.Rsmn_Bol_Nota_Debito.RsmnData.RngDocsUtil, log, reporte);
                            if (reportevd.Rsmn_Bol_Nota_Debito.RsmnData.RngDocsAnulados != null)
                                cor = ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(archivoCae, reportevd.Rsmn_Bol_Nota_Debito.RsmnData.RngDocsAnulados, log, reporte) && cor;
                        }
                        break;
                    // An unlisted TipoCfe stops the loop with false; sub-trackers handled before
                    // it keep the subranges added to them.
                    default:
                        log.AppendLine(String.Format(Resources.Mensaje_NoPuedeRealizarProcesoRepXTipoCfeNoPrevisto, reporte, archivoCae.SourceCae.TipoCfe));
                        return false;
                }
                // A failed recording for one sub-tracker stops the loop, and the sub-trackers
                // after it are not processed.
                if (!cor) return false;
            }
            return true;
        }

        /// <summary>
        /// Adds one Utilizado SubRangoCae, tagged with the report date, for each used interval of
        /// the tracker's serie that touches the CAE's NumeroDesde..NumeroHasta span. Existing
        /// subranges are not trimmed or merged, so overlapping subranges can sit side by side.
        /// Unreadable intervals are logged and skipped, and the method returns true.
        /// </summary>
        private static bool RegistrarSubRangoDocumentoUtilizado(CaeSubRangeTracker fichaCaeOrigen, RngDocsUtilRDU_Item[] utilizados, StringBuilder log, DateTime reporte)
        {
            // Nothing to record when the report lists no used intervals.
            if (utilizados == null || utilizados.Length == 0) return true;

            foreach (RngDocsUtilRDU_Item util in utilizados)
            {
                // Series are compared without regard to letter case; intervals of another serie
                // are skipped.
                if (util.Serie.ToUpper() != fichaCaeOrigen.SourceCae.Serie.ToUpper())
                    continue;

                int desde, hasta;
                // An unparsable bound logs the interval with the report date and moves on to the
                // next item.
                if (!int.TryParse(util.NroDesde, out desde) || !int.TryParse(util.NroHasta, out hasta))
                {
                    log.AppendLine(String.Format(Resources.Mensaje_AjustarOrigenCfeDisponibilidadRepXIntervaloAUsarDe, util.NroDesde, util.NroHasta, reporte));
                    continue;
                }

                // The interval is kept when either of its ends falls inside the CAE span. An
                // interval with both ends outside, even one that surrounds the whole span, matches
                // neither test and is skipped.
                if ((fichaCaeOrigen.SourceCae.NumeroDesde <= desde && desde <= fichaCaeOrigen.SourceCae.NumeroHasta) ||
                    (fichaCaeOrigen.SourceCae.NumeroDesde <= hasta && hasta <= fichaCaeOrigen.SourceCae.NumeroHasta))
                {
                    // Bounds are clamped to the CAE span: with CAE 1..1000 and used 990..1200 the
                    // stored subrange is 990..1000.
                    if (desde < fichaCaeOrigen.SourceCae.NumeroDesde)
                        desde = fichaCaeOrigen.SourceCae.NumeroDesde;
                    if (hasta > fichaCaeOrigen.SourceCae.NumeroHasta)
                        hasta = fichaCaeOrigen.SourceCae.NumeroHasta;
                    SubRangoCae nuevoSubrangoUtilizado = new SubRangoCae() { Desde = desde, Hasta = hasta, Reporte = reporte, Estado = EstadoSubRangoCae.Utilizado };

                    // The new node goes before the first subrange whose Hasta is at or above the
                    // new Desde, or at the end. With 1..10 and 30..40 present, a new 15..20 lands
                    // between them.
                    LinkedListNode<SubRangoCae> posActual = fichaCaeOrigen.SubRanges.First;
                    while (posActual != null && posActual.Value.Hasta < nuevoSubrangoUtilizado.Desde)
                    {
                        posActual = posActual.Next;
                    }
                    if (posActual == null)
                        fichaCaeOrigen.SubRanges.AddLast(nuevoSubrangoUtilizado);
                    else
                        fichaCaeOrigen.SubRanges.AddBefore(posActual, nuevoSubrangoUtilizado);
                }
            }
            return true;
        }

        /// <summary>
        /// Marks each annulled interval of the tracker's serie as an Anulado SubRangoCae and cuts
        /// it out of the subranges it overlaps. The overlapped node is trimmed to end before the
        /// interval, its tail past the interval is kept as a new node with the same Reporte and
        /// Estado, and later nodes starting inside the interval are pushed past it. Nodes left with
        /// Hasta below Desde are then deleted. Returns true; unreadable intervals are only logged.
        /// </summary>
        private static bool ConsumirOrigenCfeTipoTransaccionNuevoDocumentoAnulado(CaeSubRangeTracker fichaCaeOrigen, RngDocsAnuladosRDA_Item[] anulados, StringBuilder log, DateTime reporte)
        {
            // Nothing to mark when the report lists no annulled intervals.
            if (anulados == null || anulados.Length == 0) return true;

            foreach (RngDocsAnuladosRDA_Item anul in anulados)
            {
                if (anul.Serie.ToUpper() != fichaCaeOrigen.SourceCae.Serie.ToUpper())
                    continue;

                int desde, hasta;
                // An unparsable bound logs the interval with its own annul message and the report
                // date, and the item is skipped.
                if (!int.TryParse(anul.NroDesde, out desde) || !int.TryParse(anul.NroHasta, out hasta))
                {
                    log.AppendLine(String.Format(Resources.Mensaje_AjustarOrigenCfeDisponibilidadRepXIntervaloAAnularDe, anul.NroDesde, anul.NroHasta, reporte));
                    continue;
                }
             
                // Like the used case, the interval must have an end inside the CAE span and is
                // then clamped to that span.
                if ((fichaCaeOrigen.SourceCae.NumeroDesde <= desde && desde <= fichaCaeOrigen.SourceCae.NumeroHasta) ||
                    (fichaCaeOrigen.SourceCae.NumeroDesde <= hasta && hasta <= fichaCaeOrigen.SourceCae.NumeroHasta))
                {
                    if (desde < fichaCaeOrigen.SourceCae.NumeroDesde)
                        desde = fichaCaeOrigen.SourceCae.NumeroDesde;
                    if (hasta > fichaCaeOrigen.SourceCae.NumeroHasta)
                        hasta = fichaCaeOrigen.SourceCae.NumeroHasta;
                    SubRangoCae nuevoSubrangoAnulada = new SubRangoCae() { Desde = desde, Hasta = hasta, Reporte = reporte, Estado = EstadoSubRangoCae.Anulado };

                    LinkedListNode<SubRangoCae> posActual = fichaCaeOrigen.SubRanges.First;
                    // Skips subranges that end before the annulled interval starts; the walk stops
                    // at the first one that reaches or follows its start.
                    while (posActual != null && posActual.Value.Desde < nuevoSubrangoAnulada.Desde && posActual.Value.Hasta < nuevoSubrangoAnulada.Desde)
                    {
                        posActual = posActual.Next;
                    }
                    // When every subrange ends before the interval, the annulled subrange is
                    // simply appended.
                    if (posActual == null)
                        fichaCaeOrigen.SubRanges.AddLast(nuevoSubrangoAnulada);
                    else
                    {
                        SubRangoCae segundo = null;
                        // When the found subrange runs past the annulled interval, its tail is
                        // saved as segundo. Math.Max keeps the tail from starting before the
                        // subrange itself: for subrange 45..60 and annulled 40..50 the tail is
                        // 51..60, not 45..60.
                        if (posActual.Value.Hasta > nuevoSubrangoAnulada.Hasta)
                        {
                            segundo = new SubRangoCae() { Desde = Math.Max(nuevoSubrangoAnulada.Hasta + 1, posActual.Value.Desde), Hasta = posActual.Value.Hasta, Reporte = posActual.Value.Reporte, Estado = posActual.Value.Estado };
                        }

                        // The found subrange now ends just before the annulled interval. With
                        // 1..100 Utilizado and annulled 40..50 the result is 1..39 Utilizado,
                        // 40..50 Anulado, 51..100 Utilizado. A subrange that started at or after
                        // the interval becomes empty here and is deleted below.
                        posActual.Value.Hasta = nuevoSubrangoAnulada.Desde - 1;
                        // The annulled node goes right after the trimmed node, and the saved tail,
                        // if any, right after that, which keeps the list in ascending order.
                        LinkedListNode<SubRangoCae> posAnulada = fichaCaeOrigen.SubRanges.AddAfter(posActual, nuevoSubrangoAnulada);
                        if (segundo != null)
                            fichaCaeOrigen.SubRanges.AddAfter(posAnulada, segundo);

                        posAnulada = posAnulada.Next;
                        // Later subranges that start inside the annulled interval are moved to
                        // start after it; one lying wholly inside it ends up with Hasta below
                        // Desde and is deleted below.
                        while (posAnulada != null && posAnulada.Value.Desde <= nuevoSubrangoAnulada.Hasta)
                        {
                            posAnulada.Value.Desde = nuevoSubrangoAnulada.Hasta + 1;
                            posAnulada = posAnulada.Next;
                        }

                        // Empty subranges are removed one per pass and the enumeration is started
                        // again, because a LinkedList enumerator throws once the list has changed.
                        bool borrar = false;
                        do
                        {
                            borrar = false;
                            if (fichaCaeOrigen.SubRanges.Count > 0)
                                foreach (SubRangoCae subr in fichaCaeOrigen.SubRanges)
                                {
                                    if (subr.Hasta < subr.Desde)
                                    {
                                        var ok = fichaCaeOrigen.SubRanges.Remove(subr);
                                        borrar = true;
                                        break;
                                    }
                                }
                        } while (borrar);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Copies the free ranges still held by each CaeRangeTracker into the CaeSubRangeTracker
        /// with the same SourceCae Id as Nuevo subranges, adding a new sub-tracker to lOrigenCae
        /// when none matches. Trackers with no free ranges add nothing.
        /// </summary>
        internal static void MergeRangeUsage(List<CaeSubRangeTracker> lOrigenCae, List<CaeRangeTracker> queryOrigenCfe)
        {
            // A null queryOrigenCfe throws; an empty one returns before lOrigenCae is checked, so
            // a null lOrigenCae only throws when there is something to merge.
            if (queryOrigenCfe == null)
                throw new ArgumentNullException("queryOrigenCfe");
            if (queryOrigenCfe.Count == 0)
                return;
            if (lOrigenCae == null)
                throw new ArgumentNullException("lOrigenCae");

            foreach (var distribuido in queryOrigenCfe)
            {
                if (distribuido.Ranges.Count > 0)
                {
                    bool oriCfeEncontrado = false;

                    foreach (CaeSubRangeTracker arOriCfeActual in lOrigenCae)
                    {
                        // Only the first sub-tracker with the same CAE Id receives the ranges.
                        if (distribuido.SourceCae.Id == arOriCfeActual.SourceCae.Id)
                        {
                            HolgarOrigenCfeParaDisponibilidad(arOriCfeActual, distribuido);
                            oriCfeEncontrado = true;
                            break;
                        }
                    }
                    if (!oriCfeEncontrado)
                    {
                        // The new sub-tracker is built from the same SourceCae as the tracker and
                        // is added to lOrigenCae before it is filled.
                        CaeSubRangeTracker arOriCfeActual = new CaeSubRangeTracker(distribuido.SourceCae);
                        lOrigenCae.Add(arOriCfeActual);
                        HolgarOrigenCfeParaDisponibilidad(arOriCfeActual, distribuido);
                    }
                }
            }
        }

        /// <summary>
        /// Turns each free NumberRange of distribuido into a Nuevo SubRangoCae and inserts it into
        /// the sub-tracker's ordered list. TipoCfe and Serie come from the sub-tracker's SourceCae,
        /// and no Reporte is set.
        /// </summary>
        private static void HolgarOrigenCfeParaDisponibilidad(CaeSubRangeTracker arOriCfeActual, CaeRangeTracker distribuido)
        {
            foreach (var cfeDefUtilizado in distribuido.Ranges)
            {
                SubRangoCae Disp = new SubRangoCae
                {
                    Desde = cfeDefUtilizado.FromNumber,
                    Hasta = cfeDefUtilizado.ToNumber,
                    Estado = EstadoSubRangoCae.Nuevo,
                    TipoCfe = arOriCfeActual.SourceCae.TipoCfe,
                    Serie = arOriCfeActual.SourceCae.Serie,
                };

                // The insertion point is the first subrange whose Hasta is at or above the new
                // Desde, the same rule used for used intervals; when none qualifies the node goes
                // at the end.
                LinkedListNode<SubRangoCae> posActual = arOriCfeActual.SubRanges.First;
                while (posActual != null && Disp.Desde > posActual.Value.Hasta)
                {
                    posActual = posActual.Next;
                }

                if (posActual == null)
                    arOriCfeActual.SubRanges.AddLast(Disp);
                else
                    arOriCfeActual.SubRanges.AddBefore(posActual, Disp);
            }
        }

        /// <summary>
        /// Sets PuntoDeEmision on every subrange from the RangoCae entries in lcae that it
        /// overlaps, and adds a note when the subrange ends past the CAE's EntregadoHasta. With an
        /// empty or null lcae the method returns first and leaves every PuntoDeEmision as it was.
        /// </summary>
        internal static void AssignEmissionPoints(Cae oCaeDisponEntr, LinkedList<SubRangoCae> cuerpoCaesOrigen, List<RangoCae> lcae)
        {
            // lcae puede ser vacio o null
            if (lcae == null || lcae.Count == 0)
                return;

            // The caches live for this call only and are shared by all subranges, so each Caja and
            // Sucursal is fetched at most once per call.
            Dictionary<string, Sucursal> cacheSuc = new Dictionary<string, Sucursal>();
            Dictionary<string, Caja> cacheCaja = new Dictionary<string, Caja>();

            for (LinkedListNode<SubRangoCae> curSubrn = cuerpoCaesOrigen.First; curSubrn != null; curSubrn = curSubrn.Next)
            {
                // A subrange that overlaps no RangoCae gets an empty string as its PuntoDeEmision.
                List<RangoCae> ccae = ObtenerRangosSucursales(lcae, curSubrn.Value.Desde, curSubrn.Value.Hasta);
                curSubrn.Value.PuntoDeEmision = ObtenerSucursalParaDispSuc(ccae, cacheSuc, cacheCaja);

                // The note is added only to a non-empty label. With EntregadoHasta 500, subrange
                // 450..600 gets the note formatted with 500, while 1..500 does not, because 500 is
                // not above 500.
                if (!String.IsNullOrEmpty(curSubrn.Value.PuntoDeEmision) && oCaeDisponEntr.EntregadoHasta.HasValue &&
                    curSubrn.Value.Hasta > oCaeDisponEntr.EntregadoHasta.Value)
                    curSubrn.Value.PuntoDeEmision += String.Format(Resources.Mensaje_PuntoEmisionDisponibilidadErrorRangoYaEntregado, oCaeDisponEntr.EntregadoHasta.Value);
            }
        }

        /// <summary>
        /// Builds a comma-separated label from the RangoCae list: each entry becomes a token C plus
        /// IdCaja, else S plus IdSucursal, else E plus IdEmpresa, and duplicate tokens are dropped
        /// before each token is turned into text. Ranges for Caja 7, Caja 7 and Sucursal 3 give
        /// tokens C7 and S3, and so the label lists Caja 7's CodigoTerminal and then Sucursal 3's
        /// CodigoComercio with its prefix.
        /// </summary>
        private static string ObtenerSucursalParaDispSuc(List<RangoCae> lcae, Dictionary<string, Sucursal> cacheSuc, Dictionary<string, Caja> cacheCaja)
        {
            // An empty list yields an empty label, which AssignEmissionPoints treats as no
            // emission point.
            if (lcae.Count == 0)
                return string.Empty;

            StringBuilder tk = new StringBuilder();

            foreach (RangoCae curRange in lcae)
            {
                if (tk.Length != 0)
                    tk.Append(",");

                // IdCaja takes precedence over IdSucursal, and the empresa token is used only when
                // neither has a value.
                if (curRange.IdCaja.HasValue)
                    tk.Append("C" + curRange.IdCaja.Value.ToString());
                else if (curRange.IdSucursal.HasValue)
                    tk.Append("S" + curRange.IdSucursal.Value.ToString());
                else
                    tk.Append("E" + curRange.IdEmpresa.ToString());
            }

            // Distinct works on the token strings, so two ranges of the same Caja are named once
            // in the label.
            var temp = tk.ToString().Split(',').Distinct().ToList();

            tk = new StringBuilder();
            foreach (string curToken in temp)
            {
                if (tk.Length != 0)
                    tk.Append(",");

                // The first character of the token picks the kind and the rest is the numeric id,
                // which is also the cache key.
                string id = curToken.Substring(1);

                switch (curToken[0])
                {
                    case 'C':
                        Caja oCaja = null;
                        if (cacheCaja.Keys.Contains(id))
                            oCaja = cacheCaja[id];
                        else
                        {
                            // A Caja id that cannot be loaded throws BugException and ends the
                            // whole AssignEmissionPoints call.
                            oCaja = Caja.Get(int.Parse(id));
                            if (oCaja == null)
                                throw new Trx.Exceptions.BugException();
                            cacheCaja.Add(id, oCaja);
                        }
                        tk.Append(oCaja.CodigoTerminal);
                        break;

                    case 'S':
                        Sucursal oSuc = null;

                        if (cacheSuc.Keys.Contains(id))
                            oSuc = cacheSuc[id];
                        else
                        {
                            // As with Caja, a Sucursal id that cannot be loaded throws
                            // BugException.
                            oSuc = Sucursal.Get(int.Parse(id));
                            if (oSuc == null)
                                throw new Trx.Exceptions.BugException();
                            cacheSuc.Add(id, oSuc);
                        }
                        // The label for a Sucursal is the resource prefix followed by its
                        // CodigoComercio.
                        tk.Append(Resources.Mensaje_PuntoEmisionDisponibilidadSucursal + oSuc.CodigoComercio);
                        break;

                    case 'E':
                        // Every E token appends the same resource message; the empresa id is not
                        // part of the text.
                        tk.Append(Resources.Mensaje_PuntoEmisionDisponibilidadErrorEmpresa);
                        break;

                    default:
                        throw new Trx.Exceptions.BugException();
                }
            }
            return tk.ToString();
        }

        /// <summary>
        /// Picks the RangoCae entries, in list order, that relate to the subrange Desde..Hasta.
        /// Entries lying strictly inside it are collected and the search continues; the first entry
        /// that contains the subrange, or holds one of its ends, is added and ends the search. With
        /// subrange 10..90 and entries 20..30, 40..50 and 1..100, all three are returned.
        /// </summary>
        private static List<RangoCae> ObtenerRangosSucursales(List<RangoCae> lrangos, int Desde, int Hasta)
        {
            List<RangoCae> subr = new List<RangoCae>();
            foreach (RangoCae cr1 in lrangos)
            {
                RangoCae cr = cr1;
                // Strict comparisons: an entry sharing an end with the subrange, such as 10..30
                // for subrange 10..90, is not caught here but by the end test below.
                if (cr.NumeroDesde > Desde && cr.NumeroHasta < Hasta)
                {
                    subr.Add(cr);
                }
                else if (Desde >= cr.NumeroDesde && Desde <= cr.NumeroHasta && Hasta >= cr.NumeroDesde && Hasta <= cr.NumeroHasta)
                {
                    // The subrange lies wholly within this entry, so it is added and the search
                    // stops.
                    subr.Add(cr);
                    break;
                }
                else if ((cr.NumeroDesde <= Desde && Desde <= cr.NumeroHasta) || (cr.NumeroDesde <= Hasta && Hasta <= cr.NumeroHasta))
                {
                    // One end of the subrange falls inside this entry; it is added and entries
                    // after it in the list are not examined.
                    subr.Add(cr);
                    break;
                }
            }
            return subr;
        }
    }
}
