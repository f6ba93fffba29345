/*
 * Runs the user-account stored procedures on SQL Server. Each method takes the connection and
 * transaction from the caller's transaction descriptor, binds named parameters through
 * AddParameter, and runs the procedure through ExecuteCommand or ExecuteReader. UpdateUsuario
 * first derives the user type from the permission set, then replaces the user's permission rows
 * (delete, then insert), and only then runs its own update, all in the caller's transaction.
 * GetUsuariosWithFilterFirst turns the installations and companies visible to the logged-in user
 * into bracketed lists, and reads one page of users plus a total-count output parameter. Nothing
 * here commits or rolls back, so the caller owns the transaction.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        #region Usuarios

        /// <summary>
        /// Runs the delete-permissions procedure for one login inside the caller's transaction.
        /// UpdateUsuario calls it right before InsertPermisosPorUsuario, so the old rows are gone
        /// before the new ones are written.
        /// </summary>
        public void DeletePermisosPorUsuario(ITransactionDescriptor td, string login)
        {
            // Conectividad con bd
            SqlTransactionDescriptor tdSql = ToSqlTransactionDescriptor(td);

            // The command is created outside the try, and the finally disposes it even when
            // ExecuteCommand throws.
            SqlCommand cmd = tdSql.SqlConnection.CreateCommand();
            try
            {
                // Agregamos la transaccion al comando
                cmd.Transaction = tdSql.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = DeletePermisosPorUsuarioSpName;

                // ¡Mucho ojo con el nombre de los parámetros!
                // Login
                SqlParameter pLogin = AddParameter(cmd, FieldNames.Login, DbType.String, login);

                // The affected-row count is not checked, so a login with no permission rows is not
                // treated as an error.
                int totalRowsAffected = ExecuteCommand(cmd);
            }
            finally
            {
                cmd?.Dispose();
            }
        }

        /// <summary>
        /// Changes the passed Usuario before saving it: Tipo may be promoted from its permissions,
        /// and Permisos may be replaced by the canonical set of the type. The type must be derived
        /// before Permisos is overwritten, or the caller's permissions would be lost before they
        /// are examined.
        /// </summary>
        public void UpdateUsuario(ITransactionDescriptor td, Usuario usuario)
        {
            // Promotes a SinPermisos user to the type whose canonical permission set exactly
            // matches the user's Permisos.
            ActualizarTipoUsuarioSegunPermisos(usuario);

            // For every typed user, the permissions stored are the type's canonical set, whatever
            // the caller put in Permisos. For example, a user of type X with Permisos [A] is saved
            // with ObtenerPermisosSegunTipo(X).
            if (usuario.Tipo != TipoUsuario.SinPermisos) usuario.Permisos = ObtenerPermisosSegunTipo(usuario.Tipo);

            // Conectividad con bd
            SqlTransactionDescriptor tdSql = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = tdSql.SqlConnection.CreateCommand())
            {
                // Agregamos la transaccion al comando
                cmd.Transaction = tdSql.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = UpdateUsuarioSpName;

                // ¡Mucho ojo con el nombre de los parámetros!
                // Login funcionario
                SqlParameter pLogin = AddParameter(cmd, FieldNames.Login,
                    DbType.String, usuario.Login);

                // Primer nombre
                SqlParameter pNombres = AddParameter(cmd, FieldNames.Nombres,
                    DbType.String, usuario.Nombres);

                // Primer apellido
                SqlParameter pApellidos = AddParameter(cmd, FieldNames.Apellidos,
                    DbType.String, usuario.Apellidos);

                //Email
                SqlParameter pEmail = AddParameter(cmd, FieldNames.Email,
                    DbType.String, usuario.Email);

                //Tipo
                SqlParameter pTipo = AddParameter(cmd, FieldNames.Tipo,
                    DbType.Int32, usuario.Tipo);

                // Bloqueado
                SqlParameter pBloqueado = AddParameter(cmd, FieldNames.Bloqueado,
                    DbType.Boolean, usuario.Bloqueado);

                // A nullable with no value adds no parameter at all. SQL Server then uses the
                // procedure's declared default for it, or raises an error if that parameter has no
                // default.
                if (usuario.FechaUltimoIngreso.HasValue)
                {
                    SqlParameter pFechaUltimoIngreso = AddParameter(cmd, FieldNames.FechaUltimoIngreso,
                        DbType.DateTime, usuario.FechaUltimoIngreso);
                }

                // Requiere cambio de clave
                if (usuario.RequiereCambioClave.HasValue)
                {
                    // This flag is bound as Int32 from the nullable's value here.
                    // UpdateUsuarioPasswordHash binds the same field name as Boolean.
                    SqlParameter pRequiereCambioClave = AddParameter(cmd, FieldNames.RequiereCambioClave,
                        DbType.Int32, usuario.RequiereCambioClave.Value);
                }

                // Rut Empresa
                if (usuario.RutEmpresa != null && usuario.RutEmpresa != string.Empty)
                    AddParameter(cmd, FieldNames.RutEmpresa, DbType.String, usuario.RutEmpresa);

                // Recibe Boletines
                SqlParameter pRecibeBoletines = AddParameter(cmd, FieldNames.RecibirBoletines,
                    DbType.Boolean, usuario.RecibirBoletines);

                //Puede loguear con Email
                SqlParameter pPuedeLoguearseConMail = AddParameter(cmd, FieldNames.PuedeLoguearseConMail,
                    DbType.Boolean, usuario.PuedeLoguearseConMail);

                SqlParameter pCuentaValidada = AddParameter(cmd, FieldNames.CuentaValidada,
                    DbType.Boolean, usuario.CuentaValidada);

                SqlParameter pAccesoAppMovil = AddParameter(cmd, FieldNames.AccesoAppMovil,
                    DbType.Boolean, usuario.AccesoAppMovil);

                SqlParameter pCreaAdminSistema = AddParameter(cmd, FieldNames.CreaAdminSistema,
                    DbType.Boolean, usuario.CreaAdminSistema);

                // Fecha ultima generacion de clave
                if (usuario.FechaGeneracionClave.HasValue)
                {
                    SqlParameter pFechaGeneracionClave = AddParameter(cmd, FieldNames.FechaGeneracionClave,
                        DbType.DateTime, usuario.FechaGeneracionClave);
                }

                // Fecha verificacion datos
                if (usuario.FechaVerificacionDatos.HasValue)
                {
                    SqlParameter pFechaVerificacionDatos = AddParameter(cmd, FieldNames.FechaVerificacionDatos,
                        DbType.DateTime, usuario.FechaVerificacionDatos.Value);
                }

                // Fecha ultimo desbloqueo
                if (usuario.FechaUltimoDesbloqueo.HasValue)
                {
                    SqlParameter pFechaUltimoDesbloqueo = AddParameter(cmd, FieldNames.FechaUltimoDesbloqueo,
                        DbType.DateTime, usuario.FechaUltimoDesbloqueo.Value);
                }

                // The permission rows are rewritten before the user update command runs, in the
                // same transaction. If either call throws, the update at the end is never
                // executed.
                if (usuario.Permisos != null)
                {
                    DeletePermisosPorUsuario(td, usuario.Login);
                    InsertPermisosPorUsuario (td, usuario.Login, usuario.Permisos);
                }


                // Executes the user update itself. The row count is not used, so a login that
                // matches no row does not raise an error here.
                int totalRowsAffected = ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Returns SinPermisos for a null or empty array. Otherwise it returns the first type whose
        /// canonical permissions equal the given ones as a set and also have the same length.
        /// Example: [A,B] matches a canonical [B,A] (lengths 2 and 2, both Excepts empty). [A,A]
        /// does not match [A,B] (the Except leaves B). [A,A,B] does match [A,B,B], because
        /// duplicates only count toward the length.
        /// </summary>
        public TipoUsuario ObtenerTipoSegunPermisos(Features[] permisos)
        {
            if (permisos == null || permisos.Length == 0)
                return TipoUsuario.SinPermisos;

            // Enum.GetValues returns the values in ascending order of their underlying value. If
            // two types share the same permission set, the lower-valued type wins.
            foreach (TipoUsuario tipoUsuarioRecorrido in Enum.GetValues(typeof(TipoUsuario)))
            {
                if (tipoUsuarioRecorrido == TipoUsuario.SinPermisos)
                    continue;

                Features [] permisosDelTipoRecorrido= ObtenerPermisosSegunTipo(tipoUsuarioRecorrido);

                if (permisosDelTipoRecorrido.Length == permisos.Length && 
                    !permisosDelTipoRecorrido.Except(permisos).Any() && 
                    !permisos.Except(permisosDelTipoRecorrido).Any())

                    return tipoUsuarioRecorrido;
            }

            return TipoUsuario.SinPermisos;
        }

        /// <summary>
        /// Only ever promotes a SinPermisos user. A user who already has a type keeps it even if
        /// the permissions match another type, and no user is ever set back to SinPermisos here.
        /// </summary>
        public void ActualizarTipoUsuarioSegunPermisos(Usuario usuario)
        {
            TipoUsuario tipoUsuario = ObtenerTipoSegunPermisos(usuario.Permisos);
            if (usuario.Tipo == TipoUsuario.SinPermisos && tipoUsuario != TipoUsuario.SinPermisos)
            {
                usuario.Tipo = tipoUsuario;
            }
        }
        #endregion


        #region Permisos

        /// <summary>
        /// Precondition: FechaVerificacionDatos must have a value, because reading .Value on an
        /// empty nullable throws InvalidOperationException before anything runs. Unlike
        /// UpdateUsuario, every parameter is always bound here.
        /// </summary>
        public void UpdateUsuarioPorVerificacionDatos(ITransactionDescriptor td, Usuario usuario)
        {
            // Conectividad con bd
            SqlTransactionDescriptor tdSql = ToSqlTransactionDescriptor(td);

            // The using block disposes the command whether ExecuteCommand succeeds or throws.
            using (SqlCommand cmd = tdSql.SqlConnection.CreateCommand())
            {
                // Agregamos la transaccion al comando
                cmd.Transaction = tdSql.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = UpdateUsuarioPorVerificacionDatosSpName;

                // ¡Mucho ojo con el nombre de los parámetros!
                // Login funcionario
                SqlParameter pLogin = AddParameter(cmd, FieldNames.Login,
                    DbType.String, usuario.Login);

                // Cambio Casilla
                SqlParameter pCambioCasilla = AddParameter(cmd, FieldNames.CambioCasilla,
                    DbType.Boolean, usuario.CambioCasilla);

                // Fecha Verificacion de Datos
                SqlParameter pFechaVerificacionDatos = AddParameter(cmd, FieldNames.FechaVerificacionDatos,
                    DbType.DateTime, usuario.FechaVerificacionDatos.Value);

                //Cuenta validada
                SqlParameter pCuentaValidada = AddParameter(cmd, FieldNames.CuentaValidada,
                    DbType.Boolean, usuario.CuentaValidada);

                //Email
                SqlParameter pEmail = AddParameter(cmd, FieldNames.Email,
                    DbType.String, usuario.Email);

                // The row count is ignored, so no update being applied does not raise an error
                // here.
                int totalRowsAffected = ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Runs the delete-user procedure for the login within the caller's transaction. This
        /// method does not itself call DeletePermisosPorUsuario.
        /// </summary>
        public void EliminarUsuario(ITransactionDescriptor td, string login)
        {
            // Conectividad con bd
            SqlTransactionDescriptor tdSql = ToSqlTransactionDescriptor(td);

            SqlCommand cmd = tdSql.SqlConnection.CreateCommand();
            try
            {
                // Agregamos la transaccion al comando
                cmd.Transaction = tdSql.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = DeleteUsuarioSpName;

                // ¡Mucho ojo con el nombre de los parámetros!
                // Login
                SqlParameter pLogin = AddParameter(cmd, FieldNames.Login, DbType.String, login);

                int totalRowsAffected = ExecuteCommand(cmd);
            }
            finally
            {
                cmd?.Dispose();
            }
        }

        /// <summary>
        /// Stores an already computed password hash as binary, along with the change-required flag
        /// and the caller's change date. No hashing or clock reading happens here, so the caller
        /// supplies both the hash and the timestamp.
        /// </summary>
        public void UpdateUsuarioPasswordHash(ITransactionDescriptor td, string login, byte[] passwordHash, bool requiereCambioClave, DateTime fechaUltimoCambioClave)
        {
            // Conectividad con bd
            SqlTransactionDescriptor tdSql = ToSqlTransactionDescriptor(td);

            SqlCommand cmd = tdSql.SqlConnection.CreateCommand();
            try
            {
                // Agregamos la transaccion al comando
                cmd.Transaction = tdSql.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = UpdateUsuarioPasswordHashSpName;

                // ¡Mucho ojo con el nombre de los parámetros!
                // Login
                SqlParameter pLogin = AddParameter(cmd, FieldNames.Login, DbType.String, login);

                // Hash de la contraseña
                AddParameter(cmd, FieldNames.PasswordHash, DbType.Binary, passwordHash);

                // Flag de requiere cambio de clave
                SqlParameter pRequiereCambioClave = AddParameter(cmd, FieldNames.RequiereCambioClave,
                    DbType.Boolean, requiereCambioClave);

                // FechaUltimoCambioClave
                SqlParameter pFechaUltimoCambioClave = AddParameter(cmd, FieldNames.FechaUltimoCambioClave,
                    DbType.DateTime, fechaUltimoCambioClave);

                // The result is not checked, so an unknown login does not throw here.
                int totalRowsAffected = ExecuteCommand(cmd);
            }
            finally
            {
                cmd?.Dispose();
            }
        }

        /// <summary>
        /// Passes the login and the secret string unchanged to the procedure that turns on
        /// two-factor authentication.
        /// </summary>
        public void HabilitarAutenticacionDobleFactor(ITransactionDescriptor td, string login, string secreto)
        {
            // Conectividad con bd
            SqlTransactionDescriptor tdSql = ToSqlTransactionDescriptor(td);

            SqlCommand cmd = tdSql.SqlConnection.CreateCommand();
            try
            {
                // Agregamos la transaccion al comando
                cmd.Transaction = tdSql.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = UpdateUsuariosHabilitarAutenticacionDobleFactor;

                // ¡Mucho ojo con el nombre de los parámetros!
                // Login
                SqlParameter pLogin = AddParameter(cmd, FieldNames.Login, DbType.String, login);

                // Secreto para autenticarse
                SqlParameter pSecreto = AddParameter(cmd, FieldNames.Secreto, DbType.String, secreto);

                int totalRowsAffected = ExecuteCommand(cmd);
            }
            finally
            {
                cmd?.Dispose();
            }
        }

        /// <summary>
        /// Sends only the login to the procedure that turns off two-factor authentication.
        /// </summary>
        public void DeshabilitarAutenticacionDobleFactor(ITransactionDescriptor td, string login)
        {
            // Conectividad con bd
            SqlTransactionDescriptor tdSql = ToSqlTransactionDescriptor(td);

            SqlCommand cmd = tdSql.SqlConnection.CreateCommand();
            try
            {
                // Agregamos la transaccion al comando
                cmd.Transaction = tdSql.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = UpdateUsuariosDesabilitarAutenticacionDobleFactor;

                // ¡Mucho ojo con el nombre de los parámetros!
                // Login
                SqlParameter pLogin = AddParameter(cmd, FieldNames.Login, DbType.String, login);

                int totalRowsAffected = ExecuteCommand(cmd);
            }
            finally
            {
                cmd?.Dispose();
            }
        }

        #endregion

        #region Usuarios

        /// <summary>
        /// Reads the first page of up to pageSize users matching the filter, limited to what
        /// usuarioLogueado may see. The count is returned through totalRows.
        /// </summary>
        public List<Usuario> GetUsuariosWithFilterFirst(ITransactionDescriptor td,
            UsuariosFilter filter, int pageSize, Usuario usuarioLogueado, 
            out int totalRows)
        {
            // Conectividad con bd
            SqlTransactionDescriptor tdSql = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = tdSql.SqlConnection.CreateCommand())
            {
                // Agregamos la transaccion al comando
                cmd.Transaction = tdSql.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = GetUsuariosWithFilterFirstSpName;

                // The out parameter must be assigned on every path. It stays 0 when the reader
                // yields no rows.
                totalRows = 0;

                // ¡Mucho ojo con el nombre de los parámetros!
                // Total de registros (salida)
                // IMPORTANTE: si el campo del objeto está declarado como int, hay que usar
                // DbType.Int32, no Int16!
                SqlParameter pTotalRows = AddParameterWithDirection(cmd, SpOutputParameter.TotalRows, 
                    DbType.Int32, ParameterDirection.Output, 0);

                // Cantidad de registros a retornar (valores del tipo int no pueden ser nulos)
                SqlParameter pPageSize = AddParameter(cmd, SpInputParameter.PageSize, 
                    DbType.Int32, pageSize);

                // Null filter fields add no parameter. Login and Apellidos still send an empty
                // string, while RutEmpresa below uses IsNullOrEmpty, so an empty rut is also left
                // out.
                if (filter.Login != null)
                {
                    SqlParameter pLogin = AddParameter(cmd, FieldNames.Login,
                        DbType.String, filter.Login);
                }

                if (filter.Apellidos != null)
                {
                    SqlParameter pApellidos = AddParameter(cmd, FieldNames.Apellidos,
                        DbType.String, filter.Apellidos);
                }

                // Tipo de usuario
                if (filter.Tipo != null)
                {
                    SqlParameter pTipoUsuario = AddParameter(cmd, FieldNames.Tipo, DbType.Int32, filter.Tipo.Value);
                }

                // Bloqueado o no 
                if (filter.Bloqueado != null)
                {
                    SqlParameter pBloqueado = AddParameter(cmd, FieldNames.Bloqueado,
                        DbType.Boolean, filter.Bloqueado.Value);
                }

                if (!string.IsNullOrEmpty(filter.RutEmpresa))
                {
                    SqlParameter pRut = AddParameter(cmd, FieldNames.RutEmpresa,
                        DbType.String, filter.RutEmpresa);
                }

                List<InstalacionUcfe> instalacionesUCFE = null;
                List<EmpresaPorInstalacionUcfe> empresasDisponibles = null;

                // System administrators are scoped by installations as well as companies. Any
                // other user is scoped only by the companies they can access.
                if (usuarioLogueado.Tipo == TipoUsuario.AdministradorDelSistema)
                {
                    instalacionesUCFE = InstalacionesUcfeQuePuedeAccederUsuario(td, usuarioLogueado.Login);
                    empresasDisponibles = EmpresasQuePuedeAccederAdministradorDeSistema(td, usuarioLogueado.Login);
                }
                else
                {
                    empresasDisponibles = EmpresasQuePuedeAccederUsuarioNoAdministradorDeSistema(td, usuarioLogueado.Login);
                }

                string cadenaEmpresas = null;
                string cadenaInstalaciones = null;

                if (instalacionesUCFE != null)
                {
                    // Example: ids 3 and 7 build "[3],[7],", and the Substring drops the trailing
                    // comma to give "[3],[7]". The list must be non-empty, since an empty one
                    // leaves the string null when Substring is called.
                    foreach (var obj in instalacionesUCFE) cadenaInstalaciones += "[" + obj.Id + "],";
                    cadenaInstalaciones = cadenaInstalaciones.Substring(0, cadenaInstalaciones.Length - 1);

                    SqlParameter pInstalacionesUcfe = AddParameter(cmd, FieldNames.InstalacionesUcfe,
                        DbType.String, cadenaInstalaciones);
                }

                if (empresasDisponibles != null)
                {
                    // Builds the same bracketed, comma-separated form from each company's
                    // RutEmpresa, and the same non-empty requirement applies.
                    foreach (var obj in empresasDisponibles) cadenaEmpresas += "[" + obj.RutEmpresa + "],";
                    cadenaEmpresas = cadenaEmpresas.Substring(0, cadenaEmpresas.Length - 1);

                    SqlParameter pEmpresasUcfe = AddParameter(cmd, FieldNames.EmpresasUcfe,
                        DbType.String, cadenaEmpresas);
                }
                else
                {
                    // With no company list, a non-administrator falls back to their own rut, for
                    // example "[rut]". A system administrator then sends no EmpresasUcfe parameter
                    // at all.
                    if (usuarioLogueado.Tipo != TipoUsuario.AdministradorDelSistema)
                    {
                        cadenaEmpresas = "[" + usuarioLogueado.RutEmpresa + "]";

                        SqlParameter pEmpresasUcfe = AddParameter(cmd, FieldNames.EmpresasUcfe,
                        DbType.String, cadenaEmpresas);
                    }
                }

                // The logged-in user's type is always sent, whatever the filter holds.
                SqlParameter pTipoUsuarioLogueado = AddParameter(cmd, FieldNames.TipoUsuarioLogueado, DbType.Int32, usuarioLogueado.Tipo);

                List<Usuario> usuarios = null;
                bool registrosEncontrados = false;
                // Usamos ExecuteReader() para listados
                using (SqlDataReader rdr = ExecuteReader(cmd, CommandBehavior.Default))
                {
                    // The list is created only on the first row read, so no rows, or a null
                    // reader, leaves usuarios null.
                    while (rdr != null && rdr.Read())
                    {
                        if (usuarios == null)
                            usuarios = new List<Usuario>();

                        // The first column, read as a string, is passed to ReadUsuarioData
                        // together with the reader.
                        Usuario usuario = ReadUsuarioData(rdr, rdr.GetString(0));
                        if (usuario.Tipo != TipoUsuario.AdministradorDelSistema)
                        {
                            // For users who are not system administrators, the last two columns
                            // are read by position counted from the end: second-to-last is the
                            // company name, last is the company count. Counting from the end keeps
                            // these lookups stable if the other columns change, and DB nulls leave
                            // the properties untouched.
                            if (!rdr.IsDBNull(rdr.FieldCount - 2)) 
                                usuario.NombreFantasiaEmpresa = rdr.GetString(rdr.FieldCount - 2);

                            if (!rdr.IsDBNull(rdr.FieldCount - 1)) 
                                usuario.CantidadEmpresas = rdr.GetInt32(rdr.FieldCount - 1);
                        }

                        usuarios.Add(usuario);
                        registrosEncontrados = true;
                    }
                }

                // Output parameters are filled only after the reader is closed, so this read must
                // stay after the using block. Parameters[0] is pTotalRows only because it was
                // added first, so adding any parameter before it would break this read.
                if (registrosEncontrados)
                    totalRows = Convert.ToInt32(cmd.Parameters[0].Value);

                // Returns null, not an empty list, when no rows were found.
                return usuarios;
            }
        }
        #endregion
    }
}
