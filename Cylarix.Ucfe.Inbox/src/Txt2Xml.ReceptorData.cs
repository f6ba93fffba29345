/*
 * Copies one split text line into the recipient header of a document that has already been built,
 * as one part of the Txt2Xml preprocessor class. The document's Item is tested against seven
 * document variants, and the matching variant gets a fresh recipient object. Each positional field
 * is then copied into that recipient when it is present. Every field is guarded on its own by
 * array length and emptiness, so a line can skip fields in the middle. An unknown document type or
 * country code stops the work with a CfeMessageException built from linea and line.
 */
namespace Cylarix.Ucfe.Inbox
{
	using System;
	using System.Linq;
	using System.Xml;
	using System.Xml.Serialization;
	using CfeModel;
	using Cylarix.Ucfe.Inbox.Properties;
	using Trx.Exceptions;
	using BelreVex.Cfe.Common;
	using BelreVex.Cfe.Common.Xml.Types;
	using DocType = BelreVex.Cfe.Common.Xml.Types.DocType;

	public partial class Txt2Xml : IPreprocesadorRequerimiento
	{
		/// <summary>
		/// Fills the recipient block of a document from one split input line: word[1] document
		/// type, word[2] country code, word[3] identifier, word[4] company name, word[5] address,
		/// word[6] city, word[7] region, word[8] postal code, word[9] extra information, word[10]
		/// country, word[11] delivery place, word[12] purchase id. Any field that is absent or
		/// empty is left unset, so a short line gives a recipient with fewer fields rather than an
		/// error. linea and line only feed the error messages.
		/// </summary>
		private void FillReceptorData(CfeDocument cfe, string[] word, int linea, string line)
		{
			// Each variant has its own Receptor class with the same property names, so every later
			// step repeats the same if/else chain in this order and writes only to the first
			// variant that matched.
			CFEDefTypeETck eTck = cfe.Cfe.Item as CFEDefTypeETck;
			CFEDefTypeEFact eFact = cfe.Cfe.Item as CFEDefTypeEFact;
			CFEDefTypeERem eRem = cfe.Cfe.Item as CFEDefTypeERem;
			CFEDefTypeEResg eResg = cfe.Cfe.Item as CFEDefTypeEResg;
			CFEDefTypeEFact_Exp eFacExp = cfe.Cfe.Item as CFEDefTypeEFact_Exp;
			CFEDefTypeERem_Exp eRemExp = cfe.Cfe.Item as CFEDefTypeERem_Exp;
			CFEDefTypeEBoleta eBoleta = cfe.Cfe.Item as CFEDefTypeEBoleta;
			// A null Item, or one of any other type, ends in BugException before any recipient
			// field is touched.
			if (eTck == null && eFact == null && eRem == null && eResg == null && eFacExp == null && eRemExp == null && eBoleta == null)
				throw new BugException();
			// The recipient object is replaced, not merged, so if this runs twice for one document
			// only the fields of the last line remain.
			if (eTck != null) eTck.Encabezado.Receptor = new Receptor_Tck();
			else if (eFact != null) eFact.Encabezado.Receptor = new Receptor_Fact();
			else if (eRem != null) eRem.Encabezado.Receptor = new Receptor_Rem();
			else if (eResg != null) eResg.Encabezado.Receptor = new Receptor_Resg();
			else if (eFacExp != null) eFacExp.Encabezado.Receptor = new Receptor_Fact_Exp();
			else if (eRemExp != null) eRemExp.Encabezado.Receptor = new Receptor_Rem_Exp();
			else if (eBoleta != null) eBoleta.Encabezado.Receptor = new Receptor_Boleta();

			if (word.Length > 1 && !string.IsNullOrEmpty(word[1]))
			{
				DocType doc;
				// Matching is exact and case-sensitive: "RUT" maps to DocType.rut, but "rut" or "
				// RUT" falls to default.
				switch (word[1])
				{
					case "RUT": doc = DocType.rut; break;
					case "PASP": doc = DocType.passport; break;
					case "CIE": doc = DocType.cie; break;
					case "OTRO": doc = DocType.other; break;
					case "NIFE": doc = DocType.niferut; break;
					case "NDE": doc = DocType.nde; break;

					// The doubled braces come out of string.Format as a literal {0}. For
					// word[1]="XYZ" the text is "XYZ: Tipo de documento del receptor '{0}' es
					// incorrecto.", and this method does not fill that placeholder.
					default: throw new CfeMessageException(Settings.Instance.Format1(linea, line), string.Format("{0}: Tipo de documento del receptor '{{0}}' es incorrecto.", word[1]));
				}
				// XmlSerializer writes an optional value-type member only when its matching
				// ...Specified property is true, so setting TipoDocRecep without the flag would
				// leave it out of the XML.
				if (eTck != null)
				{
					eTck.Encabezado.Receptor.TipoDocRecep = doc;
					eTck.Encabezado.Receptor.TipoDocRecepSpecified = true;
				}
				else if (eFact != null)
				{
					eFact.Encabezado.Receptor.TipoDocRecep = doc;
					eFact.Encabezado.Receptor.TipoDocRecepSpecified = true;
				}
				else if (eRem != null)
				{
					eRem.Encabezado.Receptor.TipoDocRecep = doc;
					eRem.Encabezado.Receptor.TipoDocRecepSpecified = true;
				}
				else if (eResg != null)
				{
					eResg.Encabezado.Receptor.TipoDocRecep = doc;
					eResg.Encabezado.Receptor.TipoDocRecepSpecified = true;
				}
				else if (eFacExp != null)
				{
					eFacExp.Encabezado.Receptor.TipoDocRecep = doc;
					eFacExp.Encabezado.Receptor.TipoDocRecepSpecified = true;
				}
				else if (eRemExp != null)
				{
					eRemExp.Encabezado.Receptor.TipoDocRecep = doc;
					eRemExp.Encabezado.Receptor.TipoDocRecepSpecified = true;
				}
				else if (eBoleta != null)
				{
					eBoleta.Encabezado.Receptor.TipoDocRecep = doc;
					eBoleta.Encabezado.Receptor.TipoDocRecepSpecified = true;
				}
			}
			// word[2] is a country code checked against the CodPaisType enum. word[10] is a
			// separate free-text country, and either one can be set without the other.
			if (word.Length > 2 && !string.IsNullOrEmpty(word[2]))
			{
				CodPaisType cod;
				try
				{
					// Enum.Parse is case-sensitive here. It also accepts a numeric string such as
					// "999" and comma-separated names without throwing, so only text it cannot
					// parse reaches the catch.
					cod = (CodPaisType)Enum.Parse(typeof(CodPaisType), word[2]);
				}
				catch (Exception)
				{
					// Any exception from Enum.Parse becomes the same line-tagged message, so the
					// caller sees one error type for every bad code.
					throw new CfeMessageException(Settings.Instance.Format1(linea, line), string.Format("{0}: Código del país del receptor '{{0}}' es incorrecto.", word[2]));
				}
				// As with the document type, the Specified flag must be set with the value so the
				// serializer writes it.
				if (eTck != null)
				{
					eTck.Encabezado.Receptor.CodPaisRecep = cod;
					eTck.Encabezado.Receptor.CodPaisRecepSpecified = true;
				}
				else if (eFact != null)
				{
					eFact.Encabezado.Receptor.CodPaisRecep = cod;
					eFact.Encabezado.Receptor.CodPaisRecepSpecified = true;
				}
				else if (eRem != null)
				{
					eRem.Encabezado.Receptor.CodPaisRecep = cod;
					eRem.Encabezado.Receptor.CodPaisRecepSpecified = true;
				}
				else if (eResg != null)
				{
					eResg.Encabezado.Receptor.CodPaisRecep = cod;
					eResg.Encabezado.Receptor.CodPaisRecepSpecified = true;
				}
				else if (eFacExp != null)
				{
					eFacExp.Encabezado.Receptor.CodPaisRecep = cod;
					eFacExp.Encabezado.Receptor.CodPaisRecepSpecified = true;
				}
				else if (eRemExp != null)
				{
					eRemExp.Encabezado.Receptor.CodPaisRecep = cod;
					eRemExp.Encabezado.Receptor.CodPaisRecepSpecified = true;
				}
				else if (eBoleta != null)
				{
					eBoleta.Encabezado.Receptor.CodPaisRecep = cod;
					eBoleta.Encabezado.Receptor.CodPaisRecepSpecified = true;
				}
			}
			// For invoices the identifier goes straight into DocRecep. The other variants store it
			// in Item, with ItemElementName taken from their own choice enum so that the
			// serializer picks the element name.
			if (word.Length > 3 && !string.IsNullOrEmpty(word[3]))
			{
				if (eTck != null)
				{
					eTck.Encabezado.Receptor.Item = word[3];
					// Contains is a substring test on a comma list: word[1]="RUT" or "NDE" gives
					// RUCRecep, and "PASP" or "CIE" gives CompraID. An empty word[1] is contained
					// in any string, so a blank type with an identifier also gives RUCRecep.
					eTck.Encabezado.Receptor.ItemElementName = "RUT,OTRO,NIFE,NDE".Contains(word[1]) ? ItemChoiceType.RUCRecep : ItemChoiceType.CompraID;
				}
				else if (eFact != null) eFact.Encabezado.Receptor.DocRecep = word[3];
				else if (eRem != null)
				{
					eRem.Encabezado.Receptor.Item = word[3];
					eRem.Encabezado.Receptor.ItemElementName = "RUT,OTRO,NIFE,NDE".Contains(word[1]) ? ItemChoiceType4.RUCRecep : ItemChoiceType4.CompraID;
				}
				else if (eResg != null)
				{
					eResg.Encabezado.Receptor.Item = word[3];
					eResg.Encabezado.Receptor.ItemElementName = "RUT,OTRO,NIFE,NDE".Contains(word[1]) ? ItemChoiceType6.RUCRecep : ItemChoiceType6.CompraID;
				}
				else if (eFacExp != null)
				{
					eFacExp.Encabezado.Receptor.Item = word[3];
					eFacExp.Encabezado.Receptor.ItemElementName = "RUT,OTRO,NIFE,NDE".Contains(word[1]) ? ItemChoiceType3.RUCRecep : ItemChoiceType3.CompraID;
				}
				else if (eRemExp != null)
				{
					eRemExp.Encabezado.Receptor.Item = word[3];
					eRemExp.Encabezado.Receptor.ItemElementName = "RUT,OTRO,NIFE,NDE".Contains(word[1]) ? ItemChoiceType5.RUCRecep : ItemChoiceType5.CompraID;
				}
				else if (eBoleta != null)
				{
					eBoleta.Encabezado.Receptor.Item = word[3];
					eBoleta.Encabezado.Receptor.ItemElementName = "RUT,OTRO,NIFE,NDE".Contains(word[1]) ? ItemChoiceType7.RUCRecep : ItemChoiceType7.CompraID;
				}
			}
			// Free-text fields from here on are copied as given, with no trimming and no length or
			// format checks.
			if (word.Length > 4 && !string.IsNullOrEmpty(word[4]))
			{
				if (eTck != null) eTck.Encabezado.Receptor.RznSocRecep = word[4];
				else if (eFact != null) eFact.Encabezado.Receptor.RznSocRecep = word[4];
				else if (eRem != null) eRem.Encabezado.Receptor.RznSocRecep = word[4];
				else if (eResg != null) eResg.Encabezado.Receptor.RznSocRecep = word[4];
				else if (eFacExp != null) eFacExp.Encabezado.Receptor.RznSocRecep = word[4];
				else if (eRemExp != null) eRemExp.Encabezado.Receptor.RznSocRecep = word[4];
				else if (eBoleta != null) eBoleta.Encabezado.Receptor.RznSocRecep = word[4];
			}
			// The address, like each field below, follows the same guard, so a line that ends
			// early leaves the remaining fields unset.
			if (word.Length > 5 && !string.IsNullOrEmpty(word[5]))
			{
				if (eTck != null) eTck.Encabezado.Receptor.DirRecep = word[5];
				else if (eFact != null) eFact.Encabezado.Receptor.DirRecep = word[5];
				else if (eRem != null) eRem.Encabezado.Receptor.DirRecep = word[5];
				else if (eResg != null) eResg.Encabezado.Receptor.DirRecep = word[5];
				else if (eFacExp != null) eFacExp.Encabezado.Receptor.DirRecep = word[5];
				else if (eRemExp != null) eRemExp.Encabezado.Receptor.DirRecep = word[5];
				else if (eBoleta != null) eBoleta.Encabezado.Receptor.DirRecep = word[5];
			}
			if (word.Length > 6 && !string.IsNullOrEmpty(word[6]))
			{
				if (eTck != null) eTck.Encabezado.Receptor.CiudadRecep = word[6];
				else if (eFact != null) eFact.Encabezado.Receptor.CiudadRecep = word[6];
				else if (eRem != null) eRem.Encabezado.Receptor.CiudadRecep = word[6];
				else if (eResg != null) eResg.Encabezado.Receptor.CiudadRecep = word[6];
				else if (eFacExp != null) eFacExp.Encabezado.Receptor.CiudadRecep = word[6];
				else if (eRemExp != null) eRemExp.Encabezado.Receptor.CiudadRecep = word[6];
				else if (eBoleta != null) eBoleta.Encabezado.Receptor.CiudadRecep = word[6];
			}
			if (word.Length > 7 && !string.IsNullOrEmpty(word[7]))
			{
				if (eTck != null) eTck.Encabezado.Receptor.DeptoRecep = word[7];
				else if (eFact != null) eFact.Encabezado.Receptor.DeptoRecep = word[7];
				else if (eRem != null) eRem.Encabezado.Receptor.DeptoRecep = word[7];
				else if (eResg != null) eResg.Encabezado.Receptor.DeptoRecep = word[7];
				else if (eFacExp != null) eFacExp.Encabezado.Receptor.DeptoRecep = word[7];
				else if (eRemExp != null) eRemExp.Encabezado.Receptor.DeptoRecep = word[7];
				else if (eBoleta != null) eBoleta.Encabezado.Receptor.DeptoRecep = word[7];
			}
			if (word.Length > 8 && !string.IsNullOrEmpty(word[8]))
			{
				if (eTck != null) eTck.Encabezado.Receptor.CP = word[8];
				else if (eFact != null) eFact.Encabezado.Receptor.CP = word[8];
				else if (eRem != null) eRem.Encabezado.Receptor.CP = word[8];
				else if (eResg != null) eResg.Encabezado.Receptor.CP = word[8];
				else if (eFacExp != null) eFacExp.Encabezado.Receptor.CP = word[8];
				else if (eRemExp != null) eRemExp.Encabezado.Receptor.CP = word[8];
				else if (eBoleta != null) eBoleta.Encabezado.Receptor.CP = word[8];
			}
			// InfoAdicional is copied verbatim; nothing here joins or splits it.
			if (word.Length > 9 && !string.IsNullOrEmpty(word[9]))
			{
				if (eTck != null) eTck.Encabezado.Receptor.InfoAdicional = word[9];
				else if (eFact != null) eFact.Encabezado.Receptor.InfoAdicional = word[9];
				else if (eRem != null) eRem.Encabezado.Receptor.InfoAdicional = word[9];
				else if (eResg != null) eResg.Encabezado.Receptor.InfoAdicional = word[9];
				else if (eFacExp != null) eFacExp.Encabezado.Receptor.InfoAdicional = word[9];
				else if (eRemExp != null) eRemExp.Encabezado.Receptor.InfoAdicional = word[9];
				else if (eBoleta != null) eBoleta.Encabezado.Receptor.InfoAdicional = word[9];
			}
			if (word.Length > 10 && !string.IsNullOrEmpty(word[10]))
			{
				if (eTck != null) eTck.Encabezado.Receptor.PaisRecep = word[10];
				else if (eFact != null) eFact.Encabezado.Receptor.PaisRecep = word[10];
				else if (eRem != null) eRem.Encabezado.Receptor.PaisRecep = word[10];
				else if (eResg != null) eResg.Encabezado.Receptor.PaisRecep = word[10];
				else if (eFacExp != null) eFacExp.Encabezado.Receptor.PaisRecep = word[10];
				else if (eRemExp != null) eRemExp.Encabezado.Receptor.PaisRecep = word[10];
				else if (eBoleta != null) eBoleta.Encabezado.Receptor.PaisRecep = word[10];
			}
			// This chain has no Resg branch, so for a Resg document word[11] is read but never
			// stored.
			if (word.Length > 11 && !string.IsNullOrEmpty(word[11]))
			{
				if (eTck != null) eTck.Encabezado.Receptor.LugarDestEnt = word[11];
				else if (eFact != null) eFact.Encabezado.Receptor.LugarDestEnt = word[11];
				else if (eRem != null) eRem.Encabezado.Receptor.LugarDestEnt = word[11];
				else if (eFacExp != null) eFacExp.Encabezado.Receptor.LugarDestEnt = word[11];
				else if (eRemExp != null) eRemExp.Encabezado.Receptor.LugarDestEnt = word[11];
				else if (eBoleta != null) eBoleta.Encabezado.Receptor.LugarDestEnt = word[11];
			}
			// Resg documents skip word[12] as well. For the other variants CompraID is set apart
			// from the Item written from word[3], so one recipient can hold both values.
			if (word.Length > 12 && !string.IsNullOrEmpty(word[12]))
			{
				if (eTck != null) eTck.Encabezado.Receptor.CompraID = word[12];
				else if (eFact != null) eFact.Encabezado.Receptor.CompraID = word[12];
				else if (eRem != null) eRem.Encabezado.Receptor.CompraID = word[12];
				else if (eFacExp != null) eFacExp.Encabezado.Receptor.CompraID = word[12];
				else if (eRemExp != null) eRemExp.Encabezado.Receptor.CompraID = word[12];
				else if (eBoleta != null) eBoleta.Encabezado.Receptor.CompraID = word[12];
			}
		}
	}
}
