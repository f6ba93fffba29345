using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// A branch of a company (the DGI "sucursal"): its address and contact data go into the
    /// issuer block of each CFE, and it can carry its own signing certificate and inbox key.
    /// </summary>
    [DataContract]
    public class Sucursal : EntityBase
    {
        public Sucursal()
        {
        }

        public Sucursal(int id)
        {
            this.Id = id;
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }

        /// <summary>The branch's own price list, when it has one (007 ProductController: a client's list comes first, then the branch's, then the company's).</summary>
        [DataMember]
        public int? IdListaPrecios { get; set; }

        [DataMember]
        public string CodigoComercio { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int CodigoCasaDgi { get; set; }

        [DataMember]
        public string Direccion { get; set; }

        [DataMember]
        public string Ciudad { get; set; }

        [DataMember]
        public string Departamento { get; set; }

        [DataMember]
        public string Telefono1 { get; set; }

        [DataMember]
        public string Telefono2 { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public bool? Deshabilitada { get; set; }

        [DataMember]
        public string NombreFantasiaEmpresa { get; set; }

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
        /// Encrypted inbox key and vector, as stored. The Plain* copies are filled by the service
        /// only when the caller asks to decrypt them.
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
        public string PostprocesadoresCfe { get; set; }

        [DataMember]
        public OpcionesRepresentacionImpresa OpcionesRepImpresa { get; set; }

        public static Sucursal Get(int id)
        {
            return Get(id, false);
        }

        public static Sucursal Get(int id, bool decryptClaveInboxWs)
        {
            return EntityServices.GetSucursal(id, decryptClaveInboxWs);
        }

        public static Sucursal Get(string codigoComercio)
        {
            return Get(codigoComercio, false);
        }

        public static Sucursal Get(string codigoComercio, bool decryptClaveInboxWs)
        {
            return EntityServices.GetSucursalByCodigoComercio(codigoComercio, decryptClaveInboxWs);
        }

        public static List<SucursalResumido> GetByEmpresa(int? idEmpresa, string login = null)
        {
            return EntityServices.GetSucursalesByEmpresa(idEmpresa, login);
        }

        public static List<Sucursal> GetWithFilterFirst(SucursalesFilter filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetSucursalesWithFilterFirst(filter, pageSize, out totalRows);
        }

        public static List<Sucursal> GetWithFilterPage(SucursalesFilter filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetSucursalesWithFilterPage(filter, pageSize, pageNumber);
        }

        public void Insert()
        {
            this.Id = EntityServices.InsertSucursal(this);
        }

        public void Update()
        {
            EntityServices.UpdateSucursal(this);
        }
    }
}
