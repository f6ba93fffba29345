/*
 * Builds a month-by-service report table from received invoices and debit and credit notes.
 * CrearDataTableMisanex makes one column per calendar month in the range and reloads each
 * qualifying document. It asks ObtenerServicioMisanex to read a service key and user from that
 * document's adenda XML. Amounts add up in one ServicioMisanex per service key, in Mes1..Mes8
 * slots reached through reflection, and are then copied out as rows followed by a TOTAL row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelreVex.Cfe.Common.Entities;
using System.Data;
using BelreVex.Cfe.Common.Xml;
using System.Xml.Linq;
using System.Web.UI.WebControls;

namespace BelreVex.Cfe.Common.Utils
{
    public static class ReportUtils
    {
        /// <summary>
        /// The first column holds the service text and each further column is one month. Rows come
        /// out sorted by user with a final TOTAL row; if no document yields a service, the table
        /// has its columns but no rows.
        /// </summary>
        public static DataTable CrearDataTableMisanex(List<CfeRecibido> list, DateTime fechaFrom, DateTime fechaTo)
        {
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add(new DataColumn("Servicio", Type.GetType("System.String")));

            DateTime fechaMes = new DateTime(fechaFrom.Year, fechaFrom.Month, 1);
            List<int> listMes = new List<int>();
            // Months start at the first day of fechaFrom's month and stop before fechaTo: from 15
            // March to 10 May gives March, April and May, while a fechaTo of 1 May gives only
            // March and April.
            while (fechaMes < fechaTo)
            {
                // Only month numbers are kept, so listMes[0] is the base month for the slot offset
                // computed below.
                listMes.Add(fechaMes.Month);
                var nombreMes = fechaMes.ToString("MMMM", new System.Globalization.CultureInfo("es-MX"));
                // Capitalizes the first letter of the Spanish month name for the column header.
                nombreMes = $"{nombreMes.First().ToString().ToUpper()}{nombreMes.Substring(1)}";
                dataTable.Columns.Add(new DataColumn(nombreMes, Type.GetType("System.Decimal")));
                fechaMes = fechaMes.AddMonths(1);
            }

            // Eight is the number of Mes1..Mes8 properties on ServicioMisanex, so no more months can
            // be stored.
            if (listMes.Count > 8)
                throw new ApplicationException("Solo se pueden listar hasta 8 meses.");

            List<ServicioMisanex> items = new List<ServicioMisanex>();
            if (list != null)
            {
                foreach (CfeRecibido item in list)
                {
                    // Credit notes count negatively, the listed invoice and debit note types count
                    // positively, and every other type is ignored.
                    bool esNota = XmlUtils.EsNotaCredito(item.TipoCfe);
                    if (esNota ||
                        item.TipoCfe == CfeTypes.EFactura ||
                        item.TipoCfe == CfeTypes.EFacturaContingencia ||
                        item.TipoCfe == CfeTypes.NotaDebitoEFactura ||
                        item.TipoCfe == CfeTypes.NotaDebitoEFacturaContingencia ||
                        item.TipoCfe == CfeTypes.EFacturaCtaAjena ||
                        item.TipoCfe == CfeTypes.EFacturaCtaAjenaContingencia ||
                        item.TipoCfe == CfeTypes.NotaDebitoEFacturaCtaAjena ||
                        item.TipoCfe == CfeTypes.NotaDebitoEFacturaCtaAjenaContingencia)
                    {
                        // Each document is loaded again by Id, and its Adenda, date and amount are
                        // read from this copy rather than from the list item.
                        var itemCfe = CfeRecibido.Get(item.Id, true, false, false);
                        var servicioUsuario = ObtenerServicioMisanex(itemCfe.Adenda);
                        if (servicioUsuario == null) continue;

                        ServicioMisanex servicio;
                        // Item1 is the grouping key. Invoices with the same service text add into
                        // one ServicioMisanex.
                        var lServicio = items.Where(i => i.Servicio == servicioUsuario.Item1).ToArray();
                        // A null Item1, when the adenda has neither PROD nor IDENTIFICADOR, puts
                        // all such documents together under a null Servicio.
                        if (lServicio.Length > 0)
                            servicio = lServicio[0];
                        else
                        {
                            servicio = new ServicioMisanex()
                            {
                                Servicio = servicioUsuario.Item1,
                                UsuarioServicio = servicioUsuario.Item2
                            };
                            items.Add(servicio);
                        }
                        Type type = servicio.GetType();
                        // Maps the document's month to a slot counted from the first report month,
                        // wrapping over the year end: with November first, a November document
                        // goes to Mes1 and a January one to 1 - 11 + 13 = Mes3.
                        int monthNumber = itemCfe.FechaComprobante.Month - listMes[0] >= 0 ? itemCfe.FechaComprobante.Month - listMes[0] + 1 : itemCfe.FechaComprobante.Month - listMes[0] + 13;
                        System.Reflection.PropertyInfo collectionProperty = type.GetProperty("Mes" + monthNumber.ToString());
                        decimal monthTotal = (decimal)collectionProperty.GetValue(servicio);
                        collectionProperty.SetValue(servicio, monthTotal  + (esNota ? (itemCfe.MontoTotalAPagar.Value * -1) : itemCfe.MontoTotalAPagar.Value));
                    }                    
                }                
            }
            if (items.Count > 0)
            {
                // Sorts by user rather than by the service text shown in the first column.
                items = items.OrderBy(i => i.UsuarioServicio).ToList();
                decimal[] columnsTotal = new decimal[listMes.Count];
                int column = 0;                
                foreach (ServicioMisanex itemReport in items)
                {
                    column = 0;
                    var row = dataTable.NewRow();                   
                    row[column++] = itemReport.Servicio;
                    // Reads only the first listMes.Count slots, one per month column, so each row
                    // matches the columns added above.
                    for(int monthNumber = 1; monthNumber <= listMes.Count; monthNumber++)
                    {
                        Type type = itemReport.GetType();
                        System.Reflection.PropertyInfo collectionProperty = type.GetProperty("Mes" + monthNumber.ToString());
                        decimal monthTotal = (decimal)collectionProperty.GetValue(itemReport);
                        row[column++] = monthTotal;
                        // Running per-month sums feed the TOTAL row.
                        columnsTotal[monthNumber - 1] += monthTotal;
                    }
                    dataTable.Rows.Add(row);
                }
                column = 0;
                DataRow rowTotal = dataTable.NewRow();
                rowTotal[column++] = "TOTAL";
                foreach (var mesTotal in columnsTotal)
                    rowTotal[column++] = mesTotal;
                dataTable.Rows.Add(rowTotal);
            }

            return dataTable;
        }

        /// <summary>
        /// Wraps the adenda in a single CFE root after removing any CFE tags, so fragments with
        /// several top-level elements still parse; malformed XML makes XDocument.Parse throw.
        /// DsscRcgPag names pair with ValorAdic values by position, and only when both counts match
        /// and are non-zero.
        /// </summary>
        public static Tuple<string, string> ObtenerServicioMisanex(string adenda)
        {
            string servicio = null;
            string usuarioServicio = null;

            if (!string.IsNullOrEmpty(adenda))
            {
                XDocument xDocument = XDocument.Parse("<CFE>" + adenda.Replace("<CFE>", "").Replace("</CFE>", "") + "</CFE>");
                var variables = xDocument.Descendants("DsscRcgPag").ToArray();
                var valores = xDocument.Descendants("ValorAdic").ToArray();

                if (variables.Any() &&
                    variables.Count() == valores.Count())
                {
                    for (int i = 0; i < variables.Count(); i++)
                    {
                        var variable = variables[i].Value.Trim().ToUpper();
                        // If both PROD and IDENTIFICADOR occur, the later one in document order
                        // wins.
                        if (variable == "PROD")
                            servicio = valores[i].Value.Trim();
                        if (variable == "IDENTIFICADOR")
                            servicio = "0" + valores[i].Value.Trim();
                        if (variable == "USUARIO")
                            usuarioServicio = valores[i].Value.Trim();
                    }
                }
            }

            // Example: PROD 'Agua' and USUARIO '123' return ('Agua 123', '123'), while an empty
            // adenda returns (null, null) and never a null tuple.
            if(!string.IsNullOrEmpty(servicio) && !string.IsNullOrEmpty(usuarioServicio))
                servicio = servicio + " " + usuarioServicio;
            return new Tuple<string, string>(servicio, usuarioServicio);
        }
    }
    /// <summary>
    /// Holds the totals for one service key: Mes1 is the first report month, and each MesN holds a
    /// signed sum of that month's amounts.
    /// </summary>
    public class ServicioMisanex
    {
        public string Servicio { get; set; }
        public string UsuarioServicio { get; set; }
        public decimal Mes1 { get; set; }
        public decimal Mes2 { get; set; }
        public decimal Mes3 { get; set; }
        public decimal Mes4 { get; set; }
        public decimal Mes5 { get; set; }
        public decimal Mes6 { get; set; }
        public decimal Mes7 { get; set; }
        public decimal Mes8 { get; set; }
    }
}
