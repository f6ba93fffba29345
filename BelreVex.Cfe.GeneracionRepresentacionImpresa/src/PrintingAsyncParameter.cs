/*
 * Groups a list of streams, a copy count and a printer name into one parameter object.
 */
using System.Collections.Generic;
using System.IO;

namespace BelreVex.Cfe.GeneracionRepresentacionImpresa
{
    public class PrintingAsyncParameter
    {
        public IList<Stream> m_streams;
        public short copias;
        public string impresora;
    }
}
