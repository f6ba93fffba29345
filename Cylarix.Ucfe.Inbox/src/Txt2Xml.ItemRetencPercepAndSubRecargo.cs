/*
 * Builds one retention/perception entry or one surcharge entry from an already split text line and
 * attaches it to the most recently added detail item of the document being built. Both methods
 * first work out the kind of cfe.Cfe.Item by trying each document type with as, and throw
 * BugException for kinds they do not handle. They then fill fields from positions 1 to 4 of sT,
 * each of which is optional; sT[0] is not read. The receiving list (ItemsFact, ItemsFactExp,
 * ItemsBoleta or ItemsResg) must already hold at least one item, because Last() throws on an empty
 * sequence.
 */
using Trx.Exceptions;
using Trx.Messaging.Iso8583;
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.Security.Cryptography.X509Certificates;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;
using System.Linq;
using System.ComponentModel;
using CfeModel;

namespace Cylarix.Ucfe.Inbox
{
	public partial class Txt2Xml : IPreprocesadorRequerimiento
	{
		/// <summary>
		/// Accepts only CFEDefTypeETck, CFEDefTypeEFact, CFEDefTypeEBoleta and CFEDefTypeEResg
		/// items. The first three get a RetPerc and the last gets a RetPerc_Resg.
		/// </summary>
		void AddRetencPercepEntries(CfeDocument cfe, string[] sT, int linea, string textLine)
		{
			CFEDefTypeETck eTicket = cfe.Cfe.Item as CFEDefTypeETck;
			CFEDefTypeEFact eFactura = cfe.Cfe.Item as CFEDefTypeEFact;
			CFEDefTypeERem eRemito = cfe.Cfe.Item as CFEDefTypeERem;
			CFEDefTypeEResg eResguardo = cfe.Cfe.Item as CFEDefTypeEResg;
			CFEDefTypeEFact_Exp eFacturaExp = cfe.Cfe.Item as CFEDefTypeEFact_Exp;
			CFEDefTypeERem_Exp eRemitoExp = cfe.Cfe.Item as CFEDefTypeERem_Exp;
			CFEDefTypeEBoleta eBoleta = cfe.Cfe.Item as CFEDefTypeEBoleta;
			
			// Remito and export kinds are rejected here. The next check also throws for any other
			// item type, including a null Item, since every cast then yields null.
			if (eRemito != null || eFacturaExp != null || eRemitoExp != null)
				throw new BugException();
				
			if (eTicket == null && eFactura == null && eResguardo == null && eBoleta == null)
				throw new BugException();
			
			if (eTicket != null || eFactura != null || eBoleta != null) {
				RetPerc retPerc = new RetPerc();
				
				// A field that is absent because the array is too short, or that is an empty
				// string, keeps its default value. A line holding only sT[0] still appends an
				// entry, with every field at its default.
				if (sT.Length > 1 && !string.IsNullOrEmpty(sT[1]))
					retPerc.CodRet = sT[1];

				if (sT.Length > 2 && !string.IsNullOrEmpty(sT[2]))
				{
					// The Specified flag goes with the value so that XmlSerializer writes Tasa
					// only when the text supplied one. ValRetPerc has no such flag in either
					// branch.
					retPerc.TasaSpecified = true;
					retPerc.Tasa = ParseDecimal(sT[2], linea);
				}
				if (sT.Length > 3 && !string.IsNullOrEmpty(sT[3]))
				{
					retPerc.MntSujetoaRetSpecified = true;
					retPerc.MntSujetoaRet = ParseDecimal(sT[3], linea);
				}
				if (sT.Length > 4 && !string.IsNullOrEmpty(sT[4]))
					retPerc.ValRetPerc = ParseDecimal(sT[4], linea);
				
				if (eBoleta != null)
				{
					// The first entry creates a one-element array. Later entries are appended
					// through Concat and ToArray, so entries a then b for one detail item end as
					// [a, b], in input order.
					if (cfe.ItemsBoleta.Last().RetencPercep == null)
						cfe.ItemsBoleta.Last().RetencPercep = new RetPerc[]
						{
							retPerc
						};
					else
						cfe.ItemsBoleta.Last().RetencPercep =
							cfe.ItemsBoleta.Last().RetencPercep.Concat(
								(new BindingList<RetPerc>()
								 {
									retPerc
								 })
							).ToArray();
				}
				else
				{
					// Tickets and facturas share the ItemsFact list, so both kinds append here.
					if (cfe.ItemsFact.Last().RetencPercep == null)
						cfe.ItemsFact.Last().RetencPercep = new RetPerc[]
						{
							retPerc
						};
					else
						cfe.ItemsFact.Last().RetencPercep =
							cfe.ItemsFact.Last().RetencPercep.Concat(
								(new BindingList<RetPerc>()
								 {
									retPerc
								 })
							).ToArray();
				}
			}
			else
			{
				// Resguardo entries use RetPerc_Resg. Here MntSujetoaRet is assigned without a
				// Specified flag, unlike the RetPerc branch above.
				RetPerc_Resg retPerc = new RetPerc_Resg();
				
				if (sT.Length > 1 && !string.IsNullOrEmpty(sT[1]))
					retPerc.CodRet = sT[1];

				if (sT.Length > 2 && !string.IsNullOrEmpty(sT[2]))
				{
					retPerc.TasaSpecified = true;
					retPerc.Tasa = ParseDecimal(sT[2], linea);
				}
				if (sT.Length > 3 && !string.IsNullOrEmpty(sT[3]))
					retPerc.MntSujetoaRet = ParseDecimal(sT[3], linea);
				if (sT.Length > 4 && !string.IsNullOrEmpty(sT[4]))
					retPerc.ValRetPerc = ParseDecimal(sT[4], linea);
				
				if (cfe.ItemsResg.Last().RetencPercep == null)
					cfe.ItemsResg.Last().RetencPercep = new RetPerc_Resg[]
					{
						retPerc
					};
				else
					cfe.ItemsResg.Last().RetencPercep =
						cfe.ItemsResg.Last().RetencPercep.Concat(
								(new BindingList<RetPerc_Resg>()
								{
									retPerc
								})
						).ToArray();
			}
		}

		/// <summary>
		/// Accepts ticket, factura, export factura and boleta items. Each kind has its own
		/// surcharge type and detail list, so the code branches three ways.
		/// </summary>
		void AddSubRecargoEntries(CfeDocument cfe, string[] sT, int linea, string textLine)
		{
			CFEDefTypeETck eTicket = cfe.Cfe.Item as CFEDefTypeETck;
			CFEDefTypeEFact eFactura = cfe.Cfe.Item as CFEDefTypeEFact;
			CFEDefTypeERem eRemito = cfe.Cfe.Item as CFEDefTypeERem;
			CFEDefTypeEResg eResguardo = cfe.Cfe.Item as CFEDefTypeEResg;
			CFEDefTypeEFact_Exp eFacturaExp = cfe.Cfe.Item as CFEDefTypeEFact_Exp;
			CFEDefTypeERem_Exp eRemitoExp = cfe.Cfe.Item as CFEDefTypeERem_Exp;
			CFEDefTypeEBoleta eBoleta = cfe.Cfe.Item as CFEDefTypeEBoleta;
			
			if (eResguardo != null || eRemito != null || eRemitoExp != null)
				throw new BugException();
				
			if (eTicket == null && eFactura == null && eFacturaExp == null && eBoleta == null)
				throw new BugException();
			
			// All three objects are created up front. Only the one matching the item kind is
			// filled and appended, so the two that are not used are discarded.
			Item_Det_FactSubRecargo subRecargo = new Item_Det_FactSubRecargo();
			Item_Det_Fact_ExpSubRecargo subRecargoExp = new Item_Det_Fact_ExpSubRecargo();
			Item_Det_BoletaSubRecargo subRecargoBol = new Item_Det_BoletaSubRecargo();
			
			if (eFactura != null || eTicket != null)
			{
				if (sT.Length > 1 && !string.IsNullOrEmpty(sT[1]))
				{
					// A non-empty sT[1] must equal one of two StringTable strings exactly, using
					// ordinal, case-sensitive Equals, to pick Item1 or Item2. Any other text
					// throws BugException. An empty or missing value leaves RecargoTipo at its
					// default.
					if (StringTable.ReadString(1448).Equals(sT[1]))
						subRecargo.RecargoTipo = Item_Det_FactSubRecargoRecargoTipo.Item1;
					else if (StringTable.ReadString(1451).Equals(sT[1]))
						subRecargo.RecargoTipo = Item_Det_FactSubRecargoRecargoTipo.Item2;
					else
						throw new BugException();
				}
			}
			else if (eFacturaExp != null)
			{
				if (sT.Length > 1 && !string.IsNullOrEmpty(sT[1]))
				{
					if (StringTable.ReadString(1448).Equals(sT[1]))
						subRecargoExp.RecargoTipo = Item_Det_Fact_ExpSubRecargoRecargoTipo.Item1;
					else if (StringTable.ReadString(1451).Equals(sT[1]))
						subRecargoExp.RecargoTipo = Item_Det_Fact_ExpSubRecargoRecargoTipo.Item2;
					else
						throw new BugException();
				}
			}
			else if (eBoleta != null)
			{
				if (sT.Length > 1 && !string.IsNullOrEmpty(sT[1]))
				{
					if (StringTable.ReadString(1448).Equals(sT[1]))
						subRecargoBol.RecargoTipo = Item_Det_BoletaSubRecargoRecargoTipo.Item1;
					else if (StringTable.ReadString(1451).Equals(sT[1]))
						subRecargoBol.RecargoTipo = Item_Det_BoletaSubRecargoRecargoTipo.Item2;
					else
						throw new BugException();
				}
			}
			
			// RecargoVal from sT[2] is optional in the same way as the other fields.
			if (eFactura != null || eTicket != null)
			{
				if (sT.Length > 2 && !string.IsNullOrEmpty(sT[2]))
					subRecargo.RecargoVal = ParseDecimal(sT[2], linea);
			}
			else if (eFacturaExp != null)
			{
				if (sT.Length > 2 && !string.IsNullOrEmpty(sT[2]))
					subRecargoExp.RecargoVal = ParseDecimal(sT[2], linea);
			}
			else if (eBoleta != null)
			{
				if (sT.Length > 2 && !string.IsNullOrEmpty(sT[2]))
					subRecargoBol.RecargoVal = ParseDecimal(sT[2], linea);
			}
			
			if (eFactura != null || eTicket != null)
			{
				// This uses the same append pattern as the retention entries: a one-element array
				// at first, then a rebuilt array that keeps input order.
				if (cfe.ItemsFact.Last().SubRecargo == null)
					cfe.ItemsFact.Last().SubRecargo = new Item_Det_FactSubRecargo[]
					{
							subRecargo
					};
				else
					cfe.ItemsFact.Last().SubRecargo =
						cfe.ItemsFact.Last().SubRecargo.Concat(
								(new BindingList<Item_Det_FactSubRecargo>()
								{
									subRecargo
								})
						).ToArray();
			}
			else if (eFacturaExp != null)
			{
				if (cfe.ItemsFactExp.Last().SubRecargo == null)
					cfe.ItemsFactExp.Last().SubRecargo = new Item_Det_Fact_ExpSubRecargo[]
					{
							subRecargoExp
					};
				else
					cfe.ItemsFactExp.Last().SubRecargo =
						cfe.ItemsFactExp.Last().SubRecargo.Concat(
								(new BindingList<Item_Det_Fact_ExpSubRecargo>()
								{
									subRecargoExp
								})
						).ToArray();
			}
			else if (eBoleta != null)
			{
				if (cfe.ItemsBoleta.Last().SubRecargo == null)
					cfe.ItemsBoleta.Last().SubRecargo = new Item_Det_BoletaSubRecargo[]
					{
							subRecargoBol
					};
				else
					cfe.ItemsBoleta.Last().SubRecargo =
						cfe.ItemsBoleta.Last().SubRecargo.Concat(
								(new BindingList<Item_Det_BoletaSubRecargo>()
								{
									subRecargoBol
								})
						).ToArray();
			}
		}
	}
}
