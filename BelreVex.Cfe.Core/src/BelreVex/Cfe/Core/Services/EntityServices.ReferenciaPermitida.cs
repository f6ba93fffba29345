using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// True si la referencia es de totales de descuentos/recargos y el CFE recibido está anulado, rechazado o con rechazo de estado de cuenta
        /// </summary>
        private bool IsReferenceAllowed(CfeBase cfe, TipoReferencia tipoReferencia)
        {
            // && binds tighter than ||, so every branch needs the reference type, and for other
            // types cfe is never cast. With that type, a non-CfeRecibido throws; a null
            // RechazoEstadoCuenta counts as false.
            return tipoReferencia == TipoReferencia.TOTAL_DESCUENTOS_RECARGOS
                && ((CfeRecibido)cfe).IdReporteCfeAnulado != null
                || tipoReferencia == TipoReferencia.TOTAL_DESCUENTOS_RECARGOS
                && ((CfeRecibido)cfe).Estado == EstadoCfeRecibido.Rechazado
                || tipoReferencia == TipoReferencia.TOTAL_DESCUENTOS_RECARGOS
                && ((CfeRecibido)cfe).RechazoEstadoCuenta.GetValueOrDefault() == true;
        }
    }
}
