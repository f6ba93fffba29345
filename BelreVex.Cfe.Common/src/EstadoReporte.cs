/*
 * Report lifecycle states, from needing generation through sending to the DGI outcome; the numbers
 * do not follow stage order.
 */
namespace BelreVex.Cfe.Common
{
    public enum EstadoReporte
    {
        SeDebeGenerar = 0,
        EnEsperaDeEnvio = 1,
        Aceptado = 2,
        Rechazado = 3,
        EnvioEnProgreso = 4,
        Error = 5,
        ProcesadoPorDgi = 6,

        /// <summary>
        /// Enviado a gestion
        /// </summary>
        MarcadoEnGestionPorDgi = 7
    }
}
