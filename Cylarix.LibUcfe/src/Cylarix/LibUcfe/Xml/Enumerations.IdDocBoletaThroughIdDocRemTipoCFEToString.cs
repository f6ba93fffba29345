/*
 * Translates between several enumerations and the exact strings that stand for them in XML text,
 * and lists every valid string for each enumeration. Each enumeration has up to three static
 * members: a ToString switch that maps each member to one fixed digit string, a FromString switch
 * that collapses whitespace in the text and then maps it back, and a Names method that walks
 * Enum.GetValues through ToString. Each text form is the member name without its leading 'n', so
 * "112" and n112 map to each other. The methods share no state, so they can be called in any order
 * from any thread.
 */
namespace Cylarix.LibUcfe.Xml
{
    using System;

	using System.Collections.Specialized;


    public partial class Enumerations
    {

		/// <summary>
		/// Builds the allowed strings for IdDoc_Boleta_MntBruto by passing every defined value
		/// through IdDoc_Boleta_MntBrutoToString. Any value that the converter rejects makes this
		/// method throw, and no partial list is returned.
		/// </summary>
		public static StringCollection/*!!*/ IdDoc_Boleta_MntBrutoNames()
        {
			StringCollection/*!!*/ sColl = new StringCollection();
			// Enum.GetValues yields the values sorted by their underlying numbers, so the
			// collection comes out in that order, not in the order of the source text.
			foreach (IdDoc_Boleta_MntBruto enumValue in Enum.GetValues(typeof(IdDoc_Boleta_MntBruto)))
            {
				// Add returns the index of the new entry. Only the growing collection matters
				// here.
				System.Int32/*!!*/ i = sColl.Add(IdDoc_Boleta_MntBrutoToString(enumValue));
            }
			return sColl;
        }


        /// <summary>
        /// Gives "1" for n1 and "2" for n2.
        /// </summary>
        public static String/*!!*/ IdDoc_Boleta_FmaPagoToString(IdDoc_Boleta_FmaPago enumValue)
        {
			switch (enumValue)
			{
			case (IdDoc_Boleta_FmaPago.n1):
				return "1";
			case (IdDoc_Boleta_FmaPago.n2):
				return "2";
			// This branch is reached only by a value cast from an integer that matches no member.
			// Enum.ToString prints such a value as its number, so (IdDoc_Boleta_FmaPago)9 gives a
			// message containing "9".
			default:
				throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Value \"" + enumValue.ToString() + "\" is not valid for this enumeration.");
			}
        }

        /// <summary>
        /// Inverse of IdDoc_Boleta_FmaPagoToString. The match is exact and case-sensitive, so only
        /// "1" and "2" are accepted after whitespace is collapsed.
        /// </summary>
        public static IdDoc_Boleta_FmaPago/*!!*/ IdDoc_Boleta_FmaPagoFromString(String/*!!*/ enumValue)
        {
			// Collapsing comes before the switch, so surrounding whitespace that Collapse removes
			// does not cause a mismatch. Without this step, such padded input would reach the
			// default branch and throw.
			String/*!!*/ resultValue = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Collapse(enumValue);
			switch (resultValue)
			{
			case ("1"):
				return IdDoc_Boleta_FmaPago.n1;
			case ("2"):
				return IdDoc_Boleta_FmaPago.n2;
			default:
				// The message quotes the raw argument, not the collapsed text that was tested, so
				// any whitespace the caller passed shows up in the error.
				throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Value \"" + enumValue + "\" is not valid for this enumeration.");
			}
        }

		public static StringCollection/*!!*/ IdDoc_Boleta_FmaPagoNames()
        {
			StringCollection/*!!*/ sColl = new StringCollection();
			// Two entries result, "1" then "2", in the order of the underlying values.
			foreach (IdDoc_Boleta_FmaPago enumValue in Enum.GetValues(typeof(IdDoc_Boleta_FmaPago)))
            {
				System.Int32/*!!*/ i = sColl.Add(IdDoc_Boleta_FmaPagoToString(enumValue));
            }
			return sColl;
        }


        /// <summary>
        /// Maps twelve members to three-digit strings in two runs, 111 to 143 and 211 to 243. Each
        /// member has exactly one string, so output from this method always parses back through
        /// IdDoc_Fact_TipoCFEFromString.
        /// </summary>
        public static String/*!!*/ IdDoc_Fact_TipoCFEToString(IdDoc_Fact_TipoCFE enumValue)
        {
			switch (enumValue)
			{
			case (IdDoc_Fact_TipoCFE.n111):
				return "111";
			case (IdDoc_Fact_TipoCFE.n112):
				return "112";
			case (IdDoc_Fact_TipoCFE.n113):
				return "113";
			case (IdDoc_Fact_TipoCFE.n141):
				return "141";
			case (IdDoc_Fact_TipoCFE.n142):
				return "142";
			case (IdDoc_Fact_TipoCFE.n143):
				return "143";
			case (IdDoc_Fact_TipoCFE.n211):
				return "211";
			case (IdDoc_Fact_TipoCFE.n212):
				return "212";
			case (IdDoc_Fact_TipoCFE.n213):
				return "213";
			case (IdDoc_Fact_TipoCFE.n241):
				return "241";
			case (IdDoc_Fact_TipoCFE.n242):
				return "242";
			case (IdDoc_Fact_TipoCFE.n243):
				return "243";
			// Throws for any number outside the twelve members, for example (IdDoc_Fact_TipoCFE)0,
			// instead of writing an unknown code.
			default:
				throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Value \"" + enumValue.ToString() + "\" is not valid for this enumeration.");
			}
        }

        /// <summary>
        /// Any string outside the twelve codes throws, including a code that is valid for another
        /// enumeration here, such as "121" or "181".
        /// </summary>
        public static IdDoc_Fact_TipoCFE/*!!*/ IdDoc_Fact_TipoCFEFromString(String/*!!*/ enumValue)
        {
			// The same collapse step as the other parsers, so " 141 " is matched as "141" if
			// Collapse trims it.
			String/*!!*/ resultValue = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Collapse(enumValue);
			switch (resultValue)
			{
			case ("111"):
				return IdDoc_Fact_TipoCFE.n111;
			case ("112"):
				return IdDoc_Fact_TipoCFE.n112;
			case ("113"):
				return IdDoc_Fact_TipoCFE.n113;
			case ("141"):
				return IdDoc_Fact_TipoCFE.n141;
			case ("142"):
				return IdDoc_Fact_TipoCFE.n142;
			case ("143"):
				return IdDoc_Fact_TipoCFE.n143;
			case ("211"):
				return IdDoc_Fact_TipoCFE.n211;
			case ("212"):
				return IdDoc_Fact_TipoCFE.n212;
			case ("213"):
				return IdDoc_Fact_TipoCFE.n213;
			case ("241"):
				return IdDoc_Fact_TipoCFE.n241;
			case ("242"):
				return IdDoc_Fact_TipoCFE.n242;
			case ("243"):
				return IdDoc_Fact_TipoCFE.n243;
			// An empty string, or one that collapses to empty, matches no case and lands here.
			default:
				throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Value \"" + enumValue + "\" is not valid for this enumeration.");
			}
        }

		/// <summary>
		/// Lists the twelve codes in the order of the underlying values.
		/// </summary>
		public static StringCollection/*!!*/ IdDoc_Fact_TipoCFENames()
        {
			StringCollection/*!!*/ sColl = new StringCollection();
			foreach (IdDoc_Fact_TipoCFE enumValue in Enum.GetValues(typeof(IdDoc_Fact_TipoCFE)))
            {
				System.Int32/*!!*/ i = sColl.Add(IdDoc_Fact_TipoCFEToString(enumValue));
            }
			return sColl;
        }

        /// <summary>
        /// This enumeration has a third member, n3, that the Boleta payment-form enum lacks.
        /// Strings from one are not valid for the other without checking the member list.
        /// </summary>
        public static String/*!!*/ IdDoc_Fact_MntBrutoToString(IdDoc_Fact_MntBruto enumValue)
        {
			switch (enumValue)
			{
			case (IdDoc_Fact_MntBruto.n1):
				return "1";
			case (IdDoc_Fact_MntBruto.n2):
				return "2";
			case (IdDoc_Fact_MntBruto.n3):
				return "3";
			default:
				throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Value \"" + enumValue.ToString() + "\" is not valid for this enumeration.");
			}
        }

        /// <summary>
        /// Accepts "1", "2" or "3" after collapsing. Anything else, such as "01", throws, because
        /// the switch compares text, not numbers.
        /// </summary>
        public static IdDoc_Fact_MntBruto/*!!*/ IdDoc_Fact_MntBrutoFromString(String/*!!*/ enumValue)
        {
			String/*!!*/ resultValue = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Collapse(enumValue);
			switch (resultValue)
			{
			case ("1"):
				return IdDoc_Fact_MntBruto.n1;
			case ("2"):
				return IdDoc_Fact_MntBruto.n2;
			case ("3"):
				return IdDoc_Fact_MntBruto.n3;
			default:
				throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Value \"" + enumValue + "\" is not valid for this enumeration.");
			}
        }

		/// <summary>
		/// Yields three strings, one per member of IdDoc_Fact_MntBruto.
		/// </summary>
		public static StringCollection/*!!*/ IdDoc_Fact_MntBrutoNames()
        {
			StringCollection/*!!*/ sColl = new StringCollection();
			foreach (IdDoc_Fact_MntBruto enumValue in Enum.GetValues(typeof(IdDoc_Fact_MntBruto)))
            {
				System.Int32/*!!*/ i = sColl.Add(IdDoc_Fact_MntBrutoToString(enumValue));
            }
			return sColl;
        }

        /// <summary>
        /// Built the same way as the Boleta payment-form converter, but it takes its own enum type,
        /// so the two cannot be swapped without a cast.
        /// </summary>
        public static String/*!!*/ IdDoc_Fact_FmaPagoToString(IdDoc_Fact_FmaPago enumValue)
        {
			switch (enumValue)
			{
			case (IdDoc_Fact_FmaPago.n1):
				return "1";
			case (IdDoc_Fact_FmaPago.n2):
				return "2";
			default:
				throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Value \"" + enumValue.ToString() + "\" is not valid for this enumeration.");
			}
        }

        /// <summary>
        /// Parses only "1" and "2". "3" throws here, even though the MntBruto parser above accepts
        /// it.
        /// </summary>
        public static IdDoc_Fact_FmaPago/*!!*/ IdDoc_Fact_FmaPagoFromString(String/*!!*/ enumValue)
        {
			String/*!!*/ resultValue = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Collapse(enumValue);
			switch (resultValue)
			{
			case ("1"):
				return IdDoc_Fact_FmaPago.n1;
			case ("2"):
				return IdDoc_Fact_FmaPago.n2;
			default:
				throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Value \"" + enumValue + "\" is not valid for this enumeration.");
			}
        }

		/// <summary>
		/// Two entries, taken from IdDoc_Fact_FmaPagoToString.
		/// </summary>
		public static StringCollection/*!!*/ IdDoc_Fact_FmaPagoNames()
        {
			StringCollection/*!!*/ sColl = new StringCollection();
			foreach (IdDoc_Fact_FmaPago enumValue in Enum.GetValues(typeof(IdDoc_Fact_FmaPago)))
            {
				System.Int32/*!!*/ i = sColl.Add(IdDoc_Fact_FmaPagoToString(enumValue));
            }
			return sColl;
        }

        /// <summary>
        /// Covers six codes, 121 to 123 and 221 to 223, which do not overlap the IdDoc_Fact_TipoCFE
        /// codes.
        /// </summary>
        public static String/*!!*/ IdDoc_Fact_Exp_TipoCFEToString(IdDoc_Fact_Exp_TipoCFE enumValue)
        {
			switch (enumValue)
			{
			case (IdDoc_Fact_Exp_TipoCFE.n121):
				return "121";
			case (IdDoc_Fact_Exp_TipoCFE.n122):
				return "122";
			case (IdDoc_Fact_Exp_TipoCFE.n123):
				return "123";
			case (IdDoc_Fact_Exp_TipoCFE.n221):
				return "221";
			case (IdDoc_Fact_Exp_TipoCFE.n222):
				return "222";
			case (IdDoc_Fact_Exp_TipoCFE.n223):
				return "223";
			default:
				throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Value \"" + enumValue.ToString() + "\" is not valid for this enumeration.");
			}
        }

        /// <summary>
        /// Any text that collapses to one of the six codes returns that member. Codes such as "111"
        /// throw even though they are valid for the related IdDoc_Fact_TipoCFE.
        /// </summary>
        public static IdDoc_Fact_Exp_TipoCFE/*!!*/ IdDoc_Fact_Exp_TipoCFEFromString(String/*!!*/ enumValue)
        {
			String/*!!*/ resultValue = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Collapse(enumValue);
			switch (resultValue)
			{
			case ("121"):
				return IdDoc_Fact_Exp_TipoCFE.n121;
			case ("122"):
				return IdDoc_Fact_Exp_TipoCFE.n122;
			case ("123"):
				return IdDoc_Fact_Exp_TipoCFE.n123;
			case ("221"):
				return IdDoc_Fact_Exp_TipoCFE.n221;
			case ("222"):
				return IdDoc_Fact_Exp_TipoCFE.n222;
			case ("223"):
				return IdDoc_Fact_Exp_TipoCFE.n223;
			default:
				throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Value \"" + enumValue + "\" is not valid for this enumeration.");
			}
        }

		/// <summary>
		/// Six strings, one per member.
		/// </summary>
		public static StringCollection/*!!*/ IdDoc_Fact_Exp_TipoCFENames()
        {
			StringCollection/*!!*/ sColl = new StringCollection();
			foreach (IdDoc_Fact_Exp_TipoCFE enumValue in Enum.GetValues(typeof(IdDoc_Fact_Exp_TipoCFE)))
            {
				System.Int32/*!!*/ i = sColl.Add(IdDoc_Fact_Exp_TipoCFEToString(enumValue));
            }
			return sColl;
        }

        /// <summary>
        /// Same three-value mapping as IdDoc_Fact_MntBruto, kept as a separate type so each element
        /// uses its own enumeration.
        /// </summary>
        public static String/*!!*/ IdDoc_Fact_Exp_MntBrutoToString(IdDoc_Fact_Exp_MntBruto enumValue)
        {
			switch (enumValue)
			{
			case (IdDoc_Fact_Exp_MntBruto.n1):
				return "1";
			case (IdDoc_Fact_Exp_MntBruto.n2):
				return "2";
			case (IdDoc_Fact_Exp_MntBruto.n3):
				return "3";
			default:
				throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Value \"" + enumValue.ToString() + "\" is not valid for this enumeration.");
			}
        }

        /// <summary>
        /// Accepts "1", "2" or "3" after collapsing, and the raw argument is quoted on failure.
        /// </summary>
        public static IdDoc_Fact_Exp_MntBruto/*!!*/ IdDoc_Fact_Exp_MntBrutoFromString(String/*!!*/ enumValue)
        {
			String/*!!*/ resultValue = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Collapse(enumValue);
			switch (resultValue)
			{
			case ("1"):
				return IdDoc_Fact_Exp_MntBruto.n1;
			case ("2"):
				return IdDoc_Fact_Exp_MntBruto.n2;
			case ("3"):
				return IdDoc_Fact_Exp_MntBruto.n3;
			default:
				throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Value \"" + enumValue + "\" is not valid for this enumeration.");
			}
        }

		/// <summary>
		/// Three strings, taken from IdDoc_Fact_Exp_MntBrutoToString.
		/// </summary>
		public static StringCollection/*!!*/ IdDoc_Fact_Exp_MntBrutoNames()
        {
			StringCollection/*!!*/ sColl = new StringCollection();
			foreach (IdDoc_Fact_Exp_MntBruto enumValue in Enum.GetValues(typeof(IdDoc_Fact_Exp_MntBruto)))
            {
				System.Int32/*!!*/ i = sColl.Add(IdDoc_Fact_Exp_MntBrutoToString(enumValue));
            }
			return sColl;
        }

        /// <summary>
        /// Two-value mapping, "1" and "2", for this enumeration's payment form.
        /// </summary>
        public static String/*!!*/ IdDoc_Fact_Exp_FmaPagoToString(IdDoc_Fact_Exp_FmaPago enumValue)
        {
			switch (enumValue)
			{
			case (IdDoc_Fact_Exp_FmaPago.n1):
				return "1";
			case (IdDoc_Fact_Exp_FmaPago.n2):
				return "2";
			default:
				throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Value \"" + enumValue.ToString() + "\" is not valid for this enumeration.");
			}
        }

        /// <summary>
        /// Collapses whitespace in the text, then returns n1 or n2. Any other result throws.
        /// </summary>
        public static IdDoc_Fact_Exp_FmaPago/*!!*/ IdDoc_Fact_Exp_FmaPagoFromString(String/*!!*/ enumValue)
        {
			String/*!!*/ resultValue = LiquidTechnologies.Runtime.Net40.WhitespaceUtils.Collapse(enumValue);
			switch (resultValue)
			{
			case ("1"):
				return IdDoc_Fact_Exp_FmaPago.n1;
			case ("2"):
				return IdDoc_Fact_Exp_FmaPago.n2;
			default:
				throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Value \"" + enumValue + "\" is not valid for this enumeration.");
			}
        }

		/// <summary>
		/// Two entries, in the order of the underlying values.
		/// </summary>
		public static StringCollection/*!!*/ IdDoc_Fact_Exp_FmaPagoNames()
        {
			StringCollection/*!!*/ sColl = new StringCollection();
			foreach (IdDoc_Fact_Exp_FmaPago enumValue in Enum.GetValues(typeof(IdDoc_Fact_Exp_FmaPago)))
            {
				System.Int32/*!!*/ i = sColl.Add(IdDoc_Fact_Exp_FmaPagoToString(enumValue));
            }
			return sColl;
        }

        /// <summary>
        /// Only two codes exist for this type: "181" and "281".
        /// </summary>
        public static String/*!!*/ IdDoc_Rem_TipoCFEToString(IdDoc_Rem_TipoCFE enumValue)
        {
			switch (enumValue)
			{
			case (IdDoc_Rem_TipoCFE.n181):
				return "181";
			case (IdDoc_Rem_TipoCFE.n281):
				return "281";
			// The same failure path as the other ToString methods. A value cast from a number
			// matching neither member throws, with that number in the message.
			default:
				throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Value \"" + enumValue.ToString() + "\" is not valid for this enumeration.");
			}
        }
    }
}
