/*
 * Adds to the issued CFE the read-only names a portal grid binds to, each computed from the
 * entity's own members on every read. It also adds settable grid-only values and small descriptor
 * classes. Amounts that add several tax figures count a missing figure as zero. Names taken from
 * the receiver are null when there is no receiver. Wrapper objects are built anew on each read, so
 * changing one does not change the CFE.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BelreVex.Cfe.Common.Xml;

namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// The issued CFE as the portal's listings read it (007 CFEEmitidosController): names
    /// and related records of the CFE. Where the entity holds the value under another name, the
    /// member reads it from there; the others are not filled by the data services (none is a
    /// DataMember), so they keep their defaults unless the caller sets them.
    /// </summary>
    public partial class CfeEmitido
    {
        #region Nombres de la grilla

        public long IdCfeEmitido { get { return Id; } }

        public CfeTypes TipoCFE { get { return TipoCfe; } }

        public int IdTipoCFE { get { return (int)TipoCfe; } }

        public string SerieDoc { get { return Serie; } }

        public int NumeroDoc { get { return Numero; } }

        public DateTime Fecha { get { return FechaComprobante; } }

        public DateTime? FechaIngreso { get { return FechaAlta; } }

        public string Moneda { get { return TipoMoneda; } }

        public decimal? MontoTotalBruto { get { return MontoTotal; } }

        /// <summary>
        /// Adds the basic-rate, minimum-rate and other-rate VAT totals, counting a null one as
        /// zero, so the result is never null: 22 and 10 with the third null give 32.
        /// </summary>
        public decimal? MontoIva { get { return (TotalIvaTasaBasica ?? 0) + (TotalIvaTasaMinima ?? 0) + (TotalIvaOtraTasa ?? 0); } }

        /// <summary>
        /// Same rule for the net amounts: when all three are null the result is 0, not null.
        /// </summary>
        public decimal? MontoNetoIva { get { return (MontoNetoIvaTasaBasica ?? 0) + (MontoNetoIvaTasaMinima ?? 0) + (MontoNetoIvaOtraTasa ?? 0); } }

        public DateTime? FechaVencimientoCobranza { get { return FechaVencimiento; } }

        public string DescTipoCfe { get { return TipoCfe.DescripcionTipoCfe(); } }

        /// <summary>
        /// With no Receptor the null-conditional read gives null; NombreReceptor and ReceptorNombre
        /// read the same field, as do ReceptorCodigo and RutReceptor.
        /// </summary>
        public string NombreReceptor { get { return Receptor?.RznSocRecep; } }

        public string ReceptorNombre { get { return Receptor?.RznSocRecep; } }

        public string ReceptorCodigo { get { return Receptor?.DocRecep; } }

        public string RutReceptor { get { return Receptor?.DocRecep; } }

        public string IdPaisCodigoDgi { get { return Receptor?.CodPaisRecep; } }

        public TipoDocumentoReceptorCfe ReceptorTipoDocumento
        {
            // Null when there is no receiver or it has no document type; otherwise a new wrapper
            // around the code, which converts to its text form.
            get { return Receptor?.TipoDocRecep == null ? null : new TipoDocumentoReceptorCfe { Codigo = Receptor.TipoDocRecep.Value }; }
        }

        public TipoCfeDescriptor TiposCfe
        {
            // CodigoDgi is the integer value of TipoCfe and Nombre is its description, both
            // recomputed on each read.
            get { return new TipoCfeDescriptor { CodigoDgi = (int)TipoCfe, Nombre = DescTipoCfe }; }
        }

        public CodigoDescriptor Monedas
        {
            // Null when the CFE has no currency; otherwise only Codigo is set.
            get { return TipoMoneda == null ? null : new CodigoDescriptor { Codigo = TipoMoneda }; }
        }

        public MotivoRechazoReceptorDescriptor MotivoRechazosReceptor
        {
            get
            {
                // Only the first rejection reason is shown; a null or empty list gives null.
                var motivo = MotivosRechazoReceptor?.FirstOrDefault();
                return motivo == null ? null : new MotivoRechazoReceptorDescriptor { Descripcion = motivo.Glosa };
            }
        }

        /// <summary>The CFE's tags as relations (tag id per entry), from Etiquetas.</summary>
        public List<EtiquetaDeCfeEmitido> EtiquetaCfeEmitidos
        {
            // Each tag id fills both IdEtiqueta and IdEtiquetaEmitido, and the other members stay
            // at their defaults. Etiquetas [4, 9] gives two entries, (4, 4) and (9, 9), and null
            // Etiquetas gives an empty list. The list is new on each read, so adding to it leaves
            // Etiquetas unchanged.
            get { return (Etiquetas ?? new List<int>()).Select(id => new EtiquetaDeCfeEmitido { IdEtiqueta = id, IdEtiquetaEmitido = id }).ToList(); }
        }

        #endregion

        /// <summary>The grid's name for EtiquetaCfeEmitidos.</summary>
        public List<EtiquetaDeCfeEmitido> EtiquetasCfe { get { return EtiquetaCfeEmitidos; } }

        #region Datos de la grilla que la entidad no trae

        /// <summary>
        /// Plain auto-properties: nullable ones start null, DescuentoRecargoGlobal starts at 0 and
        /// FechaHoraReceptor at DateTime.MinValue until a caller sets them.
        /// </summary>
        public decimal? Tasa { get; set; }

        public decimal? TasaCalculo { get; set; }

        public long? NumeroCae { get; set; }

        public decimal? MontoRefrendado { get; set; }

        public decimal? TotalEnviado { get; set; }

        public decimal? TotalExento { get; set; }

        public decimal? MontoGravado { get; set; }

        public decimal? MontoNoFacturableNegativo { get; set; }

        public decimal DescuentoRecargoGlobal { get; set; }

        public decimal? TotalItemsDr { get; set; }

        public bool VerTotalItemsDr { get; set; }

        public string EstadoNegocio { get; set; }

        public bool? CorreoEnviado { get; set; }

        public string HoraVencimientoCobranza { get; set; }

        public bool? PendienteDeCobro { get; set; }

        public string EstadoCobranza { get; set; }

        public bool VerFechaVencimientoCobranza { get; set; }

        public string DescEstadoFiscal { get; set; }

        public DateTime? FechaAnulado { get; set; }

        public DateTime FechaHoraReceptor { get; set; }

        public DateTime? FechaRechazoReceptor { get; set; }

        public bool PuedeAnular { get; set; }

        public int? TipoEntidad { get; set; }

        public int? PtoVenta { get; set; }

        public string VersionEnvioCFE { get; set; }

        public CodigoDescriptor Estados { get; set; }

        public TerminalCfe Terminales { get; set; }

        public CajaCfe Cajas { get; set; }

        /// <summary>Data of a CFE issued to a final consumer under a security regime (the grid hides the receiver).</summary>
        public DatosSecurityCfe Security { get; set; }

        public DatosSecurityCfe GetSecurityData()
        {
            // Returns the same object held in Security, not a copy.
            return Security;
        }

        #endregion
    }

    /// <summary>
    /// Small shapes that let the grid read a nested name or code, as the computed members above
    /// fill them.
    /// </summary>
    public class TipoCfeDescriptor
    {
        public int CodigoDgi { get; set; }
        public string Nombre { get; set; }
    }

    public class CodigoDescriptor
    {
        public string Codigo { get; set; }
    }

    public class MotivoRechazoReceptorDescriptor
    {
        public string Descripcion { get; set; }
    }

    /// <summary>The receiver's document type: its DGI code, shown as text.</summary>
    public class TipoDocumentoReceptorCfe
    {
        public int Codigo { get; set; }

        public static implicit operator string(TipoDocumentoReceptorCfe tipo)
        {
            // Lets the type be used where a string is expected: null stays null, and Codigo 2
            // becomes "2".
            return tipo == null ? null : tipo.Codigo.ToString();
        }
    }

    /// <summary>One tag of an issued CFE.</summary>
    public class EtiquetaDeCfeEmitido
    {
        /// <summary>
        /// EtiquetaCfeEmitidos fills only the two tag ids; Id and the name and detail members stay
        /// empty there.
        /// </summary>
        public int Id { get; set; }
        public int IdEtiqueta { get; set; }
        public int IdEtiquetaEmitido { get; set; }
        public string Nombre { get; set; }
        public string DescripcionEtiqueta { get; set; }
        public string DetalleAdicional1 { get; set; }
        public string DetalleAdicional2 { get; set; }
    }

    public class SucursalCfe
    {
        public string Nombre { get; set; }
    }

    public class TerminalCfe
    {
        public string Nombre { get; set; }
        public SucursalCfe Sucursales { get; set; }
    }

    public class CajaCfe
    {
        public int Numero { get; set; }
    }

    public class DatosSecurityCfe
    {
        public string rubro { get; set; }
    }
}
