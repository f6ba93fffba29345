/*
 * Applies amounts already paid or held as credit to issued and received documents inside database
 * transactions, and records each operation in the user log. UpdateAccountBalance can refresh or
 * create a document's paid-amount record, then either re-enables linked receipts or creates one
 * receipt for the unpaid remainder. The client and provider "saldo a favor" methods check every
 * requested amount against the party's account balance before applying it. They open and commit
 * their own transaction only when the caller passes none. The log entry is written only after the
 * transaction work has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Core.Services.Wcf;

namespace BelreVex.Cfe.Core.Services
{
	public partial class EntityServices : BaseServices, IEntityServices
	{
		#region Pagar CFEs

		/// <summary>
		/// The saldo tuple holds a flag in Item1 and an amount already covered in Item2, and it is
		/// null when no record exists. With prefserieCfe it only re-enables receipts; otherwise it
		/// creates a receipt for MontoTotalAPagar minus Item2.
		/// </summary>
		private void UpdateAccountBalance(ITransactionDescriptor td, CfeBase cfe, TipoReferencia tipoReferencia, Int64 idReferencia, string serieNumeroRef, bool prefserieCfe = false)
		{
			Tuple<bool?, decimal?> saldo = null;

			saldo = dalServices.GetSaldo(td, cfe.Id, tipoReferencia);
			
			// The paid-amount record is only touched when the reference text equals the title
			// constant.
			if (serieNumeroRef == Strings.MensajeSaldoAFavorTitulo)
			{
				if (saldo != null)
				{
					// Writes back the values just read, and .Value throws if either item is null.
					dalServices.UpdateSaldo(td, cfe.Id, saldo.Item1.Value, saldo.Item2.Value, tipoReferencia);
				}
				else
				{
					// Se calcula saldo una vez más en modo de actualización por si hay algún movimiento 
					// que no tenga saldo inicial
					saldo = dalServices.GenerateSaldoFromMovimientosRelacionados(td, cfe, tipoReferencia);
					// Nothing is inserted when the amount cannot be generated from related
					// movements, so saldo stays null and the receipt below covers the full total.
					if (saldo != null)
						dalServices.InsertSaldo(td, cfe.Id, saldo.Item1.Value, saldo.Item2.Value, tipoReferencia);
				}
			}

			if (prefserieCfe)
			{
				// Only references of kind Recibo are examined, and each receipt is loaded
				// separately.
				var cobranza = dalServices.GetMovimientosPorComprobante(td, cfe.Id, (int)tipoReferencia, true);
				if (cobranza != null)
				{
					foreach (MovimientoPorComprobante m in cobranza)
					{
						if (m.TipoReferencia == TipoReferencia.Recibo)
						{
							var r = Recibo.Get((int)m.IdReferencia);
							// The description must equal the series constant exactly, because a
							// receipt built below gets the reference text appended.
							if (r.Descripcion == Strings.SerieRecibosCylarix)
							{
								r.Anulado = false;
								dalServices.UpdateRecibo(td, r);
							}
						}
					}
				}
			}
			else
			{
				// The receipt and its single reference carry the same amount, so the whole receipt
				// is allocated to this document. Example: a total of 1000 with 300 already covered
				// gives a receipt of 700.
				Recibo r = new Recibo()
				{
					IdEmpresa = cfe.IdEmpresa,
					Descripcion = Strings.SerieRecibosCylarix + serieNumeroRef,
					Numero = 0,
					Fecha = cfe.FechaComprobante,
					IdCliente = idReferencia,
					Moneda = cfe.TipoMoneda,
					Monto = cfe.MontoTotalAPagar.Value - (saldo?.Item2 ?? 0),
					MediosPago = new List<MedioPagoRecibo>(),
					Referencias =
						new List<MovimientoPorComprobante>
							{
								new MovimientoPorComprobante
								{
									IdComprobante = cfe.Id,
									TipoReferenciado = tipoReferencia,
									Monto = cfe.MontoTotalAPagar.Value - (saldo?.Item2 ?? 0)
								}
							}
				};
				// A fully covered document yields an amount of 0, so no receipt is saved.
				if (r.Monto != 0)
				{
					SaveRecibo(td, r);
				}
			}
		}

		#endregion Pagar CFEs
		
		#region Gestión de Saldo A Favor de Cliente

		
		/// <summary>
		/// Each tuple is (id, amount, kind). The amounts are accumulated and compared with the
		/// client's credit balance before each payment is made.
		/// </summary>
		public void UtilizarSaldoAFavor(Cliente entity, string moneda, List<Tuple<long, decimal, TipoReferencia>> listaReferencias, string comentario, ITransactionDescriptor td = null)
		{
			// commit marks that this method owns the transaction, so only then does it roll back,
			// commit and dispose.
			bool commit = false;
			if (td == null)
			{
				commit = true;
				td = dalServices.GetTransactionDescriptor(true);
			}

			// The balance is read once and not re-read as payments consume it.
			decimal saldoCliente = dalServices.GetSaldoACuentaCliente(td, entity.Id, moneda).Saldo;
			
			decimal montoTotal = 0;
			string mensaje = Strings.MensajeSaldoAFavorTitulo;

			try
			{
			// A null list pays nothing, but the log entry is still written with a total of 0.
			if( listaReferencias!= null)
			foreach (var item in listaReferencias)
			{
				montoTotal += item.Item2;
				// Example: with a balance of 500 and items of 300 and 250, the check fails at 550.
				// By then the first payment is already done inside the transaction, so that work
				// is undone only if this method owns the transaction.
				if (montoTotal > saldoCliente)
					throw new ApplicationException(Strings.ErrorMontoSeleccionadoMayorAlSaldoDeCliente);

				if (item.Item3 == TipoReferencia.CfeEmitido)
				{
					// The payment is made first, and the document is then read only to build the
					// log text.
					PagarComprobanteConSaldoACuentaCliente(item.Item1, TipoReferencia.CfeEmitido, item.Item2, comentario, td);
					
					var cfe = dalServices.GetCfeEmitido(td, item.Item1, false, false);

					// A comma separator is added only once the message is longer than five
					// characters.
					if (mensaje.Length > 5)
						mensaje += " ,";

					mensaje += Common.Xml.XmlUtils.DescripcionTipoCfe(cfe.TipoCfe, false, cfe.Cobranza) + Strings.Espacio + cfe.Serie + " - " + cfe.Numero.ToString();
				}
				else if (item.Item3 == TipoReferencia.MovimientoCuentaCliente)
				{
					// The returned text is appended as it is, with no separator.
					mensaje += PagarMovimientoConSaldoACuentaCliente((int)item.Item1, entity, moneda, item.Item2, comentario, td);
				}
			}
			}
			catch
			{
				if (commit)
				{
					td.Transaction.Rollback();
					td.Dispose();
				}
				// When the caller owns the transaction, it stays open for the caller to roll back.
				throw;
			}

			if (commit)
			{
				td.Transaction.Commit();
				td.Dispose();
			}

			// Logging happens after the commit and outside the try, so a logging failure does not
			// undo the payments. The user is shown as "WS" when there is no session user.
			var usuario = GetSessionUser();
			string login = usuario == null ? "WS" : usuario.Login;
			string comentarioBitacora = string.Format(Strings.MensajeSaldoAFavor, moneda, montoTotal, entity.Id, entity.RazonSocial) + mensaje;

			ISecurityServices sec = ServicesFactoryProvider.GetInstance().GetSecurityServices();
			sec.InsertBitacoraUsuario(
				new BitacoraUsuario()
				{
					TipoEntrada = BitacoraUsuarioTiposEntrada.Informacion,
					Comentario = comentarioBitacora,
					Usuario = login,
					RutEmpresa = usuario?.RutEmpresa,
					TipoUsuario = usuario?.Tipo,
					FechaEntrada = DateTime.Now
				});
		}		
		
		#endregion Gestión de Saldo A Favor

		#region Gestión de Saldo A Favor de Proveedor


		/// <summary>
		/// The provider counterpart takes the provider as a Cliente. It checks that the provider's
		/// credit movements add up to the stored account balance, then applies each requested
		/// amount by document kind.
		/// </summary>
		public void UtilizarSaldoAFavorProveedor(Cliente entity, string moneda, List<Tuple<long, decimal, TipoReferencia>> listaReferencias, string comentario, ITransactionDescriptor td = null)
		{
			bool commit = false;
			if (td == null)
			{
				commit = true;
				td = dalServices.GetTransactionDescriptor(true);
			}


			decimal montoTotalUtilizadoDeMovimientos;
			string mensaje;
			try
			{
			var movimientosProveedorConSaldo = dalServices.ObtenerMovimientosQueGeneraronSaldoAFavorProv(td, entity.Id, entity.IdEmpresa, moneda);
			// Having no credit movements at all is an error, reported with a balance of 0.
			if (movimientosProveedorConSaldo == null || movimientosProveedorConSaldo.Count == 0)
				throw new ApplicationException(Strings.ErrorProveedor + entity.Id.ToString() + Strings.TieneSaldo0 + 0.ToString());

						var movTotales = new List<MovimientoPorComprobanteProv>();
			foreach (var item in movimientosProveedorConSaldo)
			{
				// The movements are de-duplicated on IdReferencia, IdComprobante and
				// TipoReferencia, keeping the first one found.
				if (movTotales.Find(m => m.IdReferencia == item.IdReferencia && m.IdComprobante == item.IdComprobante && m.TipoReferencia == item.TipoReferencia) == null)
					movTotales.Add(item);

			}
			var montoTotalMovimientos = movTotales.Sum(m => m.Monto);


			SaldoACuentaProveedor saldoAcuentaProveedor = dalServices.GetSaldoACuentaProveedor(td, entity.Id, moneda);


			// This is a snapshot used for the running-total check, while
			// saldoAcuentaProveedor.Saldo itself is decreased and saved after each item.
			decimal saldoTotalProveedor = saldoAcuentaProveedor.Saldo;

			// Precondition: the de-duplicated sum must equal the stored provider balance exactly,
			// or nothing is applied.
			if (montoTotalMovimientos != saldoAcuentaProveedor.Saldo)
				throw new ApplicationException(Strings.ErrorProveedor + entity.Id.ToString() + Strings.TieneSaldo0 + montoTotalMovimientos.ToString());

			montoTotalUtilizadoDeMovimientos = 0;
			mensaje = Strings.MensajeSaldoAFavorTitulo;



			if (listaReferencias != null)
			{
				foreach (var item in listaReferencias)
				{
					montoTotalUtilizadoDeMovimientos += item.Item2;
					if (montoTotalUtilizadoDeMovimientos > saldoTotalProveedor)
						throw new ApplicationException(Strings.ErrorSaldoMontoUsado);


				// Kinds not listed here only add to the running total.
				switch (item.Item3)
				{
					case TipoReferencia.CfeRecibido:

						var cfeRecibido = dalServices.GetCfeRecibido(td,item.Item1, false, false);
						var saldoDoc = dalServices.GetSaldoProv(td, cfeRecibido.Id, TipoReferencia.CfeRecibido);

						// The amount still open (total minus covered) must cover the request.
						// Example: a total of 1000 with 600 covered allows up to 400, and using
						// 400 reaches 1000, so the fully-used flag is set.
						if (saldoDoc != null && (cfeRecibido.MontoTotalAPagar - saldoDoc.Item2) >= item.Item2)
						{
							decimal montoTotalUtilizado = (decimal)(saldoDoc.Item2 + item.Item2);
							dalServices.UpdateSaldoProv(td, cfeRecibido.Id, montoTotalUtilizado == (decimal)cfeRecibido.MontoTotalAPagar,
								montoTotalUtilizado, TipoReferencia.CfeRecibido);

							var montoUsado = item.Item2;

							// Links the used amount to the credit movements in movTotales.
							InsertarRelacionMontoUsadosSaldoAFavor(td, montoUsado, movTotales, cfeRecibido.Id, TipoReferencia.CfeRecibido);


							saldoAcuentaProveedor.Saldo -= item.Item2;
							// The in-memory balance is decreased and then saved after every item,
							// so later items see the reduced value.
							dalServices.UpdateSaldoACuentaProveedor(td, saldoAcuentaProveedor, cfeRecibido.IdEmpresa);

							// Registrar Log Caché referencia a proveedor
							this.InvalidateProviderDebtLocked(td, entity.IdEmpresa, entity.Id, cfeRecibido.TipoMoneda);

						}
						else
						{
							throw new ApplicationException(Strings.ErrorSaldoRegistro);
						}

						if (mensaje.Length > 5)
							mensaje += " ,";

						mensaje += Common.Xml.XmlUtils.DescripcionTipoCfe(cfeRecibido.TipoCfe, false, cfeRecibido.Cobranza) + Strings.Espacio + cfeRecibido.Serie + " - " + cfeRecibido.Numero.ToString();
						break;

					case TipoReferencia.CfneRecibido:
						var cfneRecibido = dalServices.GetCfneRecibido(td, item.Item1, false);
						var saldoCfneProveedor = dalServices.GetSaldoProv(td, cfneRecibido.Id, TipoReferencia.CfneRecibido);


						// This applies the same coverage rule as for received CFEs.
						if (saldoCfneProveedor != null && (cfneRecibido.MontoTotalAPagar - saldoCfneProveedor.Item2) >= item.Item2)
						{
							decimal montoTotalUtilizado = (decimal)(saldoCfneProveedor.Item2 + item.Item2);

							dalServices.UpdateSaldoProv(td, cfneRecibido.Id, montoTotalUtilizado == (decimal)cfneRecibido.MontoTotalAPagar,
								montoTotalUtilizado, TipoReferencia.CfneRecibido);

							var montoUsado = item.Item2;
							InsertarRelacionMontoUsadosSaldoAFavor(td, montoUsado, movTotales, cfneRecibido.Id, TipoReferencia.CfneRecibido);


							saldoAcuentaProveedor.Saldo -= item.Item2;
							dalServices.UpdateSaldoACuentaProveedor(td, saldoAcuentaProveedor, cfneRecibido.IdEmpresa);

							// Registrar Log Caché referencia a proveedor
							this.InvalidateProviderDebtLocked(td, entity.IdEmpresa, entity.Id, cfneRecibido.TipoMoneda);

						}
						else
						{
							throw new ApplicationException(Strings.ErrorSaldoRegistro);
						}

						if (mensaje.Length > 5)
							mensaje += " ,";

						// The series and its dash are left out when the series is empty.
						mensaje += Common.Xml.XmlUtils.DescripcionTipoCfne(cfneRecibido.TipoCfe, false) + Strings.Espacio + (string.IsNullOrEmpty(cfneRecibido.Serie) ? "" : (cfneRecibido.Serie + " - ")) + cfneRecibido.Numero.ToString();
						break;

					case TipoReferencia.MovimientoCuentaProveedor:
							// selecciona la fecha del balance
							DateTime fechaDesde = dalServices.GetFechaBalanceInicialProveedor(td, entity.Id, moneda).Value;
							List<MovimientoCuentaProveedor> movimientosProveedor = dalServices.GetMovimientosProveedor(td, entity.Id, moneda, fechaDesde, DateTime.Now);
							decimal saldoAUsar = item.Item2;
							if (movimientosProveedor != null)
							{
								// DESCONTAR SALDO A FAVOR ANTERIOR
								foreach (var movimiento in movimientosProveedor)
								{
									// Only credit movements whose paid-amount record exists and is
									// flagged as not fully used are consumed, in the order the DAL
									// returns them.
									if (movimiento.MontoHaber.HasValue && movimiento.MontoHaber.Value > 0)
                                {
										// Tengo que ver que no se haya contabilizado antes por si hubo error en transacciones anteriores
										var saldoMovimiento = dalServices.GetSaldoProv(td, movimiento.Id, TipoReferencia.MovimientoCuentaProveedor);
										if (saldoMovimiento != null && saldoMovimiento.Item1.HasValue && saldoMovimiento.Item1.Value==false)
										{
											// Example: MontoHaber 500 with 200 used and 400
											// requested uses 300. The movement then reaches 500
											// and is flagged full, and 100 is left for the next
											// movement.
											decimal montoHaber = movimiento.MontoHaber.GetValueOrDefault() - (saldoMovimiento?.Item2).GetValueOrDefault();
											decimal montoAUsar = montoHaber > saldoAUsar ? saldoAUsar : montoHaber;
											decimal montoTotalUtilizado = (saldoMovimiento.Item2.GetValueOrDefault() + montoAUsar);
											dalServices.UpdateSaldoProv(td, movimiento.Id, montoTotalUtilizado == movimiento.MontoHaber, montoTotalUtilizado,
												TipoReferencia.MovimientoCuentaProveedor);

												var montoUsado = montoAUsar;
												InsertarRelacionMontoUsadosSaldoAFavor(td, montoUsado, movTotales, movimiento.Id, TipoReferencia.MovimientoCuentaProveedor);


											saldoAcuentaProveedor.Saldo -= montoAUsar;
											dalServices.UpdateSaldoACuentaProveedor(td, saldoAcuentaProveedor, movimiento.IdEmpresa);

											// Registrar Log Caché referencia a proveedor
											this.InvalidateProviderDebtLocked(td, entity.IdEmpresa, entity.Id, movimiento.Moneda);

											if (mensaje.Length > 0)
												mensaje += " ,";

											mensaje += String.Concat(Strings.And, movimiento.Descripcion, movimiento.Fecha.HasValue ? String.Format(Strings.YiSe, movimiento.Fecha.Value) : "");

												saldoAUsar -= montoAUsar;
											if (saldoAUsar <= 0)
												break;
										}
									}
								}
								// Leftover unallocated credit is an error. A null movement list
								// skips this check.
								if (saldoAUsar > 0)
									throw new ApplicationException(Strings.ErrorSaldoDefecto);
							}
						break;
					}
				}
			}
			}
			catch
			{
				if (commit)
				{
					td.Transaction.Rollback();
					td.Dispose();
				}
				throw;
			}
			
			if (commit)
			{
				td.Transaction.Commit();
				td.Dispose();
			}

			// The provider log records the summed requested amounts, not the amounts applied per
			// movement.
			var usuario = GetSessionUser();
			string login = usuario == null ? "WS" : usuario.Login;
			string comentarioBitacora = string.Format(Strings.MensajeSaldoAFavorProveedor, moneda, montoTotalUtilizadoDeMovimientos, entity.Id, entity.RazonSocial) + mensaje;

			ISecurityServices sec = ServicesFactoryProvider.GetInstance().GetSecurityServices();
			sec.InsertBitacoraUsuario(
				new BitacoraUsuario()
				{
					TipoEntrada = BitacoraUsuarioTiposEntrada.Informacion,
					Comentario = comentarioBitacora,
					Usuario = login,
					RutEmpresa = usuario?.RutEmpresa,
					TipoUsuario = usuario?.Tipo,
					FechaEntrada = DateTime.Now
				});
		}

		#endregion Gestión de Saldo A Favor de Proveedor
	}
}
