/*
 * Turns a batch of received CFEs into journal lines written to swFile, one field per separador,
 * with account codes taken from the ExportacionMemoryCompras configuration. Remitos, e-boletas,
 * annulled documents and, when requested, cobranza documents are skipped. Each other CFE gets
 * debit lines per tax category, VAT lines, retention lines and a closing credit line with its
 * total, while resguardos get one line per retention plus up to two credit lines.
 * SumRetencionesPercepciones runs first for each CFE because its outputs feed the retention lines
 * and the resguardo amounts. Debe entries found by IndFact and client codes found by issuer RUC
 * are kept for the whole batch, so later CFEs reuse them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Entities;
using BelreVex.Cfe.Common.Services;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Core.Services
{
	public partial class EntityServices : BaseServices, IEntityServices
	{
		/// <summary>
		/// Exporta el diario en un csv en el formato indicado por memoryExport
		/// </summary>
		private void WritePurchasesExport(List<CfeRecibido> cfesRecibidos, ExportacionMemoryCompras memoryExport, TextWriter swFile, char separador, bool exportarCFEsResguardoConCobranza)
		{
			// Debe entries found by IndFact and shared by all CFEs of the batch. Each one is
			// looked up the first time a CFE needs that category and reused afterwards, so a
			// missing configuration entry only throws once some CFE has an amount in that
			// category.
			ExportacionMemoryDebeCompras debeCompBasica = null;
			ExportacionMemoryDebeCompras debeCompMinima = null;
			ExportacionMemoryDebeCompras debeCompNoGravado = null;
			ExportacionMemoryDebeCompras debeCompExpoYAsimilados = null;
			ExportacionMemoryDebeCompras debeCompIvaEnSuspenso = null;
			ExportacionMemoryDebeCompras debeCompPercepcionIVA = null;
			ExportacionMemoryDebeCompras debeCompNoFacturable = null;
			// A null list writes nothing. A non-null empty list makes Min below throw, so callers
			// must pass at least one CFE.
			if (cfesRecibidos != null)
			{
				List<DateTime> fechasCFERecibidos = cfesRecibidos.Select(x => x.FechaComprobante).ToList();
				DateTime fechaMinimaCFERecibidos = fechasCFERecibidos.Min();
				// TimeSpan.Days counts whole days, so documents dated Jan 1 and Feb 1 (31 days
				// apart) pass, while Jan 1 and Feb 2 (32 days) throw before any line is written.
				if (fechasCFERecibidos.Max().Subtract(fechaMinimaCFERecibidos).Days > 31)
					throw new ApplicationException("CFE Recibidos contiene CFEs con más de 32 días de diferencia entre si.");

				// Each cache is keyed by document type plus RUC, one per purpose, because each
				// stores a different code. The gasto cache stores the raw CodigoGasto, with the fallback
				// applied only when it is read, because the fallback depends on the category. The
				// proveedor cache stores the raw CodigoProveedor, which may be null, and applies
				// the default when it is read.
				Dictionary<string, string> cachePorRucEnGasto = new Dictionary<string, string>();
				Dictionary<string, string> cachePorRucEnProveedor = new Dictionary<string, string>();
				// Keyed like the other two caches, but it stores the client's CodigoContable for
				// the resguardo retention credit line. There is no default, so a null code removes
				// the placeholder from the account.
				Dictionary<string, string> cachePorRucEnRetenciones = new Dictionary<string, string>();

				// One filter object is reused for every client search, and only NroDocumento
				// changes, set to the issuer RUC just before each search. The company id comes
				// from the first CFE, so searches for every CFE use that company.
				ClientesFilter cliFilt = new ClientesFilter()
				{
					IdEmpresa = cfesRecibidos.First().IdEmpresa,
					TipoDocumento = (int)TiposDeDocumentoCliente.RucNacional
				};
				foreach (CfeRecibido cfe in cfesRecibidos)
				{
					// Delivery notes (remitos, including export and contingency variants) and
					// e-boletas produce no lines at all.
					if (cfe.TipoCfe == CfeTypes.ERemito ||
						cfe.TipoCfe == CfeTypes.ERemitoExp ||
						cfe.TipoCfe == CfeTypes.ERemitoContingencia ||
						cfe.TipoCfe == CfeTypes.ERemitoExpContingencia ||
						XmlUtils.EsEBoleta(cfe.TipoCfe))
						continue;
					// Annulled documents are skipped whether the annulment is recorded by a report
					// id or by the state.
					if (cfe.IdReporteCfeAnulado.HasValue || cfe.Estado == EstadoCfeRecibido.Anulado)
						continue;
					if (!exportarCFEsResguardoConCobranza && (cfe.Cobranza ?? false))//si no hay que exportar los CFE recibidos de resguardo con cobranza, salteo procesar el cfe. siempre que cobranza = true
						continue;

					#region Obtengo los totales de retenciones y totales de resguardos si tuviera

					TotalesRetencPercep[] totalesRetenciones = null;
					Totales_ResgRetencPercep[] totalesResguadros = null;
					// Both arrays are passed by ref, and whatever this call leaves in them drives
					// the retention loops below. The return value is the sum that the resguardo
					// credit-fiscal line compares against TotalCreditosFiscales.
					decimal totalCreditosFiscales = SumRetencionesPercepciones(cfe, ref totalesRetenciones, ref totalesResguadros);

					#endregion Obtengo los totales de retenciones y totales de resguardos si tuviera
					// The CFE's currency must have an entry in memoryExport.Monedas. A null
					// Monedas list or an unknown currency aborts the whole export.
					ExportacionMemoryMoneda monedaSegunCfe = memoryExport.Monedas?.Find(mon => mon.TipoMoneda == cfe.TipoMoneda);
					if (monedaSegunCfe == null) throw new ApplicationException("No se reconoce el codigo de moneda: " + cfe.TipoMoneda);
					// Trims the code on the shared configuration object itself, so every later
					// [$MN] replacement in this export uses the trimmed value.
					monedaSegunCfe.CodigoRubro = monedaSegunCfe.CodigoRubro.Trim();

					// Everything other than resguardos (invoices, debit and credit notes) takes
					// this branch. Resguardos only produce retention lines and their credit lines,
					// in the else branch.
					if (cfe.TipoCfe != CfeTypes.EResguardo && cfe.TipoCfe != CfeTypes.EResguardoContingencia)
					{
						#region cfes de venta, nota de crédito y nota de debito.

						// DEBE

						if (memoryExport.Debe == null)
							throw new ApplicationException("Establezca que rubros utilizar antes de exportar.");

						if (memoryExport.Haber == null)
							throw new ApplicationException("Establezca que rubros utilizar antes de exportar.");

						// Documents with no total or a zero total produce no lines. This check
						// runs only after the Debe and Haber checks above, so missing
						// configuration still aborts the export for them.
						if (!cfe.MontoTotalAPagar.HasValue || cfe.MontoTotalAPagar.Value == decimal.Zero)
							continue;
						// One flag per amount category, set when that category's debit line has
						// been written. They are what move the line loop below from one category
						// to the next.
						bool tasaBasicaYaExportada = false;
						bool tasaMinimaYaExportada = false;
						bool noGravadoYaExportado = false;
						bool noFacturableYaExportado = false;
						bool expoAsimiladosYaExportado = false;
						bool percepcionIvaYaExportado = false;
						bool ivaEnSuspensoYaExportado = false;

						// Writes back to the CFE object: a missing payment method is treated as
						// cash. That choice decides both codigoCaja and the Caja/Acreedores
						// account of the credit line.
						if (cfe.FormaPago == null)
							cfe.FormaPago = FormaPago.Contado;
						// This is the last column of every line written for this CFE. Cobranza
						// documents use LibroCobranzas; others use LibroContado for cash and
						// LibroCredito for any other payment method.
						string codigoCaja = "";
						if (cfe.Cobranza ?? false)
						{
							codigoCaja = memoryExport.LibroCobranzas;
							if (codigoCaja == null)
								throw new ApplicationException("No se reconoce el codigo de rubro para caja a cobrar.");
						}
						else
						{
							codigoCaja = cfe.FormaPago == FormaPago.Contado ? memoryExport.LibroContado : memoryExport.LibroCredito;
							if (codigoCaja == null)
								throw new ApplicationException(string.Format("No se reconoce el codigo para la forma de pago: {0}", cfe.FormaPago));
						}

						bool esNotaDeCredito = XmlUtils.EsNotaCredito(cfe.TipoCfe);

						bool mostrarLineaDebe = true;
						// Kept per CFE. Once a client search has run, the proveedor placeholder of
						// the credit line reuses the result, while the gasto placeholder searches
						// again on each of its cache misses.
						Cliente cliente = null;

						// Writes one debit line per pass. A cobranza CFE gets a single line
						// carrying the whole total on the acreedores account. Otherwise each pass
						// takes the first category with an amount and no flag, in the order basic,
						// minimum, no gravado, no facturable, export, perception, suspended VAT.
						// Example: basic net 1000 and no gravado 200 give two lines, 1000 on the
						// IndFact -1 RubroVenta and 200 on the IndFact -3 one.
						while (mostrarLineaDebe)
						{
							// Fecha

							swFile.Write(cfe.FechaComprobante.ToString("dd/MM/yyyy"));
							swFile.Write(separador);

							string rubroDeGasto = null;
							string unidad = "";
							if (cfe.Cobranza ?? false)
							{
								if (string.IsNullOrEmpty(memoryExport.Haber.Acreedores))
									throw new ApplicationException("No se reconoce el codigo de cuenta para acreedores");
								unidad = memoryExport.Haber.Acreedores.Replace("[$MN]", monedaSegunCfe.CodigoRubro);
								if (unidad.Contains("__RUBRO_PROVEEDOR"))
								{
									// For cobranza CFEs the proveedor cache is filled here, so the
									// credit line of the same CFE and later CFEs from the same
									// issuer reuse the stored CodigoProveedor without a new
									// search.
									if (!cachePorRucEnProveedor.ContainsKey(((int)TiposDeDocumentoCliente.RucNacional).ToString() + cfe.RucEmisor))
									{
										if (cliente == null)
										{
											cliFilt.NroDocumento = cfe.RucEmisor;
											cliente = Cliente.BuscarClientes(cliFilt, false, false)?.First();
										}

										unidad = unidad.Replace(@"__RUBRO_PROVEEDOR", cliente?.CodigoProveedor ?? memoryExport.Haber.RubroDeProveedorPorDefecto);
										cachePorRucEnProveedor.Add(((int)TiposDeDocumentoCliente.RucNacional).ToString() + cfe.RucEmisor, cliente?.CodigoProveedor);
									}
									else
										unidad = unidad.Replace(@"__RUBRO_PROVEEDOR", cachePorRucEnProveedor[((int)TiposDeDocumentoCliente.RucNacional).ToString() + cfe.RucEmisor] ?? memoryExport.Haber.RubroDeProveedorPorDefecto); //Unidad
								}
							}
							else
							{
								// This chain only picks the account; the matching chain further
								// down picks the amount and sets the flags. Both chains must test
								// the categories in the same order and with the same conditions,
								// or a line would pair one category's account with another
								// category's amount.
								if (cfe.MontoNetoIvaTasaBasica != null && cfe.MontoNetoIvaTasaBasica > 0 && !tasaBasicaYaExportada)
								{
									if (debeCompBasica == null)
									{
										debeCompBasica = memoryExport.Debe.Find(deb => deb.IndFact == -1);
										if (debeCompBasica == null)
											throw new ApplicationException("No se reconoce el código de rubro de debe para CFE de Venta con alícuota básica.");
									}
									unidad = debeCompBasica.RubroVenta;
									rubroDeGasto = debeCompBasica.RubroDeGastoPorDefecto;
								}
								else if (cfe.MontoNetoIvaTasaMinima != null && cfe.MontoNetoIvaTasaMinima > 0 && !tasaMinimaYaExportada)
								{
									if (debeCompMinima == null)
									{
										debeCompMinima = memoryExport.Debe.Find(deb => deb.IndFact == -2);
										if (debeCompMinima == null)
											throw new ApplicationException("No se reconoce el código de rubro para CFE de Venta con alícuota mínima.");
									}
									unidad = debeCompMinima.RubroVenta;
									rubroDeGasto = debeCompMinima.RubroDeGastoPorDefecto;
								}
								else if (cfe.MontoNoGravado != null && cfe.MontoNoGravado > 0 && !noGravadoYaExportado)
								{
									if (debeCompNoGravado == null)
									{
										debeCompNoGravado = memoryExport.Debe.Find(deb => deb.IndFact == -3);
										if (debeCompNoGravado == null)
											throw new ApplicationException("No se reconoce el código de rubro para CFE de Venta sin alicuota");
									}
									unidad = debeCompNoGravado.RubroVenta;
									rubroDeGasto = debeCompNoGravado.RubroDeGastoPorDefecto;
								}
								else if (cfe.MontoNoFacturable != null && !cfe.MontoNoFacturable.Value.Equals(decimal.Zero) && !noFacturableYaExportado)
								{
									if (debeCompNoFacturable == null)
									{
										debeCompNoFacturable = memoryExport.Debe.Find(deb => deb.IndFact == -4);
										if (debeCompNoFacturable == null)
											throw new ApplicationException("No se reconoce el código de rubro para CFE de Venta No facturable");
									}
									unidad = debeCompNoFacturable.RubroVenta;
									rubroDeGasto = debeCompNoFacturable.RubroDeGastoPorDefecto;
								}
								else if (cfe.MontoExportacionYAsimilados != null && cfe.MontoExportacionYAsimilados > 0 && !expoAsimiladosYaExportado)
								{
									if (debeCompExpoYAsimilados == null)
									{
										debeCompExpoYAsimilados = memoryExport.Debe.Find(deb => deb.IndFact == -5);
										if (debeCompExpoYAsimilados == null)
											throw new ApplicationException("No se reconoce el código de rubro para CFE de Venta con alícuota cero.");
									}
									unidad = debeCompExpoYAsimilados.RubroVenta;
									rubroDeGasto = debeCompExpoYAsimilados.RubroDeGastoPorDefecto;
								}
								else if (cfe.MontoImpuestoPercibido != null && cfe.MontoImpuestoPercibido > 0 && !percepcionIvaYaExportado)
								{
									if (debeCompPercepcionIVA == null)
									{
										debeCompPercepcionIVA = memoryExport.Debe.Find(deb => deb.IndFact == -6);
										if (debeCompPercepcionIVA == null)
											throw new ApplicationException("No se reconoce el código de rubro para CFE de Venta con percepcion de IVA.");
									}
									unidad = debeCompPercepcionIVA.RubroVenta;
									rubroDeGasto = debeCompPercepcionIVA.RubroDeGastoPorDefecto;
								}
								else if (cfe.MontoIvaEnSuspenso != null && cfe.MontoIvaEnSuspenso > 0 && !ivaEnSuspensoYaExportado)
								{
									if (debeCompIvaEnSuspenso == null)
									{
										debeCompIvaEnSuspenso = memoryExport.Debe.Find(deb => deb.IndFact == -7);
										if (debeCompIvaEnSuspenso == null)
											throw new ApplicationException("No se reconoce el código de rubro para CFE de Venta con IVA en suspenso.");
									}
									unidad = debeCompIvaEnSuspenso.RubroVenta;
									rubroDeGasto = debeCompIvaEnSuspenso.RubroDeGastoPorDefecto;
								}
							}
							// [$MN] in a configured account becomes the currency's CodigoRubro,
							// e.g. "1.1.[$MN]" with code "02" gives "1.1.02".
							unidad = unidad.Replace("[$MN]", monedaSegunCfe.CodigoRubro);

							// The placeholder is replaced by the issuer's CodigoGasto, or by the
							// category's RubroDeGastoPorDefecto when the client has none or is not
							// found. On a cobranza line, or when that default is unset,
							// rubroDeGasto is null and the export aborts.
							if (unidad.Contains("__RUBRO_PROVEEDOR"))
							{
								if (rubroDeGasto == null)
									throw new ApplicationException("No se reconoce el código de rubro para 'Rubro de gasto' no puede venir vacio. Por favor revise la consulta del metodo exportado.");

								if (!cachePorRucEnGasto.ContainsKey(((int)TiposDeDocumentoCliente.RucNacional).ToString() + cfe.RucEmisor))
								{
									cliFilt.NroDocumento = cfe.RucEmisor;
									cliente = Cliente.BuscarClientes(cliFilt, false, false)?.First();
									unidad = unidad.Replace(@"__RUBRO_PROVEEDOR", cliente?.CodigoGasto ?? rubroDeGasto);
									cachePorRucEnGasto.Add(((int)TiposDeDocumentoCliente.RucNacional).ToString() + cfe.RucEmisor, cliente?.CodigoGasto);
								}
								else
									unidad = unidad.Replace(@"__RUBRO_PROVEEDOR", cachePorRucEnGasto[((int)TiposDeDocumentoCliente.RucNacional).ToString() + cfe.RucEmisor] ?? rubroDeGasto); //Unidad
							}

							// Debit lines put the account in the second column followed by two
							// separators. The credit line writes two separators first, so its
							// account lands one column further right.
							swFile.Write(unidad);
							swFile.Write(separador);
							swFile.Write(separador);

							WriteCfeHeader(swFile, null, cfe, separador, monedaSegunCfe);

							// Cobranza lines take the whole MontoTotalAPagar. Otherwise this chain
							// repeats the account chain's order and sets the category flag, and
							// that flag is what advances the loop.
							decimal importe = decimal.Zero;
							if ((cfe.Cobranza ?? false))
							{
								importe = cfe.MontoTotalAPagar.Value;
							}
							else if (cfe.MontoNetoIvaTasaBasica != null && cfe.MontoNetoIvaTasaBasica > 0 && !tasaBasicaYaExportada)
							{
								tasaBasicaYaExportada = true;
								importe = cfe.MontoNetoIvaTasaBasica.Value;
							}
							else if (cfe.MontoNetoIvaTasaMinima != null && cfe.MontoNetoIvaTasaMinima > 0 && !tasaMinimaYaExportada)
							{
								tasaMinimaYaExportada = true;
								importe = cfe.MontoNetoIvaTasaMinima.Value;
							}
							else if (cfe.MontoNoGravado != null && cfe.MontoNoGravado > 0 && !noGravadoYaExportado)
							{
								noGravadoYaExportado = true;
								importe = cfe.MontoNoGravado.Value;
							}
							else if (cfe.MontoNoFacturable != null && cfe.MontoNoFacturable != decimal.Zero && !noFacturableYaExportado)
							{
								noFacturableYaExportado = true;
								importe = cfe.MontoNoFacturable.Value;
							}
							else if (cfe.MontoExportacionYAsimilados != null && cfe.MontoExportacionYAsimilados > 0 && !expoAsimiladosYaExportado)
							{
								expoAsimiladosYaExportado = true;
								importe = cfe.MontoExportacionYAsimilados.Value;
							}
							else if (cfe.MontoImpuestoPercibido != null && cfe.MontoImpuestoPercibido > 0 && !percepcionIvaYaExportado)
							{
								percepcionIvaYaExportado = true;
								importe = cfe.MontoImpuestoPercibido.Value;
							}
							else if (cfe.MontoIvaEnSuspenso != null && cfe.MontoIvaEnSuspenso > 0 && !ivaEnSuspensoYaExportado)
							{
								ivaEnSuspensoYaExportado = true;
								importe = cfe.MontoIvaEnSuspenso.Value;
							}
							// Credit notes are written with the sign flipped, e.g. 1000 becomes
							// -1000.00. The VAT, retention and credit lines of the same CFE do the
							// same.
							decimal importeAMostrar = esNotaDeCredito ? importe * -1 : importe;
							// Invariant culture keeps '.' as the decimal mark whatever the machine
							// culture or separator, so 1234.5 is written as 1234.50.
							swFile.Write(importeAMostrar.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
							swFile.Write(separador);

							// After WriteSeparator, the exchange-rate column holds 0 for UYU
							// documents. Any other currency gets TipoCambio with five decimals, or
							// 0.00000 when the rate is missing.
							WriteSeparator(swFile, separador);

							//TipoCambio
							if (cfe.TipoMoneda == "UYU")
								swFile.Write(0);
							else
								swFile.Write((cfe.TipoCambio ?? decimal.Zero).ToString("0.00000", System.Globalization.CultureInfo.InvariantCulture));
							swFile.Write(separador);
							//CodigoCaja
							swFile.Write(codigoCaja);
							swFile.Write(System.Environment.NewLine);
							// The loop stops after the single cobranza line, or once every
							// category is null, non-positive (zero for no facturable) or already
							// written. The exit test runs after writing, so each CFE reaching the
							// loop writes at least one line.
							if (cfe.Cobranza ?? false)
								mostrarLineaDebe = false;
							else if ((
										cfe.MontoNetoIvaTasaBasica == null || cfe.MontoNetoIvaTasaBasica <= decimal.Zero || tasaBasicaYaExportada) &&
										(cfe.MontoNetoIvaTasaMinima == null || cfe.MontoNetoIvaTasaMinima <= decimal.Zero || tasaMinimaYaExportada) &&
										(cfe.MontoExportacionYAsimilados == null || cfe.MontoExportacionYAsimilados <= decimal.Zero || expoAsimiladosYaExportado) &&
										(cfe.MontoImpuestoPercibido == null || cfe.MontoImpuestoPercibido <= decimal.Zero || percepcionIvaYaExportado) &&
										(cfe.MontoNoFacturable == null || cfe.MontoNoFacturable == decimal.Zero || noFacturableYaExportado) &&
										(cfe.MontoNoGravado == null || cfe.MontoNoGravado <= decimal.Zero || noGravadoYaExportado) &&
										(cfe.MontoIvaEnSuspenso == null || cfe.MontoIvaEnSuspenso <= decimal.Zero || ivaEnSuspensoYaExportado)
										)
								mostrarLineaDebe = false;
						}

						// Writes the VAT lines for basic and minimum rates with RubroIva. It uses
						// debeCompBasica and debeCompMinima, looking them up if not found yet. The flags
						// are reset so they can track the VAT lines.
						if (cfe.MontoNetoIvaTasaBasica > decimal.Zero || cfe.MontoNetoIvaTasaMinima > decimal.Zero)
						{
							// The lookups are needed here too because a cobranza CFE never passes
							// through the debit chain that would otherwise have found these
							// entries.
							if (debeCompBasica == null && cfe.MontoNetoIvaTasaBasica > 0)
								debeCompBasica = memoryExport.Debe.Find(deb => deb.IndFact == -1) ?? throw new ApplicationException("No se reconoce el código de rubro de debe para CFE de Venta con alícuota básica.");
							if (debeCompMinima == null && cfe.MontoNetoIvaTasaMinima > 0)
								debeCompMinima = memoryExport.Debe.Find(deb => deb.IndFact == -2) ?? throw new ApplicationException("No se reconoce el código de rubro para CFE de Venta con alícuota mínima.");
							mostrarLineaDebe = true;
							tasaBasicaYaExportada = false;
							tasaMinimaYaExportada = false;
							while (mostrarLineaDebe)
							{
								//Fecha
								swFile.Write(cfe.FechaComprobante.ToString("dd/MM/yyyy"));
								swFile.Write(separador);

								if (cfe.MontoNetoIvaTasaBasica != null && cfe.MontoNetoIvaTasaBasica > 0 && !tasaBasicaYaExportada)
									swFile.Write(debeCompBasica.RubroIva);
								else if (cfe.MontoNetoIvaTasaMinima != null && cfe.MontoNetoIvaTasaMinima > 0 && !tasaMinimaYaExportada)
									swFile.Write(debeCompMinima.RubroIva);
								swFile.Write(separador);

								swFile.Write(separador);

								WriteCfeHeader(swFile, null, cfe, separador, monedaSegunCfe);

								// The amount is the VAT total, not the net amount that chose the
								// line: a basic net of 1000 with TotalIvaTasaBasica 220 writes
								// 220.00. A null VAT total writes 0.00.
								decimal impIVA = decimal.Zero;
								if (cfe.MontoNetoIvaTasaBasica != null && cfe.MontoNetoIvaTasaBasica > 0 && !tasaBasicaYaExportada)
								{
									tasaBasicaYaExportada = true;
									impIVA = cfe.TotalIvaTasaBasica ?? decimal.Zero;
								}
								else if (cfe.MontoNetoIvaTasaMinima != null && cfe.MontoNetoIvaTasaMinima > 0 && !tasaMinimaYaExportada)
								{
									tasaMinimaYaExportada = true;
									impIVA = cfe.TotalIvaTasaMinima ?? decimal.Zero;
								}
								decimal importeVAMostrar = esNotaDeCredito ? impIVA * -1 : impIVA;
								swFile.Write(importeVAMostrar.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
								swFile.Write(separador);

								WriteSeparator(swFile, separador);

								//TipoCambio
								if (cfe.TipoMoneda == "UYU")
									swFile.Write(0);
								else
									swFile.Write((cfe.TipoCambio ?? decimal.Zero).ToString("0.00000", System.Globalization.CultureInfo.InvariantCulture));
								swFile.Write(separador);
								//Caja
								swFile.Write(codigoCaja);

								swFile.Write(System.Environment.NewLine);

								// Ends after at most two lines, one per rate with a positive net
								// amount.
								if ((cfe.MontoNetoIvaTasaBasica == null || cfe.MontoNetoIvaTasaBasica <= decimal.Zero || tasaBasicaYaExportada) &&
									(cfe.MontoNetoIvaTasaMinima == null || cfe.MontoNetoIvaTasaMinima <= decimal.Zero || tasaMinimaYaExportada))
									mostrarLineaDebe = false;
							}
						}

						// Only CFEs whose retention totals were filled get these lines. Each line
						// uses the RetencionDebe entry whose Codigo matches the parsed retention
						// code, and the same cash book column as the other lines.
						if (totalesRetenciones != null)
						{
							if (memoryExport.RetencionDebe == null)
								throw new ApplicationException("Establezca que rubros utilizar antes de exportar.");

							foreach (var totales in totalesRetenciones)
							{
								int tasa;

								// CodRet is normalized before parsing: every ".0" and "_" is
								// removed and spaces are trimmed, so "_123.0 " gives 123. Text
								// that still fails to parse leaves tasa at 0, which then has to
								// match a RetencionDebe entry with Codigo 0.
								int.TryParse(totales.CodRet.Replace(".0", "").Replace("_", "").Trim(), out tasa);
								// Entries with this code produce no line. The resguardo loop skips
								// the same code.
								if (tasa == 2181416)
									continue;

								swFile.Write(cfe.FechaComprobante.ToString("dd/MM/yyyy"));
								swFile.Write(separador);

								// A retention code without a configured account aborts the export,
								// with the code named in the message.
								ExportacionMemoryDebeRetencionCompras debe = memoryExport.RetencionDebe.Find(dR => dR.Codigo == tasa);
								if (debe == null)
									throw new ApplicationException($"No se reconoce el código de rubro para CFE de compra con retención o percepción con tasa {tasa}.");

								swFile.Write(debe.Rubro);

								swFile.Write(separador);

								swFile.Write(separador);

								WriteCfeHeader(swFile, null, cfe, separador, monedaSegunCfe);

								decimal importeVAMostrar = esNotaDeCredito ? totales.ValRetPerc * -1 : totales.ValRetPerc;
								swFile.Write(importeVAMostrar.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
								swFile.Write(separador);

								WriteSeparator(swFile, separador);

								//TipoCambio
								if (cfe.TipoMoneda == "UYU")
									swFile.Write(0);
								else
									swFile.Write((cfe.TipoCambio ?? decimal.Zero).ToString("0.00000", System.Globalization.CultureInfo.InvariantCulture));
								swFile.Write(separador);

								swFile.Write(codigoCaja);

								swFile.Write(System.Environment.NewLine);
							}
						}

						// HABER
						swFile.Write(cfe.FechaComprobante.ToString("dd/MM/yyyy"));
						swFile.Write(separador);
						swFile.Write(separador);

						string codigoCuenta = "";
						// A null payment method was already set to Contado above, so only cash
						// documents use Caja. Credit and any other method use Acreedores.
						if (cfe.FormaPago.GetValueOrDefault() == FormaPago.Contado)
						{
							if (string.IsNullOrEmpty(memoryExport.Haber.Caja))
								throw new ApplicationException("No se reconoce el código de cuenta en haber de CAJA.");
							codigoCuenta = memoryExport.Haber.Caja.Replace("[$MN]", monedaSegunCfe.CodigoRubro);
						}
						else
						{
							if (string.IsNullOrEmpty(memoryExport.Haber.Acreedores))
								throw new ApplicationException("No se reconoce el codigo de cuenta para acreedores");
							codigoCuenta = memoryExport.Haber.Acreedores.Replace("[$MN]", monedaSegunCfe.CodigoRubro);
						}

						if (codigoCuenta.Contains("__RUBRO_PROVEEDOR"))
						{
							// Uses the same proveedor cache as the cobranza debit line. The search
							// reuses cliente when a debit line of this CFE has already found it.
							if (!cachePorRucEnProveedor.ContainsKey(((int)TiposDeDocumentoCliente.RucNacional).ToString() + cfe.RucEmisor))
							{
								if (cliente == null)
								{
									cliFilt.NroDocumento = cfe.RucEmisor;
									cliente = Cliente.BuscarClientes(cliFilt, false, false)?.First();
								}
								codigoCuenta = codigoCuenta.Replace(@"__RUBRO_PROVEEDOR", cliente?.CodigoProveedor ?? memoryExport.Haber.RubroDeProveedorPorDefecto); //Unidad
								cachePorRucEnProveedor.Add(((int)TiposDeDocumentoCliente.RucNacional).ToString() + cfe.RucEmisor, cliente?.CodigoProveedor);
							}
							else
								codigoCuenta = codigoCuenta.Replace(@"__RUBRO_PROVEEDOR", cachePorRucEnProveedor[((int)TiposDeDocumentoCliente.RucNacional).ToString() + cfe.RucEmisor] ?? memoryExport.Haber.RubroDeProveedorPorDefecto);
						}
						swFile.Write(codigoCuenta);
						swFile.Write(separador);

						WriteCfeHeader(swFile, null, cfe, separador, monedaSegunCfe);

						// The credit line carries the full MontoTotalAPagar. It is known to have a
						// non-zero value here because zero and missing totals were skipped
						// earlier.
						decimal importeTotal = !esNotaDeCredito ? cfe.MontoTotalAPagar.Value : cfe.MontoTotalAPagar.Value * -1;
						swFile.Write(importeTotal.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
						swFile.Write(separador);

						WriteSeparator(swFile, separador);

						//TipoCambio
						if (cfe.TipoMoneda == "UYU")
							swFile.Write(0);
						else
							swFile.Write((cfe.TipoCambio ?? decimal.Zero).ToString("0.00000", System.Globalization.CultureInfo.InvariantCulture));
						swFile.Write(separador);

						swFile.Write(codigoCaja);

						swFile.Write(System.Environment.NewLine);

						#endregion cfes de venta, nota de crédito y nota de debito.
					}
					else
					{
						// Resguardos need LibroResguardos, which fills the last column of all
						// their lines in place of a cash book. The Debe and Haber configuration is
						// not required for them.
						string resguardo = memoryExport.LibroResguardos ?? throw new ApplicationException("No se reconoce el código de rubro para resguardos en la configuración de exportación a FedContable.");

						if (memoryExport.RetencionDebe == null || memoryExport.RetencionHaber == null)
							throw new ApplicationException("Establezca que rubros utilizar antes de exportar.");

						// One debit line per resguardo retention total, using the same code
						// normalization, skip and RetencionDebe lookup as above. Amounts are
						// written as given, with no credit-note sign handling.
						foreach (var totales in totalesResguadros)
						{
							int tasa;
							int.TryParse(totales.CodRet.Replace(".0", "").Replace("_", "").Trim(), out tasa);
							if (tasa == 2181416)
								continue;

							swFile.Write(cfe.FechaComprobante.ToString("dd/MM/yyyy"));
							swFile.Write(separador);

							ExportacionMemoryDebeRetencionCompras debe = memoryExport.RetencionDebe.Find(dR => dR.Codigo == tasa);
							if (debe == null)
								throw new ApplicationException($"No se reconoce el código de rubro para CFE de compra con retención o percepción con tasa {tasa}.");
							swFile.Write(debe.Rubro);

							swFile.Write(separador);

							swFile.Write(separador);

							WriteCfeHeader(swFile, null, cfe, separador, monedaSegunCfe);

							swFile.Write(totales.ValRetPerc.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
							swFile.Write(separador);

							WriteSeparator(swFile, separador);

							//TipoCambio
							if (cfe.TipoMoneda == "UYU")
								swFile.Write(0);
							else
							{
								swFile.Write((cfe.TipoCambio ?? decimal.Zero).ToString("0.00000", System.Globalization.CultureInfo.InvariantCulture));
							}
							swFile.Write(separador);
							//Caja
							swFile.Write(resguardo);

							swFile.Write(System.Environment.NewLine);
						}

						// At most two credit lines: iteration 0 may write the credit-fiscal
						// difference and iteration 1 the withheld total. Setting nroLineaHaber to
						// 1 inside the body makes the for increment end the loop after the current
						// line.
						for (int nroLineaHaber = 0; nroLineaHaber < 2; nroLineaHaber++)
						{
							swFile.Write(cfe.FechaComprobante.ToString("dd/MM/yyyy"));
							swFile.Write(separador);
							swFile.Write(separador);
							bool montoCacheado = false;
							// The credit-fiscal line appears only when the CFE's own
							// TotalCreditosFiscales differs from the sum computed by
							// SumRetencionesPercepciones. Its amount is that difference, e.g. 150
							// declared and 100 summed gives 50.00.
							if (nroLineaHaber == 0 && cfe.TotalCreditosFiscales != null && cfe.TotalCreditosFiscales - totalCreditosFiscales != 0)
							{
								if (string.IsNullOrEmpty(memoryExport.RetencionHaber.RubroCreditosFiscales))
									throw new ApplicationException("No se reconoce el código de cuenta para credito fiscal.");
								var creditoFiscalRubro = memoryExport.RetencionHaber.RubroCreditosFiscales.Replace("[$MN]", monedaSegunCfe.CodigoRubro);
								swFile.Write(creditoFiscalRubro);

								// With no withheld amount there is no second line. The counter
								// jumps to 1 so the loop ends, and montoCacheado keeps the amount
								// on the credit-fiscal difference.
								if ((cfe.TotalMontoRetenido ?? decimal.Zero) == decimal.Zero)
								{
									nroLineaHaber = 1;
									montoCacheado = true;
								}
							}
							else if ((cfe.TotalMontoRetenido ?? decimal.Zero) != decimal.Zero)
							{
								// Reached on iteration 0 when there is no credit-fiscal
								// difference, or on iteration 1 after one. Either way the counter
								// is set to 1, so this is the last line and its amount is
								// TotalMontoRetenido. With 150 declared, 100 summed and 40
								// withheld, the two lines carry 50.00 and 40.00.
								if (string.IsNullOrEmpty(memoryExport.RetencionHaber.RubroRetencion))
									throw new ApplicationException("No se reconoce el código de cuenta para retención.");
								var retencionRubro = memoryExport.RetencionHaber.RubroRetencion.Replace("[$MN]", monedaSegunCfe.CodigoRubro);
								if (retencionRubro.Contains("__RUBRO_PROVEEDOR"))
								{
									// Resolved through its own cache with the client's
									// CodigoContable. This search runs on its own and does not
									// reuse the cliente variable of the other branch.
									if (!cachePorRucEnRetenciones.ContainsKey(((int)TiposDeDocumentoCliente.RucNacional).ToString() + cfe.RucEmisor))
									{
										cliFilt.NroDocumento = cfe.RucEmisor;
										Cliente clienteRetencion = Cliente.BuscarClientes(cliFilt, false, false)?.First();
										retencionRubro = retencionRubro.Replace(@"__RUBRO_PROVEEDOR", clienteRetencion?.CodigoContable); //Unidad
										cachePorRucEnRetenciones.Add(((int)TiposDeDocumentoCliente.RucNacional).ToString() + cfe.RucEmisor, clienteRetencion?.CodigoContable);
									}
									else
										retencionRubro = retencionRubro.Replace(@"__RUBRO_PROVEEDOR", cachePorRucEnRetenciones[((int)TiposDeDocumentoCliente.RucNacional).ToString() + cfe.RucEmisor]); //Unidad
								}
								swFile.Write(retencionRubro);
								nroLineaHaber = 1;
							}

							swFile.Write(separador);

							WriteCfeHeader(swFile, null, cfe, separador, monedaSegunCfe);

							// Picks the amount from the counter after the branches above have run.
							// A counter of 0, or 1 with montoCacheado, means the credit-fiscal
							// difference; 1 without montoCacheado means the withheld total.
							swFile.Write((nroLineaHaber == 0 || montoCacheado ? cfe.TotalCreditosFiscales.Value - totalCreditosFiscales : (cfe.TotalMontoRetenido.Value)).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
							swFile.Write(separador);

							WriteSeparator(swFile, separador);

							//TipoCambio
							if (cfe.TipoMoneda == "UYU")
								swFile.Write(0);
							else
								swFile.Write((cfe.TipoCambio ?? decimal.Zero).ToString("0.00000", System.Globalization.CultureInfo.InvariantCulture));
							swFile.Write(separador);

							//Caja

							swFile.Write(resguardo);

							swFile.Write(System.Environment.NewLine);
						}
					}
				}
			}
		}
	}
}
