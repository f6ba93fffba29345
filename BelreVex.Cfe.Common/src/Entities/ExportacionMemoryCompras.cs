/*
 * Holds one company's purchase export configuration: book names, a Monedas list, Debe and
 * RetencionDebe lists, and single Haber and RetencionHaber objects, all DataMembers so the whole
 * graph serializes together. Guardar and the static Cargar pass persistence to EntityServices, and
 * Cargar looks a configuration up by company id. The static Exportar hands export parameters, a
 * CfeRecibidoFilter and the cobranzas flag straight to EntityServices. The public constants are
 * not DataMembers, so they belong to the type and never to the serialized data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;

namespace BelreVex.Cfe.Common.Entities
{
    [DataContract]
    public class ExportacionMemoryCompras : EntityBase
    {
        /// <summary>
        /// Being const, this value is copied into the assemblies that use it at build time, so a
        /// change to Constants.TokenReglaMoneda reaches them only after they are rebuilt.
        /// </summary>
        public const string LETRA_LIBROS = Constants.TokenReglaMoneda;
        /// <summary>
        /// Custom date pattern with a four-digit year, a two-digit month and a two-digit day and no
        /// separators, so every formatted date is exactly eight characters long.
        /// </summary>
        public const string COLUMN_FECHA_FORMAT = "yyyyMMdd";
        /// <summary>
        /// Column names as literal strings, so renaming one changes the column it addresses.
        /// </summary>
        public const string COLUMN_MONEDA = "Moneda", COLUMN_FECHA = "Fecha", COLUMN_RUBRO = "Rubro", COLUMN_NROASIENTO = "NroAsiento", COLUMN_LINEAL = "Lineal",
            COLUMN_DEBE = "Debe", COLUMN_HABER = "Haber", COLUMN_DEBEDOLARES = "DebeDolares", COLUMN_HABERDOLARES = "HaberDolares", COLUMN_CODOPERACION = "CodOperacion",
            COLUMN_FOLIO = "Folio", COLUMN_DEBECONCEPTO = "DebeConcepto", COLUMN_TIPOCAMBIO = "TipoCambio", COLUMN_PLAZOVTO = "PlazoVto", COLUMN_CONCEPTO = "Concepto";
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
        /// <summary>
        /// Unlike Debe and RetencionDebe, which are lists, the Haber side holds one object per
        /// configuration.
        /// </summary>
        [DataMember]
        public ExportacionMemoryHaberCompras Haber { get; set; }
        [DataMember]
        public ExportacionMemoryHaberRetencionCompras RetencionHaber { get; set; }
        [DataMember]
        public List<ExportacionMemoryDebeRetencionCompras> RetencionDebe { get; set; }

        public void Guardar()
        {
            // Persists this instance as it stands, so callers fill IdEmpresa and the nested
            // mappings first.
            EntityServices.GuardarConfiguracionExportacionMemoryCompras(this);
        }

        public static ExportacionMemoryCompras Cargar(Int32 idEmpresa)
        {
            return EntityServices.CargarConfiguracionExportacionMemoryCompras(idEmpresa);
        }

        /// <summary>
        /// Tipo defaults to Memory, and callers pass another TipoExportacionContable value to use
        /// the same entry point.
        /// </summary>
        public static ResultadoExportacion Exportar(ParametrosExportacion parametros, CfeRecibidoFilter filter, bool exportarCobranzas, TipoExportacionContable tipo = TipoExportacionContable.Memory)
        { 
            return EntityServices.ExportarMemoryCompras(parametros, filter, exportarCobranzas, tipo);
        }
    }
}
