/*
 * Reads and writes one system-wide setting by name: Get fetches it by Nombre, and Insert or Update
 * send this instance's Nombre and Valor through EntityServices.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// A system setting stored as a name and value pair.
    /// </summary>
    [DataContract]
    public class ParametroNvDeSistema : EntityBase
    {
        /// <summary>
        /// Each constant holds its own name as text, so it can be passed straight to Get as the
        /// setting's Nombre.
        /// </summary>
        public const string EMAIL_CONTACTO_TECNICO_POR_DEFECTO = "EMAIL_CONTACTO_TECNICO_POR_DEFECTO";

        public const string URL_WS_CON_CONTACTO = "URL_WS_CON_CONTACTO";

        [DataMember]
        public string Nombre { get; set; }

        [DataMember]
        public string Valor { get; set; }

        public static ParametroNvDeSistema Get(string nombre)
        {
            return EntityServices.GetParametroNvDeSistema(nombre);
        }

        public void Insert()
        {
            EntityServices.InsertParametroNvDeSistema(this);
        }

        public void Update()
        {
            EntityServices.UpdateParametroNvDeSistema(this);
        }
    }
}
