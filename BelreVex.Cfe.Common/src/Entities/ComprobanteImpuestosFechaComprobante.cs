/*
 * A data contract entity that carries, for one document, its name and five tax amounts: two issued
 * totals, two received totals and one untaxed received amount. Two static helpers turn a list of
 * these entities into output. ObtenerDataTable builds a seven-column DataTable.
 * GenerarExportacionTxt writes one delimited text line per non-zero amount through Linea, tagging
 * each line with a fixed code. Exportar hands report export to EntityServices, and none of these
 * methods share state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Data;
using System.Globalization;

using BelreVex.Cfe.Common.Exportation;

using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// DataContractSerializer serializes only the members marked DataMember, so a new property
    /// needs that attribute to travel across the service boundary.
    /// </summary>
    [DataContract()]
    public class ComprobanteImpuestosFechaComprobante : EntityBase
    {
        public ComprobanteImpuestosFechaComprobante()
        {
        }

        [DataMember()]
        public String Documento { get; set; }

        [DataMember()]
        public String RazonSocial { get; set; }
       
        [DataMember()]
        public Decimal TotalIvaTasaMinimaEmitido { get; set; }
        
        [DataMember()]
        public Decimal TotalIvaTasaBasicaEmitido { get; set; }

        [DataMember()]
        public Decimal MontoNoGravadoRecibido { get; set; }
        
        [DataMember()]
        public Decimal TotalIvaTasaMinimaRecibido { get; set; }
        
        [DataMember()]
        public Decimal TotalIvaTasaBasicaRecibido { get; set; }

        /// <summary>
        /// A null list gives a table with the seven columns and no rows.
        /// </summary>
        public static DataTable ObtenerDataTable(List<ComprobanteImpuestosFechaComprobante> impuestos)
        {
            var table = new DataTable();

            // Rows are filled by position, so this column order must stay in step with the
            // assignments below. It differs from the property declaration order: the basic-rate
            // total comes before the minimum-rate total here.
            table.Columns.Add(new DataColumn("Documento", Type.GetType("System.String")));
            table.Columns.Add(new DataColumn("RazonSocial", Type.GetType("System.String")));
            table.Columns.Add(new DataColumn("TotalIvaTasaBasicaEmitido", Type.GetType("System.Decimal")));
            table.Columns.Add(new DataColumn("TotalIvaTasaMinimaEmitido", Type.GetType("System.Decimal")));
            table.Columns.Add(new DataColumn("TotalIvaTasaBasicaRecibido", Type.GetType("System.Decimal")));
            table.Columns.Add(new DataColumn("TotalIvaTasaMinimaRecibido", Type.GetType("System.Decimal")));
            table.Columns.Add(new DataColumn("MontoNoGravadoRecibido", Type.GetType("System.Decimal")));

            if (impuestos != null)
            {
                foreach (var impuesto in impuestos)
                {
                    // An entity is skipped only when all five amounts are zero, whatever its text
                    // fields hold. For example, amounts 0, 0, 0, 0 and 5 still produce a row.
                    if ((impuesto.TotalIvaTasaBasicaEmitido == 0) && (impuesto.TotalIvaTasaMinimaEmitido == 0)
                        && (impuesto.TotalIvaTasaBasicaRecibido == 0) && (impuesto.TotalIvaTasaMinimaRecibido == 0)
                        && (impuesto.MontoNoGravadoRecibido == 0))
                    {
                        continue;
                    }
                    else
                    {
                        // The index is incremented after each assignment, so values land in
                        // columns 0 through 6 in the order written.
                        var col = 0;

                        var row = table.NewRow();
                        row[col++] = impuesto.Documento;
                        row[col++] = impuesto.RazonSocial;
                        row[col++] = impuesto.TotalIvaTasaBasicaEmitido;
                        row[col++] = impuesto.TotalIvaTasaMinimaEmitido;
                        row[col++] = impuesto.TotalIvaTasaBasicaRecibido; ;
                        row[col++] = impuesto.TotalIvaTasaMinimaRecibido;
                        row[col++] = impuesto.MontoNoGravadoRecibido;                 
                        table.Rows.Add(row);
                    }
                }
            }
            return table;
        }

        public static ResultadoExportacion Exportar(ComprobanteFiltroImpuestosFechaComprobante filtro, FormatoGeneracionReporte formato)
        {
            // The result and the handling of the filter and format come entirely from
            // EntityServices.ExportarReporte2181.
            return EntityServices.ExportarReporte2181(filtro, formato);
        }

        /// <summary>
        /// Each entity yields zero to five lines in a fixed order, one per non-zero amount. An
        /// entity with only both received totals set writes two lines, with codes 2094 then 2095. A
        /// null list writes nothing, and the writer is neither flushed nor closed here.
        /// </summary>
        public static void GenerarExportacionTxt(TextWriter writer, Char separator, List<ComprobanteImpuestosFechaComprobante> impuestos, string rutEmpresa, string periodo)
        {
            if (impuestos != null)
            {
                foreach (var impuesto in impuestos)
                {
                    if (impuesto.TotalIvaTasaBasicaEmitido != 0)
                        Linea(impuesto.TotalIvaTasaBasicaEmitido, separator, "2148", rutEmpresa, impuesto.Documento, periodo, writer);

                    if (impuesto.TotalIvaTasaMinimaEmitido != 0)
                        Linea(impuesto.TotalIvaTasaMinimaEmitido, separator, "2149", rutEmpresa, impuesto.Documento, periodo, writer);

                    if (impuesto.TotalIvaTasaBasicaRecibido != 0)
                        Linea(impuesto.TotalIvaTasaBasicaRecibido, separator, "2094", rutEmpresa, impuesto.Documento, periodo, writer);

                    if (impuesto.TotalIvaTasaMinimaRecibido != 0)
                        Linea(impuesto.TotalIvaTasaMinimaRecibido, separator, "2095", rutEmpresa, impuesto.Documento, periodo, writer);

                    if (impuesto.MontoNoGravadoRecibido != 0)
                        Linea(impuesto.MontoNoGravadoRecibido, separator, "2096", rutEmpresa, impuesto.Documento, periodo, writer);
                }
            }
        }

        /// <summary>
        /// Writes one record with the fields company id, the literal REC, period, document, period
        /// again, code and amount, each followed by the separator. With ';' and rutEmpresa "2110",
        /// the line starts "000000002110;REC;".
        /// </summary>
        private static void Linea(decimal montoImpuesto, char separador, string codigoImpuesto, string rutEmpresa, string documento, string periodo, TextWriter writer)
        {
            // PadLeft only widens, so an id longer than twelve characters is written whole. A null
            // rutEmpresa throws here.
            writer.Write(rutEmpresa.PadLeft(12, '0'));
            writer.Write(separador);
            writer.Write("REC");
            writer.Write(separador);
            writer.Write(periodo);
            writer.Write(separador);
            writer.Write(documento);
            writer.Write(separador);
            // The period is written a second time, in the field after the document.
            writer.Write(periodo);
            writer.Write(separador);
            writer.Write(codigoImpuesto);
            writer.Write(separador);
            // Formatted with the invariant culture and no group separators, so 1234.5 is written as
            // "1234.50" whatever the thread's culture. A decimal separator equal to the separator
            // character would split one field in two.
            writer.Write(montoImpuesto.ToString("F2", CultureInfo.InvariantCulture));
            // The amount is also followed by a separator, so every line ends with the separator
            // before the newline.
            writer.Write(separador);
            writer.WriteLine();
        }
    }
}
