using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Contiene la configuración de la validación de totales.
    /// </summary>
    [DataContract]
    public class ConfiguracionValidadorTotales : EntityBase
    {
        public ConfiguracionValidadorTotales()
        {
        }

        /// <summary>
        /// Devuelve o establece el ID de la configuración.
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// Devuelve o establece el ID de la empresa dueña de la configuración.
        /// </summary>
        [DataMember]
        public int IdEmpresa { get; set; }

        /// <summary>
        /// Devuelve o establece el nombre de la configuración.
        /// </summary>
        [DataMember]
        public string Nombre { get; set; }

        /// <summary>
        /// Devuelve o establece un valor que indica si la validación de totales está habilitada.
        /// </summary>
        [DataMember]
        public bool Habilitado { get; set; }

        /// <summary>
        /// Devuelve o establece un valor que indica si se debe rechazar el comprobante o metadata
        /// que supere la máxima desviación configurada.
        /// </summary>
        [DataMember]
        public bool Rechazar { get; set; }

        /// <summary>
        /// Devuelve o establece un valor que indica la máxima desviación se compara con un importe o
        /// con un porcentaje.
        /// </summary>
        [DataMember]
        public bool MaximaDesviacionEsImporte { get; set; }

        /// <summary>
        /// Devuelve o establece la tolerancia en el cálculo de los totales. Este valor es el máximo permitido
        /// de desviación.
        /// </summary>
        [DataMember]
        public decimal MaximaDesviacion { get; set; }

        /// <summary>
        /// Devuelve o establece un importe a partir del cuál los totales se consideran significativos.
        /// Este valor, si se establece, obliga a que la validación de totales cumpla con los criterios
        /// de precisión de la DGI.
        /// </summary>
        [DataMember]
        public decimal? ImporteSignificativo { get; set; }

        /// <summary>
        /// Equality depends only on Id. Two unsaved instances both have Id 0, so they compare equal
        /// even when their settings differ.
        /// </summary>
        public bool Equals(ConfiguracionValidadorTotales other)
        {
            if (other == null)
                return false;
            // Same-instance shortcut; the Id comparison below would give the same result.
            if (ReferenceEquals(this, other))
                return true;

            return other.Id == Id;
        }

        /// <summary>
        /// The hash is the Id, so it changes when Insert assigns a new Id. Don't call Insert on an
        /// instance while it sits in a hash-based collection.
        /// </summary>
        public override int GetHashCode()
        {
            return Id;
        }

        /// <summary>
        /// Obtiene una configuración de validación de total por ID.
        /// </summary>
        public static ConfiguracionValidadorTotales Get(int id)
        {
            return EntityServices.GetConfiguracionValidadorTotales(id);
        }

        /// <summary>
        /// Obtiene las configuraciones de validación de totales para una empresa.
        /// </summary>
        public static List<ConfiguracionValidadorTotales> GetPorEmpresa(int idEmpresa)
        {
            return EntityServices.GetConfiguracionValidadorTotalesParaEmpresa(idEmpresa);
        }

        /// <summary>
        /// Inserta la configuración en la base de datos.
        /// </summary>
        public void Insert()
        {
            // The Id returned by the insert replaces the current Id. Equals and GetHashCode change
            // from this point on.
            Id = EntityServices.InsertConfiguracionValidadorTotales(this);
        }

        /// <summary>
        /// Actualiza los datos registrados en la base de datos con los valores de esta intancia.
        /// </summary>
        public void Update()
        {
            // Every field is written from this instance. Id must already identify a stored
            // configuration.
            EntityServices.UpdateConfiguracionValidadorTotales(this);
        }

        /// <summary>
        /// Devuelve los parámetria de validación de totales a partir de esta instancia.
        /// </summary>
        public ParametrosTotalesCfeValidator ConvertirParaParametrosValidador()
        {
            // Habilitado, Id, IdEmpresa and Nombre are not copied, so the caller must check
            // Habilitado first. The null state of ImporteSignificativo is kept.
            // MaximaDesviacionEsImporte decides whether MaximaDesviacion is an amount or a
            // percentage; for example, 2 means an amount of 2 or 2 percent.
            return new ParametrosTotalesCfeValidator()
            {
                MaximaDesviacion = MaximaDesviacion,
                MaximaDesviacionEsImporte = MaximaDesviacionEsImporte,
                Rechazar = Rechazar,
                ImporteSignificativo = ImporteSignificativo
            };
        }
    }
}
