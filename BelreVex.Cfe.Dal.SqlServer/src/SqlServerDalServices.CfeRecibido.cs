/*
 * Reads received electronic tax documents (CfeRecibido and CfneRecibido) and their links to
 * suppliers from SQL Server, always through stored procedures on the caller's connection and
 * transaction. Each lookup runs one procedure and maps rows with ReadCfeRecibido or
 * ReadCfneRecibido. Only after that reader is disposed does it issue follow-up queries for XML,
 * motivos and extended properties. LoadCfeBalanceInfo combines the supplier lookup, the
 * initial-balance date, the saldo queries and the related-document queries defined here to fill
 * the pending-amount description, settled state and TieneMovsRelacionados. List-returning methods
 * give null rather than an empty list when no rows come back, and the balance logic treats null as
 * "none".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.Schema;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Xml;

namespace BelreVex.Cfe.Dal.SqlServer
{
    public partial class SqlServerDalServices : IDalServices
    {
        /// <summary>
        /// Returns credit notes related to the given supplier document. Both the procedure name and
        /// the row mapper depend on tipoReferenciado. A value other than the two received kinds
        /// still runs the Cfne procedure but maps no rows, so the result is null with no rows, or
        /// an empty list if rows arrived.
        /// </summary>
        public List<CfeBase> GetNotasCreditoRelacionadasProveedor(
            ITransactionDescriptor td, TipoReferencia tipoReferenciado, long idComprobante)
        {
            SqlTransactionDescriptor t = ToSqlTransactionDescriptor(td);
            List<CfeBase> retorno = null;

            using (SqlCommand command = t.SqlConnection.CreateCommand())
            {
                command.Transaction = t.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = tipoReferenciado == TipoReferencia.CfeRecibido
                                          ? "spxCfeRecibidoObtenerNotasCreditoRelacionadasProv"
                                          : "spxCfneRecibidoObtenerNotasCreditoRelacionadasProv";
                SqlParameter pIdFac = AddParameter(command, "@idComprobante", DbType.Int64, idComprobante);
                SqlParameter pTipoReferencia = AddParameter(command, "@tipoReferenciado", DbType.Int32,
                                                            tipoReferenciado);

                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    // The list is created lazily on the first row, so an empty result set yields
                    // null instead of an empty list.
                    while (reader != null && reader.Read())
                    {
                        if (retorno == null)
                            retorno = new List<CfeBase>();

                        if (tipoReferenciado == TipoReferencia.CfeRecibido)
                            retorno.Add(
                                ReadCfeRecibido(reader, reader.GetInt64(0), false, false,
                                                false, false, false, false, false, false));
                        if (tipoReferenciado == TipoReferencia.CfneRecibido)
                            retorno.Add(ReadCfneRecibido(reader, false));
                    }
                }

                // XML is loaded in a second pass after the reader is disposed. Each CargarXml call
                // runs its own command on the same connection, and a connection cannot start
                // another command while a data reader on it is still open (unless MARS is
                // enabled).
                if (retorno != null)
                {
                    foreach (CfeBase item in retorno)
                    {
                        // The type test compares the object's string form with the literal class
                        // name, so it relies on ToString of these types producing exactly that
                        // text. An item matching neither name gets no XML.
                        if (Convert.ToString(item) == "CfeRecibido")
                            this.CargarXmlCfeRecibido(td, item as CfeRecibido);
                        if (Convert.ToString(item) == "CfneRecibido")
                            this.CargarXmlCfneRecibido(td, item as CfneRecibido);
                    }
                }
            }
            return retorno;
        }

        public List<MovimientoCuentaProveedor> GetMovimientosRelacionadosProveedor(
            ITransactionDescriptor td, TipoReferencia tipoReferenciado, long idComprobante, bool deNotaCredito = false)
        {
            SqlTransactionDescriptor t = ToSqlTransactionDescriptor(td);
            List<MovimientoCuentaProveedor> retorno = null;

            using (SqlCommand command = t.SqlConnection.CreateCommand())
            {
                command.Transaction = t.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = !deNotaCredito
                                          ? "spxObtenerMovimientosRelacionadosProveedor"
                                          : "spxObtenerMovimientosRelacionadosProveedorPorNotaCredito";
                SqlParameter pIdFac = AddParameter(command, "@id", DbType.Int64, idComprobante);
                SqlParameter pTipoReferencia = AddParameter(command, "@tipoReferenciado", DbType.Int32,
                                                            tipoReferenciado);

                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (retorno == null)
                            retorno = new List<MovimientoCuentaProveedor>();

                        // Here the first column is read as a 32-bit integer and handed to the
                        // mapper as the movement id, with the extra flag false.
                        retorno.Add(
                            ReadMovimientoCuentaProveedor(reader,
                                                          reader.GetInt32(
                                                              0), false));
                    }
                }
            }

            return retorno;
        }

        /// <summary>
        /// Same lazy-list pattern, returning the documents that a supplier credit note refers to.
        /// LoadCfeBalanceInfo combines this with the movement query above to decide whether a
        /// credit note has anything linked.
        /// </summary>
        public List<CfeBase> GetComprobantesRelacionadosNotaCreditoProveedor(ITransactionDescriptor td,
                                                                             TipoReferencia tipoReferencia,
                                                                             long idReferencia)
        {
            SqlTransactionDescriptor t = ToSqlTransactionDescriptor(td);
            List<CfeBase> retorno = null;

            using (SqlCommand command = t.SqlConnection.CreateCommand())
            {
                command.Transaction = t.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = tipoReferencia == TipoReferencia.CfeRecibido
                                          ? "spxCfeRecibidoObtenerComprobantesRelacionadosNotaCreditoProveedor"
                                          : "spxCfneRecibidoObtenerComprobantesRelacionadosNotaCreditoProveedor";
                SqlParameter pId = AddParameter(command, "@idReferencia", DbType.Int64, idReferencia);
                SqlParameter pTipoReferencia = AddParameter(command, "@tipoReferencia", DbType.Int32,
                                                            tipoReferencia);

                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
                {
                    while (reader != null && reader.Read())
                    {
                        if (retorno == null)
                            retorno = new List<CfeBase>();

                        if (tipoReferencia == TipoReferencia.CfeRecibido)
                            retorno.Add(
                                ReadCfeRecibido(reader, reader.GetInt64(0), false, false,
                                                false, false, false, false, false, false));
                        if (tipoReferencia == TipoReferencia.CfneRecibido)
                            retorno.Add(ReadCfneRecibido(reader, false));
                    }
                }
            }
            return retorno;
        }
  

        /// <summary>
        /// Finds the supplier matching the document's issuer: RucEmisor for CfeRecibido, DocEmisor
        /// for CfneRecibido. Any other tipo leaves the number null, so the filter searches with a
        /// null document number. The cast throws InvalidCastException when tipo does not match the
        /// object's runtime type.
        /// </summary>
        public Cliente GetClienteFromCfeRecibido(ITransactionDescriptor td, CfeBase comprobante, TipoReferencia tipo)
        {
            string rutEmisor = null;
            if (tipo == TipoReferencia.CfeRecibido)
                rutEmisor = ((CfeRecibido)comprobante).RucEmisor;
            else if (tipo == TipoReferencia.CfneRecibido)
            {
                rutEmisor = ((CfneRecibido)comprobante).DocEmisor;
            }

            ClientesFilter filter = new ClientesFilter
            {
                IdEmpresa = comprobante.IdEmpresa,
                Tipo = TipoCliente.Proveedor,
                TipoDocumento = 2, // Rut
                NroDocumento = rutEmisor
            };

            List<Cliente> clientsObtained = this.GetClientesWithFilterPage(td, filter, 1, 1, false);
            // Only the first returned client is used, and a null list from the filter call yields
            // null.
            return clientsObtained == null ? (Cliente)null : clientsObtained.First();
        }


        /// <summary>
        /// A null document returns at once. Labels load only when cargarPropiedadesExtendidas is
        /// true, and the Get methods below pass false, so through them only comments and balance
        /// info are filled.
        /// </summary>
        private void LoadCfeRecibidoExtendedProperties(ITransactionDescriptor sqlTd, CfeRecibido cfeReceived,
                                                       bool cargarPropiedadesExtendidas)
        {
            if (cfeReceived == null)
                return;

            if (cargarPropiedadesExtendidas)
                cfeReceived.Etiquetas = EtiquetaCfeRecibido.ObtenerIdsEtiquetaDeCfeRecibido(cfeReceived.Id);

            List<ComentarioCfeRecibido> comentarios = this.GetComentariosCfeRecibido(sqlTd, cfeReceived.Id);
            // A non-null comment list counts as having comments, since the query reports "none" as
            // null.
            cfeReceived.TieneComentarios = new bool?(comentarios != null);

            LoadCfeBalanceInfo(sqlTd, cfeReceived);
        }
        
        /// <summary>
        /// Fills DescripcionMontoPendiente, settlement and TieneMovsRelacionados for either
        /// received kind. The kind is derived from the object's string form and then drives which
        /// procedures every helper call uses.
        /// </summary>
        private void LoadCfeBalanceInfo(ITransactionDescriptor sqlTd, CfeBase cfeReceived)
        {
            bool esCfeRecibido = Convert.ToString(cfeReceived) == "CfeRecibido";
            TipoReferencia tipo = esCfeRecibido ? TipoReferencia.CfeRecibido : TipoReferencia.CfneRecibido;

            // A balance is computed only for a document that meets all of these: not voided
            // (CfeRecibido through Estado, others through Anulado), has a currency, is not cash,
            // has a total to pay, counts for the account statement, and is not a credit note.
            if ((esCfeRecibido && ((CfeRecibido)cfeReceived).Estado != EstadoCfeRecibido.Anulado || 
                (!esCfeRecibido && !cfeReceived.Anulado)) && cfeReceived.TipoMoneda != null &&
                cfeReceived.FormaPago.GetValueOrDefault() != FormaPago.Contado &&
                cfeReceived.MontoTotalAPagar.HasValue &&
                XmlUtils.EsTipoEstadoCuenta(cfeReceived.TipoCfe) && !XmlUtils.EsNotaCredito(cfeReceived.TipoCfe))
            {
                //Saldo de todos los movs asociados al comprobante 
                Cliente cliente = null;
                cliente = this.GetClienteFromCfeRecibido(sqlTd, cfeReceived, tipo);

                if (cliente != null)
                {
                    DateTime? fechaInicial = this.GetFechaBalanceInicialProveedor(sqlTd, cliente.Id, cfeReceived.TipoMoneda);
                    // Three cases hang on the supplier's initial-balance date for that currency. A
                    // document dated on or before it is flagged as predating initialization. With
                    // no date set, the saldo is rebuilt from related movements. Otherwise the
                    // stored balance is read.
                    if (fechaInicial.HasValue && cfeReceived.FechaComprobante <= fechaInicial.GetValueOrDefault())
                    {
                        cfeReceived.EsAnteriorInicializacion = true;
                        cfeReceived.DescripcionMontoPendiente = "Comp. ant. a la fecha inicial";
                    }
                    else if (!fechaInicial.HasValue)
                    {
                        Tuple<bool?, decimal?> t = this.GenerateSaldoFromMovimientosRelacionadosProv(sqlTd, cfeReceived, tipo, false);
                        // When the helper returns null, settlement follows the total alone. For
                        // example, MontoTotalAPagar 150 gives TotalmenteSaldado false, while 0
                        // gives true. MontoSaldado then falls back to 0.
                        cfeReceived.TotalmenteSaldado = t?.Item1 ?? (cfeReceived.MontoTotalAPagar > 0 ? false : true);
                        cfeReceived.MontoSaldado = t?.Item2 ?? 0;
                        cfeReceived.DescripcionMontoPendiente = "Comp. ant. a la inicial.Saldo/Saldo A Cta";
                    }
                    else
                    {
                        // A null stored saldo leaves TotalmenteSaldado and MontoSaldado as they
                        // were. The supplier's on-account balance is copied separately whenever
                        // one exists.
                        Tuple<bool?, decimal?> t = this.GetSaldoProv(sqlTd, cfeReceived.Id, tipo);
                        if (t != null)
                        {
                            cfeReceived.TotalmenteSaldado = t.Item1;
                            cfeReceived.MontoSaldado = t.Item2;
                        }
                        SaldoACuentaProveedor saldo = this.GetSaldoACuentaProveedor(sqlTd, cliente.Id, cfeReceived.TipoMoneda);
                        if (saldo != null)
                            cfeReceived.SaldoACuentaCliente = saldo.Saldo;
                    }
                }
                else
                {
                    cfeReceived.DescripcionMontoPendiente = "No se encuentra el cliente/prov. asociado al comprobante";
                }
            }
            else if (cfeReceived.FormaPago.GetValueOrDefault() == FormaPago.Contado)
                cfeReceived.DescripcionMontoPendiente = cfeReceived.TipoMoneda + " Contado";
            else if (cfeReceived.Anulado)
                cfeReceived.DescripcionMontoPendiente = "Anulado";
            else
                cfeReceived.DescripcionMontoPendiente = null;

            // A credit note counts as linked when either its referenced documents or its related
            // movements are non-null.
            if (XmlUtils.EsNotaCredito(cfeReceived.TipoCfe))
            {
                List<CfeBase> compRelacionados = this.GetComprobantesRelacionadosNotaCreditoProveedor(sqlTd, tipo, cfeReceived.Id);
                List<MovimientoCuentaProveedor> movs = this.GetMovimientosRelacionadosProveedor(sqlTd, tipo, cfeReceived.Id, true);
                cfeReceived.TieneMovsRelacionados = compRelacionados != null || movs != null;
            }
            else
            {
                List<MovimientoPorComprobanteProv> movs = this.GetMovimientosPorComprobanteProv(sqlTd, cfeReceived.Id, (int) tipo, true);
                // For other documents, exactly one movement on a cash document counts as linked
                // only if that movement is not of type CREDITO. For example, one CREDITO movement
                // on a cash sale gives false, while any other single movement gives true. In every
                // other case, linked means the list is non-null.
                cfeReceived.TieneMovsRelacionados = (movs != null && movs.Count == 1 && cfeReceived.FormaPago.GetValueOrDefault() == FormaPago.Contado) ? !(movs[0].TipoReferencia == TipoReferencia.CREDITO) : movs != null;
            }

            // For a CfeRecibido still not marked as linked, document references are checked as a
            // fallback. A CfneRecibido keeps whatever the previous step set.
            if (tipo != TipoReferencia.CfneRecibido && (cfeReceived.TieneMovsRelacionados == null ||
                                                         cfeReceived.TieneMovsRelacionados.GetValueOrDefault() ==
                                                         false))
            {
                List<ReferenciaCfe> refs = this.GetReferencias(sqlTd, cfeReceived.Id, tipo);
                cfeReceived.TieneMovsRelacionados = refs != null;
            }
        }


        /// <summary>
        /// A null or empty id list returns null without touching the database.
        /// </summary>
        public List<CfeRecibido> GetCfeRecibidosById(ITransactionDescriptor td, List<long> comprobantes)
        {
            List<CfeRecibido> comp = null;

            SqlTransactionDescriptor t = ToSqlTransactionDescriptor(td);

            // The ids are joined into one comma-separated string passed as a single parameter. For
            // example, [5, 9, 12] becomes "5, 9, 12".
            string inClause = "";
            if (comprobantes != null && comprobantes.Count > 0)
            {
                inClause += comprobantes[0].ToString();
                for (int i = 1; i < comprobantes.Count; i++)
                {
                    inClause += ", " + comprobantes[i].ToString();
                }

                using (SqlCommand command = t.SqlConnection.CreateCommand())
                {
                    command.Transaction = t.SqlTransaction;
                    command.CommandType = CommandType.StoredProcedure;
                    command.CommandText = "spxObtenerCfeRecibidoPorIds";

                    SqlParameter pCfeRecibidoIds = AddParameter(command, "@cfeRecibidoIds", DbType.String, inClause);

                    using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.Default))
                    {
                        while (reader != null && reader.Read())
                        {
                            if (comp == null)
                                comp = new List<CfeRecibido>();

                            comp.Add(ReadCfeRecibido(reader, reader.GetInt64(0),
                                                     false, false, false, false, false,
                                                     false, false, false));
                        }
                    }
                }
            }

            return comp;
        }

        /// <summary>
        /// The procedure receives the adenda and XML flags so it can return those columns. XML,
        /// motivos and extended properties are then loaded in that order, each after the reader is
        /// closed, because each one issues its own commands on the same connection.
        /// </summary>
        public CfeRecibido GetCfeRecibido(ITransactionDescriptor td, long id, bool getAdenda, bool getXml,
                                          bool cargarPropiedadesExtendidas = false)
        {
            SqlTransactionDescriptor t = ToSqlTransactionDescriptor(td);
            CfeRecibido comp = null;

            using (SqlCommand command = t.SqlConnection.CreateCommand())
            {
                command.Transaction = t.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "spxObtenerCfeRecibidoPorId";
                SqlParameter pId = AddParameter(command, "@id", DbType.Int64, id);
                SqlParameter pGetAdenda = AddParameter(command, "@getAdenda", DbType.Boolean, getAdenda);
                SqlParameter pGetXml = AddParameter(command, "@getXml", DbType.Boolean, getXml);

                // SingleRow means only the first matching row is read. No match leaves comp null.
                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.SingleRow))
                {
                    if (reader != null && reader.Read())
                        comp = ReadCfeRecibido(reader, id, getAdenda, getXml,
                                               cargarPropiedadesExtendidas, false, false,
                                               false, false, false);
                }
            }

            // The follow-up loads run even when no row was found, so comp may be null when they
            // are called.
            if (getXml)
                CargarXmlCfeRecibido(td, comp);

            LoadMotivos(comp, t);

            if (cargarPropiedadesExtendidas)
                LoadCfeRecibidoExtendedProperties(td, comp, false);

            return comp;
        }

        /// <summary>
        /// Same flow as GetCfeRecibido, but it runs a different procedure that also receives the
        /// uuid as a string parameter.
        /// </summary>
        public CfeRecibido GetCfeRecibidoByIdAndUuid(ITransactionDescriptor td, long id, string uuid, bool getAdenda,
                                                     bool getXml, bool cargarPropiedadesExtendidas = false)
        {
            SqlTransactionDescriptor t = ToSqlTransactionDescriptor(td);
            CfeRecibido comp = null;

            using (SqlCommand command = t.SqlConnection.CreateCommand())
            {
                command.Transaction = t.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "spxObtenerCfeRecibidoPorIdUuid";
                SqlParameter pId = AddParameter(command, "@id", DbType.Int64, id);
                SqlParameter pGetAdenda = AddParameter(command, "@getAdenda", DbType.Boolean, getAdenda);
                SqlParameter pGetXml = AddParameter(command, "@getXml", DbType.Boolean, getXml);
                SqlParameter pUuid = AddParameter(command, "@uuid", DbType.String, uuid);

                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.SingleRow))
                {
                    if (reader != null && reader.Read())
                        comp = ReadCfeRecibido(reader, id, getAdenda, getXml,
                                               cargarPropiedadesExtendidas, false, false,
                                               false, false, false);
                }
            }
            if (getXml)
                CargarXmlCfeRecibido(td, comp);
            LoadMotivos(comp, t);
            if (cargarPropiedadesExtendidas)
                LoadCfeRecibidoExtendedProperties(td, comp, false);
            return comp;
        }

        /// <summary>
        /// Looks a document up by company, issuer, CFE type, serie and number. Because the id is
        /// not known beforehand, it is read from column 0 of the returned row.
        /// </summary>
        public CfeRecibido GetCfeRecibidoByTipoSerieNumero(ITransactionDescriptor td, int idEmpresa, string rutEmisor,
                                                           CfeTypes tipoCfe, string serie,
                                                           int numero, bool getAdenda, bool getXml, bool cargarPropiedadesExtendidas = false)
        {
            SqlTransactionDescriptor t = ToSqlTransactionDescriptor(td);
            CfeRecibido comp = null;

            using (SqlCommand command = t.SqlConnection.CreateCommand())
            {
                command.Transaction = t.SqlTransaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "spxObtenerCfeRecibidoPorTipoSerieNumero";
                SqlParameter pIdEmpresa = AddParameter(command, "@idEmpresa", DbType.Int32, idEmpresa);
                SqlParameter pRutEmisor = AddParameter(command, "@rutEmisor", DbType.String, rutEmisor);
                SqlParameter pTipoCfe = AddParameter(command, "@tipoCfe", DbType.Int32, tipoCfe);
                SqlParameter pSerie = AddParameter(command, "@serie", DbType.String, serie);
                SqlParameter pNumero = AddParameter(command, "@numero", DbType.Int32, numero);
                SqlParameter pGetAdenda = AddParameter(command, "@getAdenda", DbType.Boolean, getAdenda);
                SqlParameter pGetXml = AddParameter(command, "@getXml", DbType.Boolean, getXml);

                using (SqlDataReader reader = ExecuteReader(command, CommandBehavior.SingleRow))
                {
                    if (reader != null && reader.Read())
                        comp = ReadCfeRecibido(reader, reader.GetInt64(0), getAdenda,
                                               getXml, cargarPropiedadesExtendidas, false, false,
                                               false, false, false);
                }
            }

            if (getXml)
                CargarXmlCfeRecibido(td, comp);

            // Motivos are loaded whether or not the lookup matched, and extended properties only
            // on request. The extended properties pass false, so labels are skipped.
            LoadMotivos(comp, t);

            if (cargarPropiedadesExtendidas)
                LoadCfeRecibidoExtendedProperties(td, comp, false);

            return comp;
        }
    }
}
