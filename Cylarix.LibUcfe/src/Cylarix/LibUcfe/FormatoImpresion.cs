/*
 * Names seven print or output formats, numbered implicitly 0 to 6.
 */
namespace Cylarix.LibUcfe
{
    public enum FormatoImpresion
    {
        A4,
        Rollo,
        EscPos,
        FormatoHtmlEstandar,
        FormatoHtmlCompacto,
        FormatoTexto,
        Ticket,
    }
}
