/*
 * Answers a WCF query for the current XML of a company's report on a given date. It looks up the
 * company by RUT, then the report, then the report's current version. Lookup errors reach the
 * caller as ApplicationException messages, while any other failure is logged and replaced by a
 * generic one.
 */
using System;
using System.ServiceModel;
using Trx.Logging;
using BelreVex;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Core;

namespace BelreVex.Cfe.WebServices
{
    public class ConsultaReporte : IConsultaReporte
    {
        #region Private Fields

        private ILogger _logger;

        #endregion

        #region Public Properties

        public string LoggerName { get; set; }

        public ILogger Logger
        {
            // Created on first use, with the "root" logger used when LoggerName is null; once the
            // logger exists, later changes to LoggerName have no effect.
            get { return _logger ?? (_logger = LogManager.GetLogger(LoggerName ?? "root")); }
            set { _logger = value; }
        }

        #endregion

        public string ObtenerXml(string rut, DateTime fechaReporte)
        {
            try
            {
                // Obtener la empresa a partir del RUT
                Empresa empresa = Empresa.Get(rut);
                if (empresa == null)
                    throw new ApplicationException("No se ha encontrado la empresa por el RUT indicado.");

                // Obtener y validar el reporte en la fecha indicada
                var reporte = Reporte.Get(empresa.Id, fechaReporte);
                // A missing report, or a report with no current version, yields null rather than
                // an error, unlike an unknown RUT.
                if (reporte == null)
                    return null;

                // Obtener la última versión del reporte
                var versionReporte = reporte.GetCurrentVersion(true);
                return versionReporte?.Xml;
            }
            catch (ApplicationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw new ApplicationException("Imposible procesar requerimiento, se produjo un error interno.");
            }
        }
    }
}
