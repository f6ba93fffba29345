/*
 * Extends CfeEmitidoFilter with a Uuid and the same etiqueta options used by the other filters, as
 * data contract properties. Values pass through unchanged.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class CfeEmitidoFilterByUuid : CfeEmitidoFilter
	{
		#region Members

		/// <summary>
		/// Uuid is kept as a raw string; no format check or case change happens here.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string mstrUuid;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool mbolCargarEtiquetasCfe;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Nullable<int> mintIdEtiqueta;

		#endregion

		#region Properties

		[DataMember]
		public string Uuid
		{
			get { return this.mstrUuid; }
			set { this.mstrUuid = value; }
		}

		[DataMember]
		public bool CargarEtiquetasCfe
		{
			get { return this.mbolCargarEtiquetasCfe; }
			set { this.mbolCargarEtiquetasCfe = value; }
		}

		[DataMember]
		public Nullable<int> IdEtiqueta
		{
			get { return this.mintIdEtiqueta; }
			set { this.mintIdEtiqueta = value; }
		}

		#endregion
	}
}
