/*
 * Holds a company's export configuration for Memory accounting output: books, branches,
 * currencies, debit and credit account settings and retention accounts, with each item tagged with
 * the company id. Guardar and Cargar store and load this configuration through EntityServices.
 * Exportar runs an export of emitted CFEs that match a filter, and its export type defaults to
 * Memory.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelreVex.Cfe.Common.Exportation;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class ExportacionMemory : EntityBase
    {
        [DataMember]
        public int IdEmpresa { get; set; }

        [DataMember]
        public List<ExportacionMemoryLibro> Libros { get; set; }

        [DataMember]
        public List<ExportacionMemorySucursal> Sucursales { get; set; }

        [DataMember]
        public List<ExportacionMemoryMoneda> Monedas { get; set; }

        /// <summary>
        /// Credit settings are a list, while the debit side below is a single object, so a
        /// configuration can hold several credit rows but only one debit row.
        /// </summary>
        [DataMember]
        public List<ExportacionMemoryHaber> Haber { get; set; }

        [DataMember]
        public ExportacionMemoryDebe Debe { get; set; }

        [DataMember]
        public ExportacionMemoryDebeRetencion RetencionDebe { get; set; }

        [DataMember]
        public List<ExportacionMemoryHaberRetencion> RetencionHaber { get; set; }

        public void Guardar()
        {
            EntityServices.GuardarConfiguracionExportacionMemory(this);
        }

        public static ExportacionMemory Cargar(int idEmpresa)
        {
            return EntityServices.CargarConfiguracionExportacionMemory(idEmpresa);
        }

        /// <summary>
        /// Static, so it does not use a loaded configuration instance. The parameters, filter and
        /// exportarCobranzas flag are forwarded unchanged, and tipo falls back to Memory when the
        /// caller omits it.
        /// </summary>
        public static ResultadoExportacion Exportar(ParametrosExportacion parametros, CfeEmitidoFilter filter, bool exportarCobranzas, TipoExportacionContable tipo = TipoExportacionContable.Memory)
        {
            return EntityServices.ExportarMemory(parametros, filter, exportarCobranzas, tipo);
        }
    }

    [DataContract]
    public class ExportacionMemoryDebe : EntityBase
    {
        [DataMember]
        public string Deudores { get; set; }

        [DataMember]
        public string DeudoresExterior { get; set; }

        [DataMember]
        public string Caja { get; set; }

        /// <summary>
        /// Repeats the company id held by the parent ExportacionMemory, which Cargar looks up by
        /// that id.
        /// </summary>
        [DataMember]
        public int IdEmpresa { get; set; }
    }

    [DataContract]
    public class ExportacionMemoryHaber : EntityBase
    {
        [DataMember]
        public string RubroVenta { get; set; }

        [DataMember]
        public string RubroIva { get; set; }

        [DataMember]
        public string RubroDescuento { get; set; }

        [DataMember]
        public int IndFact { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }
    }

    [DataContract]
    public class ExportacionMemoryHaberRetencion : EntityBase
    {
        [DataMember]
        public int Codigo { get; set; }

        [DataMember]
        public string Rubro { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }
    }

    [DataContract]
    public class ExportacionMemoryLibro : EntityBase
    {
        /// <summary>
        /// Pairs a CFE type, a payment form and the Cobranza flag with the Libro name used for that
        /// combination.
        /// </summary>
        [DataMember]
        public CfeTypes TipoCfe { get; set; }

        [DataMember]
        public FormaPago FormaPago { get; set; }

        [DataMember]
        public bool Cobranza { get; set; }

        [DataMember]
        public string Libro { get; set; }

        [DataMember]
        public int IdEmpresa { get; set; }
    }
}
