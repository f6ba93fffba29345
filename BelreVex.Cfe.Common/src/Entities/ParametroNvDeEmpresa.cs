using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// A per-company setting stored as a name and value pair.
    /// </summary>
    [DataContract]
    public class ParametroNvDeEmpresa : EntityBase
    {
        /// <summary>
        /// Value stored once a user asked not to see the welcome message again.
        /// </summary>
        public const string ValorNoMostrarMensajeBienvenida = "NoMostrar";

        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public string Nombre { get; set; }

        [DataMember]
        public string Valor { get; set; }

        public static ParametroNvDeEmpresa Get(int idEmpresa, string nombre)
        {
            return EntityServices.GetParametroNvDeEmpresa(idEmpresa, nombre);
        }

        public void Insert()
        {
            EntityServices.InsertParametroNvDeEmpresa(this);
        }

        public void Update()
        {
            EntityServices.UpdateParametroNvDeEmpresa(this);
        }
    }
}
