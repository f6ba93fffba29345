/*
 * Bundles decimal amounts, predefined and mandatory legend lists, settings, price lists, branches,
 * contingency CAE records, the company and the last emitted CFE into one object. Every property
 * carries DataMember, so all of them travel through DataContract serialization; nothing here fills
 * or checks them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class DatosParaEmision : EntityBase
	{
		
		[DataMember]
		public decimal ValorUi { get ; set ; }
		
		[DataMember]
		public decimal ValorUiMediosPago { get ; set ; }

		[DataMember]
		public List<AdendaPredefinida> Leyendas { get ; set ; }

		[DataMember]
		public ConfiguracionFacturador Parametros { get ; set ; }

		[DataMember]
		public List<ListaPrecios> ListasPrecios { get ; set ; }

		[DataMember]
		public List<SucursalResumido> Sucursales { get ; set ; }

		[DataMember]
		public string ListaPreciosResult { get ; set ; }

		[DataMember]
		public List<Cae> CaeContingencia { get ; set ; }

		/// <summary>
		/// Set separately rather than computed from CaeContingencia, so it can differ from that
		/// list's Count.
		/// </summary>
		[DataMember]
		public int CaeContingenciaTotal { get ; set ; }

		[DataMember]
		public bool Formato21Activo { get ; set ; }

		[DataMember]
		public Empresa Empresa { get ; set ; }

		[DataMember]
		public CfeEmitido UltimoCfeEmitido { get ; set ; }
		
		[DataMember]
		public decimal MontoEnUiParaEnviarDgi { get ; set ; }

		/// <summary>
		/// These five lists share the LeyendaObligatoria type and differ only by the category in
		/// their names; like the other lists, each stays null until assigned.
		/// </summary>
		[DataMember]
		public List<LeyendaObligatoria> LeyendasCfe { get ; set ; }

		[DataMember]
		public List<LeyendaObligatoria> LeyendasEmisor { get ; set ; }

		[DataMember]
		public List<LeyendaObligatoria> LeyendasCliente { get ; set ; }

		[DataMember]
		public List<LeyendaObligatoria> LeyendasAdenda { get ; set ; }

		[DataMember]
		public List<LeyendaObligatoria> LeyendasProducto { get ; set ; }

		[DataMember]
		public bool MostrarAsistenteAlEmitir { get ; set ; }
	}
}
