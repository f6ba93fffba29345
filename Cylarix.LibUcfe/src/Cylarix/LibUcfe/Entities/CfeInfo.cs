/*
 * Holds one record's state as plain get/set properties over private fields, with no validation,
 * derived values or other behavior. Callers fill it and read it back, and each property reads and
 * writes only its own field, so nothing links one value to another.
 */
using System;
using System.Diagnostics;

namespace Cylarix.LibUcfe.Entities
{
    public class CfeInfo
    {
        /// <summary>
        /// Each backing field is marked DebuggerBrowsable Never, so debugger variable views show
        /// only the public properties instead of every value twice.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private long id;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int idPos;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private TipoCfe tipoCfe;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string serie;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int folio;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string uuid;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private EstadoColaCfe estado;
        /// <summary>
        /// FechaHoraAlta is a non-nullable DateTime, so an instance that never sets it reports
        /// DateTime.MinValue rather than an absent value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private DateTime fechaHoraAlta;
        /// <summary>
        /// The three later timestamps are nullable, so null can stand for an unset time; nothing
        /// here keeps them in order with each other or with FechaHoraAlta.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private DateTime? fechaHoraPrimerEnvio;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private DateTime? fechaHoraEnvio;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private DateTime? fechaHoraRespuesta;
        /// <summary>
        /// CantidadEnvios is independent of the timestamps above; nothing here increments it or
        /// compares it with them, so any consistency between them is up to callers.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int cantidadEnvios;
        /// <summary>
        /// TraceSolicitud is nullable, so an unset value reads as null, unlike Folio and IdPos,
        /// which read as 0.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int? traceSolicitud;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string codigoRespuesta;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string mensajeRespuesta;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string xml;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string adenda;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private DatosCae datosCae;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string datosQr;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string terminal;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string sucursal;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string certificado;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string emailEnvioPdfReceptor;

        /// <summary>
        /// The empty constructor leaves every field at its default: numbers 0, strings and
        /// nullables null, FechaHoraAlta at DateTime.MinValue, and the TipoCfe and EstadoColaCfe
        /// fields at their types' defaults.
        /// </summary>
        public CfeInfo()
        {
        }

        /// <summary>
        /// Id is a long while IdPos is an int; both accept any value, including 0 and negatives,
        /// because the setters do no checking.
        /// </summary>
        public long Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        public int IdPos
        {
            get { return this.idPos; }
            set { this.idPos = value; }
        }

        public TipoCfe TipoCfe
        {
            get { return this.tipoCfe; }
            set { this.tipoCfe = value; }
        }

        public string Serie
        {
            get { return this.serie; }
            set { this.serie = value; }
        }

        public int Folio
        {
            get { return this.folio; }
            set { this.folio = value; }
        }

        /// <summary>
        /// Uuid is kept as a plain string; no format is checked, so any text or null is accepted.
        /// </summary>
        public string Uuid
        {
            get { return this.uuid; }
            set { this.uuid = value; }
        }

        public EstadoColaCfe Estado
        {
            get { return this.estado; }
            set { this.estado = value; }
        }

        public DateTime FechaHoraAlta
        {
            get { return this.fechaHoraAlta; }
            set { this.fechaHoraAlta = value; }
        }

        public DateTime? FechaHoraPrimerEnvio
        {
            get { return this.fechaHoraPrimerEnvio; }
            set { this.fechaHoraPrimerEnvio = value; }
        }

        public DateTime? FechaHoraEnvio
        {
            get { return this.fechaHoraEnvio; }
            set { this.fechaHoraEnvio = value; }
        }

        public DateTime? FechaHoraRespuesta
        {
            get { return this.fechaHoraRespuesta; }
            set { this.fechaHoraRespuesta = value; }
        }

        public int CantidadEnvios
        {
            get { return this.cantidadEnvios; }
            set { this.cantidadEnvios = value; }
        }

        public int? TraceSolicitud
        {
            get { return this.traceSolicitud; }
            set { this.traceSolicitud = value; }
        }

        public string CodigoRespuesta
        {
            get { return this.codigoRespuesta; }
            set { this.codigoRespuesta = value; }
        }

        public string MensajeRespuesta
        {
            get { return this.mensajeRespuesta; }
            set { this.mensajeRespuesta = value; }
        }

        /// <summary>
        /// Xml and Adenda are stored exactly as given; nothing here parses, escapes or limits their
        /// size.
        /// </summary>
        public string Xml
        {
            get { return this.xml; }
            set { this.xml = value; }
        }

        public string Adenda
        {
            get { return this.adenda; }
            set { this.adenda = value; }
        }

        public DatosCae DatosCae
        {
            get { return this.datosCae; }
            set { this.datosCae = value; }
        }

        public string DatosQr
        {
            get { return this.datosQr; }
            set { this.datosQr = value; }
        }

        public string Terminal
        {
            get { return this.terminal; }
            set { this.terminal = value; }
        }

        public string Sucursal
        {
            get { return this.sucursal; }
            set { this.sucursal = value; }
        }

        public string Certificado
        {
            get { return this.certificado; }
            set { this.certificado = value; }
        }

        /// <summary>
        /// Like every other setter, this one stores the string as given, without checking that it
        /// is non-empty or a valid address.
        /// </summary>
        public string EmailEnvioPdfReceptor
        {
            get { return this.emailEnvioPdfReceptor; }
            set { this.emailEnvioPdfReceptor = value; }
        }

    }

}
