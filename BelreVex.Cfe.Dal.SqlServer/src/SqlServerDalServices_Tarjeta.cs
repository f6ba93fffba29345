/*
 * Reads and updates card-payment records (acquirers, issuer products and card transactions)
 * through SQL Server stored procedures. Every command runs on the connection and transaction taken
 * from the caller's descriptor by ToSqlTransactionDescriptor. Single-row lookups map the first row
 * returned, or return null when there is none. The date-and-ticket search maps every row into a
 * list, then passes it to PopulateTransactionNames to fill display names and terminal codes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices
    {



        //ADQUIRENTE
        public AdquirenteTarjeta GetAdquirenteTarjetaPorIdAdquirente(ITransactionDescriptor td, string idAdquirente)
        {
            var sqlTransaction = ToSqlTransactionDescriptor(td);
            using (var sqlCommand = sqlTransaction.SqlConnection.CreateCommand())
            {
                // SqlClient requires a command on a connection with a pending transaction to carry
                // that same transaction, otherwise executing it throws InvalidOperationException.
                sqlCommand.Transaction = sqlTransaction.SqlTransaction;
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.CommandText = "spAdquirenteTarjetaGetPorIdAdquirente";
                var pId = AddParameter(sqlCommand, DbColumns.IdAdquirente, DbType.String, idAdquirente);
                // SingleRow tells the provider only the first row is wanted, and disposing the
                // reader closes it before the command is disposed.
                using (var sqlDataReader = this.ExecuteReader(sqlCommand, CommandBehavior.SingleRow))
                {
                    // Both a null reader and an empty result fall through to the null return
                    // below.
                    if (null != sqlDataReader && sqlDataReader.Read())
                        return MapAdquirenteTarjeta(sqlDataReader, idAdquirente);
                }
            }
            // Null means no acquirer row was found for idAdquirente.
            return null;
        }



        //PRODUCTO
        public ProductoTarjeta GetProductoTarjetaPorCodigoEmisor(ITransactionDescriptor td, string codigoEmisor)
        {
            var sqlTransaction = ToSqlTransactionDescriptor(td);
            using (var sqlCommand = sqlTransaction.SqlConnection.CreateCommand())
            {
                sqlCommand.Transaction = sqlTransaction.SqlTransaction;
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.CommandText = "spProductoTarjetaGetPorCodigoEmisor";
                var pId = AddParameter(sqlCommand, DbColumns.CodigoEmisor, DbType.String, codigoEmisor);
                using (var sqlDataReader = this.ExecuteReader(sqlCommand, CommandBehavior.SingleRow))
                {
                    // Same pattern as the acquirer lookup: the first row is mapped with the issuer
                    // code that was searched for, otherwise null is returned.
                    if (null != sqlDataReader && sqlDataReader.Read())
                        return MapProductoTarjeta(sqlDataReader, codigoEmisor);
                }
            }
            return null;
        }



        //TRANSACCION TARJETA
        public void UpdateFechaHoraCierreLoteTransaccionTarjeta(ITransactionDescriptor td, TransaccionTarjeta entidad)
        {
            var sqlTransaction = ToSqlTransactionDescriptor(td);

            using (var sqlCommand = sqlTransaction.SqlConnection.CreateCommand())
            {
                sqlCommand.Transaction = sqlTransaction.SqlTransaction;
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.CommandText = "spTransaccionTarjetaUpdateFechaCierreLote";


                // Id selects the transaction row whose batch-close time is written.
                AddParameter(sqlCommand, DbColumns.Id, DbType.Int32, entidad.Id);

                // Si FechaHoraCierreLote es null, no se agrega el parametro.
                if (entidad.FechaHoraCierreLote.HasValue)
                {
                    AddParameter(sqlCommand, DbColumns.FechaHoraCierreLote, DbType.DateTime, entidad.FechaHoraCierreLote);
                }

                // The command runs inside the caller's transaction, so the change persists only if
                // that transaction is committed.
                int i = ExecuteCommand(sqlCommand);

            }


        }
        public TransaccionTarjeta GetTransaccionTarjetaPorIdTransaccion(ITransactionDescriptor td, int idCaja, string idTransaccion)
        {
            var sqlTransaction = ToSqlTransactionDescriptor(td);

            using (var sqlCommand = sqlTransaction.SqlConnection.CreateCommand())
            {
                sqlCommand.Transaction = sqlTransaction.SqlTransaction;
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.CommandText = "spTransaccionTarjetaGetPorIdTransaccion";

                // The procedure receives both the register id and the transaction id, so the same
                // idTransaccion can match different rows under different registers.
                AddParameter(sqlCommand, DbColumns.IdCaja, DbType.Int32, idCaja);

                AddParameter(sqlCommand, DbColumns.IdTransaccion, DbType.String, idTransaccion);

                using (var sqlDataReader = this.ExecuteReader(sqlCommand, CommandBehavior.SingleRow))
                {
                    // The entity id is read from column 0 as an Int32, so the procedure's first
                    // column must be a non-null integer or GetInt32 throws.
                    if (null != sqlDataReader && sqlDataReader.Read())
                        return MapTransaccionTarjeta(sqlDataReader, sqlDataReader.GetInt32(0));
                }
            }
            return null;
        }
        public List<TransaccionTarjeta> GetTransaccionTarjetaPorFechaYTicket(ITransactionDescriptor td, TransaccionTarjetaFiltroPorFechaYTicket filtro)
        {
            var sqlTransaction = ToSqlTransactionDescriptor(td);

            using (var sqlCommand = sqlTransaction.SqlConnection.CreateCommand())
            {
                sqlCommand.Transaction = sqlTransaction.SqlTransaction;
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.CommandText = "spTransaccionesTarjetasPorFechaYTicket";
                AddParameter(sqlCommand, DbColumns.IdEmpresa, DbType.Int32, filtro.IdEmpresa);
                // Parameter names are built by appending "Desde" and "Hasta" to the date column
                // name, and the procedure must declare them under those names.
                AddParameter(sqlCommand, DbColumns.Fecha + "Desde", DbType.DateTime, new DateTime(filtro.FechaDesde.Year, filtro.FechaDesde.Month, filtro.FechaDesde.Day));
                // Both bounds are cut to midnight and the upper one moves one day ahead, so the
                // whole last day is covered: day D at 14:30 becomes D 00:00 and day E at 09:00
                // becomes E+1 00:00.
                AddParameter(sqlCommand, DbColumns.Fecha + "Hasta", DbType.DateTime, new DateTime(filtro.FechaHasta.Year, filtro.FechaHasta.Month, filtro.FechaHasta.Day).AddDays(1));
                AddParameter(sqlCommand, DbColumns.NumeroTerminal, DbType.String, filtro.NumeroTerminal);
                AddParameter(sqlCommand, DbColumns.CodigoComercio, DbType.String, filtro.CodigoComercio);
                AddParameter(sqlCommand, DbColumns.Ticket, DbType.Int32, filtro.Ticket);
                AddParameter(sqlCommand, DbColumns.IdAdquirente, DbType.String, filtro.IdAdquirente);
                AddParameter(sqlCommand, DbColumns.CodigoEmisor, DbType.String, filtro.CodigoEmisor);
                using (var sqlDataReader = this.ExecuteReader(sqlCommand, CommandBehavior.Default))
                {
                    // The list is created only when the first row arrives, so a search with no
                    // matches returns null rather than an empty list.
                    List<TransaccionTarjeta> entidades = null;
                    while (null != sqlDataReader && sqlDataReader.Read())
                    {
                        if (null == entidades)
                            entidades = new List<TransaccionTarjeta>();
                        entidades.Add(MapTransaccionTarjeta(sqlDataReader, sqlDataReader.GetInt32(0)));
                    }

                    // The reader is still open here, but the lookups below do not use this
                    // command.
                    PopulateTransactionNames(entidades);
                    return entidades;
                }
            }
        }

        /// <summary>
        /// Fills NombreAdquirente, NombreCodigoEmisor, CodigoCaja and NombreEmpresa on each
        /// transaction from the static Get lookups. A null list is ignored. Fields whose lookup
        /// returns null are left unchanged.
        /// </summary>
        private void PopulateTransactionNames(List<TransaccionTarjeta> entidades)
        {
            if (entidades == null)
            { return; }

            // These caches live for a single call, so each id already found is looked up only once
            // per list. A lookup that returned null is not cached and is repeated for every later
            // transaction with that id.
            Dictionary<string, AdquirenteTarjeta> diccionarioAdquirentes = new Dictionary<string, AdquirenteTarjeta>();
            Dictionary<string, ProductoTarjeta> diccionarioProductos = new Dictionary<string, ProductoTarjeta>();
            Dictionary<int, Caja> diccionarioCajas = new Dictionary<int, Caja>();
            Dictionary<int, Empresa> diccionarioEmpresas = new Dictionary<int, Empresa>();

            foreach ( TransaccionTarjeta entidad in entidades)
            {
                // IdAdquirente and CodigoEmisor must be non-null, because Dictionary.ContainsKey
                // throws ArgumentNullException on a null key.
                if (diccionarioAdquirentes.ContainsKey(entidad.IdAdquirente))
                {
                    entidad.NombreAdquirente = diccionarioAdquirentes[entidad.IdAdquirente].Nombre;
                }
                else
                {
                    AdquirenteTarjeta adquirente = AdquirenteTarjeta.Get(entidad.IdAdquirente);
                    if (adquirente != null)
                    {
                        entidad.NombreAdquirente = adquirente.Nombre;
                        // The cache key comes from the returned object rather than from entidad,
                        // so later hits depend on the two ids being equal.
                        diccionarioAdquirentes.Add(adquirente.IdAdquirente, adquirente);
                    }
                }

                if (diccionarioProductos.ContainsKey(entidad.CodigoEmisor))
                {
                    entidad.NombreCodigoEmisor = diccionarioProductos[entidad.CodigoEmisor].Nombre;
                }
                else
                {
                    ProductoTarjeta producto = ProductoTarjeta.Get(entidad.CodigoEmisor);
                    if (producto != null)
                    {
                        entidad.NombreCodigoEmisor = producto.Nombre;
                        diccionarioProductos.Add(producto.CodigoEmisor, producto);
                    }
                }


                // Caja and Empresa are cached by their integer ids, with the same hit-or-lookup
                // pattern as the string-keyed caches above.
                if (diccionarioCajas.ContainsKey(entidad.IdCaja))
                {
                    // CodigoCaja holds the register's terminal code, not its numeric id.
                    entidad.CodigoCaja = diccionarioCajas[entidad.IdCaja].CodigoTerminal;
                }
                else
                {
                    Caja caja = Caja.Get(entidad.IdCaja);
                    if (caja != null)
                    {
                        entidad.CodigoCaja = caja.CodigoTerminal;
                        diccionarioCajas.Add(caja.Id, caja);
                    }
                }

                if (diccionarioEmpresas.ContainsKey(entidad.IdEmpresa))
                {
                    // The company's trade name (NombreFantasia) is shown rather than any other
                    // company name field.
                    entidad.NombreEmpresa = diccionarioEmpresas[entidad.IdEmpresa].NombreFantasia;
                }
                else
                {
                    Empresa e = Empresa.Get(entidad.IdEmpresa); 
                    if (e != null)
                    {
                        entidad.NombreEmpresa = e.NombreFantasia;
                        diccionarioEmpresas.Add(e.Id, e);
                    }
                }
            }
        }
    }
}
