using System;
using System.Xml;
using CaeRanges;

#pragma warning disable 0168

namespace Cylarix.LibUcfe.Xml
{
    #region SubRecargoA Class ...
    /// <summary>
    /// Maps to the "SubRecargo" element; SubRecargoB maps to the same name and differs only in the
    /// enumeration type used for RecargoTipo.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.XmlObjectInfoAttribute((LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementGroupType)(0), (LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType)(0), "SubRecargo", "http://cfe.dgi.gub.uy", true, false, (LiquidTechnologies.Runtime.Net40.Conversions.ConversionType)(0), null, false)]
    public class SubRecargoA : XmlCommonBase
    {
        /// <summary>
        /// Starts as SubRecargoA_RecargoTipo.n1 after Init, not the enum's zero value.
        /// </summary>
        protected Enumerations.SubRecargoA_RecargoTipo m_RecargoTipo;
        protected decimal m_RecargoVal;

        public SubRecargoA() : base()
        {
            _elementName = @"SubRecargo";
            Init();
        }


		/// <summary>
		/// Lets a parent place this type under an element name other than "SubRecargo".
		/// </summary>
		public SubRecargoA(string elementName) : base()
        {
            _elementName = elementName;
            Init();
        }


        /// <summary>
        /// Sets ParseState.ElementCounter back to zero and restores RecargoTipo to n1 and
        /// RecargoVal to 0.
        /// </summary>
        protected override void Init()
        {
            ParseState.ElementCounter = 0;
            m_RecargoTipo = (Enumerations.SubRecargoA_RecargoTipo)Enumerations.SubRecargoA_RecargoTipo.n1;
            m_RecargoVal = (decimal)0;
        }

        /// <summary>
        /// Passes _elementName so the copy keeps the same element name; both fields are value
        /// types, so the copy does not share state with the original.
        /// </summary>
        public override Object Clone()
        {
            SubRecargoA newObject = new SubRecargoA(_elementName);
            newObject.m_RecargoTipo = m_RecargoTipo;
            newObject.m_RecargoVal = m_RecargoVal;

            return newObject;
        }


        protected override string TargetNamespace { get { return "http://cfe.dgi.gub.uy"; } }
        /// <summary>
        /// Text is converted through SubRecargoA_RecargoTipoFromString and
        /// SubRecargoA_RecargoTipoToString in Enumerations; unlike RecargoVal, the setter runs no
        /// check.
        /// </summary>
        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqEnumMndAttribute("RecargoTipo", "http://cfe.dgi.gub.uy", null, typeof(Cylarix.LibUcfe.Xml.Enumerations), "SubRecargoA_RecargoTipoFromString", "SubRecargoA_RecargoTipoToString")]
        public Enumerations.SubRecargoA_RecargoTipo RecargoTipo
        {
            get { return m_RecargoTipo; }
            set { m_RecargoTipo = value; }
            }

        /// <summary>
        /// The attribute carries the bounds -999999999999999.99 and 999999999999999.99; the setter
        /// calls CheckElementRestriction with index 1 before assigning, so the field is written
        /// only after that call returns.
        /// </summary>
        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("RecargoVal", "http://cfe.dgi.gub.uy", null, (LiquidTechnologies.Runtime.Net40.Conversions.ConversionType)(25), null, (LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule)(3), "", "-1", "-1", "-999999999999999.99", "999999999999999.99", "", "", "-1")]
        public decimal RecargoVal
        {
            get { return m_RecargoVal; }
            set { this.CheckElementRestriction(1, value); m_RecargoVal = value; }
        }

        #region Override Methods

        public override string Namespace { get { return "http://cfe.dgi.gub.uy"; } }
        public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase() { return this; }

        #endregion

    }
    #endregion

    #region SubRecargoB Class ...
    /// <summary>
    /// Same layout as SubRecargoA but typed with SubRecargoB_RecargoTipo.
    /// </summary>
    [LiquidTechnologies.Runtime.Net40.XmlObjectInfoAttribute((LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementGroupType)(0), (LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType)(0), "SubRecargo", "http://cfe.dgi.gub.uy", true, false, (LiquidTechnologies.Runtime.Net40.Conversions.ConversionType)(0), null, false)]
    public class SubRecargoB : XmlCommonBase
    {
        protected Enumerations.SubRecargoB_RecargoTipo m_RecargoTipo;
        protected decimal m_RecargoVal;

        public SubRecargoB() : base()
        {
            _elementName = @"SubRecargo";
            Init();
        }


		public SubRecargoB(string elementName) : base()
        {
            _elementName = elementName;
            Init();
        }


        /// <summary>
        /// Same reset as SubRecargoA.Init: counter to zero, RecargoTipo to n1, RecargoVal to 0.
        /// </summary>
        protected override void Init()
        {
            ParseState.ElementCounter = 0;
            m_RecargoTipo = (Enumerations.SubRecargoB_RecargoTipo)Enumerations.SubRecargoB_RecargoTipo.n1;
            m_RecargoVal = (decimal)0;
        }

        /// <summary>
        /// Copies both value-type fields into a new instance with the same element name.
        /// </summary>
        public override Object Clone()
        {
            SubRecargoB newObject = new SubRecargoB(_elementName);
            newObject.m_RecargoTipo = m_RecargoTipo;
            newObject.m_RecargoVal = m_RecargoVal;

            return newObject;
        }


        protected override string TargetNamespace { get { return "http://cfe.dgi.gub.uy"; } }
        /// <summary>
        /// Uses the SubRecargoB_ conversion methods in Enumerations, so the two classes can accept
        /// different RecargoTipo text.
        /// </summary>
        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqEnumMndAttribute("RecargoTipo", "http://cfe.dgi.gub.uy", null, typeof(Cylarix.LibUcfe.Xml.Enumerations), "SubRecargoB_RecargoTipoFromString", "SubRecargoB_RecargoTipoToString")]
        public Enumerations.SubRecargoB_RecargoTipo RecargoTipo
        {
            get { return m_RecargoTipo; }
            set { m_RecargoTipo = value; }
            }

        /// <summary>
        /// CheckElementRestriction(1, value) runs before the store, as in SubRecargoA.
        /// </summary>
        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("RecargoVal", "http://cfe.dgi.gub.uy", null, (LiquidTechnologies.Runtime.Net40.Conversions.ConversionType)(25), null, (LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule)(3), "", "-1", "-1", "-999999999999999.99", "999999999999999.99", "", "", "-1")]
        public decimal RecargoVal
        {
            get { return m_RecargoVal; }
            set { this.CheckElementRestriction(1, value); m_RecargoVal = value; }
        }

        #region Override Methods

        public override string Namespace { get { return "http://cfe.dgi.gub.uy"; } }
        public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase() { return this; }

        #endregion

    }
    #endregion

    #region SubTotInfo Class ...
    [LiquidTechnologies.Runtime.Net40.XmlObjectInfoAttribute((LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementGroupType)(0), (LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType)(0), "SubTotInfo", "http://cfe.dgi.gub.uy", true, false, (LiquidTechnologies.Runtime.Net40.Conversions.ConversionType)(0), null, false)]
    public class SubTotInfo : XmlCommonBase
    {
        /// <summary>
        /// Created by Init and exposed only through a getter, so callers add and remove items
        /// rather than replace the collection.
        /// </summary>
        protected XmlObjectCollection<STI_Item> m_STI_Item;

        public SubTotInfo() : base()
        {
            _elementName = @"SubTotInfo";
            Init();
        }


		public SubTotInfo(string elementName) : base()
        {
            _elementName = elementName;
            Init();
        }


        protected override void Init()
        {
            ParseState.ElementCounter = 0;
            // Each Init call replaces any existing items with a new empty collection bound to the
            // "STI_Item" element in the same namespace.
            m_STI_Item = new XmlObjectCollection<STI_Item>(@"STI_Item", @"http://cfe.dgi.gub.uy", 0, 20, false);
        }

        /// <summary>
        /// Deep copy: each item is cloned through XmlObjectBase.Clone and cast back, so edits to
        /// the copy's items leave the original's items unchanged.
        /// </summary>
        public override Object Clone()
        {
            SubTotInfo newObject = new SubTotInfo(_elementName);
            foreach (STI_Item curObject in m_STI_Item) newObject.m_STI_Item.Add((STI_Item)((LiquidTechnologies.Runtime.Net40.XmlObjectBase)curObject).Clone());

            return newObject;
        }


        protected override string TargetNamespace { get { return "http://cfe.dgi.gub.uy"; } }
        /// <summary>
        /// The attribute marks this as a repeated STI_Item child element read and written through
        /// the collection.
        /// </summary>
        [LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsColAttribute("STI_Item", "http://cfe.dgi.gub.uy", (LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType)(0))]
        public XmlObjectCollection<STI_Item> STI_Item { get { return m_STI_Item; } }

        #region Override Methods

        public override string Namespace { get { return "http://cfe.dgi.gub.uy"; } }
        public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase() { return this; }

        #endregion

    }
    #endregion




}
