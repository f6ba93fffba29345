/*
 * Declares the single data-access contract used across the program. It covers connection settings,
 * database setup and upgrade, and the reads, writes, batched deletes, paged listings and exports
 * for companies, branches, tills, CAE ranges, issued and received CFE and their envelopes, daily
 * reports, users, notifications, customer and supplier accounts, products, recurring billing and
 * archiving. Almost every member takes a descriptor obtained beforehand from a
 * GetTransactionDescriptor overload, so a caller can group several reads and writes. The setup
 * members take a connection string or a UcfeDatabase instead, and the upgrade steps take a logger
 * and a background-process record. Listings are split into ...First and ...Page calls, and exports
 * either fill a DataTable or stream to a TextWriter the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Dashboard;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Entities.MercadoLibre;
using BelreVex.Cfe.Common.Entities.Sumpays;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.FacturacionRecurrente;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;
using Trx.Logging;

namespace BelreVex.Cfe.Dal
{
    /// <summary>
    /// Data-access contract: nearly every member takes an ITransactionDescriptor as its first
    /// argument, so several calls can share one transaction. Get one from GetTransactionDescriptor
    /// before calling the rest.
    /// </summary>
    public interface IDalServices
    {
        /// <summary>
        /// Settable logger for this data layer. The upgrade steps and CargarDatosRetencionResguardo
        /// also take their own ILogger argument, so a caller can send their output somewhere other
        /// than this property.
        /// </summary>
        ILogger Logger { set; get; }
        /// <summary>
        /// Read-write connection string. The utility members such as CanConnect,
        /// GetExistingDatabases and GetDatabaseVersion take an explicit connectionString argument,
        /// so they can probe a database other than the one configured here.
        /// </summary>
        string ConnectionString { set; get; }
        /// <summary>
        /// The timeout is an int. Its unit and its effect on each query depend on the
        /// implementation.
        /// </summary>
        int QueryTimeout { set; get; }

        #region TRANSACTION

        /// <summary>
        /// This overload takes no arguments. Use the other overloads to choose whether a
        /// transaction is created, to target another connection string, or to set an isolation
        /// level.
        /// </summary>
        ITransactionDescriptor GetTransactionDescriptor();
        /// <summary>
        /// When createTransaction is false, the descriptor still carries the connection. Whether
        /// the calls that use it are grouped atomically is then not stated by this signature.
        /// </summary>
        ITransactionDescriptor GetTransactionDescriptor(bool createTransaction);
        /// <summary>
        /// The connectionString argument lets a descriptor target a database other than the one in
        /// ConnectionString, for example during setup or upgrade.
        /// </summary>
        ITransactionDescriptor GetTransactionDescriptor(bool createTransaction, string connectionString);
        /// <summary>
        /// Takes a System.Data.IsolationLevel, so the caller picks the locking behaviour for this
        /// unit of work.
        /// </summary>
        ITransactionDescriptor GetTransactionDescriptor(IsolationLevel transactionIsolationLevel);

        #endregion


        #region NOTIFICACION MAIL

        /// <summary>
        /// Takes a single cutoff date and returns an int the cleanup caller can log or test. The
        /// same mail notifications are read and written through the members of the second
        /// NOTIFICACION MAIL region further down.
        /// </summary>
        int DeleteNotificacionMailViejas(ITransactionDescriptor td, DateTime fechaDesde);

        #endregion


        #region UTILITY

        /// <summary>
        /// Takes the connection string to test, not a descriptor, so it can run before any database
        /// is chosen. The bool result lets a setup screen branch on whether the server is
        /// reachable.
        /// </summary>
        bool CanConnect(string connectionString);
        /// <summary>
        /// Returns a Windows Forms Form, so this contract depends on the WinForms assembly. The
        /// ITestDataProvider argument is the source of test data for that form, which links it to
        /// the TestData parameter of CreateNewDatabase.
        /// </summary>
        System.Windows.Forms.Form GetDatabaseSetupForm(ITestDataProvider testDataProvider);

        /// <summary>
        /// Lists the databases visible through the given connection string. Together with
        /// CanConnect, this lets a setup flow offer an existing database, which is what the
        /// canUseExistentDb flag of CreateNewDatabase allows.
        /// </summary>
        List<string> GetExistingDatabases(string connectionString);
        /// <summary>
        /// Returns the schema version as a decimal. UpgradeDatabase and
        /// GetDatabaseAddTempSpaceRequired take that same decimal type as fromVersion, so the value
        /// read here is the one to pass to them.
        /// </summary>
        decimal GetDatabaseVersion(string connectionString);
        /// <summary>
        /// Reads the database name from the connection string it is given, independent of the
        /// ConnectionString property.
        /// </summary>
        string GetDatabaseName(string connectionString);
        /// <summary>
        /// Takes a connection string, like the other utility readers, so the creation date can be
        /// read for any database the caller can reach.
        /// </summary>
        DateTime GetDatabaseCreationDate(string connectionString);
        /// <summary>
        /// Works on a UcfeDatabase rather than a connection string or a descriptor.
        /// canUseExistentDb decides whether an already present database may be taken over, entorno
        /// selects the EntornoDgi environment, and testData carries the data gathered for the new
        /// database.
        /// </summary>
        void CreateNewDatabase(UcfeDatabase db, TestData testData, bool canUseExistentDb, EntornoDgi entorno);
        /// <summary>
        /// Returns a string with the password part removed, suitable for display or log lines.
        /// Strings are immutable in .NET, so the connectionString passed in is left as it was.
        /// </summary>
        string GetConnectionStringWithoutPassword(string connectionString);
        /// <summary>
        /// Upgrades the given database starting from fromVersion, which is normally the decimal
        /// read by GetDatabaseVersion. Callers should test the bool result before treating the
        /// schema as current.
        /// </summary>
        bool UpgradeDatabase(UcfeDatabase db, decimal fromVersion);
        /// <summary>
        /// Takes the same db and fromVersion as UpgradeDatabase, so a caller can ask first how much
        /// extra temporary space the upgrade needs, as a decimal, and warn before starting.
        /// </summary>
        decimal GetDatabaseAddTempSpaceRequired(UcfeDatabase db, decimal fromVersion);

        /// <summary>
        /// Takes no arguments and no descriptor and returns a string. The register data of issuers
        /// and receptors is loaded separately, through ProcesarArchivoEmisoresDgi, which takes an
        /// xml string together with a descriptor.
        /// </summary>
        string PadronEmisoresReceptores();

        /// <summary>
        /// The upgrade steps from here on share one signature: a logger, a
        /// ContinuarProcesoActualizacion value and the ProcesoActualizacionBackground being run,
        /// with a bool result. ProcesoActualizacionBackground is also the type returned by
        /// ObtenerPrimerProcesoActualizacionBackgroundPendiente and written by
        /// ActualizarEstadoProcesoActualizacionBackground. A runner can therefore fetch a pending
        /// process, hand it to a step, then record its state.
        /// </summary>
        bool UpgradeCfeRecibido20141018(ILogger logger, ContinuarProcesoActualizacion continuarProceso, 
            ProcesoActualizacionBackground proceso);
        /// <summary>
        /// Received-side step with the same shape as the one above. None of these steps takes a
        /// transaction descriptor, unlike almost every other member of the contract.
        /// </summary>
        bool UpgradeCfeRecibido20220808(ILogger logger, ContinuarProcesoActualizacion continuarProceso,
            ProcesoActualizacionBackground proceso);

        /// <summary>
        /// Issued-side upgrade steps follow with an identical parameter list. A runner can keep
        /// them in a list and call each in turn with the same logger, continuation value and
        /// process record.
        /// </summary>
        bool UpgradeCfeEmitido20141018(ILogger logger, ContinuarProcesoActualizacion continuarProceso,
            ProcesoActualizacionBackground proceso);
        bool UpgradeCfeEmitido20161102_2(ILogger logger, ContinuarProcesoActualizacion continuarProceso,
            ProcesoActualizacionBackground proceso);
        bool UpgradeCfeEmitido20220420(ILogger logger, ContinuarProcesoActualizacion continuarProceso,
            ProcesoActualizacionBackground proceso);
        bool UpgradeCfeEmitido20220728(ILogger logger, ContinuarProcesoActualizacion continuarProceso,
            ProcesoActualizacionBackground proceso);
        bool UpgradeCfeEmitido20220801(ILogger logger, ContinuarProcesoActualizacion continuarProceso,
            ProcesoActualizacionBackground proceso);
        /// <summary>
        /// Same upgrade signature, though the name says it corrects a reference between envelopes
        /// and the reception log rather than upgrading CFE rows.
        /// </summary>
        bool CorregirReferenciaSobreBitacoraRecepcion20161102_4(ILogger logger, 
            ContinuarProcesoActualizacion continuarProceso, ProcesoActualizacionBackground proceso);

        /// <summary>
        /// Another issued-CFE step. Its bool result lets a runner stop the chain instead of
        /// continuing after a step reports false.
        /// </summary>
        bool UpgradeCfeEmitido20180213_1(ILogger logger, ContinuarProcesoActualizacion continuarProceso,
            ProcesoActualizacionBackground proceso);

        /// <summary>
        /// Received-CFE step with the common upgrade signature. It can be run by the same loop that
        /// drives the issued-side steps.
        /// </summary>
        bool UpgradeCfeRecibido20211019_1(ILogger logger, ContinuarProcesoActualizacion continuarProceso,
            ProcesoActualizacionBackground proceso);

        /// <summary>
        /// Upgrade step that fills the retention table. The per-record loading it is named after is
        /// exposed separately as CargarDatosRetencionResguardo, which works inside a descriptor on
        /// one xml and id at a time.
        /// </summary>
        bool CargarTablaRetencionResguardo20191104_1(ILogger logger, ContinuarProcesoActualizacion continuarProceso,
            ProcesoActualizacionBackground proceso);

        /// <summary>
        /// Upgrade step named for compressing issued envelopes. Compressed envelope XML is read and
        /// written through the SobreEmitidoXmlComprimido members of the XML COMPRIMIDOS region.
        /// </summary>
        bool CompresionSobresEmitidos20191202_1(ILogger logger, ContinuarProcesoActualizacion continuarProceso,
            ProcesoActualizacionBackground proceso);

        /// <summary>
        /// Handles one record: the xml string and the long id identify it, and the descriptor lets
        /// many such calls share one transaction. It also receives a logger directly, like the
        /// upgrade steps that sit next to it.
        /// </summary>
        void CargarDatosRetencionResguardo(ITransactionDescriptor td, string xml, long id, ILogger logger);

        #endregion

        #region CUENTA CORRIENTE

        /// <summary>
        /// topDelete caps how many rows one call removes, so large purges can be run in repeated
        /// batches. The int result lets the caller loop until it returns 0.
        /// </summary>
        int EliminarSaldo(ITransactionDescriptor td, int idEmpresa, int topDelete, string nombreTablaJoin, TipoReferencia tipoRef);
        /// <summary>
        /// Prov twin of EliminarSaldo with the same parameters and the same batching. With 2,500
        /// matching rows and topDelete 1,000, successive calls return 1,000, 1,000, 500 and then 0.
        /// </summary>
        int EliminarSaldoProv(ITransactionDescriptor td, int idEmpresa, int topDelete, string nombreTablaJoin, TipoReferencia tipoRef);
        /// <summary>
        /// Batched delete for the per-document movement rows of a company. nombreTablaJoin names
        /// the table the rows are found through, and tipoRef selects the TipoReferencia of the
        /// documents involved.
        /// </summary>
        int EliminarMovimientoPorComprobante(ITransactionDescriptor td, int idEmpresa, int topDelete,
            string nombreTablaJoin, TipoReferencia tipoRef);
        /// <summary>
        /// Prov twin of EliminarMovimientoPorComprobante, taking the identical argument list so
        /// both can be driven by one loop.
        /// </summary>
        int EliminarMovimientoPorComprobanteProv(ITransactionDescriptor td, int idEmpresa, int topDelete,
            string nombreTablaJoin, TipoReferencia tipoRef);

        /// <summary>
        /// When secundaria is true, tablaPrincipal, nombreCampoJoin and idNameJoin describe the
        /// join used to find the rows. All three default to null for the direct-table case.
        /// </summary>
        int EliminarTabla(ITransactionDescriptor td, int idEmpresa, int topDelete, string nombreTabla, 
            bool secundaria = false, string tablaPrincipal = null, string nombreCampoJoin = null,
            string idNameJoin = null);
        /// <summary>
        /// Same batched shape as EliminarTabla, but without idNameJoin.
        /// </summary>
        int EliminarCaja(ITransactionDescriptor td, int idEmpresa, int topDelete, string nombreTabla,
            bool secundaria = false, string tablaPrincipal = null, string nombreCampoJoin = null);
        /// <summary>
        /// Same shape and optional join parameters as EliminarCaja, applied to report versions. The
        /// int result drives the same repeat-until-zero loop.
        /// </summary>
        int EliminarVersionReporte(ITransactionDescriptor td, int idEmpresa, int topDelete, string nombreTabla,
            bool secundaria = false, string tablaPrincipal = null, string nombreCampoJoin = null);
        /// <summary>
        /// These Eliminar... members are driven by a ProcesoExportacionEliminacionEmpresa rather
        /// than an idEmpresa, and each is capped by topDelete per call.
        /// </summary>
        int EliminarAlcanceVisionEmpresas(ITransactionDescriptor td,
            ProcesoExportacionEliminacionEmpresa proceso, int topDelete);
        /// <summary>
        /// Process-driven batched delete for the link between users and the company's RUT. The int
        /// result again tells the caller whether another round is needed.
        /// </summary>
        int EliminarUsuarioCampoRutEmpresa(ITransactionDescriptor td,
            ProcesoExportacionEliminacionEmpresa proceso, int topDelete);

        /// <summary>
        /// Removes cross-references of the company's issued envelopes in batches of at most
        /// topDelete rows.
        /// </summary>
        int EliminarSobreEmitidoReferenciaCruzada(ITransactionDescriptor td,
            ProcesoExportacionEliminacionEmpresa proceso, int topDelete);
        /// <summary>
        /// Batched delete of the user log rows tied to the process's company.
        /// </summary>
        int EliminarBitacoraUsuario(ITransactionDescriptor td,
            ProcesoExportacionEliminacionEmpresa proceso, int topDelete);
        /// <summary>
        /// Deletes the company row itself, with the same process and batch cap as the other removal
        /// members. The process object carries which company is meant, so no idEmpresa is passed.
        /// </summary>
        int EliminarEmpresa(ITransactionDescriptor td,
            ProcesoExportacionEliminacionEmpresa proceso, int topDelete);
        /// <summary>
        /// Same batched delete as EliminarTabla, limited to the rows of the company that fall in
        /// the window DGI no longer requires kept (up to the process's month to migrate);
        /// isEmision picks the issued or the received side, the two dependency names the child
        /// tables deleted with them.
        /// </summary>
        int EliminarTablaVentanaDgi(ITransactionDescriptor td, ProcesoExportacionEliminacionEmpresa proceso, int topDelete,
            string nombreTabla, bool isEmision = false, string cargarDependencias = null, string cargarDependencias1 = null);



        /// <summary>
        /// Creates the process record that the Eliminar... members and EliminarTablaVentanaDgi take
        /// as their proceso argument, so it must exist before those batches run.
        /// </summary>
        void InsertProcesoExportacionEliminacionEmpresa(ITransactionDescriptor td, 
            ProcesoExportacionEliminacionEmpresa proceso);
        /// <summary>
        /// Writes back changes to a process created by InsertProcesoExportacionEliminacionEmpresa,
        /// so its stored state can follow the deletion work.
        /// </summary>
        void UpdateProcesoExportacionEliminacionEmpresa(ITransactionDescriptor td,
            ProcesoExportacionEliminacionEmpresa proceso);
        /// <summary>
        /// Returns every stored removal process, letting a background worker find the ones still to
        /// be driven.
        /// </summary>
        List<ProcesoExportacionEliminacionEmpresa> GetAllProcesosExportacionEliminacionEmpresa(
            ITransactionDescriptor td);
        /// <summary>
        /// Returns null when no date is available, so callers must handle the nullable result.
        /// </summary>
        DateTime? ObtenerFechaMasViejaParaEliminacion(ITransactionDescriptor td, int idEmpresa);

        #endregion

        #region CF-E SIN EMISOR

        /// <summary>
        /// Stores a ComplementoFiscal for an issued CFE within the caller's transaction.
        /// </summary>
        void InsertComplementoFiscal(ITransactionDescriptor td, ComplementoFiscal complemento);
        /// <summary>
        /// Deletes by the issued CFE id rather than by a complement id, so the caller needs only
        /// the CFE key.
        /// </summary>
        void DeleteComplementoFiscal(ITransactionDescriptor td, long idCfeEmitido);

        #endregion

        #region CAJA

        /// <summary>
        /// Both id and codigoTerminal are accepted. id is nullable, so a caja can be looked up by
        /// terminal code alone.
        /// </summary>
        Caja GetCaja(ITransactionDescriptor td, int? id, string codigoTerminal);

        /// <summary>
        /// Inserts a till. The entity is passed whole, so any generated key can only reach the
        /// caller through that object.
        /// </summary>
        void InsertCaja(ITransactionDescriptor td, Caja entity);

        /// <summary>
        /// Updates a till from the entity passed in. Unlike UpdateCae, it returns nothing, so there
        /// is no result to check.
        /// </summary>
        void UpdateCaja(ITransactionDescriptor td, Caja entity);

        /// <summary>
        /// Filters by company and a reference date. ultimoInformeEstado is the point in time that a
        /// till's last status report is compared against when picking the tills returned.
        /// </summary>
        List<Caja> GetCajasSinReporteOConCfeEncolados(ITransactionDescriptor td, int idEmpresa, DateTime ultimoInformeEstado);

        #endregion


        #region CAJA FORMS

        /// <summary>
        /// Paging pattern used throughout this contract: call the ...First method once to get the
        /// first page and the total row count through the out parameter. Then call the matching
        /// ...Page method with the same filter and pageSize for later pages, so the total is not
        /// counted again.
        /// </summary>
        List<Caja> GetCajasWithFilterFirst(ITransactionDescriptor td, CajasFilter filter, int pageSize, out int totalRows);
        /// <summary>
        /// Pass the same filter and pageSize that were given to GetCajasWithFilterFirst. Otherwise
        /// the pages will not line up with the totalRows that call reported.
        /// </summary>
        List<Caja> GetCajasWithFilterPage(ITransactionDescriptor td, CajasFilter filter, int pageSize, int pageNumber);

        /// <summary>
        /// Takes a nullable idEmpresa and returns the light CajaResumido shape, which suits pick
        /// lists more than the full Caja entity.
        /// </summary>
        List<CajaResumido> GetCajasByEmpresa(ITransactionDescriptor td, int? idEmpresa);
        /// <summary>
        /// Same summary shape as GetCajasByEmpresa, keyed by a required branch id.
        /// </summary>
        List<CajaResumido> GetCajasBySucursal(ITransactionDescriptor td, int idSucursal);
        /// <summary>
        /// Only marks the till, by id; the name says the client link is flagged for removal rather
        /// than removed in this call.
        /// </summary>
        void MarcarParaEliminarUcfeClienteDeCaja(ITransactionDescriptor td, int idCaja);

        #endregion


        #region BITACORA CAJA

        /// <summary>
        /// Returns the log entries of one till as a list. A till with no entries gives a list
        /// rather than a single entity.
        /// </summary>
        List<BitacoraCaja> GetBitacoraParaCaja(ITransactionDescriptor td, int idCaja);

        /// <summary>
        /// Returns the new log entry id as a long, while tills themselves use int ids.
        /// </summary>
        long InsertBitacoraCaja(ITransactionDescriptor td, BitacoraCaja entidad);

        #endregion


        #region SUCURSAL

        /// <summary>
        /// Reads a branch by its int id.
        /// </summary>
        Sucursal GetSucursal(ITransactionDescriptor td, int id);

        /// <summary>
        /// Alternative lookup by the commerce code string, for callers that hold only that code.
        /// </summary>
        Sucursal GetSucursalByCodigoComercio(ITransactionDescriptor td, string codigoComercio);

        /// <summary>
        /// Inserts a branch from the entity passed in.
        /// </summary>
        void InsertSucursal(ITransactionDescriptor td, Sucursal entity);

        /// <summary>
        /// Updates a branch from the entity passed in.
        /// </summary>
        void UpdateSucursal(ITransactionDescriptor td, Sucursal entity);

        #endregion


        #region SUCURSAL FORMS

        /// <summary>
        /// First page of branches plus the total through totalRows. With totalRows 120 and pageSize
        /// 50, there are three pages holding 50, 50 and 20 rows.
        /// </summary>
        List<Sucursal> GetSucursalesWithFilterFirst(ITransactionDescriptor td, SucursalesFilter filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages of the same branch listing. Reuse the filter and pageSize given to
        /// GetSucursalesWithFilterFirst.
        /// </summary>
        List<Sucursal> GetSucursalesWithFilterPage(ITransactionDescriptor td, SucursalesFilter filter, int pageSize, int pageNumber);

        /// <summary>
        /// login defaults to null. When it is supplied, the result can be narrowed to what that
        /// user may see.
        /// </summary>
        List<SucursalResumido> GetSucursalesByEmpresa(ITransactionDescriptor td, int? idEmpresa, string login = null);

        #endregion


        #region EMPRESA

        /// <summary>
        /// The range is given by two DateTime bounds. Whether each bound is inclusive is decided by
        /// the implementation.
        /// </summary>
        List<EmpresaWs> ObtenerAltasYBajasDeEmpresas(ITransactionDescriptor td, DateTime fechaDesde,
            DateTime fechaHasta);

        /// <summary>
        /// Reads a company by its int id, the key used by most idEmpresa parameters in this
        /// contract.
        /// </summary>
        Empresa GetEmpresa(ITransactionDescriptor td, int id);

        /// <summary>
        /// Company lookup by RUT string, the key used by the rutEmpresa parameters of the user and
        /// vision-scope members.
        /// </summary>
        Empresa GetEmpresaByRut(ITransactionDescriptor td, string rut);

        /// <summary>
        /// Returns every company row as full entities. For pick lists, GetAllOrByIdEmpresaResumida
        /// returns the lighter shape.
        /// </summary>
        List<Empresa> GetAllEmpresa(ITransactionDescriptor td);

        /// <summary>
        /// Registration-date range query. The distribuidor flag narrows the result by the partner
        /// side of a company.
        /// </summary>
        List<Empresa> GetEmpresasByFechaAlta(ITransactionDescriptor td, DateTime fechaDesde, DateTime fechaHasta,
            bool distribuidor);

        /// <summary>
        /// A null idEmpresa is allowed, which lets one method serve both the "all" and the "one
        /// company" case.
        /// </summary>
        List<EmpresaResumido> GetAllOrByIdEmpresaResumida(ITransactionDescriptor td, int? idEmpresa);

        /// <summary>
        /// Each of the three validator kinds (totales, impuestos, CabVsDet) is passed twice: once
        /// for issued CFE and once for the ...CfeRecibido set. Keep the argument order, because
        /// both lists of the same type are adjacent and easy to swap.
        /// </summary>
        void InsertEmpresa(ITransactionDescriptor td, Empresa entity,
            List<ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoDgi,
            List<ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoReceptor,
            List<ParametroNotificador> parametrosNotificadorCfeRecibido,
            List<ParametroNotificador> parametrosNotificadorCfeRecibidoAnulado,
            ConfiguracionValidadorTotales configuracionValidadorTotales,
            ConfiguracionValidadorImpuestos configuracionValidadorImpuestos,
            ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDet,
            ConfiguracionValidadorTotales configuracionValidadorTotalesCfeRecibido,
            ConfiguracionValidadorImpuestos configuracionValidadorImpuestosCfeRecibido,
            ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDetCfeRecibido,
            bool esTest, bool esHomologacion, bool esInstanciaDeCylarix);

        /// <summary>
        /// Same parameter layout as InsertEmpresa, minus the three environment flags (esTest,
        /// esHomologacion, esInstanciaDeCylarix). Those are fixed at insert time.
        /// </summary>
        void UpdateEmpresa(ITransactionDescriptor td, Empresa entity,
            List<ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoDgi,
            List<ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoReceptor,
            List<ParametroNotificador> parametrosNotificadorCfeRecibido,
            List<ParametroNotificador> parametrosNotificadorCfeRecibidoAnulado,
            ConfiguracionValidadorTotales configuracionValidadorTotales,
            ConfiguracionValidadorImpuestos configuracionValidadorImpuestos,
            ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDet,
            ConfiguracionValidadorTotales configuracionValidadorTotalesCfeRecibido,
            ConfiguracionValidadorImpuestos configuracionValidadorImpuestosCfeRecibido,
            ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDetCfeRecibido);

        /// <summary>
        /// idCaja is a string here, while other members take an int idCaja.
        /// </summary>
        void InsertarDatosTestProduccion(ITransactionDescriptor td, Empresa entity, string idCaja, bool esTest, bool esHomologacion);

        /// <summary>
        /// Updates only the price-list flag of a company by id, without loading or rewriting the
        /// whole Empresa.
        /// </summary>
        void UpdateEmpresaTieneListaPrecios(ITransactionDescriptor td, int idEmpresa, bool tieneListaPrecios);

        #endregion

        #region EMPRESA FORMS

        /// <summary>
        /// First page of companies plus the total. Reuse the same EmpresasFilter and pageSize with
        /// GetEmpresasWithFilterPage.
        /// </summary>
        List<Empresa> GetEmpresasWithFilterFirst(ITransactionDescriptor td, EmpresasFilter filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later company pages, matching the first call's filter and pageSize.
        /// </summary>
        List<Empresa> GetEmpresasWithFilterPage(ITransactionDescriptor td, EmpresasFilter filter, int pageSize, int pageNumber);

        /// <summary>
        /// Builds a DataTable instead of paging. columns is a single string that selects what goes
        /// into the table, and totalRows reports how many rows it holds.
        /// </summary>
        DataTable ExportarEmpresasExcel(ITransactionDescriptor td, EmpresasFilter filter, string columns, out int totalRows);

        /// <summary>
        /// Records the company's last mail read from the entity passed in, so the caller sets that
        /// value on the object first.
        /// </summary>
        void ActualizarUltimaLecturaCorreoEmpresa(ITransactionDescriptor td, Empresa entity);

        /// <summary>
        /// Points a company at a user security policy by id. The policy itself is read with
        /// GetPoliticaSeguridadUsuario.
        /// </summary>
        void ActualizarIdPoliticaSeguridadUsuarioEmpresa(ITransactionDescriptor td, int idEmpresa, int idPoliticaSeguridadUsuario);

        /// <summary>
        /// Resets the count of logins done without an authenticator for one user in one company.
        /// admin defaults to false, and setting it selects the administrator variant of the reset.
        /// </summary>
        void ReiniciarCantidadAccesosSinAutenticador(ITransactionDescriptor td, string login, string rutEmpresa, bool admin = false);

        #endregion


        #region DISTRIBUIDOR

        /// <summary>
        /// Returns all partners as full entities.
        /// </summary>
        List<Distribuidor> GetDistribuidores(ITransactionDescriptor td);

        /// <summary>
        /// Reads one partner by int id.
        /// </summary>
        Distribuidor GetDistribuidor(ITransactionDescriptor td, int id);

        /// <summary>
        /// Inserts a partner from the entity passed in.
        /// </summary>
        void InsertDistribuidor(ITransactionDescriptor td, Distribuidor entity);

        /// <summary>
        /// Updates a partner from the entity passed in.
        /// </summary>
        void UpdateDistribuidor(ITransactionDescriptor td, Distribuidor entity);

        /// <summary>
        /// Deletes a partner, given the whole entity rather than only its id.
        /// </summary>
        void DeleteDistribuidor(ITransactionDescriptor td, Distribuidor entity);

        #endregion

        #region PARTNER FORMS

        /// <summary>
        /// First page of partners plus the total row count.
        /// </summary>
        List<Distribuidor> GetDistribuidoresWithFilterFirst(ITransactionDescriptor td, DistribuidoresFilter filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later partner pages, with the same filter and pageSize as the first call.
        /// </summary>
        List<Distribuidor> GetDistribuidoresWithFilterPage(ITransactionDescriptor td, DistribuidoresFilter filter, int pageSize, int pageNumber);

        #endregion


        #region PARTNER

        /// <summary>
        /// Partner lookup by document string instead of id.
        /// </summary>
        Distribuidor GetDistribuidorByDocumento(ITransactionDescriptor td, string documento);

        #endregion


        #region LEYENDA OBLIGATORIA

        /// <summary>
        /// Legends for a company. tipoCampoLeyendaObligatoria is nullable, so null leaves the field
        /// type unfiltered.
        /// </summary>
        List<LeyendaObligatoria> GetLeyendasObligatorias(ITransactionDescriptor td, int idEmpresa, int? tipoCampoLeyendaObligatoria);

        /// <summary>
        /// Reads one legend by its long id.
        /// </summary>
        LeyendaObligatoria GetLeyendaObligatoria(ITransactionDescriptor td, long id);

        /// <summary>
        /// Returns the product ids linked to a legend, as plain longs rather than Producto
        /// entities.
        /// </summary>
        List<long> GetProductosLeyendaObligatoria(ITransactionDescriptor td, int id);

        /// <summary>
        /// Returns the client ids linked to a legend, as plain longs.
        /// </summary>
        List<long> GetClientesLeyendaObligatoria(ITransactionDescriptor td, int id);

        /// <summary>
        /// Inserts a legend from the entity passed in.
        /// </summary>
        void InsertLeyendaObligatoria(ITransactionDescriptor td, LeyendaObligatoria entity);

        /// <summary>
        /// Updates a legend from the entity passed in.
        /// </summary>
        void UpdateLeyendaObligatoria(ITransactionDescriptor td, LeyendaObligatoria entity);

        /// <summary>
        /// Deletes a legend, given the whole entity.
        /// </summary>
        void DeleteLeyendaObligatoria(ITransactionDescriptor td, LeyendaObligatoria entity);

        /// <summary>
        /// Given a legend id, returns a string describing its use by stored CFE. A caller can read
        /// it before deleting the legend.
        /// </summary>
        string SelectLeyendaObligatoriaCfeAlmacenado(ITransactionDescriptor td, int idLeyenda);

        #endregion

        #region LEYENDA OBLIGATORIA FORMS

        /// <summary>
        /// First page of legends plus the total row count.
        /// </summary>
        List<LeyendaObligatoria> GetLeyendaObligatoriaWithFilterFirst(ITransactionDescriptor td, LeyendaObligatoriaFilter filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later legend pages, matching the filter and pageSize of the first call.
        /// </summary>
        List<LeyendaObligatoria> GetLeyendaObligatoriaWithFilterPage(ITransactionDescriptor td, LeyendaObligatoriaFilter filter, int pageSize, int pageNumber);

        #endregion


        #region CAE

        /// <summary>
        /// getXml controls whether the XML payload is loaded. Pass false in list and scan paths to
        /// avoid reading large columns.
        /// </summary>
        Cae GetCae(ITransactionDescriptor td, int id, bool getXml, bool cargarPropiedadesExtendidas = false);

        /// <summary>
        /// The lookup key is idEmpresa plus tipoCfe, serie and numero.
        /// </summary>
        Cae GetCaeParaTipoSerieNumero(ITransactionDescriptor td, int idEmpresa, CfeTypes tipoCfe, string serie,
            int numero, bool getXml);

        /// <summary>
        /// CAE still usable for a company and CFE type. Because it returns a list, callers choose
        /// among several candidates.
        /// </summary>
        List<Cae> GetCaesUtilizables(ITransactionDescriptor td, int idEmpresa, CfeTypes tipoCfe);

        /// <summary>
        /// Every CAE of the company, with no type filter.
        /// </summary>
        List<Cae> GetCaesDeEmpresa(ITransactionDescriptor td, int idEmpresa);

        /// <summary>
        /// The secondary key is idEmpresa, tipoCfe, fechaEmision and numeroAutorizacion.
        /// </summary>
        Cae GetCaeBySecondaryKey(ITransactionDescriptor td, int idEmpresa, CfeTypes tipoCfe, DateTime fechaEmision,
            long numeroAutorizacion, bool getXml);

        /// <summary>
        /// Takes the company and till entities rather than their ids, so the caller passes objects
        /// already loaded, and returns the single CAE to assign for tipoCfe.
        /// </summary>
        Cae GetAssignableCae(ITransactionDescriptor td, Empresa empresa, Caja caja, CfeTypes tipoCfe);

        /// <summary>
        /// Inserts a CAE from the entity passed in.
        /// </summary>
        void InsertCae(ITransactionDescriptor td, Cae entity);

        /// <summary>
        /// Returns bool, and usarRowVersion defaults to true, so by default the update is checked
        /// against a row version. Callers should handle a false result rather than assume the write
        /// happened.
        /// </summary>
        bool UpdateCae(ITransactionDescriptor td, Cae entity, bool usarRowVersion = true);

        /// <summary>
        /// Changes only the branch of a CAE. idSucursal is nullable, so null can be passed to leave
        /// the CAE without a branch.
        /// </summary>
        void UpdateSucursalCae(ITransactionDescriptor td, int id, int? idSucursal);

        /// <summary>
        /// Deletes a CAE by its int id.
        /// </summary>
        void DeleteCae(ITransactionDescriptor td, int id);

        #endregion


        #region CAE FORMS

        /// <summary>
        /// First page of CAE plus the total row count.
        /// </summary>
        List<Cae> GetCaesWithFilterFirst(ITransactionDescriptor td, CaesFilter filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later CAE pages, matching the filter and pageSize of the first call.
        /// </summary>
        List<Cae> GetCaesWithFilterPage(ITransactionDescriptor td, CaesFilter filter, int pageSize, int pageNumber);

        /// <summary>
        /// DataTable export of the CAE matching filter, with columns choosing the output and
        /// totalRows the count.
        /// </summary>
        DataTable ExportarCaesExcel(ITransactionDescriptor td, CaesFilter filter, string columns, out int totalRows);
        /// <summary>
        /// Streaming counterpart of ExportarCaesExcel. Rows go to writer, separated by separator,
        /// and the caller keeps ownership of the writer.
        /// </summary>
        void ExportarCaes(ITransactionDescriptor td, CaesFilter filter, string columns, char separator,
            out int totalRows, System.IO.TextWriter writer);

        #endregion


        #region CAE SERVICE

        /// <summary>
        /// This variant's name says it takes an update lock. Call it inside a transaction that
        /// stays open until the CAE is updated; otherwise the lock protects nothing.
        /// </summary>
        Cae GetCaeParaTipoSerieNumeroWithUpdLock(ITransactionDescriptor td, int idEmpresa, CfeTypes tipoCfe, string serie,
            int numero, bool getXml);

        /// <summary>
        /// Unexpired CAE for a company and CFE type. It has no getXml flag, unlike the single-CAE
        /// readers.
        /// </summary>
        List<Cae> ObtenerCaesNoVencidos(ITransactionDescriptor td, int idEmpresa, CfeTypes tipoCfe);

        /// <summary>
        /// Compares against the fechaVencimiento passed in, not a date read inside the call. The
        /// caller therefore controls which day counts as the cutoff.
        /// </summary>
        List<Cae> ObtenerCaesVencidosSinValidarVencimiento(ITransactionDescriptor td, int idEmpresa,
            DateTime fechaVencimiento);

        #endregion


        #region RANGO CAE

        /// <summary>
        /// cargarAsignadoA defaults to false here but to true in the ranges form queries below.
        /// </summary>
        RangoCae GetRangoCaeById(ITransactionDescriptor td, int id, bool cargarAsignadoA = false);

        /// <summary>
        /// Finds a range by the request that produced it: its request date, till and request id
        /// together.
        /// </summary>
        RangoCae GetRangoCaeByIdRequerimiento(ITransactionDescriptor td, DateTime fechaSolicitud, int idCaja,
            int idRequerimiento);

        /// <summary>
        /// idSucursal and idCaja are nullable, so a range can be asked for at company, branch or
        /// till level.
        /// </summary>
        RangoCae GetRangoCaeParaEmitirBelreVex(ITransactionDescriptor td, CfeTypes tipoCfe, int idEmpresa,
            int? idSucursal, int? idCaja);

        /// <summary>
        /// Inserts a CAE range from the entity passed in.
        /// </summary>
        void InsertRangoCae(ITransactionDescriptor td, RangoCae entity);

        /// <summary>
        /// Returns bool, so callers must check the result instead of assuming the range was
        /// written.
        /// </summary>
        bool UpdateRangoCae(ITransactionDescriptor td, RangoCae entity);

        /// <summary>
        /// sinTotalmenteUtilizado defaults to false. Set it to true to exclude ranges already fully
        /// used.
        /// </summary>
        RangoCae GetRangoCaeParaNumeroYSerie(ITransactionDescriptor td, CfeTypes tipoCfe, int idEmpresa, int? idSucursal,
            int? idCaja, string serie, int numero, bool sinTotalmenteUtilizado = false);

        /// <summary>
        /// Takes the same scope as GetRangoCaeParaNumeroYSerie, plus the id of a known range, and
        /// returns the range before it in that scope.
        /// </summary>
        RangoCae GetPrevRangoCae(ITransactionDescriptor td, CfeTypes tipoCfe, int idEmpresa, int? idSucursal,
            int? idCaja, int idRangoCae);

        #endregion


        #region RANGOS CAE FORM

        /// <summary>
        /// Here cargarAsignadoA defaults to true, unlike GetRangoCaeById.
        /// </summary>
        List<RangoCae> GetRangosCaeWithFilterFirst(ITransactionDescriptor td, RangosCaeFilter filter,
            int pageSize, out int totalRows, bool cargarAsignadoA = true);
        /// <summary>
        /// Later range pages. The cargarAsignadoA default matches the First call, so leaving both
        /// at default keeps pages consistent.
        /// </summary>
        List<RangoCae> GetRangosCaeWithFilterPage(ITransactionDescriptor td, RangosCaeFilter filter,
            int pageSize, int pageNumber, bool cargarAsignadoA = true);

        /// <summary>
        /// The name says this both reads and locks the range. Use it inside an open transaction
        /// from GetTransactionDescriptor(true) so the lock lasts until commit.
        /// </summary>
        RangoCae ObtenerYBloquearRangoCaeParaNumeroYSerie(ITransactionDescriptor td, CfeTypes tipoCfe,
            int idEmpresa, string serie, int numero);

        /// <summary>
        /// DataTable export of ranges, with columns choosing the output.
        /// </summary>
        DataTable ExportarRangosCaesExcel(ITransactionDescriptor td, RangosCaeFilter filter, string columns, out int totalRows);

        /// <summary>
        /// Streaming export of ranges to a caller-owned TextWriter.
        /// </summary>
        void ExportarRangosCae(ITransactionDescriptor td, RangosCaeFilter filter, string columns, char separator,
            out int totalRows, System.IO.TextWriter writer);

        /// <summary>
        /// Deletes a CAE range by id.
        /// </summary>
        void DeleteRangoCae(ITransactionDescriptor td, int id);

        /// <summary>
        /// numeroDesde marks the starting number for the ranges returned for the given CAE.
        /// </summary>
        List<RangoCae> GetUltimosRangosCaeEntregados(ITransactionDescriptor td, int idCae, int numeroDesde);

        #endregion


        #region ESTADO CAJA

        /// <summary>
        /// The name says insert or update, so calling it again for the same caja is expected.
        /// </summary>
        void InsertOrUpdateEstadoCajaCfeUsado(ITransactionDescriptor td, int idCaja, IssuedCfe issuedCfe);
        /// <summary>
        /// Counterpart of InsertOrUpdateEstadoCajaCfeUsado for received CFE. It takes the same
        /// IssuedCfe argument type.
        /// </summary>
        void InsertOrUpdateEstadoCajaCfeRecibido(ITransactionDescriptor td, int idCaja, IssuedCfe issuedCfe);

        #endregion


        #region CFE EMITIDO

        /// <summary>
        /// Loads XML for many issued CFE at once. It returns void, so the XML can reach the caller
        /// only through the entities in the list.
        /// </summary>
        void CargarXmlListaCfeEmitido(ITransactionDescriptor td, IEnumerable<CfeEmitido> list);

        /// <summary>
        /// versionado defaults to false. The same flag appears on the other CfeEmitido writers and
        /// selects their versioned variant.
        /// </summary>
        void CargarXmlCfeEmitido(ITransactionDescriptor td, CfeEmitido entity, bool versionado = false);

        /// <summary>
        /// Lookup by company and UUID string. The getAdenda and getXml flags keep large columns
        /// unread when false.
        /// </summary>
        CfeEmitido GetCfeEmitidoByEmpresaAndUuid(ITransactionDescriptor td, int idEmpresa, string uuid,
            bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas = false);

        /// <summary>
        /// Returns a long id. The IfNotExists suffix means repeating the call for the same
        /// comprobante is expected rather than treated as an error. regenerarReporteDiario defaults
        /// to true, so callers that batch inserts can pass false.
        /// </summary>
        long InsertCfeEmitidoIfNotExists(ITransactionDescriptor td, CfeEmitido entity,
            bool regenerarReporteDiario = true, bool versionado = false);

        /// <summary>
        /// regenerarReporteDiario defaults to true. Pass false when many updates are applied in a
        /// row, if the daily report will be regenerated afterwards.
        /// </summary>
        void UpdateCfeEmitido(ITransactionDescriptor td, long idCfeExistente, CfeEmitido entity,
            bool regenerarReporteDiario = true);

        /// <summary>
        /// Returns an int rather than void, so callers can see the outcome of the void operation.
        /// </summary>
        int VoidCfeEmitido(ITransactionDescriptor td, CfeEmitido cfeEmitido);

        /// <summary>
        /// Both idEmpresa and idCaja are nullable, so one method serves company-wide and per-till
        /// queries. fechaComprobante is the date filter.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidosPorEmpresaOCajaDenegadosPorDgi(ITransactionDescriptor td, int? idEmpresa,
            int? idCaja, DateTime fechaComprobante, bool getAdenda, bool getXml);

        /// <summary>
        /// Returns only a count, not the rows. Use the Denegados... method when the entities are
        /// needed.
        /// </summary>
        int GetCfeEmitidosPorEmpresaOCajaPorSerEnviadosADgi(ITransactionDescriptor td, int? idEmpresa, int? idCaja,
            DateTime fechaComprobante);

        /// <summary>
        /// Per-branch version of the query above, returning entities.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidosPorSucursalDenegadosPorDgi(ITransactionDescriptor td, int idSucursal,
            DateTime fechaComprobante, bool getAdenda, bool getXml);

        /// <summary>
        /// Per-branch count, the same idea as GetCfeEmitidosPorEmpresaOCajaPorSerEnviadosADgi.
        /// </summary>
        int GetCfeEmitidosPorSucursalPorSerEnviadosADgi(ITransactionDescriptor td, int idSucursal,
            DateTime fechaComprobante);

        /// <summary>
        /// Writes only the state of an issued CFE, taken from the entity passed in.
        /// </summary>
        void UpdateEstadoCfeEmitido(ITransactionDescriptor td, CfeEmitido entity);

        /// <summary>
        /// Writes the rejected-by-receptor data from the entity, separately from
        /// UpdateEstadoCfeEmitido.
        /// </summary>
        void UpdateRechazadoPorReceptorCfeEmitido(ITransactionDescriptor td, CfeEmitido entity);

        /// <summary>
        /// Finds the id and the ordinal of a CFE inside one envelope, keyed by tipoCfe, serie and
        /// numero.
        /// </summary>
        CfeEmitidoIdAndOrdinalSobre SelectCfeEmitidoIdAndOrdinalSobre(ITransactionDescriptor td, long idSobreEmitido,
            CfeTypes tipoCfe, string serie, int numero);

        /// <summary>
        /// esMobileApi defaults to false. It sits after cargarPropiedadesExtendidas, so pass that
        /// argument explicitly when setting this one positionally.
        /// </summary>
        CfeEmitido GetCfeEmitido(ITransactionDescriptor td, long id, bool getAdenda, bool getXml,
            bool cargarPropiedadesExtendidas = false, bool esMobileApi = false);

        /// <summary>
        /// Reads from the versioned copy, with no cargarPropiedadesExtendidas or esMobileApi flags.
        /// </summary>
        CfeEmitido GetCfeEmitidoVersionado(ITransactionDescriptor td, long id, bool getAdenda, bool getXml);

        /// <summary>
        /// Versions of one issued CFE. The company id is passed alongside the CFE id.
        /// </summary>
        List<VersionCFC> GetVersionesCFC(ITransactionDescriptor td, int idEmpresa, long idCfeEmitido);

        /// <summary>
        /// Stores a rejection or observation reason. versionado selects the versioned store, as on
        /// the other CfeEmitido writers.
        /// </summary>
        void InsertMotRechazoObsCfeEmitido(ITransactionDescriptor td, MotivoRechazoObsCfeEmitido entity,
            bool versionado = false);
        /// <summary>
        /// Removes reasons keyed by both the CFE and the envelope, so reasons tied to other
        /// envelopes stay.
        /// </summary>
        void DeleteMotRechazoObsCfeEmitido(ITransactionDescriptor td, long idCfeEmitido, long idSobreEmitido);

        /// <summary>
        /// Given a rejected envelope id, marks its CFE as rejected by the tax authority.
        /// </summary>
        void SobreDgiRechazadoMarcarCfeComoRechazadosDgi(ITransactionDescriptor td, long idSobre);

        /// <summary>
        /// Same as above, but for the receptor.
        /// </summary>
        void SobreDgiRechazadoMarcarCfeComoRechazadosReceptor(ITransactionDescriptor td, long idSobre);

        /// <summary>
        /// Builds the daily summary and returns it as a string. Company, parameters, report and
        /// ReporteDefType are passed in already loaded.
        /// </summary>
        string ConstruirReporteResumenDiario(ITransactionDescriptor td, Empresa empresa, Parametros parametros,
            Reporte reporte, ReporteDefType rpt);

        /// <summary>
        /// Returns a count, not rows, of CFE queued for the tax authority that bear on the report
        /// date.
        /// </summary>
        int GetCfeEmitidosEncoladosDgiParaReporte(ITransactionDescriptor td, int idEmpresa,
            DateTime fechaReporte);

        #endregion


        #region RECHAZO OBS CFE EMITIDO

        /// <summary>
        /// idSobreEmitido is optional. When it is null, the filter is on idCfeEmitido alone.
        /// </summary>
        List<MotivoRechazoObsCfeEmitido> GetAllMotRechazoObsCfeEmitido(ITransactionDescriptor td, long idCfeEmitido,
            long? idSobreEmitido = null);        

        #endregion


        #region CFE EMITIDO FORMS

        /// <summary>
        /// Lookup by the company, tipoCfe, serie and numero key. ExistsCfeEmitido answers the same
        /// question as a bool.
        /// </summary>
        CfeEmitido GetCfeEmitidoByEmpresaTipoSerieYNumero(ITransactionDescriptor td, int idEmpresa, CfeTypes tipoCfe,
            string serie, int numero, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas = false);

        /// <summary>
        /// Returns only bool. Use GetCfeEmitidoByEmpresaTipoSerieYNumero when the entity itself is
        /// needed.
        /// </summary>
        bool ExistsCfeEmitido(ITransactionDescriptor td, int idEmpresa, CfeTypes tipoCfe, string serie, int numero);

        /// <summary>
        /// configuracionDetalle and login exist only on the ...First variant. The ...Page variant
        /// still takes login, but it has no configuracionDetalle, so the column settings are fixed
        /// by the first call.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoWithFilterByNumberFirst(ITransactionDescriptor td,
            CfeEmitidoFilterByNumber filter, int pageSize, out int totalRows, bool datosAdicionales = true,
            bool[] configuracionDetalle = null, string login = null);
        /// <summary>
        /// Later pages for the by-number listing. It keeps datosAdicionales and login and has no
        /// configuracionDetalle.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoWithFilterByNumberPage(ITransactionDescriptor td,
            CfeEmitidoFilterByNumber filter, int pageSize, int pageNumber, bool datosAdicionales = true,
            string login = null);

        /// <summary>
        /// Variant of the by-number listing driven by a CAE-oriented filter. It has no
        /// datosAdicionales flag.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoWithFilterByNumberParaCaeFirst(ITransactionDescriptor td,
            CfeEmitidoFilterByNumberParaCae filter, int pageSize, out int totalRows, string login = null);
        /// <summary>
        /// Later pages of the CAE-oriented listing, with the same filter and pageSize.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoWithFilterByNumberParaCaePage(ITransactionDescriptor td,
            CfeEmitidoFilterByNumberParaCae filter, int pageSize, int pageNumber, string login = null);

        /// <summary>
        /// Listing by mandante, with the same optional flags as the by-number First call.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoWithFilterByMandanteFirst(ITransactionDescriptor td,
            CfeEmitidoFilterByMandante filter, int pageSize, out int totalRows, bool datosAdicionales = true,
            bool[] configuracionDetalle = null, string login = null);
        /// <summary>
        /// Later pages by mandante. Pass the same filter, pageSize, datosAdicionales and login as
        /// the First call.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoWithFilterByMandantePage(ITransactionDescriptor td,
            CfeEmitidoFilterByMandante filter, int pageSize, int pageNumber,
            bool datosAdicionales = true, string login = null);

        /// <summary>
        /// Listing by sale mode, following the same First/Page pattern.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoWithFilterByModalidadDeVentaFirst(ITransactionDescriptor td, CfeEmitidoFilterByModalidadDeVenta filter, int pageSize, out int totalRows,
            bool datosAdicionales = true, bool[] configuracionDetalle = null, string login = null);
        /// <summary>
        /// Later pages by sale mode.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoWithFilterByModalidadDeVentaPage(ITransactionDescriptor td, CfeEmitidoFilterByModalidadDeVenta filter, int pageSize,
           int pageNumber, bool datosAdicionales = true, string login = null);


        /// <summary>
        /// Listing by signature date. configuracionDetalle is accepted only here, on the First
        /// call.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoWithFilterBySignDateFirst(ITransactionDescriptor td,
            CfeEmitidoFilterBySignDate filter, int pageSize, out int totalRows, bool datosAdicionales = true,
            bool[] configuracionDetalle = null, string login = null);
        /// <summary>
        /// Later pages by signature date.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoWithFilterBySignDatePage(ITransactionDescriptor td,
            CfeEmitidoFilterBySignDate filter, int pageSize, int pageNumber, bool datosAdicionales = true,
            string login = null);


        /// <summary>
        /// Pages the CFE inside one envelope, keyed by the envelope's long id instead of a filter
        /// object.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoByIdSobreEmitidoFirst(ITransactionDescriptor td, long idSobreEmitido,
            int pageSize, out int totalRows);
        /// <summary>
        /// Later pages of one envelope's CFE, with the same pageSize.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoByIdSobreEmitidoPage(ITransactionDescriptor td, long idSobreEmitido,
            int pageSize, int pageNumber);
        /// <summary>
        /// The range is numeroDesde to numeroHasta within one tipoCfe and serie.
        /// </summary>
        int ContarCfeEmitidoEnRango(ITransactionDescriptor td, int idEmpresa, CfeTypes tipoCfe,
            string serie, int numeroDesde, int numeroHasta);

        /// <summary>
        /// Listing by UUID filter, First call.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoWithFilterByUuidFirst(ITransactionDescriptor td,
            CfeEmitidoFilterByUuid filter, int pageSize, out int totalRows, bool datosAdicionales = true,
            bool[] configuracionDetalle = null, string login = null);
        /// <summary>
        /// The page index parameter is named pageUuid here, but it plays the same role as
        /// pageNumber in the sibling ...Page methods.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoWithFilterByUuidPage(ITransactionDescriptor td, CfeEmitidoFilterByUuid filter,
            int pageSize, int pageUuid, bool datosAdicionales = true, string login = null);

        /// <summary>
        /// Listing by receptor, First call.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoWithFilterByReceptorFirst(ITransactionDescriptor td,
            CfeEmitidoFilterByReceptor filter, int pageSize, out int totalRows, bool datosAdicionales = true,
            bool[] configuracionDetalle = null, string login = null);
        /// <summary>
        /// Later pages by receptor.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoWithFilterByReceptorPage(ITransactionDescriptor td,
            CfeEmitidoFilterByReceptor filter, int pageSize, int pageNumber, bool datosAdicionales = true,
            string login = null);

        /// <summary>
        /// Single paged call with no out totalRows, so there is no separate First call to count
        /// rows. tipoDocumento is nullable, and tiposComprobante restricts the CFE types.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoWithFilterByUltimaActividad(ITransactionDescriptor td, int idEmpresa, List<CfeTypes> tiposComprobante, int? tipoDocumento,
            string documento, int pageSize, int pageNumber, bool datosAdicionales = true);

        /// <summary>
        /// Date-range query for the article sales report. Branch, till and document type are
        /// nullable filters, and totalRows returns the count next to the list.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoForReporteVentaArticulos(ITransactionDescriptor td, DateTime fechaDesde, DateTime fechaHasta,
            int idEmpresa, int? idSucursal, int? idCaja, int? tipoDocumento, string numeroDocumento, out int totalRows);

        /// <summary>
        /// DataTable export for any CfeEmitidoFilter subtype. login is optional, as on the listing
        /// calls.
        /// </summary>
        DataTable ExportarCfeEmitidoExcel(ITransactionDescriptor td, CfeEmitidoFilter filter, string columns,
            out int totalRows, string login = null);

        /// <summary>
        /// ids is passed as a single string rather than a list, so the caller builds the delimited
        /// form.
        /// </summary>
        DataTable ExportarReferenciasFromCfeEmitidoIds(ITransactionDescriptor td, string ids);

        /// <summary>
        /// The Exportar... methods that take a TextWriter stream rows straight to the writer using
        /// the given separator, and report the row count through totalRows. The writer's lifetime
        /// belongs to the caller.
        /// </summary>
        void ExportarCfeEmitidoPorFechaDeFirma(ITransactionDescriptor td, CfeEmitidoFilterBySignDate filter,
            string columns, char separator, out int totalRows, System.IO.TextWriter writer, string login = null);
        /// <summary>
        /// Streaming export by number. This and the following export members share the writer and
        /// separator contract described above.
        /// </summary>
        void ExportarCfeEmitidoPorNumero(ITransactionDescriptor td, CfeEmitidoFilterByNumber filter, string columns,
            char separator, out int totalRows, System.IO.TextWriter writer, string login = null);
        /// <summary>
        /// Streaming export by UUID.
        /// </summary>
        void ExportarCfeEmitidoPorUuid(ITransactionDescriptor td, CfeEmitidoFilterByUuid filter, string columns,
            char separator, out int totalRows, System.IO.TextWriter writer, string login = null);
        /// <summary>
        /// Streaming export by receptor.
        /// </summary>
        void ExportarCfeEmitidoPorReceptor(ITransactionDescriptor td, CfeEmitidoFilterByReceptor filter,
            string columns, char separator, out int totalRows, System.IO.TextWriter writer, string login = null);
        /// <summary>
        /// Streaming export of pending CFE.
        /// </summary>
        void ExportarCfeEmitidosPendientes(ITransactionDescriptor td, CfeEmitidoFilterPendientes filter,
            string columns, char separator, out int totalRows, System.IO.TextWriter writer, string login = null);
        /// <summary>
        /// Streaming export by terminal.
        /// </summary>
        void ExportarCfeEmitidosPorTerminal(ITransactionDescriptor td, CfeEmitidoFilterByTerminal filter, 
            string columns, char separator, out int totalRows, System.IO.TextWriter writer, string login = null); 
        /// <summary>
        /// Streaming export by mandante.
        /// </summary>
        void ExportarCfeEmitidosPorMandante(ITransactionDescriptor td, CfeEmitidoFilterByMandante filter, 
            string columns, char separator, out int totalRows, System.IO.TextWriter writer, string login = null);
        /// <summary>
        /// Streaming export by sale mode.
        /// </summary>
        void ExportarCfeEmitidosPorModalidadDeVenta(ITransactionDescriptor td, CfeEmitidoFilterByModalidadDeVenta filter, string columns,
           char separator, out int totalRows, System.IO.TextWriter writer, string login = null);
        /// <summary>
        /// The fechaFirma and rut arguments select which issued CFE are still to be packed into
        /// envelopes for this issuer.
        /// </summary>
        List<long> ObtenerIdentificadoresCfeEmitidosPorEnsobrarPorEmisorNuevo(ITransactionDescriptor td,
            int idEmpresa, string rut, DateTime fechaFirma);

        /// <summary>
        /// Returns null when there is no following id.
        /// </summary>
        long? ObtenerSiguienteIdCfeEmitido(ITransactionDescriptor td, long idCfeEmitido);

        /// <summary>
        /// Listing by CFE date, First call with the usual optional flags.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoWithFilterByFechaComprobanteFirst(ITransactionDescriptor td, CfeEmitidoFilterByFechaComprobante filter, int pageSize,
            out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null, string login = null);
        /// <summary>
        /// Later pages by CFE date.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoWithFilterByFechaComprobantePage(ITransactionDescriptor td,
            CfeEmitidoFilterByFechaComprobante filter, int pageSize, int pageNumber,
            bool datosAdicionales = true, string login = null);

        /// <summary>
        /// Listing by terminal, First call.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoWithFilterByTerminalFirst(ITransactionDescriptor td,
            CfeEmitidoFilterByTerminal filter, int pageSize, out int totalRows,
            bool datosAdicionales = true, bool[] configuracionDetalle = null, string login = null);
        /// <summary>
        /// Later pages by terminal.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoWithFilterByTerminalPage(ITransactionDescriptor td,
            CfeEmitidoFilterByTerminal filter, int pageSize, int pageNumber, bool datosAdicionales = true, string login = null);

        /// <summary>
        /// Streaming export by CFE date.
        /// </summary>
        void ExportarCfeEmitidoPorFechaComprobante(ITransactionDescriptor td, CfeEmitidoFilterByFechaComprobante filter,
            string columns, char separator, out int totalRows, System.IO.TextWriter writer, string login = null);

        /// <summary>
        /// Método que encapsula el reporte de totales cantidad de CFEs por dia, para la interfaz de Forms.
        /// </summary>
        List<ComprobanteTotalesFechaComprobante> ReporteDeTotalesPorFechaComprobante(
            ITransactionDescriptor td, ComprobanteFiltroTotalesFechaComprobante filtro);

        /// <summary>
        /// Método que encapsula el reporte de totales monto en pesos de CFEs por dia, para la interfaz de Forms.
        /// </summary>
        List<ComprobanteTotalesFechaComprobante> ReporteDeTotalesPesosPorFechaComprobante(
            ITransactionDescriptor td, ComprobanteFiltroTotalesFechaComprobante filtro);

        /// <summary>
        /// Método que encapsula el reporte de totales cantidad de CFEs por mandante, para la interfaz de Forms.
        /// </summary>
        List<ComprobanteTotalesPorMandante> ReporteDeTotalesPorMandante(
            ITransactionDescriptor td, ComprobanteFiltroTotalesPorMandante filtro);

        /// <summary>
        /// Método que encapsula el reporte de totales monto en pesos de CFEs por mandante, para la interfaz de Forms.
        /// </summary>
        List<ComprobanteTotalesPorMandante> ReporteDeTotalesPesosPorMandante(
            ITransactionDescriptor td, ComprobanteFiltroTotalesPorMandante filtro);

        /// <summary>
        /// Although it sits in the issued region, it counts received CFE from a given issuer RUT by
        /// type, serie and numero, and returns a long.
        /// </summary>
        long ContarCfeRecibidoPorTipoSerieNumero(ITransactionDescriptor td, int idEmpresa, string rutEmisor,
            CfeTypes tipoCfe, string serie, int numero);

        /// <summary>
        /// Count of issued CFE in a date range for one company. It returns an int, while the
        /// received-CFE count above returns a long.
        /// </summary>
        int ContarCfeEmitidoEnRangoFechas(ITransactionDescriptor td, int idEmpresa, DateTime fechaDesde, DateTime fechaHasta);

        /// <summary>
        /// idEmpresa is optional and idCliente is nullable, so the query can run without a client
        /// filter.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidosPendientesDePago(ITransactionDescriptor td, long? idCliente,
            DateTime fecha, string moneda, int? idEmpresa = null);

        /// <summary>
        /// Permite obtener un conjunto de NotaCredito pendientes de cancelacion.
        /// </summary>
        List<Tuple<CfeEmitido, decimal?>> GetNotasCreditoPendientesDeCancelacion(ITransactionDescriptor td, long idProveedor, DateTime fechaDesde, string moneda);

        /// <summary>
        /// CFE relevant to collection for one client, currency and start date. getXml defaults to
        /// false to keep the payload small.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidosCobranza(ITransactionDescriptor td, long idCliente, DateTime fechaDesde, string moneda, bool getXml = false);

        #endregion


        #region CFE EMITIDO FORMS

        /// <summary>
        /// First page of pending issued CFE. The filter parameter is named filtro here, but it
        /// plays the same role as filter elsewhere.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidosPendientesWithFilterFirst(ITransactionDescriptor td, CfeEmitidoFilterPendientes filtro, int pageSize,
            out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null, string login = null);
        /// <summary>
        /// Later pages of pending issued CFE.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidosPendientesWithFilterPage(ITransactionDescriptor td, CfeEmitidoFilterPendientes filtro, int pageSize, int pageNumber,
            bool datosAdicionales = true, string login = null);
        /// <summary>
        /// cargarReferencias is a nullable bool with a null default, so there are three states:
        /// true, false and unspecified.
        /// </summary>
        List<CfeBase> GetComprobantesCuentaCliente(
            ITransactionDescriptor td,
            long idCliente,
            string moneda,
            DateTime fechaDesde,
            DateTime fechaHasta,
            bool esCfe,
            bool? cargarReferencias = null);
        /// <summary>
        /// Credit notes linked to one document, given its TipoReferencia and id.
        /// </summary>
        List<CfeBase> GetNotasCreditoRelacionadas(ITransactionDescriptor td, TipoReferencia tipoReferenciado,
                        long idComprobante);
        /// <summary>
        /// The reverse of GetNotasCreditoRelacionadas: documents a credit note refers to.
        /// </summary>
        List<CfeBase> GetComprobantesRelacionadosNotaCredito(ITransactionDescriptor td, TipoReferencia tipoReferenciado,
                      long idComprobante);

        /// <summary>
        /// Takes a list of ids. An empty list is a valid argument to pass.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidosById(ITransactionDescriptor td, List<long> comprobantes);

        /// <summary>
        /// Latest issued document of a company. Compare GetUltimoResguardoEmitido and
        /// GetUltimoComprobanteFirmado, which pick by other criteria.
        /// </summary>
        CfeEmitido GetUltimoComprobanteEmitido(ITransactionDescriptor td, int idEmpresa);

        /// <summary>
        /// Latest issued resguardo, kept apart from the other comprobantes.
        /// </summary>
        CfeEmitido GetUltimoResguardoEmitido(ITransactionDescriptor td, int idEmpresa);

        /// <summary>
        /// Latest signed document of a company.
        /// </summary>
        CfeEmitido GetUltimoComprobanteFirmado(ITransactionDescriptor td, int idEmpresa);

        /// <summary>
        /// DataTable export driven by an accounting period object rather than a filter. The name
        /// marks it as the delta for that period.
        /// </summary>
        DataTable ExportarDeltaCfeEmitidosPeriodoContableExcel(ITransactionDescriptor td, PeriodoContableExportable periodo, 
            string columns, out int totalRows);

        /// <summary>
        /// mes and year are separate ints. esResguardo chooses between resguardos and other
        /// comprobantes.
        /// </summary>
        bool ExisteComprobanteEmitidoEnElMes(ITransactionDescriptor td, int idEmpresa, int mes, int year,
            bool esResguardo);

        /// <summary>
        /// Sets only the fiscal exchange rate of one CFE. tipoCambio is nullable, so null can be
        /// written.
        /// </summary>
        void ActualizarTipoCambioFiscalCfeEmitido(ITransactionDescriptor td, long id, decimal? tipoCambio);

        #endregion


        #region CFE EMITIDO XML COMPRIMIDO

        /// <summary>
        /// Reads the compressed XML row of an issued CFE by id.
        /// </summary>
        CfeEmitidoXmlComprimido GetCfeEmitidoXmlComprimido(ITransactionDescriptor td, long id);

        /// <summary>
        /// Writes a compressed XML row. versionado selects the versioned store, as on the
        /// uncompressed writers.
        /// </summary>
        void InsertCfeEmitidoXmlComprimido(ITransactionDescriptor td, CfeEmitidoXmlComprimido entity, bool versionado = false);

        #endregion

        #region AVISO ANULADO AL RECEPTOR DE UN CFE EMITIDO

        /// <summary>
        /// Reads by id the notice that a void was sent to the receptor.
        /// </summary>
        CfeEmitidoAvisoAnuladoAlReceptor GetCfeEmitidoAvisoAnuladoAlReceptor(ITransactionDescriptor td, long id);

        /// <summary>
        /// Creates that notice from the entity passed in.
        /// </summary>
        void InsertCfeEmitidoAvisoAnuladoAlReceptor(ITransactionDescriptor td, CfeEmitidoAvisoAnuladoAlReceptor entity);

        /// <summary>
        /// Updates that notice from the entity passed in.
        /// </summary>
        void UpdateCfeEmitidoAvisoAnuladoAlReceptor(ITransactionDescriptor td, CfeEmitidoAvisoAnuladoAlReceptor entity);

        #endregion



        #region BITACORA CFE PARA FIRMAR

        /// <summary>
        /// Reads one pending-to-sign log entry by id.
        /// </summary>
        BitacoraCfeParaFirmar GetBitacoraCfeParaFirmar(ITransactionDescriptor td, long id);

        /// <summary>
        /// Adds a pending-to-sign entry from the entity.
        /// </summary>
        void InsertBitacoraCfeParaFirmar(ITransactionDescriptor td, BitacoraCfeParaFirmar entity);

        /// <summary>
        /// Deletes by issued CFE id, not by the log entry's own id.
        /// </summary>
        void DeleteBitacoraCfeParaFirmar(ITransactionDescriptor td, long idCfeEmitido);

        #endregion


        #region CFE EMITIDO RECEPTOR

        /// <summary>
        /// Receptor data of an issued CFE by id.
        /// </summary>
        CfeEmitidoReceptor GetCfeEmitidoReceptor(ITransactionDescriptor td, long id);

        /// <summary>
        /// Reads the receptor from the versioned copy, pairing with GetCfeEmitidoVersionado.
        /// </summary>
        CfeEmitidoReceptor GetCfeEmitidoVersionadoReceptor(ITransactionDescriptor td, long id);

        /// <summary>
        /// Stores receptor data. versionado chooses the versioned copy.
        /// </summary>
        void InsertCfeEmitidoReceptor(ITransactionDescriptor td, CfeEmitidoReceptor entity, bool versionado = false);
        /// <summary>
        /// Deletes receptor rows keyed by the issued CFE id.
        /// </summary>
        void DeleteCfeEmitidoReceptorByIdCfeEmitido(ITransactionDescriptor td, long idCfeEmitido);

        #endregion


        #region CA VALIDA

        /// <summary>
        /// Reads one valid CA by int id.
        /// </summary>
        CaValida GetCaValida(ITransactionDescriptor td, int id);

        /// <summary>
        /// Returns all valid CA rows.
        /// </summary>
        List<CaValida> GetAllCaValida(ITransactionDescriptor td);


        #endregion


        #region SOBRE EMITIDO

        /// <summary>
        /// Reads an envelope by id. getXml keeps its payload out of list and scan paths.
        /// </summary>
        SobreEmitido
            GetSobreEmitido(ITransactionDescriptor td, long id, bool getXml,
                bool cargarPropiedadesExtendidas = false);

        /// <summary>
        /// The ids of the CFE placed in the envelope are passed as a long array together with the
        /// envelope itself.
        /// </summary>
        void InsertSobreEmitido(ITransactionDescriptor td, SobreEmitido entity, long[] cfeEmitidos);

        /// <summary>
        /// Writes only the XML of the envelope from the entity.
        /// </summary>
        void UpdateSobreEmitidoXml(ITransactionDescriptor td, SobreEmitido entity);

        /// <summary>
        /// Writes only the counterpart envelope id.
        /// </summary>
        void UpdateSobreEmitidoIdSobreContraparte(ITransactionDescriptor td, SobreEmitido entity);

        /// <summary>
        /// Writes only the envelope state.
        /// </summary>
        void UpdateSobreEmitidoEstado(ITransactionDescriptor td, SobreEmitido entity);

        /// <summary>
        /// Writes the first response received for the envelope.
        /// </summary>
        void UpdateSobreEmitidoPrimeraRespuesta(ITransactionDescriptor td, SobreEmitido entity);

        /// <summary>
        /// Writes the second response. It is kept separate from the first, so each can be stored
        /// when it arrives.
        /// </summary>
        void UpdateSobreEmitidoSegundaRespuesta(ITransactionDescriptor td, SobreEmitido entity);

        /// <summary>
        /// id is nullable. Passing a value probably resumes after or at that envelope; null starts
        /// from the beginning of the queue.
        /// </summary>
        SobreEmitido GetPrimerSobreEmitidoEncoladoEmisor(ITransactionDescriptor td, long? id, string modoDeEnvio,
            int idEmpresa, bool cargarPropiedadesExtendidas = false);

        /// <summary>
        /// queuedSince bounds which queued envelopes qualify for sending to the tax authority.
        /// </summary>
        SobreEmitido GetPrimerSobreEmitidoEncoladoDgi(ITransactionDescriptor td, long? id,
            string modoDeEnvio, DateTime queuedSince, int idEmpresa, bool cargarPropiedadesExtendidas = false);

        /// <summary>
        /// All rejection reasons of one envelope.
        /// </summary>
        List<MotivoRechazoSobreEmitido> GetAllMotRechazoSobreEmitido(ITransactionDescriptor td, long idSobreEmitido);        

        #endregion


        #region SOBRE EMITIDO SERVICE

        /// <summary>
        /// idEmpresa is nullable, so null counts across all companies. esEnvioADgi selects the
        /// queue for the tax authority versus the one for the receptor.
        /// </summary>
        long GetCantidadSobresEmitidosEncolados(ITransactionDescriptor td, int? idEmpresa, bool esEnvioADgi);

        #endregion


        #region SOBRE EMITIDO FORMS

        /// <summary>
        /// First page of envelopes by date plus the total.
        /// </summary>
        List<SobreEmitido> GetSobreEmitidoWithFilterByDateFirst(ITransactionDescriptor td,
            SobreEmitidoFilterByDate filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages of envelopes by date.
        /// </summary>
        List<SobreEmitido> GetSobreEmitidoWithFilterByDatePage(ITransactionDescriptor td,
            SobreEmitidoFilterByDate filter, int pageSize, int pageNumber);

        /// <summary>
        /// First page of envelopes by state.
        /// </summary>
        List<SobreEmitido> GetSobreEmitidoWithFilterByEstadoFirst(ITransactionDescriptor td,
            SobreEmitidoFilterByEstado filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages of envelopes by state.
        /// </summary>
        List<SobreEmitido> GetSobreEmitidoWithFilterByEstadoPage(ITransactionDescriptor td,
            SobreEmitidoFilterByEstado filter, int pageSize, int pageNumber);


        /// <summary>
        /// First page of envelopes by receptor RUT.
        /// </summary>
        List<SobreEmitido> GetSobreEmitidoWithFilterByRutReceptorFirst(ITransactionDescriptor td,
            SobreEmitidoFilterByRutReceptor filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages by receptor RUT.
        /// </summary>
        List<SobreEmitido> GetSobreEmitidoWithFilterByRutReceptorPage(ITransactionDescriptor td,
            SobreEmitidoFilterByRutReceptor filter, int pageSize, int pageNumber);

        /// <summary>
        /// First page of queued envelopes.
        /// </summary>
        List<SobreEmitido> GetSobreEmitidoWithFilterByEncoladoFirst(ITransactionDescriptor td,
            SobreEmitidoFilterByEncolado filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages of queued envelopes.
        /// </summary>
        List<SobreEmitido> GetSobreEmitidoWithFilterByEncoladoPage(ITransactionDescriptor td,
            SobreEmitidoFilterByEncolado filter, int pageSize, int pageNumber);

        /// <summary>
        /// DataTable export for any SobreEmitidoFilter subtype.
        /// </summary>
        DataTable ExportarSobreEmitidoExcel(ITransactionDescriptor td, SobreEmitidoFilter filter, string columns,
            out int totalRows);

        /// <summary>
        /// Streaming export by envelope date.
        /// </summary>
        void ExportarSobreEmitidoPorFechaDeSobre(ITransactionDescriptor td, SobreEmitidoFilterByDate filter,
            string columns, char separator, out int totalRows, System.IO.TextWriter writer);
        /// <summary>
        /// Streaming export by receptor.
        /// </summary>
        void ExportarSobreEmitidoPorReceptor(ITransactionDescriptor td, SobreEmitidoFilterByRutReceptor filter,
            string columns, char separator, out int totalRows, System.IO.TextWriter writer);
        /// <summary>
        /// Streaming export of queued envelopes.
        /// </summary>
        void ExportarSobreEmitidoPorEncolado(ITransactionDescriptor td, SobreEmitidoFilterByEncolado filter,
            string columns, char separator, out int totalRows, System.IO.TextWriter writer);

        /// <summary>
        /// Per-company count of envelopes still to send.
        /// </summary>
        int GetCountSobreEmitidoPendienteEnvio(ITransactionDescriptor td, int idEmpresa);
        /// <summary>
        /// Per-company count of envelopes that could not be sent, kept separate from the pending
        /// count above.
        /// </summary>
        int GetCountSobreEmitidoNoSePudoEnviar(ITransactionDescriptor td, int idEmpresa);

        /// <summary>
        /// The two counts differ: the first also includes CFE that already have a response.
        /// </summary>
        int CalcularCuantosCfeAnuladosOConRespuestaEnSobre(ITransactionDescriptor td, long idSobreEmitido);
        /// <summary>
        /// Counts only voided CFE in one envelope. A CFE with a response but not voided is counted
        /// by the method above and not by this one.
        /// </summary>
        int CalcularCuantosCfeAnulados(ITransactionDescriptor td, long idSobreEmitido);

        /// <summary>
        /// Removes the envelope's rejection reasons, given the envelope entity.
        /// </summary>
        void DeleteMotRechazoSobreEmitido(ITransactionDescriptor td, SobreEmitido entity);

        #endregion


        #region CERTIFICADO DE FIRMA

        /// <summary>
        /// Signature certificate keyed by issuer string and serial number.
        /// </summary>
        CertificadoFirma GetCertificadoFirma(ITransactionDescriptor td, string emisor, string serialNumber);

        /// <summary>
        /// Same key as GetCertificadoFirma, but returns only whether the certificate exists.
        /// </summary>
        bool CertificadoFirmaExists(ITransactionDescriptor td, string emisor, string serialNumber);

        /// <summary>
        /// Returns bool, which tells the caller whether a row was actually added by this call.
        /// </summary>
        bool InsertCertificadoFirmaIfNotExists(ITransactionDescriptor td, CertificadoFirma entity);

        #endregion


        #region CERTIFICADO DGI

        /// <summary>
        /// fechaActual is an int, not a DateTime, so the caller encodes the date numerically.
        /// </summary>
        List<CertificadoDgi> ObtenerCertificadosDgiValidos(ITransactionDescriptor td, int fechaActual);

        #endregion

        #region EMISOR RECEPTOR

        /// <summary>
        /// Reads an issuer or receptor by int id.
        /// </summary>
        EmisorReceptor GetEmisorReceptor(ITransactionDescriptor td, int id);

        /// <summary>
        /// Lookup by a single RUT. GetEmisorReceptorByRuts handles many at once.
        /// </summary>
        EmisorReceptor GetEmisorReceptorByRut(ITransactionDescriptor td, string rut);

        /// <summary>
        /// ruts is a single string, so the caller supplies the delimited list.
        /// </summary>
        List<EmisorReceptor> GetEmisorReceptorByRuts(ITransactionDescriptor td, string ruts);

        /// <summary>
        /// Inserts an issuer or receptor from the entity.
        /// </summary>
        void InsertEmisorReceptor(ITransactionDescriptor td, EmisorReceptor entity);

        /// <summary>
        /// Updates an issuer or receptor from the entity.
        /// </summary>
        void UpdateEmisorReceptor(ITransactionDescriptor td, EmisorReceptor entity);

        /// <summary>
        /// patron defaults to null, meaning no pattern filter.
        /// </summary>
        List<EmisorReceptorResumido> GetAllEmisorReceptorResumido(ITransactionDescriptor td, string patron = null);

        #endregion


        #region EMISOR RECEPTOR FORMS

        /// <summary>
        /// First page of issuers and receptors plus the total.
        /// </summary>
        List<EmisorReceptor> GetEmisorReceptorWithFilterFirst(ITransactionDescriptor td, EmisorReceptorFilter filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages of issuers and receptors.
        /// </summary>
        List<EmisorReceptor> GetEmisorReceptorWithFilterPage(ITransactionDescriptor td, EmisorReceptorFilter filter, int pageSize, int pageNumber);

        /// <summary>
        /// DataTable export of issuers and receptors.
        /// </summary>
        DataTable ExportarEmisoresReceptoresExcel(ITransactionDescriptor td, EmisorReceptorFilter filter,
            string columns, out int totalRows);

        /// <summary>
        /// Streaming export of issuers and receptors.
        /// </summary>
        void ExportarEmisoresReceptores(ITransactionDescriptor td, EmisorReceptorFilter filter,
            string columns, char separator, out int totalRows, System.IO.TextWriter writer);

        /// <summary>
        /// Takes no filter and returns the entries the name calls new.
        /// </summary>
        List<EmisorReceptor> ObtenerNuevosEmisoresReceptores(ITransactionDescriptor td);
        /// <summary>
        /// fechaPadronEmbebido is the cutoff used when clearing the register.
        /// </summary>
        void LimpiarPadronEmisoresReceptores(ITransactionDescriptor td, DateTime fechaPadronEmbebido);
        /// <summary>
        /// Takes only a descriptor. The name says it moves the register to the test side, which
        /// relates to the esTesting flag of ProcesarArchivoEmisoresDgi.
        /// </summary>
        void PasarPadronEmisoresReceptoresATest(ITransactionDescriptor td);

        /// <summary>
        /// The inserts and updates counts come back through out parameters. traza is a
        /// StringBuilder the method can append to.
        /// </summary>
        void ProcesarArchivoEmisoresDgi(ITransactionDescriptor td, string xml, bool esTesting, out int inserts, out int updates, UcfeDatabase db, System.Text.StringBuilder traza);


        #endregion


        #region SOBRE RECIBIDO

        /// <summary>
        /// Reads a received envelope by id. getXml and extended properties are optional loads.
        /// </summary>
        SobreRecibido GetSobreRecibido(ITransactionDescriptor td, long id, bool getXml,
            bool cargarPropiedadesExtendidas = false);

        /// <summary>
        /// The envelope is identified by the receptor RUT, the issuer RUC, the issuer's own id and
        /// a date.
        /// </summary>
        SobreRecibido GetSobreRecibidoByRucAndIdEmisor(ITransactionDescriptor td, string rutReceptor,
            string rucEmisor, long idEmisor, DateTime fecha, bool getXml, bool cargarPropiedadesExtendidas = false);
        /// <summary>
        /// The received CFE are passed together with the envelope as an array.
        /// </summary>
        void InsertSobreRecibido(ITransactionDescriptor td, SobreRecibido entity, CfeRecibido[] cfeRecibidos);
        /// <summary>
        /// Stores the first response for a received envelope.
        /// </summary>
        void UpdateSobreRecibidoPrimeraRespuesta(ITransactionDescriptor td, SobreRecibido entity);
        /// <summary>
        /// Writes only the processed-CFE count from the entity, so progress can be saved while the
        /// envelope is worked through.
        /// </summary>
        void UpdateSobreRecibidoCantidadCfeProcesados(ITransactionDescriptor td, SobreRecibido entity);
        /// <summary>
        /// Stores the second response for a received envelope.
        /// </summary>
        void UpdateSobreRecibidoSegundaRespuesta(ITransactionDescriptor td, SobreRecibido entity);
        /// <summary>
        /// First queued received envelope. A nullable id and the receive mode narrow the choice, as
        /// in the issued-envelope queue.
        /// </summary>
        SobreRecibido GetPrimerSobreRecibidoEncoladoEmisor(ITransactionDescriptor td, long? id, string modoDeRecepcion,
            int idEmpresa, bool cargarPropiedadesExtendidas = false);
        /// <summary>
        /// Writes only the received envelope state.
        /// </summary>
        void UpdateSobreRecibidoEstado(ITransactionDescriptor td, SobreRecibido entity);

        /// <summary>
        /// Writes only the send mode of the received envelope.
        /// </summary>
        void UpdateSobreRecibidoModoEnvio(ITransactionDescriptor td, SobreRecibido entity);

        #endregion

        #region SOBRE RECIBIDO FORMS

        /// <summary>
        /// First page of received envelopes by date.
        /// </summary>
        List<SobreRecibido> GetSobreRecibidoWithFilterByDateFirst(ITransactionDescriptor td,
            SobreRecibidoFilterByDate filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages by date.
        /// </summary>
        List<SobreRecibido> GetSobreRecibidoWithFilterByDatePage(ITransactionDescriptor td,
            SobreRecibidoFilterByDate filter, int pageSize, int pageNumber);

        /// <summary>
        /// First page of received envelopes by state.
        /// </summary>
        List<SobreRecibido> GetSobreRecibidoWithFilterByEstadoFirst(ITransactionDescriptor td,
            SobreRecibidoFilterByEstado filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages by state.
        /// </summary>
        List<SobreRecibido> GetSobreRecibidoWithFilterByEstadoPage(ITransactionDescriptor td,
            SobreRecibidoFilterByEstado filter, int pageSize, int pageNumber);


        /// <summary>
        /// First page by issuer RUT.
        /// </summary>
        List<SobreRecibido> GetSobreRecibidoWithFilterByRutEmisorFirst(ITransactionDescriptor td,
            SobreRecibidoFilterByRutEmisor filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages by issuer RUT.
        /// </summary>
        List<SobreRecibido> GetSobreRecibidoWithFilterByRutEmisorPage(ITransactionDescriptor td,
            SobreRecibidoFilterByRutEmisor filter, int pageSize, int pageNumber);

        /// <summary>
        /// DataTable export for any SobreRecibidoFilter subtype.
        /// </summary>
        DataTable ExportarSobreRecibidoExcel(ITransactionDescriptor td, SobreRecibidoFilter filter,
            string columns, out int totalRows);

        /// <summary>
        /// Streaming export by envelope date.
        /// </summary>
        void ExportarSobreRecibidoPorFechaDeSobre(ITransactionDescriptor td, SobreRecibidoFilterByDate filter,
            string columns, char separator, out int totalRows, System.IO.TextWriter writer);
        /// <summary>
        /// Streaming export by issuer RUT.
        /// </summary>
        void ExportarSobreRecibidoPorRutEmisor(ITransactionDescriptor td, SobreRecibidoFilterByRutEmisor filter,
            string columns, char separator, out int totalRows, System.IO.TextWriter writer);        

        #endregion


        #region CF-E RECIBIDO

        /// <summary>
        /// Received-side match of GetCfeEmitidosPendientesDePago. Both the supplier and the company
        /// are optional filters.
        /// </summary>
        List<CfeRecibido> GetCfeRecibidosPendientesDePago(ITransactionDescriptor td, long? idProveedor, DateTime fecha,
            string moneda, int? idEmpresa = null);

        /// <summary>
        /// Loads XML onto the received CFE passed in. It returns void, so the result lands only on
        /// that entity.
        /// </summary>
        void CargarXmlCfeRecibido(ITransactionDescriptor td, CfeRecibido entity);

        /// <summary>
        /// Reads a received CFE by id, with optional adenda, XML and extended properties.
        /// </summary>
        CfeRecibido GetCfeRecibido(ITransactionDescriptor td, long id, bool getAdenda, bool getXml,
            bool cargarPropiedadesExtendidas = false);

        /// <summary>
        /// Batch read by a list of ids.
        /// </summary>
        List<CfeRecibido> GetCfeRecibidosById(ITransactionDescriptor td, List<long> comprobantes);

        /// <summary>
        /// Requires both the id and the UUID, so a mismatch between the two does not return another
        /// CFE's row.
        /// </summary>
        CfeRecibido GetCfeRecibidoByIdAndUuid(ITransactionDescriptor td, long id, string uuid,
            bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas = false);

        /// <summary>
        /// All received CFE of one envelope, without paging.
        /// </summary>
        List<CfeRecibido> GetCfeRecibidoBySobreRecibido(ITransactionDescriptor td, long idSobreRecibido,
            bool getAdenda, bool getXml);

        /// <summary>
        /// Queue head for received CFE. A nullable id lets the caller move past the last one
        /// handled.
        /// </summary>
        CfeRecibido GetPrimerCfeRecibidoEncolado(ITransactionDescriptor td, long? id, bool getAdenda,
            bool getXml, bool cargarPropiedadesExtendidas = false);

        /// <summary>
        /// Records the hand-off of a received CFE to the ERP, from the entity.
        /// </summary>
        void UpdateCfeRecibidoEnviadoErp(ITransactionDescriptor td, CfeRecibido entity);

        /// <summary>
        /// Writes only the state of a received CFE.
        /// </summary>
        void UpdateCfeRecibidoEstado(ITransactionDescriptor td, CfeRecibido entity);

        /// <summary>
        /// Sets the account-statement rejection flag for one received CFE by id, without passing
        /// the entity.
        /// </summary>
        void UpdateCfeRecibidoRechazoEstadoCuenta(ITransactionDescriptor td, long idCfeRecibido, bool rechazoEstadoCuenta);

        /// <summary>
        /// Despite the envelope-level name, it takes a received CFE entity.
        /// </summary>
        void DeleteMotRechazoSobreRecibido(ITransactionDescriptor td, CfeRecibido entity);

        /// <summary>
        /// Writes the rejection reasons carried on the received CFE entity.
        /// </summary>
        void InsertMotRechazoCfeRecibido(ITransactionDescriptor td, CfeRecibido entity);
        
        #endregion


        #region CF-E RECIBIDO FORMS - SIN ANULADOS

        /// <summary>
        /// The load* flags appear only on this ...First method. The ...Page counterpart takes just
        /// filter, pageSize and pageNumber, so the flags cannot be changed between pages.
        /// </summary>
        List<CfeRecibido> GetCfeRecibidoWithFilterByNumberFirst(ITransactionDescriptor td,
            CfeRecibidoFilterByNumber filter, int pageSize, out int totalRows, bool datosAdicionales = true,
            bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false);
        /// <summary>
        /// Later pages by number. Only filter, pageSize and pageNumber are passed, so the load
        /// options of the First call cannot change between pages.
        /// </summary>
        List<CfeRecibido> GetCfeRecibidoWithFilterByNumberPage(ITransactionDescriptor td,
            CfeRecibidoFilterByNumber filter, int pageSize, int pageNumber);


        /// <summary>
        /// First page of received CFE by CFE date, with the same load flags as the by-number First
        /// call.
        /// </summary>
        List<CfeRecibido> GetCfeRecibidoWithFilterByFechaComprobanteFirst(ITransactionDescriptor td,
            CfeRecibidoFilterByFechaComprobante filter, int pageSize, out int totalRows,
            bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false);
        /// <summary>
        /// Later pages by CFE date.
        /// </summary>
        List<CfeRecibido> GetCfeRecibidoWithFilterByFechaComprobantePage(ITransactionDescriptor td,
            CfeRecibidoFilterByFechaComprobante filter, int pageSize, int pageNumber);
        /// <summary>
        /// First page of received CFE by registration date.
        /// </summary>
        List<CfeRecibido> GetCfeRecibidoWithFilterByFechaAltaFirst(ITransactionDescriptor td,
            CfeRecibidoFilterByFechaAlta filter, int pageSize, out int totalRows, bool datosAdicionales = true,
            bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false);
        /// <summary>
        /// Later pages by registration date.
        /// </summary>
        List<CfeRecibido> GetCfeRecibidoWithFilterByFechaAltaPage(ITransactionDescriptor td,
            CfeRecibidoFilterByFechaAlta filter, int pageSize, int pageNumber);
        /// <summary>
        /// Pages the CFE of one received envelope. It has no load flags.
        /// </summary>
        List<CfeRecibido> GetCfeRecibidoByIdSobreRecibidoFirst(ITransactionDescriptor td,
            long idSobreRecibido, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages for that envelope.
        /// </summary>
        List<CfeRecibido> GetCfeRecibidoByIdSobreRecibidoPage(ITransactionDescriptor td,
            long idSobreRecibido, int pageSize, int pageNumber);

        /// <summary>
        /// First page by state, with the full set of load flags.
        /// </summary>
        List<CfeRecibido> GetCfeRecibidoWithFilterByEstadoFirst(ITransactionDescriptor td,
            CfeRecibidoFilterByEstado filter, int pageSize, out int totalRows,
            bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false);
        /// <summary>
        /// The page index parameter is named pageEstado here, but it plays the same role as
        /// pageNumber in the sibling ...Page methods.
        /// </summary>
        List<CfeRecibido> GetCfeRecibidoWithFilterByEstadoPage(ITransactionDescriptor td,
            CfeRecibidoFilterByEstado filter, int pageSize, int pageEstado);

        /// <summary>
        /// DataTable export for any CfeRecibidoFilter subtype.
        /// </summary>
        DataTable ExportarCfeRecibidoExcel(ITransactionDescriptor td, CfeRecibidoFilter filter, string columns,
            out int totalRows);

        /// <summary>
        /// Takes ids as one string, like ExportarReferenciasFromCfeEmitidoIds, so the caller builds
        /// the delimited list.
        /// </summary>
        DataTable ExportarReferenciasFromCfeRecibidoIds(ITransactionDescriptor td, string ids);

        /// <summary>
        /// Streaming export of received CFE by number.
        /// </summary>
        void ExportarCfeRecibidoPorNumero(ITransactionDescriptor td, CfeRecibidoFilterByNumber filter,
            string columns, char separator, out int totalRows, System.IO.TextWriter writer);

        /// <summary>
        /// Streaming export by CFE date.
        /// </summary>
        void ExportarCfeRecibidoPorFechaComprobante(ITransactionDescriptor td, CfeRecibidoFilterByFechaComprobante filter,
            string columns, char separator, out int totalRows, System.IO.TextWriter writer);
        /// <summary>
        /// Streaming export by registration date.
        /// </summary>
        void ExportarCfeRecibidoPorFechaAlta(ITransactionDescriptor td, CfeRecibidoFilterByFechaAlta filter,
            string columns, char separator, out int totalRows, System.IO.TextWriter writer);


        /// <summary>
        /// First page by ERP send date.
        /// </summary>
        List<CfeRecibido> GetCfeRecibidoWithFilterByFechaEnvioErpFirst(ITransactionDescriptor td,
            CfeRecibidoFilterByFechaEnvioErp filter, int pageSize, out int totalRows,
            bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false);
        /// <summary>
        /// Later pages by ERP send date.
        /// </summary>
        List<CfeRecibido> GetCfeRecibidoWithFilterByFechaEnvioErpPage(ITransactionDescriptor td,
            CfeRecibidoFilterByFechaEnvioErp filter, int pageSize, int pageNumber);

        /// <summary>
        /// Streaming export by ERP send date.
        /// </summary>
        void ExportarCfeRecibidoPorFechaEnvioErp(ITransactionDescriptor td, CfeRecibidoFilterByFechaEnvioErp filter,
            string columns, char separator, out int totalRows, System.IO.TextWriter writer);
        /// <summary>
        /// Streaming export by state.
        /// </summary>
        void ExportarCfeRecibidoPorEstado(ITransactionDescriptor td, CfeRecibidoFilterByEstado filter,
            string columns, char separator, out int totalRows, System.IO.TextWriter writer);
        /// <summary>
        /// Streaming export by debt filter. The same CfeRecibidoFilterByDeuda type drives the
        /// pending listing below.
        /// </summary>
        void ExportarCfeRecibidoPorDeuda(ITransactionDescriptor td, CfeRecibidoFilterByDeuda filter,
            string columns, char separator, out int totalRows, System.IO.TextWriter writer);

        #endregion


        #region CF-E RECIBIDO ANULADO

        /// <summary>
        /// Received CFE by company, issuer RUT, type, serie and numero. This is the natural key
        /// when no id is known.
        /// </summary>
        CfeRecibido GetCfeRecibidoByTipoSerieNumero(ITransactionDescriptor td, int idEmpresa, string rutEmisor,
            CfeTypes tipoCfe, string serie, int numero, bool getAdenda, bool getXml,
            bool cargarPropiedadesExtendidas = false);

        /// <summary>
        /// Received CFE by company and UUID.
        /// </summary>
        CfeRecibido GetCfeRecibidoByUuid(ITransactionDescriptor td, int idEmpresa, string uuid,
            bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas = false);

        /// <summary>
        /// Writes the voided data of a received CFE from the entity.
        /// </summary>
        void UpdateCfeRecibidoAnulado(ITransactionDescriptor td, CfeRecibido entity);

        /// <summary>
        /// Stores the void reasons carried on the entity.
        /// </summary>
        void InsertMotAnulacionCfeRecibido(ITransactionDescriptor td, CfeRecibido entity);

        /// <summary>
        /// Writes the CFE's state at the tax authority, separately from its local state.
        /// </summary>
        void UpdateCfeRecibidoEstadoEnDgi(ITransactionDescriptor td, CfeRecibido entity);

        #endregion


        #region CF-E RECIBIDO FORMS - CON ANULADOS

        /// <summary>
        /// First page of received CFE with outstanding balance, using the debt filter and the usual
        /// load flags.
        /// </summary>
        List<CfeRecibido> GetCfeRecibidoWithFilterByPendientesFirst(ITransactionDescriptor td,
            CfeRecibidoFilterByDeuda filter, int pageSize, out int totalRows, 
            bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false);
        /// <summary>
        /// Later pages of that listing.
        /// </summary>
        List<CfeRecibido> GetCfeRecibidoWithFilterByPendientesPage(ITransactionDescriptor td,
            CfeRecibidoFilterByDeuda filter, int pageSize, int pageNumber);

        #endregion

        #region CF-E RECIBIDO

        /// <summary>
        /// fechaHoraAltaSobre carries the arrival time of the envelope onto each CFE row.
        /// </summary>
        void InsertCfeRecibido(ITransactionDescriptor td, CfeRecibido entity, DateTime fechaHoraAltaSobre);

        /// <summary>
        /// Supplier-side match of GetComprobantesCuentaCliente. It has the same parameters, with
        /// idProveedor in place of idCliente.
        /// </summary>
        List<CfeBase> GetComprobantesCuentaProveedor(
            ITransactionDescriptor td,
            long idProveedor,
            string moneda,
            DateTime fechaDesde,
            DateTime fechaHasta,
            bool esCfe,
            bool? cargarReferencias = null);

        /// <summary>
        /// Supplier-side match of GetCfeEmitidosCobranza, with getXml off by default.
        /// </summary>
        List<CfeRecibido> GetCfeRecibidosCobranza(
            ITransactionDescriptor td, 
            long idProveedor, 
            DateTime fechaDesde, 
            string moneda, 
            bool getXml = false);

        /// <summary>
        /// Supplier-side credit notes linked to a document.
        /// </summary>
        List<CfeBase> GetNotasCreditoRelacionadasProveedor(ITransactionDescriptor td, TipoReferencia tipoReferenciado,
                    long idComprobante);

        /// <summary>
        /// Supplier account movements linked to a document. deNotaCredito switches to the
        /// credit-note side.
        /// </summary>
        List<MovimientoCuentaProveedor> GetMovimientosRelacionadosProveedor(ITransactionDescriptor td,
            TipoReferencia tipoReferenciado, long idComprobante, bool deNotaCredito = false);

        /// <summary>
        /// Documents a supplier credit note refers to.
        /// </summary>
        List<CfeBase> GetComprobantesRelacionadosNotaCreditoProveedor(ITransactionDescriptor td, TipoReferencia tipoReferenciado,
                     long idComprobante);

        /// <summary>
        /// Permite obtener un conjunto de NotaCredito pendientes de cancelacion.
        /// </summary>
        List<Tuple<CfeBase, decimal?>> GetNotasCreditoPendientesDeCancelacionProveedor(ITransactionDescriptor td, long idCliente, DateTime fechaDesde, string moneda);

        #endregion

        #region PARAMETROS

        /// <summary>
        /// Reads the parameters row by int id. Every Actualizar... member in this region also takes
        /// that id.
        /// </summary>
        Parametros GetParametros(ITransactionDescriptor td, int id);

        /// <summary>
        /// Stores license text on the parameters row.
        /// </summary>
        void UpdateLicenseInfo(ITransactionDescriptor td, int id, string license);

        /// <summary>
        /// Records the last issued CFE id published to the cloud, so the next run can continue
        /// after it.
        /// </summary>
        void ActualizarUltimoIdCfeEmitidoPublicadoEnLaNube(ITransactionDescriptor td, int id,
            long idCfeEmitido);

        /// <summary>
        /// Records when the issuer XML was last loaded.
        /// </summary>
        void ActualizarUltimaFechaYHoraCargaXmlEmisores(ITransactionDescriptor td, int id,
            DateTime dateTime);

        /// <summary>
        /// Sets the security policy id on the parameters row.
        /// ActualizarIdPoliticaSeguridadUsuarioEmpresa does the same for one company.
        /// </summary>
        void ActualizarIdPoliticaSeguridadUsuarioParametros(ITransactionDescriptor td, int id,
            int idPoliticaSeguridadUsuario);

        /// <summary>
        /// Records when the automatic issuer XML load last ran. It is kept apart from the manual
        /// load time above.
        /// </summary>
        void ActualizarUltimaFechaYHoraCargaAutoXmlEmisores(ITransactionDescriptor td, int id,
            DateTime dateTime);

        /// <summary>
        /// Sets the four tax-authority URLs in one call, so they change together.
        /// </summary>
        void ActualizarUrlsDgi(ITransactionDescriptor td, int id, string urlWebServiceDgi,
            string urlWebServiceConsultaDgi, string urlServicioWebDgiConsultaRut,
            string urlPublicacionCfeDgi);

        /// <summary>
        /// Sets the tax authority's receptor RUT.
        /// </summary>
        void ActualizarRutReceptorDgi(ITransactionDescriptor td, int id, string rutReceptorDgi);

        /// <summary>
        /// Writes all system mail settings in one call, including timeout in milliseconds, SSL and
        /// credentials. Every field must be passed, even when only one changes.
        /// </summary>
        void ActualizarInformacionEnvioCorreosSistema(ITransactionDescriptor td, int id,
            string smtpHost, int smtpPort, int smtpTimeoutMs, bool smtpEnableSsl,
            bool smtpAuthentication, bool smtpUseDefaultCredentials, string smtpUsername, 
            string smtpPassword, string mailFrom, string destinatariosCorreoSistema);

        /// <summary>
        /// Takes only a parameters id and a test flag, so the URL written is chosen by the
        /// environment, not passed in.
        /// </summary>
        void UpdateUrlGeoitdPos(ITransactionDescriptor td, int idParametro, bool esTest);

        /// <summary>
        /// Same shape as UpdateUrlGeoitdPos for another POS provider.
        /// </summary>
        void UpdateUrlLannoraPos(ITransactionDescriptor td, int idParametro, bool esTest);

        /// <summary>
        /// Same test-flag shape for the contact-update URL.
        /// </summary>
        void UpdateUrlActualizacionContactoDgi(ITransactionDescriptor td, int idParametro, bool esTest);
        #endregion

        #region VALOR UI

        /// <summary>
        /// The date is passed as an int, matching the numeric date used by
        /// ObtenerCertificadosDgiValidos.
        /// </summary>
        ValorUi GetValorUi(ITransactionDescriptor td, int fecha);

        /// <summary>
        /// Returns every UI value.
        /// </summary>
        List<ValorUi> GetAllValoresUi(ITransactionDescriptor td);

        /// <summary>
        /// Inserts a UI value from the entity.
        /// </summary>
        void InsertValorUi(ITransactionDescriptor td, ValorUi entity);

        /// <summary>
        /// Updates a UI value from the entity.
        /// </summary>
        void UpdateValorUi(ITransactionDescriptor td, ValorUi entity);

        #endregion


        #region REPORTE

        /// <summary>
        /// Reads a report by long id. Extended properties load only on request.
        /// </summary>
        Reporte GetReporte(ITransactionDescriptor td, long id, bool cargarPropiedadesExtendidas = false);
        /// <summary>
        /// Returns an int. The IfNotExists suffix makes it safe to call again for the same empresa,
        /// date and modoDeEnvio.
        /// </summary>
        int SetupReporteIfNotExists(ITransactionDescriptor td, int idEmpresa, DateTime fechaReporte, string modoDeEnvio);
        /// <summary>
        /// Next report to generate. A nullable id lets the caller move past the one last handled.
        /// </summary>
        Reporte GetReporteAGenerar(ITransactionDescriptor td, long? id);
        /// <summary>
        /// Returns bool. fechaGeneracion and xml are stored together with the mapeos string that
        /// was applied when the XML was built.
        /// </summary>
        bool InsertOrUpdateReportVersionXml(ITransactionDescriptor td, Reporte entity,
            DateTime fechaGeneracion, string xml, string mapeosCodigoCasaDgiAplicados);
        /// <summary>
        /// Queue head for reports to send, narrowed by send mode.
        /// </summary>
        Reporte GetPrimerReporteEncoladoDgi(ITransactionDescriptor td, long? id, string modoDeEnvio);
        /// <summary>
        /// Returns bool, so a state change that did not take effect is reported to the caller
        /// rather than thrown.
        /// </summary>
        bool SetEstadoReporte(ITransactionDescriptor td, Reporte entity, EstadoReporte estado);
        /// <summary>
        /// The company and date pair identifies one daily report. It is the same pair
        /// SetupReporteIfNotExists creates.
        /// </summary>
        Reporte GetReporteByEmpresaFecha(ITransactionDescriptor td, int idEmpresa, DateTime fechaReporte);

        #endregion

        #region REPORTE FORMS

        /// <summary>
        /// First page of reports by date.
        /// </summary>
        List<Reporte> GetReporteWithFilterByDateFirst(ITransactionDescriptor td, ReporteFilterByDate filter, 
            int pageSize, out int totalRows);
        /// <summary>
        /// Later pages by date.
        /// </summary>
        List<Reporte> GetReporteWithFilterByDatePage(ITransactionDescriptor td, ReporteFilterByDate filter, 
            int pageSize, int pageNumber);
        /// <summary>
        /// Streaming export of reports.
        /// </summary>
        void ExportarReportes(ITransactionDescriptor td, ReporteFilterByDate filter, string columns,
            char separator, out int totalRows, System.IO.TextWriter writer);
        /// <summary>
        /// DataTable export of reports.
        /// </summary>
        DataTable ExportarReportesExcel(ITransactionDescriptor td, ReporteFilterByDate filter, string columns,
            out int totalRows);

        /// <summary>
        /// Sets the send sequence of one report by id.
        /// </summary>
        void ModificarSecuenciaReporte(ITransactionDescriptor td, int idReporte, int secuenciaEnvio);
        
        /// <summary>
        /// Marks a company's report for a date for regeneration. UpdateCfeEmitido's
        /// regenerarReporteDiario flag covers the case where a CFE change should do this.
        /// </summary>
        void MarcarReporteParaRegeneracion(ITransactionDescriptor td, int idEmpresa, DateTime fechaReporte);

        #endregion        


        #region MISCELANEAS

        /// <summary>
        /// isInsert selects between insert and update, so the caller must know whether the report
        /// row already exists.
        /// </summary>
        void SaveReporte(ITransactionDescriptor td, Reporte entity, bool isInsert);

        #endregion

        #region VERSIÓN REPORTE

        /// <summary>
        /// Reads one report version. getXml keeps the payload optional.
        /// </summary>
        VersionReporte GetVersionReporte(ITransactionDescriptor td, long idVersionReporte, bool getXml);
        /// <summary>
        /// Stores the tax-authority response for a report version, from the entity.
        /// </summary>
        void UpdateRespuestaReporte(ITransactionDescriptor td, VersionReporte entity);

        #endregion
        #region VERSIÓN REPORTE FORMS

        /// <summary>
        /// First page of report versions.
        /// </summary>
        List<VersionReporte> GetVersionReporteWithFilterFirst(ITransactionDescriptor td, VersionReporteFilter filter,
            int pageSize, out int totalRows);
        /// <summary>
        /// Later pages of report versions.
        /// </summary>
        List<VersionReporte> GetVersionReporteWithFilterPage(ITransactionDescriptor td, VersionReporteFilter filter,
            int pageSize, int pageNumber);

        /// <summary>
        /// Rejection reasons for one report version.
        /// </summary>
        List<MotivoRechazoReporte> GetAllMotRechazoReporte(ITransactionDescriptor td,
            long idVersionReporte);
        /// <summary>
        /// Inserts a report version from the entity.
        /// </summary>
        void InsertVersionReporte(ITransactionDescriptor td, VersionReporte entity);        

        #endregion


        #region CATEGORIA MAIL

        /// <summary>
        /// Reads one mail category by its int value.
        /// </summary>
        CategoriaMail GetCategoriaMail(ITransactionDescriptor td, int categoria);

        /// <summary>
        /// Returns all mail categories.
        /// </summary>
        List<CategoriaMail> GetAllCategoriaMail(ITransactionDescriptor td);

        #endregion


        #region NOTIFICACION MAIL

        /// <summary>
        /// Reads one mail notification by id.
        /// </summary>
        NotificacionMail GetNotificacionMail(ITransactionDescriptor td, int id);

        /// <summary>
        /// Queue head of mail to send for one company.
        /// </summary>
        NotificacionMail GetFirstNotificacionMailToSend(ITransactionDescriptor td, int idEmpresa);

        /// <summary>
        /// Queue head narrowed by category and subcategory.
        /// </summary>
        NotificacionMail GetFirstNotificacionMailToSendForCategory(ITransactionDescriptor td,
            int category, string subCategory, int idEmpresa);
        /// <summary>
        /// Last mail for a category and subcategory, so a caller can see when one was produced
        /// before adding another.
        /// </summary>
        NotificacionMail GetLastNotificacionMailForCategory(ITransactionDescriptor td,
            int category, string subCategory, int idEmpresa);

        /// <summary>
        /// Queue head for system-level mail, with no company argument.
        /// </summary>
        NotificacionMail GetFirstSystemNotificacionMailToSend(ITransactionDescriptor td);

        /// <summary>
        /// When replacePrevious is true, an earlier pending notification can be replaced.
        /// attachments is a list that travels with the mail.
        /// </summary>
        void InsertNotificacionMail(ITransactionDescriptor td, NotificacionMail entity, bool replacePrevious, List<AdjuntoNotificacionMail> attachments);

        /// <summary>
        /// Updates a mail notification from the entity.
        /// </summary>
        void UpdateNotificacionMail(ITransactionDescriptor td, NotificacionMail entity);

        /// <summary>
        /// Attachments stored with InsertNotificacionMail, read back by notification id.
        /// </summary>
        List<AdjuntoNotificacionMail> GetAttachmentsNotificacionMail(ITransactionDescriptor td, int idNotificacionMail);

        #endregion


        #region  NOTIFICACIONMAIL SERVICE

        /// <summary>
        /// Count of alarms from a date on. idEmpresa is nullable for a count across companies.
        /// </summary>
        long CantidadAlarmasGeneradas(ITransactionDescriptor td, DateTime fechaAltaFrom, int? idEmpresa);

        #endregion


        #region NOTIFICACIONMAIL FORMS

        /// <summary>
        /// First page of mail notifications by creation date.
        /// </summary>
        List<NotificacionMail> GetNotificacionMailWithFilterByFechaAltaFirst(ITransactionDescriptor td, NotificacionMailFilterByFechaAlta filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages by creation date.
        /// </summary>
        List<NotificacionMail> GetNotificacionMailWithFilterByFechaAltaPage(ITransactionDescriptor td, NotificacionMailFilterByFechaAlta filter, int pageSize, int pageNumber);


        /// <summary>
        /// Notification panel listing. listaCategorias is one string the caller builds, and it is
        /// passed on every related call.
        /// </summary>
        List<NotificacionMailResumidoInicio> 
            GetNotificacionMailWithFilterByPanelNotificacionesFirst(ITransactionDescriptor td, 
            NotificacionMailFilterPanelNotificaciones filter, int pageSize, out int totalRows, string listaCategorias);

        /// <summary>
        /// Later panel pages. Pass the same listaCategorias as the First call so pages stay
        /// consistent.
        /// </summary>
        List<NotificacionMailResumidoInicio>
            GetNotificacionMailWithFilterByPanelNotificacionesPage(ITransactionDescriptor td,
            NotificacionMailFilterPanelNotificaciones filter, int pageSize, int pageNumber, string listaCategorias);

        /// <summary>
        /// Pending count for one user and company, using the same category string as the panel.
        /// </summary>
        int CantidadDeNotificacionesMailPendientesParaUsuario(ITransactionDescriptor td,
            int idEmpresa, string login, string listaCategorias);

        /// <summary>
        /// Marks one notification as seen by one login.
        /// </summary>
        void MarcarNotificacionMailComoVista(ITransactionDescriptor td, 
            int idNotificacion, string login);

        /// <summary>
        /// vistoHasta is an int that bounds which notifications are marked as seen.
        /// </summary>
        void MarcarNotificacionesMailComoVistas(ITransactionDescriptor td, 
            NotificacionMailFilterPanelNotificaciones filter, int vistoHasta, string listaCategorias);



        /// <summary>
        /// Administrator version of the pending count. It has no company id.
        /// </summary>
        int CantidadDeNotificacionesMailPendientesParaUsuarioAdmin(ITransactionDescriptor td, string login, string listaCategorias);
        /// <summary>
        /// Administrator version of the bulk mark-as-seen, with the same vistoHasta bound.
        /// </summary>
        void MarcarNotificacionesMailComoVistasAdmin(ITransactionDescriptor td, 
            NotificacionMailFilterPanelNotificacionesAdmin filter, int vistoHasta, string listaCategorias);
        /// <summary>
        /// Administrator panel, First call.
        /// </summary>
        List<NotificacionMailResumidoInicioAdmin> 
            GetNotificacionMailWithFilterByPanelNotificacionesFirstAdmin(ITransactionDescriptor td, 
            NotificacionMailFilterPanelNotificacionesAdmin filter, int pageSize, out int totalRows, string listaCategorias);
        /// <summary>
        /// Administrator panel, later pages.
        /// </summary>
        List<NotificacionMailResumidoInicioAdmin>
            GetNotificacionMailWithFilterByPanelNotificacionesPageAdmin(ITransactionDescriptor td,
            NotificacionMailFilterPanelNotificacionesAdmin filter, int pageSize, int pageNumber, string listaCategorias);

        /// <summary>
        /// Last mail sent for a company within two date bounds.
        /// </summary>
        NotificacionMailResumidoInicioAdmin GetNotificacionMailLastSentByIdEmpresa(ITransactionDescriptor td,
            int idEmpresa, DateTime dateFrom, DateTime dateTo);

        #endregion


        #region USUARIOS

        /// <summary>
        /// Returns the user together with the password hash, so callers can verify a password
        /// without a second read.
        /// </summary>
        UsuarioConPasswordHash GetUsuario(ITransactionDescriptor td, string login);

        /// <summary>
        /// This member takes no transaction descriptor, because permissions are derived from the
        /// TipoUsuario value alone.
        /// </summary>
        Features[] ObtenerPermisosSegunTipo(TipoUsuario tipo);

        /// <summary>
        /// Users found by a mail value. More than one user can match, so a list comes back.
        /// </summary>
        List<Usuario> GetUsuariosByMail(ITransactionDescriptor td, string login);

        /// <summary>
        /// Single validated user by mail, with the password hash.
        /// </summary>
        UsuarioConPasswordHash GetUsuarioValidadoByMail(ITransactionDescriptor td, string mail);

        /// <summary>
        /// requiereCambioDeClave defaults to true, so new users are asked to change their password
        /// unless the caller says otherwise.
        /// </summary>
        void InsertUsuario(ITransactionDescriptor td, Usuario usuario, byte[] passwordHash, bool requiereCambioDeClave = true);

        /// <summary>
        /// Updates user data. Password changes go through UpdateUsuarioPasswordHash instead.
        /// </summary>
        void UpdateUsuario(ITransactionDescriptor td, Usuario usuario);

        /// <summary>
        /// Removes a user by login.
        /// </summary>
        void EliminarUsuario(ITransactionDescriptor td, string login);

        /// <summary>
        /// The password is passed only as a hash, together with the flag and the change date.
        /// </summary>
        void UpdateUsuarioPasswordHash(ITransactionDescriptor td, string login,
            byte[] passwordHash, bool requiereCambioClave, DateTime fechaUltimoCambioClave);

        /// <summary>
        /// Writes the fields that data verification changes, from the session user entity.
        /// </summary>
        void UpdateUsuarioPorVerificacionDatos(ITransactionDescriptor td, Usuario usuarioSesion);

        #endregion


        #region USUARIOS FORMS

        /// <summary>
        /// First page of users. The logged-in user is passed, so the listing can take the caller
        /// into account.
        /// </summary>
        List<Usuario> GetUsuariosWithFilterFirst(ITransactionDescriptor td, UsuariosFilter filter, int pageSize, Usuario usuarioLogueado, out int totalRows);
        /// <summary>
        /// Later user pages, with the same logged-in user.
        /// </summary>
        List<Usuario> GetUsuariosWithFilterPage(ITransactionDescriptor td, UsuariosFilter filter, int pageSize, int pageNumber, Usuario usuarioLogueado);
        /// <summary>
        /// Every user of one company, keyed by RUT string.
        /// </summary>
        List<Usuario> GetAllUsers(ITransactionDescriptor td, string rutEmpresa);

        #endregion


        #region WebAuthnCredential

        /// <summary>
        /// All WebAuthn credentials of one login.
        /// </summary>
        List<WebAuthnCredential> GetCredentialsByUser(ITransactionDescriptor td, string login);

        /// <summary>
        /// Lookup by credential id string, used when a client presents a credential.
        /// </summary>
        WebAuthnCredential GetCredentialByCredentialId(ITransactionDescriptor td,
            string credentialId);

        /// <summary>
        /// Registers a new credential for a user.
        /// </summary>
        void AddCredentialToUser(ITransactionDescriptor td, WebAuthnCredential credential);

        /// <summary>
        /// counter is stored per credentialId. Callers update it after each successful assertion.
        /// </summary>
        void UpdateWebAuthnCredentialCounter(ITransactionDescriptor td, string credentialId, int counter);

        #endregion
        #region SERVICE

        /// <summary>
        /// Takes only a descriptor and disables expired operators of one kind. It is suited to a
        /// scheduled sweep.
        /// </summary>
        void DeshabilitarOperadoresCylarixVencidos(ITransactionDescriptor td);
        /// <summary>
        /// Features for a user entity. ObtenerPermisosSegunTipo covers the type-only case.
        /// </summary>
        List<Features> GetUserFeatures(ITransactionDescriptor td, Usuario usuario);
        /// <summary>
        /// Stores the second-factor secret for a login.
        /// </summary>
        void HabilitarAutenticacionDobleFactor(ITransactionDescriptor td, string login, string secreto);
        /// <summary>
        /// Turns second factor off for a login.
        /// </summary>
        void DeshabilitarAutenticacionDobleFactor(ITransactionDescriptor td, string login);
        /// <summary>
        /// Per-user security policy, matching the company and parameters versions.
        /// </summary>
        void ActualizarIdPoliticaSeguridadUsuario(ITransactionDescriptor td, string login, int idPoliticaSeguridadUsuario);
        /// <summary>
        /// cantidadAccesosSinAutenticador is optional. When it is null, only the date of the last
        /// login is written.
        /// </summary>
        void RegistrarAccesoExitosoUsuario(ITransactionDescriptor td, string login, DateTime fechaUltimoIngreso, int? cantidadAccesosSinAutenticador = null);
        /// <summary>
        /// Records a failed login attempt by login.
        /// </summary>
        void RegistrarFalloDeAcceso(ITransactionDescriptor td, string login);
        /// <summary>
        /// Writes the lockout date from the user entity.
        /// </summary>
        void ActualizarBloqueadoHastaPorFallos(ITransactionDescriptor td, Usuario usuario);
        /// <summary>
        /// Writes the count of logins without an authenticator from the user entity.
        /// </summary>
        void ActualizarCantidadAccesosSinAutenticador(ITransactionDescriptor td, Usuario usuario);
        /// <summary>
        /// cantMaxIngresosConsecSinAut is the threshold passed in by the caller, not read from
        /// storage here.
        /// </summary>
        void DesbloquearUsuarioBloqueadoPorFallosDeLogin(ITransactionDescriptor td, string login, int cantMaxIngresosConsecSinAut);
        /// <summary>
        /// Clears the failed-login counter. This is normally paired with a successful login.
        /// </summary>
        void ReiniciarContadorFallosDeAcceso(ITransactionDescriptor td, string login);

        #endregion


        #region PARAMETRO NIVEL DE SISTEMA

        /// <summary>
        /// System-level parameter by name.
        /// </summary>
        ParametroNvDeSistema GetParametroNvDeSistema(ITransactionDescriptor td, string nombre);

        /// <summary>
        /// Inserts a system-level parameter.
        /// </summary>
        void InsertParametroNvDeSistema(ITransactionDescriptor td, ParametroNvDeSistema entity);

        /// <summary>
        /// Updates a system-level parameter.
        /// </summary>
        void UpdateParametroNvDeSistema(ITransactionDescriptor td, ParametroNvDeSistema entity);

        #endregion


        #region PARAMETRO NIVEL DE EMPRESA

        /// <summary>
        /// Company-level parameter keyed by company and name.
        /// </summary>
        ParametroNvDeEmpresa GetParametroNvDeEmpresa(ITransactionDescriptor td, int idEmpresa, string nombre);

        /// <summary>
        /// Inserts a company-level parameter.
        /// </summary>
        void InsertParametroNvDeEmpresa(ITransactionDescriptor td, ParametroNvDeEmpresa entity);

        /// <summary>
        /// Updates a company-level parameter.
        /// </summary>
        void UpdateParametroNvDeEmpresa(ITransactionDescriptor td, ParametroNvDeEmpresa entity);

        #endregion


        #region PARAMETRO NIVEL DE USUARIO

        /// <summary>
        /// User-level parameter keyed by login and name.
        /// </summary>
        ParametroNvDeUsuario GetParametroNvDeUsuario(ITransactionDescriptor td, string login, string nombre);

        /// <summary>
        /// Inserts a user-level parameter.
        /// </summary>
        void InsertParametroNvDeUsuario(ITransactionDescriptor td, ParametroNvDeUsuario entity);

        /// <summary>
        /// Updates a user-level parameter.
        /// </summary>
        void UpdateParametroNvDeUsuario(ITransactionDescriptor td, ParametroNvDeUsuario entity);

        #endregion

        #region CONFIGURACION VALIDADOR TOTALES
        /// <summary>
        /// Reads one totals-validator configuration by id.
        /// </summary>
        ConfiguracionValidadorTotales GetConfiguracionValidadorTotales(ITransactionDescriptor td, int id);
        /// <summary>
        /// All totals-validator configurations of one company.
        /// </summary>
        List<ConfiguracionValidadorTotales> GetConfiguracionValidadorTotalesParaEmpresa(ITransactionDescriptor td, int idEmpresa);
        /// <summary>
        /// Returns the new id as an int. The same pattern applies to the other
        /// Insert...Configuracion members that return int.
        /// </summary>
        int InsertConfiguracionValidadorTotales(ITransactionDescriptor td, ConfiguracionValidadorTotales entity);
        /// <summary>
        /// Updates a totals-validator configuration from the entity.
        /// </summary>
        void UpdateConfiguracionValidadorTotales(ITransactionDescriptor td, ConfiguracionValidadorTotales entity);


        #endregion

        #region CONFIGURACION VALIDADOR IMPUESTOS

        /// <summary>
        /// Reads one tax-validator configuration by id.
        /// </summary>
        ConfiguracionValidadorImpuestos GetConfiguracionValidadorImpuestos(ITransactionDescriptor td, int id);
        /// <summary>
        /// All tax-validator configurations of one company.
        /// </summary>
        List<ConfiguracionValidadorImpuestos> GetConfiguracionValidadorImpuestosParaEmpresa(ITransactionDescriptor td, int idEmpresa);
        /// <summary>
        /// Returns the new configuration id as an int.
        /// </summary>
        int InsertConfiguracionValidadorImpuestos(ITransactionDescriptor td, ConfiguracionValidadorImpuestos entity);
        /// <summary>
        /// Updates a tax-validator configuration.
        /// </summary>
        void UpdateConfiguracionValidadorImpuestos(ITransactionDescriptor td, ConfiguracionValidadorImpuestos entity);


        #endregion

        #region CONFIGURACION VALIDADOR COMPARACION DE LINEAS


        /// <summary>
        /// Reads one header-versus-detail validator configuration by id.
        /// </summary>
        ConfiguracionValidadorCabVsDet GetConfiguracionValidadorCabVsDet(ITransactionDescriptor td, int id);
        /// <summary>
        /// Company list of header-versus-detail configurations.
        /// </summary>
        List<ConfiguracionValidadorCabVsDet> GetConfiguracionValidadorCabVsDetParaEmpresa(ITransactionDescriptor td, int idEmpresa);
        /// <summary>
        /// Returns the new id as an int.
        /// </summary>
        int InsertConfiguracionValidadorCabVsDet(ITransactionDescriptor td, ConfiguracionValidadorCabVsDet entity);
        /// <summary>
        /// Updates a header-versus-detail configuration.
        /// </summary>
        void UpdateConfiguracionValidadorCabVsDet(ITransactionDescriptor td, ConfiguracionValidadorCabVsDet entity);
        #endregion


        #region NOTIFICACIONES DE ERP

        /// <summary>
        /// Queue head of ERP notifications, with no company or type filter.
        /// </summary>
        Notificacion GetFirstNotificacionToSend(ITransactionDescriptor td);

        /// <summary>
        /// Queue head for one notification type.
        /// </summary>
        Notificacion GetFirstNotificacionToSendForType(ITransactionDescriptor td,
            TipoNotificacion tipoNotificacion);

        /// <summary>
        /// Inserts an ERP notification from the entity.
        /// </summary>
        void InsertNotificacion(ITransactionDescriptor td, Notificacion entity);

        /// <summary>
        /// Updates an ERP notification from the entity.
        /// </summary>
        void UpdateNotificacion(ITransactionDescriptor td, Notificacion entity);

        /// <summary>
        /// Counts per state for a company and creation date, in the summary shape.
        /// </summary>
        List<NotificacionResumido> ObtenerCantidadNotificacionesPorEstadoParaFechaAlta(ITransactionDescriptor td, int idEmpresa, DateTime fechaAlta);

        /// <summary>
        /// Start of the pull iteration. Its id is then passed to SelectNextNotificacionPullToSend.
        /// </summary>
        Notificacion SelectFirstNotificacionPullToSend(ITransactionDescriptor td, int idEmpresa);
        /// <summary>
        /// The Next... variants take the last id seen, so callers iterate the pull queue one
        /// notification at a time.
        /// </summary>
        Notificacion SelectNextNotificacionPullToSend(ITransactionDescriptor td, int idEmpresa,
            int id);
        /// <summary>
        /// Start of the pull iteration for one type.
        /// </summary>
        Notificacion SelectFirstNotificacionPorTipoPullToSend(ITransactionDescriptor td, int idEmpresa,
            TipoNotificacion tipoNotificacion);
        /// <summary>
        /// Next notification of that type after the given id.
        /// </summary>
        Notificacion SelectNextNotificacionPorTipoPullToSend(ITransactionDescriptor td, int idEmpresa,
            TipoNotificacion tipoNotificacion, int id);

        #endregion


        # region NOTIFICACIONES DE ERP FORMS

        /// <summary>
        /// First page of ERP notifications by date.
        /// </summary>
        List<Notificacion> GetNotificacionesWithFilterByDateFirst(ITransactionDescriptor td,
            NotificacionFilterByDate filter, int pageSize, out int totalRows);

        /// <summary>
        /// Later pages by date.
        /// </summary>
        List<Notificacion> GetNotificacionesWithFilterByDatePage(ITransactionDescriptor td,
            NotificacionFilterByDate filter, int pageSize, int pageNumber);

        /// <summary>
        /// Reads a notification by id with no company scope.
        /// </summary>
        Notificacion SelectNotificacionById(ITransactionDescriptor td, int id);

        /// <summary>
        /// Reads a notification by id within a company's queue.
        /// </summary>
        Notificacion SelectNotificacionByIdEnCola(ITransactionDescriptor td, int idEmpresa,
            int id);

        #endregion


        #region PARAMETRO NOTIFICADOR

        /// <summary>
        /// Notifier parameter keyed by company, notifier type and name.
        /// </summary>
        ParametroNotificador GetParametroNotificador(ITransactionDescriptor td, int idEmpresa,
            TipoNotificador tipoNotificador, string nombre);

        /// <summary>
        /// All parameters of one notifier type for a company. InsertEmpresa and UpdateEmpresa take
        /// such lists.
        /// </summary>
        List<ParametroNotificador> GetAllParametroNotificador(ITransactionDescriptor td, int idEmpresa,
            TipoNotificador tipoNotificador);

        /// <summary>
        /// Inserts a notifier parameter.
        /// </summary>
        void InsertParametroNotificador(ITransactionDescriptor td, ParametroNotificador entity);

        /// <summary>
        /// Updates a notifier parameter.
        /// </summary>
        void UpdateParametroNotificador(ITransactionDescriptor td, ParametroNotificador entity);

        /// <summary>
        /// Deletes by the same three-part key used by GetParametroNotificador.
        /// </summary>
        void DeleteParametroNotificador(ITransactionDescriptor td, int idEmpresa,
            TipoNotificador tipoNotificador, string nombre);

        #endregion


        #region CF-E EMITIDO POR ENSOBRAR

        /// <summary>
        /// Queues an issued CFE for packing into an envelope.
        /// </summary>
        void InsertCfeEmitidoPorEnsobrar(ITransactionDescriptor td, CfeEmitidoPorEnsobrar entity);

        /// <summary>
        /// First queued entry for a company. It gives the RUT used in the per-RUT batch call that
        /// follows.
        /// </summary>
        CfeEmitidoPorEnsobrar SelectPrimerCfeEmitidoBatchPorEnsobrar(ITransactionDescriptor td, int idEmpresa);

        /// <summary>
        /// idCfeAExcluir removes the CFE already in hand from the batch for that RUT.
        /// </summary>
        List<CfeEmitidoPorEnsobrar> SelectCfeEmitidoBatchPorEnsobrarParaRut(
            ITransactionDescriptor td, int idEmpresa, string rutReceptorElectronico,
            long idCfeAExcluir);        

        /// <summary>
        /// Removes the queue entry for one CFE and company once it is packed.
        /// </summary>
        void DeleteCfeEmitidoPorEnsobrar(ITransactionDescriptor td, long idCfeEmitido, int idEmpresa);

        #endregion


        #region REPORTE CF-E ANULADO

        /// <summary>
        /// Reads the void report by id. getXml is optional.
        /// </summary>
        ReporteCfeAnulado GetReporteCfeAnulado(ITransactionDescriptor td, long id, bool getXml);
        /// <summary>
        /// Returns the id as a long. The IfNotExists suffix means a repeated insert of the same
        /// entity is expected by design.
        /// </summary>
        long InsertReporteCfeAnuladoIfNotExists(ITransactionDescriptor td, ReporteCfeAnulado entity);

        #endregion


        #region ANULACION CF-E RECIBIDO

        /// <summary>
        /// Reads one void record of a received CFE.
        /// </summary>
        CfeRecibidoAnulado GetCfeRecibidoAnulado(ITransactionDescriptor td, long id);

        /// <summary>
        /// Returns the new void record id as a long.
        /// </summary>
        long InsertCfeRecibidoAnulado(ITransactionDescriptor td, CfeRecibidoAnulado entity);

        /// <summary>
        /// Deletes a void record by id.
        /// </summary>
        void DeleteCfeRecibidoAnulado(ITransactionDescriptor td, long idCfeRecibidoAnulado);

        /// <summary>
        /// Looks up a void by the issuer RUC, type, serie, numero and CFE date, for when no id is
        /// known.
        /// </summary>
        CfeRecibidoAnulado GetCfeRecibidoAnuladoByNumero(ITransactionDescriptor td, string rucEmisor, CfeTypes tipoCfe,
            string serie, int numero, DateTime fechaComprobante);

        #endregion


        #region CFE ALMACENADO

        /// <summary>
        /// Reads a stored CFE. obtenerModelo chooses whether its model is loaded.
        /// </summary>
        CfeAlmacenado GetCfeAlmacenado(ITransactionDescriptor td, long id, bool obtenerModelo);

        /// <summary>
        /// Returns the new stored-CFE id as a long.
        /// </summary>
        long InsertCfeAlmacenado(ITransactionDescriptor td, CfeAlmacenado entidad);

        /// <summary>
        /// Updates a stored CFE from the entity.
        /// </summary>
        void UpdateCfeAlmacenado(ITransactionDescriptor td, CfeAlmacenado entidad);

        /// <summary>
        /// Clears the legends of a stored CFE. InsertLeyendasObligatoriasCfeAlmacenado then writes
        /// the new set, so call them in that order.
        /// </summary>
        void DeleteLeyendasObligatoriasCfeAlmacenado(ITransactionDescriptor td, long idCfeAlmacenado);

        /// <summary>
        /// Writes the legend ids as a List&lt;int&gt;, though GetLeyendaObligatoria takes a long
        /// id.
        /// </summary>
        void InsertLeyendasObligatoriasCfeAlmacenado(ITransactionDescriptor td, long idCfeAlmacenado, List<int> leyendas);        

        /// <summary>
        /// Marks the stored CFE as removed by id instead of deleting the row, unlike
        /// DeleteCfeAlmacenado.
        /// </summary>
        void BajaLogicaCfeAlmacenado(ITransactionDescriptor td, long id);

        #endregion

        #region CFE ALMACENADO FORMS

        /// <summary>
        /// Physical delete, given the whole entity.
        /// </summary>
        void DeleteCfeAlmacenado(ITransactionDescriptor td, CfeAlmacenado entidad);

        /// <summary>
        /// First page of stored CFE with a per-user filter.
        /// </summary>
        List<CfeAlmacenado> GetCfeAlmacenadosWithFilterFirst(ITransactionDescriptor td,
            CfeAlmacenadoFiltroPorUsuario filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages of stored CFE.
        /// </summary>
        List<CfeAlmacenado> GetCfeAlmacenadosWithFilterPage(ITransactionDescriptor td,
            CfeAlmacenadoFiltroPorUsuario filter, int pageSize, int pageNumber);

        #endregion


        #region BITACORA CFE ALMACENADO

        /// <summary>
        /// Log entries of one stored CFE.
        /// </summary>
        List<BitacoraCfeAlmacenado> GetBitacoraParaCfeAlmacenado(ITransactionDescriptor td, long idCfeAlmacenado);

        /// <summary>
        /// Returns the new log entry id.
        /// </summary>
        long InsertBitacoraCfeAlmacenado(ITransactionDescriptor td, BitacoraCfeAlmacenado entidad);

        #endregion


        #region BITACORA CF-E EMITIDO

        /// <summary>
        /// Log of one issued CFE.
        /// </summary>
        List<BitacoraCfeEmitido> GetBitacoraParaCfeEmitido(ITransactionDescriptor td, long idCfeEmitido);

        /// <summary>
        /// Log from the versioned copy.
        /// </summary>
        List<BitacoraCfeEmitido> GetBitacoraParaCfeEmitidoVersionado(ITransactionDescriptor td, long idCfeEmitido);
        
        /// <summary>
        /// Returns the log id. versionado chooses the versioned store.
        /// </summary>
        long InsertBitacoraCfeEmitido(ITransactionDescriptor td, BitacoraCfeEmitido entidad,
            bool versionado = false);
        /// <summary>
        /// Deletes all log rows keyed by the issued CFE id.
        /// </summary>
        void DeleteBitacoraCfeEmitido(ITransactionDescriptor td, long idCfeEmitido);

        #endregion


        #region BITACORA SOBRE EMITIDO

        /// <summary>
        /// Log of one issued envelope.
        /// </summary>
        List<BitacoraSobreEmitido> GetBitacoraParaSobreEmitido(ITransactionDescriptor td, long idSobreEmitido);

        /// <summary>
        /// Returns the new envelope log id.
        /// </summary>
        long InsertBitacoraSobreEmitido(ITransactionDescriptor td, BitacoraSobreEmitido entidad);

        #endregion


        #region BITACORA CF-E RECIBIDO

        /// <summary>
        /// Log of one received CFE.
        /// </summary>
        List<BitacoraCfeRecibido> GetBitacoraParaCfeRecibido(ITransactionDescriptor td, long idCfeRecibido);

        /// <summary>
        /// Returns the new log id.
        /// </summary>
        long InsertBitacoraCfeRecibido(ITransactionDescriptor td, BitacoraCfeRecibido entidad);

        #endregion


        #region BITACORA SOBRE RECIBIDO

        /// <summary>
        /// Log of one received envelope.
        /// </summary>
        List<BitacoraSobreRecibido> GetBitacoraParaSobreRecibido(ITransactionDescriptor td, long idSobreRecibido);

        /// <summary>
        /// Returns the new log id.
        /// </summary>
        long InsertBitacoraSobreRecibido(ITransactionDescriptor td, BitacoraSobreRecibido entidad);

        #endregion


        #region HOMOLOGACION

        /// <summary>
        /// Takes the whole company entity and resets the homologation data for it.
        /// </summary>
        void ReiniciarBaseHomologacion(ITransactionDescriptor td, Empresa empresa);

        #endregion


        #region BITACORA USUARIO

        /// <summary>
        /// Returns the new user-log id.
        /// </summary>
        long InsertBitacoraUsuario(ITransactionDescriptor td, BitacoraUsuario entidad);

        #endregion

        #region BITACORA USUARIO FORM
        /// <summary>
        /// First page of the user log. The logged-in user is passed, as in the user listing.
        /// </summary>
        List<BitacoraUsuario> GetBitacoraUsuarioWithFilterByFechaFirst(ITransactionDescriptor td,
            BitacoraUsuarioFiltroFecha filter, int pageSize, Usuario usuarioLogueado,
            out int totalRows);
        /// <summary>
        /// Later pages of the user log.
        /// </summary>
        List<BitacoraUsuario> GetBitacoraUsuarioWithFilterByFechaPage(ITransactionDescriptor td,
            BitacoraUsuarioFiltroFecha filter, int pageSize, int pageNumber, Usuario usuarioLogueado);

        #endregion


        #region BITACORA REPORTE DIARIO

        /// <summary>
        /// Log of one daily report, keyed by report id.
        /// </summary>
        List<BitacoraReporteDiario> GetBitacoraParaReporteDiario(ITransactionDescriptor td, long idReporte);

        /// <summary>
        /// Returns the new report-log id.
        /// </summary>
        long InsertBitacoraReporteDiario(ITransactionDescriptor td, BitacoraReporteDiario entidad);

        #endregion


        #region ETIQUETA CF-E EMITIDO

        /// <summary>
        /// Returns the new label id as an int.
        /// </summary>
        int InsertEtiquetaCfeEmitido(ITransactionDescriptor td, EtiquetaCfeEmitido entidad);
        /// <summary>
        /// Reads a label by id.
        /// </summary>
        EtiquetaCfeEmitido GetEtiquetaCfeEmitido(ITransactionDescriptor td, int id);
        /// <summary>
        /// Updates a label.
        /// </summary>
        void UpdateEtiquetaCfeEmitido(ITransactionDescriptor td, EtiquetaCfeEmitido entidad);
        /// <summary>
        /// Deletes a label by id.
        /// </summary>
        void DeleteEtiquetaCfeEmitido(ITransactionDescriptor td, int id);
        /// <summary>
        /// All labels of a company.
        /// </summary>
        List<EtiquetaCfeEmitido> GetEtiquetasCfeEmitidoEmpresa(ITransactionDescriptor td, int idEmpresa);
        
        /// <summary>
        /// First page of labels.
        /// </summary>
        List<EtiquetaCfeEmitido> GetEtiquetasCfeEmitidosWithFilterFirst(ITransactionDescriptor td,
            EtiquetaCfeEmitidoFilter filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later label pages.
        /// </summary>
        List<EtiquetaCfeEmitido> GetEtiquetasCfeEmitidosWithFilterPage(ITransactionDescriptor td,
            EtiquetaCfeEmitidoFilter filter, int pageSize, int pageNumber);

        /// <summary>
        /// Ids of the labels attached to one issued CFE.
        /// </summary>
        List<int> GetEtiquetasDeCfeEmitidoEmpresa(ITransactionDescriptor td, long idCfeEmitido);

        /// <summary>
        /// Attaches one label to many CFE in one call.
        /// </summary>
        void AsignarEtiquetaACfesEmitidos(ITransactionDescriptor td,
            int idEtiquetaCfeEmitido, List<long> listaIdCfeEmitidos);

        /// <summary>
        /// Detaches one label from the listed CFE.
        /// </summary>
        void RemoverEtiquetaDeCfesEmitidos(ITransactionDescriptor td,
            int idEtiquetaCfeEmitido, List<long> listaIdCfeEmitidos);

        /// <summary>
        /// Reports whether one label is attached to one CFE.
        /// </summary>
        bool EtiquetaAsociadaCfeEmitido(ITransactionDescriptor td, int idEtiqueta, long idCfe);

        #endregion


        #region RANGOS ANULADOS EN REPORTE

        /// <summary>
        /// cantidadMaxima caps how many anulled ranges are returned for one report.
        /// </summary>
        List<RangoCfeAnulado> ObtenerRangosAInformarAnuladosEnReporte(ITransactionDescriptor td, int idEmpresa,
            DateTime fechaReporte, CfeTypes tipoCfe, long cantidadMaxima);

        /// <summary>
        /// Links a void range to a report date. It pairs with
        /// ObtenerRangosAInformarAnuladosEnReporte.
        /// </summary>
        void AsignarRangoCfeAnuladoAReporte(ITransactionDescriptor td, int idRangoCfeAnulado, DateTime fechaReporte);

        #endregion


        #region BITACORA DE RECEPCION

        /// <summary>
        /// Returns the new reception-log id.
        /// </summary>
        long InsertBitacoraDeRecepcion(ITransactionDescriptor td, BitacoraDeRecepcion entidad);

        /// <summary>
        /// First page of the reception log.
        /// </summary>
        List<BitacoraDeRecepcion> GetBitacoraDeRecepcionWithFilterByFechaFirst(ITransactionDescriptor td,
            BitacoraDeRecepcionFiltroFecha filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages of the reception log.
        /// </summary>
        List<BitacoraDeRecepcion> GetBitacoraDeRecepcionWithFilterByFechaPage(ITransactionDescriptor td,
            BitacoraDeRecepcionFiltroFecha filter, int pageSize, int pageNumber);

        /// <summary>
        /// Returns the received file, compressed, as a string for one entry.
        /// </summary>
        string GetBitacoraDeRecepcionArchivoRecibidoComprimido(ITransactionDescriptor td, long idBitacoraDeRecepcion);

        /// <summary>
        /// The two flags choose whether the file and the error text are loaded. The getters below
        /// read each one on its own.
        /// </summary>
        BitacoraDeRecepcion GetBitacoraDeRecepcion(ITransactionDescriptor td, long id, bool cargarArchivoRecibido,
            bool cargarError);

        /// <summary>
        /// Returns only the error text of one entry.
        /// </summary>
        string GetBitacoraDeRecepcionError(ITransactionDescriptor td, long idBitacoraDeRecepcion);

        /// <summary>
        /// Counts errors for a company from a date on, as a long.
        /// </summary>
        long ContarErroresEnBitacoraDeRecepcion(ITransactionDescriptor td, int idEmpresa, DateTime fecha);

        #endregion


        #region PROCESO ACTUALIZACION BACKGROUND

        /// <summary>
        /// Returns the first pending background process, or nothing when the queue is empty.
        /// </summary>
        ProcesoActualizacionBackground ObtenerPrimerProcesoActualizacionBackgroundPendiente(ITransactionDescriptor td);

        /// <summary>
        /// Saves the state carried on the process object.
        /// </summary>
        void ActualizarEstadoProcesoActualizacionBackground(ITransactionDescriptor td,
            ProcesoActualizacionBackground proceso);

        #endregion


        #region ETIQUETA CF-E RECIBIDO

        /// <summary>
        /// Returns the new label id.
        /// </summary>
        int InsertEtiquetaCfeRecibido(ITransactionDescriptor td, EtiquetaCfeRecibido entidad);
        /// <summary>
        /// Reads a received-CFE label by id.
        /// </summary>
        EtiquetaCfeRecibido GetEtiquetaCfeRecibido(ITransactionDescriptor td, int id);
        /// <summary>
        /// Updates a received-CFE label.
        /// </summary>
        void UpdateEtiquetaCfeRecibido(ITransactionDescriptor td, EtiquetaCfeRecibido entidad);
        /// <summary>
        /// Deletes a received-CFE label by id.
        /// </summary>
        void DeleteEtiquetaCfeRecibido(ITransactionDescriptor td, int id);
        /// <summary>
        /// All received-CFE labels of a company.
        /// </summary>
        List<EtiquetaCfeRecibido> GetEtiquetasCfeRecibidoEmpresa(ITransactionDescriptor td, int idEmpresa);

        /// <summary>
        /// First page of received-CFE labels.
        /// </summary>
        List<EtiquetaCfeRecibido> GetEtiquetasCfeRecibidosWithFilterFirst(ITransactionDescriptor td,
            EtiquetaCfeRecibidoFilter filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages of received-CFE labels.
        /// </summary>
        List<EtiquetaCfeRecibido> GetEtiquetasCfeRecibidosWithFilterPage(ITransactionDescriptor td,
            EtiquetaCfeRecibidoFilter filter, int pageSize, int pageNumber);

        /// <summary>
        /// Label ids on one received CFE.
        /// </summary>
        List<int> GetEtiquetasDeCfeRecibidoEmpresa(ITransactionDescriptor td, long idCfeRecibido);

        /// <summary>
        /// Attaches one label to many received CFE.
        /// </summary>
        void AsignarEtiquetaACfesRecibidos(ITransactionDescriptor td,
            int idEtiquetaCfeRecibido, List<long> listaIdCfeRecibidos);

        /// <summary>
        /// Detaches one label from the listed received CFE.
        /// </summary>
        void RemoverEtiquetaDeCfesRecibidos(ITransactionDescriptor td,
            int idEtiquetaCfeRecibido, List<long> listaIdCfeRecibidos);

        /// <summary>
        /// Reports whether one label is attached to one received CFE.
        /// </summary>
        bool EtiquetaAsociadaCfeRecibido(ITransactionDescriptor td, int idEtiqueta, long idCfe);

        #endregion


        #region XML COMPRIMIDOS

        /// <summary>
        /// Reads a compressed envelope by id.
        /// </summary>
        SobreEmitidoXmlComprimido GetSobreEmitidoXmlComprimido(ITransactionDescriptor td, long id);
        /// <summary>
        /// Inserts a compressed envelope.
        /// </summary>
        void InsertSobreEmitidoXmlComprimido(ITransactionDescriptor td, SobreEmitidoXmlComprimido entity);
        /// <summary>
        /// Updates a compressed envelope. It is the only compressed type here with an update.
        /// </summary>
        void UpdateSobreEmitidoXmlComprimido(ITransactionDescriptor td, SobreEmitidoXmlComprimido entity);

        /// <summary>
        /// Reads compressed received-CFE XML by id.
        /// </summary>
        CfeRecibidoXmlComprimido GetCfeRecibidoXmlComprimido(ITransactionDescriptor td, long id);
        /// <summary>
        /// Inserts compressed received-CFE XML.
        /// </summary>
        void InsertCfeRecibidoXmlComprimido(ITransactionDescriptor td, CfeRecibidoXmlComprimido entity);

        /// <summary>
        /// Reads a compressed received envelope by id.
        /// </summary>
        SobreRecibidoXmlComprimido GetSobreRecibidoXmlComprimido(ITransactionDescriptor td, long id);
        /// <summary>
        /// Inserts a compressed received envelope.
        /// </summary>
        void InsertSobreRecibidoXmlComprimido(ITransactionDescriptor td, SobreRecibidoXmlComprimido entity);

        #endregion


        #region POLITICA SEGURIDAD USUARIO

        /// <summary>
        /// Reads a security policy by id.
        /// </summary>
        PoliticaSeguridadUsuario GetPoliticaSeguridadUsuario(ITransactionDescriptor td, int idPoliticaSeguridadUsuario);
        /// <summary>
        /// Returns the new policy id.
        /// </summary>
        int InsertPoliticaSeguridadUsuario(ITransactionDescriptor td, PoliticaSeguridadUsuario entidad);
        /// <summary>
        /// Updates a security policy.
        /// </summary>
        void UpdatePoliticaSeguridadUsuario(ITransactionDescriptor td, PoliticaSeguridadUsuario entidad);

        /// <summary>
        /// Adds a password hash to a login's history with its timestamp. ExisteEnHistorialClaves
        /// reads that history back.
        /// </summary>
        void InsertHistorialClaves(ITransactionDescriptor td, string login, DateTime fechaYHora, byte[] passwordHash);
        /// <summary>
        /// cantidadAContemplar limits how many past hashes are compared against.
        /// </summary>
        bool ExisteEnHistorialClaves(ITransactionDescriptor td, string login, byte[] passwordHash, int cantidadAContemplar);

        #endregion


        #region CLIENTE

        /// <summary>
        /// Reads a client by id. Extra data loads only when asked for.
        /// </summary>
        Cliente GetCliente(ITransactionDescriptor td, long id, bool cargarDatosAdicionales = false);
        /// <summary>
        /// Inserts a client.
        /// </summary>
        void InsertCliente(ITransactionDescriptor td, Cliente entity);
        /// <summary>
        /// Updates a client.
        /// </summary>
        void UpdateCliente(ITransactionDescriptor td, Cliente entity);
        /// <summary>
        /// Deletes a client, given the entity.
        /// </summary>
        void DeleteCliente(ITransactionDescriptor td, Cliente entity);
        /// <summary>
        /// Unpaged search. Currencies and extra addresses load only on request.
        /// </summary>
        List<Cliente> BuscarClientes(ITransactionDescriptor td, ClientesFilter filtro, bool cargarMonedas = false,
            bool cargarDireccionesAdicionales = false);
        /// <summary>
        /// Extra addresses of one client.
        /// </summary>
        List<DireccionAdicionalCliente> ObtenerDireccionesAdicionalesCliente(ITransactionDescriptor td, long idCliente);
        /// <summary>
        /// Removes the account-statement data for one client, company and currency.
        /// </summary>
        void EliminarEstadoCuentaCliente(ITransactionDescriptor td, long id, int idEmpresa, string moneda);
        /// <summary>
        /// Supplier-side match of the call above.
        /// </summary>
        void EliminarEstadoCuentaProveedor(ITransactionDescriptor td, long id, int idEmpresa, string moneda);
        /// <summary>
        /// Fills credit limits onto the client passed in. It returns void, so the client object
        /// carries the result.
        /// </summary>
        void CargarLimitesCreditoCliente(ITransactionDescriptor td, Cliente c);

        /// <summary>
        /// First page of clients.
        /// </summary>
        List<Cliente> GetClientesWithFilterFirst(ITransactionDescriptor td, ClientesFilter filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later client pages. cargarMonedas defaults to true here, while it defaults to false on
        /// BuscarClientes.
        /// </summary>
        List<Cliente> GetClientesWithFilterPage(ITransactionDescriptor td, ClientesFilter filter, int pageSize, int pageNumber,
            bool cargarMonedas = true);

        /// <summary>
        /// The client of an issued CFE by id.
        /// </summary>
        Cliente GetClienteFromCfeEmitido(ITransactionDescriptor td, long idCfe);
        /// <summary>
        /// The client behind a received document, given the document and its reference type.
        /// </summary>
        Cliente GetClienteFromCfeRecibido(ITransactionDescriptor td, CfeBase comprobante, TipoReferencia tipo);

        /// <summary>
        /// DataTable export of clients.
        /// </summary>
        DataTable ExportarClientesExcel(ITransactionDescriptor td, ClientesFilter filter, string columns, out int totalRows);
        /// <summary>
        /// DataTable export of the clients of a planned recurring bill.
        /// </summary>
        DataTable ExportarClientesExcelByIdFacturacionRecurrentePlanificada(ITransactionDescriptor td, int idPlanificada,
            string columns, out int totalRows);
        /// <summary>
        /// Streaming export of clients.
        /// </summary>
        void ExportarClientes(ITransactionDescriptor td, ClientesFilter filter, string columns, char separator,
            out int totalRows, System.IO.TextWriter writer);

        #endregion


        #region ADENDA PREDEFINIDA

        /// <summary>
        /// Reads a predefined adenda by id.
        /// </summary>
        AdendaPredefinida GetAdendaPredefinida(ITransactionDescriptor td, int id);
        /// <summary>
        /// Inserts a predefined adenda.
        /// </summary>
        void InsertAdendaPredefinida(ITransactionDescriptor td, AdendaPredefinida entity);
        /// <summary>
        /// Updates a predefined adenda.
        /// </summary>
        void UpdateAdendaPredefinida(ITransactionDescriptor td, AdendaPredefinida entity);
        /// <summary>
        /// Deletes a predefined adenda, given the entity.
        /// </summary>
        void DeleteAdendaPredefinida(ITransactionDescriptor td, AdendaPredefinida entity);
        /// <summary>
        /// All predefined adendas of a company.
        /// </summary>
        List<AdendaPredefinida> GetAllAdendaPredefinida(ITransactionDescriptor td, int idEmpresa);

        #endregion


        #region PRODUCTO

        /// <summary>
        /// The price and retention flags both default to false, so plain reads skip those extra
        /// loads.
        /// </summary>
        Producto GetProducto(ITransactionDescriptor td, long id, bool cargarPrecios = false, bool cargarRetenciones = false);
        /// <summary>
        /// Inserts a product.
        /// </summary>
        void InsertProducto(ITransactionDescriptor td, Producto entity);
        /// <summary>
        /// Updates a product.
        /// </summary>
        void UpdateProducto(ITransactionDescriptor td, Producto entity);
        /// <summary>
        /// Deletes a product, given the entity.
        /// </summary>
        void DeleteProducto(ITransactionDescriptor td, Producto entity);
        /// <summary>
        /// cargarRetenciones is a nullable bool, unlike the plain bool on GetProducto.
        /// </summary>
        Producto BuscarProductoPorCodigoNombre(ITransactionDescriptor td, int idEmpresa, string codigo, string nombre,
            int? idSucursal = null, bool? cargarRetenciones = false);
        /// <summary>
        /// Unpaged product search.
        /// </summary>
        List<Producto> BuscarProductos(ITransactionDescriptor td, ProductosFilter filtro);

        /// <summary>
        /// First page of products.
        /// </summary>
        List<Producto> GetProductosWithFilterFirst(ITransactionDescriptor td, ProductosFilter filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later product pages.
        /// </summary>
        List<Producto> GetProductosWithFilterPage(ITransactionDescriptor td, ProductosFilter filter, int pageSize, int pageNumber);
        /// <summary>
        /// Single paged call by a code or name pattern, with no totalRows.
        /// </summary>
        List<Producto> GetWithFilterPagePorCodigoNombre(ITransactionDescriptor td, int idEmpresa, string codigoNombre,
            int pageSize, int pageNumber);

        /// <summary>
        /// DataTable export of products.
        /// </summary>
        DataTable ExportarProductosExcel(ITransactionDescriptor td, ProductosFilter filter, string columns, out int totalRows);
        /// <summary>
        /// Streaming export of products.
        /// </summary>
        void ExportarProductos(ITransactionDescriptor td, ProductosFilter filter, string columns, char separator,
            out int totalRows, System.IO.TextWriter writer);

        #endregion


        #region ACCION

        /// <summary>
        /// Reads an action by id.
        /// </summary>
        Accion GetAccion(ITransactionDescriptor td, int id);
        /// <summary>
        /// Inserts an action.
        /// </summary>
        void InsertAccion(ITransactionDescriptor td, Accion entity);
        /// <summary>
        /// Updates an action.
        /// </summary>
        void UpdateAccion(ITransactionDescriptor td, Accion entity);
        /// <summary>
        /// First page of actions. The filter is named filtro here.
        /// </summary>
        List<Accion> GetAccionesWithFilterFirst(ITransactionDescriptor td, AccionesFilter filtro, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages of actions.
        /// </summary>
        List<Accion> GetAccionesWithFilterPage(ITransactionDescriptor td, AccionesFilter filtro, int pageSize, int pageNumber);
        /// <summary>
        /// Mail-sending actions. A null idEmpresa leaves the company unfiltered.
        /// </summary>
        List<Accion> ObtenerAccionesEnvioCorreo(ITransactionDescriptor td, int? idEmpresa);

        #endregion


        #region ALCANCE VISION

        /// <summary>
        /// Vision scope of one user in one company.
        /// </summary>
        AlcanceVisionUsuario ObtenerAlcanceVisionUsuario(ITransactionDescriptor td, string rutEmpresa, string login);
        /// <summary>
        /// All vision scopes of a user, across companies.
        /// </summary>
        List<AlcanceVisionUsuario> ObtenerAlcancesVisionUsuario(ITransactionDescriptor td, string login);
        /// <summary>
        /// Inserts a vision scope.
        /// </summary>
        void InsertAlcanceVisionUsuario(ITransactionDescriptor td, AlcanceVisionUsuario alcance);
        /// <summary>
        /// Updates a vision scope.
        /// </summary>
        void UpdateAlcanceVisionUsuario(ITransactionDescriptor td, AlcanceVisionUsuario alcance);

        /// <summary>
        /// Adds one issued-CFE label to a user's scope in a company.
        /// </summary>
        void InsertAlcanceVisionEtiquetaCfeEmitidos(ITransactionDescriptor td, string login, string rutEmpresa,
            int idEtiquetaCfeEmitido);
        /// <summary>
        /// Clears the user's issued-label scope in that company. The RUT comes before the login
        /// here, the reverse of the insert.
        /// </summary>
        void EliminarAlcanceVisionEtiquetaCfeEmitidos(ITransactionDescriptor td, string rutEmpresa, string login);
        /// <summary>
        /// Label ids in the user's issued scope.
        /// </summary>
        List<int> ObtenerAlcanceVisionEtiquetaCfeEmitidos(ITransactionDescriptor td, string rutEmpresa, string login);
        /// <summary>
        /// Issued-label scope of the user across companies.
        /// </summary>
        List<AlcanceVisionEtiqueta> ObtenerAlcanceVisionEtiquetaCfeEmitidosGlobal(ITransactionDescriptor td, string login);

        /// <summary>
        /// Adds one received-CFE label to a user's scope in a company.
        /// </summary>
        void InsertAlcanceVisionEtiquetaCfeRecibidos(ITransactionDescriptor td, string login, string rutEmpresa,
            int idEtiquetaCfeRecibido);
        /// <summary>
        /// Clears the user's received-label scope in that company.
        /// </summary>
        void EliminarAlcanceVisionEtiquetaCfeRecibidos(ITransactionDescriptor td, string rutEmpresa, string login);
        /// <summary>
        /// Label ids in the user's received scope.
        /// </summary>
        List<int> ObtenerAlcanceVisionEtiquetaCfeRecibidos(ITransactionDescriptor td, string rutEmpresa, string login);
        /// <summary>
        /// Received-label scope of the user across companies.
        /// </summary>
        List<AlcanceVisionEtiqueta> ObtenerAlcanceVisionEtiquetaCfeRecibidosGlobal(ITransactionDescriptor td, string login);

        /// <summary>
        /// The last parameter is named idEtiquetaCfeRecibido, but this overload is for the branch
        /// (sucursal) scope.
        /// </summary>
        void InsertAlcanceVisionSucursal(ITransactionDescriptor td, string login, string rutEmpresa,
            int idEtiquetaCfeRecibido);
        /// <summary>
        /// Clears the user's branch scope in a company.
        /// </summary>
        void EliminarAlcanceVisionSucursal(ITransactionDescriptor td, string rutEmpresa, string login);
        /// <summary>
        /// Branch ids in the user's scope.
        /// </summary>
        List<int> ObtenerAlcanceVisionSucursal(ITransactionDescriptor td, string rutEmpresa, string login);
        /// <summary>
        /// Branch scope of the user across companies.
        /// </summary>
        List<AlcanceVisionSucursal> ObtenerAlcanceVisionSucursalGlobal(ITransactionDescriptor td, string login);

        #endregion


        #region INSTALACIONES UCFE

        /// <summary>
        /// Installations that a login can reach.
        /// </summary>
        List<InstalacionUcfe> InstalacionesUcfeQuePuedeAccederUsuario(ITransactionDescriptor td, string login);
        /// <summary>
        /// Reads one installation by its string id.
        /// </summary>
        InstalacionUcfe ObtenerInstalacionUcfe(ITransactionDescriptor td, string idInstalacionUcfe);
        /// <summary>
        /// Companies reachable by a user who is not a system administrator.
        /// </summary>
        List<EmpresaPorInstalacionUcfe> EmpresasQuePuedeAccederUsuarioNoAdministradorDeSistema(ITransactionDescriptor td,
            string login);
        /// <summary>
        /// The system-administrator version of the query above.
        /// </summary>
        List<EmpresaPorInstalacionUcfe> EmpresasQuePuedeAccederAdministradorDeSistema(ITransactionDescriptor td,
            string login);
        /// <summary>
        /// Company search by pattern across installations, for one login.
        /// </summary>
        List<EmpresaPorInstalacionUcfe> BusquedaPorPatronEmpresasEnInstalacionesUcfe(ITransactionDescriptor td,
            string login, string patron);
        /// <summary>
        /// Registers a company under an installation with its trading name.
        /// </summary>
        void InsertEmpresaPorInstalacionUcfe(ITransactionDescriptor td, string rutEmpresa, string idInstalacionUcfe,
            string nombreFantasia);
        /// <summary>
        /// Updates that registration.
        /// </summary>
        void UpdateEmpresaPorInstalacionUcfe(ITransactionDescriptor td, string rutEmpresa, string idInstalacionUcfe,
            string nombreFantasia);
        /// <summary>
        /// Removes the company's installation registration by RUT.
        /// </summary>
        void EliminarEmpresaPorInstalacionUcfe(ITransactionDescriptor td, string rutEmpresa);
        /// <summary>
        /// Reads a company's installation registration.
        /// </summary>
        EmpresaPorInstalacionUcfe ObtenerEmpresaPorInstalacionUcfe(ITransactionDescriptor td, string rutEmpresa);
        /// <summary>
        /// Companies of one installation.
        /// </summary>
        List<EmpresaPorInstalacionUcfe> EmpresasDeInstalacionUcfe(ITransactionDescriptor td, string idInstalacionUcfe);
        /// <summary>
        /// Adds a company to a login's scope. It is an overload alongside the process-driven
        /// EliminarAlcanceVisionEmpresas batch delete.
        /// </summary>
        void InsertAlcanceVisionEmpresas(ITransactionDescriptor td, string login, string rutEmpresa);
        /// <summary>
        /// Clears a login's company scope. This overload takes only the login.
        /// </summary>
        void EliminarAlcanceVisionEmpresas(ITransactionDescriptor td, string login);
        /// <summary>
        /// Adds an installation to a login's scope.
        /// </summary>
        void InsertAlcanceVisionInstalacionesUcfe(ITransactionDescriptor td, string login, string idInstalacionUcfe);
        /// <summary>
        /// Clears a login's installation scope.
        /// </summary>
        void EliminarAlcanceVisionInstalacionesUcfe(ITransactionDescriptor td, string login);

        #endregion


        #region REGISTRO SESION

        /// <summary>
        /// Stores a session record from the entity.
        /// </summary>
        void RegistrarSesion(ITransactionDescriptor td, RegistroSesion registroSesion);
        /// <summary>
        /// Discards a session by key, date and installation.
        /// </summary>
        void DescartarRegistroSesion(ITransactionDescriptor td, string llaveSesion, DateTime fecha, string idInstalacionUcfe);
        /// <summary>
        /// Moves the session expiry for the same key, date and installation.
        /// </summary>
        void ActualizarExpiracionRegistroSesion(ITransactionDescriptor td, string llaveSesion, DateTime fecha,
            string idInstalacionUcfe);
        /// <summary>
        /// Reads a session by key.
        /// </summary>
        RegistroSesion ObtenerRegistroSesion(ITransactionDescriptor td, string llaveSesion);

        #endregion


        #region CFNE RECIBIDO

        /// <summary>
        /// Non-CFE received documents pending payment, with the same optional supplier and company
        /// filters as the CFE versions.
        /// </summary>
        List<CfneRecibido> GetCfneRecibidosPendientesDePago(ITransactionDescriptor td, long? idProveedor, DateTime fecha,
            string moneda, int? idEmpresa = null);
        /// <summary>
        /// Batch read by a list of ids.
        /// </summary>
        List<CfneRecibido> GetCfneRecibidosById(ITransactionDescriptor td, List<long> comprobantes);
        /// <summary>
        /// Reads one by id. getXml is optional.
        /// </summary>
        CfneRecibido GetCfneRecibido(ITransactionDescriptor td, long id, bool getXml);
        /// <summary>
        /// Here the numero is a string, unlike the int numero of CFE keys. The issuer document and
        /// the company complete the key.
        /// </summary>
        CfneRecibido GetCfneRecibidoByEmpresaSerieYNumero(ITransactionDescriptor td, string serie, string numero,
            string docEmisor, int idEmpresa, bool getXml, bool cargarPropiedadesExtendidas);
        /// <summary>
        /// Inserts a non-CFE received document.
        /// </summary>
        void InsertCfneRecibido(ITransactionDescriptor td, CfneRecibido entity);
        /// <summary>
        /// Updates a non-CFE received document.
        /// </summary>
        void UpdateCfneRecibido(ITransactionDescriptor td, CfneRecibido entity);
        /// <summary>
        /// Deletes, given the entity.
        /// </summary>
        void DeleteCfneRecibido(ITransactionDescriptor td, CfneRecibido entity);

        /// <summary>
        /// First page by document date.
        /// </summary>
        List<CfneRecibido> GetCfneRecibidoWithFilterByFechaComprobanteFirst(ITransactionDescriptor td,
            CfneRecibidoFilterByFechaComprobante filtro, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages by document date.
        /// </summary>
        List<CfneRecibido> GetCfneRecibidoWithFilterByFechaComprobantePage(ITransactionDescriptor td,
            CfneRecibidoFilterByFechaComprobante filtro, int pageSize, int pageNumber);
        /// <summary>
        /// First page by number.
        /// </summary>
        List<CfneRecibido> GetCfneRecibidoWithFilterByNumberFirst(ITransactionDescriptor td,
            CfneRecibidoFilterByNumber filtro, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages by number.
        /// </summary>
        List<CfneRecibido> GetCfneRecibidoWithFilterByNumberPage(ITransactionDescriptor td,
            CfneRecibidoFilterByNumber filtro, int pageSize, int pageNumber);

        /// <summary>
        /// DataTable export of non-CFE received documents.
        /// </summary>
        DataTable ExportarCfneRecibidoExcel(ITransactionDescriptor td, CfneRecibidoFilter filter, string columns,
            out int totalRows);

        /// <summary>
        /// Returns an int for a supplier, currency, company and start date. The name says it tells
        /// whether the supplier issued CFE or non-CFE documents.
        /// </summary>
        int ObtenerEmitioCfeOCfne(ITransactionDescriptor td, long idProveedor, string tipoMoneda, int idEmpresa,
            DateTime fechaDesde);

        #endregion


        #region EXPORTACION XML

        /// <summary>
        /// Next XML export to generate. A nullable id lets the caller move past the last one
        /// handled.
        /// </summary>
        ExportacionXml GetExportacionAGenerar(ITransactionDescriptor td, int? id);
        /// <summary>
        /// Creates the export for a company, date range and type when one is missing. It returns
        /// nothing, so the caller reads the export back afterwards.
        /// </summary>
        void SetupExportacionXmlIfNotExists(ITransactionDescriptor td, int idEmpresa, DateTime fechaFrom, DateTime fechaTo,
            TipoExportacionXml tipo);
        /// <summary>
        /// Planned exports of a company. A null habilitada leaves the enabled state unfiltered.
        /// </summary>
        List<ExportacionXmlPlanificada> GetExportacionesPlanificadasByEmpresa(ITransactionDescriptor td, int idEmpresa,
            bool? habilitada);
        /// <summary>
        /// Enables or disables one planned export, keyed by company, type and periodicity.
        /// </summary>
        void HabilitarDeshabilitarExportacionXmlPlanificada(ITransactionDescriptor td, int idEmpresa,
            TipoExportacionXml tipo, PeriodicidadExportacionXml periodicidad, bool habilitada);
        /// <summary>
        /// Returns an int for a company, date range and type.
        /// </summary>
        int GenerarExportacionXml(ITransactionDescriptor td, int idEmpresa, DateTime fechaFrom, DateTime fechaTo,
            TipoExportacionXml tipo);
        /// <summary>
        /// Reads an export by id.
        /// </summary>
        ExportacionXml GetExportacionXmlById(ITransactionDescriptor td, int id);
        /// <summary>
        /// Sets the state of the export passed in.
        /// </summary>
        void SetEstadoExportacionXml(ITransactionDescriptor td, ExportacionXml exportacion, EstadoExportacionXml estado);
        /// <summary>
        /// First page of exports.
        /// </summary>
        List<ExportacionXml> GetExportacionesXmlWithFilterFirst(ITransactionDescriptor td, ExportacionXmlFilter filter,
            int pageSize, out int totalRows);
        /// <summary>
        /// Later export pages.
        /// </summary>
        List<ExportacionXml> GetExportacionesXmlWithFilterPage(ITransactionDescriptor td, ExportacionXmlFilter filter,
            int pageSize, int pageNumber);

        #endregion


        #region LISTA PRECIOS

        /// <summary>
        /// Reads a price list. cargarItems controls whether its items load.
        /// </summary>
        ListaPrecios GetListaPrecios(ITransactionDescriptor td, int id, bool cargarItems);
        /// <summary>
        /// Inserts a price list.
        /// </summary>
        void InsertListaPrecios(ITransactionDescriptor td, ListaPrecios entity);
        /// <summary>
        /// Updates a price list.
        /// </summary>
        void UpdateListaPrecios(ITransactionDescriptor td, ListaPrecios entity);
        /// <summary>
        /// Deletes a price list, given the entity.
        /// </summary>
        void DeleteListaPrecios(ITransactionDescriptor td, ListaPrecios entity);
        /// <summary>
        /// First page of price lists.
        /// </summary>
        List<ListaPrecios> GetListaPreciosWithFilterFirst(ITransactionDescriptor td, ListaPreciosFilter filter,
            int pageSize, out int totalRows);
        /// <summary>
        /// Later price-list pages.
        /// </summary>
        List<ListaPrecios> GetListaPreciosWithFilterPage(ITransactionDescriptor td, ListaPreciosFilter filter,
            int pageSize, int pageNumber);

        /// <summary>
        /// Reads an item by its own id.
        /// </summary>
        ListaPreciosItem GetListaPreciosItem(ITransactionDescriptor td, int id);
        /// <summary>
        /// Overload keyed by list and product instead of the item id.
        /// </summary>
        ListaPreciosItem GetListaPreciosItem(ITransactionDescriptor td, int idListaPrecios, long idProducto,
            bool cargarProducto = false);
        /// <summary>
        /// Inserts a price-list item.
        /// </summary>
        void InsertListaPreciosItem(ITransactionDescriptor td, ListaPreciosItem entity);
        /// <summary>
        /// Updates a price-list item.
        /// </summary>
        void UpdateListaPreciosItem(ITransactionDescriptor td, ListaPreciosItem entity);
        /// <summary>
        /// Deletes a price-list item, given the entity.
        /// </summary>
        void DeleteListaPreciosItem(ITransactionDescriptor td, ListaPreciosItem entity);
        /// <summary>
        /// Every list item for one product. The parameter is named id, but it is a product id.
        /// </summary>
        List<ListaPreciosItem> GetListaPreciosItemByIdProducto(ITransactionDescriptor td, long id);
        List<ListaPreciosItem> GetListaPreciosItemWithFilterFirst(ITransactionDescriptor td, ListaPreciosItemFilter filter,
            int pageSize, out int totalRows);
        /// <summary>
        /// Later item pages.
        /// </summary>
        List<ListaPreciosItem> GetListaPreciosItemWithFilterPage(ITransactionDescriptor td, ListaPreciosItemFilter filter,
            int pageSize, int pageNumber);
        /// <summary>
        /// DataTable export of items. It has no columns argument, unlike most Excel exports.
        /// </summary>
        DataTable ExportarListaPreciosItemExcel(ITransactionDescriptor td, ListaPreciosItemFilter filter, out int totalRows);

        #endregion


        #region FAMILIA PRODUCTOS

        /// <summary>
        /// Reads a product family by id.
        /// </summary>
        FamiliaProductos GetFamiliaProductos(ITransactionDescriptor td, int id);
        /// <summary>
        /// Inserts a product family.
        /// </summary>
        void InsertFamiliaProductos(ITransactionDescriptor td, FamiliaProductos entity);
        /// <summary>
        /// Updates a product family.
        /// </summary>
        void UpdateFamiliaProductos(ITransactionDescriptor td, FamiliaProductos entity);
        /// <summary>
        /// When asignarProductosAlPadre is true, the family's products are moved to its parent
        /// instead of being left without a family.
        /// </summary>
        void DeleteFamiliaProductos(ITransactionDescriptor td, FamiliaProductos entity, bool asignarProductosAlPadre);
        /// <summary>
        /// First page of families.
        /// </summary>
        List<FamiliaProductos> GetFamiliaProductosWithFilterFirst(ITransactionDescriptor td, FamiliaProductosFilter filter,
            int pageSize, out int totalRows);
        /// <summary>
        /// Later family pages.
        /// </summary>
        List<FamiliaProductos> GetFamiliaProductosWithFilterPage(ITransactionDescriptor td, FamiliaProductosFilter filter,
            int pageSize, int pageNumber);
        /// <summary>
        /// Every family of a company.
        /// </summary>
        List<FamiliaProductos> GetFamiliaProductosPorEmpresa(ITransactionDescriptor td, int idEmpresa);

        #endregion


        #region STOCK PRODUCTO SUCURSAL

        /// <summary>
        /// Reads a stock row by id.
        /// </summary>
        StockProductoSucursal GetStockProductoSucursal(ITransactionDescriptor td, int id);
        /// <summary>
        /// Inserts a stock row.
        /// </summary>
        void InsertStockProductoSucursal(ITransactionDescriptor td, StockProductoSucursal entity);
        /// <summary>
        /// Updates a stock row.
        /// </summary>
        void UpdateStockProductoSucursal(ITransactionDescriptor td, StockProductoSucursal entity);
        /// <summary>
        /// Deletes a stock row, given the entity.
        /// </summary>
        void DeleteStockProductoSucursal(ITransactionDescriptor td, StockProductoSucursal entity);
        /// <summary>
        /// First page of stock.
        /// </summary>
        List<StockProductoSucursal> GetStockProductoSucursalWithFilterFirst(ITransactionDescriptor td,
            StockProductoSucursalFilter filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later stock pages.
        /// </summary>
        List<StockProductoSucursal> GetStockProductoSucursalWithFilterPage(ITransactionDescriptor td,
            StockProductoSucursalFilter filter, int pageSize, int pageNumber);
        /// <summary>
        /// Same filter with no paging and no total.
        /// </summary>
        List<StockProductoSucursal> GetStockProductoSucursalWithFilter(ITransactionDescriptor td,
            StockProductoSucursalFilter filter);

        #endregion


        #region TIPO CAMBIO

        /// <summary>
        /// Exchange rate for a company, currency and date.
        /// </summary>
        TipoCambio GetTipoCambio(ITransactionDescriptor td, int idEmpresa, string tipoMoneda, DateTime fecha);
        /// <summary>
        /// Insert or update in one call, so the caller does not check first.
        /// </summary>
        void InsertUpdateTipoCambio(ITransactionDescriptor td, TipoCambio entity);

        #endregion


        #region UNIDAD MEDIDA

        /// <summary>
        /// Reads a unit of measure by id.
        /// </summary>
        UnidadMedida GetUnidadMedida(ITransactionDescriptor td, int id);
        /// <summary>
        /// Inserts a unit of measure.
        /// </summary>
        void InsertUnidadMedida(ITransactionDescriptor td, UnidadMedida entity);
        /// <summary>
        /// Updates a unit of measure.
        /// </summary>
        void UpdateUnidadMedida(ITransactionDescriptor td, UnidadMedida entity);
        /// <summary>
        /// Deletes a unit of measure, given the entity.
        /// </summary>
        void DeleteUnidadMedida(ITransactionDescriptor td, UnidadMedida entity);
        /// <summary>
        /// The company filter is optional and defaults to null.
        /// </summary>
        List<UnidadMedida> GetUnidadMedidaPorEmpresa(ITransactionDescriptor td, int? idEmpresa = null);

        #endregion


        #region RANGOS PENDIENTES ANULACION E RANGOS ANULADOS DE COMPROBANTES ELECTRÓNICOS

        /// <summary>
        /// First page of ranges pending void.
        /// </summary>
        List<RangoCfePendienteAnulacion> GetRangosCfePendientesAnulacionWithFilterFirst(ITransactionDescriptor td, RangoCfePendienteAnulacionFilter filter,
            int pageSize, out int totalRows);
        /// <summary>
        /// Later pages of ranges pending void.
        /// </summary>
        List<RangoCfePendienteAnulacion> GetRangosCfePendientesAnulacionWithFilterPage(ITransactionDescriptor td, RangoCfePendienteAnulacionFilter filter,
            int pageSize, int pageNumber);

        /// <summary>
        /// First page of voided ranges.
        /// </summary>
        List<RangoCfeAnulado> GetRangosCfeAnuladosWithFilterFirst(ITransactionDescriptor td, RangoCfeAnuladoFilter filter,
            int pageSize, out int totalRows);
        /// <summary>
        /// Later pages of voided ranges.
        /// </summary>
        List<RangoCfeAnulado> GetRangosCfeAnuladosWithFilterPage(ITransactionDescriptor td, RangoCfeAnuladoFilter filter,
            int pageSize, int pageNumber);

        /// <summary>
        /// Discards a pending range and records who did it and why.
        /// </summary>
        void DescartarRangoCfePendienteAnulacion(ITransactionDescriptor td, int id, string usuario, string comentarios);
        /// <summary>
        /// Sets a range back to pending, with the user and comments.
        /// </summary>
        void MarcarComoPendienteRangoCfePendienteAnulacion(ITransactionDescriptor td, int id, string usuario, string comentarios);

        /// <summary>
        /// Inserts a voided range.
        /// </summary>
        void InsertRangoCfeAnulado(ITransactionDescriptor td, RangoCfeAnulado rango);
        /// <summary>
        /// Reads a pending range by id.
        /// </summary>
        RangoCfePendienteAnulacion GetRangoCfePendienteAnulacion(ITransactionDescriptor td, int id);
        /// <summary>
        /// Deletes a pending range, given the entity.
        /// </summary>
        void DeleteRangoCfePendienteAnulacion(ITransactionDescriptor td, RangoCfePendienteAnulacion entity);
        /// <summary>
        /// Reads a voided range by id.
        /// </summary>
        RangoCfeAnulado GetRangoCfeAnulado(ITransactionDescriptor td, int id);
        /// <summary>
        /// Deletes a voided range, given the entity.
        /// </summary>
        void DeleteRangoCfeAnulado(ITransactionDescriptor td, RangoCfeAnulado entity);
        /// <summary>
        /// Inserts a pending range.
        /// </summary>
        void InsertRangoCfePendienteAnulacion(ITransactionDescriptor td, RangoCfePendienteAnulacion entity);

        #endregion


        #region MAPEOS ENTRE CÓDIGOS DE CASA DGI

        /// <summary>
        /// All code mappings of a company.
        /// </summary>
        List<MapeoCodigoCasaDgi> GetMapeoCodigoCasaDgiByIdEmpresa(ITransactionDescriptor td, int idEmpresa);

        /// <summary>
        /// Inserts one mapping.
        /// </summary>
        void InsertMapeoCodigoCasaDgi(ITransactionDescriptor td, MapeoCodigoCasaDgi entity);

        /// <summary>
        /// Removes every mapping of a company. A replace is done by calling this and then
        /// InsertMapeoCodigoCasaDgi for each mapping.
        /// </summary>
        void DeleteMapeoCodigoCasaDgi(ITransactionDescriptor td, int idEmpresa);

        /// <summary>
        /// mesesHaciaAtras sets how many months back are counted. calculoCajas also includes the
        /// per-till counts.
        /// </summary>
        void CalcularCantidadCfePorEmpresa(ITransactionDescriptor td, int mesesHaciaAtras, bool calculoCajas);

        /// <summary>
        /// Reads the counts that CalcularCantidadCfePorEmpresa stores. idEmpresa is nullable, for
        /// all companies.
        /// </summary>
        List<CfeCantidadFecha> ObtenerCantidadCfePorEmpresa(ITransactionDescriptor td, int? idEmpresa, int mesesHaciaAtras);

        /// <summary>
        /// Count for one month, with the month and the year passed as separate ints.
        /// </summary>
        CfeCantidadFechaResponse ObtenerCantidadCfePorEmpresaMes(ITransactionDescriptor td, int mes, int anio);
        #endregion

        #region RETENCIONES Y PERCEPCIONES
        /// <summary>
        /// Search by a single pattern string.
        /// </summary>
        List<RetencionPercepcion> BuscarRetencionesPercepciones(ITransactionDescriptor td, string pattern);
        /// <summary>
        /// Stores the export configuration from the object.
        /// </summary>
        void GuardarConfiguracionExportacionMemory(ITransactionDescriptor td, ExportacionMemory exportacion);
        /// <summary>
        /// Reads a company's export configuration.
        /// </summary>
        ExportacionMemory CargarConfiguracionExportacionMemory(ITransactionDescriptor td, int idEmpresa);

        #endregion

        #region RETENCIONES Y PERCEPCIONES - COMPRAS
        /// <summary>
        /// Purchases version of the configuration save.
        /// </summary>
        void GuardarConfiguracionExportacionMemoryCompras(ITransactionDescriptor td, ExportacionMemoryCompras exportacion);
        /// <summary>
        /// Purchases version of the configuration read.
        /// </summary>
        ExportacionMemoryCompras CargarConfiguracionExportacionMemoryCompras(ITransactionDescriptor td, int idEmpresa);
        #endregion


        #region COMENTARIOS

        /// <summary>
        /// Comments of one issued CFE.
        /// </summary>
        List<ComentarioCfeEmitido> GetComentariosCfeEmitido(ITransactionDescriptor td, long id);
        /// <summary>
        /// Returns the new comment id.
        /// </summary>
        long InsertComentarioCfeEmitido(ITransactionDescriptor td, ComentarioCfeEmitido comentario);
        /// <summary>
        /// Comments of one received CFE.
        /// </summary>
        List<ComentarioCfeRecibido> GetComentariosCfeRecibido(ITransactionDescriptor td, long id);
        /// <summary>
        /// Returns the new comment id.
        /// </summary>
        long InsertComentarioCfeRecibido(ITransactionDescriptor td, ComentarioCfeRecibido comentario);
        /// <summary>
        /// Comments on one debtor.
        /// </summary>
        List<ComentarioDeudor> GetComentariosDeudor(ITransactionDescriptor td, long id);
        /// <summary>
        /// Returns the new comment id.
        /// </summary>
        long InsertComentarioDeudor(ITransactionDescriptor td, ComentarioDeudor comentario);

        #endregion


        #region MOVIMIENTOS DE CUENTA

        /// <summary>
        /// Reads a supplier movement by id.
        /// </summary>
        MovimientoCuentaProveedor GetMovimientoCuentaProveedor(ITransactionDescriptor td, int id);
        /// <summary>
        /// Inserts a supplier movement.
        /// </summary>
        void InsertMovimientoCuentaProveedor(ITransactionDescriptor td, MovimientoCuentaProveedor entity);
        /// <summary>
        /// Updates a supplier movement.
        /// </summary>
        void UpdateMovimientoCuentaProveedor(ITransactionDescriptor td, MovimientoCuentaProveedor entity);
        /// <summary>
        /// Deletes a supplier movement, given the entity.
        /// </summary>
        void DeleteMovimientoCuentaProveedor(ITransactionDescriptor td, MovimientoCuentaProveedor entity);
        /// <summary>
        /// Supplier movements pending payment as of a date, in one currency.
        /// </summary>
        List<MovimientoCuentaProveedor> GetMovimientosPendientesDePagoProveedor(ITransactionDescriptor td, long idProveedor,
            DateTime fecha, string moneda);
        /// <summary>
        /// Supplier movements in a date range and currency.
        /// </summary>
        List<MovimientoCuentaProveedor> GetMovimientosProveedor(ITransactionDescriptor td, long idProveedor, string moneda,
            DateTime fechaDesde, DateTime fechaHasta);

        /// <summary>
        /// Reads a client movement by id.
        /// </summary>
        MovimientoCuentaCliente GetMovimientoCuentaCliente(ITransactionDescriptor td, int id);
        /// <summary>
        /// Inserts a client movement.
        /// </summary>
        void InsertMovimientoCuentaCliente(ITransactionDescriptor td, MovimientoCuentaCliente entity);
        /// <summary>
        /// Updates a client movement.
        /// </summary>
        void UpdateMovimientoCuentaCliente(ITransactionDescriptor td, MovimientoCuentaCliente entity);
        /// <summary>
        /// Deletes a client movement, given the entity.
        /// </summary>
        void DeleteMovimientoCuentaCliente(ITransactionDescriptor td, MovimientoCuentaCliente entity);
        /// <summary>
        /// Client movements in a date range and currency.
        /// </summary>
        List<MovimientoCuentaCliente> GetMovimientosCliente(ITransactionDescriptor td, long idCliente, string moneda,
            DateTime fechaDesde, DateTime fechaHasta);
        /// <summary>
        /// Client movements pending payment as of a date.
        /// </summary>
        List<MovimientoCuentaCliente> GetMovimientosPendientesDePago(ITransactionDescriptor td, long idCliente,
            DateTime fecha, string moneda);

        #endregion


        #region BALANCES DE CUENTA

        /// <summary>
        /// Both amounts are nullable decimals, so a balance can carry only the debe side or only
        /// the haber side.
        /// </summary>
        void InsertBalanceCuentaCliente(ITransactionDescriptor td, long idCliente, int idEmpresa, string moneda,
            decimal? montoDebe, decimal? montoHaber, DateTime fecha);
        /// <summary>
        /// Update with the same key and values as the insert.
        /// </summary>
        void UpdateBalanceCuentaCliente(ITransactionDescriptor td, long idCliente, int idEmpresa, string moneda,
            decimal? montoDebe, decimal? montoHaber, DateTime fecha);
        /// <summary>
        /// Removes the balances of a client by client id alone.
        /// </summary>
        void DeleteBalanceCuentaCliente(ITransactionDescriptor td, long idCliente);
        /// <summary>
        /// The tuple holds debe, haber and the balance date. Both amounts are nullable.
        /// </summary>
        Tuple<decimal?, decimal?, DateTime> GetUltimoBalanceCuentaCliente(ITransactionDescriptor td, long idCliente,
            int idEmpresa, string moneda, DateTime fecha);
        /// <summary>
        /// Date of the first balance for a client and currency, or null when there is none.
        /// </summary>
        DateTime? GetFechaBalanceInicialCliente(ITransactionDescriptor td, long idCliente, string moneda);
        /// <summary>
        /// Balances of a company for the month given by the mes date.
        /// </summary>
        List<BalanceCuentaCliente> GetBalancesExport(ITransactionDescriptor td, int idEmpresa, DateTime mes);
        /// <summary>
        /// Each tuple is positional with five fields. Keep the field order in sync with the
        /// implementation.
        /// </summary>
        List<Tuple<long, string, string, int, string>> GetDeudoresNoInicializados(ITransactionDescriptor td, int idEmpresa);
        /// <summary>
        /// Three-field tuples of clients that already have balances.
        /// </summary>
        List<Tuple<long, string, string>> GetClientesInicializados(ITransactionDescriptor td, int idEmpresa);

        /// <summary>
        /// Supplier match of InsertBalanceCuentaCliente.
        /// </summary>
        void InsertBalanceCuentaProveedor(ITransactionDescriptor td, long idProveedor, int idEmpresa, string moneda,
            decimal? montoDebe, decimal? montoHaber, DateTime fecha);
        /// <summary>
        /// Supplier update.
        /// </summary>
        void UpdateBalanceCuentaProveedor(ITransactionDescriptor td, long idProveedor, int idEmpresa, string moneda,
            decimal? montoDebe, decimal? montoHaber, DateTime fecha);
        /// <summary>
        /// Removes all balances of a supplier.
        /// </summary>
        void DeleteBalanceCuentaProveedor(ITransactionDescriptor td, long idProveedor);
        /// <summary>
        /// Supplier latest balance: debe, haber and date.
        /// </summary>
        Tuple<decimal?, decimal?, DateTime> GetUltimoBalanceCuentaProveedor(ITransactionDescriptor td, long idProveedor,
            int idEmpresa, string moneda, DateTime fecha);
        /// <summary>
        /// First supplier balance date, or null.
        /// </summary>
        DateTime? GetFechaBalanceInicialProveedor(ITransactionDescriptor td, long idProveedor, string moneda);
        /// <summary>
        /// Supplier balances for the month.
        /// </summary>
        List<BalanceCuentaProveedor> GetBalancesProveedorExport(ITransactionDescriptor td, int idEmpresa, DateTime mes);
        /// <summary>
        /// Five-field tuples, matching GetDeudoresNoInicializados.
        /// </summary>
        List<Tuple<long, string, string, int, string>> GetProveedorDeudaNoInicializados(ITransactionDescriptor td, int idEmpresa);
        /// <summary>
        /// Three-field tuples of initialised suppliers.
        /// </summary>
        List<Tuple<long, string, string>> GetProveedoresInicializados(ITransactionDescriptor td, int idEmpresa);

        #endregion


        #region RECIBO PROVEEDOR

        /// <summary>
        /// Reads a supplier receipt by id.
        /// </summary>
        ReciboProveedor GetReciboProveedor(ITransactionDescriptor td, int id);
        /// <summary>
        /// Receipt lookup by number within a company.
        /// </summary>
        ReciboProveedor GetReciboProveedorByNumero(ITransactionDescriptor td, long numero, int idEmpresa);
        /// <summary>
        /// Receipt tied to a collection CFE id.
        /// </summary>
        ReciboProveedor GetReciboProveedorByIdCfeCobranza(ITransactionDescriptor td, long idCfeCobranza);
        /// <summary>
        /// Inserts a supplier receipt.
        /// </summary>
        void InsertReciboProveedor(ITransactionDescriptor td, ReciboProveedor entity);
        /// <summary>
        /// Voids a receipt, given the entity, rather than deleting it.
        /// </summary>
        void AnularReciboProveedor(ITransactionDescriptor td, ReciboProveedor entity);
        /// <summary>
        /// Updates a supplier receipt.
        /// </summary>
        void UpdateReciboProveedor(ITransactionDescriptor td, ReciboProveedor entity);
        /// <summary>
        /// Both flags are nullable, so null leaves void status unfiltered and the reference load
        /// unspecified.
        /// </summary>
        List<ReciboProveedor> GetRecibosProveedor(ITransactionDescriptor td, long idProveedor, string moneda,
            DateTime fechaDesde, DateTime fechaHasta, bool? anulados, bool? cargarReferencias);
        /// <summary>
        /// Receipts linked to a document.
        /// </summary>
        List<ReciboProveedor> GetRecibosProveedorRelacionados(ITransactionDescriptor td, TipoReferencia tipoReferenciado,
            long idComprobante, bool? anulados);
        /// <summary>
        /// First page by date.
        /// </summary>
        List<ReciboProveedor> GetRecibosProveedorWithFilterByFechaFirst(ITransactionDescriptor td,
            ReciboProveedorFilterByFecha filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages by date.
        /// </summary>
        List<ReciboProveedor> GetRecibosProveedorWithFilterByFechaPage(ITransactionDescriptor td,
            ReciboProveedorFilterByFecha filter, int pageSize, int pageNumber);
        /// <summary>
        /// First page by number.
        /// </summary>
        List<ReciboProveedor> GetRecibosProveedorWithFilterByNumberFirst(ITransactionDescriptor td,
            ReciboProveedorFilterByNumero filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages by number.
        /// </summary>
        List<ReciboProveedor> GetRecibosProveedorWithFilterByNumberPage(ITransactionDescriptor td,
            ReciboProveedorFilterByNumero filter, int pageSize, int pageNumber);
        /// <summary>
        /// DataTable export of supplier receipts.
        /// </summary>
        DataTable ExportarRecibosProveedorExcel(ITransactionDescriptor td, ReciboProveedorFilter filter, out int totalRows);

        #endregion


        #region RECIBO

        /// <summary>
        /// Reads a receipt by id.
        /// </summary>
        Recibo GetRecibo(ITransactionDescriptor td, int id);
        /// <summary>
        /// Lookup by number within a company.
        /// </summary>
        Recibo GetReciboByNumero(ITransactionDescriptor td, long numero, int idEmpresa);
        /// <summary>
        /// Receipt tied to a collection CFE.
        /// </summary>
        Recibo GetReciboByIdCfeCobranza(ITransactionDescriptor td, long idCfeCobranza);
        /// <summary>
        /// Inserts a receipt.
        /// </summary>
        void InsertRecibo(ITransactionDescriptor td, Recibo entity);
        /// <summary>
        /// Voids a receipt, given the entity.
        /// </summary>
        void AnularRecibo(ITransactionDescriptor td, Recibo entity);
        /// <summary>
        /// Updates a receipt.
        /// </summary>
        void UpdateRecibo(ITransactionDescriptor td, Recibo entity);
        /// <summary>
        /// Client receipts. Both flags are nullable.
        /// </summary>
        List<Recibo> GetRecibosCliente(ITransactionDescriptor td, long idCliente, string moneda, DateTime fechaDesde,
            DateTime fechaHasta, bool? anulados, bool? cargarReferencias);
        /// <summary>
        /// Receipts linked to a document.
        /// </summary>
        List<Recibo> GetRecibosRelacionados(ITransactionDescriptor td, TipoReferencia tipoReferenciado,
            long idComprobante, bool? anulados);
        /// <summary>
        /// First page by date.
        /// </summary>
        List<Recibo> GetRecibosWithFilterByFechaFirst(ITransactionDescriptor td, ReciboFilterByFecha filter,
            int pageSize, out int totalRows);
        /// <summary>
        /// Later pages by date.
        /// </summary>
        List<Recibo> GetRecibosWithFilterByFechaPage(ITransactionDescriptor td, ReciboFilterByFecha filter,
            int pageSize, int pageNumber);
        /// <summary>
        /// First page by number.
        /// </summary>
        List<Recibo> GetRecibosWithFilterByNumberFirst(ITransactionDescriptor td, ReciboFilterByNumero filter,
            int pageSize, out int totalRows);
        /// <summary>
        /// Later pages by number.
        /// </summary>
        List<Recibo> GetRecibosWithFilterByNumberPage(ITransactionDescriptor td, ReciboFilterByNumero filter,
            int pageSize, int pageNumber);
        /// <summary>
        /// Period delta export. anulados is a plain bool here, unlike the nullable flags elsewhere.
        /// </summary>
        DataTable ExportarDeltaRecibosPeriodoContableExcel(ITransactionDescriptor td, PeriodoContableExportable periodo,
            bool anulados, out int totalRows);

        #endregion


        #region RESGUARDOS

        /// <summary>
        /// Reads an issued resguardo by int id.
        /// </summary>
        ResguardoEmitido GetResguardoEmitido(ITransactionDescriptor td, int id);
        /// <summary>
        /// Lookup by serie and numero within a company. The numero is a long.
        /// </summary>
        ResguardoEmitido GetResguardoEmitidoBySerieYNumero(ITransactionDescriptor td, long numero, int idEmpresa, string serie);
        /// <summary>
        /// Inserts an issued resguardo.
        /// </summary>
        void InsertResguardoEmitido(ITransactionDescriptor td, ResguardoEmitido entity);
        /// <summary>
        /// Voids an issued resguardo, given the entity.
        /// </summary>
        void AnularResguardoEmitido(ITransactionDescriptor td, ResguardoEmitido entity);
        /// <summary>
        /// Issued resguardos for a supplier.
        /// </summary>
        List<ResguardoEmitido> GetResguardosEmitidosProveedor(ITransactionDescriptor td, long idProveedor, string moneda,
            DateTime fechaDesde, DateTime fechaHasta, bool? anulados, bool? cargarReferencias);
        /// <summary>
        /// Issued resguardos linked to a document.
        /// </summary>
        List<ResguardoEmitido> GetResguardosEmitidosRelacionados(ITransactionDescriptor td, TipoReferencia tipoReferenciado,
            long idComprobante, bool? anulados);

        /// <summary>
        /// Reads a received resguardo by id.
        /// </summary>
        ResguardoRecibido GetResguardoRecibido(ITransactionDescriptor td, int id);
        /// <summary>
        /// Lookup by serie and numero.
        /// </summary>
        ResguardoRecibido GetResguardoRecibidoBySerieYNumero(ITransactionDescriptor td, long numero, int idEmpresa, string serie);
        /// <summary>
        /// Inserts a received resguardo.
        /// </summary>
        void InsertResguardoRecibido(ITransactionDescriptor td, ResguardoRecibido entity);
        /// <summary>
        /// Voids a received resguardo.
        /// </summary>
        void AnularResguardoRecibido(ITransactionDescriptor td, ResguardoRecibido entity);
        /// <summary>
        /// Received resguardos for a client.
        /// </summary>
        List<ResguardoRecibido> GetResguardosRecibidosCliente(ITransactionDescriptor td, long idCliente, string moneda,
            DateTime fechaDesde, DateTime fechaHasta, bool? anulados, bool? cargarReferencias);
        /// <summary>
        /// Received resguardos linked to a document.
        /// </summary>
        List<ResguardoRecibido> GetResguardosRecibidosRelacionados(ITransactionDescriptor td, TipoReferencia tipoReferenciado,
            long idComprobante, bool? anulados);

        /// <summary>
        /// DataTable export of receipts.
        /// </summary>
        DataTable ExportarRecibosExcel(ITransactionDescriptor td, ReciboFilter filter, out int totalRows);

        #endregion


        #region MEDIOS DE PAGO

        /// <summary>
        /// Payment methods of a company.
        /// </summary>
        List<MedioPagoRecibo> GetMediosPago(ITransactionDescriptor td, int idEmpresa);
        /// <summary>
        /// Inserts a payment method.
        /// </summary>
        void InsertMedioPago(ITransactionDescriptor td, MedioPagoRecibo entity);
        /// <summary>
        /// Attaches a payment method to a supplier receipt by id.
        /// </summary>
        void InsertMedioPagoPorReciboProv(ITransactionDescriptor td, MedioPagoReciboProveedor entity, int idRecibo);
        /// <summary>
        /// Attaches a payment method to a client receipt by id.
        /// </summary>
        void InsertMedioPagoPorRecibo(ITransactionDescriptor td, MedioPagoRecibo entity, int idRecibo);

        #endregion


        #region MOVIMIENTO POR COMPROBANTE

        /// <summary>
        /// Inserts a supplier movement-per-document row.
        /// </summary>
        void InsertMovimientoPorComprobanteProv(ITransactionDescriptor td, MovimientoPorComprobanteProv entity);
        /// <summary>
        /// Updates that row.
        /// </summary>
        void UpdateMovimientoPorComprobanteProv(ITransactionDescriptor td, MovimientoPorComprobanteProv entity);
        /// <summary>
        /// Deletes that row, given the entity.
        /// </summary>
        void DeleteMovimientoPorComprobanteProv(ITransactionDescriptor td, MovimientoPorComprobanteProv entity);
        /// <summary>
        /// Keyed by both ids and both reference types, so the direction of the link matters.
        /// </summary>
        MovimientoPorComprobanteProv GetMovimientoPorComprobanteProv(ITransactionDescriptor td, long idRef,
            long idReferenciado, TipoReferencia tipoRef, TipoReferencia tipoReferenciado);
        /// <summary>
        /// tipo is a plain int, not TipoReferencia. A null referenciado leaves the link side
        /// unfiltered.
        /// </summary>
        List<MovimientoPorComprobanteProv> GetMovimientosPorComprobanteProv(ITransactionDescriptor td, long id, int tipo,
            bool? referenciado);
        /// <summary>
        /// Movements that left a credit balance for a supplier.
        /// </summary>
        List<MovimientoPorComprobanteProv> ObtenerMovimientosQueGeneraronSaldoAFavorProv(ITransactionDescriptor td,
            long idProveedor, int idEmpresa, string moneda);

        /// <summary>
        /// Inserts a client movement-per-document row.
        /// </summary>
        void InsertMovimientoPorComprobante(ITransactionDescriptor td, MovimientoPorComprobante entity);
        /// <summary>
        /// Updates that row.
        /// </summary>
        void UpdateMovimientoPorComprobante(ITransactionDescriptor td, MovimientoPorComprobante entity);
        /// <summary>
        /// Deletes that row.
        /// </summary>
        void DeleteMovimientoPorComprobante(ITransactionDescriptor td, MovimientoPorComprobante entity);
        /// <summary>
        /// Keyed by both ids and both reference types.
        /// </summary>
        MovimientoPorComprobante GetMovimientoPorComprobante(ITransactionDescriptor td, long idRef, long idReferenciado,
            TipoReferencia tipoRef, TipoReferencia tipoReferenciado);
        /// <summary>
        /// tipo is an int. A null referenciado leaves the side unfiltered.
        /// </summary>
        List<MovimientoPorComprobante> GetMovimientosPorComprobante(ITransactionDescriptor td, long id, int tipo,
            bool? referenciado);

        #endregion


        #region SALDOS

        /// <summary>
        /// Returns a nullable flag and a nullable amount. obviarReciboAutomatico defaults to false.
        /// </summary>
        Tuple<bool?, decimal?> GenerateSaldoFromMovimientosRelacionados(ITransactionDescriptor td, CfeBase comp,
            TipoReferencia tipo, bool obviarReciboAutomatico = false);
        /// <summary>
        /// Prov match of GenerateSaldoFromMovimientosRelacionados.
        /// </summary>
        Tuple<bool?, decimal?> GenerateSaldoFromMovimientosRelacionadosProv(ITransactionDescriptor td, CfeBase comp,
            TipoReferencia tipo, bool obviarReciboAutomatico = false);

        /// <summary>
        /// Returns the flag and the amount for one document, or nulls when nothing is stored.
        /// </summary>
        Tuple<bool?, decimal?> GetSaldoProv(ITransactionDescriptor td, long id, TipoReferencia tipo);
        /// <summary>
        /// A null tipo returns all reference types as id, flag and amount tuples.
        /// </summary>
        List<Tuple<long, bool?, decimal?>> GetAllSaldoProv(ITransactionDescriptor td, TipoReferencia? tipo);
        /// <summary>
        /// totalmenteSaldado and montoSaldado are stored per id and TipoReferencia.
        /// </summary>
        void InsertSaldoProv(ITransactionDescriptor td, long id, bool totalmenteSaldado, decimal montoSaldado,
            TipoReferencia tipo);
        /// <summary>
        /// Update with the same key as the insert.
        /// </summary>
        void UpdateSaldoProv(ITransactionDescriptor td, long id, bool totalmenteSaldado, decimal montoSaldado,
            TipoReferencia tipo);

        /// <summary>
        /// Reads the stored flag and amount for a document.
        /// </summary>
        Tuple<bool?, decimal?> GetSaldo(ITransactionDescriptor td, long id, TipoReferencia tipo);
        /// <summary>
        /// All stored settlement rows. A null tipo leaves the reference type unfiltered.
        /// </summary>
        List<Tuple<long, bool?, decimal?>> GetAllSaldo(ITransactionDescriptor td, TipoReferencia? tipo);
        /// <summary>
        /// Inserts the settlement for an id and type.
        /// </summary>
        void InsertSaldo(ITransactionDescriptor td, long id, bool totalmenteSaldado, decimal montoSaldado,
            TipoReferencia tipo);
        /// <summary>
        /// Updates the settlement for an id and type.
        /// </summary>
        void UpdateSaldo(ITransactionDescriptor td, long id, bool totalmenteSaldado, decimal montoSaldado,
            TipoReferencia tipo);

        #endregion


        #region BITACORA LISTA PRECIOS

        /// <summary>
        /// First page of the price-list log.
        /// </summary>
        List<BitacoraListaPrecios> GetBitacoraListaPreciosWithFilterFirst(ITransactionDescriptor td,
            BitacoraListaPreciosFiltroFecha filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages of the price-list log.
        /// </summary>
        List<BitacoraListaPrecios> GetBitacoraListaPreciosWithFilterPage(ITransactionDescriptor td,
            BitacoraListaPreciosFiltroFecha filter, int pageSize, int pageNumber);
        /// <summary>
        /// Returns the new log id.
        /// </summary>
        long InsertBitacoraListaPrecios(ITransactionDescriptor td, BitacoraListaPrecios entidad);

        #endregion


        #region BITACORA STOCK

        /// <summary>
        /// Returns the new stock log id.
        /// </summary>
        long InsertBitacoraStock(ITransactionDescriptor td, BitacoraStock entity);
        /// <summary>
        /// First page of the stock log.
        /// </summary>
        List<BitacoraStock> GetBitacoraStockWithFilterFirst(ITransactionDescriptor td,
            BitacoraStockFilterByFechaValoracion filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages of the stock log.
        /// </summary>
        List<BitacoraStock> GetBitacoraStockWithFilterPage(ITransactionDescriptor td,
            BitacoraStockFilterByFechaValoracion filter, int pageSize, int pageNumber);
        /// <summary>
        /// The date of the balance that was used comes back through fechaUltimoBalanceStock. It is
        /// null when no balance exists.
        /// </summary>
        decimal? GetUltimoBalanceStock(ITransactionDescriptor td, long idProducto, int idSucursal, DateTime fecha,
            out DateTime? fechaUltimoBalanceStock);
        /// <summary>
        /// Stores a stock balance for a product, branch and date. GetUltimoBalanceStock reads it
        /// back.
        /// </summary>
        void InsertarBalanceStock(ITransactionDescriptor td, long idProducto, int idSucursal, DateTime fecha, decimal stock);
        /// <summary>
        /// DataTable export of the stock log.
        /// </summary>
        DataTable ExportarBitacoraStockExcel(ITransactionDescriptor td, BitacoraStockFilterByFechaValoracion filter,
            string columns, out int totalRows);

        #endregion


        #region DEUDORES

        /// <summary>
        /// dias is an int window used to compute the debtor balance.
        /// </summary>
        decimal GetSaldoDeudor(ITransactionDescriptor td, long idCliente, string moneda, int dias);
        /// <summary>
        /// First page of debtors. login and rutEmpresa are passed before the out total.
        /// </summary>
        List<Deudor> GetDeudoresWithFilterFirst(ITransactionDescriptor td, DeudoresFilter filter, int pageSize,
            string login, string rutEmpresa, out int totalRows);
        /// <summary>
        /// Later debtor pages.
        /// </summary>
        List<Deudor> GetDeudoresWithFilterPage(ITransactionDescriptor td, DeudoresFilter filter, int pageSize,
            int pageNumber, string login, string rutEmpresa);
        /// <summary>
        /// Debt of one client in one currency and company.
        /// </summary>
        Deudor GetDeudaCliente(ITransactionDescriptor td, long idCliente, string moneda, int idEmpresa);
        /// <summary>
        /// Records a contact. The next contact date is nullable.
        /// </summary>
        void ContactarDeudor(ITransactionDescriptor td, long idCliente, DateTime? proximoContacto);
        /// <summary>
        /// Changes a debtor's priority.
        /// </summary>
        void ModificarPrioridadDeudor(ITransactionDescriptor td, long idCliente, PrioridadDeudor prioridad);
        /// <summary>
        /// Assigns a debtor to a login. The priority is optional.
        /// </summary>
        void AsignarDeudor(ITransactionDescriptor td, long idCliente, string login, PrioridadDeudor? prioridad);
        /// <summary>
        /// Removes the assignment.
        /// </summary>
        void DesasignarDeudor(ITransactionDescriptor td, long idCliente);
        /// <summary>
        /// DataTable export of debtors.
        /// </summary>
        DataTable ExportarDeudoresExcel(ITransactionDescriptor td, DeudoresFilter filter, out int totalRows,
            string login, string rutEmpresa);
        /// <summary>
        /// Computes debt for many clients in one call. porVencimiento and moneda are applied to the
        /// whole list.
        /// </summary>
        void CalcularDeudaCliente(ITransactionDescriptor td, int idEmpresa, bool porVencimiento, string moneda,
            List<long> coleccionIdCliente);
        /// <summary>
        /// Records when a client's debt should be recalculated.
        /// </summary>
        void InsertUpdateFechaRecalcularDeuda(ITransactionDescriptor td, int idEmpresa, bool porVencimiento,
            string moneda, long idCliente);
        /// <summary>
        /// Invalidates a debtor so it is calculated again.
        /// </summary>
        void InvalidarDeudor(ITransactionDescriptor td, int idEmpresa, long idCliente, string moneda, bool porVencimiento);
        /// <summary>
        /// Sets the date from which a debtor is recalculated.
        /// </summary>
        void ActualizarRecalcularAPartirDe(ITransactionDescriptor td, int idEmpresa, long idCliente, string moneda,
            bool porVencimiento, DateTime fecha);
        /// <summary>
        /// Debtors due for recalculation.
        /// </summary>
        List<Deudor> GetClientesARecalcular(ITransactionDescriptor td, DeudoresFilter filter, string login, string rutEmpresa);
        /// <summary>
        /// Debtors with a recalculation start date.
        /// </summary>
        List<Deudor> GetClientesARecalcularAPartirDe(ITransactionDescriptor td, DeudoresFilter filter, string login,
            string rutEmpresa);
        /// <summary>
        /// Company tuples of clients that have a recalculation start date.
        /// </summary>
        List<Tuple<long, string, string>> GetClientesConRecalcularAPartirDe(ITransactionDescriptor td, int idEmpresa,
            bool porVencimiento);
        /// <summary>
        /// Debtors whose balance is out of date. fecha is nullable.
        /// </summary>
        List<Tuple<long, string>> SelectDeudoresConBalanceDesactualizado(ITransactionDescriptor td, int idEmpresa,
            DateTime? fecha);

        #endregion


        #region PROVEEDOR DEUDA

        /// <summary>
        /// First page of supplier debt. It takes rutEmpresa but no login.
        /// </summary>
        List<ProveedorDeuda> GetProveedorDeudaWithFilterFirst(ITransactionDescriptor td, ProveedorDeudaFilter filter,
            int pageSize, string rutEmpresa, out int totalRows);
        /// <summary>
        /// Later pages of supplier debt.
        /// </summary>
        List<ProveedorDeuda> GetProveedorDeudaWithFilterPage(ITransactionDescriptor td, ProveedorDeudaFilter filter,
            int pageSize, int pageNumber, string rutEmpresa);
        /// <summary>
        /// DataTable export of supplier debt.
        /// </summary>
        DataTable ExportarProveedorDeudaExcel(ITransactionDescriptor td, ProveedorDeudaFilter filter, out int totalRows,
            string rutEmpresa);
        /// <summary>
        /// Suppliers due for recalculation.
        /// </summary>
        List<ProveedorDeuda> GetProveedoresARecalcular(ITransactionDescriptor td, ProveedorDeudaFilter filter, string rutEmpresa);
        /// <summary>
        /// Computes debt for a list of suppliers.
        /// </summary>
        void CalcularDeudaProveedor(ITransactionDescriptor td, int idEmpresa, bool porVencimiento, string moneda,
            List<long> coleccionIdProveedor);
        /// <summary>
        /// Invalidates a supplier's debt.
        /// </summary>
        void InvalidarProveedorDeuda(ITransactionDescriptor td, int idEmpresa, long idProveedor, string moneda,
            bool porVencimiento);
        /// <summary>
        /// Records a supplier recalculation date.
        /// </summary>
        void InsertUpdateFechaRecalcularDeudaProv(ITransactionDescriptor td, int idEmpresa, bool porVencimiento,
            string moneda, long idProveedor);
        /// <summary>
        /// Suppliers with a recalculation start date.
        /// </summary>
        List<ProveedorDeuda> GetProveedorDeudaARecalcularAPartirDe(ITransactionDescriptor td, ProveedorDeudaFilter filter,
            string rutEmpresa);
        /// <summary>
        /// Sets a supplier's recalculation start date.
        /// </summary>
        void ActualizarRecalcularAPartirDeProv(ITransactionDescriptor td, int idEmpresa, long idProveedor, string moneda,
            bool porVencimiento, DateTime fecha);
        /// <summary>
        /// Tuples of suppliers that have a start date.
        /// </summary>
        List<Tuple<long, string, string>> GetProveedorDeudaConRecalcularAPartirDe(ITransactionDescriptor td, int idEmpresa,
            bool porVencimiento);
        /// <summary>
        /// Debt to one supplier.
        /// </summary>
        ProveedorDeuda GetDeudaAProveedor(ITransactionDescriptor td, long idProveedor, string moneda, int idEmpresa);
        /// <summary>
        /// Suppliers whose balance is out of date.
        /// </summary>
        List<Tuple<long, string>> SelectProveedorDeudaConBalanceDesactualizado(ITransactionDescriptor td, int idEmpresa,
            DateTime? fecha);
        /// <summary>
        /// Supplier match of GetSaldoDeudor, with the same int dias window.
        /// </summary>
        decimal GetSaldoProveedorDeuda(ITransactionDescriptor td, long idProveedor, string moneda, int dias);

        #endregion


        #region PAGO A CUENTA CLIENTE

        /// <summary>
        /// Reads an on-account payment by id.
        /// </summary>
        PagoACuentaCliente GetPagoACuentaCliente(ITransactionDescriptor td, long id);
        /// <summary>
        /// Inserts an on-account payment.
        /// </summary>
        void InsertPagoACuentaCliente(ITransactionDescriptor td, PagoACuentaCliente entity);
        /// <summary>
        /// Updates an on-account payment.
        /// </summary>
        void UpdatePagoACuentaCliente(ITransactionDescriptor td, PagoACuentaCliente entity);
        /// <summary>
        /// Deletes by id.
        /// </summary>
        void DeletePagoACuentaCliente(ITransactionDescriptor td, long id);
        /// <summary>
        /// Payments linked to a document.
        /// </summary>
        List<PagoACuentaCliente> GetPagosACuentaClienteRelacionados(ITransactionDescriptor td,
            TipoReferencia tipoReferenciado, long idComprobante);

        #endregion


        #region PLANTILLA CORREO

        /// <summary>
        /// Reads a mail template by id.
        /// </summary>
        PlantillaCorreo GetPlantillaCorreo(ITransactionDescriptor td, int id);
        /// <summary>
        /// First page of templates.
        /// </summary>
        List<PlantillaCorreo> GetPlantillasCorreoWithFilterFirst(ITransactionDescriptor td, PlantillaCorreoFilter filter,
            int pageSize, out int totalRows);
        /// <summary>
        /// Later template pages.
        /// </summary>
        List<PlantillaCorreo> GetPlantillasCorreoWithFilterPage(ITransactionDescriptor td, PlantillaCorreoFilter filter,
            int pageSize, int pageNumber);
        /// <summary>
        /// Returns the new template id.
        /// </summary>
        int InsertPlantillaCorreo(ITransactionDescriptor td, PlantillaCorreo entity);
        /// <summary>
        /// Updates a template.
        /// </summary>
        void UpdatePlantillaCorreo(ITransactionDescriptor td, PlantillaCorreo entity);
        /// <summary>
        /// Deletes a template, given the entity.
        /// </summary>
        void DeletePlantillaCorreo(ITransactionDescriptor td, PlantillaCorreo entity);

        #endregion


        #region ALCANCE VISION DEUDORES

        /// <summary>
        /// login defaults to null, which lets the scope be cleared for the whole company.
        /// </summary>
        void EliminarAlcanceVisionDeudores(ITransactionDescriptor td, string rutEmpresa, string login = null);
        /// <summary>
        /// Adds one debtor to a login's scope in a company.
        /// </summary>
        void InsertAlcanceVisionDeudores(ITransactionDescriptor td, string login, long deudor, string rutEmpresa);
        /// <summary>
        /// Returns a dictionary from a string key to debtor ids.
        /// </summary>
        Dictionary<string, List<long>> ObtenerAlcanceVisionDeudores(ITransactionDescriptor td, string rutEmpresa,
            string login);

        #endregion


        #region REPORTE IMPUESTOS

        /// <summary>
        /// Tax report by CFE date for the Forms interface.
        /// </summary>
        List<ComprobanteImpuestosFechaComprobante> ReporteDeImpuestosPorFechaComprobante(ITransactionDescriptor td,
            ComprobanteFiltroImpuestosFechaComprobante filtro);

        #endregion


        #region PLATAFORMA DE PAGO

        /// <summary>
        /// Stores payment-platform data for an issued CFE.
        /// </summary>
        void ActualizarPlataformaPagoCfeEmitido(ITransactionDescriptor td, PlataformaPago plataformaPago);
        /// <summary>
        /// Takes only a test flag and writes the platform URL for that environment.
        /// </summary>
        void InsertarOActualizarUrlPfeSistarbanc(ITransactionDescriptor td, bool test);
        /// <summary>
        /// Every state and date is nullable, so one call can update the fields for either platform.
        /// </summary>
        void ActualizarEstadoPlataformaPagoCfeEmitido(ITransactionDescriptor td, long idCfeEmitido,
            EstadoPlataformaPago? estadoPfe, EstadoPlataformaPago? estadoSistarbanc, DateTime? fechaConsultaPfe,
            DateTime? fechaConsultaSistarbanc, DateTime? fechaPagoPfe, DateTime? fechaPagoSistarbanc);
        /// <summary>
        /// Sends still to be made.
        /// </summary>
        List<PlataformaPago> GetEnviosPlataformaPagoARealizar(ITransactionDescriptor td);
        /// <summary>
        /// Sends still to be checked.
        /// </summary>
        List<PlataformaPago> GetEnviosPlataformaPagoAConsultar(ITransactionDescriptor td);
        /// <summary>
        /// The argument order is reversed here: the id comes before the transaction descriptor.
        /// </summary>
        PlataformaPago GetDatosPlataformaPagoByIdCfe(long id, ITransactionDescriptor td);

        #endregion


        #region PROCESO HOMOLOGACION

        /// <summary>
        /// Homologation processes of a company.
        /// </summary>
        List<ProcesoHomologacion> GetProcesosHomologacion(ITransactionDescriptor td, int idEmpresa);
        /// <summary>
        /// Reads one homologation process by id.
        /// </summary>
        ProcesoHomologacion GetProcesoHomologacion(ITransactionDescriptor td, int idProceso);
        /// <summary>
        /// Returns the inserted process, so the caller gets back the stored object.
        /// </summary>
        ProcesoHomologacion InsertProcesoHomologacion(ITransactionDescriptor td, ProcesoHomologacion proceso);
        /// <summary>
        /// Updates a homologation process.
        /// </summary>
        void UpdateProcesoHomologacion(ITransactionDescriptor td, ProcesoHomologacion proceso);
        /// <summary>
        /// The nullable date and day-count parameters act as optional filters.
        /// </summary>
        List<ProcesoHomologacion> GetProcesosHomologacionParaAlertas(ITransactionDescriptor td,
            EstadoProcesoHomologacion[] estados, DateTime? fechaPostulacion, DateTime? fechaHomologacion,
            DateTime? fechaProduccion, int? diasSinDeclaracionCumplimiento, bool importaFechaEnvioSiguienteAlerta);
        /// <summary>
        /// Processes in any of the given states.
        /// </summary>
        List<ProcesoHomologacion> GetProcesosHomologacionByEstados(ITransactionDescriptor td,
            EstadoProcesoHomologacion[] estados);

        #endregion


        #region SALDO A CUENTA

        /// <summary>
        /// On-account balance for a supplier in a currency.
        /// </summary>
        SaldoACuentaProveedor GetSaldoACuentaProveedor(ITransactionDescriptor td, long idProveedor, string moneda);
        /// <summary>
        /// Inserts that balance with the company id passed separately.
        /// </summary>
        void InsertSaldoACuentaProveedor(ITransactionDescriptor td, SaldoACuentaProveedor entity, int idEmpresa);
        /// <summary>
        /// Updates that balance, with the company id.
        /// </summary>
        void UpdateSaldoACuentaProveedor(ITransactionDescriptor td, SaldoACuentaProveedor entity, int idEmpresa);

        /// <summary>
        /// Client on-account balance.
        /// </summary>
        SaldoACuentaCliente GetSaldoACuentaCliente(ITransactionDescriptor td, long idCliente, string moneda);
        /// <summary>
        /// Inserts a client on-account balance. It has no company argument, unlike the supplier
        /// version.
        /// </summary>
        void InsertSaldoACuentaCliente(ITransactionDescriptor td, SaldoACuentaCliente entity);
        /// <summary>
        /// Updates a client on-account balance.
        /// </summary>
        void UpdateSaldoACuentaCliente(ITransactionDescriptor td, SaldoACuentaCliente entity);

        #endregion


        #region COBRADOR

        /// <summary>
        /// Collectors of a company. A null deshabilitados leaves the disabled state unfiltered.
        /// </summary>
        List<Cobrador> GetCobradoresByIdEmpresa(ITransactionDescriptor td, int idEmpresa, bool? deshabilitados);
        /// <summary>
        /// Inserts a collector.
        /// </summary>
        void InsertCobrador(ITransactionDescriptor td, Cobrador entity);
        /// <summary>
        /// Updates a collector.
        /// </summary>
        void UpdateCobrador(ITransactionDescriptor td, Cobrador entity);
        /// <summary>
        /// Reads a collector by id.
        /// </summary>
        Cobrador GetCobradorById(ITransactionDescriptor td, int idCobrador);

        #endregion


        #region INDICADORES

        /// <summary>
        /// All indicators. getXml is optional.
        /// </summary>
        List<Indicador> GetAllIndicadores(ITransactionDescriptor td, bool getXml);
        /// <summary>
        /// Reads an indicator by id.
        /// </summary>
        Indicador GetIndicadorById(ITransactionDescriptor td, int id);
        /// <summary>
        /// Pending indicator work for a company and entity type.
        /// </summary>
        IndicadorPorActualizar GetIndicadoresPorActualizar(ITransactionDescriptor td, int idEmpresa, EntidadIndicador tipo);
        /// <summary>
        /// Writes a count for a company and entity type.
        /// </summary>
        void ActualizarDatosIndicadores(ITransactionDescriptor td, int idEmpresa, EntidadIndicador tipo, int cantidad);
        /// <summary>
        /// When deshaceAnulacion is true, a previous void of the CFE in the indicator is undone.
        /// </summary>
        void AnularCfeIndicador(ITransactionDescriptor td, int idEmpresa, EntidadIndicador tipo, long idCfe,
            CfeTypes tipoCfe, bool deshaceAnulacion = false);

        #endregion


        #region PERIODO CONTABLE

        /// <summary>
        /// First page of accounting periods.
        /// </summary>
        List<PeriodoContableExportable> GetPeriodosWithFilterFirst(ITransactionDescriptor td,
            PeriodoContableExportableFilter filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages of accounting periods.
        /// </summary>
        List<PeriodoContableExportable> GetPeriodosWithFilterPage(ITransactionDescriptor td,
            PeriodoContableExportableFilter filter, int pageSize, int pageNumber);
        /// <summary>
        /// Inserts a period.
        /// </summary>
        void InsertPeriodo(ITransactionDescriptor td, PeriodoContableExportable entity);
        /// <summary>
        /// Updates a period.
        /// </summary>
        void UpdatePeriodo(ITransactionDescriptor td, PeriodoContableExportable entity);
        /// <summary>
        /// Reads a period by id. GetPeriodoContable finds one by company and date.
        /// </summary>
        PeriodoContableExportable GetPeriodo(ITransactionDescriptor td, int id);

        #endregion


        #region DASHBOARD

        /// <summary>
        /// Sales detail for the dashboard. Both dates are nullable, so either bound can be left
        /// open.
        /// </summary>
        List<ItemVentaDashboard> ObtenerDetalleVentasParaDashboard(ITransactionDescriptor td, int idEmpresa,
            DateTime? fechaInicial, DateTime? fechaFinal);
        /// <summary>
        /// Purchases detail. esDeServicios separates services from goods.
        /// </summary>
        List<ItemCompraDashboard> ObtenerDetalleComprasParaDashboards(ITransactionDescriptor td, int idEmpresa,
            DateTime? fechaInicial, DateTime? fechaFinal, bool esDeServicios);
        /// <summary>
        /// Values of one named parameter for a dashboard id.
        /// </summary>
        List<ParametroDashboard> ObtenerValoresDeUnParametroDashboard(ITransactionDescriptor td, string idDashboard,
            string nombreParametro);

        #endregion


        #region CONSEJOS

        /// <summary>
        /// Advice entries. tieneFuncionesErp narrows the set.
        /// </summary>
        List<Consejo> GetConsejos(ITransactionDescriptor td, bool tieneFuncionesErp);
        /// <summary>
        /// Reads one advice entry by id.
        /// </summary>
        Consejo GetConsejo(ITransactionDescriptor td, int idConsejo);

        #endregion


        #region FACTURACION RECURRENTE

        /// <summary>
        /// Inserts a planned recurring bill.
        /// </summary>
        void InsertFacturacionRecurrentePlanificada(ITransactionDescriptor td, FacturacionRecurrentePlanificada entity);
        /// <summary>
        /// Updates a planned recurring bill.
        /// </summary>
        void UpdateFacturacionRecurrentePlanificada(ITransactionDescriptor td, FacturacionRecurrentePlanificada entity);
        /// <summary>
        /// Planned bills of a company. habilitada is nullable.
        /// </summary>
        List<FacturacionRecurrentePlanificada> GetFacturacionRecurrentePlanificadaByIdEmpresa(ITransactionDescriptor td,
            int idEmpresa, bool? habilitada);
        /// <summary>
        /// Reads a planned bill by id.
        /// </summary>
        FacturacionRecurrentePlanificada GetFacturacionRecurrentePlanificada(ITransactionDescriptor td, int id);
        /// <summary>
        /// Deletes by id together with the company id.
        /// </summary>
        void DeleteFacturacionRecurrentePlanificada(ITransactionDescriptor td, int id, int idEmpresa);
        /// <summary>
        /// First page of planned bills.
        /// </summary>
        List<FacturacionRecurrentePlanificada> GetFacturacionRecurrentePlanificadaWithFilterFirst(ITransactionDescriptor td,
            FacturacionRecurrentePlanificadaFilter filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages of planned bills.
        /// </summary>
        List<FacturacionRecurrentePlanificada> GetFacturacionRecurrentePlanificadaWithFilterPage(ITransactionDescriptor td,
            FacturacionRecurrentePlanificadaFilter filter, int pageSize, int pageNumber);

        /// <summary>
        /// Log of a planned bill.
        /// </summary>
        List<BitacoraFacturacionRecurrentePlanificada> GetBitacoraParaFacturacionRecurrentePlanificada(
            ITransactionDescriptor td, int idFacturacionRecurrentePlanificada);
        /// <summary>
        /// Returns the new log id.
        /// </summary>
        long InsertBitacoraFacturacionRecurrentePlanificada(ITransactionDescriptor td,
            BitacoraFacturacionRecurrentePlanificada entidad);
        /// <summary>
        /// Log of an executed recurring bill.
        /// </summary>
        List<BitacoraFacturacionRecurrenteEjecutada> GetBitacoraParaFacturacionRecurrenteEjecutada(
            ITransactionDescriptor td, int idFacturacionRecurrenteEjecutada);
        /// <summary>
        /// Returns the new log id.
        /// </summary>
        long InsertBitacoraFacturacionRecurrenteEjecutada(ITransactionDescriptor td,
            BitacoraFacturacionRecurrenteEjecutada entidad);

        /// <summary>
        /// Inserts a template.
        /// </summary>
        void InsertFacturacionRecurrentePlantilla(ITransactionDescriptor td, FacturacionRecurrentePlantilla entity);
        /// <summary>
        /// Updates a template.
        /// </summary>
        void UpdateFacturacionRecurrentePlantilla(ITransactionDescriptor td, FacturacionRecurrentePlantilla entity);
        /// <summary>
        /// Company templates in the summary shape.
        /// </summary>
        List<FacturacionRecurrentePlantillaResumida> GetFacturacionRecurrentePlantillaByIdEmpresa(ITransactionDescriptor td,
            int idEmpresa);
        /// <summary>
        /// Reads a template by id.
        /// </summary>
        FacturacionRecurrentePlantilla GetFacturacionRecurrentePlantilla(ITransactionDescriptor td, int id);
        /// <summary>
        /// Reads a template found through an adenda id.
        /// </summary>
        FacturacionRecurrentePlantilla GetFacturacionRecurrentePlantillaByAdenda(ITransactionDescriptor td, int id);
        /// <summary>
        /// Deletes a template by id and company.
        /// </summary>
        void DeleteFacturacionRecurrentePlantilla(ITransactionDescriptor td, int id, int idEmpresa);
        /// <summary>
        /// Templates that use a product. A caller can check this before removing the product.
        /// </summary>
        List<FacturacionRecurrentePlantillaResumida> PlantillasConProducto(ITransactionDescriptor td, long idProducto,
            int idEmpresa);
        /// <summary>
        /// Log of a template.
        /// </summary>
        List<BitacoraFacturacionRecurrentePlantilla> GetBitacoraParaFacturacionRecurrentePlantilla(
            ITransactionDescriptor td, int idFacturacionRecurrentePlantilla);
        /// <summary>
        /// Returns the new log id.
        /// </summary>
        long InsertBitacoraFacturacionRecurrentePlantilla(ITransactionDescriptor td,
            BitacoraFacturacionRecurrentePlantilla entidad);

        /// <summary>
        /// Inserts a recurring bill run.
        /// </summary>
        void InsertFacturacionRecurrente(ITransactionDescriptor td, FacturacionRecurrente entity);
        /// <summary>
        /// Next run to generate, by a main state, an optional second state and an optional id.
        /// </summary>
        FacturacionRecurrente GetFacturacionRecurrenteAGenerar(ITransactionDescriptor td, EstadoFacturacionRecurrente estado,
            EstadoFacturacionRecurrente? estadoSecundario, int? id);
        /// <summary>
        /// First page of runs.
        /// </summary>
        List<FacturacionRecurrente> GetFacturacionRecurrenteWithFilterFirst(ITransactionDescriptor td,
            FacturacionRecurrenteFilter filter, int pageSize, out int totalRows);
        /// <summary>
        /// Later pages of runs.
        /// </summary>
        List<FacturacionRecurrente> GetFacturacionRecurrenteWithFilterPage(ITransactionDescriptor td,
            FacturacionRecurrenteFilter filter, int pageSize, int pageNumber);
        /// <summary>
        /// The two dates are optional and default to null.
        /// </summary>
        void UpdateEstadoFacturacionRecurrente(ITransactionDescriptor td, int id, EstadoFacturacionRecurrente estado,
            DateTime? fechaComprobante = null, DateTime? fechaDiferida = null);
        /// <summary>
        /// Reads a run by id.
        /// </summary>
        FacturacionRecurrente GetFacturacionRecurrente(ITransactionDescriptor td, int id);

        /// <summary>
        /// Inserts one CFE of a run.
        /// </summary>
        void InsertFacturacionRecurrenteCfe(ITransactionDescriptor td, FacturacionRecurrenteCfe entity);
        /// <summary>
        /// Updates one CFE of a run.
        /// </summary>
        void UpdateFacturacionRecurrenteCfe(ITransactionDescriptor td, FacturacionRecurrenteCfe entity);
        /// <summary>
        /// Writes only its state.
        /// </summary>
        void UpdateEstadoFacturacionRecurrenteCfe(ITransactionDescriptor td, FacturacionRecurrenteCfe entity);
        /// <summary>
        /// Reads one run CFE by UUID, with optional XML and adenda.
        /// </summary>
        FacturacionRecurrenteCfe GetFacturacionRecurrenteCfe(ITransactionDescriptor td, string uuid, bool getXml,
            bool getAdenda);
        /// <summary>
        /// CFE of a run, optionally filtered by state.
        /// </summary>
        List<FacturacionRecurrenteCfe> GetFacturacionRecurrenteCfeByRecurrente(ITransactionDescriptor td, int id,
            EstadoFacturacionRecurrenteCfe? estado, bool getXml, bool getAdenda);
        /// <summary>
        /// DataTable export of a run's CFE.
        /// </summary>
        DataTable ExportarFacturacionRecurrenteCfeExcelByRecurrente(ITransactionDescriptor td, int id,
            EstadoFacturacionRecurrenteCfe? estado, out int totalRows);

        /// <summary>
        /// Clients of a planned bill.
        /// </summary>
        List<Cliente> GetClientesByIdFacturacionRecurrentePlanificada(ITransactionDescriptor td, int idPlanificada);
        /// <summary>
        /// idPlanificada is optional. When it is null, the filter is on idCliente alone.
        /// </summary>
        void DeleteVariablesFacturacionRecurrente(ITransactionDescriptor td, long idCliente, int? idPlanificada = null);
        /// <summary>
        /// Adds one variable for a client.
        /// </summary>
        void InsertVariableFacturacionRecurrente(ITransactionDescriptor td, long idCliente,
            PlanificacionRecurrenteVariable variable);
        /// <summary>
        /// Fills the recurring variables onto the client passed in.
        /// </summary>
        void CargarVariablesFacturacionRecurrente(ITransactionDescriptor td, Cliente entity);

        #endregion


        #region CONCILIACION CFE

        /// <summary>
        /// Next reconciliation to generate. The id is nullable.
        /// </summary>
        ConciliacionCfe GetConciliacionCfeAGenerar(ITransactionDescriptor td, int? idConciliacion);
        /// <summary>
        /// Updates a reconciliation.
        /// </summary>
        void UpdateConciliacionCfe(ITransactionDescriptor td, ConciliacionCfe conciliacion);
        /// <summary>
        /// Inserts a reconciliation.
        /// </summary>
        void InsertConciliacionCfe(ITransactionDescriptor td, ConciliacionCfe conciliacion);
        /// <summary>
        /// Reads a reconciliation by id.
        /// </summary>
        ConciliacionCfe GetConciliacionCfe(ITransactionDescriptor td, int id);

        #endregion


        #region GRUPO FACTURACION RECURRENTE

        /// <summary>
        /// Groups of a company.
        /// </summary>
        List<GrupoFacturacionRecurrente> GetGruposFacturacionRecurrenteByIdEmpresa(ITransactionDescriptor td, int idEmpresa);
        /// <summary>
        /// Inserts a group.
        /// </summary>
        void InsertGrupoFacturacionRecurrente(ITransactionDescriptor td, GrupoFacturacionRecurrente entity);
        /// <summary>
        /// Updates a group.
        /// </summary>
        void UpdateGrupoFacturacionRecurrente(ITransactionDescriptor td, GrupoFacturacionRecurrente entity);
        /// <summary>
        /// Deletes a group by id.
        /// </summary>
        void DeleteGrupoFacturacionRecurrente(ITransactionDescriptor td, int id);
        /// <summary>
        /// Reads a group by id.
        /// </summary>
        GrupoFacturacionRecurrente GetGrupoFacturacionRecurrente(ITransactionDescriptor td, int id);

        #endregion


        #region REPORTE CIERRE DE OPERACIONES

        /// <summary>
        /// Numbering section of the close-of-operations report. All six calls share one filter
        /// type.
        /// </summary>
        List<ReporteCierreDeOperacionesNumeracion> ReporteDeCierreDeOperacionesNumeracion(ITransactionDescriptor td,
            ReporteCierreDeOperacionesFiltro filtro);
        /// <summary>
        /// Last issued documents.
        /// </summary>
        List<ReporteCierreDeOperacionesUltimoEmitido> ReporteDeCierreDeOperacionesUltimoEmitido(ITransactionDescriptor td,
            ReporteCierreDeOperacionesFiltro filtro);
        /// <summary>
        /// First issued documents. It returns the same row type as the last-issued query.
        /// </summary>
        List<ReporteCierreDeOperacionesUltimoEmitido> ReporteDeCierreDeOperacionesPrimerEmitido(ITransactionDescriptor td,
            ReporteCierreDeOperacionesFiltro filtro);
        /// <summary>
        /// Document counts.
        /// </summary>
        List<ReporteCierreDeOperacionesCantidadComprobantes> ReporteDeCierreDeOperacionesCantidadComprobantes(
            ITransactionDescriptor td, ReporteCierreDeOperacionesFiltro filtro);
        /// <summary>
        /// Totals.
        /// </summary>
        List<ReporteCierreDeOperacionesTotales> ReporteDeCierreDeOperacionesTotales(ITransactionDescriptor td,
            ReporteCierreDeOperacionesFiltro filtro);
        /// <summary>
        /// Last issued before the period, in the last-issued row shape.
        /// </summary>
        List<ReporteCierreDeOperacionesUltimoEmitido> ReporteDeCierreDeOperacionesUltimoEmitidoAnterior(
            ITransactionDescriptor td, ReporteCierreDeOperacionesFiltro filtro);

        #endregion


        #region RETENCION RESGUARDO

        /// <summary>
        /// Inserts a retention row.
        /// </summary>
        void InsertRetencionResguardo(ITransactionDescriptor td, RetencionResguardo entidad);
        /// <summary>
        /// Deletes retention rows by issued CFE id.
        /// </summary>
        void DeleteRetencionResguardo(ITransactionDescriptor td, long idCfeEmitido);
        /// <summary>
        /// Retention rows of a company in a date range.
        /// </summary>
        List<RetencionResguardo> GetRetencionResguardos(ITransactionDescriptor td, int idEmpresa, DateTime fechaDesde,
            DateTime fechaHasta);

        #endregion


        #region GESTION DE DEUDA EXPORTACION PLANIFICADA

        /// <summary>
        /// A company's planned debt export.
        /// </summary>
        GestionDeDeudaExportacionPlanificada GetGestionDeDeudaExportacionPlanificada(ITransactionDescriptor td, int idEmpresa);
        /// <summary>
        /// Inserts it.
        /// </summary>
        void InsertGestionDeDeudaExportacionPlanificada(ITransactionDescriptor td,
            GestionDeDeudaExportacionPlanificada gestionDeDeudaExportacionPlanificada);
        /// <summary>
        /// Updates it.
        /// </summary>
        void UpdateGestionDeDeudaExportacionPlanificada(ITransactionDescriptor td,
            GestionDeDeudaExportacionPlanificada gestionDeDeudaExportacionPlanificada);
        /// <summary>
        /// Every pending planned export, across companies.
        /// </summary>
        List<GestionDeDeudaExportacionPlanificada> GetAllPendientesGestionDeDeudaExportacionPlanificada(
            ITransactionDescriptor td);

        #endregion


        #region EXPORTACION CFE

        /// <summary>
        /// Returns the new export id.
        /// </summary>
        int InsertExportacionCfe(ITransactionDescriptor td, ExportacionCfe exportacion);
        /// <summary>
        /// Returns a bool the caller checks.
        /// </summary>
        bool UpdateExportacionCfe(ITransactionDescriptor td, ExportacionCfe entity);
        /// <summary>
        /// Reads an export by id.
        /// </summary>
        ExportacionCfe GetExportacionCfe(ITransactionDescriptor td, int idExportacion);
        /// <summary>
        /// Deletes an export by id.
        /// </summary>
        void DeleteExportacionCfe(ITransactionDescriptor td, int idExportacion);
        /// <summary>
        /// The detail rows arrive as a DataTable. cfeEmitido selects issued versus received CFE.
        /// </summary>
        void InsertDetalleCfe(ITransactionDescriptor td, DataTable detalleCfe, bool cfeEmitido);
        /// <summary>
        /// Payment rows as a DataTable. cfeEmitido selects the side.
        /// </summary>
        void InsertMedioPagoCfe(ITransactionDescriptor td, DataTable medioPagoCfe, bool cfeEmitido);
        /// <summary>
        /// Auxiliary rows as a DataTable. It has no side flag.
        /// </summary>
        void InsertDatosAuxiliarCfe(ITransactionDescriptor td, DataTable datosAuxiliarCfe);

        #endregion


        #region HISTORIFICACION

        /// <summary>
        /// Highest issued CFE id.
        /// </summary>
        long GetUltimoIdCfeEmitido(ITransactionDescriptor td);
        /// <summary>
        /// Highest pending-to-sign log id.
        /// </summary>
        long GetUltimoIdBitacoraCfeParaFirmar(ITransactionDescriptor td);
        /// <summary>
        /// Highest received CFE id.
        /// </summary>
        long GetUltimoIdCfeRecibido(ITransactionDescriptor td);
        /// <summary>
        /// Highest received envelope id.
        /// </summary>
        long GetUltimoIdSobreRecibido(ITransactionDescriptor td);
        /// <summary>
        /// Highest issued envelope id.
        /// </summary>
        long GetUltimoIdSobreEmitido(ITransactionDescriptor td);
        /// <summary>
        /// Takes and returns a long id, so the caller can advance through the rows in steps.
        /// </summary>
        long ActualizarFechaFirmaBitacoraCfeParaFirmar(ITransactionDescriptor td, long idActual);
        /// <summary>
        /// Same stepping by id for compressed CFE XML.
        /// </summary>
        long ActualizarFechaFirmaXmlComprimidos(ITransactionDescriptor td, long idActual);
        /// <summary>
        /// Same stepping for compressed issued envelopes.
        /// </summary>
        long ActualizarFechaHoraSobresEmitidosXmlComprimidos(ITransactionDescriptor td, long idActual);
        /// <summary>
        /// Same stepping for compressed received CFE.
        /// </summary>
        long ActualizarFechaHoraAltaSobreCfeRecibidosXmlComprimidos(ITransactionDescriptor td, long idActual);
        /// <summary>
        /// Same stepping for compressed received envelopes.
        /// </summary>
        long ActualizarFechaHoraAltaSobresRecibidosXmlComprimidos(ITransactionDescriptor td, long idActual);

        /// <summary>
        /// Records an archiving run.
        /// </summary>
        void InsertEjecucionHistorificada(ITransactionDescriptor td, EjecucionHistorificada ejecucion);
        /// <summary>
        /// All archiving periods. Extra data is optional.
        /// </summary>
        List<PeriodoHistorificacion> GetAllPeriodoHistorificacion(ITransactionDescriptor td, bool cargarDatosAdicionales);
        /// <summary>
        /// top caps how many rows are returned inside the date window.
        /// </summary>
        List<CfeEmitidoXmlComprimido> GetUltimosCfeEmitidoXmlComprimidos(ITransactionDescriptor td, DateTime fechaDesde,
            DateTime fechaHasta, int top);
        /// <summary>
        /// Received CFE compressed rows in a window, capped by top.
        /// </summary>
        List<CfeRecibidoXmlComprimido> GetUltimosCfeRecibidoXmlComprimidos(ITransactionDescriptor td, DateTime fechaDesde,
            DateTime fechaHasta, int top);
        /// <summary>
        /// Issued envelope compressed rows in a window.
        /// </summary>
        List<SobreEmitidoXmlComprimido> GetUltimosSobreEmitidoXmlComprimidos(ITransactionDescriptor td, DateTime fechaDesde,
            DateTime fechaHasta, int top);
        /// <summary>
        /// Received envelope compressed rows in a window.
        /// </summary>
        List<SobreRecibidoXmlComprimido> GetUltimosSobreRecibidoXmlComprimidos(ITransactionDescriptor td, DateTime fechaDesde,
            DateTime fechaHasta, int top);
        /// <summary>
        /// Pending-to-sign rows in a window.
        /// </summary>
        List<BitacoraCfeParaFirmar> GetUltimosBitacoraCfeParaFirmar(ITransactionDescriptor td, DateTime fechaDesde,
            DateTime fechaHasta, int top);
        /// <summary>
        /// Inserts company rows from a DataTable when they are missing.
        /// </summary>
        void InsertEmpresasIfNotExists(ITransactionDescriptor td, DataTable empresas);
        /// <summary>
        /// The XmlComprimido value selects which compressed table the DataTable rows target.
        /// </summary>
        void InsertXmlComprimido(ITransactionDescriptor td, DataTable xmlComprimido, XmlComprimido tipo);
        /// <summary>
        /// Deletes the rows listed in the DataTable from the table chosen by tipo.
        /// </summary>
        void DeleteXmlComprimido(ITransactionDescriptor td, DataTable xmlComprimido, XmlComprimido tipo);
        /// <summary>
        /// Inserts an archiving period.
        /// </summary>
        void InsertPeriodoHistorificacion(ITransactionDescriptor td, PeriodoHistorificacion periodo);
        /// <summary>
        /// Updates an archiving period.
        /// </summary>
        void UpdatePeriodoHistorificacion(ITransactionDescriptor td, PeriodoHistorificacion periodo);
        /// <summary>
        /// Deletes a period by id.
        /// </summary>
        void DeletePeriodoHistorificacion(ITransactionDescriptor td, int id);
        /// <summary>
        /// Reads one period. Extra data is optional.
        /// </summary>
        PeriodoHistorificacion GetPeriodoHistorificacion(ITransactionDescriptor td, int id, bool cargarDatosAdicionales);

        #endregion


        #region CF-E EMITIDO TRANSACCIÓN POS

        /// <summary>
        /// Stores a POS transaction.
        /// </summary>
        void InsertTransaccionPos(ITransactionDescriptor td, TransaccionPos transaccion);

        /// <summary>
        /// Sets the POS type of an issued CFE.
        /// </summary>
        void UpdateCfeEmitidoTransaccionPos(ITransactionDescriptor td, long idCfeEmitido, TipoPOS tipoPos);

        /// <summary>
        /// POS transactions of one issued CFE.
        /// </summary>
        List<TransaccionPos> GetTransaccionesPos(ITransactionDescriptor td, long idCfeEmitido);

        /// <summary>
        /// References of one document. TipoReferencia says which table the id belongs to.
        /// </summary>
        List<ReferenciaCfe> GetReferencias(ITransactionDescriptor td, long idComprobante,
            TipoReferencia tipoReferencia);

        /// <summary>
        /// Received CFE found by type, serie and numero with no company.
        /// </summary>
        List<CfeRecibido> GetCfeRecibidoReferenciaByTipoSerieNumero(ITransactionDescriptor td,
            CfeTypes tipoCfe, string serie, int numero);

        /// <summary>
        /// Issued CFE found the same way.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidoReferenciaByTipoSerieNumero(ITransactionDescriptor td,
            CfeTypes tipoCfe, string serie, int numero);

        /// <summary>
        /// Inserts a reference for the given type.
        /// </summary>
        void InsertReferencia(ITransactionDescriptor td, ReferenciaCfe referencia, TipoReferencia tipoReferencia);

        /// <summary>
        /// Removes all references of one document. Call InsertReferencia again afterwards to
        /// replace them.
        /// </summary>
        void DeleteReferencias(ITransactionDescriptor td, long idComprobante, TipoReferencia tipoReferencia);

        #endregion

        #region TRANSACCIÓN TARJETA

        /// <summary>
        /// Card transactions by date and ticket.
        /// </summary>
        List<TransaccionTarjeta> GetTransaccionTarjetaPorFechaYTicket(ITransactionDescriptor td,
            TransaccionTarjetaFiltroPorFechaYTicket filtro);
        /// <summary>
        /// One card transaction by till and transaction id.
        /// </summary>
        TransaccionTarjeta GetTransaccionTarjetaPorIdTransaccion(ITransactionDescriptor td,
            int idCaja, string idTransaccion);
        /// <summary>
        /// Writes the batch close time from the entity.
        /// </summary>
        void UpdateFechaHoraCierreLoteTransaccionTarjeta(ITransactionDescriptor td,
            TransaccionTarjeta entidad);
        #endregion


        #region TRANSACCIÓN TARJETA INFORMACIÓN AUXILIAR

        /// <summary>
        /// Returns the new card transaction id.
        /// </summary>
        int InsertTransaccionTarjeta(ITransactionDescriptor td, TransaccionTarjeta entidad);

        /// <summary>
        /// Card product by issuer code.
        /// </summary>
        ProductoTarjeta GetProductoTarjetaPorCodigoEmisor(ITransactionDescriptor td,
            string codigoEmisor);

        /// <summary>
        /// Acquirer by id string.
        /// </summary>
        AdquirenteTarjeta GetAdquirenteTarjetaPorIdAdquirente(ITransactionDescriptor td,
            string idAdquirente);

        #endregion


        #region META ORDEN MERCADO LIBRE

        /// <summary>
        /// First page of marketplace orders.
        /// </summary>
        List<MetaOrdenMercadoLibre> GetMetaOrdenMercadoLibreWithFilterFirst(ITransactionDescriptor td, MetaOrdenMercadoLibreFilter filter, int pageSize,
            out int totalRows);
        /// <summary>
        /// Later pages of marketplace orders.
        /// </summary>
        List<MetaOrdenMercadoLibre> GetMetaOrdenMercadoLibreWithFilterPage(ITransactionDescriptor td, MetaOrdenMercadoLibreFilter filter,
            int pageSize, int pageNumber);
        /// <summary>
        /// Returns the new order id.
        /// </summary>
        int InsertMetaOrdenMercadoLibre(ITransactionDescriptor td, MetaOrdenMercadoLibre entity);
        /// <summary>
        /// Updates an order.
        /// </summary>
        void UpdateMetaOrdenMercadoLibre(ITransactionDescriptor td, MetaOrdenMercadoLibre entity);
        /// <summary>
        /// id is nullable. Together with estado, it chooses which order is returned for issuing.
        /// </summary>
        MetaOrdenMercadoLibre GetMetaOrdenMercadoLibreValidadaParaEmitir(ITransactionDescriptor td, EstadoMetaOrdenMercadoLibre estado, int? id);
        /// <summary>
        /// Order by number string. getXml is optional.
        /// </summary>
        MetaOrdenMercadoLibre GetMetaOrdenMercadoLibreByNumeroOrden(ITransactionDescriptor td, string numeroOrden, bool getXml);
        /// <summary>
        /// Order by id. getXml is optional.
        /// </summary>
        MetaOrdenMercadoLibre GetMetaOrdenMercadoLibreById(ITransactionDescriptor td, int IdOrden, bool getXml);

        #endregion


        #region BITACORA META ORDEN MERCADO LIBRE

        /// <summary>
        /// Log of an order.
        /// </summary>
        List<BitacoraMetaOrdenMercadoLibre> GetBitacoraMetaOrdenByIdMetaOrden(ITransactionDescriptor td, int idMetaOrden);
        /// <summary>
        /// Returns the new log id as an int.
        /// </summary>
        int InsertBitacoraMetaOrden(ITransactionDescriptor td, BitacoraMetaOrdenMercadoLibre entidad);
        #endregion

        #region Anexos

        /// <summary>
        /// Returns a string for a RUT.
        /// </summary>
        string GetRutInhabilitadoDgi(ITransactionDescriptor td, string rut);
        #endregion

        #region OPERACIONES DE LOS SERVICIOS

        /// <summary>
        /// Disables a company by id.
        /// </summary>
        void DeshabilitarEmpresa(ITransactionDescriptor td, int idEmpresa);
        /// <summary>
        /// Status of the issue points of a company.
        /// </summary>
        List<BelreVex.Cfe.Common.Monitor.EstadoCajaLibUcfe> ObtenerEstadoDePuntosDeEmisionConLibUcfe(ITransactionDescriptor td, int idEmpresa);
        /// <summary>
        /// Adjusts list prices by porcentaje for a currency. basadaEn is nullable.
        /// </summary>
        void ActualizarPrecioListaPrecios(ITransactionDescriptor td, int id, decimal porcentaje, string tipoMoneda, int? basadaEn);
        /// <summary>
        /// Voids a non-CFE received document by id.
        /// </summary>
        void AnularCfneRecibido(ITransactionDescriptor td, long id);
        /// <summary>
        /// Assigns numbering to a stored CFE, given terminal and branch codes.
        /// </summary>
        void AsignarNumeracionCfeAlmacenado(ITransactionDescriptor td, long id, string codigoTerminal, string codigoSucursal);
        /// <summary>
        /// DataTable export of services for a company in a date range.
        /// </summary>
        DataTable ExportarServiciosMisanex(ITransactionDescriptor td, int idEmpresa, DateTime fechaDesde, DateTime fechaHasta);
        /// <summary>
        /// Pending issued CFE found by company RUT and client document.
        /// </summary>
        List<CfeEmitido> GetCfeEmitidosPendientesDePagoByDocumento(ITransactionDescriptor td, string rutEmpresa, int? tipoDocumentoCliente, string documentoCliente, DateTime fecha, string moneda);
        /// <summary>
        /// Companies with report problems.
        /// </summary>
        List<EstadoReporteEmpresa> GetEmpresasConProblemasEnReporte(ITransactionDescriptor td);
        /// <summary>
        /// Reads a notification by id.
        /// </summary>
        Notificacion GetNotificacion(ITransactionDescriptor td, int id);
        /// <summary>
        /// Period that holds a date, for one company.
        /// </summary>
        PeriodoContableExportable GetPeriodoContable(ITransactionDescriptor td, int idEmpresa, DateTime fecha);
        /// <summary>
        /// References returned in the movement shape.
        /// </summary>
        List<MovimientoCuentaCliente> GetReferenciasComoMovimientosRelacionados(ITransactionDescriptor td, int idEmpresa, long idComprobante, TipoReferencia tipoReferencia);
        /// <summary>
        /// Prov match of the call above.
        /// </summary>
        List<MovimientoCuentaProveedor> GetReferenciasComoMovimientosRelacionadosProv(ITransactionDescriptor td, int idEmpresa, long idComprobante, TipoReferencia tipoReferencia);
        /// <summary>
        /// Returns the reconciliation result as a string.
        /// </summary>
        string GetResultadoConciliacionCfe(ITransactionDescriptor td, int id);
        /// <summary>
        /// Stores the reconciliation file as a string.
        /// </summary>
        void GuardarArchivoConciliacionCfe(ITransactionDescriptor td, int id, string archivo);
        /// <summary>
        /// Changes to issuers and receptors for a RUT since a date.
        /// </summary>
        List<EmisorReceptor> ObtenerDeltaEmisoresReceptores(ITransactionDescriptor td, string rut, DateTime fecha);
        /// <summary>
        /// Recurring variables of a company.
        /// </summary>
        List<PlanificacionRecurrenteVariable> ObtenerVariablesFacturacionRecurrente(ITransactionDescriptor td, int idEmpresa);

        #endregion


    }
}
