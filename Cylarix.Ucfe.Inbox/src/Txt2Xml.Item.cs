/*
 * Turns one split text line into a new detail item and appends it to the item list of a CFE
 * document that already has its kind set. The kind is found by testing which of seven types
 * `cfe.Cfe.Item` holds. Tickets and invoices share one item type and list. Each kind has its own
 * item type, list and subset of fields. Fields are read by position from `campos`. An absent or
 * empty field leaves the item's default, and some fields are kept only for some kinds. An invalid
 * coded value throws `CfeMessageException` with code "214".
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Xml.Schema;

using Trx.Exceptions;

using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Xml.Types;

using CfeModel;

namespace Cylarix.Ucfe.Inbox {
	public partial class Txt2Xml : IPreprocesadorRequerimiento {
		/// <summary>
		/// Positions 1 to 14 of `campos` map to the item's fields. Position 0 is not read here. A
		/// line shorter than 15 fields is accepted, and the missing trailing fields stay unset. The
		/// new item is added to its list before any field is parsed. If a later field throws, the
		/// partly filled item stays in the document's list.
		/// </summary>
		private void FillItem( CfeDocument cfe, string[] campos, int linea, string texto )
		{
			// At most one of these casts can succeed, since `Item` holds a single object. The
			// non-null variable picks the branch in every step below.
			CFEDefTypeETck etck = cfe.Cfe.Item as CFEDefTypeETck;
			CFEDefTypeEFact efact = cfe.Cfe.Item as CFEDefTypeEFact;
			CFEDefTypeERem erem = cfe.Cfe.Item as CFEDefTypeERem;
			CFEDefTypeEResg eresg = cfe.Cfe.Item as CFEDefTypeEResg;
			CFEDefTypeEFact_Exp efexp = cfe.Cfe.Item as CFEDefTypeEFact_Exp;
			CFEDefTypeERem_Exp erexp = cfe.Cfe.Item as CFEDefTypeERem_Exp;
			CFEDefTypeEBoleta eboleta = cfe.Cfe.Item as CFEDefTypeEBoleta;

			// A document whose kind is none of the seven cannot get items, so this is treated as
			// an internal error rather than a message error.
			if ((etck == null) && (efact == null) && (erem == null) && (eresg == null) && (efexp == null) && (erexp == null) && (eboleta == null))
				throw new BugException();

			// Only the item variable matching the document kind is assigned. The branch conditions
			// below repeat the kind tests, so the null ones are never dereferenced.
			Item_Det_Fact det_fact = null;
			Item_Rem det_rem = null;
			Item_Resg det_resg = null;
			Item_Det_Fact_Exp det_fexp = null;
			Item_Rem_Exp det_rexp = null;
			Item_Det_Boleta det_boleta = null;

			// The list is created on the first item, and later calls append to it. For example,
			// three item lines on an e-ticket give `cfe.Detalle` with three `Item_Det_Fact`
			// entries, in line order.
			if ((etck != null) || (efact != null)) {
				if (cfe.Detalle == null)
					cfe.Detalle = new List<Item_Det_Fact>();
				det_fact = new Item_Det_Fact();
				cfe.Detalle.Add( det_fact );
			} else if (erem != null) {
				if (cfe.Detalle_ERem == null)
					cfe.Detalle_ERem = new List<Item_Rem>();
				det_rem = new Item_Rem();
				cfe.Detalle_ERem.Add( det_rem );
			} else if (eresg != null) {
				if (cfe.Detalle_EResg == null)
					cfe.Detalle_EResg = new List<Item_Resg>();
				det_resg = new Item_Resg();
				cfe.Detalle_EResg.Add( det_resg );
			} else if (efexp != null) {
				if (cfe.Detalle_EFact_Exp == null)
					cfe.Detalle_EFact_Exp = new List<Item_Det_Fact_Exp>();
				det_fexp = new Item_Det_Fact_Exp();
				cfe.Detalle_EFact_Exp.Add( det_fexp );
			} else if (erexp != null) {
				if (cfe.Detalle_ERem_Exp == null)
					cfe.Detalle_ERem_Exp = new List<Item_Rem_Exp>();
				det_rexp = new Item_Rem_Exp();
				cfe.Detalle_ERem_Exp.Add( det_rexp );
			} else if (eboleta != null) {
				if (cfe.Detalle_EBoleta == null)
					cfe.Detalle_EBoleta = new List<Item_Det_Boleta>();
				det_boleta = new Item_Det_Boleta();
				cfe.Detalle_EBoleta.Add( det_boleta );
			}

			// NroLinDet is copied from the text as it is. linea is used only for error
			// reporting in ParseDecimal, so numbering is never checked against it.
			if ((campos.Length > 1) && (!String.IsNullOrEmpty( campos[1] )))
				if ((etck != null) || (efact != null))
					det_fact.NroLinDet = campos[1];
				else if (erem != null)
					det_rem.NroLinDet = campos[1];
				else if (eresg != null)
					det_resg.NroLinDet = campos[1];
				else if (efexp != null)
					det_fexp.NroLinDet = campos[1];
				else if (erexp != null)
					det_rexp.NroLinDet = campos[1];
				else if (eboleta != null)
					det_boleta.NroLinDet = campos[1];
			// The billing indicator's accepted codes depend on the kind. Tickets and invoices take
			// "0" to "10". Remittances and resguardos take only "1". Export invoices take "1" to
			// "4". Export remittances take "1" or "a". Any other non-empty text is rejected.
			if ((campos.Length > 2) && (!String.IsNullOrEmpty( campos[2] ))) {
				if ((etck != null) || (efact != null)) {
					switch (campos[2]) {
					case "0": det_fact.IndFact = Item_Det_FactIndFact.Item0; break;
					case "1": det_fact.IndFact = Item_Det_FactIndFact.Item1; break;
					case "2": det_fact.IndFact = Item_Det_FactIndFact.Item2; break;
					case "3": det_fact.IndFact = Item_Det_FactIndFact.Item3; break;
					case "4": det_fact.IndFact = Item_Det_FactIndFact.Item4; break;
					case "5": det_fact.IndFact = Item_Det_FactIndFact.Item5; break;
					case "6": det_fact.IndFact = Item_Det_FactIndFact.Item6; break;
					case "7": det_fact.IndFact = Item_Det_FactIndFact.Item7; break;
					case "8": det_fact.IndFact = Item_Det_FactIndFact.Item8; break;
					case "9": det_fact.IndFact = Item_Det_FactIndFact.Item9; break;
					case "10": det_fact.IndFact = Item_Det_FactIndFact.Item10; break;
					default: throw new CfeMessageException( "214", string.Format( "Valor incorrecto en campo Codigo de facturacion: '{0}'.", campos[2] ) );
					}
				} else if (erem != null) {
					// For remittance, resguardo and export remittance items, the `Specified` flag
					// is also set. Without it the serializer would omit the optional element even
					// though the value was assigned.
					switch (campos[2]) {
					case "1": det_rem.IndFact = Item_RemIndFact.Item1; det_rem.IndFactSpecified = true; break;
					default: throw new CfeMessageException( "214", string.Format( "Valor incorrecto en campo Codigo de facturacion: '{0}'.", campos[2] ) );
					}
				} else if (eresg != null) {
					switch (campos[2]) {
					case "1": det_resg.IndFact = Item_ResgIndFact.Item1; det_resg.IndFactSpecified = true; break;
					default: throw new CfeMessageException( "214", string.Format( "Valor incorrecto en campo Codigo de facturacion: '{0}'.", campos[2] ) );
					}
				} else if (efexp != null) {
					switch (campos[2]) {
					case "1": det_fexp.IndFact = Item_Det_Fact_ExpIndFact.Item1; break;
					case "2": det_fexp.IndFact = Item_Det_Fact_ExpIndFact.Item2; break;
					case "3": det_fexp.IndFact = Item_Det_Fact_ExpIndFact.Item3; break;
					case "4": det_fexp.IndFact = Item_Det_Fact_ExpIndFact.Item4; break;
					default: throw new CfeMessageException( "214", string.Format( "Valor incorrecto en campo Codigo de facturacion: '{0}'.", campos[2] ) );
					}
				} else if (erexp != null) {
					// Matching is exact, so "A" is rejected here although "a" is accepted.
					switch (campos[2]) {
					case "1": det_rexp.IndFact = Item_Rem_ExpIndFact.Item1; det_rexp.IndFactSpecified = true; break;
					case "a": det_rexp.IndFact = Item_Rem_ExpIndFact.Itema; det_rexp.IndFactSpecified = true; break;
					default: throw new CfeMessageException( "214", string.Format( "Valor incorrecto en campo Codigo de facturacion: '{0}'.", campos[2] ) );
					}
				} else if (eboleta != null) {
					switch (campos[2]) {
					case "1": det_boleta.IndFact = Item_Det_BoletaIndFact.Item1; break;
					case "2": det_boleta.IndFact = Item_Det_BoletaIndFact.Item2; break;
					case "3": det_boleta.IndFact = Item_Det_BoletaIndFact.Item3; break;
					// Boleta items accept no "5", "6" or "10". These cases are exact and case-sensitive, so "e" is rejected while
					// "E" is accepted.
					case "4": det_boleta.IndFact = Item_Det_BoletaIndFact.Item4; break;
					case "7": det_boleta.IndFact = Item_Det_BoletaIndFact.Item7; break;
					case "8": det_boleta.IndFact = Item_Det_BoletaIndFact.Item8; break;
					case "9": det_boleta.IndFact = Item_Det_BoletaIndFact.Item9; break;
					case "E": det_boleta.IndFact = Item_Det_BoletaIndFact.ItemE; break;
					default: throw new CfeMessageException( "214", string.Format( "Valor incorrecto en campo Codigo de facturacion: '{0}'.", campos[2] ) );
					}
				}
			}
			// This field is used only by ticket, invoice and boleta items, and only "I" is valid.
			// For any other kind a non-empty value is ignored rather than rejected.
			if ((campos.Length > 3) && (!String.IsNullOrEmpty( campos[3] ))) {
				if ((etck != null) || (efact != null)) {
					switch (campos[3]) {
					case "I": det_fact.IndAgenteResp = Item_Det_FactIndAgenteResp.Item; det_fact.IndAgenteRespSpecified = true; break;
					default: throw new CfeMessageException( "214", string.Format( "Valor incorrecto en campo Indicador de Agente que contiene los bienes o sevicios: '{0}'.", campos[3] ) );
					}
				} else if (eboleta != null) {
					switch (campos[3]) {
					case "I": det_boleta.IndAgenteResp = Item_Det_BoletaIndAgenteResp.Item; det_boleta.IndAgenteRespSpecified = true; break;
					default: throw new CfeMessageException( "214", string.Format( "Valor incorrecto en campo Indicador de Agente que contiene los bienes o sevicios: '{0}'.", campos[3] ) );
					}
				}
			}
			// Resguardo items take neither name nor description. For that kind, positions 4 and 5
			// are skipped without error.
			if ((campos.Length > 4) && (!String.IsNullOrEmpty( campos[4] )))
				if ((etck != null) || (efact != null))
					det_fact.NomItem = campos[4];
				else if (erem != null)
					det_rem.NomItem = campos[4];
				else if (efexp != null)
					det_fexp.NomItem = campos[4];
				else if (erexp != null)
					det_rexp.NomItem = campos[4];
				else if (eboleta != null)
					det_boleta.NomItem = campos[4];
			if ((campos.Length > 5) && (!String.IsNullOrEmpty( campos[5] )))
				if ((etck != null) || (efact != null))
					det_fact.DscItem = campos[5];
				else if (erem != null)
					det_rem.DscItem = campos[5];
				else if (efexp != null)
					det_fexp.DscItem = campos[5];
				else if (erexp != null)
					det_rexp.DscItem = campos[5];
				else if (eboleta != null)
					det_boleta.DscItem = campos[5];
			// The quantity is parsed before the kind is checked, so a malformed number throws even
			// for a resguardo. A resguardo has no branch here and drops the parsed value.
			if ((campos.Length > 6) && (!String.IsNullOrEmpty( campos[6] ))) {
				decimal cant = ParseDecimal( campos[6], linea );
				if ((etck != null) || (efact != null))
					det_fact.Cantidad = cant;
				else if (erem != null)
					det_rem.Cantidad = cant;
				else if (efexp != null)
					det_fexp.Cantidad = cant;
				else if (erexp != null)
					det_rexp.Cantidad = cant;
				else if (eboleta != null)
					det_boleta.Cantidad = cant;
			}
			if ((campos.Length > 7) && (!String.IsNullOrEmpty( campos[7] )))
				if ((etck != null) || (efact != null))
					det_fact.UniMed = campos[7];
				else if (erem != null)
					det_rem.UniMed = campos[7];
				else if (efexp != null)
					det_fexp.UniMed = campos[7];
				else if (erexp != null)
					det_rexp.UniMed = campos[7];
				else if (eboleta != null)
					det_boleta.UniMed = campos[7];
			// Unit price is parsed only inside the branches. For remittances and resguardos a
			// non-empty value is neither checked nor stored.
			if ((campos.Length > 8) && (!String.IsNullOrEmpty( campos[8] )))
				if ((etck != null) || (efact != null))
					det_fact.PrecioUnitario = ParseDecimal( campos[8], linea );
				else if (efexp != null)
					det_fexp.PrecioUnitario = ParseDecimal( campos[8], linea );
				else if (erexp != null)
					det_rexp.PrecioUnitario = ParseDecimal( campos[8], linea );
				else if (eboleta != null)
					det_boleta.PrecioUnitario = ParseDecimal( campos[8], linea );
			// Discounts and surcharges (positions 9 to 12) apply only to ticket, invoice, export
			// invoice and boleta items. Each sets its `Specified` flag so the optional amount is
			// written.
			if ((campos.Length > 9) && (!String.IsNullOrEmpty( campos[9] ))) {
				if ((etck != null) || (efact != null)) {
					det_fact.DescuentoPct = ParseDecimal( campos[9], linea );
					det_fact.DescuentoPctSpecified = true;
				} else if (efexp != null) {
					det_fexp.DescuentoPct = ParseDecimal( campos[9], linea );
					det_fexp.DescuentoPctSpecified = true;
				} else if (eboleta != null) {
					det_boleta.DescuentoPct = ParseDecimal( campos[9], linea );
					det_boleta.DescuentoPctSpecified = true;
				}
			}
			if ((campos.Length > 10) && (!String.IsNullOrEmpty( campos[10] ))) {
				if ((etck != null) || (efact != null)) {
					det_fact.DescuentoMonto = ParseDecimal( campos[10], linea );
					det_fact.DescuentoMontoSpecified = true;
				} else if (efexp != null) {
					det_fexp.DescuentoMonto = ParseDecimal( campos[10], linea );
					det_fexp.DescuentoMontoSpecified = true;
				} else if (eboleta != null) {
					det_boleta.DescuentoMonto = ParseDecimal( campos[10], linea );
					det_boleta.DescuentoMontoSpecified = true;
				}
			}
			if ((campos.Length > 11) && (!String.IsNullOrEmpty( campos[11] ))) {
				if ((etck != null) || (efact != null)) {
					det_fact.RecargoPct = ParseDecimal( campos[11], linea );
					det_fact.RecargoPctSpecified = true;
				} else if (efexp != null) {
					det_fexp.RecargoPct = ParseDecimal( campos[11], linea );
					det_fexp.RecargoPctSpecified = true;
				} else if (eboleta != null) {
					det_boleta.RecargoPct = ParseDecimal( campos[11], linea );
					det_boleta.RecargoPctSpecified = true;
				}
			}
			if ((campos.Length > 12) && (!String.IsNullOrEmpty( campos[12] ))) {
				if ((etck != null) || (efact != null)) {
					det_fact.RecargoMnt = ParseDecimal( campos[12], linea );
					det_fact.RecargoMntSpecified = true;
				} else if (efexp != null) {
					det_fexp.RecargoMnt = ParseDecimal( campos[12], linea );
					det_fexp.RecargoMntSpecified = true;
				} else if (eboleta != null) {
					det_boleta.RecargoMnt = ParseDecimal( campos[12], linea );
					det_boleta.RecargoMntSpecified = true;
				}
			}
			// The line amount is stored as given and is not recomputed from quantity, price,
			// discount or surcharge.
			if ((campos.Length > 13) && (!String.IsNullOrEmpty( campos[13] )))
				if ((etck != null) || (efact != null))
					det_fact.MontoItem = ParseDecimal( campos[13], linea );
				else if (efexp != null)
					det_fexp.MontoItem = ParseDecimal( campos[13], linea );
				else if (erexp != null)
					det_rexp.MontoItem = ParseDecimal( campos[13], linea );
				else if (eboleta != null)
					det_boleta.MontoItem = ParseDecimal( campos[13], linea );
			// Only export invoice items keep position 14. For every other kind it is ignored, and
			// fields past position 14 are never read.
			if ((campos.Length > 14) && (!String.IsNullOrEmpty( campos[14] ))) {
				if (efexp != null)
					det_fexp.NCM = campos[14];
			}
		}
	}
}
