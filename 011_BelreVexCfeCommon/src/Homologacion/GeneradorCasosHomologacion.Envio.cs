using System;
using System.Text;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Common.Homologacion
{
    /// <summary>
    /// The steps Generar calls for each certification case: build the case's CFE, emit it through
    /// the server and annul a summarized one. Only the e-Ticket samples are in the first commit;
    /// the other builders and the emission of the cases (the pieces that would hold them call
    /// methods written nowhere) are not, so those steps stop here and the homologation run ends
    /// with this error.
    /// </summary>
    public static partial class GeneradorCasosHomologacion
    {
        private const string CasosNoDisponibles = "Los casos de homologación no están disponibles en esta instalación.";

        /// <summary>
        /// The sample CFE of a case. The e-Ticket cases 1.1.1 to 1.1.4 are the standard e-Ticket
        /// completed by their complementar method; the builders of the other cases
        /// (LlenarCasoPrueba) are not in the first commit.
        /// </summary>
        private static Cylarix.LibUcfe.Xml.CFE GenerarCfeEjemplo(Empresa empresa, string caso, bool esSimplificado = false)
        {
            Action<Cylarix.LibUcfe.Xml.CFE> complementar = null;
            if (caso == CasoETicket1) complementar = complementarETicket1;
            else if (caso == CasoETicket2) complementar = complementarETicket2;
            else if (caso == CasoETicket3) complementar = complementarETicket3;
            else if (caso == CasoETicket4) complementar = complementarETicket4;
            if (complementar == null) throw new NotSupportedException(CasosNoDisponibles);
            var cfe = ObtenerCFEXmlStandard(empresa);
            complementar(cfe);
            return cfe;
        }

        private static bool GenerarCaso(string caso, string descripcion, Cylarix.LibUcfe.Xml.CFE cfe, DateTime fechaHoraEmision,
            string terminal, string codigoComercio, StringBuilder avance, bool esSimplificado, bool unSoloSobre, bool cuentaAjena = false)
        {
            throw new NotSupportedException(CasosNoDisponibles);
        }

        private static bool GenerarCasoAnulacionResumido(string caso, CfeEmitidoAnuladoResumido anulado, StringBuilder avance)
        {
            throw new NotSupportedException(CasosNoDisponibles);
        }
    }
}
