/*
 * Data-contract filter with a single criterion, the report id, for the VersionReporte listing
 * methods; the id is 0 when not set.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class VersionReporteFilter
    {
        #region Campos

        private long	_idReporte;

        #endregion

        #region Constructores

        public VersionReporteFilter() { }

        #endregion

        #region Propiedades
        
        [DataMember]
        public long	IdReporte
        {
            set { _idReporte = value; }
            get { return _idReporte; }
        }

        #endregion
    }
}
