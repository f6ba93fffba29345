using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Runtime.Serialization;
using Trx.Messaging;

namespace BelreVex.Cfe.Common.Entities
{
	[DataContract]
	/// <summary>
    /// Entidad correspondiente a tabla COMENTARIOS_DEUDORES
    /// </summary>
	public class ComentarioDeudor: EntityBase
	{
		public ComentarioDeudor()
	    {}
	
		public ComentarioDeudor(long id)
	    {
	    	this.Id = id;
	    }
	
	    [DataMember]
	    public long Id { get; set; }
	    
	    [DataMember]
	    public long IdCliente { get; set; }
	    
	    [DataMember]
	    public DateTime FechaEntrada { get; set; }
	    
	    [DataMember]
	    public string Usuario { get; set; }
	    
	    [DataMember]
	    public string Comentario { get; set; }
	    
	    #region IEquatable<ComentarioCfeEmitido>
	
		/// <summary>
		/// This overload takes a ComentarioCfeEmitido, not a ComentarioDeudor, and compares only
		/// the Id of both objects.
		/// </summary>
		public bool Equals(ComentarioCfeEmitido other)
	    {
	      if (other == null)
	        return false;
	
	      if (ReferenceEquals(this, other))
	        return true;
	
	      return (other.Id == this.Id);
	    }
	
	 	/// <summary>
	 	/// The hash comes from Id only, so Id must not change while the instance is used as a key.
	 	/// </summary>
	 	public override int GetHashCode()
	    {
	      return this.Id.GetHashCode(); 
	    }
	
	    #endregion
	
	    /// <summary>
		/// Obtiene las entidades del tipo ComentarioDeudor del cliente con identificador <paramref name = "id" />.
		/// </summary>
	    public static List<ComentarioDeudor> GetByIdCliente(long id)
	    {
	    	return EntityServices.GetComentariosDeudor(id);
	    }
	    
	    /// <summary>
		/// Inserta una entidad ComentarioDeudor en la base de datos.
		/// </summary>
		public void Insert()
		{
	      // Id is replaced by the value returned from the insert.
	      this.Id = EntityServices.InsertComentarioDeudor(this);
		}
	}
}
