/*
 * Holds product search criteria as plain get/set properties, each marked [DataMember] so the
 * DataContractSerializer carries them across a service boundary, and nothing here applies them.
 * The nullable ints let a caller leave those criteria without a value, while IdEmpresa always
 * carries one and is 0 when never set.
 */
using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class ProductosFilter
	{
		private int _IdEmpresa;
		private string _Codigo;
		private string _Nombre;
		private int? _IdSucursalStock;
		private int? _FamiliaProductos;
		private int? _IdListaPrecios;
		private string _NombreCodigo;

		[DataMember]
		public int IdEmpresa {
            get { return _IdEmpresa; }
            set { _IdEmpresa = value; }
        }

		[DataMember]
		public string Codigo {
            get { return _Codigo; }
            set { _Codigo = value; }
        }

		[DataMember]
		public string Nombre {
            get { return _Nombre; }
            set { _Nombre = value; }
        }

		[DataMember]
		public int? IdSucursalStock {
            get { return _IdSucursalStock; }
            set { _IdSucursalStock = value; }
        }

		[DataMember]
		public int? FamiliaProductos {
            get { return _FamiliaProductos; }
            set { _FamiliaProductos = value; }
        }

		[DataMember]
		public int? IdListaPrecios {
            get { return _IdListaPrecios; }
            set { _IdListaPrecios = value; }
        }

		[DataMember]
		public string NombreCodigo {
            get { return _NombreCodigo; }
            set { _NombreCodigo = value; }
        }
	}
}
