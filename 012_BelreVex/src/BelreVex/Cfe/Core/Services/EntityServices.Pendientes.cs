using System;
using System.Collections.Generic;
using System.IO;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Dal;
using Trx.Logging;

namespace BelreVex.Cfe.Core.Services
{
    /// <summary>
    /// Helpers that the EntityServices pieces call and that are not written yet: envelope
    /// reception, the supplier side of the account ledger and two credit-note steps. Each one
    /// stops its job with NotSupportedException naming itself.
    /// </summary>
    public partial class EntityServices
    {
        private static NotSupportedException NoEscrito(string nombre)
        {
            return new NotSupportedException("EntityServices." + nombre + " is not written in this build.");
        }

        private ResultadoProcesamientoSobre ProcesarSobre(TextReader archivo, string adjunto, string nombreArchivo, long rutEmisor, long rutReceptor, string origen, ILogger logger, ref Empresa empresa)
        {
            throw NoEscrito(nameof(ProcesarSobre));
        }

        /// <summary>
        /// Envelope reception as the local connector and the mail reader call it.
        /// </summary>
        internal ResultadoProcesamientoSobre LoguearYProcesarSobre(TextReader archivo, string adjunto, string nombreArchivo, long rutEmisor, long idEmisor, string modulo, ILogger logger, ref Empresa empresa)
        {
            throw NoEscrito(nameof(LoguearYProcesarSobre));
        }

        internal ResultadoProcesamientoSobre InsertarSobreDesdeCfeString(TextReader archivo, string remitente, string nombreArchivo, long rutEmisor, long idEmisor, string modulo, ILogger logger, ref Empresa empresa)
        {
            throw NoEscrito(nameof(InsertarSobreDesdeCfeString));
        }

        private void UpdateCuentaProveedor(ITransactionDescriptor td, CfeRecibido comprobante, TipoReferencia tipo, out Cliente proveedor, bool testing, bool marcarComoAceptado)
        {
            throw NoEscrito(nameof(UpdateCuentaProveedor));
        }

        private int MarcarAceptadoNEAnulada(ITransactionDescriptor td, long idComprobante, TipoReferencia tipo, ref Cliente cliente, ref CfeBase comprobante)
        {
            throw NoEscrito(nameof(MarcarAceptadoNEAnulada));
        }

        private void ProcesarEjecucionSaldoFavorCorreccion(ITransactionDescriptor td, ReciboProveedor recibo, List<MovimientoPorComprobanteProv> movimientosOriginal, List<MovimientoPorComprobanteProv> movimientosEjecucion)
        {
            // Both lists are null when the receipt corrects nothing: there is nothing to execute.
            if (movimientosOriginal == null && movimientosEjecucion == null)
                return;
            throw NoEscrito(nameof(ProcesarEjecucionSaldoFavorCorreccion));
        }
    }
}
