using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	/// <summary>
	/// Filtro a aplicar sobre los registros de bitácora solicitados
	/// al obtener las entradas de bitácora.
	/// </summary>
	[DataContract]
	public class BitacoraUsuarioFiltroFecha
	{
		/// <summary>
		/// Date bounds default to DateTime.MinValue when not set; nullable members left null carry
		/// no value.
		/// </summary>
		public BitacoraUsuarioFiltroFecha()
		{
		}

		/// <summary>
		/// Obtiene o establece la fecha y hora desde (inclusive) en la cual se comienzan a obtener los registros de bitácora.
		/// </summary>
		[DataMember]
		public DateTime FechaEntradaDesde { get; set; }

		/// <summary>
		/// Obtiene o establece la fecha y hora hasta (inclusive) en la cual se dejan de obtener los registros de bitácora.
		/// </summary>
		[DataMember]
		public DateTime FechaEntradaHasta { get; set; }

		/// <summary>
		/// Obtiene o establece el RUT de la empresa por la cual filtrar los registros de bitácora.
		/// </summary>
		[DataMember]
		public string RutEmpresa { get; set; }

		/// <summary>
		/// Obtiene o establece el usuario por el cual filtrar los registros de bitácora.
		/// </summary>
		[DataMember]
		public string Usuario { get; set; }

		/// <summary>
		/// Filter on the user affected by the action, as opposed to Usuario.
		/// </summary>
		[DataMember]
		public string UsuarioModificado { get; set; }

		/// <summary>
		/// Obtiene la el tipo de entrada por el cual filtrar los registros de bitácora.
		/// </summary>
		[DataMember]
		public BitacoraUsuarioTiposEntrada? TipoEntrada { get; set; }

		/// <summary>
		/// Obtiene o establece la hora desde (inclusive) en la cual se comienzan a obtener los registros de bitácora.
		/// </summary>
		[DataMember]
		public TimeSpan? HoraDesde { get; set; }

		/// <summary>
		/// Obtiene o establece la hora hasta (inclusive) en la cual se dejan de obtener los registros de bitácora.
		/// </summary>
		[DataMember]
		public TimeSpan? HoraHasta { get; set; }

        /// <summary>
        /// Obtiene o establece los tipos de usuarios a filtrar.
        /// </summary>
        [DataMember]
        public TipoUsuario? TipoUsuario { get; set; }
	}
}
