/*
 * Turns rows of received CFE data from SQL Server into CfeRecibido objects, and loads their
 * rejection or cancellation reasons. ReadCfeRecibido reads one row by fixed column ordinals, and a
 * set of flags picks which optional trailing columns it expects, so each calling query must return
 * the column layout that matches its flags. LoadMotivos then takes a CfeRecibido that is already
 * built and, depending on its Estado, runs one stored procedure on the connection and transaction
 * of the given SqlTransactionDescriptor to fill its reasons list.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

#endregion // using directives

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        #region IDalServices members

        #region Auxiliares

        /// <summary>
        /// Maps the current row of dataRecord into a new CfeRecibido whose Id comes from
        /// idCfeServer, not from the row, since column 0 is never read. Columns 1 to 6, 10, 17, 19
        /// and 20 are read with no null check, so the query must never return NULL in them. The
        /// flags choose among three layouts: the full record, a completo DGI layout, or a solo
        /// comprobante layout. Trailing columns are found by offsets from FieldCount.
        /// </summary>
        private static CfeRecibido ReadCfeRecibido(IDataRecord dataRecord, long idCfeServer,
            bool loadAdenda, bool loadXml, bool conNombreFantansiaRucEmisor = false, bool loadSoloComprobante = false,
            bool loadCountDetalleCfe = false, bool loadSoloComprobanteCompletoDGI = false, bool loadSoloComprobanteListadoRecOListadoEmi = false, bool loadCfeEnBase = false)
        {
            // Serie is trimmed because a fixed-width char column pads the value with trailing
            // spaces.
            CfeRecibido cfeTmp = new CfeRecibido(idCfeServer)
            {
                IdSobreRecibido = dataRecord.GetInt64(1),
                FechaComprobante = dataRecord.GetDateTime(2),
                TipoCfe = (CfeTypes)dataRecord.GetInt32(3),
                Serie = dataRecord.GetString(4).Trim(),
                Numero = dataRecord.GetInt32(5),
                Estado = (EstadoCfeRecibido)dataRecord.GetInt32(6),
                Uuid = dataRecord.GetString(10),
                Ordinal = dataRecord.GetInt32(17),
                IdEmpresa = dataRecord.GetInt32(19),
                RucEmisor = dataRecord.GetString(20)
            };

            // TipoMoneda is read in every layout, before the layout branches, so column 21 must
            // exist in all of them.
            if (!dataRecord.IsDBNull(21))
                cfeTmp.TipoMoneda = dataRecord.GetString(21);
            
            // The full-record layout applies only when neither solo flag is set. If
            // loadSoloComprobanteCompletoDGI is set, the next branch wins even when
            // loadSoloComprobante is also set.
            if (!loadSoloComprobante && !loadSoloComprobanteCompletoDGI)
            {
                var fechaFirma = dataRecord.GetDateTime(18);
                // Keeps the stored clock value and its ticks unchanged and only marks the Kind as
                // Local. Later local or UTC conversions therefore treat it as local time instead
                // of Unspecified.
                cfeTmp.FechaFirma = new DateTime(fechaFirma.Ticks, DateTimeKind.Local);

                // Columns 7 to 16 track delivery to the ERP and retries, and any of them may be
                // NULL. Each property stays at its default when its column is NULL.
                if (!dataRecord.IsDBNull(7))
                    cfeTmp.FechaEnvioErp = dataRecord.GetDateTime(7);
                
                if (!dataRecord.IsDBNull(8))
                    cfeTmp.IdReporteCfeAnulado = dataRecord.GetInt64(8);

                if (!dataRecord.IsDBNull(9))
                    cfeTmp.FechaEnvioAnulacionErp = dataRecord.GetDateTime(9);

                //Nuevos Campos
                if (!dataRecord.IsDBNull(11))
                    cfeTmp.FechaPrimerEnvioErp = dataRecord.GetDateTime(11);

                if (!dataRecord.IsDBNull(12))
                    cfeTmp.CantidadDeEnviosErp = dataRecord.GetInt32(12);

                if (!dataRecord.IsDBNull(13))
                    cfeTmp.FechaPrimerEnvioAnulacionErp = dataRecord.GetDateTime(13);

                if (!dataRecord.IsDBNull(14))
                    cfeTmp.CantidadEnviosAnulacionErp = dataRecord.GetInt32(14);

                if (!dataRecord.IsDBNull(15))
                    cfeTmp.FechaReintentoEnvioErp = dataRecord.GetDateTime(15);

                if (!dataRecord.IsDBNull(16))
                    cfeTmp.FechaReintentoEnvioAnulErp = dataRecord.GetDateTime(16);

                //Otros Campos      
                if (!dataRecord.IsDBNull(22))
                    cfeTmp.TipoCambio = dataRecord.GetDecimal(22);

                if (!dataRecord.IsDBNull(23))
                    cfeTmp.MontoNoGravado = dataRecord.GetDecimal(23);

                if (!dataRecord.IsDBNull(24))
                    cfeTmp.MontoExportacionYAsimilados = dataRecord.GetDecimal(24);

                if (!dataRecord.IsDBNull(25))
                    cfeTmp.MontoImpuestoPercibido = dataRecord.GetDecimal(25);

                if (!dataRecord.IsDBNull(26))
                    cfeTmp.MontoIvaEnSuspenso = dataRecord.GetDecimal(26);

                if (!dataRecord.IsDBNull(27))
                    cfeTmp.MontoNetoIvaTasaMinima = dataRecord.GetDecimal(27);

                if (!dataRecord.IsDBNull(28))
                    cfeTmp.MontoNetoIvaTasaBasica = dataRecord.GetDecimal(28);

                if (!dataRecord.IsDBNull(29))
                    cfeTmp.MontoNetoIvaOtraTasa = dataRecord.GetDecimal(29);

                if (!dataRecord.IsDBNull(30))
                    cfeTmp.IvaTasaMinima = dataRecord.GetDecimal(30);

                if (!dataRecord.IsDBNull(31))
                    cfeTmp.IvaTasaBasica = dataRecord.GetDecimal(31);

                if (!dataRecord.IsDBNull(32))
                    cfeTmp.TotalIvaTasaMinima = dataRecord.GetDecimal(32);

                if (!dataRecord.IsDBNull(33))
                    cfeTmp.TotalIvaTasaBasica = dataRecord.GetDecimal(33);

                if (!dataRecord.IsDBNull(34))
                    cfeTmp.TotalIvaOtraTasa = dataRecord.GetDecimal(34);

                if (!dataRecord.IsDBNull(35))
                    cfeTmp.MontoTotal = dataRecord.GetDecimal(35);

                if (!dataRecord.IsDBNull(36))
                    cfeTmp.TotalMontoRetenido = dataRecord.GetDecimal(36);

                if (!dataRecord.IsDBNull(37))
                    cfeTmp.MontoNoFacturable = dataRecord.GetDecimal(37);
                if (!dataRecord.IsDBNull(37))
                    cfeTmp.MontoNoFacturable = dataRecord.GetDecimal(37);

                if (!dataRecord.IsDBNull(38))
                    cfeTmp.MontoTotalAPagar = dataRecord.GetDecimal(38);

                // Column 39 is read as a single byte before the cast to FormaPago, so the query
                // must return a tinyint there.
                if (!dataRecord.IsDBNull(39))
                    cfeTmp.FormaPago = (Common.FormaPago)dataRecord.GetByte(39);

                if (!dataRecord.IsDBNull(40))
                   cfeTmp.IdentificacionCompra = dataRecord.GetString(40);

                if (!dataRecord.IsDBNull(41))
                    cfeTmp.EstadoEnDgi = dataRecord.GetString(41);
                // Columns 41 to 43 hold the result of the DGI QR lookup.
                if (!dataRecord.IsDBNull(42))
                    cfeTmp.ConsultaQrDgiOk = dataRecord.GetBoolean(42);
                if (!dataRecord.IsDBNull(43))
                    cfeTmp.MensajeConsutaQrDgi = dataRecord.GetString(43);
                if (!dataRecord.IsDBNull(44))
                    cfeTmp.TotalCreditosFiscales = dataRecord.GetDecimal(44);

                if (!dataRecord.IsDBNull(45))
                    cfeTmp.Cobranza = dataRecord.GetBoolean(45);

                if (!dataRecord.IsDBNull(46))
                    cfeTmp.PagoTerceros = dataRecord.GetBoolean(46);

                // Columns 47 and 48 go through the project's own extension readers instead of an
                // explicit IsDBNull test.
                cfeTmp.SecretoProfesionalValidado = dataRecord.GetBooleanDefault(47);

                cfeTmp.FechaVencimiento = dataRecord.GetDateTimeOrDefault(48);

                if (!dataRecord.IsDBNull(49))
                 cfeTmp.RechazoEstadoCuenta = dataRecord.GetBooleanDefault(49);

                // Column 50 is read only when the caller asks for it, so only queries run with
                // this flag need to return it at that ordinal.
                if (conNombreFantansiaRucEmisor)
                {
                    cfeTmp.NombreFantasiaRucEmisor = dataRecord.GetStringOrDefault(50);
                }

                // Adenda and Xml are read from the last columns by offset from FieldCount, so they
                // work whether or not column 50 is present. With both flags set, Adenda is second
                // to last and Xml is last. For example, with 53 columns they are ordinals 51 and
                // 52.
                if (loadAdenda & loadXml)
                {
                    if (!dataRecord.IsDBNull(dataRecord.FieldCount - 2))
                        cfeTmp.Adenda = dataRecord.GetString(dataRecord.FieldCount - 2);
                    // Xml is read with no null check, so any query that loads Xml must return a
                    // non-NULL value in the last column.
                    cfeTmp.Xml = dataRecord.GetString(dataRecord.FieldCount - 1);
                }
                else if (loadAdenda)
                {
                    if (!dataRecord.IsDBNull(dataRecord.FieldCount - 1))
                        cfeTmp.Adenda = dataRecord.GetString(dataRecord.FieldCount - 1);
                }
                else if (loadXml)
                    cfeTmp.Xml = dataRecord.GetString(dataRecord.FieldCount - 1);
                else if (loadCountDetalleCfe)
                {
                    cfeTmp.CountDetalleCfeEnBase = dataRecord.GetInt32OrDefault(dataRecord.FieldCount - 1);
                }
                else if (loadCfeEnBase)
                {
                    if (!dataRecord.IsDBNull(dataRecord.FieldCount - 2))
                        cfeTmp.TotalmenteSaldado = dataRecord.GetBoolean(dataRecord.FieldCount - 2);
                    if (!dataRecord.IsDBNull(dataRecord.FieldCount - 1))
                        cfeTmp.MontoSaldado = dataRecord.GetDecimal(dataRecord.FieldCount - 1);
                }
            }
            else if (loadSoloComprobanteCompletoDGI)
            {
                // Both child objects are created up front, so MedioPagoCfe is filled in this
                // layout even when no item columns are read.
                cfeTmp.DetalleCfe = new Common.Exportation.DetalleCfe();
                cfeTmp.MedioPagoCfe = new Common.Exportation.MedioPagoCfe();

                // Item columns are expected only when loadSoloComprobante is also set. Then 13
                // item columns come before the 4 payment columns. For example, with FieldCount 70,
                // Codigo is ordinal 53 and CodigosAdicionales is ordinal 65.
                if (loadSoloComprobante)
                {
                    cfeTmp.DetalleCfe.Codigo = dataRecord.GetStringOrDefault(dataRecord.FieldCount - 17);
                    cfeTmp.DetalleCfe.Nombre = dataRecord.GetStringOrDefault(dataRecord.FieldCount - 16);
                    cfeTmp.DetalleCfe.Descripcion = dataRecord.GetStringOrDefault(dataRecord.FieldCount - 15);
                    cfeTmp.DetalleCfe.UnidadMedida = dataRecord.GetStringOrDefault(dataRecord.FieldCount - 14);
                    cfeTmp.DetalleCfe.Cantidad = dataRecord.GetDecimalOrDefault(dataRecord.FieldCount - 13);
                    cfeTmp.DetalleCfe.Precio = dataRecord.GetDecimalOrDefault(dataRecord.FieldCount - 12);

                    cfeTmp.DetalleCfe.DescuentoMonto = dataRecord.GetDecimalOrDefault(dataRecord.FieldCount - 11);

                    cfeTmp.DetalleCfe.RecargoMonto = dataRecord.GetDecimalOrDefault(dataRecord.FieldCount - 10);

                    cfeTmp.DetalleCfe.IndicadorFacturacion = dataRecord.GetInt32OrDefault(dataRecord.FieldCount - 9);
                    cfeTmp.DetalleCfe.MontoItem = dataRecord.GetDecimalOrDefault(dataRecord.FieldCount - 8);
                    cfeTmp.DetalleCfe.IdCfe = dataRecord.GetInt64OrDefault(dataRecord.FieldCount - 7);
                    cfeTmp.DetalleCfe.ImpuestosIncluidos = dataRecord.GetBooleanDefault(dataRecord.FieldCount - 6);
                    cfeTmp.DetalleCfe.CodigosAdicionales = dataRecord.GetStringOrDefault(dataRecord.FieldCount - 5);
                }
                // Cobranza keeps its fixed ordinal 45 in this layout, so the row must still carry
                // the normal columns up to at least 45.
                if (!dataRecord.IsDBNull(45))
                    cfeTmp.Cobranza = dataRecord.GetBoolean(45);
                // The four payment-method columns are always the last four, at FieldCount minus 4
                // through FieldCount minus 1, whether or not item columns precede them.
                cfeTmp.MedioPagoCfe.Codigo = dataRecord.GetStringOrDefault(dataRecord.FieldCount - 4);
                cfeTmp.MedioPagoCfe.Glosa = dataRecord.GetStringOrDefault(dataRecord.FieldCount - 3);
                cfeTmp.MedioPagoCfe.Valor = dataRecord.GetDecimalOrDefault(dataRecord.FieldCount - 2);
                cfeTmp.MedioPagoCfe.IdCfe = dataRecord.GetInt64OrDefault(dataRecord.FieldCount - 1);
            }
            else if (loadSoloComprobante)
            {
                // When loadSoloComprobante is set alone, only Cobranza is read from the fixed
                // columns beyond 21.
                if (!dataRecord.IsDBNull(45))
                    cfeTmp.Cobranza = dataRecord.GetBoolean(45);
                // In this layout the 13 item columns end the row. For example, with FieldCount 60,
                // Codigo is ordinal 47 and CodigosAdicionales is ordinal 59.
                cfeTmp.DetalleCfe = new Common.Exportation.DetalleCfe();
                cfeTmp.DetalleCfe.Codigo = dataRecord.GetStringOrDefault(dataRecord.FieldCount - 13);
                cfeTmp.DetalleCfe.Nombre = dataRecord.GetStringOrDefault(dataRecord.FieldCount - 12);
                cfeTmp.DetalleCfe.Descripcion = dataRecord.GetStringOrDefault(dataRecord.FieldCount - 11);
                cfeTmp.DetalleCfe.UnidadMedida = dataRecord.GetStringOrDefault(dataRecord.FieldCount - 10);
                cfeTmp.DetalleCfe.Cantidad = dataRecord.GetDecimalOrDefault(dataRecord.FieldCount - 9);
                cfeTmp.DetalleCfe.Precio = dataRecord.GetDecimalOrDefault(dataRecord.FieldCount - 8);
                cfeTmp.DetalleCfe.DescuentoMonto = dataRecord.GetDecimalOrDefault(dataRecord.FieldCount - 7);
                cfeTmp.DetalleCfe.RecargoMonto = dataRecord.GetDecimalOrDefault(dataRecord.FieldCount - 6);
                cfeTmp.DetalleCfe.IndicadorFacturacion = dataRecord.GetInt32OrDefault(dataRecord.FieldCount - 5);
                cfeTmp.DetalleCfe.MontoItem = dataRecord.GetDecimalOrDefault(dataRecord.FieldCount - 4);
                cfeTmp.DetalleCfe.IdCfe = dataRecord.GetInt64OrDefault(dataRecord.FieldCount - 3);
                cfeTmp.DetalleCfe.ImpuestosIncluidos = dataRecord.GetBooleanDefault(dataRecord.FieldCount - 2);
                cfeTmp.DetalleCfe.CodigosAdicionales = dataRecord.GetStringOrDefault(dataRecord.FieldCount - 1);
            }

            // Fields that the chosen layout does not cover keep their defaults from the
            // CfeRecibido constructor.
            return cfeTmp;
        }

        /// <summary>
        /// Fills MotivosRechazo for a rejected CFE or MotivosAnulacion for a cancelled one. Any
        /// other Estado, or a null cfeRecibido, leaves the object unchanged and runs no query.
        /// </summary>
        private void LoadMotivos(CfeRecibido cfeRecibido, SqlTransactionDescriptor sqlTransactionDescriptor)
        {
            if (cfeRecibido != null)
            {
                switch (cfeRecibido.Estado)
                {
                    case EstadoCfeRecibido.Rechazado:
                        {
                            // The command is attached to the descriptor's transaction, so it runs
                            // inside the caller's unit of work and can see rows that the caller
                            // has not yet committed.
                            using (SqlCommand cmd = sqlTransactionDescriptor.SqlConnection.CreateCommand())
                            {
                                cmd.Transaction = sqlTransactionDescriptor.SqlTransaction;
                                cmd.CommandType = CommandType.StoredProcedure;
                                cmd.CommandText = "dbo.spDal_GetMotivosRechazoCfeRecibidoWithChildrens";

                                // The procedure is keyed only by the CFE id, taken from
                                // cfeRecibido.Id.
                                SqlParameter sqlParameterIdCfeServer = AddParameter(cmd, "@idCfeServer", DbType.Int64, cfeRecibido.Id);

                                using (SqlDataReader sqlDataReader = this.ExecuteReader(cmd, CommandBehavior.Default))
                                {
                                    // The null test on the reader lets the loop end cleanly if
                                    // ExecuteReader returns no reader.
                                    while (sqlDataReader != null && sqlDataReader.Read())
                                    {
                                        // The list is created lazily on the first row, so it stays
                                        // null when the procedure returns no rows. Callers cannot
                                        // rely on an empty list.
                                        if (cfeRecibido.MotivosRechazo == null)
                                            cfeRecibido.MotivosRechazo = new List<MotivoRechazoCfeRecibido>();

                                        // Column 1 of each row is read as an int and passed on to
                                        // ReadMotivoRechazo together with the CFE id.
                                        cfeRecibido.MotivosRechazo.Add(ReadMotivoRechazo(sqlDataReader, cfeRecibido.Id, sqlDataReader.GetInt32(1)));
                                    }
                                }
                            }
                        }
                        break;

                    case EstadoCfeRecibido.Anulado:
                        {
                            // This follows the same pattern as the rejection case, calling the
                            // cancellation-reasons procedure.
                            using (SqlCommand cmd = sqlTransactionDescriptor.SqlConnection.CreateCommand())
                            {
                                cmd.Transaction = sqlTransactionDescriptor.SqlTransaction;
                                cmd.CommandType = CommandType.StoredProcedure;
                                cmd.CommandText = "dbo.spDal_GetMotivosAnulacionCfeRecibidoWithChildrens";

                                SqlParameter sqlParameterIdCfeServer = AddParameter(cmd, "@idCfeServer", DbType.Int64, cfeRecibido.Id);

                                using (SqlDataReader sqlDataReader = this.ExecuteReader(cmd, CommandBehavior.Default))
                                {
                                    while (sqlDataReader != null && sqlDataReader.Read())
                                    {
                                        // As with rejections, the list is created only when at
                                        // least one row comes back.
                                        if (cfeRecibido.MotivosAnulacion == null)
                                            cfeRecibido.MotivosAnulacion = new List<MotivoAnulacionCfeRecibido>();

                                        // Column 1 is passed to ReadMotivoAnulacion as the second
                                        // key, alongside the CFE id.
                                        cfeRecibido.MotivosAnulacion.Add(ReadMotivoAnulacion(sqlDataReader, cfeRecibido.Id, sqlDataReader.GetInt32(1)));
                                    }
                                }
                            }
                        }
                        break;
                }
            }
        }

        #endregion // Auxiliares

        #endregion // IDalServices members
    }
}
