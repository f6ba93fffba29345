/*
 * Carries the criteria that RangoCfePendienteAnulacion.GetWithFilterFirst and GetWithFilterPage
 * pass on to EntityServices. Every criterion but IdEmpresa is nullable, so a caller can leave it
 * without a value.
 */
using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class RangoCfePendienteAnulacionFilter
	{
		private int _IdEmpresa;
		private CfeTypes? _TipoCfe;
		private string _Serie;
		/// <summary>
		/// A single number, unlike the entity's NumeroDesde/NumeroHasta pair, and nothing here says
		/// how it is matched against that range.
		/// </summary>
		private int? _Numero;
		private EstadoRangoCfePendienteAnulacion? _Estado;

		[DataMember]
		public int IdEmpresa {
            get { return _IdEmpresa; }
            set { _IdEmpresa = value; }
        }

		[DataMember]
		public CfeTypes? TipoCfe {
            get { return _TipoCfe; }
            set { _TipoCfe = value; }
        }

		[DataMember]
		public string Serie {
            get { return _Serie; }
            set { _Serie = value; }
        }

		[DataMember]
		public int? Numero {
            get { return _Numero; }
            set { _Numero = value; }
        }

		[DataMember]
		public EstadoRangoCfePendienteAnulacion? Estado {
            get { return _Estado; }
            set { _Estado = value; }
        }
	}
}
