/*
 * Numbers the states of a homologation process, then adds uppercase step names as aliases of
 * existing states. An alias compares and stores as the same number as its target.
 */
namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Stages run in numeric order, with Cancelado and Completado as ends.
    /// </summary>
    public enum EstadoProcesoHomologacion
    {
        Postulacion1 = 0,
        Postulacion2 = 1,
        CertificadoDigital = 2,
        Pruebas = 3,
        Homologacion1 = 4,
        Homologacion2 = 5,
        Emisor1 = 6,
        Emisor2 = 7,
        Cancelado = 8,
        Completado = 9,
        Iniciado = 10,
        PostulacionEfectiva = 11,
        CertificadoComplementario = 12,
        EnPruebas = 13,
        OK = 14,
        ERROR = 15,
        PruebasAprobadas = 16,
        HomologacionCompletada = 17,
        Eliminado = 18,
        Postulacion = 19,
        SolicitadoModificacion = 20,
        // Names the portal's homologation steps (007 StepsHomologacionController) use.
        POSTULACION_1 = Postulacion1,
        POSTULACION_2 = Postulacion2,
        /// <summary>
        /// Maps to Postulacion (19), not Postulacion2 (1), so it differs from POSTULACION_2.
        /// </summary>
        POSTULACION_2_PROCESO = Postulacion,
        POSTULACION_3 = CertificadoDigital,
        HOMOLOGACION_1 = Homologacion1,
        EMISOR_ELECTRONICO_1 = Emisor1,
        EMISOR_ELECTRONICO_2 = Emisor2,
        /// <summary>
        /// Equals HomologacionCompletada (17). No EMISOR_ELECTRONICO_3 name exists.
        /// </summary>
        EMISOR_ELECTRONICO_4 = HomologacionCompletada,
    }
}
