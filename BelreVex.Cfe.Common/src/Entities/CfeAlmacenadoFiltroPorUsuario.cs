using System.Xml.Serialization;
using System.Xml.XPath;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	/// <summary>
	/// Filtro a aplicar sobre los CFE almacenados a obtener.
	/// </summary>
	[DataContract]
	public class CfeAlmacenadoFiltroPorUsuario
	{
		/// <summary>
		/// IdEmpresa defaults to zero and UsuarioCreacion to null until set.
		/// </summary>
		public CfeAlmacenadoFiltroPorUsuario()
		{
		}

		/// <summary>
		/// Obtiene o establece el ID de la empresa del CFE almacenado a obtener.
		/// </summary>
		[DataMember]
        public int IdEmpresa { get; set; }

		/// <summary>
		/// Obtiene o establece el nombre del usuario que da de alta el CFE almacenado.
		/// </summary>
		[DataMember]
		public string UsuarioCreacion { get; set; }
	}
}
