/*
 * Carries the outcome reported by a payment platform: a state, an error code and message, and an
 * optional payment date. Unlike the EntityBase classes, it has no identity or service calls, and
 * Estado holds its enum's zero value until set.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	public class RespuestaPlataformaPago
	{
		private EstadoPlataformaPago _Estado;
		private string _CodigoError;
		private string _MensajeError;
		/// <summary>
		/// Nullable, so a response can come with no payment date.
		/// </summary>
		private DateTime? _FechaPago;

		public RespuestaPlataformaPago()
			: base()
		{ }



		[DataMember]
		public EstadoPlataformaPago Estado {
            get { return _Estado; }
            set { _Estado = value; }
        }

		[DataMember]
		public string CodigoError {
            get { return _CodigoError; }
            set { _CodigoError = value; }
        }

		[DataMember]
		public string MensajeError {
            get { return _MensajeError; }
            set { _MensajeError = value; }
        }

		[DataMember]
		public DateTime? FechaPago {
            get { return _FechaPago; }
            set { _FechaPago = value; }
        }
	}
}
