/*
 * Serializable configuration record, derived from EntityBase, that holds one empresa's
 * cabezal-versus-detalle validator thresholds. Static Get and GetPorEmpresa load records through
 * EntityServices, and Insert and Update persist the instance. ConvertirParaParametrosValidador
 * copies the thresholds into validator parameters.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class ConfiguracionValidadorCabVsDet : EntityBase
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public int IdEmpresa { get; set; }
        [DataMember]
        public string Nombre { get; set; }
        [DataMember]
        public bool Habilitado { get; set; }
        [DataMember]
        public bool Rechazar { get; set; }
        [DataMember]
        public bool MaximaDesviacionEsImporte { get; set; }
        [DataMember]
        public decimal MaximaDesviacion { get; set; }
        [DataMember]
        public decimal? ImporteSignificativo { get; set; }

        /// <summary>
        /// Equality rests on Id alone, so distinct objects with the same Id compare equal; null
        /// gives false.
        /// </summary>
        public bool Equals(ConfiguracionValidadorCabVsDet other)
        {
            if (other == null) return false;
            else if (object.ReferenceEquals(this, other)) return true;
            else return other.Id == this.Id;
        }

        /// <summary>
        /// Returns Id itself, matching Equals, which also compares only Id.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id;
        }

        #region Metodos p'atras

        public static ConfiguracionValidadorCabVsDet Get(int id)
        {
            return EntityServices.GetConfiguracionValidadorCabVsDet(id);
        }

        public static List<ConfiguracionValidadorCabVsDet> GetPorEmpresa(int idEmpresa)
        {
            return EntityServices.GetConfiguracionValidadorCabVsDetParaEmpresa(idEmpresa);
        }

        public void Insert()
        {
            // Id is replaced by the value the insert returns, so read it after Insert.
            this.Id = EntityServices.InsertConfiguracionValidadorCabVsDet(this);
        }

        public void Update()
        {
            EntityServices.UpdateConfiguracionValidadorCabVsDet(this);
        }

        #endregion

        /// <summary>
        /// Copies only the four threshold fields; Id, IdEmpresa, Nombre and Habilitado are not
        /// carried over.
        /// </summary>
        public ParametrosCabezalVsDetalleCfeValidator ConvertirParaParametrosValidador()
        {
            return new ParametrosCabezalVsDetalleCfeValidator()
            {
                MaximaDesviacion = this.MaximaDesviacion,
                MaximaDesviacionEsImporte = this.MaximaDesviacionEsImporte,
                Rechazar = this.Rechazar,
                ImporteSignificativo = this.ImporteSignificativo,
            };
        }
    }
}
