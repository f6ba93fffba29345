/*
 * Holds the column selection (bool properties) and widths (int Width properties) for a customer
 * report, and builds its header line. Widths are set in the constructor and again after data
 * contract deserialization, overwriting any values read. Id, IdEmpresa, LugarDestinoEntrega and
 * PersonaContacto get no width there, so theirs stay 0 on a new instance. ObtenerCabezal reads the
 * bool flags by reflection, so the header reflects whatever AsignarCamposPorDefecto or other code
 * has set.
 */
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;

namespace BelreVex.Cfe.Common.Exportation
{
	[DataContract]
	public sealed class ClienteColumnasReporte : ColumnasReporteBase
	{
		public ClienteColumnasReporte()
		{
			InitializeWidths(new StreamingContext());
		}
		/// <summary>
		/// This runs after deserialization because the serializer skips the constructor; without
		/// it, a deserialized instance would hold only the widths present in the stream.
		/// </summary>
		[OnDeserialized]
		void InitializeWidths(StreamingContext context)
		{
			WidthTipoDocumento = 160;
			WidthCodigoPais = 135;
			WidthNombrePais = 135;
			WidthNroDocumento = 190;
			WidthRazonSocial = 320;
			WidthNombreComercial = 320;
			WidthDireccion = 320;
			WidthCiudad = 215;
			WidthDepProvEstado = 215;
			WidthCodigoPostal = 110;
			WidthInfoAdicional = 235;
			WidthTelefono1 = 95;
			WidthTelefono2 = 95;
			WidthEmailEnvioRepImpresa = 205;
			WidthNoImprimirRepImpresa = 105;
			WidthPorcentajeAjustePrecios = 165;
			WidthIdListaPrecios = 175;
			WidthIndicadorFacturacionHabitual = 150;
			WidthCondicionDeVenta = 160;
			WidthTipoMonedaHabitual = 140;
			WidthLlevaCuentaCorriente = 145;
			WidthLlevaCuentaCorrienteProveedor = 250;
			WidthFormatoRepImpresa = 180;
			WidthCliente_Tipo = 125;
			WidthCodigoContable = 235;
			WidthCodigoProveedor = 235;
			WidthCodigoGasto = 235;
		}

		[DataMember]
		public bool Id { get; set; }

		[DataMember]
		public int WidthId { get; set; }

		[DataMember]
		public bool IdEmpresa { get; set; }

		[DataMember]
		public int WidthIdEmpresa { get; set; }

		[DataMember]
		public bool TipoDocumento { get; set; }

		[DataMember]
		public int WidthTipoDocumento { get; set; }

		[DataMember]
		public bool CodigoPais { get; set; }

		[DataMember]
		public int WidthCodigoPais { get; set; }

		[DataMember]
		public bool NombrePais { get; set; }

		[DataMember]
		public int WidthNombrePais { get; set; }

		[DataMember]
		public bool NroDocumento { get; set; }

		[DataMember]
		public int WidthNroDocumento { get; set; }

		[DataMember]
		public bool RazonSocial { get; set; }

		[DataMember]
		public int WidthRazonSocial { get; set; }

		[DataMember]
		public bool NombreComercial { get; set; }

		[DataMember]
		public int WidthNombreComercial { get; set; }

		[DataMember]
		public bool Direccion { get; set; }

		[DataMember]
		public int WidthDireccion { get; set; }

		[DataMember]
		public bool Ciudad { get; set; }

		[DataMember]
		public int WidthCiudad { get; set; }

		[DataMember]
		public bool DepProvEstado { get; set; }

		[DataMember]
		public int WidthDepProvEstado { get; set; }

		[DataMember]
		public bool CodigoPostal { get; set; }

		[DataMember]
		public int WidthCodigoPostal { get; set; }

		[DataMember]
		public bool InfoAdicional { get; set; }

		[DataMember]
		public int WidthInfoAdicional { get; set; }

		[DataMember]
		public bool Telefono1 { get; set; }

		[DataMember]
		public int WidthTelefono1 { get; set; }

		[DataMember]
		public bool Telefono2 { get; set; }

		[DataMember]
		public int WidthTelefono2 { get; set; }

		[DataMember]
		public bool EmailEnvioRepImpresa { get; set; }

		[DataMember]
		public int WidthEmailEnvioRepImpresa { get; set; }

		[DataMember]
		public bool LugarDestinoEntrega { get; set; }

		[DataMember]
		public int WidthLugarDestinoEntrega { get; set; }

		[DataMember]
		public bool NoImprimirRepImpresa { get; set; }

		[DataMember]
		public int WidthNoImprimirRepImpresa { get; set; }

		[DataMember]
		public bool PorcentajeAjustePrecios { get; set; }

		[DataMember]
		public int WidthPorcentajeAjustePrecios { get; set; }

		[DataMember]
		public bool IdListaPrecios { get; set; }

		[DataMember]
		public int WidthIdListaPrecios { get; set; }

		[DataMember]
		public bool IndicadorFacturacionHabitual { get; set; }

		[DataMember]
		public int WidthIndicadorFacturacionHabitual { get; set; }

		[DataMember]
		public bool CondicionDeVenta { get; set; }

		[DataMember]
		public int WidthCondicionDeVenta { get; set; }

		[DataMember]
		public bool TipoMonedaHabitual { get; set; }

		[DataMember]
		public int WidthTipoMonedaHabitual { get; set; }

		[DataMember]
		public bool LlevaCuentaCorriente { get; set; }

		[DataMember]
		public int WidthLlevaCuentaCorriente { get; set; }

		[DataMember]
		public bool LlevaCuentaCorrienteProveedor { get; set; }

		[DataMember]
		public int WidthLlevaCuentaCorrienteProveedor { get; set; }

		[DataMember]
		public bool PersonaContacto { get; set; }

		[DataMember]
		public int WidthPersonaContacto { get; set; }

		[DataMember]
		public bool FormatoRepImpresa { get; set; }

		[DataMember]
		public int WidthFormatoRepImpresa { get; set; }

		[DataMember]
		public bool Cliente_Tipo { get; set; }

		[DataMember]
		public int WidthCliente_Tipo { get; set; }

		[DataMember]
		public bool CodigoContable { get; set; }

		[DataMember]
		public int WidthCodigoContable { get; set; }

		[DataMember]
		public bool CodigoProveedor { get; set; }

		[DataMember]
		public int WidthCodigoProveedor { get; set; }

		[DataMember]
		public bool CodigoGasto { get; set; }

		[DataMember]
		public int WidthCodigoGasto { get; set; }

		/// <summary>
		/// Adds four columns without clearing the others. On a fresh instance, a non-import header
		/// built right after contains exactly these four names.
		/// </summary>
		public override void AsignarCamposPorDefecto()
		{
			NroDocumento = true;
			RazonSocial = true;
			Direccion = true;
			Ciudad = true;
		}

		/// <summary>
		/// Returns column names joined by separador. esParaImportacion chooses a fixed import
		/// layout instead of the current selection.
		/// </summary>
		public string ObtenerCabezal(char separador, bool esParaImportacion = false)
		{
			var resultado = new StringBuilder();

			if (esParaImportacion)
			{
				// The import layout has twelve fixed names and ignores the flags. With ';' it
				// starts "TipoDocumento;NroDocumento;" and ends with "EmailEnvioRepImpresa", with
				// no trailing separator.
				resultado.Append(@"TipoDocumento" + separador
					+ @"NroDocumento" + separador
					+ @"RazonSocial" + separador
					+ @"NombreComercial" + separador
					+ @"Direccion" + separador
					+ @"Ciudad" + separador
					+ @"DepProvEstado" + separador
					+ @"CodigoPais" + separador
					+ @"CodigoPostal" + separador
					+ @"Telefono1" + separador
					+ @"Telefono2" + separador
					+ @"EmailEnvioRepImpresa");
			}
			else
			{
				// GetProperties returns the public instance properties of the runtime type,
				// including inherited ones, and the header follows the order in which it returns
				// them.
				var properties = GetType().GetProperties();
				var first = false;
				// Only readable bool properties whose value is true become columns; the Width
				// properties are int and never match. If no flag is set, the loop never runs and
				// an empty string is returned.
				foreach (var propertyInfo in properties.Where(pi => pi.CanRead && pi.PropertyType == typeof(bool) && (bool)pi.GetValue(this, null)))
				{
					// first is false only before the first name, so separators fall only between
					// names. For example, with Direccion and Ciudad set and ',' the result is
					// "Direccion,Ciudad".
					if (first)
					{
						resultado.Append(separador);
					}
					resultado.Append(propertyInfo.Name);
					first = true;
				}
			}


			return resultado.ToString();
		}
	}
}
