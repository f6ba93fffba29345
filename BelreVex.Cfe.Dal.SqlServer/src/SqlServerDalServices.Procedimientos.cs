using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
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

namespace BelreVex.Cfe.Dal.SqlServer
{
    /// <summary>
    /// The IDalServices members that no other piece implements, each written like its siblings:
    /// the command runs on the caller's connection and transaction, calls the stored procedure
    /// named like the member with one parameter per argument (an entity or filter gives one per
    /// property that has a value), and maps the rows it returns by column name.
    /// </summary>
    public partial class SqlServerDalServices : IDalServices
    {
        public int DeleteNotificacionMailViejas(ITransactionDescriptor td, DateTime fechaDesde)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteNotificacionMailViejas";
                AddParameter(command, "@FechaDesde", DbType.DateTime, fechaDesde);
                return ExecuteCommand(command);
            }
        }

        public void InsertComplementoFiscal(ITransactionDescriptor td, ComplementoFiscal complemento)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertComplementoFiscal";
                AddEntityParameters(command, complemento, true);
                ExecuteCommand(command);
                SetEntityId(command, complemento);
            }
        }

        public void DeleteComplementoFiscal(ITransactionDescriptor td, long idCfeEmitido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteComplementoFiscal";
                AddParameter(command, "@IdCfeEmitido", DbType.Int64, idCfeEmitido);
                ExecuteCommand(command);
            }
        }

        public void InsertCaja(ITransactionDescriptor td, Caja entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertCaja";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateCaja(ITransactionDescriptor td, Caja entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateCaja";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public List<Caja> GetCajasSinReporteOConCfeEncolados(ITransactionDescriptor td, int idEmpresa, DateTime ultimoInformeEstado)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCajasSinReporteOConCfeEncolados";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@UltimoInformeEstado", DbType.DateTime, ultimoInformeEstado);
                List<Caja> result = ReadList<Caja>(command, r => ReadCaja(r, r.GetInt32(0)));
                return result;
            }
        }

        public List<Caja> GetCajasWithFilterFirst(ITransactionDescriptor td, CajasFilter filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCajasWithFilterFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<Caja> result = ReadList<Caja>(command, r => ReadCaja(r, r.GetInt32(0)));
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<Caja> GetCajasWithFilterPage(ITransactionDescriptor td, CajasFilter filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCajasWithFilterPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<Caja> result = ReadList<Caja>(command, r => ReadCaja(r, r.GetInt32(0)));
                return result;
            }
        }

        public List<CajaResumido> GetCajasByEmpresa(ITransactionDescriptor td, int? idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCajasByEmpresa";
                if (idEmpresa.HasValue)
                    AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa.Value);
                List<CajaResumido> result = ReadList<CajaResumido>(command);
                return result;
            }
        }

        public List<CajaResumido> GetCajasBySucursal(ITransactionDescriptor td, int idSucursal)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCajasBySucursal";
                AddParameter(command, "@IdSucursal", DbType.Int32, idSucursal);
                List<CajaResumido> result = ReadList<CajaResumido>(command);
                return result;
            }
        }

        public void MarcarParaEliminarUcfeClienteDeCaja(ITransactionDescriptor td, int idCaja)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "MarcarParaEliminarUcfeClienteDeCaja";
                AddParameter(command, "@IdCaja", DbType.Int32, idCaja);
                ExecuteCommand(command);
            }
        }

        public List<BitacoraCaja> GetBitacoraParaCaja(ITransactionDescriptor td, int idCaja)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetBitacoraParaCaja";
                AddParameter(command, "@IdCaja", DbType.Int32, idCaja);
                List<BitacoraCaja> result = ReadList<BitacoraCaja>(command);
                return result;
            }
        }

        public long InsertBitacoraCaja(ITransactionDescriptor td, BitacoraCaja entidad)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertBitacoraCaja";
                AddEntityParameters(command, entidad);
                return ReadScalar<long>(command);
            }
        }

        public Sucursal GetSucursal(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetSucursal";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<Sucursal>(command);
            }
        }

        public Sucursal GetSucursalByCodigoComercio(ITransactionDescriptor td, string codigoComercio)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetSucursalByCodigoComercio";
                AddParameter(command, "@CodigoComercio", DbType.String, codigoComercio);
                return ReadSingle<Sucursal>(command);
            }
        }

        public void InsertSucursal(ITransactionDescriptor td, Sucursal entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertSucursal";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateSucursal(ITransactionDescriptor td, Sucursal entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateSucursal";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public List<Sucursal> GetSucursalesWithFilterFirst(ITransactionDescriptor td, SucursalesFilter filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetSucursalesWithFilterFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<Sucursal> result = ReadList<Sucursal>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<Sucursal> GetSucursalesWithFilterPage(ITransactionDescriptor td, SucursalesFilter filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetSucursalesWithFilterPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<Sucursal> result = ReadList<Sucursal>(command);
                return result;
            }
        }

        public List<SucursalResumido> GetSucursalesByEmpresa(ITransactionDescriptor td, int? idEmpresa, string login = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetSucursalesByEmpresa";
                if (idEmpresa.HasValue)
                    AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa.Value);
                AddParameterIfNotEmpty(command, "@Login", DbType.String, login);
                List<SucursalResumido> result = ReadList<SucursalResumido>(command);
                return result;
            }
        }

        public Empresa GetEmpresa(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetEmpresa";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<Empresa>(command, r => LoadEmpresa(r, r.GetInt32(0)));
            }
        }

        public Empresa GetEmpresaByRut(ITransactionDescriptor td, string rut)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetEmpresaByRut";
                AddParameter(command, "@Rut", DbType.String, rut);
                return ReadSingle<Empresa>(command, r => LoadEmpresa(r, r.GetInt32(0)));
            }
        }

        public List<Empresa> GetAllEmpresa(ITransactionDescriptor td)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetAllEmpresa";
                List<Empresa> result = ReadList<Empresa>(command, r => LoadEmpresa(r, r.GetInt32(0)));
                return result;
            }
        }

        public List<Empresa> GetEmpresasByFechaAlta(ITransactionDescriptor td, DateTime fechaDesde, DateTime fechaHasta, bool distribuidor)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetEmpresasByFechaAlta";
                AddParameter(command, "@FechaDesde", DbType.DateTime, fechaDesde);
                AddParameter(command, "@FechaHasta", DbType.DateTime, fechaHasta);
                AddParameter(command, "@Distribuidor", DbType.Boolean, distribuidor);
                List<Empresa> result = ReadList<Empresa>(command, r => LoadEmpresa(r, r.GetInt32(0)));
                return result;
            }
        }

        public List<EmpresaResumido> GetAllOrByIdEmpresaResumida(ITransactionDescriptor td, int? idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetAllOrByIdEmpresaResumida";
                if (idEmpresa.HasValue)
                    AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa.Value);
                List<EmpresaResumido> result = ReadList<EmpresaResumido>(command);
                return result;
            }
        }

        public void ReiniciarCantidadAccesosSinAutenticador(ITransactionDescriptor td, string login, string rutEmpresa, bool admin = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ReiniciarCantidadAccesosSinAutenticador";
                AddParameter(command, "@Login", DbType.String, login);
                AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
                AddParameter(command, "@Admin", DbType.Boolean, admin);
                ExecuteCommand(command);
            }
        }

        public List<Distribuidor> GetDistribuidores(ITransactionDescriptor td)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetDistribuidores";
                List<Distribuidor> result = ReadList<Distribuidor>(command);
                return result;
            }
        }

        public Distribuidor GetDistribuidor(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetDistribuidor";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<Distribuidor>(command);
            }
        }

        public void InsertDistribuidor(ITransactionDescriptor td, Distribuidor entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertDistribuidor";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateDistribuidor(ITransactionDescriptor td, Distribuidor entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateDistribuidor";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void DeleteDistribuidor(ITransactionDescriptor td, Distribuidor entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteDistribuidor";
                AddEntityId(command, entity);
                ExecuteCommand(command);
            }
        }

        public List<Distribuidor> GetDistribuidoresWithFilterFirst(ITransactionDescriptor td, DistribuidoresFilter filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetDistribuidoresWithFilterFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<Distribuidor> result = ReadList<Distribuidor>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<Distribuidor> GetDistribuidoresWithFilterPage(ITransactionDescriptor td, DistribuidoresFilter filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetDistribuidoresWithFilterPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<Distribuidor> result = ReadList<Distribuidor>(command);
                return result;
            }
        }

        public Distribuidor GetDistribuidorByDocumento(ITransactionDescriptor td, string documento)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetDistribuidorByDocumento";
                AddParameter(command, "@Documento", DbType.String, documento);
                return ReadSingle<Distribuidor>(command);
            }
        }

        public List<LeyendaObligatoria> GetLeyendasObligatorias(ITransactionDescriptor td, int idEmpresa, int? tipoCampoLeyendaObligatoria)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetLeyendasObligatorias";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                if (tipoCampoLeyendaObligatoria.HasValue)
                    AddParameter(command, "@TipoCampoLeyendaObligatoria", DbType.Int32, tipoCampoLeyendaObligatoria.Value);
                List<LeyendaObligatoria> result = ReadList<LeyendaObligatoria>(command);
                return result;
            }
        }

        public LeyendaObligatoria GetLeyendaObligatoria(ITransactionDescriptor td, long id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetLeyendaObligatoria";
                AddParameter(command, "@Id", DbType.Int64, id);
                return ReadSingle<LeyendaObligatoria>(command);
            }
        }

        public List<long> GetProductosLeyendaObligatoria(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetProductosLeyendaObligatoria";
                AddParameter(command, "@Id", DbType.Int32, id);
                List<long> result = ReadList<long>(command);
                return result;
            }
        }

        public List<long> GetClientesLeyendaObligatoria(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetClientesLeyendaObligatoria";
                AddParameter(command, "@Id", DbType.Int32, id);
                List<long> result = ReadList<long>(command);
                return result;
            }
        }

        public void InsertLeyendaObligatoria(ITransactionDescriptor td, LeyendaObligatoria entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertLeyendaObligatoria";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateLeyendaObligatoria(ITransactionDescriptor td, LeyendaObligatoria entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateLeyendaObligatoria";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void DeleteLeyendaObligatoria(ITransactionDescriptor td, LeyendaObligatoria entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteLeyendaObligatoria";
                AddEntityId(command, entity);
                ExecuteCommand(command);
            }
        }

        public string SelectLeyendaObligatoriaCfeAlmacenado(ITransactionDescriptor td, int idLeyenda)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "SelectLeyendaObligatoriaCfeAlmacenado";
                AddParameter(command, "@IdLeyenda", DbType.Int32, idLeyenda);
                return ReadScalar<string>(command);
            }
        }

        public List<LeyendaObligatoria> GetLeyendaObligatoriaWithFilterFirst(ITransactionDescriptor td, LeyendaObligatoriaFilter filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetLeyendaObligatoriaWithFilterFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<LeyendaObligatoria> result = ReadList<LeyendaObligatoria>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<LeyendaObligatoria> GetLeyendaObligatoriaWithFilterPage(ITransactionDescriptor td, LeyendaObligatoriaFilter filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetLeyendaObligatoriaWithFilterPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<LeyendaObligatoria> result = ReadList<LeyendaObligatoria>(command);
                return result;
            }
        }

        public Cae GetCae(ITransactionDescriptor td, int id, bool getXml, bool cargarPropiedadesExtendidas = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCae";
                AddParameter(command, "@Id", DbType.Int32, id);
                AddParameter(command, "@GetXml", DbType.Boolean, getXml);
                AddParameter(command, "@CargarPropiedadesExtendidas", DbType.Boolean, cargarPropiedadesExtendidas);
                return ReadSingle<Cae>(command);
            }
        }

        public Cae GetCaeParaTipoSerieNumero(ITransactionDescriptor td, int idEmpresa, CfeTypes tipoCfe, string serie, int numero, bool getXml)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCaeParaTipoSerieNumero";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@TipoCfe", DbType.Int32, (int)tipoCfe);
                AddParameter(command, "@Serie", DbType.String, serie);
                AddParameter(command, "@Numero", DbType.Int32, numero);
                AddParameter(command, "@GetXml", DbType.Boolean, getXml);
                return ReadSingle<Cae>(command);
            }
        }

        public List<Cae> GetCaesUtilizables(ITransactionDescriptor td, int idEmpresa, CfeTypes tipoCfe)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCaesUtilizables";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@TipoCfe", DbType.Int32, (int)tipoCfe);
                List<Cae> result = ReadList<Cae>(command);
                return result;
            }
        }

        public List<Cae> GetCaesDeEmpresa(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCaesDeEmpresa";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                List<Cae> result = ReadList<Cae>(command);
                return result;
            }
        }

        public Cae GetCaeBySecondaryKey(ITransactionDescriptor td, int idEmpresa, CfeTypes tipoCfe, DateTime fechaEmision, long numeroAutorizacion, bool getXml)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCaeBySecondaryKey";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@TipoCfe", DbType.Int32, (int)tipoCfe);
                AddParameter(command, "@FechaEmision", DbType.DateTime, fechaEmision);
                AddParameter(command, "@NumeroAutorizacion", DbType.Int64, numeroAutorizacion);
                AddParameter(command, "@GetXml", DbType.Boolean, getXml);
                return ReadSingle<Cae>(command);
            }
        }

        public Cae GetAssignableCae(ITransactionDescriptor td, Empresa empresa, Caja caja, CfeTypes tipoCfe)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetAssignableCae";
                AddEntityParameters(command, empresa, false, "Empresa");
                AddEntityParameters(command, caja, false, "Caja");
                AddParameter(command, "@TipoCfe", DbType.Int32, (int)tipoCfe);
                return ReadSingle<Cae>(command);
            }
        }

        public void InsertCae(ITransactionDescriptor td, Cae entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertCae";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public bool UpdateCae(ITransactionDescriptor td, Cae entity, bool usarRowVersion = true)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateCae";
                AddEntityParameters(command, entity);
                AddParameter(command, "@UsarRowVersion", DbType.Boolean, usarRowVersion);
                return ReadScalar<bool>(command);
            }
        }

        public void UpdateSucursalCae(ITransactionDescriptor td, int id, int? idSucursal)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateSucursalCae";
                AddParameter(command, "@Id", DbType.Int32, id);
                if (idSucursal.HasValue)
                    AddParameter(command, "@IdSucursal", DbType.Int32, idSucursal.Value);
                ExecuteCommand(command);
            }
        }

        public void DeleteCae(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteCae";
                AddParameter(command, "@Id", DbType.Int32, id);
                ExecuteCommand(command);
            }
        }

        public List<Cae> GetCaesWithFilterFirst(ITransactionDescriptor td, CaesFilter filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCaesWithFilterFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<Cae> result = ReadList<Cae>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<Cae> GetCaesWithFilterPage(ITransactionDescriptor td, CaesFilter filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCaesWithFilterPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<Cae> result = ReadList<Cae>(command);
                return result;
            }
        }

        public DataTable ExportarCaesExcel(ITransactionDescriptor td, CaesFilter filter, string columns, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarCaesExcel";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                return ReadDataTable(command);
            }
        }

        public void ExportarCaes(ITransactionDescriptor td, CaesFilter filter, string columns, char separator, out int totalRows, System.IO.TextWriter writer)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarCaes";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                ExecuteTextExport(command, separator, out totalRows, writer);
            }
        }

        public Cae GetCaeParaTipoSerieNumeroWithUpdLock(ITransactionDescriptor td, int idEmpresa, CfeTypes tipoCfe, string serie, int numero, bool getXml)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCaeParaTipoSerieNumeroWithUpdLock";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@TipoCfe", DbType.Int32, (int)tipoCfe);
                AddParameter(command, "@Serie", DbType.String, serie);
                AddParameter(command, "@Numero", DbType.Int32, numero);
                AddParameter(command, "@GetXml", DbType.Boolean, getXml);
                return ReadSingle<Cae>(command);
            }
        }

        public List<Cae> ObtenerCaesNoVencidos(ITransactionDescriptor td, int idEmpresa, CfeTypes tipoCfe)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerCaesNoVencidos";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@TipoCfe", DbType.Int32, (int)tipoCfe);
                List<Cae> result = ReadList<Cae>(command);
                return result;
            }
        }

        public List<Cae> ObtenerCaesVencidosSinValidarVencimiento(ITransactionDescriptor td, int idEmpresa, DateTime fechaVencimiento)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerCaesVencidosSinValidarVencimiento";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@FechaVencimiento", DbType.DateTime, fechaVencimiento);
                List<Cae> result = ReadList<Cae>(command);
                return result;
            }
        }

        public RangoCae GetRangoCaeById(ITransactionDescriptor td, int id, bool cargarAsignadoA = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRangoCaeById";
                AddParameter(command, "@Id", DbType.Int32, id);
                AddParameter(command, "@CargarAsignadoA", DbType.Boolean, cargarAsignadoA);
                return ReadSingle<RangoCae>(command);
            }
        }

        public RangoCae GetRangoCaeByIdRequerimiento(ITransactionDescriptor td, DateTime fechaSolicitud, int idCaja, int idRequerimiento)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRangoCaeByIdRequerimiento";
                AddParameter(command, "@FechaSolicitud", DbType.DateTime, fechaSolicitud);
                AddParameter(command, "@IdCaja", DbType.Int32, idCaja);
                AddParameter(command, "@IdRequerimiento", DbType.Int32, idRequerimiento);
                return ReadSingle<RangoCae>(command);
            }
        }

        public RangoCae GetRangoCaeParaEmitirBelreVex(ITransactionDescriptor td, CfeTypes tipoCfe, int idEmpresa, int? idSucursal, int? idCaja)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRangoCaeParaEmitirBelreVex";
                AddParameter(command, "@TipoCfe", DbType.Int32, (int)tipoCfe);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                if (idSucursal.HasValue)
                    AddParameter(command, "@IdSucursal", DbType.Int32, idSucursal.Value);
                if (idCaja.HasValue)
                    AddParameter(command, "@IdCaja", DbType.Int32, idCaja.Value);
                return ReadSingle<RangoCae>(command);
            }
        }

        public void InsertRangoCae(ITransactionDescriptor td, RangoCae entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertRangoCae";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public bool UpdateRangoCae(ITransactionDescriptor td, RangoCae entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateRangoCae";
                AddEntityParameters(command, entity);
                return ReadScalar<bool>(command);
            }
        }

        public RangoCae GetRangoCaeParaNumeroYSerie(ITransactionDescriptor td, CfeTypes tipoCfe, int idEmpresa, int? idSucursal, int? idCaja, string serie, int numero, bool sinTotalmenteUtilizado = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRangoCaeParaNumeroYSerie";
                AddParameter(command, "@TipoCfe", DbType.Int32, (int)tipoCfe);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                if (idSucursal.HasValue)
                    AddParameter(command, "@IdSucursal", DbType.Int32, idSucursal.Value);
                if (idCaja.HasValue)
                    AddParameter(command, "@IdCaja", DbType.Int32, idCaja.Value);
                AddParameter(command, "@Serie", DbType.String, serie);
                AddParameter(command, "@Numero", DbType.Int32, numero);
                AddParameter(command, "@SinTotalmenteUtilizado", DbType.Boolean, sinTotalmenteUtilizado);
                return ReadSingle<RangoCae>(command);
            }
        }

        public RangoCae GetPrevRangoCae(ITransactionDescriptor td, CfeTypes tipoCfe, int idEmpresa, int? idSucursal, int? idCaja, int idRangoCae)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetPrevRangoCae";
                AddParameter(command, "@TipoCfe", DbType.Int32, (int)tipoCfe);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                if (idSucursal.HasValue)
                    AddParameter(command, "@IdSucursal", DbType.Int32, idSucursal.Value);
                if (idCaja.HasValue)
                    AddParameter(command, "@IdCaja", DbType.Int32, idCaja.Value);
                AddParameter(command, "@IdRangoCae", DbType.Int32, idRangoCae);
                return ReadSingle<RangoCae>(command);
            }
        }

        public List<RangoCae> GetRangosCaeWithFilterFirst(ITransactionDescriptor td, RangosCaeFilter filter, int pageSize, out int totalRows, bool cargarAsignadoA = true)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRangosCaeWithFilterFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@CargarAsignadoA", DbType.Boolean, cargarAsignadoA);
                List<RangoCae> result = ReadList<RangoCae>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<RangoCae> GetRangosCaeWithFilterPage(ITransactionDescriptor td, RangosCaeFilter filter, int pageSize, int pageNumber, bool cargarAsignadoA = true)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRangosCaeWithFilterPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                AddParameter(command, "@CargarAsignadoA", DbType.Boolean, cargarAsignadoA);
                List<RangoCae> result = ReadList<RangoCae>(command);
                return result;
            }
        }

        public RangoCae ObtenerYBloquearRangoCaeParaNumeroYSerie(ITransactionDescriptor td, CfeTypes tipoCfe, int idEmpresa, string serie, int numero)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerYBloquearRangoCaeParaNumeroYSerie";
                AddParameter(command, "@TipoCfe", DbType.Int32, (int)tipoCfe);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Serie", DbType.String, serie);
                AddParameter(command, "@Numero", DbType.Int32, numero);
                return ReadSingle<RangoCae>(command);
            }
        }

        public DataTable ExportarRangosCaesExcel(ITransactionDescriptor td, RangosCaeFilter filter, string columns, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarRangosCaesExcel";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                return ReadDataTable(command);
            }
        }

        public void ExportarRangosCae(ITransactionDescriptor td, RangosCaeFilter filter, string columns, char separator, out int totalRows, System.IO.TextWriter writer)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarRangosCae";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                ExecuteTextExport(command, separator, out totalRows, writer);
            }
        }

        public void DeleteRangoCae(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteRangoCae";
                AddParameter(command, "@Id", DbType.Int32, id);
                ExecuteCommand(command);
            }
        }

        public List<RangoCae> GetUltimosRangosCaeEntregados(ITransactionDescriptor td, int idCae, int numeroDesde)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetUltimosRangosCaeEntregados";
                AddParameter(command, "@IdCae", DbType.Int32, idCae);
                AddParameter(command, "@NumeroDesde", DbType.Int32, numeroDesde);
                List<RangoCae> result = ReadList<RangoCae>(command);
                return result;
            }
        }

        public void CargarXmlCfeEmitido(ITransactionDescriptor td, CfeEmitido entity, bool versionado = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "CargarXmlCfeEmitido";
                AddEntityParameters(command, entity);
                AddParameter(command, "@Versionado", DbType.Boolean, versionado);
                ExecuteCommand(command);
            }
        }

        public CfeEmitido GetCfeEmitidoByEmpresaAndUuid(ITransactionDescriptor td, int idEmpresa, string uuid, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeEmitidoByEmpresaAndUuid";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Uuid", DbType.String, uuid);
                AddParameter(command, "@GetAdenda", DbType.Boolean, getAdenda);
                AddParameter(command, "@GetXml", DbType.Boolean, getXml);
                AddParameter(command, "@CargarPropiedadesExtendidas", DbType.Boolean, cargarPropiedadesExtendidas);
                return ReadSingle<CfeEmitido>(command);
            }
        }

        public List<CfeEmitido> GetCfeEmitidosPorEmpresaOCajaDenegadosPorDgi(ITransactionDescriptor td, int? idEmpresa, int? idCaja, DateTime fechaComprobante, bool getAdenda, bool getXml)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeEmitidosPorEmpresaOCajaDenegadosPorDgi";
                if (idEmpresa.HasValue)
                    AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa.Value);
                if (idCaja.HasValue)
                    AddParameter(command, "@IdCaja", DbType.Int32, idCaja.Value);
                AddParameter(command, "@FechaComprobante", DbType.DateTime, fechaComprobante);
                AddParameter(command, "@GetAdenda", DbType.Boolean, getAdenda);
                AddParameter(command, "@GetXml", DbType.Boolean, getXml);
                List<CfeEmitido> result = ReadList<CfeEmitido>(command);
                return result;
            }
        }

        public int GetCfeEmitidosPorEmpresaOCajaPorSerEnviadosADgi(ITransactionDescriptor td, int? idEmpresa, int? idCaja, DateTime fechaComprobante)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeEmitidosPorEmpresaOCajaPorSerEnviadosADgi";
                if (idEmpresa.HasValue)
                    AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa.Value);
                if (idCaja.HasValue)
                    AddParameter(command, "@IdCaja", DbType.Int32, idCaja.Value);
                AddParameter(command, "@FechaComprobante", DbType.DateTime, fechaComprobante);
                return ReadScalar<int>(command);
            }
        }

        public List<CfeEmitido> GetCfeEmitidosPorSucursalDenegadosPorDgi(ITransactionDescriptor td, int idSucursal, DateTime fechaComprobante, bool getAdenda, bool getXml)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeEmitidosPorSucursalDenegadosPorDgi";
                AddParameter(command, "@IdSucursal", DbType.Int32, idSucursal);
                AddParameter(command, "@FechaComprobante", DbType.DateTime, fechaComprobante);
                AddParameter(command, "@GetAdenda", DbType.Boolean, getAdenda);
                AddParameter(command, "@GetXml", DbType.Boolean, getXml);
                List<CfeEmitido> result = ReadList<CfeEmitido>(command);
                return result;
            }
        }

        public int GetCfeEmitidosPorSucursalPorSerEnviadosADgi(ITransactionDescriptor td, int idSucursal, DateTime fechaComprobante)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeEmitidosPorSucursalPorSerEnviadosADgi";
                AddParameter(command, "@IdSucursal", DbType.Int32, idSucursal);
                AddParameter(command, "@FechaComprobante", DbType.DateTime, fechaComprobante);
                return ReadScalar<int>(command);
            }
        }

        public void UpdateEstadoCfeEmitido(ITransactionDescriptor td, CfeEmitido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateEstadoCfeEmitido";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void UpdateRechazadoPorReceptorCfeEmitido(ITransactionDescriptor td, CfeEmitido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateRechazadoPorReceptorCfeEmitido";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public CfeEmitidoIdAndOrdinalSobre SelectCfeEmitidoIdAndOrdinalSobre(ITransactionDescriptor td, long idSobreEmitido, CfeTypes tipoCfe, string serie, int numero)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "SelectCfeEmitidoIdAndOrdinalSobre";
                AddParameter(command, "@IdSobreEmitido", DbType.Int64, idSobreEmitido);
                AddParameter(command, "@TipoCfe", DbType.Int32, (int)tipoCfe);
                AddParameter(command, "@Serie", DbType.String, serie);
                AddParameter(command, "@Numero", DbType.Int32, numero);
                return ReadSingle<CfeEmitidoIdAndOrdinalSobre>(command);
            }
        }

        public CfeEmitido GetCfeEmitido(ITransactionDescriptor td, long id, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas = false, bool esMobileApi = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeEmitido";
                AddParameter(command, "@Id", DbType.Int64, id);
                AddParameter(command, "@GetAdenda", DbType.Boolean, getAdenda);
                AddParameter(command, "@GetXml", DbType.Boolean, getXml);
                AddParameter(command, "@CargarPropiedadesExtendidas", DbType.Boolean, cargarPropiedadesExtendidas);
                AddParameter(command, "@EsMobileApi", DbType.Boolean, esMobileApi);
                return ReadSingle<CfeEmitido>(command);
            }
        }

        public CfeEmitido GetCfeEmitidoVersionado(ITransactionDescriptor td, long id, bool getAdenda, bool getXml)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeEmitidoVersionado";
                AddParameter(command, "@Id", DbType.Int64, id);
                AddParameter(command, "@GetAdenda", DbType.Boolean, getAdenda);
                AddParameter(command, "@GetXml", DbType.Boolean, getXml);
                return ReadSingle<CfeEmitido>(command);
            }
        }

        public List<VersionCFC> GetVersionesCFC(ITransactionDescriptor td, int idEmpresa, long idCfeEmitido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetVersionesCFC";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@IdCfeEmitido", DbType.Int64, idCfeEmitido);
                List<VersionCFC> result = ReadList<VersionCFC>(command);
                return result;
            }
        }

        public void InsertMotRechazoObsCfeEmitido(ITransactionDescriptor td, MotivoRechazoObsCfeEmitido entity, bool versionado = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertMotRechazoObsCfeEmitido";
                AddEntityParameters(command, entity, true);
                AddParameter(command, "@Versionado", DbType.Boolean, versionado);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void DeleteMotRechazoObsCfeEmitido(ITransactionDescriptor td, long idCfeEmitido, long idSobreEmitido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteMotRechazoObsCfeEmitido";
                AddParameter(command, "@IdCfeEmitido", DbType.Int64, idCfeEmitido);
                AddParameter(command, "@IdSobreEmitido", DbType.Int64, idSobreEmitido);
                ExecuteCommand(command);
            }
        }

        public void SobreDgiRechazadoMarcarCfeComoRechazadosDgi(ITransactionDescriptor td, long idSobre)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "SobreDgiRechazadoMarcarCfeComoRechazadosDgi";
                AddParameter(command, "@IdSobre", DbType.Int64, idSobre);
                ExecuteCommand(command);
            }
        }

        public void SobreDgiRechazadoMarcarCfeComoRechazadosReceptor(ITransactionDescriptor td, long idSobre)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "SobreDgiRechazadoMarcarCfeComoRechazadosReceptor";
                AddParameter(command, "@IdSobre", DbType.Int64, idSobre);
                ExecuteCommand(command);
            }
        }

        public string ConstruirReporteResumenDiario(ITransactionDescriptor td, Empresa empresa, Parametros parametros, Reporte reporte, ReporteDefType rpt)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ConstruirReporteResumenDiario";
                AddEntityParameters(command, empresa, false, "Empresa");
                AddEntityParameters(command, parametros, false, "Parametros");
                AddEntityParameters(command, reporte, false, "Reporte");
                AddEntityParameters(command, rpt, false, "Rpt");
                return ReadScalar<string>(command);
            }
        }

        public int GetCfeEmitidosEncoladosDgiParaReporte(ITransactionDescriptor td, int idEmpresa, DateTime fechaReporte)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeEmitidosEncoladosDgiParaReporte";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@FechaReporte", DbType.DateTime, fechaReporte);
                return ReadScalar<int>(command);
            }
        }

        public List<MotivoRechazoObsCfeEmitido> GetAllMotRechazoObsCfeEmitido(ITransactionDescriptor td, long idCfeEmitido, long? idSobreEmitido = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetAllMotRechazoObsCfeEmitido";
                AddParameter(command, "@IdCfeEmitido", DbType.Int64, idCfeEmitido);
                if (idSobreEmitido.HasValue)
                    AddParameter(command, "@IdSobreEmitido", DbType.Int64, idSobreEmitido.Value);
                List<MotivoRechazoObsCfeEmitido> result = ReadList<MotivoRechazoObsCfeEmitido>(command);
                return result;
            }
        }

        public CfeEmitido GetCfeEmitidoByEmpresaTipoSerieYNumero(ITransactionDescriptor td, int idEmpresa, CfeTypes tipoCfe, string serie, int numero, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeEmitidoByEmpresaTipoSerieYNumero";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@TipoCfe", DbType.Int32, (int)tipoCfe);
                AddParameter(command, "@Serie", DbType.String, serie);
                AddParameter(command, "@Numero", DbType.Int32, numero);
                AddParameter(command, "@GetAdenda", DbType.Boolean, getAdenda);
                AddParameter(command, "@GetXml", DbType.Boolean, getXml);
                AddParameter(command, "@CargarPropiedadesExtendidas", DbType.Boolean, cargarPropiedadesExtendidas);
                return ReadSingle<CfeEmitido>(command);
            }
        }

        public bool ExistsCfeEmitido(ITransactionDescriptor td, int idEmpresa, CfeTypes tipoCfe, string serie, int numero)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExistsCfeEmitido";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@TipoCfe", DbType.Int32, (int)tipoCfe);
                AddParameter(command, "@Serie", DbType.String, serie);
                AddParameter(command, "@Numero", DbType.Int32, numero);
                return ReadScalar<bool>(command);
            }
        }

        public int ContarCfeEmitidoEnRango(ITransactionDescriptor td, int idEmpresa, CfeTypes tipoCfe, string serie, int numeroDesde, int numeroHasta)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ContarCfeEmitidoEnRango";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@TipoCfe", DbType.Int32, (int)tipoCfe);
                AddParameter(command, "@Serie", DbType.String, serie);
                AddParameter(command, "@NumeroDesde", DbType.Int32, numeroDesde);
                AddParameter(command, "@NumeroHasta", DbType.Int32, numeroHasta);
                return ReadScalar<int>(command);
            }
        }

        public DataTable ExportarCfeEmitidoExcel(ITransactionDescriptor td, CfeEmitidoFilter filter, string columns, out int totalRows, string login = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarCfeEmitidoExcel";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                AddParameterIfNotEmpty(command, "@Login", DbType.String, login);
                return ReadDataTable(command);
            }
        }

        public DataTable ExportarReferenciasFromCfeEmitidoIds(ITransactionDescriptor td, string ids)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarReferenciasFromCfeEmitidoIds";
                AddParameter(command, "@Ids", DbType.String, ids);
                return ReadDataTable(command);
            }
        }

        public void ExportarCfeEmitidoPorFechaDeFirma(ITransactionDescriptor td, CfeEmitidoFilterBySignDate filter, string columns, char separator, out int totalRows, System.IO.TextWriter writer, string login = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarCfeEmitidoPorFechaDeFirma";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                AddParameterIfNotEmpty(command, "@Login", DbType.String, login);
                ExecuteTextExport(command, separator, out totalRows, writer);
            }
        }

        public void ExportarCfeEmitidoPorNumero(ITransactionDescriptor td, CfeEmitidoFilterByNumber filter, string columns, char separator, out int totalRows, System.IO.TextWriter writer, string login = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarCfeEmitidoPorNumero";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                AddParameterIfNotEmpty(command, "@Login", DbType.String, login);
                ExecuteTextExport(command, separator, out totalRows, writer);
            }
        }

        public void ExportarCfeEmitidoPorUuid(ITransactionDescriptor td, CfeEmitidoFilterByUuid filter, string columns, char separator, out int totalRows, System.IO.TextWriter writer, string login = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarCfeEmitidoPorUuid";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                AddParameterIfNotEmpty(command, "@Login", DbType.String, login);
                ExecuteTextExport(command, separator, out totalRows, writer);
            }
        }

        public void ExportarCfeEmitidoPorReceptor(ITransactionDescriptor td, CfeEmitidoFilterByReceptor filter, string columns, char separator, out int totalRows, System.IO.TextWriter writer, string login = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarCfeEmitidoPorReceptor";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                AddParameterIfNotEmpty(command, "@Login", DbType.String, login);
                ExecuteTextExport(command, separator, out totalRows, writer);
            }
        }

        public void ExportarCfeEmitidosPendientes(ITransactionDescriptor td, CfeEmitidoFilterPendientes filter, string columns, char separator, out int totalRows, System.IO.TextWriter writer, string login = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarCfeEmitidosPendientes";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                AddParameterIfNotEmpty(command, "@Login", DbType.String, login);
                ExecuteTextExport(command, separator, out totalRows, writer);
            }
        }

        public void ExportarCfeEmitidosPorTerminal(ITransactionDescriptor td, CfeEmitidoFilterByTerminal filter, string columns, char separator, out int totalRows, System.IO.TextWriter writer, string login = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarCfeEmitidosPorTerminal";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                AddParameterIfNotEmpty(command, "@Login", DbType.String, login);
                ExecuteTextExport(command, separator, out totalRows, writer);
            }
        }

        public void ExportarCfeEmitidosPorMandante(ITransactionDescriptor td, CfeEmitidoFilterByMandante filter, string columns, char separator, out int totalRows, System.IO.TextWriter writer, string login = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarCfeEmitidosPorMandante";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                AddParameterIfNotEmpty(command, "@Login", DbType.String, login);
                ExecuteTextExport(command, separator, out totalRows, writer);
            }
        }

        public void ExportarCfeEmitidosPorModalidadDeVenta(ITransactionDescriptor td, CfeEmitidoFilterByModalidadDeVenta filter, string columns, char separator, out int totalRows, System.IO.TextWriter writer, string login = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarCfeEmitidosPorModalidadDeVenta";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                AddParameterIfNotEmpty(command, "@Login", DbType.String, login);
                ExecuteTextExport(command, separator, out totalRows, writer);
            }
        }

        public List<long> ObtenerIdentificadoresCfeEmitidosPorEnsobrarPorEmisorNuevo(ITransactionDescriptor td, int idEmpresa, string rut, DateTime fechaFirma)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerIdentificadoresCfeEmitidosPorEnsobrarPorEmisorNuevo";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Rut", DbType.String, rut);
                AddParameter(command, "@FechaFirma", DbType.DateTime, fechaFirma);
                List<long> result = ReadList<long>(command);
                return result;
            }
        }

        public long? ObtenerSiguienteIdCfeEmitido(ITransactionDescriptor td, long idCfeEmitido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerSiguienteIdCfeEmitido";
                AddParameter(command, "@IdCfeEmitido", DbType.Int64, idCfeEmitido);
                return ReadScalar<long?>(command);
            }
        }

        public List<CfeEmitido> GetCfeEmitidoWithFilterByFechaComprobanteFirst(ITransactionDescriptor td, CfeEmitidoFilterByFechaComprobante filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool[] configuracionDetalle = null, string login = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeEmitidoWithFilterByFechaComprobanteFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@DatosAdicionales", DbType.Boolean, datosAdicionales);
                AddParameter(command, "@ConfiguracionDetalle", DbType.String, configuracionDetalle == null ? null : string.Join(",", configuracionDetalle));
                AddParameterIfNotEmpty(command, "@Login", DbType.String, login);
                List<CfeEmitido> result = ReadList<CfeEmitido>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<CfeEmitido> GetCfeEmitidoWithFilterByFechaComprobantePage(ITransactionDescriptor td, CfeEmitidoFilterByFechaComprobante filter, int pageSize, int pageNumber, bool datosAdicionales = true, string login = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeEmitidoWithFilterByFechaComprobantePage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                AddParameter(command, "@DatosAdicionales", DbType.Boolean, datosAdicionales);
                AddParameterIfNotEmpty(command, "@Login", DbType.String, login);
                List<CfeEmitido> result = ReadList<CfeEmitido>(command);
                return result;
            }
        }

        public List<ComprobanteTotalesFechaComprobante> ReporteDeTotalesPorFechaComprobante(ITransactionDescriptor td, ComprobanteFiltroTotalesFechaComprobante filtro)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ReporteDeTotalesPorFechaComprobante";
                AddEntityParameters(command, filtro);
                List<ComprobanteTotalesFechaComprobante> result = ReadList<ComprobanteTotalesFechaComprobante>(command);
                return result;
            }
        }

        public List<ComprobanteTotalesFechaComprobante> ReporteDeTotalesPesosPorFechaComprobante(ITransactionDescriptor td, ComprobanteFiltroTotalesFechaComprobante filtro)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ReporteDeTotalesPesosPorFechaComprobante";
                AddEntityParameters(command, filtro);
                List<ComprobanteTotalesFechaComprobante> result = ReadList<ComprobanteTotalesFechaComprobante>(command);
                return result;
            }
        }

        public int ContarCfeEmitidoEnRangoFechas(ITransactionDescriptor td, int idEmpresa, DateTime fechaDesde, DateTime fechaHasta)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ContarCfeEmitidoEnRangoFechas";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@FechaDesde", DbType.DateTime, fechaDesde);
                AddParameter(command, "@FechaHasta", DbType.DateTime, fechaHasta);
                return ReadScalar<int>(command);
            }
        }

        public List<CfeEmitido> GetCfeEmitidosPendientesDePago(ITransactionDescriptor td, long? idCliente, DateTime fecha, string moneda, int? idEmpresa = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeEmitidosPendientesDePago";
                if (idCliente.HasValue)
                    AddParameter(command, "@IdCliente", DbType.Int64, idCliente.Value);
                AddParameter(command, "@Fecha", DbType.DateTime, fecha);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                if (idEmpresa.HasValue)
                    AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa.Value);
                List<CfeEmitido> result = ReadList<CfeEmitido>(command);
                return result;
            }
        }

        public List<Tuple<CfeEmitido, decimal?>> GetNotasCreditoPendientesDeCancelacion(ITransactionDescriptor td, long idProveedor, DateTime fechaDesde, string moneda)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetNotasCreditoPendientesDeCancelacion";
                AddParameter(command, "@IdProveedor", DbType.Int64, idProveedor);
                AddParameter(command, "@FechaDesde", DbType.DateTime, fechaDesde);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                List<Tuple<CfeEmitido, decimal?>> result = ReadList<Tuple<CfeEmitido, decimal?>>(command);
                return result;
            }
        }

        public List<CfeEmitido> GetCfeEmitidosCobranza(ITransactionDescriptor td, long idCliente, DateTime fechaDesde, string moneda, bool getXml = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeEmitidosCobranza";
                AddParameter(command, "@IdCliente", DbType.Int64, idCliente);
                AddParameter(command, "@FechaDesde", DbType.DateTime, fechaDesde);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                AddParameter(command, "@GetXml", DbType.Boolean, getXml);
                List<CfeEmitido> result = ReadList<CfeEmitido>(command);
                return result;
            }
        }

        public DataTable ExportarDeltaCfeEmitidosPeriodoContableExcel(ITransactionDescriptor td, PeriodoContableExportable periodo, string columns, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarDeltaCfeEmitidosPeriodoContableExcel";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, periodo);
                AddParameter(command, "@Columns", DbType.String, columns);
                return ReadDataTable(command);
            }
        }

        public void InsertCfeEmitidoXmlComprimido(ITransactionDescriptor td, CfeEmitidoXmlComprimido entity, bool versionado = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertCfeEmitidoXmlComprimido";
                AddEntityParameters(command, entity, true);
                AddParameter(command, "@Versionado", DbType.Boolean, versionado);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public CfeEmitidoAvisoAnuladoAlReceptor GetCfeEmitidoAvisoAnuladoAlReceptor(ITransactionDescriptor td, long id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeEmitidoAvisoAnuladoAlReceptor";
                AddParameter(command, "@Id", DbType.Int64, id);
                return ReadSingle<CfeEmitidoAvisoAnuladoAlReceptor>(command);
            }
        }

        public void InsertCfeEmitidoAvisoAnuladoAlReceptor(ITransactionDescriptor td, CfeEmitidoAvisoAnuladoAlReceptor entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertCfeEmitidoAvisoAnuladoAlReceptor";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateCfeEmitidoAvisoAnuladoAlReceptor(ITransactionDescriptor td, CfeEmitidoAvisoAnuladoAlReceptor entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateCfeEmitidoAvisoAnuladoAlReceptor";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public BitacoraCfeParaFirmar GetBitacoraCfeParaFirmar(ITransactionDescriptor td, long id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetBitacoraCfeParaFirmar";
                AddParameter(command, "@Id", DbType.Int64, id);
                return ReadSingle<BitacoraCfeParaFirmar>(command);
            }
        }

        public void InsertBitacoraCfeParaFirmar(ITransactionDescriptor td, BitacoraCfeParaFirmar entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertBitacoraCfeParaFirmar";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void DeleteBitacoraCfeParaFirmar(ITransactionDescriptor td, long idCfeEmitido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteBitacoraCfeParaFirmar";
                AddParameter(command, "@IdCfeEmitido", DbType.Int64, idCfeEmitido);
                ExecuteCommand(command);
            }
        }

        public CfeEmitidoReceptor GetCfeEmitidoReceptor(ITransactionDescriptor td, long id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeEmitidoReceptor";
                AddParameter(command, "@Id", DbType.Int64, id);
                return ReadSingle<CfeEmitidoReceptor>(command);
            }
        }

        public CfeEmitidoReceptor GetCfeEmitidoVersionadoReceptor(ITransactionDescriptor td, long id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeEmitidoVersionadoReceptor";
                AddParameter(command, "@Id", DbType.Int64, id);
                return ReadSingle<CfeEmitidoReceptor>(command);
            }
        }

        public void InsertCfeEmitidoReceptor(ITransactionDescriptor td, CfeEmitidoReceptor entity, bool versionado = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertCfeEmitidoReceptor";
                AddEntityParameters(command, entity, true);
                AddParameter(command, "@Versionado", DbType.Boolean, versionado);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void DeleteCfeEmitidoReceptorByIdCfeEmitido(ITransactionDescriptor td, long idCfeEmitido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteCfeEmitidoReceptorByIdCfeEmitido";
                AddParameter(command, "@IdCfeEmitido", DbType.Int64, idCfeEmitido);
                ExecuteCommand(command);
            }
        }

        public CaValida GetCaValida(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCaValida";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<CaValida>(command);
            }
        }

        public List<CaValida> GetAllCaValida(ITransactionDescriptor td)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetAllCaValida";
                List<CaValida> result = ReadList<CaValida>(command);
                return result;
            }
        }

        public SobreEmitido GetSobreEmitido(ITransactionDescriptor td, long id, bool getXml, bool cargarPropiedadesExtendidas = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetSobreEmitido";
                AddParameter(command, "@Id", DbType.Int64, id);
                AddParameter(command, "@GetXml", DbType.Boolean, getXml);
                AddParameter(command, "@CargarPropiedadesExtendidas", DbType.Boolean, cargarPropiedadesExtendidas);
                return ReadSingle<SobreEmitido>(command);
            }
        }

        public void InsertSobreEmitido(ITransactionDescriptor td, SobreEmitido entity, long[] cfeEmitidos)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertSobreEmitido";
                AddEntityParameters(command, entity, true);
                AddParameter(command, "@CfeEmitidos", DbType.String, cfeEmitidos == null ? null : string.Join(",", cfeEmitidos));
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateSobreEmitidoXml(ITransactionDescriptor td, SobreEmitido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateSobreEmitidoXml";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void UpdateSobreEmitidoIdSobreContraparte(ITransactionDescriptor td, SobreEmitido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateSobreEmitidoIdSobreContraparte";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void UpdateSobreEmitidoEstado(ITransactionDescriptor td, SobreEmitido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateSobreEmitidoEstado";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void UpdateSobreEmitidoPrimeraRespuesta(ITransactionDescriptor td, SobreEmitido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateSobreEmitidoPrimeraRespuesta";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void UpdateSobreEmitidoSegundaRespuesta(ITransactionDescriptor td, SobreEmitido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateSobreEmitidoSegundaRespuesta";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public SobreEmitido GetPrimerSobreEmitidoEncoladoEmisor(ITransactionDescriptor td, long? id, string modoDeEnvio, int idEmpresa, bool cargarPropiedadesExtendidas = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetPrimerSobreEmitidoEncoladoEmisor";
                if (id.HasValue)
                    AddParameter(command, "@Id", DbType.Int64, id.Value);
                AddParameter(command, "@ModoDeEnvio", DbType.String, modoDeEnvio);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@CargarPropiedadesExtendidas", DbType.Boolean, cargarPropiedadesExtendidas);
                return ReadSingle<SobreEmitido>(command);
            }
        }

        public SobreEmitido GetPrimerSobreEmitidoEncoladoDgi(ITransactionDescriptor td, long? id, string modoDeEnvio, DateTime queuedSince, int idEmpresa, bool cargarPropiedadesExtendidas = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetPrimerSobreEmitidoEncoladoDgi";
                if (id.HasValue)
                    AddParameter(command, "@Id", DbType.Int64, id.Value);
                AddParameter(command, "@ModoDeEnvio", DbType.String, modoDeEnvio);
                AddParameter(command, "@QueuedSince", DbType.DateTime, queuedSince);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@CargarPropiedadesExtendidas", DbType.Boolean, cargarPropiedadesExtendidas);
                return ReadSingle<SobreEmitido>(command);
            }
        }

        public List<MotivoRechazoSobreEmitido> GetAllMotRechazoSobreEmitido(ITransactionDescriptor td, long idSobreEmitido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetAllMotRechazoSobreEmitido";
                AddParameter(command, "@IdSobreEmitido", DbType.Int64, idSobreEmitido);
                List<MotivoRechazoSobreEmitido> result = ReadList<MotivoRechazoSobreEmitido>(command);
                return result;
            }
        }

        public long GetCantidadSobresEmitidosEncolados(ITransactionDescriptor td, int? idEmpresa, bool esEnvioADgi)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCantidadSobresEmitidosEncolados";
                if (idEmpresa.HasValue)
                    AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa.Value);
                AddParameter(command, "@EsEnvioADgi", DbType.Boolean, esEnvioADgi);
                return ReadScalar<long>(command);
            }
        }

        public List<SobreEmitido> GetSobreEmitidoWithFilterByDateFirst(ITransactionDescriptor td, SobreEmitidoFilterByDate filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetSobreEmitidoWithFilterByDateFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<SobreEmitido> result = ReadList<SobreEmitido>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<SobreEmitido> GetSobreEmitidoWithFilterByDatePage(ITransactionDescriptor td, SobreEmitidoFilterByDate filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetSobreEmitidoWithFilterByDatePage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<SobreEmitido> result = ReadList<SobreEmitido>(command);
                return result;
            }
        }

        public List<SobreEmitido> GetSobreEmitidoWithFilterByEstadoFirst(ITransactionDescriptor td, SobreEmitidoFilterByEstado filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetSobreEmitidoWithFilterByEstadoFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<SobreEmitido> result = ReadList<SobreEmitido>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<SobreEmitido> GetSobreEmitidoWithFilterByEstadoPage(ITransactionDescriptor td, SobreEmitidoFilterByEstado filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetSobreEmitidoWithFilterByEstadoPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<SobreEmitido> result = ReadList<SobreEmitido>(command);
                return result;
            }
        }

        public List<SobreEmitido> GetSobreEmitidoWithFilterByRutReceptorFirst(ITransactionDescriptor td, SobreEmitidoFilterByRutReceptor filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetSobreEmitidoWithFilterByRutReceptorFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<SobreEmitido> result = ReadList<SobreEmitido>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<SobreEmitido> GetSobreEmitidoWithFilterByRutReceptorPage(ITransactionDescriptor td, SobreEmitidoFilterByRutReceptor filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetSobreEmitidoWithFilterByRutReceptorPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<SobreEmitido> result = ReadList<SobreEmitido>(command);
                return result;
            }
        }

        public List<SobreEmitido> GetSobreEmitidoWithFilterByEncoladoFirst(ITransactionDescriptor td, SobreEmitidoFilterByEncolado filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetSobreEmitidoWithFilterByEncoladoFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<SobreEmitido> result = ReadList<SobreEmitido>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<SobreEmitido> GetSobreEmitidoWithFilterByEncoladoPage(ITransactionDescriptor td, SobreEmitidoFilterByEncolado filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetSobreEmitidoWithFilterByEncoladoPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<SobreEmitido> result = ReadList<SobreEmitido>(command);
                return result;
            }
        }

        public DataTable ExportarSobreEmitidoExcel(ITransactionDescriptor td, SobreEmitidoFilter filter, string columns, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarSobreEmitidoExcel";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                return ReadDataTable(command);
            }
        }

        public void ExportarSobreEmitidoPorFechaDeSobre(ITransactionDescriptor td, SobreEmitidoFilterByDate filter, string columns, char separator, out int totalRows, System.IO.TextWriter writer)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarSobreEmitidoPorFechaDeSobre";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                ExecuteTextExport(command, separator, out totalRows, writer);
            }
        }

        public void ExportarSobreEmitidoPorReceptor(ITransactionDescriptor td, SobreEmitidoFilterByRutReceptor filter, string columns, char separator, out int totalRows, System.IO.TextWriter writer)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarSobreEmitidoPorReceptor";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                ExecuteTextExport(command, separator, out totalRows, writer);
            }
        }

        public void ExportarSobreEmitidoPorEncolado(ITransactionDescriptor td, SobreEmitidoFilterByEncolado filter, string columns, char separator, out int totalRows, System.IO.TextWriter writer)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarSobreEmitidoPorEncolado";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                ExecuteTextExport(command, separator, out totalRows, writer);
            }
        }

        public int GetCountSobreEmitidoPendienteEnvio(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCountSobreEmitidoPendienteEnvio";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                return ReadScalar<int>(command);
            }
        }

        public int GetCountSobreEmitidoNoSePudoEnviar(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCountSobreEmitidoNoSePudoEnviar";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                return ReadScalar<int>(command);
            }
        }

        public int CalcularCuantosCfeAnuladosOConRespuestaEnSobre(ITransactionDescriptor td, long idSobreEmitido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "CalcularCuantosCfeAnuladosOConRespuestaEnSobre";
                AddParameter(command, "@IdSobreEmitido", DbType.Int64, idSobreEmitido);
                return ReadScalar<int>(command);
            }
        }

        public int CalcularCuantosCfeAnulados(ITransactionDescriptor td, long idSobreEmitido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "CalcularCuantosCfeAnulados";
                AddParameter(command, "@IdSobreEmitido", DbType.Int64, idSobreEmitido);
                return ReadScalar<int>(command);
            }
        }

        public void DeleteMotRechazoSobreEmitido(ITransactionDescriptor td, SobreEmitido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteMotRechazoSobreEmitido";
                AddEntityId(command, entity);
                ExecuteCommand(command);
            }
        }

        public CertificadoFirma GetCertificadoFirma(ITransactionDescriptor td, string emisor, string serialNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCertificadoFirma";
                AddParameter(command, "@Emisor", DbType.String, emisor);
                AddParameter(command, "@SerialNumber", DbType.String, serialNumber);
                return ReadSingle<CertificadoFirma>(command);
            }
        }

        public bool CertificadoFirmaExists(ITransactionDescriptor td, string emisor, string serialNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "CertificadoFirmaExists";
                AddParameter(command, "@Emisor", DbType.String, emisor);
                AddParameter(command, "@SerialNumber", DbType.String, serialNumber);
                return ReadScalar<bool>(command);
            }
        }

        public bool InsertCertificadoFirmaIfNotExists(ITransactionDescriptor td, CertificadoFirma entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertCertificadoFirmaIfNotExists";
                AddEntityParameters(command, entity);
                return ReadScalar<bool>(command);
            }
        }

        public List<CertificadoDgi> ObtenerCertificadosDgiValidos(ITransactionDescriptor td, int fechaActual)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerCertificadosDgiValidos";
                AddParameter(command, "@FechaActual", DbType.Int32, fechaActual);
                List<CertificadoDgi> result = ReadList<CertificadoDgi>(command);
                return result;
            }
        }

        public void InsertEmisorReceptor(ITransactionDescriptor td, EmisorReceptor entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertEmisorReceptor";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateEmisorReceptor(ITransactionDescriptor td, EmisorReceptor entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateEmisorReceptor";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public List<EmisorReceptorResumido> GetAllEmisorReceptorResumido(ITransactionDescriptor td, string patron = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetAllEmisorReceptorResumido";
                AddParameterIfNotEmpty(command, "@Patron", DbType.String, patron);
                List<EmisorReceptorResumido> result = ReadList<EmisorReceptorResumido>(command);
                return result;
            }
        }

        public List<EmisorReceptor> GetEmisorReceptorWithFilterFirst(ITransactionDescriptor td, EmisorReceptorFilter filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetEmisorReceptorWithFilterFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<EmisorReceptor> result = ReadList<EmisorReceptor>(command, r => MapEmisorReceptor(r, r.GetInt32(0)));
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<EmisorReceptor> GetEmisorReceptorWithFilterPage(ITransactionDescriptor td, EmisorReceptorFilter filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetEmisorReceptorWithFilterPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<EmisorReceptor> result = ReadList<EmisorReceptor>(command, r => MapEmisorReceptor(r, r.GetInt32(0)));
                return result;
            }
        }

        public DataTable ExportarEmisoresReceptoresExcel(ITransactionDescriptor td, EmisorReceptorFilter filter, string columns, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarEmisoresReceptoresExcel";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                return ReadDataTable(command);
            }
        }

        public void ExportarEmisoresReceptores(ITransactionDescriptor td, EmisorReceptorFilter filter, string columns, char separator, out int totalRows, System.IO.TextWriter writer)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarEmisoresReceptores";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                ExecuteTextExport(command, separator, out totalRows, writer);
            }
        }

        public List<EmisorReceptor> ObtenerNuevosEmisoresReceptores(ITransactionDescriptor td)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerNuevosEmisoresReceptores";
                List<EmisorReceptor> result = ReadList<EmisorReceptor>(command, r => MapEmisorReceptor(r, r.GetInt32(0)));
                return result;
            }
        }

        public void LimpiarPadronEmisoresReceptores(ITransactionDescriptor td, DateTime fechaPadronEmbebido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "LimpiarPadronEmisoresReceptores";
                AddParameter(command, "@FechaPadronEmbebido", DbType.DateTime, fechaPadronEmbebido);
                ExecuteCommand(command);
            }
        }

        public void PasarPadronEmisoresReceptoresATest(ITransactionDescriptor td)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "PasarPadronEmisoresReceptoresATest";
                ExecuteCommand(command);
            }
        }

        public SobreRecibido GetSobreRecibido(ITransactionDescriptor td, long id, bool getXml, bool cargarPropiedadesExtendidas = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetSobreRecibido";
                AddParameter(command, "@Id", DbType.Int64, id);
                AddParameter(command, "@GetXml", DbType.Boolean, getXml);
                AddParameter(command, "@CargarPropiedadesExtendidas", DbType.Boolean, cargarPropiedadesExtendidas);
                return ReadSingle<SobreRecibido>(command);
            }
        }

        public SobreRecibido GetSobreRecibidoByRucAndIdEmisor(ITransactionDescriptor td, string rutReceptor, string rucEmisor, long idEmisor, DateTime fecha, bool getXml, bool cargarPropiedadesExtendidas = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetSobreRecibidoByRucAndIdEmisor";
                AddParameter(command, "@RutReceptor", DbType.String, rutReceptor);
                AddParameter(command, "@RucEmisor", DbType.String, rucEmisor);
                AddParameter(command, "@IdEmisor", DbType.Int64, idEmisor);
                AddParameter(command, "@Fecha", DbType.DateTime, fecha);
                AddParameter(command, "@GetXml", DbType.Boolean, getXml);
                AddParameter(command, "@CargarPropiedadesExtendidas", DbType.Boolean, cargarPropiedadesExtendidas);
                return ReadSingle<SobreRecibido>(command);
            }
        }

        public void InsertSobreRecibido(ITransactionDescriptor td, SobreRecibido entity, CfeRecibido[] cfeRecibidos)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertSobreRecibido";
                AddEntityParameters(command, entity, true);
                AddSqlDbParameter(command, "@CfeRecibidos", SqlDbType.Xml, ToXmlRows(cfeRecibidos));
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateSobreRecibidoPrimeraRespuesta(ITransactionDescriptor td, SobreRecibido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateSobreRecibidoPrimeraRespuesta";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void UpdateSobreRecibidoCantidadCfeProcesados(ITransactionDescriptor td, SobreRecibido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateSobreRecibidoCantidadCfeProcesados";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void UpdateSobreRecibidoSegundaRespuesta(ITransactionDescriptor td, SobreRecibido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateSobreRecibidoSegundaRespuesta";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public SobreRecibido GetPrimerSobreRecibidoEncoladoEmisor(ITransactionDescriptor td, long? id, string modoDeRecepcion, int idEmpresa, bool cargarPropiedadesExtendidas = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetPrimerSobreRecibidoEncoladoEmisor";
                if (id.HasValue)
                    AddParameter(command, "@Id", DbType.Int64, id.Value);
                AddParameter(command, "@ModoDeRecepcion", DbType.String, modoDeRecepcion);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@CargarPropiedadesExtendidas", DbType.Boolean, cargarPropiedadesExtendidas);
                return ReadSingle<SobreRecibido>(command);
            }
        }

        public void UpdateSobreRecibidoEstado(ITransactionDescriptor td, SobreRecibido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateSobreRecibidoEstado";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void UpdateSobreRecibidoModoEnvio(ITransactionDescriptor td, SobreRecibido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateSobreRecibidoModoEnvio";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public List<CfeRecibido> GetCfeRecibidosPendientesDePago(ITransactionDescriptor td, long? idProveedor, DateTime fecha, string moneda, int? idEmpresa = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeRecibidosPendientesDePago";
                if (idProveedor.HasValue)
                    AddParameter(command, "@IdProveedor", DbType.Int64, idProveedor.Value);
                AddParameter(command, "@Fecha", DbType.DateTime, fecha);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                if (idEmpresa.HasValue)
                    AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa.Value);
                List<CfeRecibido> result = ReadList<CfeRecibido>(command);
                return result;
            }
        }

        public List<CfeRecibido> GetCfeRecibidoBySobreRecibido(ITransactionDescriptor td, long idSobreRecibido, bool getAdenda, bool getXml)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeRecibidoBySobreRecibido";
                AddParameter(command, "@IdSobreRecibido", DbType.Int64, idSobreRecibido);
                AddParameter(command, "@GetAdenda", DbType.Boolean, getAdenda);
                AddParameter(command, "@GetXml", DbType.Boolean, getXml);
                List<CfeRecibido> result = ReadList<CfeRecibido>(command);
                return result;
            }
        }

        public void UpdateCfeRecibidoEnviadoErp(ITransactionDescriptor td, CfeRecibido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateCfeRecibidoEnviadoErp";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void UpdateCfeRecibidoEstado(ITransactionDescriptor td, CfeRecibido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateCfeRecibidoEstado";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void UpdateCfeRecibidoRechazoEstadoCuenta(ITransactionDescriptor td, long idCfeRecibido, bool rechazoEstadoCuenta)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateCfeRecibidoRechazoEstadoCuenta";
                AddParameter(command, "@IdCfeRecibido", DbType.Int64, idCfeRecibido);
                AddParameter(command, "@RechazoEstadoCuenta", DbType.Boolean, rechazoEstadoCuenta);
                ExecuteCommand(command);
            }
        }

        public void DeleteMotRechazoSobreRecibido(ITransactionDescriptor td, CfeRecibido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteMotRechazoSobreRecibido";
                AddEntityId(command, entity);
                ExecuteCommand(command);
            }
        }

        public List<CfeRecibido> GetCfeRecibidoWithFilterByNumberFirst(ITransactionDescriptor td, CfeRecibidoFilterByNumber filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeRecibidoWithFilterByNumberFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@DatosAdicionales", DbType.Boolean, datosAdicionales);
                AddParameter(command, "@LoadDetalle", DbType.Boolean, loadDetalle);
                AddParameter(command, "@LoadCountDetalle", DbType.Boolean, loadCountDetalle);
                AddParameter(command, "@LoadMedioPago", DbType.Boolean, loadMedioPago);
                AddParameter(command, "@LoadCountMedioPago", DbType.Boolean, loadCountMedioPago);
                List<CfeRecibido> result = ReadList<CfeRecibido>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<CfeRecibido> GetCfeRecibidoWithFilterByNumberPage(ITransactionDescriptor td, CfeRecibidoFilterByNumber filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeRecibidoWithFilterByNumberPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<CfeRecibido> result = ReadList<CfeRecibido>(command);
                return result;
            }
        }

        public List<CfeRecibido> GetCfeRecibidoWithFilterByFechaComprobanteFirst(ITransactionDescriptor td, CfeRecibidoFilterByFechaComprobante filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeRecibidoWithFilterByFechaComprobanteFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@DatosAdicionales", DbType.Boolean, datosAdicionales);
                AddParameter(command, "@LoadDetalle", DbType.Boolean, loadDetalle);
                AddParameter(command, "@LoadCountDetalle", DbType.Boolean, loadCountDetalle);
                AddParameter(command, "@LoadMedioPago", DbType.Boolean, loadMedioPago);
                AddParameter(command, "@LoadCountMedioPago", DbType.Boolean, loadCountMedioPago);
                List<CfeRecibido> result = ReadList<CfeRecibido>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<CfeRecibido> GetCfeRecibidoWithFilterByFechaComprobantePage(ITransactionDescriptor td, CfeRecibidoFilterByFechaComprobante filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeRecibidoWithFilterByFechaComprobantePage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<CfeRecibido> result = ReadList<CfeRecibido>(command);
                return result;
            }
        }

        public List<CfeRecibido> GetCfeRecibidoWithFilterByFechaAltaFirst(ITransactionDescriptor td, CfeRecibidoFilterByFechaAlta filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeRecibidoWithFilterByFechaAltaFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@DatosAdicionales", DbType.Boolean, datosAdicionales);
                AddParameter(command, "@LoadDetalle", DbType.Boolean, loadDetalle);
                AddParameter(command, "@LoadCountDetalle", DbType.Boolean, loadCountDetalle);
                AddParameter(command, "@LoadMedioPago", DbType.Boolean, loadMedioPago);
                AddParameter(command, "@LoadCountMedioPago", DbType.Boolean, loadCountMedioPago);
                List<CfeRecibido> result = ReadList<CfeRecibido>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<CfeRecibido> GetCfeRecibidoWithFilterByFechaAltaPage(ITransactionDescriptor td, CfeRecibidoFilterByFechaAlta filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeRecibidoWithFilterByFechaAltaPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<CfeRecibido> result = ReadList<CfeRecibido>(command);
                return result;
            }
        }

        public List<CfeRecibido> GetCfeRecibidoByIdSobreRecibidoFirst(ITransactionDescriptor td, long idSobreRecibido, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeRecibidoByIdSobreRecibidoFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddParameter(command, "@IdSobreRecibido", DbType.Int64, idSobreRecibido);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<CfeRecibido> result = ReadList<CfeRecibido>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<CfeRecibido> GetCfeRecibidoByIdSobreRecibidoPage(ITransactionDescriptor td, long idSobreRecibido, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeRecibidoByIdSobreRecibidoPage";
                AddParameter(command, "@IdSobreRecibido", DbType.Int64, idSobreRecibido);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<CfeRecibido> result = ReadList<CfeRecibido>(command);
                return result;
            }
        }

        public List<CfeRecibido> GetCfeRecibidoWithFilterByEstadoFirst(ITransactionDescriptor td, CfeRecibidoFilterByEstado filter, int pageSize, out int totalRows, bool datosAdicionales = true, bool loadDetalle = false, bool loadCountDetalle = false, bool loadMedioPago = false, bool loadCountMedioPago = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeRecibidoWithFilterByEstadoFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@DatosAdicionales", DbType.Boolean, datosAdicionales);
                AddParameter(command, "@LoadDetalle", DbType.Boolean, loadDetalle);
                AddParameter(command, "@LoadCountDetalle", DbType.Boolean, loadCountDetalle);
                AddParameter(command, "@LoadMedioPago", DbType.Boolean, loadMedioPago);
                AddParameter(command, "@LoadCountMedioPago", DbType.Boolean, loadCountMedioPago);
                List<CfeRecibido> result = ReadList<CfeRecibido>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<CfeRecibido> GetCfeRecibidoWithFilterByEstadoPage(ITransactionDescriptor td, CfeRecibidoFilterByEstado filter, int pageSize, int pageEstado)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeRecibidoWithFilterByEstadoPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageEstado", DbType.Int32, pageEstado);
                List<CfeRecibido> result = ReadList<CfeRecibido>(command);
                return result;
            }
        }

        public DataTable ExportarReferenciasFromCfeRecibidoIds(ITransactionDescriptor td, string ids)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarReferenciasFromCfeRecibidoIds";
                AddParameter(command, "@Ids", DbType.String, ids);
                return ReadDataTable(command);
            }
        }

        public void UpdateCfeRecibidoEstadoEnDgi(ITransactionDescriptor td, CfeRecibido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateCfeRecibidoEstadoEnDgi";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public List<CfeBase> GetComprobantesCuentaProveedor(ITransactionDescriptor td, long idProveedor, string moneda, DateTime fechaDesde, DateTime fechaHasta, bool esCfe, bool? cargarReferencias = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetComprobantesCuentaProveedor";
                AddParameter(command, "@IdProveedor", DbType.Int64, idProveedor);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                AddParameter(command, "@FechaDesde", DbType.DateTime, fechaDesde);
                AddParameter(command, "@FechaHasta", DbType.DateTime, fechaHasta);
                AddParameter(command, "@EsCfe", DbType.Boolean, esCfe);
                if (cargarReferencias.HasValue)
                    AddParameter(command, "@CargarReferencias", DbType.Boolean, cargarReferencias.Value);
                List<CfeBase> result = ReadList<CfeBase>(command);
                return result;
            }
        }

        public List<CfeRecibido> GetCfeRecibidosCobranza(ITransactionDescriptor td, long idProveedor, DateTime fechaDesde, string moneda, bool getXml = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeRecibidosCobranza";
                AddParameter(command, "@IdProveedor", DbType.Int64, idProveedor);
                AddParameter(command, "@FechaDesde", DbType.DateTime, fechaDesde);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                AddParameter(command, "@GetXml", DbType.Boolean, getXml);
                List<CfeRecibido> result = ReadList<CfeRecibido>(command);
                return result;
            }
        }

        public List<Tuple<CfeBase, decimal?>> GetNotasCreditoPendientesDeCancelacionProveedor(ITransactionDescriptor td, long idCliente, DateTime fechaDesde, string moneda)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetNotasCreditoPendientesDeCancelacionProveedor";
                AddParameter(command, "@IdCliente", DbType.Int64, idCliente);
                AddParameter(command, "@FechaDesde", DbType.DateTime, fechaDesde);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                List<Tuple<CfeBase, decimal?>> result = ReadList<Tuple<CfeBase, decimal?>>(command);
                return result;
            }
        }

        public void UpdateLicenseInfo(ITransactionDescriptor td, int id, string license)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateLicenseInfo";
                AddParameter(command, "@Id", DbType.Int32, id);
                AddParameter(command, "@License", DbType.String, license);
                ExecuteCommand(command);
            }
        }

        public void ActualizarUltimoIdCfeEmitidoPublicadoEnLaNube(ITransactionDescriptor td, int id, long idCfeEmitido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ActualizarUltimoIdCfeEmitidoPublicadoEnLaNube";
                AddParameter(command, "@Id", DbType.Int32, id);
                AddParameter(command, "@IdCfeEmitido", DbType.Int64, idCfeEmitido);
                ExecuteCommand(command);
            }
        }

        public void ActualizarUltimaFechaYHoraCargaXmlEmisores(ITransactionDescriptor td, int id, DateTime dateTime)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ActualizarUltimaFechaYHoraCargaXmlEmisores";
                AddParameter(command, "@Id", DbType.Int32, id);
                AddParameter(command, "@DateTime", DbType.DateTime, dateTime);
                ExecuteCommand(command);
            }
        }

        public void ActualizarIdPoliticaSeguridadUsuarioParametros(ITransactionDescriptor td, int id, int idPoliticaSeguridadUsuario)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ActualizarIdPoliticaSeguridadUsuarioParametros";
                AddParameter(command, "@Id", DbType.Int32, id);
                AddParameter(command, "@IdPoliticaSeguridadUsuario", DbType.Int32, idPoliticaSeguridadUsuario);
                ExecuteCommand(command);
            }
        }

        public void ActualizarUltimaFechaYHoraCargaAutoXmlEmisores(ITransactionDescriptor td, int id, DateTime dateTime)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ActualizarUltimaFechaYHoraCargaAutoXmlEmisores";
                AddParameter(command, "@Id", DbType.Int32, id);
                AddParameter(command, "@DateTime", DbType.DateTime, dateTime);
                ExecuteCommand(command);
            }
        }

        public void ActualizarUrlsDgi(ITransactionDescriptor td, int id, string urlWebServiceDgi, string urlWebServiceConsultaDgi, string urlServicioWebDgiConsultaRut, string urlPublicacionCfeDgi)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ActualizarUrlsDgi";
                AddParameter(command, "@Id", DbType.Int32, id);
                AddParameter(command, "@UrlWebServiceDgi", DbType.String, urlWebServiceDgi);
                AddParameter(command, "@UrlWebServiceConsultaDgi", DbType.String, urlWebServiceConsultaDgi);
                AddParameter(command, "@UrlServicioWebDgiConsultaRut", DbType.String, urlServicioWebDgiConsultaRut);
                AddParameter(command, "@UrlPublicacionCfeDgi", DbType.String, urlPublicacionCfeDgi);
                ExecuteCommand(command);
            }
        }

        public void ActualizarRutReceptorDgi(ITransactionDescriptor td, int id, string rutReceptorDgi)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ActualizarRutReceptorDgi";
                AddParameter(command, "@Id", DbType.Int32, id);
                AddParameter(command, "@RutReceptorDgi", DbType.String, rutReceptorDgi);
                ExecuteCommand(command);
            }
        }

        public void ActualizarInformacionEnvioCorreosSistema(ITransactionDescriptor td, int id, string smtpHost, int smtpPort, int smtpTimeoutMs, bool smtpEnableSsl, bool smtpAuthentication, bool smtpUseDefaultCredentials, string smtpUsername, string smtpPassword, string mailFrom, string destinatariosCorreoSistema)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ActualizarInformacionEnvioCorreosSistema";
                AddParameter(command, "@Id", DbType.Int32, id);
                AddParameter(command, "@SmtpHost", DbType.String, smtpHost);
                AddParameter(command, "@SmtpPort", DbType.Int32, smtpPort);
                AddParameter(command, "@SmtpTimeoutMs", DbType.Int32, smtpTimeoutMs);
                AddParameter(command, "@SmtpEnableSsl", DbType.Boolean, smtpEnableSsl);
                AddParameter(command, "@SmtpAuthentication", DbType.Boolean, smtpAuthentication);
                AddParameter(command, "@SmtpUseDefaultCredentials", DbType.Boolean, smtpUseDefaultCredentials);
                AddParameter(command, "@SmtpUsername", DbType.String, smtpUsername);
                AddParameter(command, "@SmtpPassword", DbType.String, smtpPassword);
                AddParameter(command, "@MailFrom", DbType.String, mailFrom);
                AddParameter(command, "@DestinatariosCorreoSistema", DbType.String, destinatariosCorreoSistema);
                ExecuteCommand(command);
            }
        }

        public ValorUi GetValorUi(ITransactionDescriptor td, int fecha)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetValorUi";
                AddParameter(command, "@Fecha", DbType.Int32, fecha);
                return ReadSingle<ValorUi>(command);
            }
        }

        public List<ValorUi> GetAllValoresUi(ITransactionDescriptor td)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetAllValoresUi";
                List<ValorUi> result = ReadList<ValorUi>(command);
                return result;
            }
        }

        public void InsertValorUi(ITransactionDescriptor td, ValorUi entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertValorUi";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateValorUi(ITransactionDescriptor td, ValorUi entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateValorUi";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public int SetupReporteIfNotExists(ITransactionDescriptor td, int idEmpresa, DateTime fechaReporte, string modoDeEnvio)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "SetupReporteIfNotExists";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@FechaReporte", DbType.DateTime, fechaReporte);
                AddParameter(command, "@ModoDeEnvio", DbType.String, modoDeEnvio);
                return ExecuteCommand(command);
            }
        }

        public Reporte GetReporteAGenerar(ITransactionDescriptor td, long? id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetReporteAGenerar";
                if (id.HasValue)
                    AddParameter(command, "@Id", DbType.Int64, id.Value);
                return ReadSingle<Reporte>(command, r => MapReporte(r, r.GetInt64(0)));
            }
        }

        public bool InsertOrUpdateReportVersionXml(ITransactionDescriptor td, Reporte entity, DateTime fechaGeneracion, string xml, string mapeosCodigoCasaDgiAplicados)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertOrUpdateReportVersionXml";
                AddEntityParameters(command, entity);
                AddParameter(command, "@FechaGeneracion", DbType.DateTime, fechaGeneracion);
                AddParameter(command, "@Xml", DbType.String, xml);
                AddParameter(command, "@MapeosCodigoCasaDgiAplicados", DbType.String, mapeosCodigoCasaDgiAplicados);
                return ReadScalar<bool>(command);
            }
        }

        public Reporte GetPrimerReporteEncoladoDgi(ITransactionDescriptor td, long? id, string modoDeEnvio)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetPrimerReporteEncoladoDgi";
                if (id.HasValue)
                    AddParameter(command, "@Id", DbType.Int64, id.Value);
                AddParameter(command, "@ModoDeEnvio", DbType.String, modoDeEnvio);
                return ReadSingle<Reporte>(command, r => MapReporte(r, r.GetInt64(0)));
            }
        }

        public bool SetEstadoReporte(ITransactionDescriptor td, Reporte entity, EstadoReporte estado)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "SetEstadoReporte";
                AddEntityParameters(command, entity);
                AddParameter(command, "@Estado", DbType.Int32, (int)estado);
                return ReadScalar<bool>(command);
            }
        }

        public Reporte GetReporteByEmpresaFecha(ITransactionDescriptor td, int idEmpresa, DateTime fechaReporte)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetReporteByEmpresaFecha";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@FechaReporte", DbType.DateTime, fechaReporte);
                return ReadSingle<Reporte>(command, r => MapReporte(r, r.GetInt64(0)));
            }
        }

        public List<Reporte> GetReporteWithFilterByDateFirst(ITransactionDescriptor td, ReporteFilterByDate filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetReporteWithFilterByDateFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<Reporte> result = ReadList<Reporte>(command, r => MapReporte(r, r.GetInt64(0)));
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<Reporte> GetReporteWithFilterByDatePage(ITransactionDescriptor td, ReporteFilterByDate filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetReporteWithFilterByDatePage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<Reporte> result = ReadList<Reporte>(command, r => MapReporte(r, r.GetInt64(0)));
                return result;
            }
        }

        public void ExportarReportes(ITransactionDescriptor td, ReporteFilterByDate filter, string columns, char separator, out int totalRows, System.IO.TextWriter writer)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarReportes";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                ExecuteTextExport(command, separator, out totalRows, writer);
            }
        }

        public DataTable ExportarReportesExcel(ITransactionDescriptor td, ReporteFilterByDate filter, string columns, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarReportesExcel";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                return ReadDataTable(command);
            }
        }

        public void ModificarSecuenciaReporte(ITransactionDescriptor td, int idReporte, int secuenciaEnvio)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ModificarSecuenciaReporte";
                AddParameter(command, "@IdReporte", DbType.Int32, idReporte);
                AddParameter(command, "@SecuenciaEnvio", DbType.Int32, secuenciaEnvio);
                ExecuteCommand(command);
            }
        }

        public void MarcarReporteParaRegeneracion(ITransactionDescriptor td, int idEmpresa, DateTime fechaReporte)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "MarcarReporteParaRegeneracion";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@FechaReporte", DbType.DateTime, fechaReporte);
                ExecuteCommand(command);
            }
        }

        public void SaveReporte(ITransactionDescriptor td, Reporte entity, bool isInsert)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "SaveReporte";
                AddEntityParameters(command, entity);
                AddParameter(command, "@IsInsert", DbType.Boolean, isInsert);
                ExecuteCommand(command);
            }
        }

        public VersionReporte GetVersionReporte(ITransactionDescriptor td, long idVersionReporte, bool getXml)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetVersionReporte";
                AddParameter(command, "@IdVersionReporte", DbType.Int64, idVersionReporte);
                AddParameter(command, "@GetXml", DbType.Boolean, getXml);
                return ReadSingle<VersionReporte>(command);
            }
        }

        public void UpdateRespuestaReporte(ITransactionDescriptor td, VersionReporte entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateRespuestaReporte";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public List<VersionReporte> GetVersionReporteWithFilterFirst(ITransactionDescriptor td, VersionReporteFilter filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetVersionReporteWithFilterFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<VersionReporte> result = ReadList<VersionReporte>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<VersionReporte> GetVersionReporteWithFilterPage(ITransactionDescriptor td, VersionReporteFilter filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetVersionReporteWithFilterPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<VersionReporte> result = ReadList<VersionReporte>(command);
                return result;
            }
        }

        public List<MotivoRechazoReporte> GetAllMotRechazoReporte(ITransactionDescriptor td, long idVersionReporte)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetAllMotRechazoReporte";
                AddParameter(command, "@IdVersionReporte", DbType.Int64, idVersionReporte);
                List<MotivoRechazoReporte> result = ReadList<MotivoRechazoReporte>(command);
                return result;
            }
        }

        public void InsertVersionReporte(ITransactionDescriptor td, VersionReporte entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertVersionReporte";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public CategoriaMail GetCategoriaMail(ITransactionDescriptor td, int categoria)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCategoriaMail";
                AddParameter(command, "@Categoria", DbType.Int32, categoria);
                return ReadSingle<CategoriaMail>(command);
            }
        }

        public List<CategoriaMail> GetAllCategoriaMail(ITransactionDescriptor td)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetAllCategoriaMail";
                List<CategoriaMail> result = ReadList<CategoriaMail>(command);
                return result;
            }
        }

        public NotificacionMail GetNotificacionMail(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetNotificacionMail";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<NotificacionMail>(command);
            }
        }

        public NotificacionMail GetFirstNotificacionMailToSend(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetFirstNotificacionMailToSend";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                return ReadSingle<NotificacionMail>(command);
            }
        }

        public NotificacionMail GetFirstNotificacionMailToSendForCategory(ITransactionDescriptor td, int category, string subCategory, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetFirstNotificacionMailToSendForCategory";
                AddParameter(command, "@Category", DbType.Int32, category);
                AddParameter(command, "@SubCategory", DbType.String, subCategory);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                return ReadSingle<NotificacionMail>(command);
            }
        }

        public NotificacionMail GetLastNotificacionMailForCategory(ITransactionDescriptor td, int category, string subCategory, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetLastNotificacionMailForCategory";
                AddParameter(command, "@Category", DbType.Int32, category);
                AddParameter(command, "@SubCategory", DbType.String, subCategory);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                return ReadSingle<NotificacionMail>(command);
            }
        }

        public NotificacionMail GetFirstSystemNotificacionMailToSend(ITransactionDescriptor td)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetFirstSystemNotificacionMailToSend";
                return ReadSingle<NotificacionMail>(command);
            }
        }

        public void InsertNotificacionMail(ITransactionDescriptor td, NotificacionMail entity, bool replacePrevious, List<AdjuntoNotificacionMail> attachments)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertNotificacionMail";
                AddEntityParameters(command, entity, true);
                AddParameter(command, "@ReplacePrevious", DbType.Boolean, replacePrevious);
                AddSqlDbParameter(command, "@Attachments", SqlDbType.Xml, ToXmlRows(attachments));
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateNotificacionMail(ITransactionDescriptor td, NotificacionMail entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateNotificacionMail";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public List<AdjuntoNotificacionMail> GetAttachmentsNotificacionMail(ITransactionDescriptor td, int idNotificacionMail)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetAttachmentsNotificacionMail";
                AddParameter(command, "@IdNotificacionMail", DbType.Int32, idNotificacionMail);
                List<AdjuntoNotificacionMail> result = ReadList<AdjuntoNotificacionMail>(command);
                return result;
            }
        }

        public long CantidadAlarmasGeneradas(ITransactionDescriptor td, DateTime fechaAltaFrom, int? idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "CantidadAlarmasGeneradas";
                AddParameter(command, "@FechaAltaFrom", DbType.DateTime, fechaAltaFrom);
                if (idEmpresa.HasValue)
                    AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa.Value);
                return ReadScalar<long>(command);
            }
        }

        public List<NotificacionMail> GetNotificacionMailWithFilterByFechaAltaFirst(ITransactionDescriptor td, NotificacionMailFilterByFechaAlta filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetNotificacionMailWithFilterByFechaAltaFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<NotificacionMail> result = ReadList<NotificacionMail>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public UsuarioConPasswordHash GetUsuario(ITransactionDescriptor td, string login)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetUsuario";
                AddParameter(command, "@Login", DbType.String, login);
                return ReadSingle<UsuarioConPasswordHash>(command);
            }
        }

        public List<Usuario> GetUsuariosByMail(ITransactionDescriptor td, string login)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetUsuariosByMail";
                AddParameter(command, "@Login", DbType.String, login);
                List<Usuario> result = ReadList<Usuario>(command);
                return result;
            }
        }

        public UsuarioConPasswordHash GetUsuarioValidadoByMail(ITransactionDescriptor td, string mail)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetUsuarioValidadoByMail";
                AddParameter(command, "@Mail", DbType.String, mail);
                return ReadSingle<UsuarioConPasswordHash>(command);
            }
        }

        public void InsertUsuario(ITransactionDescriptor td, Usuario usuario, byte[] passwordHash, bool requiereCambioDeClave = true)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertUsuario";
                AddEntityParameters(command, usuario, true);
                AddParameter(command, "@PasswordHash", DbType.Binary, passwordHash);
                AddParameter(command, "@RequiereCambioDeClave", DbType.Boolean, requiereCambioDeClave);
                ExecuteCommand(command);
                SetEntityId(command, usuario);
            }
        }

        public List<Usuario> GetUsuariosWithFilterPage(ITransactionDescriptor td, UsuariosFilter filter, int pageSize, int pageNumber, Usuario usuarioLogueado)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetUsuariosWithFilterPage";
                AddEntityParameters(command, filter, false, "Filter");
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                AddEntityParameters(command, usuarioLogueado, false, "UsuarioLogueado");
                List<Usuario> result = ReadList<Usuario>(command);
                return result;
            }
        }

        public List<Usuario> GetAllUsers(ITransactionDescriptor td, string rutEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetAllUsers";
                AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
                List<Usuario> result = ReadList<Usuario>(command);
                return result;
            }
        }

        public List<WebAuthnCredential> GetCredentialsByUser(ITransactionDescriptor td, string login)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCredentialsByUser";
                AddParameter(command, "@Login", DbType.String, login);
                List<WebAuthnCredential> result = ReadList<WebAuthnCredential>(command);
                return result;
            }
        }

        public WebAuthnCredential GetCredentialByCredentialId(ITransactionDescriptor td, string credentialId)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCredentialByCredentialId";
                AddParameter(command, "@CredentialId", DbType.String, credentialId);
                return ReadSingle<WebAuthnCredential>(command);
            }
        }

        public void AddCredentialToUser(ITransactionDescriptor td, WebAuthnCredential credential)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "AddCredentialToUser";
                AddEntityParameters(command, credential);
                ExecuteCommand(command);
            }
        }

        public void UpdateWebAuthnCredentialCounter(ITransactionDescriptor td, string credentialId, int counter)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateWebAuthnCredentialCounter";
                AddParameter(command, "@CredentialId", DbType.String, credentialId);
                AddParameter(command, "@Counter", DbType.Int32, counter);
                ExecuteCommand(command);
            }
        }

        public void DeshabilitarOperadoresCylarixVencidos(ITransactionDescriptor td)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeshabilitarOperadoresCylarixVencidos";
                ExecuteCommand(command);
            }
        }

        public List<Features> GetUserFeatures(ITransactionDescriptor td, Usuario usuario)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetUserFeatures";
                AddEntityParameters(command, usuario);
                List<Features> result = ReadList<Features>(command);
                return result;
            }
        }

        public void ActualizarIdPoliticaSeguridadUsuario(ITransactionDescriptor td, string login, int idPoliticaSeguridadUsuario)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ActualizarIdPoliticaSeguridadUsuario";
                AddParameter(command, "@Login", DbType.String, login);
                AddParameter(command, "@IdPoliticaSeguridadUsuario", DbType.Int32, idPoliticaSeguridadUsuario);
                ExecuteCommand(command);
            }
        }

        public void RegistrarAccesoExitosoUsuario(ITransactionDescriptor td, string login, DateTime fechaUltimoIngreso, int? cantidadAccesosSinAutenticador = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "RegistrarAccesoExitosoUsuario";
                AddParameter(command, "@Login", DbType.String, login);
                AddParameter(command, "@FechaUltimoIngreso", DbType.DateTime, fechaUltimoIngreso);
                if (cantidadAccesosSinAutenticador.HasValue)
                    AddParameter(command, "@CantidadAccesosSinAutenticador", DbType.Int32, cantidadAccesosSinAutenticador.Value);
                ExecuteCommand(command);
            }
        }

        public void RegistrarFalloDeAcceso(ITransactionDescriptor td, string login)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "RegistrarFalloDeAcceso";
                AddParameter(command, "@Login", DbType.String, login);
                ExecuteCommand(command);
            }
        }

        public void ActualizarBloqueadoHastaPorFallos(ITransactionDescriptor td, Usuario usuario)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ActualizarBloqueadoHastaPorFallos";
                AddEntityParameters(command, usuario);
                ExecuteCommand(command);
            }
        }

        public void ActualizarCantidadAccesosSinAutenticador(ITransactionDescriptor td, Usuario usuario)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ActualizarCantidadAccesosSinAutenticador";
                AddEntityParameters(command, usuario);
                ExecuteCommand(command);
            }
        }

        public void DesbloquearUsuarioBloqueadoPorFallosDeLogin(ITransactionDescriptor td, string login, int cantMaxIngresosConsecSinAut)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DesbloquearUsuarioBloqueadoPorFallosDeLogin";
                AddParameter(command, "@Login", DbType.String, login);
                AddParameter(command, "@CantMaxIngresosConsecSinAut", DbType.Int32, cantMaxIngresosConsecSinAut);
                ExecuteCommand(command);
            }
        }

        public void ReiniciarContadorFallosDeAcceso(ITransactionDescriptor td, string login)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ReiniciarContadorFallosDeAcceso";
                AddParameter(command, "@Login", DbType.String, login);
                ExecuteCommand(command);
            }
        }

        public ParametroNvDeUsuario GetParametroNvDeUsuario(ITransactionDescriptor td, string login, string nombre)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetParametroNvDeUsuario";
                AddParameter(command, "@Login", DbType.String, login);
                AddParameter(command, "@Nombre", DbType.String, nombre);
                return ReadSingle<ParametroNvDeUsuario>(command);
            }
        }

        public void InsertParametroNvDeUsuario(ITransactionDescriptor td, ParametroNvDeUsuario entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertParametroNvDeUsuario";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateParametroNvDeUsuario(ITransactionDescriptor td, ParametroNvDeUsuario entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateParametroNvDeUsuario";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void InsertCfeEmitidoPorEnsobrar(ITransactionDescriptor td, CfeEmitidoPorEnsobrar entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertCfeEmitidoPorEnsobrar";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public CfeEmitidoPorEnsobrar SelectPrimerCfeEmitidoBatchPorEnsobrar(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "SelectPrimerCfeEmitidoBatchPorEnsobrar";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                return ReadSingle<CfeEmitidoPorEnsobrar>(command);
            }
        }

        public List<CfeEmitidoPorEnsobrar> SelectCfeEmitidoBatchPorEnsobrarParaRut(ITransactionDescriptor td, int idEmpresa, string rutReceptorElectronico, long idCfeAExcluir)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "SelectCfeEmitidoBatchPorEnsobrarParaRut";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@RutReceptorElectronico", DbType.String, rutReceptorElectronico);
                AddParameter(command, "@IdCfeAExcluir", DbType.Int64, idCfeAExcluir);
                List<CfeEmitidoPorEnsobrar> result = ReadList<CfeEmitidoPorEnsobrar>(command);
                return result;
            }
        }

        public List<BitacoraCfeEmitido> GetBitacoraParaCfeEmitidoVersionado(ITransactionDescriptor td, long idCfeEmitido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetBitacoraParaCfeEmitidoVersionado";
                AddParameter(command, "@IdCfeEmitido", DbType.Int64, idCfeEmitido);
                List<BitacoraCfeEmitido> result = ReadList<BitacoraCfeEmitido>(command, r => ReadBitacoraCfeEmitido(r, r.GetInt64(0)));
                return result;
            }
        }

        public long InsertBitacoraCfeEmitido(ITransactionDescriptor td, BitacoraCfeEmitido entidad, bool versionado = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertBitacoraCfeEmitido";
                AddEntityParameters(command, entidad);
                AddParameter(command, "@Versionado", DbType.Boolean, versionado);
                return ReadScalar<long>(command);
            }
        }

        public void DeleteBitacoraCfeEmitido(ITransactionDescriptor td, long idCfeEmitido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteBitacoraCfeEmitido";
                AddParameter(command, "@IdCfeEmitido", DbType.Int64, idCfeEmitido);
                ExecuteCommand(command);
            }
        }

        public List<BitacoraSobreEmitido> GetBitacoraParaSobreEmitido(ITransactionDescriptor td, long idSobreEmitido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetBitacoraParaSobreEmitido";
                AddParameter(command, "@IdSobreEmitido", DbType.Int64, idSobreEmitido);
                List<BitacoraSobreEmitido> result = ReadList<BitacoraSobreEmitido>(command);
                return result;
            }
        }

        public long InsertBitacoraSobreEmitido(ITransactionDescriptor td, BitacoraSobreEmitido entidad)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertBitacoraSobreEmitido";
                AddEntityParameters(command, entidad);
                return ReadScalar<long>(command);
            }
        }

        public long InsertBitacoraUsuario(ITransactionDescriptor td, BitacoraUsuario entidad)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertBitacoraUsuario";
                AddEntityParameters(command, entidad);
                return ReadScalar<long>(command);
            }
        }

        public List<BitacoraUsuario> GetBitacoraUsuarioWithFilterByFechaFirst(ITransactionDescriptor td, BitacoraUsuarioFiltroFecha filter, int pageSize, Usuario usuarioLogueado, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetBitacoraUsuarioWithFilterByFechaFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter, false, "Filter");
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddEntityParameters(command, usuarioLogueado, false, "UsuarioLogueado");
                List<BitacoraUsuario> result = ReadList<BitacoraUsuario>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<BitacoraUsuario> GetBitacoraUsuarioWithFilterByFechaPage(ITransactionDescriptor td, BitacoraUsuarioFiltroFecha filter, int pageSize, int pageNumber, Usuario usuarioLogueado)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetBitacoraUsuarioWithFilterByFechaPage";
                AddEntityParameters(command, filter, false, "Filter");
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                AddEntityParameters(command, usuarioLogueado, false, "UsuarioLogueado");
                List<BitacoraUsuario> result = ReadList<BitacoraUsuario>(command);
                return result;
            }
        }

        public List<BitacoraReporteDiario> GetBitacoraParaReporteDiario(ITransactionDescriptor td, long idReporte)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetBitacoraParaReporteDiario";
                AddParameter(command, "@IdReporte", DbType.Int64, idReporte);
                List<BitacoraReporteDiario> result = ReadList<BitacoraReporteDiario>(command);
                return result;
            }
        }

        public long InsertBitacoraReporteDiario(ITransactionDescriptor td, BitacoraReporteDiario entidad)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertBitacoraReporteDiario";
                AddEntityParameters(command, entidad);
                return ReadScalar<long>(command);
            }
        }

        public int InsertEtiquetaCfeEmitido(ITransactionDescriptor td, EtiquetaCfeEmitido entidad)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertEtiquetaCfeEmitido";
                AddEntityParameters(command, entidad);
                return ReadScalar<int>(command);
            }
        }

        public EtiquetaCfeEmitido GetEtiquetaCfeEmitido(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetEtiquetaCfeEmitido";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<EtiquetaCfeEmitido>(command);
            }
        }

        public void UpdateEtiquetaCfeEmitido(ITransactionDescriptor td, EtiquetaCfeEmitido entidad)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateEtiquetaCfeEmitido";
                AddEntityParameters(command, entidad);
                ExecuteCommand(command);
            }
        }

        public void DeleteEtiquetaCfeEmitido(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteEtiquetaCfeEmitido";
                AddParameter(command, "@Id", DbType.Int32, id);
                ExecuteCommand(command);
            }
        }

        public List<EtiquetaCfeEmitido> GetEtiquetasCfeEmitidoEmpresa(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetEtiquetasCfeEmitidoEmpresa";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                List<EtiquetaCfeEmitido> result = ReadList<EtiquetaCfeEmitido>(command);
                return result;
            }
        }

        public List<EtiquetaCfeEmitido> GetEtiquetasCfeEmitidosWithFilterFirst(ITransactionDescriptor td, EtiquetaCfeEmitidoFilter filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetEtiquetasCfeEmitidosWithFilterFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<EtiquetaCfeEmitido> result = ReadList<EtiquetaCfeEmitido>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<EtiquetaCfeEmitido> GetEtiquetasCfeEmitidosWithFilterPage(ITransactionDescriptor td, EtiquetaCfeEmitidoFilter filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetEtiquetasCfeEmitidosWithFilterPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<EtiquetaCfeEmitido> result = ReadList<EtiquetaCfeEmitido>(command);
                return result;
            }
        }

        public List<int> GetEtiquetasDeCfeEmitidoEmpresa(ITransactionDescriptor td, long idCfeEmitido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetEtiquetasDeCfeEmitidoEmpresa";
                AddParameter(command, "@IdCfeEmitido", DbType.Int64, idCfeEmitido);
                List<int> result = ReadList<int>(command);
                return result;
            }
        }

        public void AsignarEtiquetaACfesEmitidos(ITransactionDescriptor td, int idEtiquetaCfeEmitido, List<long> listaIdCfeEmitidos)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "AsignarEtiquetaACfesEmitidos";
                AddParameter(command, "@IdEtiquetaCfeEmitido", DbType.Int32, idEtiquetaCfeEmitido);
                AddParameter(command, "@ListaIdCfeEmitidos", DbType.String, listaIdCfeEmitidos == null ? null : string.Join(",", listaIdCfeEmitidos));
                ExecuteCommand(command);
            }
        }

        public void RemoverEtiquetaDeCfesEmitidos(ITransactionDescriptor td, int idEtiquetaCfeEmitido, List<long> listaIdCfeEmitidos)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "RemoverEtiquetaDeCfesEmitidos";
                AddParameter(command, "@IdEtiquetaCfeEmitido", DbType.Int32, idEtiquetaCfeEmitido);
                AddParameter(command, "@ListaIdCfeEmitidos", DbType.String, listaIdCfeEmitidos == null ? null : string.Join(",", listaIdCfeEmitidos));
                ExecuteCommand(command);
            }
        }

        public bool EtiquetaAsociadaCfeEmitido(ITransactionDescriptor td, int idEtiqueta, long idCfe)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "EtiquetaAsociadaCfeEmitido";
                AddParameter(command, "@IdEtiqueta", DbType.Int32, idEtiqueta);
                AddParameter(command, "@IdCfe", DbType.Int64, idCfe);
                return ReadScalar<bool>(command);
            }
        }

        public List<RangoCfeAnulado> ObtenerRangosAInformarAnuladosEnReporte(ITransactionDescriptor td, int idEmpresa, DateTime fechaReporte, CfeTypes tipoCfe, long cantidadMaxima)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerRangosAInformarAnuladosEnReporte";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@FechaReporte", DbType.DateTime, fechaReporte);
                AddParameter(command, "@TipoCfe", DbType.Int32, (int)tipoCfe);
                AddParameter(command, "@CantidadMaxima", DbType.Int64, cantidadMaxima);
                List<RangoCfeAnulado> result = ReadList<RangoCfeAnulado>(command);
                return result;
            }
        }

        public void AsignarRangoCfeAnuladoAReporte(ITransactionDescriptor td, int idRangoCfeAnulado, DateTime fechaReporte)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "AsignarRangoCfeAnuladoAReporte";
                AddParameter(command, "@IdRangoCfeAnulado", DbType.Int32, idRangoCfeAnulado);
                AddParameter(command, "@FechaReporte", DbType.DateTime, fechaReporte);
                ExecuteCommand(command);
            }
        }

        public long InsertBitacoraDeRecepcion(ITransactionDescriptor td, BitacoraDeRecepcion entidad)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertBitacoraDeRecepcion";
                AddEntityParameters(command, entidad);
                return ReadScalar<long>(command);
            }
        }

        public List<BitacoraDeRecepcion> GetBitacoraDeRecepcionWithFilterByFechaFirst(ITransactionDescriptor td, BitacoraDeRecepcionFiltroFecha filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetBitacoraDeRecepcionWithFilterByFechaFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<BitacoraDeRecepcion> result = ReadList<BitacoraDeRecepcion>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<BitacoraDeRecepcion> GetBitacoraDeRecepcionWithFilterByFechaPage(ITransactionDescriptor td, BitacoraDeRecepcionFiltroFecha filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetBitacoraDeRecepcionWithFilterByFechaPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<BitacoraDeRecepcion> result = ReadList<BitacoraDeRecepcion>(command);
                return result;
            }
        }

        public string GetBitacoraDeRecepcionArchivoRecibidoComprimido(ITransactionDescriptor td, long idBitacoraDeRecepcion)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetBitacoraDeRecepcionArchivoRecibidoComprimido";
                AddParameter(command, "@IdBitacoraDeRecepcion", DbType.Int64, idBitacoraDeRecepcion);
                return ReadScalar<string>(command);
            }
        }

        public BitacoraDeRecepcion GetBitacoraDeRecepcion(ITransactionDescriptor td, long id, bool cargarArchivoRecibido, bool cargarError)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetBitacoraDeRecepcion";
                AddParameter(command, "@Id", DbType.Int64, id);
                AddParameter(command, "@CargarArchivoRecibido", DbType.Boolean, cargarArchivoRecibido);
                AddParameter(command, "@CargarError", DbType.Boolean, cargarError);
                return ReadSingle<BitacoraDeRecepcion>(command);
            }
        }

        public string GetBitacoraDeRecepcionError(ITransactionDescriptor td, long idBitacoraDeRecepcion)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetBitacoraDeRecepcionError";
                AddParameter(command, "@IdBitacoraDeRecepcion", DbType.Int64, idBitacoraDeRecepcion);
                return ReadScalar<string>(command);
            }
        }

        public long ContarErroresEnBitacoraDeRecepcion(ITransactionDescriptor td, int idEmpresa, DateTime fecha)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ContarErroresEnBitacoraDeRecepcion";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Fecha", DbType.DateTime, fecha);
                return ReadScalar<long>(command);
            }
        }

        public int InsertEtiquetaCfeRecibido(ITransactionDescriptor td, EtiquetaCfeRecibido entidad)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertEtiquetaCfeRecibido";
                AddEntityParameters(command, entidad);
                return ReadScalar<int>(command);
            }
        }

        public EtiquetaCfeRecibido GetEtiquetaCfeRecibido(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetEtiquetaCfeRecibido";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<EtiquetaCfeRecibido>(command);
            }
        }

        public void UpdateEtiquetaCfeRecibido(ITransactionDescriptor td, EtiquetaCfeRecibido entidad)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateEtiquetaCfeRecibido";
                AddEntityParameters(command, entidad);
                ExecuteCommand(command);
            }
        }

        public void DeleteEtiquetaCfeRecibido(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteEtiquetaCfeRecibido";
                AddParameter(command, "@Id", DbType.Int32, id);
                ExecuteCommand(command);
            }
        }

        public List<EtiquetaCfeRecibido> GetEtiquetasCfeRecibidoEmpresa(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetEtiquetasCfeRecibidoEmpresa";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                List<EtiquetaCfeRecibido> result = ReadList<EtiquetaCfeRecibido>(command);
                return result;
            }
        }

        public List<EtiquetaCfeRecibido> GetEtiquetasCfeRecibidosWithFilterFirst(ITransactionDescriptor td, EtiquetaCfeRecibidoFilter filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetEtiquetasCfeRecibidosWithFilterFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<EtiquetaCfeRecibido> result = ReadList<EtiquetaCfeRecibido>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<EtiquetaCfeRecibido> GetEtiquetasCfeRecibidosWithFilterPage(ITransactionDescriptor td, EtiquetaCfeRecibidoFilter filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetEtiquetasCfeRecibidosWithFilterPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<EtiquetaCfeRecibido> result = ReadList<EtiquetaCfeRecibido>(command);
                return result;
            }
        }

        public List<int> GetEtiquetasDeCfeRecibidoEmpresa(ITransactionDescriptor td, long idCfeRecibido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetEtiquetasDeCfeRecibidoEmpresa";
                AddParameter(command, "@IdCfeRecibido", DbType.Int64, idCfeRecibido);
                List<int> result = ReadList<int>(command);
                return result;
            }
        }

        public void AsignarEtiquetaACfesRecibidos(ITransactionDescriptor td, int idEtiquetaCfeRecibido, List<long> listaIdCfeRecibidos)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "AsignarEtiquetaACfesRecibidos";
                AddParameter(command, "@IdEtiquetaCfeRecibido", DbType.Int32, idEtiquetaCfeRecibido);
                AddParameter(command, "@ListaIdCfeRecibidos", DbType.String, listaIdCfeRecibidos == null ? null : string.Join(",", listaIdCfeRecibidos));
                ExecuteCommand(command);
            }
        }

        public void RemoverEtiquetaDeCfesRecibidos(ITransactionDescriptor td, int idEtiquetaCfeRecibido, List<long> listaIdCfeRecibidos)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "RemoverEtiquetaDeCfesRecibidos";
                AddParameter(command, "@IdEtiquetaCfeRecibido", DbType.Int32, idEtiquetaCfeRecibido);
                AddParameter(command, "@ListaIdCfeRecibidos", DbType.String, listaIdCfeRecibidos == null ? null : string.Join(",", listaIdCfeRecibidos));
                ExecuteCommand(command);
            }
        }

        public bool EtiquetaAsociadaCfeRecibido(ITransactionDescriptor td, int idEtiqueta, long idCfe)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "EtiquetaAsociadaCfeRecibido";
                AddParameter(command, "@IdEtiqueta", DbType.Int32, idEtiqueta);
                AddParameter(command, "@IdCfe", DbType.Int64, idCfe);
                return ReadScalar<bool>(command);
            }
        }

        public SobreEmitidoXmlComprimido GetSobreEmitidoXmlComprimido(ITransactionDescriptor td, long id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetSobreEmitidoXmlComprimido";
                AddParameter(command, "@Id", DbType.Int64, id);
                return ReadSingle<SobreEmitidoXmlComprimido>(command);
            }
        }

        public void InsertSobreEmitidoXmlComprimido(ITransactionDescriptor td, SobreEmitidoXmlComprimido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertSobreEmitidoXmlComprimido";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateSobreEmitidoXmlComprimido(ITransactionDescriptor td, SobreEmitidoXmlComprimido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateSobreEmitidoXmlComprimido";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public CfeRecibidoXmlComprimido GetCfeRecibidoXmlComprimido(ITransactionDescriptor td, long id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfeRecibidoXmlComprimido";
                AddParameter(command, "@Id", DbType.Int64, id);
                return ReadSingle<CfeRecibidoXmlComprimido>(command);
            }
        }

        public void InsertCfeRecibidoXmlComprimido(ITransactionDescriptor td, CfeRecibidoXmlComprimido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertCfeRecibidoXmlComprimido";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public SobreRecibidoXmlComprimido GetSobreRecibidoXmlComprimido(ITransactionDescriptor td, long id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetSobreRecibidoXmlComprimido";
                AddParameter(command, "@Id", DbType.Int64, id);
                return ReadSingle<SobreRecibidoXmlComprimido>(command);
            }
        }

        public void InsertSobreRecibidoXmlComprimido(ITransactionDescriptor td, SobreRecibidoXmlComprimido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertSobreRecibidoXmlComprimido";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void InsertHistorialClaves(ITransactionDescriptor td, string login, DateTime fechaYHora, byte[] passwordHash)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertHistorialClaves";
                AddParameter(command, "@Login", DbType.String, login);
                AddParameter(command, "@FechaYHora", DbType.DateTime, fechaYHora);
                AddParameter(command, "@PasswordHash", DbType.Binary, passwordHash);
                ExecuteCommand(command);
            }
        }

        public bool ExisteEnHistorialClaves(ITransactionDescriptor td, string login, byte[] passwordHash, int cantidadAContemplar)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExisteEnHistorialClaves";
                AddParameter(command, "@Login", DbType.String, login);
                AddParameter(command, "@PasswordHash", DbType.Binary, passwordHash);
                AddParameter(command, "@CantidadAContemplar", DbType.Int32, cantidadAContemplar);
                return ReadScalar<bool>(command);
            }
        }

        public void InsertCliente(ITransactionDescriptor td, Cliente entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertCliente";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateCliente(ITransactionDescriptor td, Cliente entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateCliente";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void DeleteCliente(ITransactionDescriptor td, Cliente entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteCliente";
                AddEntityId(command, entity);
                ExecuteCommand(command);
            }
        }

        public List<Cliente> BuscarClientes(ITransactionDescriptor td, ClientesFilter filtro, bool cargarMonedas = false, bool cargarDireccionesAdicionales = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "BuscarClientes";
                AddEntityParameters(command, filtro);
                AddParameter(command, "@CargarMonedas", DbType.Boolean, cargarMonedas);
                AddParameter(command, "@CargarDireccionesAdicionales", DbType.Boolean, cargarDireccionesAdicionales);
                List<Cliente> result = ReadList<Cliente>(command, r => ReadCliente(r, r.GetInt64(0)));
                return result;
            }
        }

        public List<DireccionAdicionalCliente> ObtenerDireccionesAdicionalesCliente(ITransactionDescriptor td, long idCliente)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerDireccionesAdicionalesCliente";
                AddParameter(command, "@IdCliente", DbType.Int64, idCliente);
                List<DireccionAdicionalCliente> result = ReadList<DireccionAdicionalCliente>(command);
                return result;
            }
        }

        public void EliminarEstadoCuentaCliente(ITransactionDescriptor td, long id, int idEmpresa, string moneda)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "EliminarEstadoCuentaCliente";
                AddParameter(command, "@Id", DbType.Int64, id);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                ExecuteCommand(command);
            }
        }

        public void EliminarEstadoCuentaProveedor(ITransactionDescriptor td, long id, int idEmpresa, string moneda)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "EliminarEstadoCuentaProveedor";
                AddParameter(command, "@Id", DbType.Int64, id);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                ExecuteCommand(command);
            }
        }

        public void CargarLimitesCreditoCliente(ITransactionDescriptor td, Cliente c)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "CargarLimitesCreditoCliente";
                AddEntityParameters(command, c);
                ExecuteCommand(command);
            }
        }

        public List<Cliente> GetClientesWithFilterFirst(ITransactionDescriptor td, ClientesFilter filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetClientesWithFilterFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<Cliente> result = ReadList<Cliente>(command, r => ReadCliente(r, r.GetInt64(0)));
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<Cliente> GetClientesWithFilterPage(ITransactionDescriptor td, ClientesFilter filter, int pageSize, int pageNumber, bool cargarMonedas = true)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetClientesWithFilterPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                AddParameter(command, "@CargarMonedas", DbType.Boolean, cargarMonedas);
                List<Cliente> result = ReadList<Cliente>(command, r => ReadCliente(r, r.GetInt64(0)));
                return result;
            }
        }

        public Cliente GetClienteFromCfeEmitido(ITransactionDescriptor td, long idCfe)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetClienteFromCfeEmitido";
                AddParameter(command, "@IdCfe", DbType.Int64, idCfe);
                return ReadSingle<Cliente>(command, r => ReadCliente(r, r.GetInt64(0)));
            }
        }

        public DataTable ExportarClientesExcel(ITransactionDescriptor td, ClientesFilter filter, string columns, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarClientesExcel";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                return ReadDataTable(command);
            }
        }

        public DataTable ExportarClientesExcelByIdFacturacionRecurrentePlanificada(ITransactionDescriptor td, int idPlanificada, string columns, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarClientesExcelByIdFacturacionRecurrentePlanificada";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddParameter(command, "@IdPlanificada", DbType.Int32, idPlanificada);
                AddParameter(command, "@Columns", DbType.String, columns);
                return ReadDataTable(command);
            }
        }

        public void ExportarClientes(ITransactionDescriptor td, ClientesFilter filter, string columns, char separator, out int totalRows, System.IO.TextWriter writer)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarClientes";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                ExecuteTextExport(command, separator, out totalRows, writer);
            }
        }

        public AdendaPredefinida GetAdendaPredefinida(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetAdendaPredefinida";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<AdendaPredefinida>(command);
            }
        }

        public void InsertAdendaPredefinida(ITransactionDescriptor td, AdendaPredefinida entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertAdendaPredefinida";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateAdendaPredefinida(ITransactionDescriptor td, AdendaPredefinida entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateAdendaPredefinida";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void DeleteAdendaPredefinida(ITransactionDescriptor td, AdendaPredefinida entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteAdendaPredefinida";
                AddEntityId(command, entity);
                ExecuteCommand(command);
            }
        }

        public List<AdendaPredefinida> GetAllAdendaPredefinida(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetAllAdendaPredefinida";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                List<AdendaPredefinida> result = ReadList<AdendaPredefinida>(command);
                return result;
            }
        }

        public Producto GetProducto(ITransactionDescriptor td, long id, bool cargarPrecios = false, bool cargarRetenciones = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetProducto";
                AddParameter(command, "@Id", DbType.Int64, id);
                AddParameter(command, "@CargarPrecios", DbType.Boolean, cargarPrecios);
                AddParameter(command, "@CargarRetenciones", DbType.Boolean, cargarRetenciones);
                return ReadSingle<Producto>(command);
            }
        }

        public void InsertProducto(ITransactionDescriptor td, Producto entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertProducto";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateProducto(ITransactionDescriptor td, Producto entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateProducto";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void DeleteProducto(ITransactionDescriptor td, Producto entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteProducto";
                AddEntityId(command, entity);
                ExecuteCommand(command);
            }
        }

        public Producto BuscarProductoPorCodigoNombre(ITransactionDescriptor td, int idEmpresa, string codigo, string nombre, int? idSucursal = null, bool? cargarRetenciones = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "BuscarProductoPorCodigoNombre";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Codigo", DbType.String, codigo);
                AddParameter(command, "@Nombre", DbType.String, nombre);
                if (idSucursal.HasValue)
                    AddParameter(command, "@IdSucursal", DbType.Int32, idSucursal.Value);
                if (cargarRetenciones.HasValue)
                    AddParameter(command, "@CargarRetenciones", DbType.Boolean, cargarRetenciones.Value);
                return ReadSingle<Producto>(command);
            }
        }

        public List<Producto> BuscarProductos(ITransactionDescriptor td, ProductosFilter filtro)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "BuscarProductos";
                AddEntityParameters(command, filtro);
                List<Producto> result = ReadList<Producto>(command);
                return result;
            }
        }

        public List<Producto> GetProductosWithFilterFirst(ITransactionDescriptor td, ProductosFilter filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetProductosWithFilterFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<Producto> result = ReadList<Producto>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<Producto> GetProductosWithFilterPage(ITransactionDescriptor td, ProductosFilter filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetProductosWithFilterPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<Producto> result = ReadList<Producto>(command);
                return result;
            }
        }

        public List<Producto> GetWithFilterPagePorCodigoNombre(ITransactionDescriptor td, int idEmpresa, string codigoNombre, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetWithFilterPagePorCodigoNombre";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@CodigoNombre", DbType.String, codigoNombre);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<Producto> result = ReadList<Producto>(command);
                return result;
            }
        }

        public DataTable ExportarProductosExcel(ITransactionDescriptor td, ProductosFilter filter, string columns, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarProductosExcel";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                return ReadDataTable(command);
            }
        }

        public void ExportarProductos(ITransactionDescriptor td, ProductosFilter filter, string columns, char separator, out int totalRows, System.IO.TextWriter writer)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarProductos";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Columns", DbType.String, columns);
                ExecuteTextExport(command, separator, out totalRows, writer);
            }
        }

        public AlcanceVisionUsuario ObtenerAlcanceVisionUsuario(ITransactionDescriptor td, string rutEmpresa, string login)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerAlcanceVisionUsuario";
                AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
                AddParameter(command, "@Login", DbType.String, login);
                return ReadSingle<AlcanceVisionUsuario>(command);
            }
        }

        public List<AlcanceVisionUsuario> ObtenerAlcancesVisionUsuario(ITransactionDescriptor td, string login)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerAlcancesVisionUsuario";
                AddParameter(command, "@Login", DbType.String, login);
                List<AlcanceVisionUsuario> result = ReadList<AlcanceVisionUsuario>(command);
                return result;
            }
        }

        public void InsertAlcanceVisionUsuario(ITransactionDescriptor td, AlcanceVisionUsuario alcance)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertAlcanceVisionUsuario";
                AddEntityParameters(command, alcance, true);
                ExecuteCommand(command);
                SetEntityId(command, alcance);
            }
        }

        public void UpdateAlcanceVisionUsuario(ITransactionDescriptor td, AlcanceVisionUsuario alcance)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateAlcanceVisionUsuario";
                AddEntityParameters(command, alcance);
                ExecuteCommand(command);
            }
        }

        public void InsertAlcanceVisionEtiquetaCfeEmitidos(ITransactionDescriptor td, string login, string rutEmpresa, int idEtiquetaCfeEmitido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertAlcanceVisionEtiquetaCfeEmitidos";
                AddParameter(command, "@Login", DbType.String, login);
                AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
                AddParameter(command, "@IdEtiquetaCfeEmitido", DbType.Int32, idEtiquetaCfeEmitido);
                ExecuteCommand(command);
            }
        }

        public void EliminarAlcanceVisionEtiquetaCfeEmitidos(ITransactionDescriptor td, string rutEmpresa, string login)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "EliminarAlcanceVisionEtiquetaCfeEmitidos";
                AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
                AddParameter(command, "@Login", DbType.String, login);
                ExecuteCommand(command);
            }
        }

        public List<int> ObtenerAlcanceVisionEtiquetaCfeEmitidos(ITransactionDescriptor td, string rutEmpresa, string login)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerAlcanceVisionEtiquetaCfeEmitidos";
                AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
                AddParameter(command, "@Login", DbType.String, login);
                List<int> result = ReadList<int>(command);
                return result;
            }
        }

        public List<AlcanceVisionEtiqueta> ObtenerAlcanceVisionEtiquetaCfeEmitidosGlobal(ITransactionDescriptor td, string login)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerAlcanceVisionEtiquetaCfeEmitidosGlobal";
                AddParameter(command, "@Login", DbType.String, login);
                List<AlcanceVisionEtiqueta> result = ReadList<AlcanceVisionEtiqueta>(command);
                return result;
            }
        }

        public void InsertAlcanceVisionEtiquetaCfeRecibidos(ITransactionDescriptor td, string login, string rutEmpresa, int idEtiquetaCfeRecibido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertAlcanceVisionEtiquetaCfeRecibidos";
                AddParameter(command, "@Login", DbType.String, login);
                AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
                AddParameter(command, "@IdEtiquetaCfeRecibido", DbType.Int32, idEtiquetaCfeRecibido);
                ExecuteCommand(command);
            }
        }

        public void EliminarAlcanceVisionEtiquetaCfeRecibidos(ITransactionDescriptor td, string rutEmpresa, string login)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "EliminarAlcanceVisionEtiquetaCfeRecibidos";
                AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
                AddParameter(command, "@Login", DbType.String, login);
                ExecuteCommand(command);
            }
        }

        public List<int> ObtenerAlcanceVisionEtiquetaCfeRecibidos(ITransactionDescriptor td, string rutEmpresa, string login)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerAlcanceVisionEtiquetaCfeRecibidos";
                AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
                AddParameter(command, "@Login", DbType.String, login);
                List<int> result = ReadList<int>(command);
                return result;
            }
        }

        public List<AlcanceVisionEtiqueta> ObtenerAlcanceVisionEtiquetaCfeRecibidosGlobal(ITransactionDescriptor td, string login)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerAlcanceVisionEtiquetaCfeRecibidosGlobal";
                AddParameter(command, "@Login", DbType.String, login);
                List<AlcanceVisionEtiqueta> result = ReadList<AlcanceVisionEtiqueta>(command);
                return result;
            }
        }

        public void InsertAlcanceVisionSucursal(ITransactionDescriptor td, string login, string rutEmpresa, int idEtiquetaCfeRecibido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertAlcanceVisionSucursal";
                AddParameter(command, "@Login", DbType.String, login);
                AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
                AddParameter(command, "@IdEtiquetaCfeRecibido", DbType.Int32, idEtiquetaCfeRecibido);
                ExecuteCommand(command);
            }
        }

        public void EliminarAlcanceVisionSucursal(ITransactionDescriptor td, string rutEmpresa, string login)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "EliminarAlcanceVisionSucursal";
                AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
                AddParameter(command, "@Login", DbType.String, login);
                ExecuteCommand(command);
            }
        }

        public List<int> ObtenerAlcanceVisionSucursal(ITransactionDescriptor td, string rutEmpresa, string login)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerAlcanceVisionSucursal";
                AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
                AddParameter(command, "@Login", DbType.String, login);
                List<int> result = ReadList<int>(command);
                return result;
            }
        }

        public List<AlcanceVisionSucursal> ObtenerAlcanceVisionSucursalGlobal(ITransactionDescriptor td, string login)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerAlcanceVisionSucursalGlobal";
                AddParameter(command, "@Login", DbType.String, login);
                List<AlcanceVisionSucursal> result = ReadList<AlcanceVisionSucursal>(command);
                return result;
            }
        }

        public List<InstalacionUcfe> InstalacionesUcfeQuePuedeAccederUsuario(ITransactionDescriptor td, string login)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InstalacionesUcfeQuePuedeAccederUsuario";
                AddParameter(command, "@Login", DbType.String, login);
                List<InstalacionUcfe> result = ReadList<InstalacionUcfe>(command);
                return result;
            }
        }

        public InstalacionUcfe ObtenerInstalacionUcfe(ITransactionDescriptor td, string idInstalacionUcfe)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerInstalacionUcfe";
                AddParameter(command, "@IdInstalacionUcfe", DbType.String, idInstalacionUcfe);
                return ReadSingle<InstalacionUcfe>(command);
            }
        }

        public List<EmpresaPorInstalacionUcfe> EmpresasQuePuedeAccederUsuarioNoAdministradorDeSistema(ITransactionDescriptor td, string login)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "EmpresasQuePuedeAccederUsuarioNoAdministradorDeSistema";
                AddParameter(command, "@Login", DbType.String, login);
                List<EmpresaPorInstalacionUcfe> result = ReadList<EmpresaPorInstalacionUcfe>(command);
                return result;
            }
        }

        public List<EmpresaPorInstalacionUcfe> EmpresasQuePuedeAccederAdministradorDeSistema(ITransactionDescriptor td, string login)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "EmpresasQuePuedeAccederAdministradorDeSistema";
                AddParameter(command, "@Login", DbType.String, login);
                List<EmpresaPorInstalacionUcfe> result = ReadList<EmpresaPorInstalacionUcfe>(command);
                return result;
            }
        }

        public List<EmpresaPorInstalacionUcfe> BusquedaPorPatronEmpresasEnInstalacionesUcfe(ITransactionDescriptor td, string login, string patron)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "BusquedaPorPatronEmpresasEnInstalacionesUcfe";
                AddParameter(command, "@Login", DbType.String, login);
                AddParameter(command, "@Patron", DbType.String, patron);
                List<EmpresaPorInstalacionUcfe> result = ReadList<EmpresaPorInstalacionUcfe>(command);
                return result;
            }
        }

        public void InsertEmpresaPorInstalacionUcfe(ITransactionDescriptor td, string rutEmpresa, string idInstalacionUcfe, string nombreFantasia)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertEmpresaPorInstalacionUcfe";
                AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
                AddParameter(command, "@IdInstalacionUcfe", DbType.String, idInstalacionUcfe);
                AddParameter(command, "@NombreFantasia", DbType.String, nombreFantasia);
                ExecuteCommand(command);
            }
        }

        public void UpdateEmpresaPorInstalacionUcfe(ITransactionDescriptor td, string rutEmpresa, string idInstalacionUcfe, string nombreFantasia)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateEmpresaPorInstalacionUcfe";
                AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
                AddParameter(command, "@IdInstalacionUcfe", DbType.String, idInstalacionUcfe);
                AddParameter(command, "@NombreFantasia", DbType.String, nombreFantasia);
                ExecuteCommand(command);
            }
        }

        public void EliminarEmpresaPorInstalacionUcfe(ITransactionDescriptor td, string rutEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "EliminarEmpresaPorInstalacionUcfe";
                AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
                ExecuteCommand(command);
            }
        }

        public EmpresaPorInstalacionUcfe ObtenerEmpresaPorInstalacionUcfe(ITransactionDescriptor td, string rutEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerEmpresaPorInstalacionUcfe";
                AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
                return ReadSingle<EmpresaPorInstalacionUcfe>(command);
            }
        }

        public List<EmpresaPorInstalacionUcfe> EmpresasDeInstalacionUcfe(ITransactionDescriptor td, string idInstalacionUcfe)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "EmpresasDeInstalacionUcfe";
                AddParameter(command, "@IdInstalacionUcfe", DbType.String, idInstalacionUcfe);
                List<EmpresaPorInstalacionUcfe> result = ReadList<EmpresaPorInstalacionUcfe>(command);
                return result;
            }
        }

        public void InsertAlcanceVisionEmpresas(ITransactionDescriptor td, string login, string rutEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertAlcanceVisionEmpresas";
                AddParameter(command, "@Login", DbType.String, login);
                AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
                ExecuteCommand(command);
            }
        }

        public void EliminarAlcanceVisionEmpresas(ITransactionDescriptor td, string login)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "EliminarAlcanceVisionEmpresas";
                AddParameter(command, "@Login", DbType.String, login);
                ExecuteCommand(command);
            }
        }

        public void InsertAlcanceVisionInstalacionesUcfe(ITransactionDescriptor td, string login, string idInstalacionUcfe)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertAlcanceVisionInstalacionesUcfe";
                AddParameter(command, "@Login", DbType.String, login);
                AddParameter(command, "@IdInstalacionUcfe", DbType.String, idInstalacionUcfe);
                ExecuteCommand(command);
            }
        }

        public List<CfneRecibido> GetCfneRecibidosById(ITransactionDescriptor td, List<long> comprobantes)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfneRecibidosById";
                AddParameter(command, "@Comprobantes", DbType.String, comprobantes == null ? null : string.Join(",", comprobantes));
                List<CfneRecibido> result = ReadList<CfneRecibido>(command);
                return result;
            }
        }

        public CfneRecibido GetCfneRecibido(ITransactionDescriptor td, long id, bool getXml)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfneRecibido";
                AddParameter(command, "@Id", DbType.Int64, id);
                AddParameter(command, "@GetXml", DbType.Boolean, getXml);
                return ReadSingle<CfneRecibido>(command);
            }
        }

        public CfneRecibido GetCfneRecibidoByEmpresaSerieYNumero(ITransactionDescriptor td, string serie, string numero, string docEmisor, int idEmpresa, bool getXml, bool cargarPropiedadesExtendidas)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfneRecibidoByEmpresaSerieYNumero";
                AddParameter(command, "@Serie", DbType.String, serie);
                AddParameter(command, "@Numero", DbType.String, numero);
                AddParameter(command, "@DocEmisor", DbType.String, docEmisor);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@GetXml", DbType.Boolean, getXml);
                AddParameter(command, "@CargarPropiedadesExtendidas", DbType.Boolean, cargarPropiedadesExtendidas);
                return ReadSingle<CfneRecibido>(command);
            }
        }

        public void InsertCfneRecibido(ITransactionDescriptor td, CfneRecibido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertCfneRecibido";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateCfneRecibido(ITransactionDescriptor td, CfneRecibido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateCfneRecibido";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void DeleteCfneRecibido(ITransactionDescriptor td, CfneRecibido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteCfneRecibido";
                AddEntityId(command, entity);
                ExecuteCommand(command);
            }
        }

        public List<CfneRecibido> GetCfneRecibidoWithFilterByFechaComprobanteFirst(ITransactionDescriptor td, CfneRecibidoFilterByFechaComprobante filtro, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfneRecibidoWithFilterByFechaComprobanteFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filtro);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<CfneRecibido> result = ReadList<CfneRecibido>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<CfneRecibido> GetCfneRecibidoWithFilterByFechaComprobantePage(ITransactionDescriptor td, CfneRecibidoFilterByFechaComprobante filtro, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfneRecibidoWithFilterByFechaComprobantePage";
                AddEntityParameters(command, filtro);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<CfneRecibido> result = ReadList<CfneRecibido>(command);
                return result;
            }
        }

        public List<CfneRecibido> GetCfneRecibidoWithFilterByNumberFirst(ITransactionDescriptor td, CfneRecibidoFilterByNumber filtro, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCfneRecibidoWithFilterByNumberFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filtro);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<CfneRecibido> result = ReadList<CfneRecibido>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public ListaPrecios GetListaPrecios(ITransactionDescriptor td, int id, bool cargarItems)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetListaPrecios";
                AddParameter(command, "@Id", DbType.Int32, id);
                AddParameter(command, "@CargarItems", DbType.Boolean, cargarItems);
                return ReadSingle<ListaPrecios>(command);
            }
        }

        public List<RangoCfePendienteAnulacion> GetRangosCfePendientesAnulacionWithFilterFirst(ITransactionDescriptor td, RangoCfePendienteAnulacionFilter filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRangosCfePendientesAnulacionWithFilterFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<RangoCfePendienteAnulacion> result = ReadList<RangoCfePendienteAnulacion>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<RangoCfePendienteAnulacion> GetRangosCfePendientesAnulacionWithFilterPage(ITransactionDescriptor td, RangoCfePendienteAnulacionFilter filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRangosCfePendientesAnulacionWithFilterPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<RangoCfePendienteAnulacion> result = ReadList<RangoCfePendienteAnulacion>(command);
                return result;
            }
        }

        public List<RangoCfeAnulado> GetRangosCfeAnuladosWithFilterFirst(ITransactionDescriptor td, RangoCfeAnuladoFilter filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRangosCfeAnuladosWithFilterFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<RangoCfeAnulado> result = ReadList<RangoCfeAnulado>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<RangoCfeAnulado> GetRangosCfeAnuladosWithFilterPage(ITransactionDescriptor td, RangoCfeAnuladoFilter filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRangosCfeAnuladosWithFilterPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<RangoCfeAnulado> result = ReadList<RangoCfeAnulado>(command);
                return result;
            }
        }

        public void DescartarRangoCfePendienteAnulacion(ITransactionDescriptor td, int id, string usuario, string comentarios)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DescartarRangoCfePendienteAnulacion";
                AddParameter(command, "@Id", DbType.Int32, id);
                AddParameter(command, "@Usuario", DbType.String, usuario);
                AddParameter(command, "@Comentarios", DbType.String, comentarios);
                ExecuteCommand(command);
            }
        }

        public void MarcarComoPendienteRangoCfePendienteAnulacion(ITransactionDescriptor td, int id, string usuario, string comentarios)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "MarcarComoPendienteRangoCfePendienteAnulacion";
                AddParameter(command, "@Id", DbType.Int32, id);
                AddParameter(command, "@Usuario", DbType.String, usuario);
                AddParameter(command, "@Comentarios", DbType.String, comentarios);
                ExecuteCommand(command);
            }
        }

        public void InsertRangoCfeAnulado(ITransactionDescriptor td, RangoCfeAnulado rango)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertRangoCfeAnulado";
                AddEntityParameters(command, rango, true);
                ExecuteCommand(command);
                SetEntityId(command, rango);
            }
        }

        public RangoCfePendienteAnulacion GetRangoCfePendienteAnulacion(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRangoCfePendienteAnulacion";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<RangoCfePendienteAnulacion>(command);
            }
        }

        public void DeleteRangoCfePendienteAnulacion(ITransactionDescriptor td, RangoCfePendienteAnulacion entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteRangoCfePendienteAnulacion";
                AddEntityId(command, entity);
                ExecuteCommand(command);
            }
        }

        public RangoCfeAnulado GetRangoCfeAnulado(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRangoCfeAnulado";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<RangoCfeAnulado>(command);
            }
        }

        public void DeleteRangoCfeAnulado(ITransactionDescriptor td, RangoCfeAnulado entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteRangoCfeAnulado";
                AddEntityId(command, entity);
                ExecuteCommand(command);
            }
        }

        public void InsertRangoCfePendienteAnulacion(ITransactionDescriptor td, RangoCfePendienteAnulacion entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertRangoCfePendienteAnulacion";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public List<MapeoCodigoCasaDgi> GetMapeoCodigoCasaDgiByIdEmpresa(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetMapeoCodigoCasaDgiByIdEmpresa";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                List<MapeoCodigoCasaDgi> result = ReadList<MapeoCodigoCasaDgi>(command);
                return result;
            }
        }

        public void InsertMapeoCodigoCasaDgi(ITransactionDescriptor td, MapeoCodigoCasaDgi entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertMapeoCodigoCasaDgi";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void DeleteMapeoCodigoCasaDgi(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteMapeoCodigoCasaDgi";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                ExecuteCommand(command);
            }
        }

        public void GuardarConfiguracionExportacionMemory(ITransactionDescriptor td, ExportacionMemory exportacion)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GuardarConfiguracionExportacionMemory";
                AddEntityParameters(command, exportacion);
                ExecuteCommand(command);
            }
        }

        public void GuardarConfiguracionExportacionMemoryCompras(ITransactionDescriptor td, ExportacionMemoryCompras exportacion)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GuardarConfiguracionExportacionMemoryCompras";
                AddEntityParameters(command, exportacion);
                ExecuteCommand(command);
            }
        }

        public ExportacionMemoryCompras CargarConfiguracionExportacionMemoryCompras(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "CargarConfiguracionExportacionMemoryCompras";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                return ReadSingle<ExportacionMemoryCompras>(command);
            }
        }

        public long InsertComentarioDeudor(ITransactionDescriptor td, ComentarioDeudor comentario)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertComentarioDeudor";
                AddEntityParameters(command, comentario);
                return ReadScalar<long>(command);
            }
        }

        public MovimientoCuentaProveedor GetMovimientoCuentaProveedor(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetMovimientoCuentaProveedor";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<MovimientoCuentaProveedor>(command);
            }
        }

        public void InsertMovimientoCuentaProveedor(ITransactionDescriptor td, MovimientoCuentaProveedor entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertMovimientoCuentaProveedor";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateMovimientoCuentaProveedor(ITransactionDescriptor td, MovimientoCuentaProveedor entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateMovimientoCuentaProveedor";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void DeleteMovimientoCuentaProveedor(ITransactionDescriptor td, MovimientoCuentaProveedor entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteMovimientoCuentaProveedor";
                AddEntityId(command, entity);
                ExecuteCommand(command);
            }
        }

        public List<MovimientoCuentaProveedor> GetMovimientosPendientesDePagoProveedor(ITransactionDescriptor td, long idProveedor, DateTime fecha, string moneda)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetMovimientosPendientesDePagoProveedor";
                AddParameter(command, "@IdProveedor", DbType.Int64, idProveedor);
                AddParameter(command, "@Fecha", DbType.DateTime, fecha);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                List<MovimientoCuentaProveedor> result = ReadList<MovimientoCuentaProveedor>(command);
                return result;
            }
        }

        public List<MovimientoCuentaProveedor> GetMovimientosProveedor(ITransactionDescriptor td, long idProveedor, string moneda, DateTime fechaDesde, DateTime fechaHasta)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetMovimientosProveedor";
                AddParameter(command, "@IdProveedor", DbType.Int64, idProveedor);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                AddParameter(command, "@FechaDesde", DbType.DateTime, fechaDesde);
                AddParameter(command, "@FechaHasta", DbType.DateTime, fechaHasta);
                List<MovimientoCuentaProveedor> result = ReadList<MovimientoCuentaProveedor>(command);
                return result;
            }
        }

        public MovimientoCuentaCliente GetMovimientoCuentaCliente(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetMovimientoCuentaCliente";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<MovimientoCuentaCliente>(command);
            }
        }

        public void InsertMovimientoCuentaCliente(ITransactionDescriptor td, MovimientoCuentaCliente entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertMovimientoCuentaCliente";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateMovimientoCuentaCliente(ITransactionDescriptor td, MovimientoCuentaCliente entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateMovimientoCuentaCliente";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void DeleteMovimientoCuentaCliente(ITransactionDescriptor td, MovimientoCuentaCliente entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteMovimientoCuentaCliente";
                AddEntityId(command, entity);
                ExecuteCommand(command);
            }
        }

        public List<MovimientoCuentaCliente> GetMovimientosCliente(ITransactionDescriptor td, long idCliente, string moneda, DateTime fechaDesde, DateTime fechaHasta)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetMovimientosCliente";
                AddParameter(command, "@IdCliente", DbType.Int64, idCliente);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                AddParameter(command, "@FechaDesde", DbType.DateTime, fechaDesde);
                AddParameter(command, "@FechaHasta", DbType.DateTime, fechaHasta);
                List<MovimientoCuentaCliente> result = ReadList<MovimientoCuentaCliente>(command);
                return result;
            }
        }

        public List<MovimientoCuentaCliente> GetMovimientosPendientesDePago(ITransactionDescriptor td, long idCliente, DateTime fecha, string moneda)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetMovimientosPendientesDePago";
                AddParameter(command, "@IdCliente", DbType.Int64, idCliente);
                AddParameter(command, "@Fecha", DbType.DateTime, fecha);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                List<MovimientoCuentaCliente> result = ReadList<MovimientoCuentaCliente>(command);
                return result;
            }
        }

        public void InsertBalanceCuentaCliente(ITransactionDescriptor td, long idCliente, int idEmpresa, string moneda, decimal? montoDebe, decimal? montoHaber, DateTime fecha)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertBalanceCuentaCliente";
                AddParameter(command, "@IdCliente", DbType.Int64, idCliente);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                if (montoDebe.HasValue)
                    AddParameter(command, "@MontoDebe", DbType.Decimal, montoDebe.Value);
                if (montoHaber.HasValue)
                    AddParameter(command, "@MontoHaber", DbType.Decimal, montoHaber.Value);
                AddParameter(command, "@Fecha", DbType.DateTime, fecha);
                ExecuteCommand(command);
            }
        }

        public void UpdateBalanceCuentaCliente(ITransactionDescriptor td, long idCliente, int idEmpresa, string moneda, decimal? montoDebe, decimal? montoHaber, DateTime fecha)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateBalanceCuentaCliente";
                AddParameter(command, "@IdCliente", DbType.Int64, idCliente);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                if (montoDebe.HasValue)
                    AddParameter(command, "@MontoDebe", DbType.Decimal, montoDebe.Value);
                if (montoHaber.HasValue)
                    AddParameter(command, "@MontoHaber", DbType.Decimal, montoHaber.Value);
                AddParameter(command, "@Fecha", DbType.DateTime, fecha);
                ExecuteCommand(command);
            }
        }

        public void DeleteBalanceCuentaCliente(ITransactionDescriptor td, long idCliente)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteBalanceCuentaCliente";
                AddParameter(command, "@IdCliente", DbType.Int64, idCliente);
                ExecuteCommand(command);
            }
        }

        public Tuple<decimal?, decimal?, DateTime> GetUltimoBalanceCuentaCliente(ITransactionDescriptor td, long idCliente, int idEmpresa, string moneda, DateTime fecha)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetUltimoBalanceCuentaCliente";
                AddParameter(command, "@IdCliente", DbType.Int64, idCliente);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                AddParameter(command, "@Fecha", DbType.DateTime, fecha);
                return ReadSingle<Tuple<decimal?, decimal?, DateTime>>(command);
            }
        }

        public DateTime? GetFechaBalanceInicialCliente(ITransactionDescriptor td, long idCliente, string moneda)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetFechaBalanceInicialCliente";
                AddParameter(command, "@IdCliente", DbType.Int64, idCliente);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                return ReadScalar<DateTime?>(command);
            }
        }

        public List<BalanceCuentaCliente> GetBalancesExport(ITransactionDescriptor td, int idEmpresa, DateTime mes)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetBalancesExport";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Mes", DbType.DateTime, mes);
                List<BalanceCuentaCliente> result = ReadList<BalanceCuentaCliente>(command);
                return result;
            }
        }

        public List<Tuple<long, string, string, int, string>> GetDeudoresNoInicializados(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetDeudoresNoInicializados";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                List<Tuple<long, string, string, int, string>> result = ReadList<Tuple<long, string, string, int, string>>(command);
                return result;
            }
        }

        public List<Tuple<long, string, string>> GetClientesInicializados(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetClientesInicializados";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                List<Tuple<long, string, string>> result = ReadList<Tuple<long, string, string>>(command);
                return result;
            }
        }

        public void InsertBalanceCuentaProveedor(ITransactionDescriptor td, long idProveedor, int idEmpresa, string moneda, decimal? montoDebe, decimal? montoHaber, DateTime fecha)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertBalanceCuentaProveedor";
                AddParameter(command, "@IdProveedor", DbType.Int64, idProveedor);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                if (montoDebe.HasValue)
                    AddParameter(command, "@MontoDebe", DbType.Decimal, montoDebe.Value);
                if (montoHaber.HasValue)
                    AddParameter(command, "@MontoHaber", DbType.Decimal, montoHaber.Value);
                AddParameter(command, "@Fecha", DbType.DateTime, fecha);
                ExecuteCommand(command);
            }
        }

        public void UpdateBalanceCuentaProveedor(ITransactionDescriptor td, long idProveedor, int idEmpresa, string moneda, decimal? montoDebe, decimal? montoHaber, DateTime fecha)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateBalanceCuentaProveedor";
                AddParameter(command, "@IdProveedor", DbType.Int64, idProveedor);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                if (montoDebe.HasValue)
                    AddParameter(command, "@MontoDebe", DbType.Decimal, montoDebe.Value);
                if (montoHaber.HasValue)
                    AddParameter(command, "@MontoHaber", DbType.Decimal, montoHaber.Value);
                AddParameter(command, "@Fecha", DbType.DateTime, fecha);
                ExecuteCommand(command);
            }
        }

        public void DeleteBalanceCuentaProveedor(ITransactionDescriptor td, long idProveedor)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteBalanceCuentaProveedor";
                AddParameter(command, "@IdProveedor", DbType.Int64, idProveedor);
                ExecuteCommand(command);
            }
        }

        public Tuple<decimal?, decimal?, DateTime> GetUltimoBalanceCuentaProveedor(ITransactionDescriptor td, long idProveedor, int idEmpresa, string moneda, DateTime fecha)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetUltimoBalanceCuentaProveedor";
                AddParameter(command, "@IdProveedor", DbType.Int64, idProveedor);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                AddParameter(command, "@Fecha", DbType.DateTime, fecha);
                return ReadSingle<Tuple<decimal?, decimal?, DateTime>>(command);
            }
        }

        public DateTime? GetFechaBalanceInicialProveedor(ITransactionDescriptor td, long idProveedor, string moneda)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetFechaBalanceInicialProveedor";
                AddParameter(command, "@IdProveedor", DbType.Int64, idProveedor);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                return ReadScalar<DateTime?>(command);
            }
        }

        public List<BalanceCuentaProveedor> GetBalancesProveedorExport(ITransactionDescriptor td, int idEmpresa, DateTime mes)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetBalancesProveedorExport";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Mes", DbType.DateTime, mes);
                List<BalanceCuentaProveedor> result = ReadList<BalanceCuentaProveedor>(command);
                return result;
            }
        }

        public List<Tuple<long, string, string, int, string>> GetProveedorDeudaNoInicializados(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetProveedorDeudaNoInicializados";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                List<Tuple<long, string, string, int, string>> result = ReadList<Tuple<long, string, string, int, string>>(command);
                return result;
            }
        }

        public List<Tuple<long, string, string>> GetProveedoresInicializados(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetProveedoresInicializados";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                List<Tuple<long, string, string>> result = ReadList<Tuple<long, string, string>>(command);
                return result;
            }
        }

        public void InsertReciboProveedor(ITransactionDescriptor td, ReciboProveedor entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertReciboProveedor";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void AnularReciboProveedor(ITransactionDescriptor td, ReciboProveedor entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "AnularReciboProveedor";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void UpdateReciboProveedor(ITransactionDescriptor td, ReciboProveedor entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateReciboProveedor";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public List<ReciboProveedor> GetRecibosProveedor(ITransactionDescriptor td, long idProveedor, string moneda, DateTime fechaDesde, DateTime fechaHasta, bool? anulados, bool? cargarReferencias)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRecibosProveedor";
                AddParameter(command, "@IdProveedor", DbType.Int64, idProveedor);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                AddParameter(command, "@FechaDesde", DbType.DateTime, fechaDesde);
                AddParameter(command, "@FechaHasta", DbType.DateTime, fechaHasta);
                if (anulados.HasValue)
                    AddParameter(command, "@Anulados", DbType.Boolean, anulados.Value);
                if (cargarReferencias.HasValue)
                    AddParameter(command, "@CargarReferencias", DbType.Boolean, cargarReferencias.Value);
                List<ReciboProveedor> result = ReadList<ReciboProveedor>(command);
                return result;
            }
        }

        public List<ReciboProveedor> GetRecibosProveedorRelacionados(ITransactionDescriptor td, TipoReferencia tipoReferenciado, long idComprobante, bool? anulados)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRecibosProveedorRelacionados";
                AddParameter(command, "@TipoReferenciado", DbType.Int32, (int)tipoReferenciado);
                AddParameter(command, "@IdComprobante", DbType.Int64, idComprobante);
                if (anulados.HasValue)
                    AddParameter(command, "@Anulados", DbType.Boolean, anulados.Value);
                List<ReciboProveedor> result = ReadList<ReciboProveedor>(command);
                return result;
            }
        }

        public DataTable ExportarRecibosProveedorExcel(ITransactionDescriptor td, ReciboProveedorFilter filter, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarRecibosProveedorExcel";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                return ReadDataTable(command);
            }
        }

        public Recibo GetRecibo(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRecibo";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<Recibo>(command);
            }
        }

        public Recibo GetReciboByNumero(ITransactionDescriptor td, long numero, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetReciboByNumero";
                AddParameter(command, "@Numero", DbType.Int64, numero);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                return ReadSingle<Recibo>(command);
            }
        }

        public Recibo GetReciboByIdCfeCobranza(ITransactionDescriptor td, long idCfeCobranza)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetReciboByIdCfeCobranza";
                AddParameter(command, "@IdCfeCobranza", DbType.Int64, idCfeCobranza);
                return ReadSingle<Recibo>(command);
            }
        }

        public void InsertRecibo(ITransactionDescriptor td, Recibo entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertRecibo";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void AnularRecibo(ITransactionDescriptor td, Recibo entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "AnularRecibo";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void UpdateRecibo(ITransactionDescriptor td, Recibo entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateRecibo";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public List<Recibo> GetRecibosCliente(ITransactionDescriptor td, long idCliente, string moneda, DateTime fechaDesde, DateTime fechaHasta, bool? anulados, bool? cargarReferencias)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRecibosCliente";
                AddParameter(command, "@IdCliente", DbType.Int64, idCliente);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                AddParameter(command, "@FechaDesde", DbType.DateTime, fechaDesde);
                AddParameter(command, "@FechaHasta", DbType.DateTime, fechaHasta);
                if (anulados.HasValue)
                    AddParameter(command, "@Anulados", DbType.Boolean, anulados.Value);
                if (cargarReferencias.HasValue)
                    AddParameter(command, "@CargarReferencias", DbType.Boolean, cargarReferencias.Value);
                List<Recibo> result = ReadList<Recibo>(command);
                return result;
            }
        }

        public List<Recibo> GetRecibosRelacionados(ITransactionDescriptor td, TipoReferencia tipoReferenciado, long idComprobante, bool? anulados)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRecibosRelacionados";
                AddParameter(command, "@TipoReferenciado", DbType.Int32, (int)tipoReferenciado);
                AddParameter(command, "@IdComprobante", DbType.Int64, idComprobante);
                if (anulados.HasValue)
                    AddParameter(command, "@Anulados", DbType.Boolean, anulados.Value);
                List<Recibo> result = ReadList<Recibo>(command);
                return result;
            }
        }

        public List<Recibo> GetRecibosWithFilterByFechaFirst(ITransactionDescriptor td, ReciboFilterByFecha filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRecibosWithFilterByFechaFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<Recibo> result = ReadList<Recibo>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<Recibo> GetRecibosWithFilterByFechaPage(ITransactionDescriptor td, ReciboFilterByFecha filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRecibosWithFilterByFechaPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<Recibo> result = ReadList<Recibo>(command);
                return result;
            }
        }

        public List<Recibo> GetRecibosWithFilterByNumberFirst(ITransactionDescriptor td, ReciboFilterByNumero filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRecibosWithFilterByNumberFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<Recibo> result = ReadList<Recibo>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<Recibo> GetRecibosWithFilterByNumberPage(ITransactionDescriptor td, ReciboFilterByNumero filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRecibosWithFilterByNumberPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<Recibo> result = ReadList<Recibo>(command);
                return result;
            }
        }

        public DataTable ExportarDeltaRecibosPeriodoContableExcel(ITransactionDescriptor td, PeriodoContableExportable periodo, bool anulados, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarDeltaRecibosPeriodoContableExcel";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, periodo);
                AddParameter(command, "@Anulados", DbType.Boolean, anulados);
                return ReadDataTable(command);
            }
        }

        public ResguardoEmitido GetResguardoEmitido(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetResguardoEmitido";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<ResguardoEmitido>(command);
            }
        }

        public ResguardoEmitido GetResguardoEmitidoBySerieYNumero(ITransactionDescriptor td, long numero, int idEmpresa, string serie)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetResguardoEmitidoBySerieYNumero";
                AddParameter(command, "@Numero", DbType.Int64, numero);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Serie", DbType.String, serie);
                return ReadSingle<ResguardoEmitido>(command);
            }
        }

        public void InsertResguardoEmitido(ITransactionDescriptor td, ResguardoEmitido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertResguardoEmitido";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void AnularResguardoEmitido(ITransactionDescriptor td, ResguardoEmitido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "AnularResguardoEmitido";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public List<ResguardoEmitido> GetResguardosEmitidosProveedor(ITransactionDescriptor td, long idProveedor, string moneda, DateTime fechaDesde, DateTime fechaHasta, bool? anulados, bool? cargarReferencias)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetResguardosEmitidosProveedor";
                AddParameter(command, "@IdProveedor", DbType.Int64, idProveedor);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                AddParameter(command, "@FechaDesde", DbType.DateTime, fechaDesde);
                AddParameter(command, "@FechaHasta", DbType.DateTime, fechaHasta);
                if (anulados.HasValue)
                    AddParameter(command, "@Anulados", DbType.Boolean, anulados.Value);
                if (cargarReferencias.HasValue)
                    AddParameter(command, "@CargarReferencias", DbType.Boolean, cargarReferencias.Value);
                List<ResguardoEmitido> result = ReadList<ResguardoEmitido>(command);
                return result;
            }
        }

        public List<ResguardoEmitido> GetResguardosEmitidosRelacionados(ITransactionDescriptor td, TipoReferencia tipoReferenciado, long idComprobante, bool? anulados)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetResguardosEmitidosRelacionados";
                AddParameter(command, "@TipoReferenciado", DbType.Int32, (int)tipoReferenciado);
                AddParameter(command, "@IdComprobante", DbType.Int64, idComprobante);
                if (anulados.HasValue)
                    AddParameter(command, "@Anulados", DbType.Boolean, anulados.Value);
                List<ResguardoEmitido> result = ReadList<ResguardoEmitido>(command);
                return result;
            }
        }

        public ResguardoRecibido GetResguardoRecibido(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetResguardoRecibido";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<ResguardoRecibido>(command);
            }
        }

        public ResguardoRecibido GetResguardoRecibidoBySerieYNumero(ITransactionDescriptor td, long numero, int idEmpresa, string serie)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetResguardoRecibidoBySerieYNumero";
                AddParameter(command, "@Numero", DbType.Int64, numero);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Serie", DbType.String, serie);
                return ReadSingle<ResguardoRecibido>(command);
            }
        }

        public DataTable ExportarRecibosExcel(ITransactionDescriptor td, ReciboFilter filter, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarRecibosExcel";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                return ReadDataTable(command);
            }
        }

        public Tuple<bool?, decimal?> GenerateSaldoFromMovimientosRelacionados(ITransactionDescriptor td, CfeBase comp, TipoReferencia tipo, bool obviarReciboAutomatico = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GenerateSaldoFromMovimientosRelacionados";
                AddEntityParameters(command, comp);
                AddParameter(command, "@Tipo", DbType.Int32, (int)tipo);
                AddParameter(command, "@ObviarReciboAutomatico", DbType.Boolean, obviarReciboAutomatico);
                return ReadSingle<Tuple<bool?, decimal?>>(command);
            }
        }

        public Tuple<bool?, decimal?> GenerateSaldoFromMovimientosRelacionadosProv(ITransactionDescriptor td, CfeBase comp, TipoReferencia tipo, bool obviarReciboAutomatico = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GenerateSaldoFromMovimientosRelacionadosProv";
                AddEntityParameters(command, comp);
                AddParameter(command, "@Tipo", DbType.Int32, (int)tipo);
                AddParameter(command, "@ObviarReciboAutomatico", DbType.Boolean, obviarReciboAutomatico);
                return ReadSingle<Tuple<bool?, decimal?>>(command);
            }
        }

        public void AsignarDeudor(ITransactionDescriptor td, long idCliente, string login, PrioridadDeudor? prioridad)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "AsignarDeudor";
                AddParameter(command, "@IdCliente", DbType.Int64, idCliente);
                AddParameter(command, "@Login", DbType.String, login);
                if (prioridad.HasValue)
                    AddParameter(command, "@Prioridad", DbType.Int32, (int)prioridad.Value);
                ExecuteCommand(command);
            }
        }

        public void DesasignarDeudor(ITransactionDescriptor td, long idCliente)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DesasignarDeudor";
                AddParameter(command, "@IdCliente", DbType.Int64, idCliente);
                ExecuteCommand(command);
            }
        }

        public DataTable ExportarDeudoresExcel(ITransactionDescriptor td, DeudoresFilter filter, out int totalRows, string login, string rutEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarDeudoresExcel";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@Login", DbType.String, login);
                AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
                return ReadDataTable(command);
            }
        }

        public List<Tuple<long, string>> SelectDeudoresConBalanceDesactualizado(ITransactionDescriptor td, int idEmpresa, DateTime? fecha)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "SelectDeudoresConBalanceDesactualizado";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                if (fecha.HasValue)
                    AddParameter(command, "@Fecha", DbType.DateTime, fecha.Value);
                List<Tuple<long, string>> result = ReadList<Tuple<long, string>>(command);
                return result;
            }
        }

        public DataTable ExportarProveedorDeudaExcel(ITransactionDescriptor td, ProveedorDeudaFilter filter, out int totalRows, string rutEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarProveedorDeudaExcel";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@RutEmpresa", DbType.String, rutEmpresa);
                return ReadDataTable(command);
            }
        }

        public List<Tuple<long, string>> SelectProveedorDeudaConBalanceDesactualizado(ITransactionDescriptor td, int idEmpresa, DateTime? fecha)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "SelectProveedorDeudaConBalanceDesactualizado";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                if (fecha.HasValue)
                    AddParameter(command, "@Fecha", DbType.DateTime, fecha.Value);
                List<Tuple<long, string>> result = ReadList<Tuple<long, string>>(command);
                return result;
            }
        }

        public PagoACuentaCliente GetPagoACuentaCliente(ITransactionDescriptor td, long id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetPagoACuentaCliente";
                AddParameter(command, "@Id", DbType.Int64, id);
                return ReadSingle<PagoACuentaCliente>(command);
            }
        }

        public void InsertPagoACuentaCliente(ITransactionDescriptor td, PagoACuentaCliente entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertPagoACuentaCliente";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdatePagoACuentaCliente(ITransactionDescriptor td, PagoACuentaCliente entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdatePagoACuentaCliente";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void DeletePagoACuentaCliente(ITransactionDescriptor td, long id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeletePagoACuentaCliente";
                AddParameter(command, "@Id", DbType.Int64, id);
                ExecuteCommand(command);
            }
        }

        public List<PagoACuentaCliente> GetPagosACuentaClienteRelacionados(ITransactionDescriptor td, TipoReferencia tipoReferenciado, long idComprobante)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetPagosACuentaClienteRelacionados";
                AddParameter(command, "@TipoReferenciado", DbType.Int32, (int)tipoReferenciado);
                AddParameter(command, "@IdComprobante", DbType.Int64, idComprobante);
                List<PagoACuentaCliente> result = ReadList<PagoACuentaCliente>(command);
                return result;
            }
        }

        public SaldoACuentaProveedor GetSaldoACuentaProveedor(ITransactionDescriptor td, long idProveedor, string moneda)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetSaldoACuentaProveedor";
                AddParameter(command, "@IdProveedor", DbType.Int64, idProveedor);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                return ReadSingle<SaldoACuentaProveedor>(command);
            }
        }

        public void InsertSaldoACuentaProveedor(ITransactionDescriptor td, SaldoACuentaProveedor entity, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertSaldoACuentaProveedor";
                AddEntityParameters(command, entity, true);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateSaldoACuentaProveedor(ITransactionDescriptor td, SaldoACuentaProveedor entity, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateSaldoACuentaProveedor";
                AddEntityParameters(command, entity);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                ExecuteCommand(command);
            }
        }

        public SaldoACuentaCliente GetSaldoACuentaCliente(ITransactionDescriptor td, long idCliente, string moneda)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetSaldoACuentaCliente";
                AddParameter(command, "@IdCliente", DbType.Int64, idCliente);
                AddParameter(command, "@Moneda", DbType.String, moneda);
                return ReadSingle<SaldoACuentaCliente>(command);
            }
        }

        public void InsertSaldoACuentaCliente(ITransactionDescriptor td, SaldoACuentaCliente entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertSaldoACuentaCliente";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateSaldoACuentaCliente(ITransactionDescriptor td, SaldoACuentaCliente entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateSaldoACuentaCliente";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public List<Cobrador> GetCobradoresByIdEmpresa(ITransactionDescriptor td, int idEmpresa, bool? deshabilitados)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCobradoresByIdEmpresa";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                if (deshabilitados.HasValue)
                    AddParameter(command, "@Deshabilitados", DbType.Boolean, deshabilitados.Value);
                List<Cobrador> result = ReadList<Cobrador>(command);
                return result;
            }
        }

        public void InsertCobrador(ITransactionDescriptor td, Cobrador entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertCobrador";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateCobrador(ITransactionDescriptor td, Cobrador entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateCobrador";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public Cobrador GetCobradorById(ITransactionDescriptor td, int idCobrador)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetCobradorById";
                AddParameter(command, "@IdCobrador", DbType.Int32, idCobrador);
                return ReadSingle<Cobrador>(command);
            }
        }

        public IndicadorPorActualizar GetIndicadoresPorActualizar(ITransactionDescriptor td, int idEmpresa, EntidadIndicador tipo)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetIndicadoresPorActualizar";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Tipo", DbType.Int32, (int)tipo);
                return ReadSingle<IndicadorPorActualizar>(command);
            }
        }

        public void ActualizarDatosIndicadores(ITransactionDescriptor td, int idEmpresa, EntidadIndicador tipo, int cantidad)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ActualizarDatosIndicadores";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Tipo", DbType.Int32, (int)tipo);
                AddParameter(command, "@Cantidad", DbType.Int32, cantidad);
                ExecuteCommand(command);
            }
        }

        public void AnularCfeIndicador(ITransactionDescriptor td, int idEmpresa, EntidadIndicador tipo, long idCfe, CfeTypes tipoCfe, bool deshaceAnulacion = false)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "AnularCfeIndicador";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@Tipo", DbType.Int32, (int)tipo);
                AddParameter(command, "@IdCfe", DbType.Int64, idCfe);
                AddParameter(command, "@TipoCfe", DbType.Int32, (int)tipoCfe);
                AddParameter(command, "@DeshaceAnulacion", DbType.Boolean, deshaceAnulacion);
                ExecuteCommand(command);
            }
        }

        public List<PeriodoContableExportable> GetPeriodosWithFilterFirst(ITransactionDescriptor td, PeriodoContableExportableFilter filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetPeriodosWithFilterFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<PeriodoContableExportable> result = ReadList<PeriodoContableExportable>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<PeriodoContableExportable> GetPeriodosWithFilterPage(ITransactionDescriptor td, PeriodoContableExportableFilter filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetPeriodosWithFilterPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<PeriodoContableExportable> result = ReadList<PeriodoContableExportable>(command);
                return result;
            }
        }

        public void InsertPeriodo(ITransactionDescriptor td, PeriodoContableExportable entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertPeriodo";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdatePeriodo(ITransactionDescriptor td, PeriodoContableExportable entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdatePeriodo";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public PeriodoContableExportable GetPeriodo(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetPeriodo";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<PeriodoContableExportable>(command);
            }
        }

        public List<ItemVentaDashboard> ObtenerDetalleVentasParaDashboard(ITransactionDescriptor td, int idEmpresa, DateTime? fechaInicial, DateTime? fechaFinal)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerDetalleVentasParaDashboard";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                if (fechaInicial.HasValue)
                    AddParameter(command, "@FechaInicial", DbType.DateTime, fechaInicial.Value);
                if (fechaFinal.HasValue)
                    AddParameter(command, "@FechaFinal", DbType.DateTime, fechaFinal.Value);
                List<ItemVentaDashboard> result = ReadList<ItemVentaDashboard>(command);
                return result;
            }
        }

        public List<ItemCompraDashboard> ObtenerDetalleComprasParaDashboards(ITransactionDescriptor td, int idEmpresa, DateTime? fechaInicial, DateTime? fechaFinal, bool esDeServicios)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerDetalleComprasParaDashboards";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                if (fechaInicial.HasValue)
                    AddParameter(command, "@FechaInicial", DbType.DateTime, fechaInicial.Value);
                if (fechaFinal.HasValue)
                    AddParameter(command, "@FechaFinal", DbType.DateTime, fechaFinal.Value);
                AddParameter(command, "@EsDeServicios", DbType.Boolean, esDeServicios);
                List<ItemCompraDashboard> result = ReadList<ItemCompraDashboard>(command);
                return result;
            }
        }

        public List<ParametroDashboard> ObtenerValoresDeUnParametroDashboard(ITransactionDescriptor td, string idDashboard, string nombreParametro)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ObtenerValoresDeUnParametroDashboard";
                AddParameter(command, "@IdDashboard", DbType.String, idDashboard);
                AddParameter(command, "@NombreParametro", DbType.String, nombreParametro);
                List<ParametroDashboard> result = ReadList<ParametroDashboard>(command);
                return result;
            }
        }

        public List<Consejo> GetConsejos(ITransactionDescriptor td, bool tieneFuncionesErp)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetConsejos";
                AddParameter(command, "@TieneFuncionesErp", DbType.Boolean, tieneFuncionesErp);
                List<Consejo> result = ReadList<Consejo>(command);
                return result;
            }
        }

        public Consejo GetConsejo(ITransactionDescriptor td, int idConsejo)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetConsejo";
                AddParameter(command, "@IdConsejo", DbType.Int32, idConsejo);
                return ReadSingle<Consejo>(command);
            }
        }

        public void InsertFacturacionRecurrentePlanificada(ITransactionDescriptor td, FacturacionRecurrentePlanificada entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertFacturacionRecurrentePlanificada";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateFacturacionRecurrentePlanificada(ITransactionDescriptor td, FacturacionRecurrentePlanificada entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateFacturacionRecurrentePlanificada";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public List<FacturacionRecurrentePlanificada> GetFacturacionRecurrentePlanificadaByIdEmpresa(ITransactionDescriptor td, int idEmpresa, bool? habilitada)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetFacturacionRecurrentePlanificadaByIdEmpresa";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                if (habilitada.HasValue)
                    AddParameter(command, "@Habilitada", DbType.Boolean, habilitada.Value);
                List<FacturacionRecurrentePlanificada> result = ReadList<FacturacionRecurrentePlanificada>(command);
                return result;
            }
        }

        public FacturacionRecurrentePlanificada GetFacturacionRecurrentePlanificada(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetFacturacionRecurrentePlanificada";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<FacturacionRecurrentePlanificada>(command);
            }
        }

        public void DeleteFacturacionRecurrentePlanificada(ITransactionDescriptor td, int id, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteFacturacionRecurrentePlanificada";
                AddParameter(command, "@Id", DbType.Int32, id);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                ExecuteCommand(command);
            }
        }

        public List<FacturacionRecurrentePlanificada> GetFacturacionRecurrentePlanificadaWithFilterFirst(ITransactionDescriptor td, FacturacionRecurrentePlanificadaFilter filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetFacturacionRecurrentePlanificadaWithFilterFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<FacturacionRecurrentePlanificada> result = ReadList<FacturacionRecurrentePlanificada>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<FacturacionRecurrentePlanificada> GetFacturacionRecurrentePlanificadaWithFilterPage(ITransactionDescriptor td, FacturacionRecurrentePlanificadaFilter filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetFacturacionRecurrentePlanificadaWithFilterPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<FacturacionRecurrentePlanificada> result = ReadList<FacturacionRecurrentePlanificada>(command);
                return result;
            }
        }

        public List<BitacoraFacturacionRecurrentePlanificada> GetBitacoraParaFacturacionRecurrentePlanificada(ITransactionDescriptor td, int idFacturacionRecurrentePlanificada)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetBitacoraParaFacturacionRecurrentePlanificada";
                AddParameter(command, "@IdFacturacionRecurrentePlanificada", DbType.Int32, idFacturacionRecurrentePlanificada);
                List<BitacoraFacturacionRecurrentePlanificada> result = ReadList<BitacoraFacturacionRecurrentePlanificada>(command);
                return result;
            }
        }

        public long InsertBitacoraFacturacionRecurrentePlanificada(ITransactionDescriptor td, BitacoraFacturacionRecurrentePlanificada entidad)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertBitacoraFacturacionRecurrentePlanificada";
                AddEntityParameters(command, entidad);
                return ReadScalar<long>(command);
            }
        }

        public List<BitacoraFacturacionRecurrenteEjecutada> GetBitacoraParaFacturacionRecurrenteEjecutada(ITransactionDescriptor td, int idFacturacionRecurrenteEjecutada)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetBitacoraParaFacturacionRecurrenteEjecutada";
                AddParameter(command, "@IdFacturacionRecurrenteEjecutada", DbType.Int32, idFacturacionRecurrenteEjecutada);
                List<BitacoraFacturacionRecurrenteEjecutada> result = ReadList<BitacoraFacturacionRecurrenteEjecutada>(command);
                return result;
            }
        }

        public long InsertBitacoraFacturacionRecurrenteEjecutada(ITransactionDescriptor td, BitacoraFacturacionRecurrenteEjecutada entidad)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertBitacoraFacturacionRecurrenteEjecutada";
                AddEntityParameters(command, entidad);
                return ReadScalar<long>(command);
            }
        }

        public void InsertFacturacionRecurrentePlantilla(ITransactionDescriptor td, FacturacionRecurrentePlantilla entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertFacturacionRecurrentePlantilla";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateFacturacionRecurrentePlantilla(ITransactionDescriptor td, FacturacionRecurrentePlantilla entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateFacturacionRecurrentePlantilla";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public List<FacturacionRecurrentePlantillaResumida> GetFacturacionRecurrentePlantillaByIdEmpresa(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetFacturacionRecurrentePlantillaByIdEmpresa";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                List<FacturacionRecurrentePlantillaResumida> result = ReadList<FacturacionRecurrentePlantillaResumida>(command);
                return result;
            }
        }

        public FacturacionRecurrentePlantilla GetFacturacionRecurrentePlantilla(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetFacturacionRecurrentePlantilla";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<FacturacionRecurrentePlantilla>(command);
            }
        }

        public FacturacionRecurrentePlantilla GetFacturacionRecurrentePlantillaByAdenda(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetFacturacionRecurrentePlantillaByAdenda";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<FacturacionRecurrentePlantilla>(command);
            }
        }

        public void DeleteFacturacionRecurrentePlantilla(ITransactionDescriptor td, int id, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteFacturacionRecurrentePlantilla";
                AddParameter(command, "@Id", DbType.Int32, id);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                ExecuteCommand(command);
            }
        }

        public List<FacturacionRecurrentePlantillaResumida> PlantillasConProducto(ITransactionDescriptor td, long idProducto, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "PlantillasConProducto";
                AddParameter(command, "@IdProducto", DbType.Int64, idProducto);
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                List<FacturacionRecurrentePlantillaResumida> result = ReadList<FacturacionRecurrentePlantillaResumida>(command);
                return result;
            }
        }

        public List<BitacoraFacturacionRecurrentePlantilla> GetBitacoraParaFacturacionRecurrentePlantilla(ITransactionDescriptor td, int idFacturacionRecurrentePlantilla)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetBitacoraParaFacturacionRecurrentePlantilla";
                AddParameter(command, "@IdFacturacionRecurrentePlantilla", DbType.Int32, idFacturacionRecurrentePlantilla);
                List<BitacoraFacturacionRecurrentePlantilla> result = ReadList<BitacoraFacturacionRecurrentePlantilla>(command);
                return result;
            }
        }

        public long InsertBitacoraFacturacionRecurrentePlantilla(ITransactionDescriptor td, BitacoraFacturacionRecurrentePlantilla entidad)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertBitacoraFacturacionRecurrentePlantilla";
                AddEntityParameters(command, entidad);
                return ReadScalar<long>(command);
            }
        }

        public void InsertFacturacionRecurrente(ITransactionDescriptor td, FacturacionRecurrente entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertFacturacionRecurrente";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public FacturacionRecurrente GetFacturacionRecurrenteAGenerar(ITransactionDescriptor td, EstadoFacturacionRecurrente estado, EstadoFacturacionRecurrente? estadoSecundario, int? id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetFacturacionRecurrenteAGenerar";
                AddParameter(command, "@Estado", DbType.Int32, (int)estado);
                if (estadoSecundario.HasValue)
                    AddParameter(command, "@EstadoSecundario", DbType.Int32, (int)estadoSecundario.Value);
                if (id.HasValue)
                    AddParameter(command, "@Id", DbType.Int32, id.Value);
                return ReadSingle<FacturacionRecurrente>(command);
            }
        }

        public List<FacturacionRecurrente> GetFacturacionRecurrenteWithFilterFirst(ITransactionDescriptor td, FacturacionRecurrenteFilter filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetFacturacionRecurrenteWithFilterFirst";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                List<FacturacionRecurrente> result = ReadList<FacturacionRecurrente>(command);
                if (result != null)
                    totalRows = Convert.ToInt32(command.Parameters[0].Value);
                return result;
            }
        }

        public List<FacturacionRecurrente> GetFacturacionRecurrenteWithFilterPage(ITransactionDescriptor td, FacturacionRecurrenteFilter filter, int pageSize, int pageNumber)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetFacturacionRecurrenteWithFilterPage";
                AddEntityParameters(command, filter);
                AddParameter(command, "@PageSize", DbType.Int32, pageSize);
                AddParameter(command, "@PageNumber", DbType.Int32, pageNumber);
                List<FacturacionRecurrente> result = ReadList<FacturacionRecurrente>(command);
                return result;
            }
        }

        public void UpdateEstadoFacturacionRecurrente(ITransactionDescriptor td, int id, EstadoFacturacionRecurrente estado, DateTime? fechaComprobante = null, DateTime? fechaDiferida = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateEstadoFacturacionRecurrente";
                AddParameter(command, "@Id", DbType.Int32, id);
                AddParameter(command, "@Estado", DbType.Int32, (int)estado);
                if (fechaComprobante.HasValue)
                    AddParameter(command, "@FechaComprobante", DbType.DateTime, fechaComprobante.Value);
                if (fechaDiferida.HasValue)
                    AddParameter(command, "@FechaDiferida", DbType.DateTime, fechaDiferida.Value);
                ExecuteCommand(command);
            }
        }

        public FacturacionRecurrente GetFacturacionRecurrente(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetFacturacionRecurrente";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<FacturacionRecurrente>(command);
            }
        }

        public void InsertFacturacionRecurrenteCfe(ITransactionDescriptor td, FacturacionRecurrenteCfe entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertFacturacionRecurrenteCfe";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateFacturacionRecurrenteCfe(ITransactionDescriptor td, FacturacionRecurrenteCfe entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateFacturacionRecurrenteCfe";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void UpdateEstadoFacturacionRecurrenteCfe(ITransactionDescriptor td, FacturacionRecurrenteCfe entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateEstadoFacturacionRecurrenteCfe";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public FacturacionRecurrenteCfe GetFacturacionRecurrenteCfe(ITransactionDescriptor td, string uuid, bool getXml, bool getAdenda)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetFacturacionRecurrenteCfe";
                AddParameter(command, "@Uuid", DbType.String, uuid);
                AddParameter(command, "@GetXml", DbType.Boolean, getXml);
                AddParameter(command, "@GetAdenda", DbType.Boolean, getAdenda);
                return ReadSingle<FacturacionRecurrenteCfe>(command);
            }
        }

        public List<FacturacionRecurrenteCfe> GetFacturacionRecurrenteCfeByRecurrente(ITransactionDescriptor td, int id, EstadoFacturacionRecurrenteCfe? estado, bool getXml, bool getAdenda)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetFacturacionRecurrenteCfeByRecurrente";
                AddParameter(command, "@Id", DbType.Int32, id);
                if (estado.HasValue)
                    AddParameter(command, "@Estado", DbType.Int32, (int)estado.Value);
                AddParameter(command, "@GetXml", DbType.Boolean, getXml);
                AddParameter(command, "@GetAdenda", DbType.Boolean, getAdenda);
                List<FacturacionRecurrenteCfe> result = ReadList<FacturacionRecurrenteCfe>(command);
                return result;
            }
        }

        public DataTable ExportarFacturacionRecurrenteCfeExcelByRecurrente(ITransactionDescriptor td, int id, EstadoFacturacionRecurrenteCfe? estado, out int totalRows)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ExportarFacturacionRecurrenteCfeExcelByRecurrente";
                totalRows = 0;
                AddParameterWithDirection(command, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddParameter(command, "@Id", DbType.Int32, id);
                if (estado.HasValue)
                    AddParameter(command, "@Estado", DbType.Int32, (int)estado.Value);
                return ReadDataTable(command);
            }
        }

        public List<Cliente> GetClientesByIdFacturacionRecurrentePlanificada(ITransactionDescriptor td, int idPlanificada)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetClientesByIdFacturacionRecurrentePlanificada";
                AddParameter(command, "@IdPlanificada", DbType.Int32, idPlanificada);
                List<Cliente> result = ReadList<Cliente>(command, r => ReadCliente(r, r.GetInt64(0)));
                return result;
            }
        }

        public void DeleteVariablesFacturacionRecurrente(ITransactionDescriptor td, long idCliente, int? idPlanificada = null)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteVariablesFacturacionRecurrente";
                AddParameter(command, "@IdCliente", DbType.Int64, idCliente);
                if (idPlanificada.HasValue)
                    AddParameter(command, "@IdPlanificada", DbType.Int32, idPlanificada.Value);
                ExecuteCommand(command);
            }
        }

        public void InsertVariableFacturacionRecurrente(ITransactionDescriptor td, long idCliente, PlanificacionRecurrenteVariable variable)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertVariableFacturacionRecurrente";
                AddParameter(command, "@IdCliente", DbType.Int64, idCliente);
                AddEntityParameters(command, variable, true);
                ExecuteCommand(command);
                SetEntityId(command, variable);
            }
        }

        public void CargarVariablesFacturacionRecurrente(ITransactionDescriptor td, Cliente entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "CargarVariablesFacturacionRecurrente";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public ConciliacionCfe GetConciliacionCfeAGenerar(ITransactionDescriptor td, int? idConciliacion)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetConciliacionCfeAGenerar";
                if (idConciliacion.HasValue)
                    AddParameter(command, "@IdConciliacion", DbType.Int32, idConciliacion.Value);
                return ReadSingle<ConciliacionCfe>(command);
            }
        }

        public void UpdateConciliacionCfe(ITransactionDescriptor td, ConciliacionCfe conciliacion)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateConciliacionCfe";
                AddEntityParameters(command, conciliacion);
                ExecuteCommand(command);
            }
        }

        public void InsertConciliacionCfe(ITransactionDescriptor td, ConciliacionCfe conciliacion)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertConciliacionCfe";
                AddEntityParameters(command, conciliacion, true);
                ExecuteCommand(command);
                SetEntityId(command, conciliacion);
            }
        }

        public ConciliacionCfe GetConciliacionCfe(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetConciliacionCfe";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<ConciliacionCfe>(command);
            }
        }

        public List<GrupoFacturacionRecurrente> GetGruposFacturacionRecurrenteByIdEmpresa(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetGruposFacturacionRecurrenteByIdEmpresa";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                List<GrupoFacturacionRecurrente> result = ReadList<GrupoFacturacionRecurrente>(command);
                return result;
            }
        }

        public void InsertGrupoFacturacionRecurrente(ITransactionDescriptor td, GrupoFacturacionRecurrente entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertGrupoFacturacionRecurrente";
                AddEntityParameters(command, entity, true);
                ExecuteCommand(command);
                SetEntityId(command, entity);
            }
        }

        public void UpdateGrupoFacturacionRecurrente(ITransactionDescriptor td, GrupoFacturacionRecurrente entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateGrupoFacturacionRecurrente";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public void DeleteGrupoFacturacionRecurrente(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteGrupoFacturacionRecurrente";
                AddParameter(command, "@Id", DbType.Int32, id);
                ExecuteCommand(command);
            }
        }

        public GrupoFacturacionRecurrente GetGrupoFacturacionRecurrente(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetGrupoFacturacionRecurrente";
                AddParameter(command, "@Id", DbType.Int32, id);
                return ReadSingle<GrupoFacturacionRecurrente>(command);
            }
        }

        public List<ReporteCierreDeOperacionesNumeracion> ReporteDeCierreDeOperacionesNumeracion(ITransactionDescriptor td, ReporteCierreDeOperacionesFiltro filtro)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ReporteDeCierreDeOperacionesNumeracion";
                AddEntityParameters(command, filtro);
                List<ReporteCierreDeOperacionesNumeracion> result = ReadList<ReporteCierreDeOperacionesNumeracion>(command);
                return result;
            }
        }

        public List<ReporteCierreDeOperacionesUltimoEmitido> ReporteDeCierreDeOperacionesUltimoEmitido(ITransactionDescriptor td, ReporteCierreDeOperacionesFiltro filtro)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ReporteDeCierreDeOperacionesUltimoEmitido";
                AddEntityParameters(command, filtro);
                List<ReporteCierreDeOperacionesUltimoEmitido> result = ReadList<ReporteCierreDeOperacionesUltimoEmitido>(command);
                return result;
            }
        }

        public List<ReporteCierreDeOperacionesUltimoEmitido> ReporteDeCierreDeOperacionesPrimerEmitido(ITransactionDescriptor td, ReporteCierreDeOperacionesFiltro filtro)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ReporteDeCierreDeOperacionesPrimerEmitido";
                AddEntityParameters(command, filtro);
                List<ReporteCierreDeOperacionesUltimoEmitido> result = ReadList<ReporteCierreDeOperacionesUltimoEmitido>(command);
                return result;
            }
        }

        public List<ReporteCierreDeOperacionesCantidadComprobantes> ReporteDeCierreDeOperacionesCantidadComprobantes(ITransactionDescriptor td, ReporteCierreDeOperacionesFiltro filtro)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ReporteDeCierreDeOperacionesCantidadComprobantes";
                AddEntityParameters(command, filtro);
                List<ReporteCierreDeOperacionesCantidadComprobantes> result = ReadList<ReporteCierreDeOperacionesCantidadComprobantes>(command);
                return result;
            }
        }

        public List<ReporteCierreDeOperacionesTotales> ReporteDeCierreDeOperacionesTotales(ITransactionDescriptor td, ReporteCierreDeOperacionesFiltro filtro)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ReporteDeCierreDeOperacionesTotales";
                AddEntityParameters(command, filtro);
                List<ReporteCierreDeOperacionesTotales> result = ReadList<ReporteCierreDeOperacionesTotales>(command);
                return result;
            }
        }

        public List<ReporteCierreDeOperacionesUltimoEmitido> ReporteDeCierreDeOperacionesUltimoEmitidoAnterior(ITransactionDescriptor td, ReporteCierreDeOperacionesFiltro filtro)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "ReporteDeCierreDeOperacionesUltimoEmitidoAnterior";
                AddEntityParameters(command, filtro);
                List<ReporteCierreDeOperacionesUltimoEmitido> result = ReadList<ReporteCierreDeOperacionesUltimoEmitido>(command);
                return result;
            }
        }

        public void InsertRetencionResguardo(ITransactionDescriptor td, RetencionResguardo entidad)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertRetencionResguardo";
                AddEntityParameters(command, entidad, true);
                ExecuteCommand(command);
                SetEntityId(command, entidad);
            }
        }

        public void DeleteRetencionResguardo(ITransactionDescriptor td, long idCfeEmitido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteRetencionResguardo";
                AddParameter(command, "@IdCfeEmitido", DbType.Int64, idCfeEmitido);
                ExecuteCommand(command);
            }
        }

        public List<RetencionResguardo> GetRetencionResguardos(ITransactionDescriptor td, int idEmpresa, DateTime fechaDesde, DateTime fechaHasta)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRetencionResguardos";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                AddParameter(command, "@FechaDesde", DbType.DateTime, fechaDesde);
                AddParameter(command, "@FechaHasta", DbType.DateTime, fechaHasta);
                List<RetencionResguardo> result = ReadList<RetencionResguardo>(command);
                return result;
            }
        }

        public GestionDeDeudaExportacionPlanificada GetGestionDeDeudaExportacionPlanificada(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetGestionDeDeudaExportacionPlanificada";
                AddParameter(command, "@IdEmpresa", DbType.Int32, idEmpresa);
                return ReadSingle<GestionDeDeudaExportacionPlanificada>(command);
            }
        }

        public void InsertGestionDeDeudaExportacionPlanificada(ITransactionDescriptor td, GestionDeDeudaExportacionPlanificada gestionDeDeudaExportacionPlanificada)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertGestionDeDeudaExportacionPlanificada";
                AddEntityParameters(command, gestionDeDeudaExportacionPlanificada, true);
                ExecuteCommand(command);
                SetEntityId(command, gestionDeDeudaExportacionPlanificada);
            }
        }

        public void UpdateGestionDeDeudaExportacionPlanificada(ITransactionDescriptor td, GestionDeDeudaExportacionPlanificada gestionDeDeudaExportacionPlanificada)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateGestionDeDeudaExportacionPlanificada";
                AddEntityParameters(command, gestionDeDeudaExportacionPlanificada);
                ExecuteCommand(command);
            }
        }

        public List<GestionDeDeudaExportacionPlanificada> GetAllPendientesGestionDeDeudaExportacionPlanificada(ITransactionDescriptor td)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetAllPendientesGestionDeDeudaExportacionPlanificada";
                List<GestionDeDeudaExportacionPlanificada> result = ReadList<GestionDeDeudaExportacionPlanificada>(command);
                return result;
            }
        }

        public int InsertExportacionCfe(ITransactionDescriptor td, ExportacionCfe exportacion)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertExportacionCfe";
                AddEntityParameters(command, exportacion);
                return ReadScalar<int>(command);
            }
        }

        public bool UpdateExportacionCfe(ITransactionDescriptor td, ExportacionCfe entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateExportacionCfe";
                AddEntityParameters(command, entity);
                return ReadScalar<bool>(command);
            }
        }

        public ExportacionCfe GetExportacionCfe(ITransactionDescriptor td, int idExportacion)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetExportacionCfe";
                AddParameter(command, "@IdExportacion", DbType.Int32, idExportacion);
                return ReadSingle<ExportacionCfe>(command);
            }
        }

        public void DeleteExportacionCfe(ITransactionDescriptor td, int idExportacion)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "DeleteExportacionCfe";
                AddParameter(command, "@IdExportacion", DbType.Int32, idExportacion);
                ExecuteCommand(command);
            }
        }

        public void InsertDetalleCfe(ITransactionDescriptor td, DataTable detalleCfe, bool cfeEmitido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertDetalleCfe";
                AddSqlDbParameter(command, "@DetalleCfe", SqlDbType.Structured, detalleCfe);
                AddParameter(command, "@CfeEmitido", DbType.Boolean, cfeEmitido);
                ExecuteCommand(command);
            }
        }

        public void InsertMedioPagoCfe(ITransactionDescriptor td, DataTable medioPagoCfe, bool cfeEmitido)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertMedioPagoCfe";
                AddSqlDbParameter(command, "@MedioPagoCfe", SqlDbType.Structured, medioPagoCfe);
                AddParameter(command, "@CfeEmitido", DbType.Boolean, cfeEmitido);
                ExecuteCommand(command);
            }
        }

        public void InsertDatosAuxiliarCfe(ITransactionDescriptor td, DataTable datosAuxiliarCfe)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertDatosAuxiliarCfe";
                AddSqlDbParameter(command, "@DatosAuxiliarCfe", SqlDbType.Structured, datosAuxiliarCfe);
                ExecuteCommand(command);
            }
        }

        public long GetUltimoIdCfeEmitido(ITransactionDescriptor td)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetUltimoIdCfeEmitido";
                return ReadScalar<long>(command);
            }
        }

        public long GetUltimoIdBitacoraCfeParaFirmar(ITransactionDescriptor td)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetUltimoIdBitacoraCfeParaFirmar";
                return ReadScalar<long>(command);
            }
        }

        public long GetUltimoIdCfeRecibido(ITransactionDescriptor td)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetUltimoIdCfeRecibido";
                return ReadScalar<long>(command);
            }
        }

        public long GetUltimoIdSobreRecibido(ITransactionDescriptor td)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetUltimoIdSobreRecibido";
                return ReadScalar<long>(command);
            }
        }

        public long GetUltimoIdSobreEmitido(ITransactionDescriptor td)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetUltimoIdSobreEmitido";
                return ReadScalar<long>(command);
            }
        }

        public void UpdateCfeEmitidoTransaccionPos(ITransactionDescriptor td, long idCfeEmitido, TipoPOS tipoPos)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateCfeEmitidoTransaccionPos";
                AddParameter(command, "@IdCfeEmitido", DbType.Int64, idCfeEmitido);
                AddParameter(command, "@TipoPos", DbType.Int32, (int)tipoPos);
                ExecuteCommand(command);
            }
        }

        public int InsertMetaOrdenMercadoLibre(ITransactionDescriptor td, MetaOrdenMercadoLibre entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "InsertMetaOrdenMercadoLibre";
                AddEntityParameters(command, entity);
                return ReadScalar<int>(command);
            }
        }

        public void UpdateMetaOrdenMercadoLibre(ITransactionDescriptor td, MetaOrdenMercadoLibre entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "UpdateMetaOrdenMercadoLibre";
                AddEntityParameters(command, entity);
                ExecuteCommand(command);
            }
        }

        public string GetRutInhabilitadoDgi(ITransactionDescriptor td, string rut)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand command = std.SqlConnection.CreateCommand())
            {
                command.Transaction = std.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "GetRutInhabilitadoDgi";
                AddParameter(command, "@Rut", DbType.String, rut);
                return ReadScalar<string>(command);
            }
        }
    }
}
