/*
 * Stores an email template record through EntityServices and expands brace-delimited tags such as
 * {RazonSocial} in template text. Each public ReplaceTags overload finds tags with the same lazy
 * brace regex, trims and lowercases the tag name, and asks a chain of private resolvers for its
 * value, covering client account statements, expiration links, issued CFEs and received CFEs. The
 * CFE overloads share a ref CFE, so once the XML is parsed it is reused for later tags and handed
 * back to the caller. Client and balance lookups are cached the same way for one call. Unresolved
 * tags are removed, except in the expiration-link overload, which leaves them in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Common.Entities
{
	/// <summary>
	/// Persisted entity that also exposes the static tag-expansion helpers; persistence calls all
	/// delegate to EntityServices.
	/// </summary>
	[DataContract]
	public class PlantillaCorreo : EntityBase
	{
		public PlantillaCorreo() : base() { }

		/// <summary>
		/// Placeholder strings written in the same brace syntax the ReplaceTags regex matches. They
		/// are static and not readonly, so they can be reassigned at run time.
		/// </summary>
		public static string CorreoSistamaCompleto = "{FechaExpiracionCompleta}";
		public static string CorreoSistamaSimplificado = "{FechaExpiracionSimplificada}";

		#region Campos
		/// <summary>
		/// Key of the template. Insert assigns it from the value the service returns, and Equals
		/// and GetHashCode depend only on it.
		/// </summary>
		[DataMember]
		public int Id { get; set; }

		[DataMember]
		public int IdEmpresa { get; set; }

		[DataMember]
		public string Nombre { get; set; }

		[DataMember]
		public string Asunto { get; set; }

		[DataMember]
		public bool? AdjuntarXml { get; set; }

		[DataMember]
		public bool? AdjuntarPdf { get; set; }

		[DataMember]
		public string Parametros { get; set; }

		[DataMember]
		public string Cuerpo { get; set; }

		[DataMember]
		public TipoPlantillaCorreo Tipo { get; set; }

		[DataMember]
		public bool? AdjuntarExcel { get; set; }

		#endregion

		#region IEquatable<PlantillaCorreo>

		/// <summary>
		/// Equality is by Id alone, so two distinct instances that both still hold the default Id
		/// of 0 compare equal. A null argument is never equal.
		/// </summary>
		public bool Equals(PlantillaCorreo other)
		{
			if (other == null)
				return false;

			if (ReferenceEquals(this, other))
				return true;

			return other.Id == Id;
		}

		#endregion


		#region Métodos de clase

		/// <summary>
		/// Hashes the same single field Equals compares, which keeps equal templates in the same
		/// hash bucket.
		/// </summary>
		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}

		/// <summary>
		/// Loads one template by key. Any not-found behaviour is whatever EntityServices returns.
		/// </summary>
		public static PlantillaCorreo Get(int id)
		{
			return EntityServices.GetPlantillaCorreo(id);
		}

		/// <summary>
		/// Returns the first page and the total row count through the out parameter. The caller can
		/// use that count to decide how many GetWithFilterPage calls to make with the same
		/// pageSize.
		/// </summary>
		public static List<PlantillaCorreo> GetWithFilterFirst(PlantillaCorreoFilter filter, int pageSize, out int totalRows)
		{
			return EntityServices.GetPlantillasCorreoWithFilterFirst(filter, pageSize, out totalRows);
		}

		/// <summary>
		/// Fetches a later page for the same filter. pageSize should match the value used with
		/// GetWithFilterFirst so the pages line up.
		/// </summary>
		public static List<PlantillaCorreo> GetWithFilterPage(PlantillaCorreoFilter filter, int pageSize, int pageNumber)
		{
			return EntityServices.GetPlantillasCorreoWithFilterPage(filter, pageSize, pageNumber);
		}
		#endregion

		#region Métodos de instancia

		/// <summary>
		/// Saves a new template and overwrites Id with the key the service hands back, so Update
		/// and Delete afterwards target the stored row.
		/// </summary>
		public void Insert()
		{
			Id = EntityServices.InsertPlantillaCorreo(this);
		}

		/// <summary>
		/// Writes the current field values for the row identified by Id.
		/// </summary>
		public void Update()
		{
			EntityServices.UpdatePlantillaCorreo(this);
		}

		/// <summary>
		/// Removes the row identified by this instance, so Id must already hold a saved key.
		/// </summary>
		public void Delete()
		{
			EntityServices.DeletePlantillaCorreo(this);
		}
		#endregion

		/// <summary>
		/// Expands tags for a client account message, such as {FechaDesde}, {Moneda}, {RazonSocial}
		/// or {Saldo}. The client and the balance are looked up only when a tag needs them, then
		/// cached in the local variables passed by ref, so each is fetched at most once per call.
		/// textToReplace must not be null, because Regex.IsMatch rejects null input.
		/// </summary>
		public static string ReplaceTags(string textToReplace, int idEmpresa, long idCliente, string moneda, DateTime fechaDesde, DateTime fechaHasta)
		{
			// The lazy quantifier stops at the first closing brace. For example, "{a} y {b}"
			// yields "{a}" rather than the whole span. At least one character is required, so "{}"
			// is never a tag, and since "." does not match a newline a tag cannot span lines.
			var regex = new Regex("{.+?}");

			// Both caches start empty. Passing them by ref lets the resolver fill them on first
			// use and reuse them for every later tag in this text.
			Cliente cliente = null;
			decimal? saldo = null;

			if (regex.IsMatch(textToReplace))
			{
				// Terminates because this resolver always returns a string, so each pass removes
				// every copy of the matched tag. A tag it does not know comes back as "" and is
				// simply deleted.
				while (regex.IsMatch(textToReplace))
				{
					var match = regex.Match(textToReplace).Value;
					// Tag matching ignores case and surrounding spaces: "{ Saldo }" becomes
					// "saldo".
					var tag = match.Replace("{", "").Replace("}", "").Trim().ToLower();
					var valueToReplace = GetTagReplaceValue(tag, idEmpresa, moneda, idCliente, fechaDesde, fechaHasta, ref cliente, ref saldo);

					// String.Replace replaces every occurrence. If the same tag appears three
					// times, all three are filled in this one pass and the resolver runs once for
					// them.
					textToReplace = textToReplace.Replace(match, valueToReplace);
				}
			}

			return textToReplace;
		}

		/// <summary>
		/// Expands the tags of an expiration-link message: issuer RUT, business name, expiry date
		/// and link. Unlike the other overloads, unknown tags are left untouched in the returned
		/// text, so a second expansion pass can still see them.
		/// </summary>
		public static string ReplaceTags(string textToReplace, int idEmpresa, string rut, string razonSocial, DateTime expiracion, string link)
		{
			var regex = new Regex("{.+?}");

			if (regex.IsMatch(textToReplace))
			{
				// A scan copy is kept separate from the result. Skipping an unknown tag means
				// cutting the scan copy past it, and doing that to the result would lose text.
				var textToReplaceTemp = textToReplace;
				// Every known tag is removed from both strings, and every unknown tag has its
				// leading brace cut from the scan copy, so each pass shrinks the set of matches
				// and the loop ends.
				while (regex.IsMatch(textToReplaceTemp))
				{
					var match = regex.Match(textToReplaceTemp).Value;
					var tag = match.Replace("{", "").Replace("}", "").Trim().ToLower();
					string valueToReplace;
					switch (tag)
					{
						case "rutemisor":
							valueToReplace = rut;
							break;
						case "razonsocial":
							valueToReplace = razonSocial;
							break;
						case "fechaexpiracion":
							// Bilingual line with the expiry written twice through the same {0}
							// placeholder. The extra expiracion argument is not referenced by the
							// format. DateTime formatting uses the current culture.
							valueToReplace = string.Format("Link válido hasta: {0}<br/>Then valid until: {0}", expiracion, expiracion);
							break;
						case "link":
							valueToReplace = link;
							break;
						default:
							// Drops everything up to and including the opening brace of the
							// unknown tag, so the regex moves on. Example: scan copy "{x} {link}"
							// becomes "x} {link}", whose next match is "{link}". The result string
							// keeps "{x}".
							textToReplaceTemp = textToReplaceTemp.Substring(textToReplaceTemp.IndexOf(match) + 1);
							continue;
					}

					// A null argument such as rut or link makes String.Replace delete the tag
					// instead of failing.
					textToReplace = textToReplace.Replace(match, valueToReplace);
					// The same replacement is applied to the scan copy so the copy stays in step
					// with the result.
					textToReplaceTemp = textToReplaceTemp.Replace(match, valueToReplace);
				}
			}

			return textToReplace;
		}

		/// <summary>
		/// Expands tags for an issued CFE by trying four resolvers in a fixed order: stored record
		/// fields, payment form and series/number, document-type label, and values read from the
		/// parsed XML. The first resolver that claims a tag wins, and a tag nobody claims is
		/// deleted. The ref cfe can arrive already parsed to avoid reparsing, and it leaves holding
		/// whatever the XML-based resolvers loaded.
		/// </summary>
		public static string ReplaceTags(string textToReplace, CfeEmitido cfeEmitido, ref CFE cfe)
		{
			var regex = new Regex("{.+?}");

			if (regex.IsMatch(textToReplace))
			{
				while (regex.IsMatch(textToReplace))
				{
					var match = regex.Match(textToReplace).Value;
					var tag = match.Replace("{", "").Replace("}", "").Trim().ToLower();
					bool resolved;

					// Three-argument call that binds to the CfeBase overload, which reads dates,
					// currency and amounts already stored on the record without touching the XML.
					var valueToReplace = GetTagReplaceValue(tag, cfeEmitido, out resolved);
					if (resolved)
					{
						textToReplace = textToReplace.Replace(match, valueToReplace);
						continue;
					}

					// Payment form, series and number. For formapago this may parse the XML into
					// cfe when the record itself has no payment form.
					valueToReplace = GetTagReplaceValue(tag, cfeEmitido, out resolved, ref cfe);
					if (resolved)
					{
						textToReplace = textToReplace.Replace(match, valueToReplace);
						continue;
					}

					// Only the tag "tipocfe" resolves here. Its text depends on TipoCfe, plus a "
					// Cobranza" suffix for some types.
					valueToReplace = GetTagReplaceValue(tag, cfeEmitido.TipoCfe, cfeEmitido.Cobranza, out resolved);
					if (resolved)
					{
						textToReplace = textToReplace.Replace(match, valueToReplace);
						continue;
					}

					// Last resort: parses the XML if not already done and reads issuer, receiver
					// and document header fields from it.
					valueToReplace = GetTagReplaceValueEFact(tag, cfeEmitido, out resolved, ref cfe);
					if (resolved)
					{
						textToReplace = textToReplace.Replace(match, valueToReplace);
						continue;
					}

					// No resolver claimed the tag, so it is deleted. Without this the loop would
					// match the same tag forever.
					textToReplace = textToReplace.Replace(match, string.Empty);
				}
			}

			return textToReplace;
		}

		/// <summary>
		/// Makes sure cfe is loaded before reading XML-based tags. If no XML can be found, it
		/// reports the tag as unresolved instead of failing. When the load returns null, cfe stays
		/// null, so the load is retried for the next tag.
		/// </summary>
		private static string GetTagReplaceValueEFact(string tag, CfeEmitido cfeEmitido, out bool resolved, ref CFE cfe)
		{
			if (cfe == null) cfe = GetCfe(cfeEmitido);
			if (cfe == null)
			{
				resolved = false;
				return null;
			}

			return GetTagReplaceValue(tag, cfe, out resolved);
		}

		/// <summary>
		/// Reads header values from the deserialized document according to the concrete type of
		/// cfe.Item. A tag whose value is absent for that document type, or whose path holds a null
		/// step, ends as unresolved. A null or unlisted Item type matches no branch and also ends
		/// unresolved.
		/// </summary>
		private static string GetTagReplaceValue(string tag, CFE cfe, out bool resolved)
		{
			// Set to true up front so every return inside the switch reports success. Only the
			// fall-through after a break resets it.
			resolved = true;
			switch (tag)
			{
				// Supported only for the EFact, ETck, EFact_Exp and EBoleta item types, and only
				// when FchVencSpecified says the date is present. Example output: "2024-03-31".
				case "fechavencimiento":
					if (cfe.Item is CFEDefTypeEFact)
					{
						var item = (CFEDefTypeEFact)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.IdDoc != null && (item.Encabezado.IdDoc.FchVencSpecified))
							return item.Encabezado.IdDoc.FchVenc.ToString("yyyy-MM-dd");
					}
					else if (cfe.Item is CFEDefTypeETck)
					{
						var item = (CFEDefTypeETck)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.IdDoc != null && (item.Encabezado.IdDoc.FchVencSpecified))
							return item.Encabezado.IdDoc.FchVenc.ToString("yyyy-MM-dd");
					}
					else if (cfe.Item is CFEDefTypeEFact_Exp)
					{
						var item = (CFEDefTypeEFact_Exp)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.IdDoc != null && (item.Encabezado.IdDoc.FchVencSpecified))
							return item.Encabezado.IdDoc.FchVenc.ToString("yyyy-MM-dd");
					}
					else if (cfe.Item is CFEDefTypeEBoleta)
					{
						var item = (CFEDefTypeEBoleta)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.IdDoc != null && (item.Encabezado.IdDoc.FchVencSpecified))
							return item.Encabezado.IdDoc.FchVenc.ToString("yyyy-MM-dd");
					}
					break;
				// Returned as stored, even if null. String.Replace then deletes the tag because
				// this resolver reports it as resolved.
				case "rutempresa":
					if (cfe.Item is CFEDefTypeEFact)
					{
						var item = (CFEDefTypeEFact)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Emisor != null)
							return item.Encabezado.Emisor.RUCEmisor;
					}
					else if (cfe.Item is CFEDefTypeERem)
					{
						var item = (CFEDefTypeERem)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Emisor != null)
							return item.Encabezado.Emisor.RUCEmisor;
					}
					else if (cfe.Item is CFEDefTypeEResg)
					{
						var item = (CFEDefTypeEResg)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Emisor != null)
							return item.Encabezado.Emisor.RUCEmisor;
					}
					else if (cfe.Item is CFEDefTypeETck)
					{
						var item = (CFEDefTypeETck)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Emisor != null)
							return item.Encabezado.Emisor.RUCEmisor;
					}
					else if (cfe.Item is CFEDefTypeEFact_Exp)
					{
						var item = (CFEDefTypeEFact_Exp)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Emisor != null)
							return item.Encabezado.Emisor.RUCEmisor;
					}
					else if (cfe.Item is CFEDefTypeERem_Exp)
					{
						var item = (CFEDefTypeERem_Exp)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Emisor != null)
							return item.Encabezado.Emisor.RUCEmisor;
					}
					else if (cfe.Item is CFEDefTypeEBoleta)
					{
						var item = (CFEDefTypeEBoleta)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Emisor != null)
							return item.Encabezado.Emisor.RUCEmisor;
					}
					break;
				case "razonsocialempresa":
					if (cfe.Item is CFEDefTypeEFact)
					{
						var item = (CFEDefTypeEFact)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Emisor != null)
							return item.Encabezado.Emisor.RznSoc;
					}
					else if (cfe.Item is CFEDefTypeERem)
					{
						var item = (CFEDefTypeERem)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Emisor != null)
							return item.Encabezado.Emisor.RznSoc;
					}
					else if (cfe.Item is CFEDefTypeEResg)
					{
						var item = (CFEDefTypeEResg)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Emisor != null)
							return item.Encabezado.Emisor.RznSoc;
					}
					else if (cfe.Item is CFEDefTypeETck)
					{
						var item = (CFEDefTypeETck)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Emisor != null)
							return item.Encabezado.Emisor.RznSoc;
					}
					else if (cfe.Item is CFEDefTypeEFact_Exp)
					{
						var item = (CFEDefTypeEFact_Exp)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Emisor != null)
							return item.Encabezado.Emisor.RznSoc;
					}
					else if (cfe.Item is CFEDefTypeERem_Exp)
					{
						var item = (CFEDefTypeERem_Exp)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Emisor != null)
							return item.Encabezado.Emisor.RznSoc;
					}
					else if (cfe.Item is CFEDefTypeEBoleta)
					{
						var item = (CFEDefTypeEBoleta)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Emisor != null)
							return item.Encabezado.Emisor.RznSoc;
					}
					break;
				// EFact returns DocRecep without checking the document kind. The other types
				// return Receptor.Item only when TipoDocRecep equals DocType.Item2 and Item is not
				// null.
				case "rutreceptor":
					if (cfe.Item is CFEDefTypeEFact)
					{
						var item = (CFEDefTypeEFact)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null)
							return item.Encabezado.Receptor.DocRecep;
					}
					else if (cfe.Item is CFEDefTypeERem)
					{
						var item = (CFEDefTypeERem)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null && item.Encabezado.Receptor.Item != null && item.Encabezado.Receptor.TipoDocRecep == DocType.Item2)
							return item.Encabezado.Receptor.Item;
					}
					else if (cfe.Item is CFEDefTypeEResg)
					{
						var item = (CFEDefTypeEResg)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null && item.Encabezado.Receptor.Item != null && item.Encabezado.Receptor.TipoDocRecep == DocType.Item2)
							return item.Encabezado.Receptor.Item;
					}
					else if (cfe.Item is CFEDefTypeETck)
					{
						var item = (CFEDefTypeETck)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null && item.Encabezado.Receptor.Item != null &&
							item.Encabezado.Receptor.TipoDocRecep == DocType.Item2)
							return item.Encabezado.Receptor.Item;
					}
					else if (cfe.Item is CFEDefTypeEFact_Exp)
					{
						var item = (CFEDefTypeEFact_Exp)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null && item.Encabezado.Receptor.Item != null &&
							item.Encabezado.Receptor.TipoDocRecep == DocType.Item2)
							return item.Encabezado.Receptor.Item;
					}
					else if (cfe.Item is CFEDefTypeERem_Exp)
					{
						var item = (CFEDefTypeERem_Exp)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null && item.Encabezado.Receptor.Item != null &&
							item.Encabezado.Receptor.TipoDocRecep == DocType.Item2)
							return item.Encabezado.Receptor.Item;
					}
					else if (cfe.Item is CFEDefTypeEBoleta)
					{
						var item = (CFEDefTypeEBoleta)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null && item.Encabezado.Receptor.Item != null &&
							item.Encabezado.Receptor.TipoDocRecep == DocType.Item2)
							return item.Encabezado.Receptor.Item;
					}
					break;
				case "razonsocialreceptor":
					if (cfe.Item is CFEDefTypeEFact)
					{
						var item = (CFEDefTypeEFact)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null)
							return item.Encabezado.Receptor.RznSocRecep;
					}
					else if (cfe.Item is CFEDefTypeERem)
					{
						var item = (CFEDefTypeERem)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null)
							return item.Encabezado.Receptor.RznSocRecep;
					}
					else if (cfe.Item is CFEDefTypeEResg)
					{
						var item = (CFEDefTypeEResg)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null)
							return item.Encabezado.Receptor.RznSocRecep;
					}
					else if (cfe.Item is CFEDefTypeETck)
					{
						var item = (CFEDefTypeETck)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null)
							return item.Encabezado.Receptor.RznSocRecep;
					}
					else if (cfe.Item is CFEDefTypeEFact_Exp)
					{
						var item = (CFEDefTypeEFact_Exp)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null)
							return item.Encabezado.Receptor.RznSocRecep;
					}
					else if (cfe.Item is CFEDefTypeERem_Exp)
					{
						var item = (CFEDefTypeERem_Exp)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null)
							return item.Encabezado.Receptor.RznSocRecep;
					}
					else if (cfe.Item is CFEDefTypeEBoleta)
					{
						var item = (CFEDefTypeEBoleta)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null)
							return item.Encabezado.Receptor.RznSocRecep;
					}
					break;
				// Not read for EResg documents, so there the tag ends as unresolved and is
				// deleted.
				case "compraid":
					if (cfe.Item is CFEDefTypeEFact)
					{
						var item = (CFEDefTypeEFact)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null && item.Encabezado.Receptor.CompraID != null)
							return item.Encabezado.Receptor.CompraID;
					}
					else if (cfe.Item is CFEDefTypeERem)
					{
						var item = (CFEDefTypeERem)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null && item.Encabezado.Receptor.CompraID != null)
							return item.Encabezado.Receptor.CompraID;
					}
					else if (cfe.Item is CFEDefTypeETck)
					{
						var item = (CFEDefTypeETck)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null && item.Encabezado.Receptor.CompraID != null)
							return item.Encabezado.Receptor.CompraID;
					}
					else if (cfe.Item is CFEDefTypeEFact_Exp)
					{
						var item = (CFEDefTypeEFact_Exp)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null && item.Encabezado.Receptor.CompraID != null)
							return item.Encabezado.Receptor.CompraID;
					}
					else if (cfe.Item is CFEDefTypeERem_Exp)
					{
						var item = (CFEDefTypeERem_Exp)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null && item.Encabezado.Receptor.CompraID != null)
							return item.Encabezado.Receptor.CompraID;
					}
					else if (cfe.Item is CFEDefTypeEBoleta)
					{
						var item = (CFEDefTypeEBoleta)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null && item.Encabezado.Receptor.CompraID != null)
							return item.Encabezado.Receptor.CompraID;
					}
					break;
				case "infoadicionalemisor":
					if (cfe.Item is CFEDefTypeEFact)
					{
						var item = (CFEDefTypeEFact)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Emisor != null && item.Encabezado.Emisor.InfoAdicionalEmisor != null)
							return item.Encabezado.Emisor.InfoAdicionalEmisor;
					}
					else if (cfe.Item is CFEDefTypeERem)
					{
						var item = (CFEDefTypeERem) cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Emisor != null && item.Encabezado.Emisor.InfoAdicionalEmisor != null)
							return item.Encabezado.Emisor.InfoAdicionalEmisor;
					}
					else if (cfe.Item is CFEDefTypeEResg)
					{
						var item = (CFEDefTypeEResg)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Emisor != null && item.Encabezado.Emisor.InfoAdicionalEmisor != null)
							return item.Encabezado.Emisor.InfoAdicionalEmisor;
					}
					else if (cfe.Item is CFEDefTypeETck)
					{
						var item = (CFEDefTypeETck)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Emisor != null && item.Encabezado.Emisor.InfoAdicionalEmisor != null)
							return item.Encabezado.Emisor.InfoAdicionalEmisor;
					}
					else if (cfe.Item is CFEDefTypeEFact_Exp)
					{
						var item = (CFEDefTypeEFact_Exp)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Emisor != null && item.Encabezado.Emisor.InfoAdicionalEmisor != null)
							return item.Encabezado.Emisor.InfoAdicionalEmisor;
					}
					else if (cfe.Item is CFEDefTypeERem_Exp)
					{
						var item = (CFEDefTypeERem_Exp)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Emisor != null && item.Encabezado.Emisor.InfoAdicionalEmisor != null)
							return item.Encabezado.Emisor.InfoAdicionalEmisor;
					}
					else if (cfe.Item is CFEDefTypeEBoleta)
					{
						var item = (CFEDefTypeEBoleta)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Emisor != null && item.Encabezado.Emisor.InfoAdicionalEmisor != null)
							return item.Encabezado.Emisor.InfoAdicionalEmisor;
					}
					break;
				// Like compraid, EResg is not among the handled types for this tag.
				case "infoadicionaldocumento":
					if (cfe.Item is CFEDefTypeEFact)
					{
						var item = (CFEDefTypeEFact)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.IdDoc != null && item.Encabezado.IdDoc.InfoAdicionalDoc != null)
							return item.Encabezado.IdDoc.InfoAdicionalDoc;
					}
					else if (cfe.Item is CFEDefTypeERem)
					{
						var item = (CFEDefTypeERem)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.IdDoc != null && item.Encabezado.IdDoc.InfoAdicionalDoc != null)
							return item.Encabezado.IdDoc.InfoAdicionalDoc;
					}
					else if (cfe.Item is CFEDefTypeETck)
					{
						var item = (CFEDefTypeETck)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.IdDoc != null && item.Encabezado.IdDoc.InfoAdicionalDoc != null)
							return item.Encabezado.IdDoc.InfoAdicionalDoc;
					}
					else if (cfe.Item is CFEDefTypeEFact_Exp)
					{
						var item = (CFEDefTypeEFact_Exp)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.IdDoc != null && item.Encabezado.IdDoc.InfoAdicionalDoc != null)
							return item.Encabezado.IdDoc.InfoAdicionalDoc;
					}
					else if (cfe.Item is CFEDefTypeERem_Exp)
					{
						var item = (CFEDefTypeERem_Exp)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.IdDoc != null && item.Encabezado.IdDoc.InfoAdicionalDoc != null)
							return item.Encabezado.IdDoc.InfoAdicionalDoc;
					}
					else if (cfe.Item is CFEDefTypeEBoleta)
					{
						var item = (CFEDefTypeEBoleta)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.IdDoc != null && item.Encabezado.IdDoc.InfoAdicionalDoc != null)
							return item.Encabezado.IdDoc.InfoAdicionalDoc;
					}
					break;
				case "infoadicionalreceptor":
					if (cfe.Item is CFEDefTypeEFact)
					{
						var item = (CFEDefTypeEFact)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null && item.Encabezado.Receptor.InfoAdicional != null)
							return item.Encabezado.Receptor.InfoAdicional;
					}
					else if (cfe.Item is CFEDefTypeERem)
					{
						var item = (CFEDefTypeERem)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null && item.Encabezado.Receptor.InfoAdicional != null)
							return item.Encabezado.Receptor.InfoAdicional;
					}
					else if (cfe.Item is CFEDefTypeEResg)
					{
						var item = (CFEDefTypeEResg)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null && item.Encabezado.Receptor.InfoAdicional != null)
							return item.Encabezado.Receptor.InfoAdicional;
					}
					else if (cfe.Item is CFEDefTypeETck)
					{
						var item = (CFEDefTypeETck)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null && item.Encabezado.Receptor.InfoAdicional != null)
							return item.Encabezado.Receptor.InfoAdicional;
					}
					else if (cfe.Item is CFEDefTypeEFact_Exp)
					{
						var item = (CFEDefTypeEFact_Exp)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null && item.Encabezado.Receptor.InfoAdicional != null)
							return item.Encabezado.Receptor.InfoAdicional;
					}
					else if (cfe.Item is CFEDefTypeERem_Exp)
					{
						var item = (CFEDefTypeERem_Exp)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null && item.Encabezado.Receptor.InfoAdicional != null)
							return item.Encabezado.Receptor.InfoAdicional;
					}
					else if (cfe.Item is CFEDefTypeEBoleta)
					{
						var item = (CFEDefTypeEBoleta)cfe.Item;
						if (item.Encabezado != null && item.Encabezado.Receptor != null && item.Encabezado.Receptor.InfoAdicional != null)
							return item.Encabezado.Receptor.InfoAdicional;
					}
					break;
			}

			// Reached by an unknown tag or by any branch that broke out without returning a value.
			resolved = false;
			return null;
		}

		/// <summary>
		/// Maps the document type to its Spanish display label for the "tipocfe" tag. The "
		/// Cobranza" suffix is added only to e-Ticket and e-Factura and their Contingencia
		/// variants, and only when cobranza is true; null counts as false.
		/// </summary>
		private static string GetTagReplaceValue(string tag, CfeTypes tipoCfe, bool? cobranza, out bool resolved)
		{
			resolved = true;
			// Any tag other than "tipocfe" skips the switch and falls through to unresolved.
			if (tag == "tipocfe")
			{
				switch (tipoCfe)
				{
					case CfeTypes.ETicket:
						// Example: ETicket with cobranza true gives "e-Ticket Cobranza", and with
						// cobranza null or false gives "e-Ticket".
						return "e-Ticket" + (cobranza.HasValue && cobranza.Value ? " Cobranza" : "");
					case CfeTypes.NotaCreditoETicket:
						return "Nota de Crédito de e-Ticket";
					case CfeTypes.NotaDebitoETicket:
						return "Nota de Débito de e-Ticket";
					case CfeTypes.EFactura:
						return "e-Factura" + (cobranza.HasValue && cobranza.Value ? " Cobranza" : "");
					case CfeTypes.NotaCreditoEFactura:
						return "Nota de Crédito de e-Factura";
					case CfeTypes.NotaDebitoEFactura:
						return "Nota de Débito de e-Factura";
					case CfeTypes.ERemito:
						return "e-Remito";
					case CfeTypes.EResguardo:
						return "e-Resguardo";
					case CfeTypes.EBoletaEntrada:
						return "e-Boleta de entrada";
					case CfeTypes.NotaCreditoEBoletaEntrada:
						return "Nota de Crédito de e-Boleta de entrada";
					case CfeTypes.NotaDebitoEBoletaEntrada:
						return "Nota de Débito de e-Boleta de entrada";
					case CfeTypes.ETicketContingencia:
						return "e-Ticket Contingencia" + (cobranza.HasValue && cobranza.Value ? " Cobranza" : "");
					case CfeTypes.NotaCreditoETicketContingencia:
						return "Nota de Crédito de e-Ticket Contingencia";
					case CfeTypes.NotaDebitoETicketContingencia:
						return "Nota de Débito de e-Ticket Contingencia";
					case CfeTypes.EFacturaContingencia:
						return "e-Factura Contingencia" + (cobranza.HasValue && cobranza.Value ? " Cobranza" : "");
					case CfeTypes.NotaCreditoEFacturaContingencia:
						return "Nota de Crédito de e-Factura Contingencia";
					case CfeTypes.NotaDebitoEFacturaContingencia:
						return "Nota de Débito de e-Factura Contingencia";
					case CfeTypes.ERemitoContingencia:
						return "e-Remito Contingencia";
					case CfeTypes.EResguardoContingencia:
						return "e-Resguardo Contingencia";
					case CfeTypes.EFacturaExp:
						return "e-Factura de Exportación";
					case CfeTypes.NotaCreditoEFacturaExp:
						return "Nota de Crédito de e-Factura de Exportación";
					case CfeTypes.NotaDebitoEFacturaExp:
						return "Nota de Débito de e-Factura de Exportación";
					case CfeTypes.ERemitoExp:
						return "e-Remito de Exportación";
					case CfeTypes.EFacturaExpContingencia:
						return "e-Factura de Exportación Contingencia";
					case CfeTypes.NotaCreditoEFacturaExpContingencia:
						return "Nota de Crédito de e-Factura de Exportación Contingencia";
					case CfeTypes.NotaDebitoEFacturaExpContingencia:
						return "Nota de Débito de e-Factura de Exportación Contingencia";
					case CfeTypes.ERemitoExpContingencia:
						return "e-Remito de Exportación Contingencia";
					case CfeTypes.ETicketCtaAjena:
						return "e-Ticket Venta por Cuenta Ajena";
					case CfeTypes.NotaCreditoETicketCtaAjena:
						return "Nota de Crédito de e-Ticket Venta por Cuenta Ajena";
					case CfeTypes.NotaDebitoETicketCtaAjena:
						return "Nota de Débito de e-Ticket Venta por Cuenta Ajena";
					case CfeTypes.EFacturaCtaAjena:
						return "e-Factura Venta por Cuenta Ajena";
					case CfeTypes.NotaCreditoEFacturaCtaAjena:
						return "Nota de Crédito de e-Factura Venta por Cuenta Ajena";
					case CfeTypes.NotaDebitoEFacturaCtaAjena:
						return "Nota de Débito de e-Factura Venta por Cuenta Ajena";
					case CfeTypes.ETicketCtaAjenaContingencia:
						return "e-Ticket Venta por Cuenta Ajena Contingencia";
					case CfeTypes.NotaCreditoETicketCtaAjenaContingencia:
						return "Nota de Crédito de e-Ticket Venta por Cuenta Ajena Contingencia";
					case CfeTypes.NotaDebitoETicketCtaAjenaContingencia:
						return "Nota de Débito de e-Ticket Venta por Cuenta Ajena Contingencia";
					case CfeTypes.EFacturaCtaAjenaContingencia:
						return "e-Factura Venta por Cuenta Ajena Contingencia";
					case CfeTypes.NotaCreditoEFacturaCtaAjenaContingencia:
						return "Nota de Crédito de e-Factura Venta por Cuenta Ajena Contingencia";
					case CfeTypes.NotaDebitoEFacturaCtaAjenaContingencia:
						return "Nota de Débito de e-Factura Venta por Cuenta Ajena Contingencia";
					case CfeTypes.EBoletaEntradaContingencia:
						return "e-Boleta de entrada Contingencia";
					case CfeTypes.NotaCreditoEBoletaEntradaContingencia:
						return "Nota de Crédito de e-Boleta de entrada Contingencia";
					case CfeTypes.NotaDebitoEBoletaEntradaContingencia:
						return "Nota de Débito de e-Boleta de entrada Contingencia";
				}
			}

			// Also reached for a CfeTypes value with no case above, so an unlisted type leaves
			// "{tipocfe}" to be deleted by the caller.
			resolved = false;
			return null;
		}

		/// <summary>
		/// Handles payment form, series and number for an issued CFE. Only the payment form may
		/// need the parsed XML.
		/// </summary>
		private static string GetTagReplaceValue(string tag, CfeEmitido cfeEmitido, out bool resolved, ref CFE cfe)
		{
			resolved = true;
			switch (tag)
			{
				case "formapago":
					// A stored payment form other than Contado or Credito breaks out as
					// unresolved. No later resolver knows formapago, so the tag is then deleted.
					if (cfeEmitido.FormaPago.HasValue)
					{
						switch (cfeEmitido.FormaPago.Value)
						{
							case FormaPago.Contado:
								return "Contado";
							case FormaPago.Credito:
								return "Crédito";
						}
					}
					else
					{
						// Loads the XML only when the record lacks a payment form, and keeps the
						// result in the shared cfe.
						if (cfe == null) cfe = GetCfe(cfeEmitido);
						if (cfe != null)
						{
							string rutEmisor, razonSocialEmisor;
							CfeTypes tipoCfe;
							string serie, moneda;
							decimal montoTotal;
							// The out values are not used. After the call the code checks
							// cfeEmitido.FormaPago again, so a value is produced here only if
							// XmlUtils.GetCfeData fills it in on the record.
							if (XmlUtils.GetCfeData(cfe, cfeEmitido, out rutEmisor, out razonSocialEmisor, out tipoCfe, out serie, out moneda, out montoTotal))
							{
								if (cfeEmitido.FormaPago.HasValue)
								{
									switch (cfeEmitido.FormaPago.Value)
									{
										case FormaPago.Contado:
											return "Contado";
										case FormaPago.Credito:
											return "Crédito";
									}
								}
							}
						}
						// Reached when the XML is missing, GetCfeData returns false, or the form
						// is still absent. The tag counts as resolved and is replaced with this
						// text.
						return "No se pudo determinar";
					}

					break;
				// Returned as stored. A null series is still reported as resolved, so the tag is
				// deleted.
				case "seriecfe":
					return cfeEmitido.Serie;
				case "nrocfe":
					return cfeEmitido.Numero.ToString();
			}

			resolved = false;
			return null;
		}

		/// <summary>
		/// Returns the parsed issued document, or null when no XML can be found. If the record in
		/// hand carries no XML, it is reloaded through CfeEmitido.Get by Id.
		/// </summary>
		private static CFE GetCfe(CfeEmitido cfeEmitido)
		{
			var strXml = cfeEmitido.Xml;
			if (string.IsNullOrEmpty(strXml))
			{
				var tempCfe = CfeEmitido.Get(cfeEmitido.Id, false, true, false, false);
				if (tempCfe != null) strXml = tempCfe.Xml;
			}

			// Null here means unresolved for the XML-based tags instead of an exception.
			if (string.IsNullOrEmpty(strXml)) return null;
			var serializer = new XmlSerializer(typeof(CFE));
			// XmlSerializer reports malformed XML by throwing InvalidOperationException, which
			// propagates out of ReplaceTags.
			return (CFE)serializer.Deserialize(new System.IO.StringReader(strXml));
		}

		/// <summary>
		/// Resolver for the client account overload. It never reports failure: unknown tags return
		/// "". The client and the balance are cached through ref parameters, so the first tag that
		/// needs them pays for the lookup and later tags reuse the result.
		/// </summary>
		private static string GetTagReplaceValue(string tag, int idEmpresa, string moneda, long idCliente, DateTime fechaDesde, DateTime fechaHasta, ref Cliente cliente, ref decimal? saldo)
		{
			switch (tag)
			{
				// Dates use the fixed "yyyy-MM-dd" pattern, for example "2024-01-05", whatever the
				// culture.
				case "fechahasta":
					return fechaHasta.ToString("yyyy-MM-dd");
				case "fechadesde":
					return fechaDesde.ToString("yyyy-MM-dd");
				case "moneda":
					// Passes the moneda argument itself, not the tag, to the symbol map.
					return GetTagReplaceValue(moneda);
				case "nombrefantasia":
					// The client is fetched on first use and kept for the other client tags in the
					// same call.
					if (cliente == null) cliente = Cliente.Get(idCliente, false);
					return cliente.NombreComercial;
				case "razonsocial":
					if (cliente == null) cliente = Cliente.Get(idCliente, false);
					return cliente.RazonSocial;
				case "documento":
					if (cliente == null) cliente = Cliente.Get(idCliente, false);
					return cliente.NroDocumento;
				case "saldo":
					// Computed only once per ReplaceTags call. A balance of 0 is cached as well,
					// because HasValue is then true.
					if (!saldo.HasValue)
					{
						var movimientos = MovimientoCuentaCliente.GetEstadoCuentaCliente(idCliente, idEmpresa, moneda, fechaDesde, fechaHasta);
						if (movimientos != null)
						{
							// Movements flagged Anulado or Observado are skipped. A null flag
							// counts as false, so the movement is kept.
							var movimientosNoDesechados = (from cc in movimientos where ((!cc.Anulado.HasValue || !cc.Anulado.Value) && (!cc.Observado.HasValue || !cc.Observado.Value)) select cc).ToArray();
							var debe = movimientosNoDesechados.Sum(cc => cc.MontoDebe);
							var haber = movimientosNoDesechados.Sum(cc => cc.MontoHaber);
							// Debits minus credits. Example: debits 1500 and credits 400 give
							// 1100.
							saldo = debe - haber;
						}
						else
						{
							// No movement list means a balance of zero rather than an error.
							saldo = 0;
						}
					}

					// "N" uses two decimals and the es-UY separators, so 1100 prints as
					// "1.100,00".
					return saldo.Value.ToString("N", System.Globalization.CultureInfo.GetCultureInfo("es-UY"));
			}

			// Unknown tag: the empty string makes the caller delete it, and the loop still
			// advances.
			return "";
		}

		/// <summary>
		/// Maps a currency code to a display symbol that carries a trailing space, so it can sit
		/// directly in front of an amount. Matching is exact against lowercase keys.
		/// </summary>
		private static string GetTagReplaceValue(string tag)
		{
			switch (tag)
			{
				// Several spellings share one symbol. "peso", "uyu" and "$uy" all give "$UY ".
				case "peso":
				case "pesouy":
				case "uy":
				case "uyu":
				case "$uy":
					return "$UY ";
				case "usd":
					return "US$ ";
				case "uf":
					return "UF ";
				case "eur":
					return "€ ";
				case "brl":
					return "R$ ";
				case "clp":
					return "$CL ";
				case "uyi":
					return "UI ";
			}

			// An unmapped code is returned unchanged. For example, "USD" in capitals does not
			// match "usd" and comes back as "USD". A null code returns null, which deletes the
			// tag.
			return tag;
		}

		/// <summary>
		/// Reads values stored on the record itself, shared by the issued and received expansions.
		/// Dates use "yyyy-MM-dd", and amounts use "N" with es-UY separators. A null amount gives
		/// "", which still counts as resolved.
		/// </summary>
		private static string GetTagReplaceValue(string tag, CfeBase cfeRecibido, out bool resolved)
		{
			resolved = true;
			switch (tag)
			{
				case "fechadocumento":
					return cfeRecibido.FechaComprobante.ToString("yyyy-MM-dd");
				case "moneda":
					// The currency is returned as stored. It is not mapped to a symbol as the
					// client overload does.
					return cfeRecibido.TipoMoneda;
				case "tipocambio":
					// Example: TipoCambio 38.5 becomes "38,50". A missing value becomes "", so the
					// tag is removed without falling through to the XML resolvers.
					return (cfeRecibido.TipoCambio.HasValue) ? cfeRecibido.TipoCambio.Value.ToString("N", System.Globalization.CultureInfo.GetCultureInfo("es-UY")) : "";
				case "montonogravado":
					return (cfeRecibido.MontoNoGravado.HasValue) ? cfeRecibido.MontoNoGravado.Value.ToString("N", System.Globalization.CultureInfo.GetCultureInfo("es-UY")) : "";
				case "montoexportacion":
					return (cfeRecibido.MontoExportacionYAsimilados.HasValue) ? cfeRecibido.MontoExportacionYAsimilados.Value.ToString("N", System.Globalization.CultureInfo.GetCultureInfo("es-UY")) : "";
				case "montoimpuestopercibido":
					return (cfeRecibido.MontoImpuestoPercibido.HasValue) ? cfeRecibido.MontoImpuestoPercibido.Value.ToString("N", System.Globalization.CultureInfo.GetCultureInfo("es-UY")) : "";
				case "montoivaensuspenso":
					return (cfeRecibido.MontoIvaEnSuspenso.HasValue) ? cfeRecibido.MontoIvaEnSuspenso.Value.ToString("N", System.Globalization.CultureInfo.GetCultureInfo("es-UY")) : "";
				case "montonetoivatasaminima":
					return (cfeRecibido.MontoNetoIvaTasaMinima.HasValue) ? cfeRecibido.MontoNetoIvaTasaMinima.Value.ToString("N", System.Globalization.CultureInfo.GetCultureInfo("es-UY")) : "";
				case "montonetoivatasabasica":
					return (cfeRecibido.MontoNetoIvaTasaBasica.HasValue) ? cfeRecibido.MontoNetoIvaTasaBasica.Value.ToString("N", System.Globalization.CultureInfo.GetCultureInfo("es-UY")) : "";
				case "montonetoivaotratasa":
					return (cfeRecibido.MontoNetoIvaOtraTasa.HasValue) ? cfeRecibido.MontoNetoIvaOtraTasa.Value.ToString("N", System.Globalization.CultureInfo.GetCultureInfo("es-UY")) : "";
				case "montototalivatasaminima":
					return (cfeRecibido.TotalIvaTasaMinima.HasValue) ? cfeRecibido.TotalIvaTasaMinima.Value.ToString("N", System.Globalization.CultureInfo.GetCultureInfo("es-UY")) : "";
				case "montototalivatasabasica":
					return (cfeRecibido.TotalIvaTasaBasica.HasValue) ? cfeRecibido.TotalIvaTasaBasica.Value.ToString("N", System.Globalization.CultureInfo.GetCultureInfo("es-UY")) : "";
				case "montototalivaotratasa":
					return (cfeRecibido.TotalIvaOtraTasa.HasValue) ? cfeRecibido.TotalIvaOtraTasa.Value.ToString("N", System.Globalization.CultureInfo.GetCultureInfo("es-UY")) : "";
				case "montototal":
					return (cfeRecibido.MontoTotal.HasValue) ? cfeRecibido.MontoTotal.Value.ToString("N", System.Globalization.CultureInfo.GetCultureInfo("es-UY")) : "";
				case "totalmontoretenido":
					return (cfeRecibido.TotalMontoRetenido.HasValue) ? cfeRecibido.TotalMontoRetenido.Value.ToString("N", System.Globalization.CultureInfo.GetCultureInfo("es-UY")) : "";
				case "totalcreditosfiscales":
					return (cfeRecibido.TotalCreditosFiscales.HasValue) ? cfeRecibido.TotalCreditosFiscales.Value.ToString("N", System.Globalization.CultureInfo.GetCultureInfo("es-UY")) : "";
				case "montonofacturable":
					return (cfeRecibido.MontoNoFacturable.HasValue) ? cfeRecibido.MontoNoFacturable.Value.ToString("N", System.Globalization.CultureInfo.GetCultureInfo("es-UY")) : "";
				case "montototalapagar":
					return (cfeRecibido.MontoTotalAPagar.HasValue) ? cfeRecibido.MontoTotalAPagar.Value.ToString("N", System.Globalization.CultureInfo.GetCultureInfo("es-UY")) : "";
			}

			resolved = false;
			return null;
		}

		/// <summary>
		/// Received-CFE counterpart of the issued expansion, with the same resolver order and the
		/// same deletion of unclaimed tags. Its XML load goes through a normalisation step before
		/// deserializing.
		/// </summary>
		public static string ReplaceTags(string textToReplace, CfeRecibido cfeRecibido, ref CFE cfe)
		{
			var regex = new Regex("{.+?}");

			if (regex.IsMatch(textToReplace))
			{
				while (regex.IsMatch(textToReplace))
				{
					var match = regex.Match(textToReplace).Value;
					var tag = match.Replace("{", "").Replace("}", "").Trim().ToLower();
					bool resolved;

					// Binds to the CfeBase overload, exactly as in the issued case.
					var valueToReplace = GetTagReplaceValue(tag, cfeRecibido, out resolved);
					if (resolved)
					{
						textToReplace = textToReplace.Replace(match, valueToReplace);
						continue;
					}

					// Unlike the issued version, a missing payment form is never looked up in the
					// XML.
					valueToReplace = GetTagReplaceValue(tag, cfeRecibido, out resolved, ref cfe);
					if (resolved)
					{
						textToReplace = textToReplace.Replace(match, valueToReplace);
						continue;
					}

					// Uses the received document's own type and collection flag for the "tipocfe"
					// label.
					valueToReplace = GetTagReplaceValue(tag, cfeRecibido.TipoCfe, cfeRecibido.Cobranza, out resolved);
					if (resolved)
					{
						textToReplace = textToReplace.Replace(match, valueToReplace);
						continue;
					}

					// Loads and normalises the received XML once and stores it in cfe for the
					// remaining tags.
					valueToReplace = GetTagReplaceValueEFact(tag, cfeRecibido, out resolved, ref cfe);
					if (resolved)
					{
						textToReplace = textToReplace.Replace(match, valueToReplace);
						continue;
					}

					// Deleting the tag is what makes the loop advance when nothing claims it.
					textToReplace = textToReplace.Replace(match, string.Empty);
				}
			}

			return textToReplace;
		}

		/// <summary>
		/// The cfe parameter is not read here, and the payment form comes only from the record.
		/// </summary>
		private static string GetTagReplaceValue(string tag, CfeRecibido cfeRecibido, out bool resolved, ref CFE cfe)
		{
			resolved = true;
			switch (tag)
			{
				case "formapago":
					if (cfeRecibido.FormaPago.HasValue)
					{
						switch (cfeRecibido.FormaPago.Value)
						{
							case FormaPago.Contado:
								return "Contado";
							case FormaPago.Credito:
								return "Crédito";
						}
					}
					else
					{
						// Counts as resolved, so the tag is replaced with this text rather than
						// deleted.
						return "No se pudo determinar";
					}
					// A stored form other than Contado or Credito leads here as unresolved, and
					// the caller ends up deleting the tag.
					break;
				case "seriecfe":
					return cfeRecibido.Serie;
				case "nrocfe":
					return cfeRecibido.Numero.ToString();
			}

			resolved = false;
			return null;
		}

		/// <summary>
		/// Same guard as the issued version: load once into the shared cfe, or report unresolved
		/// when no XML exists.
		/// </summary>
		private static string GetTagReplaceValueEFact(string tag, CfeRecibido cfeRecibido, out bool resolved, ref CFE cfe)
		{
			if (cfe == null) cfe = GetCfe(cfeRecibido);
			if (cfe == null)
			{
				resolved = false;
				return null;
			}

			return GetTagReplaceValue(tag, cfe, out resolved);
		}

		/// <summary>
		/// Reloads the record by Id when the instance has no XML. The XML is then loaded into a DOM
		/// and passed to XmlUtils.ResolverIncompatibilidadesDeserializadorXmlCfe before
		/// deserialization.
		/// </summary>
		private static CFE GetCfe(CfeRecibido cfeEmitido)
		{
			var strXml = cfeEmitido.Xml;
			if (string.IsNullOrEmpty(strXml))
			{
				var tempCfe = CfeRecibido.Get(cfeEmitido.Id, false, true, false);
				if (tempCfe != null) strXml = tempCfe.Xml;
			}

			if (string.IsNullOrEmpty(strXml)) return null;
			var serializer = new XmlSerializer(typeof(CFE));
			// PreserveWhitespace keeps text nodes exactly as received. LoadXml throws XmlException
			// on malformed input.
			var xmlDoc = new XmlDocument { PreserveWhitespace = true };
			xmlDoc.LoadXml(strXml);
			// Must run before deserializing, because it works on the DOM that the XmlNodeReader
			// below reads.
			XmlUtils.ResolverIncompatibilidadesDeserializadorXmlCfe(xmlDoc.DocumentElement);
			// Deserializes from the adjusted DOM rather than the original string, so the changes
			// made in the previous step take effect.
			return (CFE)serializer.Deserialize(new XmlNodeReader(xmlDoc.DocumentElement));
		}
	}
}
