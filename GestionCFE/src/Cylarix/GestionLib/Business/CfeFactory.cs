/*
 * Builds a CFE entity from a parsed Comprobante by using its numeric tipoCfe to pick one of
 * several type-specific factories, and returns whatever that factory creates. The optional esCFNE
 * flag changes the choice only for the 111–243 group, and it is passed on to some of the
 * factories.
 */
using System;
using GestionCFE.GestionLib.Entities;
using Cylarix.LibUcfe.Xml;

namespace Cylarix.GestionLib.Business
{
    public class CfeFactory
    {
        /// <summary>
        /// Each recognised code assigns res exactly once, so the result comes straight from the
        /// chosen factory; an unlisted code throws instead of returning null.
        /// </summary>
        public static CFE CrearCfe(Comprobante comprobante, bool esCFNE = false)
        {
            CFE res = null;
            // Codes come in families such as 101/102/103 and 201/202/203, and each family is
            // routed to the same factory.
            switch (comprobante.tipoCfe)
            {
                case 101:
                case 102:
                case 103:
                case 131:
                case 132:
                case 133:
                case 201:
                case 202:
                case 203:
                case 231:
                case 232:
                case 233:
                    // This group always passes false to ETicketFactory, whatever esCFNE the caller
                    // gave.
                    res = ETicketFactory.CrearComprobante(comprobante, false);
                    break;
                case 111:
                case 112:
                case 113:
                case 141:
                case 142:
                case 143:
                case 211:
                case 212:
                case 213:
                case 241:
                case 242:
                case 243:
                    {
                        // Example: tipoCfe 111 with esCFNE false goes to EFacturaFactory, while
                        // 111 with esCFNE true goes to ETicketFactory with true.
                        if (esCFNE == false)
                        {
                            res = EFacturaFactory.CrearComprobante(comprobante, esCFNE);
                        }
                        else
                        {
                            // Cuando es CFNE y el tipo es una eFactura debo llamar a la factory de eTickets
                            res = ETicketFactory.CrearComprobante(comprobante, esCFNE);
                        }
                        break;
                    }
                case 121:
                case 122:
                case 123:
                case 221:
                case 222:
                case 223:
                    res = EFacturaExpFactory.CrearComprobante(comprobante);
                    break;
                case 181:
                case 281:
                    res = ERemitoFactory.CrearComprobante(comprobante);
                    break;
                case 124:
                case 224:
                    res = ERemitoExpFactory.CrearComprobante(comprobante);
                    break;
                case 182:
                case 282:
                    // Here esCFNE is forwarded unchanged, without changing which factory is
                    // chosen.
                    res = EResguardoFactory.CrearComprobante(comprobante, esCFNE);
                    break;
                case 151:
                case 152:
                case 153:
                case 251:
                case 252:
                case 253:
                    res = EBoletaFactory.CrearComprobante(comprobante);
                    break;
                // Any tipoCfe not listed above, for example 0 or 999, ends in this generic
                // exception.
                default:
                    throw new Exception("Tipo de Documento no reconocido");
            }
            return res;
        }
    }
}
