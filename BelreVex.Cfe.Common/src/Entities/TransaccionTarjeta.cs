/*
 * Holds one card payment transaction as a flat record. Each private field backs one public
 * property, and the properties carry both data-contract and XML serialization attributes, so the
 * record can travel two ways. The data contract carries every property declared here, while the
 * XML built by Serialize and read by Deserialize leaves out the members marked XmlIgnore, such as
 * the reconciliation and settlement ids and the display names. Serialize briefly replaces control
 * characters in DatosAdicionales with line feeds, writes the XML, then sets the caller's text
 * back. The operation kind is kept as one of the char constants, and Equals and GetHashCode rest
 * on Id alone.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// This object represents the properties and methods of a TransaccionTarjeta.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class TransaccionTarjeta : BelreVex.Cfe.Common.Entities.EntityBase
    {
        /// <summary>
        /// Venta
        /// </summary>
        public const char OperacionVenta = 'C';

        /// <summary>
        /// Venta con Adelanto
        /// </summary>
        public const char OperacionVentaConAdelanto = 'T';

        /// <summary>
        /// Devolución
        /// </summary>
        public const char OperacionDevolucion = 'D';

        /// <summary>
        /// Pago de Resumen
        /// </summary>
        public const char OperacionPagoResumen = 'P';

        /// <summary>
        /// Anulación
        /// </summary>
        public const char OperacionAnulacion = 'A';

        #region Private Members...

        /// <summary>
        /// DebuggerBrowsable Never hides this and the other backing fields from the debugger's
        /// variable views, so only the public properties show there. Each field holds its type's
        /// default until a setter or a deserializer fills it: 0 for the ints, null for strings and
        /// nullable types.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int _Id;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int _IdEmpresa;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int _IdCaja;

        /// <summary>
        /// A text identifier kept apart from the numeric Id. Equals and GetHashCode never read it,
        /// so two records with the same IdTransaccion but different Id values compare as different.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _IdTransaccion;

        /// <summary>
        /// Not nullable, so a new record reads as the enum member with value 0 until Estado is set.
        /// XmlSerializer writes a plain enum by member name, so the value here must be a named
        /// member of EstadoTransaccionTarjeta when Serialize runs.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private EstadoTransaccionTarjeta _Estado;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private EstadoTransaccionTarjeta? _EstadoAnterior;

        /// <summary>
        /// Kept as a string rather than a Guid, so no format check applies on assignment or on
        /// reading from XML.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _UuidCfe;

        /// <summary>
        /// Starts as the null character '\0', which matches none of the Operacion constants, until
        /// a value is assigned.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private char _Operacion;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _NumeroTerminal;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _CodigoComercio;

        /// <summary>
        /// The amounts are nullable decimals, so an amount that was never given stays null and can
        /// be told apart from an amount of zero.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private decimal? _Importe;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private decimal? _ImportePropinaOAdelanto;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private decimal? _ImporteDevolucionImpuestos;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _Moneda;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int? _MesesDiferidos;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int? _Cuotas;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _Plan;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _Documento;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int? _NumeroDeFactura;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _DevolucionDeImpuesto;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int? _Ticket;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int? _Lote;

        /// <summary>
        /// Serialize swaps this value out while it writes the XML and sets it back afterwards, so
        /// code that reads it during that call sees the rewritten text.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _DatosAdicionales;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _CodigoAutorizacion;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _CodigoRespuesta;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _IdAdquirente;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _CodigoEmisor;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _NumeroDeTarjeta;

        /// <summary>
        /// Kept as text, not as a DateTime, so its format is whatever the caller stores. Nothing in
        /// this class parses or checks it.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _FechaVencimiento;

        /// <summary>
        /// Nullable, so an entry mode that was never set is null rather than the null character
        /// '\0'.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private char? _TipoIngresoTarjeta;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private DateTime? _FechaHoraTransaccion;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int? _TicketOriginal;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private DateTime? _FechaOriginal;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _EmvApplicationName;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _EmvApplicationIdentifier;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _TipoDeCuenta;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _Cuenta;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _NombreTarjetahabiente;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private decimal? _ImporteFactura;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private decimal? _ImporteGravadoTransaccion;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _TipoOrigenTarjeta;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private DateTime? _FechaHoraCierreLote;

        /// <summary>
        /// Not nullable, so a record whose timestamp was never set reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private DateTime _FechaHoraAlta;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int? _IdTotalesTransaccionTarjeta;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool? _TienePrimeraConciliacion;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int? _IdArchivoPrimeraConciliacion;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int? _IdLiquidacionTarjeta;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _NombreAdquirente;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _NombreCodigoEmisor;

        /// <summary>
        /// A text code held next to the numeric _IdCaja. Nothing in this class keeps the two in
        /// step, and a change to one leaves the other as it was.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _CodigoCaja;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _NombreEmpresa;

        #endregion
        
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor in both Serialize and
        /// Deserialize.
        /// </summary>
        public TransaccionTarjeta()
        { }

        #region Public Properties...


        /// <summary>
        /// Id, IdEmpresa and IdCaja have no XmlElement attribute, but XmlSerializer still writes
        /// them because they are public read/write properties.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int32 Id
        {
            get { return _Id; }
            // Changing Id also changes what Equals and GetHashCode report for this record, because
            // both of them read only this field.
            set { _Id = value; }
        }


        [System.Runtime.Serialization.DataMember]
        public Int32 IdEmpresa
        {
            get { return _IdEmpresa; }
            set { _IdEmpresa = value; }
        }


        [System.Runtime.Serialization.DataMember]
        public Int32 IdCaja
        {
            get { return _IdCaja; }
            set { _IdCaja = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public String IdTransaccion
        {
            get { return _IdTransaccion; }
            set { _IdTransaccion = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public EstadoTransaccionTarjeta Estado
        {
            get { return _Estado; }
            set
            {
                // Stores the new state as given. The value being replaced is discarded here and is
                // not moved into EstadoAnterior, so any earlier state has to be set there
                // separately.
                _Estado = value;
            }
        }


        /// <summary>
        /// Nullable, unlike Estado, so a record with no earlier state can be told apart from one
        /// whose earlier state is the enum's default value.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public EstadoTransaccionTarjeta? EstadoAnterior
        {
            get { return _EstadoAnterior; }
            set
            {
                // Accepts null, which clears the earlier state. No check ties this value to the
                // current Estado, so the two may even hold the same member.
                _EstadoAnterior = value; 
            }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public String UuidCfe
        {
            get { return _UuidCfe; }
            set { _UuidCfe = value; }
        }


        /// <summary>
        /// Holds one of the Operacion constants declared above, such as OperacionVenta 'C' or
        /// OperacionAnulacion 'A'. The setter does not check that the value is one of them.
        /// XmlSerializer writes a char as its numeric code, so 'C' is written as 67.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public Char Operacion
        {
            get { return _Operacion; }
            set { _Operacion = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public String NumeroTerminal
        {
            get { return _NumeroTerminal; }
            set { _NumeroTerminal = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public String CodigoComercio
        {
            get { return _CodigoComercio; }
            set { _CodigoComercio = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public decimal? Importe
        {
            get { return _Importe; }
            // The decimal is stored with the scale it arrives with. Nothing here rounds it, checks
            // its sign or compares it with the other amounts.
            set { _Importe = value; }
        }


        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public decimal? ImportePropinaOAdelanto
        {
            get { return _ImportePropinaOAdelanto; }
            set { _ImportePropinaOAdelanto = value; }
        }


        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public decimal? ImporteDevolucionImpuestos
        {
            get { return _ImporteDevolucionImpuestos; }
            set { _ImporteDevolucionImpuestos = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public String Moneda
        {
            get { return _Moneda; }
            set { _Moneda = value; }
        }


        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public int? MesesDiferidos
        {
            get { return _MesesDiferidos; }
            set { _MesesDiferidos = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public int? Cuotas
        {
            get { return _Cuotas; }
            set { _Cuotas = value; }
        }


        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public String Plan
        {
            get { return _Plan; }
            set { _Plan = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public String Documento
        {
            get { return _Documento; }
            set { _Documento = value; }
        }


        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public int? NumeroDeFactura
        {
            get { return _NumeroDeFactura; }
            set { _NumeroDeFactura = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public String DevolucionDeImpuesto
        {
            get { return _DevolucionDeImpuesto; }
            set { _DevolucionDeImpuesto = value; }
        }


        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public int? Ticket
        {
            get { return _Ticket; }
            set { _Ticket = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public int? Lote
        {
            get { return _Lote; }
            set { _Lote = value; }
        }


        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public String DatosAdicionales
        {
            get { return _DatosAdicionales; }
            // Serialize calls this setter twice when the text is non-empty: once with the
            // rewritten text and then once with the saved original. When the text is null or
            // empty, it calls the setter only once, with the original.
            set { _DatosAdicionales = value; }
        }


        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public String CodigoAutorizacion
        {
            get { return _CodigoAutorizacion; }
            set { _CodigoAutorizacion = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public String CodigoRespuesta
        {
            get { return _CodigoRespuesta; }
            set { _CodigoRespuesta = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public String IdAdquirente
        {
            get { return _IdAdquirente; }
            set { _IdAdquirente = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public String CodigoEmisor
        {
            get { return _CodigoEmisor; }
            set { _CodigoEmisor = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public String NumeroDeTarjeta
        {
            get { return _NumeroDeTarjeta; }
            set { _NumeroDeTarjeta = value; }
        }


        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public String FechaVencimiento
        {
            get { return _FechaVencimiento; }
            set { _FechaVencimiento = value; }
        }


        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public Char? TipoIngresoTarjeta
        {
            get { return _TipoIngresoTarjeta; }
            set { _TipoIngresoTarjeta = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public DateTime? FechaHoraTransaccion
        {
            get { return _FechaHoraTransaccion; }
            set { _FechaHoraTransaccion = value; }
        }


        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public int? TicketOriginal
        {
            get { return _TicketOriginal; }
            set { _TicketOriginal = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public DateTime? FechaOriginal
        {
            get { return _FechaOriginal; }
            set { _FechaOriginal = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public String EmvApplicationName
        {
            get { return _EmvApplicationName; }
            set { _EmvApplicationName = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public String EmvApplicationIdentifier
        {
            get { return _EmvApplicationIdentifier; }
            set { _EmvApplicationIdentifier = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public String TipoDeCuenta
        {
            get { return _TipoDeCuenta; }
            set { _TipoDeCuenta = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public String Cuenta
        {
            get { return _Cuenta; }
            set { _Cuenta = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public String NombreTarjetahabiente
        {
            get { return _NombreTarjetahabiente; }
            set { _NombreTarjetahabiente = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public decimal? ImporteFactura
        {
            get { return _ImporteFactura; }
            set { _ImporteFactura = value; }
        }


        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public decimal? ImporteGravadoTransaccion
        {
            get { return _ImporteGravadoTransaccion; }
            set { _ImporteGravadoTransaccion = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public String TipoOrigenTarjeta
        {
            get { return _TipoOrigenTarjeta; }
            set { _TipoOrigenTarjeta = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public DateTime? FechaHoraCierreLote
        {
            get { return _FechaHoraCierreLote; }
            set { _FechaHoraCierreLote = value; }
        }


        /// <summary>
        /// Kept out of the XML; only the data contract carries this timestamp. The same holds for
        /// the reconciliation, settlement and display-name members below.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlIgnore]
        public DateTime FechaHoraAlta
        {
            get { return _FechaHoraAlta; }
            set { _FechaHoraAlta = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlIgnore]
        public int? IdTotalesTransaccionTarjeta
        {
            get { return _IdTotalesTransaccionTarjeta; }
            set { _IdTotalesTransaccionTarjeta = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlIgnore]
        public bool? TienePrimeraConciliacion
        {
            get { return _TienePrimeraConciliacion; }
            set { _TienePrimeraConciliacion = value; }
        }


        /// <summary>
        /// The property name differs from its backing field _IdArchivoPrimeraConciliacion. The
        /// data-contract member is named after the property.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlIgnore]
        public int? IdArchivoPrimeraConciliacionTarjeta
        {
            get { return _IdArchivoPrimeraConciliacion; }
            set { _IdArchivoPrimeraConciliacion = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlIgnore]
        public int? IdLiquidacionTarjeta
        {
            get { return _IdLiquidacionTarjeta; }
            set { _IdLiquidacionTarjeta = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlIgnore]
        public String NombreAdquirente
        {
            get { return _NombreAdquirente; }
            set { _NombreAdquirente = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlIgnore]
        public String NombreCodigoEmisor
        {
            get { return _NombreCodigoEmisor; }
            set { _NombreCodigoEmisor = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlIgnore]
        public String CodigoCaja
        {
            get { return _CodigoCaja; }
            set { _CodigoCaja = value; }
        }


        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlIgnore]
        public String NombreEmpresa
        {
            get { return _NombreEmpresa; }
            set { _NombreEmpresa = value; }
        }

        #endregion Public Properties

        #region IEquatable

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">A object to compare with this instance.</param>
        /// <returns>True or false.</returns>
        public Boolean Equals(TransaccionTarjeta other)
        {
            // A null argument is not equal to any record. Returning here also keeps the Id read
            // below from dereferencing null.
            if (other == null)
                return false;

            // The same instance is equal to itself without reading Id. The Id comparison below
            // would also return true in this case, so this step only shortens the path.
            if (object.ReferenceEquals(this, other))
                return true;

            // Equality rests only on Id. Two different records that both still hold the default Id
            // of 0 compare as equal.
            return other.Id == _Id;
        }

        #endregion IEquatable 

        #region System.Object

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current Object.</returns>
        public override int GetHashCode()
        {
            // Returns the same Id that Equals compares, so equal records always hash alike.
            // Changing Id while a record is in a hash-based collection leaves it under the wrong
            // hash.
            return _Id;
        }

        /// <summary>
        /// Builds the object from XML written by Serialize. Members marked XmlIgnore are not in the
        /// XML, so they come back with their defaults: null, or DateTime.MinValue for
        /// FechaHoraAlta.
        /// </summary>
        public static TransaccionTarjeta Deserialize(string xml)
        {
            // The XmlSerializer(Type) constructor reuses the serializer it generated for a type on
            // later calls, so building a new one on each call costs little after the first.
            XmlSerializer serializadorXmlObjeto = new XmlSerializer(typeof(TransaccionTarjeta));
            // StringReader throws ArgumentNullException for a null string, before any parsing
            // starts. The using block disposes the reader whether parsing succeeds or throws.
            using (StringReader lector = new StringReader(xml))
            {
                // Malformed XML, or a root element other than the one Serialize writes, makes
                // XmlSerializer throw InvalidOperationException. Element names follow the property
                // names, so renaming an XML-mapped property changes which XML this method can
                // read.
                return (TransaccionTarjeta)serializadorXmlObjeto.Deserialize(lector);
            }
        }

        /// <summary>
        /// Writes the public read/write members to XML, except those marked XmlIgnore. The ignored
        /// members are still DataMember, so a data-contract copy carries more than this XML does.
        /// </summary>
        public String Serialize()
        {
            // Built for the same type as in Deserialize, so XML written here reads back there with
            // the same element names.
            XmlSerializer serializadorXmlObjeto = new XmlSerializer(typeof(TransaccionTarjeta));

            // guardar temporalmente datos adicionales y asignarlo al finalizar.
            string datosAdicionalesOriginal = DatosAdicionales;
            // Null or empty text skips the rewrite. The saved original is still written back after
            // serializing, so null stays null and an empty string stays empty.
            if (!string.IsNullOrEmpty(DatosAdicionales))
            {
                // Every source character adds exactly one character, so the rewritten text always
                // has the same length as the original.
                StringBuilder nuevosDatosAdicionales = new StringBuilder();
                // Walks the string one UTF-16 code unit at a time. Surrogate halves are not
                // control characters, so characters outside the basic plane pass through
                // unchanged.
                foreach (var letra in DatosAdicionales)
                {
                    var caracter = letra;
                    // Char.IsControl is true for the C0 and C1 ranges, which include tab, carriage
                    // return and line feed, and each such character becomes one line feed. For
                    // example, "A\r\nB" becomes "A\n\nB", still four characters, and "X\tY"
                    // becomes "X\nY". XML 1.0 does not allow most C0 control characters in element
                    // text, so after this step none of them reach the written element.
                    if (Char.IsControl(caracter))
                        nuevosDatosAdicionales.Append("\n");
                    else nuevosDatosAdicionales.Append(caracter);
                }
                // Assigned through the property so that the serializer below, which reads
                // properties, picks up the rewritten text. This instance stays changed until the
                // restore runs.
                DatosAdicionales = nuevosDatosAdicionales.ToString();
            }

            // The StringWriter keeps the XML in memory in this StringBuilder. A StringWriter
            // reports UTF-16 as its encoding, so the XML declaration that gets written names
            // utf-16.
            StringBuilder resultado = new StringBuilder();
            using (StringWriter memoria = new StringWriter(resultado))
            {
                // If this call throws, the restore after it does not run, and DatosAdicionales
                // keeps the rewritten text. Members marked XmlIgnore are left out of the output
                // here.
                serializadorXmlObjeto.Serialize(memoria, this);
                // Restores the caller's text once the XML has been built, so serializing does not
                // change the object. Deserialize has no reverse mapping, so a read-back object
                // keeps the line breaks instead of the original control characters.
                DatosAdicionales = datosAdicionalesOriginal;
                // XmlSerializer.Serialize flushes its writer before it returns, so the builder
                // already holds the whole document here, inside the using block.
                return resultado.ToString();
            }
        }

        #endregion System.Object 
    }
}
