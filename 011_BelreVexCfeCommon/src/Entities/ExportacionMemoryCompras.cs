using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Per-company ledger settings for exporting purchase documents; one instance is tied to a
    /// company through IdEmpresa.
    /// </summary>
    [DataContract]
    public class ExportacionMemoryCompras : EntityBase
    {
        [DataMember]
        public int IdEmpresa { get; set; }
        [DataMember]
        public string LibroContado { get; set; }
        [DataMember]
        public string LibroCredito { get; set; }
        [DataMember]
        public string LibroResguardos { get; set; }
        [DataMember]
        public string LibroCobranzas { get; set; }
        [DataMember]
        public List<ExportacionMemoryMoneda> Monedas { get; set; }
        [DataMember]
        public List<ExportacionMemoryDebeCompras> Debe { get; set; }
        [DataMember]
        public ExportacionMemoryHaberCompras Haber { get; set; }
        [DataMember]
        public ExportacionMemoryHaberRetencionCompras RetencionHaber { get; set; }
        [DataMember]
        public List<ExportacionMemoryDebeRetencionCompras> RetencionDebe { get; set; }

        /// <summary>
        /// Persists this whole configuration, including its child lists, through the shared entity
        /// service.
        /// </summary>
        public void Guardar()
        {
            EntityServices.GuardarConfiguracionExportacionMemoryCompras(this);
        }

        /// <summary>
        /// Loads the saved configuration for the given company; what comes back when none exists is
        /// up to EntityServices.
        /// </summary>
        public static ExportacionMemoryCompras Cargar(Int32 idEmpresa)
        {
            return EntityServices.CargarConfiguracionExportacionMemoryCompras(idEmpresa);
        }

        /// <summary>
        /// Runs the purchase export for the documents matched by the filter; exportarCobranzas
        /// selects whether collections are included.
        /// </summary>
        public static ResultadoExportacion Exportar(ParametrosExportacion parametros, CfeRecibidoFilter filter, bool exportarCobranzas, TipoExportacionContable tipo)
        { 
            return EntityServices.ExportarMemoryCompras(parametros, filter, exportarCobranzas, tipo);
        }
    }
}
