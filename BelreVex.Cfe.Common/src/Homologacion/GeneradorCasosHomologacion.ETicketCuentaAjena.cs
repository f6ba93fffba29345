/*
 * Builds the in-memory e-ticket documents used as homologation test cases, each a CFE whose ETck
 * part is filled step by step. A header builder creates the document, stamps today's local date,
 * sets the issuer data from an Empresa and a fixed receiver, and picks the ticket type;
 * GetEncabezado, GetEncabezadoCaso5 and GetEncabezadoCaso9 differ only in that type. The
 * GenerarCaso methods then change the returned CFE in place, either adding detail lines with
 * matching tax totals or attaching a Referencia block, and SetCompleFiscal attaches a fiscal
 * complement. These methods only fill the shared object and never serialize or send it. The object
 * must come from a header builder because every later step dereferences its ETck.
 */
using System;
using BelreVex.Cfe.Common.Entities;
using Cylarix.LibUcfe.Xml;
using static Cylarix.LibUcfe.Xml.Enumerations;

namespace BelreVex.Cfe.Common.Homologacion
{
	public static partial class GeneradorCasosHomologacion
	{
		/// <summary>
		/// Creates a new CFE with an ETck body and fills the header used by cases 1 to 4.
		/// Encabezado, IdDoc and Emisor are read straight off the new ETck, so this code relies on
		/// ETck creating them itself.
		/// </summary>
		static CFE GetEncabezado(Empresa e)
		{
			var fechaHora = DateTime.Now;

			CFE xmlCfe = new CFE {
				ETck = new ETck()
			};

			var idDoc = xmlCfe.ETck.Encabezado.IdDoc;

			idDoc.TipoCFE = IdDoc_Tck_TipoCFE.n131;
			// The emission date comes from the machine's local clock when this runs. Year fits in
			// a short and month and day in a byte, so the casts do not overflow.
			idDoc.FchEmis.SetDate((short)fechaHora.Year, (byte)fechaHora.Month, (byte)fechaHora.Day);
			idDoc.MntBruto = IdDoc_Tck_MntBruto.n1;
			idDoc.FmaPago = IdDoc_Tck_FmaPago.n1;

			var emisor = xmlCfe.ETck.Encabezado.Emisor;

			// Rut and RazonSocial are trimmed and must not be null, or Trim throws.
			// DomicilioFiscal is copied as is.
			emisor.RUCEmisor = e.Rut.Trim();
			emisor.RznSoc = e.RazonSocial.Trim();
			emisor.CdgDGISucur = e.CodigoCasaDgiPorDefecto;
			emisor.DomFiscal = e.DomicilioFiscal;
			// City and department are fixed values rather than read from the Empresa.
			emisor.Ciudad = "Montevideo";
			emisor.Departamento = "Montevideo";

			// Every case gets the same receiver: a document-type-2 receiver from UY with a fixed
			// document number and name. The IsValid flag marks the name as present.
			xmlCfe.ETck.Encabezado.Receptor = new Receptor_Tck {
				TipoDocRecep = DocType.n2,
				CodPaisRecep = CodPaisType.UY,
				Receptor_Tck_Choice = new Receptor_Tck_Choice {
					DocRecep = "211234560019"
				},
				RznSocRecep = "RAZÓN SOCIAL DEL CLIENTE",
				IsValidRznSocRecep = true
			};

			return xmlCfe;
		}

		/// <summary>
		/// Fills a three-line ticket with one line per tax treatment: basic rate, minimum rate and
		/// exempt. Each line's totals are set right after the line is added.
		/// </summary>
		private static void GenerarCaso1(CFE xmlCfe)
		{
			var totales = xmlCfe.ETck.Encabezado.Totales;

			totales.TpoMoneda = TipMonType.UYU;
			// Both rates are declared because lines at both rates follow.
			totales.IVATasaMin = TasaIVAType.n10FullStop000;
			totales.IVATasaBasica = TasaIVAType.n22FullStop000;

			// The line amount is quantity times unit price, 200 × 5100 = 1020000, and the header's
			// gross flag is set. The totals therefore treat it as tax-inclusive.
			xmlCfe.ETck.Detalle.Item.Add(new Item_Det_Fact {
				IndFact = Item_Det_Fact_IndFact.n3,
				NroLinDet = 1,
				NomItem = "SERVICIO DE AUDITORÍA EXTERNA",
				Cantidad = 200,
				UniMed = "gls",
				PrecioUnitario = 5100,
				MontoItem = 1020000
			});

			totales.IsValidMntNetoIVATasaBasica = true;
			// The net is the tax-inclusive amount divided by 1.22, rounded to cents: 1020000 /
			// 1.22 = 836065.57. The tax is the remainder: 1020000 − 836065.57 = 183934.43.
			totales.MntNetoIVATasaBasica = 836065.57m;
			totales.IsValidMntIVATasaBasica = true;
			totales.MntIVATasaBasica = 183934.43m;

			xmlCfe.ETck.Detalle.Item.Add(new Item_Det_Fact {
				IndFact = Item_Det_Fact_IndFact.n2,
				NroLinDet = 2,
				NomItem = "TE IND NEGRO BOLSA 1Kg 75RL 15 MICRAS",
				Cantidad = 400,
				UniMed = "u",
				PrecioUnitario = 150,
				MontoItem = 60000
			});

			totales.IsValidMntNetoIvaTasaMin = true;
			// Minimum-rate line: 400 × 150 = 60000, net 60000 / 1.10 = 54545.45, tax 60000 −
			// 54545.45 = 5454.55.
			totales.MntNetoIvaTasaMin = 54545.45m;
			totales.IsValidMntIVATasaMin = true;
			totales.MntIVATasaMin = 5454.55m;

			xmlCfe.ETck.Detalle.Item.Add(new Item_Det_Fact {
				IndFact = Item_Det_Fact_IndFact.n1,
				NroLinDet = 3,
				NomItem = "SERVICIO ADICIONAL E INSUMOS VARIOS",
				Cantidad = 20,
				UniMed = "u",
				PrecioUnitario = 25,
				MontoItem = 500
			});

			totales.IsValidMntNoGrv = true;
			totales.MntNoGrv = 500;
			// The total is the sum of the three tax-inclusive lines: 1020000 + 60000 + 500 =
			// 1080500. CantLinDet must match the three lines added above.
			totales.MntTotal = 1080500;
			totales.CantLinDet = 3;
			totales.MntPagar = 1080500;
		}

		/// <summary>
		/// A minimum-rate line followed by a basic-rate line. The IndFact value on each line
		/// matches the pair of totals set after it.
		/// </summary>
		private static void GenerarCaso2(CFE xmlCfe)
		{
			var totales = xmlCfe.ETck.Encabezado.Totales;

			totales.TpoMoneda = TipMonType.UYU;
			totales.IVATasaMin = TasaIVAType.n10FullStop000;
			totales.IVATasaBasica = TasaIVAType.n22FullStop000;

			xmlCfe.ETck.Detalle.Item.Add(new Item_Det_Fact {
				IndFact = Item_Det_Fact_IndFact.n2,
				NroLinDet = 1,
				NomItem = "SALCHICHAS VIENNESA ",
				Cantidad = 500,
				UniMed = "u",
				PrecioUnitario = 1600,
				MontoItem = 800000
			});

			totales.IsValidMntNetoIvaTasaMin = true;
			// 500 × 1600 = 800000, net 800000 / 1.10 = 727272.73, tax 72727.27.
			totales.MntNetoIvaTasaMin = 727272.73m;
			totales.IsValidMntIVATasaMin = true;
			totales.MntIVATasaMin = 72727.27m;

			xmlCfe.ETck.Detalle.Item.Add(new Item_Det_Fact {
				IndFact = Item_Det_Fact_IndFact.n3,
				NroLinDet = 2,
				NomItem = "COMPLÉMENTOS DIETÉTICOS",
				Cantidad = 150,
				UniMed = "kg",
				PrecioUnitario = 1200,
				MontoItem = 180000
			});

			totales.IsValidMntNetoIVATasaBasica = true;
			// 150 × 1200 = 180000, net 180000 / 1.22 = 147540.98, tax 32459.02.
			totales.MntNetoIVATasaBasica = 147540.98m;
			totales.IsValidMntIVATasaBasica = true;
			totales.MntIVATasaBasica = 32459.02m;

			// 800000 + 180000 = 980000, over two lines.
			totales.MntTotal = 980000;
			totales.CantLinDet = 2;
			totales.MntPagar = 980000;
		}

		/// <summary>
		/// A single basic-rate line, so only the basic rate is declared and the minimum-rate totals
		/// stay unset.
		/// </summary>
		private static void GenerarCaso3(CFE xmlCfe)
		{
			var totales = xmlCfe.ETck.Encabezado.Totales;

			totales.TpoMoneda = TipMonType.UYU;
			totales.IVATasaBasica = TasaIVAType.n22FullStop000;

			xmlCfe.ETck.Detalle.Item.Add(new Item_Det_Fact {
				IndFact = Item_Det_Fact_IndFact.n3,
				NroLinDet = 1,
				NomItem = "PÁLIDA ALE CARLTON DRAUGHT 1 Lt",
				Cantidad = 200,
				UniMed = "gls",
				PrecioUnitario = 1500,
				MontoItem = 300000
			});

			totales.IsValidMntNetoIVATasaBasica = true;
			// 200 × 1500 = 300000, net 300000 / 1.22 = 245901.64, tax 54098.36.
			totales.MntNetoIVATasaBasica = 245901.64m;
			totales.IsValidMntIVATasaBasica = true;
			totales.MntIVATasaBasica = 54098.36m;
			totales.MntTotal = 300000;
			totales.CantLinDet = 1;
			totales.MntPagar = 300000;
		}

		/// <summary>
		/// A single minimum-rate line, so only the minimum rate is declared.
		/// </summary>
		private static void GenerarCaso4(CFE xmlCfe)
		{
			var totales = xmlCfe.ETck.Encabezado.Totales;

			totales.TpoMoneda = TipMonType.UYU;
			totales.IVATasaMin = TasaIVAType.n10FullStop000;

			xmlCfe.ETck.Detalle.Item.Add(new Item_Det_Fact {
				IndFact = Item_Det_Fact_IndFact.n2,
				NroLinDet = 1,
				NomItem = "TOMATE ENTERO TIPO PERITA",
				Cantidad = 1500,
				UniMed = "u",
				PrecioUnitario = 3800,
				MontoItem = 5700000
			});

			totales.IsValidMntNetoIvaTasaMin = true;
			// 1500 × 3800 = 5700000, net 5700000 / 1.10 = 5181818.18, tax 518181.82.
			totales.MntNetoIvaTasaMin = 5181818.18m;
			totales.IsValidMntIVATasaMin = true;
			totales.MntIVATasaMin = 518181.82m;

			totales.MntTotal = 5700000;
			totales.CantLinDet = 1;
			totales.MntPagar = 5700000;
		}

		/// <summary>
		/// Attaches a fiscal complement naming the issuer's RUT, trimmed as in the header, and a
		/// principal with a fixed document type, number and name. It only replaces
		/// ETck.Compl_Fiscal, so it can run before or after the detail lines.
		/// </summary>
		private static void SetCompleFiscal(Empresa e, CFE xmlCfe)
		{
			Compl_FiscalType compl = new Compl_FiscalType {
				Compl_Fiscal_Data = new Compl_Fiscal_DataType()
			};

			compl.Compl_Fiscal_Data.RUCEmisor = e.Rut.Trim();
			compl.Compl_Fiscal_Data.TipoDocMdte = DocTypemasNIE.n6;
			compl.Compl_Fiscal_Data.Pais = CodPaisType.UY;
			compl.Compl_Fiscal_Data.DocMdte = "657159";
			compl.Compl_Fiscal_Data.NombreMdte = "Juan Pérez";

			xmlCfe.ETck.Compl_Fiscal = compl;
		}

		/// <summary>
		/// Same header as GetEncabezado except for ticket type n132.
		/// </summary>
		private static CFE GetEncabezadoCaso5(Empresa e)
		{
			var fechaHora = DateTime.Now;

			var xmlCfe = new CFE {

				ETck = new ETck()
			};

			var idDoc = xmlCfe.ETck.Encabezado.IdDoc;

			idDoc.TipoCFE = IdDoc_Tck_TipoCFE.n132;
			idDoc.FchEmis.SetDate((short)fechaHora.Year, (byte)fechaHora.Month, (byte)fechaHora.Day);
			idDoc.MntBruto = IdDoc_Tck_MntBruto.n1;
			idDoc.FmaPago = IdDoc_Tck_FmaPago.n1;

			var emisor = xmlCfe.ETck.Encabezado.Emisor;

			emisor.RUCEmisor = e.Rut.Trim();
			emisor.RznSoc = e.RazonSocial.Trim();
			emisor.CdgDGISucur = e.CodigoCasaDgiPorDefecto;
			emisor.DomFiscal = e.DomicilioFiscal;
			emisor.Ciudad = "Montevideo";
			emisor.Departamento = "Montevideo";

			xmlCfe.ETck.Encabezado.Receptor = new Receptor_Tck {
				TipoDocRecep = DocType.n2,
				CodPaisRecep = CodPaisType.UY,
				Receptor_Tck_Choice = new Receptor_Tck_Choice {
					DocRecep = "211234560019"
				},
				RznSocRecep = "RAZÓN SOCIAL DEL CLIENTE",
				IsValidRznSocRecep = true
			};

			return xmlCfe;
		}

		/// <summary>
		/// One basic-rate line, half the quantity of the first line in case 1.
		/// </summary>
		private static void GenerarCaso5(CFE xmlCfe)
		{
			var totales = xmlCfe.ETck.Encabezado.Totales;

			totales.TpoMoneda = TipMonType.UYU;

			totales.IVATasaBasica = TasaIVAType.n22FullStop000;

			xmlCfe.ETck.Detalle.Item.Add(new Item_Det_Fact {
				IndFact = Item_Det_Fact_IndFact.n3,
				NroLinDet = 1,
				NomItem = "SERVICIO DE AUDITORÍA EXTERNA",
				Cantidad = 100,
				UniMed = "gls",
				PrecioUnitario = 5100,
				MontoItem = 510000
			});

			totales.IsValidMntNetoIVATasaBasica = true;
			// 100 × 5100 = 510000, net 510000 / 1.22 = 418032.79, tax 91967.21.
			totales.MntNetoIVATasaBasica = 418032.79m;
			totales.IsValidMntIVATasaBasica = true;
			totales.MntIVATasaBasica = 91967.21m;

			totales.MntTotal = 510000;
			totales.CantLinDet = 1;
			totales.MntPagar = 510000;
		}

		/// <summary>
		/// Adds no lines or totals, only a reference block that replaces any existing
		/// ETck.Referencia.
		/// </summary>
		private static void GenerarCaso6(CFE xmlCfe)
		{
			var referencia = new Referencia();

			// Points at document type n101, series B, number 1. Each value has its IsValid flag
			// set so it counts as present.
			referencia.ReferenciaA.Add( new ReferenciaA {
				NroLinRef = 1,
				TpoDocRef = CFEType.n101,
				IsValidTpoDocRef = true,
				Serie = "B",
				IsValidSerie = true,
				NroCFERef = 1,
				IsValidNroCFERef = true
			} );

			xmlCfe.ETck.Referencia = referencia;
		}

		/// <summary>
		/// A basic-rate line and a minimum-rate line of one unit each.
		/// </summary>
		private static void GenerarCaso7(CFE xmlCfe)
		{
			var totales = xmlCfe.ETck.Encabezado.Totales;

			totales.TpoMoneda = TipMonType.UYU;
			totales.IVATasaMin = TasaIVAType.n10FullStop000;
			totales.IVATasaBasica = TasaIVAType.n22FullStop000;

			xmlCfe.ETck.Detalle.Item.Add(new Item_Det_Fact {
				IndFact = Item_Det_Fact_IndFact.n3,
				NroLinDet = 1,
				NomItem = "ARROZ PULIDO",
				Cantidad = 1,
				UniMed = "u",
				PrecioUnitario = 95400,
				MontoItem = 95400
			});

			totales.IsValidMntNetoIVATasaBasica = true;
			// 95400 / 1.22 = 78196.72, tax 95400 − 78196.72 = 17203.28.
			totales.MntNetoIVATasaBasica = 78196.72m;
			totales.IsValidMntIVATasaBasica = true;
			totales.MntIVATasaBasica = 17203.28m;

			xmlCfe.ETck.Detalle.Item.Add(new Item_Det_Fact {
				IndFact = Item_Det_Fact_IndFact.n2,
				NroLinDet = 2,
				NomItem = "PAN SANDWICH BLANCO",
				Cantidad = 1,
				UniMed = "u",
				PrecioUnitario = 1200,
				MontoItem = 1200
			});

			totales.IsValidMntNetoIvaTasaMin = true;
			// 1200 / 1.10 = 1090.91, tax 109.09.
			totales.MntNetoIvaTasaMin = 1090.91m;
			totales.IsValidMntIVATasaMin = true;
			totales.MntIVATasaMin = 109.09m;

			// 95400 + 1200 = 96600.
			totales.MntTotal = 96600;
			totales.CantLinDet = 2;
			totales.MntPagar = 96600;
		}

		/// <summary>
		/// Replaces ETck.Referencia with a single global reference. It carries a reason text
		/// instead of a document type, series or number.
		/// </summary>
		private static void GenerarCaso8(CFE xmlCfe)
		{
			var referencia = new Referencia();

			// IndGlobal and RazonRef are each flagged valid. The referenced type, series and
			// number stay unset.
			referencia.ReferenciaA.Add( new ReferenciaA {
				NroLinRef = 1,
				IndGlobal = ReferenciaA_IndGlobal.n1,
				IsValidIndGlobal = true,
				RazonRef = "ANULA CASOS 1,2 Y 4",
				IsValidRazonRef = true
			} );

			xmlCfe.ETck.Referencia = referencia;
		}

		/// <summary>
		/// Same header as GetEncabezado except for ticket type n133.
		/// </summary>
		private static CFE GetEncabezadoCaso9(Empresa e)
		{
			var fechaHora = DateTime.Now;

			var xmlCfe = new CFE {

				ETck = new ETck()
			};

			var idDoc = xmlCfe.ETck.Encabezado.IdDoc;

			idDoc.TipoCFE = IdDoc_Tck_TipoCFE.n133;
			idDoc.FchEmis.SetDate((short)fechaHora.Year, (byte)fechaHora.Month, (byte)fechaHora.Day);
			idDoc.MntBruto = IdDoc_Tck_MntBruto.n1;
			idDoc.FmaPago = IdDoc_Tck_FmaPago.n1;

			var emisor = xmlCfe.ETck.Encabezado.Emisor;

			emisor.RUCEmisor = e.Rut.Trim();
			emisor.RznSoc = e.RazonSocial.Trim();
			emisor.CdgDGISucur = e.CodigoCasaDgiPorDefecto;
			emisor.DomFiscal = e.DomicilioFiscal;
			emisor.Ciudad = "Montevideo";
			emisor.Departamento = "Montevideo";

			xmlCfe.ETck.Encabezado.Receptor = new Receptor_Tck {
				TipoDocRecep = DocType.n2,
				CodPaisRecep = CodPaisType.UY,
				Receptor_Tck_Choice = new Receptor_Tck_Choice {
					DocRecep = "211234560019"
				},
				RznSocRecep = "RAZÓN SOCIAL DEL CLIENTE",
				IsValidRznSocRecep = true
			};

			return xmlCfe;
		}

		/// <summary>
		/// One basic-rate line of one unit.
		/// </summary>
		private static void GenerarCaso9(CFE xmlCfe)
		{
			var totales = xmlCfe.ETck.Encabezado.Totales;

			totales.TpoMoneda = TipMonType.UYU;
			totales.IVATasaBasica = TasaIVAType.n22FullStop000;

			xmlCfe.ETck.Detalle.Item.Add(new Item_Det_Fact {
				IndFact = Item_Det_Fact_IndFact.n3,
				NroLinDet = 1,
				NomItem = "ARTICULO DE PRUEBA",
				Cantidad = 1,
				UniMed = "u",
				PrecioUnitario = 95000,
				MontoItem = 95000
			});

			totales.IsValidMntNetoIVATasaBasica = true;
			// 95000 / 1.22 = 77868.85, tax 95000 − 77868.85 = 17131.15.
			totales.MntNetoIVATasaBasica = 77868.85m;
			totales.IsValidMntIVATasaBasica = true;
			totales.MntIVATasaBasica = 17131.15m;

			totales.MntTotal = 95000;
			totales.CantLinDet = 1;
			totales.MntPagar = 95000;
		}

		/// <summary>
		/// Same shape as GenerarCaso6 and also replaces ETck.Referencia.
		/// </summary>
		private static void GenerarCaso10(CFE xmlCfe)
		{
			var referencia = new Referencia();

			// Same document type and series as case 6, but number 3.
			referencia.ReferenciaA.Add( new ReferenciaA {
				NroLinRef = 1,
				TpoDocRef = CFEType.n101,
				IsValidTpoDocRef = true,
				Serie = "B",
				IsValidSerie = true,
				NroCFERef = 3,
				IsValidNroCFERef = true
			} );

			xmlCfe.ETck.Referencia = referencia;
		}
	}
}
