using System;
using System.Xml.Serialization;
using System.Xml;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Common.Xml
{
    /// <summary>
    /// Utilidades de tipos de CFE.
    /// </summary>
    public static partial class XmlUtils
    {
        /// <summary>
        /// Convierte los tipos XML del CFE en tipos propios del sistema.
        /// </summary>
        /// <param name="type">El tipo XML de CFE.</param>
        /// <returns>El tipo convertido.</returns>
        public static CfeTypes ConvertXmlCfeTypes(IdDoc_FactTipoCFE type)
        {
            // Each Item value maps to exactly one internal kind. The 2xx codes map to the
            // Contingencia variant of the matching 1xx code, so adding a code means adding both
            // the case here and the CfeTypes member.
            switch (type)
            {
                case Types.IdDoc_FactTipoCFE.Item111:
                    return CfeTypes.EFactura;
                case Types.IdDoc_FactTipoCFE.Item112:
                    return CfeTypes.NotaCreditoEFactura;
                case Types.IdDoc_FactTipoCFE.Item113:
                    return CfeTypes.NotaDebitoEFactura;
                case Types.IdDoc_FactTipoCFE.Item211:
                    return CfeTypes.EFacturaContingencia;
                case Types.IdDoc_FactTipoCFE.Item212:
                    return CfeTypes.NotaCreditoEFacturaContingencia;
                case Types.IdDoc_FactTipoCFE.Item213:
                    return CfeTypes.NotaDebitoEFacturaContingencia;
                case Types.IdDoc_FactTipoCFE.Item141:
                    return CfeTypes.EFacturaCtaAjena;
                case Types.IdDoc_FactTipoCFE.Item142:
                    return CfeTypes.NotaCreditoEFacturaCtaAjena;
                case Types.IdDoc_FactTipoCFE.Item143:
                    return CfeTypes.NotaDebitoEFacturaCtaAjena;
                case Types.IdDoc_FactTipoCFE.Item241:
                    return CfeTypes.EFacturaCtaAjenaContingencia;
                case Types.IdDoc_FactTipoCFE.Item242:
                    return CfeTypes.NotaCreditoEFacturaCtaAjenaContingencia;
                case Types.IdDoc_FactTipoCFE.Item243:
                    return CfeTypes.NotaDebitoEFacturaCtaAjenaContingencia;
                // Any enum value without a case, including a number cast into the enum, ends up
                // here and is never silently mapped.
                default:
                    // The message uses the enum's ToString, so an undefined value shows as its
                    // bare number.
                    throw new ApplicationException(String.Format("Tipo de CFE no soportado: {0}.", type));
            }
        }

        /// <summary>
        /// Convierte los tipos XML del CFE en tipos propios del sistema.
        /// </summary>
        /// <param name="type">El tipo XML de CFE.</param>
        /// <returns>El tipo convertido.</returns>
        public static CfeTypes ConvertXmlCfeTypes(IdDoc_RemTipoCFE type)
        {
            // Only the two remito codes are accepted here. Every other value throws instead of
            // falling back to a default kind.
            switch (type)
            {
                case Types.IdDoc_RemTipoCFE.Item181:
                    return CfeTypes.ERemito;
                case Types.IdDoc_RemTipoCFE.Item281:
                    return CfeTypes.ERemitoContingencia;
                default:
                    throw new ApplicationException(String.Format("Tipo de CFE no soportado: {0}.", type));
            }
        }

        /// <summary>
        /// Convierte los tipos XML del CFE en tipos propios del sistema.
        /// </summary>
        /// <param name="type">El tipo XML de CFE.</param>
        /// <returns>El tipo convertido.</returns>
        public static CfeTypes ConvertXmlCfeTypes(IdDoc_ResgTipoCFE type)
        {
            // Same rule as the other overloads: an unknown code throws ApplicationException rather
            // than returning a default.
            switch (type)
            {
                case Types.IdDoc_ResgTipoCFE.Item182:
                    return CfeTypes.EResguardo;
                case Types.IdDoc_ResgTipoCFE.Item282:
                    return CfeTypes.EResguardoContingencia;
                default:
                    throw new ApplicationException(String.Format("Tipo de CFE no soportado: {0}.", type));
            }
        }

        /// <summary>
        /// Convierte los tipos XML del CFE en tipos propios del sistema.
        /// </summary>
        /// <param name="type">El tipo XML de CFE.</param>
        /// <returns>El tipo convertido.</returns>
        public static CfeTypes ConvertXmlCfeTypes(IdDoc_Fact_ExpTipoCFE type)
        {
            // The export invoice codes and their notes keep the same base/note/contingency pattern
            // as the domestic e-Factura overload.
            switch (type)
            {
                case Types.IdDoc_Fact_ExpTipoCFE.Item121:
                    return CfeTypes.EFacturaExp;
                case Types.IdDoc_Fact_ExpTipoCFE.Item122:
                    return CfeTypes.NotaCreditoEFacturaExp;
                case Types.IdDoc_Fact_ExpTipoCFE.Item123:
                    return CfeTypes.NotaDebitoEFacturaExp;
                case Types.IdDoc_Fact_ExpTipoCFE.Item221:
                    return CfeTypes.EFacturaExpContingencia;
                case Types.IdDoc_Fact_ExpTipoCFE.Item222:
                    return CfeTypes.NotaCreditoEFacturaExpContingencia;
                case Types.IdDoc_Fact_ExpTipoCFE.Item223:
                    return CfeTypes.NotaDebitoEFacturaExpContingencia;
                default:
                    throw new ApplicationException(String.Format("Tipo de CFE no soportado: {0}.", type));
            }
        }

        /// <summary>
        /// Convierte los tipos XML del CFE en tipos propios del sistema.
        /// </summary>
        /// <param name="type">El tipo XML de CFE.</param>
        /// <returns>El tipo convertido.</returns>
        public static CfeTypes ConvertXmlCfeTypes(IdDoc_Rem_ExpTipoCFE type)
        {
            // Export remitos have their own XML enum, so they never share this switch with the
            // plain remito overload.
            switch (type)
            {
                case Types.IdDoc_Rem_ExpTipoCFE.Item124:
                    return CfeTypes.ERemitoExp;
                case Types.IdDoc_Rem_ExpTipoCFE.Item224:
                    return CfeTypes.ERemitoExpContingencia;
                default:
                    throw new ApplicationException(String.Format("Tipo de CFE no soportado: {0}.", type));
            }
        }

        /// <summary>
        /// Convierte los tipos XML del CFE en tipos propios del sistema.
        /// </summary>
        /// <param name="type">El tipo XML de CFE.</param>
        /// <returns>El tipo convertido.</returns>
        public static CfeTypes ConvertXmlCfeTypes(IdDoc_BoletaTipoCFE type)
        {
            // Boleta codes follow the same six-way layout: a base document, a credit note and a
            // debit note, each with a contingency variant.
            switch (type)
            {
                case Types.IdDoc_BoletaTipoCFE.Item151:
                    return CfeTypes.EBoletaEntrada;
                case Types.IdDoc_BoletaTipoCFE.Item152:
                    return CfeTypes.NotaCreditoEBoletaEntrada;
                case Types.IdDoc_BoletaTipoCFE.Item153:
                    return CfeTypes.NotaDebitoEBoletaEntrada;
                case Types.IdDoc_BoletaTipoCFE.Item251:
                    return CfeTypes.EBoletaEntradaContingencia;
                case Types.IdDoc_BoletaTipoCFE.Item252:
                    return CfeTypes.NotaCreditoEBoletaEntradaContingencia;
                case Types.IdDoc_BoletaTipoCFE.Item253:
                    return CfeTypes.NotaDebitoEBoletaEntradaContingencia;
                default:
                    throw new ApplicationException(String.Format("Tipo de CFE no soportado: {0}.", type));
            }
        }

        /// <summary>
        /// Obtiene el tag XML del CFE.
        /// </summary>
        /// <param name="cfeType">Tipo de CFE.</param>
        /// <returns>El tag XML, o vacío si el tipo no tiene uno.</returns>
        public static String GetXmlMainTag(CfeTypes cfeType)
        {
            // This stays empty for kinds with no case below, so callers must handle an empty
            // string rather than an exception.
            var xmlTag = "";
            // Several kinds share one tag. For example, all twelve ticket kinds, whether credit,
            // debit, third-party account or contingency, resolve to "eTck".
            switch (cfeType)
            {
                case CfeTypes.ETicket:
                case CfeTypes.NotaCreditoETicket:
                case CfeTypes.NotaDebitoETicket:
                case CfeTypes.ETicketContingencia:
                case CfeTypes.NotaCreditoETicketContingencia:
                case CfeTypes.NotaDebitoETicketContingencia:
                case CfeTypes.ETicketCtaAjena:
                case CfeTypes.NotaCreditoETicketCtaAjena:
                case CfeTypes.NotaDebitoETicketCtaAjena:
                case CfeTypes.ETicketCtaAjenaContingencia:
                case CfeTypes.NotaCreditoETicketCtaAjenaContingencia:
                case CfeTypes.NotaDebitoETicketCtaAjenaContingencia:
                    xmlTag = "eTck";
                    break;
                case CfeTypes.EFactura:
                case CfeTypes.NotaCreditoEFactura:
                case CfeTypes.NotaDebitoEFactura:
                case CfeTypes.EFacturaContingencia:
                case CfeTypes.NotaCreditoEFacturaContingencia:
                case CfeTypes.NotaDebitoEFacturaContingencia:
                case CfeTypes.EFacturaCtaAjena:
                case CfeTypes.NotaCreditoEFacturaCtaAjena:
                case CfeTypes.NotaDebitoEFacturaCtaAjena:
                case CfeTypes.EFacturaCtaAjenaContingencia:
                case CfeTypes.NotaCreditoEFacturaCtaAjenaContingencia:
                case CfeTypes.NotaDebitoEFacturaCtaAjenaContingencia:
                    xmlTag = "eFact";
                    break;
                case CfeTypes.EFacturaExp:
                case CfeTypes.NotaCreditoEFacturaExp:
                case CfeTypes.NotaDebitoEFacturaExp:
                case CfeTypes.EFacturaExpContingencia:
                case CfeTypes.NotaCreditoEFacturaExpContingencia:
                case CfeTypes.NotaDebitoEFacturaExpContingencia:
                    xmlTag = "eFact_Exp";
                    break;
                case CfeTypes.ERemitoExp:
                case CfeTypes.ERemitoExpContingencia:
                    xmlTag = "eRem_Exp";
                    break;
                case CfeTypes.ERemito:
                case CfeTypes.ERemitoContingencia:
                    xmlTag = "eRem";
                    break;
                case CfeTypes.EBoletaEntrada:
                case CfeTypes.NotaCreditoEBoletaEntrada:
                case CfeTypes.NotaDebitoEBoletaEntrada:
                case CfeTypes.EBoletaEntradaContingencia:
                case CfeTypes.NotaCreditoEBoletaEntradaContingencia:
                case CfeTypes.NotaDebitoEBoletaEntradaContingencia:
                    xmlTag = "eBoleta";
                    break;
            }
            // Unlike ConvertXmlCfeTypes, this method never throws on an unknown kind.
            return xmlTag;
        }

        /// <summary>
        /// Obtiene la descripción de la glosa de rechazo de sobre.
        /// Si no hay glosa en el diccionario, retorna el ToString de la glosa.
        /// </summary>
        /// <param name="glosa">Glosa.</param>
        /// <returns>Descripción.</returns>
        public static string GetRechazoSobreTypeGlosaDescription(RechazoSobreTypeGlosa glosa)
        {
            // ContainsKey is checked first, so a code missing from the dictionary gives its enum
            // name instead of a KeyNotFoundException.
            return RechazoSobreTypeGlosaToCode.ContainsKey(glosa) ? RechazoSobreTypeGlosaToCode[glosa] : glosa.ToString();
        }

        /// <summary>
        /// Obtiene la descripción de la glosa de rechazo de observación CFC.
        /// Si no hay glosa en el diccionario, retorna el ToString de la glosa.
        /// </summary>
        /// <param name="glosa">Glosa.</param>
        /// <returns>Descripción.</returns>
        public static string GetObsCfcTypeGlosaDescription(ObsCFCTypeGlosa glosa)
        {
            // Same fallback as the other glosa lookups: a missing entry yields glosa.ToString().
            return ObsCFCTypeGlosaToCode.ContainsKey(glosa) ? ObsCFCTypeGlosaToCode[glosa] : glosa.ToString();
        }

        /// <summary>
        /// Obtiene la descripción de la glosa de rechazo de DGI en CFE.
        /// Si no hay glosa en el diccionario, retorna el ToString de la glosa.
        /// </summary>
        /// <param name="glosa">Glosa.</param>
        /// <returns>Descripción.</returns>
        public static string GetRechazoCfeDgiTypeGlosaDescription(RechazoCFE_DGITypeGlosa glosa)
        {
            // The fallback means a newly added enum member still produces readable output before
            // it gets a description.
            return RechazoCFE_DGITypeGlosaToCode.ContainsKey(glosa) ? RechazoCFE_DGITypeGlosaToCode[glosa] : glosa.ToString();
        }

        /// <summary>
        /// Obtiene el identificador de la compra.
        /// </summary>
        /// <param name="cfe">CFE de donde extraer el identificador.</param>
        /// <returns>El identificador.</returns>
        public static string GetIdentificadorCompra(CFE cfe)
        {
            // Null is returned when Item matches none of the handled document classes or when the
            // matching document has no Receptor.
            string identificadorCompra = null;
            // A null cfe throws NullReferenceException here. A null Encabezado on the matched type
            // also throws, because only Receptor is null-checked.
            CFEDefTypeEFact cfeFact = cfe.Item as CFEDefTypeEFact;
            // The type checks run in sequence and the first match decides the result. If Item is
            // an e-Factura without a Receptor, the remaining casts all fail, so the result is
            // null.
            if (cfeFact != null && cfeFact.Encabezado.Receptor != null)
            {
                identificadorCompra = cfeFact.Encabezado.Receptor.CompraID;
            }
            else
            {
                // Each else branch tries the next document class. Item holds one object, so at
                // most one cast can succeed.
                CFEDefTypeERem cfeRem = cfe.Item as CFEDefTypeERem;
                if (cfeRem != null && cfeRem.Encabezado.Receptor != null)
                {
                    identificadorCompra = cfeRem.Encabezado.Receptor.CompraID;
                }
                else
                {
                    CFEDefTypeETck cfeTicket = cfe.Item as CFEDefTypeETck;
                    if (cfeTicket != null && cfeTicket.Encabezado.Receptor != null)
                    {
                        identificadorCompra = cfeTicket.Encabezado.Receptor.CompraID;
                    }
                    else
                    {
                        CFEDefTypeEFact_Exp cfeFactExp = cfe.Item as CFEDefTypeEFact_Exp;
                        if (cfeFactExp != null && cfeFactExp.Encabezado.Receptor != null)
                        {
                            identificadorCompra = cfeFactExp.Encabezado.Receptor.CompraID;
                        }
                        else
                        {
                            CFEDefTypeERem_Exp cfeRemExp = cfe.Item as CFEDefTypeERem_Exp;
                            if (cfeRemExp != null && cfeRemExp.Encabezado.Receptor != null)
                            {
                                identificadorCompra = cfeRemExp.Encabezado.Receptor.CompraID;
                            }
                            else
                            {
                                // The boleta check is last, and a failure here leaves the result
                                // at null with no exception raised.
                                CFEDefTypeEBoleta cfeBoleta = cfe.Item as CFEDefTypeEBoleta;
                                if (cfeBoleta != null && cfeBoleta.Encabezado.Receptor != null)
                                {
                                    identificadorCompra = cfeBoleta.Encabezado.Receptor.CompraID;
                                }
                            }
                        }
                    }
                }
            }
            // CompraID is returned exactly as stored, so it may be null even when a Receptor is
            // present.
            return identificadorCompra;
        }
    }
}
