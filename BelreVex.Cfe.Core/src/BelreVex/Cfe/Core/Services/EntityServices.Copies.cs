/*
 * Produces accounting-export data and stock updates for electronic tax documents (CFE), each
 * either issued (CfeEmitido) or received (CfeRecibido). WriteCfeHeader and WriteSeparator write
 * delimiter-terminated fields to a TextWriter, while FillAccountingRow and FillRowDetails put
 * matching values into fixed DataRow column positions. ControlarStock picks the detail lines of a
 * parsed CFE and hands each one to ApplyStockMovement. ApplyStockMovement looks up the product,
 * changes its per-branch stock and writes a stock log entry, all through the caller's
 * ITransactionDescriptor. The remaining public methods open their own transaction descriptor
 * around a single dalServices call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Xml.Types;
using BelreVex.Cfe.Common.Xml;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices
    {
        /// <summary>
        /// Writes the leading fields of one delimited export line, each followed by separador, so
        /// the caller's next write starts a new field. Of the two document arguments at least one
        /// must be non-null. When both are given, the issued document wins.
        /// </summary>
        private void WriteCfeHeader(TextWriter writer,
                                    CfeEmitido emitido,
                                    CfeRecibido recibido,
                                    char separador,
                                    ExportacionMemoryMoneda exportacion)
        {
            // If both arguments are null, cfe is null and the first member access below throws
            // NullReferenceException.
            CfeBase cfe = emitido != null ? (CfeBase)emitido : recibido;

            // Fixed leading fields in order: empty, 0, 0, the quoted series, the number, then
            // another empty field.
            writer.Write("");
            writer.Write(separador);
            writer.Write("0");
            writer.Write(separador);
            writer.Write("0");
            writer.Write(separador);
            writer.Write("\"" + cfe.Serie + "\"");
            writer.Write(separador);
            writer.Write(cfe.Numero);
            writer.Write(separador);
            writer.Write("");
            writer.Write(separador);

            // A null Cobranza counts as false, so the "COB " prefix appears only when it is
            // explicitly true.
            bool esCobranza = cfe.Cobranza.HasValue && cfe.Cobranza.Value;
            if (emitido != null)
            {
                // Embedded double quotes are doubled so the name stays inside its quoted field; a
                // name like A "B" is written as "A ""B""" within the description.
                string razonSocial = emitido.Receptor?.RznSocRecep?.Replace("\"", "\"\"");
                // Description layout example: series "A", number 123 and a collection document
                // give "COB <abbreviation> A123 <name>". A null name concatenates as an empty
                // string.
                writer.Write("\"" + (esCobranza ? "COB " : "") + XmlUtils.AbreviarDescripcionTipoCfe(cfe.TipoCfe) + " " + cfe.Serie + cfe.Numero.ToString() + " " + razonSocial + "\"");
                writer.Write(separador);
                // The receiver document is written only when TipoDocRecep equals 2; a null
                // TipoDocRecep becomes 0 and yields an empty field.
                if (emitido.Receptor != null && emitido.Receptor.TipoDocRecep.GetValueOrDefault() == 2)
                    writer.Write("\"" + emitido.Receptor.DocRecep + "\"");
                else
                    writer.Write("");
            }
            else
            {
                string nombreEmisor = recibido.NombreFantasiaRucEmisor?.Replace("\"", "\"\"");
                writer.Write("\"" + (esCobranza ? "COB " : "") + XmlUtils.AbreviarDescripcionTipoCfe(cfe.TipoCfe) + " " + cfe.Serie + cfe.Numero.ToString() + " " + nombreEmisor + "\"");
                writer.Write(separador);
                // For received documents the issuer's RUC is always written, quoted but with no
                // quote doubling.
                writer.Write("\"" + recibido.RucEmisor + "\"");
            }
            // The accounting entry code closes the header and is also followed by a separator.
            writer.Write(separador);
            writer.Write(exportacion.CodigoAsiento);
            writer.Write(separador);
        }

        /// <summary>
        /// Writes four "0" fields, each terminated by separador, so it can be chained after
        /// WriteCfeHeader.
        /// </summary>
        private void WriteSeparator(TextWriter writer, char separador)
        {
            writer.Write("0");
            writer.Write(separador);
            writer.Write("0");
            writer.Write(separador);
            writer.Write("0");
            writer.Write(separador);
            writer.Write("0");
            writer.Write(separador);
        }

        /// <summary>
        /// DataRow counterpart of WriteCfeHeader: the same description text goes to column 3 and
        /// CodigoAsiento to column 4. No quoting is applied because the value is stored directly.
        /// The column indexes must match the table layout the caller builds.
        /// </summary>
        private void FillAccountingRow(DataRow row,
                                       CfeEmitido emitido,
                                       CfeRecibido recibido,
                                       ExportacionMemoryMoneda exportacion)
        {
            CfeBase cfe = emitido != null ? (CfeBase)emitido : recibido;
            bool esCobranza = cfe.Cobranza.HasValue && cfe.Cobranza.Value;
            if (emitido != null)
            {
                string razonSocial = emitido.Receptor?.RznSocRecep;
                row[3] = (esCobranza ? "COB " : "") + XmlUtils.AbreviarDescripcionTipoCfe(cfe.TipoCfe) + " " + cfe.Serie + cfe.Numero.ToString() + " " + razonSocial;
            }
            else
            {
                string nombreEmisor = recibido.NombreFantasiaRucEmisor;
                row[3] = (esCobranza ? "COB " : "") + XmlUtils.AbreviarDescripcionTipoCfe(cfe.TipoCfe) + " " + cfe.Serie + cfe.Numero.ToString() + " " + nombreEmisor;
            }
            row[4] = exportacion.CodigoAsiento;
        }

        /// <summary>
        /// Fills the remaining detail columns: 7 gets the referenced type, 8 the exchange rate, 11
        /// the constant 1, 12 a document number, 13 the order and 14 an empty string.
        /// </summary>
        private void FillRowDetails(DataRow row,
                                    CfeEmitido emitido,
                                    CfeRecibido recibido,
                                    string tipoReferenciado,
                                    int orden = 0)
        {
            CfeBase cfe = emitido != null ? (CfeBase)emitido : recibido;
            row[7] = tipoReferenciado;
            // The currency comparison is exact and case-sensitive. Only "UYU" gets rate 0; any
            // other currency uses TipoCambio, or 0 when it is missing.
            if (cfe.TipoMoneda == "UYU")
                row[8] = 0;
            else
                row[8] = cfe.TipoCambio.HasValue ? cfe.TipoCambio.Value : decimal.Zero;
            row[11] = 1;
            // Column 12 takes the receiver document only for issued documents with TipoDocRecep 2.
            // Otherwise it falls back to the issuer RUC when a received document was passed. If
            // neither applies, column 12 keeps whatever value it had.
            if (emitido != null && emitido.Receptor != null && emitido.Receptor.TipoDocRecep.GetValueOrDefault() == 2)
                row[12] = emitido.Receptor.DocRecep;
            else if (recibido != null)
                row[12] = recibido.RucEmisor;
            row[13] = orden;
            row[14] = "";
        }

        /// <summary>
        /// Entry point for stock control on a parsed CFE. The first matching branch picks the
        /// detail array by document kind (e-ticket, e-invoice, export e-invoice or boleta). Any
        /// other item type returns without touching stock.
        /// </summary>
        public void ControlarStock(ITransactionDescriptor td,
                            CFE cfe,
                            int tipoCfe,
                            int idEmpresa,
                            int idSucursal,
                            string serie,
                            int numero,
                            bool esCfne,
                            bool esAnulacion = false,
                            bool marcarComoAceptado = false)
        {
            Item_Det_Fact_Exp[] detExp = null;
            Item_Det_Fact[] det = null;
            Item_Det_Boleta[] detBol = null;

            CFEDefTypeETck etck = cfe.Item as CFEDefTypeETck;
            if (etck == null)
            {
                // The type tests are nested so that exactly one of det, detExp or detBol is set
                // before the loops below.
                CFEDefTypeEFact efact = cfe.Item as CFEDefTypeEFact;
                if (efact == null)
                {
                    CFEDefTypeEFact_Exp efactExp = cfe.Item as CFEDefTypeEFact_Exp;
                    if (efactExp == null)
                    {
                        CFEDefTypeEBoleta eTck = cfe.Item as CFEDefTypeEBoleta;
                        if (eTck == null)
                        {
                            // Document kinds other than the four handled here leave stock
                            // untouched.
                            return;
                        }
                        else
                        {
                            detBol = eTck.Detalle;
                        }
                    }
                    else
                    {
                        detExp = efactExp.Detalle;
                    }
                }
                else
                {
                    det = efact.Detalle;
                    // An e-invoice whose IndCobPropia is specified as NoEsCobroPropio moves no
                    // stock. When the flag is unspecified, processing continues.
                    if ((efact.Encabezado.IdDoc.IndCobPropiaSpecified) && (efact.Encabezado.IdDoc.IndCobPropia == IndCobPropiaType.NoEsCobroPropio))
                        return;
                }
            }
            else
            {
                det = etck.Detalle;
                // Same third-party-collection exclusion as for e-invoices, applied to e-tickets.
                if ((etck.Encabezado.IdDoc.IndCobPropiaSpecified) && (etck.Encabezado.IdDoc.IndCobPropia == IndCobPropiaType.NoEsCobroPropio))
                    return;
            }

            // Only one array is non-null at this point, so the else-if chain processes exactly one
            // kind of detail line.
            if (det != null)
            {
                foreach (var item in det)
                {
                    // Only the first code of each line is used. A null CodItem array passes a null
                    // code, leaving the lookup to the name. A non-null but empty array makes
                    // First() throw. If a later line throws, stock changes already written for
                    // earlier lines stay in td, and the caller's transaction handling decides
                    // whether they persist.
                    ApplyStockMovement(td,
                                   tipoCfe,
                                   idEmpresa,
                                   idSucursal,
                                   item.CodItem != null ? item.CodItem.First().Cod : null,
                                   item.NomItem,
                                   item.Cantidad,
                                   serie, numero, esCfne,
                                   esAnulacion,
                                   marcarComoAceptado);
                }
            }
            else if (detExp != null)
            {
                foreach (var item in detExp)
                {
                    ApplyStockMovement(td,
                                   tipoCfe,
                                   idEmpresa,
                                   idSucursal,
                                   item.CodItem != null ? item.CodItem.First().Cod : null,
                                   item.NomItem,
                                   item.Cantidad,
                                   serie, numero, esCfne, esAnulacion,
                                   marcarComoAceptado);
                }
            }
            else if (detBol != null)
            {
                foreach (var item in detBol)
                {
                    ApplyStockMovement(td,
                                   tipoCfe,
                                   idEmpresa,
                                   idSucursal,
                                   item.CodItem != null ? item.CodItem.First().Cod : null,
                                   item.NomItem,
                                   item.Cantidad,
                                   serie, numero, esCfne, esAnulacion,
                                   marcarComoAceptado);
                }
            }
        }

        /// <summary>
        /// Applies one line's quantity to the product's stock in idSucursal and logs it. Nothing
        /// happens unless the product is found and has ControlarStock set to true.
        /// </summary>
        private void ApplyStockMovement(ITransactionDescriptor td,
                            int tipoCfe,
                            int idEmpresa,
                            int idSucursal,
                            string codigoProducto,
                            string descripcionSinEtiquetas,
                            decimal cantidadDelItemEnElDocumento,
                            string serie,
                            int numero,
                            bool esCfne,
                            bool esAnulacion,
                            bool marcarComoAceptado)
        {
            Producto unProd = dalServices.BuscarProductoPorCodigoNombre(td,
                                                                         idEmpresa,
                                                                         codigoProducto,
                                                                         descripcionSinEtiquetas,
                                                                         idSucursal,
                                                                         false);
            if ((unProd != null) && unProd.ControlarStock.HasValue && unProd.ControlarStock.Value)
            {
                Decimal cantStock;

                // For these types stock is added (or removed when esAnulacion is set). Every other
                // type removes stock, and the removal is subject to the availability check below.
                if ((XmlUtils.EsNotaCreditoMenosBoleta((CfeTypes)tipoCfe) ||
                       (tipoCfe == (int)CfeTypes.EBoletaEntrada) ||
                       (tipoCfe == (int)CfeTypes.NotaDebitoEBoletaEntrada) ||
                       (tipoCfe == (int)CfeTypes.EBoletaEntradaContingencia)) ||
                       (tipoCfe == (int)CfeTypes.NotaDebitoEBoletaEntradaContingencia))
                {
                    if (esAnulacion)
                        cantStock = cantidadDelItemEnElDocumento * Decimal.MinusOne;
                    else
                        cantStock = cantidadDelItemEnElDocumento;
                }
                else
                {
                    // The check applies only to removals that are not annulments. A null
                    // PermitirVentaSinStock counts as not allowed, and a null StockEnSucursal
                    // counts as 0. Example: stock 5 and quantity 7 throws; quantity 3 gives
                    // cantStock -3.
                    if ((!esAnulacion) && ((!unProd.PermitirVentaSinStock.HasValue || !unProd.PermitirVentaSinStock.Value) && unProd.StockEnSucursal.GetValueOrDefault() < cantidadDelItemEnElDocumento))
                    {
                        // El stock no es suficiente
                        throw new CfeMessageException("Stock insuficiente",
                                                      String.Format("No hay stock suficiente del producto {0}. Stock en sucursal: {1}",
                                                                    descripcionSinEtiquetas,
                                                                    unProd.StockEnSucursal.GetValueOrDefault()));
                    }
                    else
                    {
                        // Annulling an outgoing document returns the quantity: with stock 5 and
                        // quantity 3, the new stock is 8.
                        if (esAnulacion)
                            cantStock = cantidadDelItemEnElDocumento;
                        else
                            cantStock = cantidadDelItemEnElDocumento * Decimal.MinusOne;
                    }
                }

                // The ?. operator covers a null result list, and only the first matching record
                // for the product/branch pair is used.
                StockProductoSucursal sps = dalServices.GetStockProductoSucursalWithFilter(td, new StockProductoSucursalFilter()
                {
                    IdProducto = unProd.Id,
                    IdSucursal = idSucursal
                })?.FirstOrDefault();

                if (sps != null)
                {
                    // The new value is computed from the product's StockEnSucursal read above, not
                    // from sps.Stock. Example: StockEnSucursal 5 with cantStock -3 stores 2.
                    sps.Stock = unProd.StockEnSucursal.GetValueOrDefault() + cantStock;
                    dalServices.UpdateStockProductoSucursal(td, sps);
                }
                else
                {
                    // When the product has no record for this branch yet, one is inserted with the
                    // computed stock.
                    sps = new StockProductoSucursal()
                    {
                        IdProducto = unProd.Id,
                        IdSucursal = idSucursal,
                        Stock = unProd.StockEnSucursal.GetValueOrDefault() + cantStock
                    };
                    dalServices.InsertStockProductoSucursal(td, sps);
                }

                string deFactura;
                string ingresando;
                string unidades;
                string motivo;
                string marcaComoAceptado;
                // Builds the log wording. marcaComoAceptado holds the direction word ("Regresa" or
                // "Sale") and motivo the reason. Both depend on whether the call is an annulment,
                // whether the type is a credit note and the marcarComoAceptado flag.
                if (esAnulacion)
                {
                    if (XmlUtils.EsNotaCredito((CfeTypes)tipoCfe))
                    {
                        marcaComoAceptado = "Regresa ";
                        motivo = "Se aceptó una Nota de Crédito";
                    }
                    else
                    {
                        marcaComoAceptado = "Sale ";
                        motivo = "Se aceptó una Factura";
                    }
                }
                else
                {
                    if (XmlUtils.EsNotaCredito((CfeTypes)tipoCfe) && marcarComoAceptado)
                    {
                        marcaComoAceptado = "Sale ";
                        motivo = "Se marcó como aceptada una Nota de Crédito";
                    }
                    else if (XmlUtils.EsNotaCredito((CfeTypes)tipoCfe))
                    {
                        marcaComoAceptado = "Sale ";
                        motivo = "Se rechazó una Nota de Crédito";
                    }
                    else if (marcarComoAceptado)
                    {
                        marcaComoAceptado = "Regresa ";
                        motivo = "Se marcó como aceptada una Factura";
                    }
                    else
                    {
                        marcaComoAceptado = "Regresa ";
                        motivo = "Se rechazó una Factura";
                    }
                }

                // esCfne only adds the "Factura No Identificada" phrase to the log comment.
                if(esCfne)
                    deFactura = "de Factura No Identificada, ";
                else
                    deFactura = "";
                // The "con … unidades" wording is used only when the quantity is not 1. Example:
                // quantity 3 on an accepted invoice annulment yields "Sale con 3 unidades, Se
                // aceptó una Factura. Tipo CFE: …".
                if (cantidadDelItemEnElDocumento != 1)
                {
                    ingresando = "con ";
                    unidades = " unidades, ";
                }
                else
                {
                    ingresando = "";
                    unidades = "";
                }

                Usuario user = GetSessionUser();
                // Without a session user, the log records "Sin Login".
                string nombreUsuario = user != null ? user.Login : "Sin Login";
                // Both log timestamps use local DateTime.Now. StockIngresado stores the signed
                // change, not the resulting stock.
                dalServices.InsertBitacoraStock(td, new BitacoraStock
                {
                    IdProducto = unProd.Id,
                    IdSucursal = idSucursal,
                    FechaEntrada = DateTime.Now,
                    Usuario = nombreUsuario,
                    FechaValoracion = DateTime.Now,
                    StockIngresado = cantStock,
                    Comentario = String.Format("{0}{1}{2}{3}{4}. {5}Tipo CFE: {6} Serie CFE: {7} Número CFE: {8}.",
                                          marcaComoAceptado,
                                          ingresando,
                                          cantidadDelItemEnElDocumento,
                                          unidades,
                                          motivo,
                                          deFactura,
                                          (CfeTypes)tipoCfe,
                                          serie,
                                          numero)
                });
            }
        }
        /// <summary>
        /// Returns the first page and the total row count. The transaction descriptor is disposed
        /// when the using block ends, after totalRows has been set by the DAL call.
        /// </summary>
        public List<BitacoraListaPrecios> GetBitacoraListaPreciosWithFilterFirst(BitacoraListaPreciosFiltroFecha filter, int pageSize, out int totalRows)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetBitacoraListaPreciosWithFilterFirst(td, filter, pageSize, out totalRows);
            }
        }
        /// <summary>
        /// Page-by-number variant of the previous method, with no total count.
        /// </summary>
        public List<BitacoraListaPrecios> GetBitacoraListaPreciosWithFilterPage(BitacoraListaPreciosFiltroFecha filter, int pageSize, int pageNumber)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor(false))
            {
                return dalServices.GetBitacoraListaPreciosWithFilterPage(td, filter, pageSize, pageNumber);
            }
        }
        /// <summary>
        /// Commits the insert in its own transaction before disposing it, then returns entidad.Id
        /// as left on the entity after the insert.
        /// </summary>
        public long InsertBitacoraStock(BitacoraStock entidad)
        {
            using (ITransactionDescriptor td = dalServices.GetTransactionDescriptor())
            {
                dalServices.InsertBitacoraStock(td, entidad);
                td.Transaction.Commit();
            }
            return entidad.Id;
        }
    }
}
