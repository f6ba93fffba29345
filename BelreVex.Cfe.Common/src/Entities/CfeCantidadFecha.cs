/*
 * Turns a flat list of per-company, per-month CFE counts into two DataTables for a usage report.
 * ObtenerCabezal builds two header rows of month captions and sub-labels. ObtenerDataTable builds
 * one typed row per company, then a total row and an active-company row. Both lay out the same
 * columns: company label, production date, an optional distributor column, then three cells per
 * month for emitted, integration and received counts. The list must be grouped by company with
 * exactly mesesHaciaAtras entries per company, all in the same month order, because rows break on
 * IdEmpresa changes and totals pick months by list position.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class CfeCantidadFecha
    {
        #region <Atributos>

        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public string RutEmpresa { get; set; }

        [DataMember]
        public string RazonSocial { get; set; }

        [DataMember]
        public DateTime FechaSalidaProd { get; set; }

        [DataMember]
        public int CantidadCfeEmitido { get; set; }

        [DataMember]
        public int CantidadCfeRecibido { get; set; }

        [DataMember]
        public int? CantidadCfeIntegracion { get; set; }

        [DataMember]
        public DateTime Fecha { get; set; }

        [DataMember]
        public bool Deshabilitada { get; set; } // Indica si al final de Fecha la empresa estaba deshabilitada.

        [DataMember]
        public string NombreDistribuidor { get; set; }

        [DataMember]
        public string RutDistribuidor { get; set; }

        [DataMember]
        public string TiposCfe { get; set; }

        [DataMember]
        public int? CantidadCfeEmitidosAnual { get; set; }

        [DataMember]
        public int? CantidadUsuarios { get; set; }

        [DataMember]
        public bool? GestionPlus { get; set; }

        [DataMember]
        public int? CantidadCajas { get; set; }

        #endregion // </Atributos>

        /// <summary>
        /// Precondition: cantidades is non-empty, or cantidades[0] throws. A company with fewer
        /// entries than mesesHaciaAtras leaves trailing cells unset, and one with more throws once
        /// the column index runs past the table.
        /// </summary>
        public static DataTable ObtenerDataTable(List<CfeCantidadFecha> cantidades, int mesesHaciaAtras, bool conDistribuidores)
        {
            DataTable res = new DataTable();
            
            res.Columns.Add(new DataColumn("RUT Empresa - Raz√≥n social", System.Type.GetType("System.String")));
            res.Columns.Add(new DataColumn("Fecha salida a producci√≥n", System.Type.GetType("System.DateTime")));

            if (conDistribuidores)
                res.Columns.Add(new DataColumn("Distribuidor", System.Type.GetType("System.String")));

            for (int i = 0; i < mesesHaciaAtras; i++)
            {
                // Three unnamed Int32 columns per month, in the order emitted, integration,
                // received; each data row fills them in that same order.
                res.Columns.Add(new DataColumn("", System.Type.GetType("System.Int32")));
                res.Columns.Add(new DataColumn("", System.Type.GetType("System.Int32")));
                res.Columns.Add(new DataColumn("", System.Type.GetType("System.Int32")));
            }

            DataRow row;

            // Acumulaci√≥n por empresa.
            row = res.NewRow();

            // The first row is opened before the loop, so the loop only closes a row when
            // IdEmpresa changes; the last open row is added after the loop.
            int idEmpresa = cantidades[0].IdEmpresa;
            int columna = 0;
            row[columna++] = cantidades[0].RutEmpresa + " - " + cantidades[0].RazonSocial;
            row[columna++] = cantidades[0].FechaSalidaProd;

            if (conDistribuidores)
            {
                if (!String.IsNullOrEmpty(cantidades[0].NombreDistribuidor))
                    row[columna++] = cantidades[0].NombreDistribuidor + " - " + cantidades[0].RutDistribuidor;
                else
                    row[columna++] = DBNull.Value;
            }

            foreach (CfeCantidadFecha cant in cantidades)
            {
                if (cant.IdEmpresa != idEmpresa)
                {
                    // Salida de la fila anterior y crear una nueva.
                    res.Rows.Add(row);

                    row = res.NewRow();

                    columna = 0;
                    row[columna++] = cant.RutEmpresa + " - " + cant.RazonSocial;
                    row[columna++] = cant.FechaSalidaProd;

                    if (conDistribuidores)
                    {
                        if (!String.IsNullOrEmpty(cant.NombreDistribuidor))
                            row[columna++] = cant.NombreDistribuidor + " - " + cant.RutDistribuidor;
                        else
                            row[columna++] = DBNull.Value;
                    }

                    idEmpresa = cant.IdEmpresa;
                }

                // A disabled company with no emitted or received CFEs gets three empty cells
                // rather than zeros for that month.
                if (cant.Deshabilitada && cant.CantidadCfeEmitido == 0 && cant.CantidadCfeRecibido == 0)
                {
                    row[columna++] = DBNull.Value;
                    row[columna++] = DBNull.Value;
                    row[columna++] = DBNull.Value;
                }
                else
                {
                    row[columna++] = cant.CantidadCfeEmitido;
                    // DataRow cells represent a missing value with DBNull, so a null integration
                    // count is stored that way.
                    if (cant.CantidadCfeIntegracion == null)
                        row[columna++] = DBNull.Value;
                    else
                        row[columna++] = cant.CantidadCfeIntegracion;
                    row[columna++] = cant.CantidadCfeRecibido;
                }
            }
            // Salida de la √∫ltima fila.
            res.Rows.Add(row);

            // Suma por cada item de mes hacia atr√°s.
            row = res.NewRow();

            columna = 0;
            row[columna++] = "Total";
            row[columna++] = DBNull.Value;

            if (conDistribuidores)
                row[columna++] = DBNull.Value;

            for (int i = 0; i < mesesHaciaAtras; i++)
            {
                // Position modulo mesesHaciaAtras picks the same month from every company: with 3
                // months and two companies (6 entries), month 0 sums indices 0 and 3.
                var cantsByFecha = cantidades.Where(dd => (cantidades.IndexOf(dd) % mesesHaciaAtras) == i).ToArray();
                row[columna++] = cantsByFecha.Sum(cdb => cdb.CantidadCfeEmitido);
                // Sum over int? skips null integration counts and yields 0 when all of them are
                // null.
                row[columna++] = cantsByFecha.Sum(cdb => cdb.CantidadCfeIntegracion);
                row[columna++] = cantsByFecha.Sum(cdb => cdb.CantidadCfeRecibido);
            }
            res.Rows.Add(row);

            // Cantidad de empresas por mes hacia atr√°s. Las empresas deshabilitadas no se toman
            // en la suma.
            row = res.NewRow();
            columna = 0;
            row[columna++] = "Cantidad de empresas activas";
            row[columna++] = DBNull.Value;

            if (conDistribuidores)
                row[columna++] = DBNull.Value;

            for (int i = 0; i < mesesHaciaAtras; i++)
            {
                // An entry counts as active unless it is disabled and has neither emitted nor
                // received CFEs, the same test that blanks its cells above; the other two month
                // cells stay empty.
                var cantsByFecha = cantidades.Where(cdb => (cantidades.IndexOf(cdb) % mesesHaciaAtras) == i)
                                             .Where(cdb => ((!cdb.Deshabilitada) || ((cdb.CantidadCfeEmitido != 0) || (cdb.CantidadCfeRecibido != 0)))); 
                row[columna++] = cantsByFecha.Count();
                row[columna++] = DBNull.Value;
                row[columna++] = DBNull.Value;
            }
            res.Rows.Add(row);

            

            return res;
        }

        /// <summary>
        /// Produces the two header rows for ObtenerDataTable's output, with the same column count:
        /// for 2 months with distributors, 2 + 2*3 + 1 = 9 string columns.
        /// </summary>
        public static DataTable ObtenerCabezal(List<CfeCantidadFecha> cantidades, int mesesHaciaAtras, bool conDistribuidores)
        { 
            DataTable res = new DataTable();
            for(int i = 0; i < 2 + mesesHaciaAtras * 3 + (conDistribuidores ? 1 : 0); i++)
                res.Columns.Add(new DataColumn("", System.Type.GetType("System.String")));

            DataRow row;
            
            // Primera fila
            row = res.NewRow();
            int columna = 0;
            row[columna++] = "RUT Empresa - Raz√≥n social";
            row[columna++] = "Fecha salida a producci√≥n";
            if (conDistribuidores)
                row[columna++] = "Distribuidor";

            for (int i = 0; i < mesesHaciaAtras; i++)
            {
                // Captions come from the first mesesHaciaAtras entries, so from the first
                // company's months. es-UY month names are lower-case, so the first letter is
                // upper-cased, e.g. 'marzo' becomes 'Marzo'. Each caption fills the first of its
                // three columns.
                var mes = cantidades[i].Fecha.ToString("MMMM yyyy", new System.Globalization.CultureInfo("es-UY"));
                row[columna++] = mes.ToUpper()[0].ToString() + mes.Substring(1);
                row[columna++] = DBNull.Value;
                row[columna++] = DBNull.Value;
            }
            res.Rows.Add(row);

            // Segunda fila
            row = res.NewRow();
            row[0] = DBNull.Value;
            row[1] = DBNull.Value;
            if (conDistribuidores)
                row[2] = DBNull.Value;

            for (int i = 0; i < mesesHaciaAtras; i++)
            {
                // Sub-labels start after the two fixed columns and the optional distributor
                // column: with distributors and i = 1 they land in columns 6, 7 and 8.
                row[2 + (conDistribuidores ? 1 : 0) + i * 3] = "Emitidos";
                row[3 + (conDistribuidores ? 1 : 0) + i * 3] = "Webservice integraci√≥n";
                row[4 + (conDistribuidores ? 1 : 0) + i * 3] = "Recibidos";
            }

            
            res.Rows.Add(row);


            return res;
        }
    }

    [DataContract]
    public class CfeCantidadFechaResponse
    {
        [DataMember]
        public List<CfeCantidadFecha> SumarioDeUso { get; set; }

        [DataMember]
        public bool FechaTotalmenteCalculada { get; set; }
    }
}
