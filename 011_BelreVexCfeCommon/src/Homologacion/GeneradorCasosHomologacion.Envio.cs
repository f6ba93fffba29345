using System;
using System.Text;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Common.Homologacion
{
    /// <summary>
    /// The steps Generar calls for each certification case: build the case's CFE, emit it through
    /// the server and annul a summarized one. The builders and the emission of the cases are
    /// not in the first commit (the pieces that would hold them call methods written nowhere), so
    /// each step stops here and the homologation run ends with this error.
    /// </summary>
    public static partial class GeneradorCasosHomologacion
    {
        private const string CasosNoDisponibles = "Los casos de homologación no están disponibles en esta instalación.";

        private static Cylarix.LibUcfe.Xml.CFE GenerarCfeEjemplo(Empresa empresa, string caso, bool esSimplificado = false)
        {
            throw new NotSupportedException(CasosNoDisponibles);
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
