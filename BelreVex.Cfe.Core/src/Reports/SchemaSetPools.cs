/*
 * Lazily builds, under one lock, a single CustomThreadPool and eight lists of
 * XmlSchemaSetPoolItem, one list per schema combination. Each list gets as many schema sets as the
 * configured maximum thread count. Each list is paired with a like-named public lock object. The
 * first read of ThreadPool loads every schema file, and later reads return the cached pool.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using Trx.Logging;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.CustomThreadPool;
using BelreVex.Cfe.Core;
using BelreVex.Cfe.Core.XmlSchemaSetThreadPool;

namespace Reports
{
    internal static class SchemaSetPools
    {
        #region Private data members...

        /// <summary>
        /// Null until ThreadPool is first read; it is assigned only inside ThreadPoolLock.
        /// </summary>
        private static CustomThreadPool threadPool = null;

        /// <summary>
        /// Value in milliseconds: 300000 ms is five minutes.
        /// </summary>
        public static int defaultTimeoutMs = 300000;

        /// <summary>
        /// The list references are readonly, but their contents are filled only by the ThreadPool
        /// getter, so all eight lists are empty until it first runs.
        /// </summary>
        public static readonly List<XmlSchemaSetPoolItem> PrimarySchemaSetItems = new List<XmlSchemaSetPoolItem>();
        public static readonly List<XmlSchemaSetPoolItem> SecondarySchemaSetItems = new List<XmlSchemaSetPoolItem>();
        public static readonly List<XmlSchemaSetPoolItem> TertiarySchemaSetItems = new List<XmlSchemaSetPoolItem>();
        public static readonly List<XmlSchemaSetPoolItem> QuaternarySchemaSetItems = new List<XmlSchemaSetPoolItem>();
        public static readonly List<XmlSchemaSetPoolItem> QuinarySchemaSetItems = new List<XmlSchemaSetPoolItem>();
        public static readonly List<XmlSchemaSetPoolItem> SenarySchemaSetItems = new List<XmlSchemaSetPoolItem>();
        public static readonly List<XmlSchemaSetPoolItem> SeptenarySchemaSetItems = new List<XmlSchemaSetPoolItem>();
        public static readonly List<XmlSchemaSetPoolItem> OctonarySchemaSetItems = new List<XmlSchemaSetPoolItem>();

        /// <summary>
        /// One lock per list, matched by name, plus ThreadPoolLock, which guards the lazy creation
        /// below.
        /// </summary>
        public static readonly object PrimaryLock = new object();
        public static readonly object SecondaryLock = new object();
        public static readonly object TertiaryLock = new object();
        public static readonly object QuaternaryLock = new object();
        public static readonly object QuinaryLock = new object();
        public static readonly object SenaryLock = new object();
        public static readonly object SeptenaryLock = new object();
        public static readonly object OctonaryLock = new object();
        public static readonly object ThreadPoolLock = new object();

        #endregion

        #region Public methods and properties

        #region Singleton

        public static CustomThreadPool ThreadPool
        {
            get
            {
                // The lock is taken on every read, so concurrent first reads cannot create the
                // pool or fill the lists twice.
                lock (ThreadPoolLock)
                {
                    if (threadPool == null)
                    {
                        // Thread bounds are read from settings only here, so later setting changes
                        // are not seen. If loading any schema below throws, threadPool is already
                        // assigned, and later reads return it with the lists only partly filled.
                        threadPool =
                            new CustomThreadPool(Resources.XmlSchemaSetThreadManager, LogManager.GetLogger("Core")) {
                                MinThreads = UcfeInfo.Settings.MinThreadsXmlSchemaSet,
                                MaxThreads = UcfeInfo.Settings.MaxThreadsXmlSchemaSet
                            };

                        // Each pass adds exactly one item to each of the eight lists. With
                        // MaxThreadsXmlSchemaSet = 4, every list ends with 4 items; with 0 or
                        // less, the pool is created but every list stays empty.
                        for (var i = 0; i < UcfeInfo.Settings.MaxThreadsXmlSchemaSet; i++)
                        {
                            var schemaSet = new XmlSchemaSet();
                            // The primary set combines its main schema with both signature
                            // schemas. The signature schemas are read through an XmlReader with
                            // DtdProcessing.Parse, because the default settings would throw on a
                            // DTD in those files.
                            schemaSet.Add(null, UcfeInfo.GetSchemaFullPath(Resources.TrxUcfe1_0XmlSchemaPath));
                            var readerSettings = new XmlReaderSettings {DtdProcessing = DtdProcessing.Parse};
                            // Add reads the schema from the reader at once, so the reader can be
                            // disposed right after.
                            using (var reader = XmlReader.Create(UcfeInfo.GetSchemaFullPath(Resources.TrxDSigCoreXmlPath), readerSettings)) {
                                schemaSet.Add(null, reader);
                            }
                            using (var reader = XmlReader.Create(UcfeInfo.GetSchemaFullPath(Resources.TrxDSigXmlPath), readerSettings)) {
                                schemaSet.Add(null, reader);
                            }

                            PrimarySchemaSetItems.Add(new XmlSchemaSetPoolItem { xmlSchemaSet = schemaSet, utilizado = false });

                            // The secondary through senary sets each pair one main schema with
                            // only the core signature schema.
                            var schemaSet1 = new XmlSchemaSet();
                            schemaSet1.Add(null, UcfeInfo.GetSchemaFullPath(Resources.TrxCylarix1_0XmlSchemaPath));
                            readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse };
                            using (var reader = XmlReader.Create(UcfeInfo.GetSchemaFullPath(Resources.TrxDSigCoreXmlPath), readerSettings)) {
                                schemaSet1.Add(null, reader);
                            }
                            SecondarySchemaSetItems.Add(new XmlSchemaSetPoolItem { xmlSchemaSet = schemaSet1, utilizado = false });

                            var schemaSet2 = new XmlSchemaSet();
                            schemaSet2.Add(null, UcfeInfo.GetSchemaFullPath(Resources.TrxUcfe3_4XmlSchemaPath));
                            readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse };
                            using (var reader = XmlReader.Create(UcfeInfo.GetSchemaFullPath(Resources.TrxDSigCoreXmlPath), readerSettings)) {
                                schemaSet2.Add(null, reader);
                            }
                            TertiarySchemaSetItems.Add(new XmlSchemaSetPoolItem { xmlSchemaSet = schemaSet2, utilizado = false });

                            var schemaSet3 = new XmlSchemaSet();
                            schemaSet3.Add(null, UcfeInfo.GetSchemaFullPath(Resources.TrxCylarix3_4XmlSchemaPath));
                            readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse };
                            using (var reader = XmlReader.Create(UcfeInfo.GetSchemaFullPath(Resources.TrxDSigCoreXmlPath), readerSettings)) {
                                schemaSet3.Add(null, reader);
                            }
                            QuaternarySchemaSetItems.Add(new XmlSchemaSetPoolItem { xmlSchemaSet = schemaSet3, utilizado = false });

                            var schemaSet4 = new XmlSchemaSet();
                            schemaSet4.Add(null, UcfeInfo.GetSchemaFullPath(Resources.TrxDgiSoboge1_6XmlSchemaPath));
                            readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse };
                            using (var reader = XmlReader.Create(UcfeInfo.GetSchemaFullPath(Resources.TrxDSigCoreXmlPath), readerSettings)) {
                                schemaSet4.Add(null, reader);
                            }
                            QuinarySchemaSetItems.Add(new XmlSchemaSetPoolItem { xmlSchemaSet = schemaSet4, utilizado = false });

                            var schemaSetSenary = new XmlSchemaSet();
                            schemaSetSenary.Add(null, UcfeInfo.GetSchemaFullPath(Resources.SenaryXmlSchemaPath));
                            readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse };
                            using (var reader = XmlReader.Create(UcfeInfo.GetSchemaFullPath(Resources.TrxDSigCoreXmlPath), readerSettings)) {
                                schemaSetSenary.Add(null, reader);
                            }
                            SenarySchemaSetItems.Add(new XmlSchemaSetPoolItem { xmlSchemaSet = schemaSetSenary, utilizado = false });

                            // schemaSet5 goes into OctonarySchemaSetItems and, like the primary
                            // set, gets both signature schemas.
                            var schemaSet5 = new XmlSchemaSet();
                            schemaSet5.Add(null, UcfeInfo.GetSchemaFullPath(Resources.TrxDgiRes_AceptacionEntXmlSchemaPath));
                            readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse };
                            using (var reader = XmlReader.Create(UcfeInfo.GetSchemaFullPath(Resources.TrxDSigCoreXmlPath), readerSettings)) {
                                schemaSet5.Add(null, reader);
                            }
                            using (var reader = XmlReader.Create(UcfeInfo.GetSchemaFullPath(Resources.TrxDSigXmlPath), readerSettings)) {
                                schemaSet5.Add(null, reader);
                            }
                            OctonarySchemaSetItems.Add(new XmlSchemaSetPoolItem { xmlSchemaSet = schemaSet5, utilizado = false });

                            // Logged once per pass, while the lock is still held.
                            LogManager.GetLogger("Core").Debug("Threads: ");

                            // The septenary set holds only its main schema, with no signature
                            // schema.
                            var schemaSet6 = new XmlSchemaSet();
                            schemaSet6.Add(null, UcfeInfo.GetSchemaFullPath(Resources.TrxDgiSobreXmlSchemaPath));
                            SeptenarySchemaSetItems.Add(new XmlSchemaSetPoolItem { xmlSchemaSet = schemaSet6, utilizado = false });
                        }
                    }

                    // Returned inside the lock, so other threads that were waiting get the pool
                    // only after the creating thread has finished filling the lists.
                    return threadPool;
                }
            }
        }
        #endregion

        #endregion
    }
}
