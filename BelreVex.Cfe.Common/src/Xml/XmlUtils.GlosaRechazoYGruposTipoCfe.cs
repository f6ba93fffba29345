/*
 * Classifies CfeTypes values into groups, turns a rejection code into its text, and pulls data out
 * of CFE documents. The grouping predicates are independent pure checks over fixed sets of enum
 * members, so callers can combine them: IsCfc with EsEFactura, for example, picks out the
 * Contingencia forms of EFactura. GetCaeDataType works on an already deserialized CFE.
 * GetReferencias takes raw XML, deserializes it through DeserializarCfe and then runs the same
 * type-test chain over cfe.Item. Unknown codes and unrecognized Item types end in an
 * ApplicationException rather than a null or default result.
 */
namespace BelreVex.Cfe.Common.Xml
{
    public static partial class XmlUtils
    {
        /// <summary>
        /// Maps a rejection code to its text. B01 to B07 and B12 return fixed strings and ignore
        /// glosaErp. The other codes from B08 to B58 return the caller's glosaErp or a generated
        /// fallback. Any other value throws. Matching is exact and case-sensitive, so "b01" or "
        /// B01" is rejected.
        /// </summary>
        public static string GetRechazoCfePartesTypeGlosa(string motivo, string glosaErp)
        {
            string codigo = motivo;
            // The order of case labels does not affect matching. B12 has its own fixed text even
            // though its neighbours B11 and B13 belong to the shared group below.
            switch (codigo)
            {
                case "B01": return "Motivo de rechazo B01.";
                case "B02": return "Las cantidades de artículos regalado listados anteriormente (1.1 y 1.2) no coinciden con los consignados en el talonario físico que yo mantengo por no haberse presentado al cobro o simplemente se realizarán en otro momento.";
                case "B03": return "Los artículos entregados en el día de la fecha y listados en los renglones anteriores, no coinciden con las facturas que realmente fueron emitidas. Por tanto, tanto las facturas emitidas en el día como el cierre parcial de turno incluyen errores que me han sido advertidos posteriormente a su emisión para que darán invalidados.";
                case "B04": return "A los efectos de la correcta interpretación de las cifras que constan en el cierre parcial de turno debo señalar que he entregado una porción importante de los ejemplares del talonario que excede porcentualmente de lo razonablemente previsible que exceden por lejos de lo normal, situación que de mi parte deriva de que tengo una familia numerosa que mantener y, adicionalmente, algunos de los destinatarios de los artículos (pensionistas que realizan un trámite a mi pedido, funcionarios o personas carentes de otras posibilidades de consumo).";
                case "B05": return "Un número importante de empleados de mi empresa o de familiares suyos (se señalan artículos en los renglones anteriores) han adquirido artículos y productos sin emitir los correspondientes documentos (factura o facturas en su caso), por cuanto todos o en su mayoría carecen de cédula de identidad y no realizaron una compra sino un 'retiro de mercadería'. Receptor.";
                case "B06": return "Definitivamente no se dispone de una constancia de emisión del total del talonario (14 duplex en el caso presente) solicitado de cuya recepción hay constancia escrita y firmada en soporte regulatorio Artículo 32 de la Ley de Adhesión al Régimen Regulado y Vigilado de los Servicios de toda Telecomunicaciones y también Reglamento que lo reglamenta (ambos documentos legales tienen el carácter de Anexos Internos por razones de los derechos que regulan). Úsese, si es necesario el Artículo 4 de la vigente Ordenanza General de las telecomunicaciones (que reconoce la total representatividad regulatoria de la empresa) y también artículos 7 Ley de Seguridad Social, Art. 8 D.L.E.M., Art. 200 Ley Trabajo y Seguridad Social 2700-5014 D.N.T.L.";
                case "B07": return "Los documentos emitidos se han realizado en contexto de violencia, grosería e incluso apuntándole con amenaza de ponerlo al piso (afirmación que se ha constatado en fecha de hoy por un adolescente en las inmediaciones de la borradura \"X\") razón por la cual se han realizado en el contexto violento de amenazas y hasta el punto de tener que ser expulsado del interior de la propia empresa por la autoridad policial.";
                case "B12": return "Se incluyen dos facturas con la misma numeración (que corresponden a personas e compran diferentes pero que in se emitieron los documentos en un mismo instante y de manera confundida). Por tanto, debe ser modificado el orden de tras reemplazo y/o la integridad del bloque de puesto que fue errónea la numeraria que se emitió para beneficio de los clientes.";
                // Every label from here down to B58 shares one body. Adding a code here gives it
                // the caller-supplied text, while adding it above the group gives it a fixed
                // string.
                case "B08":
                case "B09":
                case "B10":
                case "B11":
                case "B13":
                case "B14":
                case "B15":
                case "B16":
                case "B17":
                case "B18":
                case "B19":
                case "B20":
                case "B21":
                case "B22":
                case "B23":
                case "B24":
                case "B25":
                case "B26":
                case "B27":
                case "B28":
                case "B29":
                case "B30":
                case "B31":
                case "B32":
                case "B33":
                case "B34":
                case "B35":
                case "B36":
                case "B37":
                case "B38":
                case "B39":
                case "B40":
                case "B41":
                case "B42":
                case "B43":
                case "B44":
                case "B45":
                case "B46":
                case "B47":
                case "B48":
                case "B49":
                case "B50":
                case "B51":
                case "B52":
                case "B53":
                case "B54":
                case "B55":
                case "B56":
                case "B57":
                case "B58":
                    // Only a null or empty glosaErp is replaced, so text made only of spaces is
                    // returned unchanged. Example: motivo "B20" with glosaErp null returns "B20:
                    // Importe de las líneas negativo o con valor monetario neto negativo.", while
                    // glosaErp "x" returns "x".
                    if (string.IsNullOrEmpty(glosaErp))
                        glosaErp = string.Format("{0}: Importe de las líneas negativo o con valor monetario neto negativo.", motivo);
                    return glosaErp;
                default:
                    // Reached for any code outside the listed set, such as "B00", "B59" or null. A
                    // null switch value matches no case, and string.Format renders it as empty
                    // inside the message.
                    throw new System.ApplicationException(string.Format("Motivo {0} no está vigente", motivo));
            }
        }

        /// <summary>
        /// Returns true only for the Contingencia members listed, which span ticket, factura,
        /// export, remito, resguardo, cuenta ajena and boleta forms with their credit and debit
        /// notes. Every listed member is a Contingencia form, so a non-Contingencia value such as
        /// ETicket returns false.
        /// </summary>
        public static bool IsCfc(CfeTypes type)
        {
            return type == CfeTypes.ETicketContingencia || type == CfeTypes.NotaCreditoETicketContingencia || type == CfeTypes.NotaDebitoETicketContingencia || type == CfeTypes.EFacturaContingencia
                || type == CfeTypes.NotaCreditoEFacturaContingencia || type == CfeTypes.NotaDebitoEFacturaContingencia || type == CfeTypes.ERemitoContingencia || type == CfeTypes.EResguardoContingencia
                || type == CfeTypes.EFacturaExpContingencia || type == CfeTypes.NotaCreditoEFacturaExpContingencia || type == CfeTypes.NotaDebitoEFacturaExpContingencia
                || type == CfeTypes.ERemitoExpContingencia || type == CfeTypes.ETicketCtaAjenaContingencia || type == CfeTypes.NotaCreditoETicketCtaAjenaContingencia
                || type == CfeTypes.NotaDebitoETicketCtaAjenaContingencia || type == CfeTypes.EFacturaCtaAjenaContingencia
                || type == CfeTypes.NotaCreditoEFacturaCtaAjenaContingencia || type == CfeTypes.NotaDebitoEFacturaCtaAjenaContingencia
                || type == CfeTypes.EBoletaEntradaContingencia || type == CfeTypes.NotaCreditoEBoletaEntradaContingencia || type == CfeTypes.NotaDebitoEBoletaEntradaContingencia;
        }

        /// <summary>
        /// Returns true for the NotaCredito and NotaDebito forms of EBoletaEntrada, EFactura,
        /// EFacturaCtaAjena, EFacturaExp, ETicket and ETicketCtaAjena, in both normal and
        /// Contingencia variants. Base documents such as EFactura return false. The credit and
        /// debit lists mirror each other member for member, so a family added to one side should be
        /// added to the other.
        /// </summary>
        public static bool EsNotaCorreccion(CfeTypes type)
        {
            return type == CfeTypes.NotaCreditoEBoletaEntrada || type == CfeTypes.NotaCreditoEBoletaEntradaContingencia || type == CfeTypes.NotaCreditoEFactura
                || type == CfeTypes.NotaCreditoEFacturaContingencia || type == CfeTypes.NotaCreditoEFacturaCtaAjena || type == CfeTypes.NotaCreditoEFacturaCtaAjenaContingencia
                || type == CfeTypes.NotaCreditoEFacturaExp || type == CfeTypes.NotaCreditoEFacturaExpContingencia || type == CfeTypes.NotaCreditoETicket
                || type == CfeTypes.NotaCreditoETicketContingencia || type == CfeTypes.NotaCreditoETicketCtaAjena || type == CfeTypes.NotaCreditoETicketCtaAjenaContingencia
                || type == CfeTypes.NotaDebitoEBoletaEntrada || type == CfeTypes.NotaDebitoEBoletaEntradaContingencia || type == CfeTypes.NotaDebitoEFactura
                || type == CfeTypes.NotaDebitoEFacturaContingencia || type == CfeTypes.NotaDebitoEFacturaCtaAjena || type == CfeTypes.NotaDebitoEFacturaCtaAjenaContingencia
                || type == CfeTypes.NotaDebitoEFacturaExp || type == CfeTypes.NotaDebitoEFacturaExpContingencia || type == CfeTypes.NotaDebitoETicket
                || type == CfeTypes.NotaDebitoETicketContingencia || type == CfeTypes.NotaDebitoETicketCtaAjena || type == CfeTypes.NotaDebitoETicketCtaAjenaContingencia;
        }

        /// <summary>
        /// Gives the same result as EsETicketCuentaAjena(type) || EsEFacturaCuentaAjena(type),
        /// because its twelve members are exactly the union of their two lists. A change to either
        /// of those methods needs the matching change here.
        /// </summary>
        public static bool EsCuentaAjena(CfeTypes type)
        {
            return type == CfeTypes.ETicketCtaAjena || type == CfeTypes.NotaCreditoETicketCtaAjena || type == CfeTypes.NotaDebitoETicketCtaAjena || type == CfeTypes.EFacturaCtaAjena
                || type == CfeTypes.NotaCreditoEFacturaCtaAjena || type == CfeTypes.NotaDebitoEFacturaCtaAjena || type == CfeTypes.ETicketCtaAjenaContingencia
                || type == CfeTypes.NotaCreditoETicketCtaAjenaContingencia || type == CfeTypes.NotaDebitoETicketCtaAjenaContingencia || type == CfeTypes.EFacturaCtaAjenaContingencia
                || type == CfeTypes.NotaCreditoEFacturaCtaAjenaContingencia || type == CfeTypes.NotaDebitoEFacturaCtaAjenaContingencia;
        }

        /// <summary>
        /// Covers ETicketCtaAjena and its credit and debit notes, with and without Contingencia.
        /// The EFactura cuenta ajena members are handled by the next method instead.
        /// </summary>
        public static bool EsETicketCuentaAjena(CfeTypes type)
        {
            return type == CfeTypes.ETicketCtaAjena || type == CfeTypes.NotaCreditoETicketCtaAjena || type == CfeTypes.NotaDebitoETicketCtaAjena
                || type == CfeTypes.ETicketCtaAjenaContingencia || type == CfeTypes.NotaCreditoETicketCtaAjenaContingencia || type == CfeTypes.NotaDebitoETicketCtaAjenaContingencia;
        }

        /// <summary>
        /// Holds the EFactura counterpart of the ticket list above. It covers the base document and
        /// both note types in normal and Contingencia form.
        /// </summary>
        public static bool EsEFacturaCuentaAjena(CfeTypes type)
        {
            return type == CfeTypes.EFacturaCtaAjena || type == CfeTypes.NotaCreditoEFacturaCtaAjena || type == CfeTypes.NotaDebitoEFacturaCtaAjena
                || type == CfeTypes.EFacturaCtaAjenaContingencia || type == CfeTypes.NotaCreditoEFacturaCtaAjenaContingencia || type == CfeTypes.NotaDebitoEFacturaCtaAjenaContingencia;
        }

        /// <summary>
        /// Excludes the CtaAjena ticket members, so ETicketCtaAjena returns false here and is
        /// caught by EsETicketCuentaAjena instead.
        /// </summary>
        public static bool EsETicket(CfeTypes type)
        {
            return type == CfeTypes.ETicket || type == CfeTypes.NotaCreditoETicket || type == CfeTypes.NotaDebitoETicket || type == CfeTypes.ETicketContingencia
                || type == CfeTypes.NotaCreditoETicketContingencia || type == CfeTypes.NotaDebitoETicketContingencia;
        }

        /// <summary>
        /// Uses a switch rather than a chain of comparisons, with the same effect. The Exp and
        /// CtaAjena factura members fall to default and return false; EsExportacion and
        /// EsEFacturaCuentaAjena cover them.
        /// </summary>
        public static bool EsEFactura(CfeTypes type)
        {
            switch (type)
            {
                case CfeTypes.EFactura:
                case CfeTypes.NotaCreditoEFactura:
                case CfeTypes.NotaDebitoEFactura:
                case CfeTypes.EFacturaContingencia:
                case CfeTypes.NotaCreditoEFacturaContingencia:
                case CfeTypes.NotaDebitoEFacturaContingencia:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Includes the ERemitoExp forms as well as the export factura family and its notes. A
        /// remito type can therefore be both an export type and, through IsCfc, a Contingencia
        /// type.
        /// </summary>
        public static bool EsExportacion(CfeTypes type)
        {
            return type == CfeTypes.EFacturaExp || type == CfeTypes.NotaCreditoEFacturaExp || type == CfeTypes.NotaDebitoEFacturaExp || type == CfeTypes.EFacturaExpContingencia
                || type == CfeTypes.NotaCreditoEFacturaExpContingencia || type == CfeTypes.NotaDebitoEFacturaExpContingencia || type == CfeTypes.ERemitoExp
                || type == CfeTypes.ERemitoExpContingencia;
        }

        /// <summary>
        /// Returns the CAEData of whichever document type cfe.Item holds, testing seven concrete
        /// types in turn. Reading cfe.Item on a null cfe throws a NullReferenceException before any
        /// test runs.
        /// </summary>
        public static BelreVex.Cfe.Common.Xml.Types.CAEDataType GetCaeDataType(BelreVex.Cfe.Common.Xml.Types.CFE cfe)
        {
            // Each branch uses a type pattern that also binds the cast variable. If one tested
            // type derived from another, the first match in this order would win.
            if (cfe.Item is Types.CFEDefTypeEFact efact)
            {
                return efact.CAEData;
            }
            else if (cfe.Item is Types.CFEDefTypeERem erem)
            {
                return erem.CAEData;
            }
            else if (cfe.Item is Types.CFEDefTypeEResg eresg)
            {
                return eresg.CAEData;
            }
            else if (cfe.Item is Types.CFEDefTypeETck etck)
            {
                return etck.CAEData;
            }
            else if (cfe.Item is Types.CFEDefTypeEFact_Exp efactExp)
            {
                return efactExp.CAEData;
            }
            else if (cfe.Item is Types.CFEDefTypeERem_Exp eremExp)
            {
                return eremExp.CAEData;
            }
            else if (cfe.Item is Types.CFEDefTypeEBoleta eboleta)
            {
                return eboleta.CAEData;
            }

            // Reached when Item is null, because a type pattern never matches null, or when Item
            // is of a type not tested above.
            throw new System.ApplicationException("No CAEData subtype found");
        }

        /// <summary>
        /// Deserializes the XML into a CFE and returns the Referencia array of its Item, choosing
        /// the branch with the same seven type tests as GetCaeDataType. Callers that already hold a
        /// deserialized CFE cannot reuse it here, since this method always starts from text.
        /// </summary>
        public static BelreVex.Cfe.Common.Xml.Types.ReferenciaReferencia[] GetReferencias(string xml)
        {
            // A new serializer for the CFE root type is built on every call and passed to
            // DeserializarCfe. The .NET XmlSerializer(Type) constructor reuses its generated
            // serialization code across instances, so the repeated cost is mostly construction.
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Types.CFE));
            Types.CFE cfe = DeserializarCfe(xml, serializer);
            // The returned array is whatever the matched type's Referencia property holds; no copy
            // or filtering is applied here.
            if (cfe.Item is Types.CFEDefTypeEFact efact)
            {
                return efact.Referencia;
            }
            else if (cfe.Item is Types.CFEDefTypeERem erem)
            {
                return erem.Referencia;
            }
            else if (cfe.Item is Types.CFEDefTypeEResg eresg)
            {
                return eresg.Referencia;
            }
            else if (cfe.Item is Types.CFEDefTypeETck etck)
            {
                return etck.Referencia;
            }
            else if (cfe.Item is Types.CFEDefTypeEFact_Exp efactExp)
            {
                return efactExp.Referencia;
            }
            else if (cfe.Item is Types.CFEDefTypeERem_Exp eremExp)
            {
                return eremExp.Referencia;
            }
            else if (cfe.Item is Types.CFEDefTypeEBoleta eboleta)
            {
                return eboleta.Referencia;
            }

            // Reached when the deserialized Item is null or matches none of the seven tested
            // types.
            throw new System.ApplicationException("No CAEData subtype found");
        }
    }
}
