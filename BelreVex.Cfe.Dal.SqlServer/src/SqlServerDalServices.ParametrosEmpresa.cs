/*
 * Maps company settings, cash-register CFE state, notifier parameters and client records to and
 * from SQL Server stored procedures, as one part of the partial data-access class. Every method
 * converts the caller's transaction descriptor to a SqlTransactionDescriptor, creates a command on
 * its connection, enlists the command in that transaction and calls a procedure by name. The
 * caller therefore owns the connection, the transaction and its commit or rollback. Reads go
 * through ExecuteReader and a static Read helper that maps a row by column position, and writes go
 * through ExecuteCommand. Each insert and update pair shares one private Save method that only
 * swaps the procedure name.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    { 
        #region ClientePolicy
        /// <summary>
        /// Stores the security policy id for a company through a single stored procedure call, and
        /// returns nothing.
        /// </summary>
        public void ActualizarIdPoliticaSeguridadUsuarioEmpresa(ITransactionDescriptor td, int idEmpresa, int idPoliticaSeguridadUsuario)
        {
            SqlTransactionDescriptor tdd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = tdd.SqlConnection.CreateCommand())
            {
                // SqlClient rejects a command on a connection with a pending local transaction
                // unless that transaction is set, so this step is required in every method here.
                cmd.Transaction = tdd.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "[ActualizarIdPoliticaSeguridadUsuarioEmpresa]";
                SqlParameter paramEmpresa = AddParameter(cmd, "IdEmpresa", System.Data.DbType.Int32, idEmpresa);
                SqlParameter paramIdPolitica = AddParameter(cmd, "IdPoliticaSeguridadUsuario", System.Data.DbType.Int32, idPoliticaSeguridadUsuario);

                ExecuteCommand(cmd);
            }
        }
        #endregion //ClientePolicy

        #region CajaCFE
        /// <summary>
        /// Records the state of a cash register for one CFE type. The id and type are always sent,
        /// while each other value is sent only when the entity has it.
        /// </summary>
        public void InsertOrUpdateEstadoCajaCfeUsado(ITransactionDescriptor td, int idCaja, IssuedCfe issuedCfe)
        {
            SqlTransactionDescriptor tdd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = tdd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = tdd.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "InsertOrUpdateEstadoCajaCfeUsado";
                SqlParameter paramType = AddParameter(cmd, "Id", System.Data.DbType.Int32, idCaja);
                // The CFE type is sent as an Int32 parameter, so its value must fit that type.
                SqlParameter paramDatosExceptoCerrada = AddParameter(cmd, "IdTipoCfe", System.Data.DbType.Int32, issuedCfe.Type);

                // When a value is absent its parameter is left out entirely rather than sent as
                // NULL. What happens then is up to the procedure.
                if (issuedCfe.Serie != null)
                {
                    SqlParameter paramSerie = AddParameter(cmd, "Serie", System.Data.DbType.String, issuedCfe.Serie);
                }
                // Number is nullable, and only its Value is sent. For example, Number = 57 sends
                // UltNumero = 57, and a null Number sends no UltNumero parameter.
                if (issuedCfe.Number != null)
                {
                    SqlParameter paramUltNumero = AddParameter(cmd, "UltNumero", System.Data.DbType.Int32, issuedCfe.Number.Value);
                }
                if (issuedCfe.IssueDateTime != null)
                {
                    SqlParameter paramFechaUltComprobante = AddParameter(cmd, "FechaUltComprobante", System.Data.DbType.DateTime, issuedCfe.IssueDateTime.Value);
                }
                if (issuedCfe.AvailableCount != null)
                {
                    // The entity's AvailableCount feeds the CantidadUsados parameter.
                    SqlParameter paramCantidad = AddParameter(cmd, "CantidadUsados", System.Data.DbType.Int32, issuedCfe.AvailableCount.Value);
                }
                ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Follows the same steps as InsertOrUpdateEstadoCajaCfeUsado, but the serie, number and
        /// date go under the Recibo parameter names.
        /// </summary>
        public void InsertOrUpdateEstadoCajaCfeRecibido(ITransactionDescriptor td, int idCaja, IssuedCfe issuedCfe)
        {
            SqlTransactionDescriptor tdd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = tdd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = tdd.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "InsertOrUpdateEstadoCajaCfeUsado";
                SqlParameter paramType = AddParameter(cmd, "Id", System.Data.DbType.Int32, idCaja);
                SqlParameter paramDatosExceptoCerrada = AddParameter(cmd, "IdTipoCfe", System.Data.DbType.Int32, issuedCfe.Type);

                // Each optional value is added only when present, as in the method above, so
                // absent values never reach the procedure.
                if (issuedCfe.Serie != null)
                {
                    SqlParameter paramSerie = AddParameter(cmd, "SerieRecibo", System.Data.DbType.String, issuedCfe.Serie);
                }
                if (issuedCfe.Number != null)
                {
                    SqlParameter paramUltNumero = AddParameter(cmd, "UltNumeroRecibo", System.Data.DbType.Int32, issuedCfe.Number.Value);
                }
                if (issuedCfe.IssueDateTime != null)
                {
                    SqlParameter paramFechaUltComprobante = AddParameter(cmd, "FechaUltRecibo", System.Data.DbType.DateTime, issuedCfe.IssueDateTime.Value);
                }
                if (issuedCfe.AvailableCount != null)
                {
                    SqlParameter paramCantidad = AddParameter(cmd, "CantidadUsados", System.Data.DbType.Int32, issuedCfe.AvailableCount.Value);
                }
                int filasAfectadas = ExecuteCommand(cmd);
            }
        }

        #endregion //CajaCFE

        #region CasoEspecialNvDeEmpresa


        /// <summary>
        /// Builds the entity from values the caller already knows, and takes only Valor from the
        /// row. Column 0 must be a non-null string, because GetString throws on DBNull.
        /// </summary>
        private static ParametroNvDeEmpresa ReadParametroNvDeEmpresa(System.Data.IDataRecord re, int idEmpresa, string nombre)

        {
            ParametroNvDeEmpresa item = new ParametroNvDeEmpresa();
            item.IdEmpresa = idEmpresa;
            item.Nombre = nombre;
            item.Valor = re.GetString(0);

            return item;
        }

        /// <summary>
        /// Returns the named parameter for a company, or null when the procedure yields no row.
        /// </summary>
        public ParametroNvDeEmpresa GetParametroNvDeEmpresa(ITransactionDescriptor td, int idEmpresa, string nombre)
        {
            SqlTransactionDescriptor sqlTD = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTD.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTD.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "CasoEspecialNvDeEmpresaGet";

                SqlParameter paramId = AddParameter(cmd, "IdEmpresa", System.Data.DbType.Int32, idEmpresa);
                SqlParameter paramNombre = AddParameter(cmd, "Nombre", System.Data.DbType.String, nombre);

                // SingleRow lets the provider stop after the first row, because only one value is
                // expected per company and name.
                using (SqlDataReader re = ExecuteReader(cmd, System.Data.CommandBehavior.SingleRow))
                {
                    ParametroNvDeEmpresa retValue = null;
                    // The null check on the reader lets a null result from ExecuteReader count as
                    // not found, instead of raising an exception.
                    if (re != null && re.Read())
                        retValue = ReadParametroNvDeEmpresa(re, idEmpresa, nombre);

                    return retValue;
                }
            }
        }

        /// <summary>
        /// Writes all three entity fields. The isInsert flag chooses the Insert or Update
        /// procedure, and both procedures receive the same parameters.
        /// </summary>
        private void SaveParametroNvDeEmpresa(ITransactionDescriptor td, ParametroNvDeEmpresa entity, bool isInsert)
        {
            SqlTransactionDescriptor sqlTD = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTD.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTD.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = (isInsert) ? "CasoEspecialNvDeEmpresaInsert" : "CasoEspecialNvDeEmpresaUpdate";


                SqlParameter paramIdProducto = AddParameter(cmd, "IdEmpresa", System.Data.DbType.Int32, entity.IdEmpresa);
                SqlParameter paramIdNombre = AddParameter(cmd, "Nombre", System.Data.DbType.String, entity.Nombre);
                SqlParameter paramIdValor = AddParameter(cmd, "Valor", System.Data.DbType.String, entity.Valor);

                int filasAfectadas = ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Called on the caller's transaction, so the new row becomes permanent only when that
        /// transaction commits.
        /// </summary>
        public void InsertParametroNvDeEmpresa(ITransactionDescriptor td, ParametroNvDeEmpresa entity)
        {
            SaveParametroNvDeEmpresa(td, entity, true);
        }

        public void UpdateParametroNvDeEmpresa(ITransactionDescriptor td, ParametroNvDeEmpresa entity)
        {
            SaveParametroNvDeEmpresa(td, entity, false);
        }
        #endregion // CasoEspecialNvDeEmpresa

        #region ParamNotificador

        /// <summary>
        /// Expects Valor in column 0 and Encriptado in column 2. Nombre is passed in by the caller,
        /// who may read it from column 1 as GetAllParametroNotificador does.
        /// </summary>
        private static ParametroNotificador ReadParametroNotificador(System.Data.IDataRecord re, int idEmpresa, TipoNotificador tipoNotificador, string nombre)

        {
            ParametroNotificador item = new ParametroNotificador();
            item.IdEmpresa = idEmpresa;
            item.TipoNotificador = tipoNotificador;
            item.Nombre = nombre;
            item.Valor = re.GetString(0);
            // Encriptado is read with GetBoolean, so a DBNull in column 2 throws instead of
            // mapping to false.
            item.Encriptado = re.GetBoolean(2);

            return item;
        }

        /// <summary>
        /// Looks up a single notifier parameter by company, notifier type and name, and returns
        /// null when no row matches.
        /// </summary>
        public ParametroNotificador GetParametroNotificador(ITransactionDescriptor td, int idEmpresa, TipoNotificador tipoNotificador, string nombre)
        {
            SqlTransactionDescriptor sqlTD = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTD.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTD.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "ParametroNotificadorGet";

                SqlParameter paramId = AddParameter(cmd, "IdEmpresa", System.Data.DbType.Int32, idEmpresa);
                // The notifier type enum is sent as an Int32 parameter.
                SqlParameter paramIdTipo = AddParameter(cmd, "TipoNotificador", System.Data.DbType.Int32, tipoNotificador);
                SqlParameter paramNombre = AddParameter(cmd, "Nombre", System.Data.DbType.String, nombre);

                using (SqlDataReader re = ExecuteReader(cmd, System.Data.CommandBehavior.SingleRow))
                {
                    ParametroNotificador retValue = null;
                    if (re != null && re.Read())
                        retValue = ReadParametroNotificador(re, idEmpresa, tipoNotificador, nombre);

                    return retValue;
                }
            }
        }
        /// <summary>
        /// Calls the same procedure as GetParametroNotificador but omits Nombre, so each row it
        /// returns becomes one entry.
        /// </summary>
        public List<ParametroNotificador> GetAllParametroNotificador(ITransactionDescriptor td, int idEmpresa, TipoNotificador tipoNotificador)
        {
            SqlTransactionDescriptor sqlTD = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTD.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTD.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "ParametroNotificadorGet";

                SqlParameter paramId = AddParameter(cmd, "IdEmpresa", System.Data.DbType.Int32, idEmpresa);
                SqlParameter paramIdTipo = AddParameter(cmd, "TipoNotificador", System.Data.DbType.Int32, tipoNotificador);

                // Default behavior is used because several rows may come back, unlike the
                // SingleRow lookups.
                using (SqlDataReader re = ExecuteReader(cmd, System.Data.CommandBehavior.Default))
                {
                    // The list is created only when the first row arrives, so a call that finds
                    // nothing returns null rather than an empty list. Callers must check for null
                    // before iterating.
                    List<ParametroNotificador> retValue = null;
                    while (re != null && re.Read())
                    {
                        if (retValue == null)
                            retValue = new List<ParametroNotificador>();
                        // The name of each row comes from column 1, while the company and type
                        // repeat the arguments. For example, three rows give three entries that
                        // share idEmpresa and tipoNotificador.
                        retValue.Add(ReadParametroNotificador(re, idEmpresa, tipoNotificador, re.GetString(1)));
                    }

                    return retValue;
                }
            }
        }

        /// <summary>
        /// Writes every field, including the Encriptado flag. The procedure name is chosen by
        /// isInsert, and the parameter list is the same for both.
        /// </summary>
        private void SaveParametroNotificador(ITransactionDescriptor td, ParametroNotificador entity, bool isInsert)
        {
            SqlTransactionDescriptor sqlTD = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTD.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTD.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = (isInsert) ? "ParametroNotificadorInsert" : "ParametroNotificadorUpdate";


                SqlParameter paramIdEmpresa = AddParameter(cmd, "IdEmpresa", System.Data.DbType.Int32, entity.IdEmpresa);
                SqlParameter paramIdTipo = AddParameter(cmd, "TipoNotificador", System.Data.DbType.Int32, entity.TipoNotificador);
                SqlParameter paramNombre = AddParameter(cmd, "Nombre", System.Data.DbType.String, entity.Nombre);
                SqlParameter paramValor = AddParameter(cmd, "Valor", System.Data.DbType.String, entity.Valor);
                // Valor is sent exactly as it is held in the entity. This method does not encrypt
                // or decrypt anything based on the flag.
                SqlParameter paramEncriptado = AddParameter(cmd, "Encriptado", System.Data.DbType.Boolean, entity.Encriptado);

                int filasAfectadas = ExecuteCommand(cmd);
            }
        }

        public void InsertParametroNotificador(ITransactionDescriptor td, ParametroNotificador entity)
        {
            SaveParametroNotificador(td, entity, true);
        }

        public void UpdateParametroNotificador(ITransactionDescriptor td, ParametroNotificador entity)
        {
            SaveParametroNotificador(td, entity, false);
        }

        /// <summary>
        /// Deletes notifier parameters for a company and type, and narrows the delete to one name
        /// only when a name is given.
        /// </summary>
        public void DeleteParametroNotificador(ITransactionDescriptor td, int idEmpresa, TipoNotificador tipoNotificador, string nombre)
        {
            SqlTransactionDescriptor sqlTD = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTD.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTD.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "ParametroNotificadorDelete";

                SqlParameter paramId = AddParameter(cmd, "IdEmpresa", System.Data.DbType.Int32, idEmpresa);
                SqlParameter paramIdTipo = AddParameter(cmd, "TipoNotificador", System.Data.DbType.Int32, tipoNotificador);


                // A null or empty name leaves out the Nombre parameter, so the procedure receives
                // only the company and type. How wide the delete then is depends on the procedure.
                if (!string.IsNullOrEmpty(nombre))
                {
                    SqlParameter paramNombre = AddParameter(cmd, "Nombre", System.Data.DbType.String, nombre);
                }

                int filasAfectadas = ExecuteCommand(cmd);
            }
        }
        #endregion       
     

        #region Cliente
        /// <summary>
        /// Maps a ClienteGet row by fixed column positions from 1 to 34, so any change to the
        /// procedure's column order must be matched here.
        /// </summary>
        private static Cliente ReadCliente(System.Data.IDataRecord re, long id)
        {
            // Columns 1, 2, 3, 5, 6, 29 and 30 are read without a DBNull check, so a null in any
            // of them throws while the row is being mapped.
            Cliente retValue = new Cliente()
            {
                Id = id,
                IdEmpresa = re.GetInt32(1),
                TipoDocumento = re.GetInt32(2),
                CodigoPais = re.GetString(3),
                NroDocumento = re.GetString(5),
                RazonSocial = re.GetString(6),
                EnviarPfe = re.GetBoolean(29),
                EnviarSistarbanc = re.GetBoolean(30),
            };


            // Each optional column is copied only when it is not DBNull, so a missing value keeps
            // the property default set by the Cliente constructor.
            if (!re.IsDBNull(4)) retValue.NombrePais = re.GetString(4);
            if (!re.IsDBNull(7)) retValue.NombreComercial = re.GetString(7);
            if (!re.IsDBNull(8)) retValue.Direccion = re.GetString(8);
            if (!re.IsDBNull(9)) retValue.Ciudad = re.GetString(9);
            if (!re.IsDBNull(10)) retValue.DepProvEstado = re.GetString(10);
            if (!re.IsDBNull(11)) retValue.CodigoPostal = re.GetString(11);
            if (!re.IsDBNull(12)) retValue.InfoAdicional = re.GetString(12);
            if (!re.IsDBNull(13)) retValue.Telefono1 = re.GetString(13);
            if (!re.IsDBNull(14)) retValue.Telefono2 = re.GetString(14);
            if (!re.IsDBNull(15)) retValue.EmailEnvioRepImpresa = re.GetString(15);
            if (!re.IsDBNull(16)) retValue.LugarDestinoEntrega = re.GetString(16);
            if (!re.IsDBNull(17)) retValue.NoImprimirRepImpresa = re.GetBoolean(17);
            // The stored integer is cast straight to TipoCliente, and a value with no matching
            // member is still accepted by the cast.
            if (!re.IsDBNull(18)) retValue.Tipo = (TipoCliente)re.GetInt32(18);
            if (!re.IsDBNull(19)) retValue.IdListaPrecios = re.GetInt32(19);
            if (!re.IsDBNull(20)) retValue.PorcentajeAjustePrecios = re.GetDecimal(20);
            if (!re.IsDBNull(21)) retValue.IndicadorFacturacionHabitual = re.GetInt32(21);
            if (!re.IsDBNull(22)) retValue.CondicionDeVenta = re.GetInt32(22);
            if (!re.IsDBNull(23)) retValue.TipoMonedaHabitual = re.GetString(23);
            if (!re.IsDBNull(24)) retValue.LlevaCuentaCorriente = re.GetBoolean(24);
            if (!re.IsDBNull(25)) retValue.PersonaContacto = re.GetString(25);
            if (!re.IsDBNull(26)) retValue.AsignadoA = re.GetString(26);
            if (!re.IsDBNull(27)) retValue.IdPlantillaCorreo = re.GetInt32(27);
            if (!re.IsDBNull(28)) retValue.FormatoRepImpresa = re.GetString(28);
            if (!re.IsDBNull(31)) retValue.CodigoContable = re.GetString(31);
            if (!re.IsDBNull(32)) retValue.CodigoGasto = re.GetString(32);
            if (!re.IsDBNull(33)) retValue.CodigoProveedor = re.GetString(33);
            if (!re.IsDBNull(34)) retValue.LlevaCuentaCorrienteProveedor = re.GetBoolean(34);

            return retValue;
        }

        /// <summary>
        /// Reads one client by id, and with cargarDatosAdicionales it also loads related data on
        /// the same transaction. It returns null when no row is found.
        /// </summary>
        public Cliente GetCliente(ITransactionDescriptor td, long id, bool cargarDatosAdicionales = false)
        {
            Cliente retValue;
            SqlTransactionDescriptor sqlTD = ToSqlTransactionDescriptor(td);
            
            using (SqlCommand cmd = sqlTD.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTD.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "[ClienteGet]";
                AddParameter(cmd, "Id", System.Data.DbType.Int64, id);

                // The reader is closed when this block ends, before any further loads run, so the
                // later calls can use the same connection.
                using (SqlDataReader re = ExecuteReader(cmd, System.Data.CommandBehavior.SingleRow))
                {
                    retValue = null;
                    if (re != null && re.Read())
                    {
                        // The id comes from column 0 as an Int64, which matches the Int64
                        // parameter sent above.
                        retValue = ReadCliente(re, re.GetInt64(0));
                    }
                }
            }

            if (retValue != null && cargarDatosAdicionales)
            {
                // The nullable flag must be set and true. For example, null or false skips the
                // current-account and credit-limit loads, and only true runs both of them in that
                // order.
                if (retValue.LlevaCuentaCorriente.HasValue && retValue.LlevaCuentaCorriente.Value)
                {
                    CargarDatosCuentaCorrienteCliente(td, retValue);
                    CargarLimitesCreditoCliente(td, retValue);
                }
                // Supplier current-account data is loaded on its own flag, independent of the
                // customer flag above.
                if (retValue.LlevaCuentaCorrienteProveedor.HasValue && retValue.LlevaCuentaCorrienteProveedor.Value)
                {
                    CargarDatosCuentaCorrienteProveedor(td, retValue);
                }
            }

            if (retValue != null && cargarDatosAdicionales)
            {
                // Additional addresses are loaded by client id whenever extra data is requested,
                // whatever the current-account flags hold.
                retValue.DireccionesAdicionales = ObtenerDireccionesAdicionalesCliente(td, retValue.Id);
            }

            if (retValue != null && cargarDatosAdicionales)
            {
                retValue.LeyendasObligatorias = ObtenerLeyendasObligatoriasCliente(td, retValue.Id);
            }

            // Recurring billing variables are loaded only when extra data is requested and the
            // client type is not TipoCliente.Exterior.
            if (retValue != null && ((retValue.Tipo != TipoCliente.Exterior) && cargarDatosAdicionales))
                CargarVariablesFacturacionRecurrente(td, retValue);

            // Without cargarDatosAdicionales, the result holds only what ReadCliente mapped from
            // the row.
            return retValue;
        }
        #endregion // Cliente
    }
}
