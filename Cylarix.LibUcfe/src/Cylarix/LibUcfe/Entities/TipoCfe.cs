/*
 * Gives each CFE document kind a fixed integer code, and the enum values are these codes, not
 * positions in the declaration order. In most groups a last digit of 1 marks the document, 2 its
 * credit note and 3 its debit note. Each contingency code is the matching normal code plus 100, so
 * 111 becomes 211.
 */
namespace Cylarix.LibUcfe.Entities
{
    /// <summary>
    /// Valores posibles para el Tipo de Cfe
    /// </summary>
    /// <remarks>
    /// Estos valores no se consideran como LargeInteger para no tener dificultades en el codigo fuente
    /// </remarks>
    public enum TipoCfe
    {
        ETicket                     = 101,
        NotaCreditoETicket          = 102,
        NotaDebitoETicket           = 103,

        EFactura                    = 111,
        NotaCreditoEFactura         = 112,
        NotaDebitoEFactura          = 113,

        /// <summary>
        /// These two break the 1, 2, 3 pattern: 181 and 182 are two separate documents, not a
        /// document and its note.
        /// </summary>
        ERemito                     = 181,
        EResguardo                  = 182,

        /// <summary>
        /// Contingency codes start here: 201 to 203 mirror 101 to 103 with 100 added.
        /// </summary>
        ETicketContingencia         = 201,
        NotaCreditoETicketContingencia= 202,
        NotaDebitoETicketContingencia= 203,

        EFacturaContingencia        = 211,
        NotaCreditoEFacturaContingencia = 212,
        NotaDebitoEFacturaContingencia = 213,

        ERemitoContingencia         = 281,
        EResguardoContingencia      = 282,

        EFacturaExp                 = 121,
        NotaCreditoEFacturaExp      = 122,
        NotaDebitoEFacturaExp       = 123,

        /// <summary>
        /// 124 is a separate document inside the 12x export range, and 224 below is its contingency
        /// code.
        /// </summary>
        ERemitoExp                  = 124,
        EFacturaExpContingencia     = 221,

        NotaCreditoEFacturaExpContingencia= 222,
        NotaDebitoEFacturaExpContingencia= 223,

        ERemitoExpContingencia      = 224,
        ETicketCtaAjena             = 131,
        NotaCreditoETicketCtaAjena  = 132,

        NotaDebitoETicketCtaAjena   = 133,
        EFacturaCtaAjena            = 141,

        NotaCreditoEFacturaCtaAjena = 142,
        NotaDebitoEFacturaCtaAjena  = 143,

        ETicketCtaAjenaContingencia = 231,
        NotaCreditoETicketCtaAjenaContingencia= 232,

        NotaDebitoETicketCtaAjenaContingencia= 233,
        EFacturaCtaAjenaContingencia= 241,

        NotaCreditoEFacturaCtaAjenaContingencia= 242,
        NotaDebitoEFacturaCtaAjenaContingencia= 243,

        EBoletaEntrada              = 151,
        NotaCreditoEBoletaEntrada   = 152,
        NotaDebitoEBoletaEntrada    = 153,

        EBoletaEntradaContingencia  = 251,
        NotaCreditoEBoletaEntradaContingencia= 252,
        NotaDebitoEBoletaEntradaContingencia= 253
    }
}
