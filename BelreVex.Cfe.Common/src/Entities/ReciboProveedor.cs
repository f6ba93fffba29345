/*
 * Holds serializable data objects for supplier receipts, the filters used to search them and
 * references to CFE documents, with methods that pass every load, save, void, search and export
 * call to EntityServices. ReciboProveedor carries a receipt's header, its payment means, its
 * linked movements and a summary of its first reference, and its equality rests on Id alone. The
 * filters share an abstract base with company, supplier, currency, voided-state and order
 * criteria, and two subclasses add either a date range or a number range with a series. Paged
 * searches come in pairs: a First call that also returns the total row count, and a Page call that
 * takes a page number.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Diagnostics;
using BelreVex.Cfe.Common.Exportation;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Only members marked DataMember are serialized, and they travel under the property names, so
    /// renaming a property changes the wire contract even when its backing field keeps its name.
    /// </summary>
    [DataContract]
    public class ReciboProveedor : EntityBase
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int32 _id;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int32 _idEmpresa;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int64 _idProveedor;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int64 _numero;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _descripcion;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _moneda;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Decimal _monto;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime _fecha;

        /// <summary>
        /// Nullable, so a receipt can carry no voided state at all, which is distinct from false.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Boolean? _anulado;

        /// <summary>
        /// No initializer or constructor assigns this list, so it is null until a setter or the
        /// service layer fills it; callers must check for null before iterating.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<MedioPagoReciboProveedor> _mediosPago;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int32 _tipoDocProveedor;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _docProveedor;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _razonSocialProveedor;

        /// <summary>
        /// Like MediosPago, this stays null until assigned. Nothing in this class fills it or keeps
        /// it in step with the first-reference fields below.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<MovimientoPorComprobanteProv> _referencias;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime _fechaAlta;

        /// <summary>
        /// Stays null while the receipt has no voiding date. Anular in this class does not set it
        /// or Anulado itself.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime? _fechaAnulacion;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long? _idCfeCobranza;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int? _idCorreccion;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int? _idCorregido;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _serieCob;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int? _numeroCob;

        /// <summary>
        /// The next four fields back SeriePrimeraRef, NumeroPrimeraRef, TipoCfePrimeraRef and
        /// CountRef. Their names differ from those properties, and they are set independently of
        /// Referencias, so CountRef is not derived from Referencias.Count here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _serieRef;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int? _numeroRef;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CfeTypes? _tipoCfeRef;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int? _cantRefs;

        /// <summary>
        /// Leaves every field at its default: Id and amounts 0, strings and lists null, Fecha and
        /// FechaAlta DateTime.MinValue, and the nullable fields null.
        /// </summary>
        public ReciboProveedor()
        { }

        [DataMember]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        [DataMember]
        public int IdEmpresa
        {
            get { return _idEmpresa; }
            set { _idEmpresa = value; }
        }
        [DataMember]
        public Int64 IdProveedor
        {
            get { return _idProveedor; }
            set { _idProveedor = value; }
        }
        [DataMember]
        public Int64 Numero
        {
            get { return _numero; }
            set { _numero = value; }
        }
        [DataMember]
        public String Descripcion
        {
            get { return _descripcion; }
            set { _descripcion = value; }
        }
        [DataMember]
        public String Moneda
        {
            get { return _moneda; }
            set { _moneda = value; }
        }
        [DataMember]
        public Decimal Monto
        {
            get { return _monto; }
            set { _monto = value; }
        }
        [DataMember]
        public DateTime Fecha
        {
            get { return _fecha; }
            set { _fecha = value; }
        }
        [DataMember]
        public Boolean? Anulado
        {
            get { return _anulado; }
            set { _anulado = value; }
        }
        [DataMember]
        public List<MedioPagoReciboProveedor> MediosPago
        {
            get { return _mediosPago; }
            set { _mediosPago = value; }
        }
        [DataMember]
        public Int32 TipoDocumentoProveedor
        {
            get { return _tipoDocProveedor; }
            set { _tipoDocProveedor = value; }
        }
        [DataMember]
        public String DocumentoProveedor
        {
            get { return _docProveedor; }
            set { _docProveedor = value; }
        }
        [DataMember]
        public String RazonSocialProveedor
        {
            get { return _razonSocialProveedor; }
            set { _razonSocialProveedor = value; }
        }
        [DataMember]
        public List<MovimientoPorComprobanteProv> Referencias
        {
            get { return _referencias; }
            set { _referencias = value; }
        }
        [DataMember]
        public DateTime FechaAlta
        {
            get { return _fechaAlta; }
            set { _fechaAlta = value; }
        }
        [DataMember]
        public DateTime? FechaAnulacion
        {
            get { return _fechaAnulacion; }
            set { _fechaAnulacion = value; }
        }
        [DataMember]
        public long? IdCfeCobranza
        {
            get { return _idCfeCobranza; }
            set { _idCfeCobranza = value; }
        }
        [DataMember]
        public int? IdCorreccion
        {
            get { return _idCorreccion; }
            set { _idCorreccion = value; }
        }
        [DataMember]
        public int? IdCorregido
        {
            get { return _idCorregido; }
            set { _idCorregido = value; }
        }
        [DataMember]
        public string SerieCob
        {
            get { return _serieCob; }
            set { _serieCob = value; }
        }
        [DataMember]
        public int? NumeroCob
        {
            get { return _numeroCob; }
            set { _numeroCob = value; }
        }
        /// <summary>
        /// Identity is Id alone, so two receipts with different amounts but the same Id are equal.
        /// Two new receipts that have not been inserted both have Id 0, so they also compare equal.
        /// </summary>
        public bool Equals(ReciboProveedor other)
        {
            if (other == null) return false;
            if ((object)this == (object)other) return true;
            return other.Id == this.Id;
        }
        /// <summary>
        /// The as cast yields null for any object that is not a ReciboProveedor, and the typed
        /// overload then returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as ReciboProveedor);
        }
        [DataMember]
        public string SeriePrimeraRef
        {
            get { return _serieRef; }
            set { _serieRef = value; }
        }
        [DataMember]
        public int? NumeroPrimeraRef
        {
            get { return _numeroRef; }
            set { _numeroRef = value; }
        }
        [DataMember]
        public CfeTypes? TipoCfePrimeraRef
        {
            get { return _tipoCfeRef; }
            set { _tipoCfeRef = value; }
        }
        [DataMember]
        public int? CountRef
        {
            get { return _cantRefs; }
            set { _cantRefs = value; }
        }
        /// <summary>
        /// Uses the same key as Equals, which keeps the two consistent. Because Insert reassigns
        /// Id, a receipt whose hash is already in a HashSet or dictionary key stops being found
        /// there after Insert.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }
        public static ReciboProveedor Get(Int32 id)
        {
            return EntityServices.GetReciboProveedor(id);
        }
        /// <summary>
        /// The service's return value overwrites Id, so equality and the hash code change once the
        /// receipt is inserted.
        /// </summary>
        public void Insert()
        {
            this.Id = EntityServices.InsertReciboProveedor(this);
        }
        /// <summary>
        /// Passes this receipt with a null second argument. Any change to Anulado or FechaAnulacion
        /// has to come from the service or from reloading the receipt with Get.
        /// </summary>
        public void Anular()
        {
            EntityServices.AnularReciboProveedor(this, null);
        }
        /// <summary>
        /// Returns the first page and, through the out parameter, the total number of matching
        /// rows, which a caller can use to work out how many pages to request.
        /// </summary>
        public static List<ReciboProveedor> GetWithFilterByFechaFirst(ReciboProveedorFilterByFecha filter,
            int pageSize, out int totalRows)
        {
            return EntityServices.GetRecibosProveedorWithFilterByFechaFirst(filter, pageSize, out totalRows);
        }
        /// <summary>
        /// Takes the same filter and page size as the First call, plus the page number to fetch. It
        /// returns no total count.
        /// </summary>
        public static List<ReciboProveedor> GetWithFilterByFechaPage(ReciboProveedorFilterByFecha filter,
            int pageSize, int pageNumber)
        {
            return EntityServices.GetRecibosProveedorWithFilterByFechaPage(filter, pageSize, pageNumber);
        }
        /// <summary>
        /// Number-based counterpart of GetWithFilterByFechaFirst. It also reports the total row
        /// count through the out parameter.
        /// </summary>
        public static List<ReciboProveedor> GetWithFilterByNumberFirst(ReciboProveedorFilterByNumero filter,
            int pageSize, out int totalRows)
        {
            return EntityServices.GetRecibosProveedorWithFilterByNumberFirst(filter, pageSize, out totalRows);
        }
        public static List<ReciboProveedor> GetWithFilterByNumberPage(ReciboProveedorFilterByNumero filter,
            int pageSize, int pageNumber)
        {
            return EntityServices.GetRecibosProveedorWithFilterByNumberPage(filter, pageSize, pageNumber);
        }
        /// <summary>
        /// Takes the abstract base, so either filter subclass can be passed. The return value is
        /// whatever the service produces.
        /// </summary>
        public static ResultadoExportacion ExportarExcel(ReciboProveedorFilter filter)
        {
            return EntityServices.ExportarRecibosProveedorExcel(filter);
        }
    }
    /// <summary>
    /// KnownType lets the data contract serializer carry either concrete subclass where a
    /// ReciboProveedorFilter is declared, as ExportarExcel does. A new subclass needs its own
    /// KnownType entry here.
    /// </summary>
    [DataContract]
    [KnownType(typeof(ReciboProveedorFilterByFecha))]
    [KnownType(typeof(ReciboProveedorFilterByNumero))]
    public abstract class ReciboProveedorFilter
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _idEmpresa;

        /// <summary>
        /// Nullable, so a filter can leave the supplier unset, unlike IdEmpresa, which is a plain
        /// int and defaults to 0.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int64? _idProveedor;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _moneda;

        /// <summary>
        /// Nullable, so a filter can leave voided state unset, separate from an explicit true or
        /// false.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Boolean? _anulado;

        /// <summary>
        /// Nullable, so a filter can carry no ordering choice at all.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ReciboProveedorOrder? _order;

        /// <summary>
        /// Protected, so only the subclasses below can create filters.
        /// </summary>
        protected ReciboProveedorFilter() { }

        [DataMember]
        public int IdEmpresa
        {
            get { return _idEmpresa; }
            set { _idEmpresa = value; }
        }
        [DataMember]
        public Int64? IdProveedor
        {
            get { return _idProveedor; }
            set { _idProveedor = value; }
        }
        [DataMember]
        public String Moneda
        {
            get { return _moneda; }
            set { _moneda = value; }
        }
        [DataMember]
        public Boolean? Anulado
        {
            get { return _anulado; }
            set { _anulado = value; }
        }
        [DataMember]
        public ReciboProveedorOrder? Order
        {
            get { return _order; }
            set { _order = value; }
        }
    }
    /// <summary>
    /// Adds an inclusive-looking date range, but nothing here checks that FechaDesde is not after
    /// FechaHasta. Both bounds default to DateTime.MinValue when they are not set.
    /// </summary>
    [DataContract]
    public class ReciboProveedorFilterByFecha : ReciboProveedorFilter
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime _fechaDesde;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime _fechaHasta;

        public ReciboProveedorFilterByFecha()
        { }

        [DataMember]
        public DateTime FechaDesde
        {
            get { return _fechaDesde; }
            set { _fechaDesde = value; }
        }
        [DataMember]
        public DateTime FechaHasta
        {
            get { return _fechaHasta; }
            set { _fechaHasta = value; }
        }
    }
    /// <summary>
    /// Adds a number range and a series. The bounds are Int64 like ReciboProveedor.Numero and
    /// default to 0. No ordering between them is enforced here.
    /// </summary>
    [DataContract]
    public class ReciboProveedorFilterByNumero : ReciboProveedorFilter
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int64 _numeroDesde;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int64 _numeroHasta;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _serie;

        public ReciboProveedorFilterByNumero()
        { }

        [DataMember]
        public Int64 NumeroDesde
        {
            get { return _numeroDesde; }
            set { _numeroDesde = value; }
        }
        [DataMember]
        public Int64 NumeroHasta
        {
            get { return _numeroHasta; }
            set { _numeroHasta = value; }
        }
        [DataMember]
        public String Serie
        {
            get { return _serie; }
            set { _serie = value; }
        }
    }
    /// <summary>
    /// Points to another CFE by internal id, type, series and number. The lookups below return
    /// either these references or the same links mapped to client or supplier account movements.
    /// </summary>
    [DataContract]
    public class ReferenciaCfe : EntityBase
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int64 _idComprobante;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CfeTypes _tipoCfe;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _serie;

        /// <summary>
        /// Int32, narrower than the Int64 numbers used by ReciboProveedor and its number filter.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int32 _numero;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime? _fecha;

        /// <summary>
        /// Nullable, so a reference can carry no value here, distinct from false.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool? _cobranza;

        public ReferenciaCfe()
        { }

        [DataMember]
        public Int64 IdComprobante
        {
            get { return _idComprobante; }
            set { _idComprobante = value; }
        }
        [DataMember]
        public CfeTypes TipoCfe
        {
            get { return _tipoCfe; }
            set { _tipoCfe = value; }
        }
        [DataMember]
        public String Serie
        {
            get { return _serie; }
            set { _serie = value; }
        }
        [DataMember]
        public Int32 Numero
        {
            get { return _numero; }
            set { _numero = value; }
        }
        [DataMember]
        public DateTime? Fecha
        {
            get { return _fecha; }
            set { _fecha = value; }
        }
        [DataMember]
        public bool? Cobranza
        {
            get { return _cobranza; }
            set { _cobranza = value; }
        }
        /// <summary>
        /// Returns the references of the given kind for one document id, with no company argument,
        /// unlike the two methods below.
        /// </summary>
        public static List<ReferenciaCfe> GetReferencias(Int64 idComprobante, TipoReferencia tipoRef)
        {
            return EntityServices.GetReferencias(idComprobante, tipoRef);
        }
        /// <summary>
        /// Returns the references as client account movements. It is scoped by company as well as
        /// by document id.
        /// </summary>
        public static List<MovimientoCuentaCliente> GetReferenciasComoMovimientosRelacionados(int idEmpresa, Int64 idComprobante, TipoReferencia tipoRef)
        {
            return EntityServices.GetReferenciasComoMovimientosRelacionados(idEmpresa, idComprobante, tipoRef);
        }
        /// <summary>
        /// Same query shape as the previous method, but it returns supplier account movements
        /// through a separate service call.
        /// </summary>
        public static List<MovimientoCuentaProveedor> GetReferenciasComoMovimientosRelacionadosProv(int idEmpresa, Int64 idComprobante, TipoReferencia tipoRef)
        {
            return EntityServices.GetReferenciasComoMovimientosRelacionadosProv(idEmpresa, idComprobante, tipoRef);
        }
    }
}
