/*
 * Reads and writes homologation process records and indicator records through SQL Server stored
 * procedures, as one part of the data access service class. Every public method converts the
 * transaction descriptor to its SQL Server form and creates a command on that connection, enlisted
 * in its transaction. Each command names a procedure built from the _sp prefix and parameters
 * built from the _p prefix, then either executes it or walks a reader. Two private mappers turn
 * rows into entities by reading columns by position, so each procedure's result set must keep the
 * column order those mappers expect. Insert and update share one save routine, and the list
 * queries return null rather than an empty list when no rows come back.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        /// <summary>
        /// Builds one entity from the reader's current row by ordinal position 0 to 20, so every
        /// procedure whose rows pass through here must return these columns in exactly this order.
        /// Columns read with GetInt32 or GetBoolean must not be NULL, because SqlDataReader throws
        /// SqlNullValueException on a NULL there. The date and string columns go through the
        /// OrDefault extension readers instead.
        /// </summary>
        private ProcesoHomologacion MapProcesoHomologacion(SqlDataReader rdr)
        {
            // Estado is cast straight from the integer column to the enum, so a number with no
            // matching member still becomes an Estado value and raises no error.
            ProcesoHomologacion proceso = new ProcesoHomologacion
            {
                Id = rdr.GetInt32(0),
                IdEmpresa = rdr.GetInt32(1),
                FechaPostulacion = rdr.GetDateTimeOrDefault(2),
                FechaHomologacion = rdr.GetDateTimeOrDefault(3),
                FechaEmisorElectronico = rdr.GetDateTimeOrDefault(4),
                Estado = (EstadoProcesoHomologacion)rdr.GetInt32(5),
                UsuarioDgi = rdr.GetStringOrDefault(6),
                PasswordDgi = rdr.GetStringOrDefault(7),
                UrlPruebas = rdr.GetStringOrDefault(8),
                SetBasico = rdr.GetBoolean(9),
                Exportacion = rdr.GetBoolean(10),
                Remito = rdr.GetBoolean(11),
                Resguardo = rdr.GetBoolean(12),
                CuentaAjena = rdr.GetBoolean(13),
                Boleta = rdr.GetBoolean(14),
                FechaSiguienteEnvioAlerta = rdr.GetDateTimeOrDefault(15),
                FechaPostulacionEfectiva = rdr.GetDateTimeOrDefault(16),
                FechaHomologacionPlanificada = rdr.GetDateTimeOrDefault(17),
                FechaDeclaracionDeCumplimiento = rdr.GetDateTimeOrDefault(18),
                Oculto = rdr.GetBoolean(19),
                EsProveedorResponsable = rdr.GetBoolean(20)
            };

            return proceso;
        }

        /// <summary>
        /// Shared body of insert and update. The flag picks the procedure name and decides whether
        /// Id is read back as an output or sent as an input; every other parameter is built the
        /// same way on both paths. The same entity instance that came in is returned.
        /// </summary>
        private ProcesoHomologacion SaveProcesoHomologacion(ITransactionDescriptor td, ProcesoHomologacion proceso, bool isInsert)
		{
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);

            // The using block disposes the command once the call finishes, including when
            // ExecuteCommand throws.
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                // SqlClient throws InvalidOperationException when a command runs on a connection
                // with a pending local transaction but its Transaction property is unset, so every
                // command in this class makes this assignment.
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = isInsert ? $"{_sp}ProcesoHomologacion_Insert" : $"{_sp}ProcesoHomologacion_Update";

                // The Id parameter is added before any other on both paths, because the insert
                // path reads it back afterwards as Parameters[0]. Adding another parameter above
                // it would make that read-back pick up the wrong value.
                if (isInsert)
                {
                    // Si es insert no cargo el ID y 
                    // la lectura se hace en el parámetro de output

                    SqlParameter idParameter = AddParameterWithDirection(cmd, $"{_p}Id", DbType.Int32, ParameterDirection.Output, 0);
                   
                }
                else
                {
                    SqlParameter idParameter = AddParameter(cmd, $"{_p}Id", DbType.Int32, proceso.Id);
                }

                SqlParameter empresaParemeter = AddParameter(cmd, $"{_p}IdEmpresa", DbType.Int32, proceso.IdEmpresa);
                SqlParameter estadoParameter = AddParameter(cmd, $"{_p}Estado", DbType.Int32, proceso.Estado);

                // Nullable dates and strings are added only when set. When one is null its
                // parameter is left out of the call entirely, so the procedure sees it as not
                // supplied rather than as an explicit NULL. For example, a process with no
                // FechaHomologacion sends no FechaHomologacion parameter at all.
                if (proceso.FechaPostulacion != null)
                    AddParameter(cmd, $"{_p}FechaPostulacion", DbType.Date, proceso.FechaPostulacion);
                
                if (proceso.FechaHomologacion != null)
                {
                    SqlParameter fechaHomologacionParameter = AddParameter(cmd, $"{_p}FechaHomologacion", DbType.Date, proceso.FechaHomologacion);
                }

                if (proceso.FechaEmisorElectronico != null)
                {
                    SqlParameter FechaEmisorElectronico = AddParameter(cmd, $"{_p}FechaEmisorElectronico", DbType.Date, proceso.FechaEmisorElectronico);
                }

                if (proceso.UsuarioDgi != null)
                {
                    SqlParameter UsuarioDgiParameter = AddParameter(cmd, $"{_p}UsuarioDgi", DbType.String, proceso.UsuarioDgi);
                }
            
                if (proceso.PasswordDgi != null)
                    AddParameter(cmd, $"{_p}PasswordDgi", DbType.String, proceso.PasswordDgi);

                if (proceso.UrlPruebas != null)
                    AddParameter(cmd, $"{_p}UrlPruebas", DbType.String, proceso.UrlPruebas);
                
                // This date is sent as DbType.DateTime, so its time of day goes with it; the other
                // dates here use DbType.Date, which carries only the calendar day.
                if (proceso.FechaSiguienteEnvioAlerta != null)
                {
                    SqlParameter FechaSiguienteAlertaParameter = AddParameter(cmd, $"{_p}FechaSiguienteEnvioAlerta", DbType.DateTime, proceso.FechaSiguienteEnvioAlerta);
                }

                // The six document-type flags, Oculto and EsProveedorResponsable are non-nullable
                // booleans, so they are sent on every insert and update.
                SqlParameter SetBasicoParameter = AddParameter(cmd, $"{_p}SetBasico", DbType.Boolean, proceso.SetBasico);
                SqlParameter ExportacionParameter = AddParameter(cmd, $"{_p}Exportacion", DbType.Boolean, proceso.Exportacion);
                SqlParameter RemitoParameter = AddParameter(cmd, $"{_p}Remito", DbType.Boolean, proceso.Remito);
                SqlParameter ResguardoParameter = AddParameter(cmd, $"{_p}Resguardo", DbType.Boolean, proceso.Resguardo);
                SqlParameter CuentaAjenaParameter = AddParameter(cmd, $"{_p}CuentaAjena", DbType.Boolean, proceso.CuentaAjena);
                SqlParameter BoletaParameter = AddParameter(cmd, $"{_p}Boleta", DbType.Boolean, proceso.Boleta);


                if (proceso.FechaPostulacionEfectiva != null)
                    AddParameter(cmd, $"{_p}FechaPostulacionEfectiva", DbType.Date, proceso.FechaPostulacionEfectiva);
                
                if (proceso.FechaHomologacionPlanificada != null)
                    AddParameter(cmd, $"{_p}FechaHomologacionPlanificada", DbType.Date, proceso.FechaHomologacionPlanificada);
                                             
                if (proceso.FechaDeclaracionDeCumplimiento != null)
                    AddParameter(cmd, $"{_p}FechaDeclaracionDeCumplimiento", DbType.Date, proceso.FechaDeclaracionDeCumplimiento);
                
                SqlParameter OcultoParameter = AddParameter(cmd, $"{_p}Oculto", DbType.Boolean, proceso.Oculto);
                SqlParameter EsProveedorResponsableParameter = AddParameter(cmd, $"{_p}EsProveedorResponsable", DbType.Boolean, proceso.EsProveedorResponsable);

                int rows = ExecuteCommand(cmd);

                // After the procedure runs, the output Id is converted to int and written into the
                // caller's own entity. Callers of the insert can therefore read the new key from
                // the object they passed in as well as from the return value.
                if (isInsert)
                {
                    proceso.Id = Convert.ToInt32(cmd.Parameters[0].Value);
                }
                            
                return proceso;
            }

        }
        
        /// <summary>
        /// Runs the insert path and returns the same instance with Id set from the procedure's
        /// output parameter.
        /// </summary>
        public ProcesoHomologacion InsertProcesoHomologacion(ITransactionDescriptor td, ProcesoHomologacion proceso)
        {
            return SaveProcesoHomologacion(td, proceso, true);
        }

        /// <summary>
        /// Runs the update path, sending proceso.Id as an input value. The returned entity is not
        /// passed on, because it is the instance the caller already holds.
        /// </summary>
        public void UpdateProcesoHomologacion(ITransactionDescriptor td, ProcesoHomologacion proceso)
        {
            ProcesoHomologacion outValue = SaveProcesoHomologacion(td, proceso, false);
        }
        
        /// <summary>
        /// Returns the processes the GetAll procedure yields for one company, mapped in reader
        /// order. The list is created on the first row, so a company with no rows gives null rather
        /// than an empty list, and callers must null-check before iterating.
        /// </summary>
        public List<ProcesoHomologacion> GetProcesosHomologacion(ITransactionDescriptor td, int idEmpresa)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = $"{_sp}ProcesoHomologacion_GetAll";
                SqlParameter empresaParemeter = AddParameter(cmd, $"{_p}IdEmpresa", DbType.Int32, idEmpresa);

                using (SqlDataReader rdr = ExecuteReader(cmd))
                {
                    List<ProcesoHomologacion> list = null;
                    // The rdr != null test lets a null reader end the loop quietly, giving a null
                    // result instead of a NullReferenceException.
                    while (rdr != null && rdr.Read())
                    {
                        if (list == null)
                            list = new List<ProcesoHomologacion>();
                        list.Add(MapProcesoHomologacion(rdr));
                    }
                    return list;
                }
            }

        }
        /// <summary>
        /// Looks up one process by Id and returns null when no row comes back.
        /// </summary>
        public ProcesoHomologacion GetProcesoHomologacion(ITransactionDescriptor td, int idProceso)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = $"{_sp}ProcesoHomologacion_GetById";
                SqlParameter idProcesoParameter = AddParameter(cmd, $"{_p}Id", DbType.Int32, idProceso);

                // CommandBehavior.SingleRow tells the provider only one row is wanted, and only
                // the first row is mapped.
                using (SqlDataReader rdr = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    ProcesoHomologacion obj = null;
                    if (rdr != null && rdr.Read())
                    {
                        obj = MapProcesoHomologacion(rdr);
                    }
                    return obj;
                }
            }
        }
        
        /// <summary>
        /// Builds the alert report query. The state list, the current time and the alert-date flag
        /// are sent on every call; each optional date or day count is sent only when it has a
        /// value. Rows are mapped by the same mapper as the other process queries.
        /// </summary>
        public List<ProcesoHomologacion> GetProcesosHomologacionParaAlertas(ITransactionDescriptor td, 
                                                                           EstadoProcesoHomologacion[] estados
                                                                           ,DateTime? fechaPostulacion
                                                                           ,DateTime? fechaHomologacion
                                                                           ,DateTime? fechaProduccion
                                                                           ,int? diasSinDeclaracionCumplimiento
                                                                           ,bool importaFechaEnvioSiguienteAlerta)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = $"{_sp}ProcesoHomologacion_GetReporteAlertas";
                
                // Worked example: for states with numeric values 1 and 3 the loop builds "'1',
                // '3', ", and the Substring call below drops only the last character, giving "'1',
                // '3',". The estados array must hold at least one item. A null array throws in the
                // foreach, and an empty one leaves test null, so the Substring call throws.
                string test = null;
                foreach (var item in estados)
                    test += "\'" + ((int)item).ToString() + "\', ";
                
                SqlParameter estadoParameter = AddParameter(cmd, $"{_p}Estados", DbType.String, test.Substring(0, test.Length-1));

                if (fechaPostulacion.HasValue)
                    AddParameter(cmd, $"{_p}FechaPostulacion", DbType.DateTime, fechaPostulacion.Value);

                if (fechaHomologacion.HasValue)
                {
                    SqlParameter fechaHomologacionParameter = AddParameter(cmd, $"{_p}FechaHomologacion", DbType.DateTime, fechaHomologacion.Value);
                }
                
                if (fechaProduccion.HasValue)
                {
                    SqlParameter fechaProduccionParameter = AddParameter(cmd, $"{_p}FechaProduccion", DbType.DateTime, fechaProduccion.Value);
                }

                if (diasSinDeclaracionCumplimiento.HasValue)
                    AddParameter(cmd, $"{_p}DiasSinDeclaracionCumplimiento", DbType.Int32, diasSinDeclaracionCumplimiento.Value);
            
                // FechaActual comes from the local clock of the machine running this code, not
                // from the database server.
                SqlParameter fechaActualParameter = AddParameter(cmd, $"{_p}FechaActual", DbType.DateTime, DateTime.Now);
                SqlParameter importaFechaEnvioSiguienteAlertaParameter = AddParameter(cmd, $"{_p}ImportaFechaEnvioSiguienteAlerta", DbType.Boolean, importaFechaEnvioSiguienteAlerta);

                using (SqlDataReader rdr = ExecuteReader(cmd))
                {
                    List<ProcesoHomologacion> list = null;
                    while (rdr != null && rdr.Read())
                    {
                        if (list == null)
                            list = new List<ProcesoHomologacion>();
                        list.Add(MapProcesoHomologacion(rdr));
                    }
                    return list;
                }
            }
        }

        /// <summary>
        /// Encodes the state list the same way as the alert query and applies no other filter.
        /// estados must be non-empty for the same reason, and the method returns null when no
        /// process matches.
        /// </summary>
        public List<ProcesoHomologacion> GetProcesosHomologacionByEstados(ITransactionDescriptor td, EstadoProcesoHomologacion[] estados)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = $"{_sp}ProcesoHomologacion_GetByEstados";
                string test = null;
                
                foreach (var item in estados)
                    test += "\'" + ((int)item).ToString() + "\', ";

                SqlParameter estadoParameter = AddParameter(cmd, $"{_p}Estados", DbType.String, test.Substring(0, test.Length - 1));

                using (SqlDataReader rdr = ExecuteReader(cmd))
                {
                    List<ProcesoHomologacion> list = null;
                    while (rdr != null && rdr.Read())
                    {
                        if (list == null)
                            list = new List<ProcesoHomologacion>();
                        list.Add(MapProcesoHomologacion(rdr));
                    }
                    return list;
                }
            }
        }

        /// <summary>
        /// Loads all indicators. The getXml flag goes both to the procedure and to the mapper, and
        /// the mapper reads column 7 only when the flag is true, so the two uses must stay in step.
        /// Returns null when there are no rows.
        /// </summary>
        public List<Indicador> GetAllIndicadores(ITransactionDescriptor td, bool getXml)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = $"{_sp}Indicador_GetAll";
                SqlParameter getCategoriaParameter = AddParameter(cmd, $"{_p}GetXml", DbType.Boolean, getXml);

                using (SqlDataReader rdr = ExecuteReader(cmd))
                {
                    List<Indicador> list = null;
                    while (rdr != null && rdr.Read())
                    {
                        if (list == null)
                            list = new List<Indicador>();
                        list.Add(MapIndicador(rdr, getXml));
                    }
                    return list;
                }
            }
        }

        /// <summary>
        /// Calls the Indicador_GetAll procedure with an Id parameter rather than GetXml. It reads
        /// at most the first row and maps it with the XML column included, returning null when no
        /// row comes back.
        /// </summary>
        public Indicador GetIndicadorById(ITransactionDescriptor td, int id)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = $"{_sp}Indicador_GetAll";
                SqlParameter idParameter = AddParameter(cmd, $"{_p}Id", DbType.Int32, id);

                using (SqlDataReader rdr = ExecuteReader(cmd, CommandBehavior.SingleRow))
                {
                    Indicador obj = null;
                    if (rdr != null && rdr.Read())
                    {
                        obj = MapIndicador(rdr, true);
                    }
                    return obj;
                }
            }
        }

        /// <summary>
        /// Maps ordinals 0 to 6 on every row and ordinal 7 only when getXml is true. Nombre, Orden
        /// and Tipo are read with plain getters, so NULLs there throw SqlNullValueException, and
        /// Tipo is cast to the enum unchecked.
        /// </summary>
        private Indicador MapIndicador(SqlDataReader rdr, bool getXml)
        {
            Indicador indicador = new Indicador
            {
                Id = rdr.GetInt32(0),
                Nombre = rdr.GetString(1),
                Categoria = rdr.GetStringOrDefault(2),
                Descripcion = rdr.GetStringOrDefault(3),
                Imagen = rdr.GetStringOrDefault(4),
                Orden = rdr.GetInt32(5),
                Tipo = (EntidadIndicador)rdr.GetInt32(6)
            };
            // When the flag is set, the row must carry a non-NULL string at ordinal 7, since
            // GetString throws on a NULL or on a missing column.
            if (getXml)
                indicador.Xml = rdr.GetString(7);

            return indicador;
        }
    }
}
