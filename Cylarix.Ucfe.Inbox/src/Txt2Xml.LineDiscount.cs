/*
 * Appends one discount entry, read from a split text line, to the last detail item of a CFE
 * document under construction. The detail collection is chosen from the runtime type of
 * document.Cfe.Item: ticket and invoice share Det_Fact, export invoice uses Det_Fact_Exp, and the
 * boleta type uses Det_Boleta. Field 1 picks the discount kind by matching one of two table
 * strings, and field 2 holds the amount. The matching detail list must already hold at least one
 * item, because the entry is attached to its last element.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using CfeModel;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Xml;
using BelreVex.Cfe.Common.Xml.Types;

namespace Cylarix.Ucfe.Inbox
{
    public partial class Txt2Xml : IPreprocesadorRequerimiento
    {
    private void AddLineDiscount(CfeDocument document, string[] fields, int lineNumber, string line)
    {
    CFEDefTypeETck etck = document.Cfe.Item as CFEDefTypeETck;
    CFEDefTypeEFact efact = document.Cfe.Item as CFEDefTypeEFact;
    CFEDefTypeERem erem = document.Cfe.Item as CFEDefTypeERem;
    CFEDefTypeEResg eresg = document.Cfe.Item as CFEDefTypeEResg;
    CFEDefTypeEFact_Exp efactExp = document.Cfe.Item as CFEDefTypeEFact_Exp;
    CFEDefTypeERem_Exp eremExp = document.Cfe.Item as CFEDefTypeERem_Exp;
    CFEDefTypeEBoleta eboleta = document.Cfe.Item as CFEDefTypeEBoleta;
    // These three document types take no line discounts here, so reaching this line with one of
    // them throws.
    if(eresg != null || erem != null || eremExp != null )
    {
    throw new Trx.Exceptions.BugException();}
    // Any type outside the four accepted ones also throws, so exactly one branch below always
    // matches.
    if(etck == null && efact == null && efactExp == null && eboleta == null)
    {
    throw new Trx.Exceptions.BugException();}
    // All three entry objects are created, but only the one matching the document type is filled
    // and stored.
    var sd = new Item_Det_FactSubDescuento();
    var sf = new Item_Det_Fact_ExpSubDescuento();
    var sh = new Item_Det_BoletaSubDescuento();
    if(etck != null || efact != null)
    {
    if(fields.Length > 1 && !string.IsNullOrEmpty(fields[1]))
    {
    // The match is exact and case-sensitive; any other non-empty value throws, while a missing or
    // empty field leaves DescTipo at its default.
    if(StringTable.ReadString(1448).Equals(fields[1]))
    {
    sd.DescTipo = Item_Det_FactSubDescuentoDescTipo.S;}
    else if(StringTable.ReadString(1451).Equals(fields[1]))
    {
    sd.DescTipo = Item_Det_FactSubDescuentoDescTipo.N;}
    else
    {
       throw new Trx.Exceptions.BugException();}
}
}
    else if(efactExp != null)
    {
    if(fields.Length > 1 && !string.IsNullOrEmpty(fields[1]))
    {
    if(StringTable.ReadString(1448).Equals(fields[1]))
    {
    sf.DescTipo = Item_Det_Fact_ExpSubDescuentoDescTipo.S;}
    else if(StringTable.ReadString(1451).Equals(fields[1]))
    {
    sf.DescTipo = Item_Det_Fact_ExpSubDescuentoDescTipo.N;}
    else
    {
       throw new Trx.Exceptions.BugException();}
}
}
    else if(eboleta != null)
    {
    if(fields.Length > 1 && !string.IsNullOrEmpty(fields[1]))
    {
    if(StringTable.ReadString(1448).Equals(fields[1]))
    {
    sh.DescTipo = Item_Det_BoletaSubDescuentoDescTipo.S;}
    else if(StringTable.ReadString(1451).Equals(fields[1]))
    {
    sh.DescTipo = Item_Det_BoletaSubDescuentoDescTipo.N;}
    else
    {
       throw new Trx.Exceptions.BugException();}
}
}
    if(etck != null || efact != null)
    {
    // A missing or empty amount field leaves DescVal unset rather than failing; ParseDecimal also
    // receives lineNumber.
    if(fields.Length > 2 && !string.IsNullOrEmpty(fields[2]))
    sd.DescVal = ParseDecimal(fields[2], lineNumber);
}
    else if(efactExp != null)
    {
    if(fields.Length > 2 && !string.IsNullOrEmpty(fields[2]))
    sf.DescVal = ParseDecimal(fields[2], lineNumber);
}
    else if(eboleta != null)
    {
    if(fields.Length > 2 && !string.IsNullOrEmpty(fields[2]))
    sh.DescVal = ParseDecimal(fields[2], lineNumber);
}
    if(etck != null || efact != null)
    {
    // Existing entries are kept and the new one goes last, so an item holding two discounts ends
    // up with three.
    if(document.Det_Fact.Last().SubDescuento != null)
    {
    var temp = document.Det_Fact.Last();
    var orig = document.Det_Fact.Last().SubDescuento;
    var add = new BindingList<Item_Det_FactSubDescuento>();
    add.Add(sd);
    // Concat followed by ToArray builds a new array and assigns it back, keeping the order of the
    // earlier entries.
    temp.SubDescuento = orig.Concat(add).ToArray();
}
    else
    {
    var temp = document.Det_Fact.Last();
    // A null array means this is the first discount for the item, so a one-element array is
    // created.
    temp.SubDescuento = new Item_Det_FactSubDescuento[1] {sd};}
}
    else if(efactExp != null)
    {
    if(document.Det_Fact_Exp.Last().SubDescuento != null)
    {
    var temp = document.Det_Fact_Exp.Last();
    var orig = document.Det_Fact_Exp.Last().SubDescuento;
    var add = new BindingList<Item_Det_Fact_ExpSubDescuento>();
    add.Add(sf);
    temp.SubDescuento = orig.Concat(add).ToArray();
}
    else
    {
    var temp = document.Det_Fact_Exp.Last();
    temp.SubDescuento = new Item_Det_Fact_ExpSubDescuento[1] {sf};}
}
    else if(eboleta != null)
    {
    if(document.Det_Boleta.Last().SubDescuento != null)
    {
    var temp = document.Det_Boleta.Last();
    var orig = document.Det_Boleta.Last().SubDescuento;
    var add = new BindingList<Item_Det_BoletaSubDescuento>();
    add.Add(sh);
    temp.SubDescuento = orig.Concat(add).ToArray();
}
    else
    {
    var temp = document.Det_Boleta.Last();
    temp.SubDescuento = new Item_Det_BoletaSubDescuento[1] {sh};}
}
}

    }

}
