using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Error-carrying variant of the password-change result; the extra ErrorMessage member travels
    /// with the same policy fields as the base result.
    /// </summary>
    [DataContract]
    public class ResultadoCambioPasswordConMensajeError : ResultadoCambioPassword
    {
        /// <summary>
        /// Mensaje de error.
        /// </summary>
        [DataMember]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Constructor por defecto.
        /// </summary>
        public ResultadoCambioPasswordConMensajeError()
        { }

        /// <summary>
        /// Constructor que recibe el motivo por el que falló el cambio.
        /// </summary>
        /// <param name="errorMessage">Mensaje del error.</param>
        public ResultadoCambioPasswordConMensajeError(string errorMessage)
        {
            // A result built from an error message always reports failure; the policy fields keep
            // their default values.
            CambioExitoso = false;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Constructor que recibe un resultado de cambio sin error, y carga estas propiedades en el objeto.
        /// </summary>
        /// <param name="resultadoCambioPassword">Resultado sin error.</param>
        public ResultadoCambioPasswordConMensajeError(ResultadoCambioPassword resultadoCambioPassword)
        {
            // Every policy field is copied one by one, so a new member on ResultadoCambioPassword
            // must be added here or it is dropped from the reply.
            CambioExitoso = resultadoCambioPassword.CambioExitoso;
            CantidadHistorialClaves = resultadoCambioPassword.CantidadHistorialClaves;
            CantMinimaDigitosClave = resultadoCambioPassword.CantMinimaDigitosClave;
            CantMinimaLetrasClave = resultadoCambioPassword.CantMinimaLetrasClave;
            CantMinimaMayusClave = resultadoCambioPassword.CantMinimaMayusClave;
            CantMinimaMinuscClave = resultadoCambioPassword.CantMinimaMinuscClave;
            CantMinimaSimbolosClave = resultadoCambioPassword.CantMinimaSimbolosClave;
            LargoMinimoClave = resultadoCambioPassword.LargoMinimoClave;
            Politica = resultadoCambioPassword.Politica;
        }
    }
}
