using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Utils
{
	/// <summary>
	/// These descriptors are serialized through DataContract; only members marked DataMember
	/// travel.
	/// </summary>
	[DataContract]
	public class DescriptorDeTipo
	{
		public DescriptorDeTipo(string typeQualifiedName)
		{
			TypeQualifiedName = typeQualifiedName;
		}

		/// <summary>
		/// FQN del tipo
		/// </summary>
		[DataMember]
		public string TypeQualifiedName { get; internal set; }

		/// <summary>
		/// Descripción del tipo
		/// </summary>
		[DataMember]
		public string Descripcion { get; set; }

		/// <summary>
		/// Parámetros que contiene este tipo
		/// </summary>
		[DataMember]
		public List<DescriptorDeParametro> Parametros { get; set; }
	}

	[DataContract]
	public class DescriptorDeParametro
	{
		public DescriptorDeParametro(string nombre)
		{
			Nombre = nombre;
		}

		/// <summary>
		/// Nombre del parámetro
		/// </summary>
		[DataMember]
		public string Nombre { get; internal set; }

		/// <summary>
		/// Indica que el parámetro se desea encriptar al guardar en log
		/// </summary>
		[DataMember]
		public bool Encriptar { get; set; }
	}

}
