/*
 * Describes a serializable range of CFE numbers from NumeroDesde to NumeroHasta for one company,
 * type and series, with its state, comments, user and optional CAE data. Its identity is the Id
 * alone, used by both Equals and GetHashCode. The static methods pass straight through to
 * EntityServices: two query a page of ranges through RangoCfePendienteAnulacionFilter, and three
 * change the state of ranges chosen by Id.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class RangoCfePendienteAnulacion : EntityBase
	{
		private int _Id;
		private int _IdEmpresa;
		private CfeTypes _TipoCfe;
		private string _Serie;
		private int _NumeroDesde;
		private int _NumeroHasta;
		private DateTime _FechaAlta;
		private string _Comentarios;
		/// <summary>
		/// Null when the range has no CAE; NumeroAutorizacionCae below is nullable in the same way.
		/// </summary>
		private int? _IdCae;
		private EstadoRangoCfePendienteAnulacion _Estado;
		private string _Usuario;
		private long? _NumeroAutorizacionCae;

		public RangoCfePendienteAnulacion()
			: base()
		{ }



		[DataMember]
		public int Id {
            get { return _Id; }
            set { _Id = value; }
        }

		[DataMember]
		public int IdEmpresa {
            get { return _IdEmpresa; }
            set { _IdEmpresa = value; }
        }

		[DataMember]
		public CfeTypes TipoCfe {
            get { return _TipoCfe; }
            set { _TipoCfe = value; }
        }

		[DataMember]
		public string Serie {
            get { return _Serie; }
            set { _Serie = value; }
        }

		[DataMember]
		public int NumeroDesde {
            get { return _NumeroDesde; }
            set { _NumeroDesde = value; }
        }

		[DataMember]
		public int NumeroHasta {
            get { return _NumeroHasta; }
            set { _NumeroHasta = value; }
        }

		[DataMember]
		public DateTime FechaAlta {
            get { return _FechaAlta; }
            set { _FechaAlta = value; }
        }

		[DataMember]
		public string Comentarios {
            get { return _Comentarios; }
            set { _Comentarios = value; }
        }

		[DataMember]
		public int? IdCae {
            get { return _IdCae; }
            set { _IdCae = value; }
        }

		[DataMember]
		public EstadoRangoCfePendienteAnulacion Estado {
            get { return _Estado; }
            set { _Estado = value; }
        }

		[DataMember]
		public string Usuario {
            get { return _Usuario; }
            set { _Usuario = value; }
        }

		[DataMember]
		public long? NumeroAutorizacionCae {
            get { return _NumeroAutorizacionCae; }
            set { _NumeroAutorizacionCae = value; }
        }


        /// <summary>
        /// Compares only Id, so two instances with Id 5 but different Serie or Estado are equal.
        /// This overload is chosen only when the argument's static type is
        /// RangoCfePendienteAnulacion.
        /// </summary>
        public bool Equals(RangoCfePendienteAnulacion other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.Id == Id;
        }

        /// <summary>
        /// Returns the Id itself, so objects that this Equals calls equal also share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return Id;
        }

        /// <summary>
        /// Unlike GetWithFilterPage, this also returns the total number of matching rows through
        /// the out parameter.
        /// </summary>
        public static List<RangoCfePendienteAnulacion> GetWithFilterFirst(RangoCfePendienteAnulacionFilter filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetRangosCfePendientesAnulacionWithFilterFirst(filter, pageSize, out totalRows);
        }

        public static List<RangoCfePendienteAnulacion> GetWithFilterPage(RangoCfePendienteAnulacionFilter filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetRangosCfePendientesAnulacionWithFilterPage(filter, pageSize, pageNumber);
        }

        /// <summary>
        /// Takes several ids and one comment string for all of them, while MarcarComoPendiente
        /// below takes one id.
        /// </summary>
        public static void Descartar(List<int> ids, string comentarios)
        {
            EntityServices.DescartarRangoCfePendienteAnulacion(ids, comentarios);
        }

        /// <summary>
        /// Takes only ids and no comment, unlike Descartar and MarcarComoPendiente.
        /// </summary>
        public static void Anular(List<int> ids)
        {
            EntityServices.AnularRangoCfePendienteAnulacion(ids);
        }

        public static void MarcarComoPendiente(int id, string comentarios)
        {
            EntityServices.MarcarComoPendienteRangoCfePendienteAnulacion(id, comentarios);
        }
	}
}
