/*
 * Delivers documents between two companies configured in the same system by feeding them directly
 * into the receiving side's processing, as if they came from PM. EnviarSobre looks up the
 * receiving company by the receiver's RUT and processes the emitted envelope. When that succeeds
 * and the received envelope holds response XML, it calls ResponderSobre with the sender's emitter
 * record, and the responses are processed back. InformarCfeRechazadoDgi looks up the receiver the
 * same way, validates the notice's file name and hands the cancellation notice to the shared
 * entity services.
 */
using System;
using System.IO;
using Trx.Exceptions;
using Trx.Logging;
using BelreVex.Cfe.Common.Conectores;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Core.Conectores;
using BelreVex.Cfe.Core.Services;

namespace BelreVex.Cfe.Core.Conectores
{
    public class ConectorReceptorLocal : IConectorReceptor
    {
        /// <summary>
        /// All envelope, response and cancellation processing goes through this; the connector only
        /// resolves companies and routes data.
        /// </summary>
        private readonly EntityServices _entityServices;

        public ConectorReceptorLocal(EntityServices entityServices)
        {
            _entityServices = entityServices;
        }

        public bool EnviarSobre(ILogger logger, string nombreModulo, Empresa empresa, SobreEmitido sobreEmitido, EmisorReceptor receptor)
        {
            // Obtiene la empresa receptora.
            Empresa empresaReceptora = Empresa.Get(receptor.Rut);
            // Fails before any processing when the receiver's RUT has no company configured here.
            if (empresaReceptora == null)
                throw new BugException(ErrorHelper.ErrorEmpresaReceptorNoConfigurada);

            // Procesa el sobre como si viniera de PM.
            ResultadoProcesamientoSobre resultado = this._entityServices.LoguearYProcesarSobre(new StringReader(sobreEmitido.Xml), null,
                sobreEmitido.NombreArchivoEnvio, Convert.ToInt64(empresa.Rut), sobreEmitido.Id, nombreModulo, logger, ref empresaReceptora);

            // The receiving company was passed by ref, so ResponderSobre gets whatever value
            // processing left in it.
            if (resultado.ProcesamientoExitoso && resultado.SobreRecibido != null)
            {
                // Chequea las respuestas del sobre: si son cargadas, las envía como si viniera de PM.
                bool enviarPrimera = !string.IsNullOrEmpty(resultado.SobreRecibido.XmlRespuestaSobre);
                // A null or empty XML means that response was not produced, so its stage is
                // skipped.
                bool enviarSegunda = !string.IsNullOrEmpty(resultado.SobreRecibido.XmlSegundaRespuesta);

                if (enviarPrimera || enviarSegunda)
                {
                    // Obtiene el emisor.
                    EmisorReceptor emisorEmpresa = EmisorReceptor.Get(empresa.Rut);
                    // The sender's emitter record is needed only when there is a response to send.
                    if (emisorEmpresa == null)
                        throw new BugException(ErrorHelper.ErrorEmisorEmpresaNoConfigurado);

                    // Responde
                    bool bResult = ResponderSobre(logger, nombreModulo, empresaReceptora, resultado.SobreRecibido, emisorEmpresa, enviarPrimera, enviarSegunda);
                }
            }

            // Only the envelope processing outcome is returned; the response stage does not change
            // it.
            return resultado.ProcesamientoExitoso;
        }

        public bool ResponderSobre(ILogger logger, string nombreModulo, Empresa empresa, SobreRecibido sobreRecibido, EmisorReceptor emisor, bool enviarPrimera, bool enviarSegunda)
        {
            // Starts as success, so a call with both flags false returns true.
            bool bErrorResult = true;

            // Envía la primera respuesta.
            if (enviarPrimera)
            {
                ResultadoProcesamientoRtaSobre resultadoRtaSobre = this._entityServices.ProcesarRtaSobre(sobreRecibido.NombreArchivoPrimeraRespuesta, sobreRecibido.XmlRespuestaSobre);
                // If the first response fails, the flag turns false and the second response is not
                // sent.
                if (!resultadoRtaSobre.ProcesamientoExitoso)
                    bErrorResult = false;
            }

            // Si se responde la primera, envía la segunda.
            if (bErrorResult && enviarSegunda)
            {
                // Reached when the first response succeeded or was not requested.
                ResultadoProcesamientoSdaRtaSobre resultadoRtaSobre = this._entityServices.ProcesarSdaRtaSobre(sobreRecibido.NombreArchivoSegundaRespuesta, sobreRecibido.XmlSegundaRespuesta);
                if (!resultadoRtaSobre.ProcesamientoExitoso)
                    bErrorResult = false;
            }

            return bErrorResult;
        }

        public void InformarCfeRechazadoDgi(ILogger logger, string nombreModulo, Empresa empresa, CfeEmitidoAvisoAnuladoAlReceptor xmlCfeEmitidoAnulado, EmisorReceptor receptor)
        {
            // Obtiene la empresa.
            Empresa empresaReceptora = Empresa.Get(receptor.Rut);
            if (empresaReceptora == null)
                throw new BugException(ErrorHelper.ErrorEmpresaReceptorNoConfigurada);

            // Chequea si el aviso de anulado es válido.
            long serie = 0;
            long numero = 0;
            // Parses serie and numero out of the file name; only numero is passed on below.
            if (!ReporteCfeAnulado.EsUnNombreDeArchivoValido(xmlCfeEmitidoAnulado.NombreArchivo, ref serie, ref numero))
                throw new BugException(ErrorHelper.ErrorAvisoAnuladoValidacionAnalizadorSintactico);

            // Procesa el CFE rechazado por DGI, y envía el aviso de anulado.
            ResultadoProcesamientoAvisoAnul resultado = this._entityServices.ProcessCancellationNotice(new StringReader(xmlCfeEmitidoAnulado.Xml), xmlCfeEmitidoAnulado.Xml, null,
                xmlCfeEmitidoAnulado.NombreArchivo, empresa.Rut, numero, nombreModulo, logger, empresaReceptora);

            // Unlike EnviarSobre, a failed outcome is thrown with the result's message instead of
            // being returned.
            if (!resultado.ProcesamientoExitoso)
                throw new BugException(resultado.Mensaje);
        }
    }
}
