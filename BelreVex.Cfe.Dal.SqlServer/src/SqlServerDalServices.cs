/*
 * Inserts one emitted CFE through a stored procedure inside the caller's transaction, then stores
 * a zlib-compressed copy of its XML under the returned id. The command is built from the entity
 * field by field. Optional values are left off the command entirely when null, rather than being
 * sent as database nulls. The versionado flag switches to a different procedure, adds the entity's
 * own id as the original id, and omits several original-only fields. The id read from the output
 * parameter decides whether the XML insert runs, and that insert receives the same transaction
 * descriptor.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Utils;
namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        public long InsertCfeEmitidoIfNotExists(ITransactionDescriptor td, CfeEmitido entity, bool regenerarReporteDiario = true, bool versionado = false)
        {
            // The command must be bound to this descriptor's connection and transaction; a command
            // on another connection would run outside the caller's unit of work.
            SqlTransactionDescriptor SqlTd = ToSqlTransactionDescriptor(td);

            long newId;
            // The using block disposes the command once @ret has been read, and the XML insert
            // runs only after that.
            using (SqlCommand command = SqlTd.SqlConnection.CreateCommand())
            {
                //Transaction
                command.Transaction = SqlTd.SqlTransaction;

                //Command
                command.CommandType = CommandType.StoredProcedure;
                // versionado picks the procedure name and decides which optional parameters are
                // sent further down, so the two must stay in step.
                command.CommandText = versionado ? "spInsertCfeEmitidoIfNotExistsByVersion" : "spInsertCfeEmitidoIfNotExists";

                //Parametros de salida
                AddParameterWithDirection(command, "@ret", DbType.Int64, ParameterDirection.Output, 0);
                
                //Parámetro IdOriginal solo en versionado
                if (versionado)
                {
                    // In versioned mode the entity's current Id is sent as the original's id, so
                    // the entity must already carry a persisted id.
                    AddParameter(command, "@IdOriginal", DbType.Int64, entity.Id);
                }

                //Parametros de Entrada
                AddParameter(command, "@RegenerarReporteDiario", DbType.Boolean, regenerarReporteDiario);
                // IdEmpresa, the dates, TipoCfe, Serie, Numero and Anulado are always sent; the
                // nullable fields that follow are sent only when they have a value.
                AddParameter(command, "@IdEmpresa", DbType.Int32, entity.IdEmpresa);

                if (entity.IdCaja.HasValue)
                {
                    AddParameter(command, "@IdCaja", DbType.Int32, entity.IdCaja.Value);
                }

                // Reference-typed strings such as Uuid are checked against null, not empty; an
                // empty string is still sent as a parameter.
                if (entity.Uuid != null)
                {
                    AddParameter(command, "@UUID", DbType.String, entity.Uuid);
                }
                AddParameter(command, "@FechaAlta", DbType.DateTime, entity.FechaAlta);
                AddParameter(command, "@FechaComprobante", DbType.DateTime, entity.FechaComprobante);

                AddParameter(command, "@TipoCfe", DbType.Int32, entity.TipoCfe);
                AddParameter(command, "@Serie", DbType.String, entity.Serie);
                AddParameter(command, "@Numero", DbType.Int32, entity.Numero);
                AddParameter(command, "@Anulado", DbType.Boolean, entity.Anulado);

                if (entity.UrlPublicacion != null)
                {
                    AddParameter(command, "@UrlPublicacion", DbType.String, entity.UrlPublicacion);
                }

                if (entity.EmisorCertificadoFirma != null)
                    AddParameter(command, "@EmisorCertificadoFirma", DbType.String, entity.EmisorCertificadoFirma);

                if (entity.SerialCertificadoFirma != null)
                {
                    AddParameter(command, "@SerialCertificadoFirma", DbType.String, entity.SerialCertificadoFirma);
                }


                //IdSobreEmitidoDgi - Solo en original
                if (!versionado && entity.IdSobreEmitidoDgi != null)
                    AddParameter(command, "@IdSobreEmitidoDgi", DbType.Int64, entity.IdSobreEmitidoDgi.Value);

                // DGI and receptor state flags are nullable booleans. A false value is still sent,
                // and only null is omitted.
                if (entity.RechazadoPorDgi != null)
                {
                    AddParameter(command, "@RechazadoPorDgi", DbType.Boolean, entity.RechazadoPorDgi.Value);
                }

                if (entity.ObservadoPorDgi != null)
                    AddParameter(command, "@ObservadoPorDgi", DbType.Boolean, entity.ObservadoPorDgi.Value);

                if (entity.EncoladoDgi != null)
                {
                    AddParameter(command, "@EncoladoDgi", DbType.Boolean, entity.EncoladoDgi.Value);
                }

                //IdSobreEmitidoReceptor - Solo en original
                if (!versionado && entity.IdSobreEmitidoReceptor != null)
                    AddParameter(command, "@IdSobreEmitidoReceptor", DbType.Int64, entity.IdSobreEmitidoReceptor.Value);

                if (entity.RechazadoPorReceptor != null)
                {
                    AddParameter(command, "@RechazadoPorReceptor", DbType.Boolean, entity.RechazadoPorReceptor.Value);
                }

                if (entity.Adenda != null)
                {
                    AddParameter(command, "@Adenda", DbType.String, entity.Adenda);
                }

                // FechaFirma falls back to FechaAlta, so this parameter always has a value. It is
                // typed DateTime2, unlike the DateTime date parameters around it.
                AddParameter(command, "@FechaFirma", DbType.DateTime2, entity.FechaFirma ?? entity.FechaAlta);

                if (entity.ValorUi != null)
                {
                    // Monetary and UI amounts go as Decimal through Value, so only non-null
                    // amounts reach the procedure, and zero amounts are still sent.
                    AddParameter(command, "@ValorUi", DbType.Decimal, entity.ValorUi.Value);
                }

                if (entity.MontoEnUi != null)
                {
                    AddParameter(command, "@MontoEnUi", DbType.Decimal, entity.MontoEnUi.Value);
                }

                if (entity.CodigoCasaDgi.HasValue)
                    AddParameter(command, "@CodigoCasaDgi", DbType.Int32, entity.CodigoCasaDgi.Value);

                if (entity.TipoMoneda != null)
                {
                    AddParameter(command, "@TipoMoneda", DbType.String, entity.TipoMoneda);
                }

                if (entity.TipoCambio != null)
                {
                    AddParameter(command, "@TipoCambio", DbType.Decimal, entity.TipoCambio.Value);
                }

                if (entity.MontoNoGravado != null)
                {
                    AddParameter(command, "@MontoNoGravado", DbType.Decimal, entity.MontoNoGravado.Value);
                }
                if (entity.MontoExportacionYAsimilados != null)
                {
                    AddParameter(command, "@MontoExportacionYAsimilados", DbType.Decimal, entity.MontoExportacionYAsimilados.Value);
                }
                if (entity.MontoImpuestoPercibido != null)
                {
                    AddParameter(command, "@MontoImpuestoPercibido", DbType.Decimal, entity.MontoImpuestoPercibido.Value);
                }
                if (entity.MontoIvaEnSuspenso != null)
                {
                    AddParameter(command, "@MontoIvaEnSuspenso", DbType.Decimal, entity.MontoIvaEnSuspenso.Value);
                }
                if (entity.MontoNetoIvaTasaMinima != null)
                {
                    AddParameter(command, "@MontoNetoIvaTasaMinima", DbType.Decimal, entity.MontoNetoIvaTasaMinima.Value);
                }
                if (entity.MontoNetoIvaTasaBasica != null)
                {
                    AddParameter(command, "@MontoNetoIvaTasaBasica", DbType.Decimal, entity.MontoNetoIvaTasaBasica.Value);
                }
                if (entity.MontoNetoIvaOtraTasa != null)
                {
                    AddParameter(command, "@MontoNetoIvaOtraTasa", DbType.Decimal, entity.MontoNetoIvaOtraTasa.Value);
                }
                if (entity.IvaTasaMinima != null)
                {
                    AddParameter(command, "@IvaTasaMinima", DbType.Decimal, entity.IvaTasaMinima.Value);
                }
                if (entity.IvaTasaBasica != null)
                {
                    AddParameter(command, "@IvaTasaBasica", DbType.Decimal, entity.IvaTasaBasica.Value);
                }
                if (entity.TotalIvaTasaMinima != null)
                {
                    AddParameter(command, "@TotalIvaTasaMinima", DbType.Decimal, entity.TotalIvaTasaMinima.Value);
                }
                if (entity.TotalIvaTasaBasica != null)
                {
                    AddParameter(command, "@TotalIvaTasaBasica", DbType.Decimal, entity.TotalIvaTasaBasica.Value);
                }
                if (entity.TotalIvaOtraTasa != null)
                {
                    AddParameter(command, "@TotalIvaOtraTasa", DbType.Decimal, entity.TotalIvaOtraTasa.Value);
                }
                if (entity.MontoTotal != null)
                    AddParameter(command, "@MontoTotal", DbType.Decimal, entity.MontoTotal.Value);

                if (entity.TotalMontoRetenido != null)
                {
                    AddParameter(command, "@TotalMontoRetenido", DbType.Decimal, entity.TotalMontoRetenido.Value);
                }

                if (entity.IdRequerimiento != null)
                {
                    AddParameter(command, "@IdRequerimiento", DbType.Int64, entity.IdRequerimiento.Value);
                }

                if (entity.TopeUi != null)
                {
                    AddParameter(command, "@TopeUi", DbType.Decimal, entity.TopeUi.Value);
                }

                if (entity.CanalDeEntrada != null)
                {
                    AddParameter(command, "@CanalDeEntrada", DbType.String, entity.CanalDeEntrada);
                }

                if (entity.MontoNoFacturable != null)
                {
                    AddParameter(command, "@MontoNoFacturable", DbType.Decimal, entity.MontoNoFacturable.Value);
                }
                if (entity.MontoTotalAPagar != null)
                {
                    AddParameter(command, "@MontoTotalAPagar", DbType.Decimal, entity.MontoTotalAPagar.Value);
                }
                if (entity.TotalCreditosFiscales != null)
                    AddParameter(command, "@TotalCreditosFiscales", DbType.Decimal, entity.TotalCreditosFiscales.Value);
                if (entity.FormaPago != null)
                {
                    // FormaPago is sent as a Byte, so its value must fit in 0–255 for the
                    // parameter to carry it unchanged.
                    AddParameter(command, "@FormaPago", DbType.Byte, entity.FormaPago.Value);
                }
                if (entity.FechaVencimiento != null)
                {
                    // Unlike FechaFirma, FechaVencimiento has no fallback and is simply omitted
                    // when null.
                    AddParameter(command, "@FechaVencimiento", DbType.DateTime, entity.FechaVencimiento.Value);
                }
                if (entity.Cobranza != null)
                {
                    AddParameter(command, "@Cobranza", DbType.Boolean, entity.Cobranza.Value);
                }
                if (entity.PagoTerceros != null)
                {
                    AddParameter(command, "@PagoTerceros", DbType.Boolean, entity.PagoTerceros.Value);
                }
                if (entity.Usuario != null)
                    AddParameter(command, "@Usuario", DbType.String, entity.Usuario);

                //EsFacturacionMovil
                if (entity.EsFacturacionMovil != null)
                {
                    AddParameter(command, "@EsFacturacionMovil", DbType.Boolean, entity.EsFacturacionMovil);
                }

                //TipoCambioFiscalNuevo - Solo en original
                if (!versionado && entity.TipoCambioFiscalNuevo != null)
                    AddParameter(command, "@TipoCambioFiscalNuevo", DbType.Decimal, entity.TipoCambioFiscalNuevo.Value);

                //ModalidadDeVenta - Solo en original
                if (!versionado && entity.ModalidadDeVenta != null)
                {
                    AddParameter(command, "@ModalidadDeVenta", DbType.Int32, entity.ModalidadDeVenta.Value);
                }
                // FechaCfe keeps only the calendar day of FechaFirma, or of FechaAlta when
                // FechaFirma is null. A signature taken late in the evening gives midnight of that
                // same day. The new DateTime also has an unspecified Kind, regardless of the Kind
                // of the source value.
                AddParameter(command, "@FechaCfe", DbType.DateTime, entity.FechaFirma.HasValue ? new DateTime(entity.FechaFirma.Value.Year, entity.FechaFirma.Value.Month, entity.FechaFirma.Value.Day) : new DateTime(entity.FechaAlta.Year, entity.FechaAlta.Month, entity.FechaAlta.Day));
                
                // The command runs within the caller's transaction, so nothing here commits or
                // rolls back; that stays with whoever owns td.
                ExecuteCommand(command);
                // Position 0 is @ret. Convert.ToInt64 expects the procedure to have set it to a
                // number, because a database null there would make the conversion throw.
                newId = Convert.ToInt64(command.Parameters[0].Value);
            }

            // Both conditions are required. A returned -1 skips the XML insert, and so does an
            // entity without XML, while the id is still returned either way.
            if (newId != -1 && entity.Xml != null)
            {
                // The compressed XML row is keyed by the new id and receives the raw FechaFirma,
                // which may be null here even though the main row fell back to FechaAlta. It also
                // receives versionado, so it follows the same original or versioned variant.
                InsertCfeEmitidoXmlComprimido(td, new CfeEmitidoXmlComprimido { Id = newId, XmlComprimido = ZlibUtils.ZlibCodecCompress(entity.Xml), FechaFirma = entity.FechaFirma }, versionado);
            }
            
            // The caller receives -1 unchanged when the procedure reports it, so callers must
            // check for it before using the value as a row id.
            return newId;
        }
    }
}
