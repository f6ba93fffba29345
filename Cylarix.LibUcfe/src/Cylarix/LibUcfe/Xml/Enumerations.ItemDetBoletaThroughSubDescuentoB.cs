using System;
using System.Collections.Specialized;

namespace Cylarix.LibUcfe.Xml
{
	/// <summary>
	/// Enumerated type helpers.
	/// 
	/// This class provides helpful methods to handle the enumerated types. This includes converting an enumerated type to string, 
	/// converting a string to an enumerated type and also providing a collection of all the string representations of the enumerated type.
	/// 
	/// The enum to string method raises an LtInvalidValueException if the enumerated type has an invalid value.
	/// 
	/// The string to enum method raises an LtInvalidValueException if the string does not have any corresponding enumerated type.
	/// </summary>
	public partial class Enumerations
	{
		/// <summary>
		/// Get a collection of all the string representations for Enum Item_Det_Boleta_IndAgenteResp
		/// </summary>
		public static StringCollection Item_Det_Boleta_IndAgenteRespNames()
		{
			var names = new StringCollection();
			// If Item_Det_Boleta_IndAgenteRespToString lacks a case for any member, this loop
			// throws LtInvalidValueException. The whole list fails, not just that one entry.
			var items = Enum.GetValues(typeof(Item_Det_Boleta_IndAgenteResp));
			// The cast in the foreach is unchecked, so only values defined on the enum are visited
			// here.
			foreach (Item_Det_Boleta_IndAgenteResp item in items)
				names.Add(Item_Det_Boleta_IndAgenteRespToString(item));
			return names;
		}

		/// <summary>
		/// Get the string representation for Item_Det_Fact_IndFact enumeration value.
		/// </summary>
		public static string Item_Det_Fact_IndFactToString(Item_Det_Fact_IndFact enumValue)
		{
			// The codes are not contiguous (1-7, then 10-12, then 16), so they cannot be computed
			// from the member ordinal. Each one must be listed explicitly.
			switch (enumValue)
			{
				case Item_Det_Fact_IndFact.n1:
					return "1";
				case Item_Det_Fact_IndFact.n2:
					return "2";
				case Item_Det_Fact_IndFact.n3:
					return "3";
				case Item_Det_Fact_IndFact.n4:
					return "4";
				case Item_Det_Fact_IndFact.n5:
					return "5";
				case Item_Det_Fact_IndFact.n6:
					return "6";
				case Item_Det_Fact_IndFact.n7:
					return "7";
				case Item_Det_Fact_IndFact.n10:
					return "10";
				case Item_Det_Fact_IndFact.n11:
					return "11";
				case Item_Det_Fact_IndFact.n12:
					return "12";
				case Item_Det_Fact_IndFact.n16:
					return "16";
				case Item_Det_Fact_IndFact.n13:
					return "13";
				default:
					// This is reached only when the value is not a named member, for example
					// (Item_Det_Fact_IndFact)99 produced by a cast. A member added to the enum but
					// not to this switch also ends up here, so both directions must be extended
					// together.
					throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Invalid value for enumeration Item_Det_Fact_IndFact: '" + enumValue.ToString() + "'.");
			}
		}

		/// <summary>
		/// Convert a string representation to a Item_Det_Fact_IndFact value.
		/// </summary>
		public static Item_Det_Fact_IndFact Item_Det_Fact_IndFactFromString(string enumValue)
		{
			// Whitespace is collapsed before matching, so input such as " 10 " still maps to n10.
			// The error message quotes the raw input, not the collapsed value, so it shows what
			// the caller actually passed.
			string value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Collapse(enumValue);
			switch (value)
			{
				case "1": return Item_Det_Fact_IndFact.n1;
				case "2": return Item_Det_Fact_IndFact.n2;
				case "3": return Item_Det_Fact_IndFact.n3;
				case "4": return Item_Det_Fact_IndFact.n4;
				case "5": return Item_Det_Fact_IndFact.n5;
				case "6": return Item_Det_Fact_IndFact.n6;
				case "7": return Item_Det_Fact_IndFact.n7;
				case "10": return Item_Det_Fact_IndFact.n10;
				case "11": return Item_Det_Fact_IndFact.n11;
				case "12": return Item_Det_Fact_IndFact.n12;
				case "16": return Item_Det_Fact_IndFact.n16;
				case "13": return Item_Det_Fact_IndFact.n13;
				default:
					throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Invalid value for enumeration Item_Det_Fact_IndFact: '" + enumValue + "'.");
			}
		}

		/// <summary>
		/// Get all the string representations of the Item_Det_Fact_IndFact enumerated type.
		/// </summary>
		public static StringCollection Item_Det_Fact_IndFactNames()
		{
			// The collection follows the order returned by Enum.GetValues, which is the order of
			// the underlying numeric values rather than the order of the switch. Because every
			// member is passed through the ToString converter, any member missing from the switch
			// makes this method throw instead of skipping it.
			var names = new StringCollection();
			var items = Enum.GetValues(typeof(Item_Det_Fact_IndFact));
			foreach (Item_Det_Fact_IndFact item in items)
				names.Add(Enumerations.Item_Det_Fact_IndFactToString(item));
			return names;
		}

		/// <summary>
		/// Get the string representation for Item_Det_Fact_IndAgenteResp enumeration value.
		/// </summary>
		public static string Item_Det_Fact_IndAgenteRespToString(Item_Det_Fact_IndAgenteResp enumValue)
		{
			// Only R and A are valid codes. Any other numeric value cast to this enum throws
			// rather than producing an empty string.
			switch (enumValue)
			{
				case Item_Det_Fact_IndAgenteResp.R:
					return "R";
				case Item_Det_Fact_IndAgenteResp.A:
					return "A";
				default:
					throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Invalid value for enumeration Item_Det_Fact_IndAgenteResp: '" + enumValue.ToString() + "'.");
			}
		}

		/// <summary>
		/// Convert a string representation to a Item_Det_Fact_IndAgenteResp value.
		/// </summary>
		public static Item_Det_Fact_IndAgenteResp Item_Det_Fact_IndAgenteRespFromString(string enumValue)
		{
			// Matching is case-sensitive after collapsing whitespace, so "r" is rejected while " R
			// " is accepted as R.
			string value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Collapse(enumValue);
			switch (value)
			{
				case "R": return Item_Det_Fact_IndAgenteResp.R;
				case "A": return Item_Det_Fact_IndAgenteResp.A;
				default:
					throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Invalid value for enumeration Item_Det_Fact_IndAgenteResp: '" + enumValue + "'.");
			}
		}

		/// <summary>
		/// Get a collection of all the string representations for Enum Item_Det_Fact_IndAgenteResp
		/// </summary>
		public static StringCollection Item_Det_Fact_IndAgenteRespNames()
		{
			// The result holds "R" and "A", in the numeric order of the enum members.
			var names = new StringCollection();
			var items = Enum.GetValues(typeof(Item_Det_Fact_IndAgenteResp));
			foreach (Item_Det_Fact_IndAgenteResp item in items)
				names.Add(Item_Det_Fact_IndAgenteRespToString(item));
			return names;
		}

		/// <summary>
		/// Get the string representation for Item_Det_Fact_Exp_IndFact enumeration value.
		/// </summary>
		public static string Item_Det_Fact_Exp_IndFactToString(Item_Det_Fact_Exp_IndFact enumValue)
		{
			// This is a subset of the Item_Det_Fact_IndFact codes (5, 6, 7, 10). The two enums are
			// separate types, so a value cannot be passed from one converter to the other without
			// an explicit mapping.
			switch (enumValue)
			{
				case Item_Det_Fact_Exp_IndFact.n5:
					return "5";
				case Item_Det_Fact_Exp_IndFact.n6:
					return "6";
				case Item_Det_Fact_Exp_IndFact.n7:
					return "7";
				case Item_Det_Fact_Exp_IndFact.n10:
					return "10";
				default:
					throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Invalid value for enumeration Item_Det_Fact_Exp_IndFact: '" + enumValue.ToString() + "'.");
			}
		}

		/// <summary>
		/// Convert a string representation to a Item_Det_Fact_Exp_IndFact value.
		/// </summary>
		public static Item_Det_Fact_Exp_IndFact Item_Det_Fact_Exp_IndFactFromString(string enumValue)
		{
			// After collapsing, "5" maps to n5 and "10" to n10. Codes that are valid for
			// Item_Det_Fact_IndFact, such as "1", are rejected here.
			string value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Collapse(enumValue);
			switch (value)
			{
				case "5": return Item_Det_Fact_Exp_IndFact.n5;
				case "6": return Item_Det_Fact_Exp_IndFact.n6;
				case "7": return Item_Det_Fact_Exp_IndFact.n7;
				case "10": return Item_Det_Fact_Exp_IndFact.n10;
				default:
					throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Invalid value for enumeration Item_Det_Fact_Exp_IndFact: '" + enumValue + "'.");
			}
		}

		/// <summary>
		/// Get all the string representations of the Item_Det_Fact_Exp_IndFact enumerated type.
		/// </summary>
		public static StringCollection Item_Det_Fact_Exp_IndFactNames()
		{
			// Expected contents are "5", "6", "7" and "10", assuming the enum values are declared
			// in ascending order.
			var names = new StringCollection();
			var items = Enum.GetValues(typeof(Item_Det_Fact_Exp_IndFact));
			foreach (Item_Det_Fact_Exp_IndFact item in items)
				names.Add(Enumerations.Item_Det_Fact_Exp_IndFactToString(item));
			return names;
		}

		/// <summary>
		/// Get the string representation for Item_Rem_IndFact enumeration value.
		/// </summary>
		public static string Item_Rem_IndFactToString(Item_Rem_IndFact enumValue)
		{
			// Only code 8 is valid. Any other value throws.
			switch (enumValue)
			{
				case Item_Rem_IndFact.n8:
					return "8";
				default:
					throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Invalid value for enumeration Item_Rem_IndFact: '" + enumValue.ToString() + "'.");
			}
		}

		/// <summary>
		/// Convert a string representation to a Item_Rem_IndFact value.
		/// </summary>
		public static Item_Rem_IndFact Item_Rem_IndFactFromString(string enumValue)
		{
			string value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Collapse(enumValue);
			switch (value)
			{
				case "8": return Item_Rem_IndFact.n8;
				default:
					throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Invalid value for enumeration Item_Rem_IndFact: '" + enumValue + "'.");
			}
		}

		/// <summary>
		/// Get all the string representations of the Item_Rem_IndFact enumerated type.
		/// </summary>
		public static StringCollection Item_Rem_IndFactNames()
		{
			var names = new StringCollection();
			var items = Enum.GetValues(typeof(Item_Rem_IndFact));
			foreach (Item_Rem_IndFact item in items)
				names.Add(Enumerations.Item_Rem_IndFactToString(item));
			return names;
		}

		/// <summary>
		/// Get the string representation for Item_Rem_Exp_IndFact enumeration value.
		/// </summary>
		public static string Item_Rem_Exp_IndFactToString(Item_Rem_Exp_IndFact enumValue)
		{
			// Code 5 is shared with Item_Det_Fact_Exp_IndFact, and code 8 with Item_Rem_IndFact,
			// but each switch keeps its own copy of the codes.
			switch (enumValue)
			{
				case Item_Rem_Exp_IndFact.n5:
					return "5";
				case Item_Rem_Exp_IndFact.n8:
					return "8";
				default:
					throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Invalid value for enumeration Item_Rem_Exp_IndFact: '" + enumValue.ToString() + "'.");
			}
		}

		/// <summary>
		/// Convert a string representation to a Item_Rem_Exp_IndFact value.
		/// </summary>
		public static Item_Rem_Exp_IndFact Item_Rem_Exp_IndFactFromString(string enumValue)
		{
			// The order of the cases does not matter, because every label is a distinct literal
			// string.
			string value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Collapse(enumValue);
			switch (value)
			{
				case "5": return Item_Rem_Exp_IndFact.n5;
				case "8": return Item_Rem_Exp_IndFact.n8;
				default:
					throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Invalid value for enumeration Item_Rem_Exp_IndFact: '" + enumValue + "'.");
			}
		}

		/// <summary>
		/// Get all the string representations of the Item_Rem_Exp_IndFact enumerated type.
		/// </summary>
		public static StringCollection Item_Rem_Exp_IndFactNames()
		{
			var names = new StringCollection();
			var items = Enum.GetValues(typeof(Item_Rem_Exp_IndFact));
			foreach (Item_Rem_Exp_IndFact item in items)
				names.Add(Enumerations.Item_Rem_Exp_IndFactToString(item));
			return names;
		}

		/// <summary>
		/// Get the string representation for Item_Resg_IndFact enumeration value.
		/// </summary>
		public static string Item_Resg_IndFactToString(Item_Resg_IndFact enumValue)
		{
			// Only code 9 is valid for this type.
			switch (enumValue)
			{
				case Item_Resg_IndFact.n9:
					return "9";
				default:
					throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Invalid value for enumeration Item_Resg_IndFact: '" + enumValue.ToString() + "'.");
			}
		}

		/// <summary>
		/// Convert a string representation to a Item_Resg_IndFact value.
		/// </summary>
		public static Item_Resg_IndFact Item_Resg_IndFactFromString(string enumValue)
		{
			string value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Collapse(enumValue);
			switch (value)
			{
				case "9": return Item_Resg_IndFact.n9;
				default:
					throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Invalid value for enumeration Item_Resg_IndFact: '" + enumValue + "'.");
			}
		}

		/// <summary>
		/// Get all the string representations of the Item_Resg_IndFact enumerated type.
		/// </summary>
		public static StringCollection Item_Resg_IndFactNames()
		{
			var names = new StringCollection();
			var items = Enum.GetValues(typeof(Item_Resg_IndFact));
			foreach (Item_Resg_IndFact item in items)
				names.Add(Enumerations.Item_Resg_IndFactToString(item));
			return names;
		}

		/// <summary>
		/// Get the string representation for ReferenciaA_IndGlobal enumeration value.
		/// </summary>
		public static string ReferenciaA_IndGlobalToString(ReferenciaA_IndGlobal enumValue)
		{
			// Code 1 is the only valid value. Any other cast value throws.
			switch (enumValue)
			{
				case ReferenciaA_IndGlobal.n1:
					return "1";
				default:
					throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Invalid value for enumeration ReferenciaA_IndGlobal: '" + enumValue.ToString() + "'.");
			}
		}

		/// <summary>
		/// Convert a string representation to a ReferenciaA_IndGlobal value.
		/// </summary>
		public static ReferenciaA_IndGlobal ReferenciaA_IndGlobalFromString(string enumValue)
		{
			// An input made only of whitespace collapses to a value with no matching case, so it
			// throws here.
			string value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Collapse(enumValue);
			switch (value)
			{
				case "1": return ReferenciaA_IndGlobal.n1;
				default:
					throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Invalid value for enumeration ReferenciaA_IndGlobal: '" + enumValue + "'.");
			}
		}

		/// <summary>
		/// Get all the string representations of the ReferenciaA_IndGlobal enumerated type.
		/// </summary>
		public static StringCollection ReferenciaA_IndGlobalNames()
		{
			var names = new StringCollection();
			var items = Enum.GetValues(typeof(ReferenciaA_IndGlobal));
			foreach (ReferenciaA_IndGlobal item in items)
				names.Add(Enumerations.ReferenciaA_IndGlobalToString(item));
			return names;
		}

		/// <summary>
		/// Get the string representation for SubDescuento_DescTipo enumeration value.
		/// </summary>
		public static string SubDescuento_DescTipoToString(SubDescuento_DescTipo enumValue)
		{
			// SubDescuento_DescTipo, SubDescuentoA_DescTipo and SubDescuentoB_DescTipo all use the
			// codes 1 and 2. They are distinct types, so a change to one switch does not carry
			// over to the others.
			switch (enumValue)
			{
				case SubDescuento_DescTipo.n1:
					return "1";
				case SubDescuento_DescTipo.n2:
					return "2";
				default:
					throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Invalid value for enumeration SubDescuento_DescTipo: '" + enumValue.ToString() + "'.");
			}
		}

		/// <summary>
		/// Convert a string representation to a SubDescuento_DescTipo value.
		/// </summary>
		public static SubDescuento_DescTipo SubDescuento_DescTipoFromString(string enumValue)
		{
			// Collapsing maps " 2 " to "2", which returns n2. Any other string throws, and the
			// message quotes the uncollapsed input.
			string value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Collapse(enumValue);
			switch (value)
			{
				case "1": return SubDescuento_DescTipo.n1;
				case "2": return SubDescuento_DescTipo.n2;
				default:
					throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Invalid value for enumeration SubDescuento_DescTipo: '" + enumValue + "'.");
			}
		}

		/// <summary>
		/// Get all the string representations of the SubDescuento_DescTipo enumerated type.
		/// </summary>
		public static StringCollection SubDescuento_DescTipoNames()
		{
			var names = new StringCollection();
			var items = Enum.GetValues(typeof(SubDescuento_DescTipo));
			foreach (SubDescuento_DescTipo item in items)
				names.Add(Enumerations.SubDescuento_DescTipoToString(item));
			return names;
		}

		/// <summary>
		/// Get the string representation for SubDescuentoA_DescTipo enumeration value.
		/// </summary>
		public static string SubDescuentoA_DescTipoToString(SubDescuentoA_DescTipo enumValue)
		{
			switch (enumValue)
			{
				case SubDescuentoA_DescTipo.n1:
					return "1";
				case SubDescuentoA_DescTipo.n2:
					return "2";
				default:
					throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Invalid value for enumeration SubDescuentoA_DescTipo: '" + enumValue.ToString() + "'.");
			}
		}

		/// <summary>
		/// Convert a string representation to a SubDescuentoA_DescTipo value.
		/// </summary>
		public static SubDescuentoA_DescTipo SubDescuentoA_DescTipoFromString(string enumValue)
		{
			// This follows the same rules as SubDescuento_DescTipoFromString, but it returns the
			// SubDescuentoA_DescTipo type.
			string value = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Collapse(enumValue);
			switch (value)
			{
				case "1": return SubDescuentoA_DescTipo.n1;
				case "2": return SubDescuentoA_DescTipo.n2;
				default:
					throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Invalid value for enumeration SubDescuentoA_DescTipo: '" + enumValue + "'.");
			}
		}

		/// <summary>
		/// Get all the string representations of the SubDescuentoA_DescTipo enumerated type.
		/// </summary>
		public static StringCollection SubDescuentoA_DescTipoNames()
		{
			// Each ToString result is added as-is. A collection with repeated strings would mean
			// two members map to the same code.
			var names = new StringCollection();
			var items = Enum.GetValues(typeof(SubDescuentoA_DescTipo));
			foreach (SubDescuentoA_DescTipo item in items)
				names.Add(Enumerations.SubDescuentoA_DescTipoToString(item));
			return names;
		}

		/// <summary>
		/// Get the string representation for SubDescuentoB_DescTipo enumeration value.
		/// </summary>
		public static string SubDescuentoB_DescTipoToString(SubDescuentoB_DescTipo enumValue)
		{
			// The default branch covers any integer cast to SubDescuentoB_DescTipo that is not n1
			// or n2.
			switch (enumValue)
			{
				case SubDescuentoB_DescTipo.n1:
					return "1";
				case SubDescuentoB_DescTipo.n2:
					return "2";
				default:
					throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Invalid value for enumeration SubDescuentoB_DescTipo: '" + enumValue.ToString() + "'.");
			}
		}
	}
}
