// Stand-in for the numbered parameter table ETicketFactory reads (Parametros.getParametro(n)):
// its values are hidden and not in any file; it decodes nothing.
using System;

namespace Cylarix.GestionLib.Business
{
    internal static class Parametros
    {
        public static string getParametro(int numero)
        {
            throw new NotSupportedException("Parametros.getParametro: tabla no disponible.");
        }
    }
}
