/*
 * Represents one sending attempt of a report: its send sequence, state, the XML sent, the response
 * or error returned, timestamps, receiver id and rejection reasons. Stored data is exposed as data
 * members. The file-name properties build names on demand by loading the parent Reporte and its
 * Empresa, and LoadMotivoRechazo fills the rejection list on request. Identity is IdReporte plus
 * SecuenciaEnvio rather than Id, and lookups and paged listing go through EntityServices.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class VersionReporte : EntityBase
    {
        #region Campos

        private long	_id;
        private long	_idReporte;
        private int	_secuenciaEnvio;
        private EstadoReporte	_estado;
        private DateTime	_fechaGeneracion;
        private string	_modoDeEnvio;
        private DateTime?	_fechaHoraEnvio;
        private DateTime?	_fechaHoraRespuesta;
        private string	_xml;
        private string	_xmlOErrorRespuesta;
        private DateTime?	_fechaHoraPrimerEnvio;
        private string	_errorPrimerEnvio;
        private long?	_idReceptor;
        private string	_mapeosCodigoCasaDgi;
        /// <summary>
        /// Stays null until LoadMotivoRechazo or the setter fills it.
        /// </summary>
        private List<MotivoRechazoReporte> _motivosRechazo;

        #endregion

        #region Constructores

        public VersionReporte() { }

        #endregion

        #region Propiedades

        [DataMember]
        public long Id
        {
            set { _id = value; }
            get { return _id; }
        }

        [DataMember]
        public long	IdReporte
        {
            set { _idReporte = value; }
            get { return _idReporte; }
        }

        [DataMember]
        public int SecuenciaEnvio
        {
            set { _secuenciaEnvio = value; }
            get { return _secuenciaEnvio; }
        }

        [DataMember]
        public EstadoReporte	Estado
        {
            set { _estado = value; }
            get { return _estado; }
        }

        [DataMember]
        public DateTime	FechaGeneracion
        {
            set { _fechaGeneracion = value; }
            get { return _fechaGeneracion; }
        }

        [DataMember]
        public string ModoDeEnvio
        {
            set { _modoDeEnvio = value; }
            get { return _modoDeEnvio; }
        }

        [DataMember]
        public DateTime? FechaHoraEnvio
        {
            set { _fechaHoraEnvio = value; }
            get { return _fechaHoraEnvio; }
        }


        [DataMember]
        public DateTime? FechaHoraRespuesta
        {
            set { _fechaHoraRespuesta = value; }
            get { return _fechaHoraRespuesta; }
        }

        [DataMember]
        public string Xml
        {
            set { _xml = value; }
            get { return _xml; }
        }

        [DataMember]
        public string XmlOErrorRespuesta
        {
            get { return _xmlOErrorRespuesta; }
            set { _xmlOErrorRespuesta = value; }
        }

        [DataMember]
        public DateTime? FechaHoraPrimerEnvio
        {
            set { _fechaHoraPrimerEnvio = value; }
            get { return _fechaHoraPrimerEnvio; }
        }

        [DataMember]
        public string ErrorPrimerEnvio
        {
            set { _errorPrimerEnvio = value; }
            get { return _errorPrimerEnvio; }
        }

        [DataMember]
        public long? IdReceptor
        {
            set { _idReceptor = value; }
            get { return _idReceptor; }
        }

        [DataMember]
        public string MapeosCodigoCasaDgi
        {
            set { _mapeosCodigoCasaDgi = value; }
            get { return _mapeosCodigoCasaDgi; }
        }

        [DataMember]
        public List<MotivoRechazoReporte> MotivosRechazo
        {
            set { _motivosRechazo = value; }
            get { return _motivosRechazo; }
        }

        /// <summary>
        /// Nombre del archivo enviado a DGI
        /// </summary>
        public string NombreArchivoEnvio
        {
            get
            {
                // Each read performs both lookups again, first the report and then its company;
                // nothing is cached on the instance, so reading this in a loop costs two service
                // calls per item.
                var reporte = Reporte.Get(IdReporte, false);
                var empresa = Empresa.Get(reporte.IdEmpresa);
                // Date parts are zero-padded into yyyyMMdd. For example, RUT R, day 5 of month 3
                // of year Y and sequence 2 give R-CFE-Y0305-2.xml.
                return string.Format("{0}-CFE-{1:d4}{2:d2}{3:d2}-{4}.xml", empresa.Rut, reporte.FechaReporte.Year, reporte.FechaReporte.Month, reporte.FechaReporte.Day, SecuenciaEnvio);
            }
        }

        /// <summary>
        /// Indica si la versión de reporte tiene XML de respuesta desde DGI
        /// </summary>
        public bool TieneArchivoRespuesta
        {
            // Only accepted or rejected versions count, and only when the response text is
            // non-empty; any other state returns false even if a response string is stored.
            get { return (Estado == EstadoReporte.Aceptado || Estado == EstadoReporte.Rechazado) && !string.IsNullOrEmpty(_xmlOErrorRespuesta); }
        }

        /// <summary>
        /// Nombre del archivo de respuesta de DGI
        /// {0}=IdReceptor
        /// </summary>
        public string NombreArchivoRespuesta
        {
            get
            {
                var reporte = Reporte.Get(IdReporte, false);
                var empresa = Empresa.Get(reporte.IdEmpresa);
                // Same name as the sent file, prefixed with the receiver id; a null IdReceptor is
                // written as 0, giving for example 0-R-CFE-Y0305-2.xml.
                return string.Format("{0}-{1}-CFE-{2:d4}{3:d2}{4:d2}-{5}.xml", IdReceptor.GetValueOrDefault(), empresa.Rut, reporte.FechaReporte.Year, reporte.FechaReporte.Month, reporte.FechaReporte.Day, SecuenciaEnvio);
            }
        }

        #endregion

        #region Métodos

        public bool Equals(VersionReporte other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Id is not compared, so two objects for the same report and sequence are equal even
            // before either has been given an Id.
            return other.IdReporte == IdReporte && other.SecuenciaEnvio == SecuenciaEnvio;
        }

        public override int GetHashCode()
        {
            // Sums the two key parts, so equal versions always share a hash; different pairs with
            // the same sum collide, which costs only lookup speed.
            return IdReporte.GetHashCode() + SecuenciaEnvio;
        }

        public static VersionReporte Get(long idVersionReporte, bool getXml)
        {
            return EntityServices.GetVersionReporte(idVersionReporte, getXml);
        }

        /// <summary>
        /// Returns the first page and also reports the total row count through totalRows, which
        /// tells the caller how many pages GetWithFilterPage can serve.
        /// </summary>
        public static List<VersionReporte> GetWithFilterFirst(VersionReporteFilter filter, int pageSize, out int totalRows)
        {
            return EntityServices.GetVersionReporteWithFilterFirst(filter, pageSize, out totalRows);
        }

        public static List<VersionReporte> GetWithFilterPage(VersionReporteFilter filter, int pageSize, int pageNumber)
        {
            return EntityServices.GetVersionReporteWithFilterPage(filter, pageSize, pageNumber);
        }

        public void LoadMotivoRechazo()
        {
            // Queries by this version's Id, not IdReporte, and replaces any list already held.
            MotivosRechazo = EntityServices.GetAllMotRechazoReporte(Id);
        }

        #endregion
    }
}
