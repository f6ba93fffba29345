/*
 * Defines two data classes. One holds print-layout options that are stored as XML text:
 * Deserialize turns a string into options, and Serialize turns the options back into a string,
 * both through XmlSerializer. The other is a customer payment on account, marked as a data
 * contract. Its lookup and insert are handed to the static EntityBase.EntityServices. Its equality
 * and hash code depend only on Id, so its identity changes when Insert assigns a new Id.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.Xml.Serialization;
namespace BelreVex.Cfe.Common.Entities
{
  /// <summary>
  /// Settings bag with no logic. Every public property carries XmlElement, so XmlSerializer writes
  /// each one as a child element named after the property.
  /// </summary>
  public class OpcionesRepresentacionImpresa {
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool noMostrarField;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool porCfeField;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string formatoField;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string formatoTicketField;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string formatoFacturaField;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string formatoRemitoField;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string formatoRemitoExpField;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string formatoFacturaExpField;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string formatoResguardoField;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string formatoTicketCtaAjField;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string formatoFacturaCtaAjField;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string formatoBoletaField;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string formatoTicketCobranzaField;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string formatoFacturaCobranzaField;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool imprimirDirectamenteField;
    
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool logoCentradoField;
    
    /// <summary>
    /// XmlSerializer needs this public parameterless constructor. A new instance has every bool
    /// false and every string null, and Deserialize also returns these values when it fails.
    /// </summary>
    public OpcionesRepresentacionImpresa()
    {
    }
    
    [System.Xml.Serialization.XmlElement()]
    public bool NoMostrar {
      get
      {
        return noMostrarField;
      }
      set
      {
        noMostrarField = value;
      }
    }
    
    [System.Xml.Serialization.XmlElement()]
    public bool PorCfe {
      get
      {
        return porCfeField;
      }
      set
      {
        porCfeField = value;
      }
    }
    
    [System.Xml.Serialization.XmlElement()]
    public string Formato {
      get
      {
        return formatoField;
      }
      set
      {
        formatoField = value;
      }
    }
    
    [System.Xml.Serialization.XmlElement()]
    public string FormatoTicket {
      get
      {
        return formatoTicketField;
      }
      set
      {
        formatoTicketField = value;
      }
    }
    
    [System.Xml.Serialization.XmlElement()]
    public string FormatoFactura {
      get
      {
        return formatoFacturaField;
      }
      set
      {
        formatoFacturaField = value;
      }
    }
    
    [System.Xml.Serialization.XmlElement()]
    public string FormatoRemito {
      get
      {
        return formatoRemitoField;
      }
      set
      {
        formatoRemitoField = value;
      }
    }
    
    [System.Xml.Serialization.XmlElement()]
    public string FormatoRemitoExp {
      get
      {
        return formatoRemitoExpField;
      }
      set
      {
        formatoRemitoExpField = value;
      }
    }
    
    [System.Xml.Serialization.XmlElement()]
    public string FormatoFacturaExp {
      get
      {
        return formatoFacturaExpField;
      }
      set
      {
        formatoFacturaExpField = value;
      }
    }
    
    [System.Xml.Serialization.XmlElement()]
    public string FormatoResguardo {
      get
      {
        return formatoResguardoField;
      }
      set
      {
        formatoResguardoField = value;
      }
    }
    
    [System.Xml.Serialization.XmlElement()]
    public string FormatoTicketCtaAj {
      get
      {
        return formatoTicketCtaAjField;
      }
      set
      {
        formatoTicketCtaAjField = value;
      }
    }
    
    [System.Xml.Serialization.XmlElement()]
    public string FormatoFacturaCtaAj {
      get
      {
        return formatoFacturaCtaAjField;
      }
      set
      {
        formatoFacturaCtaAjField = value;
      }
    }
    
    [System.Xml.Serialization.XmlElement()]
    public string FormatoBoleta {
      get
      {
        return formatoBoletaField;
      }
      set
      {
        formatoBoletaField = value;
      }
    }

    [System.Xml.Serialization.XmlElement()]
    public string FormatoTicketCobranza
    {
      get
      {
        return formatoTicketCobranzaField;
      }
      set
      {
        formatoTicketCobranzaField = value;
      }
    }

    [System.Xml.Serialization.XmlElement()]
    public string FormatoFacturaCobranza
    {
      get
      {
        return formatoFacturaCobranzaField;
      }
      set
      {
        formatoFacturaCobranzaField = value;
      }
    }

    [System.Xml.Serialization.XmlElement()]
    public bool ImprimirDirectamente {
      get
      {
        return imprimirDirectamenteField;
      }
      set
      {
        imprimirDirectamenteField = value;
      }
    }
    
    [System.Xml.Serialization.XmlElement()]
    public bool LogoCentrado {
      get
      {
        return logoCentradoField;
      }
      set
      {
        logoCentradoField = value;
      }
    }

    /// <summary>
    /// Deserialize catches every exception and returns a default instance. This covers null input
    /// (StringReader rejects null), malformed XML and a wrong root element. Callers therefore
    /// cannot tell a bad string from settings that are really all defaults. Elements missing from
    /// otherwise valid XML keep the constructor defaults. For example, XML containing only
    /// LogoCentrado set to true gives LogoCentrado true, the other bools false and every string
    /// null.
    /// </summary>
    public static OpcionesRepresentacionImpresa Deserialize(string xml)
    {
      try
      {
        // A new serializer is built on every call, in both methods. Nothing is cached here.
        var xmlSerializer = new XmlSerializer(typeof(OpcionesRepresentacionImpresa));
        // The reader is disposed by the using statement, even when the cast or the deserialization
        // throws into the catch below.
        using (var rd = new System.IO.StringReader(xml))
          return (OpcionesRepresentacionImpresa)xmlSerializer.Deserialize(rd);
      }
      catch (Exception)
      {
        return new OpcionesRepresentacionImpresa();
      }
    }

    /// <summary>
    /// Serialize does not catch anything, unlike Deserialize, so serializer errors reach the
    /// caller. Its output can be passed back to Deserialize to rebuild the same property values.
    /// </summary>
    public string Serialize()
    {
      var xmlSerializer = new XmlSerializer(typeof(OpcionesRepresentacionImpresa));
      var sb = new System.Text.StringBuilder();
      // StringWriter reports UTF-16 as its encoding, so the XML declaration written here says
      // utf-16 even if the string is later stored in another encoding.
      using (var wr = new System.IO.StringWriter(sb))
        xmlSerializer.Serialize(wr, this);
      // The writer is already disposed at this point, but the StringBuilder it wrapped still holds
      // the full text.
      return sb.ToString();
    }
  }

  /// <summary>
  /// Representa un pago a cuenta de un cliente
  /// </summary>
  [DataContract]
  public class PagoACuentaCliente : EntityBase
  {
    /// <summary>
    /// Backing fields are hidden from the debugger. DataContract serialization goes through the
    /// DataMember properties below, not through these fields.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Int64 idField;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Int64 idClienteField;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private decimal montoField;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DateTime fechaField;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string monedaField;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string comentarioField;

    public PagoACuentaCliente()
    {
    }

    /// <summary>
    /// Id. del pago a cuenta
    /// </summary>
    [DataMember]
    public Int64 Id
    {
      get { return idField; }
      set { idField = value; }
    }

    /// <summary>
    /// Id. del cliente
    /// </summary>
    [DataMember]
    public Int64 IdCliente
    {
      get { return idClienteField; }
      set { idClienteField = value; }
    }

    /// <summary>
    /// Monto del pago a cuenta.
    /// </summary>
    [DataMember]
    public decimal Monto
    {
      get { return montoField; }
      set { montoField = value; }
    }

    /// <summary>
    /// Fecha y hora del pago a cuenta.
    /// </summary>
    [DataMember]
    public DateTime Fecha
    {
      get { return fechaField; }
      set { fechaField = value; }
    }

    /// <summary>
    /// Moneda del pago a cuenta.
    /// </summary>
    [DataMember]
    public string Moneda
    {
      get { return monedaField; }
      set { monedaField = value; }
    }

    /// <summary>
    /// Comentario del pago a cuenta.
    /// </summary>
    [DataMember]
    public string Comentario
    {
      get { return comentarioField; }
      set { comentarioField = value; }
    }

    /// <summary>
    /// Identity depends only on Id. Two instances with Id 5 but different Monto or Fecha are equal.
    /// Two new instances that have not been inserted both have Id 0, so they are equal to each
    /// other. A null argument gives false before Id is read.
    /// </summary>
    public bool Equals(PagoACuentaCliente other)
    {
      if (other == null) return false;
      if (ReferenceEquals(this, other)) return true;
      return other.Id == this.Id;
    }

    /// <summary>
    /// The hash comes from Id, which keeps it consistent with Equals. Because Insert changes Id, an
    /// instance that sits in a HashSet or serves as a Dictionary key before Insert will hash
    /// differently afterwards and can no longer be found there. Insert before adding it to such a
    /// collection.
    /// </summary>
    public override int GetHashCode()
    {
      return this.Id.GetHashCode();
    }

    /// <summary>
    /// Obtiene una PagoACuentaCliente a partir de su id.
    /// </summary>
    /// <param name="id">Id</param>
    /// <returns>El PagoACuentaCliente si es que existe, de lo contrario null</returns>
    public static PagoACuentaCliente Get(Int64 id)
    {
      // The lookup is fully delegated to the shared EntityServices instance on EntityBase. This
      // method adds no caching or checks of its own.
      return EntityBase.EntityServices.GetPagoACuentaCliente(id);
    }

    /// <summary>
    /// Inserta este PagoACuentaCliente en la base de datos, el campo Id es modificado 
    /// para el ultimo valor insertado.
    /// </summary>
    public void Insert()
    {
      // Persisting is delegated, and the service writes the new Id back into this object. This
      // changes the result of Equals and GetHashCode for this instance.
      EntityBase.EntityServices.InsertPagoACuentaCliente(this);
    }
  }
}
