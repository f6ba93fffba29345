/*
 * Builds the data shown before issuing an electronic receipt: the environment and
 * first-send-of-month alerts, the date of the last receipt issued, the accounting-period alert and
 * the mandatory legends. It also checks the referenced receipts, and for ERP companies it loads
 * client debt, credit limits and the credit balance the receipt generates. The dalServices calls
 * share one transaction descriptor, which is disposed when the method returns. Validation problems
 * are not thrown; they are concatenated into the returned Error string. Collection receipts that
 * are referenced can bring in the receipts they reference, and those count toward the credit
 * balance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using System.Xml;
using System.ServiceModel.Activation;
using BelreVex.Cfe.Common.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Schema;
using System.Xml.Serialization;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core.Services.Wcf;

namespace BelreVex.Cfe.Core.Services
{
	public partial class EntityServices : BaseServices, IEntityServices
	{
		#region Metodos Publicos
		/// <summary>
		/// Each referencias tuple holds type, series and number. It then holds the referenced
		/// amount, the currency code and the exchange rate; only the first five items of that list
		/// are read here.
		/// </summary>
		public DatosParaEmisionAlEmitir GetDatosParaEmisionAlEmitir(int idEmpresa, bool tieneFuncionesErp, bool esCfne, bool deshabilitarAlertaFecha, string nroDoc, int tipoDoc, string moneda, 
			DateTime fechaComprobante, CfeTypes tipoCfe, List<Tuple<CfeTypes, string, int, decimal?, int?, decimal?>> referencias, decimal montoComprobante,
			bool cobranza, bool habilitarAlertaPrimerEnvio)
		{
			using (var trans = dalServices.GetTransactionDescriptor())
			{
				var datosEmision = new DatosParaEmisionAlEmitir();
				// True on testing or homologation installations, so the client can warn before
				// sending.
				datosEmision.AlertarEnvioDeComprobante = ServiciosUcfe.EsInstalacionDeTesting() || ServiciosUcfe.EsInstalacionDeHomologacion();

				//Alerta primer envío del mes
				if (habilitarAlertaPrimerEnvio)
				{
					if (!esCfne)
					{
						var esResguardo = tipoCfe == CfeTypes.EResguardo;
						// True when the company has no receipt issued in the receipt's month and
						// year. The esResguardo flag is passed so that resguardos are checked
						// separately; when the alert is disabled or esCfne is set, the property
						// keeps its default.
						datosEmision.AlertarPrimerEnvioDelMes = !CfeEmitido.ExisteComprobanteEmitidoEnElMes(idEmpresa, fechaComprobante.Month, fechaComprobante.Year, esResguardo);
					}
				}

				//Alerta fecha del último comprobante emitido
				if (!deshabilitarAlertaFecha)
				{
					if (!esCfne)
					{
						// Resguardos are compared with the last resguardo and all other types with
						// the last receipt; the date is null when none exists.
						if (tipoCfe == CfeTypes.EResguardo)
							datosEmision.FechaComprobanteUltimoResguardoEmitido = CfeEmitido.GetUltimoResguardoEmitido(idEmpresa)?.FechaComprobante;
						else
							datosEmision.FechaComprobanteUltimoCFEEmitido = CfeEmitido.GetUltimoComprobanteEmitido(idEmpresa)?.FechaComprobante;
					}
				}

				//Alerta periodo contable
				var periodoContableFilter = new PeriodoContableExportableFilter { Fecha = fechaComprobante, IdEmpresa = idEmpresa };
				// Only one record is requested; when the lookup returns null, the alert stays
				// false.
				var periodoContable = PeriodoContableExportable.GetWithFilterFirst(periodoContableFilter, 1, out int totalRecords)?.First();
				datosEmision.AlertarPorPeriodoContable = periodoContable?.Alertar ?? false;

				//Leyendas obligatorias
				datosEmision.LeyendasObligatorias = ParametroNvDeEmpresa.Get(idEmpresa, Constantes.PARAMETRO_LEYENDAS_OBLIGATORIAS)?.Valor;


				// cfesReferencia holds accepted references; the second list is created only when
				// ERP collection references point to further receipts.
				var cfesReferencia = new List<CfeBase>();
				List<CfeBase> cfesReferenciaReferenciados = null;

				if (referencias != null)
				{
					// Error is reset only when references are supplied; otherwise it keeps its
					// default.
					datosEmision.Error = "";
					foreach (var referencia in referencias)
					{
						var cfeReferencia = dalServices.GetCfeEmitidoByEmpresaTipoSerieYNumero(trans, idEmpresa, referencia.Item1, referencia.Item2, referencia.Item3, false, false, true);

						if (cfeReferencia != null)
						{
							// A reference already accepted is reported as duplicated instead of
							// being added again.
							if (!cfesReferencia.Contains(cfeReferencia))
							{
								//Rechaza NC de EstaCta
								if ((XmlUtils.EsNotaCredito(tipoCfe) || XmlUtils.EsNotaDebito(tipoCfe)) && cfeReferencia.Cobranza == true)
								{
									// Credit or debit notes cannot reference collection receipts,
									// so the reference is not accepted. The amount, currency and
									// rate checks below still run on it.
									datosEmision.Error += "No se puede referenciar un eTck. " + referencia.Item2 + "-" + referencia.Item3 + " no es comprobante autorizado para NC/ND..";
								}
								else
								{
									cfesReferencia.Add(cfeReferencia);

									if (tieneFuncionesErp && cfeReferencia.Cobranza == true)
									{
										// For ERP collection receipts, the stored XML is loaded so
										// that the references inside it can be read.
										var cfeReferenciaDetalle = CfeEmitido.Get(cfeReferencia.Id, false, true, false, false);
										var serializer = new XmlSerializer(typeof(Common.Xml.Types.CFE));
										var cfe = Deserializar(cfeReferenciaDetalle.Xml, serializer);
										List<Common.Xml.Types.ReferenciaReferencia> referencedCfes = null;
										if (cfe.Item is Common.Xml.Types.CFEDefTypeEFact eFactReferencia && eFactReferencia.Referencia != null)
											referencedCfes = new List<Common.Xml.Types.ReferenciaReferencia>(eFactReferencia.Referencia);
										else if (cfe.Item is Common.Xml.Types.CFEDefTypeETck eTckReferencia && eTckReferencia.Referencia != null)
											referencedCfes = new List<Common.Xml.Types.ReferenciaReferencia>(eTckReferencia.Referencia);

										if (referencedCfes != null)
										{
											foreach (var refCfeRef in referencedCfes)
											{
												// The document type comes from the enum member's
												// name with its first four characters removed,
												// parsed as the numeric type.
												var tipoCfeReferenciado = refCfeRef.TpoDocRefSpecified ? (CfeTypes?)int.Parse(refCfeRef.TpoDocRef.ToString().Substring(4)) : null;

												// Global references are skipped. Only
												// account-statement types that are not credit notes,
												// and that carry both series and number, are
												// followed.
												if ((!refCfeRef.IndGlobalSpecified || refCfeRef.IndGlobal != Common.Xml.Types.ReferenciaReferenciaIndGlobal.Item1)
													&& tipoCfeReferenciado.HasValue && XmlUtils.EsTipoEstadoCuenta(tipoCfeReferenciado.Value) && (!XmlUtils.EsNotaCredito(tipoCfeReferenciado.Value))
													&& !string.IsNullOrEmpty(refCfeRef.Serie) && !string.IsNullOrEmpty(refCfeRef.NroCFERef))
												{

													// int.Parse throws if NroCFERef is not numeric.
													var cfeReferenciaRef = dalServices.GetCfeEmitidoByEmpresaTipoSerieYNumero(trans, idEmpresa, tipoCfeReferenciado.Value, refCfeRef.Serie, int.Parse(refCfeRef.NroCFERef), false, false, true);
													if (cfeReferenciaRef != null)
													{
														if (cfesReferenciaReferenciados == null)
															cfesReferenciaReferenciados = new List<CfeBase>();

														cfesReferenciaReferenciados.Add(cfeReferenciaRef);
													}
												}
											}
										}
									}
								}
							}
							else
							{
								datosEmision.Error += "El CFE " + referencia.Item2 + "-" + referencia.Item3 + " esta referenciado mas de una vez";
							}

							//Monto asignado en referencia mayor al Monto Total Actual del Referenciado?
							if ((cfeReferencia.TipoCfe != CfeTypes.eTicketVentaFreeShop && cfeReferencia.TipoCfe != CfeTypes.eBoletaDebitoFreeShop) && referencia.Item4 != null && referencia.Item4 > cfeReferencia.MontoTotalAPagar)
							{
								// The referenced amount may not exceed the stored total to pay;
								// free-shop tickets and debit boletas are exempt from this and the
								// next two checks.
								datosEmision.Error += " El comprobante " + cfeReferencia.Serie + "-" + cfeReferencia.Numero + " tiene un monto diferente al monto referenciado,";
							}
							//Moneda del Comprobante Seleccionado es igual a la Moneda Actual del Documento?
							if (cfeReferencia.TipoCfe != CfeTypes.eTicketVentaFreeShop && cfeReferencia.TipoCfe != CfeTypes.eBoletaDebitoFreeShop && referencia.Item5 != null && referencia.Item5 != (int)Enum.Parse(typeof(Cylarix.LibUcfe.Xml.Enumerations.TipMonType), moneda))
							{
								// The currency string is parsed as a TipMonType member name;
								// Enum.Parse throws if it is not one.
								datosEmision.Error += " El comprobante " + cfeReferencia.Serie + "-" + cfeReferencia.Numero + " se encuentra emitido en otra moneda,";
							}
							//En moneda extranjera, el tipo de cambio indicado debe coincidir con el del referenciado
							if (cfeReferencia.TipoCfe != CfeTypes.eTicketVentaFreeShop && cfeReferencia.TipoCfe != CfeTypes.eBoletaDebitoFreeShop && referencia.Item5 != null && referencia.Item5 != (int)Enum.Parse(typeof(Cylarix.LibUcfe.Xml.Enumerations.TipMonType), Constantes.PESO_URUGUAYO)
								&& referencia.Item6 != null && referencia.Item6 != cfeReferencia.TipoCambio)
							{
								// The exchange rate is compared only when the referenced currency
								// code is not the Uruguayan peso.
								datosEmision.Error += " El comprobante " + cfeReferencia.Serie + "-" + cfeReferencia.Numero + " tiene un tipo de cambio distinto al referenciado,";
							}
						}
						else
						{
							//Si el Comprobante no se encuentra y su número es Distinto de Cero, Mostrar que no es referenciable
							if (referencia.Item3 != 0 && referencia.Item2 != "" && tipoCfe != CfeTypes.EResguardo && tipoCfe != CfeTypes.eResguardoVentaFreeShop)
								datosEmision.Error += "No se encuentra eFactura o eTck con números: " + referencia.Item2 + "-" + referencia.Item3 + " en eContable";
						}
					}

					// Second pass, over accepted references only: receiver, currency as text, and
					// cancellation, each skipped for resguardo issuances.
					foreach (var cfeReferenciado in cfesReferencia)
					{
                        // The cast requires the lookup to have returned CfeEmitido instances.
                        var cfe = (CfeEmitido)cfeReferenciado;
                        // A missing receiver counts as document type -1. Document numbers are
                        // trimmed on both sides before comparing.
                        if (tipoCfe != CfeTypes.EResguardo && tipoCfe != CfeTypes.eResguardoVentaFreeShop && ((cfe.Receptor?.TipoDocRecep ?? -1) != tipoDoc || cfe.Receptor?.DocRecep?.Trim() != nroDoc?.Trim()))
							datosEmision.Error += " El comprobante " + cfe.Serie + "-" + cfe.Numero + " tiene un receptor diferente, ";
						// A reference may get two currency messages, since the code check above
						// and this text check are independent.
						if (cfeReferenciado.TipoCfe != CfeTypes.eTicketVentaFreeShop && cfeReferenciado.TipoCfe != CfeTypes.eBoletaDebitoFreeShop && tipoCfe != CfeTypes.EResguardo && tipoCfe != CfeTypes.eResguardoVentaFreeShop && tipoCfe != CfeTypes.eTicketVentaFreeShop && tipoCfe != CfeTypes.eBoletaDebitoFreeShop && cfeReferenciado.TipoMoneda != moneda)
							datosEmision.Error += " El comprobante " + cfe.Serie + "-" + cfe.Numero + " se encuentra emitido en otra moneda,";
						if (tipoCfe != CfeTypes.EResguardo && tipoCfe != CfeTypes.eResguardoVentaFreeShop && cfeReferenciado.Anulado)
							datosEmision.Error += " El comprobante " + cfe.Serie + "-" + cfe.Numero + " ha sido anulado,";
					}
				}

				if (tieneFuncionesErp)
				{
					//Saldo Deuda Cliente
					if (cfesReferenciaReferenciados != null)
						cfesReferencia.AddRange(cfesReferenciaReferenciados);

					var clienteFilter = new ClientesFilter() { IdEmpresa = idEmpresa, NroDocumento = nroDoc, TipoDocumento = tipoDoc };
					// If no client matches, the debt, limits and credit balance are left unset.
					var clienteIn = Cliente.BuscarClientes(clienteFilter, false, false)?.First();
					if (clienteIn != null)
					{
						var deudaCliente = Deudor.GetDeudaCliente(clienteIn.Id, moneda, idEmpresa);
						// A client with no debt record gets 0.
						datosEmision.SaldoDeuda = deudaCliente?.SaldoActual ?? 0;

						//Limite Credito Cliente
						dalServices.CargarLimitesCreditoCliente(trans, clienteIn);
						datosEmision.LimitesCredito = clienteIn.LimitesCredito;

						//Saldo a favor generado
						var fechaBalanceInicial = dalServices.GetFechaBalanceInicialCliente(trans, clienteIn.Id, moneda);
						// The list is never null here, so this branch runs for credit notes or
						// collections that are not eBoletas.
						if (cfesReferencia != null && ((XmlUtils.EsNotaCredito(tipoCfe)) || cobranza) && !XmlUtils.EsEBoleta(tipoCfe))
						{
							var totalSaldoFavor = montoComprobante;
							var tipoReferencia = TipoReferencia.CfeEmitido;
							foreach (var cfeRef in cfesReferencia)
							{
								//Comprobantes cobranza anteriores nunca son aplicados al Saldo a favor
								if (cfeRef.Cobranza == true)
									continue;
								Tuple<bool?, decimal?> saldo;
								// After the initial balance date the stored balance is used. For
								// cash receipts, it is reduced by active recibos whose number is 0
								// and that have no collection receipt; otherwise the balance is
								// rebuilt from related movements.
								if (fechaBalanceInicial != null && cfeRef.FechaComprobante > fechaBalanceInicial)
								{
									saldo = dalServices.GetSaldo(trans, cfeRef.Id, tipoReferencia);
									if (cfeRef.FormaPago == FormaPago.EnEfectivo)
									{
										var movimientosPorComprobante = dalServices.GetMovimientosPorComprobante(trans, cfeRef.Id, (int)tipoReferencia, true);
										if (movimientosPorComprobante != null)
										{
											foreach (var movimientoPorComprobante in movimientosPorComprobante)
											{
												var recibo = dalServices.GetRecibo(trans, (int)movimientoPorComprobante.IdReferencia);

												if (movimientoPorComprobante.TipoReferencia == TipoReferencia.ReciboDePago && (recibo.Anulado == false || recibo.Anulado == null) && recibo.Numero == 0 && recibo.IdCfeCobranza == null)
													saldo = new Tuple<bool?, decimal?>(saldo.Item1, saldo.Item2 - movimientoPorComprobante.Monto);
											}
										}
									}
								}
								else
								{
									saldo = dalServices.GenerateSaldoFromMovimientosRelacionados(trans, cfeRef, tipoReferencia, true);
								}

								if (montoComprobante > 0)
								{
									// Subtracts what the receipt applies to each reference: its
									// total (negative counts as 0) minus its pending balance.
									// Example: amount 1000, reference total 600 with 200 pending,
									// so 400 is applied and 600 remains.
									totalSaldoFavor = totalSaldoFavor - ((cfeRef.MontoTotalAPagar > 0 ? cfeRef.MontoTotalAPagar.Value : 0) - (saldo?.Item2 ?? 0));
								}
								else if (montoComprobante < 0 && cobranza)
								{
									// For a negative collection, each reference's pending balance
									// is added instead.
									totalSaldoFavor = totalSaldoFavor + (saldo?.Item2 ?? 0);
								}
							}

							// The result may not change sign: with amount 1000 and 1500 applied,
							// -500 becomes 0.
							if ((montoComprobante > 0 && totalSaldoFavor < 0) || (montoComprobante < 0 && totalSaldoFavor > 0))
								totalSaldoFavor = 0;

							// Set only for receipts dated after the client's initial balance date;
							// otherwise the property keeps its default.
							if (fechaBalanceInicial != null && fechaComprobante > fechaBalanceInicial)
								datosEmision.SaldoAFavorGenerado = totalSaldoFavor;
						}
						else if (((XmlUtils.EsTipoEstadoCuenta(tipoCfe)) && (!XmlUtils.EsNotaCredito(tipoCfe))) && cobranza == false)
						{
							// A negative account-statement receipt that is neither a credit note
							// nor a collection generates its magnitude as credit, so -300 becomes
							// 300.
							if (montoComprobante < 0 && fechaBalanceInicial != null && fechaComprobante > fechaBalanceInicial)
							{
								datosEmision.SaldoAFavorGenerado = (-montoComprobante);
							}
						}
					}
				}

				return datosEmision;
			}
		}
		#endregion

	}
}
