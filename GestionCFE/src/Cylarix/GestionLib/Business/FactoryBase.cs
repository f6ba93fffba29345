/*
 * Turns the application's document model into UCFE XML line objects: item detail lines,
 * informational subtotals, payment lines, global discounts or surcharges, withholdings and
 * perceptions, references and the fiscal complement. Every method is static and builds one object
 * or fills a collection the caller passes in. Withholdings take two steps that share one
 * dictionary. agregarRetencionesPercepcionesDetalle runs per line and adds each code's value to
 * the dictionary. agregarRetencionesPercepcionesGlobal then turns that dictionary into one global
 * entry per code and returns the sum, so it must run after all detail lines.
 */
using System;
using System.Collections.Generic;
using GestionCFE.GestionLib;
using GestionCFE.GestionLib.Entities;
using GestionCFE.Utils;
using LiquidTechnologies.Runtime.Net40;
using BelreVex.Cfe.Common.Entities;
using Cylarix.LibUcfe;
using Cylarix.LibUcfe.Xml;
using static Cylarix.LibUcfe.Xml.Enumerations;

namespace Cylarix.GestionLib.Business
{
	public class FactoryBase
	{
		/// <summary>
		/// Optional discount and surcharge amounts default to 0. Their IsValid flags are true only
		/// when the value is non-null and positive, so a DescuentoPorc of 0 yields DescuentoPct 0
		/// with IsValidDescuentoPct false. Throws ApplicationException when product legends exceed
		/// 1000 characters.
		/// </summary>
		public static Item_Det_Fact GetItemDetalle( Comprobante cfc, int NroLinea, DatoDetalle dd )
		{
			var ItemDetalle = new Item_Det_Fact { NroLinDet = NroLinea,
			                                      IndFact = (Item_Det_Fact_IndFact) ( obtenerIndicadorFacturacion( cfc.tipoCfe, dd.IndicadorFacturacion ) ),
			                                      NomItem = dd.Nombre,
			                                      Cantidad = dd.Cantidad,
			                                      UniMed = dd.UnidadMedida,
			                                      MontoItem = dd.Subtotal,
			                                      PrecioUnitario = dd.Unitario,
			                                      DescuentoMonto = dd.DescuentoMonto ?? 0,
			                                      IsValidDescuentoMonto = dd.DescuentoMonto != null && dd.DescuentoMonto > 0,
			                                      DescuentoPct = dd.DescuentoPorc ?? 0,
			                                      IsValidDescuentoPct = dd.DescuentoPorc != null && dd.DescuentoPorc > 0,
			                                      RecargoMnt = dd.RecargoMonto ?? 0,
			                                      IsValidRecargoMnt = dd.RecargoMonto != null && dd.RecargoMonto > 0,
			                                      RecargoPct = dd.RecargoPorc ?? 0,
			                                      IsValidRecargoPct = dd.RecargoPorc != null && dd.RecargoPorc > 0,
			                                      DscItem = string.IsNullOrEmpty( dd.Descripcion ) ? "" : dd.Descripcion,
			                                      IsValidDscItem = !string.IsNullOrEmpty( dd.Descripcion ) };

			// The main code is added before the additional codes, so it always comes first in
			// CodItem.
			if ( !string.IsNullOrEmpty( dd.Codigo ) )
			{
				ItemDetalle.CodItem.Add( new CodItemC { Cod = dd.Codigo, TpoCod = dd.TipoCodigo } );
			}

			if ( dd.LineasCodigoAdicionalDetalle != null )
			{
				foreach ( CodigoAdicionalDetalle v in dd.LineasCodigoAdicionalDetalle )
				{
					ItemDetalle.CodItem.Add( new CodItemC { Cod = v.Codigo, TpoCod = v.TipoCodigo } );
				}
			}

			// Mensajes por producto ---------------------------------------

			if ( !cfc.esCobranza && dd.LeyendasObligatoriasProducto != null && dd.LeyendasObligatoriasProducto.Count > 0 )
			{
				// Each legend is wrapped in <l> tags and joined by newlines, so legends "A" and
				// "B" give "<l>A</l>", a newline, then "<l>B</l>". Collection documents skip this
				// step.
				string LeyendaConcatenada = "";
				for ( int x = 0; x < dd.LeyendasObligatoriasProducto.Count; x++ )
				{
					LeyendaObligatoria Leyenda = dd.LeyendasObligatoriasProducto[x];
					if ( x != 0 )
					{
						LeyendaConcatenada += Environment.NewLine;
					}

					LeyendaConcatenada += "<l>" + Leyenda.Texto + "</l>";
				}

				if ( ItemDetalle.IsValidDscItem )
				{
					// The 1000 limit counts the legends plus the existing description, but not the
					// newline inserted between them. The legends go in front of the description.
					if ( LeyendaConcatenada.Length + ItemDetalle.DscItem.Length > 1000 )
					{
						throw new ApplicationException( "Leyendas de Producto demasiado largas en Item " + ItemDetalle.NomItem + "." );
					}

					ItemDetalle.DscItem = LeyendaConcatenada + Environment.NewLine + ItemDetalle.DscItem;
				}
				else
				{
					if ( LeyendaConcatenada.Length > 1000 )
					{
						throw new ApplicationException( "Leyendas de Producto demasiado largas en Item " + ItemDetalle.NomItem + "." );
					}

					ItemDetalle.DscItem = LeyendaConcatenada;
				}
			}

			// The product flag takes precedence over the concept flag. When neither is set,
			// IndAgenteResp is left unassigned.
			if ( dd.EsAgenteResponsableProducto )
			{
				ItemDetalle.IndAgenteResp = Item_Det_Fact_IndAgenteResp.R;
			}
			else if ( dd.EsAgenteResponsableConcepto )
			{
				ItemDetalle.IndAgenteResp = Item_Det_Fact_IndAgenteResp.A;
			}

			return ItemDetalle;
		}

		public static STI_Item GetItemSubTotInf( int NroLinea, LineaSubtotalInformativo lineaSubTotInf )
		{
			var ItemSubTotInf = new STI_Item
			{
				NroSTI = NroLinea,
				ValSubtotSTI = lineaSubTotInf.Valor
			};

			// GlosaSTI is set only for a non-empty gloss, so an empty one leaves the field unset.
			if ( lineaSubTotInf.Glosa != null && lineaSubTotInf.Glosa != "" )
			{
				ItemSubTotInf.GlosaSTI = lineaSubTotInf.Glosa;
			}

			return ItemSubTotInf;
		}

		public static MedioPago GetItemMedioPago( int NroLinea, LineaMedioPago lineaMedioPago )
		{
			var ItemMedioPago = new MedioPago
			{
				NroLinMP = NroLinea,
				ValorPago = lineaMedioPago.Valor
			};

			// CodMP is only assigned when a code is present, so the ?? 0 fallback never applies
			// here.
			if ( lineaMedioPago.Codigo != null )
			{
				ItemMedioPago.CodMP = lineaMedioPago.Codigo ?? 0;
			}

			if ( lineaMedioPago.Glosa != null && lineaMedioPago.Glosa != "" )
			{
				ItemMedioPago.GlosaMP = lineaMedioPago.Glosa;
			}

			return ItemMedioPago;
		}

		/// <summary>
		/// Picks the indicator parser by CFE type group: 181/281, 182/282, the 12x/22x types and
		/// the 15x/25x types. Any other type falls back to the invoice detail parser. The result is
		/// returned as object, so callers must cast it.
		/// </summary>
		public static object obtenerIndicadorFacturacion( int tipoCfe, int IndicadorFacturacion )
		{
			if ( tipoCfe == 181 || tipoCfe == 281 )
			{
				return Item_Rem_IndFactFromString( IndicadorFacturacion.ToString() );
			}

			if ( tipoCfe == 182 || tipoCfe == 282 )
			{
				return Item_Resg_IndFactFromString( IndicadorFacturacion.ToString() );
			}

			if ( tipoCfe == 121 || tipoCfe == 122 || tipoCfe == 123 || tipoCfe == 221 || tipoCfe == 222 || tipoCfe == 223 )
			{
				return Item_Det_Fact_Exp_IndFactFromString( IndicadorFacturacion.ToString() );
			}

			if ( tipoCfe == 151 || tipoCfe == 152 || tipoCfe == 153 || tipoCfe == 251 || tipoCfe == 252 || tipoCfe == 253 )
			{
				return Item_Det_Boleta_IndFactFromString( IndicadorFacturacion.ToString() );
			}

			return Item_Det_Fact_IndFactFromString( IndicadorFacturacion.ToString() );
		}

		/// <summary>
		/// Builds one RetPerc per item. Monto is rounded to 2 decimals. A code longer than 8
		/// characters is cut to 8 and trimmed, but the dictionary uses the full code. For example,
		/// two items with code "X" and values 10 and 5 leave retenciones["X"] = 15.
		/// </summary>
		public static void agregarRetencionesPercepcionesDetalle( Cylarix.LibUcfe.XmlObjectCollection<RetPerc> ItemRetencPercep, List<RetencionPercepcionDetalle> lista, Dictionary<string, decimal> retenciones )
		{
			foreach ( var item in lista )
			{
				var ItemRetenc = new RetPerc();

				if ( item.Monto != null )
				{
					ItemRetenc.MntSujetoaRet = Math.Round( item.Monto ?? 0, 2 );
				}

				ItemRetenc.CodRet = item.Codigo.Length > 8 ? item.Codigo.Substring( 0, 8 ).Trim() : item.Codigo;
				ItemRetenc.ValRetPerc = item.Valor;
				if ( !string.IsNullOrEmpty( item.InfoAdicional ) )
					ItemRetenc.InfoAdicionalRet = item.InfoAdicional;

				if ( item.Tasa != null )
				{
					ItemRetenc.Tasa = item.Tasa ?? 0;
				}

				ItemRetencPercep.Add( ItemRetenc );

				// Obtiene retenciones percepciones para luego agregar a global.

				if ( retenciones.ContainsKey( item.Codigo ) )
				{
					retenciones.TryGetValue( item.Codigo, out var monto );
					retenciones[ item.Codigo ] = monto + item.Valor;
				}
				else
				{
					retenciones.Add( item.Codigo, item.Valor );
				}
			}
		}

		public static DRG_Item ObtenerDescuentoRecargoGlobal( DescuentoRecargo descuentoRecargo )
		{
			var drg = new DRG_Item
			{
				GlosaDR = descuentoRecargo.Glosa,
				IndFactDR = ObtenerIndicadorDescuento( descuentoRecargo.IndicadorFacturacion ),
				NroLinDR = descuentoRecargo.NroLinea,
				TpoDR = (TipoDRType) ( descuentoRecargo.TipoDescuento == 1 ? 0 : 1 ),
				TpoMovDR = ( descuentoRecargo.TipoMovimiento == 'D' ? DRG_Item_TpoMovDR.D : DRG_Item_TpoMovDR.R ),
				ValorDR = descuentoRecargo.Valor,
			};

			if ( descuentoRecargo.Codigo != null )
			{
				drg.CodDR = descuentoRecargo.Codigo ?? 0;
			}

			return drg;
		}

		public static DRG_Item_IndFactDR ObtenerIndicadorDescuento( int indicador )
		{
			switch ( indicador )
			{
				case 1:
				case 2:
				case 3:
				case 4:
					// Indicators 1 to 4 map by offset, so indicador 3 gives enum value 2.
					// Indicators 5, 8, 9 and any value not listed reach the throw below.
					return (DRG_Item_IndFactDR) ( indicador - 1 );
				case 6:
					return DRG_Item_IndFactDR.n6;
				case 7:
					return DRG_Item_IndFactDR.n7;
				case 10:
					return DRG_Item_IndFactDR.n10;
				case 11:
					return DRG_Item_IndFactDR.n11;
				case 12:
					return DRG_Item_IndFactDR.n12;
				case 13:
					return DRG_Item_IndFactDR.n13;
				case 14:
					return DRG_Item_IndFactDR.n14;
				case 15:
					return DRG_Item_IndFactDR.n15;
				case 16:
					return DRG_Item_IndFactDR.n16;
				case 17:
					return DRG_Item_IndFactDR.n17;
			}

			throw new LtInvalidValueException( string.Format( "Indicador de descuento/recargo no válido para UCFE {0}", indicador ) );
		}

		/// <summary>
		/// Adds one entry per dictionary key and returns the sum of all values. Keys are truncated
		/// to 8 characters here, so two codes sharing their first 8 characters produce two entries
		/// with the same CodRet.
		/// </summary>
		public static decimal agregarRetencionesPercepcionesGlobal( Cylarix.LibUcfe.XmlObjectCollection<RetencPercep> RetencPercep, Dictionary<string, decimal> retenciones )
		{
			decimal totalRetencionesPercepciones = 0;

			foreach ( KeyValuePair<string, decimal> retencion in retenciones )
			{
				totalRetencionesPercepciones += retencion.Value;

				RetencPercep.Add( new RetencPercep
				{
					CodRet = retencion.Key.Length > 8 ? retencion.Key.Substring( 0, 8 ).Trim() : retencion.Key,
					ValRetPerc = retencion.Value
				} );
			}

			return totalRetencionesPercepciones;
		}

		/// <summary>
		/// Same as the overload above, but fills RetencPercepA entries.
		/// </summary>
		public static decimal agregarRetencionesPercepcionesGlobal( Cylarix.LibUcfe.XmlObjectCollection<RetencPercepA> RetencPercep, Dictionary<string, decimal> retenciones )
		{
			decimal totalRetencionesPercepciones = 0;

			foreach ( KeyValuePair<string, decimal> retencion in retenciones )
			{
				totalRetencionesPercepciones += retencion.Value;

				RetencPercep.Add( new RetencPercepA
				{
					CodRet = retencion.Key.Length > 8 ? retencion.Key.Substring( 0, 8 ).Trim() : retencion.Key,
					ValRetPerc = retencion.Value
				} );
			}

			return totalRetencionesPercepciones;
		}

		public static Referencia agregarReferencias( Comprobante cfc, bool esCfne = false, bool esRemito = false )
		{
			if ( cfc.lineasReferencia != null )
			{
				var referencia = new Referencia();
				int cantidad = 1;

				foreach ( LineaReferencia v in cfc.lineasReferencia )
				{
					var LR = new ReferenciaA();

					if ( !v.Global )
					{
						if ( v.TipoCFEReferencia != null )
						{
							LR.TpoDocRef = CFETypeFromString( v.TipoCFEReferencia.RefType.ToString() );
						}

						LR.Serie = v.SerieReferencia.ToUpper();
						LR.NroLinRef = cantidad;
						if ( esCfne )
						{
							// For a CFNE the reference number is kept as text in RazonRef.
							// Otherwise it must parse as an int, and int.Parse throws on
							// non-numeric text.
							LR.RazonRef = v.NumeroReferencia;
						}
						else
						{
							LR.NroCFERef = int.Parse( v.NumeroReferencia );
						}

						if ( v.FechaCFEReferencia.HasValue )
						{
							LR.FechaCFEref = new XmlDateTime( v.FechaCFEReferencia.Value );
						}

						// Amount, currency and exchange rate are only filled for non-remito
						// documents when Formato25 is active.
						if ( !esRemito )
						{
							if ( UtilsFormato25.Formato25Activo() )
							{
								if ( v.MontoCfeDeReferencia.HasValue )
								{
									LR.MntCFEref = v.MontoCfeDeReferencia.Value;
								}

								if ( v.TipoMonedaCfeDeReferencia.HasValue )
								{
									LR.TpoMonedaRef = (TipMonType) v.TipoMonedaCfeDeReferencia.Value;
								}

								// The exchange rate is written only when a currency was set and it
								// is not UYU.
								if ( LR.IsValidTpoMonedaRef && LR.TpoMonedaRef != TipMonType.UYU && v.TipoDeCambioCfeDeReferencia.HasValue )
								{
									LR.TpoCambioRef = v.TipoDeCambioCfeDeReferencia.Value;
								}
							}
						}
					}
					else
					{
						// Global references carry only the line number, the reason, the global
						// indicator and an optional date. Type, series and number are omitted.
						LR.NroLinRef = cantidad;
						LR.RazonRef = v.RazonReferencia;
						LR.IndGlobal = ReferenciaA_IndGlobal.n1;

						if ( v.FechaCFEReferencia.HasValue )
						{
							LR.FechaCFEref = new XmlDateTime( v.FechaCFEReferencia.Value );
						}
					}

					referencia.ReferenciaA.Add( LR );
					cantidad++;
				}

				if ( referencia.ReferenciaA.Count == 0 )
					return null;

				return referencia;
			}

			return null;
		}

		/// <summary>
		/// Fills the principal's data. The country code text and the document type's string form go
		/// through the generated enum parsers, so invalid values fail there.
		/// </summary>
		protected static Compl_FiscalType GetCompFiscal( Comprobante comprobante, string rucEmisor )
		{
			var complFiscal = new Compl_FiscalType();

			complFiscal.Compl_Fiscal_Data = new Compl_Fiscal_DataType
			{
				DocMdte = comprobante.DocumentoMandante,
				NombreMdte = comprobante.NombreMandante,
				Pais = CodPaisTypeFromString( comprobante.CodigoPaisMandante.Code ),
				RUCEmisor = rucEmisor,
				TipoDocMdte = DocTypemasNIEFromString( comprobante.TipoDocMandante.ToString() ),
			};

			return complFiscal;
		}
	}
}
