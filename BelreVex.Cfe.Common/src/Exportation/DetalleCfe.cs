/*
 * Carries one line item as a flat, serializable record with no logic. It holds the document type,
 * series and number, item code, name and description, unit, quantity, price, discount and
 * surcharge amounts, IndicadorFacturacion, item amount, currency and RucEmisor. It is marked both
 * Serializable and DataContract, so either kind of serializer can move it.
 */
using System;
using System.ServiceModel;
using System.Runtime.Serialization;

namespace BelreVex.Cfe.Common.Exportation
{
    #region DetalleCfe
    [Serializable]
    [DataContract]
    public class DetalleCfe
    {
        #region Constructores

        public DetalleCfe()
        {
        }

        #endregion

        #region Propiedades

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string TipoCfe { get; set; }

        [DataMember]
        public string Serie { get; set; }

        /// <summary>
        /// The numeric fields are nullable, so a missing value stays null instead of becoming zero.
        /// </summary>
        [DataMember]
        public int? Numero { get; set; }

        [DataMember]
        public string Codigo { get; set; }

        [DataMember]
        public string Nombre { get; set; }

        [DataMember]
        public string Descripcion { get; set; }

        [DataMember]
        public string UnidadMedida { get; set; }

        [DataMember]
        public decimal? Cantidad { get; set; }

        [DataMember]
        public decimal? Precio { get; set; }

        [DataMember]
        public decimal? DescuentoMonto { get; set; }

        [DataMember]
        public decimal? RecargoMonto { get; set; }

        [DataMember]
        public int? IndicadorFacturacion { get; set; }

        [DataMember]
        public decimal? MontoItem { get; set; }

        /// <summary>
        /// IdCfe is a nullable long, unlike the int Id of the line itself.
        /// </summary>
        [DataMember]
        public long? IdCfe { get; set; }

        [DataMember]
        public bool? ImpuestosIncluidos { get; set; }

        [DataMember]
        public string CodigosAdicionales { get; set; }

        [DataMember]
        public string Moneda { get; set; }

        [DataMember]
        public string RucEmisor { get; set; }

        #endregion
    }
    #endregion
}
