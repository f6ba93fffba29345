/*
 * Holds the search criteria that Accion.GetWithFilterFirst and GetWithFilterPage pass on to
 * EntityServices; it stores data only and has no operations.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	/// <summary>
	/// Filtro para acciones de desencadenadores
	/// </summary>
	[DataContract()]
	public class AccionesFilter
	{

		#region Constructores

		public AccionesFilter() { }
		#endregion

		#region Atributos

		protected int _IdEmpresa;
		[DataMember()]
    public int IdEmpresa
    {
			get { return _IdEmpresa; }
			set { _IdEmpresa = value; }
    }

		protected GrupoDesencadenadorAccion _Grupo;
		[DataMember()]
    public GrupoDesencadenadorAccion Grupo
    {
			get { return _Grupo; }
			set { _Grupo = value; }
    }

		/// <summary>
		/// Nullable so a filter can leave the trigger type unset, while IdEmpresa and Grupo always
		/// carry a value, their defaults if never assigned.
		/// </summary>
		protected Nullable<TipoDesencadenadorAccion> _TipoDesencadenador;
		[DataMember()]
    public Nullable<TipoDesencadenadorAccion> TipoDesencadenador
    {
			get { return _TipoDesencadenador; }
			set { _TipoDesencadenador = value; }
    }

		protected string _Nombre;
		[DataMember()]
    public string Nombre
    {
			get { return _Nombre; }
			set { _Nombre = value; }
    }

		#endregion

		#region Operaciones
		#endregion
	}
}
