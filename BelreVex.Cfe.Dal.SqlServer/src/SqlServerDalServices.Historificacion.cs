/*
 * Reads and writes the data of a historification process on SQL Server, and each public method
 * runs one stored procedure on the connection and transaction taken from the caller's descriptor.
 * Five update methods send an id and return the last Int64 the procedure yields. The "Ultimos"
 * readers fetch the newest compressed XML rows of one kind inside a date range. The insert methods
 * push whole DataTables as table-valued parameters. GetAllPeriodoHistorificacion can enrich each
 * period with a text built by GetUltimaActividadTexto, which opens its own descriptor and chains
 * those readers with entity lookups. Readers that build lists return null rather than an empty
 * list when no row arrives.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        /// <summary>
        /// Runs sp_FirmarXmlComprimidos with idActual in the caller's transaction and returns the
        /// Int64 in column 0 of the last row read, or 0 when there is no row or the reader is null.
        /// </summary>
        public long ActualizarFechaFirmaXmlComprimidos(ITransactionDescriptor td, long idActual)        
        {
            // The converted descriptor supplies both the SqlConnection the command is created on
            // and the SqlTransaction it must join.
            SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = ctd.SqlConnection.CreateCommand())
            {
                // SqlClient refuses to execute a command on a connection that has a pending local
                // transaction unless the command is enlisted in it, so this assignment is
                // required, not optional.
                cmd.Transaction = ctd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "BelreVex.sp_FirmarXmlComprimidos";

                SqlParameter prmIdActual = AddParameter(cmd, "IdActual", DbType.Int64, idActual);

                // Starting at 0 makes 0 the result for an empty result set, so callers cannot tell
                // "no row" from a row whose value is 0.
                long id = 0;
                using (SqlDataReader dr = this.ExecuteReader(cmd, CommandBehavior.Default))
                {
                    // The null check makes a null reader behave like an empty result; every row
                    // overwrites id, so with several rows the last one wins.
                    while (dr != null && dr.Read())
                    {
                        // GetInt64 throws if column 0 is not a bigint or holds DBNull, so the
                        // procedure's first column must be a non-null bigint.
                        id = dr.GetInt64(0);
                    }
                }

                return id;
            }
        }

        /// <summary>
        /// Same pattern as ActualizarFechaFirmaXmlComprimidos, calling
        /// sp_FirmarBitacoraCfeParaFirmar: column 0 of the last row, or 0 when nothing comes back.
        /// </summary>
        public long ActualizarFechaFirmaBitacoraCfeParaFirmar(ITransactionDescriptor td, long idActual)
        {
            SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = ctd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = ctd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "BelreVex.sp_FirmarBitacoraCfeParaFirmar";

                SqlParameter prmIdActual = AddParameter(cmd, "IdActual", DbType.Int64, idActual);

                long id = 0;
                using (SqlDataReader dr = this.ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (dr != null && dr.Read())
                    {
                        id = dr.GetInt64(0);
                    }
                }

                return id;
            }
        }

        /// <summary>
        /// Same pattern with sp_FirmarSobresEmitidosXmlComprimidos; the returned value is column 0
        /// of the final row, defaulting to 0.
        /// </summary>
        public long ActualizarFechaHoraSobresEmitidosXmlComprimidos(ITransactionDescriptor td, long idActual)
        {
            SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = ctd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = ctd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "BelreVex.sp_FirmarSobresEmitidosXmlComprimidos";

                SqlParameter prmIdActual = AddParameter(cmd, "IdActual", DbType.Int64, idActual);

                long id = 0;
                using (SqlDataReader dr = this.ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (dr != null && dr.Read())
                    {
                        id = dr.GetInt64(0);
                    }
                }

                return id;
            }
        }

        /// <summary>
        /// Same pattern with sp_FirmarSobreCfeRecibidosXmlComprimidos; only the last row's first
        /// column survives the loop.
        /// </summary>
        public long ActualizarFechaHoraAltaSobreCfeRecibidosXmlComprimidos(ITransactionDescriptor td, long idActual)
        {
            SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = ctd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = ctd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "BelreVex.sp_FirmarSobreCfeRecibidosXmlComprimidos";

                SqlParameter prmIdActual = AddParameter(cmd, "IdActual", DbType.Int64, idActual);

                long id = 0;
                using (SqlDataReader dr = this.ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (dr != null && dr.Read())
                    {
                        id = dr.GetInt64(0);
                    }
                }

                return id;
            }
        }

        /// <summary>
        /// Same pattern with sp_FirmarSobresRecibidosXmlComprimidos; an empty result or null reader
        /// yields 0.
        /// </summary>
        public long ActualizarFechaHoraAltaSobresRecibidosXmlComprimidos(ITransactionDescriptor td, long idActual)
        {
            SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = ctd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = ctd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "BelreVex.sp_FirmarSobresRecibidosXmlComprimidos";

                SqlParameter prmIdActual = AddParameter(cmd, "IdActual", DbType.Int64, idActual);

                long id = 0;
                using (SqlDataReader dr = this.ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (dr != null && dr.Read())
                    {
                        id = dr.GetInt64(0);
                    }
                }

                return id;
            }
        }

        /// <summary>
        /// Inserts one execution record through sp_EjecucionHistorificadaInsert with the four
        /// values of ejec; the int from ExecuteCommand is stored in res and never read, so success
        /// is signalled only by the absence of an exception.
        /// </summary>
        public void InsertEjecucionHistorificada(ITransactionDescriptor td, EjecucionHistorificada ejec)
        {
            SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);

            using(SqlCommand cmd = ctd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = ctd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "BelreVex.sp_EjecucionHistorificadaInsert";

                SqlParameter prmCantidadRegistros = AddParameter(cmd, "CantidadRegistros", DbType.Int32, ejec.CantidadRegistros);
                // DuracionTotal and PeriodosHistorificados travel as strings, so the procedure
                // receives whatever text ejec holds and no numeric duration.
                SqlParameter prmDuracionTotal = AddParameter(cmd, "DuracionTotal", DbType.String, ejec.DuracionTotal);
                // DbType.DateTime maps to SQL datetime, which rounds to about 3 ms and cannot hold
                // years before 1753, so a default DateTime start date fails here.
                SqlParameter prmFechaInicio = AddParameter(cmd, "FechaInicioEjecucion", DbType.DateTime, ejec.FechaInicioEjecucion);
                SqlParameter prmPeriodos = AddParameter(cmd, "PeriodosHistorificados", DbType.String, ejec.PeriodosHistorificados);

                int res = ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Reads every period from sp_GetAllPeriodoHistorificacion through
        /// FillPeriodoHistorificacion; when cargarDatosAdicionales is true each period also gets
        /// ProximoAHistorificar from GetUltimaActividadTexto over its FechaDesde–FechaHasta range.
        /// </summary>
        public List<PeriodoHistorificacion> GetAllPeriodoHistorificacion(ITransactionDescriptor td, bool cargarDatosAdicionales)
        {
            SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);

            using(SqlCommand cmd = ctd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = ctd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "BelreVex.sp_GetAllPeriodoHistorificacion";

                // The list is created only when the first row arrives, so with no periods the
                // method returns null and callers must check for it.
                List<PeriodoHistorificacion> listaAux = null;
                using(SqlDataReader dr = this.ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while(dr != null && dr.Read())
                    {
                        if (listaAux == null)
                            listaAux = new List<PeriodoHistorificacion>();

                        PeriodoHistorificacion periodo = FillPeriodoHistorificacion(dr);

                        // Each enriched period costs up to four range queries plus entity lookups
                        // on a separate descriptor, all issued while this reader is still open, so
                        // the total work grows with the number of periods.
                        if (cargarDatosAdicionales)
                        {
                            //Actualizar PeriodoHistorificacion.ProximoAHistorificar
                            periodo.ProximoAHistorificar = GetUltimaActividadTexto(periodo.FechaDesde, periodo.FechaHasta);
                        }

                        listaAux.Add(periodo);
                    }
                    return listaAux;
                }
            }   
        }

        /// <summary>
        /// Builds a text for the latest activity in a date range by checking, in fixed priority,
        /// emitted CFEs, emitted envelopes, received CFEs and received envelopes, each asked for
        /// top 1. The first kind that has a row decides the label and date. A range with both an
        /// emitted CFE and a received envelope therefore reports only the CFE. It returns null when
        /// all four are empty.
        /// </summary>
        private string GetUltimaActividadTexto(DateTime fdesde, DateTime fhasta)
        {
            // The lookups run on a new descriptor from GetTransactionDescriptor(false), not the
            // caller's, and it is disposed when the method leaves the block, including on the
            // early returns.
            using (ITransactionDescriptor td = GetTransactionDescriptor(false))
            {
                List<CfeEmitidoXmlComprimido> ultimosCfeEmitidos = GetUltimosCfeEmitidoXmlComprimidos(td, fdesde, fhasta, 1);
                if (ultimosCfeEmitidos != null && ultimosCfeEmitidos.Count > 0)
                {
                    //Obtiene el último
                    CfeEmitido cfe = GetCfeEmitido(td, ultimosCfeEmitidos[0].Id, false, false, false, false);
                    // FechaFirma may be null, giving "CFE Emitido " with nothing after the space.
                    // In a custom format ":" is the culture's time separator while "-" is literal,
                    // so the time part can vary by culture.
                    return "CFE Emitido " + (cfe.FechaFirma != null ? ((DateTime)cfe.FechaFirma).ToString("dd-MM-yyyy HH:mm:ss") : "");
                }
                else
                {
                    // Reached only when the range has no emitted CFE; emitted envelopes are the
                    // second choice.
                    List<SobreEmitidoXmlComprimido> ultimosSobresEmitidos = GetUltimosSobreEmitidoXmlComprimidos(td, fdesde, fhasta, 1);
                    if (ultimosSobresEmitidos != null && ultimosSobresEmitidos.Count > 0)
                    {
                        SobreEmitido sobre = GetSobreEmitido(td, ultimosSobresEmitidos[0].Id, false, false);
                        return "Sobres Emitido " + sobre.FechaHoraSobre.ToString("dd-MM-yyyy HH:mm:ss");
                    }
                    else
                    {
                        //CfeRecibidoXmlComprimido
                        List<CfeRecibidoXmlComprimido> ultimosCfeRecibidos = GetUltimosCfeRecibidoXmlComprimidos(td, fdesde, fhasta, 1);
                        if (ultimosCfeRecibidos != null && ultimosCfeRecibidos.Count > 0)
                        {
                            // The received CFE's own row gives no date here; its IdSobreRecibido
                            // is followed to the envelope, and that envelope's FechaHoraAlta is
                            // what gets reported, so this branch costs two lookups.
                            CfeRecibido cfe = GetCfeRecibido(td, ultimosCfeRecibidos[0].Id, false, false, false);
                            SobreRecibido sobre = GetSobreRecibido(td, cfe.IdSobreRecibido, false, false);
                            return "CFE Recibido " + sobre.FechaHoraAlta.ToString("dd-MM-yyyy HH:mm:ss");
                        }
                        else
                        {
                            // Received envelopes are the last fallback; if they are empty too,
                            // control falls through to the null return.
                            List<SobreRecibidoXmlComprimido> ultimosSobresRecibidos = GetUltimosSobreRecibidoXmlComprimidos(td, fdesde, fhasta, 1);
                            if (ultimosSobresRecibidos != null && ultimosSobresRecibidos.Count > 0)
                            {
                                SobreRecibido sobre = GetSobreRecibido(td, ultimosSobresRecibidos[0].Id, false, false);
                                return "Sobre Recibido " + sobre.FechaHoraAlta.ToString("dd-MM-yyyy HH:mm:ss");
                            }
                        }
                    }
                    
                }
            }
            // Reached when no kind had a row in the range, which leaves ProximoAHistorificar null
            // for that period.
            return null;
        }

        /// <summary>
        /// Finds the period for fechaXml through sp_GetPeriodoHistorificacionByFechaNueva; the loop
        /// keeps the last row read and the result is null when the procedure yields none.
        /// </summary>
        public PeriodoHistorificacion GetPeriodoByFechaXml(ITransactionDescriptor td, DateTime fechaXml)
        {
            SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = ctd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = ctd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "BelreVex.sp_GetPeriodoHistorificacionByFechaNueva";

                SqlParameter prmFechaUltima = AddParameter(cmd, "FechaXml", DbType.DateTime, fechaXml);

                PeriodoHistorificacion periodo = null;
                // CommandBehavior.SingleRow tells the provider that one row is expected, so at
                // most the first row is normally delivered to the loop.
                using (SqlDataReader dr = this.ExecuteReader(cmd, CommandBehavior.SingleRow))
                {

                    while (dr != null && dr.Read())
                    {
                        periodo = FillPeriodoHistorificacion(dr);
                    }

                    return periodo;
                }
            }
        }

        /// <summary>
        /// Returns the newest emitted compressed CFE rows in the range, limited by top, each built
        /// by ReadCfeEmitidoXmlComprimido from the current row and its column 0 id; the result is
        /// null when no row arrives.
        /// </summary>
        public List<CfeEmitidoXmlComprimido> GetUltimosCfeEmitidoXmlComprimidos(ITransactionDescriptor td, 
            DateTime fechaDesde, DateTime fechaHasta, int top)
        {
            SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = ctd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = ctd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "BelreVex.sp_GetUltimosCfeEmitidoXmlComprimidos";

                SqlParameter prmFechaDesde = AddParameter(cmd, "FechaDesde", DbType.DateTime, fechaDesde);
                // fechaHasta is sent 24 hours later, so a fechaHasta at midnight of the 10th goes
                // out as midnight of the 11th, with any time part kept; callers that already pass
                // the next day widen the range by one more day.
                SqlParameter prmFechaHasta = AddParameter(cmd, "FechaHasta", DbType.DateTime, fechaHasta.AddDays(1));
                SqlParameter prmTop = AddParameter(cmd, "Top", DbType.Int32, top);

                List<CfeEmitidoXmlComprimido> resultados = null;
                using (SqlDataReader dr = this.ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (dr != null && dr.Read())
                    {
                        if (resultados == null)
                            resultados = new List<CfeEmitidoXmlComprimido>();


                        // Column 0 is read as the id before the row is mapped, so the procedure's
                        // first column must be the non-null bigint key.
                        resultados.Add(ReadCfeEmitidoXmlComprimido(dr, dr.GetInt64(0), true));
                    }

                    return resultados;
                }
            }
        }

        /// <summary>
        /// Same range and top handling as GetUltimosCfeEmitidoXmlComprimidos for received CFEs,
        /// mapped by FillCfeRecibidoXmlComprimido; null when empty.
        /// </summary>
        public List<CfeRecibidoXmlComprimido> GetUltimosCfeRecibidoXmlComprimidos(ITransactionDescriptor td, 
            DateTime fechaDesde, DateTime fechaHasta, int top)
        {
            SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = ctd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = ctd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "BelreVex.sp_GetUltimosCfeRecibidoXmlComprimidos";

                SqlParameter prmFechaDesde = AddParameter(cmd, "FechaDesde", DbType.DateTime, fechaDesde);
                // Like the other readers, the upper bound is fechaHasta plus one day.
                SqlParameter prmFechaHasta = AddParameter(cmd, "FechaHasta", DbType.DateTime, fechaHasta.AddDays(1));
                SqlParameter prmTop = AddParameter(cmd, "Top", DbType.Int32, top);

                List<CfeRecibidoXmlComprimido> resultados = null;
                using (SqlDataReader dr = this.ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (dr != null && dr.Read())
                    {
                        if (resultados == null)
                            resultados = new List<CfeRecibidoXmlComprimido>();

                        resultados.Add(FillCfeRecibidoXmlComprimido(dr, dr.GetInt64(0), true));
                    }

                    return resultados;
                }
            }
        }

        /// <summary>
        /// Same range and top handling for emitted envelopes, mapped by
        /// FillSobreEmitidoXmlComprimido with the column 0 id; null when empty.
        /// </summary>
        public List<SobreEmitidoXmlComprimido> GetUltimosSobreEmitidoXmlComprimidos(ITransactionDescriptor td, 
            DateTime fechaDesde, DateTime fechaHasta, int top)
        {
            SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = ctd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = ctd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "BelreVex.sp_GetUltimosSobreEmitidoXmlComprimidos";

                SqlParameter prmFechaDesde = AddParameter(cmd, "FechaDesde", DbType.DateTime, fechaDesde);
                SqlParameter prmFechaHasta = AddParameter(cmd, "FechaHasta", DbType.DateTime, fechaHasta.AddDays(1));
                SqlParameter prmTop = AddParameter(cmd, "Top", DbType.Int32, top);

                List<SobreEmitidoXmlComprimido> resultados = null;
                using (SqlDataReader dr = this.ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (dr != null && dr.Read())
                    {
                        if (resultados == null)
                            resultados = new List<SobreEmitidoXmlComprimido>();

                        resultados.Add(FillSobreEmitidoXmlComprimido(dr, dr.GetInt64(0), true));
                    }
                    return resultados;
                }
            }
        }

        /// <summary>
        /// Same range and top handling for received envelopes, mapped by
        /// FillSobreRecibidoXmlComprimido; null when empty.
        /// </summary>
        public List<SobreRecibidoXmlComprimido> GetUltimosSobreRecibidoXmlComprimidos(ITransactionDescriptor td,
            DateTime fechaDesde, DateTime fechaHasta, int top)
        {
            SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = ctd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = ctd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "BelreVex.sp_GetUltimosSobreRecibidoXmlComprimidos";

                SqlParameter prmFechaDesde = AddParameter(cmd, "FechaDesde", DbType.DateTime, fechaDesde);
                SqlParameter prmFechaHasta = AddParameter(cmd, "FechaHasta", DbType.DateTime, fechaHasta.AddDays(1));
                SqlParameter prmTop = AddParameter(cmd, "Top", DbType.Int32, top);

                List<SobreRecibidoXmlComprimido> resultados = null;
                using (SqlDataReader dr = this.ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (dr != null && dr.Read())
                    {
                        if (resultados == null)
                            resultados = new List<SobreRecibidoXmlComprimido>();


                        resultados.Add(FillSobreRecibidoXmlComprimido(dr, dr.GetInt64(0), true));
                    }

                    return resultados;
                }
            }
        }

        /// <summary>
        /// Same range and top handling for the sign log through sp_GetUltimosBitacoraCfeParaFirmar;
        /// FillBitacoraCfeParaFirmar takes the row and the column 0 id, with no third flag.
        /// </summary>
        public List<BitacoraCfeParaFirmar> GetUltimosBitacoraCfeParaFirmar(ITransactionDescriptor td,
          DateTime fechaDesde, DateTime fechaHasta, int top)
        {
            SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = ctd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = ctd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "BelreVex.sp_GetUltimosBitacoraCfeParaFirmar";

                SqlParameter prmFechaDesde = AddParameter(cmd, "FechaDesde", DbType.DateTime, fechaDesde);
                // The upper bound is again shifted one day forward before sending.
                SqlParameter prmFechaHasta = AddParameter(cmd, "FechaHasta", DbType.DateTime, fechaHasta.AddDays(1));
                SqlParameter prmTop = AddParameter(cmd, "Top", DbType.Int32, top);

                List<BitacoraCfeParaFirmar> resultados = null;
                using (SqlDataReader dr = this.ExecuteReader(cmd, CommandBehavior.Default))
                {
                    while (dr != null && dr.Read())
                    {
                        if (resultados == null)
                            resultados = new List<BitacoraCfeParaFirmar>();


                        resultados.Add(FillBitacoraCfeParaFirmar(dr, dr.GetInt64(0)));
                    }

                    return resultados;
                }
            }
        }

        /// <summary>
        /// Sends the whole empresas table to sp_Empresa_CheckIfExits as a single table-valued
        /// parameter, so rows go in one round trip; the int from ExecuteCommand is kept in i and
        /// not used.
        /// </summary>
        public void InsertEmpresasIfNotExists(ITransactionDescriptor td, DataTable empresas)
        {
            SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = ctd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = ctd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "BelreVex.sp_Empresa_CheckIfExits";

                // For a Structured parameter the DataTable's columns must match, in order and
                // type, the SQL table type declared for Empresas, or SqlClient fails the call.
                AddSqlDbParameter(cmd, "Empresas", SqlDbType.Structured, empresas);

                var i = ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Picks the insert procedure from tipo, then sends xmlComprimido as a table-valued
        /// parameter in the caller's transaction; five values have their own procedure and any
        /// other value goes to sp_XmlComprimido_Insert.
        /// </summary>
        public void InsertXmlComprimido(ITransactionDescriptor td, DataTable xmlComprimido, XmlComprimido tipo)
        {
            // Every case, default included, overwrites sp, so the empty start value never reaches
            // CommandText.
            string sp = "";
            switch (tipo)
            {
                case Common.Xml.XmlComprimido.CfeEmitidoXmlComprimido:
                    {
                        sp = "BelreVex.sp_CfeEmitidoXmlComprimido_Insert";
                        break;
                    }

                case Common.Xml.XmlComprimido.CfeRecibidoXmlComprimido:
                    {
                        sp = "BelreVex.sp_CfeRecibidoXmlComprimido_Insert";
                        break;
                    }

                case Common.Xml.XmlComprimido.SobreEmitidoXmlComprimido:
                    {
                        sp = "BelreVex.sp_SobreEmitidoXmlComprimido_Insert";
                        break;
                    }

                case Common.Xml.XmlComprimido.SobreRecibidoXmlComprimido:
                    {
                        sp = "BelreVex.sp_SobreRecibidoXmlComprimido_Insert";
                        break;
                    }

                case Common.Xml.XmlComprimido.RazonRechazo:
                    {
                        sp = "BelreVex.sp_RazonRechazoXmlComprimido_Insert";
                        break;
                    }

                // Any tipo without its own case, whether a named member or a cast integer, lands
                // here rather than throwing.
                default:
                    {
                        sp = "BelreVex.sp_XmlComprimido_Insert";
                        break;
                    }
            }

            // The descriptor is converted only after the switch, so the choice of procedure
            // depends on tipo alone.
            SqlTransactionDescriptor ctd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = ctd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = ctd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = sp;

                // The table must fit the table type that the selected procedure declares for
                // XmlComprimido, so the DataTable has to be built for the same tipo passed in.
                SqlParameter prmXmlComprimidos = AddSqlDbParameter(cmd, "XmlComprimido", SqlDbType.Structured, xmlComprimido);

                ExecuteCommand(cmd);
            }
        }
    }
}
