using Cylarix.LibUcfe.Entities;

namespace CaeRanges
{
    /// <summary>The answer the point of sale gets for a CFE that is already stored.</summary>
    internal class CfeResponseMapper
    {
        /// <summary>A rejected CFE answers with an error and a pending one as pending, with the stored code, message, number, CAE, QR and XML.</summary>
        public static EstadoCfe FromCfeInfo(CfeInfo cfe)
        {
            return new EstadoCfe
            {
                Error = cfe.Estado == EstadoColaCfe.Rechazado,
                PendienteDeEnvio = cfe.Estado == EstadoColaCfe.Pendiente,
                CodigoRespuesta = cfe.CodigoRespuesta,
                Mensaje = cfe.MensajeRespuesta,
                Guid = cfe.Uuid,
                SerieNumeroCfe = new SerieNumeroCfe { TipoCfe = cfe.TipoCfe, Serie = cfe.Serie, Numero = cfe.Folio },
                DatosCae = cfe.DatosCae,
                DatosQr = cfe.DatosQr,
                FechaYHoraDeEnvio = cfe.FechaHoraEnvio,
                Xml = cfe.Xml,
                Certificado = cfe.Certificado,
                Adenda = cfe.Adenda
            };
        }
    }

    /// <summary>A field of a certificate subject and the position of its '=' (-1 when it has none).</summary>
    internal class IndexedPair<TField, TIndex>
    {
        public IndexedPair(TField fld, TIndex idx)
        {
            this.fld = fld;
            this.idx = idx;
        }

        public TField fld { get; private set; }

        public TIndex idx { get; private set; }
    }

    /// <summary>
    /// The DGI's CFE schemas and the ISO 8583 format of the Pos2000 link, kept as resources that
    /// these sources do not hold: a job that needs one stops here.
    /// </summary>
    internal static class SchemaResources
    {
        private static System.Exception Missing() => new System.NotSupportedException("Schema resources are not available.");

        public static string DGITypes => throw Missing();
        public static string CFEType => throw Missing();
        public static string CFEDGI => throw Missing();
        public static string Iso8583Bin1987 => throw Missing();
    }
}
