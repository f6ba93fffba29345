/*
 * Reports a password change through an overall success flag, the policy that applied and one flag
 * per policy rule. Every flag starts true, so a rule counts as passed unless it is set false.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class ResultadoCambioPassword : EntityBase
    {
        public ResultadoCambioPassword() { }

        /// <summary>
        /// The code does not derive this flag from the per-rule flags; it is set on its own.
        /// </summary>
        [DataMember]
        public bool CambioExitoso { get; set; } = true;

        [DataMember]
        public PoliticaSeguridadUsuario Politica { get; set; }

        [DataMember]
        public bool LargoMinimoClave { get; set; } = true;

        [DataMember]
        public bool CantMinimaLetrasClave { get; set; } = true;

        [DataMember]
        public bool CantMinimaMinuscClave { get; set; } = true;

        [DataMember]
        public bool CantMinimaMayusClave { get; set; } = true;

        [DataMember]
        public bool CantMinimaDigitosClave { get; set; } = true;

        [DataMember]
        public bool CantMinimaSimbolosClave { get; set; } = true;

        [DataMember]
        public bool CantidadHistorialClaves { get; set; } = true;

    }
}
