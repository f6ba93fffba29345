/*
 * Converts several schema enumeration types to and from their XML text and lists each type's text
 * values. For each type, ToString maps members to strings fetched from StringTable by numeric key.
 * FromString collapses whitespace and tests the input against the same keys. Names runs every
 * member through ToString. The keys are the only link between the two directions, so a ToString
 * case and its FromString test must share a key for values to round-trip. Several types reuse
 * keys, so equal text can belong to members of different enums.
 */
using LiquidTechnologies.Runtime.Net40;
using System;
using System.Collections.Specialized;
using System.Xml;
using CaeRanges;

namespace Cylarix.LibUcfe.Xml {
  /// <summary>
  /// C# Class to help out with the "Enumerations" complexType used within the "UCFE" W3C XML Schema
  /// </summary>
  public partial class Enumerations {


    #region Enumeration to String and back  methods
 
    /// <summary>
    /// Maps each listed member to its text by StringTable key. A value outside the listed members,
    /// such as an integer cast to the enum, reaches the default branch and throws
    /// LtInvalidValueException instead of returning null or an empty string.
    /// </summary>
    public static string EstadoACKCFETypeToString(EstadoACKCFEType enumValue) {
      switch (enumValue) {

        case EstadoACKCFEType.AE: return StringTable.GetString(178546);
        case EstadoACKCFEType.BE: return StringTable.GetString(178641);
        case EstadoACKCFEType.CE: return StringTable.GetString(179950);
        case EstadoACKCFEType.FE: return StringTable.GetString(179955);

        // The error text joins a type-specific prefix key, the value as printed by ToString (its
        // name, or its number if undefined) and a suffix key that every converter in this file
        // shares.
        default: throw new LtInvalidValueException(StringTable.GetString(179960) + enumValue.ToString() + StringTable.GetString(176258));
      }
    }/*EstadoACKCFETypeToString*/


    /// <summary>
    /// Inverse of EstadoACKCFETypeToString. Each test must use the same key as that member's
    /// ToString case, or a written value would parse back to a different member or fail.
    /// </summary>
    public static EstadoACKCFEType EstadoACKCFETypeFromString(string enumValue) {
      // Collapse applies XML schema whitespace rules, so input with leading, trailing or repeated
      // inner whitespace matches the same member as its tidy form. The comparisons after it are
      // ordinal and case-sensitive, so a difference in letter case still fails.
      string stringValue = WhitespaceUtils.Collapse(enumValue);
      if (stringValue == StringTable.GetString(178546))
        return EstadoACKCFEType.AE;
      if (stringValue == StringTable.GetString(178641))
        return EstadoACKCFEType.BE;
      if (stringValue == StringTable.GetString(179950))
        return EstadoACKCFEType.CE;
      if (stringValue == StringTable.GetString(179955))
        return EstadoACKCFEType.FE;
      // The message quotes the caller's raw input, not the collapsed string, so any whitespace
      // that was present shows up in it.
      throw new LtInvalidValueException(StringTable.GetString(179960) + enumValue + StringTable.GetString(176258));
    }/*EstadoACKCFETypeFromString*/


    /// <summary>
    /// Returns one string per enum member, in the order Enum.GetValues yields them: ascending by
    /// underlying value, not by declaration order.
    /// </summary>
    public static StringCollection EstadoACKCFETypeNames() {
      StringCollection names = new StringCollection();
      // A member added to the enum without a matching ToString case makes this loop throw, and no
      // partial list is returned.
      foreach (EstadoACKCFEType enumValue in Enum.GetValues(typeof(EstadoACKCFEType))) {
        int count = names.Add(Enumerations.EstadoACKCFETypeToString(enumValue));
      }//for each
      return names;
    }//EstadoACKCFETypeNames
 
    /// <summary>
    /// Follows the same switch-and-throw pattern as EstadoACKCFETypeToString, with its own prefix
    /// key for the error message.
    /// </summary>
    public static string EstadoACKSobreTypeToString(EstadoACKSobreType enumValue) {
      switch (enumValue) {

        case EstadoACKSobreType.as_: return StringTable.GetString(178596);
        // Key 178626 is also used for EstadoACKRepType.BA, so both enums write the same text for
        // their BA members.
        case EstadoACKSobreType.BA: return StringTable.GetString(178626);
        case EstadoACKSobreType.BS: return StringTable.GetString(178701);

        default: throw new LtInvalidValueException(StringTable.GetString(180124) + enumValue.ToString() + StringTable.GetString(176258));
      }
    }/*EstadoACKSobreTypeToString*/


    /// <summary>
    /// Input is collapsed before comparison. Text matching none of the three keys throws rather
    /// than falling back to a member.
    /// </summary>
    public static EstadoACKSobreType EstadoACKSobreTypeFromString(string enumValue) {
      string stringValue = WhitespaceUtils.Collapse(enumValue);
      if (stringValue == StringTable.GetString(178596))
        return EstadoACKSobreType.as_;
      if (stringValue == StringTable.GetString(178626))
        return EstadoACKSobreType.BA;
      if (stringValue == StringTable.GetString(178701))
        return EstadoACKSobreType.BS;
      throw new LtInvalidValueException(StringTable.GetString(180124) + enumValue + StringTable.GetString(176258));
    }/*EstadoACKSobreTypeFromString*/


    /// <summary>
    /// Each value from Enum.GetValues goes through EstadoACKSobreTypeToString, so the list holds
    /// exactly the texts the writer can emit.
    /// </summary>
    public static StringCollection EstadoACKSobreTypeNames() {
      StringCollection names = new StringCollection();
      foreach (EstadoACKSobreType enumValue in Enum.GetValues(typeof(EstadoACKSobreType))) {
        int count = names.Add(Enumerations.EstadoACKSobreTypeToString(enumValue));
      }//for each
      return names;
    }//EstadoACKSobreTypeNames

    /// <summary>
    /// Single-member enumeration: only n1 has text, and any other value of the enum type throws.
    /// </summary>
    public static string IndPropiedadTypeToString(IndPropiedadType enumValue) {
      switch (enumValue) {

        // Key 4077 is reused for the n1 member of DocType, ViaTranspType, FormaDePagoType and
        // ModVentaType, so all of them write the same text for n1.
        case IndPropiedadType.n1: return StringTable.GetString(4077);

        default: throw new LtInvalidValueException(StringTable.GetString(180292) + enumValue.ToString() + StringTable.GetString(176258));
      }
    }/*IndPropiedadTypeToString*/


    /// <summary>
    /// Accepts only the one key's text after whitespace collapse, and everything else throws.
    /// </summary>
    public static IndPropiedadType IndPropiedadTypeFromString(string enumValue) {
      string stringValue = WhitespaceUtils.Collapse(enumValue);
      if (stringValue == StringTable.GetString(4077))
        return IndPropiedadType.n1;
      throw new LtInvalidValueException(StringTable.GetString(180292) + enumValue + StringTable.GetString(176258));
    }/*IndPropiedadTypeFromString*/


    public static StringCollection IndPropiedadTypeNames() {
      StringCollection names = new StringCollection();
      foreach (IndPropiedadType enumValue in Enum.GetValues(typeof(IndPropiedadType))) {
        int count = names.Add(Enumerations.IndPropiedadTypeToString(enumValue));
      }//for each
      return names;
    }//IndPropiedadTypeNames

    /// <summary>
    /// Seven members map to seven distinct keys, and the error prefix key is specific to this type.
    /// </summary>
    public static string DocTypeToString(DocType enumValue) {
      switch (enumValue) {

        case DocType.n1: return StringTable.GetString(4077);
        // Keys 132753, 132756 and 132759 recur for the n2, n3 and n4 members of other enums here.
        // The same text therefore parses to a different type depending on which FromString is
        // called.
        case DocType.n2: return StringTable.GetString(132753);
        case DocType.n3: return StringTable.GetString(132756);
        case DocType.n4: return StringTable.GetString(132759);
        case DocType.n5: return StringTable.GetString(132762);
        case DocType.n6: return StringTable.GetString(177743);
        case DocType.n7: return StringTable.GetString(5834);

        default: throw new LtInvalidValueException(StringTable.GetString(180456) + enumValue.ToString() + StringTable.GetString(176258));
      }
    }/*DocTypeToString*/


    /// <summary>
    /// Tests run top to bottom and the first match wins. Since every key here is distinct the order
    /// does not matter, but a duplicated key would leave the later member unreachable.
    /// </summary>
    public static DocType DocTypeFromString(string enumValue) {
      string stringValue = WhitespaceUtils.Collapse(enumValue);
      if (stringValue == StringTable.GetString(4077))
        return DocType.n1;
      if (stringValue == StringTable.GetString(132753))
        return DocType.n2;
      if (stringValue == StringTable.GetString(132756))
        return DocType.n3;
      if (stringValue == StringTable.GetString(132759))
        return DocType.n4;
      if (stringValue == StringTable.GetString(132762))
        return DocType.n5;
      if (stringValue == StringTable.GetString(177743))
        return DocType.n6;
      if (stringValue == StringTable.GetString(5834))
        return DocType.n7;
      // Only reached when the collapsed input matches none of the seven keys.
      throw new LtInvalidValueException(StringTable.GetString(180456) + enumValue + StringTable.GetString(176258));
    }/*DocTypeFromString*/


    /// <summary>
    /// The list order follows the enum's underlying values, not the order of the switch cases in
    /// DocTypeToString.
    /// </summary>
    public static StringCollection DocTypeNames() {
      StringCollection names = new StringCollection();
      foreach (DocType enumValue in Enum.GetValues(typeof(DocType))) {
        int count = names.Add(Enumerations.DocTypeToString(enumValue));
      }//for each
      return names;
    }//DocTypeNames

    /// <summary>
    /// Three members. BA shares key 178626 with EstadoACKSobreType.BA, while AR and BR have keys of
    /// their own.
    /// </summary>
    public static string EstadoACKRepTypeToString(EstadoACKRepType enumValue) {
      switch (enumValue) {

        case EstadoACKRepType.AR: return StringTable.GetString(178591);
        case EstadoACKRepType.BA: return StringTable.GetString(178626);
        case EstadoACKRepType.BR: return StringTable.GetString(178696);

        default: throw new LtInvalidValueException(StringTable.GetString(180602) + enumValue.ToString() + StringTable.GetString(176258));
      }
    }/*EstadoACKRepTypeToString*/


    /// <summary>
    /// Parses only the three texts written by EstadoACKRepTypeToString, after whitespace collapse.
    /// </summary>
    public static EstadoACKRepType EstadoACKRepTypeFromString(string enumValue) {
      string stringValue = WhitespaceUtils.Collapse(enumValue);
      if (stringValue == StringTable.GetString(178591))
        return EstadoACKRepType.AR;
      if (stringValue == StringTable.GetString(178626))
        return EstadoACKRepType.BA;
      if (stringValue == StringTable.GetString(178696))
        return EstadoACKRepType.BR;
      throw new LtInvalidValueException(StringTable.GetString(180602) + enumValue + StringTable.GetString(176258));
    }/*EstadoACKRepTypeFromString*/


    /// <summary>
    /// Throws if any enum member lacks a case in EstadoACKRepTypeToString.
    /// </summary>
    public static StringCollection EstadoACKRepTypeNames() {
      StringCollection names = new StringCollection();
      foreach (EstadoACKRepType enumValue in Enum.GetValues(typeof(EstadoACKRepType))) {
        int count = names.Add(Enumerations.EstadoACKRepTypeToString(enumValue));
      }//for each
      return names;
    }//EstadoACKRepTypeNames

    /// <summary>
    /// Two members, each with its own key. The text comes only from StringTable, not from the
    /// member names.
    /// </summary>
    public static string TasaIVATypeToString(TasaIVAType enumValue) {
      switch (enumValue) {

        case TasaIVAType.n10FullStop000: return StringTable.GetString(180766);
        case TasaIVAType.n22FullStop000: return StringTable.GetString(180779);

        default: throw new LtInvalidValueException(StringTable.GetString(180792) + enumValue.ToString() + StringTable.GetString(176258));
      }
    }/*TasaIVATypeToString*/


    /// <summary>
    /// An exact ordinal match on the collapsed input is required. Any other text, even one with an
    /// equal numeric value, does not match.
    /// </summary>
    public static TasaIVAType TasaIVATypeFromString(string enumValue) {
      string stringValue = WhitespaceUtils.Collapse(enumValue);
      if (stringValue == StringTable.GetString(180766))
        return TasaIVAType.n10FullStop000;
      if (stringValue == StringTable.GetString(180779))
        return TasaIVAType.n22FullStop000;
      throw new LtInvalidValueException(StringTable.GetString(180792) + enumValue + StringTable.GetString(176258));
    }/*TasaIVATypeFromString*/


    /// <summary>
    /// Yields exactly two entries as long as the enum keeps its two members.
    /// </summary>
    public static StringCollection TasaIVATypeNames() {
      StringCollection names = new StringCollection();
      foreach (TasaIVAType enumValue in Enum.GetValues(typeof(TasaIVAType))) {
        int count = names.Add(Enumerations.TasaIVATypeToString(enumValue));
      }//for each
      return names;
    }//TasaIVATypeNames

    /// <summary>
    /// Five members are mapped. This switch and the five tests in ViaTranspTypeFromString must list
    /// the same keys for each member so that values round-trip.
    /// </summary>
    public static string ViaTranspTypeToString(ViaTranspType enumValue) {
      switch (enumValue) {

        case ViaTranspType.n1: return StringTable.GetString(4077);
        case ViaTranspType.n2: return StringTable.GetString(132753);
        case ViaTranspType.n3: return StringTable.GetString(132756);
        // Keys 5837 and 19805 are used only by ViaTranspType in this file.
        case ViaTranspType.n8: return StringTable.GetString(5837);
        case ViaTranspType.n9: return StringTable.GetString(19805);

        default: throw new LtInvalidValueException(StringTable.GetString(180946) + enumValue.ToString() + StringTable.GetString(176258));
      }
    }/*ViaTranspTypeToString*/


    /// <summary>
    /// As in the other parsers, the raw input, not the collapsed form, goes into the error message.
    /// </summary>
    public static ViaTranspType ViaTranspTypeFromString(string enumValue) {
      string stringValue = WhitespaceUtils.Collapse(enumValue);
      if (stringValue == StringTable.GetString(4077))
        return ViaTranspType.n1;
      if (stringValue == StringTable.GetString(132753))
        return ViaTranspType.n2;
      if (stringValue == StringTable.GetString(132756))
        return ViaTranspType.n3;
      if (stringValue == StringTable.GetString(5837))
        return ViaTranspType.n8;
      if (stringValue == StringTable.GetString(19805))
        return ViaTranspType.n9;
      throw new LtInvalidValueException(StringTable.GetString(180946) + enumValue + StringTable.GetString(176258));
    }/*ViaTranspTypeFromString*/


    /// <summary>
    /// Collects the five texts in the order of the enum's underlying values.
    /// </summary>
    public static StringCollection ViaTranspTypeNames() {
      StringCollection names = new StringCollection();
      foreach (ViaTranspType enumValue in Enum.GetValues(typeof(ViaTranspType))) {
        int count = names.Add(Enumerations.ViaTranspTypeToString(enumValue));
      }//for each
      return names;
    }//ViaTranspTypeNames

    /// <summary>
    /// Two members whose keys match the n1 and n2 members of DocType and ViaTranspType.
    /// </summary>
    public static string FormaDePagoTypeToString(FormaDePagoType enumValue) {
      switch (enumValue) {

        case FormaDePagoType.n1: return StringTable.GetString(4077);
        case FormaDePagoType.n2: return StringTable.GetString(132753);

        default: throw new LtInvalidValueException(StringTable.GetString(181104) + enumValue.ToString() + StringTable.GetString(176258));
      }
    }/*FormaDePagoTypeToString*/


    /// <summary>
    /// Text written for DocType.n1 or DocType.n2 also parses here, because the keys are the same.
    /// </summary>
    public static FormaDePagoType FormaDePagoTypeFromString(string enumValue) {
      string stringValue = WhitespaceUtils.Collapse(enumValue);
      if (stringValue == StringTable.GetString(4077))
        return FormaDePagoType.n1;
      if (stringValue == StringTable.GetString(132753))
        return FormaDePagoType.n2;
      throw new LtInvalidValueException(StringTable.GetString(181104) + enumValue + StringTable.GetString(176258));
    }/*FormaDePagoTypeFromString*/


    /// <summary>
    /// Throws if the enum gains a member without a case in FormaDePagoTypeToString.
    /// </summary>
    public static StringCollection FormaDePagoTypeNames() {
      StringCollection names = new StringCollection();
      foreach (FormaDePagoType enumValue in Enum.GetValues(typeof(FormaDePagoType))) {
        int count = names.Add(Enumerations.FormaDePagoTypeToString(enumValue));
      }//for each
      return names;
    }//FormaDePagoTypeNames

    /// <summary>
    /// Eight members map to eight distinct keys. n1 to n4 share keys with the same-named members of
    /// other enums here, while n80, n90, n91 and n99 use keys of their own.
    /// </summary>
    public static string ModVentaTypeToString(ModVentaType enumValue) {
      switch (enumValue) {

        case ModVentaType.n1: return StringTable.GetString(4077);
        case ModVentaType.n2: return StringTable.GetString(132753);
        case ModVentaType.n3: return StringTable.GetString(132756);
        case ModVentaType.n4: return StringTable.GetString(132759);
        case ModVentaType.n80: return StringTable.GetString(181266);
        case ModVentaType.n90: return StringTable.GetString(132255);
        case ModVentaType.n91: return StringTable.GetString(128371);
        case ModVentaType.n99: return StringTable.GetString(25621);

        // Uses its own prefix key and the shared suffix key, like every other converter in the
        // file.
        default: throw new LtInvalidValueException(StringTable.GetString(181271) + enumValue.ToString() + StringTable.GetString(176258));
      }
    }/*ModVentaTypeToString*/


    /// <summary>
    /// Builds the list through CodPaisTypeToString, so it holds whatever text that converter gives
    /// for each value from Enum.GetValues, and it throws if that converter rejects any of them.
    /// </summary>
    public static StringCollection CodPaisTypeNames() {
      StringCollection names = new StringCollection();
      foreach (CodPaisType enumValue in Enum.GetValues(typeof(CodPaisType))) {
        int count = names.Add(Enumerations.CodPaisTypeToString(enumValue));
      }//for each
      return names;
    }//CodPaisTypeNames



    #endregion


  }/*class Enumerations*/

}
