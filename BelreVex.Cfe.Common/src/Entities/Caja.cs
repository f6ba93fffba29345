/*
 * Holds one terminal of a branch and hands its reads and writes to the entity services. A terminal
 * is found by numeric id or by terminal code, either way with an option to have the inbox key
 * decrypted. Lists come as CajaResumido summaries by company or branch, or as full rows by filter
 * with paging. Insert fills Id from the service; Update, UpdateStatusReport and
 * MarcarParaEliminarUcfeCliente change a stored terminal.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// A terminal (point of sale or client PC) of a branch: what it may ask of the server, its
    /// monitoring state, its certificate and inbox key, and the CAE range it uses per CFE type.
    /// </summary>
    [DataContract]
    public class Caja : EntityBase
    {
        public Caja()
        {
        }

        /// <summary>
        /// Sets only Id and leaves every other member at its default, for a terminal known by id
        /// alone.
        /// </summary>
        public Caja(int id)
        {
            this.Id = id;
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int IdSucursal { get; set; }

        /// <summary>
        /// Second key: Get(string) finds the terminal by this code instead of by id.
        /// </summary>
        [DataMember]
        public string CodigoTerminal { get; set; }

        /// <summary>Names the portal's cash-register screen shows beside it (007 CajaController fills them); not stored.</summary>
        public string NombreFantasiaEmpresa { get; set; }
        /// <summary>
        /// These two names lack DataMember, so they are not part of the data contract and come out
        /// null after deserialization.
        /// </summary>
        public string NombreSucursal { get; set; }

        [DataMember]
        public string CodigoTerminalPos2000 { get; set; }

        /// <summary>
        /// Nullable, so a terminal can hold no value here as well as true or false.
        /// </summary>
        [DataMember]
        public bool? Deshabilitada { get; set; }

        [DataMember]
        public bool MonitoreoDeshabilitado { get; set; }

        [DataMember]
        public string RazonMonitoreoDeshabilitado { get; set; }

        [DataMember]
        public DateTime? MonitorearAPartirDe { get; set; }

        [DataMember]
        public DateTime? UltimoInformeEstado { get; set; }

        [DataMember]
        public DateTime? UltimoInformeEstadoFechaCaja { get; set; }

        [DataMember]
        public DateTime? FechaEncoladoMasAntiguo { get; set; }

        [DataMember]
        public DateTime? UltimaConexion { get; set; }

        [DataMember]
        public string UrlUltimaConexion { get; set; }

        [DataMember]
        public DatosConexionLibUcfe DatosUltimaConexion { get; set; }

        /// <summary>
        /// Permission flags, one for each request the terminal may make of the server: a
        /// certificate, its key, a number range, sending a signed CFE, having a CFE signed, and
        /// annulling a CFE.
        /// </summary>
        [DataMember]
        public bool PuedeSolicitarCertificado { get; set; }

        [DataMember]
        public bool PuedeSolicitarClaveCert { get; set; }

        [DataMember]
        public bool PuedeSolicitarRango { get; set; }

        [DataMember]
        public bool PuedeEnviarCfeFirmado { get; set; }

        [DataMember]
        public bool PuedeSolicitarFirmaCfe { get; set; }

        [DataMember]
        public bool PuedeAnularCfe { get; set; }

        /// <summary>
        /// A main and an alternative certificate location, each paired with its key, plus a
        /// nullable date for the alternative.
        /// </summary>
        [DataMember]
        public string UriCertificado { get; set; }

        [DataMember]
        public string ClaveCertificado { get; set; }

        [DataMember]
        public string UriCertificadoAlternativo { get; set; }

        [DataMember]
        public string ClaveCertificadoAlternativo { get; set; }

        [DataMember]
        public DateTime? FechaCertificadoAlternativo { get; set; }

        /// <summary>
        /// The inbox key and initialisation vector are held as text here and as bytes in the two
        /// Plain members; the Get overloads given decryptClaveInboxWs pass that flag on, while the
        /// others pass false.
        /// </summary>
        [DataMember]
        public string ClaveInboxWs { get; set; }

        [DataMember]
        public string VectorInicializacionInboxWs { get; set; }

        [DataMember]
        public byte[] PlainClaveInboxWs { get; set; }

        [DataMember]
        public byte[] PlainVectorInicializacionInboxWs { get; set; }

        [DataMember]
        public string ControlesCfe { get; set; }

        [DataMember]
        public string PostprocesadoresCfe { get; set; }

        [DataMember]
        public string PostprocesadoresBatchCfe { get; set; }

        [DataMember]
        public bool ActualizacionHabilitada { get; set; }

        [DataMember]
        public TipoActualizacionUcfeCliente TipoActualizacionUcfeCliente { get; set; }

        [DataMember]
        public bool EliminarUcfeCliente { get; set; }

        /// <summary>
        /// Twenty-one nullable range ids, one for each CFE type code in the name (101 to 182),
        /// giving the CAE range the terminal uses for that type.
        /// </summary>
        [DataMember] public int? RangoCae101 { get; set; }
        [DataMember] public int? RangoCae102 { get; set; }
        [DataMember] public int? RangoCae103 { get; set; }
        [DataMember] public int? RangoCae111 { get; set; }
        [DataMember] public int? RangoCae112 { get; set; }
        [DataMember] public int? RangoCae113 { get; set; }
        [DataMember] public int? RangoCae121 { get; set; }
        [DataMember] public int? RangoCae122 { get; set; }
        [DataMember] public int? RangoCae123 { get; set; }
        [DataMember] public int? RangoCae124 { get; set; }
        [DataMember] public int? RangoCae131 { get; set; }
        [DataMember] public int? RangoCae132 { get; set; }
        [DataMember] public int? RangoCae133 { get; set; }
        [DataMember] public int? RangoCae141 { get; set; }
        [DataMember] public int? RangoCae142 { get; set; }
        [DataMember] public int? RangoCae143 { get; set; }
        [DataMember] public int? RangoCae151 { get; set; }
        [DataMember] public int? RangoCae152 { get; set; }
        [DataMember] public int? RangoCae153 { get; set; }
        [DataMember] public int? RangoCae181 { get; set; }
        [DataMember] public int? RangoCae182 { get; set; }

        /// <summary>
        /// Each Get passes either the id or the terminal code, with null in the other slot, and
        /// false for decryption unless the flag is given.
        /// </summary>
        public static Caja Get(int id)
        {
            return EntityServices.GetCaja(id, null, false);
        }

        public static Caja Get(int id, bool decryptClaveInboxWs)
        {
            return EntityServices.GetCaja(id, null, decryptClaveInboxWs);
        }

        public static Caja Get(string codigoTerminal)
        {
            return EntityServices.GetCaja(null, codigoTerminal, false);
        }

        public static Caja Get(string codigoTerminal, bool decryptClaveInboxWs)
        {
            return EntityServices.GetCaja(null, codigoTerminal, decryptClaveInboxWs);
        }

        /// <summary>
        /// A null company id is passed through as is; these lists return CajaResumido summaries,
        /// not full Caja objects.
        /// </summary>
        public static List<CajaResumido> GetByEmpresa(int? idEmpresa)
        {
            return EntityServices.GetCajasByEmpresa(idEmpresa);
        }

        public static List<CajaResumido> GetBySucursal(int idSucursal)
        {
            return EntityServices.GetCajasBySucursal(idSucursal);
        }

        /// <summary>
        /// Returns the first page with the total row count in totalRows; GetWithFilterPage fetches
        /// the pages after it with the same filter and size.
        /// </summary>
        public static List<Caja> GetWithFilterFirst(CajasFilter filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetCajasWithFilterFirst(filter, pageSize, out totalRows);
        }

        public static List<Caja> GetWithFilterPage(CajasFilter filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetCajasWithFilterPage(filter, pageSize, pageNumber);
        }

        /// <summary>
        /// Static and keyed by id only, so a terminal can be marked without loading it first.
        /// </summary>
        public static void MarcarParaEliminarUcfeCliente(int idCaja)
        {
            EntityServices.MarcarParaEliminarUcfeClienteDeCaja(idCaja);
        }

        public void Insert()
        {
            // Id becomes the value the service returns for the new row.
            this.Id = EntityServices.InsertCaja(this);
        }

        public void Update()
        {
            EntityServices.UpdateCaja(this);
        }

        /// <summary>
        /// Sends this terminal together with the issued CFEs it reports to the service in one call.
        /// </summary>
        public void UpdateStatusReport(List<IssuedCfe> issuedCfes)
        {
            EntityServices.UpdateStatusReport(this, issuedCfes);
        }
    }
}
