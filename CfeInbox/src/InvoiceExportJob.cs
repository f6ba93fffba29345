/*
 * Runs a background maintenance pass every hour over invoice storage. Start creates a timer whose
 * Elapsed handler pauses the timer and purges old prints, work PDFs and dated storage PDFs, at
 * most once every twelve hours, using a purge date kept in the database. It then archives pending
 * invoices into zip files and deletes from the database those that were saved. The timer is
 * re-enabled after each pass, so the next hour counts from the end of a pass. Repeated Start or
 * Stop calls do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Trx.Logging;

namespace CfeInbox
{
    class InvoiceExportJob
    {
        System.Timers.Timer timer;
        /// <summary>
        /// The period in milliseconds is 1000 × 60 × 60 = 3,600,000, so the first pass runs one
        /// hour after Start, not at once.
        /// </summary>
        const double TimerInterval = 1000*60*60; // 1h
        const double PurgeIntervalHours = 12;  // 12h
        bool started;
        Trx.Logging.ILogger logger;
        readonly DatabaseHelper database;
        /// <summary>
        /// workPdfMinutes and oldPrintsDays go straight to the database purge calls, while
        /// DeleteOldStoragePdfs counts storagePdfAge in weeks.
        /// </summary>
        int workPdfMinutes, storagePdfAge, oldPrintsDays;
        string connectionString, storagePath;
        public InvoiceExportJob(ILogger logger, int workPdfMinutes, int storagePdfAge, int oldPrintsDays, string storagePath, string connectionString)
        {
            database = new DatabaseHelper();
            this.workPdfMinutes = workPdfMinutes;
            this.storagePdfAge = storagePdfAge;
            this.oldPrintsDays = oldPrintsDays;
            this.connectionString = connectionString;
            this.storagePath = storagePath;
            this.logger = logger;
        }
        public void Start()
        {
            // The started flag makes a second Start create no second timer or Elapsed
            // subscription.
            if (started) return;
            started = true;
            timer = new System.Timers.Timer(TimerInterval);
            timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimerElapsed);
            timer.Start();
        }

        public void Stop()
        {
            if (!started) return;
            started = false;
            timer.Enabled = false;
            timer.Stop();
            timer = null;
        }

        void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                try
                {
                    // Pausing the timer first keeps it from firing during this pass; the outer
                    // finally turns it back on even when the pass throws.
                    timer.Enabled = false;
                    logger.Info("Inicio depurador");
                    DateTime? lastPurge = database.GetLastPurgeDate(connectionString);
                    DateTime now = System.DateTime.Now;
                    // A purge runs when no date was ever saved, or when the last purge plus 12
                    // hours is before now. A purge saved 13 hours ago triggers one; one saved 11
                    // hours ago does not.
                    if (!lastPurge.HasValue || lastPurge.Value.AddHours(PurgeIntervalHours) < now)
                    {
                        logger.Info(string.Format("Realizo borrado de impresiones viejas de más de {0} días", oldPrintsDays));
                        database.DeleteOldPrints(connectionString, oldPrintsDays);
                        logger.Info(string.Format("Realizo borrado de pdfs en work con más de {0} minutos de antigüedad", workPdfMinutes));
                        database.DeleteWorkPdfs(connectionString, workPdfMinutes);
                        logger.Info(string.Format("Realizo borrado de pdfs en storage con más de {0} días de antigüedad", storagePdfAge));
                        DeleteOldStoragePdfs();
                        logger.Info("Guardo la hora de último borrado");
                        // The now captured before purging is what gets saved, so the next 12-hour
                        // window starts from the beginning of this pass.
                        database.SaveLastPurgeDate(connectionString, now);
                    }
                    logger.Info("Busco ids con cfes a guardar en zip");
                    List<PendingInvoice> pendingInvoices = database.GetPendingInvoices(connectionString);
                    // A null list skips archiving entirely, and an empty list just yields no ids.
                    if (pendingInvoices != null)
                    {
                        string ids = "";
                        foreach (PendingInvoice invoice in pendingInvoices)
                        {
                            string cfeWithAddendum = Cylarix.LibUcfe.Utils.CrearCfeAdenda(invoice.Xml, invoice.Adenda);
                            // The entry name joins the type number, the trimmed series and the
                            // number, such as 101_A_42.xml. It is passed with the creation date,
                            // branch and terminal codes and storagePath.
                            bool saved = Cylarix.LibUcfe.Utils.GuardarArchivoEnZip(invoice.FechaAlta, string.Format("{0}_{1}_{2}.xml", (int)invoice.TipoCfe, invoice.Serie.Trim(), invoice.Numero), cfeWithAddendum, storagePath, invoice.CodigoSucursal, invoice.CodigoTerminal, logger);
                            if (saved)
                            {
                                // Only invoices whose zip write returned true are added to the
                                // delete list, each followed by a comma, and have their
                                // certificate stored. Failed ones are left out of the list.
                                ids = string.Concat(ids, invoice.Id, ",");
                                Cylarix.LibUcfe.Utils.GuardarCertificadoEnZip(invoice.FechaAlta, invoice.Certificado, storagePath, invoice.CodigoSucursal, invoice.CodigoTerminal, logger);
                            }
                        }
                        // Dropping the final comma turns "12,15," into "12,15", the form passed to
                        // the delete call.
                        if (ids != "")
                        {
                            //me quedan las comas, las saco
                            ids = ids.Substring(0, ids.Length - 1);
                            logger.Info("Ids a borrar lista para llamar a prc");
                            database.DeleteArchivedInvoices(connectionString, ids);
                        }
                    }
                    logger.Info("Fin depurador");
                }
                catch (Exception ex)
                {
                    // Any exception is logged and ends the pass; nothing here undoes purges or zip
                    // writes already done.
                    logger.Error(string.Format("Error lanzando depurador: {0}", ex.Message), ex);
                }
            }
            finally
            {
                timer.Enabled = true;
            }
        }

        void DeleteOldStoragePdfs()
        {
            // Only .pdf files directly inside storagePath are examined, not those in subfolders.
            string[] files = System.IO.Directory.GetFiles(storagePath, "*.pdf");//sólo a los pdf
            DateTime now = System.DateTime.Now;
            foreach (string file in files)
            {
                DateTime fileDate;
                string fileName = System.IO.Path.GetFileName(file);
                // Files whose name does not begin with an eight-character yyyyMMdd date are never
                // deleted.
                if (fileName.Length >= 8 && DateTime.TryParseExact(fileName.Substring(0, 8), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out fileDate))
                {
                    // With storagePdfAge 2, a file dated 15 days ago is deleted and one dated 13
                    // days ago is kept.
                    if (fileDate.AddDays(7 * storagePdfAge) < now)
                    {
                        System.IO.File.Delete(file);
                    }
                }
            }
        }

        #region internal types
        /// <summary>
        /// Holds one invoice waiting to be archived: its CFE XML, addendum and certificate, plus
        /// the fields used to name and place its zip entry.
        /// </summary>
        public class PendingInvoice
        {
            public long Id { get; set; }
            public Cylarix.LibUcfe.Entities.TipoCfe TipoCfe { get; set; }
            public string Serie { get; set; }
            public int Numero { get; set; }
            public DateTime FechaAlta { get; set; }
            public string Xml { get; set; }
            public string Adenda { get; set; }
            public string Certificado { get; set; }
            public string CodigoSucursal { get; set; }
            public string CodigoTerminal { get; set; }
        }
        #endregion
    }
}
