/*
 * Maps an element also named RetencPercep, holding two mandatory values, a code string and a
 * decimal, with no presence flags, so the getters never throw and return an empty string or 0
 * until set. Each setter runs CheckElementRestriction before the store, with CodRet passing
 * through WhitespaceUtils.Preserve first, and Clone copies both fields into a new instance under
 * the same element name.
 */
using LiquidTechnologies.Runtime.Net40;
namespace Cylarix.LibUcfe.Xml
{
   [XmlObjectInfo(XmlObjectBase.XmlElementGroupType.Sequence, XmlObjectBase.XmlElementType.Element, "RetencPercep", "http://cfe.dgi.gub.uy", true, false, Conversions.ConversionType.type_none, null, false)]
   public class RetencPercepA : XmlCommonBase
   {
      #region Private Fields

      protected string m_CodRet;
      protected decimal m_ValRetPerc;

      #endregion

      #region Constructors & Init

      public RetencPercepA()
      {
         _elementName = "RetencPercep";

         Init();
      }
      public RetencPercepA(string elementName)
      {
         _elementName = elementName;

         Init();
      }

      /// <summary>
      /// No flags exist here, as both elements are mandatory; Init only restores the empty code and
      /// zero amount.
      /// </summary>
      protected override void Init()
      {
         m_CodRet = "";
         m_ValRetPerc = default(decimal);
      }
      #endregion

      #region IXmlBase Methods

      public override object Clone()
      {
         // Fields are copied straight into the new instance, so the setters' checks do not run on
         // the copy.
         RetencPercepA xmlCommonBase = new RetencPercepA(_elementName);

         xmlCommonBase.m_CodRet  = m_CodRet;
         xmlCommonBase.m_ValRetPerc = m_ValRetPerc;

         return xmlCommonBase;
      }

      protected override string TargetNamespace
      {
         get { return "http://cfe.dgi.gub.uy";}
      }

      #endregion

      #region Public Properties

      [ElementInfoSeqPrimMnd("CodRet", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.type_string, null, WhitespaceUtils.WhitespaceRule.Preserve, "", "-1", "8", "", "", "", "", "-1")]
      public string CodRet
      {
         get 
         {
            return m_CodRet;
         }
         set
         {
            // Preserve runs before the check, so the length limit of 8 from the attribute applies
            // to the stored string.
            value = WhitespaceUtils.Preserve(value);

            CheckElementRestriction(0, (object)value);

            m_CodRet = value;
         }
      }

      [ElementInfoSeqPrimMnd("ValRetPerc", "http://cfe.dgi.gub.uy", null, Conversions.ConversionType.type_decimal, null, WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "-999999999999999.99", "999999999999999.99", "", "", "-1")]
      public decimal ValRetPerc
      {
         get 
         {
            return m_ValRetPerc;
         }
         set
         {
            // The range given in the attribute is symmetric around zero, from -999999999999999.99
            // to 999999999999999.99.
            CheckElementRestriction(1, (object)value);

            m_ValRetPerc = value;
         }
      }

      #endregion

      #region XmlCommonBase Overridden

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
