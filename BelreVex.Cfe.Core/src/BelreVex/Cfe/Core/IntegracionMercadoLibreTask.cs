/*
 * Pulls MercadoLibre orders for each company set up for the integration and turns each one into a
 * pending meta-order. Each meta-order holds a ready-built e-Ticket or e-Factura XML, or a credit
 * note when an order is refunded or cancelled after its document was issued. Records marked as
 * validated are later sent to the UCFE service for signing and issue. Work drives both phases:
 * first ObtenerNuevasOrdenesYCambiosDeEstadoDeOrdenes per company, then ProcesarOrdenesValidadas
 * once across all companies. The CFE builders share a TaxTotals accumulator that numbers detail
 * lines and feeds the header totals, so all lines must be added before totals are computed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using BelreVex;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Entities.MercadoLibre;
using BelreVex.Cfe.Common.Inbox;
using BelreVex.Cfe.Core.MercadoLibre.Entities;
using Reports;
using MeliApiService = MercadoLibre.SDK.MeliApiService;


namespace BelreVex.Cfe.Core
{

    /// <summary>
    /// Integrates MercadoLibre orders and issues their fiscal documents
    /// </summary>
    public class IntegracionMercadoLibreTask : ITask
    {
        /// <summary>
        /// Length limits applied through SubstrWithMaxLength before text goes into the CFE: 80 for
        /// item names, 35 for item codes, 150 for the receiver's name, 30 for city, state and
        /// department, 70 for the address and 150 for extra receiver info.
        /// </summary>
        private const int MaxLenghtNomItemDetFact = 80;
        private const int MaxLenghtCodItemCodDetFact = 35;
        private const int MaxLenghtNombreFantasiaPublicar = 150;
        private const int MaxLenghtLocalizacionFiscalPublicar = 30;
        private const int MaxLenghtDireccionPublicar = 70;
        private const int MaxLenghtInfoAdicional = 150;
        /// <summary>
        /// VAT rates used to compute tax from the net amounts in
        /// CalcularTotalesFacturaOTicketOrigen. The division back to net there uses the literals
        /// 1.22 and 1.1, so a change here must be matched in those divisions.
        /// </summary>
        private const decimal IvaTasaMinima = 0.1M;
        private const decimal IvaTasaBasica = 0.22M;


        #region ITask Members

        /// <summary>
        /// Sets up the data and business layers once per instance, before Work or GetDalServices
        /// can reach the DAL.
        /// </summary>
        public IntegracionMercadoLibreTask()
        {
          InitializationUtils.InitializeDalAndBrl();
        }

        /// <summary>
        /// Cached DAL services, created on first use by GetDalServices. It is volatile so a thread
        /// reading it outside the lock sees a fully assigned reference.
        /// </summary>
        volatile global::BelreVex.Cfe.Dal.IDalServices _dalServices;

        /// <summary>
        /// Lock object that guards the one-time creation of _dalServices.
        /// </summary>
        private readonly object padlock = new object();



        /// <summary>
        /// This is the method that is implicity invoked when task does work
        /// </summary>
        public void Work()
        {
            // The start time is taken before any work, so the finally block reports the full
            // duration even when an exception ends the run early.
            DateTime start = DateTime.Now;
            TrxService.Logger.Info(String.Format(Resources.Resources.TitleStartTask, TrxService.Name));
            try
            {
                // Companies without both IntegracionConMercadoLibre and TieneFuncionesErp only get
                // an informational log. A null or empty list skips both phases, including the
                // issuing of validated records.
                List<Empresa> empresas = Empresa.GetAll();
                if (empresas != null && empresas.Count > 0)
                {
                    foreach (Empresa empresa in empresas)
                    {
                        try
                        {
                            // The stop request is checked before each company, so a shutdown ends
                            // the loop once the company in progress finishes.
                            if (Object.Equals(TrxService.State, TrxServiceState.Stopping))
                                break;
                            if (empresa.IntegracionConMercadoLibre && empresa.TieneFuncionesErp)
                            {
                                TrxService.Logger.Info(String.Format("\n\t{0} {1} Obteniendo ordenes validadas de MercadoLibre :\t", TrxService.Name, empresa.RazonSocial));

                                ObtenerNuevasOrdenesYCambiosDeEstadoDeOrdenes(empresa);

                            }
                            else
                            {
                                TrxService.Logger.Info(String.Format("\n\t{0} {1} El proceso de logeo del folio está activo pero la empresa no tiene la integración con Mercado Libre dada de alta en FensaTro Manager. :\t", TrxService.Name, empresa.RazonSocial));

                            }


                        }
                        catch (Exception e)
                        {
                            // An error in one company is logged and the loop moves on. Its last
                            // sync date is saved only at the end of a successful fetch, so the
                            // same window is tried again on the next run.
                            TrxService.Logger.Error(String.Format(Resources.Resources.ErrorTask, TrxService.Name, empresa.RazonSocial), e);
                        }
                    }




                    try
                    {
                        // Runs once after all companies, not once per company, and issues the
                        // validated records of every company. Its own failure is logged
                        // separately, so the duration log in finally still runs.
                        ProcesarOrdenesValidadas();
                    }
                    catch (Exception e)
                    {
                        TrxService.Logger.Error(String.Format("{0} Error al consumir procesarOrdenesValidadas", TrxService.Name), e);
                    }


                }

            }
            catch (Exception e)
            {
                TrxService.Logger.Error(String.Format(Resources.Resources.ErrorTask, TrxService.Name), e);
            }
            finally
            {
                DateTime end = DateTime.Now;
                TimeSpan span = end.Subtract(start);
                // The last placeholder gets hundredths of a second: a span with 234 milliseconds
                // shows 23.
                string duracionEjecucion = String.Format(Resources.Resources.FormatDuracionEjecucion, span.Hours, span.Minutes, span.Seconds, span.Milliseconds / 10);

                TrxService.Logger.Info(String.Format(Resources.Resources.TitleEndTask, TrxService.Name) +
                                        String.Format(Resources.Resources.InitDateTaskEnd, start) +
                                        Resources.Resources.PassedDateTaskEnd + end.ToString(Resources.Resources.DateFormat) +
                                        Resources.Resources.ExecTimeTaskEnd + duracionEjecucion +
                                        Resources.Resources.DescripcionFinalProceso);
            }
        }


        /// <summary>
        /// Issues validated records one at a time. For each record the code loads its company, cash
        /// register and branch, completes the stored XML with issuer data, saves it, and sends it
        /// to UCFE. After either success or failure, the next record is looked up by passing the
        /// current record's Id along with the ValidadaParaEmitir state. The loop ends when the
        /// lookup returns null or the service is stopping.
        /// </summary>
        public void ProcesarOrdenesValidadas()
        {
            TrxService.Logger.Info(String.Format("{0} Procesando las metaordenes de la base de datos que están validadas", TrxService.Name));

            var estado = EstadoMetaOrdenMercadoLibre.ValidadaParaEmitir;
            MetaOrdenMercadoLibre metaOrden = MetaOrdenMercadoLibre.GetMetaOrdenMercadoLibreValidadaParaEmitir(estado);

            while (metaOrden != null)
            {
                try
                {

                    if (Object.Equals(TrxService.State, TrxServiceState.Stopping))
                    {
                        break;
                    }

                    Empresa empresa = Empresa.Get(metaOrden.IdEmpresa);
                    // IdCaja.Value throws when the record has no cash register. That lands in the
                    // catch below, and the record is set to Error like any other failure.
                    Caja caja = Caja.Get(metaOrden.IdCaja.Value);
                    Sucursal sucursal = Sucursal.Get(caja.IdSucursal);
                    var dalServices = GetDalServices();
                    // Must run before FirmarCfeEEmitir. It rewrites metaOrden.Xml with the
                    // branch's issuer data and saves it, and that updated XML is what gets sent to
                    // UCFE.
                    ConfigurarDatosCfeAEmitir(metaOrden, empresa, sucursal, dalServices);

                    FirmarCfeEEmitir(metaOrden, empresa, sucursal, caja, dalServices);

                    //buscar la siguiente orden para emitir
                    metaOrden = MetaOrdenMercadoLibre.GetMetaOrdenMercadoLibreValidadaParaEmitir(EstadoMetaOrdenMercadoLibre.ValidadaParaEmitir, metaOrden.Id);

                }
                catch (Exception e)
                {
                    if (metaOrden == null)
                    {
                        //falló el proceso general
                        TrxService.Logger.Error(String.Format("{0} ERROR al procesar ordenes validadas", TrxService.Name), e);

                    }
                    else
                    {
                        Empresa empresa = Empresa.Get(metaOrden.IdEmpresa);

                        //falló solo este pedido
                        TrxService.Logger.Error(String.Format("{0} ERROR al procesar la orden con id mercadolibre: {1} de la empresa: {2}", TrxService.Name, metaOrden.Id, empresa.RazonSocial), e);
                        // A per-record failure moves the record out of ValidadaParaEmitir into
                        // Error and stores the full exception text plus a log entry. If this
                        // update itself throws, the exception leaves the loop and Work logs it.
                        metaOrden.Estado = EstadoMetaOrdenMercadoLibre.Error;
                        metaOrden.MensajeError = e.ToString();

                        var bitacora = new BitacoraMetaOrdenMercadoLibre()
                        {
                            IdMetaOrden = metaOrden.Id,
                            FechaEntrada = DateTime.Now,
                            Usuario = Resources.Resources.UsuarioSistema,
                            Comentario = Resources.Resources.ErrorProcesarMetaOrden
                        };

                        ActualizarMetaOrdenMercadoLibre(GetDalServices(),metaOrden, bitacora);
                        metaOrden = MetaOrdenMercadoLibre.GetMetaOrdenMercadoLibreValidadaParaEmitir(EstadoMetaOrdenMercadoLibre.ValidadaParaEmitir, metaOrden.Id);

                    }
                }

            }


            TrxService.Logger.Info(String.Format("{0} Fin de procesarOrdenesValidadas", TrxService.Name));

        }

        /// <summary>
        /// Builds a UCFE request from the record: a new UUID per attempt, request date and time
        /// from the local clock, the record's terminal and store codes, the stored CFE XML and the
        /// addenda. RechCom carries a short text made of the record Id, plus a flag text when the
        /// company has ERP functions.
        /// </summary>
        private void FirmarCfeEEmitir(MetaOrdenMercadoLibre metaOrden, Empresa empresa, Sucursal sucursal, Caja caja,
            global::BelreVex.Cfe.Dal.IDalServices dalServices)
        {

            string detalleRechazo = $"MétOrdMCbLib:{metaOrden.Id} ";
            if (empresa.TieneFuncionesErp)
            {
                detalleRechazo += $"TieneFuncionesErp";
            }


            var UUIDGuid1 = System.Guid.NewGuid();
            var uuid = UUIDGuid1.ToString();
            DateTime now = DateTime.Now;
            // TipoCfe.Value throws for a record without a type. The builders in this class always
            // set one, while RegistrarErrorMetaOrdenMercadoLibre leaves it null.
            var respuestaRequerimiento = ServiciosUcfe.SometerRequerimientoUcfe(30000,
                new RequerimientoParaUcfe()
                {
                    TipoMensaje = 310,
                    Uuid = uuid,
                    TipoCfe = ((int)metaOrden.TipoCfe.Value).ToString(),
                    IdReq = Resources.Resources.LocalHost,
                    HoraReq = now.ToString(Resources.Resources.HourStringFormat),
                    FechaReq = now.ToString(Resources.Resources.DateFormat),
                    CodTerminal = metaOrden.CodTerminal,
                    CodComercio = metaOrden.CodComercio,
                    CfeXmlOTexto = metaOrden.Xml,
                    RechCom = detalleRechazo,
                    Adenda = metaOrden.Adenda
                });

            // Both the OK code and the already-issued code count as success, so resending a record
            // UCFE had already issued does not turn it into an error. Any other code throws
            // ApplicationException with UCFE's message, which ProcesarOrdenesValidadas stores on
            // the record.
            if (respuestaRequerimiento.CodRta != Resources.Resources.CodRtaOk && respuestaRequerimiento.CodRta != Resources.Resources.CodRtaComprobanteYaEmitido)
            {
                throw new ApplicationException(respuestaRequerimiento.MensajeRta);
            }
        }


        /// <summary>
        /// Fetches one company's orders changed between its stored last sync time and now, in pages
        /// of 50, and creates or updates one meta-order per order or per multi-order pack. The
        /// upper bound of the window is captured before any call and later stored as the new start,
        /// so orders that change during the run fall in the next window. Nothing is fetched when no
        /// start date is stored for the company.
        /// </summary>
        public void ObtenerNuevasOrdenesYCambiosDeEstadoDeOrdenes(Empresa empresa)
        {

            var syncStartUtc = DateTime.UtcNow;

            DateTime? lastSyncDate = ConsultarFechaUtcUltimoInformeDia(GetDalServices(), empresa.Id);

            // Both times are cut to the hour, so a fetch runs only once the clock hour has moved
            // on. With a last sync at 10:45, a run at 10:59 turns both into 10:00 and is skipped.
            // A run at 11:02 compares 11:00 with 10:00 and fetches the exact 10:45 to 11:02
            // window.
            if (lastSyncDate.HasValue && RemoverMinutosDeFechaHoraYAjustarADesdeInformeDia(lastSyncDate.Value) < RemoverMinutosDeFechaHoraYAjustarADesdeInformeDia(syncStartUtc))
            {
                //iniciamos obtener ordenes
                var meliApi = MercadoLibreApi.RefreshActualsTokenAndGetMeliApiService(empresa);
                int pageLimit = 50;

                // Task.Run(...).Result blocks until the search finishes. A failure arrives wrapped
                // in AggregateException and, being outside the per-order try, ends this company's
                // run before the sync date is saved.
                var respuesta = Task.Run(() =>
                    MercadoLibreApi.BuscarOrdenes(meliApi, empresa.UserIdMercadoLibre.ToString(), lastSyncDate.Value, syncStartUtc, 0, pageLimit, TrxService.Logger)).Result;

                Paging pagingInfo = respuesta.Paging;
                List<Order> orders = respuesta.Result;
                // The page count comes from the first response's total: 120 orders at 50 per page
                // gives Math.Ceiling(2.4) = 3 pages, at offsets 0, 50 and 100.
                int amountOrders = pagingInfo.Total;

                if (orders != null)
                {

                    TrxService.Logger.Info(String.Format("{0} Se obtuvieron {1} ordenes de MercadoLibre de la empresa {2}", TrxService.Name, pagingInfo.Total, empresa.RazonSocial));

                    for (var pageIndex = 0; pageIndex < Math.Ceiling((decimal)amountOrders / pageLimit); pageIndex++)
                    {
                        // Each order is handled in its own try, so a bad order is recorded as an
                        // error meta-order and the rest of the page goes on.
                        foreach (var order in orders)
                        {
                            // This break only leaves the loop over the current page's orders. The
                            // check after that loop also leaves the page loop.
                            if (Object.Equals(TrxService.State, TrxServiceState.Stopping))
                            {
                                break;
                            }

                            Task<List<PackOrderItem>> packOrderTask = null;
                            List<PackOrderItem> packOrderItems = new List<PackOrderItem>();
                            try
                            {
                                // For pack orders with a shipping id, the code asks for the orders
                                // sharing that shipment. With more than one, the pack is billed as
                                // a single meta-order numbered by PackId. Otherwise, including
                                // when there is no shipping id and the list stays empty, the order
                                // is billed alone under its own Id.
                                if (IsPackOrder(order))
                                {
                                    if (order.Shipping != null && !String.IsNullOrEmpty(order.Shipping.Id))
                                    {
                                        packOrderTask = Task.Run(() => MercadoLibreApi.ConsultarPackaging(meliApi, order.Shipping.Id, TrxService.Logger));
                                        packOrderItems = packOrderTask.Result;
                                    }

                                    if (packOrderItems.Count() > 1)
                                    {
                                        ActualizarMetaOrdenPackOrder(order, GetDalServices(), meliApi, empresa, packOrderItems, order.PackId);
                                    }
                                    else
                                    {
                                        ActualizarMetaOrden(order, GetDalServices(), meliApi, empresa);
                                    }
                                }
                                else
                                {
                                    ActualizarMetaOrden(order, GetDalServices(), meliApi, empresa);
                                }
                            }
                            catch (ApplicationException e)
                            {
                                // An ApplicationException carries a readable reason, such as a
                                // missing receiver field from ObtenerReceptor, so its message is
                                // stored on the error record. Other exceptions are only logged
                                // along with the record.
                                RegistrarErrorMetaOrdenMercadoLibre(order, packOrderItems, empresa, e, e.Message);
                            }
                            catch (Exception e)
                            {
                                RegistrarErrorMetaOrdenMercadoLibre(order, packOrderItems, empresa, e);
                            }

                        }

                        if (Object.Equals(TrxService.State, TrxServiceState.Stopping))
                        {
                            break;
                        }

                        // The next page is fetched while Limit + Offset <= Total. With total 120
                        // and limit 50, offsets 0 and 50 give 50 and 100, so both fetch. Offset
                        // 100 gives 150, and the loop ends with no further call.
                        if (!(pagingInfo.Limit + pagingInfo.Offset > pagingInfo.Total))
                        {
                            // Fetch Next Values
                            respuesta = Task.Run(() =>
                                MercadoLibreApi.BuscarOrdenes(meliApi, empresa.UserIdMercadoLibre.ToString(),
                                    lastSyncDate.Value, syncStartUtc, (pageIndex + 1) * pageLimit, pageLimit, TrxService.Logger)).Result;
                            pagingInfo = respuesta.Paging;
                            orders = respuesta.Result;
                        }

                    }

                }
                else
                {
                    TrxService.Logger.Info(String.Format("{0} No se obtuvieron ordenes de MercadoLibre de la empresa {1}", TrxService.Name, empresa.RazonSocial));

                }

                // The new sync date is saved only when the run was not stopped, so an interrupted
                // company repeats the whole window next time. Meta-orders already written are then
                // found by number and updated only if changed.
                if (!Object.Equals(TrxService.State, TrxServiceState.Stopping))
                {
                    ActualizarFechaUltimoInformeDia(GetDalServices(), empresa.Id, syncStartUtc);
                }




            }
        }

        /// <summary>
        /// Writes an error meta-order for an order that could not be processed. The key is built
        /// like the processing key: PackId for packs with more than one order, otherwise the order
        /// Id, prefixed with NotaCr for refunded or cancelled orders. An existing record with that
        /// number is overwritten with the error unless it is Emitida, Cancelada or Enviada, which
        /// stay untouched. When no record exists, a new one is inserted with the error text as its
        /// log comment.
        /// </summary>
        public void RegistrarErrorMetaOrdenMercadoLibre(Order order, List<PackOrderItem> packOrderItems, Empresa empresa,
            Exception ex, string messageError = "")
        {
            string numeroOrden = ((IsPackOrder(order) && packOrderItems != null && packOrderItems.Count() > 1)
                ? order.PackId
                : order.Id);
            // Prefijo de nota crédito
            numeroOrden = ((IsNotaCredito(order)) ? "NotaCr" : "")
                          + numeroOrden;

            TrxService.Logger.Error(String.Format(" {0} No se pudo obtener la metaOrden con número de orden {1} de MercadoLibre de la empresa {2} {3}",
                    TrxService.Name, numeroOrden, empresa.RazonSocial, ((IsNotaCredito(order)) ? ". Este registro es de una nota de crédito." : "")),
                ex);

            var metaOrdenMercadoLibre = new MetaOrdenMercadoLibre();

            metaOrdenMercadoLibre.IdEmpresa = empresa.Id;
            metaOrdenMercadoLibre.NumeroOrden = numeroOrden;
            metaOrdenMercadoLibre.Estado = EstadoMetaOrdenMercadoLibre.Error;
            // DateCreated.Value throws when the order has no creation date. Since this runs inside
            // the caller's catch, that ends the company's run before its sync date is saved.
            metaOrdenMercadoLibre.FechaComprobante = order.DateCreated.Value;
            metaOrdenMercadoLibre.Moneda = order.CurrencyId;
            // Amount, type and XML are cleared, so an overwritten record keeps no document to
            // issue.
            metaOrdenMercadoLibre.Monto = null;
            metaOrdenMercadoLibre.TipoCfe = null;
            metaOrdenMercadoLibre.Xml = null;
            // FechaUltimaConsulta is set to the creation date. On the next fetch, an order whose
            // last update is later than its creation therefore counts as changed, which lets the
            // regular path rebuild a record left in Error.
            metaOrdenMercadoLibre.FechaUltimaConsulta = order.DateCreated.Value;
            metaOrdenMercadoLibre.MensajeError = $"No se pudo obtener la MetaOrden con número de orden {numeroOrden}. {(!String.IsNullOrEmpty(messageError) ? messageError : "")}";

            var metaOrdenMercadoLibreBd = ConsultarCabezaMetaOrdenMercadoLibre(GetDalServices(), numeroOrden, true);
            var bitacora = new BitacoraMetaOrdenMercadoLibre()
            {
                FechaEntrada = DateTime.Now,
                Usuario = Resources.Resources.UsuarioSistema,
                Comentario = metaOrdenMercadoLibre.MensajeError
            };

            if (metaOrdenMercadoLibreBd != null)
            {
                if (metaOrdenMercadoLibreBd.Estado != EstadoMetaOrdenMercadoLibre.Emitida &&
                    metaOrdenMercadoLibreBd.Estado != EstadoMetaOrdenMercadoLibre.Cancelada &&
                    metaOrdenMercadoLibreBd.Estado != EstadoMetaOrdenMercadoLibre.Enviada)
                {
                    bitacora.IdMetaOrden = metaOrdenMercadoLibreBd.Id;
                    metaOrdenMercadoLibre.Id = metaOrdenMercadoLibreBd.Id;

                    ActualizarMetaOrdenMercadoLibre(GetDalServices(),metaOrdenMercadoLibre, bitacora);

                }
            }
            else
            {
                InsertarMetaOrden(GetDalServices(), metaOrdenMercadoLibre, bitacora);

            }
        }


        /// <summary>
        /// Host service that provides the logger, task name and run state. It must be set before
        /// Work, because every method here logs through it and the loops poll its State to stop.
        /// </summary>
        public global::BelreVex.ITrxService TrxService { get; set; }




        #endregion
  #region metodos


   #region InsertMetaOrden
        /// <summary>
        /// Inserts the record and its first log entry in one transaction, linking the log to the id
        /// returned by the insert. When no log entry is given, a default initial-insert comment is
        /// used. Commit is the last step, so if either insert throws, the transaction is disposed
        /// without being committed.
        /// </summary>
        private void InsertarMetaOrden(Dal.IDalServices dalServices,
            MetaOrdenMercadoLibre metaOrdenMercadoLibre, BitacoraMetaOrdenMercadoLibre bitacora = null)
        {
            using (ITransactionDescriptor trxDescriptor = dalServices.GetTransactionDescriptor(true))
            {
                int idMetaOrden = dalServices.InsertMetaOrdenMercadoLibre(trxDescriptor, metaOrdenMercadoLibre);

                if (bitacora == null)
                {
                    bitacora = new BitacoraMetaOrdenMercadoLibre()
                    {
                        IdMetaOrden = idMetaOrden,
                        FechaEntrada = DateTime.Now,
                        Usuario = Resources.Resources.UsuarioSistema,
                        Comentario = Resources.Resources.InsercionInicial
                    };
                }
                else
                {
                    bitacora.IdMetaOrden = idMetaOrden;
                }

                dalServices.InsertBitacoraMetaOrden(trxDescriptor, bitacora);
                trxDescriptor.Transaction.Commit();
            }
        }

    #endregion
    #region ActualizarMetaOrden
        /// <summary>
        /// Updates the record and adds its log entry in the same transaction, committing only after
        /// both succeed. The descriptor is disposed in every case.
        /// </summary>
        private void ActualizarMetaOrdenMercadoLibre(Dal.IDalServices dalServices,MetaOrdenMercadoLibre metaOrdenMercadoLibre,
            BitacoraMetaOrdenMercadoLibre bitacora)
        {
            ITransactionDescriptor trxDescriptor = dalServices.GetTransactionDescriptor(true);
            try
            {
                dalServices.UpdateMetaOrdenMercadoLibre(trxDescriptor, metaOrdenMercadoLibre);
                dalServices.InsertBitacoraMetaOrden(trxDescriptor, bitacora);
                trxDescriptor.Transaction.Commit();
            }
            finally
            {
                if (trxDescriptor != null)
                {
                    trxDescriptor.Dispose();
                }
            }
        }

        /// <summary>
        /// Update without a log entry, used when the issuer data in the stored XML is refreshed
        /// just before sending.
        /// </summary>
        private void ActualizarMetaOrdenMercadoLibre(Dal.IDalServices dalServices,MetaOrdenMercadoLibre metaOrdenMercadoLibre)
        {
            using (ITransactionDescriptor trxDescriptor = dalServices.GetTransactionDescriptor(true))
            {
                dalServices.UpdateMetaOrdenMercadoLibre(trxDescriptor, metaOrdenMercadoLibre);
                trxDescriptor.Transaction.Commit();
            }
        }

        /// <summary>
        /// Stores the sync time as a company parameter in round-trip ("o") format, so
        /// ConsultarFechaUtcUltimoInformeDia reads it back exactly. For a UTC value the text ends
        /// in Z.
        /// </summary>
        private void ActualizarFechaUltimoInformeDia(Dal.IDalServices dalServices,int idEmpresa, DateTime fechaUltimaConsulta)
        {
            ITransactionDescriptor trxDescriptor = dalServices.GetTransactionDescriptor(true);
            try
            {



                var parametroNvDeEmpresa = new ParametroNvDeEmpresa()
                {
                    IdEmpresa = idEmpresa,
                    Nombre = ParametroNvDeEmpresaMercadoLibre.UltimaFechaInformeDiaUtc,
                    Valor = fechaUltimaConsulta.ToString("o")
                };

                dalServices.UpdateParametroNvDeEmpresa(trxDescriptor, parametroNvDeEmpresa);

                trxDescriptor.Transaction.Commit();
            }
            finally
            {
                if (trxDescriptor != null)
                {
                    trxDescriptor.Dispose();
                }
            }
        }

        #endregion

        #region ConsultarMetaOrden
        /// <summary>
        /// Reads the stored sync time. A missing parameter or empty value yields null, which makes
        /// the caller skip the fetch. Text with no offset is taken as UTC and any offset is
        /// converted, so the result is UTC. A malformed value makes DateTime.Parse throw
        /// FormatException.
        /// </summary>
        DateTime? ConsultarFechaUtcUltimoInformeDia(Dal.IDalServices dalServices,int idEmpresa)
        {
            using (ITransactionDescriptor trxDescriptor = dalServices.GetTransactionDescriptor(false))
            {
                ParametroNvDeEmpresa parametroNvDeEmpresa = dalServices.GetParametroNvDeEmpresa(trxDescriptor,
                    idEmpresa, ParametroNvDeEmpresaMercadoLibre.UltimaFechaInformeDiaUtc);

                var result = parametroNvDeEmpresa?.Valor;

                if (!String.IsNullOrEmpty(result))
                {
                    return DateTime.Parse(result, null, System.Globalization.DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                }
                else
                {
                    return null;
                }

            }
        }

        /// <summary>
        /// Looks a meta-order up by its order number alone, in a read-only transaction. soloCabeza
        /// is passed on to the DAL and is true in every credit-note lookup and in
        /// RegistrarErrorMetaOrdenMercadoLibre.
        /// </summary>
        private MetaOrdenMercadoLibre ConsultarCabezaMetaOrdenMercadoLibre(Dal.IDalServices dalServices,string numeroOrden, bool soloCabeza = false)
        {

            using (ITransactionDescriptor trxDescriptor = dalServices.GetTransactionDescriptor(false))
            {
                var metaOrdenMercadoLibre = dalServices.GetMetaOrdenMercadoLibreByNumeroOrden(trxDescriptor, numeroOrden, soloCabeza);


                return metaOrdenMercadoLibre;
            }


        }

        #endregion

        /// <summary>
        /// Only an exact, case-sensitive pack_order tag marks a pack; any other tags are ignored.
        /// </summary>
        public bool IsPackOrder(Order order)
        {
            var isPack = false;
            foreach (string tag in order.Tags)
            {
                if (tag == "pack_order")
                {
                    isPack = true;
                    break;
                }
            }

            return isPack;

        }

        /// <summary>
        /// Drops minutes, seconds and fractions: 10:45:30 becomes 10:00:00. The result's Kind is
        /// Unspecified, so both sides of a comparison must come from the same time zone. That holds
        /// for the two UTC values the caller compares.
        /// </summary>
        private DateTime RemoverMinutosDeFechaHoraYAjustarADesdeInformeDia(DateTime desde)
        {
            return new DateTime(desde.Year, desde.Month, desde.Day, desde.Hour, 0, 0);
        }
        /// <summary>
        /// Checked before asking for shipping cost, since that lookup needs the shipment id.
        /// </summary>
        public bool HasShipment(Order order)
        {

            return order.Shipping != null && !String.IsNullOrEmpty(order.Shipping.Id);

        }
        /// <summary>
        /// Only shipments whose logistic mode is me2, in any letter case, are billed by the seller.
        /// A missing shipment, logistic block or mode gives false, and the caller then drops the
        /// shipment so no delivery line is added.
        /// </summary>
        public bool SellerShouldBillShipment(Shipment shipment)
        {
            var logisticMode = shipment?.Logistic?.Mode?.ToLower();

            return logisticMode == "me2";
        }
        /// <summary>
        /// A partial refund or a full cancellation sends the order down the credit-note branch of
        /// ActualizarMetaOrden. Any other status goes down the regular path.
        /// </summary>
        public bool IsNotaCredito(Order order)
        {
            return IsPartialRefund(order) || IsFullyCancelled(order);
        }
        public bool IsPartialRefund(Order order)
        {
            return (order.Status == "partially_refunded");
        }
        public bool IsFullyCancelled(Order order)
        {
            return (order.Status == "cancelled");
        }
        /// <summary>
        /// Only the exact text RUC selects e-Factura; any other or missing doc type gives an
        /// e-Ticket. The same test picks the credit-note type and the reference type, so a record
        /// keeps one kind throughout.
        /// </summary>
        public bool IsFactura(BillingInfo billingInfo)
        {
            return billingInfo.DocType == "RUC";
        }
        /// <summary>
        /// Reads the header total of an already built CFE. It fails if the CFE is the other kind,
        /// so callers choose with IsFactura to match the builder they used.
        /// </summary>
        public decimal GetMontoTotalAPagarTicket(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            return cfe.ETck.Encabezado.Totales.MntTotal;
        }
        public decimal GetMontoTotalAPagarFactura(Cylarix.LibUcfe.Xml.CFE cfe)
        {
            return cfe.EFact.Encabezado.Totales.MntTotal;
        }
        /// <summary>
        /// A stored record counts as changed when the order's creation or last update is later than
        /// the record's FechaUltimaConsulta. The builders set that field to the last update date
        /// (or the creation date), so an untouched order compares equal and yields false, while an
        /// update one second later yields true.
        /// </summary>
        public bool OrderHasChanged(MetaOrdenMercadoLibre metaOrden, Order order)
        {
            bool result;
            //si se modificó la orden
            if (order.DateCreated.HasValue && metaOrden.FechaUltimaConsulta < order.DateCreated.Value ||
                order.DateLastUpdated.HasValue && metaOrden.FechaUltimaConsulta < order.DateLastUpdated.Value)
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }
        /// <summary>
        /// Creates or updates the meta-order for an order billed alone. For credit-note statuses
        /// with no record yet, a partial refund creates an original record from the current order,
        /// and a cancellation does nothing. A cancelled order whose record is SinValidar,
        /// ValidadaParaEmitir, Enviada or Error is set to Cancelada. An Emitida record gets a
        /// NotaCr record that references the issued CFE. Other statuses insert a missing record, or
        /// rebuild one while it is SinValidar or Error.
        /// </summary>
        private void ActualizarMetaOrden(Order order,
            Dal.IDalServices dalServices,
            MeliApiService meliApi, Empresa empresa)
        {
            TrxService.Logger.Info(String.Format("{0} Consultando metaorden de la empresa {1}", TrxService.Name, empresa.RazonSocial));

            if (IsNotaCredito(order))
            {
                var metaOrden = ConsultarCabezaMetaOrdenMercadoLibre(dalServices, order.Id, true);
                if (metaOrden == null)
                {
                    // Si la orden en MercadoLibre es parcialmente reembolsada
                    if (IsPartialRefund(order))
                    {

                        // The overload without an issued CFE id builds an original e-Ticket or
                        // e-Factura, not a credit note.
                        var metaOrdenMercadoLibre =
                            ActualizarMetaOrden(order, new MetaOrdenMercadoLibre(), meliApi, empresa);

                        BitacoraMetaOrdenMercadoLibre bitacora = null;
                        if (metaOrdenMercadoLibre.Estado == EstadoMetaOrdenMercadoLibre.Error)
                        {
                            bitacora = new BitacoraMetaOrdenMercadoLibre()
                            {
                                FechaEntrada = DateTime.Now,
                                Usuario = Resources.Resources.UsuarioSistema,
                                Comentario = metaOrdenMercadoLibre.MensajeError
                            };
                        }
                        InsertarMetaOrden(dalServices, metaOrdenMercadoLibre, bitacora);

                    }
                }
                else
                {
                    // Si la orden se canceló y la MetaOrden aún no fue emitida, se resuelve.
                    if (metaOrden != null && IsFullyCancelled(order) &&
                        (metaOrden.Estado == EstadoMetaOrdenMercadoLibre.SinValidar || metaOrden.Estado == EstadoMetaOrdenMercadoLibre.ValidadaParaEmitir ||
                         metaOrden.Estado == EstadoMetaOrdenMercadoLibre.Enviada || metaOrden.Estado == EstadoMetaOrdenMercadoLibre.Error))
                    {
                        metaOrden.Estado = EstadoMetaOrdenMercadoLibre.Cancelada;
                        var metaBitacoraCancel = new BitacoraMetaOrdenMercadoLibre()
                        {
                            IdMetaOrden = metaOrden.Id,
                            FechaEntrada = DateTime.Now,
                            Usuario = Resources.Resources.UsuarioSistema,
                            Comentario = "El comprobante fiscal que había sido planificado se resolvió automáticamente porque la orden se canceló en MercadoLibre"
                        };

                        ActualizarMetaOrdenMercadoLibre(dalServices, metaOrden, metaBitacoraCancel);
                    }
                    else if (metaOrden != null && metaOrden.Estado == EstadoMetaOrdenMercadoLibre.Emitida)
                    {
                        if (metaOrden.IdCfeEmitido.HasValue)
                        {
                            var metaOrdenNCEmitida =
                                ConsultarCabezaMetaOrdenMercadoLibre(dalServices, "NotaCr" + order.Id, true);

                            if (metaOrdenNCEmitida == null)
                            {
                                // Passing the issued CFE id selects the credit-note builders,
                                // which read that CFE's series and number for the detail text and
                                // the reference.
                                metaOrdenNCEmitida = ActualizarMetaOrden(order, new MetaOrdenMercadoLibre(), meliApi, empresa, metaOrden.IdCfeEmitido.Value);

                                BitacoraMetaOrdenMercadoLibre bitacora = null;
                                if (metaOrdenNCEmitida.Estado == EstadoMetaOrdenMercadoLibre.Error)
                                {
                                    bitacora = new BitacoraMetaOrdenMercadoLibre()
                                    {
                                        FechaEntrada = DateTime.Now,
                                        Usuario = Resources.Resources.UsuarioSistema,
                                        Comentario = metaOrdenNCEmitida.MensajeError
                                    };
                                }

                                InsertarMetaOrden(dalServices, metaOrdenNCEmitida, bitacora);
                            }
                            else
                            {
                                // An existing credit note is rebuilt only when the order changed
                                // and the note is still SinValidar or Error, so a validated or
                                // issued note is not rewritten here.
                                if (OrderHasChanged(metaOrdenNCEmitida, order))
                                {
                                    if (metaOrdenNCEmitida.Estado == EstadoMetaOrdenMercadoLibre.SinValidar || metaOrdenNCEmitida.Estado == EstadoMetaOrdenMercadoLibre.Error)
                                    {
                                        metaOrdenNCEmitida = ActualizarMetaOrden(order, metaOrdenNCEmitida, meliApi, empresa, metaOrden.IdCfeEmitido.Value);

                                        BitacoraMetaOrdenMercadoLibre bitacora = null;
                                        if (metaOrdenNCEmitida.Estado == EstadoMetaOrdenMercadoLibre.Error)
                                        {
                                            bitacora = new BitacoraMetaOrdenMercadoLibre()
                                            {
                                                IdMetaOrden = metaOrdenNCEmitida.Id,
                                                FechaEntrada = DateTime.Now,
                                                Usuario = Resources.Resources.UsuarioSistema,
                                                Comentario = metaOrdenNCEmitida.MensajeError
                                            };
                                        }
                                        else
                                        {
                                            bitacora = new BitacoraMetaOrdenMercadoLibre()
                                            {
                                                IdMetaOrden = metaOrdenNCEmitida.Id,
                                                FechaEntrada = DateTime.Now,
                                                Usuario = Resources.Resources.UsuarioSistema,
                                                Comentario = "El estado de la orden cambió en MercadoLibre. Se actualiza según estado de la orden"
                                            };
                                        }
                                        ActualizarMetaOrdenMercadoLibre(dalServices, metaOrdenNCEmitida, bitacora);
                                    }

                                }
                            }






                        }
                    }




                }
            }
            else
            {
                var metaOrden = ConsultarCabezaMetaOrdenMercadoLibre(dalServices, order.Id, false);

                if (metaOrden == null)
                {
                    // No existe, hay que agregarlo
                    metaOrden =
                        ActualizarMetaOrden(order, new MetaOrdenMercadoLibre(), meliApi, empresa);
                    // With no error, the insert falls back to the default initial-insert log
                    // comment.
                    BitacoraMetaOrdenMercadoLibre bitacora = null;
                    if (metaOrden.Estado == EstadoMetaOrdenMercadoLibre.Error)
                    {
                        bitacora = new BitacoraMetaOrdenMercadoLibre()
                        {
                            FechaEntrada = DateTime.Now,
                            Usuario = Resources.Resources.UsuarioSistema,
                            Comentario = metaOrden.MensajeError
                        };
                    }
                    InsertarMetaOrden(dalServices, metaOrden, bitacora);


                }
                else
                {
                    // Changed orders are rebuilt only while the record is SinValidar or Error, so
                    // later changes do not touch a validated, sent or issued record. A rebuild
                    // sets the state back to SinValidar, so the record has to be validated again
                    // before it is issued.
                    if (OrderHasChanged(metaOrden, order))
                    {
                        if (metaOrden.Estado == EstadoMetaOrdenMercadoLibre.SinValidar || metaOrden.Estado == EstadoMetaOrdenMercadoLibre.Error)
                        {

                            metaOrden=
                                ActualizarMetaOrden(order, metaOrden, meliApi, empresa);
                            BitacoraMetaOrdenMercadoLibre bitacora = null;
                            if (metaOrden.Estado == EstadoMetaOrdenMercadoLibre.Error)
                            {
                                bitacora = new BitacoraMetaOrdenMercadoLibre()
                                {
                                    IdMetaOrden = metaOrden.Id,
                                    FechaEntrada = DateTime.Now,
                                    Usuario = Resources.Resources.UsuarioSistema,
                                    Comentario = metaOrden.MensajeError
                                };
                            }
                            else
                            {
                                bitacora = new BitacoraMetaOrdenMercadoLibre()
                                {
                                    IdMetaOrden = metaOrden.Id,
                                    FechaEntrada = DateTime.Now,
                                    Usuario = Resources.Resources.UsuarioSistema,
                                    Comentario = "El estado de la orden cambió en MercadoLibre. Se actualiza según estado de la orden"
                                };
                            }
                            ActualizarMetaOrdenMercadoLibre(dalServices, metaOrden, bitacora);
                        }



                    }

                }

            }


        }
        /// <summary>
        /// Makes the same decisions as ActualizarMetaOrden, but keyed by the pack number passed in
        /// rather than the order id. It passes the pack's order list so the builders add lines from
        /// every order in the pack. Credit notes are numbered NotaCr plus the pack number.
        /// </summary>
        private void ActualizarMetaOrdenPackOrder(Order order,
            Dal.IDalServices dalServices,
            MeliApiService meliApi,
            Empresa empresa,
            List<PackOrderItem> packOrderItems,
            string numeroOrden)
        {
            TrxService.Logger.Info(String.Format("{0} Consultando metaorden con número compuesto de la empresa {1}", TrxService.Name, empresa.RazonSocial));

            if (IsNotaCredito(order))
            {
                var metaOrden = ConsultarCabezaMetaOrdenMercadoLibre(dalServices, numeroOrden, true);

                if (metaOrden == null)
                {
                    // Si la orden en MercadoLibre es parcialmente reembolsada
                    if (IsPartialRefund(order))
                    {

                        var metaOrdenMercadoLibre = ActualizarMetaOrden(order, new MetaOrdenMercadoLibre(), meliApi, empresa, packOrderItems, numeroOrden);

                        BitacoraMetaOrdenMercadoLibre bitacora = null;
                        if (metaOrdenMercadoLibre.Estado == EstadoMetaOrdenMercadoLibre.Error)
                        {
                            bitacora = new BitacoraMetaOrdenMercadoLibre()
                            {
                                FechaEntrada = DateTime.Now,
                                Usuario = Resources.Resources.UsuarioSistema,
                                Comentario = metaOrdenMercadoLibre.MensajeError
                            };
                        }
                        InsertarMetaOrden(dalServices, metaOrdenMercadoLibre, bitacora);

                    }
                }
                else
                {
                    // Si la orden se canceló y la MetaOrden aún no fue emitida, se resuelve.
                    if (metaOrden != null && IsFullyCancelled(order) &&
                        (metaOrden.Estado == EstadoMetaOrdenMercadoLibre.SinValidar || metaOrden.Estado == EstadoMetaOrdenMercadoLibre.ValidadaParaEmitir ||
                         metaOrden.Estado == EstadoMetaOrdenMercadoLibre.Enviada || metaOrden.Estado == EstadoMetaOrdenMercadoLibre.Error))
                    {
                        metaOrden.Estado = EstadoMetaOrdenMercadoLibre.Cancelada;
                        var metaBitacoraCancel = new BitacoraMetaOrdenMercadoLibre()
                        {
                            IdMetaOrden = metaOrden.Id,
                            FechaEntrada = DateTime.Now,
                            Usuario = Resources.Resources.UsuarioSistema,
                            Comentario = "El comprobante fiscal que había sido planificado se resolvió automáticamente porque la orden se canceló en MercadoLibre"
                        };

                        ActualizarMetaOrdenMercadoLibre(dalServices, metaOrden, metaBitacoraCancel);
                    }
                    else if (metaOrden != null && metaOrden.Estado == EstadoMetaOrdenMercadoLibre.Emitida)
                    {
                        if (metaOrden.IdCfeEmitido.HasValue)
                        {
                            var metaOrdenNCEmitida =
                                ConsultarCabezaMetaOrdenMercadoLibre(dalServices, "NotaCr" + numeroOrden, true);

                            if (metaOrdenNCEmitida == null)
                            {
                                metaOrdenNCEmitida = ActualizarMetaOrden(order, new MetaOrdenMercadoLibre(), meliApi, empresa, metaOrden.IdCfeEmitido.Value, packOrderItems, numeroOrden);

                                BitacoraMetaOrdenMercadoLibre bitacora = null;
                                if (metaOrdenNCEmitida.Estado == EstadoMetaOrdenMercadoLibre.Error)
                                {
                                    bitacora = new BitacoraMetaOrdenMercadoLibre()
                                    {
                                        FechaEntrada = DateTime.Now,
                                        Usuario = Resources.Resources.UsuarioSistema,
                                        Comentario = metaOrdenNCEmitida.MensajeError
                                    };
                                }

                                InsertarMetaOrden(dalServices, metaOrdenNCEmitida, bitacora);
                            }
                            else
                            {
                                if (OrderHasChanged(metaOrdenNCEmitida, order))
                                {
                                    if (metaOrdenNCEmitida.Estado == EstadoMetaOrdenMercadoLibre.SinValidar || metaOrdenNCEmitida.Estado == EstadoMetaOrdenMercadoLibre.Error)
                                    {
                                        metaOrdenNCEmitida = ActualizarMetaOrden(order, metaOrdenNCEmitida, meliApi,
                                            empresa, metaOrden.IdCfeEmitido.Value, packOrderItems, numeroOrden);

                                        BitacoraMetaOrdenMercadoLibre bitacora = null;
                                        if (metaOrdenNCEmitida.Estado == EstadoMetaOrdenMercadoLibre.Error)
                                        {
                                            bitacora = new BitacoraMetaOrdenMercadoLibre()
                                            {
                                                IdMetaOrden = metaOrdenNCEmitida.Id,
                                                FechaEntrada = DateTime.Now,
                                                Usuario = Resources.Resources.UsuarioSistema,
                                                Comentario = metaOrdenNCEmitida.MensajeError
                                            };
                                        }
                                        else
                                        {
                                            bitacora = new BitacoraMetaOrdenMercadoLibre()
                                            {
                                                IdMetaOrden = metaOrdenNCEmitida.Id,
                                                FechaEntrada = DateTime.Now,
                                                Usuario = Resources.Resources.UsuarioSistema,
                                                Comentario = "El estado de la orden cambió en MercadoLibre. Se actualiza según estado de la orden"
                                            };
                                        }
                                        ActualizarMetaOrdenMercadoLibre(
                                            dalServices, metaOrdenNCEmitida, bitacora);
                                    }

                                }
                            }



                        }
                    }




                }
            }
            else
            {
                var metaOrden = ConsultarCabezaMetaOrdenMercadoLibre(dalServices, numeroOrden, false);

                if (metaOrden == null)
                {
                    // No existe, hay que agregarlo
                    metaOrden =
                        ActualizarMetaOrden(order, new MetaOrdenMercadoLibre(), meliApi, empresa, packOrderItems, numeroOrden);

                    BitacoraMetaOrdenMercadoLibre bitacora = null;
                    if (metaOrden.Estado == EstadoMetaOrdenMercadoLibre.Error)
                    {
                        bitacora = new BitacoraMetaOrdenMercadoLibre()
                        {
                            FechaEntrada = DateTime.Now,
                            Usuario = Resources.Resources.UsuarioSistema,
                            Comentario = metaOrden.MensajeError
                        };
                    }
                    InsertarMetaOrden(dalServices, metaOrden, bitacora);


                }
                else
                {
                    if (OrderHasChanged(metaOrden, order))
                    {
                        if (metaOrden.Estado == EstadoMetaOrdenMercadoLibre.SinValidar || metaOrden.Estado == EstadoMetaOrdenMercadoLibre.Error)
                        {

                            metaOrden =
                                ActualizarMetaOrden(order, metaOrden, meliApi,
                                    empresa, packOrderItems, numeroOrden);

                            BitacoraMetaOrdenMercadoLibre bitacora = null;
                            if (metaOrden.Estado == EstadoMetaOrdenMercadoLibre.Error)
                            {
                                bitacora = new BitacoraMetaOrdenMercadoLibre()
                                {
                                    IdMetaOrden = metaOrden.Id,
                                    FechaEntrada = DateTime.Now,
                                    Usuario = Resources.Resources.UsuarioSistema,
                                    Comentario = metaOrden.MensajeError
                                };
                            }
                            else
                            {
                                bitacora = new BitacoraMetaOrdenMercadoLibre()
                                {
                                    IdMetaOrden = metaOrden.Id,
                                    FechaEntrada = DateTime.Now,
                                    Usuario = Resources.Resources.UsuarioSistema,
                                    Comentario = "El estado de la orden cambió en MercadoLibre. Se actualiza según estado de la orden"
                                };
                            }
                            ActualizarMetaOrdenMercadoLibre(
                                dalServices, metaOrden, bitacora);
                        }



                    }

                }

            }
        }
        /// <summary>
        /// Builds a credit-note record for an order whose original CFE (idCfeEmitido) was issued.
        /// The full order detail is fetched only to reach the buyer's billing info id; items, dates
        /// and currency still come from the order passed in. The record is numbered NotaCr plus the
        /// pack number or order id, set to SinValidar, and typed as a credit e-Factura or e-Ticket
        /// by the billing doc type.
        /// </summary>
        private MetaOrdenMercadoLibre ActualizarMetaOrden(Order order,
            MetaOrdenMercadoLibre metaOrdenMercadoLibre,
            MeliApiService meliApi,
            Empresa empresa, long idCfeEmitido, List<PackOrderItem> packOrderItems = null, string numeroOrden = null)
        {
            Cylarix.LibUcfe.Xml.CFE cfe = null;

            decimal montoAPagar = default(decimal);
            Order ordenCompleta =
                MercadoLibreApi.ConsultarOrderDetail(meliApi, order.Id, TrxService.Logger).Result;
            BillingInfo billingInfo = MercadoLibreApi.ConsultaBillingInfo(meliApi,
                ordenCompleta.Buyer.BuyerBillingInfo.Id, TrxService.Logger).Result;

            Shipment shipment = null;

            if (HasShipment(order))
            {
                System.Threading.Tasks.Task<Shipment> shipmenttask = Task.Run(() => MercadoLibreApi.ConsultarCostoEnvio(meliApi, order.Shipping.Id, TrxService.Logger));
                shipment = shipmenttask.Result;
                if (!SellerShouldBillShipment(shipment))
                {
                    shipment = null;
                }
            }

            // montoAPagar is still 0 here. The builders only pass it along, and the record's Monto
            // comes from the header total computed from the detail lines.
            cfe = IsFactura(billingInfo)
                ? CrearCfeFactura(order, montoAPagar, empresa, order.DateCreated.Value, billingInfo, shipment, meliApi, idCfeEmitido, packOrderItems)
                : CrearCfeTicket(order, montoAPagar, empresa, order.DateCreated.Value, billingInfo, shipment, meliApi, idCfeEmitido, packOrderItems);

            metaOrdenMercadoLibre.IdEmpresa = empresa.Id;
            // The NotaCr prefix keeps the note apart from the original record, whose number is the
            // bare pack or order id.
            metaOrdenMercadoLibre.NumeroOrden = "NotaCr" + (!String.IsNullOrEmpty(numeroOrden) ? numeroOrden : order.Id);
            metaOrdenMercadoLibre.Estado = EstadoMetaOrdenMercadoLibre.SinValidar;
            metaOrdenMercadoLibre.FechaComprobante = order.DateCreated.Value;
            metaOrdenMercadoLibre.Moneda = order.CurrencyId;

            // Monto is the built document's header MntTotal, so it includes VAT and excludes net
            // (n6/n7) amounts.
            metaOrdenMercadoLibre.Monto = IsFactura(billingInfo) ? GetMontoTotalAPagarFactura(cfe) : GetMontoTotalAPagarTicket(cfe);
            metaOrdenMercadoLibre.TipoCfe = IsFactura(billingInfo) ? CfeTypes.NotaCreditoEFactura : CfeTypes.NotaCreditoETicket;

            metaOrdenMercadoLibre.Xml = cfe.ToXml();

            // FechaUltimaConsulta becomes the order's last update date (or its creation date), the
            // value OrderHasChanged compares against on the next fetch.
            metaOrdenMercadoLibre.FechaUltimaConsulta =
                order.DateLastUpdated.HasValue ? order.DateLastUpdated.Value : order.DateCreated.Value;

            return metaOrdenMercadoLibre;
        }

        /// <summary>
        /// Completes a stored CFE just before issue. The XML is parsed back, and the issuer block
        /// is reloaded with the branch of the record's cash register: address, phones, email, city,
        /// department and DGI branch code. The result is saved back to the record. When the
        /// UsarCamposFormato25 parameter is off, the amount and currency fields of the first
        /// credit-note reference are marked not valid. Malformed XML throws, and the caller moves
        /// the record to Error.
        /// </summary>
        private void ConfigurarDatosCfeAEmitir(MetaOrdenMercadoLibre metaOrdenMercadoLibre, Empresa empresa,
            Sucursal sucursal, Dal.IDalServices dalServices)
        {
            Cylarix.LibUcfe.Xml.CFE cfe = ConvertirCadenaXmlACfeMLibre(metaOrdenMercadoLibre.Xml);

            // The type stored on the record decides which element the XML holds. EFactura and its
            // credit note use EFact; every other type uses ETck.
            if (metaOrdenMercadoLibre.TipoCfe == CfeTypes.EFactura || metaOrdenMercadoLibre.TipoCfe == CfeTypes.NotaCreditoEFactura)
            {
                CargarEmisorConDatosDeBaseDatos(cfe.EFact.Encabezado.Emisor, empresa, sucursal);
            }
            else
            {
                CargarEmisorConDatosDeBaseDatos(cfe.ETck.Encabezado.Emisor, empresa, sucursal);
            }

            if (!ParametrosManager.GetInstance().UsarCamposFormato25())
            {
                if (metaOrdenMercadoLibre.TipoCfe == CfeTypes.NotaCreditoEFactura)
                {
                    // Only the first reference line is changed, and only when a reference list
                    // with entries exists.
                    if (cfe.EFact.Referencia != null && cfe.EFact.Referencia.ReferenciaA != null && cfe.EFact.Referencia.ReferenciaA.Count > 0)
                    {
                        cfe.EFact.Referencia.ReferenciaA[0].IsValidMntCFEref = false;
                        cfe.EFact.Referencia.ReferenciaA[0].IsValidTpoMonedaRef = false;
                    }
                }
                else if (metaOrdenMercadoLibre.TipoCfe == CfeTypes.NotaCreditoETicket)
                {
                    if (cfe.ETck.Referencia != null && cfe.ETck.Referencia.ReferenciaA != null && cfe.ETck.Referencia.ReferenciaA.Count > 0)
                    {
                        cfe.ETck.Referencia.ReferenciaA[0].IsValidMntCFEref = false;
                        cfe.ETck.Referencia.ReferenciaA[0].IsValidTpoMonedaRef = false;
                    }
                }
            }

            // Serialized again so the sender uses the updated XML, then saved without a log entry.
            metaOrdenMercadoLibre.Xml = cfe.ToXml();

            ActualizarMetaOrdenMercadoLibre(dalServices, metaOrdenMercadoLibre);
        }
        /// <summary>
        /// Builds an original e-Factura or e-Ticket record from the order. It is used both for new
        /// records and to rebuild existing SinValidar or Error ones; a rebuild overwrites the same
        /// object field by field, keeping its Id for the later update. The shipment is kept only
        /// for seller-billed (me2) shipping, so only then can a delivery line appear.
        /// </summary>
        private MetaOrdenMercadoLibre ActualizarMetaOrden(Order order,
            MetaOrdenMercadoLibre metaOrdenMercadoLibre,
            MeliApiService meliApi,
            Empresa empresa, List<PackOrderItem> packOrderItems = null, string numeroOrden = null)
        {
            Cylarix.LibUcfe.Xml.CFE cfe = null;

            decimal montoAPagar = default(decimal);
            Order ordenCompleta =
                MercadoLibreApi.ConsultarOrderDetail(meliApi, order.Id, TrxService.Logger).Result;
            BillingInfo billingInfo = MercadoLibreApi.ConsultaBillingInfo(meliApi,
                ordenCompleta.Buyer.BuyerBillingInfo.Id, TrxService.Logger).Result;

            Shipment shipment = null;

            if (HasShipment(order))
            {
                System.Threading.Tasks.Task<Shipment> shipmenttask = Task.Run(() => MercadoLibreApi.ConsultarCostoEnvio(meliApi, order.Shipping.Id, TrxService.Logger));
                shipment = shipmenttask.Result;
                if (!SellerShouldBillShipment(shipment))
                {
                    shipment = null;
                }
            }

            cfe = IsFactura(billingInfo)
                ? CrearCfeFactura(order, montoAPagar, empresa, order.DateCreated.Value, billingInfo, shipment, meliApi, packOrderItems)
                : CrearCfeTicket(order, montoAPagar, empresa, order.DateCreated.Value, billingInfo, shipment, meliApi, packOrderItems);

            metaOrdenMercadoLibre.IdEmpresa = empresa.Id;
            metaOrdenMercadoLibre.NumeroOrden = !String.IsNullOrEmpty(numeroOrden) ? numeroOrden : order.Id;
            metaOrdenMercadoLibre.Estado = EstadoMetaOrdenMercadoLibre.SinValidar;
            metaOrdenMercadoLibre.FechaComprobante = order.DateCreated.Value;
            metaOrdenMercadoLibre.Moneda = order.CurrencyId;

            metaOrdenMercadoLibre.Monto = IsFactura(billingInfo) ? GetMontoTotalAPagarFactura(cfe) : GetMontoTotalAPagarTicket(cfe);
            // TipoCfe follows the billing doc type, and ConfigurarDatosCfeAEmitir later uses it to
            // choose EFact or ETck when reading the XML back.
            metaOrdenMercadoLibre.TipoCfe = IsFactura(billingInfo) ? CfeTypes.EFactura : CfeTypes.ETicket;

            metaOrdenMercadoLibre.Xml = cfe.ToXml();
            metaOrdenMercadoLibre.FechaUltimaConsulta =
                order.DateLastUpdated.HasValue ? order.DateLastUpdated.Value : order.DateCreated.Value;


            return metaOrdenMercadoLibre;
        }

        /// <summary>
        /// Builds an e-Factura. The header gets type n111, the issue date, payment form n1 and
        /// MntBruto n1. Lines are added per item of every order in the pack (or of the single
        /// order), plus an optional delivery line. Totals come from the accumulated amounts, and
        /// the receiver requires RUT, name, city and address. Totals must be computed after all
        /// lines, because they read the shared TaxTotals.
        /// </summary>
        private Cylarix.LibUcfe.Xml.CFE CrearCfeFactura(Order order, decimal montoAPagar,
            Empresa empresa, DateTime fecha, BillingInfo billingInfo, Shipment shipment,
            MeliApiService meliApi,
            List<PackOrderItem> packOrderItems = null)
        {
            var cfe = new Cylarix.LibUcfe.Xml.CFE()
            {
                EFact = new Cylarix.LibUcfe.Xml.EFact()
            };



            #region Encabezado

            var idDoc = cfe.EFact.Encabezado.IdDoc;

            idDoc.TipoCFE = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Fact_TipoCFE.n111;
            idDoc.FchEmis.SetDate(fecha);

            idDoc.FmaPago = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Fact_FmaPago.n1;
            idDoc.MntBruto = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Fact_MntBruto.n1;

            // EsLiteralENuevo companies switch MntBruto to n3, matching the n13 indicator their
            // lines get.
            if (empresa.EsLiteralENuevo == EsLiteralE.Si)
            {
                idDoc.MntBruto = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Fact_MntBruto.n3;
            }

            #region Emisor Info

            // No branch is passed here, so branch-dependent issuer fields stay empty or 0 until
            // ConfigurarDatosCfeAEmitir reloads them at issue time.
            CargarEmisorConDatosDeBaseDatos(cfe.EFact.Encabezado.Emisor, empresa);

            #endregion

            #endregion

            #region Detalle

            var cantLinDet = new TaxTotals();

            if (packOrderItems != null && packOrderItems.Count > 0)
            {

                foreach (var packOrderItem in packOrderItems)
                {
                    // Each pack member's full detail is fetched so its own items and discounts are
                    // used. The order passed in only supplies the currency for the totals.
                    Order orderItem = MercadoLibreApi.ConsultarOrderDetail(meliApi, packOrderItem.OrderId, TrxService.Logger).Result;

                    AgregarItemsFacturaOrigOTicket(orderItem,
                        fecha,
                        empresa,
                        meliApi, cantLinDet,
                        cfe.EFact.Detalle.Item);
                }
            }
            else
            {
                AgregarItemsFacturaOrigOTicket(order,
                    fecha,
                    empresa,
                    meliApi, cantLinDet,
                    cfe.EFact.Detalle.Item);
            }


            // Tarifa de delivery        
            AgregarDelivery(empresa, cfe.EFact.Detalle.Item,
                cantLinDet,
                shipment);



            #endregion

            #region Totales

            // Después que se crearon los items de detalle, creamos la sección de totales
            CalcularTotalesFacturaOTicketOrigen(cfe,
                order,
                montoAPagar,
                fecha,
                cantLinDet);

            #endregion

            #region Receptor

            // The factura receiver throws ApplicationException when required billing data is
            // missing, and the caller stores that message as the error.
            cfe.EFact.Encabezado.Receptor = ObtenerReceptor(billingInfo);

            #endregion

            return cfe;
        }

        /// <summary>
        /// Same steps as the e-Factura builder, with type n101 and a ticket receiver whose fields
        /// are optional apart from the document number, which is copied even when empty.
        /// </summary>
        private Cylarix.LibUcfe.Xml.CFE CrearCfeTicket(Order order, decimal montoAPagar,
            Empresa empresa, DateTime fecha, BillingInfo billingInfo, Shipment shipment, MeliApiService meliApi,
            List<PackOrderItem> packOrderItems = null)
        {
            var cfe = new Cylarix.LibUcfe.Xml.CFE()
            {
                ETck = new Cylarix.LibUcfe.Xml.ETck()
            };


            #region Encabezado

            var idDoc = cfe.ETck.Encabezado.IdDoc;


            idDoc.TipoCFE = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Tck_TipoCFE.n101;
            idDoc.FchEmis.SetDate(fecha);

            idDoc.FmaPago = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Tck_FmaPago.n1;
            idDoc.MntBruto = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Tck_MntBruto.n1;

            if (empresa.EsLiteralENuevo == EsLiteralE.Si)
            {
                idDoc.MntBruto = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Tck_MntBruto.n3;
            }

            #region Emisor Info

            CargarEmisorConDatosDeBaseDatos(cfe.ETck.Encabezado.Emisor, empresa);

            #endregion

            #endregion



            #region Detalle

            var cantLinDet = new TaxTotals();

            if (packOrderItems != null && packOrderItems.Count > 0)
            {

                foreach (var packOrderItem in packOrderItems)
                {
                    Order orderItem = MercadoLibreApi.ConsultarOrderDetail(meliApi, packOrderItem.OrderId, TrxService.Logger).Result;

                    AgregarItemsFacturaOrigOTicket(orderItem,
                        fecha,
                        empresa,
                        meliApi, cantLinDet,
                        cfe.ETck.Detalle.Item);
                }
            }
            else
            {
                AgregarItemsFacturaOrigOTicket(order,
                    fecha,
                    empresa,
                    meliApi, cantLinDet,
                    cfe.ETck.Detalle.Item);
            }


            // Tarifa de delivery        
            AgregarDelivery(empresa, cfe.ETck.Detalle.Item,
                cantLinDet,
                shipment);



            #endregion

            #region Totales

            // Después que se crearon los items de detalle, creamos la sección de totales
            CalcularTotalesFacturaOTicketOrigen(cfe,
                order,
                montoAPagar,
                fecha,
                cantLinDet);

            #endregion

            #region Receptor

            cfe.ETck.Encabezado.Receptor = ObtenerReceptor(billingInfo, shipment);

            #endregion

            return cfe;
        }

        /// <summary>
        /// Builds the credit note for an issued e-Factura with header type n112, first loading the
        /// issued CFE's series and number. A fully cancelled order gets all item and delivery lines
        /// again; a partial refund gets one line per refunded payment. The reference to the
        /// original is built last, because it copies this note's MntPagar, which exists only after
        /// the totals are computed.
        /// </summary>
        private Cylarix.LibUcfe.Xml.CFE CrearCfeFactura(Order order, decimal montoAPagar,
            Empresa empresa, DateTime fecha, BillingInfo billingInfo, Shipment shipment,
            MeliApiService meliApi, long idCfeEmitido,
            List<PackOrderItem> packOrderItems = null)
        {
            // Only Serie and Numero are read from the issued CFE; they go into the refund line
            // text and the reference.
            global::BelreVex.Cfe.Common.Entities.CfeEmitido cfeEmitido =
                global::BelreVex.Cfe.Common.Entities.CfeEmitido.Get(idCfeEmitido, false, false, false, false);
            string serie = cfeEmitido.Serie;
            int numeroSeq = cfeEmitido.Numero;

            var cfe = new Cylarix.LibUcfe.Xml.CFE()
            {
                EFact = new Cylarix.LibUcfe.Xml.EFact()
            };



            #region Encabezado

            var idDoc = cfe.EFact.Encabezado.IdDoc;

            idDoc.TipoCFE = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Fact_TipoCFE.n112;
            idDoc.FchEmis.SetDate(fecha);

            idDoc.FmaPago = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Fact_FmaPago.n1;
            idDoc.MntBruto = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Fact_MntBruto.n1;

            if (empresa.EsLiteralENuevo == EsLiteralE.Si)
            {
                idDoc.MntBruto = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Fact_MntBruto.n3;
            }

            #region Emisor Info

            CargarEmisorConDatosDeBaseDatos(cfe.EFact.Encabezado.Emisor, empresa);

            #endregion

            #endregion

            #region Detalle

            var cantLinDet = new TaxTotals();

            // Si la orden se canceló por completo se acreditan todos los ítems,
            // si no, un ítem por cada pago reembolsado.
            if (IsFullyCancelled(order))
            {
                // A full cancellation credits everything again: every pack order's items plus the
                // delivery line, so the note mirrors the original document.
                if (packOrderItems != null && packOrderItems.Count > 0)
                {
                    foreach (var packOrderItem in packOrderItems)
                    {
                        Order orderItem = MercadoLibreApi.ConsultarOrderDetail(meliApi, packOrderItem.OrderId, TrxService.Logger).Result;

                        AgregarItemsFacturaOrigOTicket(orderItem,
                            fecha,
                            empresa,
                            meliApi, cantLinDet,
                            cfe.EFact.Detalle.Item);
                    }
                }
                else
                {
                    AgregarItemsFacturaOrigOTicket(order,
                        fecha,
                        empresa,
                        meliApi, cantLinDet,
                        cfe.EFact.Detalle.Item);
                }

                // Tarifa de delivery
                AgregarDelivery(empresa, cfe.EFact.Detalle.Item,
                    cantLinDet,
                    shipment);
            }
            else
            {

                // Any other credit status reaching here, a partial refund, credits only the
                // refunded payments, one line each.
                AgregarItemGenericaNotaCredito(order,
                    empresa,
                    cantLinDet,
                    cfe.EFact.Detalle.Item,
                    serie,
                    numeroSeq,
                    billingInfo);

            }

            #endregion

            #region Totales

            // Después que se crearon los items de detalle, creamos la sección de totales
            CalcularTotalesFacturaOTicketOrigen(cfe,
                order,
                montoAPagar,
                fecha,
                cantLinDet);

            #endregion

            #region Receptor

            cfe.EFact.Encabezado.Receptor =
                ObtenerReceptor(billingInfo);

            #endregion

            // Complementar CFE nota de credito con referencia a CFE original
            cfe.EFact.Referencia = ObtenerReferencia(billingInfo, serie, numeroSeq,
                cfe.EFact.Encabezado.Totales.MntPagar);

            return cfe;
        }

        /// <summary>
        /// Same as the credit e-Factura builder, with type n102 and the ticket receiver; its
        /// reference points to type n101.
        /// </summary>
        private Cylarix.LibUcfe.Xml.CFE CrearCfeTicket(Order order, decimal montoAPagar,
            Empresa empresa, DateTime fecha, BillingInfo billingInfo, Shipment shipment,
            MeliApiService meliApi, long idCfeEmitido,
            List<PackOrderItem> packOrderItems = null)
        {
            global::BelreVex.Cfe.Common.Entities.CfeEmitido cfeEmitido =
                global::BelreVex.Cfe.Common.Entities.CfeEmitido.Get(idCfeEmitido, false, false, false, false);
            string serie = cfeEmitido.Serie;
            int numeroSeq = cfeEmitido.Numero;

            var cfe = new Cylarix.LibUcfe.Xml.CFE()
            {
                ETck = new Cylarix.LibUcfe.Xml.ETck()
            };


            #region Encabezado

            var idDoc = cfe.ETck.Encabezado.IdDoc;


            idDoc.TipoCFE = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Tck_TipoCFE.n102;
            idDoc.FchEmis.SetDate(fecha);

            idDoc.FmaPago = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Tck_FmaPago.n1;
            idDoc.MntBruto = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Tck_MntBruto.n1;

            if (empresa.EsLiteralENuevo == EsLiteralE.Si)
            {
                idDoc.MntBruto = Cylarix.LibUcfe.Xml.Enumerations.IdDoc_Tck_MntBruto.n3;
            }

            #region Emisor Info

            CargarEmisorConDatosDeBaseDatos(cfe.ETck.Encabezado.Emisor, empresa);

            #endregion

            #endregion



            #region Detalle

            var cantLinDet = new TaxTotals();

            // Si la orden se canceló por completo se acreditan todos los ítems,
            // si no, un ítem por cada pago reembolsado.
            if (IsFullyCancelled(order))
            {
                if (packOrderItems != null && packOrderItems.Count > 0)
                {
                    foreach (var packOrderItem in packOrderItems)
                    {
                        Order orderItem = MercadoLibreApi.ConsultarOrderDetail(meliApi, packOrderItem.OrderId, TrxService.Logger).Result;

                        AgregarItemsFacturaOrigOTicket(orderItem,
                            fecha,
                            empresa,
                            meliApi, cantLinDet,
                            cfe.ETck.Detalle.Item);
                    }
                }
                else
                {
                    AgregarItemsFacturaOrigOTicket(order,
                        fecha,
                        empresa,
                        meliApi, cantLinDet,
                        cfe.ETck.Detalle.Item);
                }

                // Tarifa de delivery
                AgregarDelivery(empresa, cfe.ETck.Detalle.Item,
                    cantLinDet,
                    shipment);
            }
            else
            {

                AgregarItemGenericaNotaCredito(order,
                    empresa,
                    cantLinDet,
                    cfe.ETck.Detalle.Item,
                    serie,
                    numeroSeq,
                    billingInfo);

            }



            #endregion

            #region Totales

            // Después que se crearon los items de detalle, creamos la sección de totales
            CalcularTotalesFacturaOTicketOrigen(cfe,
                order,
                montoAPagar,
                fecha,
                cantLinDet);

            #endregion

            #region Receptor

            cfe.ETck.Encabezado.Receptor = ObtenerReceptor(billingInfo, shipment);

            #endregion

            // Complementar CFE nota de credito con referencia a CFE original
            cfe.ETck.Referencia = ObtenerReferencia(billingInfo, serie, numeroSeq,
                cfe.ETck.Encabezado.Totales.MntPagar);
            return cfe;
        }

        /// <summary>
        /// Adds a "Servicio de envío" line only when the shipment kept by the caller has a
        /// lead-time cost above 0. The cost comes from LeadTime.Cost, not Shipment.Cost. The line
        /// is billed at quantity 1 with the same IndFact rule as the items, so it lands in the same
        /// total bucket as they do.
        /// </summary>
        private void AgregarDelivery(Empresa empresa, Cylarix.LibUcfe.XmlObjectCollection<Cylarix.LibUcfe.Xml.Item_Det_Fact> items,
            TaxTotals cantLinDet,
            Shipment shipment)
        {

            if (shipment?.LeadTime != null && shipment.LeadTime.Cost > 0)
            {
                var item = new Cylarix.LibUcfe.Xml.Item_Det_Fact();

                item.NomItem = "Servicio de envío";
                item.UniMed = "u"; //unidad
                item.IndFact = Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n3;

                if (empresa.EsLiteralENuevo == EsLiteralE.Si)
                {
                    item.IndFact = Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n13;
                }

                item.PrecioUnitario = shipment.LeadTime.Cost;
                item.Cantidad = 1;
                // Amount = cost × 1, minus a discount and plus a surcharge only when their valid
                // flags are set, rounded to 2 decimals: 149.999 gives 150.00.
                item.MontoItem =
                    decimal.Round(item.PrecioUnitario * item.Cantidad
                                  - (item.IsValidDescuentoMonto == true ? item.DescuentoMonto : 0)
                                  + (item.IsValidRecargoMnt == true ? item.RecargoMnt : 0), 2); // Monto

                ValidarTipoDeItemYAmpliarEnTotales(item, cantLinDet);
                // LineCount was just incremented in ValidarTipoDeItemYAmpliarEnTotales, so this
                // line takes the next number after the items: 4 after three item lines.
                item.NroLinDet = cantLinDet.LineCount; // Numero Secuencial
                items.Add(item);
            }

        }
        /// <summary>
        /// Builds the ticket receiver. A DocType of RUC maps to n2 and anything else to n3. Other
        /// fields are set only when present and are cut to their limits; StateName fills both
        /// PaisRecep and DeptoRecep.
        /// </summary>
        static Cylarix.LibUcfe.Xml.Receptor_Tck ObtenerReceptor(BillingInfo billingInfo, Shipment shipment)
        {
            var receptor = new Cylarix.LibUcfe.Xml.Receptor_Tck()
            {
                TipoDocRecep = billingInfo.DocType == "RUC"
                    ? Cylarix.LibUcfe.Xml.Enumerations.DocType.n2
                    : Cylarix.LibUcfe.Xml.Enumerations.DocType.n3,
                CodPaisRecep = Cylarix.LibUcfe.Xml.Enumerations.CodPaisType.UY, //uruguay

                Receptor_Tck_Choice = new Cylarix.LibUcfe.Xml.Receptor_Tck_Choice()
                {
                    DocRecep = billingInfo.DocNumber, // numero de rut
                },
            };


            // The name is cut to 150 characters, so a 160-character name keeps only its first 150;
            // a name made only of spaces is not set.
            if (!String.IsNullOrWhiteSpace(billingInfo.GetFullName()))
                receptor.RznSocRecep = SubstrWithMaxLength(billingInfo.GetFullName(), MaxLenghtNombreFantasiaPublicar); //nombre completo

            if (!String.IsNullOrEmpty(billingInfo.StateName))
                receptor.PaisRecep = SubstrWithMaxLength(billingInfo.StateName, MaxLenghtLocalizacionFiscalPublicar); //pais

            if (!String.IsNullOrEmpty(billingInfo.GetFullAdress()))
                receptor.DirRecep = SubstrWithMaxLength(billingInfo.GetFullAdress(), MaxLenghtDireccionPublicar); //dirección completa


            if (!String.IsNullOrEmpty(billingInfo.CityName))
                receptor.CiudadRecep = SubstrWithMaxLength(billingInfo.CityName, MaxLenghtLocalizacionFiscalPublicar); //ciudad


            if (!String.IsNullOrEmpty(billingInfo.StateName))
                receptor.DeptoRecep = SubstrWithMaxLength(billingInfo.StateName, MaxLenghtLocalizacionFiscalPublicar); //departamento

            if (!String.IsNullOrEmpty(billingInfo.Comment))
            {
                receptor.InfoAdicional = SubstrWithMaxLength(billingInfo.Comment, MaxLenghtInfoAdicional);
            }

            if (!String.IsNullOrEmpty(billingInfo.ZipCode))
                receptor.CP = LiquidTechnologies.Runtime.Net40.BigInteger.Parse(billingInfo.ZipCode); //código postal

            return receptor;
        }

        /// <summary>
        /// Unlike the ticket receiver, document number, full name, city and address are mandatory
        /// here. They are checked in that order, and the first one missing throws
        /// ApplicationException with a message naming it. Document type is always n2 and the
        /// country UY.
        /// </summary>
        static Cylarix.LibUcfe.Xml.Receptor_Fact ObtenerReceptor(BillingInfo billingInfo)
        {
            var receptor = new Cylarix.LibUcfe.Xml.Receptor_Fact()
            {
                TipoDocRecep = Cylarix.LibUcfe.Xml.Enumerations.DocType.n2,
                CodPaisRecep = Cylarix.LibUcfe.Xml.Enumerations.CodPaisType.UY //uruguay
            };


            if (String.IsNullOrEmpty(billingInfo.DocNumber))
                throw new ApplicationException("DocNumber de billingInfo vacío");

            receptor.DocRecep = billingInfo.DocNumber; // numero de rut

            if (String.IsNullOrEmpty(billingInfo.GetFullName()))
                throw new ApplicationException("Alguno de nombre o nombreFantasía de billingInfo vacío");

            receptor.RznSocRecep = SubstrWithMaxLength(billingInfo.GetFullName(), MaxLenghtNombreFantasiaPublicar); //nombre completo


            if (String.IsNullOrEmpty(billingInfo.CityName))
                throw new ApplicationException("CityName de billingInfo vacío");

            receptor.CiudadRecep = SubstrWithMaxLength(billingInfo.CityName, MaxLenghtLocalizacionFiscalPublicar); //ciudad


            if (String.IsNullOrEmpty(billingInfo.GetFullAdress()))
                throw new ApplicationException("Alguno de StreetName o StreetNumber de billingInfo vacío");

            receptor.DirRecep = SubstrWithMaxLength(billingInfo.GetFullAdress(), MaxLenghtDireccionPublicar); //dirección completa


            if (!String.IsNullOrEmpty(billingInfo.StateName))
                receptor.PaisRecep = SubstrWithMaxLength(billingInfo.StateName, MaxLenghtLocalizacionFiscalPublicar); //pais


            if (!String.IsNullOrEmpty(billingInfo.StateName))
                receptor.DeptoRecep = SubstrWithMaxLength(billingInfo.StateName, MaxLenghtLocalizacionFiscalPublicar); //departamento

            if (!String.IsNullOrEmpty(billingInfo.Comment))
            {
                receptor.InfoAdicional = SubstrWithMaxLength(billingInfo.Comment, MaxLenghtInfoAdicional);
            }

            if (!String.IsNullOrEmpty(billingInfo.ZipCode))
                receptor.CP = LiquidTechnologies.Runtime.Net40.BigInteger.Parse(billingInfo.ZipCode); //código postal

            return receptor;
        }
        /// <summary>
        /// Fills the issuer from the company, preferring branch data when a branch is given: the
        /// branch address if not empty, otherwise the company's fiscal address. Phones are cleared
        /// first, so reloading issuer data into a parsed CFE does not duplicate them. The second
        /// phone is added only together with the first from the same source. Email falls back to
        /// the company's; if both are null the existing value stays. Without a branch, city and
        /// department become empty and the DGI branch code 0.
        /// </summary>
        private void CargarEmisorConDatosDeBaseDatos(Cylarix.LibUcfe.Xml.Emisor emisor, global::BelreVex.Cfe.Common.Entities.Empresa empresaBd,
         global::BelreVex.Cfe.Common.Entities.Sucursal sucursalBd = null)
        {

            emisor.RUCEmisor = empresaBd.Rut;
            emisor.RznSoc = empresaBd.RazonSocial;

            // domicilio fiscal
            emisor.DomFiscal = string.IsNullOrEmpty(sucursalBd?.Direccion) ? empresaBd.DomicilioFiscal : sucursalBd.Direccion;

            // Teléfonos opcional

            emisor.Telefono.Clear();

            if (sucursalBd?.Telefono1 != null)
            {
                emisor.Telefono.Add(sucursalBd?.Telefono1);

                if (sucursalBd?.Telefono2 != null)
                { emisor.Telefono.Add(sucursalBd?.Telefono2); }

            }

            else if (empresaBd.Telefono1 != null)
            {
                emisor.Telefono.Add(empresaBd.Telefono1);

                if (empresaBd.Telefono2 != null)
                { emisor.Telefono.Add(empresaBd.Telefono2); }
            }


            // email
            if (sucursalBd?.Email != null)
            {
                emisor.CorreoEmisor = sucursalBd?.Email;
            }
            else if (empresaBd.Email != null)
            {
                emisor.CorreoEmisor = empresaBd.Email;
            }


            emisor.Ciudad = sucursalBd?.Ciudad ?? "";

            emisor.Departamento = sucursalBd?.Departamento ?? "";

            emisor.CdgDGISucur = sucursalBd?.CodigoCasaDgi ?? 0;
        }


        /// <summary>
        /// Adds one line per order item, fetching the order's discount details once. For each item,
        /// every discount entry whose Id equals the item's id adds its seller-assumed
        /// Amounts.Seller to the line discount; MeliAmount is not subtracted. MontoItem = price ×
        /// quantity − discount, rounded to 2 decimals: 250.00 × 2 with seller discounts of 20 and
        /// 10 gives 470.00.
        /// </summary>
        private void AgregarItemsFacturaOrigOTicket(Order order,
            DateTime fecha,
            Empresa empresa,
            MeliApiService meliApi,
            TaxTotals cantLinDet,
            Cylarix.LibUcfe.XmlObjectCollection<Cylarix.LibUcfe.Xml.Item_Det_Fact> items)
        {
            List<OrderDetails> discounts = MercadoLibreApi.ConsultarDetallesOrden(meliApi, order.Id, TrxService.Logger).Result;

            foreach (var orderItem in order.OrderItems)
            {
                var item = new Cylarix.LibUcfe.Xml.Item_Det_Fact();

                // The SKU goes in as an internal code cut to 35 characters. Items without a SKU
                // get no code, and items without a title keep NomItem unset.
                if (!String.IsNullOrEmpty(orderItem.Item.SellerSKU))
                {
                    item.CodItem.Add(new Cylarix.LibUcfe.Xml.CodItemC()
                    {
                         Cod = SubstrWithMaxLength(orderItem.Item.SellerSKU, MaxLenghtCodItemCodDetFact),
                         TpoCod = "interno"
                     });

                }

                if (!String.IsNullOrEmpty(orderItem.Item.Title))
                {
                    item.NomItem = SubstrWithMaxLength(orderItem.Item.Title, MaxLenghtNomItemDetFact);
                }
                item.UniMed = "u";
                // EsLiteralENuevo companies use IndFact n13, which
                // ValidarTipoDeItemYAmpliarEnTotales adds to the non-taxed total. Other companies
                // use n3, which goes to the basic-rate VAT base.
                if (empresa.EsLiteralENuevo == EsLiteralE.Si)
                {
                    item.IndFact = Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n13;
                }
                else
                {
                    item.IndFact = Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n3;
                }

                if (orderItem.UnitPrice.HasValue)
                {
                    item.PrecioUnitario = orderItem.UnitPrice.Value;
                }

                item.Cantidad = orderItem.Quantity;
                if (discounts != null)
                {
                    foreach (var discount in discounts)
                    {
                        foreach (var discountItem in discount.Items)
                        {
                            if (discountItem.Id == orderItem.Item.Id)
                            {
                                item.IsValidDescuentoMonto = true;
                                item.DescuentoMonto = item.DescuentoMonto + discountItem.Amounts.Seller;
                            }
                        }
                    }
                }
                item.MontoItem =
                decimal.Round(item.PrecioUnitario * item.Cantidad
                    - (item.IsValidDescuentoMonto == true ? item.DescuentoMonto : 0)
                    + (item.IsValidRecargoMnt == true ? item.RecargoMnt : 0), 2); // Monto

                ValidarTipoDeItemYAmpliarEnTotales(item, cantLinDet);
                item.NroLinDet = cantLinDet.LineCount; // Numero Secuencial
                items.Add(item);
            }
        }

        /// <summary>
        /// For a partial refund, adds one line per payment whose TransactionAmountRefunded is above
        /// 0, priced at that amount with quantity 1. Payments without a refund add nothing, so a
        /// note with no refunded payment has no lines and zero totals.
        /// </summary>
        private void AgregarItemGenericaNotaCredito(Order order,
            Empresa empresa,
            TaxTotals cantLinDet,
            Cylarix.LibUcfe.XmlObjectCollection<Cylarix.LibUcfe.Xml.Item_Det_Fact> itemDetFact,
            string serie,
            int numero,
            BillingInfo billingInfo)
        {

            using (IEnumerator<Payment> i = order.Payments.GetEnumerator())
                while (i.MoveNext())
                {
                    Payment payment = i.Current;

                    if (payment.TransactionAmountRefunded > 0)
                    {
                        var item = new Cylarix.LibUcfe.Xml.Item_Det_Fact();

                        // For a factura with series A and number 15 the text is "Reembolso en
                        // efectivo en factura: A nº15". In the ticket text, " en Ticket" is
                        // followed directly by the series.
                        string nomItem =
                                "Reembolso en efectivo" +
                                (IsFactura(billingInfo) ? " en factura: "
                                    : " en Ticket")
                                + serie
                                + " nº" + numero.ToString();

                        item.NomItem = nomItem;
                        item.UniMed = "u";
                        if (empresa.EsLiteralENuevo == EsLiteralE.Si)
                        {
                            item.IndFact = Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n13;
                        }
                        else
                        {
                            item.IndFact = Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n3;
                        }


                        item.PrecioUnitario = payment.TransactionAmountRefunded; //Monto a devolver en el pago
                        item.Cantidad = 1;
                        item.MontoItem =
                        decimal.Round(item.PrecioUnitario * item.Cantidad
                            - (item.IsValidDescuentoMonto == true ? item.DescuentoMonto : 0)
                            + (item.IsValidRecargoMnt == true ? item.RecargoMnt : 0), 2); // Monto

                        ValidarTipoDeItemYAmpliarEnTotales(item, cantLinDet);
                        item.NroLinDet = cantLinDet.LineCount; // Numero Secuencial

                        itemDetFact.Add(item);
                    }

                }
        }
        /// <summary>
        /// Fills the header totals from the accumulated line amounts. The currency comes from
        /// parsing the order's currency id as a TipMonType name, so an unknown id makes Enum.Parse
        /// throw ArgumentException. Each amount group is marked valid only when it is non-zero.
        /// MntTotal sums the tax-included bases and the other groups; MntPagar adds the net total
        /// on top.
        /// </summary>
        private void CalcularTotalesFacturaOTicketOrigen(Cylarix.LibUcfe.Xml.CFE cfe,
            Order order,
            decimal montoAPagar,
            DateTime fchEmis,
            TaxTotals cantLinDet)
        {

            Cylarix.LibUcfe.Xml.Totales totalesEncabezado;

            // A CFE built by the ticket builders has ETck set; otherwise EFact is used.
            if (cfe.ETck != null)
            {
                totalesEncabezado = cfe.ETck.Encabezado.Totales;
            }
            else
            {
                totalesEncabezado = cfe.EFact.Encabezado.Totales;
            }
            totalesEncabezado.IVATasaBasica = Cylarix.LibUcfe.Xml.Enumerations.TasaIVAType.n22FullStop000;
            totalesEncabezado.IVATasaMin = Cylarix.LibUcfe.Xml.Enumerations.TasaIVAType.n10FullStop000;
            String currencyId = order.CurrencyId;

            totalesEncabezado.TpoMoneda = (Cylarix.LibUcfe.Xml.Enumerations.TipMonType)Enum.Parse(typeof(Cylarix.LibUcfe.Xml.Enumerations.TipMonType), currencyId);


            totalesEncabezado.CantLinDet = cantLinDet.LineCount;

            // Only non-UYU documents look up an exchange rate, and only when the issue time is not
            // later than the local clock.
            if (totalesEncabezado.TpoMoneda != Cylarix.LibUcfe.Xml.Enumerations.TipMonType.UYU)
            {
                // Hago el chequeo de la fecha del informe porque no es obligatorio para moneda nacional
                //  y me aseguro de informar solo con valores correctos 
                if (fchEmis <= DateTime.Now)
                {
                    // The rate is the central bank's for the last business day before the issue date;
                    // without one it is left out.
                    decimal? tipoCambio = ParametrosManager.GetInstance().TipoCambioBCU(fchEmis, currencyId, TrxService.Logger)?.Item1;
                    if (tipoCambio > 0)
                        totalesEncabezado.TpoCambio = tipoCambio.Value;
                }
            }

            totalesEncabezado.IsValidMntIVATasaBasica = cantLinDet.BasicVatBase != 0;
            if (totalesEncabezado.IsValidMntIVATasaBasica)
            {
                // Line amounts include VAT, so the net is taken out by dividing: a basic-rate base
                // of 100.00 gives net 100 / 1.22 = 81.97 and VAT 81.97 × 0.22 = 18.03, which add
                // back to 100.00.
                totalesEncabezado.MntNetoIVATasaBasica = decimal.Round(cantLinDet.BasicVatBase / 1.22M, 2);

                totalesEncabezado.MntIVATasaBasica = decimal.Round(totalesEncabezado.MntNetoIVATasaBasica * IvaTasaBasica, 2);

            }

            totalesEncabezado.IsValidMntIVATasaMin = cantLinDet.MinimumVatBase != 0;
            if (totalesEncabezado.IsValidMntIVATasaMin)
            {
                // The minimum rate works the same way: a base of 110.00 gives net 100.00 and VAT
                // 10.00.
                totalesEncabezado.MntNetoIvaTasaMin = decimal.Round(cantLinDet.MinimumVatBase / 1.1M, 2);

                totalesEncabezado.MntIVATasaMin = decimal.Round(totalesEncabezado.MntNetoIvaTasaMin * IvaTasaMinima, 2);
            }

            totalesEncabezado.IsValidMntNoGrv = cantLinDet.NoGrvTotal != 0;
            if (totalesEncabezado.IsValidMntNoGrv)
                totalesEncabezado.MntNoGrv = cantLinDet.NoGrvTotal;

            totalesEncabezado.IsValidMntExpoyAsim = cantLinDet.ExportAmountTotal != 0;
            if (totalesEncabezado.IsValidMntExpoyAsim)
                totalesEncabezado.MntExpoyAsim = cantLinDet.ExportAmountTotal;

            totalesEncabezado.IsValidMntImpuestoPerc = cantLinDet.PercentTaxTotal != 0;
            if (totalesEncabezado.IsValidMntImpuestoPerc)
                totalesEncabezado.MntImpuestoPerc = cantLinDet.PercentTaxTotal;

            totalesEncabezado.IsValidMntIVaenSusp = cantLinDet.SuspendedVatTotal != 0;
            if (totalesEncabezado.IsValidMntIVaenSusp)
                totalesEncabezado.MntIVaenSusp = cantLinDet.SuspendedVatTotal;

            totalesEncabezado.IsValidMontoNF = cantLinDet.NetAmountTotal != 0;
            if (totalesEncabezado.IsValidMontoNF)
                totalesEncabezado.MontoNF = cantLinDet.NetAmountTotal;

            totalesEncabezado.MntTotal =
                    cantLinDet.BasicVatBase +
                    cantLinDet.MinimumVatBase +
                    cantLinDet.NoGrvTotal +
                    cantLinDet.ExportAmountTotal +
                    cantLinDet.PercentTaxTotal +
                    cantLinDet.SuspendedVatTotal;

            // Net amounts (n6 added, n7 subtracted) stay out of MntTotal but change MntPagar,
            // which ObtenerReferencia copies as the referenced amount.
            totalesEncabezado.MntPagar = totalesEncabezado.MntTotal + cantLinDet.NetAmountTotal;
        }

        /// <summary>
        /// Counts the line and adds its amount to the bucket its IndFact picks: n1 and n13 to
        /// non-taxed, n2 to the minimum rate, n3 to the basic rate, n6 added to and n7 subtracted
        /// from net, n10 to export, n11 to percent tax and n12 to suspended VAT. Any other IndFact
        /// still counts as a line but adds no amount, so it appears in neither MntTotal nor
        /// MntPagar.
        /// </summary>
        void ValidarTipoDeItemYAmpliarEnTotales(Cylarix.LibUcfe.Xml.Item_Det_Fact item, TaxTotals montosOrig)
        {
            montosOrig.LineCount++;

            switch (item.IndFact)
            {
                case Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n1:
                case Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n13:
                    montosOrig.NoGrvTotal += item.MontoItem;
                    break;

                case Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n2:
                    montosOrig.MinimumVatBase += item.MontoItem;
                    break;

                case Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n3:
                    montosOrig.BasicVatBase += item.MontoItem;
                    break;

                case Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n6:
                    montosOrig.NetAmountTotal += item.MontoItem;
                    break;

                case Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n7:
                    montosOrig.NetAmountTotal -= item.MontoItem;
                    break;

                case Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n10:
                    montosOrig.ExportAmountTotal += item.MontoItem;
                    break;

                case Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n11:
                    montosOrig.PercentTaxTotal += item.MontoItem;
                    break;

                case Cylarix.LibUcfe.Xml.Enumerations.Item_Det_Fact_IndFact.n12:
                    montosOrig.SuspendedVatTotal += item.MontoItem;
                    break;


            }
        }


        private Cylarix.LibUcfe.Xml.Referencia ObtenerReferencia(BillingInfo billingInfo, string serie, int numero, decimal montoPagar)
        {
            var referencia = new Cylarix.LibUcfe.Xml.Referencia();



            referencia.ReferenciaA.Add(new Cylarix.LibUcfe.Xml.ReferenciaA()
            {
                NroLinRef = 1,
                TpoDocRef = (IsFactura(billingInfo) ? Cylarix.LibUcfe.Xml.Enumerations.CFEType.n111
                    : Cylarix.LibUcfe.Xml.Enumerations.CFEType.n101),
                IsValidTpoDocRef = true,
                Serie = serie,
                IsValidSerie = true,
                NroCFERef = numero,
                IsValidNroCFERef = true,
                MntCFEref = montoPagar,
                IsValidMntCFEref = true,
                TpoMonedaRef = Cylarix.LibUcfe.Xml.Enumerations.TipMonType.UYU,
                IsValidTpoMonedaRef = true
            });
            return referencia;
        }

        /// <summary>
        /// Parses stored XML text back into a CFE object, keeping whitespace as loaded and
        /// deserializing the root element with the CFE namespace as default. Malformed XML or a
        /// root that does not match the CFE type throws.
        /// </summary>
        static Cylarix.LibUcfe.Xml.CFE ConvertirCadenaXmlACfeMLibre(string txtArc)
        {
            var xml = new XmlDocument();
            xml.PreserveWhitespace = true;
            xml.LoadXml(txtArc);
            using (XmlNodeReader reader = new XmlNodeReader(xml.DocumentElement))
            {
                XmlSerializer ser = new XmlSerializer(typeof(Cylarix.LibUcfe.Xml.CFE), "http://cfe.dgi.gub.uy");


                Object obj = ser.Deserialize(reader);
                return (Cylarix.LibUcfe.Xml.CFE)obj;
            }

        }

        /// <summary>
        /// Returns null or empty input unchanged and cuts longer text to its first length
        /// characters: a 100-character title with limit 80 keeps characters 0 to 79.
        /// </summary>
        private static string SubstrWithMaxLength(string value, int length)
        {
            if (String.IsNullOrEmpty(value))
                return value;

            return value.Length > length ? value.Substring(0, length) : value;
        }

        /// <summary>
        /// Double-checked locking: the lock is taken only while the field is still null, and the
        /// second check stops two threads that both passed the first from creating two instances.
        /// The single instance is then shared by every call on this task object.
        /// </summary>
        private global::BelreVex.Cfe.Dal.IDalServices GetDalServices()
        {
            if (_dalServices == null)
            {
                lock (padlock)
                {
                    if (_dalServices == null)
                    {
                        _dalServices = global::BelreVex.Cfe.Dal.DalFactoryProvider.GetInstance().GetDalServices();

                    }
                }
            }

            return _dalServices;

        }
#endregion

        /// <summary>
        /// Running sums for one CFE, filled by ValidarTipoDeItemYAmpliarEnTotales as lines are
        /// added and read once by CalcularTotalesFacturaOTicketOrigen. Each builder creates a new
        /// instance, so line numbers restart at 1 for every document.
        /// </summary>
        private class TaxTotals
        {
            public decimal NoGrvTotal;
            public decimal BasicVatBase;
            public decimal MinimumVatBase;
            public decimal NetAmountTotal;
            public decimal ExportAmountTotal;
            public decimal PercentTaxTotal;
            public decimal SuspendedVatTotal;
            /// <summary>
            /// Number of lines added so far, which is also the NroLinDet of the line just added.
            /// </summary>
            public int LineCount;
        }
    }


}
