/*
 * Data-contract entity with an id, name, HTML body, weight, two permission strings and a creation
 * date. Its two static methods are lookups that hand straight off to EntityServices.
 */
using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class Consejo : EntityBase
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Nombre { get; set; }

        [DataMember]
        public string Html { get; set; }

        [DataMember]
        public int Peso { get; set; }

        [DataMember]
        public string PermisosObligatorios { get; set; }

        [DataMember]
        public string PermisosComplementarios { get; set; }

        [DataMember]
        public DateTime FechaCreacion { get; set; }

        /// <summary>
        /// Returns whatever EntityServices gives for the login, with no filtering or checks here.
        /// </summary>
        public static ListaConsejos GetListaConsejos(string login)
        {
            return EntityServices.GetListaConsejos(login);
        }

        public static Consejo GetConsejo(int idConsejo)
        {
            return EntityServices.GetConsejo(idConsejo);
        }
    }
}
