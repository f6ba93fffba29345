/*
 * Saves received CFE records through a SQL Server stored procedure and later reloads their
 * compressed XML. Before inserting, InsertCfeRecibido checks whether an annulment for the same
 * document was stored first. If so, the CFE takes over that annulment's report id and the Anulado
 * state, and the pending annulment row is deleted. The row is then inserted, its generated id read
 * back, the zlib-compressed XML stored under that id and the rejection reasons inserted; for a
 * matched annulment, the annulment reason is taken from the report's XML. CargarXmlCfeRecibido
 * does the reverse, trying the current database first and then a period database chosen by the
 * envelope's arrival date. The two reader helpers map one reason row into a reason entity.
 */
using System;
using Trx.Exceptions;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data.Common;
using Trx.Logging;
using System.IO;
using System.Xml.Serialization;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Utils;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Xml;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        #region Metodos CfeRecibido
        /// <summary>
        /// Runs on the caller's transaction descriptor and changes the entity it is given: Id is
        /// always set, while IdReporteCfeAnulado, Estado and MotivosAnulacion may also change.
        /// fechaHoraAltaSobre is only stored with the compressed XML row.
        /// </summary>
        public void InsertCfeRecibido(ITransactionDescriptor td, CfeRecibido entity, DateTime fechaHoraAltaSobre)
        {
            // The same SQL descriptor is passed to every lookup, delete and insert below, so they
            // all use one connection and transaction.
            SqlTransactionDescriptor lSqlTd = ToSqlTransactionDescriptor(td);
            var pruebaDeSiEsAnulacion = false;
            // The pending-annulment lookup runs only when the caller has not already linked the
            // CFE to an annulment report.
            if (entity.IdReporteCfeAnulado == null)
            {
                // The pending annulment is matched on issuer RUC, CFE type, series, number and
                // document date.
                var cfeRecibidoAnulado = GetCfeRecibidoAnuladoByNumero(lSqlTd, entity.RucEmisor, entity.TipoCfe, entity.Serie, entity.Numero, entity.FechaComprobante);
                if (cfeRecibidoAnulado != null)
                {
                    entity.IdReporteCfeAnulado = cfeRecibidoAnulado.IdReporteCfeAnulado;
                    entity.Estado = EstadoCfeRecibido.Anulado;
                    // Removes the pending annulment row once its report id has been copied onto
                    // the entity, so the annulment now lives on the CFE row itself.
                    DeleteCfeRecibidoAnulado(lSqlTd, cfeRecibidoAnulado.Id);
                    pruebaDeSiEsAnulacion = true;
                }
            }
            using (var lCommand = lSqlTd.SqlConnection.CreateCommand())
            {
                lCommand.Transaction = lSqlTd.SqlTransaction;
                lCommand.CommandType = CommandType.StoredProcedure;
                lCommand.CommandText = SpResources.InsertCfeRecibido;
                var idReturnParameter = AddParameterWithDirection(lCommand, SpResources.idParameter, DbType.Int64, ParameterDirection.Output, 0); //0 Porque es el output, para devolverme el id. En caso de tener que hacer el insert en xml comprimido necesito el id
                var idSobreRecibido = AddParameter(lCommand, SpResources.idSobreRecibidoParameter, DbType.Int64, entity.IdSobreRecibido);
                var fechaComprobante = AddParameter(lCommand, SpResources.fechaComprobanteParameter, DbType.DateTime, entity.FechaComprobante);
                var tipoCfe = AddParameter(lCommand, SpResources.tipoCfeParameter, DbType.Int32, entity.TipoCfe);
                var serie = AddParameter(lCommand, SpResources.serieParameter, DbType.String, entity.Serie);
                var numero = AddParameter(lCommand, SpResources.numeroParameter, DbType.Int32, entity.Numero);
                var estado = AddParameter(lCommand, SpResources.estadoParameter, DbType.Int32, entity.Estado);
                // Optional values are added only when present. A missing one is simply not sent,
                // so the stored procedure has to treat each of these parameters as optional.
                if (entity.FechaEnvioErp != null) // Es nullable porque en CfesRecibidos puede llegar el CfeRecibido sin procesar.
                    AddParameter(lCommand, SpResources.fechaEnvioErpParameter, DbType.DateTime,
                        entity.FechaEnvioErp.Value);
                if (entity.IdReporteCfeAnulado != null) // Es nullable porque puede venir como null cuando se recibe la anulacion antes del CFE al que afecta
                {
                    var idReporteCfeAnulado = AddParameter(lCommand, SpResources.idReporteCfeAnuladoParameter, DbType.Int64, entity.IdReporteCfeAnulado.Value);
                }
                if (entity.FechaEnvioAnulacionErp != null)
                {
                    AddParameter(lCommand, SpResources.fechaEnvioAnulacionErpParameter, DbType.DateTime, entity.FechaEnvioAnulacionErp.Value);
                }
                if (entity.Adenda != null)
                    AddParameter(lCommand, SpResources.adendaParameter, DbType.String, entity.Adenda);
                // The status message is always sent as an empty string, whatever the entity holds.
                var mensajeEstado = AddParameter(lCommand, SpResources.mensajeEstadoParameter, DbType.String, string.Empty);
                var uuid = AddParameter(lCommand, SpResources.uuidParameter, DbType.String, entity.Uuid);
                if (entity.FechaPrimerEnvioErp != null)
                {
                    AddParameter(lCommand, SpResources.fechaPrimerEnvioErpParameter, DbType.DateTime, entity.FechaPrimerEnvioErp.Value);
                }
                if (entity.CantidadDeEnviosErp != null)
                {
                    AddParameter(lCommand, SpResources.cantidadDeEnviosErpParameter, DbType.Int32, entity.CantidadDeEnviosErp.Value);
                }
                if (entity.FechaPrimerEnvioAnulacionErp != null)
                {
                    AddParameter(lCommand, SpResources.fechaPrimerEnvioAnulacionErpParameter, DbType.DateTime, entity.FechaPrimerEnvioAnulacionErp.Value);
                }
                if (entity.CantidadEnviosAnulacionErp != null)
                {
                    AddParameter(lCommand, SpResources.cantidadEnviosAnulacionErpParameter, DbType.Int32, entity.CantidadEnviosAnulacionErp.Value);
                }
                if (entity.FechaReintentoEnvioErp != null)
                {
                    AddParameter(lCommand, SpResources.fechaReintentoEnvioErpParameter, DbType.DateTime, entity.FechaReintentoEnvioErp.Value);
                }
                if (entity.FechaReintentoEnvioAnulErp != null)
                {
                    AddParameter(lCommand, SpResources.fechaReintentoEnvioAnulErpParameter, DbType.DateTime, entity.FechaReintentoEnvioAnulErp.Value);
                }
                // Ordinal, company id and issuer RUC are always sent, even between the optional
                // values.
                var ordinal = AddParameter(lCommand, SpResources.ordinalParameter, DbType.Int32, entity.Ordinal);
                // Variables nulleables con null dentro
                if (entity.FechaFirma != null)
                {
                    var fechaFirma = AddParameter(lCommand, SpResources.fechaFirmaParameter, DbType.DateTime2, entity.FechaFirma.Value);
                }
                var idEmpresa = AddParameter(lCommand, SpResources.idEmpresaParameter, DbType.Int32, entity.IdEmpresa);
                var rucEmisor = AddParameter(lCommand, SpResources.rucEmisorParameter, DbType.String, entity.RucEmisor);
                if (entity.TipoMoneda != null)
                    AddParameter(lCommand, SpResources.tipoMonedaParameter, DbType.String, entity.TipoMoneda);
                if (entity.TipoCambio != null)
                    AddParameter(lCommand, SpResources.tipoCambioParameter, DbType.Decimal, entity.TipoCambio.Value);
                if (entity.MontoNoGravado != null)
                {
                    var montoNoGravado = AddParameter(lCommand, SpResources.montoNoGravadoParameter, DbType.Decimal, entity.MontoNoGravado.Value);
                }
                if (entity.MontoExportacionYAsimilados != null)
                {
                    var montoExportacionYAsimilados = AddParameter(lCommand, SpResources.montoExportacionYAsimiladosParameter, DbType.Decimal, entity.MontoExportacionYAsimilados.Value);
                }
                if (entity.MontoImpuestoPercibido != null)
                {
                    var montoImpuestoPercibido = AddParameter(lCommand, SpResources.montoImpuestoPercibidoParameter, DbType.Decimal, entity.MontoImpuestoPercibido.Value);
                }
                if (entity.MontoIvaEnSuspenso != null)
                {
                    var montoIvaEnSuspenso = AddParameter(lCommand, SpResources.montoIvaEnSuspensoParameter, DbType.Decimal, entity.MontoIvaEnSuspenso.Value);
                }
                if (entity.MontoNetoIvaTasaMinima != null)
                {
                    var montoNetoIvaTasaMinima = AddParameter(lCommand, SpResources.montoNetoIvaTasaMinimaParameter, DbType.Decimal, entity.MontoNetoIvaTasaMinima.Value);
                }
                if (entity.MontoNetoIvaTasaBasica != null)
                {
                    var montoNetoIvaTasaBasica = AddParameter(lCommand, SpResources.montoNetoIvaTasaBasicaParameter, DbType.Decimal, entity.MontoNetoIvaTasaBasica.Value);
                }
                if (entity.MontoNetoIvaOtraTasa != null)
                {
                    var montoNetoIvaOtraTasa = AddParameter(lCommand, SpResources.montoNetoIvaOtraTasaParameter, DbType.Decimal, entity.MontoNetoIvaOtraTasa.Value);
                }
                if (entity.IvaTasaMinima != null)
                {
                    var ivaTasaMinima = AddParameter(lCommand, SpResources.ivaTasaMinimaParameter, DbType.Decimal, entity.IvaTasaMinima.Value);
                }
                if (entity.IvaTasaBasica != null)
                {
                    var ivaTasaBasica = AddParameter(lCommand, SpResources.ivaTasaBasicaParameter, DbType.Decimal, entity.IvaTasaBasica.Value);
                }
                if (entity.TotalIvaTasaMinima != null)
                {
                    var totalIvaTasaMinima = AddParameter(lCommand, SpResources.totalIvaTasaMinimaParameter, DbType.Decimal, entity.TotalIvaTasaMinima.Value);
                }
                if (entity.TotalIvaTasaBasica != null)
                    AddParameter(lCommand, SpResources.totalIvaTasaBasicaParameter, DbType.Decimal, entity.TotalIvaTasaBasica.Value);
                if (entity.TotalIvaOtraTasa != null)
                {
                    var totalIvaOtraTasa = AddParameter(lCommand, SpResources.totalIvaOtraTasaParameter, DbType.Decimal, entity.TotalIvaOtraTasa.Value);
                }
                if (entity.MontoTotal != null)
                {
                    var montoTotal = AddParameter(lCommand, SpResources.montoTotalParameter, DbType.Decimal, entity.MontoTotal.Value);
                }
                if (entity.TotalMontoRetenido != null)
                {
                    var totalMontoRetenido = AddParameter(lCommand, SpResources.totalMontoRetenidoParameter, DbType.Decimal, entity.TotalMontoRetenido.Value);
                }
                if (entity.MontoNoFacturable != null)
                    AddParameter(lCommand, SpResources.montoNoFacturableParameter, DbType.Decimal, entity.MontoNoFacturable.Value);
                if (entity.MontoTotalAPagar != null)
                    AddParameter(lCommand, SpResources.montoTotalAPagarParameter, DbType.Decimal, entity.MontoTotalAPagar.Value);
                if (entity.FormaPago != null)
                {
                    var formaPago = AddParameter(lCommand, SpResources.formaPagoParameter, DbType.Byte, entity.FormaPago.Value);
                }
                if (entity.IdentificacionCompra != null)
                {
                    var identificacionCompra = AddParameter(lCommand, SpResources.identificacionCompraParameter, DbType.String, entity.IdentificacionCompra);
                }
                if (entity.EstadoEnDgi != null)
                {
                    var estadoEnDgi = AddParameter(lCommand, SpResources.estadoEnDgiParameter, DbType.String, entity.EstadoEnDgi);
                }
                if (entity.ConsultaQrDgiOk != null)
                {
                    // Unlike the other nullable values, this one is passed without .Value, so the
                    // nullable itself is handed to AddParameter.
                    var consultaQrDgiOk = AddParameter(lCommand, SpResources.consultaQrDgiOkParameter, DbType.Boolean, entity.ConsultaQrDgiOk);
                }
                if (entity.MensajeConsutaQrDgi != null)
                {
                    var mensajeConsutaQrDgi = AddParameter(lCommand, SpResources.mensajeConsutaQrDgiParameter, DbType.String, entity.MensajeConsutaQrDgi);
                }
                if (entity.TotalCreditosFiscales != null)
                {
                    var totalCreditosFiscales = AddParameter(lCommand, SpResources.totalCreditosFiscalesParameter, DbType.Decimal, entity.TotalCreditosFiscales.Value);
                }
                if (entity.Cobranza != null)
                    AddParameter(lCommand, SpResources.cobranzaParameter, DbType.Boolean, entity.Cobranza.Value);
                if (entity.PagoTerceros != null)
                {
                    var pagoTerceros = AddParameter(lCommand, SpResources.pagoTercerosParameter, DbType.Boolean, entity.PagoTerceros.Value);
                }
                if (entity.SecretoProfesionalValidado != null)
                {
                    // This parameter name comes from SpResources without the Parameter suffix the
                    // other names use; it is used as it stands.
                    var secretoProfesionalValidado = AddParameter(lCommand, SpResources.secretoProfesionalValidado, DbType.Boolean, entity.SecretoProfesionalValidado.Value);
                }
                if (entity.FechaVencimiento != null)
                {
                    var fechaVencimiento = AddParameter(lCommand, SpResources.fechaVencimientoParameter, DbType.DateTime, entity.FechaVencimiento.Value);
                }
                if (entity.DomicilioReceptor != null)
                {
                    var domicilioReceptor = AddParameter(lCommand, SpResources.domicilioReceptorParameter, DbType.String, entity.DomicilioReceptor);
                }
                if (entity.CiudadReceptor != null)
                {
                    var ciudadReceptor = AddParameter(lCommand, SpResources.ciudadReceptorParameter, DbType.String, entity.CiudadReceptor);
                }
                
                var lResult = ExecuteCommand(lCommand);
                // The Int64 output is narrowed with Convert.ToInt32. An id above Int32.MaxValue
                // would throw OverflowException here, and the XML and reasons would then not be
                // stored.
                entity.Id = Convert.ToInt32(lCommand.Parameters[0].Value);
                // XML is stored only when non-empty. It is zlib-compressed and saved under the CFE
                // id together with the envelope's arrival time, which CargarXmlCfeRecibido later
                // uses to find the period database.
                if (!string.IsNullOrEmpty(entity.Xml))
                    InsertCfeRecibidoXmlComprimido(lSqlTd, new CfeRecibidoXmlComprimido
                    {
                        Id = entity.Id,
                        XmlComprimido = entity.Xml.ZlibCodecCompress(),
                        FechaHoraAltaSobre = fechaHoraAltaSobre
                    });
            }
            // Rejection reasons are inserted after the command is disposed and the entity has its
            // id, within the same descriptor.
            InsertMotivosRechazo(lSqlTd, entity);

            // This step runs only when a pending annulment was consumed above and the caller
            // supplied no annulment reasons. Reasons the caller already set are left untouched.
            if (pruebaDeSiEsAnulacion && entity.MotivosAnulacion == null)
            {
                //Esto es si el CfeRecibido no vino del la disgregacion (DisgregaPendientes), si no que vino del procesamiento de RT&DEV (recomendado).
                var reporteCfeAnulado = GetReporteCfeAnulado(lSqlTd, entity.IdReporteCfeAnulado.Value, true);
                // The report id came from the pending annulment just matched, so a missing report
                // is treated as an internal error rather than ignored.
                if (reporteCfeAnulado == null) throw new BugException();
                var xmlReporteCfeAnulado = reporteCfeAnulado.Xml;
                // An empty report XML leaves MotivosAnulacion null and skips
                // InsertExtraParametersCfeAnulado.
                if (!string.IsNullOrEmpty(xmlReporteCfeAnulado))
                {
                    var xmlSerializer = new XmlSerializer(typeof (CFEsAnuladosdefType));
                    // The report can list several annulled CFEs; each entry is compared with this
                    // entity to find its own reason.
                    var xmlCFEsAnuladosdef = (CFEsAnuladosdefType) xmlSerializer.Deserialize(new StringReader(xmlReporteCfeAnulado));
                    foreach (var cfesAnuladosdefTypeCfeAnulado in xmlCFEsAnuladosdef.CFEAnulado)
                    {
                        int nroCfe;
                        // Entries whose NroCFE is not a valid integer are skipped rather than
                        // failing the insert.
                        if (int.TryParse(cfesAnuladosdefTypeCfeAnulado.NroCFE, out nroCfe))
                        {
                            // A match needs the same type (converted from the XML type), the same
                            // series after trimming both sides, and the same number. For example,
                            // XML Serie "A " with NroCFE "125" matches an entity with Serie "A"
                            // and Numero 125.
                            if (
                                XmlUtils.ConvertXmlCfeTypes(cfesAnuladosdefTypeCfeAnulado.TipoCFE) ==
                                    entity.TipoCfe && cfesAnuladosdefTypeCfeAnulado.Serie.Trim() == entity.Serie.Trim() && nroCfe == entity.Numero)
                            {
                                // Exactly one reason is created, with ordinal 1, and its code and
                                // gloss are converted by XmlUtils. The break stops at the first
                                // matching entry, so later duplicates are ignored.
                                entity.MotivosAnulacion = new List<MotivoAnulacionCfeRecibido> { new MotivoAnulacionCfeRecibido(entity.Id, 1)
                                {
                                    Motivo = XmlUtils.GetCFEsAnuladosdefTypeCFEAnuladoMotivoCod(cfesAnuladosdefTypeCfeAnulado.Motivo_Cod),
                                    Glosa = XmlUtils.GetMotAulacionEmisorGlosaDescription(cfesAnuladosdefTypeCfeAnulado.Motivo_Glosa)
                                }};
                                // Called only after MotivosAnulacion is set, so the extra
                                // annulment data is written with the reason just built.
                                InsertExtraParametersCfeAnulado(lSqlTd, entity);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills entity.Xml only when needed: nothing is done for a null entity or one that already
        /// has XML.
        /// </summary>
        public void CargarXmlCfeRecibido(ITransactionDescriptor td, CfeRecibido entity)
        {
            if (entity == null || !string.IsNullOrEmpty(entity.Xml))
                return;

            // Looks in the current database first, using the CFE id as the key of the compressed
            // XML row.
            var cfeXmlComprimido = GetCfeRecibidoXmlComprimido(td, entity.Id);
            // The envelope is loaded before the null check below. Its arrival time selects the
            // period database when the current database has no XML.
            var sobre = GetSobreRecibido(td, entity.IdSobreRecibido, false, false);
            if (cfeXmlComprimido == null)
            {
                // Falls back to the period whose range covers the envelope's arrival time; with no
                // such period the XML stays unset.
                var periodo = GetPeriodoByFechaXml(td, sobre.FechaHoraAlta);
                if (periodo != null)
                {
                    try
                    {
                        // The period's connection string is stored encrypted and is decrypted in
                        // place on the period object before a separate descriptor is opened. The
                        // using block disposes that descriptor after the single read.
                        periodo.ConnectionString = DecryptString(periodo.ConnectionString);
                        using (var tdPeriodo = DalFactoryProvider.Factory.GetDalServices().GetTransactionDescriptor(false, periodo.ConnectionString))
                        {
                            cfeXmlComprimido = GetCfeRecibidoXmlComprimido(tdPeriodo, entity.Id);
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure in the period lookup is logged and swallowed, so the caller
                        // gets the entity with its XML still unset rather than an exception.
                        Logger.Error("No existe informacion en xml_comprimido", e);
                    }
                }
            }

            // Decompresses only when bytes were found. Otherwise entity.Xml keeps its previous
            // null or empty value.
            if (cfeXmlComprimido?.XmlComprimido != null) 
                entity.Xml = cfeXmlComprimido.XmlComprimido.ZlibCodecDecompress();
        }
        /// <summary>
        /// Recorre la coleccion de CfeRecibido y llama al metodo CargarXmlCfeRecibido
        /// </summary>
        /// <param name="td"></param>
        /// <param name="cfesRecibidos"></param>
        private void CargarXmlCfeRecibidos(ITransactionDescriptor td, IEnumerable<CfeRecibido> cfesRecibidos)
        {
            // A null collection is a no-op. Null elements are also skipped, because
            // CargarXmlCfeRecibido returns at once for them.
            if (cfesRecibidos == null)
                return;
            foreach (var cfe in cfesRecibidos)
                CargarXmlCfeRecibido(td, cfe);
        }
        #endregion

        #region Funciones aux
        /// <summary>
        /// Reads the reader's current row. The caller supplies the CFE id and ordinal, so columns 0
        /// and 1 are not read. Columns 2 and 3 (code and gloss) must be non-null, while column 4
        /// may be NULL and then leaves Detalle unset.
        /// </summary>
        private MotivoRechazoCfeRecibido ReadMotivoRechazo(SqlDataReader lSqlDataReader, long idCfeRecibido, int ordinal)
        {
            var item = new MotivoRechazoCfeRecibido(idCfeRecibido, ordinal)
            {
                Motivo = lSqlDataReader.GetString(2),
                Glosa = lSqlDataReader.GetString(3)
            };
            if (!lSqlDataReader.IsDBNull(4))
                item.Detalle = lSqlDataReader.GetString(4);
            return item;
        }

        /// <summary>
        /// Uses the same column layout as ReadMotivoRechazo, but only columns 2 and 3, since
        /// annulment reasons have no detail column; both must be non-null.
        /// </summary>
        private MotivoAnulacionCfeRecibido ReadMotivoAnulacion(SqlDataReader lSqlDataReader, long idCfeRecibido, int ordinal)
        {
            var item = new MotivoAnulacionCfeRecibido(idCfeRecibido, ordinal)
            {
                Motivo = lSqlDataReader.GetString(2),
                Glosa = lSqlDataReader.GetString(3)
            };
            return item;
        }
        #endregion
    }
}
