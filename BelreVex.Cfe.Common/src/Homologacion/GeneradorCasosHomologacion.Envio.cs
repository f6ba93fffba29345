using System;
using System.Text;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Common.Homologacion
{
    /// <summary>
    /// The steps Generar calls for each certification case: build the case's CFE (LlenarCasoPrueba),
    /// emit it through UCFE (EmitirCFE) and annul a summarized one (AnularCFE).
    /// </summary>
    public static partial class GeneradorCasosHomologacion
    {
        /// <summary>
        /// The sample CFE of a case. esSimplificado reaches LlenarCasoPrueba as its filiales flag,
        /// which only the first e-Factura case reads.
        /// </summary>
        private static Cylarix.LibUcfe.Xml.CFE GenerarCfeEjemplo(Empresa empresa, string caso, bool esSimplificado = false)
        {
            return LlenarCasoPrueba(empresa, caso, esSimplificado);
        }

        /// <summary>
        /// Emits a case's CFE as an individual signing request. The cases that pass the last flag
        /// ask for the fiscal complement of the third-party account without encryption.
        /// </summary>
        private static bool GenerarCaso(string caso, string descripcion, Cylarix.LibUcfe.Xml.CFE cfe, DateTime fechaHoraEmision,
            string terminal, string codigoComercio, StringBuilder avance, bool esSimplificado, bool unSoloSobre, bool complementarFiscalCifradoComoTest = false)
        {
            avance.AppendLine(descripcion);
            return EmitirCFE(caso, CodigoDgiCfe(cfe), cfe, fechaHoraEmision, terminal, codigoComercio, avance, false, false, complementarFiscalCifradoComoTest);
        }

        private static bool GenerarCasoAnulacionResumido(string caso, CfeEmitidoAnuladoResumido anulado, StringBuilder avance)
        {
            return AnularCFE(caso, anulado, avance);
        }

        /// <summary>The DGI number of the CFE's type: 020's enum names are "n" and the number.</summary>
        private static string CodigoDgiCfe(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            Enum tipo = cfe.ETck != null ? cfe.ETck.Encabezado.IdDoc.TipoCFE
                : cfe.EFact != null ? cfe.EFact.Encabezado.IdDoc.TipoCFE
                : cfe.EFact_Exp != null ? cfe.EFact_Exp.Encabezado.IdDoc.TipoCFE
                : cfe.ERem != null ? cfe.ERem.Encabezado.IdDoc.TipoCFE
                : cfe.ERem_Exp != null ? cfe.ERem_Exp.Encabezado.IdDoc.TipoCFE
                : cfe.EResg != null ? cfe.EResg.Encabezado.IdDoc.TipoCFE
                : (Enum)cfe.EBoleta.Encabezado.IdDoc.TipoCFE;
            return tipo.ToString().Substring(1);
        }
    }
}
