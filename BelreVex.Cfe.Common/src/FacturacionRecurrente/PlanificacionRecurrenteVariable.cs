/*
 * Data contract holding a scheduled item's id and name, its variable names and values as single
 * strings, and an in-use flag.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.FacturacionRecurrente
{
    [DataContract]
    public class PlanificacionRecurrenteVariable
    {
        /// <summary>
        /// As a const without DataMember, the separator is never serialized.
        /// </summary>
        public const string SeparadorVariable = "#@#";
        [DataMember]
        public int IdPlanificada { get; set; }
        [DataMember]
        public string NombrePlanificada { get; set; }
        [DataMember]
        public string NombreVariables { get; set; }
        [DataMember]
        public string ValorVariables { get; set; }
        [DataMember]
        public bool EnUso { get; set; }
    }
}
