/*
 * Holds one retention or perception entry tied to an emitted CFE (by IdCfeEmitido) and turns lists
 * of such entries into report tables. ObtenerDataTable walks the list once in the given order and
 * builds either one table per run of entries that share retention code and currency, or a single
 * flat table when sinAgrupar is set. Alongside the tables it fills codigoRetenciones with one
 * caption per table, in the same order. Saving and exporting are handed to EntityServices.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;

using BelreVex.Cfe.Common.Exportation;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class RetencionResguardo : EntityBase
    {
        public RetencionResguardo()
        {

        }

        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public long IdCfeEmitido { get; set; }
        [DataMember]
        public string CodigoRetencion { get; set; }
        [DataMember]
        public decimal Monto { get; set; }
        [DataMember]
        public string Referencias { get; set; }
        [DataMember]
        public decimal MontoImponible { get; set; }
        [DataMember]
        public decimal? Tasa { get; set; }
        [DataMember]
        public string InfoAdicional { get; set; }
        [DataMember]
        public string NombreRetencion { get; set; }
        [DataMember]
        public string Serie { get; set; }
        [DataMember]
        public long Numero { get; set; }
        [DataMember]
        public DateTime FechaComprobante { get; set; }
        [DataMember]
        public string TipoMoneda { get; set; }
        [DataMember]
        public string RznSocRecep { get; set; }
        [DataMember]
        public int? TipoDocRecep { get; set; }
        [DataMember]
        public string DocRecep { get; set; }

        /// <summary>
        /// Two entries match when they belong to the same emitted CFE and carry the same retention
        /// code; a null argument never matches.
        /// </summary>
        public bool Equals(RetencionResguardo other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return other.IdCfeEmitido == IdCfeEmitido && other.CodigoRetencion == CodigoRetencion;
        }

        /// <summary>
        /// Only IdCfeEmitido feeds the hash, so any two entries that Equals treats as equal always
        /// share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return IdCfeEmitido.GetHashCode();
        }

        /// <summary>
        /// Persistence is delegated entirely to EntityServices.
        /// </summary>
        public void Insert()
        {
            EntityServices.InsertRetencionResguardo(this);
        }

        /// <summary>
        /// Grouping works on consecutive runs, so the caller's ordering decides the tables: the
        /// list A/UYU, B/UYU, A/UYU yields three tables, not two. When sinAgrupar is false, each
        /// table ends with a Totales row; when it is true, no totals row is added. A null list
        /// gives no tables and an empty caption list.
        /// </summary>
        public static List<DataTable> ObtenerDataTable(List<RetencionResguardo> retenciones, out List<string> codigoRetenciones, bool sinAgrupar)
        {
            List<DataTable> dts = new List<DataTable>();

            codigoRetenciones = new List<string>();
            DataTable dt = null;
            // Starts as a blank entry so the first real entry is compared against null code and
            // currency; afterwards it holds the first entry of the current group.
            RetencionResguardo retResguardoAnterior = new RetencionResguardo();
            decimal totalMonto = 0;
            decimal totalMontoImponor = 0;
            DataRow dr;
            int base_i;
            // Stays true in grouped mode so every code or currency change can open a new table; in
            // sinAgrupar mode it turns false after the first table, so all entries land in that
            // one table.
            bool primerResguardo = true;

            if (retenciones != null)
            {
                foreach (var retencion in retenciones)
                {
                    if (primerResguardo && (retencion.CodigoRetencion != retResguardoAnterior.CodigoRetencion ||
                                            retencion.TipoMoneda != retResguardoAnterior.TipoMoneda))
                    {
                        // Closes the previous group before starting a new one: totals go under
                        // Monto (index 2) and MontoImp (index 4), which match the seven grouped
                        // columns, and the group's caption is recorded.
                        if (dt != null)
                        {
                            dr = dt.NewRow();
                            dr[0] = "Totales";
                            dr[1] = DBNull.Value;
                            dr[2] = totalMonto;
                            dr[3] = DBNull.Value;
                            dr[4] = totalMontoImponor;
                            dr[5] = DBNull.Value;
                            dr[6] = DBNull.Value;

                            dt.Rows.Add(dr);
                            dts.Add(dt);

                            // Caption format, e.g. code "1", name "IVA", currency "UYU" gives "1 -
                            // IVA) Moneda:UYU"; without a name it is "1) Moneda:UYU".
                            codigoRetenciones.Add(retResguardoAnterior.CodigoRetencion +
                                (!string.IsNullOrEmpty(retResguardoAnterior.NombreRetencion) ? " - " + retResguardoAnterior.NombreRetencion : "") + @")"
                                + @" Moneda:" + retResguardoAnterior.TipoMoneda);
                        }

                        dt = new DataTable();

                        // The flat table needs code and currency per row because it mixes groups;
                        // this shifts every later column right by two.
                        if (sinAgrupar)
                        {
                            dt.Columns.Add(new DataColumn(@"Cod. Ret.", System.Type.GetType(@"System.String")));
                            dt.Columns.Add(new DataColumn(@"Moneda", System.Type.GetType(@"System.String")));
                        }

                        dt.Columns.Add(new DataColumn(@"Serie y Número", System.Type.GetType(@"System.String")));
                        dt.Columns.Add(new DataColumn(@"Fecha", System.Type.GetType(@"System.DateTime")));
                        dt.Columns.Add(new DataColumn(@"Monto", System.Type.GetType(@"System.Decimal")));
                        dt.Columns.Add(new DataColumn(@"Facturas", System.Type.GetType(@"System.String")));
                        dt.Columns.Add(new DataColumn(@"MontoImp", System.Type.GetType(@"System.Decimal")));
                        dt.Columns.Add(new DataColumn(@"Receptor", System.Type.GetType(@"System.String")));
                        dt.Columns.Add(new DataColumn(@"Documento", System.Type.GetType(@"System.String")));

                        // Totals restart per table, so each Totales row sums only its own group.
                        totalMonto = 0;
                        totalMontoImponor = 0;
                        retResguardoAnterior = retencion;

                        if (sinAgrupar) primerResguardo = false;
                    }

                    var row = dt.NewRow();
                    // Column offset: 0 in grouped tables, 2 in the flat table after the code and
                    // currency cells.
                    base_i = 0;
                    if (sinAgrupar)
                    {
                        row[base_i] = retencion.CodigoRetencion +
                                (!string.IsNullOrEmpty(retencion.NombreRetencion) ? " - " + retencion.NombreRetencion : "");
                        base_i++;
                        row[base_i] = retencion.TipoMoneda;
                        base_i++;
                    }
                    // For example, Serie "A  " and Numero 15 give "A - 15".
                    row[base_i] = retencion.Serie.Trim() + " - " + retencion.Numero.ToString();
                    row[base_i + 1] = retencion.FechaComprobante;
                    row[base_i + 2] = retencion.Monto;

                    // Referencias is a comma-separated list whose items each have at least four
                    // dash-separated parts; parts 0 to 3 are joined with spaces and items are
                    // joined with ", ".
                    if (!string.IsNullOrEmpty(retencion.Referencias))
                    {
                        string referencias = "";
                        string[] arrReferen = retencion.Referencias.Split(',');
                        foreach (string refere in arrReferen)
                        {
                            string[] referenAux = refere.Split('-');
                            if (!string.IsNullOrEmpty(referenAux[0]))
                            {
                                int iTipoCfe;
                                // A numeric first part is shown as the CfeTypes name; otherwise
                                // the "CAE " and "ACE " prefixes are stripped.
                                if (int.TryParse(referenAux[0], out iTipoCfe)) referencias += (CfeTypes)iTipoCfe + " ";
                                else referencias += referenAux[0].Replace("CAE ", "").Replace("ACE ", "") + " ";
                            }
                            if (!string.IsNullOrEmpty(referenAux[1])) referencias += referenAux[1] + " ";
                            if (!string.IsNullOrEmpty(referenAux[2])) referencias += referenAux[2] + " ";
                            if (!string.IsNullOrEmpty(referenAux[3])) referencias += referenAux[3] + " ";
                            // Swaps the trailing space for ", ". Example: "CAE 1-A-15-,CAE 2-B-7-"
                            // builds "1 A 15, " then "1 A 15, 2 B 7, ", and the final Substring
                            // below trims it to "1 A 15, 2 B 7".
                            if (!string.IsNullOrEmpty(referencias)) referencias = referencias.Substring(0, referencias.Length - 1) + ", ";
                        }
                        if (!string.IsNullOrEmpty(referencias)) row[base_i + 3] = referencias.Substring(0, referencias.Length - 2);
                        else row[base_i + 3] = DBNull.Value;
                    }
                    else row[base_i + 3] = DBNull.Value;

                    row[base_i + 4] = retencion.MontoImponible;

                    if (!string.IsNullOrEmpty(retencion.RznSocRecep)) row[base_i + 5] = retencion.RznSocRecep;
                    else row[base_i + 5] = DBNull.Value;

                    // Shows the receiver's document type code followed by the document number;
                    // without a type the cell stays empty even if DocRecep is set.
                    if (retencion.TipoDocRecep.HasValue) row[base_i + 6] = Cliente.ObtenerCodigoTipoDocumento(retencion.TipoDocRecep.Value) + " " + retencion.DocRecep;
                    else row[base_i + 6] = DBNull.Value;

                    dt.Rows.Add(row);
                    totalMonto += retencion.Monto;
                    totalMontoImponor += retencion.MontoImponible;
                }

                // Reached only when the list was empty, so no table or caption is produced.
                if (dt == null) return dts;

                // The last group never passes through the close branch inside the loop, so its
                // totals row and caption are added here.
                if (!sinAgrupar)
                {
                    dr = dt.NewRow();
                    dr[0] = "Totales";
                    dr[1] = DBNull.Value;
                    dr[2] = totalMonto;
                    dr[3] = DBNull.Value;
                    dr[4] = totalMontoImponor;
                    dr[5] = DBNull.Value;
                    dr[6] = DBNull.Value;

                    dt.Rows.Add(dr);
                }
                dts.Add(dt);

                codigoRetenciones.Add(retResguardoAnterior.CodigoRetencion +
                        (!string.IsNullOrEmpty(retResguardoAnterior.NombreRetencion) ? " - " + retResguardoAnterior.NombreRetencion : "") + @")"
                        + @" Moneda:" + retResguardoAnterior.TipoMoneda);
            }

            return dts;
        }

        /// <summary>
        /// Report generation for a company and date range is delegated to EntityServices with the
        /// same grouping flag.
        /// </summary>
        public static ResultadoExportacion ExportarReporteRetencionResguardo(int idEmpresa, DateTime fechaDesde, DateTime fechaHasta, FormatoGeneracionReporte formato, bool sinAgrupar)
        {
            return EntityServices.ExportarReporteRetencionResguardo(idEmpresa, fechaDesde, fechaHasta, formato, sinAgrupar);
        }
    }
}
