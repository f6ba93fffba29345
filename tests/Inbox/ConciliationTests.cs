/*
 * Runs the ERP-to-UCFE reconciliation end to end against files in a fresh temporary folder. The
 * constructor creates the erp, ucfe, ok, error and results folders and writes an app.config whose
 * appSettings point at them and map each field to its column. Each run creates an application
 * domain with that file as its configuration, builds a Runner inside it, and unloads the domain
 * afterwards. Runner installs a services factory over EntityServicesStandIn, which answers the
 * company lookup, the issued-CFE count and the mail insert, then calls Conciliation.BeginProc. The
 * tests inspect the CSV, HTML and moved files, and Dispose deletes the whole folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using Cylarix.UcfeConciliacion;
using Xunit;

namespace UcfeSuite.Tests.Inbox
{
    public class ConciliationTests : IDisposable
    {
        private const string Rut = "219999990019";
        /// <summary>
        /// The trailing slash is needed because every path below is built by plain concatenation,
        /// so "erp/" and "app.config" land inside this folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "inbox-conc-" + Guid.NewGuid().ToString("N")) + "/";

        public ConciliationTests()
        {
            foreach (var folder in new[] { "erp", "ucfe", "ok", "error", "results" })
                Directory.CreateDirectory(dir + folder);
            // Besides the folders, it sets MensajeError and MensajeErrorCsv to "1" and an amount
            // tolerance of 0.01, which the amount test relies on.
            var settings = new Dictionary<string, string>
            {
                { "Cfe.ErpFolder", dir + "erp/" }, { "Cfe.UcfeFolder", dir + "ucfe/" }, { "Cfe.ResultsOkFolder", dir + "ok/" },
                { "Cfe.ErrorFolder", dir + "error/" }, { "Cfe.ResultsFolder", dir + "results/" }, { "Cfe.ReportHeading", "ERP" },
                { "MensajeError", "1" }, { "MensajeErrorCsv", "1" }, { "ToleranciaMonto", "0.01" },
            };
            // Column of each field in the ERP lines: the same layout as the UCFE export.
            string[] columns = { "Emisor", "RucEmisor", "Tipo_CFE", "Serie", "Numero", "Anulado", "Fecha_Firma", "Tipo_Moneda", "Monto_No_Gravado", "Monto_Exportacion",
                "", "", "Monto_Neto_Iva_Tasa_Minima", "Monto_Neto_Iva_Tasa_Basica", "Monto_Neto_Iva_Otra_Tasa", "IVA_Tasa_Minima", "IVA_Tasa_Basica", "IVA_Otra_Tasa", "Monto_Total", "Monto_Total_Retenido" };
            // Empty entries are skipped but still take an index, so later fields keep their
            // position. For example, Monto_Neto_Iva_Tasa_Basica gets 13 and Monto_Total gets 18,
            // matching where Line puts the net amount and the total.
            for (int i = 0; i < columns.Length; i++)
                if (columns[i] != "")
                    settings[columns[i]] = i.ToString();
            // Values are XML-escaped so every setting stays a valid attribute. This file becomes
            // the ConfigurationFile of each run's domain.
            File.WriteAllText(dir + "app.config", "<?xml version=\"1.0\"?><configuration><appSettings>"
                + string.Concat(settings.Select(s => "<add key=\"" + s.Key + "\" value=\"" + SecurityElement.Escape(s.Value) + "\" />")) + "</appSettings></configuration>");
        }

        public void Dispose()
        {
            // The recursive delete also removes the results, ok and error files a run left behind.
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ErpFileIsReconciledWithUcfeIntoTheCsv()
        {
            // As ConciliacionTask calls it: a request file name and a filter. The ERP lines have
            // A-5, which UCFE has too, and A-6, which UCFE is missing.
            File.WriteAllText(dir + "erp/lote.csv.txt", Line("A", "5", "20240115") + "\n" + Line("A", "6", "20240115") + "\n");
            // The UCFE export holds only A-5, written with a date and time where the ERP line has
            // a compact date.
            File.WriteAllText(dir + "ucfe/ucfe.txt", Line("A", "5", "2024-01-15 10:30:00") + "\n");

            // A run that finds a CFE missing from UCFE is expected to return false.
            Assert.False(Run("lote.csv"));
            // The results file is named by the RUT and the request name, without ".txt". Blank
            // lines are dropped before counting.
            string[] csv = File.ReadAllLines(dir + "results/" + Rut + "_lote.csv").Where(l => l.Length > 0).ToArray();
            // The header plus one row: A-5 matched, so only A-6 is reported.
            Assert.Equal(2, csv.Length);
            Assert.StartsWith("RucEmisor|Comprobante|Sucursal|", csv[0]);
            // The row begins with the RUT, the CFE type, the series and the number, separated by
            // semicolons.
            Assert.StartsWith(Rut + ";101;A;6;", csv[1]);
            Assert.EndsWith(";FIN", csv[1]);
            // After the run, the processed ERP file appears in the ok folder under the RUT prefix.
            Assert.True(File.Exists(dir + "ok/" + Rut + "_lote.csv.txt"));
        }

        [Fact]
        public void TheTaskSetsItsMissingSettingsWithoutStoppingItsRun()
        {
            // The first step of ConciliacionTask.Work; the constructor is skipped, as it reads
            // hidden defaults.
            var task = (BelreVex.Cfe.Core.ConciliacionTask)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(BelreVex.Cfe.Core.ConciliacionTask));
            // ErpFolder is the one field set on the uninitialized object; the test passes if
            // UpdateConfig throws nothing.
            task.ErpFolder = dir + "erp/";
            // An exception inside UpdateConfig comes back wrapped in TargetInvocationException and
            // fails the test.
            typeof(BelreVex.Cfe.Core.ConciliacionTask).GetMethod("UpdateConfig", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(task, null);
        }

        [Fact]
        public void AnAmountDifferenceAboveTheToleranceIsReportedWhateverTheCulture()
        {
            // The ERP total is 122.50 against UCFE's 122.00. The 0.50 difference exceeds the 0.01
            // tolerance.
            File.WriteAllText(dir + "erp/monto.csv.txt", Line("A", "5", "20240115", "122.50") + "\n");
            File.WriteAllText(dir + "ucfe/ucfe.txt", Line("A", "5", "2024-01-15 10:30:00") + "\n");

            Assert.False(Run("monto.csv"));
            // The UCFE value comes first and the ERP value second. Both print with a comma even
            // though Runner sets the invariant culture.
            Assert.Contains(";Datos que no concuerdan para el campo: Monto Total;122,00;122,50;FIN", File.ReadAllText(dir + "results/" + Rut + "_monto.csv"));
        }

        [Fact]
        public void MalformedErpLineIsReported()
        {
            // A line with only two fields, so reading any later column throws.
            File.WriteAllText(dir + "erp/mal.csv.txt", "sin|campos\n");
            File.WriteAllText(dir + "ucfe/ucfe.txt", Line("A", "5", "2024-01-15 10:30:00") + "\n");

            // The exception escapes BeginProc, yet the ERP file is still found in the error folder
            // under the RUT prefix.
            Assert.Throws<IndexOutOfRangeException>(() => Run("mal.csv"));
            Assert.True(File.Exists(dir + "error/" + Rut + "_mal.csv.txt"));
        }

        [Fact]
        public void ADayWithIssuedCfeAndNoFileIsReportedAndMailed()
        {
            // A run over a period, without a filter: the ERP file covers the 15th and matches
            // UCFE; the 16th has issued CFE but no file.
            File.WriteAllText(dir + "erp/lote.txt", Line("A", "5", "20240115") + "\n");
            File.WriteAllText(dir + "ucfe/ucfe.txt", Line("A", "5", "2024-01-15 10:30:00") + "\n");

            string asunto = null;
            // Asunto is read inside the lambda, before the finally in Run unloads the domain that
            // holds the Runner.
            Assert.False(Run(runner => { bool resultado = runner.RunPeriod("lote", "20240115|20240116"); asunto = runner.Asunto; return resultado; }));
            // EntityServicesStandIn records the subject when the run inserts its notification
            // mail.
            Assert.EndsWith(": con diferencias", asunto);
            // The HTML report lists the day for which the proxy returned a count of 1 and no ERP
            // file exists.
            Assert.Contains("Días con CFE emitidos y sin archivo:", File.ReadAllText(dir + "results/" + Rut + "_lote.html"));
            Assert.True(File.Exists(dir + "results/" + Rut + "_lote.csv"));
        }

        /// <summary>
        /// Builds a line in the layout the constructor maps: the RUT twice, type 101, series,
        /// number, Anulado "N", date and UYU. The amounts are net 100.00 at the basic rate, VAT
        /// 22.00, and the given total, which defaults to 122.00.
        /// </summary>
        private static string Line(string serie, string numero, string fecha, string total = "122.00")
        {
            return string.Join("|", new[] { Rut, Rut, "101", serie, numero, "N", fecha, "UYU", "0", "0", "0", "0", "0", "100.00", "0", "0", "22.00", "0", total, "0", "0" });
        }

        /// <summary>
        /// Runs the reconciliation in its own application domain, whose configuration file holds
        /// the settings above (Mono does not reload appSettings once read).
        /// </summary>
        private bool Run(string archivo)
        {
            return Run(runner => runner.Run(archivo));
        }

        private bool Run(Func<Runner, bool> run)
        {
            // ApplicationBase lets the new domain load the test assembly that holds Runner;
            // ConfigurationFile gives it the written app.config.
            var domain = AppDomain.CreateDomain("conciliacion", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = dir + "app.config" });
            try
            {
                // Runner is a MarshalByRefObject, so this returns a proxy and every call on it
                // runs inside the new domain.
                return run((Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName));
            }
            finally
            {
                // Unloading in finally drops the domain's settings and static factory even when
                // the run throws.
                AppDomain.Unload(domain);
            }
        }

        private class Runner : MarshalByRefObject
        {
            public bool Run(string archivo)
            {
                // As under LANG=C.UTF-8 (the thread's culture is put back at the end).
                var cultura = System.Threading.Thread.CurrentThread.CurrentCulture;
                // Amount parsing and formatting during the run then use the invariant culture.
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                try
                {
                    // This factory lives in the new domain's statics, so each run starts without
                    // one left from an earlier test.
                    ServicesFactoryProvider.Factory = new FactoryStandIn((IEntityServices)new EntityServicesStandIn().GetTransparentProxy());
                    // IdEmpresa 7 is the Id that EntityServicesStandIn gives the company, and the
                    // filter covers a single day.
                    var filter = new CfeEmitidoFilterBySignDate { IdEmpresa = 7, FechaFirmaFrom = new DateTime(2024, 1, 15), FechaFirmaTo = new DateTime(2024, 1, 15) };
                    return new Conciliation().BeginProc(Parametros(), global::Trx.Logging.LogManager.GetLogger(typeof(ConciliationTests)), archivo, null, filter);
                }
                finally { System.Threading.Thread.CurrentThread.CurrentCulture = cultura; }
            }

            /// <summary>The request's parameters: the company, issued CFE, and the UCFE export file.</summary>
            private static Dictionary<string, string> Parametros()
            {
                // "empresa" is the RUT passed to GetEmpresaByRut, and "ucfe" names the export file
                // in the ucfe folder.
                return new Dictionary<string, string>
                {
                    { "empresa", Rut }, { "recibidos", "false" }, { "aceptadosDGI", "false" },
                    { "sleep", "false" }, { "licencias", "false" }, { "ucfe", "ucfe.txt" },
                };
            }

            /// <summary>Subject of the mail the run queued, if any.</summary>
            public string Asunto { get; private set; }

            /// <summary>
            /// As a request over a period runs it: no filter, so the portal's services factory,
            /// here holding the stand-in entity services.
            /// </summary>
            public bool RunPeriod(string archivo, string periodo)
            {
                // The run sets a request context, so Mono reads the settings as a web host does:
                // from the web.config of the application's folder.
                var carpeta = Path.GetDirectoryName(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
                // Overwriting lets repeated runs in one temporary folder replace the file.
                File.Copy(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, Path.Combine(carpeta, "web.config"), true);
                // These three domain data entries make Mono treat the domain as a hosted web
                // application rooted at that folder, so it reads the copied web.config.
                AppDomain.CurrentDomain.SetData(".appPath", carpeta + "/");
                AppDomain.CurrentDomain.SetData(".appVPath", "/");
                AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
                var entityServices = new EntityServicesStandIn();
                var factory = new BelreVex.Cfe.Common.Services.Wcf.WebWcfServicesFactory();
                // The proxy is put into the factory's private client cache under "@Default@"; the
                // test relies on the factory taking its entity services from there.
                var clients = (Dictionary<string, IEntityServices>)typeof(BelreVex.Cfe.Common.Services.Wcf.WebWcfServicesFactory)
                    .GetField("_cacheManagersIEntityServices", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(factory);
                clients.Add("@Default@", (IEntityServices)entityServices.GetTransparentProxy());
                ServicesFactoryProvider.Factory = factory;
                var parms = Parametros();
                // The period is the first and last day, joined by a pipe.
                parms["periodo"] = periodo;
                try
                {
                    // Unlike Run, no filter is passed, so the period comes from the "periodo"
                    // parameter.
                    return new Conciliation().BeginProc(parms, global::Trx.Logging.LogManager.GetLogger(typeof(ConciliationTests)), archivo);
                }
                finally { Asunto = entityServices.Asunto; }
            }
        }

        /// <summary>The UCFE entity services the reconciliation reaches: the company, the issued CFE of a day, the mail queue.</summary>
        private class EntityServicesStandIn : RealProxy
        {
            /// <summary>
            /// Set by InsertNotificacionMail to the subject of the mail passed in.
            /// </summary>
            public string Asunto;

            /// <summary>
            /// The transparent proxy of this object implements IEntityServices, and every call on
            /// it arrives in Invoke as a message.
            /// </summary>
            public EntityServicesStandIn() : base(typeof(IEntityServices))
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // The company gets Id 7 and the RUT it was asked for.
                if (call.MethodName == "GetEmpresaByRut")
                    return new ReturnMessage(new Empresa { Id = 7, Rut = (string)call.Args[0], NombreFantasia = "Prueba" }, call.Args, call.ArgCount, call.LogicalCallContext, call);
                if (call.MethodName == "GetCfeEmitidoWithFilterBySignDateFirst")
                {
                    // CFE were issued on the 16th only.
                    var args = call.Args;
                    // args[2] is the out count: 1 when the filter starts on the period's second
                    // day and 0 otherwise. The list returned is always empty, so only the count
                    // says a day has CFE.
                    args[2] = ((CfeEmitidoFilterBySignDate)args[0]).FechaFirmaFrom == new DateTime(2024, 1, 16) ? 1 : 0;
                    // The changed args array is passed back so the out value reaches the caller.
                    return new ReturnMessage(new List<CfeEmitido>(), args, args.Length, call.LogicalCallContext, call);
                }
                if (call.MethodName == "InsertNotificacionMail")
                {
                    Asunto = ((NotificacionMail)call.Args[0]).Subject;
                    return new ReturnMessage(1, call.Args, call.ArgCount, call.LogicalCallContext, call);
                }
                // Any call not listed here fails the run.
                throw new NotSupportedException(call.MethodName);
            }
        }

        /// <summary>
        /// Only GetEntityServices returns anything; the other four getters throw
        /// NotSupportedException.
        /// </summary>
        private class FactoryStandIn : IServicesFactory
        {
            private readonly IEntityServices entityServices;

            public FactoryStandIn(IEntityServices entityServices)
            {
                this.entityServices = entityServices;
            }

            public IEntityServices GetEntityServices() => entityServices;
            public IXmlServices GetXmlServices() => throw new NotSupportedException();
            public ISecurityServices GetSecurityServices() => throw new NotSupportedException();
            public IMonitorServices GetMonitorServices() => throw new NotSupportedException();
            public ISystemServices GetSystemServices() => throw new NotSupportedException();
        }
    }
}
