using System;

namespace Cylarix.Ucfe.Core
{
    /// <summary>Markers of the messages the UCFE server answers with.</summary>
    public static class UcfeMessages
    {
        /// <summary>The answer to a RUT query (EmpresaController.ConsultarCodigoDGI).</summary>
        public static class RespuestaConsultaRut
        {
            /// <summary>
            /// The tag the answer starts with. It is in no file here, so a check that needs it stops.
            /// </summary>
            public static string InitTag { get { throw new NotSupportedException("La marca inicial de la respuesta de consulta de RUT no está en ningún archivo."); } }
        }
    }
}
