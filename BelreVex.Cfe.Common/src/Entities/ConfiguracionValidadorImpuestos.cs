using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Contiene la configuración de la validación de impuestos.
    /// </summary>
    [DataContract]
    public class ConfiguracionValidadorImpuestos : EntityBase
    {
        public ConfiguracionValidadorImpuestos()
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
        /// Devuelve o establece un valor que indica si la validación de impuestos está habilitada.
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
        /// Devuelve o establece la tolerancia en el cálculo de los impuestos. Este valor es el máximo permitido
        /// de desviación.
        /// </summary>
        [DataMember]
        public decimal MaximaDesviacion { get; set; }

        /// <summary>
        /// Devuelve o establece un importe a partir del cuál los impuestos se consideran significativos.
        /// Este valor, si se establece, obliga a que la validación de impuestos cumpla con los criterios
        /// de precisión de la DGI.
        /// </summary>
        [DataMember]
        public decimal? ImporteSignificativo { get; set; }

        /// <summary>
        /// Equality depends only on Id. Two unsaved instances both have Id 0, so they compare equal
        /// even when every other setting differs.
        /// </summary>
        public bool Equals(ConfiguracionValidadorImpuestos other)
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
        /// instance while it sits in a hash-based collection, or it can no longer be found there.
        /// </summary>
        public override int GetHashCode()
        {
            return Id;
        }

        /// <summary>
        /// Obtiene una configuración de validación de impuesto por ID.
        /// </summary>
        public static ConfiguracionValidadorImpuestos Get(int id)
        {
            return EntityServices.GetConfiguracionValidadorImpuestos(id);
        }

        /// <summary>
        /// Obtiene las configuraciones de validación de impuestos para una empresa.
        /// </summary>
        public static List<ConfiguracionValidadorImpuestos> GetPorEmpresa(int idEmpresa)
        {
            return EntityServices.GetConfiguracionValidadorImpuestosParaEmpresa(idEmpresa);
        }

        /// <summary>
        /// Inserta la configuración en la base de datos.
        /// </summary>
        public void Insert()
        {
            // The Id returned by the insert replaces the current Id. Equals and GetHashCode change
            // from this point on.
            Id = EntityServices.InsertConfiguracionValidadorImpuestos(this);
        }

        /// <summary>
        /// Actualiza los datos registrados en la base de datos con los valores de esta intancia.
        /// </summary>
        public void Update()
        {
            // Every field is written from this instance. Id must already identify a stored
            // configuration, as set by Get, GetPorEmpresa or Insert.
            EntityServices.UpdateConfiguracionValidadorImpuestos(this);
        }

        /// <summary>
        /// Devuelve los parámetria de validación de impuestos a partir de esta instancia.
        /// </summary>
        public ParametrosImpuestosCfeValidator ConvertirParaParametrosValidador()
        {
            // Only the tolerance and rejection settings are copied. Habilitado, Id, IdEmpresa and
            // Nombre are not carried over, so the caller must check Habilitado before using the
            // result. ImporteSignificativo keeps a null value, and MaximaDesviacion is read as an
            // amount or a percentage according to MaximaDesviacionEsImporte. For example, 5 with
            // the flag true is an amount of 5; with the flag false it is 5 percent.
            return new ParametrosImpuestosCfeValidator()
            {
                MaximaDesviacion = MaximaDesviacion,
                MaximaDesviacionEsImporte = MaximaDesviacionEsImporte,
                Rechazar = Rechazar,
                ImporteSignificativo = ImporteSignificativo
            };
        }
    }
}
