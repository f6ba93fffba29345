// Stand-in for the e-Boleta (codes 151-153, 251-253) builder CfeFactory calls. Its
// field mapping is not known from any file here, so building an e-Boleta stops with this error.
using System;
using Cylarix.LibUcfe.Xml;

namespace Cylarix.GestionLib.Business
{
    public class EBoletaFactory
    {
        public static CFE CrearComprobante(GestionCFE.GestionLib.Entities.Comprobante comprobante)
        {
            throw new NotSupportedException("EBoletaFactory: la e-Boleta no se genera desde el portal.");
        }
    }
}
