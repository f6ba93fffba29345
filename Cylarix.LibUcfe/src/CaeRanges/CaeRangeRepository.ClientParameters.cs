/*
 * Saves one point of sale's client parameters into its row of ParametrosServiciosExternos, then
 * copies the terminal code into the caller's session. The method builds a single parameterized
 * UPDATE and binds every placeholder. Empty strings, nullable values with no value and missing
 * validator objects all become database NULL. It runs the statement inside a local transaction and
 * commits it. The session is changed only after the commit succeeds.
 */
using System;
using System.Data.SqlClient;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;

namespace CaeRanges
{
    internal partial class CaeRangeRepository
    {
        /// <summary>
        /// The target row is chosen by posContext.PosId, not by anything in session. The session is
        /// only written to, once, after the commit.
        /// </summary>
        public void SaveCfeClientParameters(ParametrosUcfeCliente parameters,
            PosSession session)
        {
            // The connection string comes from posContext.PosConfiguration. The using block
            // disposes the connection on every exit, including when binding, execution or commit
            // throws. In those cases nothing is committed.
            using (var connection = new SqlConnection(posContext.PosConfiguration.ConexionBaseDatos))
            {
                connection.Open();

                // The transaction must also be passed to the SqlCommand below. SqlClient rejects a
                // command that runs on a connection with a pending local transaction unless the
                // command is enlisted in it.
                var transaction = connection.BeginTransaction();

                // Every @name in this text needs a matching parameter before ExecuteNonQuery, or
                // execution fails. Adding or removing a column therefore means changing both the
                // SQL and the binding code below.
                var sql = new SqlCommand("UPDATE [ParametrosServiciosExternos]"
                    + " SET ResolucionDgi = @ResolucionDgi, ResolucionDgiResguardos = @ResolucionDgiResguardos, ResolucionDgiRemitos = @ResolucionDgiRemitos"
                    + ", ResolucionDgiExportacion = @ResolucionDgiExportacion, ResolucionDgiCtaAjena = @ResolucionDgiCtaAjena, SitioPublicacion = @SitioPublicacion"
                    + ", UrlPublicacionCfeDgi = @UrlPublicacionCfeDgi, FechaValorUi = @FechaValorUi, ValorUi = @ValorUi, SiguienteValorUi = @SiguienteValorUi"
                    + ", FormateoDecimales = @FormateoDecimales, Formato21Activo = @Formato21Activo, Rechazar = @Rechazar, MaximaDesviacion = @MaximaDesviacion"
                    + ", MaximaDesviacionEsImporte = @MaximaDesviacionEsImporte, ImporteSignificativo = @ImporteSignificativo, ValidadorTotalesRechazar = @ValidadorTotalesRechazar"
                    + ", ValidadorTotalesMaximaDesviacion = @ValidadorTotalesMaximaDesviacion, ValidadorTotalesMaximaDesviacionEsImporte = @ValidadorTotalesMaximaDesviacionEsImporte"
                    + ", ValidadorTotalesImporteSignificativo = @ValidadorTotalesImporteSignificativo, CodigoTerminalPos2000 = @CodigoTerminalPos2000"
                    + ", DebeEnviarTodosLosCfeADgi = @DebeEnviarTodosLosCfeADgi, MontoEnUiParaEnviarDgi = @MontoEnUiParaEnviarDgi, IvaTasaMinima = @IvaTasaMinima, IvaTasaBasica = @IvaTasaBasica"
                    + ", ValidadorImpuestosRechazar = @ValidadorImpuestosRechazar, ValidadorImpuestosMaximaDesviacion = @ValidadorImpuestosMaximaDesviacion, ValidadorImpuestosMaximaDesviacionEsImporte = @ValidadorImpuestosMaximaDesviacionEsImporte, ValidadorImpuestosImporteSignificativo = @ValidadorImpuestosImporteSignificativo"
                    + ", FechaValorUiMediosPago = @FechaValorUiMediosPago, ValorUiMediosPago = @ValorUiMediosPago, SiguienteValorUiMediosPago = @SiguienteValorUiMediosPago"
                    + " WHERE PuntoVentaId = @PuntoVentaId", connection, transaction);

                sql.Parameters.AddWithValue("PuntoVentaId", posContext.PosId);
                // Null and "" are both stored as NULL, so an empty string can never be saved as
                // such. For example, ResolucionDgi = "" produces ResolucionDgi = NULL. The same
                // rule applies to the other string columns up to UrlPublicacionCfeDgi.
                if (string.IsNullOrEmpty(parameters.ResolucionDgi)) sql.Parameters.AddWithValue("ResolucionDgi", DBNull.Value);
                else
                {
                    sql.Parameters.AddWithValue("ResolucionDgi", parameters.ResolucionDgi);
                }

                if (string.IsNullOrEmpty(parameters.ResolucionDgiResguardos)) sql.Parameters.AddWithValue("ResolucionDgiResguardos", DBNull.Value);
                else
                {
                    sql.Parameters.AddWithValue("ResolucionDgiResguardos", parameters.ResolucionDgiResguardos);
                }

                if (string.IsNullOrEmpty(parameters.ResolucionDgiRemitos)) sql.Parameters.AddWithValue("ResolucionDgiRemitos", DBNull.Value);
                else
                {
                    sql.Parameters.AddWithValue("ResolucionDgiRemitos", parameters.ResolucionDgiRemitos);
                }

                if (string.IsNullOrEmpty(parameters.ResolucionDgiExportacion)) sql.Parameters.AddWithValue("ResolucionDgiExportacion", DBNull.Value);
                else
                {
                    sql.Parameters.AddWithValue("ResolucionDgiExportacion", parameters.ResolucionDgiExportacion);
                }

                if (string.IsNullOrEmpty(parameters.ResolucionDgiCtaAjena)) sql.Parameters.AddWithValue("ResolucionDgiCtaAjena", DBNull.Value);
                else
                {
                    sql.Parameters.AddWithValue("ResolucionDgiCtaAjena", parameters.ResolucionDgiCtaAjena);
                }

                if (string.IsNullOrEmpty(parameters.SitioPublicacion)) sql.Parameters.AddWithValue("SitioPublicacion", DBNull.Value);
                else
                {
                    sql.Parameters.AddWithValue("SitioPublicacion", parameters.SitioPublicacion);
                }

                if (string.IsNullOrEmpty(parameters.UrlPublicacionCfeDgi)) sql.Parameters.AddWithValue("UrlPublicacionCfeDgi", DBNull.Value);
                else
                {
                    sql.Parameters.AddWithValue("UrlPublicacionCfeDgi", parameters.UrlPublicacionCfeDgi);
                }
                // DBNull.Value is bound explicitly because SqlClient treats a parameter whose
                // Value is null as not supplied, and execution then fails. A nullable with no
                // value therefore maps to DBNull instead.
                if (parameters.FechaValorUi.HasValue)
                {
                    sql.Parameters.AddWithValue("FechaValorUi", parameters.FechaValorUi.Value);
                }
                else
                {
                    sql.Parameters.AddWithValue("FechaValorUi", DBNull.Value);
                }
                if (parameters.ValorUi.HasValue)
                {
                    sql.Parameters.AddWithValue("ValorUi", parameters.ValorUi.Value);
                }
                else
                {
                    sql.Parameters.AddWithValue("ValorUi", DBNull.Value);
                }
                if (parameters.SiguienteValorUi.HasValue)
                {
                    sql.Parameters.AddWithValue("SiguienteValorUi", parameters.SiguienteValorUi.Value);
                }
                else
                {
                    sql.Parameters.AddWithValue("SiguienteValorUi", DBNull.Value);
                }
                if (parameters.FormateoDecimales.HasValue)
                {
                    sql.Parameters.AddWithValue("FormateoDecimales", parameters.FormateoDecimales.Value);
                }
                else
                {
                    sql.Parameters.AddWithValue("FormateoDecimales", DBNull.Value);
                }
                // This value is bound as is, with no NULL mapping, unlike the values around it.
                sql.Parameters.AddWithValue("Formato21Activo", parameters.Formato21Activo);
                // This validator fills the unprefixed columns Rechazar, MaximaDesviacion and
                // MaximaDesviacionEsImporte. When the object is null, all three columns become
                // NULL together. When it is present, its three values are bound directly.
                if (parameters.ValidadorCabezalVsDetalle != null)
                {
                    sql.Parameters.AddWithValue("Rechazar", parameters.ValidadorCabezalVsDetalle.Rechazar);
                    sql.Parameters.AddWithValue("MaximaDesviacion", parameters.ValidadorCabezalVsDetalle.MaximaDesviacion);
                    sql.Parameters.AddWithValue("MaximaDesviacionEsImporte",
                        parameters.ValidadorCabezalVsDetalle.MaximaDesviacionEsImporte);
                }
                else
                {
                    sql.Parameters.AddWithValue("Rechazar", DBNull.Value);
                    sql.Parameters.AddWithValue("MaximaDesviacion", DBNull.Value);
                    sql.Parameters.AddWithValue("MaximaDesviacionEsImporte", DBNull.Value);
                }
                // The null check on the validator is repeated so that a missing validator gives
                // NULL instead of a NullReferenceException. For example, a validator present with
                // ImporteSignificativo unset writes Rechazar and the other two values but NULL for
                // ImporteSignificativo.
                if (parameters.ValidadorCabezalVsDetalle != null && parameters.ValidadorCabezalVsDetalle.ImporteSignificativo.HasValue)
                {
                    sql.Parameters.AddWithValue("ImporteSignificativo",
                        parameters.ValidadorCabezalVsDetalle.ImporteSignificativo.Value);
                }
                else
                {
                    sql.Parameters.AddWithValue("ImporteSignificativo", DBNull.Value);
                }
                // This follows the same pattern as the previous validator, but writes the
                // ValidadorImpuestos-prefixed columns. A null object sets all three columns to
                // NULL.
                if (parameters.ValidadorImpuestos != null)
                {
                    sql.Parameters.AddWithValue("ValidadorImpuestosRechazar", parameters.ValidadorImpuestos.Rechazar);
                    sql.Parameters.AddWithValue("ValidadorImpuestosMaximaDesviacion", parameters.ValidadorImpuestos.MaximaDesviacion);
                    sql.Parameters.AddWithValue("ValidadorImpuestosMaximaDesviacionEsImporte",
                        parameters.ValidadorImpuestos.MaximaDesviacionEsImporte);
                }
                else
                {
                    sql.Parameters.AddWithValue("ValidadorImpuestosRechazar", DBNull.Value);
                    sql.Parameters.AddWithValue("ValidadorImpuestosMaximaDesviacion", DBNull.Value);
                    sql.Parameters.AddWithValue("ValidadorImpuestosMaximaDesviacionEsImporte", DBNull.Value);
                }
                // The significant-amount column is NULL when either the validator or its
                // ImporteSignificativo is missing.
                if (parameters.ValidadorImpuestos != null && parameters.ValidadorImpuestos.ImporteSignificativo.HasValue)
                {
                    sql.Parameters.AddWithValue("ValidadorImpuestosImporteSignificativo",
                        parameters.ValidadorImpuestos.ImporteSignificativo.Value);
                }
                else
                {
                    sql.Parameters.AddWithValue("ValidadorImpuestosImporteSignificativo", DBNull.Value);
                }
                // This follows the same pattern for the ValidadorTotales-prefixed columns. A null
                // object sets all three columns to NULL.
                if (parameters.ValidadorTotales != null)
                {
                    sql.Parameters.AddWithValue("ValidadorTotalesRechazar", parameters.ValidadorTotales.Rechazar);
                    sql.Parameters.AddWithValue("ValidadorTotalesMaximaDesviacion", parameters.ValidadorTotales.MaximaDesviacion);
                    sql.Parameters.AddWithValue("ValidadorTotalesMaximaDesviacionEsImporte", parameters.ValidadorTotales.MaximaDesviacionEsImporte);
                }
                else
                {
                    sql.Parameters.AddWithValue("ValidadorTotalesRechazar", DBNull.Value);
                    sql.Parameters.AddWithValue("ValidadorTotalesMaximaDesviacion", DBNull.Value);
                    sql.Parameters.AddWithValue("ValidadorTotalesMaximaDesviacionEsImporte", DBNull.Value);
                }
                // This is NULL when ValidadorTotales or its ImporteSignificativo is absent.
                if (parameters.ValidadorTotales != null && parameters.ValidadorTotales.ImporteSignificativo.HasValue)
                {
                    sql.Parameters.AddWithValue("ValidadorTotalesImporteSignificativo",
                        parameters.ValidadorTotales.ImporteSignificativo.Value);
                }
                else
                {
                    sql.Parameters.AddWithValue("ValidadorTotalesImporteSignificativo", DBNull.Value);
                }
                // Null or "" is stored as NULL here. The session copy at the end receives the raw
                // value, so an empty string can stand in the session while the row holds NULL.
                if (string.IsNullOrEmpty(parameters.CodigoTerminalPos2000))
                {
                    sql.Parameters.AddWithValue("CodigoTerminalPos2000", DBNull.Value);
                }
                else
                {
                    sql.Parameters.AddWithValue("CodigoTerminalPos2000", parameters.CodigoTerminalPos2000);
                }
                // The remaining nullable values, through SiguienteValorUiMediosPago, each store
                // their value when HasValue is true and NULL otherwise.
                if (parameters.DebeEnviarTodosLosCfeADgi.HasValue)
                {
                    sql.Parameters.AddWithValue("DebeEnviarTodosLosCfeADgi", parameters.DebeEnviarTodosLosCfeADgi.Value);
                }
                else
                {
                    sql.Parameters.AddWithValue("DebeEnviarTodosLosCfeADgi", DBNull.Value);
                }
                if (parameters.MontoEnUiParaEnviarDgi.HasValue)
                {
                    sql.Parameters.AddWithValue("MontoEnUiParaEnviarDgi", parameters.MontoEnUiParaEnviarDgi.Value);
                }
                else
                {
                    sql.Parameters.AddWithValue("MontoEnUiParaEnviarDgi", DBNull.Value);
                }
                if (parameters.IvaTasaMinima.HasValue)
                {
                    sql.Parameters.AddWithValue("IvaTasaMinima", parameters.IvaTasaMinima.Value);
                }
                else
                {
                    sql.Parameters.AddWithValue("IvaTasaMinima", DBNull.Value);
                }
                if (parameters.IvaTasaBasica.HasValue)
                {
                    sql.Parameters.AddWithValue("IvaTasaBasica", parameters.IvaTasaBasica.Value);
                }
                else
                {
                    sql.Parameters.AddWithValue("IvaTasaBasica", DBNull.Value);
                }
                // These three payment-means values are set independently of FechaValorUi, ValorUi
                // and SiguienteValorUi above. Any mix of set and NULL values is written as given.
                if (parameters.FechaValorUiMediosPago.HasValue)
                {
                    sql.Parameters.AddWithValue("FechaValorUiMediosPago", parameters.FechaValorUiMediosPago.Value);
                }
                else
                {
                    sql.Parameters.AddWithValue("FechaValorUiMediosPago", DBNull.Value);
                }
                if (parameters.ValorUiMediosPago.HasValue)
                {
                    sql.Parameters.AddWithValue("ValorUiMediosPago", parameters.ValorUiMediosPago.Value);
                }
                else
                {
                    sql.Parameters.AddWithValue("ValorUiMediosPago", DBNull.Value);
                }
                if (parameters.SiguienteValorUiMediosPago.HasValue)
                {
                    sql.Parameters.AddWithValue("SiguienteValorUiMediosPago", parameters.SiguienteValorUiMediosPago.Value);
                }
                else
                {
                    sql.Parameters.AddWithValue("SiguienteValorUiMediosPago", DBNull.Value);
                }

                // The rows-affected count is ignored. If no row matches PuntoVentaId, the UPDATE
                // changes nothing, yet the commit and the session update still happen.
                sql.ExecuteNonQuery();
                // The commit comes before the session assignment. If ExecuteNonQuery or Commit
                // throws, the exception leaves the method and session.PosConfiguration keeps its
                // old terminal code.
                transaction.Commit();
                // Only the terminal code is mirrored into the in-memory configuration. The other
                // saved values change only in the database.
                session.PosConfiguration.CodigoTerminalPos2000 = parameters.CodigoTerminalPos2000;
            }
        }
    }
}
