/*
 * Writes and reads company records through stored procedures, using the SQL Server connection and
 * transaction carried by an ITransactionDescriptor. Each method converts the descriptor with
 * ToSqlTransactionDescriptor and builds a stored-procedure command bound to that transaction. It
 * adds parameters through AddParameter or AddParameterWithDirection, then runs the command with
 * ExecuteCommand, ExecuteReader or ExecuteQueryDataTable. Full insert and update of a company both
 * go through SaveEmpresa, while each of the other methods calls a single procedure. The listing
 * and export methods add filter parameters only for filter fields that are set, and they take a
 * row count from an output parameter placed first in the parameter collection.
 */
using System;
using System.Data;
using System.Collections.Generic;

using System.Data.SqlClient;
using System.Data.SqlTypes;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{    
	public partial class SqlServerDalServices : IDalServices
	{

        #region InsertarDatosTest'

        public void InsertarDatosTestProduccion(ITransactionDescriptor td, Empresa entity, string idCaja, bool esTest, bool esHomologacion)
        {
            #region Argumentos

            var t = ToSqlTransactionDescriptor(td);
            if (idCaja == null)
                idCaja = entity.Id.ToString();

            #endregion //Argumentos
            if (esTest || esHomologacion)
            {
                using (var cmd = t.SqlConnection.CreateCommand())
                {
                    // The command must join the caller's transaction, because a SqlCommand on a
                    // connection with an open local transaction throws on execution if Transaction
                    // is left unset.
                    cmd.Transaction = t.SqlTransaction;
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "rcn878SP_InserterDatosCompletosTest";

                    #region Parametros

                    var _idEmpresa = AddParameter(cmd, "@IdEmpresa", DbType.Int32, entity.Id);
                    var _nombreFantasia = AddParameter(cmd, "@NombreFantasia", DbType.String, entity.NombreFantasia);
                    var _domicilioFiscal = AddParameter(cmd, "@DomicilioFiscal", DbType.String, entity.DomicilioFiscal);
                    var _idCasaMatriz = AddParameter(cmd, "@IdCasaMatriz", DbType.Int32, entity.CodigoCasaDgiPorDefecto);
                    var _ccEnviarAprCorreo = AddParameter(cmd, "@CcEnviarAprCorreo", DbType.String, "aprobaciones@tax.example");
                    var _ccEnviarCorreo = AddParameter(cmd, "@CcEnviarCorreo", DbType.String, "avisos@tax.example");

                    // Builds @Per_Nombre from at most six characters of the fantasy name with
                    // spaces removed, then "Comercio", then the Id. For example, "La Casa Azul"
                    // with Id 42 gives "LaCasa" + "Comercio" + "42" = "LaCasaComercio42". A null
                    // NombreFantasia throws here, before anything is executed.
                    string prefNombre = entity.NombreFantasia.Replace(" ", string.Empty);
                    int cantNomFant = prefNombre.Length;
                    // Clamping the length keeps Substring in range for short names: "Bar" keeps
                    // all three characters and gives "BarComercio42".
                    if (cantNomFant > 6)
                        cantNomFant = 6;

                    var _per_Nombre = AddParameter(cmd, "@Per_Nombre", DbType.String, prefNombre.Substring(0, cantNomFant) + "Comercio" + entity.Id.ToString());
                    var _emailEmpresa = AddParameter(cmd, "@EmailEmpresa", DbType.String, idCaja + "@mail.com");
                    // Only the test procedure receives this user address, which puts idCaja after
                    // the @ instead of before it: idCaja "42" gives "administrador@42".
                    var _emailUsuario = AddParameter(cmd, "@EmailUsuario", DbType.String, "administrador@" + idCaja);

                    // Homologation and plain test send different literal values for the three
                    // numbering parameters; when both flags are set, esHomologacion decides.
                    if (esHomologacion)
                    {
                        var _numeroInicialDesde = AddParameter(cmd, "@NumeroInicialDesde", DbType.Int32, 100);
                        var _numeroInicialHasta = AddParameter(cmd, "@NumeroInicialHasta", DbType.Int32, 951001);
                        var _numeroFinalHasta = AddParameter(cmd, "@NumeroFinalHasta", DbType.Int32, 990000);
                    }
                    else
                    {
                        var _numeroInicialDesde = AddParameter(cmd, "@NumeroInicialDesde", DbType.Int32, 9999999);
                        var _numeroInicialHasta = AddParameter(cmd, "@NumeroInicialHasta", DbType.Int32, 1);
                        var _numeroFinalHasta = AddParameter(cmd, "@NumeroFinalHasta", DbType.Int32, 9999999);
                    }

                    // The period runs from January 1 of the current local year to December 31 of
                    // the following year, so it spans two calendar years.
                    DateTime current = DateTime.Now;
                    var _ceFDesde = AddParameter(cmd, "@CEFDesde", DbType.DateTime, new DateTime(current.Year, 1, 1));
                    var _ceFHasta = AddParameter(cmd, "@CEFHasta", DbType.DateTime, new DateTime(current.Year + 1, 12, 31));
                    // @IDCE is the two-digit year times ten million: a year ending in 25 gives 25
                    // * 10000000 = 250000000. The largest possible result, 99 * 10000000, still
                    // fits in an int before it is sent as Int64.
                    var _idCe = AddParameter(cmd, "@IDCE", DbType.Int64, (current.Year % 100) * 10000000);

                    #endregion //Parametros                       
                    // The affected-row count is not used.
                    int rowsAfect = ExecuteCommand(cmd);
                }//using(SqlCommand cmd =
            }
            else
            {
                using (var cmd = t.SqlConnection.CreateCommand())
                {
                    cmd.Transaction = t.SqlTransaction;
                    cmd.CommandType = CommandType.StoredProcedure;
                    // The production procedure gets the same company, mail and name parameters as
                    // the test one, but no user email, numbering values, period or @IDCE.
                    cmd.CommandText = "rcn878SP_InserterDatosCompletosProd";
                    #region Parametros

                    var _idEmpresa = AddParameter(cmd, "@IdEmpresa", DbType.Int32, entity.Id);
                    var _nombreFantasia = AddParameter(cmd, "@NombreFantasia", DbType.String, entity.NombreFantasia);
                    var _domicilioFiscal = AddParameter(cmd, "@DomicilioFiscal", DbType.String, entity.DomicilioFiscal);
                    var _idCasaMatriz = AddParameter(cmd, "@IdCasaMatriz", DbType.Int32, entity.CodigoCasaDgiPorDefecto);
                    var _ccEnviarAprCorreo = AddParameter(cmd, "@CcEnviarAprCorreo", DbType.String, "aprobaciones@tax.example");
                    var _ccEnviarCorreo = AddParameter(cmd, "@CcEnviarCorreo", DbType.String, "avisos@tax.example");

                    // This applies the same six-character prefix rule as the test branch, so the
                    // two copies have to be changed together.
                    string prefNombre = entity.NombreFantasia.Replace(" ", string.Empty);
                    int cantNomFant = prefNombre.Length;
                    if (cantNomFant > 6)
                        cantNomFant = 6;

                    var _per_Nombre = AddParameter(cmd, "@Per_Nombre", DbType.String, prefNombre.Substring(0, cantNomFant) + "Comercio" + entity.Id.ToString());
                    var _emailEmpresa = AddParameter(cmd, "@EmailEmpresa", DbType.String, idCaja + "@mail.com");

                    #endregion //Parametros   
                    int rowsAfect = ExecuteCommand(cmd);
                }
            }
        }
        #endregion //InsertarDatosTest

        #region InsertEmpresa
        /// <summary>
        /// Inserts a company with its notifier parameter lists and validator configurations by
        /// calling SaveEmpresa with true as the third argument, passing the three environment flags
        /// through unchanged.
        /// </summary>
        public void InsertEmpresa(ITransactionDescriptor td, Empresa entity, List<ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoDgi, List<ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoReceptor, List<ParametroNotificador> parametrosNotificadorCfeRecibido, List<ParametroNotificador> parametrosNotificadorCfeRecibidoAnulado, ConfiguracionValidadorTotales configuracionValidadorTotales, ConfiguracionValidadorImpuestos configuracionValidadorImpuestos, ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDet, ConfiguracionValidadorTotales configuracionValidadorTotalesCfeRecibido, ConfiguracionValidadorImpuestos configuracionValidadorImpuestosCfeRecibido, ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDetCfeRecibido, bool esTest, bool esHomologacion, bool esInstanciaDeCylarix)
        {
            SaveEmpresa(td, entity, true, parametrosNotificadorCfeEmitidoRechazadoDgi, parametrosNotificadorCfeEmitidoRechazadoReceptor, parametrosNotificadorCfeRecibido, parametrosNotificadorCfeRecibidoAnulado, configuracionValidadorTotales, configuracionValidadorImpuestos, configuracionValidadorCabVsDet, configuracionValidadorTotalesCfeRecibido, configuracionValidadorImpuestosCfeRecibido, configuracionValidadorCabVsDetCfeRecibido, esTest, esHomologacion, esInstanciaDeCylarix);            
        }
        #endregion //InsertEmpresa

        #region UpdateEmpresa
        /// <summary>
        /// Differs from InsertEmpresa only in passing false as the third argument and false for
        /// esTest, esHomologacion and esInstanciaDeCylarix, so an update cannot supply environment
        /// flags.
        /// </summary>
        public void UpdateEmpresa(ITransactionDescriptor td, Empresa entity, List<ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoDgi, List<ParametroNotificador> parametrosNotificadorCfeEmitidoRechazadoReceptor, List<ParametroNotificador> parametrosNotificadorCfeRecibido, List<ParametroNotificador> parametrosNotificadorCfeRecibidoAnulado, ConfiguracionValidadorTotales configuracionValidadorTotales, ConfiguracionValidadorImpuestos configuracionValidadorImpuestos, ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDet, ConfiguracionValidadorTotales configuracionValidadorTotalesCfeRecibido, ConfiguracionValidadorImpuestos configuracionValidadorImpuestosCfeRecibido, ConfiguracionValidadorCabVsDet configuracionValidadorCabVsDetCfeRecibido)
        {
            SaveEmpresa(td, entity, false, parametrosNotificadorCfeEmitidoRechazadoDgi, parametrosNotificadorCfeEmitidoRechazadoReceptor, parametrosNotificadorCfeRecibido, parametrosNotificadorCfeRecibidoAnulado, configuracionValidadorTotales, configuracionValidadorImpuestos, configuracionValidadorCabVsDet, configuracionValidadorTotalesCfeRecibido, configuracionValidadorImpuestosCfeRecibido, configuracionValidadorCabVsDetCfeRecibido, false, false, false);
        }
        #endregion //UpdateEmpresa

        #region UpdateEmpresaTieneListaPrecios

        /// <summary>
        /// Sets the price-list flag of one company, chosen by Id, within the caller's transaction;
        /// the affected-row count is not used.
        /// </summary>
        public void UpdateEmpresaTieneListaPrecios(ITransactionDescriptor td, int idEmpresa, bool tieneListaPrecios)
        {
            #region Argumentos

            var t = ToSqlTransactionDescriptor(td);

            #endregion //Argumentos

            using (var cmd = t.SqlConnection.CreateCommand())
            {
                cmd.Transaction = t.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "rcn878SP_Empresa_UpdateEmpresaTieneListaPrecios";

                #region Parametros

                var _id = AddParameter(cmd, "@IdEmpresa", DbType.Int32, idEmpresa);
                var _tieneListaPrecios = AddParameter(cmd, "@TieneListaPrecios", DbType.Boolean, tieneListaPrecios);

                #endregion //Parametros

                int rowsAfect = ExecuteCommand(cmd);
            }//using (SqlCommand cmd = ...
        }//UpdateEmpresaTieneListaPrecios
        #endregion //UpdateEmpresaTieneListaPrecios
        
        #region GetEmpresasWithFilterFirst

        /// <summary>
        /// Returns the first page of companies matching the filter, together with the total number
        /// of matches. When no row comes back it returns null rather than an empty list, and
        /// totalRows stays 0.
        /// </summary>
        public List<Empresa> GetEmpresasWithFilterFirst(ITransactionDescriptor td, EmpresasFilter filter, int pageSize, out int totalRows)
        {
            #region Argumentos
            var t = ToSqlTransactionDescriptor(td);
            #endregion //ARgumentos

            using (var cmd = t.SqlConnection.CreateCommand())
            {
                cmd.Transaction = t.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "rcn878SP_Empresa_GetEmpresasWithFilterFirst";

                // Assigned up front because an out parameter must be set on every path, including
                // the one where the reader yields nothing.
                totalRows = 0;

                #region Parametros

                // @TotalRows must remain the first parameter added, because the count is later
                // read by position as Parameters[0].
                var _totalRows = AddParameterWithDirection(cmd, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                var _pageSize = AddParameter(cmd, "@PageSize", DbType.Int32, pageSize);

                // Each filter field is sent only when it is set. An empty string is not null, so
                // an empty Rut is still sent as a filter value.
                if (filter.Rut != null)
                {
                    var _rut = AddParameter(cmd, "@Rut", DbType.String, filter.Rut);
                }

                if (filter.NombreFantasia != null)
                {
                    var _nombreFantasia = AddParameter(cmd, "@NombreFantasia", DbType.String, filter.NombreFantasia);
                }

                if (filter.RazonSocial != null)
                {
                    var _razonSocial = AddParameter(cmd, "@RazonSocial", DbType.String, filter.RazonSocial);
                }

                if (filter.Deshabilitada.HasValue)
                {
                    var _deshabilitada = AddParameter(cmd, "@Deshabilitada", DbType.Boolean, filter.Deshabilitada.Value);
                }

                if (filter.ConProcesoDeHomologacion.HasValue)
                {
                    var _conProcesoDeHomologacion = AddParameter(cmd, "@ConProcesoDeHomologacion", DbType.Boolean, filter.ConProcesoDeHomologacion.Value);
                }

                if (filter.IdDistribuidor.HasValue)
                {
                    var _idDistribuidor = AddParameter(cmd, "@IdDistribuidor", DbType.Int32, filter.IdDistribuidor.Value);
                }

                #endregion //Parametros
				
                List<Empresa> res = null;
                bool tenemosRegistros = false;
                // A SqlCommand fills in its output parameter values only after its reader is
                // closed, which is why the total is read after this using block ends.
                using (var reader = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (res == null)
                            res = new List<Empresa>();
                        // The company Id comes from column 0 of the current row and is passed to
                        // LoadEmpresa while the reader is still positioned on that row.
                        res.Add(LoadEmpresa(reader, reader.GetInt32(0)));
                        tenemosRegistros = true;
                    }
                }//using(SqlDataReader reader =...
                // The total is read only if at least one row arrived; an empty result leaves
                // totalRows at 0 whatever the procedure wrote to @TotalRows.
                if (tenemosRegistros)
                    totalRows = Convert.ToInt32(cmd.Parameters[0].Value);
                return res;
            }//using (SqlCommand cmd = ...
        }//GetEmpresasWithFilterFirst

        #endregion //GetEmpresasWithFilterFirst

        #region GetEmpresasWithFilterPage

        /// <summary>
        /// Returns one page of companies for the filter, chosen by pageSize and pageNumber. Unlike
        /// GetEmpresasWithFilterFirst it reports no total, and it returns null when the page is
        /// empty.
        /// </summary>
        public List<Empresa> GetEmpresasWithFilterPage(ITransactionDescriptor td, EmpresasFilter filter, int pageSize, int pageNumber)
        {
            #region Argumentos
            var t = ToSqlTransactionDescriptor(td);
            #endregion //ARgumentos

            using (var cmd = t.SqlConnection.CreateCommand())
            {
                cmd.Transaction = t.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "rcn878SP_Empresa_GetEmpresasWithFilterPage";

                #region Parametros

                var _pageSize = AddParameter(cmd, "@PageSize", DbType.Int32, pageSize);
                var _pageNumber = AddParameter(cmd, "@PageNumber", DbType.Int32, pageNumber);
                
                // Uses the same only-when-set filter rule as GetEmpresasWithFilterFirst and
                // ExportarEmpresasExcel, so a new filter field has to be added in all three
                // methods.
                if (filter.Rut != null)
                {
                    var _rut = AddParameter(cmd, "@Rut", DbType.String, filter.Rut);
                }

                if (filter.NombreFantasia != null)
                    AddParameter(cmd, "@NombreFantasia", DbType.String, filter.NombreFantasia);

                if (filter.RazonSocial != null)
                {
                    var _razonSocial = AddParameter(cmd, "@RazonSocial", DbType.String, filter.RazonSocial);
                }

                if (filter.Deshabilitada.HasValue)
                {
                    var _deshabilitada = AddParameter(cmd, "@Deshabilitada", DbType.Boolean, filter.Deshabilitada.Value);
                }

                if (filter.ConProcesoDeHomologacion.HasValue)
                    AddParameter(cmd, "@ConProcesoDeHomologacion", DbType.Boolean, filter.ConProcesoDeHomologacion.Value);


                if (filter.IdDistribuidor.HasValue)
                    AddParameter(cmd, "@IdDistribuidor", DbType.Int32, filter.IdDistribuidor.Value);

                #endregion //Parametros

                using (var reader = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    List<Empresa> res = null;
                    while (reader != null && reader.Read())
                    {
                        if (res == null)
                            res = new List<Empresa>();
                        res.Add(LoadEmpresa(reader, reader.GetInt32(0)));
                    }
                    // Returning inside the using blocks disposes the reader and then the command
                    // before the caller receives the list.
                    return res;
                }//using(SqlDataReader reader =...
            }//using (SqlCommand cmd =..
        }//GetEmpresasWithFilterPage

        #endregion //GetEmpresasWithFilterPage        
        
        #region ExportarEmpresasExcel        
        /// <summary>
        /// Returns the filtered companies as a DataTable named "dtEmpresasExcel", with the output
        /// columns chosen through placeholders in columns.
        /// </summary>
        public DataTable ExportarEmpresasExcel(ITransactionDescriptor td, EmpresasFilter filter, string columns, out int totalRows)
        {
            #region Argumentos

            // Placeholders {0} to {5} are replaced with bracketed column names before the text
            // goes to @Columns, so "{1},{3}" becomes "[Rut],[Razon Social]". Any other text passes
            // through unchanged, and a null columns throws here.
            columns = columns.Replace("{0}", "[Consecutivo]");
            columns = columns.Replace("{1}", "[Rut]");
            columns = columns.Replace("{2}", "[Nombre Fantasia]");
            columns = columns.Replace("{3}", "[Razon Social]");
            columns = columns.Replace("{4}", "[Deshabilitada]");
            columns = columns.Replace("{5}", "[Proceso Homologacion]");
            
            var t = ToSqlTransactionDescriptor(td);
            #endregion //ARgumentos

            using (var cmd = t.SqlConnection.CreateCommand())
            {
                cmd.Transaction = t.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "rcn878SP_Empresa_GetEmpresasForExcelWithFilter";

                #region Parametros

                // Added first, as in GetEmpresasWithFilterFirst; here totalRows is returned
                // through ExecuteQueryDataTable instead of being read by position.
                var _totalRows = AddParameterWithDirection(cmd, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                var _columns = AddParameter(cmd, "@Columns", DbType.String, columns);

                if (filter.Rut != null)
                {
                    var _rut = AddParameter(cmd, "@Rut", DbType.String, filter.Rut);
                }

                if (filter.NombreFantasia != null)
                {
                    var _nombreFantasia = AddParameter(cmd, "@NombreFantasia", DbType.String, filter.NombreFantasia);
                }

                if (filter.RazonSocial != null)
                {
                    var _razonSocial = AddParameter(cmd, "@RazonSocial", DbType.String, filter.RazonSocial);
                }

                if (filter.Deshabilitada.HasValue)
                {
                    var _deshabilitada = AddParameter(cmd, "@Deshabilitada", DbType.Boolean, filter.Deshabilitada.Value);
                }

                if (filter.ConProcesoDeHomologacion.HasValue)
                {
                    var _conProcesoDeHomologacion = AddParameter(cmd, "@ConProcesoDeHomologacion", DbType.Boolean, filter.ConProcesoDeHomologacion.Value);
                }

                if (filter.IdDistribuidor.HasValue)
                {
                    var _idDistribuidor = AddParameter(cmd, "@IdDistribuidor", DbType.Int32, filter.IdDistribuidor.Value);
                }

                #endregion //Parametros

                return ExecuteQueryDataTable(cmd, out totalRows, "dtEmpresasExcel");

            }//using (SqlCommand cmd = t.SqlConnection.CreateCommand())
        }//ExportarEmpresasExcel       

        #endregion //ExportarEmpresasExcel

        #region ActualizarUltimaLecturaCorreoEmpresa
        /// <summary>
        /// Stores the time the company's mail was last read, looked up by Id.
        /// </summary>
        public void ActualizarUltimaLecturaCorreoEmpresa(ITransactionDescriptor td, Empresa entity)
        {
            #region Argumentos

            var t = ToSqlTransactionDescriptor(td);          
            #endregion //ARgumentos

            using (var cmd = t.SqlConnection.CreateCommand())
            {
                cmd.Transaction = t.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "rcn878SP_Empresa_ActualizarUltimaLecturaCorreoEmpresa";

                #region Parametros

                var _id = AddParameter(cmd, "@Id", DbType.Int32, entity.Id);

                // When UltimaLecturaCorreo is null the parameter is left off the command entirely,
                // so only @Id is sent.
                if (entity.UltimaLecturaCorreo.HasValue)
                {
                    var _ultimaLecturaCorreo = AddParameter(cmd, "@UltimaLecturaCorreo", DbType.DateTime, entity.UltimaLecturaCorreo);
                }

                #endregion //Parametros

                // The affected-row count is not used.
                int rowsAfect = ExecuteCommand(cmd);
            }//using (SqlCommand cmd = ...
        }//ActualizarUltimaLecturaCorreoEmpresa

        #endregion //ActualizarUltimaLecturaCorreoEmpresa
    }//SqlServerDalServices
}//BelreVex.Cfe.Dal.SqlServer
