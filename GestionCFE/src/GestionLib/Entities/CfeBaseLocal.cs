using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using GestionCFE.GestionLib.Entities;
using Ionic.Zip;
using System.Net.Mail;
using System.Web.Configuration;
using System.Security.Cryptography;

namespace GestionCFE.GestionLib.Entities
{
    /// <summary>
    /// Header data of a receipt before it is sent for signing. Every amount except MontoTotal and
    /// TotalMontoPagar is nullable, so an absent amount stays distinct from zero. The two lists are
    /// not initialized here, so they stay null until a caller assigns them.
    /// </summary>
    public class CfeBaseLocal
    {
        /// <summary>
        /// Id del cfe
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// Código de determinación de casa matriz ante DGI
        /// </summary>
        public int? CodigoCasaDgi { get; set; }
        /// <summary>
        /// Fecha de emisión del comprobante
        /// </summary>
        public DateTime FechaComprobante { get; set; }
        /// <summary>
        /// Fecha de vencimiento
        /// </summary>
        public DateTime? FechaValor { get; set; }
        /// <summary>
        /// Fecha de prueba obligatoria para facturas de exportación.
        /// </summary>
        public DateTime? FechaPrueba { get; set; }
        /// <summary>
        /// Fecha de extravío del documento, usado en comprobantes tipo 61, 101 y 102
        /// </summary>
        public DateTime? FechaFirma { get; set; }
        /// <summary>
        /// Tasa del Impuesto al Valor Agregado (I.V.A.) básica.
        /// </summary>
        public decimal? IvaTasaBasica { get; set; }
        /// <summary>
        /// Tasa del Impuesto al Valor Agregado (I.V.A.) mínima.
        /// </summary>
        public decimal? IvaTasaMinima { get; set; }
        /// <summary>
        /// Monto de exportaciones y asimilados.
        /// </summary>
        public decimal? MontoExportacionYAsimilados { get; set; }
        /// <summary>
        /// Monto del impuesto percibido declarado.
        /// </summary>
        public decimal? MontoImpuestoPercibido { get; set; }
        /// <summary>
        /// Total del monto de Impuesto al Valor Agregado (IVA) de suspensos.
        /// </summary>
        public decimal? MontoIvaEnSuspenso { get; set; }
        /// <summary>
        /// Monto neto sobre el que aplica otra tasa.
        /// </summary>
        public decimal? MontoNetoIvaOtraTasa { get; set; }
        /// <summary>
        /// Monto neto de Impuesto al Valor Agregado (IVA) de básicos.
        /// </summary>
        public decimal? MontoNetoIvaTasaBasica { get; set; }
        /// <summary>
        /// Monto neto de Impuesto al Valor Agregado (IVA) de mínimos.
        /// </summary>
        public decimal? MontoNetoIvaTasaMinima { get; set; }
        /// <summary>
        /// Monto no facturable de un comprobante.
        /// </summary>
        public decimal? MontoNoFacturable { get; set; }
        /// <summary>
        /// Monto sobre el que no se paga Impuesto al Valor Agregado (IVA) ajeno al mecanismo de tasas.
        /// </summary>
        public decimal? MontoNoGravado { get; set; }
        /// <summary>
        /// Monto total del comprobante.
        /// </summary>
        public decimal MontoTotal { get; set; }
        /// <summary>
        /// Tipo de cambio utilizado en el comprobante.
        /// </summary>
        public decimal? TipoCambio { get; set; }
        /// <summary>
        /// Monto total del Impuesto al Valor Agregado (IVA) con la tasa diferente a la básica y mínima.
        /// </summary>
        public decimal? TotalIvaOtraTasa { get; set; }
        /// <summary>
        /// Monto total del Impuesto al Valor Agregado (IVA) con la tasa básica.
        /// </summary>
        public decimal? TotalIvaTasaBasica { get; set; }
        /// <summary>
        /// Monto total del Impuesto al Valor Agregado (IVA) con la tasa mínima.
        /// </summary>
        public decimal? TotalIvaTasaMinima { get; set; }
        /// <summary>
        /// Monto total retenido.
        /// </summary>
        public decimal? TotalMontoRetenido { get; set; }
        /// <summary>
        /// Monto total de créditos fiscales.
        /// </summary>
        public decimal? TotalMontoCreditosFiscales { get; set; }
        /// <summary>
        /// Monto total a pagar
        /// </summary>
        public decimal TotalMontoPagar { get; set; }
        /// <summary>
        /// Tipo de traslado
        /// </summary>
        public int TipoTraslado { get; set; }
        /// <summary>
        /// Indicador de detalle con IVA
        /// </summary>
        public int detalleConIVA { get; set; }
        /// <summary>
        /// Forma de pago
        /// </summary>
        public int formaPago { get; set; }
        /// <summary>
        /// Nullable
        /// </summary>
        public DateTime? fechaVencimiento { get; set; }
        /// <summary>
        /// Código de moneda
        /// </summary>
        public int moneda { get; set; }
        /// <summary>
        /// Tipo de cambio en texto
        /// </summary>
        public string cambio { get; set; }
        /// <summary>
        /// Lista de detalles, una línea por detalle
        /// </summary>
        public List<DatoDetalle> ListaDetalle { get; set; }
        /// <summary>
        /// Lista de descuentos o recargos
        /// </summary>
        public List<DescuentoRecargo> DescuentosRecargos { get; set; }
        /// <summary>
        /// Cantidad de líneas del detalle
        /// </summary>
        public int cantLineas { get; set; }
        /// <summary>
        /// Cantidad de referencias del documento
        /// </summary>
        public int cantReferencias { get; set; }
        /// <summary>
        /// Id de la empresa
        /// </summary>
        public int idEmpresa { get; set; }
        /// <summary>
        /// Nombre de la razón social del receptor
        /// </summary>
        public string RznSocRecep { get; set; }
        /// <summary>
        /// Tipo de documento receptor utilizado [Nullable]
        /// </summary>
        public int? TipoDocRecep { get; set; }//nullable
        /// <summary>
        /// Código de país del receptor del documento
        /// </summary>
        public string CodPaisRecep { get; set; }
        /// <summary>
        /// Número de documento del receptor
        /// </summary>
        public string DocRecep { get; set; }
        /// <summary>
        /// Receiver address, city and department as free text. The class applies no length or
        /// format rules to them.
        /// </summary>
        public string DirRecep { get; set; }
        public string CiudadRecep { get; set; }
        public string DeptoRecep { get; set; }
        /// <summary>
        /// Adenda and LeyendaObligatoria are kept separate and are only joined by AdendaCompuesta,
        /// so changing either one is reflected the next time that property is read.
        /// </summary>
        public string Adenda { get; set; }
        public string LeyendaObligatoria { get; set; }
        public string CompraID { get; set; }
        /// <summary>
        /// Postal code. It is nullable, so null means no code was given, which is different from
        /// zero.
        /// </summary>
        public int? CP { get; set; }//nullable
        public string InfoAdicional { get; set; }
        public string LugarDestinoEntrega { get; set; }
        // Datos para pasar a tabla complementaria
        public string InfoAdicionalDoc { get; set; }
        /// <summary>
        /// Address used to send the printed representation. The class does not validate it.
        /// </summary>
        public string EmailEnvioRepImpresa { get; set; }
        /// <summary>
        /// PDFs
        /// </summary>
        public bool NoImprimirRepImpresa { get; set; }//no nullable
        /// <summary>
        /// Fecha del periodo de facturacion
        /// </summary>
        public DateTime? PeriodoDesde { get; set; }
        /// <summary>
        /// Fecha del periodo de facturacion
        /// </summary>
        public DateTime? PeriodoHasta { get; set; }

        /// <summary>
        /// Combines the mandatory legend and the addendum into one text. The legend always comes
        /// first, and a line break is added only when both parts have text. For example, legend "A"
        /// and addendum "B" give "A", a newline, then "B". A legend alone gives just the legend,
        /// with no trailing break.
        /// </summary>
        public string AdendaCompuesta
        {
            get
            {
                if (string.IsNullOrEmpty(LeyendaObligatoria) && string.IsNullOrEmpty(Adenda))
                {
                    // Returns null, not an empty string, when both parts are null or empty, so
                    // callers can tell that no addendum text exists at all.
                    return null;
                }
                // StringBuilder accepts a null initial value and starts empty, so a null legend
                // with a non-empty addendum yields the addendum alone.
                StringBuilder res = new StringBuilder(LeyendaObligatoria);
                if (!string.IsNullOrEmpty(Adenda))
                {
                    // Checking the length here keeps the result from starting with a blank line
                    // when the legend is empty.
                    if (res.Length > 0)
                        res.AppendLine();
                    res.Append(Adenda);
                }
                return res.ToString();
            }
        }

        /// <summary>
        /// Nullable integer. No default is set here, so it stays null unless a caller assigns it.
        /// </summary>
        public int? CompraME { get; set; }
    }
}
