/*
 * Data access for a SQL Server store, all run through the caller's transaction. It covers a
 * guarded reset of a test company database, reads and status updates of background update
 * processes, reads and saves of user security policies, and reads of single actions. Each public
 * method turns the ITransactionDescriptor into a SqlTransactionDescriptor, creates its commands on
 * that connection and enlists them in that transaction, so committing or rolling back is left to
 * the caller. The private Read helpers map reader columns by position, so they depend on the
 * column order the queries and stored procedures return.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal.SqlServer;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        /// <summary>
        /// Runs a chain of guard checks before any write, and throws ApplicationException at the
        /// first one that fails. Only after the configured URL, the installation type and the
        /// stored sequence values all pass does it clear online invoice links and call
        /// spuRangosCFE. The work runs inside the caller's transaction.
        /// </summary>
        public void ReiniciarBaseHomologacion(ITransactionDescriptor td, Empresa empresa)
        {
            Parametros p = Parametros.Get();
            // The URL is lowercased so the Contains checks below match regardless of how the
            // setting is cased.
            string url = p.UrlWebServiceDgi.ToLower();
            // The URL must contain the first fragment and at least one of the other two.
            bool esDgiHomologacion = url.Contains("uy.gub.dgi.dyesnegocios") && (url.Contains("mockhomologacion") || url.Contains("controlacceso"));
            if (!esDgiHomologacion)
                throw new ApplicationException("La URL del servicio no corresponde a la URL de homologación");

            if (!ServiciosUcfe.EsInstalacionDeHomologacion())
                throw new ApplicationException("Atención: Solo se puede inicializar una base de homologación o demo. Proceso cancelado.");

            // Every command below is enlisted in this transaction, so a later exception leaves the
            // caller able to roll back all of the method's writes together.
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            int secce = 0;
            int secNCE = 0;
            int secRC = 0;
            int uniqueId = 0;

            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = string.Format(
                            "SELECT SecCFE,SecNCE,SecRC,UniqueId from Empresas where IdEmpresa = {0}",
                            empresa.Id);
                // If no company row exists, the four values stay 0. The fixed-value check below
                // then fails, so a missing company is rejected.
                using (SqlDataReader drd = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    if (drd.Read())
                    {
                        secce = drd.GetInt32(0);
                        secNCE = drd.GetInt32(1);
                        secRC = drd.GetInt32(2);
                        uniqueId = drd.GetInt32(3);
                    }
                }
            }

            // The sequence row is looked up with the company id used as the tipo value and any
            // negative subtipo. SingleRow means only the first matching row is read; if there is
            // none, Secuencia stays 0 and fails the next check.
            int Secuencia = 0;
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = string.Format(
                            "SELECT UltimoValor from Secuencia where tipo = {0} and subtipo <0",
                            empresa.Id);
                using (SqlDataReader drd = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    if (drd.Read())
                        Secuencia = drd.GetInt32(0);
                }
            }

            // All five values must equal these fixed constants exactly. Any mismatch, including
            // the zeros left by a missing row, cancels the reset before any update runs.
            if (Secuencia != 42 || secce != 42 || secNCE != 19971042 || secRC != 20792100 || uniqueId != 7646)
                throw new ApplicationException("Atención: La base del esquema de homologación no es una base en la que se desea realizar el inicio. Proceso cancelado.");

            DateTime fecha = DateTime.Now;
            // Two-digit year, e.g. 2025 gives 25, which is compared below against the invoice
            // number divided by 10000000.
            int año = fecha.Year % 100;

            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.Text;
                // Clears IdFacturaOnline on this company's invoices whose NroCFE divided by
                // 10000000 is at least the two-digit year. For example, with año 25, an invoice
                // numbered 250000123 gives 25 and is cleared, while 240000123 gives 24 and is
                // kept. The company filter comes through the joined RangosCFE row.
                cmd.CommandText = string.Format(
                            "update f set IdFacturaOnline = null from Facturas f, RangosCFE r where f.IdRangoCFE = r.IdRangoCFE and IdEmpresa = {0} and NroCFE/10000000 >= {1}",
                            empresa.Id, año);
                int n = ExecuteCommand(cmd);
            }

            // Calls spuRangosCFE only after the invoice links are cleared, within the same
            // transaction.
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "spuRangosCFE";

                SqlParameter par1 = AddParameter(
                    cmd,
                    "@IdEmpresa",
                    DbType.Int32,
                    empresa.Id);
                // @FechaVencimiento is built as 1 January of the current year.
                SqlParameter par2 = AddParameter(
                    cmd,
                    "@FechaVencimiento",
                    DbType.DateTime,
                    new DateTime(fecha.Year, 1, 1));
                // @FechaAutorizacion is built as 31 December of the following year, so the two
                // dates span about two years from the same DateTime.Now.
                SqlParameter par3 = AddParameter(
                    cmd,
                    "@FechaAutorizacion",
                    DbType.DateTime,
                    new DateTime(fecha.Year+1,12,31));
                int n = ExecuteCommand(cmd);
            }
        }

        #region ProcesoActualizacionBackground

        /// <summary>
        /// Builds the entity from a positioned row. Columns 0 to 2 are read directly, and a NULL
        /// there makes the typed getter throw. Columns 3 to 10 are assigned only when not NULL, so
        /// those properties keep their defaults otherwise.
        /// </summary>
        private static ProcesoActualizacionBackground ReadProcesoActualizacionBackground(IDataRecord drd)
        {
            ProcesoActualizacionBackground proceso = new ProcesoActualizacionBackground
            {
                Id = drd.GetInt32(0),
                Nombre = drd.GetString(1),
                FechaAlta = drd.GetDateTime(2)
            };
            if (!drd.IsDBNull(3))
                proceso.FechaPrimeraEjecucion = drd.GetDateTime(3);
            if (!drd.IsDBNull(4))
                proceso.FechaFinalizacion = drd.GetDateTime(4);
            if (!drd.IsDBNull(5))
                proceso.Comentarios = drd.GetString(5);
            // Columns 6 and 7 are read as 64-bit values. The SQL columns must be bigint for
            // GetInt64 to succeed.
            if (!drd.IsDBNull(6))
                proceso.EjecutarHasta = drd.GetInt64(6);
            if (!drd.IsDBNull(7))
                proceso.EjecutadoHasta = drd.GetInt64(7);
            if (!drd.IsDBNull(8))
                proceso.DatoAdicionalDeSeguimiento = drd.GetString(8);
            if (!drd.IsDBNull(9))
                proceso.CantidadEjecuciones = drd.GetInt32(9);
            if (!drd.IsDBNull(10))
                proceso.TiempoTotalEjecucionEnMin = drd.GetInt32(10);

            return proceso;
        }

        /// <summary>
        /// Returns the first row of the stored procedure's result as an entity, or null when the
        /// reader is null or yields no row. The procedure, not this code, decides which process
        /// counts as first pending.
        /// </summary>
        public ProcesoActualizacionBackground ObtenerPrimerProcesoActualizacionBackgroundPendiente(ITransactionDescriptor td)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "spuProcesoActualizacionBackgroundObtenerPrimerProcesoPendiente";

                using (SqlDataReader drd = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    ProcesoActualizacionBackground proceso = null;
                    if (drd != null && drd.Read())
                        proceso = ReadProcesoActualizacionBackground(drd);

                    return proceso;
                }
            }
        }

        /// <summary>
        /// Sends the process id plus only the fields that have a value. Null nullable fields and
        /// null or empty strings are left out of the call entirely, so the procedure receives no
        /// argument for them. EjecutarHasta and the name/date-added fields are never sent here.
        /// </summary>
        public void ActualizarEstadoProcesoActualizacionBackground(ITransactionDescriptor td, ProcesoActualizacionBackground proceso)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "spuProcesoActualizacionBackgroundActualizarEstado";

                AddParameter(cmd, "@idProceso", DbType.Int32, proceso.Id);
                if (proceso.FechaPrimeraEjecucion.HasValue)
                    AddParameter(cmd, "@fechaPrimeraEjecucion", DbType.DateTime, proceso.FechaPrimeraEjecucion.Value);
                if (proceso.FechaFinalizacion.HasValue)
                    AddParameter(cmd, "@fechaFinalizacion", DbType.DateTime, proceso.FechaFinalizacion.Value);
                // An empty Comentarios is treated the same as null and is not sent.
                if (!string.IsNullOrEmpty(proceso.Comentarios))
                    AddParameter(cmd, "@comentarios", DbType.String, proceso.Comentarios);
                if (proceso.EjecutadoHasta.HasValue)
                    AddParameter(cmd, "@ejecutadoHasta", DbType.Int64, proceso.EjecutadoHasta.Value);
                if (!string.IsNullOrEmpty(proceso.DatoAdicionalDeSeguimiento))
                    AddParameter(cmd, "@datoAdicionalDeSeguimiento", DbType.String, proceso.DatoAdicionalDeSeguimiento);
                if (proceso.CantidadEjecuciones.HasValue)
                    AddParameter(cmd, "@cantidadEjecuciones", DbType.Int32, proceso.CantidadEjecuciones.Value);
                if (proceso.TiempoTotalEjecucionEnMin.HasValue)
                    AddParameter(cmd, "@tiempoTotalEjecucionEnMin", DbType.Int32, proceso.TiempoTotalEjecucionEnMin.Value);

                ExecuteCommand(cmd);
            }
        }

        #endregion // ProcesoActualizacionBackground

  

        #region PoliticaSeguridadUsuario

        /// <summary>
        /// The id comes from the caller rather than from column 0. Columns 1 to 17 must follow the
        /// order below. Columns 14 and 17 use GetInt32OrDefault, while every other column is read
        /// with a plain getter that throws on NULL.
        /// </summary>
        private static PoliticaSeguridadUsuario ReadPoliticaSeguridadUsuario(IDataRecord drd, int id)
        {
            return new PoliticaSeguridadUsuario
            {
                Id = id,
                Habilitado = drd.GetBoolean(1),
                LargoMinimoClave = drd.GetInt32(2),
                CantMinimaLetrasClave = drd.GetInt32(3),
                CantMinimaMinuscClave = drd.GetInt32(4),
                CantMinimaMayusClave = drd.GetInt32(5),
                CantMinimaDigitosClave = drd.GetInt32(6),
                CantMinimaSimbolosClave = drd.GetInt32(7),
                CantidadHistorialClaves = drd.GetInt32(8),
                DiasVencimientoClave = drd.GetInt32(9),
                CantidadErroresParaBloqueo = drd.GetInt32(10),
                DuracionBloqueoEnMinutos = drd.GetInt32(11),
                RequiereAutDobleFactor = drd.GetBoolean(12),
                VerificarDatos = drd.GetBoolean(13),
                DiasVerificacionDatos = drd.GetInt32OrDefault(14),
                RequiereAutDobleFactorAdmin = drd.GetBoolean(15),
                BloqueoUsuariosInactivos = drd.GetBoolean(16),
                DiasBloqueoUsuariosInactivos = drd.GetInt32OrDefault(17)
            };
        }

        public PoliticaSeguridadUsuario GetPoliticaSeguridadUsuario(ITransactionDescriptor td, int idPoliticaSeguridadUsuario)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "spuPoliticaSeguridadUsuarioGet";

                SqlParameter parId = AddParameter(cmd, "@id", DbType.Int32, idPoliticaSeguridadUsuario);

                using (SqlDataReader drd = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    PoliticaSeguridadUsuario datoPolitica = null;
                    // Returns null when the reader is null or the procedure returns no row for the
                    // given id.
                    if (drd != null && drd.Read())
                        datoPolitica = ReadPoliticaSeguridadUsuario(drd, idPoliticaSeguridadUsuario);

                    return datoPolitica;
                }
            }
        }

        private void SavePoliticaSeguridadUsuario(ITransactionDescriptor td, PoliticaSeguridadUsuario entidad, bool esAlta)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = esAlta ? "spuPoliticaSeguridadUsuarioAlta" : "spuPoliticaSeguridadUsuarioActualizar";

                // @id must be the first parameter added in both branches, because the id is read
                // back by index 0 after execution.
                if (esAlta)
                {
                    SqlParameter parId = AddParameterWithDirection(cmd, "@id", DbType.Int32, ParameterDirection.Output, 0);
                }
                else
                {
                    SqlParameter parId = AddParameter(cmd, "@id", DbType.Int32, entidad.Id);
                }

                SqlParameter parHabilitado = AddParameter(cmd, "@habilitado", DbType.Boolean, entidad.Habilitado);
                AddParameter(cmd, "@largoMinimoClave", DbType.Int32, entidad.LargoMinimoClave);
                AddParameter(cmd, "@cantMinimaLetrasClave", DbType.Int32, entidad.CantMinimaLetrasClave);
                AddParameter(cmd, "@cantMinimaMinuscClave", DbType.Int32, entidad.CantMinimaMinuscClave);
                SqlParameter parCantMinimaMayusClave = AddParameter(cmd, "@cantMinimaMayusClave", DbType.Int32, entidad.CantMinimaMayusClave);
                SqlParameter parCantMinimaDigitosClave = AddParameter(cmd, "@cantMinimaDigitosClave", DbType.Int32, entidad.CantMinimaDigitosClave);
                AddParameter(cmd, "@cantMinimaSimbolosClave", DbType.Int32, entidad.CantMinimaSimbolosClave);
                SqlParameter parCantidadHistorialClaves = AddParameter(cmd, "@cantidadHistorialClaves", DbType.Int32, entidad.CantidadHistorialClaves);
                SqlParameter parDiasVencimientoClave = AddParameter(cmd, "@diasVencimientoClave", DbType.Int32, entidad.DiasVencimientoClave);
                SqlParameter parCantidadErroresParaBloqueo = AddParameter(cmd, "@cantidadErroresParaBloqueo", DbType.Int32, entidad.CantidadErroresParaBloqueo);
                SqlParameter parDuracionBloqueoEnMinutos = AddParameter(cmd, "@duracionBloqueoEnMinutos", DbType.Int32, entidad.DuracionBloqueoEnMinutos);
                AddParameter(cmd, "@requiereAutDobleFactor", DbType.Boolean, entidad.RequiereAutDobleFactor);
                AddParameter(cmd, "@requiereAutDobleFactorAdmin", DbType.Boolean, entidad.RequiereAutDobleFactorAdmin);
                AddParameter(cmd, "@verificarDatos", DbType.Boolean, entidad.VerificarDatos);
                // DiasVerificacionDatos and DiasBloqueoUsuariosInactivos are sent only when they
                // have a value. Otherwise the parameter is absent from the call, not passed as
                // NULL.
                if (entidad.DiasVerificacionDatos.HasValue)
                    AddParameter(cmd, "@diasVerificacionDatos", DbType.Int32, entidad.DiasVerificacionDatos.Value);
                SqlParameter parBloqueoUsuariosInactivos = AddParameter(cmd, "@bloqueoUsuariosInactivos", DbType.Boolean, entidad.BloqueoUsuariosInactivos);
                if (entidad.DiasBloqueoUsuariosInactivos.HasValue)
                    AddParameter(cmd, "@diasBloqueoUsuariosInactivos", DbType.Int32, entidad.DiasBloqueoUsuariosInactivos.Value);

                ExecuteCommand(cmd);

                if (esAlta)
                    entidad.Id = Convert.ToInt32(cmd.Parameters[0].Value); // el id está en la posición cero de la colección de parámetros del objeto SqlCommand porque parId se añadió primero
            }
        }

        /// <summary>
        /// Returns the id that SavePoliticaSeguridadUsuario copied from the output parameter into
        /// entidad.Id. The entity passed in is modified as a side effect.
        /// </summary>
        public int InsertPoliticaSeguridadUsuario(ITransactionDescriptor td, PoliticaSeguridadUsuario entidad)
        {
            SavePoliticaSeguridadUsuario(td, entidad, true);
            return entidad.Id;
        }

        public void UpdatePoliticaSeguridadUsuario(ITransactionDescriptor td, PoliticaSeguridadUsuario entidad)
        {
            SavePoliticaSeguridadUsuario(td, entidad, false);
        }

        #endregion

        #region Accion

        /// <summary>
        /// Maps a positioned row into an Accion. Columns 2, 3, 7 and 9 are cast straight to enums
        /// without checking that the integer is a defined member. Columns 7, 8, 11 and 12 may be
        /// NULL and are then left at their defaults, while the rest throw on NULL.
        /// </summary>
        private static Accion ReadAccion(IDataRecord drd, int id)
        {
            Accion accion = new Accion
            {
                Id = id,
                IdEmpresa = drd.GetInt32(1),
                Grupo = (GrupoDesencadenadorAccion)drd.GetInt32(2),
                TipoDesencadenador = (TipoDesencadenadorAccion)drd.GetInt32(3),
                Orden = drd.GetInt32(4),
                Nombre = drd.GetString(5),
                Habilitada = drd.GetBoolean(6),
                TipoAccion = (TipoAccionDesencadenador)drd.GetInt32(9),
                AccionSerializada = drd.GetString(10)
            };
            if (!drd.IsDBNull(7))
                accion.TipoCondicion = (TipoCondicionDesencadenador)drd.GetInt32(7);
            if (!drd.IsDBNull(8))
                accion.CondicionSerializada = drd.GetString(8);
            if (!drd.IsDBNull(11))
                accion.Descripcion = drd.GetString(11);
            if (!drd.IsDBNull(12))
                accion.DetenerCadenaAccionesAlEjecutar = drd.GetBoolean(12);

            return accion;
        }

        /// <summary>
        /// Unlike the policy read, the id stored in the result is taken from column 0 of the
        /// returned row rather than from the argument. The method returns null when the reader is
        /// null or no row comes back.
        /// </summary>
        public Accion GetAccion(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "spuAccionesGet";

                SqlParameter parId = AddParameter(cmd, "@id", DbType.Int32, id);

                using (SqlDataReader drd = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    Accion accion = null;
                    if (drd != null && drd.Read())
                        accion = ReadAccion(drd, drd.GetInt32(0));

                    return accion;
                }
            }
        }

        #endregion
    }
}
