/*
 * Converts TipoTrasladoType values to and from the strings "1" and "2", and throws
 * LtInvalidValueException for anything else. The names list is built by running each enum member
 * through the to-string conversion.
 */
using System;
using System.Collections.Specialized;
using LiquidTechnologies.Runtime.Net40;
using System.Xml;

namespace Cylarix.LibUcfe.Xml
{
	public partial class Enumerations {
		#region TipoTrasladoType
		public static string TipoTrasladoTypeToString(TipoTrasladoType enumValue) {
			switch (enumValue) {
				case TipoTrasladoType.n1: return "1";
				case TipoTrasladoType.n2: return "2";
				default: throw new LtInvalidValueException("Unrecognised 'TipoTrasladoType' value '" + enumValue.ToString() + "'");
			}
		}
		public static TipoTrasladoType TipoTrasladoTypeFromString(string enumValue) {
			// The input goes through WhitespaceUtils.Collapse before matching, but the error
			// message quotes the original string.
			switch (WhitespaceUtils.Collapse(enumValue)) {
				case "1": return TipoTrasladoType.n1;
				case "2": return TipoTrasladoType.n2;
				default: throw new LtInvalidValueException("Unrecognised 'TipoTrasladoType' value '" + enumValue + "'");
			}
		}
		public static StringCollection TipoTrasladoTypeNames() {
			StringCollection collection = new StringCollection();
			// An enum member with no case in TipoTrasladoTypeToString would make this throw.
			foreach (TipoTrasladoType enumValue in Enum.GetValues(typeof(TipoTrasladoType))) {
				collection.Add(TipoTrasladoTypeToString(enumValue));
			}
			return collection;
		}
		#endregion
	}
}
