/*
 * Describes which columns a stock log report shows and how wide each one is, as a data contract.
 * Each column has a bool flag for visibility and an int width. The widths are fixed by
 * InitializeWidths, which runs both from the constructor and after deserialization.
 * AsignarCamposPorDefecto turns every flag on.
 */
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Exportation
{
    #region Bitacora Stock
    [DataContract]
    public class BitacoraStockColumnasReporte : ColumnasReporteBase
    {
        #region Constructores

        public BitacoraStockColumnasReporte()
        {
            InitializeWidths(new StreamingContext()); // Para ControlPanelBeta -> NO se llama a InitializeWidths pues no se deserializa.
        }

        #endregion

        #region Métodos

        /// <summary>
        /// DataContractSerializer skips constructors, so this callback is what sets the widths on
        /// deserialized objects. It runs after the members are read, so it replaces any widths that
        /// came in the serialized data: a stored WidthComentario of 300 ends up as 500.
        /// </summary>
        [OnDeserialized]
        void InitializeWidths(StreamingContext context)
        {
            WidthFecha = 160;
            WidthUsuario = 120;
            WidthComentario = 500;
            WidthUnidades = 100;
            WidthProveedor = 200;
            WidthPrecio = 100;         
        }

        #endregion

        #region Propiedades

        [DataMember]
        public bool Fecha { get; set; }
        [DataMember]
        public int WidthFecha { get; set; }

        [DataMember]
        public bool Usuario { get; set; }
        [DataMember]
        public int WidthUsuario { get; set; }

        [DataMember]
        public bool Comentario { get; set; }
        [DataMember]
        public int WidthComentario { get; set; }

        [DataMember]
        public bool Unidades { get; set; }
        [DataMember]
        public int WidthUnidades { get; set; }

        [DataMember]
        public bool Proveedor { get; set; }
        [DataMember]
        public int WidthProveedor { get; set; }

        [DataMember]
        public bool Precio { get; set; }
        [DataMember]
        public int WidthPrecio { get; set; }      

        #endregion
          
        #region AsignarCamposPorDefecto

        /// <summary>
        /// Sets all six visibility flags to true and leaves the widths unchanged.
        /// </summary>
        public override void AsignarCamposPorDefecto()
        {
            Fecha = true;
            Usuario = true;
            Comentario = true;
            Unidades = true;
            Proveedor = true;
            Precio = true;
        }

        #endregion
    }
    #endregion
}
