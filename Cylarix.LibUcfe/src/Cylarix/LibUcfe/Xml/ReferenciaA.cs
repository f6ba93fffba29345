/*
 * Holds one Referencia element as typed fields, described to the LiquidTechnologies runtime by the
 * attributes on its properties. Each optional element pairs a value with a presence flag: its
 * getter throws LtInvalidStateException while the flag is false, and its setter stores the value
 * and raises the flag, running CheckElementRestriction first for every element except the enum
 * ones. Each IsValid property resets its value to a default when the flag changes, either through
 * the checked setter or, where that default breaks a facet, by writing the field directly. Init
 * builds the empty state with every flag down, and Clone copies every field and flag into a new
 * instance.
 */
using System;
using LiquidTechnologies.Runtime.Net40;
namespace Cylarix.LibUcfe.Xml
{
   [XmlObjectInfo(XmlObjectBase.XmlElementGroupType.Sequence, XmlObjectBase.XmlElementType.Element, "Referencia", "http://cfe.dgi.gub.uy", true, false, Conversions.ConversionType.type_none, null, false)]
   public class ReferenciaA : XmlCommonBase
   {
      #region Private Fields

      /// <summary>
      /// Mandatory line number with no presence flag; it starts at 0, and only the setter applies
      /// the 1 to 40 range given in its attribute.
      /// </summary>
      protected BigInteger m_NroLinRef;
      /// <summary>
      /// Only n1 is ever stored here: Init writes it and no setter changes it.
      /// </summary>
      protected Cylarix.LibUcfe.Xml.Enumerations.ReferenciaA_IndGlobal m_IndGlobal;
      /// <summary>
      /// Presence flag; while false, the IndGlobal getter throws. The other m_IsValid fields play
      /// the same part for their elements.
      /// </summary>
      protected bool m_IsValidIndGlobal;

      #pragma warning disable 108
      /// <summary>
      /// Warning 108, a member hiding an inherited one of the same name, is silenced for this field
      /// only.
      /// </summary>
      protected Cylarix.LibUcfe.Xml.Enumerations.CFEType m_TpoDocRef;
      #pragma warning restore 108

      protected bool m_IsValidTpoDocRef;
      protected bool m_IsValidSerie;
      protected string m_Serie;
      protected bool m_IsValidNroCFERef;
      protected BigInteger m_NroCFERef;
      protected bool m_IsValidRazonRef;
      protected string m_RazonRef;
      protected bool m_IsValidFechaCFEref;
      protected XmlDateTime m_FechaCFEref;
      protected bool m_IsValidMntCFEref;
      protected decimal m_MntCFEref;
      protected Cylarix.LibUcfe.Xml.Enumerations.TipMonType m_TpoMonedaRef;
      protected bool m_IsValidTpoMonedaRef;
      protected bool m_IsValidTpoCambioRef;
      protected decimal m_TpoCambioRef;
      #endregion

      #region Constructors & Init

      public ReferenciaA()
      {
         // Default element name; Clone passes the current name to the other constructor, so a copy
         // of a renamed element keeps its name.
         _elementName = "Referencia";
         Init();
      }
      public ReferenciaA(string elementName)
      {
         _elementName = elementName;
         Init();
      }

      /// <summary>
      /// After this runs every optional getter throws until its setter or IsValid property is used,
      /// and NroLinRef reads 0.
      /// </summary>
      protected override void Init()
      {
         m_NroLinRef =  new BigInteger((long)0);
         m_IndGlobal = Cylarix.LibUcfe.Xml.Enumerations.ReferenciaA_IndGlobal.n1;
         m_IsValidIndGlobal = false;
         m_TpoDocRef = Cylarix.LibUcfe.Xml.Enumerations.CFEType.n101;
         m_IsValidTpoDocRef = false;
         m_Serie = "";
         m_IsValidSerie = false;
         m_NroCFERef =  new BigInteger((long)0);
         m_IsValidNroCFERef = false;
         m_RazonRef = "";
         m_IsValidRazonRef = false;
         m_FechaCFEref =  new XmlDateTime(XmlDateTime.DateType.Date);
         m_IsValidFechaCFEref = false;
         m_MntCFEref = default(decimal);
         m_IsValidMntCFEref = false;
         m_TpoMonedaRef = Cylarix.LibUcfe.Xml.Enumerations.TipMonType.AED;
         m_IsValidTpoMonedaRef = false;
         m_TpoCambioRef = default(decimal);
         m_IsValidTpoCambioRef = false;
      }
      #endregion

      #region IXmlBase Methods

      public override object Clone()
      {
         // The copy runs Init through the name constructor and then has every field and flag
         // overwritten directly, so no checked setter runs and copied values are taken as they
         // stand.
         ReferenciaA xmlCommonBase = new ReferenciaA(_elementName);

         xmlCommonBase.m_NroLinRef  = m_NroLinRef;
         xmlCommonBase.m_IndGlobal = m_IndGlobal;
         xmlCommonBase.m_IsValidIndGlobal = m_IsValidIndGlobal;
         xmlCommonBase.m_TpoDocRef = m_TpoDocRef;
         xmlCommonBase.m_IsValidTpoDocRef = m_IsValidTpoDocRef;
         xmlCommonBase.m_Serie  = m_Serie;
         xmlCommonBase.m_IsValidSerie = m_IsValidSerie;
         xmlCommonBase.m_NroCFERef  = m_NroCFERef;
         xmlCommonBase.m_IsValidNroCFERef = m_IsValidNroCFERef;
         xmlCommonBase.m_RazonRef  = m_RazonRef;
         xmlCommonBase.m_IsValidRazonRef = m_IsValidRazonRef;
         // The date is cloned rather than shared because the FechaCFEref setter writes into the
         // existing object; a shared one would let a set on either copy show in both.
         xmlCommonBase.m_FechaCFEref  = (XmlDateTime)m_FechaCFEref.Clone();
         xmlCommonBase.m_IsValidFechaCFEref = m_IsValidFechaCFEref;
         xmlCommonBase.m_MntCFEref = m_MntCFEref;
         xmlCommonBase.m_IsValidMntCFEref = m_IsValidMntCFEref;
         xmlCommonBase.m_TpoMonedaRef = m_TpoMonedaRef;
         xmlCommonBase.m_IsValidTpoMonedaRef = m_IsValidTpoMonedaRef;
         xmlCommonBase.m_TpoCambioRef = m_TpoCambioRef;
         xmlCommonBase.m_IsValidTpoCambioRef = m_IsValidTpoCambioRef;

         return xmlCommonBase;
      }

      protected override string TargetNamespace
      {
         get { return "http://cfe.dgi.gub.uy";}
      }

      #endregion

      #region Public Properties

      [ElementInfoSeqPrimMnd("NroLinRef", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.type_positiveInteger, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "1", "40", "", "", "-1")]
      public BigInteger NroLinRef
      {
         get 
         {
            // Mandatory, so there is no flag test and the getter returns 0 before any assignment.
            return m_NroLinRef;
         }
         set
         {
            // The index passed here follows each element's place in the declared order (IndGlobal
            // 1, TpoDocRef 2, Serie 3, up to TpoCambioRef 9). The check runs before the store, so
            // if it throws the old value stays.
            CheckElementRestriction(0, (object)value);

            m_NroLinRef = value;

         }
      }

      [ElementInfoSeqEnumOpt("IndGlobal", "http://cfe.dgi.gub.uy", "IsValidIndGlobal", null, typeof(Cylarix.LibUcfe.Xml.Enumerations), "ReferenciaA_IndGlobalFromString", "ReferenciaA_IndGlobalToString")]
      public Cylarix.LibUcfe.Xml.Enumerations.ReferenciaA_IndGlobal IndGlobal
      {
         get 
         {
            if (!m_IsValidIndGlobal)
               throw new LtInvalidStateException("Invalid serialisation state1: " + _elementName + ".IndGlobal");

            return m_IndGlobal;
         }
         set
         {
         // The setter can only confirm the stored value: any other value throws and the field is
         // never written. Since the field always holds n1, assigning n1 just raises the flag.
         if (m_IndGlobal != value)
            throw new LtInvalidStateException("Selecting " + _elementName + "." + value.ToString() + " forbidden in globally configured design choice " + _elementName + "/IndGlobal/... :" + m_IndGlobal.ToString() + " is already selected in this branch of the choice");

            m_IsValidIndGlobal = true;
         }
      }

      /// <summary>
      /// Setting a flag to its current value does nothing; a change resets the value first, so
      /// setting false and then true yields the default rather than the old value. The other
      /// IsValid properties follow the same rule.
      /// </summary>
      public bool IsValidIndGlobal
      {
         get 
         {
            return m_IsValidIndGlobal;
         }
         set
         {
            if (value != m_IsValidIndGlobal)
            {
               // This passes the setter only because the field already holds n1; the next line
               // then replaces the flag the setter raised with the requested one.
               IndGlobal = Cylarix.LibUcfe.Xml.Enumerations.ReferenciaA_IndGlobal.n1;  // Set to some default value
               m_IsValidIndGlobal = value;
            }
         }
      }

      [ElementInfoSeqEnumOpt("TpoDocRef", "http://cfe.dgi.gub.uy", "IsValidTpoDocRef", null, typeof(Cylarix.LibUcfe.Xml.Enumerations), "CFETypeFromString", "CFETypeToString")]
      public Cylarix.LibUcfe.Xml.Enumerations.CFEType TpoDocRef
      {
         get 
         {
            if (!m_IsValidTpoDocRef)
               throw new LtInvalidStateException("Invalid serialisation state: " + _elementName + ".TpoDocRef");

            return m_TpoDocRef;
         }
         set
         {
            // No restriction check for enum values, so any CFEType value is stored and marked
            // present.
            m_TpoDocRef = value;

            m_IsValidTpoDocRef = true;
         }
      }

      public bool IsValidTpoDocRef
      {
         get 
         {
            return m_IsValidTpoDocRef;
         }
         set
         {
            if (value != m_IsValidTpoDocRef)
            {
               // The setter raises the flag and the next line overrides it; for example false on a
               // present element leaves n101 stored with the flag false, and the getter throws
               // again.
               TpoDocRef = Cylarix.LibUcfe.Xml.Enumerations.CFEType.n101;  // Set to some default value
               m_IsValidTpoDocRef = value;
            }
         }
      }

      [ElementInfoSeqPrimOpt("Serie", "http://cfe.dgi.gub.uy", "IsValidSerie", null, Conversions.ConversionType.type_string, null, WhitespaceUtils.WhitespaceRule.Preserve, "[A-Z]|[A-Z][A-Z]|[1-9][A-Z]", "1", "2", "", "", "", "", "-1")]
      public string Serie
      {
         get 
         {
            if (!m_IsValidSerie)
               throw new LtInvalidStateException("Invalid serialisation state: " + _elementName + ".Serie");

            return m_Serie;
         }
         set
         {
            // The check sees the raw value before WhitespaceUtils.Preserve. The attribute gives a
            // length of 1 to 2 and the pattern one letter, two letters, or a digit 1 to 9 then a
            // letter, so "A", "AB" and "1A" fit and "0A" does not.
            CheckElementRestriction(3, (object)value);

            value = WhitespaceUtils.Preserve(value);

            // The flag is raised only after the check has passed, so a failed check leaves both
            // flag and value as they were.
            m_IsValidSerie = true;

            m_Serie = value;
         }
      }

      public bool IsValidSerie
      {
         get 
         {
            return m_IsValidSerie;
         }
         set
         {
            if (value != m_IsValidSerie)
            {
               // The reset writes the field directly, as the empty string breaks the length
               // minimum of 1 of the validating setter.
               m_Serie = ""; // Set to some default value
               m_IsValidSerie = value;
            }
         }
      }

      [ElementInfoSeqPrimOpt("NroCFERef", "http://cfe.dgi.gub.uy", "IsValidNroCFERef", null, Conversions.ConversionType.type_positiveInteger, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "1", "", "", "", "-1")]
      public BigInteger NroCFERef
      {
         get 
         {
            if (!m_IsValidNroCFERef)
               throw new LtInvalidStateException("Invalid serialisation state: " + _elementName + ".NroCFERef");

            return m_NroCFERef;
         }
         set
         {
            // The attribute gives only the minimum of 1 and no upper bound.
            CheckElementRestriction(4, (object)value);

            m_IsValidNroCFERef = true;

            m_NroCFERef = value;
         }
      }

      public bool IsValidNroCFERef
      {
         get 
         {
            return m_IsValidNroCFERef;
         }
         set
         {
            if (value != m_IsValidNroCFERef)
            {
               // Zero is below the minimum of 1, so this reset writes the field directly.
               m_NroCFERef =  new BigInteger((long)0);  // Set to some default value
               m_IsValidNroCFERef = value;
            }
         }
      }

      [ElementInfoSeqPrimOpt("RazonRef", "http://cfe.dgi.gub.uy", "IsValidRazonRef", null, Conversions.ConversionType.type_string, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "90", "", "", "", "", "-1")]
      public string RazonRef
      {
         get 
         {
            if (!m_IsValidRazonRef)
               throw new LtInvalidStateException("Invalid serialisation state: " + _elementName + ".RazonRef");

            return m_RazonRef;
         }
         set
         {
            // The attribute sets only a maximum length of 90 and no minimum.
            CheckElementRestriction(5, (object)value);

            value = WhitespaceUtils.Preserve(value);

            m_IsValidRazonRef = true;

            m_RazonRef = value;
         }
      }

      public bool IsValidRazonRef
      {
         get 
         {
            return m_IsValidRazonRef;
         }
         set
         {
            if (value != m_IsValidRazonRef)
            {
               // The empty default fits that limit, so unlike Serie this reset can go through the
               // checked setter, whose raised flag the next line then overrides.
               RazonRef = ""; // Set to some default value
               m_IsValidRazonRef = value;
            }
         }
      }

      [ElementInfoSeqPrimOpt("FechaCFEref", "http://cfe.dgi.gub.uy", "IsValidFechaCFEref", null, Conversions.ConversionType.type_date, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "2011-10-01", "2050-12-31", "", "", "-1")]
      public XmlDateTime FechaCFEref
      {
         get 
         {
            if (!m_IsValidFechaCFEref)
               throw new LtInvalidStateException("Invalid serialisation state: " + _elementName + ".FechaCFEref");

            return m_FechaCFEref;
         }
         set
         {
            // The check uses the date range given in the attribute.
            CheckElementRestriction(6, (object)value);

            m_IsValidFechaCFEref = true;

            // The value is written into the object created by Init, passing that object's own
            // Type, instead of replacing the reference.
            m_FechaCFEref.SetDateTime(value, m_FechaCFEref.Type);
         }
      }

      public bool IsValidFechaCFEref
      {
         get 
         {
            return m_IsValidFechaCFEref;
         }
         set
         {
            if (value != m_IsValidFechaCFEref)
            {
               // The new Date instance goes through the checked setter, so its value is copied
               // into the existing field object.
               FechaCFEref =  new XmlDateTime(XmlDateTime.DateType.Date);  // Set to some default value
               m_IsValidFechaCFEref = value;
            }
         }
      }

      [ElementInfoSeqPrimOpt("MntCFEref", "http://cfe.dgi.gub.uy", "IsValidMntCFEref", null, Conversions.ConversionType.type_decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "0.00", "999999999999999.99", "", "", "-1")]
      public decimal MntCFEref
      {
         get 
         {
            if (!m_IsValidMntCFEref)
               throw new LtInvalidStateException("Invalid serialisation state: " + _elementName + ".MntCFEref");

            return m_MntCFEref;
         }
         set
         {
            // The attribute bounds are 0.00 and 999999999999999.99, so negative amounts are out of
            // range.
            CheckElementRestriction(7, (object)value);

            m_IsValidMntCFEref = true;

            m_MntCFEref = value;
         }
      }

      public bool IsValidMntCFEref
      {
         get 
         {
            return m_IsValidMntCFEref;
         }
         set
         {
            if (value != m_IsValidMntCFEref)
            {
               // Zero equals the 0.00 lower bound, so this reset can pass through the checked
               // setter.
               MntCFEref =  0; // Set to some default value
               m_IsValidMntCFEref = value;
            }
         }
      }

      [ElementInfoSeqEnumOpt("TpoMonedaRef", "http://cfe.dgi.gub.uy", "IsValidTpoMonedaRef", null, typeof(Cylarix.LibUcfe.Xml.Enumerations), "TipMonTypeFromString", "TipMonTypeToString")]
      public Cylarix.LibUcfe.Xml.Enumerations.TipMonType TpoMonedaRef
      {
         get 
         {
            if (!m_IsValidTpoMonedaRef)
               throw new LtInvalidStateException("Invalid serialisation state: " + _elementName + ".TpoMonedaRef");

            return m_TpoMonedaRef;
         }
         set
         {
            // No restriction check, so any TipMonType value is stored and marked present.
            m_TpoMonedaRef = value;

            m_IsValidTpoMonedaRef = true;
         }
      }

      public bool IsValidTpoMonedaRef
      {
         get 
         {
            return m_IsValidTpoMonedaRef;
         }
         set
         {
            if (value != m_IsValidTpoMonedaRef)
            {
               // Resets to AED, the value Init uses, then applies the requested flag over the one
               // the setter raised.
               TpoMonedaRef = Cylarix.LibUcfe.Xml.Enumerations.TipMonType.AED;  // Set to some default value
               m_IsValidTpoMonedaRef = value;
            }
         }
      }

      [ElementInfoSeqPrimOpt("TpoCambioRef", "http://cfe.dgi.gub.uy", "IsValidTpoCambioRef", null, Conversions.ConversionType.type_decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "0.001", "9999.999", "", "", "-1")]
      public decimal TpoCambioRef
      {
         get 
         {
            if (!m_IsValidTpoCambioRef)
               throw new LtInvalidStateException("Invalid serialisation state: " + _elementName + ".TpoCambioRef");

            return m_TpoCambioRef;
         }
         set
         {
            // The attribute bounds are 0.001 and 9999.999, so a rate of 0 or below is out of
            // range.
            CheckElementRestriction(9, (object)value);

            m_IsValidTpoCambioRef = true;

            m_TpoCambioRef = value;
         }
      }

      public bool IsValidTpoCambioRef
      {
         get 
         {
            return m_IsValidTpoCambioRef;
         }
         set
         {
            if (value != m_IsValidTpoCambioRef)
            {
               // Zero is below the 0.001 minimum, so this reset writes the field directly.
               m_TpoCambioRef =  0; // Set to some default value
               m_IsValidTpoCambioRef = value;
            }
         }
      }

      #endregion

      #region XmlCommonBase Overridden

      /// <summary>
      /// Returns the same namespace as TargetNamespace and the class attribute.
      /// </summary>
      public override string Namespace
      {
         get { return "http://cfe.dgi.gub.uy"; }
      }

      public override XmlObjectBase GetBase()
      {
         return (XmlObjectBase)this;
      }

      #endregion
   }
}
