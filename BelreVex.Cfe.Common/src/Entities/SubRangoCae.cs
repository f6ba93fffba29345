/*
 * Describes a CAE sub-range (a Desde..Hasta number span with its series, CFE type, issuing point
 * and state) and lays lists of them out as a five-column report table. ObtenerAnchosColumnas
 * returns five widths, one for each column ObtenerDataTable creates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class SubRangoCae : EntityBase
    {
        public SubRangoCae()
        {

        }

        [DataMember]
        public int Desde { get; set; }
        [DataMember]
        public int Hasta { get; set; }
        [DataMember]
        public string PuntoDeEmision { get; set; }
        [DataMember]
        public EstadoSubRangoCae Estado { get; set; }
        [DataMember]
        public DateTime? Reporte { get; set; }
        [DataMember]
        public string Comentarios { get; set; }
        [DataMember]
        public CfeTypes TipoCfe { get; set; }
        [DataMember]
        public string Serie { get; set; }

        public static List<int> ObtenerAnchosColumnas()
        {
            // Five widths, as many as the columns ObtenerDataTable builds; adding or removing a
            // column means changing both lists together.
            return new List<int>() { 235, 70, 120, 120, 220 };
        }

        /// <summary>
        /// A null list still returns the table with all five columns and no rows; otherwise rows
        /// follow the list order.
        /// </summary>
        public static DataTable ObtenerDataTable(LinkedList<SubRangoCae> subrangos)
        {
            DataTable dt = new DataTable();

            dt.Columns.Add(new DataColumn(@"DGI TipoCFE", System.Type.GetType(@"System.String")));
            dt.Columns.Add(new DataColumn(@"Serie", System.Type.GetType(@"System.String")));
            dt.Columns.Add(new DataColumn(@"Desde", System.Type.GetType(@"System.Int32")));
            dt.Columns.Add(new DataColumn(@"Hasta", System.Type.GetType(@"System.Int32")));
            dt.Columns.Add(new DataColumn(@"Punto Emision", System.Type.GetType(@"System.String")));

            if (subrangos != null)
            {
                DataRow dr;

                foreach (var subrango in subrangos)
                {
                    dr = dt.NewRow();
                    dr[0] = subrango.TipoCfe;
                    dr[1] = subrango.Serie;
                    dr[2] = subrango.Desde;
                    dr[3] = subrango.Hasta;
                    dr[4] = subrango.PuntoDeEmision;

                    dt.Rows.Add(dr);
                }
            }

            return dt;
        }
    }
}
