/*
 * Web API endpoints that configure, schedule, run and list XML exports for the company held in the
 * session, each requiring the ExportarCfeXML feature and a JSON anti-forgery token. Planned
 * exports are cached per RutEmpresa in the shared
 * VariablesGlobalesExportacionPlan.exportacionesPlanificadas map. GetExportacionesPlanificadas
 * loads that map from storage and pads it to one entry per export type. HabilitarExportacion then
 * changes those cached entries and persists the change, so the cache entry must be filled before
 * it is called. The export configuration is kept as a serialized company parameter named
 * "CONFIGURACION_EXPORTACION", and stored passwords travel to the client only as
 * Constante.PasswordReplacement.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.SessionState;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using Cylarix.GestionUcfe.Logging;
using GestionCFE.Utils;
using System.Net.Http.Headers;

namespace GestionCFE.Controllers
{
    /// <summary>
    /// The exception-handling and session-expiry filters sit on the class, so they wrap every
    /// action below along with each action's own authorization and anti-forgery attributes.
    /// </summary>
    [ExceptionHandling]
    [SessionExpireFilter]
    public class ExportarCFEController : ApiController
    {
        #region Variables
        #endregion
        #region Constructor y private Methods
        public ExportarCFEController()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns the company's planned exports from the shared cache. The cache entry is rebuilt
        /// from storage only when it is absent or empty, so later calls return the cached objects,
        /// including any changes HabilitarExportacion made to them.
        /// </summary>
        [HttpGet]
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.ExportarCfeXML)]
        public List<ExportacionCFEPlanificadaVm> GetExportacionesPlanificadas()
        {
            var session = HttpContext.Current.Session;
            List<ExportacionXmlPlanificada> exportacionesPlan = new List<ExportacionXmlPlanificada>();
            Usuario u = (Usuario)session[Constante.SesionUsuario];
            if (session != null)
            {
                if (u != null)
                {
                    // A cached entry is reused only if it exists and has at least one element. An
                    // empty list for the RutEmpresa triggers the same reload as a missing key.
                    if (!(VariablesGlobalesExportacionPlan.exportacionesPlanificadas.TryGetValue(u.RutEmpresa, out exportacionesPlan) && exportacionesPlan.Count > 0))
                    {
                        exportacionesPlan = new List<ExportacionXmlPlanificada>();

                        int idEmpresa = (int)HttpContext.Current.Session[Constante.SesionIdEmpresa];
                        // The two GetByEmpresa calls differ only in the boolean argument. Their
                        // results go into the lists named emistidos and recibidos, and either list
                        // may come back null.
                        List<ExportacionXmlPlanificada> emistidos = ExportacionXmlPlanificada.GetByEmpresa(idEmpresa, true);
                        List<ExportacionXmlPlanificada> recibidos = ExportacionXmlPlanificada.GetByEmpresa(idEmpresa, false);
                        if (recibidos != null && emistidos != null)
                        {
                            // AddRange appends the received items to the emistidos list itself
                            // before everything is copied into exportacionesPlan. The combined
                            // order is the emitted items first, then the received ones.
                            emistidos.AddRange(recibidos);
                            exportacionesPlan.AddRange(emistidos);
                        }
                        else if (recibidos == null && emistidos != null)
                        {
                            exportacionesPlan.AddRange(emistidos);
                        }
                        else if (recibidos != null && emistidos == null)
                        {
                            exportacionesPlan.AddRange(recibidos);
                        }
                        // When storage returns nothing, three unsaved default entries are built:
                        // CfeEmitidos daily and explicitly disabled, CfeRecibidos weekly, and
                        // Reportes monthly. The last two leave Habilitada at its default value.
                        if (emistidos == null && recibidos == null)
                        {
                            ExportacionXmlPlanificada expCFE = new ExportacionXmlPlanificada { IdEmpresa = idEmpresa, Tipo = TipoExportacionXml.CfeEmitidos, Periodicidad = PeriodicidadExportacionXml.Diario, Habilitada = false };
                            ExportacionXmlPlanificada expCFR = new ExportacionXmlPlanificada { IdEmpresa = idEmpresa, Tipo = TipoExportacionXml.CfeRecibidos, Periodicidad = PeriodicidadExportacionXml.Semanal };
                            ExportacionXmlPlanificada expREP = new ExportacionXmlPlanificada { IdEmpresa = idEmpresa, Tipo = TipoExportacionXml.Reportes, Periodicidad = PeriodicidadExportacionXml.Mensual };
                            exportacionesPlan.Add(expCFE);
                            exportacionesPlan.Add(expCFR);
                            exportacionesPlan.Add(expREP);
                        }
                        else if (exportacionesPlan.Count == 1)
                        {
                            // With exactly one stored entry, the two other types are added, both
                            // Diario. For example, a stored CfeRecibidos entry gives CfeEmitidos
                            // and Reportes, and a stored Reportes entry falls to the else branch
                            // and gives CfeEmitidos and CfeRecibidos.
                            TipoExportacionXml TipoEmi1;
                            TipoExportacionXml TipoEmi2;
                            if (exportacionesPlan.First().Tipo == TipoExportacionXml.CfeEmitidos)
                            {
                                TipoEmi1 = TipoExportacionXml.CfeRecibidos;
                                TipoEmi2 = TipoExportacionXml.Reportes;
                            }
                            else if (exportacionesPlan.First().Tipo == TipoExportacionXml.CfeRecibidos)
                            {
                                TipoEmi1 = TipoExportacionXml.CfeEmitidos;
                                TipoEmi2 = TipoExportacionXml.Reportes;
                            }
                            else
                            {
                                TipoEmi1 = TipoExportacionXml.CfeEmitidos;
                                TipoEmi2 = TipoExportacionXml.CfeRecibidos;
                            }

                            ExportacionXmlPlanificada exp1 = new ExportacionXmlPlanificada { IdEmpresa = idEmpresa, Tipo = TipoEmi1, Periodicidad = PeriodicidadExportacionXml.Diario};
                            ExportacionXmlPlanificada exp2 = new ExportacionXmlPlanificada { IdEmpresa = idEmpresa, Tipo = TipoEmi2, Periodicidad = PeriodicidadExportacionXml.Diario};
                            exportacionesPlan.Add(exp1);
                            exportacionesPlan.Add(exp2);
                        }
                        else if (exportacionesPlan.Count == 2)
                        {
                            // With two stored entries, the third type is chosen from the pair.
                            // Trace: [CfeRecibidos, CfeEmitidos] gives Reportes, [Reportes,
                            // CfeRecibidos] gives CfeEmitidos, and [CfeEmitidos, Reportes] falls
                            // to the outer else and gives CfeRecibidos. Any [0] that is not
                            // CfeRecibidos or Reportes is handled as CfeEmitidos.
                            TipoExportacionXml Tipo1;
                            if (exportacionesPlan[0].Tipo == TipoExportacionXml.CfeRecibidos)
                            {
                                if (exportacionesPlan[1].Tipo == TipoExportacionXml.CfeEmitidos)
                                {
                                    Tipo1 = TipoExportacionXml.Reportes;
                                }
                                else
                                {
                                    Tipo1 = TipoExportacionXml.CfeEmitidos;
                                }
                            }
                            else if (exportacionesPlan[0].Tipo == TipoExportacionXml.Reportes)
                            {
                                if (exportacionesPlan[1].Tipo == TipoExportacionXml.CfeRecibidos)
                                {
                                    Tipo1 = TipoExportacionXml.CfeEmitidos;
                                }
                                else
                                {
                                    Tipo1 = TipoExportacionXml.CfeRecibidos;
                                }
                            }
                            else
                            {
                                if (exportacionesPlan[1].Tipo == TipoExportacionXml.CfeRecibidos)
                                {
                                    Tipo1 = TipoExportacionXml.Reportes;
                                }
                                else
                                {
                                    Tipo1 = TipoExportacionXml.CfeRecibidos;
                                }
                            }
                            ExportacionXmlPlanificada exp3 = new ExportacionXmlPlanificada { IdEmpresa = idEmpresa, Tipo = Tipo1, Periodicidad = PeriodicidadExportacionXml.Diario };
                            exportacionesPlan.Add(exp3);
                        }


                        // The padded list is stored under the company's RutEmpresa and replaces
                        // any empty entry. Lists with three or more stored items are cached
                        // exactly as loaded.
                        VariablesGlobalesExportacionPlan.exportacionesPlanificadas[u.RutEmpresa] = exportacionesPlan;
                    }
                }

            }

            // Each cached entry is projected to a view model. The cached ExportacionXmlPlanificada
            // objects stay in the map for HabilitarExportacion to change.
            return VariablesGlobalesExportacionPlan.exportacionesPlanificadas[u.RutEmpresa].Select(x => new ExportacionCFEPlanificadaVm(x)).ToList();

        }

        /// <summary>
        /// Runs a one-off export for a date range and any mix of the three export types. Nothing is
        /// returned to the caller.
        /// </summary>
        [HttpGet]
        [AuthorizeApi(feature = Features.ExportarCfeXML)]
        [ValidateJsonAntiForgeryToken]
        public void AgregarExportacionPersonalizada(string fechaDesde, string fechaHasta, bool tipoCFEEmitido, bool tipoCFERecibido, bool tipoReportes)
        {
            var session = HttpContext.Current.Session;
            if (session != null)
            {
                Usuario u = (Usuario)session[Constante.SesionUsuario];
                if (u != null)
                {
                    int idEmpresa = (int)HttpContext.Current.Session[Constante.SesionIdEmpresa];
                    DateTime dtDesde;
                    // DateTime.TryParse sets its out value to DateTime.MinValue when the text does
                    // not parse, and that value is what gets passed to Generar.
                    bool succesDesde = DateTime.TryParse(fechaDesde, out dtDesde);

                    DateTime dtHasta;
                    bool succesHasta = DateTime.TryParse(fechaHasta, out dtHasta);
                    ExportacionXml ex = new ExportacionXml();
                    // The branches run from all three flags, through the pairs, down to single
                    // flags. That order matters: a single-flag test placed first would catch a
                    // combined selection. All three are combined with a bitwise OR, pairs use the
                    // named combined members, and when no flag is set no export is generated.
                    if (tipoCFEEmitido && tipoCFERecibido && tipoReportes)
                    {
                        ExportacionXml.Generar(idEmpresa, dtDesde, dtHasta, TipoExportacionXml.CfeEmitidos | TipoExportacionXml.CfeRecibidos | TipoExportacionXml.Reportes);
                    }
                    else if (tipoCFERecibido && tipoCFEEmitido)
                    {

                        ExportacionXml.Generar(idEmpresa, dtDesde, dtHasta, TipoExportacionXml.CfeEmitidosRecibidos);
                    }
                    else if (tipoCFEEmitido && tipoReportes)
                    {
                        ExportacionXml.Generar(idEmpresa, dtDesde, dtHasta, TipoExportacionXml.CfeEmitidosReportes);
                    }
                    else if (tipoCFERecibido && tipoReportes)
                    {
                        ExportacionXml.Generar(idEmpresa, dtDesde, dtHasta, TipoExportacionXml.CfeRecibidosReportes);
                    }
                    else if (tipoCFERecibido)
                    {
                        ExportacionXml.Generar(idEmpresa, dtDesde, dtHasta, TipoExportacionXml.CfeRecibidos);

                    }
                    else if (tipoReportes)
                    {
                        ExportacionXml.Generar(idEmpresa, dtDesde, dtHasta, TipoExportacionXml.Reportes);
                    }
                    else if (tipoCFEEmitido)
                    {
                        ExportacionXml.Generar(idEmpresa, dtDesde, dtHasta, TipoExportacionXml.CfeEmitidos);
                    }
                    
                }
            }
        }
        /// <summary>
        /// Turns one planned export on or off and optionally changes its periodicity. The change is
        /// made in the shared cache and then persisted, and the refreshed cached list is returned.
        /// </summary>
        [HttpGet]
        [AuthorizeApi(feature = Features.ExportarCfeXML)]
        [ValidateJsonAntiForgeryToken]
        public List<ExportacionCFEPlanificadaVm> HabilitarExportacion(int IdExp, String periodo, bool habilitar)
        {
            TipoExportacionXml tipo;
            // IdExp 0 maps to CfeEmitidos and 1 maps to CfeRecibidos. Any other value, negative
            // ones included, maps to Reportes.
            if (IdExp == 0)
            {
                tipo = TipoExportacionXml.CfeEmitidos;
            }
            else if (IdExp == 1)
            {
                tipo = TipoExportacionXml.CfeRecibidos;
            }
            else { tipo = TipoExportacionXml.Reportes; }

            Usuario u = (Usuario)HttpContext.Current.Session[Constante.SesionUsuario];
            Logger.Instance.Log(LogType.Info, string.Format("HabilitarExportacion IdExp: {0}, Periodo: {1}, UsuarioCFE: {2}", IdExp, periodo, u.Login));
            // Find returns the first cached entry of that type, or null. When it returns null
            // nothing is changed, but the current list is still returned.
            ExportacionXmlPlanificada exp = VariablesGlobalesExportacionPlan.exportacionesPlanificadas[u.RutEmpresa].Find(e => e.Tipo == tipo);
            ListaVM<ExportacionCFEPlanificadaVm> datos = new ListaVM<ExportacionCFEPlanificadaVm>();
            if (exp != null)
            {
                exp.Habilitada = habilitar;
                PeriodicidadExportacionXml periodicidadExp;
                // Enum.TryParse matches the periodo text against PeriodicidadExportacionXml, for
                // example "Semanal" gives Semanal. Text that does not match keeps the entry's
                // current periodicity, which is then what Habilitar receives.
                if(Enum.TryParse(periodo, out periodicidadExp))
                {
                    exp.Periodicidad = periodicidadExp;
                }               
                int idEmpresa = (int)HttpContext.Current.Session[Constante.SesionIdEmpresa];
                // The cached object is changed before the storage call, so the list returned below
                // shows the new state. Enabling sends the resolved periodicity, while disabling
                // needs only the type.
                if (habilitar)
                {
                    ExportacionXmlPlanificada.Habilitar(idEmpresa, exp.Tipo, exp.Periodicidad);
                }
                else
                {
                    ExportacionXmlPlanificada.Deshabilitar(idEmpresa, exp.Tipo);
                }
            }

            return VariablesGlobalesExportacionPlan.exportacionesPlanificadas[u.RutEmpresa].Select(x => new ExportacionCFEPlanificadaVm(x)).ToList();

        }

        /// <summary>
        /// Returns the stored export configuration for display. A company with no saved parameter
        /// gets a new configuration with FtpPort set to 21, the standard FTP port.
        /// </summary>
        [HttpPost]
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.ExportarCfeXML)]
        public ConfiguracionExportacionXml getConfiguracionExportacion()
        {
            int idEmpresa = (int)HttpContext.Current.Session[Constante.SesionIdEmpresa];
            Usuario u = (Usuario)HttpContext.Current.Session[Constante.SesionUsuario];
            Logger.Instance.Log(LogType.Info, string.Format("getConfiguracionExportacion IdEmpresa: {0}, UsuarioCFE: {1}", idEmpresa, u.Login));

            ConfiguracionExportacionXml configuracionExportacion = new ConfiguracionExportacionXml();
            ParametroNvDeEmpresa parametro_nv_empresa = ParametroNvDeEmpresa.Get(idEmpresa, "CONFIGURACION_EXPORTACION");
            if (parametro_nv_empresa != null)
            {
                // After deserializing, the real encrypted values are replaced. The zip password
                // becomes the placeholder only when one is stored and stays null otherwise, while
                // the FTP password always becomes the placeholder. guardarConfiguracionExportacion
                // and validarFTPexportacion recognise that placeholder and swap the stored value
                // back in.
                configuracionExportacion = ConfiguracionExportacionXml.Deserialize(parametro_nv_empresa.Valor);
                configuracionExportacion.EncryptedZipPassword = configuracionExportacion.EncryptedZipPassword != null ? Constante.PasswordReplacement : null;
                configuracionExportacion.EncryptedFtpPassword = Constante.PasswordReplacement;
            }
            else
                configuracionExportacion.FtpPort = 21;
            return configuracionExportacion;
        }

        /// <summary>
        /// Saves the configuration after resolving both passwords. It returns "OK" on success, or
        /// Constante.Error if loading, serializing or writing the parameter throws. The encryption
        /// steps run before the try block.
        /// </summary>
        [HttpPost]
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.ExportarCfeXML)]
        public string guardarConfiguracionExportacion(ConfiguracionExportacionXml conf)
        {
            int idEmpresa = (int)HttpContext.Current.Session[Constante.SesionIdEmpresa];
            Usuario u = (Usuario)HttpContext.Current.Session[Constante.SesionUsuario];
            Logger.Instance.Log(LogType.Info, string.Format("guardarConfiguracionExportacion IdEmpresa: {0}, Host: {1}, Puerto: {2}, Carpeta: {3}, User: {4}, ESSFTP:{5}, Destinatarios:{6}, UsuarioCFE: {7}", 
                idEmpresa, conf.FtpHost, conf.FtpPort, conf.FtpFolder, conf.FtpUser,conf.EsSftp,conf.DestinatariosMail, u.Login));

            // FTP password rules: if FTP is enabled and the value is new plain text, it is
            // encrypted here. If FTP is enabled and the value is the placeholder, it is left as is
            // and replaced with the stored encrypted value further down. If FTP is disabled, it is
            // cleared.
            if (conf.EnviarExportacionPorFtp && conf.EncryptedFtpPassword != Constante.PasswordReplacement)
            {
                conf.EncryptedFtpPassword = Password.Encrypt(conf.EncryptedFtpPassword);
            }
            else if (!conf.EnviarExportacionPorFtp)
                conf.EncryptedFtpPassword = null;

            // The zip password follows the same rules but is tied to mail delivery. A null zip
            // password with mail enabled stays null, so no password is stored.
            if (conf.EnviarExportacionPorMail && conf.EncryptedZipPassword != null && conf.EncryptedZipPassword != Constante.PasswordReplacement)
            {
                conf.EncryptedZipPassword = Password.Encrypt(conf.EncryptedZipPassword);
            }
            else if (!conf.EnviarExportacionPorMail)
                conf.EncryptedZipPassword = null;


            try
            {
                ParametroNvDeEmpresa parametro_nv_empresa = ParametroNvDeEmpresa.Get(idEmpresa, "CONFIGURACION_EXPORTACION");
                if (parametro_nv_empresa != null)
                {
                    ConfiguracionExportacionXml confActual = ConfiguracionExportacionXml.Deserialize(parametro_nv_empresa.Valor);
                    // This step runs only when a stored configuration exists. It swaps each
                    // placeholder back to the stored encrypted value, so an unchanged password is
                    // never encrypted twice.
                    if (conf.EnviarExportacionPorFtp && conf.EncryptedFtpPassword == Constante.PasswordReplacement)
                    {
                        conf.EncryptedFtpPassword = confActual.EncryptedFtpPassword;
                    }
                    if (conf.EnviarExportacionPorMail && conf.EncryptedZipPassword != null && conf.EncryptedZipPassword ==  Constante.PasswordReplacement)
                    {
                        conf.EncryptedZipPassword = confActual.EncryptedZipPassword;
                    }
                    // The whole object is serialized and overwrites the previous value. Fields not
                    // sent by the client are therefore saved at their defaults.
                    parametro_nv_empresa.Valor = conf.Serialize();
                    parametro_nv_empresa.Update();
                }
                else
                {
                    // On the first save, a new company parameter named "CONFIGURACION_EXPORTACION"
                    // is inserted.
                    parametro_nv_empresa = new ParametroNvDeEmpresa();
                    parametro_nv_empresa.IdEmpresa = idEmpresa;
                    parametro_nv_empresa.Nombre = "CONFIGURACION_EXPORTACION";
                    parametro_nv_empresa.Valor = conf.Serialize();
                    parametro_nv_empresa.Insert();
                }
                return "OK";
            }
            catch (Exception e)
            {
                string Error = "Error al guardar la configuracion de exportación";
                Logger.Instance.Log(LogType.Error, Error, e);
                return Constante.Error;
            }
        }

        /// <summary>
        /// Tests the FTP settings in conf without saving them. The password is resolved the same
        /// way the save does, and the result of ServiciosUcfe.ValidarFtp is returned. Any exception
        /// is logged and the method returns null.
        /// </summary>
        [HttpPost]
        [ValidateJsonAntiForgeryToken]
        [AuthorizeApi(feature = Features.ExportarCfeXML)]
        public ResultadoPruebaCorreo validarFTPexportacion(ConfiguracionExportacionXml conf)
        {
            int idEmpresa = (int)HttpContext.Current.Session[Constante.SesionIdEmpresa];
            Usuario u = (Usuario)HttpContext.Current.Session[Constante.SesionUsuario];
            Logger.Instance.Log(LogType.Info, string.Format("validarFTPexportacion IdEmpresa: {0}, Host: {1}, Puerto: {2}, Carpeta: {3}, User: {4}, ESSFTP:{5}, UsuarioCFE: {6}",
                idEmpresa, conf.FtpHost, conf.FtpPort, conf.FtpFolder, conf.FtpUser, conf.EsSftp, u.Login));
            try
            {

                ParametroNvDeEmpresa parametro_nv_empresa = ParametroNvDeEmpresa.Get(idEmpresa, "CONFIGURACION_EXPORTACION");
                if (parametro_nv_empresa != null)
                {
                    ConfiguracionExportacionXml confActual = ConfiguracionExportacionXml.Deserialize(parametro_nv_empresa.Valor);
                    // A placeholder with FTP enabled reuses the stored encrypted password. In
                    // every other case, including when no configuration is stored, the supplied
                    // text is encrypted. ValidarFtp therefore always receives an encrypted value.
                    if (conf.EnviarExportacionPorFtp && conf.EncryptedFtpPassword == Constante.PasswordReplacement)
                    {
                        conf.EncryptedFtpPassword = confActual.EncryptedFtpPassword;
                    }
                    else
                        conf.EncryptedFtpPassword = Password.Encrypt(conf.EncryptedFtpPassword);
                }
                else
                    conf.EncryptedFtpPassword = Password.Encrypt(conf.EncryptedFtpPassword);

              
                return ServiciosUcfe.ValidarFtp(conf);
            }
            catch (Exception e)
            {
                string Error = "Validar FTP ya existe cuenta con dichos datos";
                Logger.Instance.Log(LogType.Error, Error, e);
                return null;
            }
        }

        /// <summary>
        /// Returns one page of recent exports for the session's company, filtered by optional type,
        /// date range and state.
        /// </summary>
        [HttpGet]
        [AuthorizeApi(feature = Features.ExportarCfeXML)]
        [ValidateJsonAntiForgeryToken]
        public ListaVM<ExportacionCFERecienteVm> GetExportacionesRecientes(int tam, int page, int? tipo, DateTime? FechaDesde, DateTime? FechaHasta, int? Estado, bool EsUnFiltro)
        {
            ListaVM<ExportacionCFERecienteVm> lRet = new ListaVM<ExportacionCFERecienteVm>();
            ListaVM<ExportacionXml> Exportaciones=new ListaVM<ExportacionXml>();
            var session = HttpContext.Current.Session;
            if (session != null)
            {
                Usuario u = (Usuario)HttpContext.Current.Session[Constante.SesionUsuario];
                if (u != null)
                {
                    ExportacionXmlFilter filter = new ExportacionXmlFilter();
                    filter.FechaExportacionFrom = FechaDesde;
                    filter.FechaExportacionTo = FechaHasta;
                    if (Estado.HasValue)
                        filter.Estado = (EstadoExportacionXml)Estado.Value;
                    int idEmpresa = (int)HttpContext.Current.Session[Constante.SesionIdEmpresa];
                    filter.IdEmpresa = idEmpresa;
                    if (tipo.HasValue)
                        filter.Tipo = (TipoExportacionXml)tipo;

                    int total = 0;
                    // When EsUnFiltro is true, GetWithFilterFirst also returns the total match
                    // count through total. Otherwise GetWithFilterPage fetches the requested page
                    // and total stays 0.
                    if (EsUnFiltro)
                    {
                        Exportaciones.rows = ExportacionXml.GetWithFilterFirst(filter, tam, out total);
                    }
                    else
                    {
                        Exportaciones.rows = ExportacionXml.GetWithFilterPage(filter, tam, page);
                    }


                    // A null result becomes an empty list, so the projection below always has rows
                    // to select from.
                    if (Exportaciones.rows == null)
                    {
                        Exportaciones.rows = new List<ExportacionXml>();
                    }
                    Exportaciones.total = total;
                }
            }
            // Each ExportacionXml row is wrapped in an ExportacionCFERecienteVm, and the total is
            // copied over as it was computed above.
            lRet.rows = Exportaciones.rows.Select(x => new ExportacionCFERecienteVm(x)).ToList();
            lRet.total = Exportaciones.total;
            return lRet;
        }
        #endregion
    }
}
