/*
 * Models the Totales element of an XML schema as an object for the Liquid Technologies runtime.
 * Each child element is a field, read and written through a property whose attribute gives the
 * runtime its name, namespace, sequence position, conversion and allowed range. Optional elements
 * pair a value field with a validity flag: the getter throws until the flag is set, the setter
 * range-checks and then sets the flag, and the IsValid property enables or clears the element.
 * Mandatory elements have no flag and read their default until set. Init, run by both
 * constructors, returns every field to its default; Clone builds a fresh instance, copies the
 * fields and deep-clones the RetencPercep list.
 */
using LiquidTechnologies.Runtime.Net40;
namespace Cylarix.LibUcfe.Xml
{
/// <summary>
/// Inherits _elementName, CheckElementRestriction and the virtual Init and Clone overridden here
/// from XmlCommonBase.
/// </summary>
public class Totales : XmlCommonBase {
protected Enumerations.TipMonType m_TpoMoneda;
/// <summary>
/// Each m_IsValidX flag pairs with the m_X beside it. When the flag is false, the getter for X
/// throws and the stored value is only a placeholder.
/// </summary>
protected bool m_IsValidTpoCambio;
protected decimal m_TpoCambio;
protected bool m_IsValidMntNoGrv;
protected decimal m_MntNoGrv;
protected bool m_IsValidMntExpoyAsim;
protected decimal m_MntExpoyAsim;
protected bool m_IsValidMntImpuestoPerc;
protected decimal m_MntImpuestoPerc;
protected bool m_IsValidMntIVaenSusp;
protected decimal m_MntIVaenSusp;
protected bool m_IsValidMntNetoIvaTasaMin;
protected decimal m_MntNetoIvaTasaMin;
protected bool m_IsValidMntNetoIVATasaBasica;
protected decimal m_MntNetoIVATasaBasica;
protected bool m_IsValidMntNetoIVAOtra;
protected decimal m_MntNetoIVAOtra;
protected Enumerations.TasaIVAType m_IVATasaMin;
protected bool m_IsValidIVATasaMin;
protected Enumerations.TasaIVAType m_IVATasaBasica;
protected bool m_IsValidIVATasaBasica;
protected bool m_IsValidMntIVATasaMin;
protected decimal m_MntIVATasaMin;
protected bool m_IsValidMntIVATasaBasica;
protected decimal m_MntIVATasaBasica;
protected bool m_IsValidMntIVAOtra;
protected decimal m_MntIVAOtra;
/// <summary>
/// MntTotal, CantLinDet and MntPagar are mandatory, like TpoMoneda, so they keep no flag.
/// </summary>
protected decimal m_MntTotal;
protected bool m_IsValidMntTotRetenido;
protected decimal m_MntTotRetenido;
protected bool m_IsValidMntTotCredFisc;
protected decimal m_MntTotCredFisc;
/// <summary>
/// This is the runtime library's BigInteger, not System.Numerics.BigInteger.
/// </summary>
protected LiquidTechnologies.Runtime.Net40.BigInteger m_CantLinDet;
protected XmlObjectCollection<RetencPercep> m_RetencPercep;
protected bool m_IsValidMontoNF;
protected decimal m_MontoNF;
protected decimal m_MntPagar;
/// <summary>
/// Names the element Totales. The second constructor binds the same content under another element
/// name.
/// </summary>
public Totales() { _elementName = "Totales"; Init(); }
public Totales(string elementName){_elementName = elementName; Init();}
/// <summary>
/// Writes fields directly rather than through the properties, so no range check runs on these
/// defaults, and every optional element starts absent.
/// </summary>
protected override void Init() {
// Runs on every construction, including the one inside Clone, so creating or cloning a Totales
// sets CaeRanges.ParseState.ElementCounter back to zero.
CaeRanges.ParseState.ElementCounter = 0;
// TpoMoneda is mandatory, so it gets a concrete enum default instead of a flag.
m_TpoMoneda = Enumerations.TipMonType.AED;
m_TpoCambio = default(decimal);
m_IsValidTpoCambio = false;
m_MntNoGrv = default(decimal);
m_IsValidMntNoGrv = false;
m_MntExpoyAsim = default(decimal);
m_IsValidMntExpoyAsim = false;
m_MntImpuestoPerc = default(decimal);
m_IsValidMntImpuestoPerc = false;
m_MntIVaenSusp = default(decimal);
m_IsValidMntIVaenSusp = false;
m_MntNetoIvaTasaMin = default(decimal);
m_IsValidMntNetoIvaTasaMin = false;
m_MntNetoIVATasaBasica = default(decimal);
m_IsValidMntNetoIVATasaBasica = false;
m_MntNetoIVAOtra = default(decimal);
m_IsValidMntNetoIVAOtra = false;
// Both rate enums start at n10FullStop000, which is also what their IsValid setters store when
// toggled.
m_IVATasaMin = Enumerations.TasaIVAType.n10FullStop000;
m_IsValidIVATasaMin = false;
m_IVATasaBasica = Enumerations.TasaIVAType.n10FullStop000;
m_IsValidIVATasaBasica = false;
m_MntIVATasaMin = default(decimal);
m_IsValidMntIVATasaMin = false;
m_MntIVATasaBasica = default(decimal);
m_IsValidMntIVATasaBasica = false;
m_MntIVAOtra = default(decimal);
m_IsValidMntIVAOtra = false;
m_MntTotal = default(decimal);
m_MntTotRetenido = default(decimal);
m_IsValidMntTotRetenido = false;
m_MntTotCredFisc = default(decimal);
m_IsValidMntTotCredFisc = false;
// Starts at 0 because the field is written directly. The 1 to 700 range applies only when the
// value is set through CantLinDet.
m_CantLinDet = (LiquidTechnologies.Runtime.Net40.BigInteger)0;
// Created empty, with the same element name and namespace as the RetencPercep attribute.
m_RetencPercep = new XmlObjectCollection<RetencPercep>("RetencPercep", "http://cfe.dgi.gub.uy", 0, 20, false);
m_MontoNF = default(decimal);
m_IsValidMontoNF = false;
m_MntPagar = default(decimal);
}

/// <summary>
/// new Totales(_elementName) runs Init, so the copy starts with defaults and an empty collection.
/// Fields are then assigned directly, so values and flags carry over exactly as they are and no
/// range check runs.
/// </summary>
public override object Clone() {
Totales o = new Totales(_elementName);
o.m_TpoMoneda = m_TpoMoneda;
o.m_TpoCambio = m_TpoCambio;
o.m_IsValidTpoCambio = m_IsValidTpoCambio;
o.m_MntNoGrv = m_MntNoGrv;
o.m_IsValidMntNoGrv = m_IsValidMntNoGrv;
o.m_MntExpoyAsim = m_MntExpoyAsim;
o.m_IsValidMntExpoyAsim = m_IsValidMntExpoyAsim;
o.m_MntImpuestoPerc = m_MntImpuestoPerc;
o.m_IsValidMntImpuestoPerc = m_IsValidMntImpuestoPerc;
o.m_MntIVaenSusp = m_MntIVaenSusp;
o.m_IsValidMntIVaenSusp = m_IsValidMntIVaenSusp;
o.m_MntNetoIvaTasaMin = m_MntNetoIvaTasaMin;
o.m_IsValidMntNetoIvaTasaMin = m_IsValidMntNetoIvaTasaMin;
o.m_MntNetoIVATasaBasica = m_MntNetoIVATasaBasica;
o.m_IsValidMntNetoIVATasaBasica = m_IsValidMntNetoIVATasaBasica;
o.m_MntNetoIVAOtra = m_MntNetoIVAOtra;
o.m_IsValidMntNetoIVAOtra = m_IsValidMntNetoIVAOtra;
o.m_IVATasaMin = m_IVATasaMin;
o.m_IsValidIVATasaMin = m_IsValidIVATasaMin;
o.m_IVATasaBasica = m_IVATasaBasica;
o.m_IsValidIVATasaBasica = m_IsValidIVATasaBasica;
o.m_MntIVATasaMin = m_MntIVATasaMin;
o.m_IsValidMntIVATasaMin = m_IsValidMntIVATasaMin;
o.m_MntIVATasaBasica = m_MntIVATasaBasica;
o.m_IsValidMntIVATasaBasica = m_IsValidMntIVATasaBasica;
o.m_MntIVAOtra = m_MntIVAOtra;
o.m_IsValidMntIVAOtra = m_IsValidMntIVAOtra;
o.m_MntTotal = m_MntTotal;
o.m_MntTotRetenido = m_MntTotRetenido;
o.m_IsValidMntTotRetenido = m_IsValidMntTotRetenido;
o.m_MntTotCredFisc = m_MntTotCredFisc;
o.m_IsValidMntTotCredFisc = m_IsValidMntTotCredFisc;
o.m_CantLinDet = m_CantLinDet;
// Each item is cloned and cast, so the two Totales never share list items. The cast needs each
// item's Clone to return a RetencPercep.
foreach(var ic in m_RetencPercep) o.m_RetencPercep.Add((RetencPercep)ic.Clone());
o.m_MontoNF = m_MontoNF;
o.m_IsValidMontoNF = m_IsValidMontoNF;
o.m_MntPagar = m_MntPagar;
return o;
}

/// <summary>
/// Returns the same namespace string that every element attribute and the RetencPercep collection
/// use.
/// </summary>
protected override string TargetNamespace { get { return "http://cfe.dgi.gub.uy"; } }

/// <summary>
/// The attribute names the Enumerations methods that convert this enum to and from text. Because
/// they are named by string, renaming those methods is not caught at compile time.
/// </summary>
[LiquidTechnologies.Runtime.Net40.ElementInfoSeqEnumMndAttribute("TpoMoneda", "http://cfe.dgi.gub.uy", null, typeof(Enumerations), "TipMonTypeFromString", "TipMonTypeToString")]
public Enumerations.TipMonType TpoMoneda { get { return m_TpoMoneda; } set { m_TpoMoneda = value; }  }

/// <summary>
/// The third argument names IsValidTpoCambio as this element's flag, and the range strings allow
/// 0.001 to 9999.999. The setter calls CheckElementRestriction with 1 before touching flag or
/// field, so if that check throws, the old state stays.
/// </summary>
[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("TpoCambio", "http://cfe.dgi.gub.uy", "IsValidTpoCambio", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "0.001", "9999.999", "", "", "-1")]
public decimal TpoCambio { get { if (!m_IsValidTpoCambio) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("An element TpoCambio has been accessed but has not been initialized"); return m_TpoCambio; } set { CheckElementRestriction(1, value); m_IsValidTpoCambio = true; m_TpoCambio = value; } }
/// <summary>
/// Trace: from absent, setting true stores 0 and sets the flag, so TpoCambio then reads 0 until a
/// real rate is set. From present, setting false zeroes the field and clears the flag.
/// </summary>
public bool IsValidTpoCambio { get { return m_IsValidTpoCambio; } set { if (value != m_IsValidTpoCambio) { m_TpoCambio = decimal.Zero; m_IsValidTpoCambio = value; } } }

/// <summary>
/// Non-negative amount, 0.00 up to 999999999999999.99 per the attribute. Any accepted set marks the
/// element present.
/// </summary>
[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("MntNoGrv", "http://cfe.dgi.gub.uy", "IsValidMntNoGrv", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "0.00", "999999999999999.99", "", "", "-1")]
public decimal MntNoGrv { get { if (!m_IsValidMntNoGrv) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("An element MntNoGrv has been accessed but has not been initialized"); return m_MntNoGrv; } set { CheckElementRestriction(2, value); m_IsValidMntNoGrv = true; m_MntNoGrv = value; } }
/// <summary>
/// Changing the flag first stores zero through the public MntNoGrv setter, which runs the range
/// check and forces the flag true; the flag is assigned only afterwards so that a false request
/// ends as false. Setting it to its current value does nothing, so the stored amount is kept. The
/// other IsValid setters in this class follow the same order; IsValidTpoCambio stores its zero in
/// the field, as zero is below the TpoCambio minimum.
/// </summary>
public bool IsValidMntNoGrv { get { return m_IsValidMntNoGrv; } set { if (value != m_IsValidMntNoGrv) { this.MntNoGrv = decimal.Zero; m_IsValidMntNoGrv = value; } } }

/// <summary>
/// Unlike most amounts here, MntExpoyAsim accepts negatives down to -999999999999999.99. The same
/// signed range appears on MntTotRetenido, MntTotCredFisc, MontoNF and MntPagar.
/// </summary>
[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("MntExpoyAsim", "http://cfe.dgi.gub.uy", "IsValidMntExpoyAsim", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "-999999999999999.99", "999999999999999.99", "", "", "-1")]
public decimal MntExpoyAsim { get { if (!m_IsValidMntExpoyAsim) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("An element MntExpoyAsim has been accessed but has not been initialized"); return m_MntExpoyAsim; } set { CheckElementRestriction(3, value); m_IsValidMntExpoyAsim = true; m_MntExpoyAsim = value; } }
public bool IsValidMntExpoyAsim { get { return m_IsValidMntExpoyAsim; } set { if (value != m_IsValidMntExpoyAsim) { this.MntExpoyAsim = decimal.Zero; m_IsValidMntExpoyAsim = value; } } }

/// <summary>
/// Index 4, non-negative range. The getter throws LtInvalidStateException until a value is set or
/// the flag is turned on.
/// </summary>
[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("MntImpuestoPerc", "http://cfe.dgi.gub.uy", "IsValidMntImpuestoPerc", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "0.00", "999999999999999.99", "", "", "-1")]
public decimal MntImpuestoPerc { get { if (!m_IsValidMntImpuestoPerc) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("An element MntImpuestoPerc has been accessed but has not been initialized"); return m_MntImpuestoPerc; } set { CheckElementRestriction(4, value); m_IsValidMntImpuestoPerc = true; m_MntImpuestoPerc = value; } }
public bool IsValidMntImpuestoPerc { get { return m_IsValidMntImpuestoPerc; } set { if (value != m_IsValidMntImpuestoPerc) { this.MntImpuestoPerc = decimal.Zero; m_IsValidMntImpuestoPerc = value; } } }

[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("MntIVaenSusp", "http://cfe.dgi.gub.uy", "IsValidMntIVaenSusp", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "0.00", "999999999999999.99", "", "", "-1")]
public decimal MntIVaenSusp { get { if (!m_IsValidMntIVaenSusp) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("An element MntIVaenSusp has been accessed but has not been initialized"); return m_MntIVaenSusp; } set { CheckElementRestriction(5, value); m_IsValidMntIVaenSusp = true; m_MntIVaenSusp = value; } }
public bool IsValidMntIVaenSusp { get { return m_IsValidMntIVaenSusp; } set { if (value != m_IsValidMntIVaenSusp) { this.MntIVaenSusp = decimal.Zero; m_IsValidMntIVaenSusp = value; } } }

/// <summary>
/// The index passed to CheckElementRestriction rises by one per element in declaration order: 6
/// here and 8 for MntNetoIVAOtra. It then jumps to 11, because the two rate enums fall on 9 and 10
/// but call no check. Inserting an element would leave these numbers out of step with positions.
/// </summary>
[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("MntNetoIvaTasaMin", "http://cfe.dgi.gub.uy", "IsValidMntNetoIvaTasaMin", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "0.00", "999999999999999.99", "", "", "-1")]
public decimal MntNetoIvaTasaMin { get { if (!m_IsValidMntNetoIvaTasaMin) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("An element MntNetoIvaTasaMin has been accessed but has not been initialized"); return m_MntNetoIvaTasaMin; } set { CheckElementRestriction(6, value); m_IsValidMntNetoIvaTasaMin = true; m_MntNetoIvaTasaMin = value; } }
public bool IsValidMntNetoIvaTasaMin { get { return m_IsValidMntNetoIvaTasaMin; } set { if (value != m_IsValidMntNetoIvaTasaMin) { this.MntNetoIvaTasaMin = decimal.Zero; m_IsValidMntNetoIvaTasaMin = value; } } }

[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("MntNetoIVATasaBasica", "http://cfe.dgi.gub.uy", "IsValidMntNetoIVATasaBasica", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "0.00", "999999999999999.99", "", "", "-1")]
public decimal MntNetoIVATasaBasica { get { if (!m_IsValidMntNetoIVATasaBasica) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("An element MntNetoIVATasaBasica has been accessed but has not been initialized"); return m_MntNetoIVATasaBasica; } set { CheckElementRestriction(7, value); m_IsValidMntNetoIVATasaBasica = true; m_MntNetoIVATasaBasica = value; } }
public bool IsValidMntNetoIVATasaBasica { get { return m_IsValidMntNetoIVATasaBasica; } set { if (value != m_IsValidMntNetoIVATasaBasica) { this.MntNetoIVATasaBasica = decimal.Zero; m_IsValidMntNetoIVATasaBasica = value; } } }

[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("MntNetoIVAOtra", "http://cfe.dgi.gub.uy", "IsValidMntNetoIVAOtra", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "0.00", "999999999999999.99", "", "", "-1")]
public decimal MntNetoIVAOtra { get { if (!m_IsValidMntNetoIVAOtra) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("An element MntNetoIVAOtra has been accessed but has not been initialized"); return m_MntNetoIVAOtra; } set { CheckElementRestriction(8, value); m_IsValidMntNetoIVAOtra = true; m_MntNetoIVAOtra = value; } }
public bool IsValidMntNetoIVAOtra { get { return m_IsValidMntNetoIVAOtra; } set { if (value != m_IsValidMntNetoIVAOtra) { this.MntNetoIVAOtra = decimal.Zero; m_IsValidMntNetoIVAOtra = value; } } }

/// <summary>
/// Optional enum with no range check: the setter stores the value and then sets the flag, so any
/// TasaIVAType member is accepted.
/// </summary>
[LiquidTechnologies.Runtime.Net40.ElementInfoSeqEnumOptAttribute("IVATasaMin", "http://cfe.dgi.gub.uy", "IsValidIVATasaMin", null, typeof(Enumerations), "TasaIVATypeFromString", "TasaIVATypeToString")]
public Enumerations.TasaIVAType IVATasaMin { get { if (!m_IsValidIVATasaMin) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("An element IVATasaMin has been accessed but has not been initialized"); return m_IVATasaMin; } set {  m_IVATasaMin = value; m_IsValidIVATasaMin = true; } }
/// <summary>
/// Re-enabling after a clear yields n10FullStop000 as the rate, not the value held before the
/// clear.
/// </summary>
public bool IsValidIVATasaMin { get { return m_IsValidIVATasaMin; } set { if (value != m_IsValidIVATasaMin) { this.IVATasaMin = Enumerations.TasaIVAType.n10FullStop000; m_IsValidIVATasaMin = value; } } }

/// <summary>
/// Same pattern as IVATasaMin, with its own flag. The two rates are independent, and nothing here
/// compares them.
/// </summary>
[LiquidTechnologies.Runtime.Net40.ElementInfoSeqEnumOptAttribute("IVATasaBasica", "http://cfe.dgi.gub.uy", "IsValidIVATasaBasica", null, typeof(Enumerations), "TasaIVATypeFromString", "TasaIVATypeToString")]
public Enumerations.TasaIVAType IVATasaBasica { get { if (!m_IsValidIVATasaBasica) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("An element IVATasaBasica has been accessed but has not been initialized"); return m_IVATasaBasica; } set {  m_IVATasaBasica = value; m_IsValidIVATasaBasica = true; } }
public bool IsValidIVATasaBasica { get { return m_IsValidIVATasaBasica; } set { if (value != m_IsValidIVATasaBasica) { this.IVATasaBasica = Enumerations.TasaIVAType.n10FullStop000; m_IsValidIVATasaBasica = value; } } }

/// <summary>
/// Stored apart from IVATasaMin and MntNetoIvaTasaMin. Nothing in this class derives one from the
/// others or checks that they agree, so callers keep them consistent.
/// </summary>
[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("MntIVATasaMin", "http://cfe.dgi.gub.uy", "IsValidMntIVATasaMin", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "0.00", "999999999999999.99", "", "", "-1")]
public decimal MntIVATasaMin { get { if (!m_IsValidMntIVATasaMin) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("An element MntIVATasaMin has been accessed but has not been initialized"); return m_MntIVATasaMin; } set { CheckElementRestriction(11, value); m_IsValidMntIVATasaMin = true; m_MntIVATasaMin = value; } }
public bool IsValidMntIVATasaMin { get { return m_IsValidMntIVATasaMin; } set { if (value != m_IsValidMntIVATasaMin) { this.MntIVATasaMin = decimal.Zero; m_IsValidMntIVATasaMin = value; } } }

/// <summary>
/// Index 12, non-negative range. Like MntIVATasaMin, it is not derived from or checked against
/// MntNetoIVATasaBasica or IVATasaBasica.
/// </summary>
[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("MntIVATasaBasica", "http://cfe.dgi.gub.uy", "IsValidMntIVATasaBasica", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "0.00", "999999999999999.99", "", "", "-1")]
public decimal MntIVATasaBasica { get { if (!m_IsValidMntIVATasaBasica) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("An element MntIVATasaBasica has been accessed but has not been initialized"); return m_MntIVATasaBasica; } set { CheckElementRestriction(12, value); m_IsValidMntIVATasaBasica = true; m_MntIVATasaBasica = value; } }
public bool IsValidMntIVATasaBasica { get { return m_IsValidMntIVATasaBasica; } set { if (value != m_IsValidMntIVATasaBasica) { this.MntIVATasaBasica = decimal.Zero; m_IsValidMntIVATasaBasica = value; } } }

[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("MntIVAOtra", "http://cfe.dgi.gub.uy", "IsValidMntIVAOtra", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "0.00", "999999999999999.99", "", "", "-1")]
public decimal MntIVAOtra { get { if (!m_IsValidMntIVAOtra) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("An element MntIVAOtra has been accessed but has not been initialized"); return m_MntIVAOtra; } set { CheckElementRestriction(13, value); m_IsValidMntIVAOtra = true; m_MntIVAOtra = value; } }
public bool IsValidMntIVAOtra { get { return m_IsValidMntIVAOtra; } set { if (value != m_IsValidMntIVAOtra) { this.MntIVAOtra = decimal.Zero; m_IsValidMntIVAOtra = value; } } }

/// <summary>
/// Mandatory, so the getter never throws: before any set it returns the 0 from Init. Writes are
/// checked as index 14 against 0.00 to 999999999999999.99.
/// </summary>
[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("MntTotal", "http://cfe.dgi.gub.uy", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "0.00", "999999999999999.99", "", "", "-1")]
public decimal MntTotal { get { return m_MntTotal; } set { CheckElementRestriction(14, value); m_MntTotal = value; }  }

/// <summary>
/// Index 15, signed range. Nothing here checks it against the RetencPercep items.
/// </summary>
[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("MntTotRetenido", "http://cfe.dgi.gub.uy", "IsValidMntTotRetenido", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "-999999999999999.99", "999999999999999.99", "", "", "-1")]
public decimal MntTotRetenido { get { if (!m_IsValidMntTotRetenido) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("An element MntTotRetenido has been accessed but has not been initialized"); return m_MntTotRetenido; } set { CheckElementRestriction(15, value); m_IsValidMntTotRetenido = true; m_MntTotRetenido = value; } }
public bool IsValidMntTotRetenido { get { return m_IsValidMntTotRetenido; } set { if (value != m_IsValidMntTotRetenido) { this.MntTotRetenido = decimal.Zero; m_IsValidMntTotRetenido = value; } } }

/// <summary>
/// Index 16, signed range. Like the other optional amounts, it can be turned off through
/// IsValidMntTotCredFisc, which leaves 0 in the field.
/// </summary>
[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("MntTotCredFisc", "http://cfe.dgi.gub.uy", "IsValidMntTotCredFisc", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "-999999999999999.99", "999999999999999.99", "", "", "-1")]
public decimal MntTotCredFisc { get { if (!m_IsValidMntTotCredFisc) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("An element MntTotCredFisc has been accessed but has not been initialized"); return m_MntTotCredFisc; } set { CheckElementRestriction(16, value); m_IsValidMntTotCredFisc = true; m_MntTotCredFisc = value; } }
public bool IsValidMntTotCredFisc { get { return m_IsValidMntTotCredFisc; } set { if (value != m_IsValidMntTotCredFisc) { this.MntTotCredFisc = decimal.Zero; m_IsValidMntTotCredFisc = value; } } }

/// <summary>
/// Mandatory integer element, range 1 to 700, checked on set as index 17. Reading it before any set
/// returns the 0 from Init.
/// </summary>
[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("CantLinDet", "http://cfe.dgi.gub.uy", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_integer, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "1", "700", "", "", "-1")]
public LiquidTechnologies.Runtime.Net40.BigInteger CantLinDet { get { return m_CantLinDet; } set { CheckElementRestriction(17, value); m_CantLinDet = value; }  }

/// <summary>
/// Read-only property with no flag: callers change the list through the returned collection rather
/// than replacing it.
/// </summary>
[LiquidTechnologies.Runtime.Net40.ElementInfoSeqClsColAttribute("RetencPercep", "http://cfe.dgi.gub.uy", LiquidTechnologies.Runtime.Net40.XmlObjectBase.XmlElementType.Element)]
public XmlObjectCollection<RetencPercep> RetencPercep { get { return m_RetencPercep; } }

/// <summary>
/// Index 19, skipping 18, which falls on the RetencPercep collection.
/// </summary>
[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimOptAttribute("MontoNF", "http://cfe.dgi.gub.uy", "IsValidMontoNF", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "-999999999999999.99", "999999999999999.99", "", "", "-1")]
public decimal MontoNF { get { if (!m_IsValidMontoNF) throw new LiquidTechnologies.Runtime.Net40.LtInvalidStateException("An element MontoNF has been accessed but has not been initialized"); return m_MontoNF; } set { CheckElementRestriction(19, value); m_IsValidMontoNF = true; m_MontoNF = value; } }
public bool IsValidMontoNF { get { return m_IsValidMontoNF; } set { if (value != m_IsValidMontoNF) { this.MontoNF = decimal.Zero; m_IsValidMontoNF = value; } } }

/// <summary>
/// Last element, index 20. It is mandatory and signed, so a negative MntPagar passes the check
/// while a negative MntTotal does not.
/// </summary>
[LiquidTechnologies.Runtime.Net40.ElementInfoSeqPrimMndAttribute("MntPagar", "http://cfe.dgi.gub.uy", null, LiquidTechnologies.Runtime.Net40.Conversions.ConversionType.type_decimal, null, LiquidTechnologies.Runtime.Net40.WhitespaceUtils.WhitespaceRule.Collapse, "", "-1", "-1", "-999999999999999.99", "999999999999999.99", "", "", "-1")]
public decimal MntPagar { get { return m_MntPagar; } set { CheckElementRestriction(20, value); m_MntPagar = value; }  }

/// <summary>
/// Must match TargetNamespace and the attribute strings above, which all carry the same value.
/// </summary>
public override string Namespace { get { return "http://cfe.dgi.gub.uy"; } }
/// <summary>
/// Returns this instance, so the base object the runtime works with is this object itself.
/// </summary>
public override LiquidTechnologies.Runtime.Net40.XmlObjectBase GetBase() { return this; }
}}
