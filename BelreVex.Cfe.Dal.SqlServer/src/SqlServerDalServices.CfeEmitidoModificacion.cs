/*
 * Two data-access operations on an issued CFE record, each run inside a transaction the caller
 * supplies. UpdateCfeEmitido calls the "UpdateCfeEmitido" stored procedure with the record's
 * fields. Optional fields are sent only when they have a value. If the entity carries XML, it then
 * replaces the stored compressed XML for the same id. VoidCfeEmitido calls "AnularCfeEmitido" and
 * returns the row count that the procedure reports through an output parameter. Both methods pass
 * a date-only TicksInt key, taken from FechaFirma, or from FechaAlta when no signing date is set.
 */
using System;
using System.Xml;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Common.Xml;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        /// <summary>
        /// Rewrites the existing record identified by idCfeExistente, which keys both the procedure
        /// call and the XML row, while entity.Id is not read here. TicksInt is built as midnight of
        /// FechaFirma, or of FechaAlta when FechaFirma is null, so a signing time of 14:22 on a
        /// given day is sent as 00:00 of that day.
        /// </summary>
        public void UpdateCfeEmitido(
            ITransactionDescriptor td, 
            long idCfeExistente, 
            CfeEmitido entity,
            bool regenerarReporteDiario = true)
        {
            // The command and the later XML delete and insert all use this same descriptor, so
            // they belong to the caller's transaction and commit or roll back with the rest of its
            // work.
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);

            using(SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                // SqlClient refuses to execute a command on a connection that has a pending local
                // transaction unless the command is given that transaction.
                cmd.Transaction = std.SqlTransaction;

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "UpdateCfeEmitido";

                SqlParameter resultado;

                // Id and RegenerarReporteDiario are always sent, and regenerarReporteDiario
                // defaults to true when the caller omits it.
                AddParameter(cmd, "Id", DbType.Int64, idCfeExistente);
                AddParameter(cmd, "RegenerarReporteDiario", DbType.Boolean, regenerarReporteDiario);

                AddParameter(cmd, "IdEmpresa", DbType.Int32, entity.IdEmpresa);

                // From here on, a nullable or reference field that is null is left out of the
                // command entirely rather than sent as a value, so the procedure's handling of an
                // absent parameter decides what happens to that column.
                if (entity.IdCaja.HasValue)
                    AddParameter(cmd, "IdCaja", DbType.Int32, entity.IdCaja.Value);

                if (entity.Uuid != null) resultado = AddParameter(cmd, "Uuid", DbType.String, entity.Uuid);

                // FechaAlta, FechaComprobante, TipoCfe, Serie, Numero and Anulado are added
                // unconditionally, unlike the optional fields around them.
                resultado = AddParameter(cmd, "FechaAlta", DbType.DateTime, entity.FechaAlta);

                AddParameter(cmd, "FechaComprobante", DbType.DateTime, entity.FechaComprobante);
                resultado = AddParameter(cmd, "TipoCfe", DbType.Int32, entity.TipoCfe);
                resultado = AddParameter(cmd, "Serie", DbType.String, entity.Serie);
                resultado = AddParameter(cmd, "Numero", DbType.Int32, entity.Numero);
                resultado = AddParameter(cmd, "Anulado", DbType.Boolean, entity.Anulado);

                if (entity.UrlPublicacion != null)
                    resultado = AddParameter(cmd, "UrlPublicacion", DbType.String, entity.UrlPublicacion);

                if (entity.EmisorCertificadoFirma != null)
                    AddParameter(cmd, "EmisorCertificadoFirma", DbType.String, entity.EmisorCertificadoFirma);

                if (entity.SerialCertificadoFirma != null)
                    resultado = AddParameter(cmd, "SerialCertificadoFirma", DbType.String, entity.SerialCertificadoFirma);

                if (entity.IdSobreEmitidoDgi.HasValue)
                    AddParameter(cmd, "IdSobreEmitidoDgi", DbType.Int64, entity.IdSobreEmitidoDgi.Value);

                if (entity.RechazadoPorDgi.HasValue)
                    AddParameter(cmd, "RechazadoPorDgi", DbType.Boolean, entity.RechazadoPorDgi.Value);

                if (entity.ObservadoPorDgi.HasValue)
                    resultado = AddParameter(cmd, "ObservadoPorDgi", DbType.Boolean, entity.ObservadoPorDgi.Value);

                if (entity.EncoladoDgi.HasValue)
                    resultado = AddParameter(cmd, "EncoladoDgi", DbType.Boolean, entity.EncoladoDgi.Value);

                if (entity.IdSobreEmitidoReceptor.HasValue)
                    AddParameter(cmd, "IdSobreEmitidoReceptor", DbType.Int64, entity.IdSobreEmitidoReceptor.Value);

                if (entity.RechazadoPorReceptor.HasValue)
                    resultado = AddParameter(cmd, "RechazadoPorReceptor", DbType.Boolean, entity.RechazadoPorReceptor.Value);

                if (entity.Adenda != null)
                    AddParameter(cmd, "Adenda", DbType.String, entity.Adenda);

                // Always sent: it falls back to FechaAlta when there is no signing date, and it is
                // typed DateTime2, which keeps more fractional-second precision than the DateTime
                // parameters.
                AddParameter(cmd, "DJ_FechaFirma", DbType.DateTime2, entity.FechaFirma ?? entity.FechaAlta);

                if (entity.ValorUi.HasValue)
                    AddParameter(cmd, "ValorUi", DbType.Decimal, entity.ValorUi.Value);

                if (entity.MontoEnUi.HasValue)
                    AddParameter(cmd, "MontoEnUi", DbType.Decimal, entity.MontoEnUi.Value);

                if (entity.CodigoCasaDgi.HasValue)
                    AddParameter(cmd, "CodigoCasaDgi", DbType.Int32, entity.CodigoCasaDgi.Value);

                if (entity.TipoMoneda != null)
                    AddParameter(cmd, "TipoMoneda", DbType.String, entity.TipoMoneda);

                if (entity.TipoCambio.HasValue)
                    AddParameter(cmd, "TipoCambio", DbType.Decimal, entity.TipoCambio.Value);

                if (entity.MontoNoGravado.HasValue)
                    AddParameter(cmd, "MontoNoGravado", DbType.Decimal, entity.MontoNoGravado.Value);

                if (entity.MontoExportacionYAsimilados.HasValue)
                    AddParameter(cmd, "MontoExportacionYAsimilados", DbType.Decimal, entity.MontoExportacionYAsimilados.Value);

                if (entity.MontoImpuestoPercibido.HasValue)
                    AddParameter(cmd, "MontoImpuestoPercibido", DbType.Decimal, entity.MontoImpuestoPercibido.Value);

                if (entity.MontoIvaEnSuspenso.HasValue)
                    AddParameter(cmd, "MontoIvaEnSuspenso", DbType.Decimal, entity.MontoIvaEnSuspenso.Value);

                if (entity.MontoNetoIvaTasaMinima.HasValue)
                    AddParameter(cmd, "MontoNetoIvaTasaMinima", DbType.Decimal, entity.MontoNetoIvaTasaMinima.Value);

                if (entity.MontoNetoIvaTasaBasica.HasValue)
                    AddParameter(cmd, "MontoNetoIvaTasaBasica", DbType.Decimal, entity.MontoNetoIvaTasaBasica.Value);

                if (entity.MontoNetoIvaOtraTasa.HasValue)
                    AddParameter(cmd, "MontoNetoIvaOtraTasa", DbType.Decimal, entity.MontoNetoIvaOtraTasa.Value);

                if (entity.IvaTasaMinima.HasValue)
                    AddParameter(cmd, "IvaTasaMinima", DbType.Decimal, entity.IvaTasaMinima.Value);

                if (entity.IvaTasaBasica.HasValue)
                    AddParameter(cmd, "IvaTasaBasica", DbType.Decimal, entity.IvaTasaBasica.Value);

                if (entity.TotalIvaTasaMinima.HasValue)
                    AddParameter(cmd, "TotalIvaTasaMinima", DbType.Decimal, entity.TotalIvaTasaMinima.Value);

                if (entity.TotalIvaTasaBasica.HasValue)
                    AddParameter(cmd, "TotalIvaTasaBasica", DbType.Decimal, entity.TotalIvaTasaBasica.Value);

                if (entity.TotalIvaOtraTasa.HasValue)
                    AddParameter(cmd, "TotalIvaOtraTasa", DbType.Decimal, entity.TotalIvaOtraTasa.Value);

                if (entity.MontoTotal.HasValue)
                    AddParameter(cmd, "MontoTotal", DbType.Decimal, entity.MontoTotal.Value);

                if (entity.TotalMontoRetenido.HasValue)
                    AddParameter(cmd, "TotalMontoRetenido", DbType.Decimal, entity.TotalMontoRetenido.Value);

                if (entity.IdRequerimiento.HasValue)
                    AddParameter(cmd, "IdRequerimiento", DbType.Int64, entity.IdRequerimiento.Value);

                if (entity.TopeUi.HasValue)
                    AddParameter(cmd, "TopeUi", DbType.Decimal, entity.TopeUi.Value);

                if (entity.CanalDeEntrada != null)
                    AddParameter(cmd, "CanalDeEntrada", DbType.String, entity.CanalDeEntrada);

                if (entity.MontoNoFacturable.HasValue)
                    AddParameter(cmd, "MontoNoFacturable", DbType.Decimal, entity.MontoNoFacturable.Value);

                if (entity.MontoTotalAPagar.HasValue)
                    AddParameter(cmd, "MontoTotalAPagar", DbType.Decimal, entity.MontoTotalAPagar.Value);

                if (entity.TotalCreditosFiscales.HasValue)
                    AddParameter(cmd, "TotalCreditosFiscales", DbType.Decimal, entity.TotalCreditosFiscales.Value);

                // FormaPago is passed as a single byte, so its value must fit in 0 to 255.
                if (entity.FormaPago.HasValue)
                    AddParameter(cmd, "FormaPago", DbType.Byte, entity.FormaPago.Value);

                if (entity.FechaVencimiento.HasValue)
                    AddParameter(cmd, "FechaVencimiento", DbType.DateTime, entity.FechaVencimiento.Value);

                if (entity.Cobranza.HasValue)
                    AddParameter(cmd, "Cobranza", DbType.Boolean, entity.Cobranza.Value);

                if (entity.PagoTerceros.HasValue)
                    AddParameter(cmd, "PagoTerceros", DbType.Boolean, entity.PagoTerceros.Value);

                if (entity.Usuario != null)
                    AddParameter(cmd, "Usuario", DbType.String, entity.Usuario);

                //FE
                if(entity.EsFacturacionMovil.HasValue)
                    AddParameter(cmd, "EsFacturacionMovil", DbType.Boolean, entity.EsFacturacionMovil);

                //Particionar
                AddParameter(cmd, "TicksInt", DbType.DateTime, new DateTime(
                    entity.FechaFirma.HasValue ? entity.FechaFirma.Value.Year : entity.FechaAlta.Year,
                    entity.FechaFirma.HasValue ? entity.FechaFirma.Value.Month : entity.FechaAlta.Month,
                    entity.FechaFirma.HasValue ? entity.FechaFirma.Value.Day : entity.FechaAlta.Day));

                // The row update runs before any XML work, so if this call throws, the compressed
                // XML below is neither deleted nor reinserted.
                ExecuteCommand(cmd);
            }

            // A null Xml leaves any stored compressed XML for this id untouched. A non-null Xml
            // replaces it in full.
            if (entity.Xml != null)
            {
                // Looks up the current compressed row under the same id that the update used.
                var existent = GetCfeEmitidoXmlComprimido(td, idCfeExistente);

                if (existent != null)
                {
                    // DeleteXmlComprimido takes its ids as a table with one Int64 column named Id,
                    // so the single existing id is wrapped in a one-row DataTable.
                    var dt = new DataTable();
                    dt.Columns.Add(new DataColumn("Id", Type.GetType("System.Int64")));

                    var dataRow = dt.NewRow();
                    dataRow["Id"] = existent.Id;

                    dt.Rows.Add(dataRow);

                    DeleteXmlComprimido(td, dt, XmlComprimido.CfeEmitidoXmlComprimido);
                }

                // The new row reuses idCfeExistente as its Id, stores the XML compressed with
                // ZlibUtils.ZlibCodecCompress, and copies FechaFirma, which may be null.
                var xmlComprimido = new CfeEmitidoXmlComprimido
                {
                    Id = idCfeExistente,
                    XmlComprimido = ZlibUtils.ZlibCodecCompress(entity.Xml),
                    FechaFirma = entity.FechaFirma
                };

                // Because any earlier row for this id was deleted just above, the insert does not
                // meet a previous compressed copy of the same record.
                InsertCfeEmitidoXmlComprimido(td, xmlComprimido, false);
            }
        }

        /// <summary>
        /// Voids the record whose id is entity.Id, scoped by IdEmpresa and the same date-only
        /// TicksInt key that UpdateCfeEmitido builds. It returns the affected-row count that the
        /// procedure writes to its FilasAfectadas output parameter.
        /// </summary>
        public int VoidCfeEmitido(
            ITransactionDescriptor td,
            CfeEmitido entity)
        {
            SqlTransactionDescriptor std = ToSqlTransactionDescriptor(td);

            using (SqlCommand cmd = std.SqlConnection.CreateCommand())
            {
                cmd.Transaction = std.SqlTransaction;

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "AnularCfeEmitido";

                AddParameter(cmd, "Id", DbType.Int64, entity.Id);
                AddParameter(cmd, "IdEmpresa", DbType.Int32, entity.IdEmpresa);

                // The date uses FechaFirma when it is present and FechaAlta otherwise, with the
                // time dropped. It must match the rule in UpdateCfeEmitido so that both calls
                // address the same record.
                AddParameter(cmd, "TicksInt", DbType.DateTime, 
                    new DateTime(
                        entity.FechaFirma == null ? entity.FechaAlta.Year : entity.FechaFirma.Value.Year,
                        entity.FechaFirma == null ? entity.FechaAlta.Month : entity.FechaFirma.Value.Month,
                        entity.FechaFirma == null ? entity.FechaAlta.Day : entity.FechaFirma.Value.Day));

                //salida
                SqlParameter filasAfectadas = AddParameterWithDirection(cmd, "FilasAfectadas", DbType.Int32, ParameterDirection.Output, false);

                // Output parameter values are available only after execution finishes, so
                // FilasAfectadas is read after this call.
                int filas = cmd.ExecuteNonQuery();

                // The result is whatever the procedure assigned to FilasAfectadas. If the
                // procedure leaves it unset, Value is DBNull and Convert.ToInt32 throws
                // InvalidCastException.
                return Convert.ToInt32(filasAfectadas.Value);
            }
        }
    }
}
