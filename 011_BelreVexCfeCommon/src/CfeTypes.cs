namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// The hundreds digit is 1 for normal documents and 2 for contingency; the same tens and units
    /// mark the same document, e.g. 111 and 211.
    /// </summary>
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

        ETicketContingencia                 = 201,
        NotaCreditoETicketContingencia      = 202,
        NotaDebitoETicketContingencia       = 203,
        EFacturaContingencia                = 211,
        NotaCreditoEFacturaContingencia     = 212,
        NotaDebitoEFacturaContingencia      = 213,
        ERemitoContingencia                 = 281,
        EResguardoContingencia              = 282,

        /// <summary>
        /// Export codes use 12x, and their contingency codes use 22x.
        /// </summary>
        EFacturaExp                = 121,
        NotaCreditoEFacturaExp     = 122,
        NotaDebitoEFacturaExp      = 123,
        ERemitoExp                 = 124,

        EFacturaExpContingencia                 = 221,
        NotaCreditoEFacturaExpContingencia      = 222,
        NotaDebitoEFacturaExpContingencia       = 223,
        ERemitoExpContingencia                  = 224,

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

        EBoletaEntrada                              = 151,
        NotaCreditoEBoletaEntrada                   = 152,
        NotaDebitoEBoletaEntrada                    = 153,
        EBoletaEntradaContingencia                  = 251,
        NotaCreditoEBoletaEntradaContingencia       = 252,
        NotaDebitoEBoletaEntradaContingencia        = 253
    }
}
