/*
 * Converts between members of several enumerations nested in Enumerations and the fixed texts that
 * stand for them, with a ToString and FromString pair per enumeration and, for most of them, a
 * Names method. ToString switches on the member and returns its text; FromString passes the input
 * through WhitespaceUtils.Collapse and matches the result exactly against the same texts. Each
 * pair mirrors the other, so FromString(ToString(x)) gives back x for every member that has a
 * case. Names methods walk the declared values and render each one through ToString. No state is
 * shared, so the methods can be called in any order.
 */
using System;
using LiquidTechnologies.Runtime.Net40;
using System.Collections.Specialized;

namespace Cylarix.LibUcfe.Xml
{
    public partial class Enumerations
    {
        /// <summary>
        /// Returns the text for a member of IndCompraMEReventaType. Only the two members listed
        /// have a case, so this is the one place that fixes the text form of each member.
        /// </summary>
        public static string IndCompraMEReventaTypeToString(Enumerations.IndCompraMEReventaType enumValue)
        {
            switch (enumValue)
            {
            	case Enumerations.IndCompraMEReventaType.n1:
                    return "1";
            	case Enumerations.IndCompraMEReventaType.n2:
                    return "2";
                // Reached by any value without a case above, such as an integer cast to the enum
                // type, which is then rejected here instead of being written out.
                default:
                    throw new LtInvalidValueException("Invalid value for IndCompraMEReventaType enumeration='" + enumValue.ToString() + "'");
            }
        }
        
        /// <summary>
        /// Maps a text back to an IndCompraMEReventaType member and is the inverse of
        /// IndCompraMEReventaTypeToString.
        /// </summary>
        public static Enumerations.IndCompraMEReventaType IndCompraMEReventaTypeFromString(string enumValue)
        {
            // The switch compares the collapsed string for exact, ordinal equality, so "01" or
            // "1.0" are not read as "1" and fall to the default branch.
            switch (WhitespaceUtils.Collapse(enumValue))
            {
            	case "1":
                    return Enumerations.IndCompraMEReventaType.n1;
                case "2":
                    return Enumerations.IndCompraMEReventaType.n2;
                default:
                    // The message quotes enumValue as the caller passed it, before collapsing, so
                    // the raw input is what shows up in the exception.
                    throw new LtInvalidValueException("Invalid value for IndCompraMEReventaType enumeration='" + enumValue + "'");
            }
        }
        
        /// <summary>
        /// Builds a new StringCollection, owned by the caller, holding the text of every declared
        /// member, e.g. "1" and "2" for the two cases above.
        /// </summary>
        public static StringCollection IndCompraMEReventaTypeNames()
        {
            StringCollection collection = new StringCollection();
            System.Type enumerationType = typeof(Enumerations.IndCompraMEReventaType);
            // Enum.GetValues yields the declared values ordered by their underlying numbers, and
            // that ordering sets the order of the returned texts.
            foreach (Enumerations.IndCompraMEReventaType enumerationValue in Enum.GetValues(enumerationType))
            {
                // The texts come from the ToString method, so a member declared on the enum with
                // no case there makes this whole call throw instead of skipping it.
                collection.Add(IndCompraMEReventaTypeToString(enumerationValue));
            }
            return collection;
        }
        
        /// <summary>
        /// Same pattern as IndCompraMEReventaTypeToString, but the allowed texts here are "0" and
        /// "1".
        /// </summary>
        public static string IndMontoBrutoTypeToString(Enumerations.IndMontoBrutoType enumValue)
        {
            switch (enumValue)
            {
            	case Enumerations.IndMontoBrutoType.n0:
                    return "0";
            	case Enumerations.IndMontoBrutoType.n1:
                    return "1";
                default:
                    throw new LtInvalidValueException("Invalid value for IndMontoBrutoType enumeration='" + enumValue.ToString() + "'");
            }
        }
        
        /// <summary>
        /// Inverse of IndMontoBrutoTypeToString: "0" and "1" after collapsing are accepted, and any
        /// other text, including "2" or an empty result, throws LtInvalidValueException.
        /// </summary>
        public static Enumerations.IndMontoBrutoType IndMontoBrutoTypeFromString(string enumValue)
        {
            switch (WhitespaceUtils.Collapse(enumValue))
            {
            	case "0":
                    return Enumerations.IndMontoBrutoType.n0;
                case "1":
                    return Enumerations.IndMontoBrutoType.n1;
                default:
                    throw new LtInvalidValueException("Invalid value for IndMontoBrutoType enumeration='" + enumValue + "'");
            }
        }
        
        /// <summary>
        /// Lists the texts of all declared IndMontoBrutoType values through
        /// IndMontoBrutoTypeToString, so it throws on the same members that method rejects.
        /// </summary>
        public static StringCollection IndMontoBrutoTypeNames()
        {
            StringCollection collection = new StringCollection();
            System.Type enumerationType = typeof(Enumerations.IndMontoBrutoType);
            foreach (Enumerations.IndMontoBrutoType enumerationValue in Enum.GetValues(enumerationType))
            {
                collection.Add(IndMontoBrutoTypeToString(enumerationValue));
            }
            return collection;
        }
        
        /// <summary>
        /// Renders a SubDescRecType member as "1" or "2"; any other value reaches the default
        /// branch and throws.
        /// </summary>
        public static string SubDescRecTypeToString(Enumerations.SubDescRecType enumValue)
        {
            switch (enumValue)
            {
            	case Enumerations.SubDescRecType.n1:
                    return "1";
            	case Enumerations.SubDescRecType.n2:
                    return "2";
                default:
                    throw new LtInvalidValueException("Invalid value for SubDescRecType enumeration='" + enumValue.ToString() + "'");
            }
        }
        
        /// <summary>
        /// Inverse of SubDescRecTypeToString, applying the same collapse-then-exact-match rule as
        /// the other FromString methods.
        /// </summary>
        public static Enumerations.SubDescRecType SubDescRecTypeFromString(string enumValue)
        {
            switch (WhitespaceUtils.Collapse(enumValue))
            {
            	case "1":
                    return Enumerations.SubDescRecType.n1;
                case "2":
                    return Enumerations.SubDescRecType.n2;
                default:
                    throw new LtInvalidValueException("Invalid value for SubDescRecType enumeration='" + enumValue + "'");
            }
        }
        
        /// <summary>
        /// Collects the texts of every declared SubDescRecType value in their declared numeric
        /// order, using SubDescRecTypeToString for each.
        /// </summary>
        public static StringCollection SubDescRecTypeNames()
        {
            StringCollection collection = new StringCollection();
            System.Type enumerationType = typeof(Enumerations.SubDescRecType);
            foreach (Enumerations.SubDescRecType enumerationValue in Enum.GetValues(enumerationType))
            {
                collection.Add(SubDescRecTypeToString(enumerationValue));
            }
            return collection;
        }
        
        /// <summary>
        /// Four-way mapping: the cases give the texts "1" through "4" with no gaps, and each case
        /// returns as soon as it matches.
        /// </summary>
        public static string CAEDataType_CAEEspecialToString(Enumerations.CAEDataType_CAEEspecial enumValue)
        {
            switch (enumValue)
            {
            	case Enumerations.CAEDataType_CAEEspecial.n1:
                    return "1";
            	case Enumerations.CAEDataType_CAEEspecial.n2:
                    return "2";
            	case Enumerations.CAEDataType_CAEEspecial.n3:
                    return "3";
            	case Enumerations.CAEDataType_CAEEspecial.n4:
                    return "4";
                default:
                    throw new LtInvalidValueException("Invalid value for CAEDataType_CAEEspecial enumeration='" + enumValue.ToString() + "'");
            }
        }
        
        /// <summary>
        /// Accepts only the four texts "1" to "4" once the input has been collapsed; "5" or "0"
        /// falls to the default branch and throws.
        /// </summary>
        public static Enumerations.CAEDataType_CAEEspecial CAEDataType_CAEEspecialFromString(string enumValue)
        {
            switch (WhitespaceUtils.Collapse(enumValue))
            {
            	case "1":
                    return Enumerations.CAEDataType_CAEEspecial.n1;
                case "2":
                    return Enumerations.CAEDataType_CAEEspecial.n2;
                case "3":
                    return Enumerations.CAEDataType_CAEEspecial.n3;
                case "4":
                    return Enumerations.CAEDataType_CAEEspecial.n4;
                default:
                    throw new LtInvalidValueException("Invalid value for CAEDataType_CAEEspecial enumeration='" + enumValue + "'");
            }
        }
        
        /// <summary>
        /// Builds the list of allowed CAEDataType_CAEEspecial texts, each produced by
        /// CAEDataType_CAEEspecialToString.
        /// </summary>
        public static StringCollection CAEDataType_CAEEspecialNames()
        {
            StringCollection collection = new StringCollection();
            System.Type enumerationType = typeof(Enumerations.CAEDataType_CAEEspecial);
            foreach (Enumerations.CAEDataType_CAEEspecial enumerationValue in Enum.GetValues(enumerationType))
            {
                collection.Add(CAEDataType_CAEEspecialToString(enumerationValue));
            }
            return collection;
        }
        
        /// <summary>
        /// Unlike the numeric mappings, this one uses letters: each member's text is its single
        /// uppercase letter.
        /// </summary>
        public static string DRG_Item_TpoMovDRToString(Enumerations.DRG_Item_TpoMovDR enumValue)
        {
            switch (enumValue)
            {
            	case Enumerations.DRG_Item_TpoMovDR.D:
                    return "D";
            	case Enumerations.DRG_Item_TpoMovDR.R:
                    return "R";
                default:
                    throw new LtInvalidValueException("Invalid value for DRG_Item_TpoMovDR enumeration='" + enumValue.ToString() + "'");
            }
        }
        
        /// <summary>
        /// Matching is case-sensitive, so an input of "d" is not turned into the member for "D"; it
        /// falls to the default branch and throws.
        /// </summary>
        public static Enumerations.DRG_Item_TpoMovDR DRG_Item_TpoMovDRFromString(string enumValue)
        {
            switch (WhitespaceUtils.Collapse(enumValue))
            {
            	case "D":
                    return Enumerations.DRG_Item_TpoMovDR.D;
                case "R":
                    return Enumerations.DRG_Item_TpoMovDR.R;
                default:
                    throw new LtInvalidValueException("Invalid value for DRG_Item_TpoMovDR enumeration='" + enumValue + "'");
            }
        }
        
        /// <summary>
        /// Returns the letter texts of every declared DRG_Item_TpoMovDR value, in declared numeric
        /// order.
        /// </summary>
        public static StringCollection DRG_Item_TpoMovDRNames()
        {
            StringCollection collection = new StringCollection();
            System.Type enumerationType = typeof(Enumerations.DRG_Item_TpoMovDR);
            foreach (Enumerations.DRG_Item_TpoMovDR enumerationValue in Enum.GetValues(enumerationType))
            {
                collection.Add(DRG_Item_TpoMovDRToString(enumerationValue));
            }
            return collection;
        }
        
        /// <summary>
        /// The numbers are not contiguous: texts run 1 to 4, then 6 and 7, then 10 to 17, fourteen
        /// cases in total.
        /// </summary>
        public static string DRG_Item_IndFactDRToString(Enumerations.DRG_Item_IndFactDR enumValue)
        {
            switch (enumValue)
            {
            	case Enumerations.DRG_Item_IndFactDR.n1:
                    return "1";
            	case Enumerations.DRG_Item_IndFactDR.n2:
                    return "2";
            	case Enumerations.DRG_Item_IndFactDR.n3:
                    return "3";
            	case Enumerations.DRG_Item_IndFactDR.n4:
                    return "4";
            	case Enumerations.DRG_Item_IndFactDR.n6:
                    return "6";
            	case Enumerations.DRG_Item_IndFactDR.n7:
                    return "7";
            	case Enumerations.DRG_Item_IndFactDR.n10:
                    return "10";
            	case Enumerations.DRG_Item_IndFactDR.n11:
                    return "11";
            	case Enumerations.DRG_Item_IndFactDR.n12:
                    return "12";
            	case Enumerations.DRG_Item_IndFactDR.n13:
                    return "13";
            	case Enumerations.DRG_Item_IndFactDR.n14:
                    return "14";
            	case Enumerations.DRG_Item_IndFactDR.n15:
                    return "15";
            	case Enumerations.DRG_Item_IndFactDR.n16:
                    return "16";
            	case Enumerations.DRG_Item_IndFactDR.n17:
                    return "17";
                default:
                    throw new LtInvalidValueException("Invalid value for DRG_Item_IndFactDR enumeration='" + enumValue.ToString() + "'");
            }
        }
        
        /// <summary>
        /// Parses the sparse set of texts used by DRG_Item_IndFactDRToString. As an example, "12"
        /// returns the n12 member, while "5", "8" or "9" have no case and throw.
        /// </summary>
        public static Enumerations.DRG_Item_IndFactDR DRG_Item_IndFactDRFromString(string enumValue)
        {
            switch (WhitespaceUtils.Collapse(enumValue))
            {
            	case "1":
                    return Enumerations.DRG_Item_IndFactDR.n1;
                case "2":
                    return Enumerations.DRG_Item_IndFactDR.n2;
                case "3":
                    return Enumerations.DRG_Item_IndFactDR.n3;
                case "4":
                    return Enumerations.DRG_Item_IndFactDR.n4;
                case "6":
                    return Enumerations.DRG_Item_IndFactDR.n6;
                case "7":
                    return Enumerations.DRG_Item_IndFactDR.n7;
                // Two-digit texts are compared as whole strings, so "10" matches only itself and
                // never a prefix such as "1".
                case "10":
                    return Enumerations.DRG_Item_IndFactDR.n10;
                case "11":
                    return Enumerations.DRG_Item_IndFactDR.n11;
                case "12":
                    return Enumerations.DRG_Item_IndFactDR.n12;
                case "13":
                    return Enumerations.DRG_Item_IndFactDR.n13;
                case "14":
                    return Enumerations.DRG_Item_IndFactDR.n14;
                case "15":
                    return Enumerations.DRG_Item_IndFactDR.n15;
                case "16":
                    return Enumerations.DRG_Item_IndFactDR.n16;
                case "17":
                    return Enumerations.DRG_Item_IndFactDR.n17;
                default:
                    throw new LtInvalidValueException("Invalid value for DRG_Item_IndFactDR enumeration='" + enumValue + "'");
            }
        }
        
        /// <summary>
        /// Lists the fourteen texts through DRG_Item_IndFactDRToString; the result is ordered by
        /// the enum's underlying values, not by the order of the switch cases.
        /// </summary>
        public static StringCollection DRG_Item_IndFactDRNames()
        {
            StringCollection collection = new StringCollection();
            System.Type enumerationType = typeof(Enumerations.DRG_Item_IndFactDR);
            foreach (Enumerations.DRG_Item_IndFactDR enumerationValue in Enum.GetValues(enumerationType))
            {
                collection.Add(DRG_Item_IndFactDRToString(enumerationValue));
            }
            return collection;
        }
        
        /// <summary>
        /// Maps six members to three-digit texts in two groups, 151 to 153 and 251 to 253.
        /// </summary>
        public static string IdDoc_Boleta_TipoCFEToString(Enumerations.IdDoc_Boleta_TipoCFE enumValue)
        {
            switch (enumValue)
            {
            	case Enumerations.IdDoc_Boleta_TipoCFE.n151:
                    return "151";
            	case Enumerations.IdDoc_Boleta_TipoCFE.n152:
                    return "152";
            	case Enumerations.IdDoc_Boleta_TipoCFE.n153:
                    return "153";
            	case Enumerations.IdDoc_Boleta_TipoCFE.n251:
                    return "251";
            	case Enumerations.IdDoc_Boleta_TipoCFE.n252:
                    return "252";
            	case Enumerations.IdDoc_Boleta_TipoCFE.n253:
                    return "253";
                default:
                    throw new LtInvalidValueException("Invalid value for IdDoc_Boleta_TipoCFE enumeration='" + enumValue.ToString() + "'");
            }
        }
        
        /// <summary>
        /// Inverse of IdDoc_Boleta_TipoCFEToString. An input with extra spaces is first passed
        /// through WhitespaceUtils.Collapse, and only a result equal to one of the six texts is
        /// accepted.
        /// </summary>
        public static Enumerations.IdDoc_Boleta_TipoCFE IdDoc_Boleta_TipoCFEFromString(string enumValue)
        {
            switch (WhitespaceUtils.Collapse(enumValue))
            {
            	case "151":
                    return Enumerations.IdDoc_Boleta_TipoCFE.n151;
                case "152":
                    return Enumerations.IdDoc_Boleta_TipoCFE.n152;
                case "153":
                    return Enumerations.IdDoc_Boleta_TipoCFE.n153;
                case "251":
                    return Enumerations.IdDoc_Boleta_TipoCFE.n251;
                case "252":
                    return Enumerations.IdDoc_Boleta_TipoCFE.n252;
                case "253":
                    return Enumerations.IdDoc_Boleta_TipoCFE.n253;
                default:
                    // Any other number, such as "154" or "250", is rejected here.
                    throw new LtInvalidValueException("Invalid value for IdDoc_Boleta_TipoCFE enumeration='" + enumValue + "'");
            }
        }
        
        /// <summary>
        /// Gathers the six IdDoc_Boleta_TipoCFE texts by running every declared value through
        /// IdDoc_Boleta_TipoCFEToString.
        /// </summary>
        public static StringCollection IdDoc_Boleta_TipoCFENames()
        {
            StringCollection collection = new StringCollection();
            System.Type enumerationType = typeof(Enumerations.IdDoc_Boleta_TipoCFE);
            foreach (Enumerations.IdDoc_Boleta_TipoCFE enumerationValue in Enum.GetValues(enumerationType))
            {
                collection.Add(IdDoc_Boleta_TipoCFEToString(enumerationValue));
            }
            return collection;
        }
        
        /// <summary>
        /// Renders an IdDoc_Boleta_MntBruto member as "1", "2" or "3", following the same
        /// throw-on-default rule as the other ToString methods.
        /// </summary>
        public static string IdDoc_Boleta_MntBrutoToString(Enumerations.IdDoc_Boleta_MntBruto enumValue)
        {
            switch (enumValue)
            {
            	case Enumerations.IdDoc_Boleta_MntBruto.n1:
                    return "1";
            	case Enumerations.IdDoc_Boleta_MntBruto.n2:
                    return "2";
            	case Enumerations.IdDoc_Boleta_MntBruto.n3:
                    return "3";
                default:
                    throw new LtInvalidValueException("Invalid value for IdDoc_Boleta_MntBruto enumeration='" + enumValue.ToString() + "'");
            }
        }
        
        /// <summary>
        /// Inverse of IdDoc_Boleta_MntBrutoToString: the collapsed input must be exactly "1", "2"
        /// or "3".
        /// </summary>
        public static Enumerations.IdDoc_Boleta_MntBruto IdDoc_Boleta_MntBrutoFromString(string enumValue)
        {
            switch (WhitespaceUtils.Collapse(enumValue))
            {
            	case "1":
                    return Enumerations.IdDoc_Boleta_MntBruto.n1;
                case "2":
                    return Enumerations.IdDoc_Boleta_MntBruto.n2;
                case "3":
                    return Enumerations.IdDoc_Boleta_MntBruto.n3;
                default:
                    // As in the other FromString methods, the message shows enumValue as received
                    // and not the collapsed text that was compared.
                    throw new LtInvalidValueException("Invalid value for IdDoc_Boleta_MntBruto enumeration='" + enumValue + "'");
            }
        }
    }
}
