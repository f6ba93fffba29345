/*
 * Describes which CAE report columns to export and how wide each is, as a bool flag that selects a
 * column and an int width for it. Widths are set to fixed values both on construction and after
 * deserialization. AsignarCamposPorDefecto turns on a default set of flags, and ObtenerCabezal
 * builds the header row by reflection from whichever flags are true.
 */
using System.Text;
using System.Reflection;
using System.Linq;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Exportation
{
	[DataContract()]
	public class CaeColumnasReporte : ColumnasReporteBase
	{
		/// <summary>
		/// Widths start at the same constants whether the object is built here or deserialized.
		/// </summary>
		public CaeColumnasReporte()
		{
			InitializeWidths(new StreamingContext());
		}

		/// <summary>
		/// Also runs after deserialization, once member values have been read, so any serialized
		/// widths are replaced by these constants; the context argument is not used.
		/// </summary>
		[OnDeserialized]
		private void InitializeWidths(StreamingContext context)
		{
			WidthId = 50;
			WidthIdEmpresa = 95;
			WidthFechaDeImportacion = 175;
			WidthTipoCfe = 320;
			WidthSerie = 70;
			WidthNumeroDesde = 120;
			WidthNumeroHasta = 120;
			WidthTipoAutorizacion = 165;
			WidthNumeroAutorizacion = 195;
			WidthFechaEmision = 145;
			WidthFechaVencimiento = 175;
			WidthAnulado = 90;
			WidthEntregadoHasta = 135;
			WidthTotalmenteUtilizado = 165;
			WidthIdSucursal = 125;
		}

		/// <summary>
		/// Each column is a pair: the bool decides whether it appears in the header, the int is its
		/// width. ObtenerCabezal reads only the bool.
		/// </summary>
		[DataMember()]
		public bool Id { get; set; }
		[DataMember()]
		public int WidthId { get; set; }

		[DataMember()]
		public bool IdEmpresa { get; set; }
		[DataMember()]
		public int WidthIdEmpresa { get; set; }

		[DataMember()]
		public bool FechaDeImportacion { get; set; }
		[DataMember()]
		public int WidthFechaDeImportacion { get; set; }

		[DataMember()]
		public bool TipoCfe { get; set; }
		[DataMember()]
		public int WidthTipoCfe { get; set; }

		[DataMember()]
		public bool Serie { get; set; }
		[DataMember()]
		public int WidthSerie { get; set; }

		[DataMember()]
		public bool NumeroDesde { get; set; }
		[DataMember()]
		public int WidthNumeroDesde { get; set; }

		[DataMember]
		public bool NumeroHasta { get; set; }
		[DataMember()]
		public int WidthNumeroHasta { get; set; }

		[DataMember()]
		public bool TipoAutorizacion { get; set; }
		[DataMember()]
		public int WidthTipoAutorizacion { get; set; }

		[DataMember()]
		public bool NumeroAutorizacion { get; set; }
		[DataMember()]
		public int WidthNumeroAutorizacion { get; set; }

		[DataMember()]
		public bool FechaEmision { get; set; }
		[DataMember()]
		public int WidthFechaEmision { get; set; }

		[DataMember()]
		public bool FechaVencimiento { get; set; }
		[DataMember()]
		public int WidthFechaVencimiento { get; set; }

		[DataMember()]
		public bool Anulado { get; set; }
		[DataMember()]
		public int WidthAnulado { get; set; }

		[DataMember()]
		public bool EntregadoHasta { get; set; }
		[DataMember()]
		public int WidthEntregadoHasta { get; set; }

		[DataMember()]
		public bool TotalmenteUtilizado { get; set; }
		[DataMember()]
		public int WidthTotalmenteUtilizado { get; set; }

		[DataMember()]
		public bool IdSucursal { get; set; }
		[DataMember()]
		public int WidthIdSucursal { get; set; }

		/// <summary>
		/// Sets only these six flags to true and leaves the others unchanged, so columns already
		/// selected stay selected.
		/// </summary>
		public override void AsignarCamposPorDefecto()
		{
			TipoCfe = true;
			Serie = true;
			NumeroDesde = true;
			NumeroHasta = true;
			NumeroAutorizacion = true;
			FechaVencimiento = true;
		}


		public string ObtenerCabezal(char separador)
		{
			var result = new StringBuilder();
			// GetProperties includes inherited public properties, so a true public bool property
			// of the base class would also become a column.
			PropertyInfo[] propertyInfo = this.GetType().GetProperties();
			var first = true;

			// Width properties are int and are filtered out here; columns come out in the order
			// GetProperties yields. Example: with only TipoCfe and FechaVencimiento true, that
			// order and ';', the result is "TipoCfe;FechaDeVencimiento".
			foreach (var pi in propertyInfo.Where(pi => pi.CanRead && pi.PropertyType == typeof(bool) && (bool)pi.GetValue(this, null)))
			{
				if (!first)
					result.Append(separador);

				var name = pi.Name;
				// This is the only column whose header text differs from its property name.
				if (name == "FechaVencimiento")
					name = "FechaDeVencimiento";

				result.Append(name);
				first = false;
			}
			// The result is an empty string when no flag is true.
			return result.ToString();
		}
	}
}
