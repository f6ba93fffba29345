/*
 * Carries one daily report's id, date, sequence number, notification level and description as a
 * data contract with plain public get/set properties and no logic of its own.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace BelreVex.Cfe.Common.Monitor
{
	[DataContract]
	public class EstadoReporteDiario
	{
		/// <summary>
		/// Nullable so a status can exist without a report id, while the date and sequence are
		/// value types that default to DateTime.MinValue and 0 when never set.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private long? idReporte;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTime fechaReporte;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int secuencia;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private NivelTipoDeNotificacion nivelTipoNotificacion;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string descripcion;

		[DataMember]
		public long? IdReporte
		{
			get
			{
				return idReporte;
			}
			set
			{
				idReporte = value;
			}
		}

		[DataMember]
		public DateTime FechaReporte
		{
			get
			{
				return fechaReporte;
			}
			set
			{
				fechaReporte = value;
			}
		}

		[DataMember]
		public int Secuencia
		{
			get
			{
				return secuencia;
			}
			set
			{
				secuencia = value;
			}
		}

		[DataMember]
		public NivelTipoDeNotificacion NivelTipoDeNotificacion
		{
			get
			{
				return nivelTipoNotificacion;
			}
			set
			{
				nivelTipoNotificacion = value;
			}
		}

		[DataMember]
		public string Descripcion
		{
			get
			{
				return descripcion;
			}
			set
			{
				descripcion = value;
			}
		}
	}
}
