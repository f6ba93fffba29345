using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Core
{
    /// <summary>
    /// Sending through the receptors' web services: the text an audit log keeps of a web
    /// service's answer.
    /// </summary>
    internal static class WSSenderTask
    {
        /// <summary>
        /// "Código: c, Descripción: d, Detalle: x" of the answer (empty parts left out); null when
        /// there is no answer or it says nothing.
        /// </summary>
        public static string ArmarMensajeParaBitacoraEnvioWS(RespuestaWsIntercambio respuesta)
        {
            if (respuesta == null)
                return null;
            var partes = new System.Collections.Generic.List<string>();
            if (!string.IsNullOrEmpty(respuesta.Codigo))
                partes.Add("Código: " + respuesta.Codigo);
            if (!string.IsNullOrEmpty(respuesta.Descripcion))
                partes.Add("Descripción: " + respuesta.Descripcion);
            if (!string.IsNullOrEmpty(respuesta.Detalle))
                partes.Add("Detalle: " + respuesta.Detalle);
            return partes.Count == 0 ? null : string.Join(", ", partes);
        }
    }
}
