using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    ///     Filtro de datos de una lista de precios.
    /// </summary>
    [DataContract]
    public class ListaPreciosFilter
    {
        #region Constructors
        /// <summary>
        ///     Constructor.
        /// </summary>
        public ListaPreciosFilter()
        {
        }
        #endregion

        /// <summary>
        ///     Identificador de la empresa a la que pertenece la lista de precios.
        /// </summary>
        [DataMember]
        public Int32 IdEmpresa { get; set; }

        /// <summary>
        ///     Nombre de la lista de precios.
        /// </summary>
        [DataMember]
        public String Nombre { get; set; }
    }
}
