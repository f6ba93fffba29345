/*
 * Reads and writes per-company settings, CFE usage counts, company sign-ups and cancellations, and
 * price-list log entries through SQL Server stored procedures. Each public method converts the
 * transaction descriptor, runs its commands on that connection and transaction, and turns rows
 * into entities with the private mappers further down. Result lists stay null until the first row
 * arrives, so callers get null rather than an empty list when nothing matches.
 * CalcularCantidadCfePorEmpresa writes one system parameter per past month, and
 * ObtenerCantidadCfePorEmpresaMes later looks up that same parameter to report whether a month is
 * fully calculated, so the two depend on sharing the name format.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Entities.Sumpays;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        /// <summary>
        /// Runs seven stored procedures one after another on the same transaction, each keyed only
        /// by the company id, and assembles their results into one object. Debe and RetencionDebe
        /// come from a single row each, while Haber, Monedas, Sucursales, Libros and RetencionHaber
        /// come from any number of rows.
        /// </summary>
        public BelreVex.Cfe.Common.Entities.ExportacionMemory CargarConfiguracionExportacionMemory(ITransactionDescriptor td, int idEmpresa)
        {
            // Set to true by any row from any of the seven procedures, so a single row anywhere is
            // enough for the method to return the object.
            bool parameterExists = false;
            BelreVex.Cfe.Common.Entities.ExportacionMemory em = new Common.Entities.ExportacionMemory();
            em.IdEmpresa = idEmpresa;

            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "atrx_CfeSettingsExportacionMemory_GetDebe";
                SqlParameter param = AddParameter(cmd, "@IdEmpresa", DbType.Int32, idEmpresa);

                // SingleRow means only the first row is read, and Debe keeps its default value
                // when the procedure returns nothing.
                using (SqlDataReader reader = this.ExecuteReader(cmd, System.Data.CommandBehavior.SingleRow))
                {
                    if (reader != null && reader.Read())
                    {
                        em.Debe = this.GetExportacionMemoryDebe(reader);
                        parameterExists = true;
                    }
                }
            }

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "atrx_CfeSettingsExportacionMemory_GetHaber";
                SqlParameter param = AddParameter(cmd, "@IdEmpresa", DbType.Int32, idEmpresa);

                using (SqlDataReader reader = this.ExecuteReader(cmd))
                {
                    // Stays null until the first row, so em.Haber ends up null rather than empty
                    // when the company has no rows; the other list sections below follow the same
                    // rule.
                    List<ExportacionMemoryHaber> haber = null;
                    while (reader != null && reader.Read())
                    {
                        if (haber == null)
                            haber = new List<ExportacionMemoryHaber>();
                        haber.Add(GetExportacionMemoryHaber(reader));
                        parameterExists = true;
                    }
                    em.Haber = haber;
                }
            }

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "atrx_CfeSettingsExportacionMemory_GetMonedas";
                SqlParameter param = AddParameter(cmd, "@IdEmpresa", DbType.Int32, idEmpresa);

                using (SqlDataReader reader = this.ExecuteReader(cmd))
                {
                    List<ExportacionMemoryMoneda> monedas = null;
                    while (reader != null && reader.Read())
                    {
                        if (monedas == null)
                            monedas = new List<ExportacionMemoryMoneda>();
                        monedas.Add(GetExportacionMemoryMoneda(reader));
                        parameterExists = true;
                    }
                    em.Monedas = monedas;
                }
            }

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "atrx_CfeSettingsExportacionMemory_GetSucursales";
                SqlParameter param = AddParameter(cmd, "@IdEmpresa", DbType.Int32, idEmpresa);

                using (SqlDataReader reader = this.ExecuteReader(cmd))
                {
                    List<ExportacionMemorySucursal> sucursales = null;
                    while (reader != null && reader.Read())
                    {
                        if (sucursales == null)
                            sucursales = new List<ExportacionMemorySucursal>();
                        sucursales.Add(GetExportacionMemorySucursal(reader));
                        parameterExists = true;
                    }
                    em.Sucursales = sucursales;
                }
            }

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "atrx_CfeSettingsExportacionMemory_GetLibro";
                SqlParameter param = AddParameter(cmd, "@IdEmpresa", DbType.Int32, idEmpresa);

                using (SqlDataReader reader = this.ExecuteReader(cmd))
                {
                    List<ExportacionMemoryLibro> libros = null;
                    while (reader != null && reader.Read())
                    {
                        if (libros == null)
                            libros = new List<ExportacionMemoryLibro>();
                        libros.Add(GetExportacionMemoryLibro(reader));
                        parameterExists = true;
                    }
                    em.Libros = libros;
                }
            }

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "atrx_CfeSettingsExportacionMemory_GetRetencionDebe";
                SqlParameter param = AddParameter(cmd, "@IdEmpresa", DbType.Int32, idEmpresa);

                // Same single-row rule as Debe: RetencionDebe is left at its default when no row
                // comes back.
                using (SqlDataReader reader = this.ExecuteReader(cmd, System.Data.CommandBehavior.SingleRow))
                {
                    if (reader != null && reader.Read())
                    {
                        em.RetencionDebe = this.GetExportacionMemoryRetencionDebe(reader);
                        parameterExists = true;
                    }
                }
            }

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "atrx_CfeSettingsExportacionMemory_GetRetencionHaber";
                SqlParameter param = AddParameter(cmd, "@IdEmpresa", DbType.Int32, idEmpresa);

                using (SqlDataReader reader = this.ExecuteReader(cmd))
                {
                    List<ExportacionMemoryHaberRetencion> retencionHaber = null;
                    while (reader != null && reader.Read())
                    {
                        if (retencionHaber == null)
                            retencionHaber = new List<ExportacionMemoryHaberRetencion>();
                        retencionHaber.Add(GetExportacionMemoryHaberRetencion(reader));
                        parameterExists = true;
                    }
                    em.RetencionHaber = retencionHaber;
                }
            }

            // For example, if only the Monedas procedure returns two rows, the object is returned
            // with two Monedas and every other section null or default; if no procedure returns a
            // row, the caller gets null.
            return (parameterExists) ? em : null;
        }

        /// <summary>
        /// Runs the insert-after-count procedure once for each company returned by GetAllEmpresa,
        /// passing that company's production date and ERP flag along with the shared month count
        /// and cajas flag. It then records each of the previous mesesHaciaAtras months as
        /// calculated.
        /// </summary>
        public void CalcularCantidadCfePorEmpresa(ITransactionDescriptor td, int mesesHaciaAtras, bool calculoCajas)
        {
            List<Empresa> empresasActivas = this.GetAllEmpresa(td);
            foreach (var empresa in empresasActivas)
            {
                SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
                // Each company gets its own command, and the finally block disposes it even when
                // ExecuteCommand throws; an exception still stops the loop for the remaining
                // companies.
                SqlCommand cmd = sqlTd.SqlConnection.CreateCommand();
                try
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Transaction = sqlTd.SqlTransaction;
                    cmd.CommandText = "atrx_CfeRutinas_InsertarLuegoDeCalcularCantidadCFE";
                    AddParameter(cmd, "@MesesHaciaAtras", DbType.Int32, mesesHaciaAtras);
                    AddParameter(cmd, "@IdEmpresa", DbType.Int32, empresa.Id);
                    AddParameter(cmd, "@FechaSalidaProduccion", DbType.DateTime, empresa.FechaSalidaProduccion);
                    AddParameter(cmd, "@TieneFuncionesErp", DbType.Boolean, empresa.TieneFuncionesErp);
                    AddParameter(cmd, "@ProcesarCajas", DbType.Boolean, calculoCajas);
                    ExecuteCommand(cmd);
                }
                finally
                {
                    if (cmd != null)
                        cmd.Dispose();
                }
            }

            // With mesesHaciaAtras = 3 the loop visits the three months before the current one,
            // and zero or a negative value skips marking entirely.
            for (int i = 1; i <= mesesHaciaAtras; i++)
            {
                DateTime fecha = DateTime.Now.AddMonths(-i);
                // The date is shifted by whole months first and then pinned to day 1, so only year
                // and month feed the name. That yyyy-MM suffix must match the lookup in
                // ObtenerCantidadCfePorEmpresaMes.
                fecha = new DateTime(fecha.Year, fecha.Month, 1);
                string nombreParametro = "cantidadCfeCalculada_" + fecha.ToString("yyyy-MM");
                ParametroNvDeSistema parametroCalculoCantidadCfePorMesAnterior = ParametroNvDeSistema.Get(nombreParametro);
                // A parameter is inserted only when none exists under that name, so recalculating
                // a month that is already marked leaves its parameter untouched.
                if (parametroCalculoCantidadCfePorMesAnterior == null)
                {
                    parametroCalculoCantidadCfePorMesAnterior = new ParametroNvDeSistema();
                    parametroCalculoCantidadCfePorMesAnterior.Nombre = nombreParametro;
                    parametroCalculoCantidadCfePorMesAnterior.Valor = "OK";
                    parametroCalculoCantidadCfePorMesAnterior.Insert();
                }
            }
        }

        public List<CfeCantidadFecha> ObtenerCantidadCfePorEmpresa(ITransactionDescriptor td, int? idEmpresa, int mesesHaciaAtras)
        {
            List<CfeCantidadFecha> lstCfesCantidadFecha = null;
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "atrx_CfeRutinas_ObtenerCantidadCfePorEmpresaPorMes";
                if (idEmpresa.HasValue)
                    AddParameter(cmd, "@IdEmpresa", DbType.Int32, idEmpresa.Value);
                AddParameter(cmd, "@MesesHaciaAtras", DbType.Int32, mesesHaciaAtras);

                using (SqlDataReader reader = this.ExecuteReader(cmd))
                {
                    while (reader != null && reader.Read())
                    {
                        if (lstCfesCantidadFecha == null)
                            lstCfesCantidadFecha = new List<CfeCantidadFecha>();
                        lstCfesCantidadFecha.Add(MapCfeCantidadFecha(reader));
                    }
                }
            }
            if (lstCfesCantidadFecha == null)
                return null;

            // Integer division compares the average rows per month with the number of distinct
            // companies. mesesHaciaAtras must not be zero to get here, and the modulo below needs
            // it to be at least 2.
            int cantEmpresas = lstCfesCantidadFecha.Select(c => c.IdEmpresa).Distinct().Count();
            if ((lstCfesCantidadFecha.Count() / mesesHaciaAtras) < cantEmpresas)
            {
                // Worked example with mesesHaciaAtras = 3, two companies and 5 rows: 5 / 3 = 1,
                // which is below 2, so padding runs. Indexes 0, 2 and 4 satisfy i % 2 == 0, so a
                // placeholder is inserted before each of those rows, and the list grows to 8 rows.
                List<CfeCantidadFecha> newLstCfeCantidadFecha = new List<CfeCantidadFecha>();
                for (int i = 0; i < lstCfesCantidadFecha.Count; i++)
                {
                    // The placeholder copies the identity and distributor fields of the row it
                    // precedes, has all counts at zero, is marked disabled and is dated one month
                    // after that row.
                    if (i % (mesesHaciaAtras - 1) == 0)
                        newLstCfeCantidadFecha.Add(new CfeCantidadFecha()
                        {
                            IdEmpresa = lstCfesCantidadFecha[i].IdEmpresa,
                            CantidadCfeEmitido = 0,
                            CantidadCfeRecibido = 0,
                            CantidadCfeIntegracion = 0,
                            Deshabilitada = true,
                            Fecha = lstCfesCantidadFecha[i].Fecha.AddMonths(1),
                            FechaSalidaProd = lstCfesCantidadFecha[i].FechaSalidaProd,
                            RazonSocial = lstCfesCantidadFecha[i].RazonSocial,
                            RutEmpresa = lstCfesCantidadFecha[i].RutEmpresa,
                            NombreDistribuidor = lstCfesCantidadFecha[i].NombreDistribuidor,
                            RutDistribuidor = lstCfesCantidadFecha[i].RutDistribuidor,
                        });
                    newLstCfeCantidadFecha.Add(lstCfesCantidadFecha[i]);
                }
                return newLstCfeCantidadFecha;
            }
            return lstCfesCantidadFecha;
        }
        /// <summary>
        /// Returns the companies signed up or cancelled in a date range, or null when there are
        /// none. Both bounds drop their time part. The upper bound moves to midnight of the day
        /// after fechaHasta, so any time on that last day still falls before the bound.
        /// </summary>
        public List<EmpresaWs> ObtenerAltasYBajasDeEmpresas(ITransactionDescriptor td, DateTime fechaDesde, DateTime fechaHasta)
        {
            List<EmpresaWs> empresasWs = null;
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "atrx_CfeRutinas_ObtenerAltasYBajasDeEmpresas";
                AddParameter(cmd, "@FechaDesde", DbType.DateTime, new DateTime(fechaDesde.Year, fechaDesde.Month, fechaDesde.Day));
                AddParameter(cmd, "@FechaHasta", DbType.DateTime, new DateTime(fechaHasta.Year, fechaHasta.Month, fechaHasta.Day).AddDays(1));

                using (SqlDataReader reader = this.ExecuteReader(cmd))
                {
                    while (reader != null && reader.Read())
                    {
                        if (empresasWs == null)
                            empresasWs = new List<EmpresaWs>();
                        empresasWs.Add(MapEmpresaWs(reader));
                    }
                }
            }
            return empresasWs;
        }

        /// <summary>
        /// Expects columns in the order RUT, business name, type text, date and date-type text. Any
        /// type text other than "ALTA" maps to Baja.
        /// </summary>
        private EmpresaWs MapEmpresaWs(IDataRecord record)
        {
            EmpresaWs ew = new EmpresaWs();
            ew.Rut = record.GetStringOrDefault(0); //RutEmpresa
            ew.RazonSocial = record.GetStringOrDefault(1); //RazonSocial

            string varType = record.GetString(2);
            if (varType == "ALTA")
            {
                ew.Tipo = BelreVex.Cfe.Common.Entities.Sumpays.EmpresaWsType.Alta;
            }
            else //BAJA
            {
                ew.Tipo = BelreVex.Cfe.Common.Entities.Sumpays.EmpresaWsType.Baja;
            }
            ew.FechaAltaBaja = record.GetDateTime(3);
            string fechaType = record.GetString(4);
            switch (fechaType)
            {
                case "ACTIVA":
                    ew.TipoFecha = BelreVex.Cfe.Common.Entities.Sumpays.FechaAltaBajaType.ACTIVA;
                    break;
                case "DEALTA_BAJA":
                    ew.TipoFecha = BelreVex.Cfe.Common.Entities.Sumpays.FechaAltaBajaType.DEALTA_BAJA;
                    break;
                case "FECHAANTIGUA":
                    ew.TipoFecha = BelreVex.Cfe.Common.Entities.Sumpays.FechaAltaBajaType.FECHAANTIGUA;
                    break;
                case "PERIODODESECHADO":
                    ew.TipoFecha = BelreVex.Cfe.Common.Entities.Sumpays.FechaAltaBajaType.PERIODODESECHADO;
                    break;
                // An unrecognized date type throws, which aborts the whole read in
                // ObtenerAltasYBajasDeEmpresas instead of skipping the row.
                default:
                    throw new ApplicationException("Tipo de fecha desconocido en SqlServerDalServices.GetEmpresaWs");
            }
            return ew;
        }

        /// <summary>
        /// Returns the per-company counts for one calendar month together with a flag saying
        /// whether that month was marked by CalcularCantidadCfePorEmpresa.
        /// </summary>
        public CfeCantidadFechaResponse ObtenerCantidadCfePorEmpresaMes(ITransactionDescriptor td, int mes, int anio)
        {
            List<CfeCantidadFecha> lstCfesCantidadFecha = null;
            DateTime fecha;
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "atrx_CfeRutinas_ObtenerCantidadCfePorEmpresaMes";
                // An out-of-range mes or anio makes this constructor throw before the procedure
                // runs.
                fecha = new DateTime(anio, mes, 1);
                AddParameter(cmd, "@Fecha", DbType.DateTime, fecha);

                using (SqlDataReader reader = this.ExecuteReader(cmd))
                {
                    while (reader != null && reader.Read())
                    {
                        if (lstCfesCantidadFecha == null)
                            lstCfesCantidadFecha = new List<CfeCantidadFecha>();
                        lstCfesCantidadFecha.Add(MapCfeCantidadFecha(reader));
                    }
                }
            }

            // SumarioDeUso is null when there are no rows. FechaTotalmenteCalculada is true only
            // if the cantidadCfeCalculada_ parameter for that year-month exists, and that is
            // independent of whether rows came back.
            return new CfeCantidadFechaResponse() { SumarioDeUso = lstCfesCantidadFecha, FechaTotalmenteCalculada = (ParametroNvDeSistema.Get("cantidadCfeCalculada_" + fecha.ToString("yyyy-MM")) != null) };
        }
    
        /// <summary>
        /// Shared by both count queries, so both procedures must return the same column layout.
        /// Columns 6 and 7 are not stored on the entity. They are read only to work out
        /// Deshabilitada when column 17 carries no value.
        /// </summary>
        private CfeCantidadFecha MapCfeCantidadFecha(SqlDataReader record)
        {
            CfeCantidadFecha ccf = new CfeCantidadFecha()
            {
                Fecha = record.GetDateTime(0),
                CantidadCfeEmitido = record.GetInt32(1),
                CantidadCfeRecibido = record.GetInt32(2),
                IdEmpresa = record.GetInt32(3),
                RazonSocial = record.GetString(4),
                RutEmpresa = record.GetString(5),
                FechaSalidaProd = record.GetDateTime(8),
                NombreDistribuidor = record.GetStringOrDefault(9),
                CantidadCfeIntegracion = record.GetInt32OrDefault(10),
                RutDistribuidor = record.GetStringOrDefault(11),
                TiposCfe = record.GetStringOrDefault(12),
                CantidadCfeEmitidosAnual = record.GetInt32OrDefault(13),
                CantidadUsuarios = record.GetInt32OrDefault(14),
                GestionPlus = record.GetBooleanDefault(15),
                CantidadCajas = record.GetInt32OrDefault(16)
            };

            bool? deshabilitada = record.GetBooleanDefault(17);
            if (deshabilitada != null) // Quiere decir que viene de "atrx_CfeRutinas_ObtenerCantidadCfePorEmpresaMes",  por lo que evaluo el estado por la columna deshabilitada
                ccf.Deshabilitada = (bool)deshabilitada;
            else
            {
                // A row is disabled when the production month (column 8) is later than the row's
                // month. For example, production starting in March disables a February row, while
                // a March row is not disabled by this test.
                ccf.Deshabilitada = (new DateTime(record.GetDateTime(8).Year, record.GetDateTime(8).Month, 1)) > (new DateTime(ccf.Fecha.Year, ccf.Fecha.Month, 1));
                // If still enabled and column 6 is true, column 7 decides: the row is disabled
                // when that date is before the row date, and also when column 7 is null. A null or
                // false column 6 leaves the row enabled. This comparison uses the full row date,
                // not the first of its month.
                if (!ccf.Deshabilitada)
                    if (!record.IsDBNull(6) && record.GetBoolean(6))
                        if (!record.IsDBNull(7))
                            ccf.Deshabilitada = record.GetDateTime(7) < ccf.Fecha;
                        else
                            ccf.Deshabilitada = true;

            }

            return ccf;
        }

        /// <summary>
        /// Maps a price-list log row in column order: id, list id, optional item id, entry date,
        /// comment, user and optional product name.
        /// </summary>
        private BitacoraListaPrecios MapBitacoraListaPrecios(SqlDataReader record)
        {
            BitacoraListaPrecios be = new BitacoraListaPrecios()
            {
                Id = record.GetInt64(0),
                IdListaPrecios = record.GetInt32(1),
                IdListaPreciosItem = record.GetInt32OrDefault(2),
                FechaEntrada = record.GetDateTime(3),
                Comentario = record.GetString(4),
                Usuario = record.GetString(5),
                NombreProducto = record.GetStringOrDefault(6)
            };
            return be;
        }

        /// <summary>
        /// Fetches the first page of the price-list log for one list and date range, optionally
        /// narrowed to one item. The total match count comes back through an output parameter.
        /// </summary>
        public List<BitacoraListaPrecios> GetBitacoraListaPreciosWithFilterFirst(ITransactionDescriptor td, BitacoraListaPreciosFiltroFecha filter, int pageSize, out int totalRows)
        {
            SqlTransactionDescriptor sqlTd = ToSqlTransactionDescriptor(td);
            List<BitacoraListaPrecios> result = null;
            using (SqlCommand cmd = sqlTd.SqlConnection.CreateCommand())
            {
                cmd.Transaction = sqlTd.SqlTransaction;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "atrx_ListasDePrecios_GetBitacoraListaPreciosWithFilterFirst";
                // This output parameter has to stay the first one added, because its value is
                // later read as Parameters[0].
                AddParameterWithDirection(cmd, "@TotalRows", DbType.Int32, ParameterDirection.Output, 0);
                AddParameter(cmd, "@PageSize", DbType.Int32, pageSize);
                AddParameter(cmd, "@IdListaPrecios", DbType.Int32, filter.IdListaPrecios);
                // The time of day is dropped here, and the upper bound below becomes midnight of
                // the following day, so the whole last day counts.
                AddParameter(cmd, "@FechaDesde", DbType.DateTime, new DateTime(filter.FechaDesde.Year, filter.FechaDesde.Month, filter.FechaDesde.Day)); //Esto es feo, pero no hay primitiva de datatype que me lo solucione
                AddParameter(cmd, "@FechaHasta", DbType.DateTime, new DateTime(filter.FechaHasta.Year, filter.FechaHasta.Month, filter.FechaHasta.Day).AddDays(1));//Esto es feo, pero no hay primitiva de datatype que me lo solucione

                if (filter.IdListaPreciosItem != null)
                    AddParameter(cmd, "@IdListaPreciosItem", DbType.Int32, filter.IdListaPreciosItem.Value);


                bool existeRegistro = false;
                // totalRows stays 0, and result stays null, when the page has no rows, whatever
                // the procedure put in the output parameter.
                totalRows = 0;
                using (SqlDataReader reader = this.ExecuteReader(cmd))
                {
                    while (reader != null && reader.Read())
                    {
                        if (result == null)
                            result = new List<BitacoraListaPrecios>();
                        result.Add(MapBitacoraListaPrecios(reader));
                        existeRegistro = true;
                    }
                }
                // Read only after the reader's using block has closed it, because SqlClient fills
                // output parameters only once the reader is closed.
                if (existeRegistro)
                    totalRows = Convert.ToInt32(cmd.Parameters[0].Value);
            }
            return result;

        }
    }
}
