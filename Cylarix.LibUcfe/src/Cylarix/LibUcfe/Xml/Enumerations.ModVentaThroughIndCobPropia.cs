/*
 * Converts between enum members and the text codes they carry in XML for ModVentaType, CFEType,
 * IndIVAalDiaType and IndCobPropiaType. Each FromString method passes its input through
 * WhitespaceUtils.Collapse and matches the result exactly against fixed codes. Each ToString
 * method maps a member back to its code. Each Names method lists the codes by sending every value
 * from Enum.GetValues through the matching ToString. Any code that is not recognised, in either
 * direction, raises LtInvalidValueException instead of returning a default member.
 */
using System;
using System.Collections.Specialized;
using System.Xml;
using System.Xml.Schema;
using LiquidTechnologies.Runtime.Net40;

namespace Cylarix.LibUcfe.Xml {
    public partial class Enumerations {
        /// <summary>
        /// Parses one of eight codes into a ModVentaType member by exact, case-sensitive string
        /// comparison. Variants such as "01" or "1.0" match no case and throw.
        /// </summary>
        public static ModVentaType ModVentaTypeFromString(string enumValue) {
            // Only the collapsed text is matched, but the exception message quotes the caller's
            // original enumValue, so any surrounding whitespace shows up in the error text.
            string value = WhitespaceUtils.Collapse(enumValue);
            switch (value) {
                case "1": return ModVentaType.n1;
                case "2": return ModVentaType.n2;
                case "3": return ModVentaType.n3;
                case "4": return ModVentaType.n4;
                case "80": return ModVentaType.n80;
                case "90": return ModVentaType.n90;
                case "91": return ModVentaType.n91;
                case "99": return ModVentaType.n99;
                default: throw new LtInvalidValueException("Enumerations.ModVentaType, " + enumValue + " is not recognised");
            }
        }
        /// <summary>
        /// Builds a new collection on every call. It holds the codes produced by
        /// ModVentaTypeToString, not the member names such as n80.
        /// </summary>
        public static StringCollection ModVentaTypeNames() {
            StringCollection enumValues = new StringCollection();
            // If any member returned here has no case in the ToString switch, the whole call
            // throws rather than skipping that member.
            foreach (ModVentaType enumValue in Enum.GetValues(typeof(ModVentaType))) {
                enumValues.Add(ModVentaTypeToString(enumValue));
            }
            return enumValues;
        }
        /// <summary>
        /// Each member is named "n" plus its code, and the method returns the digits, so
        /// CFEType.n124 gives "124". The default branch also catches integers cast to CFEType that
        /// match no listed member.
        /// </summary>
        public static string CFETypeToString(CFEType enumValue) {
            switch (enumValue) {
                case CFEType.n101: return "101";
                case CFEType.n102: return "102";
                case CFEType.n103: return "103";
                case CFEType.n111: return "111";
                case CFEType.n112: return "112";
                case CFEType.n113: return "113";
                case CFEType.n121: return "121";
                case CFEType.n122: return "122";
                case CFEType.n123: return "123";
                case CFEType.n124: return "124";
                case CFEType.n131: return "131";
                case CFEType.n132: return "132";
                case CFEType.n133: return "133";
                case CFEType.n141: return "141";
                case CFEType.n142: return "142";
                case CFEType.n143: return "143";
                case CFEType.n151: return "151";
                case CFEType.n152: return "152";
                case CFEType.n153: return "153";
                case CFEType.n181: return "181";
                case CFEType.n182: return "182";
                case CFEType.n201: return "201";
                case CFEType.n202: return "202";
                case CFEType.n203: return "203";
                case CFEType.n211: return "211";
                case CFEType.n212: return "212";
                case CFEType.n213: return "213";
                case CFEType.n221: return "221";
                case CFEType.n222: return "222";
                case CFEType.n223: return "223";
                case CFEType.n224: return "224";
                case CFEType.n231: return "231";
                case CFEType.n232: return "232";
                case CFEType.n233: return "233";
                case CFEType.n241: return "241";
                case CFEType.n242: return "242";
                case CFEType.n243: return "243";
                case CFEType.n251: return "251";
                case CFEType.n252: return "252";
                case CFEType.n253: return "253";
                case CFEType.n281: return "281";
                case CFEType.n282: return "282";
                // For a value that is not a declared member, enumValue.ToString() gives its
                // number, so the message shows that number rather than a name.
                default: throw new LtInvalidValueException("Enumerations.CFEType, " + enumValue.ToString() + " is not recognised");
            }
        }
        /// <summary>
        /// Mirrors CFETypeToString case for case, so
        /// CFETypeFromString(CFETypeToString(CFEType.n124)) gives back n124. When a code is added,
        /// both switches must gain it together, or the round trip and CFETypeNames will break.
        /// </summary>
        public static CFEType CFETypeFromString(string enumValue) {
            string value = WhitespaceUtils.Collapse(enumValue);
            switch (value) {
                case "101": return CFEType.n101;
                case "102": return CFEType.n102;
                case "103": return CFEType.n103;
                case "111": return CFEType.n111;
                case "112": return CFEType.n112;
                case "113": return CFEType.n113;
                case "121": return CFEType.n121;
                case "122": return CFEType.n122;
                case "123": return CFEType.n123;
                case "124": return CFEType.n124;
                case "131": return CFEType.n131;
                case "132": return CFEType.n132;
                case "133": return CFEType.n133;
                case "141": return CFEType.n141;
                case "142": return CFEType.n142;
                case "143": return CFEType.n143;
                case "151": return CFEType.n151;
                case "152": return CFEType.n152;
                case "153": return CFEType.n153;
                case "181": return CFEType.n181;
                case "182": return CFEType.n182;
                case "201": return CFEType.n201;
                case "202": return CFEType.n202;
                case "203": return CFEType.n203;
                case "211": return CFEType.n211;
                case "212": return CFEType.n212;
                case "213": return CFEType.n213;
                case "221": return CFEType.n221;
                case "222": return CFEType.n222;
                case "223": return CFEType.n223;
                case "224": return CFEType.n224;
                case "231": return CFEType.n231;
                case "232": return CFEType.n232;
                case "233": return CFEType.n233;
                case "241": return CFEType.n241;
                case "242": return CFEType.n242;
                case "243": return CFEType.n243;
                case "251": return CFEType.n251;
                case "252": return CFEType.n252;
                case "253": return CFEType.n253;
                case "281": return CFEType.n281;
                case "282": return CFEType.n282;
                default: throw new LtInvalidValueException("Enumerations.CFEType, " + enumValue + " is not recognised");
            }
        }
        /// <summary>
        /// Calls CFETypeToString for each value in the order Enum.GetValues returns them. With the
        /// 42 cases shown, the result has one code for each of those members.
        /// </summary>
        public static StringCollection CFETypeNames() {
            StringCollection enumValues = new StringCollection();
            foreach (CFEType enumValue in Enum.GetValues(typeof(CFEType))) {
                enumValues.Add(CFETypeToString(enumValue));
            }
            return enumValues;
        }
        /// <summary>
        /// Maps the three listed members to "1", "2" and "3". Any other value, including one cast
        /// from an integer, throws.
        /// </summary>
        public static string IndIVAalDiaTypeToString(IndIVAalDiaType enumValue) {
            switch (enumValue) {
                case IndIVAalDiaType.n1: return "1";
                case IndIVAalDiaType.n2: return "2";
                case IndIVAalDiaType.n3: return "3";
                default: throw new LtInvalidValueException("Enumerations.IndIVAalDiaType, " + enumValue.ToString() + " is not recognised");
            }
        }
        /// <summary>
        /// Accepts only the collapsed strings "1", "2" and "3". Empty text or any other code
        /// reaches the default branch and throws.
        /// </summary>
        public static IndIVAalDiaType IndIVAalDiaTypeFromString(string enumValue) {
            string value = WhitespaceUtils.Collapse(enumValue);
            switch (value) {
                case "1": return IndIVAalDiaType.n1;
                case "2": return IndIVAalDiaType.n2;
                case "3": return IndIVAalDiaType.n3;
                default: throw new LtInvalidValueException("Enumerations.IndIVAalDiaType, " + enumValue + " is not recognised");
            }
        }
        /// <summary>
        /// Relies on IndIVAalDiaTypeToString having a case for every member Enum.GetValues yields;
        /// a member without one makes this method throw.
        /// </summary>
        public static StringCollection IndIVAalDiaTypeNames() {
            StringCollection enumValues = new StringCollection();
            foreach (IndIVAalDiaType enumValue in Enum.GetValues(typeof(IndIVAalDiaType))) {
                enumValues.Add(IndIVAalDiaTypeToString(enumValue));
            }
            return enumValues;
        }
        /// <summary>
        /// Has a single mapped case, n1 to "1". Every other value goes to the default branch and
        /// throws.
        /// </summary>
        public static string IndCobPropiaTypeToString(IndCobPropiaType enumValue) {
            switch (enumValue) {
                case IndCobPropiaType.n1: return "1";
                default: throw new LtInvalidValueException("Enumerations.IndCobPropiaType, " + enumValue.ToString() + " is not recognised");
            }
        }
        /// <summary>
        /// Recognises only the collapsed string "1" and throws for everything else, including "01"
        /// and empty text.
        /// </summary>
        public static IndCobPropiaType IndCobPropiaTypeFromString(string enumValue) {
            string value = WhitespaceUtils.Collapse(enumValue);
            switch (value) {
                case "1": return IndCobPropiaType.n1;
                default: throw new LtInvalidValueException("Enumerations.IndCobPropiaType, " + enumValue + " is not recognised");
            }
        }
        /// <summary>
        /// Because IndCobPropiaTypeToString maps only n1, the collection holds just "1" when n1 is
        /// the only member. Any further member would make this loop throw.
        /// </summary>
        public static StringCollection IndCobPropiaTypeNames() {
            StringCollection enumValues = new StringCollection();
            foreach (IndCobPropiaType enumValue in Enum.GetValues(typeof(IndCobPropiaType))) {
                enumValues.Add(IndCobPropiaTypeToString(enumValue));
            }
            return enumValues;
        }
    }
}
