/*
 * Models one configured action to run on a received CFE, as a DataContract entity whose loading,
 * saving, paging and reordering calls all pass straight to EntityServices. The action and its
 * optional condition are stored as serialized text plus a type enum, and the static
 * DeserializarAccion and DeserializarCondicion methods use that enum to pick the concrete Acciones
 * type whose Deserialize reads the text. Insert stores the key it gets back in Id, and Equals and
 * GetHashCode depend on that Id. The chain link and implementation objects are runtime-only
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	/// <summary>
	/// Nueva clase para implementar acciones sobre cfe recibido 
	/// </summary>
	[DataContract()]
	public class Accion : EntityBase
	{

		#region Constructores

		/// <summary>
		/// Leaves every field at its default, so Id is 0 until Insert or a load assigns it.
		/// </summary>
		public Accion() { }
		#endregion

		#region Atributos

		protected int _Id;
		[DataMember()]
    public int Id
    {
			get { return _Id; }
			set { _Id = value; }
    }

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

		protected TipoDesencadenadorAccion _TipoDesencadenador;
		[DataMember()]
    public TipoDesencadenadorAccion TipoDesencadenador
    {
			get { return _TipoDesencadenador; }
			set { _TipoDesencadenador = value; }
    }

		/// <summary>
		/// Position of the action inside its company, group and trigger type, the same scope that
		/// ReasignarOrdenesAcciones receives.
		/// </summary>
		protected int _Orden;
		[DataMember()]
    public int Orden
    {
			get { return _Orden; }
			set { _Orden = value; }
    }

		protected string _Nombre;
		[DataMember()]
    public string Nombre
    {
			get { return _Nombre; }
			set { _Nombre = value; }
    }

		protected bool _Habilitada;
		[DataMember()]
    public bool Habilitada
    {
			get { return _Habilitada; }
			set { _Habilitada = value; }
    }

		/// <summary>
		/// Null when no condition type is set; DeserializarCondicion takes a non-nullable type, so
		/// a caller must check HasValue before passing this value.
		/// </summary>
		protected Nullable<TipoCondicionDesencadenador> _TipoCondicion;
		[DataMember()]
    public Nullable<TipoCondicionDesencadenador> TipoCondicion
    {
			get { return _TipoCondicion; }
			set { _TipoCondicion = value; }
    }

		/// <summary>
		/// Passed as the xml argument of DeserializarCondicion together with TipoCondicion; its
		/// format is whatever that condition type's Deserialize accepts.
		/// </summary>
		protected string _CondicionSerializada;
		[DataMember()]
    public string CondicionSerializada
    {
			get { return _CondicionSerializada; }
			set { _CondicionSerializada = value; }
    }

		protected TipoAccionDesencadenador _TipoAccion;
		[DataMember()]
    public TipoAccionDesencadenador TipoAccion
    {
			get { return _TipoAccion; }
			set { _TipoAccion = value; }
    }

		/// <summary>
		/// Read by DeserializarAccion() together with TipoAccion, so the two must describe the same
		/// type; a mismatched pair goes to the wrong Deserialize.
		/// </summary>
		protected string _AccionSerializada;
		[DataMember()]
    public string AccionSerializada
    {
			get { return _AccionSerializada; }
			set { _AccionSerializada = value; }
    }

		protected string _Descripcion;
		[DataMember()]
    public string Descripcion
    {
			get { return _Descripcion; }
			set { _Descripcion = value; }
    }

		protected Nullable<bool> _DetenerCadenaAccionesAlEjecutar;
		[DataMember()]
    public Nullable<bool> DetenerCadenaAccionesAlEjecutar
    {
			get { return _DetenerCadenaAccionesAlEjecutar; }
			set { _DetenerCadenaAccionesAlEjecutar = value; }
    }

		/// <summary>
		/// Has no DataMember attribute, like AccionImpl and CondicionImpl below, so the
		/// DataContract serializer skips it and it is null after a serialization round trip.
		/// </summary>
		private Accion _siguiente;
    public Accion SiguienteAccion
    {
			get { return _siguiente; }
        set { _siguiente = value; }
    }

		private Acciones.IAccionImpl _AccionImpl;
    public Acciones.IAccionImpl AccionImpl
    {
			get { return _AccionImpl; }
			set { _AccionImpl = value; }
    }

		private Acciones.ICondicionImpl _CondicionImpl;
    public Acciones.ICondicionImpl CondicionImpl
    {
			get { return _CondicionImpl; }
			set { _CondicionImpl = value; }
    }

		#endregion

		#region Operaciones
		/// <summary>
		/// After the null and same-reference checks only Id is compared: two separately loaded
		/// instances with Id 7 are equal, and so are two instances never inserted, since both have
		/// Id 0.
		/// </summary>
		public bool Equals(Accion other)
		{
			if (other == null)
			    return false;

			if (ReferenceEquals(this, other))
			    return true;

			return other.Id == this.Id;
		}

		/// <summary>
		/// Hashes Id alone to match Equals, so an instance whose Id changes, as Insert does, while
		/// it is a dictionary key or set member ends up in the wrong bucket.
		/// </summary>
		public override int GetHashCode()
		{
			return this.Id.GetHashCode();
		}

		public static Accion Get(int id)
		{
			return EntityServices.GetAccion(id);
		}

		/// <summary>
		/// Replaces Id with the key returned by EntityServices.InsertAccion, which Update and
		/// Equals then use.
		/// </summary>
		public void Insert()
		{
		 this.Id=EntityServices.InsertAccion(this);
		}
		public void Update()
		{
		 
		 EntityServices.UpdateAccion(this);
		}
		/// <summary>
		/// Uses this instance's AccionSerializada and TipoAccion with the static overload below.
		/// </summary>
		public Acciones.IAccion DeserializarAccion()
		{
			return DeserializarAccion(this.AccionSerializada, this.TipoAccion);
		}

		/// <summary>
		/// Picks the concrete action type from tipo and lets that type parse the text; errors leave
		/// in one of two shapes, described at the catch clauses.
		/// </summary>
		public static Acciones.IAccion DeserializarAccion(string xml, TipoAccionDesencadenador tipo)
		{
			try
			{
				switch(tipo)
				{				
					case TipoAccionDesencadenador.AceptarComercialmenteCfeRecibido:
						return Acciones.AceptarComercialmenteCfeRecibido.Deserialize(xml);
					case TipoAccionDesencadenador.AgregarNotificacionPull:
						return Acciones.AgregarNotificacionPull.Deserialize(xml);
					case TipoAccionDesencadenador.AgregarNotificacionPush:
						return Acciones.AgregarNotificacionPush.Deserialize(xml);
					case TipoAccionDesencadenador.AsignarEtiqueta:
						return Acciones.AsignarEtiqueta.Deserialize(xml);
					case TipoAccionDesencadenador.EnviarCorreoElectronico:
						return Acciones.EnviarCorreoElectronico.Deserialize(xml);
					case TipoAccionDesencadenador.RechazarComercialmenteCfeRecibido:
						return Acciones.RechazarComercialmenteCfeRecibido.Deserialize(xml);
					case TipoAccionDesencadenador.ConsultarEstadoDgiCfeRecibido:
						return Acciones.ConsultarEstadoDgiCfeRecibido.Deserialize(xml);
					// Reached by any enum value without a case here, including a value cast from
					// an unknown integer.
					default:
						throw new Trx.Exceptions.BugException("Tipo desencadenador deserializar accion");
				}
			}
			catch(Trx.Exceptions.BugException)
			{
				// Rethrown unchanged so an unsupported type is not wrapped by the general catch
				// below; without this clause it would come out as ApplicationException.
				throw;
			}
			catch(Exception ex)
			{
				// Any failure inside a concrete Deserialize is wrapped, and the original exception
				// stays available as InnerException.
				throw new ApplicationException("Error al deserializar la accion del desencadenador", ex);
			}
		}

		/// <summary>
		/// Same dispatch and error handling as DeserializarAccion, over the three condition types.
		/// </summary>
		public static Acciones.ICondicion DeserializarCondicion(string xml, TipoCondicionDesencadenador tipo)
		{
			try
			{
				switch(tipo)
				{				
					case TipoCondicionDesencadenador.ReglaSobreXmlCfe:
						return Acciones.ReglaSobreXmlCfe.Deserialize(xml);
					case TipoCondicionDesencadenador.CfeRecibidoYaExiste:
						return Acciones.CfeRecibidoYaExiste.Deserialize(xml);
					case TipoCondicionDesencadenador.CfeTieneEtiqueta:
						return Acciones.CfeTieneEtiqueta.Deserialize(xml);
					default:
						throw new Trx.Exceptions.BugException("Tipo desencadenador deserializar condicion");
				}
			}
			catch(Trx.Exceptions.BugException)
			{
				throw;
			}
			catch(Exception ex)
			{
				throw new ApplicationException("Error al deserializar la condicion del desencadenador", ex);
			}
		}

		/// <summary>
		/// Returns the first page of at most pageSize rows and reports the full match count through
		/// totalRows; for example, totalRows 45 with pageSize 20 means 3 pages for
		/// GetWithFilterPage to walk.
		/// </summary>
		public static List<Accion> GetWithFilterFirst(AccionesFilter filter, int pageSize, out int totalRows)
		{
			return EntityServices.GetAccionesWithFilterFirst(filter, pageSize, out totalRows);
		}

		public static List<Accion> GetWithFilterPage(AccionesFilter filter, int pageSize, int pageNumber)
		{
			return EntityServices.GetAccionesWithFilterPage(filter, pageSize, pageNumber);
		}

		/// <summary>
		/// ordenAcciones is handed over as given, scoped to one company, group and trigger type.
		/// </summary>
		public static void ReasignarOrdenesAcciones(int idEmpresa, GrupoDesencadenadorAccion grupo, TipoDesencadenadorAccion tipoDesencadenador, List<int> ordenAcciones)
		{
			EntityServices.ReasignarOrdenesAcciones(idEmpresa, grupo, tipoDesencadenador, ordenAcciones);
		}
		#endregion
	}
}
