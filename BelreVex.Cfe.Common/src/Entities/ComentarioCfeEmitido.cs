using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Runtime.Serialization;
using Trx.Messaging;

namespace BelreVex.Cfe.Common.Entities
{
	/// <summary>
	/// Instances cross the WCF boundary through DataContract serialization, so only the members
	/// marked DataMember travel to the other side.
	/// </summary>
	[DataContract]
	/// <summary>
    /// Entidad correspondiente a tabla COMENTARIOS_CFE_EMITIDOS
    /// </summary>
	public class ComentarioCfeEmitido: EntityBase
	{
		public ComentarioCfeEmitido()
	    {}
	
		public ComentarioCfeEmitido(long id)
	    {
	    	this.Id = id;
	    }
	
	    [DataMember]
	    public long Id { get; set; }
	    
	    [DataMember]
	    public long IdCfeEmitido { get; set; }
	    
	    [DataMember]
	    public DateTime FechaEntrada { get; set; }
	    
	    [DataMember]
	    public string Usuario { get; set; }
	    
	    [DataMember]
	    public string Comentario { get; set; }
	    
	    #region IEquatable<ComentarioCfeEmitido>
	
		/// <summary>
		/// Two comments are equal when their Id matches, so two unsaved instances that both still
		/// hold Id 0 compare as equal.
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
	 	/// The hash uses only Id, matching Equals, so changing Id while the object sits in a hash
	 	/// set or dictionary makes it unfindable.
	 	/// </summary>
	 	public override int GetHashCode()
	    {
	      return this.Id.GetHashCode(); 
	    }
	
	    #endregion
	
	    /// <summary>
		/// Obtiene las entidades del tipo ComentarioCfeEmitido del CFE emitido con identificador <paramref name = "id" />.
		/// </summary>
	    public static List<ComentarioCfeEmitido> GetByIdCfeEmitido(long id)
	    {
	    	return EntityServices.GetComentariosCfeEmitido(id);
	    }
	    
	    /// <summary>
		/// Inserta una entidad ComentarioCfeEmitido en la base de datos.
		/// </summary>
		public void Insert()
		{
	      // Id is taken from the value the insert returns, so the instance carries its database
	      // key after the call.
	      this.Id = EntityServices.InsertComentarioCfeEmitido(this);
		}
	}
	
	[DataContract]
	/// <summary>
    /// Entidad correspondiente a tabla COMENTARIOS_CFE_RECIBIDOS
    /// </summary>
	public class ComentarioCfeRecibido: EntityBase
	{
		public ComentarioCfeRecibido()
	    {}
	
		public ComentarioCfeRecibido(long id)
	    {
	    	this.Id = id;
	    }
	
	    [DataMember]
	    public long Id { get; set; }
	    
	    [DataMember]
	    public long IdCfeRecibido { get; set; }
	    
	    [DataMember]
	    public DateTime FechaEntrada { get; set; }
	    
	    [DataMember]
	    public string Usuario { get; set; }
	    
	    [DataMember]
	    public string Comentario { get; set; }
	    
	    #region IEquatable<ComentarioCfeRecibido>
	
		/// <summary>
		/// Equality rests on Id alone, the same rule as for comments on issued documents.
		/// </summary>
		public bool Equals(ComentarioCfeRecibido other)
	    {
	      if (other == null)
	        return false;
	
	      if (ReferenceEquals(this, other))
	        return true;
	
	      return (other.Id == this.Id);
	    }
	
	 	public override int GetHashCode()
	    {
	      return this.Id.GetHashCode(); 
	    }
	
	    #endregion
	
	    /// <summary>
		/// Obtiene las entidades del tipo ComentarioCfeRecibido del CFE recibido con identificador <paramref name = "id" />.
		/// </summary>
	    public static List<ComentarioCfeRecibido> GetByIdCfeRecibido(long id)
	    {
	    	return EntityServices.GetComentariosCfeRecibido(id);
	    }
	    
	    /// <summary>
		/// Inserta una entidad ComentarioCfeRecibido en la base de datos.
		/// </summary>
		public void Insert()
		{
	      // The returned key overwrites Id, so any Id set before the call is replaced.
	      this.Id = EntityServices.InsertComentarioCfeRecibido(this);
		}
	}
}
