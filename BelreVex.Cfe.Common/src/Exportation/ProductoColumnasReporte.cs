/*
 * Describes which product report columns to export and how wide each is, as a bool selection flag
 * and an int width per column. Widths are set to fixed constants on construction and again after
 * deserialization. AsignarCamposPorDefecto selects a default set of columns. ObtenerCabezal builds
 * the header row either from a fixed import layout or, by reflection, from the selected flags.
 */
using System.Text;
using System.Reflection;
using System.Linq;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Exportation
{
	[DataContract()]
	public sealed class ProductoColumnasReporte : ColumnasReporteBase
	{
		public ProductoColumnasReporte()
		{
			InitializeWidths(new StreamingContext());
		}

		/// <summary>
		/// Runs after member values are deserialized, so any serialized widths are overwritten by
		/// these constants.
		/// </summary>
		[OnDeserialized]
		private void InitializeWidths(StreamingContext context)
		{
			WidthProducto_Id = 50;
			WidthIdEmpresa = 95;
			WidthIndicadorFacturacion = 155;
			WidthNombre = 273;
			WidthUnidadMedida = 145;
			WidthDescripcionAdicional = 273;
			WidthTipoCodigo1 = 125;
			WidthCodigo1 = 145;
			WidthIdFamilia = 210;
			WidthControlarStock = 125;
			WidthPermitirVentaSinStock = 125;
			WidthTipoCodigo2 = 240;
			WidthCodigo2 = 145;
			WidthStock = 80;
			WidthTipoMoneda = 80;
			WidthPrecioUnitario = 125;
		}

		/// <summary>
		/// The bool chooses whether the column is exported and the int sets its width; only the
		/// bools feed ObtenerCabezal.
		/// </summary>
		[DataMember()]
		public bool Producto_Id { get; set; }
		[DataMember()]
		public int WidthProducto_Id { get; set; }

		[DataMember()]
		public bool IdEmpresa { get; set; }
		[DataMember()]
		public int WidthIdEmpresa { get; set; }

		[DataMember()]
		public bool IndicadorFacturacion { get; set; }
		[DataMember()]
		public int WidthIndicadorFacturacion { get; set; }

		[DataMember()]
		public bool Nombre { get; set; }
		[DataMember()]
		public int WidthNombre { get; set; }

		[DataMember()]
		public bool UnidadMedida { get; set; }
		[DataMember()]
		public int WidthUnidadMedida { get; set; }

		[DataMember()]
		public bool TipoMoneda { get; set; }
		[DataMember()]
		public int WidthTipoMoneda { get; set; }

		[DataMember()]
		public bool PrecioUnitario { get; set; }
		[DataMember()]
		public int WidthPrecioUnitario { get; set; }

		[DataMember()]
		public bool DescripcionAdicional { get; set; }
		[DataMember()]
		public int WidthDescripcionAdicional { get; set; }

		[DataMember()]
		public bool TipoCodigo1 { get; set; }
		[DataMember()]
		public int WidthTipoCodigo1 { get; set; }

		[DataMember]
		public bool Codigo1 { get; set; }
		[DataMember()]
		public int WidthCodigo1 { get; set; }

		[DataMember()]
		public bool IdFamilia { get; set; }
		[DataMember()]
		public int WidthIdFamilia { get; set; }

		[DataMember()]
		public bool ControlarStock { get; set; }
		[DataMember()]
		public int WidthControlarStock { get; set; }

		[DataMember()]
		public bool PermitirVentaSinStock { get; set; }
		[DataMember()]
		public int WidthPermitirVentaSinStock { get; set; }

		[DataMember()]
		public bool TipoCodigo2 { get; set; }
		[DataMember()]
		public int WidthTipoCodigo2 { get; set; }

		[DataMember()]
		public bool Codigo2 { get; set; }
		[DataMember()]
		public int WidthCodigo2 { get; set; }

		[DataMember()]
		public bool Stock { get; set; }
		[DataMember()]
		public int WidthStock { get; set; }

		/// <summary>
		/// Turns these four flags on without clearing the others.
		/// </summary>
		public override void AsignarCamposPorDefecto()
		{
			Codigo1 = true;
			Nombre = true;
			IdFamilia = true;
			UnidadMedida = true;
		}

		public string ObtenerCabezal(char separador, bool esParaImportacion = false, bool tieneListaPrecios = false)
		{
			var result = new StringBuilder();

			// The import header is fixed, ignores every flag, and uses names such as Codigo and
			// TipoCodigo rather than the property names.
			if (esParaImportacion)
			{
				// tieneListaPrecios renames TipoMoneda to Moneda and adds ListaPrecios after
				// Stock. Example with ',' and true:
				// "Codigo,Nombre,IdFamilia,UnidadMedida,Moneda,TipoCodigo,Stock,ListaPrecios,DescripcionAdicional,AgrupacionOperativa".
				result.Append("Codigo" + separador + "Nombre" + separador + "IdFamilia" + separador + "UnidadMedida" + separador + (tieneListaPrecios ? "Moneda" : "TipoMoneda") + separador + "TipoCodigo" + separador + "Stock" + (tieneListaPrecios ? separador + "ListaPrecios" : "") + separador + "DescripcionAdicional" + separador + "AgrupacionOperativa" + "");
			}
			else
			{
				// Includes inherited public properties, so any true public bool property of the
				// base class also becomes a column.
				PropertyInfo[] propertyInfo = this.GetType().GetProperties();

				var first = true;
				// Int width properties are filtered out, and column order is the order
				// GetProperties yields.
				foreach (var pi in propertyInfo.Where(pi => pi.CanRead && pi.PropertyType == typeof(bool) && (bool)pi.GetValue(this, null)))
				{
					if (!first)
						result.Append(separador);

					// This is the only rename in the non-import path, and it applies only when the
					// column is selected.
					if (pi.Name == "TipoMoneda" && tieneListaPrecios)
						result.Append("Moneda");
					else
						result.Append(pi.Name);

					first = false;
				}
			}

			// The result is empty when no flag is true and esParaImportacion is false.
			return result.ToString();
		}
	}
}
