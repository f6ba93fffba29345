/*
 * Integer codes for each CFE document kind. In most families the last digit marks the document
 * (1), its credit note (2) and its debit note (3). The hundreds digit separates normal (1xx) codes
 * from contingency (2xx) codes, so ETicket 101 pairs with ETicketContingencia 201. The codes are
 * not declared in numeric order, and one member, eTicket, is an alias.
 */
namespace BelreVex.Cfe.Common
{
    public enum CfeTypes
    {
        ETicket                  = 101,
        NotaCreditoETicket       = 102,
        NotaDebitoETicket        = 103,
        EFactura                 = 111,
        NotaCreditoEFactura      = 112,
        NotaDebitoEFactura       = 113,
        ERemito                  = 181,
        EResguardo               = 182,

        /// <summary>
        /// Each contingency code here is its normal code plus 100, e.g. NotaCreditoEFactura 112
        /// pairs with NotaCreditoEFacturaContingencia 212.
        /// </summary>
        ETicketContingencia                 = 201,
        NotaCreditoETicketContingencia      = 202,
        NotaDebitoETicketContingencia       = 203,
        EFacturaContingencia                = 211,
        NotaCreditoEFacturaContingencia     = 212,
        NotaDebitoEFacturaContingencia      = 213,
        ERemitoContingencia                 = 281,
        EResguardoContingencia              = 282,

        EFacturaExp                = 121,
        NotaCreditoEFacturaExp     = 122,
        NotaDebitoEFacturaExp      = 123,
        /// <summary>
        /// The export remito takes 124, right after the export note codes, rather than a code in
        /// its own decade like ERemito's 181.
        /// </summary>
        ERemitoExp                 = 124,

        EFacturaExpContingencia                 = 221,
        NotaCreditoEFacturaExpContingencia      = 222,
        NotaDebitoEFacturaExpContingencia       = 223,
        ERemitoExpContingencia                  = 224,

        /// <summary>
        /// Third-party account types use 131-133 and 141-143, with 231-233 and 241-243 as their
        /// contingency forms.
        /// </summary>
        ETicketCtaAjena              = 131,
        NotaCreditoETicketCtaAjena   = 132,
        NotaDebitoETicketCtaAjena    = 133,
        EFacturaCtaAjena             = 141,
        NotaCreditoEFacturaCtaAjena  = 142,
        NotaDebitoEFacturaCtaAjena   = 143,


        ETicketCtaAjenaContingencia                  = 231,
        NotaCreditoETicketCtaAjenaContingencia       = 232,
        NotaDebitoETicketCtaAjenaContingencia        = 233,
        EFacturaCtaAjenaContingencia                 = 241,
        NotaCreditoEFacturaCtaAjenaContingencia      = 242,
        NotaDebitoEFacturaCtaAjenaContingencia       = 243,

        /// <summary>
        /// Entry slip codes follow the same pattern: 151-153 are normal and 251-253 are
        /// contingency.
        /// </summary>
        EBoletaEntrada                              = 151,
        NotaCreditoEBoletaEntrada                   = 152,
        NotaDebitoEBoletaEntrada                    = 153,
        EBoletaEntradaContingencia                  = 251,
        NotaCreditoEBoletaEntradaContingencia       = 252,
        NotaDebitoEBoletaEntradaContingencia        = 253,

        // Used by 012's EntityServices; no DGI code is known here, so these take unused codes
        // that keep the hundreds-digit rule (1xx normal, 2xx contingency).
        ETicketExportacion = 161, ETicketNotaCreditoExportacion = 162, ETicketNotaDebitoExportacion = 163,
        ETicketExportacionContingencia = 261, ETicketNotaCreditoExportacionContingencia = 262, ETicketNotaDebitoExportacionContingencia = 263,
        ETicketCompra = 171, ETicketNotaCreditoCompra = 172, ETicketNotaDebitoCompra = 173,
        ETicketCompraContingencia = 271, ETicketNotaCreditoCompraContingencia = 272, ETicketNotaDebitoCompraContingencia = 273,
        /// <summary>
        /// EFacturaCompra starts at 174 because ETicketCompra already holds 171-173, so its notes
        /// end in 5 and 6, not 2 and 3.
        /// </summary>
        EFacturaCompra = 174, EFacturaNotaCreditoCompra = 175, EFacturaNotaDebitoCompra = 176,
        EFacturaCompraContingencia = 274, EFacturaNotaCreditoCompraContingencia = 275, EFacturaNotaDebitoCompraContingencia = 276,
        eRecibo = 183, eRecibo_Contingencia = 283, eCobroPorTerceros = 184, eCobroPorTerceros_Contingencia = 284,
        /// <summary>
        /// The free-shop codes 185-187 have no 2xx contingency counterparts, unlike eRecibo
        /// (183/283) and eCobroPorTerceros (184/284).
        /// </summary>
        eTicketVentaFreeShop = 185, eBoletaDebitoFreeShop = 186, eResguardoVentaFreeShop = 187,
        EFacturaEntreEmpresasSarlaft = 191, EFacturaEntreEmpresasSarlaftContingencia = 291,
        ETicketEntreEmpresasSarlaft = 192, ETicketEntreEmpresasSarlaftContingencia = 292,
        ETicketComprobanteAfectacion = 193, ETicketComprobanteAfectacionContingencia = 293
        ,
        // An export purchase invoice (007 ClientController); no DGI code is known here, so it takes an unused 1xx code.
        eFacturaExportacionCompra = 177,
        // TODOS_LOS_CFES (0): a CAE range valid for every type (portal 007); eTicket: the name 012's code and tests use for ETicket.
        TODOS_LOS_CFES = 0,
        eTicket = ETicket,
    }
}
