/*
 * Tax-benefit options. The first three carry XmlEnum texts, so XML serialization writes and reads
 * the full Spanish sentence, while options 4-6 serialize by member name.
 */
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    public enum OpcionBeneficioFiscalEnum
    {
        /// <summary>
        /// The serialized XML must match this text exactly, so editing it stops existing documents
        /// from deserializing.
        /// </summary>
        [XmlEnum("Sus ingresos en el ejercicio anterior a la prestación del referido servicio no superaron la cifra equivalente a UI 750.000 (setecientas cincuenta mil unidades indexadas) convertidas a la cotización vigente a la fecha de cierre del ejercicio de la empresa, según corresponda.")]
        Monto = 1,
        [XmlEnum("La fecha de inicio de actividades acaeció en el ejercicio declarado")]
        FechaInicio = 2,
        [XmlEnum("Se encuentra comprendida en IVA mínimo")]
        IvaMinimo = 3,
        // The benefit options a declaration adheres to (007 EmpresaController).
        Opcion_I_Tradicional = 4,
        Opcion_II_DiferimientoDeducciones = 5,
        Opcion_III_DiferimientoGastosPublicidad = 6
    }
}
