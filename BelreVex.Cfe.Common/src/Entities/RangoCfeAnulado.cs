/*
 * Holds a serializable record of a numbered range, NumeroDesde through NumeroHasta, for one
 * CfeTypes value and series within a company. It also carries optional IdCae and
 * NumeroAutorizacionCae values and reporting dates. Identity rests on Id alone, and the static and
 * instance methods pass every query, paging call, rejection and insert to EntityServices.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class RangoCfeAnulado : EntityBase
    {
        
        public RangoCfeAnulado()
        {

        }
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int IdEmpresa { get; set; }
        [DataMember]
        public CfeTypes TipoCfe { get; set; }
        [DataMember]
        public string Serie { get; set; }
        [DataMember]
        public int NumeroDesde { get; set; }

        [DataMember]
        public int NumeroHasta { get; set; }
        [DataMember]
        public DateTime FechaAlta { get; set; }
        [DataMember]
        public string Comentarios { get; set; }
        [DataMember]
        public DateTime? NoInformarAntesDe { get; set; }
        [DataMember]
        public DateTime? FechaReporteIncluido { get; set; }

        [DataMember]
        public int? IdCae { get; set; }
        [DataMember]
        public long? NumeroAutorizacionCae { get; set; }
        [DataMember]
        public string Usuario { get; set; }
        /// <summary>
        /// Matches on Id only, so two unsaved instances that both still hold the default Id of 0
        /// count as equal; the reference check only skips the comparison.
        /// </summary>
        public bool Equals(RangoCfeAnulado other)
        {
            if (other == null)
                return false;
            if (this == other)
                return true;
            return other.Id == Id;
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as RangoCfeAnulado);
        }
        /// <summary>
        /// Returns Id itself, which keeps hashing consistent with Equals: two objects with Id 7
        /// both hash to 7.
        /// </summary>
        public override int GetHashCode()
        {
            return Id;
        }

        /// <summary>
        /// Fetches the first page of pageSize rows and reports the full match count through
        /// totalRows, which callers need in order to size later GetWithFilterPage calls.
        /// </summary>
        public static List<RangoCfeAnulado> GetWithFilterFirst(RangoCfeAnuladoFilter filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetRangosCfeAnuladosWithFilterFirst(filter, pageSize, out totalRows);
        }
        public static List<RangoCfeAnulado> GetWithFilterPage(RangoCfeAnuladoFilter filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetRangosCfeAnuladosWithFilterPage(filter, pageSize, pageNumber);
        }
        public static void Desaprobar(int id, string comentarios)
        {
            EntityServices.DesaprobarRangoCfeAnulado(id, comentarios);
        }

        public void Insert()
        {
            EntityServices.InsertRangoCfeAnulado(this);
        }
    }
}
