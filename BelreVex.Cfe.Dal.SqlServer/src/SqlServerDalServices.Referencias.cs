/*
 * Reads and writes reference rows tied to an issued voucher, looks up issued vouchers by type,
 * series and number, and stores the compressed XML responses for a submission. Each public method
 * converts the incoming transaction descriptor, creates a stored-procedure command on that
 * descriptor's connection, binds parameters through AddParameter and runs it with ExecuteCommand
 * or ExecuteReader. Every command joins the caller's transaction and nothing here commits or rolls
 * back, so that stays with the caller. The three reference methods share the same mapping from
 * TipoReferencia to the codes "0", "1" and "2".
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Dal;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        /// <summary>
        /// Appends one character for each set flag, checked in the fixed order below, so the output
        /// order follows these checks and not the bit order. For example, CobranzaMesCERDUY plus
        /// T_FINANCIERO gives "EB". Letters can repeat: with isSpanish true, PagoAgropecuario and
        /// COMPAGROAA both add "D".
        /// </summary>
        private string BuildOrderFlagsText(CfeEmitidoOrder cfeEmitidoOrder, bool isSpanish)
        {
            string res = "";

            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.CobranzaMesCERDUY))
                res += "E";
            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.LeyedaCFECOBTRANS))
                res += "I";
            // isSpanish only changes the letter for four flags. For example, PagoAgropecuario
            // gives "D" when it is true and "H" when it is false.
            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.PagoAgropecuario))
                res += isSpanish ? "D" : "H";
            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.PasajeFantasmaProhibidoUruguay))
                res += isSpanish ? "L" : "M";
            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.ViaticoAgropecuario))
                res += "J";
            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.ConstruccionNSEntregaAlMomentoDeLaFactura))
                res += "K";
            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.CesionCreditosConformeaLaLeyN19210))
                res += "F";
            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.T_iquestDEBEREXCENTODIVA577))
                res += "A";
            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.T_FINANCIERO))
                res += "B";
            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.RESPONSABLEDELPAGODELIVAESELVENDEDOREIMPORTADOR))
                res += "G";
            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.COMPAGROPG))
                res += "H";
            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.COMPAGROAA))
                res += "D";
            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.COMPAGROVI))
                res += "J";
            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.COMPAGROLVA))
                res += "C";
            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.T_VIASBENEFICIARIOPG))
                res += "3";
            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.T_VIASBENEFICIARIOAF))
                res += "5";
            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.T_VIASBENEFICIARIOVI))
                res += "4";
            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.ARTEC2019))
                res += "6";
            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.TTFIBERTEL2019))
                res += "8";
            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.TTFADSLANTELCO2019))
                res += "1";
            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.TTFAIROSAT2019))
                res += isSpanish ? "2" : "Q";
            if (cfeEmitidoOrder.HasFlag(CfeEmitidoOrder.FONDOIMPLANTACION))
                res += isSpanish ? "P" : "R";

            // Callers get null rather than an empty string when no checked flag is set.
            if (string.IsNullOrEmpty(res))
                return null;
            return res;
        }

        /// <summary>
        /// Runs in two steps in the same transaction. It first stores the compressed response
        /// blobs, and only if that touched exactly one row does it update the voucher state.
        /// </summary>
        public void UpdateSobreEmitidoRespuestaXmlComprimido(
            ITransactionDescriptor td,
            long id,
            byte[] xmlOErrorRespuestaSobreComprimido,
            byte[] XmlOErrorSegundaRespuestaComprimido)
        {
            int cantAfectada = 0;

            SqlTransactionDescriptor descriptor = ToSqlTransactionDescriptor(td);
            using (SqlCommand cmd = descriptor.SqlConnection.CreateCommand())
            {
                // SqlClient refuses to run a command on a connection with a pending local
                // transaction unless the command's Transaction is set to that transaction.
                cmd.Transaction = descriptor.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "CFE_Rec_UpdateSobreEmitidoRespuestaXmlComprimido";

                SqlParameter param = AddParameter(cmd, "@id", System.Data.DbType.Int64, id);

                // A null array leaves the parameter out instead of sending DBNull, so the
                // procedure falls back to whatever default it declares for that parameter.
                if (xmlOErrorRespuestaSobreComprimido != null)
                {
                    SqlParameter paramXml = AddParameter(cmd, "@XmlOErrorRespuestaSobreComprimido",
                        System.Data.DbType.Binary, xmlOErrorRespuestaSobreComprimido);
                }

                if (XmlOErrorSegundaRespuestaComprimido != null)
                {
                    SqlParameter paramXml = AddParameter(cmd, "@XmlOErrorSegundaRespuestaComprimido",
                        System.Data.DbType.Binary, XmlOErrorSegundaRespuestaComprimido);
                }

                cantAfectada = ExecuteCommand(cmd);
            }

            // If zero or several rows were affected, the state update is skipped without raising
            // an error. The row count from the second call is not checked.
            if (cantAfectada == 1)
            {
                using (SqlCommand cmd = descriptor.SqlConnection.CreateCommand())
                {
                    cmd.Transaction = descriptor.SqlTransaction;

                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    cmd.CommandText = "CFE_Rec_UpdateCfeEmitidoEstadoCFE";

                    SqlParameter param = AddParameter(cmd, "@id", System.Data.DbType.Int64, id);

                    cantAfectada = ExecuteCommand(cmd);
                }
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when the procedure yields no rows.
        /// </summary>
        public List<ReferenciaCfe> GetReferencias(
            ITransactionDescriptor td, long idComprobante, TipoReferencia tipoReferencia)
        {
            SqlTransactionDescriptor descriptor = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = descriptor.SqlConnection.CreateCommand())
            {
                cmd.Transaction = descriptor.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "CFE_Rec_GetReferencias"; ;

                string tipo = "";
                // An unknown enum value throws before any parameter is bound or SQL is sent.
                switch (tipoReferencia)
                {
                    case TipoReferencia.Referencia: tipo = "0"; break;
                    case TipoReferencia.Venta: tipo = "1"; break;
                    case TipoReferencia.Venta2: tipo = "2"; break;
                    default: throw new ApplicationException("El tipo de referencia no existe");
                }

                SqlParameter paramId = AddParameter(cmd, "@IDComprobante", System.Data.DbType.Int64, idComprobante);
                SqlParameter paramTipo = AddParameter(cmd, "@Tipo", System.Data.DbType.String, tipo);

                List<ReferenciaCfe> listResult = null;
                using (SqlDataReader reader = this.ExecuteReader(cmd, System.Data.CommandBehavior.Default))
                {
                    // The loop also tolerates a null reader, which simply ends with a null result.
                    while (reader != null
                        && reader.Read())
                    {
                        // The list is created only when the first row arrives, which is what makes
                        // the empty case return null.
                        if (listResult == null)
                            listResult = new List<ReferenciaCfe>();

                        listResult.Add(LoadReferenciaFromReader(reader));
                    }
                }

                return listResult;
            }
        }

        /// <summary>
        /// Columns are read by ordinal, using the Odbc_cfe_referencias enum values as indexes. The
        /// procedure's result-set column order must match that enum, or values land in the wrong
        /// fields or the cast fails.
        /// </summary>
        public ReferenciaCfe LoadReferenciaFromReader(SqlDataReader reader)
        {
            ReferenciaCfe ret = new ReferenciaCfe();
            ret.IdComprobante = reader.GetInt64((int)Odbc_cfe_referencias.IdComprobante);
            ret.TipoCfe = (CfeTypes)reader.GetInt32((int)Odbc_cfe_referencias.TipoCfe);
            // Trimming removes any trailing padding from the series text. A NULL series makes
            // GetString throw, and so do NULL values in the other plainly typed columns.
            ret.Serie = reader.GetString((int)Odbc_cfe_referencias.Serie).Trim();
            ret.Numero = reader.GetInt32((int)Odbc_cfe_referencias.Número);
            // Fecha and Cobranza go through helper readers instead of the typed getters. These are
            // the same two fields that InsertReferencia treats as optional.
            ret.Fecha = reader.GetDateTimeOrDefault((int)Odbc_cfe_referencias.Fecha);
            ret.Cobranza = reader.GetBooleanDefault((int)Odbc_cfe_referencias.Cobranza);

            return ret;
        }

        /// <summary>
        /// Inserts one reference row under the given reference type. The affected row count is
        /// captured but not checked, so a zero-row insert passes silently.
        /// </summary>
        public void InsertReferencia(ITransactionDescriptor td, ReferenciaCfe referencia, TipoReferencia tipoReferencia)
        {
            SqlTransactionDescriptor descriptor = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = descriptor.SqlConnection.CreateCommand())
            {
                cmd.Transaction = descriptor.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "CFE_Rec_InsertReferencia"; ;

                string tipo = "";
                switch (tipoReferencia)
                {
                    case TipoReferencia.Referencia: tipo = "0"; break;
                    case TipoReferencia.Venta: tipo = "1"; break;
                    case TipoReferencia.Venta2: tipo = "2"; break;
                    default: throw new ApplicationException("El tipo de referencia no existe");
                }

                SqlParameter paramTipo = AddParameter(cmd, "@Tipo", System.Data.DbType.String, tipo);
                SqlParameter paramIdComprobante = AddParameter(cmd, "@IDComprobante", System.Data.DbType.Int64,
                    referencia.IdComprobante);
                // The enum is passed as is, with DbType Int32, so the stored value is its
                // underlying number.
                SqlParameter paramTipoCfe = AddParameter(cmd, "@TipoCfe", System.Data.DbType.Int32,
                    referencia.TipoCfe);
                SqlParameter paramSerie = AddParameter(cmd, "@Serie", System.Data.DbType.String, referencia.Serie);
                SqlParameter paramNumero = AddParameter(cmd, "@Número", System.Data.DbType.Int32, referencia.Numero);

                // When Fecha is null, the parameter is left out entirely rather than sent as
                // DBNull.
                if (referencia.Fecha != null)
                {
                    SqlParameter paramFecha = AddParameter(cmd, "@Fecha", System.Data.DbType.DateTime, referencia.Fecha);
                }

                // Cobranza follows the same rule: a null value omits the parameter.
                if (referencia.Cobranza != null)
                {
                    SqlParameter paramCobranza = AddParameter(cmd, "@Cobranza", System.Data.DbType.Boolean,
                        referencia.Cobranza);
                }

                int cantAfectada = ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Deletes every reference of the given type for the voucher. The count is ignored, so
        /// deleting nothing is not treated as an error.
        /// </summary>
        public void DeleteReferencias(ITransactionDescriptor td, long idComprobante, TipoReferencia tipoReferencia)
        {
            SqlTransactionDescriptor descriptor = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = descriptor.SqlConnection.CreateCommand())
            {
                cmd.Transaction = descriptor.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "CFE_Rec_DeleteReferencias"; ;

                string tipo = "";
                switch (tipoReferencia)
                {
                    case TipoReferencia.Referencia: tipo = "0"; break;
                    case TipoReferencia.Venta: tipo = "1"; break;
                    case TipoReferencia.Venta2: tipo = "2"; break;
                    default: throw new ApplicationException("El tipo de referencia no existe");
                }

                SqlParameter paramId = AddParameter(cmd, "@IDComprobante", System.Data.DbType.Int64, idComprobante);
                SqlParameter paramTipo = AddParameter(cmd, "@Tipo", System.Data.DbType.String, tipo);

                int cantAfectada = ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// The same type, series and number can match more than one issued voucher, so a list is
        /// returned. The result is null when there are no matches, as with GetReferencias.
        /// </summary>
        public List<Common.Entities.CfeEmitido> GetCfeEmitidoReferenciaByTipoSerieNumero(
            ITransactionDescriptor td, Common.CfeTypes tipoCfe, string serie, int numero)
        {
            SqlTransactionDescriptor descriptor = ToSqlTransactionDescriptor(td);

            List<Common.Entities.CfeEmitido> results = null;

            using (SqlCommand cmd = descriptor.SqlConnection.CreateCommand())
            {
                cmd.Transaction = descriptor.SqlTransaction;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "CFE_Rec_GetCfeEmitidoReferenciaByTipoSerieNumero"; ;

                SqlParameter paramTipoCfe = AddParameter(cmd, "@TipoCfe", System.Data.DbType.Int32, tipoCfe);
                SqlParameter paramSerie = AddParameter(cmd, "@Serie", System.Data.DbType.String, serie);
                SqlParameter paramNumero = AddParameter(cmd, "@Número", System.Data.DbType.Int32, numero);

                using (SqlDataReader reader = this.ExecuteReader(cmd, System.Data.CommandBehavior.Default))
                {
                    while (reader != null
                        && reader.Read())
                    {
                        if (results == null)
                            results = new List<Common.Entities.CfeEmitido>();
                        // Each row's IDComprobante column is read first by ordinal and passed,
                        // together with fixed arguments, to the shared voucher loader.
                        results.Add(LoadCfeEmitidoFromReader(reader, reader.GetInt64((int)Odbc_cfe_emitidos.IDComprobante),
                                false, false, false, null, false));
                    }
                }
            }
            return results;
        }
    }
}
