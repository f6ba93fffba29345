/*
 * Holds the issued-CFE grid's row model and small helpers around it. A row is built from a
 * CfeEmitido: the two-argument constructor passes null as the middle argument of the
 * three-argument one. setEtiquetasDisponibles then fills the row's tag combo from a list of
 * company tags. UcfeErrorManager picks the row's processing text from the CFE's two state
 * descriptions, and Catalogo holds the receiver document-type code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelreVex.Cfe.Common.Entities;

namespace GestionCFE.Utils
{
    /// <summary>
    /// The issued-CFE grid's row (CFEEmitidosController): the texts and flags the grid
    /// shows, beside the fields the constructor copies.
    /// </summary>
    public partial class CfeEmitidoVM
    {
        /// <summary>Builds the row from the CFE; cargarMensajes is passed on as the main constructor takes it.</summary>
        public CfeEmitidoVM(CfeEmitido c, bool cargarMensajes) : this(c, null, cargarMensajes)
        {
        }

        /// <summary>One entry per company tag, for the row's tag combo.</summary>
        public void setEtiquetasDisponibles(List<EtiquetaCfeEmitido> etiquetas)
        {
            // A null list gives an empty combo, not a null one, so the grid always has a list to
            // bind. Only Id and Descripcion are copied; both DetalleAdicional fields stay null.
            // For example, two tags give two entries in their list order.
            CombosDetalle = (etiquetas ?? new List<EtiquetaCfeEmitido>()).Select(e => new EtiquetaCfeVM { Id = e.Id, Descripcion = e.Descripcion }).ToList();
        }

        public long IdCfeEmitido { get; set; }
        public int IdTipoCFE { get; set; }
        public string TipoCFE { get; set; }
        public string DescTipoCfe { get; set; }
        public string Moneda { get; set; }
        public string Tasa { get; set; }
        public decimal TasaCalculo { get; set; }
        public string NumeroCae { get; set; }
        public string MontoTotalBruto { get; set; }
        public decimal? TotalEnviado { get; set; }
        public decimal? TotalExento { get; set; }
        public string MontoRefrendado { get; set; }
        public string MontoNetoIva { get; set; }
        public string MontoGravado { get; set; }
        public string MontoIva { get; set; }
        public string MontoNoFacturableNegativo { get; set; }
        public string DescuentoRecargoGlobal { get; set; }
        public string TotalItemsDr { get; set; }
        public bool VerTotalItemsDr { get; set; }
        public string NombreReceptor { get; set; }
        public string NumeroDesde { get; set; }
        public string FechaIngreso { get; set; }
        public string FechaAnulado { get; set; }
        public string ImporteNeto { get; set; }
        public string RutReceptor { get; set; }
        public string Estado { get; set; }
        public bool? Correo { get; set; }
        public DateTime? FechaVencimientoCobranza { get; set; }
        public string HoraVencimientoCobranza { get; set; }
        public bool? PendienteDeCobro { get; set; }
        public string EstadoCobranza { get; set; }
        public bool VerFechaVencimientoCobranza { get; set; }
        public string Etiqueta { get; set; }
        public List<EtiquetaCfeVM> EtiquetasCfe { get; set; }
        /// <summary>
        /// Both lists hold EtiquetaCfeVM items, but only CombosDetalle is filled in this file, by
        /// setEtiquetasDisponibles. EtiquetasCfe is left to whatever code sets it.
        /// </summary>
        public List<EtiquetaCfeVM> CombosDetalle { get; set; }

        public long id { get; set; }
        public string codigoSeguridad { get; set; }
        public string tipoCfeNombre { get; set; }
        public string tipoCfe { get; set; }
        public string serie { get; set; }
        public int numero { get; set; }
        public string fechaEmision { get; set; }
        public string fechaSignDate { get; set; }
        public string fecha { get; set; }
        public string fechaHora { get; set; }
        public string receptorTipodoc { get; set; }
        public string receptorDoc { get; set; }
        public string receptorNombre { get; set; }
        public string receptorRuc { get; set; }
        public string receptorPais { get; set; }
        public decimal? montoTotalPagar { get; set; }
        public string moneda { get; set; }
        /// <summary>
        /// Nullable, so a row can leave the cancelled flag unset as well as true or false.
        /// </summary>
        public bool? anulado { get; set; }
        public string estado { get; set; }
        public bool puedeAnular { get; set; }
        public string motivoRechazoReceptor { get; set; }
        public string fechaRechazoReceptor { get; set; }
        public List<string> etiquetas { get; set; }
        public string procesoMensaje { get; set; }
        public string tipoEntidad { get; set; }
        public string ptoDesde { get; set; }
        public string usuario { get; set; }
        public string terminal { get; set; }
        public string rubro { get; set; }
    }

    /// <summary>A tag as the issued-CFE grid shows it on a row.</summary>
    public class EtiquetaCfeVM
    {
        public int Id { get; set; }
        public string Descripcion { get; set; }
        /// <summary>
        /// setEtiquetasDisponibles never sets these two fields, so combo entries built there carry
        /// null here.
        /// </summary>
        public string DetalleAdicional1 { get; set; }
        public string DetalleAdicional2 { get; set; }
    }

    /// <summary>The processing message the issued-CFE grid shows for a CFE: its DGI state, else its receiver state.</summary>
    public static class UcfeErrorManager
    {
        public static string ProcesoEnMensaje(CfeEmitido cfe)
        {
            // The DGI description wins whenever it is non-null, even if the receiver description
            // is also set. With DGI null and receiver "Rechazado", the result is "Rechazado". With
            // both null, the result is "-", so the grid never gets a null message. An empty string
            // is non-null and is returned as is.
            return cfe.DescripcionEstadoDgi ?? cfe.DescripcionEstadoReceptor ?? "-";
        }
    }

    /// <summary>DGI codes the issued-CFE grid compares with (the receiver's document types, as CfeEmitidoVM names them).</summary>
    public static class Catalogo
    {
        public static class TiposDocumentoReceptor
        {
            /// <summary>
            /// The receiver document-type code that the grid compares a row's receiver type with.
            /// </summary>
            public const int RUC = 1;
        }
    }
}
