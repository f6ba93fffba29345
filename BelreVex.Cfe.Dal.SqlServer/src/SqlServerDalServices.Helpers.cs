/*
 * Turns database rows and query settings into the shapes the DAL's members need. Row readers build
 * entities through MapRecord, by column name; many also set Id from a value the caller passes or
 * from column 0. The CFE readers funnel into CreateCfeEmitido, and the additional-data loaders
 * into AgregarDatosAdicionalesCfeEmitido. Order flags become ORDER BY lists through
 * BuildOrderClause, and the DataTable readers go through LoadDataTable, which also works out the
 * total row count. DbUpdateSteps and NumberOfDbUpdates give UpgradeDatabase the number of progress
 * steps left from a given version.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Resources;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    /// <summary>
    /// The private helpers the SQL Server DAL's members call and no piece held: row readers (by
    /// column name, through MapRecord), the loaders of a CFE's additional data, ORDER BY clauses
    /// from the order flags, the DataTable readers and the upgrade steps.
    /// </summary>
    public partial class SqlServerDalServices
    {
        // The key and IV of the archived periods' connection strings are not in these sources
        // (as in UcfeSettings, whose key is zeroed); these zero values stand in for them.
        private static readonly byte[] EncryptionKey = new byte[32];
        private static readonly byte[] EncryptionIv = new byte[16];

        // Credentials of outside services are not part of the program: the seeded values are
        // empty and are set by the administrator.
        private const string ClientSecretPrefix = "";
        private const string ClientSecretSuffix = "";
        private const string MercadoLibreClientSecretPrefix = "";
        private const string MercadoLibreClientSecretSuffix = "";

        // Parameter prefix and procedure schema of the homologation procedures.
        private const string _p = "@";
        private const string _sp = "dbo.";

        /// <summary>
        /// The count of progress steps UpgradeDatabase reports from a version: one entry for each
        /// step, at the version of its block.
        /// </summary>
        private static readonly decimal[] DbUpdateSteps =
        {
            20130604.1m, 20130604.1m, 20130623.1m, 20130709.1m, 20130722.1m, 20130827.1m, 20130830.1m,
            20130902.1m, 20130912.1m, 20130914.1m, 20130915.1m, 20130918.1m, 20131004.1m, 20131010.1m,
            20131020.1m, 20131112.1m, 20131114.1m, 20131127.1m, 20131219.1m, 20140119.1m, 20140211.1m,
            20140321.1m, 20140324.1m, 20140325.1m, 20140428.1m, 20140523.1m, 20140530.1m, 20140530.1m,
            20140607.1m, 20140611.1m, 20140707.1m, 20140715.1m, 20140818.1m, 20140903.1m, 20140905.1m,
            20140925.1m, 20141007.1m, 20141013.1m, 20141018.1m, 20141117.1m, 20141121.1m, 20141125.1m,
            20141126.1m, 20141202.1m, 20141210.1m, 20141226.1m, 20150101.1m, 20150102.1m, 20150114.1m,
            20150119.1m, 20150327.1m, 20150329.1m, 20150520.1m, 20150527.1m, 20150609.1m, 20150611.1m,
            20150624.1m, 20150722.1m, 20150827.1m, 20150905.1m, 20150907.1m, 20150911.1m, 20150922.1m,
            20150930.1m, 20151111.1m, 20151125.1m, 20151125.1m, 20151216.1m, 20151231.1m, 20160109.1m,
            20160122.1m, 20160206.1m, 20160206.2m, 20160208.1m, 20160301.1m, 20160306.1m, 20160624.1m,
            20160625.1m, 20160625.1m, 20160625.2m, 20160625.3m, 20160625.4m, 20160714.1m, 20160714.2m,
            20160714.3m, 20160718.1m, 20160729.1m, 20160923.1m, 20161018.1m, 20161102.1m, 20161102.2m,
            20161102.4m, 20161102.6m, 20161102.8m, 20161102.8m, 20161102.9m, 20161102.93m, 20161109.1m,
            20161109.1m, 20161115.1m, 20161115.1m, 20161121.1m, 20161201.2m, 20161212.1m, 20170104.1m,
            20170110.1m, 20170113.1m, 20170131.1m, 20170208.1m, 20170216.1m, 20170227.1m, 20170228.1m,
            20170302.1m, 20170306.2m, 20170313.1m, 20170321.1m, 20170403.1m, 20170414.1m, 20170418.1m,
            20170424.1m, 20170505.1m, 20170511.1m, 20170518.1m, 20170523.1m, 20170523.2m, 20170615.1m,
            20170628.1m, 20170829.1m, 20170904.1m, 20170918.1m, 20180119.1m, 20180123.1m, 20180208.1m,
            20180213.1m, 20180327.1m, 20180427.1m, 20180511.1m, 20180515.7m, 20180517.1m, 20180524.1m,
            20180912.1m, 20180929.1m, 20181005.1m, 20181022.1m, 20181024.1m, 20181106.1m, 20181125.1m,
            20181221.1m, 20181221.3m, 20181221.6m, 20190114.1m, 20190215.1m, 20190520.1m, 20190819.1m,
            20190822.1m, 20190826.1m, 20190919.1m, 20191104.1m, 20191107.1m, 20191118.2m, 20191129.1m,
            20200127.1m, 20200203.1m, 20200205.1m, 20200206.1m, 20200214.1m, 20200219.1m, 20200306.1m,
            20200326.1m, 20200407.1m, 20200421.1m, 20200609.1m, 20200623.1m, 20200515.5m, 20200714.1m,
            20200902.1m, 20201006.1m, 20201028.1m, 20210106.1m, 20210128.1m, 20210204.1m, 20210325.1m,
            20210413.1m, 20210413.2m, 20210413.3m, 20210414.1m, 20210415.1m, 20210503.1m, 20210525.2m,
            20210615.1m, 20210712.1m, 20210720.1m, 20210722.1m, 20210723.1m, 20210906.2m, 20210906.2m,
            20210906.4m, 20211011.1m, 20211015.1m, 20211019.1m, 20211027.1m, 20211214.1m, 20211215.1m,
            20211216.1m, 20211217.1m, 20220311.1m, 20220317.1m, 20220322.1m, 20220207.3m, 20220418.1m,
            20220422.2m, 20220518.1m, 20220527.1m, 20220602.1m, 20220613.1m, 20220621.1m, 20220704.3m,
            20220704.4m, 20220712.1m, 20220721.1m, 20220722.1m, 20220802.1m, 20220808.1m, 20221021.1m,
            20221118.1m, 20221220.1m, 20221223.1m, 20230105.1m, 20230207.1m, 20230302.1m, 20230414.1m,
            20230421.1m, 20230512.3m, 20230512.5m, 20230525.1m, 20230609.1m, 20230829.1m, 20230829.2m,
            20230915.1m, 20231009.2m, 20231009.3m, 20231221.1m, 20240108.1m, 20240117.1m, 20240215.1m,
            20240219.1m, 20240219.3m, 20240219.4m, 20240228.1m, 20240228.1m, 20240322.6m, 20240322.6m,
            20240322.6m, 20240322.6m, 20240517.1m, 20240523.1m, 20240605.1m, 20240613.1m, 20240617.1m,
            20240701.1m, 20240705.1m, 20240827.1m, 20240322.7m, 20240322.7m, 20241004.2m, 20241022.1m,
            20241108.3m, 20241119.1m, 20241203.1m, 20241220.1m, 20250102.1m, 20250103.1m, 20250108.1m,
            20250113.1m, 20250114.1m, 20250114.2m, 20250114.4m, 20250114.5m, 20250114.6m, 20250114.8m,
            20250114.9m, 20250326.1m, 20250404.1m, 20250429.2m, 20250520.1m, 20250611.1m, 20250716.1m,
            20250717.1m, 20250908.1m, 20251105.2m, 20161102.6m, 20170221.1m, 20170505.1m, 20170505.1m,
            20170628.2m, 20170824.1m, 20170920.1m, 20170926.1m, 20171031.1m, 20171102.1m, 20180319.1m,
            20180517.1m, 20180720.1m, 20181022.1m, 20200312.2m, 20200921.1m, 20201207.1m, 20210315.1m,
            20210604.1m, 20210720.1m, 20210726.1m, 20220207.2m, 20240215.1m, 20240219.5m, 20240322.6m,
            20240703.2m, 20240322.7m, 20250626.1m, 20250820.1m, 20251010.2m, 20251020.1m, 20251120.2m,
            20251120.3m, 20251120.4m, 20251120.5m, 20251120.6m
        };

        /// <summary>
        /// Counts the entries strictly greater than fromVersion with a full scan, so the table
        /// needs no sort order and a version listed twice counts as two steps. An entry equal to
        /// fromVersion is not counted. From 20251120.2 the entries above it are 20251120.3, .4, .5
        /// and .6, which gives 4. From 20251120.6 or higher it gives 0.
        /// </summary>
        private static int NumberOfDbUpdates(decimal fromVersion)
        {
            return Array.FindAll(DbUpdateSteps, version => version > fromVersion).Length;
        }

        /// <summary>
        /// Maps the columns by name through MapRecord, then writes id into a writable Id property
        /// after converting it with ConvertValue to that property's type. The caller's id therefore
        /// replaces any Id column the row had. A type with no Id property, or with a read-only one,
        /// comes back exactly as MapRecord built it.
        /// </summary>
        private static T MapWithId<T>(IDataRecord record, object id)
        {
            T entity = MapRecord<T>(record);
            var property = typeof(T).GetProperty("Id");
            if (property != null && property.CanWrite)
                property.SetValue(entity, ConvertValue(id, property.PropertyType), null);
            return entity;
        }

        #region Row readers

        /// <summary>
        /// Every CFE reader in this file ends here, and the entity is built by MapWithId with id as
        /// its Id.
        /// </summary>
        private CfeEmitido CreateCfeEmitido(IDataRecord record, long id, bool description, bool datosAdicionales, bool detallePago, bool[] configuracionDetalle, bool isStorageEnabled)
        {
            return MapWithId<CfeEmitido>(record, id);
        }

        /// <summary>
        /// This reader and the three below it forward all their arguments unchanged to
        /// CreateCfeEmitido.
        /// </summary>
        private CfeEmitido CreateCfeEmitidoFromDataReader(IDataRecord record, long id, bool description, bool datosAdicionales, bool detallePago, bool[] configuracionDetalle, bool isStorageEnabled)
        {
            return CreateCfeEmitido(record, id, description, datosAdicionales, detallePago, configuracionDetalle, isStorageEnabled);
        }

        private CfeEmitido CreateCfeEmitidoFromReaderWithFilterBySignDate(IDataRecord record, long id, bool description, bool datosAdicionales, bool detallePago, bool[] configuracionDetalle, bool isStorageEnabled)
        {
            return CreateCfeEmitido(record, id, description, datosAdicionales, detallePago, configuracionDetalle, isStorageEnabled);
        }

        private CfeEmitido ReadCfeEmitidoEntireEntity(IDataRecord record, long id, bool description, bool datosAdicionales, bool detallePago, bool[] configuracionDetalle, bool isStorageEnabled)
        {
            return CreateCfeEmitido(record, id, description, datosAdicionales, detallePago, configuracionDetalle, isStorageEnabled);
        }

        private CfeEmitido LoadCfeEmitidoFromReader(IDataRecord record, long id, bool description, bool datosAdicionales, bool detallePago, bool[] configuracionDetalle, bool isStorageEnabled)
        {
            return CreateCfeEmitido(record, id, description, datosAdicionales, detallePago, configuracionDetalle, isStorageEnabled);
        }

        /// <summary>
        /// idEmpresa is, as its callers pass it, the id of the CFE (column 0).
        /// </summary>
        private CfeEmitido LeerCfeEmitido(IDataRecord record, long idEmpresa, bool description, bool datosAdicionales, bool detallePago, bool[] configuracionDetalle = null)
        {
            // Passes idEmpresa on as the entity's Id and gives false for the storage flag.
            return CreateCfeEmitido(record, idEmpresa, description, datosAdicionales, detallePago, configuracionDetalle, false);
        }

        private CfeEmitido GetCfeEmitido(IDataRecord record, long id, bool includeMensajes, bool datosAdicionales, bool[] configuracionDetalle = null)
        {
            // Forwards description, detallePago and the storage flag as false, while
            // datosAdicionales and configuracionDetalle pass through as given.
            return CreateCfeEmitido(record, id, false, datosAdicionales, false, configuracionDetalle, false);
        }

        /// <summary>
        /// Each of these one-line readers maps by column name and then sets Id from the id the
        /// caller passes.
        /// </summary>
        private Empresa LoadEmpresa(IDataRecord record, int id) { return MapWithId<Empresa>(record, id); }

        private ListaPrecios FillListaPrecios(IDataRecord record, int id) { return MapWithId<ListaPrecios>(record, id); }

        private ResguardoRecibido DataReaderToResguardoRecibido(IDataRecord record, int id) { return MapWithId<ResguardoRecibido>(record, id); }

        private TransaccionTarjeta MapTransaccionTarjeta(IDataRecord record, int id) { return MapWithId<TransaccionTarjeta>(record, id); }

        /// <summary>
        /// CodigoEmisor is set after mapping, so the caller's value replaces any CodigoEmisor
        /// column the row held.
        /// </summary>
        private ProductoTarjeta MapProductoTarjeta(IDataRecord record, string codigoEmisor)
        {
            ProductoTarjeta producto = MapRecord<ProductoTarjeta>(record);
            producto.CodigoEmisor = codigoEmisor;
            return producto;
        }

        /// <summary>
        /// Login is assigned after mapping, so the login argument wins over any Login column in the
        /// row.
        /// </summary>
        private Usuario ReadUsuarioData(IDataRecord record, string login)
        {
            Usuario usuario = MapRecord<Usuario>(record);
            usuario.Login = login;
            return usuario;
        }

        private MovimientoCuentaProveedor ReadMovimientoCuentaProveedor(IDataRecord record, int id, bool datosAdicionales)
        {
            return MapWithId<MovimientoCuentaProveedor>(record, id);
        }

        /// <summary>
        /// The Id is taken from column 0 of the row, whatever type the reader gives there, and
        /// MapWithId converts it to the property's type.
        /// </summary>
        private CfneRecibido GetCfneRecibidoFromReader(IDataRecord record, bool datosAdicionales)
        {
            return MapWithId<CfneRecibido>(record, record.GetValue(0));
        }

        private CfneRecibido ReadCfneRecibido(IDataRecord record, bool datosAdicionales)
        {
            return GetCfneRecibidoFromReader(record, datosAdicionales);
        }

        /// <summary>
        /// Issuers already read are taken from cacheEmisores by RUT.
        /// </summary>
        private SobreRecibido GenerateSobreRecibidoFromDataReader(IDataRecord record, bool description, bool datosAdicionales, Dictionary<string, EmisorReceptor> cacheEmisores)
        {
            // Here too the Id is taken from column 0 of the row and converted by MapWithId.
            return MapWithId<SobreRecibido>(record, record.GetValue(0));
        }

        /// <summary>
        /// Readers without an id argument take every field, Id included, from MapRecord by column
        /// name.
        /// </summary>
        private PeriodoHistorificacion FillPeriodoHistorificacion(IDataRecord record) { return MapRecord<PeriodoHistorificacion>(record); }

        private PeriodoHistorificacion MapDataReaderToPeriodoHistorificacionEntity(IDataRecord record) { return MapRecord<PeriodoHistorificacion>(record); }

        private NotificacionMail CreateNotificacionMail(IDataRecord record) { return MapRecord<NotificacionMail>(record); }

        /// <summary>
        /// These three readers and the two below set Id from the caller's long id after mapping the
        /// row.
        /// </summary>
        private BitacoraCfeParaFirmar FillBitacoraCfeParaFirmar(IDataRecord record, long id) { return MapWithId<BitacoraCfeParaFirmar>(record, id); }

        private CfeRecibidoXmlComprimido FillCfeRecibidoXmlComprimido(IDataRecord record, long id, bool conXml) { return MapWithId<CfeRecibidoXmlComprimido>(record, id); }

        private SobreEmitidoXmlComprimido FillSobreEmitidoXmlComprimido(IDataRecord record, long id, bool conXml) { return MapWithId<SobreEmitidoXmlComprimido>(record, id); }

        private SobreRecibidoXmlComprimido FillSobreRecibidoXmlComprimido(IDataRecord record, long id, bool conXml) { return MapWithId<SobreRecibidoXmlComprimido>(record, id); }

        /// <summary>
        /// Export rows have no id argument, so MapRecord alone fills each of these by column name.
        /// </summary>
        private ExportacionMemoryDebe GetExportacionMemoryDebe(IDataRecord record) { return MapRecord<ExportacionMemoryDebe>(record); }

        private ExportacionMemoryDebeRetencion GetExportacionMemoryRetencionDebe(IDataRecord record) { return MapRecord<ExportacionMemoryDebeRetencion>(record); }

        private ExportacionMemoryHaber GetExportacionMemoryHaber(IDataRecord record) { return MapRecord<ExportacionMemoryHaber>(record); }

        private ExportacionMemoryHaberRetencion GetExportacionMemoryHaberRetencion(IDataRecord record) { return MapRecord<ExportacionMemoryHaberRetencion>(record); }

        private ExportacionMemoryLibro GetExportacionMemoryLibro(IDataRecord record) { return MapRecord<ExportacionMemoryLibro>(record); }

        private ExportacionMemoryMoneda GetExportacionMemoryMoneda(IDataRecord record) { return MapRecord<ExportacionMemoryMoneda>(record); }

        private ExportacionMemorySucursal GetExportacionMemorySucursal(IDataRecord record) { return MapRecord<ExportacionMemorySucursal>(record); }

        #endregion

        #region Additional data

        /// <summary>
        /// The labels of the CFE, when asked for. The licence slot is shared by the callers'
        /// loops so it is read once.
        /// </summary>
        private void AgregarDatosAdicionalesCfeEmitido(CfeEmitido cfe, bool cargarEtiquetas, ITransactionDescriptor td, ref LicenciaUcfe licencia, bool setXmlEmpresaExtra)
        {
            // Labels are fetched only when cargarEtiquetas is true, through
            // GetEtiquetasDeCfeEmitidoEmpresa with the CFE's id. When it is false, cfe.Etiquetas
            // keeps whatever value it already had.
            if (cargarEtiquetas)
                cfe.Etiquetas = GetEtiquetasDeCfeEmitidoEmpresa(td, cfe.Id);
        }

        /// <summary>
        /// CargarDatosAdicionales passes false for setXmlEmpresaExtra, while the three wrappers
        /// below forward the value they receive.
        /// </summary>
        private void CargarDatosAdicionales(CfeEmitido cfe, bool cargarEtiquetas, ITransactionDescriptor td, ref LicenciaUcfe licencia)
        {
            AgregarDatosAdicionalesCfeEmitido(cfe, cargarEtiquetas, td, ref licencia, false);
        }

        private void GetEtiquetasForCfe(CfeEmitido cfe, bool cargarEtiquetas, ITransactionDescriptor td, ref LicenciaUcfe licencia, bool setXmlEmpresaExtra)
        {
            AgregarDatosAdicionalesCfeEmitido(cfe, cargarEtiquetas, td, ref licencia, setXmlEmpresaExtra);
        }

        private void CompletarCfeEmitido(CfeEmitido cfe, bool cargarEtiquetas, ITransactionDescriptor td, ref LicenciaUcfe licencia, bool setXmlEmpresaExtra)
        {
            AgregarDatosAdicionalesCfeEmitido(cfe, cargarEtiquetas, td, ref licencia, setXmlEmpresaExtra);
        }

        private void LoadCfeEmitido(CfeEmitido cfe, bool cargarEtiquetas, ITransactionDescriptor td, ref LicenciaUcfe licencia, bool setXmlEmpresaExtra)
        {
            AgregarDatosAdicionalesCfeEmitido(cfe, cargarEtiquetas, td, ref licencia, setXmlEmpresaExtra);
        }

        /// <summary>
        /// The licence stored in the parameters, or null when there is none.
        /// </summary>
        private LicenciaUcfe GetLicencia(ITransactionDescriptor td, Parametros parametros)
        {
            // A null parametros, or a null or empty Licencia, gives null without calling
            // Deserialize. Otherwise the stored text is handed to LicenciaUcfe.Deserialize.
            return parametros == null || string.IsNullOrEmpty(parametros.Licencia) ? null : LicenciaUcfe.Deserialize(parametros.Licencia);
        }

        private LicenciaUcfe GetLicenciaUcfe(ITransactionDescriptor td, Parametros parametros)
        {
            return GetLicencia(td, parametros);
        }

        #endregion

        #region Order clauses

        /// <summary>
        /// The ORDER BY list of a flags order: each set flag, in declaration order, as its column
        /// (the flag's name without Asc, Dsc or Desc) and direction. CfeRecibidoOrder.NumeroDsc |
        /// SerieAsc gives "Serie ASC, Numero DESC".
        /// </summary>
        private static string BuildOrderClause(Enum order)
        {
            var items = new List<string>();
            // The order and each member are widened to long, so the bit tests work whatever the
            // enum's underlying integer type is.
            long value = Convert.ToInt64(order);
            // Members come in the order Enum.GetValues returns, which sorts them by value, so that
            // sort decides the column order. For example, members XAsc = 1 and YDsc = 4 with order
            // 5 give "X ASC, Y DESC".
            foreach (Enum flag in Enum.GetValues(order.GetType()))
            {
                long bit = Convert.ToInt64(flag);
                // A zero member such as None never matches. A member made of several bits is taken
                // only when every one of its bits is set, so a combined member whose bits are all
                // covered by other set flags is listed as well.
                if (bit == 0 || (value & bit) != bit) continue;
                string name = flag.ToString();
                // Asc is tested first, then Desc, then Dsc. A name with none of these suffixes is
                // added whole, so SQL's default ascending direction applies to it.
                if (name.EndsWith("Asc"))
                    items.Add(name.Substring(0, name.Length - 3) + " ASC");
                else if (name.EndsWith("Desc"))
                    items.Add(name.Substring(0, name.Length - 4) + " DESC");
                else if (name.EndsWith("Dsc"))
                    items.Add(name.Substring(0, name.Length - 3) + " DESC");
                else
                    items.Add(name);
            }
            // When no member matches, the result is an empty string.
            return string.Join(", ", items);
        }

        /// <summary>
        /// These wrappers return the same clause BuildOrderClause builds for the order.
        /// </summary>
        private string BuildOrderStatement(Enum order, bool export, string columns) { return BuildOrderClause(order); }

        private string GetSqlOrderForCfeRecibido(Enum order, bool export, string columns) { return BuildOrderClause(order); }

        private string ToSqlOrderByExpression(Enum order, bool export, string columns) { return BuildOrderClause(order); }

        private string FormatCfeRecibidoExcelOrderByClause(Enum order, bool export, string columns) { return BuildOrderClause(order); }

        private string Get(Enum order) { return BuildOrderClause(order); }

        #endregion

        #region Tables and exports

        /// <summary>
        /// The rows as a table named tableName; the total comes from the output parameter added
        /// first, when the procedure has one.
        /// </summary>
        private DataTable LoadDataTable(SqlCommand command, out int totalRows, string tableName)
        {
            // ReadDataTable runs the command before the total is read, because SqlClient sets an
            // output parameter's value only after the command has run and its results have been
            // consumed.
            DataTable table = ReadDataTable(command);
            table.TableName = tableName;
            // Only parameter 0 is checked, and only when its direction is not Input, so a count
            // must be the first parameter added to the command. A count parameter in any other
            // position is never read.
            object total = command.Parameters.Count > 0 && command.Parameters[0].Direction != ParameterDirection.Input ? command.Parameters[0].Value : null;
            // Null or DBNull falls back to the number of rows read. A page of 50 rows with 1200 in
            // the output parameter gives 1200, and the same page with no output parameter gives
            // 50.
            totalRows = total == null || total is DBNull ? table.Rows.Count : Convert.ToInt32(total);
            return table;
        }

        /// <summary>
        /// This reader and the four below forward their arguments unchanged to LoadDataTable.
        /// </summary>
        private DataTable ExecuteDatatable(SqlCommand command, out int totalRows, string tableName) { return LoadDataTable(command, out totalRows, tableName); }

        private DataTable ExecuteQueryDataTable(SqlCommand command, out int totalRows, string tableName) { return LoadDataTable(command, out totalRows, tableName); }

        private DataTable FillDataTableWithPagingWithCount(SqlCommand command, out int totalRows, string tableName) { return LoadDataTable(command, out totalRows, tableName); }

        private DataTable GetDataTable(SqlCommand command, out int totalRows, string tableName) { return LoadDataTable(command, out totalRows, tableName); }

        private DataTable GetDataTableFromCommand(SqlCommand command, out int totalRows, string tableName) { return LoadDataTable(command, out totalRows, tableName); }

        private void WriteExportData(SqlCommand command, char separator, out int totalRows, TextWriter writer)
        {
            // The rows go to writer as separated text through ExecuteTextExport, which must also
            // assign totalRows because it is passed as out.
            ExecuteTextExport(command, separator, out totalRows, writer);
        }

        /// <summary>
        /// A column's caption: its name as the procedure gives it.
        /// </summary>
        private static string ResolveLocalizedName(string columnName, bool cfe)
        {
            return columnName;
        }

        #endregion
    }
}
