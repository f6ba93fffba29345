/*
 * Converts several CFE-related enumerations to and from the exact text each one takes in the XML,
 * as one part of the shared Enumerations class. An enumeration can have up to three static members
 * here. A ToString converter maps each member to its fixed code. A FromString converter collapses
 * whitespace in the input and then matches the result against the same codes. A Names method lists
 * the code of every member by passing each through the ToString converter. The converters keep no
 * state, so they can be called in any order, and any value outside the listed cases, in either
 * direction, raises LtInvalidValueException instead of falling back to a default.
 */
using System;
using System.ComponentModel;
using LiquidTechnologies.Runtime.Net40;
namespace Cylarix.LibUcfe.Xml
{
    /// <summary>Container class for all enumerations</summary>
    public partial class Enumerations
    {
        /// <summary>
        /// Tipo de documento electrÃ³nico (CFE)
        /// </summary>
        public static IdDoc_Rem_TipoCFE IdDoc_Rem_TipoCFEFromString(string enumValue)
        {
            // The input is collapsed first and then compared ordinally and case-sensitively
            // against the literal codes, so only text whose collapsed form is exactly "181" or
            // "281" matches.
            switch (WhitespaceUtils.Collapse(enumValue))
            {
                case "181":
                {
                    return IdDoc_Rem_TipoCFE.@n181;
                }
                case "281":
                {
                    return IdDoc_Rem_TipoCFE.@n281;
                }
                // The message quotes the raw input rather than the collapsed text, so it shows the
                // value as the caller passed it.
                default:
                {
                    // Throwing here means a caller never gets back a member that doesn't come from
                    // one of the listed codes.
                    throw new LtInvalidValueException("Invalid enumeration value " + enumValue + " for IdDoc_Rem_TipoCFE");
                }
            }
        }

        /// <summary>
        /// Tipo de documento electrÃ³nico (CFE)
        /// </summary>
        public static System.Collections.Specialized.StringCollection IdDoc_Rem_TipoCFENames()
        {
            // StringCollection is a plain string list, and this method builds a new one on each
            // call, so callers may change the result freely.
            System.Collections.Specialized.StringCollection names = new System.Collections.Specialized.StringCollection();
            Type enumType = typeof(IdDoc_Rem_TipoCFE);
            // Enum.GetValues yields the members sorted by their underlying numeric value, which
            // sets the order of the returned codes regardless of the order in which they are
            // declared.
            foreach (IdDoc_Rem_TipoCFE enm in Enum.GetValues(enumType))
            {
                // Each code comes from the ToString converter, so a member the converter doesn't
                // handle makes this whole method throw rather than skip it.
                names.Add(IdDoc_Rem_TipoCFEToString(enm));
            }
            return names;
        }

        /// <summary>
        /// Tipo CFE Asociado
        /// </summary>
        public static string IdDoc_Rem_Exp_TipoCFEToString(IdDoc_Rem_Exp_TipoCFE enumValue)
        {
            // Each member maps to its fixed code, and nothing else is accepted. A value cast from
            // an integer that no member holds, say 99, falls to the default, and Enum.ToString
            // prints it as "99" in the message.
            switch (enumValue)
            {
                case IdDoc_Rem_Exp_TipoCFE.@n124:
                {
                    return "124";
                }
                case IdDoc_Rem_Exp_TipoCFE.@n224:
                {
                    return "224";
                }
                default:
                {
                    throw new LtInvalidValueException("Invalid enumeration value " + enumValue.ToString() + " for IdDoc_Rem_Exp_TipoCFE");
                }
            }
        }

        /// <summary>
        /// Tipo CFE Asociado
        /// </summary>
        public static IdDoc_Rem_Exp_TipoCFE IdDoc_Rem_Exp_TipoCFEFromString(string enumValue)
        {
            // This parser mirrors the ToString switch above, so a code survives a round trip
            // unchanged: "224" becomes n224, which turns back into "224".
            switch (WhitespaceUtils.Collapse(enumValue))
            {
                case "124":
                {
                    return IdDoc_Rem_Exp_TipoCFE.@n124;
                }
                case "224":
                {
                    return IdDoc_Rem_Exp_TipoCFE.@n224;
                }
                default:
                {
                    // Codes that look related, such as "124 " with inner spacing changed or
                    // "0124", don't match after collapsing and reach this throw.
                    throw new LtInvalidValueException("Invalid enumeration value " + enumValue + " for IdDoc_Rem_Exp_TipoCFE");
                }
            }
        }

        /// <summary>
        /// Tipo CFE Asociado
        /// </summary>
        public static System.Collections.Specialized.StringCollection IdDoc_Rem_Exp_TipoCFENames()
        {
            System.Collections.Specialized.StringCollection names = new System.Collections.Specialized.StringCollection();
            Type enumType = typeof(IdDoc_Rem_Exp_TipoCFE);
            // The cast in the foreach is safe only because Enum.GetValues is given this same enum
            // type.
            foreach (IdDoc_Rem_Exp_TipoCFE enm in Enum.GetValues(enumType))
            {
                names.Add(IdDoc_Rem_Exp_TipoCFEToString(enm));
            }
            return names;
        }

        /// <summary>
        /// Tipo CFE Asociado
        /// </summary>
        public static string IdDoc_Resg_TipoCFEToString(IdDoc_Resg_TipoCFE enumValue)
        {
            // Only the two codes 182 and 282 exist for this type, and every other member value
            // throws.
            switch (enumValue)
            {
                case IdDoc_Resg_TipoCFE.@n182:
                {
                    return "182";
                }
                case IdDoc_Resg_TipoCFE.@n282:
                {
                    return "282";
                }
                default:
                {
                    throw new LtInvalidValueException("Invalid enumeration value " + enumValue.ToString() + " for IdDoc_Resg_TipoCFE");
                }
            }
        }

        /// <summary>
        /// Tipo CFE Asociado
        /// </summary>
        public static IdDoc_Resg_TipoCFE IdDoc_Resg_TipoCFEFromString(string enumValue)
        {
            // Matching is exact after collapsing, so the parser accepts precisely the strings the
            // ToString converter above produces.
            switch (WhitespaceUtils.Collapse(enumValue))
            {
                case "182":
                {
                    return IdDoc_Resg_TipoCFE.@n182;
                }
                case "282":
                {
                    return IdDoc_Resg_TipoCFE.@n282;
                }
                default:
                {
                    throw new LtInvalidValueException("Invalid enumeration value " + enumValue + " for IdDoc_Resg_TipoCFE");
                }
            }
        }

        /// <summary>
        /// Tipo CFE Asociado
        /// </summary>
        public static System.Collections.Specialized.StringCollection IdDoc_Resg_TipoCFENames()
        {
            System.Collections.Specialized.StringCollection names = new System.Collections.Specialized.StringCollection();
            Type enumType = typeof(IdDoc_Resg_TipoCFE);
            // The order follows the underlying values, as for the other Names methods, so with
            // distinct values the result lists each code once.
            foreach (IdDoc_Resg_TipoCFE enm in Enum.GetValues(enumType))
            {
                names.Add(IdDoc_Resg_TipoCFEToString(enm));
            }
            return names;
        }

        /// <summary>
        /// Covers twelve codes: 101 to 103, 131 to 133, 201 to 203 and 231 to 233. A member outside
        /// these twelve throws with its numeric form in the message.
        /// </summary>
        public static string IdDoc_Tck_TipoCFEToString(IdDoc_Tck_TipoCFE enumValue)
        {
            switch (enumValue)
            {
                case IdDoc_Tck_TipoCFE.@n101:
                {
                    return "101";
                }
                case IdDoc_Tck_TipoCFE.@n102:
                {
                    return "102";
                }
                case IdDoc_Tck_TipoCFE.@n103:
                {
                    return "103";
                }
                case IdDoc_Tck_TipoCFE.@n131:
                {
                    return "131";
                }
                case IdDoc_Tck_TipoCFE.@n132:
                {
                    return "132";
                }
                case IdDoc_Tck_TipoCFE.@n133:
                {
                    return "133";
                }
                case IdDoc_Tck_TipoCFE.@n201:
                {
                    return "201";
                }
                case IdDoc_Tck_TipoCFE.@n202:
                {
                    return "202";
                }
                case IdDoc_Tck_TipoCFE.@n203:
                {
                    return "203";
                }
                case IdDoc_Tck_TipoCFE.@n231:
                {
                    return "231";
                }
                case IdDoc_Tck_TipoCFE.@n232:
                {
                    return "232";
                }
                case IdDoc_Tck_TipoCFE.@n233:
                {
                    return "233";
                }
                default:
                {
                    // Reaching this branch means the value is not one of the twelve handled
                    // members, typically an integer cast straight to the enum type.
                    throw new LtInvalidValueException("Invalid enumeration value " + enumValue.ToString() + " for IdDoc_Tck_TipoCFE");
                }
            }
        }

        /// <summary>
        /// Accepts exactly the twelve codes that the ToString converter emits. Adding a code means
        /// changing the enum, this switch and the one above together, or round trips and Names will
        /// fail.
        /// </summary>
        public static IdDoc_Tck_TipoCFE IdDoc_Tck_TipoCFEFromString(string enumValue)
        {
            switch (WhitespaceUtils.Collapse(enumValue))
            {
                case "101":
                {
                    return IdDoc_Tck_TipoCFE.@n101;
                }
                case "102":
                {
                    return IdDoc_Tck_TipoCFE.@n102;
                }
                case "103":
                {
                    return IdDoc_Tck_TipoCFE.@n103;
                }
                case "131":
                {
                    return IdDoc_Tck_TipoCFE.@n131;
                }
                case "132":
                {
                    return IdDoc_Tck_TipoCFE.@n132;
                }
                case "133":
                {
                    return IdDoc_Tck_TipoCFE.@n133;
                }
                case "201":
                {
                    return IdDoc_Tck_TipoCFE.@n201;
                }
                case "202":
                {
                    return IdDoc_Tck_TipoCFE.@n202;
                }
                case "203":
                {
                    return IdDoc_Tck_TipoCFE.@n203;
                }
                case "231":
                {
                    return IdDoc_Tck_TipoCFE.@n231;
                }
                case "232":
                {
                    return IdDoc_Tck_TipoCFE.@n232;
                }
                case "233":
                {
                    return IdDoc_Tck_TipoCFE.@n233;
                }
                default:
                {
                    // Codes in the gaps, such as "104" or "130", throw here, as does any empty or
                    // unrecognized text.
                    throw new LtInvalidValueException("Invalid enumeration value " + enumValue + " for IdDoc_Tck_TipoCFE");
                }
            }
        }

        /// <summary>
        /// The code list is produced through the ToString converter, so it contains the same twelve
        /// strings the parser accepts, provided each member is handled there.
        /// </summary>
        public static System.Collections.Specialized.StringCollection IdDoc_Tck_TipoCFENames()
        {
            System.Collections.Specialized.StringCollection names = new System.Collections.Specialized.StringCollection();
            Type enumType = typeof(IdDoc_Tck_TipoCFE);
            foreach (IdDoc_Tck_TipoCFE enm in Enum.GetValues(enumType))
            {
                names.Add(IdDoc_Tck_TipoCFEToString(enm));
            }
            return names;
        }

        /// <summary>
        /// Three codes, "1" to "3". Any other member value, for example one cast from 4, throws.
        /// </summary>
        public static string IdDoc_Tck_MntBrutoToString(IdDoc_Tck_MntBruto enumValue)
        {
            switch (enumValue)
            {
                case IdDoc_Tck_MntBruto.@n1:
                {
                    return "1";
                }
                case IdDoc_Tck_MntBruto.@n2:
                {
                    return "2";
                }
                case IdDoc_Tck_MntBruto.@n3:
                {
                    return "3";
                }
                default:
                {
                    throw new LtInvalidValueException("Invalid enumeration value " + enumValue.ToString() + " for IdDoc_Tck_MntBruto");
                }
            }
        }

        /// <summary>
        /// The text "1" is also accepted by the IdDoc_Tck_FmaPago parser. Because each parser
        /// returns its own enum type, the same text yields a different member depending on which
        /// one the caller uses.
        /// </summary>
        public static IdDoc_Tck_MntBruto IdDoc_Tck_MntBrutoFromString(string enumValue)
        {
            // The whitespace collapse runs before matching, and matching is ordinal, so "01" does
            // not equal "1" and throws.
            switch (WhitespaceUtils.Collapse(enumValue))
            {
                case "1":
                {
                    return IdDoc_Tck_MntBruto.@n1;
                }
                case "2":
                {
                    return IdDoc_Tck_MntBruto.@n2;
                }
                case "3":
                {
                    return IdDoc_Tck_MntBruto.@n3;
                }
                default:
                {
                    throw new LtInvalidValueException("Invalid enumeration value " + enumValue + " for IdDoc_Tck_MntBruto");
                }
            }
        }

        /// <summary>
        /// Yields "1", "2" and "3" in underlying-value order, each through the ToString converter.
        /// </summary>
        public static System.Collections.Specialized.StringCollection IdDoc_Tck_MntBrutoNames()
        {
            System.Collections.Specialized.StringCollection names = new System.Collections.Specialized.StringCollection();
            Type enumType = typeof(IdDoc_Tck_MntBruto);
            foreach (IdDoc_Tck_MntBruto enm in Enum.GetValues(enumType))
            {
                names.Add(IdDoc_Tck_MntBrutoToString(enm));
            }
            return names;
        }

        /// <summary>
        /// Only two codes, "1" and "2", are handled. Any other member value throws rather than
        /// being written out.
        /// </summary>
        public static string IdDoc_Tck_FmaPagoToString(IdDoc_Tck_FmaPago enumValue)
        {
            switch (enumValue)
            {
                case IdDoc_Tck_FmaPago.@n1:
                {
                    return "1";
                }
                case IdDoc_Tck_FmaPago.@n2:
                {
                    return "2";
                }
                default:
                {
                    throw new LtInvalidValueException("Invalid enumeration value " + enumValue.ToString() + " for IdDoc_Tck_FmaPago");
                }
            }
        }

        /// <summary>
        /// The mirror of the converter above. Parsing "2" gives n2, which converts back to "2".
        /// </summary>
        public static IdDoc_Tck_FmaPago IdDoc_Tck_FmaPagoFromString(string enumValue)
        {
            switch (WhitespaceUtils.Collapse(enumValue))
            {
                case "1":
                {
                    return IdDoc_Tck_FmaPago.@n1;
                }
                case "2":
                {
                    return IdDoc_Tck_FmaPago.@n2;
                }
                default:
                {
                    // An unmatched code such as "3" throws here, even though "3" is valid for
                    // IdDoc_Tck_MntBruto.
                    throw new LtInvalidValueException("Invalid enumeration value " + enumValue + " for IdDoc_Tck_FmaPago");
                }
            }
        }

        /// <summary>
        /// Lists the two codes through the ToString converter, in the order of their underlying
        /// values.
        /// </summary>
        public static System.Collections.Specialized.StringCollection IdDoc_Tck_FmaPagoNames()
        {
            System.Collections.Specialized.StringCollection names = new System.Collections.Specialized.StringCollection();
            Type enumType = typeof(IdDoc_Tck_FmaPago);
            foreach (IdDoc_Tck_FmaPago enm in Enum.GetValues(enumType))
            {
                names.Add(IdDoc_Tck_FmaPagoToString(enm));
            }
            return names;
        }

        /// <summary>
        /// Si el producto o servicio corresponde a un comprobante con inciso E (Exportador) Indica el indicador de facturaciÃ³n.
        /// </summary>
        public static string Item_Det_Boleta_IndFactToString(Item_Det_Boleta_IndFact enumValue)
        {
            // The codes are not contiguous: 5 to 7, 12 to 15, and 17. A member cast from 8, 11 or
            // 16 has no case and falls to the default.
            switch (enumValue)
            {
                case Item_Det_Boleta_IndFact.@n5:
                {
                    return "5";
                }
                case Item_Det_Boleta_IndFact.@n6:
                {
                    return "6";
                }
                case Item_Det_Boleta_IndFact.@n7:
                {
                    return "7";
                }
                case Item_Det_Boleta_IndFact.@n12:
                {
                    return "12";
                }
                case Item_Det_Boleta_IndFact.@n13:
                {
                    return "13";
                }
                case Item_Det_Boleta_IndFact.@n14:
                {
                    return "14";
                }
                case Item_Det_Boleta_IndFact.@n15:
                {
                    return "15";
                }
                case Item_Det_Boleta_IndFact.@n17:
                {
                    return "17";
                }
                default:
                {
                    // The message uses the enum's ToString, so an undefined value appears as its
                    // number, while a named member would appear by its name.
                    throw new LtInvalidValueException("Invalid enumeration value " + enumValue.ToString() + " for Item_Det_Boleta_IndFact");
                }
            }
        }

        /// <summary>
        /// Si el producto o servicio corresponde a un comprobante con inciso E (Exportador) Indica el indicador de facturaciÃ³n.
        /// </summary>
        public static Item_Det_Boleta_IndFact Item_Det_Boleta_IndFactFromString(string enumValue)
        {
            // Accepts exactly the eight codes listed in the ToString switch. Gap values such as
            // "8" or "16" and wider forms such as "05" all throw.
            switch (WhitespaceUtils.Collapse(enumValue))
            {
                case "5":
                {
                    return Item_Det_Boleta_IndFact.@n5;
                }
                case "6":
                {
                    return Item_Det_Boleta_IndFact.@n6;
                }
                case "7":
                {
                    return Item_Det_Boleta_IndFact.@n7;
                }
                case "12":
                {
                    return Item_Det_Boleta_IndFact.@n12;
                }
                case "13":
                {
                    return Item_Det_Boleta_IndFact.@n13;
                }
                case "14":
                {
                    return Item_Det_Boleta_IndFact.@n14;
                }
                case "15":
                {
                    return Item_Det_Boleta_IndFact.@n15;
                }
                case "17":
                {
                    return Item_Det_Boleta_IndFact.@n17;
                }
                default:
                {
                    // The same exception type is used for parsing and formatting failures, so
                    // callers cannot tell the direction from the type alone.
                    throw new LtInvalidValueException("Invalid enumeration value " + enumValue + " for Item_Det_Boleta_IndFact");
                }
            }
        }

        /// <summary>
        /// Si el producto o servicio corresponde a un comprobante con inciso E (Exportador) Indica el indicador de facturaciÃ³n.
        /// </summary>
        public static System.Collections.Specialized.StringCollection Item_Det_Boleta_IndFactNames()
        {
            // Returns the eight codes in underlying-value order, each taken from the ToString
            // converter.
            System.Collections.Specialized.StringCollection names = new System.Collections.Specialized.StringCollection();
            Type enumType = typeof(Item_Det_Boleta_IndFact);
            foreach (Item_Det_Boleta_IndFact enm in Enum.GetValues(enumType))
            {
                // A member added to the enum without a matching case makes this line throw, so the
                // converter and enum need to change together.
                names.Add(Item_Det_Boleta_IndFactToString(enm));
            }
            return names;
        }

        /// <summary>
        /// Indicador de Agente Responsable de Retenci&amp;oacute;n o Percepci&amp;oacute;n<br/>
        /// R: Agente Responsable de Retenci&amp;oacute;n de Impuestos o Percepci&amp;oacute;n<br/>
        /// A: Agente no Responsable de Retenci&amp;oacute;n de Impuestos o Percepci&amp;oacute;n<br/>
        /// Si no se indica, se presupone A seg&amp;uacute;n lo establecido en el apartado 4.2.6.1 de la Gu&amp;iacute;a T&amp;eacute;cnica.
        /// </summary>
        public static string Item_Det_Boleta_IndAgenteRespToString(Item_Det_Boleta_IndAgenteResp enumValue)
        {
            // Maps the two single-letter members to "R" and "A". Any other value, such as one cast
            // from an unused integer, throws instead of being written.
            switch (enumValue)
            {
                case Item_Det_Boleta_IndAgenteResp.@R:
                {
                    return "R";
                }
                case Item_Det_Boleta_IndAgenteResp.@A:
                {
                    return "A";
                }
                default:
                {
                    throw new LtInvalidValueException("Invalid enumeration value " + enumValue.ToString() + " for Item_Det_Boleta_IndAgenteResp");
                }
            }
        }

        /// <summary>
        /// Indicador de Agente Responsable de Retenci&amp;oacute;n o Percepci&amp;oacute;n<br/>
        /// R: Agente Responsable de Retenci&amp;oacute;n de Impuestos o Percepci&amp;oacute;n<br/>
        /// A: Agente no Responsable de Retenci&amp;oacute;n de Impuestos o Percepci&amp;oacute;n<br/>
        /// Si no se indica, se presupone A seg&amp;uacute;n lo establecido en el apartado 4.2.6.1 de la Gu&amp;iacute;a T&amp;eacute;cnica.
        /// </summary>
        public static Item_Det_Boleta_IndAgenteResp Item_Det_Boleta_IndAgenteRespFromString(string enumValue)
        {
            // Only the uppercase letters match, because string switch comparison is ordinal and
            // case-sensitive, so "r" or "a" throws. This parser applies no default of its own: any
            // text that is not "R" or "A" after collapsing, including empty text, reaches the
            // throw.
            switch (WhitespaceUtils.Collapse(enumValue))
            {
                case "R":
                {
                    return Item_Det_Boleta_IndAgenteResp.@R;
                }
                case "A":
                {
                    return Item_Det_Boleta_IndAgenteResp.@A;
                }
                default:
                {
                    // The raw input appears in the message, which keeps any whitespace that
                    // collapsing would have removed.
                    throw new LtInvalidValueException("Invalid enumeration value " + enumValue + " for Item_Det_Boleta_IndAgenteResp");
                }
            }
        }
    }
}
