/*
 * Maps an action definition to the handler object that carries it out. Create tests acc against
 * each known action type in turn with as-casts. It returns a new handler built from the data
 * services, plus the matched action or, for one type, the entity services. The first matching test
 * wins, so the order only matters if one action type derives from another. A type that matches no
 * test ends in a BugException that names acc.Tipo.
 */
using Trx.Exceptions;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Acciones;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Dal;

namespace Reports
{
    /// <summary>
    /// TIP. Framework Transaction Processing, pag 280. Factory Method.
    /// </summary>
    static class ActionFactory
    {
        public static CfeActionBase Create(IAccion acc, IDalServices dalSer, IEntityServices entitySer)
        {
            AsignarEtiqueta asignarEtiq = acc as AsignarEtiqueta;
            if (asignarEtiq != null)
                return new TagAssignmentHandler(asignarEtiq, dalSer);

            EnviarCorreoElectronico ence = acc as EnviarCorreoElectronico;
            if (ence != null)
                return new SendEmailAction(ence, dalSer);

            AceptarComercialmenteCfeRecibido acr = acc as AceptarComercialmenteCfeRecibido;
            // The matched acr value is not handed on; this handler gets only the data services.
            if(acr != null)
                return new AnnulledReceiptHandler(dalSer);

            RechazarComercialmenteCfeRecibido rcr = acc as RechazarComercialmenteCfeRecibido;
            if(rcr != null)
                return new ReceivedCfeRejection(rcr, dalSer);

            AgregarNotificacionPush anp = acc as AgregarNotificacionPush;
            if (anp != null)
                return new TriggerNotificationHandler(dalSer);

            AgregarNotificacionPull anpu = acc as AgregarNotificacionPull;
            if (anpu != null)
                return new NotificationActionHandler(dalSer);

            ConsultarEstadoDgiCfeRecibido ced = acc as ConsultarEstadoDgiCfeRecibido;
            if (ced != null)
                return new ConsultDgiStatusAction(dalSer, entitySer);

            // Reached when no test matches, including when acc is null, in which case reading
            // acc.Tipo throws a NullReferenceException before the BugException is built.
            throw new BugException(string.Format("Falta implementar estrategia concreta de accion para el tipo de accion {0}", acc.Tipo));
        }
    }
}
