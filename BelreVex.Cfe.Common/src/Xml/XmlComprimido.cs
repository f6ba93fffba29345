/*
 * Numbers eleven kinds of stored XML content, from CFE and Sobre documents to Sobre parts.
 */
namespace BelreVex.Cfe.Common.Xml
{
    public enum XmlComprimido
    {
        /// <summary>
        /// No member is 0, so an unset field of this type holds a value with no name.
        /// </summary>
        CfeEmitidoXmlComprimido = 1,
        CfeRecibidoXmlComprimido = 2,
        SobreEmitidoXmlComprimido = 3,
        SobreRecibidoXmlComprimido = 4,
        BitacoraCfeParaFirmar = 5,
        RazonRechazo = 6,
        SobreCfe = 7,
        SobreField = 8,
        SobreSignature = 9,
        SobreSignatureKeyInfo = 10,
        SobreClaveAcceso = 11
    }
}
