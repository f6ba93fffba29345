/*
 * Action kinds a trigger can run, valued 0-6. The trailing names are aliases that share those
 * values, e.g. EnviarEmail equals EnviarCorreoElectronico (1).
 */
namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// tipos de acciones
    /// </summary>
    public enum TipoAccionDesencadenador
    {
        AsignarEtiqueta = 0,
        EnviarCorreoElectronico = 1,
        AceptarComercialmenteCfeRecibido = 2,
        RechazarComercialmenteCfeRecibido = 3,
        AgregarNotificacionPush = 4,
        AgregarNotificacionPull = 5,
        ConsultarEstadoDgiCfeRecibido = 6
        ,
        // Names the portal (007 ActionController) uses.
        EnviarEmail = EnviarCorreoElectronico,
        /// <summary>
        /// Because the aliases share values, converting a value to text may give either name, so
        /// store and compare values rather than names.
        /// </summary>
        AceptarCfe = AceptarComercialmenteCfeRecibido,
        RechazarCFe = RechazarComercialmenteCfeRecibido,
        NotificarPush = AgregarNotificacionPush,
        AgregarEnNotificacionPull = AgregarNotificacionPull,
        ConsultarEstadoDgi = ConsultarEstadoDgiCfeRecibido
    }
}
