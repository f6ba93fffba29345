/*
 * Turns a stored CFE's XML into detail-line and payment-method records, writes them through the
 * data-access layer, and returns the same records to the caller. ExportCfeDetails loads the XML
 * and deserializes it into the CFE schema type. It then takes the detail lines, payment means and
 * additional-information fields from whichever document variant it finds. It fills DataTables
 * whose columns come from AddDetalleColumns, AddDetailColumns and AddSummaryColumns, and passes
 * them to dalServices inside the given transaction. Rows are filled by position, so the column
 * order those Add methods create must stay in step with the indexes used in BuildPaymentRow and
 * BuildReferenceRow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Exportation;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Core.Services
{
    public partial class EntityServices : BaseServices, IEntityServices
    {
        /// <summary>
        /// Returns null, having written nothing, when the XML is null, fails to deserialize, or is
        /// none of the seven handled variants. Otherwise it returns the detail and payment lists,
        /// which are empty for both e-Resguardo types because those skip the detail and payment
        /// work. Every write is made on the transaction passed in.
        /// </summary>
        private Tuple<List<DetalleCfe>,List<MedioPagoCfe>> ExportCfeDetails(ITransactionDescriptor transaction, CfeBase cfe)
        {
            // Whether the CFE is emitted or received depends on whether the string form of cfe
            // contains the CfeEmitido type name. The same test is repeated later for the auxiliary
            // row and the inserts, so those steps agree with this flag. If the test and the
            // runtime type disagree, the cast below throws InvalidCastException.
            bool emitido = true;
            if (Convert.ToString(cfe).Contains(nameof(CfeEmitido)))
                dalServices.CargarXmlCfeEmitido(transaction, (CfeEmitido)cfe, false);
            else
            {
                emitido = false;
                dalServices.CargarXmlCfeRecibido(transaction, (CfeRecibido)cfe);
            }

            var serializer = new XmlSerializer(typeof(CFE));
            // This check runs only after the load call. A null Xml makes the method return null
            // before any insert.
            if (cfe.Xml == null)
                return null;
            CFE respuesta;
            using (var reader = new StringReader(cfe.Xml))
            {
                // A deserialization error is logged and turned into a null result instead of
                // propagating. A malformed document therefore ends only this CFE's export.
                try
                {

                    respuesta = (CFE)serializer.Deserialize(reader);
                }
                catch (Exception e)
                {
                    Logger.Error(e.Message, e);
                    return null;
                }
            }

            // At most one of the five detail arrays gets set, according to the variant matched
            // below, and the later if/else chain relies on that to choose a single loop.
            // fechaFactura is set only for e-Resguardo. medios and impuestosIncluidos are set only
            // for ticket, invoice, export invoice and boleta.
            Item_Det_Fact_Exp[] detfactexp = null;
            Item_Det_Fact[] detfact = null;
            Item_Det_Boleta[] detboleta = null;
            Item_Rem[] detrem = null;
            Item_Rem_Exp[] detremexp = null;
            MediosPagoMedioPago[] medios = null;
            string emisorInfoAdic = null;
            string infoAdicDoc = null;
            DateTime? fechaFactura = null;
            bool? impuestosIncluidos = null;

            // The variant is found by trying each schema type in turn with an as-cast. Ticket and
            // invoice both yield Item_Det_Fact lines, so they share the detfact loop.
            var etck = respuesta.Item as CFEDefTypeETck;
            if (etck != null)
            {
                detfact = etck.Detalle;
                infoAdicDoc = etck.Encabezado.IdDoc.InfoAdicionalDoc;
                emisorInfoAdic = etck.Encabezado.Emisor.InfoAdicionalEmisor;
                medios = etck.MediosPago;
                // This is true only when MntBruto is present and equals Item1; an absent or
                // different value gives false. The remito and resguardo variants leave the flag
                // null.
                impuestosIncluidos = etck.Encabezado.IdDoc.MntBrutoSpecified && etck.Encabezado.IdDoc.MntBruto == IdDoc_TckMntBruto.Item1;

            }
            else
            {
                var cfeDefType = respuesta.Item as CFEDefTypeEFact;
                if (cfeDefType != null)
                {
                    detfact = cfeDefType.Detalle;
                    infoAdicDoc = cfeDefType.Encabezado.IdDoc.InfoAdicionalDoc;
                    emisorInfoAdic = cfeDefType.Encabezado.Emisor.InfoAdicionalEmisor;
                    medios = cfeDefType.MediosPago;
                    impuestosIncluidos = cfeDefType.Encabezado.IdDoc.MntBrutoSpecified && cfeDefType.Encabezado.IdDoc.MntBruto == IdDoc_FactMntBruto.Item1;
                }
                else
                {
                    var defTypeEFactExp = respuesta.Item as CFEDefTypeEFact_Exp;
                    if (defTypeEFactExp != null)
                    {
                        detfactexp = defTypeEFactExp.Detalle;
                        infoAdicDoc = defTypeEFactExp.Encabezado.IdDoc.InfoAdicionalDoc;
                        emisorInfoAdic = defTypeEFactExp.Encabezado.Emisor.InfoAdicionalEmisor;
                        medios = defTypeEFactExp.MediosPago;
                        impuestosIncluidos = defTypeEFactExp.Encabezado.IdDoc.MntBrutoSpecified && defTypeEFactExp.Encabezado.IdDoc.MntBruto == IdDoc_Fact_ExpMntBruto.Item1;
                    }
                    else
                    {
                        var typeEboleta = respuesta.Item as CFEDefTypeEBoleta;
                        if (typeEboleta != null)
                        {
                            detboleta = typeEboleta.Detalle;
                            infoAdicDoc = typeEboleta.Encabezado.IdDoc.InfoAdicionalDoc;
                            emisorInfoAdic = typeEboleta.Encabezado.Emisor.InfoAdicionalEmisor;
                            medios = typeEboleta.MediosPago;
                            impuestosIncluidos = typeEboleta.Encabezado.IdDoc.MntBrutoSpecified && typeEboleta.Encabezado.IdDoc.MntBruto == IdDoc_BoletaMntBruto.Item1;
                        }
                        else
                        {
                            // Remitos carry no payment means and no tax-included flag, so medios
                            // and impuestosIncluidos stay null for them.
                            var typeERem = respuesta.Item as CFEDefTypeERem;
                            if (typeERem != null)
                            {
                                detrem = typeERem.Detalle;
                                infoAdicDoc = typeERem.Encabezado.IdDoc.InfoAdicionalDoc;
                                emisorInfoAdic = typeERem.Encabezado.Emisor.InfoAdicionalEmisor;
                            }
                            else
                            {
                                var typeERemExp = respuesta.Item as CFEDefTypeERem_Exp;
                                if (typeERemExp != null)
                                {
                                    detremexp = typeERemExp.Detalle;
                                    infoAdicDoc = typeERemExp.Encabezado.IdDoc.InfoAdicionalDoc;
                                    emisorInfoAdic = typeERemExp.Encabezado.Emisor.InfoAdicionalEmisor;
                                }
                                else
                                {
                                    // e-Resguardo has no detail lines, so only its FchValor is
                                    // kept. It is kept only when FchValorSpecified says the
                                    // element was present in the XML.
                                    var typeEresg = respuesta.Item as CFEDefTypeEResg;
                                    if (typeEresg != null)
                                    {
                                        infoAdicDoc = typeEresg.Encabezado.IdDoc.InfoAdicionalDoc;
                                        emisorInfoAdic = typeEresg.Encabezado.Emisor.InfoAdicionalEmisor;
                                        fechaFactura = typeEresg.Encabezado.IdDoc.FchValorSpecified ? typeEresg.Encabezado.IdDoc.FchValor : (DateTime?)null;
                                    }
                                    else
                                    {
                                        // An unrecognised Item type ends the export with null
                                        // before the auxiliary row is written.
                                        return null;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Only emitted CFEs get the auxiliary row; received ones go straight to the detail
            // work.
            if (Convert.ToString(cfe).Contains(nameof(CfeEmitido)))
            {
                // This single-row table holds the CFE id, the issuer and document additional info,
                // and the value date. It assumes AddDetalleColumns creates at least four columns
                // in that order.
                var dataTable = new DataTable();
                AddDetalleColumns(dataTable);
                var dataRow = dataTable.NewRow();
                dataRow[0] = cfe.Id;
                if (emisorInfoAdic != null)
                    dataRow[1] = emisorInfoAdic;
                else
                    dataRow[1] = DBNull.Value;
                if (infoAdicDoc != null)
                    dataRow[2] = infoAdicDoc;
                else
                    dataRow[2] = DBNull.Value;
                // The date is rebuilt from its year, month and day, which drops any time of day.
                // Because fechaFactura is set only for e-Resguardo, every other type stores DBNull
                // here.
                if (fechaFactura.HasValue)
                    dataRow[3] = new DateTime(fechaFactura.Value.Year, fechaFactura.Value.Month, fechaFactura.Value.Day);
                else
                    dataRow[3] = DBNull.Value;
                dataTable.Rows.Add(dataRow);
                dalServices.InsertDatosAuxiliarCfe(transaction, dataTable);
            }

            var detallesCfeList = new List<DetalleCfe>();
            var mediosPagoCfeList = new List<MedioPagoCfe>();

            // e-Resguardo and its contingency variant skip all detail and payment work. For them
            // the method returns two empty lists and makes no detail or payment insert.
            if (cfe.TipoCfe != CfeTypes.EResguardo && cfe.TipoCfe != CfeTypes.EResguardoContingencia)
            {
                var dataTableDetalle = new DataTable();
                AddDetailColumns(dataTableDetalle, false, emitido);
                DetalleCfe detalleCfe;
                var dataTableMedioPago = new DataTable();
                AddSummaryColumns(dataTableMedioPago, false, emitido);
                if (medios != null)
                {
                    MedioPagoCfe medioPagoCfe;
                    foreach (var medio in medios)
                    {
                        // Code and description are cut to their first 63 characters; for example,
                        // a 70-character GlosaMP keeps characters 0 to 62. Valor and IdCfe are
                        // copied as they are, and this initializer sets none of TipoCfe, Serie or
                        // Numero.
                        medioPagoCfe = new MedioPagoCfe
                        {
                            Codigo = medio.CodMP != null && medio.CodMP.Length > 63 ? medio.CodMP.Substring(0, 63) : medio.CodMP,
                            Glosa = medio.GlosaMP != null && medio.GlosaMP.Length > 63 ? medio.GlosaMP.Substring(0, 63) : medio.GlosaMP,
                            Valor = medio.ValorPago,
                            IdCfe = cfe.Id
                        };
                        // Passing esRecibida false selects the BuildPaymentRow layout that ends in
                        // IdCfe and has no RucEmisor column, whatever emitido holds.
                        dataTableMedioPago.Rows.Add(BuildPaymentRow(dataTableMedioPago, medioPagoCfe, false));
                        mediosPagoCfeList.Add(medioPagoCfe);
                    }
                }
                // The arrays are checked in a fixed order, but no more than one is non-null for
                // any variant, so at most one loop runs.
                if (detfact != null)
                {
                    foreach (var det in detfact)
                    {
                        detalleCfe = new DetalleCfe();
                        string addCodigo = null;
                        // The first code becomes Codigo and the others are joined into
                        // CodigosAdicionales, each written as TpoCod, a pipe, Cod and two spaces.
                        // For codes (A,1) and (B,2) that gives Codigo "A|1  " and
                        // CodigosAdicionales "B|2  ". An empty CodItem array leaves Codigo
                        // untouched and sets CodigosAdicionales to an empty string.
                        if (det.CodItem != null)
                        {
                            addCodigo = "";
                            for (var index = 0; index < det.CodItem.Count(); index++)
                            {
                                var item = det.CodItem[index];
                                if (index == 0)
                                {
                                    detalleCfe.Codigo = item.TpoCod + "|" + item.Cod + "  ";
                                }
                                else
                                    addCodigo += item.TpoCod + "|" + item.Cod + "  ";
                            }
                            detalleCfe.CodigosAdicionales = addCodigo;
                        }
                        detalleCfe.Cantidad = det.Cantidad;
                        detalleCfe.Descripcion = det.DscItem;
                        detalleCfe.DescuentoMonto = det.DescuentoMonto;
                        detalleCfe.RecargoMonto = det.RecargoMnt;
                        detalleCfe.IdCfe = cfe.Id;
                        detalleCfe.ImpuestosIncluidos = impuestosIncluidos;
                        // IndFact is turned into the text of its XmlEnum attribute and parsed as
                        // an integer. A non-numeric attribute value would throw a FormatException,
                        // which this method does not catch.
                        detalleCfe.IndicadorFacturacion = int.Parse(XmlUtils.GetXmlEnumAttributeValueFromEnum(det.IndFact));
                        detalleCfe.MontoItem = det.MontoItem;
                        detalleCfe.Nombre = det.NomItem;
                        detalleCfe.UnidadMedida = det.UniMed;
                        detalleCfe.Precio = det.PrecioUnitario;
                        // CreateCfeDataRow builds the table row from the populated entity, so
                        // every field has to be set before this call. The same entity object also
                        // goes into the returned list.
                        dataTableDetalle.Rows.Add(CreateCfeDataRow(dataTableDetalle, detalleCfe, cfe.TipoCfe, false, true));
                        detallesCfeList.Add(detalleCfe);
                    }
                }
                else if (detfactexp != null)
                {
                    // Export invoice lines get the same mapping as the invoice loop above.
                    foreach (var det in detfactexp)
                    {
                        detalleCfe = new DetalleCfe();
                        string addCodigo = null;
                        if (det.CodItem != null)
                        {
                            addCodigo = "";
                            for (var index = 0; index < det.CodItem.Count(); index++)
                            {
                                var item = det.CodItem[index];
                                if (index == 0)
                                {
                                    detalleCfe.Codigo = item.TpoCod + "|" + item.Cod + "  ";
                                }
                                else
                                    addCodigo += item.TpoCod + "|" + item.Cod + "  ";
                            }
                            detalleCfe.CodigosAdicionales = addCodigo;
                        }
                        detalleCfe.Cantidad = det.Cantidad;
                        detalleCfe.Descripcion = det.DscItem;
                        detalleCfe.DescuentoMonto = det.DescuentoMonto;
                        detalleCfe.RecargoMonto = det.RecargoMnt;
                        detalleCfe.IdCfe = cfe.Id;
                        detalleCfe.ImpuestosIncluidos = impuestosIncluidos;
                        detalleCfe.IndicadorFacturacion = int.Parse(XmlUtils.GetXmlEnumAttributeValueFromEnum(det.IndFact));
                        detalleCfe.MontoItem = det.MontoItem;
                        detalleCfe.Nombre = det.NomItem;
                        detalleCfe.UnidadMedida = det.UniMed;
                        detalleCfe.Precio = det.PrecioUnitario;
                        dataTableDetalle.Rows.Add(CreateCfeDataRow(dataTableDetalle, detalleCfe, cfe.TipoCfe, false, true));
                        detallesCfeList.Add(detalleCfe);
                    }
                }
                else if (detboleta != null)
                {
                    // Boleta lines get the same mapping as the invoice loop above.
                    foreach (var det in detboleta)
                    {
                        detalleCfe = new DetalleCfe();
                        string addCodigo = null;
                        if (det.CodItem != null)
                        {
                            addCodigo = "";
                            for (var index = 0; index < det.CodItem.Count(); index++)
                            {
                                var item = det.CodItem[index];
                                if (index == 0)
                                {
                                    detalleCfe.Codigo = item.TpoCod + "|" + item.Cod + "  ";
                                }
                                else
                                    addCodigo += item.TpoCod + "|" + item.Cod + "  ";
                            }
                            detalleCfe.CodigosAdicionales = addCodigo;
                        }
                        detalleCfe.Cantidad = det.Cantidad;
                        detalleCfe.Descripcion = det.DscItem;
                        detalleCfe.DescuentoMonto = det.DescuentoMonto;
                        detalleCfe.RecargoMonto = det.RecargoMnt;
                        detalleCfe.IdCfe = cfe.Id;
                        detalleCfe.ImpuestosIncluidos = impuestosIncluidos;
                        detalleCfe.IndicadorFacturacion = int.Parse(XmlUtils.GetXmlEnumAttributeValueFromEnum(det.IndFact));
                        detalleCfe.MontoItem = det.MontoItem;
                        detalleCfe.Nombre = det.NomItem;
                        detalleCfe.UnidadMedida = det.UniMed;
                        detalleCfe.Precio = det.PrecioUnitario;
                        dataTableDetalle.Rows.Add(CreateCfeDataRow(dataTableDetalle, detalleCfe, cfe.TipoCfe, false, true));
                        detallesCfeList.Add(detalleCfe);
                    }
                }
                else
                {
                    // Remito lines have no discount or surcharge amount, so those fields are never
                    // set here. The shared addCodigo is reset to null for each line so codes don't
                    // carry over from the previous line.
                    string addCodigo;
                    if (detrem != null)
                    {
                        foreach (var det in detrem)
                        {
                            detalleCfe = new DetalleCfe();
                            addCodigo = null;
                            if (det.CodItem != null)
                            {
                                addCodigo = "";
                                for (var index = 0; index < det.CodItem.Count(); index++)
                                {
                                    var item = det.CodItem[index];
                                    if (index == 0)
                                    {
                                        detalleCfe.Codigo = item.TpoCod + "|" + item.Cod + "  ";
                                    }
                                    else
                                        addCodigo += item.TpoCod + "|" + item.Cod + "  ";
                                }
                                detalleCfe.CodigosAdicionales = addCodigo;
                            }
                            detalleCfe.Cantidad = det.Cantidad;
                            detalleCfe.Descripcion = det.DscItem;
                            detalleCfe.IdCfe = cfe.Id;
                            detalleCfe.ImpuestosIncluidos = impuestosIncluidos;
                            // Unlike on invoices, the remito indicator is optional. Without
                            // IndFactSpecified the value stays null instead of parsing the enum's
                            // default member.
                            detalleCfe.IndicadorFacturacion = det.IndFactSpecified ? (int?)int.Parse(XmlUtils.GetXmlEnumAttributeValueFromEnum(det.IndFact)) : null;
                            detalleCfe.Nombre = det.NomItem;
                            detalleCfe.UnidadMedida = det.UniMed;
                            dataTableDetalle.Rows.Add(CreateCfeDataRow(dataTableDetalle, detalleCfe, cfe.TipoCfe, false, true));
                            detallesCfeList.Add(detalleCfe);
                        }
                    }
                    else if (detremexp != null)
                    {
                        foreach (var det in detremexp)
                        {
                            detalleCfe = new DetalleCfe();
                            addCodigo = null;
                            if (det.CodItem != null)
                            {
                                addCodigo = "";
                                for (var index = 0; index < det.CodItem.Count(); index++)
                                {
                                    var item = det.CodItem[index];
                                    if (index == 0)
                                    {
                                        detalleCfe.Codigo = item.TpoCod + "|" + item.Cod + "  ";
                                    }
                                    else
                                        addCodigo += item.TpoCod + "|" + item.Cod + "  ";
                                }
                                detalleCfe.CodigosAdicionales = addCodigo;
                            }
                            detalleCfe.Cantidad = det.Cantidad;
                            detalleCfe.Descripcion = det.DscItem;
                            detalleCfe.IdCfe = cfe.Id;
                            detalleCfe.ImpuestosIncluidos = impuestosIncluidos;
                            detalleCfe.IndicadorFacturacion = det.IndFactSpecified ? (int?)int.Parse(XmlUtils.GetXmlEnumAttributeValueFromEnum(det.IndFact)) : null;
                            // Unlike plain remitos, export remito lines also carry MontoItem and
                            // PrecioUnitario.
                            detalleCfe.MontoItem = det.MontoItem;
                            detalleCfe.Nombre = det.NomItem;
                            detalleCfe.UnidadMedida = det.UniMed;
                            detalleCfe.Precio = det.PrecioUnitario;
                            dataTableDetalle.Rows.Add(CreateCfeDataRow(dataTableDetalle, detalleCfe, cfe.TipoCfe, false, true));
                            detallesCfeList.Add(detalleCfe);
                        }
                    }
                }

                // Both inserts run even when a table has no rows. Each repeats the string test
                // from the top of the method to tell the data layer whether the CFE is emitted.
                dalServices.InsertDetalleCfe(transaction, dataTableDetalle, Convert.ToString(cfe).Contains(nameof(CfeEmitido)));
                dalServices.InsertMedioPagoCfe(transaction, dataTableMedioPago, Convert.ToString(cfe).Contains(nameof(CfeEmitido)));
            }
            // The returned lists hold the same entity objects that filled the inserted rows.
            return new Tuple<List<DetalleCfe>, List<MedioPagoCfe>>(detallesCfeList, mediosPagoCfeList);
        }

        /// <summary>
        /// Fills four positional columns. Column 0 is the type description from
        /// XmlUtils.DescripcionTipoCfe, called with true and the Cobranza flag. Columns 1 and 2 are
        /// Serie and Numero. Column 3 is Fecha written as two-digit day, two-digit month and
        /// four-digit year, separated by hyphens. A missing Fecha becomes an empty string rather
        /// than DBNull.
        /// </summary>
        private DataRow BuildReferenceRow(DataTable dataTable, ReferenciaCfe referenciaCfe)
        {
            var dataRow = dataTable.NewRow();
            dataRow[0] = XmlUtils.DescripcionTipoCfe(referenciaCfe.TipoCfe, true, referenciaCfe.Cobranza);
            dataRow[1] = referenciaCfe.Serie;
            dataRow[2] = referenciaCfe.Numero;
            dataRow[3] = referenciaCfe.Fecha == null ? "" : referenciaCfe.Fecha.Value.ToString("dd-MM-yyyy");
            return dataRow;
        }

        /// <summary>
        /// Column positions shift with the flags. With the defaults (received, saved to database)
        /// the row is TipoCfe, Serie, Numero, Codigo, Glosa, Valor, six columns in all. Received
        /// but not saved puts RucEmisor at 3 and moves Codigo, Glosa and Valor to 4 to 6. Not
        /// received puts Codigo, Glosa and Valor at 3 to 5 and IdCfe at 6. The table passed in must
        /// have at least the columns the chosen layout writes.
        /// </summary>
        private DataRow BuildPaymentRow(DataTable dataTable, MedioPagoCfe medioPagoCfe, bool esRecibida = true, bool guardarEnDatabase = true)
        {
            var dataRow = dataTable.NewRow();
            dataRow[0] = medioPagoCfe.TipoCfe;
            dataRow[1] = medioPagoCfe.Serie;
            // Null optional values are stored as DBNull.Value, the DataRow form of a database
            // NULL.
            if (medioPagoCfe.Numero == null)
                dataRow[2] = DBNull.Value;
            else
                dataRow[2] = medioPagoCfe.Numero;
            // index marks the last filled column, so the optional RucEmisor slot can shift every
            // later column by one.
            var index = 2;
            if (esRecibida && !guardarEnDatabase)
            {
                dataRow[index + 1] = medioPagoCfe.RucEmisor;
                index += 1;
            }
            if (medioPagoCfe.Codigo == null)
                dataRow[index + 1] = DBNull.Value;
            else
                dataRow[index + 1] = medioPagoCfe.Codigo;
            if (medioPagoCfe.Glosa == null)
                dataRow[index + 2] = DBNull.Value;
            else
                dataRow[index + 2] = medioPagoCfe.Glosa;
            if (medioPagoCfe.Valor == null)
                dataRow[index + 3] = DBNull.Value;
            else
                dataRow[index + 3] = medioPagoCfe.Valor;
            // Only the non-received layout has the IdCfe column. A null id is stored as DBNull
            // like the other optional values.
            if (!esRecibida)
            {
                if (medioPagoCfe.IdCfe == null)
                    dataRow[index + 4] = DBNull.Value;
                else
                    dataRow[index + 4] = medioPagoCfe.IdCfe;
            }
            return dataRow;
        }
    }
}
