/*
 * Holds a customer or supplier record as a serializable data contract and passes every load, save,
 * search, export and account-statement operation to EntityServices. Instance methods hand the
 * service either the object itself or its Id, and Insert is the step that writes the generated key
 * into Id. Static methods cover lookups by id, filter, issued document or recurring-billing plan.
 * Customer and supplier statement operations come in mirrored pairs that differ in the service
 * entry called and in the receipt and withholding types they accept.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.FacturacionRecurrente;

namespace BelreVex.Cfe.Common.Entities
{
	/// <summary>
	/// Only members marked DataMember take part in serialization; the class has no logic of its own
	/// beyond equality, hashing and the document-type mapping at the end.
	/// </summary>
	[DataContract]
    public class Cliente : EntityBase
    {
		[DataMember]
		public long Id { get; set; }

		[DataMember]
		public int IdEmpresa { get; set; }

		/// <summary>
		/// ObtenerCodigoTipoDocumento turns the values 1, 2, 3, 5, 6 and 7 of this field into text
		/// codes and any other value into an empty string.
		/// </summary>
		[DataMember]
		public int TipoDocumento { get; set; }

		
		[DataMember]
		public string CodigoPais { get; set; }

		
		[DataMember]
		public string NombrePais { get; set; }

		[DataMember]
		public string NroDocumento { get; set; }

		[DataMember]
		public string RazonSocial { get; set; }

		[DataMember]
		public string NombreComercial { get; set; }

		
		[DataMember]
		public string Direccion { get; set; }

		
		[DataMember]
		public string Ciudad { get; set; }

		
		[DataMember]
		public string DepProvEstado { get; set; }

		
		[DataMember]
		public string CodigoPostal { get; set; }

		
		[DataMember]
		public string InfoAdicional { get; set; }

		
		[DataMember]
		public string Telefono1 { get; set; }

		
		[DataMember]
		public string Telefono2 { get; set; }

		
		[DataMember]
		public string EmailEnvioRepImpresa { get; set; }

		
		[DataMember]
		public string LugarDestinoEntrega { get; set; }

		[DataMember]
		public bool? NoImprimirRepImpresa { get; set; }

		
		[DataMember]
		public TipoCliente? Tipo { get; set; }

		
		[DataMember]
		public decimal? PorcentajeAjustePrecios { get; set; }

		
		[DataMember]
		public int? IdListaPrecios { get; set; }

		
		[DataMember]
		public int? IndicadorFacturacionHabitual { get; set; }

		
		[DataMember]
		public int? CondicionDeVenta { get; set; }

		
		[DataMember]
		public string TipoMonedaHabitual { get; set; }

		
		[DataMember]
		public bool? LlevaCuentaCorriente { get; set; }

		
		[DataMember]
		public bool? LlevaCuentaCorrienteProveedor { get; set; }

		
		[DataMember]
		public string AsignadoA { get; set; }

		
		[DataMember]
		public string PersonaContacto { get; set; }

		
		[DataMember]
		public int? IdPlantillaCorreo { get; set; }
		
		
		[DataMember]
		public string FormatoRepImpresa { get; set; }

		
		[DataMember]
		public bool EnviarPfe { get; set; }

		
		[DataMember]
		public bool EnviarSistarbanc { get; set; }

		[DataMember]
		public string CodigoContable { get; set; }

		[DataMember]
		public string CodigoProveedor { get; set; }

		[DataMember]
		public string CodigoGasto { get; set; }

        /// <summary>
        /// These lists stay null unless a constructor or a loading call fills them, so callers
        /// should check for null before iterating.
        /// </summary>
        [DataMember]
        public List<LeyendaObligatoria> LeyendasObligatorias { get; set; }

		[DataMember]
		public List<DireccionAdicionalCliente> DireccionesAdicionales { get; set; }

		[DataMember]
		public List<PlanificacionRecurrenteVariable> VariablesFacturacionRecurrente { get; set; }

		[DataMember]
		public List<string> MonedasEstadoCuentaInicializado { get; set; }

		[DataMember]
		public List<string> MonedasEstadoCuentaInicializadoProv { get; set; }

		[DataMember]
		public List<LimiteCreditoCliente> LimitesCredito { get; set; }

		/// <summary>
		/// Leaves every property at its default: all lists are null and Id is 0.
		/// </summary>
		public Cliente()
		{

		}

		/// <summary>
		/// Fills VariablesFacturacionRecurrente only when the flag is true. With false, that list
		/// stays null and idEmpresa is ignored. The IdEmpresa property is not set here in either
		/// case.
		/// </summary>
		public Cliente(bool cargarVariablesFacturacionRecurrente, int idEmpresa)
		{
			if (cargarVariablesFacturacionRecurrente)
				VariablesFacturacionRecurrente = EntityServices.ObtenerVariablesFacturacionRecurrente(idEmpresa);
		}

        /// <summary>
        /// Two instances are equal when their Id values match, so two unsaved objects that both
        /// have Id 0 compare equal. A null argument returns false, and the same reference returns
        /// true before Id is compared.
        /// </summary>
        public bool Equals(Cliente other)
        {
            if (other == null)
                return false;

			if (ReferenceEquals(this, other))
				return true;

			return other.Id == this.Id;
        }

        /// <summary>
        /// Hashes only Id, which matches Equals(Cliente). Changing Id after adding the object to a
        /// hash set or dictionary leaves it in the wrong bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

		public static Cliente Get(long id, bool cargarDatosAdicionales = false)
		{
			return EntityServices.GetCliente(id, cargarDatosAdicionales);
		}

		/// <summary>
		/// Overwrites Id with the key the service returns. Later calls that pass this.Id, such as
		/// GetFechaInicializacionCliente, then use the new key.
		/// </summary>
		public void Insert()
		{
			this.Id = EntityServices.InsertCliente(this);

		}

		public void Update()
		{
			EntityServices.UpdateCliente(this);

		}

		public void Delete()
		{
			EntityServices.DeleteCliente(this);

		}

		/// <summary>
		/// Both load flags default to false here, whereas GetWithFilterPage defaults cargarMonedas
		/// to true.
		/// </summary>
		public static List<Cliente> BuscarClientes(ClientesFilter filtro, bool cargarMonedas = false, bool cargarDireccionesAdicionales = false)
		{
			return EntityServices.BuscarClientes(filtro, cargarMonedas, cargarDireccionesAdicionales);
		}

		public static List<DireccionAdicionalCliente> SelectDireccionesAdicionalesCliente(long idCliente)
		{
			return EntityServices.SelectDireccionesAdicionales(idCliente);
		}
		
		/// <summary>
		/// Returns the first page together with the total matching row count through totalRows.
		/// Later pages come from GetWithFilterPage, which returns no count.
		/// </summary>
		public static List<Cliente> GetWithFilterFirst (ClientesFilter filter, int pageSize, out int totalRows)
		{
			return EntityServices.GetClientesWithFilterFirst(filter, pageSize, out totalRows);
		}

		public static List<Cliente> GetWithFilterPage(ClientesFilter filter, int pageSize, int pageNumber, bool cargarMonedas = true)
		{
			return EntityServices.GetClientesWithFilterPage(filter, pageSize, pageNumber, cargarMonedas);
		}


		/// <summary>
		/// Passes this object and every argument to the service unchanged; td is optional and
		/// forwarded as given. The trailing false is fixed here, whereas the supplier variant lets
		/// callers choose the value in that position.
		/// </summary>
		public void InicializarEstadoCuentaCliente(
			List<long> idsComprobantesPendientes, 
			List<long> cfnePendientes, 
			string moneda, 
			Dictionary<long, List<Tuple<long, decimal, TipoReferencia>>> notasCredito, 
			List<Recibo> recibos, 
			List<ResguardoRecibido> resguardos, 
			DateTime fechaSaldoInicial, 
			decimal saldoInicial,
			decimal saldoInicialNotasAsociadas,
			List<Tuple<long, decimal, TipoReferencia>> saldoAFavorNotas,
			ITransactionDescriptor td = null
			)
		{
			EntityServices.InicializarEstadoCuentaCliente(this, idsComprobantesPendientes, cfnePendientes, moneda, notasCredito, recibos, resguardos, fechaSaldoInicial, saldoInicial, saldoInicialNotasAsociadas, saldoAFavorNotas, td, false);
		}

		/// <summary>
		/// Supplier-side counterpart of the customer setup above, taking supplier receipts and
		/// issued withholdings. The service receives esEmision as its final argument.
		/// </summary>
		public void InicializarEstadoCuentaProveedor(
			List<long> idsComprobantesPendientes, 
			List<long> idsCfnePendientes, 
			string moneda, 
			Dictionary<long, List<Tuple<long, decimal, TipoReferencia>>> notasCredito, 
			List<ReciboProveedor> recibos, 
			List<ResguardoEmitido> resguardos, 
			DateTime fechaSaldoInicial, 
			decimal saldoInicial,
			decimal saldoInicialNotasAsociadas,
			List<Tuple<long, decimal, TipoReferencia>> saldoAFavorNotas, 
			ITransactionDescriptor td = null,
			bool esEmision = false)
		{
			EntityServices.InicializarEstadoCuentaProveedor(this, idsComprobantesPendientes, idsCfnePendientes, moneda, notasCredito, recibos, resguardos, fechaSaldoInicial, saldoInicial, saldoInicialNotasAsociadas, saldoAFavorNotas, td, esEmision);
		}

		/// <summary>
		/// The currency string selects which statement is removed. The supplier side has its own
		/// method below, taking the same argument.
		/// </summary>
		public void EliminarEstadoCuentaCliente(string moneda)
		{
			EntityServices.EliminarEstadoCuentaCliente(this, moneda);
		}

		public void EliminarEstadoCuentaProveedor(string moneda)
		{
			EntityServices.EliminarEstadoCuentaProveedor(this, moneda);
		}

		public static Cliente GetClienteFromCfeEmitido(long idCfe)
		{
			return EntityServices.GetClienteFromCfeEmitido(idCfe);
		}

		/// <summary>
		/// The nullable result is passed back unchanged, so callers must handle null. The lookup
		/// uses Id rather than the whole object.
		/// </summary>
		public DateTime? GetFechaInicializacionCliente(string moneda)
		{
			return EntityServices.GetFechaInicializacionCliente(this.Id, moneda);
		}

		public DateTime? GetFechaInicializacionProveedor(string moneda)
		{
			return EntityServices.GetFechaInicializacionProveedor(this.Id, moneda);
		}

		/// <summary>
		/// Returns a spreadsheet export driven by a column selection. Exportar instead takes
		/// general ParametrosExportacion, and both accept the same filter type.
		/// </summary>
		public static ResultadoExportacion ExportarExcel(ClienteColumnasReporte columnas, ClientesFilter filter)
		{
			return EntityServices.ExportarClientesExcel(columnas, filter);
		}

		public static ResultadoExportacion Exportar(ParametrosExportacion parametros, ClientesFilter filter)
		{
			return EntityServices.ExportarClientes(parametros, filter);
		}

		public static List<Cliente> GetByIdFacturacionRecurrentePlanificada(int idPlanificada)
		{
			return EntityServices.GetClientesByIdFacturacionRecurrentePlanificada(idPlanificada);
		}


		/// <summary>
		/// Same column-based export as ExportarExcel, but it selects customers by recurring-billing
		/// plan id instead of by filter.
		/// </summary>
		public static ResultadoExportacion ExportarExcelByIdFacturacionRecurrentePlanificada(ClienteColumnasReporte columnas, int idPlanificada)
		{
			return EntityServices.ExportarClientesExcelByIdFacturacionRecurrentePlanificada(columnas, idPlanificada);
		}

		/// <summary>
		/// Unlike the statement set-up methods, no transaction descriptor can be supplied here;
		/// null is always passed. The list uses the same Tuple&lt;long, decimal, TipoReferencia&gt;
		/// shape as saldoAFavorNotas.
		/// </summary>
		public void UtilizarSaldoAFavor(string moneda, List<Tuple<long, decimal, TipoReferencia>> listaReferencias, string comentario)
		{
			EntityServices.UtilizarSaldoAFavor(this, moneda, listaReferencias, comentario, null);
		}

		/// <summary>
		/// Supplier-side mirror of UtilizarSaldoAFavor with identical arguments, also fixing the
		/// descriptor to null.
		/// </summary>
		public void UtilizarSaldoAFavorProv(string moneda, List<Tuple<long, decimal, TipoReferencia>> listaReferencias, string comentario)
		{
			EntityServices.UtilizarSaldoAFavorProveedor(this, moneda, listaReferencias, comentario, null);
		}

		/// <summary>
		/// Only 1, 2, 3, 5, 6 and 7 map to a code, so 4, 0, negative and larger values all return
		/// string.Empty. For example, 5 yields its fixed code while 4 yields an empty string.
		/// </summary>
		internal static string ObtenerCodigoTipoDocumento(int tipoDocumento)
		{
			switch (tipoDocumento)
			{
				// Each case returns at once, so no case falls through to the next.
				case 1:
					return (A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(39554));

				case 2:
					return (A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(39561));

				case 3:
					return (A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(39568));

				case 5:
					return (A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(39573));

				case 6:
					return (A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(39592));

				case 7:
					return (A.c142a59d0f7d92c2cadb5dcc260248a34.c70fa3f173d207ce877c6843fe3d7c2c4(39599));
				default:
					return string.Empty;
			}
		}
	}
}
