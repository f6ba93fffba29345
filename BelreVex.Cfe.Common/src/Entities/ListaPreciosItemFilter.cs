using System;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    ///     Filtro de datos de los items de una lista de precios.
    /// </summary>
    [DataContract]
    public class ListaPreciosItemFilter
    {
        #region Constructors
        /// <summary>
        ///     Constructor.
        /// </summary>
        public ListaPreciosItemFilter()
        {
        }
        #endregion

        /// <summary>
        ///     Identificador de la lista de precios a la que pertenece el item de la lista de precios.
        /// </summary>
        [DataMember]
        public Int32 IdListaPrecios { get; set; }

        /// <summary>
        ///     Identificador de la familia del producto.
        /// </summary>
        [DataMember]
        public Int32? FamiliaProductos { get; set; }

        /// <summary>
        ///     Nombre del producto.
        /// </summary>
        [DataMember]
        public String NombreProducto { get; set; }

        /// <summary>
        ///     Código del producto.
        /// </summary>
        [DataMember]
        public String CodigoProducto { get; set; }

        /// <summary>
        ///     Indica: Precio asignado = true, Sin precio ninguna=null, Con precio nulo=false.
        /// </summary>
        [DataMember]
        public Boolean? ConPrecioAsignado { get; set; }

        /// <summary>
        ///     Identificador de la empresa a la que pertenece la lista de precios.
        /// </summary>
        [DataMember]
        public Int32 IdEmpresa { get; set; }
    }
}
