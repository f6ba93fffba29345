/*
 * Turns a country-code string taken from XML text into the matching member of the nested
 * Enumerations.CodPaisType enum. The single static method first passes its argument through
 * WhitespaceUtils.Collapse, then compares the result with a fixed set of labels in one switch and
 * returns as soon as a label matches. Most labels are two upper-case letters whose member has the
 * same name. Five of them ("AS", "DO", "IN", "IS", "TO") map to lower-case members ending in an
 * underscore, and the text "99" maps to n99. Any other text ends in an LtInvalidValueException, so
 * a caller gets either a listed member or an exception, never a default enum value.
 */
using System.Xml;
using System.Xml.Schema;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using LiquidTechnologies.Runtime.Net40;


namespace Cylarix.LibUcfe.Xml
{
  public partial class Enumerations
  {
    /// <summary>
    /// Each call either returns one CodPaisType member or throws; no path returns a fallback
    /// member. A caller that must tolerate unknown codes therefore has to catch
    /// LtInvalidValueException itself. The result depends only on what Collapse returns, so two
    /// inputs that collapse to the same string always give the same member. Every case body ends in
    /// a return, so exactly one case runs per call and nothing after the switch is ever reached.
    /// </summary>
    public static Enumerations.CodPaisType CodPaisTypeFromString(string enumValue)
    {
      // The switch matches on the collapsed text, not on enumValue itself, so whatever whitespace
      // Collapse removes or normalises has no effect on the match. enumValue is left unchanged and
      // is reused only in the error message. A failure therefore quotes the text as it arrived,
      // spaces included, rather than the text that was actually compared.
      string trimmedVal = WhitespaceUtils.Collapse(enumValue);
      // A C# switch on a string uses ordinal, case-sensitive equality, and every label here is
      // upper-case letters or the digits "99". So "uy" or "Uy" matches nothing and reaches
      // default, just like an unknown code. If Collapse returns null, no constant label matches
      // either, and the same default path throws. The compiler rejects duplicate labels, so each
      // accepted string selects exactly one case.
      switch (trimmedVal)
      {
        // Labels are listed in alphabetical order of their text. The order is only for
        // readability. Because the labels are distinct constants, the first matching case is also
        // the only matching case. A new code can therefore be inserted anywhere without changing
        // any other result, but keeping the order makes it easy to see whether a code is present.
        case "AD":
          {
            // Each case body is its own braced block that ends in return. C# does not allow one
            // non-empty case to fall into the next, and the return meets that rule without a
            // break. Adding a statement after a return here would be unreachable code.
            return Enumerations.CodPaisType.AD;
          }
        case "AE":
          {
            return Enumerations.CodPaisType.AE;
          }
        case "AF":
          {
            return Enumerations.CodPaisType.AF;
          }
        case "AG":
          {
            return Enumerations.CodPaisType.AG;
          }
        case "AI":
          {
            return Enumerations.CodPaisType.AI;
          }
        case "AL":
          {
            return Enumerations.CodPaisType.AL;
          }
        case "AM":
          {
            return Enumerations.CodPaisType.AM;
          }
        case "AN":
          {
            return Enumerations.CodPaisType.AN;
          }
        case "AO":
          {
            return Enumerations.CodPaisType.AO;
          }
        case "AQ":
          {
            return Enumerations.CodPaisType.AQ;
          }
        case "AR":
          {
            return Enumerations.CodPaisType.AR;
          }
        case "AS":
          {
            // Unlike its neighbours, the text "AS" returns as_ rather than a member spelled like
            // the input. Enum.ToString on this result gives "as_", not "AS". The member name
            // cannot be written back out as the XML text for this value without a separate
            // mapping.
            return Enumerations.CodPaisType.as_;
          }
        case "AT":
          {
            return Enumerations.CodPaisType.AT;
          }
        case "AU":
          {
            return Enumerations.CodPaisType.AU;
          }
        case "AW":
          {
            return Enumerations.CodPaisType.AW;
          }
        case "AX":
          {
            return Enumerations.CodPaisType.AX;
          }
        case "AZ":
          {
            return Enumerations.CodPaisType.AZ;
          }
        case "BA":
          {
            return Enumerations.CodPaisType.BA;
          }
        case "BB":
          {
            return Enumerations.CodPaisType.BB;
          }
        case "BD":
          {
            return Enumerations.CodPaisType.BD;
          }
        case "BE":
          {
            return Enumerations.CodPaisType.BE;
          }
        case "BF":
          {
            return Enumerations.CodPaisType.BF;
          }
        case "BG":
          {
            return Enumerations.CodPaisType.BG;
          }
        case "BH":
          {
            return Enumerations.CodPaisType.BH;
          }
        case "BI":
          {
            return Enumerations.CodPaisType.BI;
          }
        case "BJ":
          {
            return Enumerations.CodPaisType.BJ;
          }
        case "BL":
          {
            return Enumerations.CodPaisType.BL;
          }
        case "BM":
          {
            return Enumerations.CodPaisType.BM;
          }
        case "BN":
          {
            return Enumerations.CodPaisType.BN;
          }
        case "BO":
          {
            return Enumerations.CodPaisType.BO;
          }
        case "BQ":
          {
            return Enumerations.CodPaisType.BQ;
          }
        case "BR":
          {
            return Enumerations.CodPaisType.BR;
          }
        case "BS":
          {
            return Enumerations.CodPaisType.BS;
          }
        case "BT":
          {
            return Enumerations.CodPaisType.BT;
          }
        case "BU":
          {
            return Enumerations.CodPaisType.BU;
          }
        case "BV":
          {
            return Enumerations.CodPaisType.BV;
          }
        case "BW":
          {
            return Enumerations.CodPaisType.BW;
          }
        case "BY":
          {
            return Enumerations.CodPaisType.BY;
          }
        case "BZ":
          {
            return Enumerations.CodPaisType.BZ;
          }
        // Worked example: the input "CA" collapses to "CA", which equals this label, so
        // CodPaisType.CA is returned and none of the later labels are compared.
        case "CA":
          {
            return Enumerations.CodPaisType.CA;
          }
        case "CC":
          {
            return Enumerations.CodPaisType.CC;
          }
        case "CD":
          {
            return Enumerations.CodPaisType.CD;
          }
        case "CF":
          {
            return Enumerations.CodPaisType.CF;
          }
        case "CG":
          {
            return Enumerations.CodPaisType.CG;
          }
        case "CH":
          {
            return Enumerations.CodPaisType.CH;
          }
        case "CI":
          {
            return Enumerations.CodPaisType.CI;
          }
        case "CK":
          {
            return Enumerations.CodPaisType.CK;
          }
        case "CL":
          {
            return Enumerations.CodPaisType.CL;
          }
        case "CM":
          {
            return Enumerations.CodPaisType.CM;
          }
        case "CN":
          {
            return Enumerations.CodPaisType.CN;
          }
        case "CO":
          {
            return Enumerations.CodPaisType.CO;
          }
        case "CR":
          {
            return Enumerations.CodPaisType.CR;
          }
        case "CS":
          {
            return Enumerations.CodPaisType.CS;
          }
        case "CU":
          {
            return Enumerations.CodPaisType.CU;
          }
        case "CV":
          {
            return Enumerations.CodPaisType.CV;
          }
        case "CW":
          {
            return Enumerations.CodPaisType.CW;
          }
        case "CX":
          {
            return Enumerations.CodPaisType.CX;
          }
        case "CY":
          {
            return Enumerations.CodPaisType.CY;
          }
        case "CZ":
          {
            return Enumerations.CodPaisType.CZ;
          }
        case "DE":
          {
            return Enumerations.CodPaisType.DE;
          }
        case "DJ":
          {
            return Enumerations.CodPaisType.DJ;
          }
        case "DK":
          {
            return Enumerations.CodPaisType.DK;
          }
        case "DM":
          {
            return Enumerations.CodPaisType.DM;
          }
        case "DO":
          {
            // "DO" is the second label whose member differs from its text: it returns do_.
            // Enum.ToString on the result gives "do_", not "DO", so name-based round-tripping
            // fails for this value as it does for as_.
            return Enumerations.CodPaisType.do_;
          }
        case "DZ":
          {
            return Enumerations.CodPaisType.DZ;
          }
        case "EA":
          {
            return Enumerations.CodPaisType.EA;
          }
        case "EC":
          {
            return Enumerations.CodPaisType.EC;
          }
        case "EE":
          {
            return Enumerations.CodPaisType.EE;
          }
        case "EG":
          {
            return Enumerations.CodPaisType.EG;
          }
        case "EH":
          {
            return Enumerations.CodPaisType.EH;
          }
        case "ER":
          {
            return Enumerations.CodPaisType.ER;
          }
        case "ES":
          {
            return Enumerations.CodPaisType.ES;
          }
        case "ET":
          {
            return Enumerations.CodPaisType.ET;
          }
        case "FI":
          {
            return Enumerations.CodPaisType.FI;
          }
        case "FJ":
          {
            return Enumerations.CodPaisType.FJ;
          }
        case "FK":
          {
            return Enumerations.CodPaisType.FK;
          }
        case "FM":
          {
            return Enumerations.CodPaisType.FM;
          }
        case "FO":
          {
            return Enumerations.CodPaisType.FO;
          }
        case "FR":
          {
            return Enumerations.CodPaisType.FR;
          }
        case "GA":
          {
            return Enumerations.CodPaisType.GA;
          }
        case "GB":
          {
            return Enumerations.CodPaisType.GB;
          }
        case "GD":
          {
            return Enumerations.CodPaisType.GD;
          }
        case "GE":
          {
            return Enumerations.CodPaisType.GE;
          }
        case "GF":
          {
            return Enumerations.CodPaisType.GF;
          }
        case "GG":
          {
            return Enumerations.CodPaisType.GG;
          }
        case "GH":
          {
            return Enumerations.CodPaisType.GH;
          }
        case "GI":
          {
            return Enumerations.CodPaisType.GI;
          }
        case "GL":
          {
            return Enumerations.CodPaisType.GL;
          }
        case "GM":
          {
            return Enumerations.CodPaisType.GM;
          }
        case "GN":
          {
            return Enumerations.CodPaisType.GN;
          }
        case "GP":
          {
            return Enumerations.CodPaisType.GP;
          }
        case "GQ":
          {
            return Enumerations.CodPaisType.GQ;
          }
        case "GR":
          {
            return Enumerations.CodPaisType.GR;
          }
        case "GS":
          {
            return Enumerations.CodPaisType.GS;
          }
        case "GT":
          {
            return Enumerations.CodPaisType.GT;
          }
        case "GU":
          {
            return Enumerations.CodPaisType.GU;
          }
        case "GW":
          {
            return Enumerations.CodPaisType.GW;
          }
        case "GY":
          {
            return Enumerations.CodPaisType.GY;
          }
        case "HK":
          {
            return Enumerations.CodPaisType.HK;
          }
        case "HM":
          {
            return Enumerations.CodPaisType.HM;
          }
        case "HN":
          {
            return Enumerations.CodPaisType.HN;
          }
        case "HR":
          {
            return Enumerations.CodPaisType.HR;
          }
        case "HT":
          {
            return Enumerations.CodPaisType.HT;
          }
        case "HU":
          {
            return Enumerations.CodPaisType.HU;
          }
        case "ID":
          {
            return Enumerations.CodPaisType.ID;
          }
        case "IE":
          {
            return Enumerations.CodPaisType.IE;
          }
        case "IL":
          {
            return Enumerations.CodPaisType.IL;
          }
        case "IM":
          {
            return Enumerations.CodPaisType.IM;
          }
        case "IN":
          {
            // The text "IN" returns in_, not a member named IN. Code that compares the result
            // against a member must use in_. Code that builds the enum from a name with Enum.Parse
            // would need "in_", not "IN".
            return Enumerations.CodPaisType.in_;
          }
        case "IO":
          {
            return Enumerations.CodPaisType.IO;
          }
        case "IQ":
          {
            return Enumerations.CodPaisType.IQ;
          }
        case "IR":
          {
            return Enumerations.CodPaisType.IR;
          }
        case "IS":
          {
            // The text "IS" returns is_, the fourth of the five underscore members. Its ToString
            // text is "is_", so it differs from the accepted input in both case and length.
            return Enumerations.CodPaisType.is_;
          }
        case "IT":
          {
            return Enumerations.CodPaisType.IT;
          }
        case "JE":
          {
            return Enumerations.CodPaisType.JE;
          }
        case "JM":
          {
            return Enumerations.CodPaisType.JM;
          }
        case "JO":
          {
            return Enumerations.CodPaisType.JO;
          }
        case "JP":
          {
            return Enumerations.CodPaisType.JP;
          }
        case "KA":
          {
            return Enumerations.CodPaisType.KA;
          }
        case "KE":
          {
            return Enumerations.CodPaisType.KE;
          }
        case "KG":
          {
            return Enumerations.CodPaisType.KG;
          }
        case "KH":
          {
            return Enumerations.CodPaisType.KH;
          }
        case "KI":
          {
            return Enumerations.CodPaisType.KI;
          }
        case "KM":
          {
            return Enumerations.CodPaisType.KM;
          }
        case "KN":
          {
            return Enumerations.CodPaisType.KN;
          }
        case "KP":
          {
            return Enumerations.CodPaisType.KP;
          }
        case "KR":
          {
            return Enumerations.CodPaisType.KR;
          }
        case "KW":
          {
            return Enumerations.CodPaisType.KW;
          }
        case "KY":
          {
            return Enumerations.CodPaisType.KY;
          }
        case "KZ":
          {
            return Enumerations.CodPaisType.KZ;
          }
        case "LA":
          {
            return Enumerations.CodPaisType.LA;
          }
        case "LB":
          {
            return Enumerations.CodPaisType.LB;
          }
        case "LC":
          {
            return Enumerations.CodPaisType.LC;
          }
        case "LI":
          {
            return Enumerations.CodPaisType.LI;
          }
        case "LK":
          {
            return Enumerations.CodPaisType.LK;
          }
        case "LR":
          {
            return Enumerations.CodPaisType.LR;
          }
        case "LS":
          {
            return Enumerations.CodPaisType.LS;
          }
        case "LT":
          {
            return Enumerations.CodPaisType.LT;
          }
        case "LU":
          {
            return Enumerations.CodPaisType.LU;
          }
        case "LV":
          {
            return Enumerations.CodPaisType.LV;
          }
        case "LY":
          {
            return Enumerations.CodPaisType.LY;
          }
        // Only the whole string is compared. "MAR" or a lone "M" matches no label, because no
        // label is a prefix match, and ends in the default throw rather than returning MA.
        case "MA":
          {
            return Enumerations.CodPaisType.MA;
          }
        case "MC":
          {
            return Enumerations.CodPaisType.MC;
          }
        case "MD":
          {
            return Enumerations.CodPaisType.MD;
          }
        case "ME":
          {
            return Enumerations.CodPaisType.ME;
          }
        case "MF":
          {
            return Enumerations.CodPaisType.MF;
          }
        case "MG":
          {
            return Enumerations.CodPaisType.MG;
          }
        case "MH":
          {
            return Enumerations.CodPaisType.MH;
          }
        case "MK":
          {
            return Enumerations.CodPaisType.MK;
          }
        case "ML":
          {
            return Enumerations.CodPaisType.ML;
          }
        case "MM":
          {
            return Enumerations.CodPaisType.MM;
          }
        case "MN":
          {
            return Enumerations.CodPaisType.MN;
          }
        case "MO":
          {
            return Enumerations.CodPaisType.MO;
          }
        case "MP":
          {
            return Enumerations.CodPaisType.MP;
          }
        case "MQ":
          {
            return Enumerations.CodPaisType.MQ;
          }
        case "MR":
          {
            return Enumerations.CodPaisType.MR;
          }
        case "MS":
          {
            return Enumerations.CodPaisType.MS;
          }
        case "MT":
          {
            return Enumerations.CodPaisType.MT;
          }
        case "MU":
          {
            return Enumerations.CodPaisType.MU;
          }
        case "MV":
          {
            return Enumerations.CodPaisType.MV;
          }
        case "MW":
          {
            return Enumerations.CodPaisType.MW;
          }
        case "MX":
          {
            return Enumerations.CodPaisType.MX;
          }
        case "MY":
          {
            return Enumerations.CodPaisType.MY;
          }
        case "MZ":
          {
            return Enumerations.CodPaisType.MZ;
          }
        // A label's text is accepted like any other code, whatever a caller might mean by it. An
        // element holding "NA" becomes CodPaisType.NA; it is not treated as missing, and it does
        // not raise an error.
        case "NA":
          {
            return Enumerations.CodPaisType.NA;
          }
        case "NC":
          {
            return Enumerations.CodPaisType.NC;
          }
        case "NE":
          {
            return Enumerations.CodPaisType.NE;
          }
        case "NF":
          {
            return Enumerations.CodPaisType.NF;
          }
        case "NG":
          {
            return Enumerations.CodPaisType.NG;
          }
        case "NI":
          {
            return Enumerations.CodPaisType.NI;
          }
        case "NL":
          {
            return Enumerations.CodPaisType.NL;
          }
        case "NO":
          {
            return Enumerations.CodPaisType.NO;
          }
        case "NP":
          {
            return Enumerations.CodPaisType.NP;
          }
        case "NR":
          {
            return Enumerations.CodPaisType.NR;
          }
        case "NU":
          {
            return Enumerations.CodPaisType.NU;
          }
        case "NZ":
          {
            return Enumerations.CodPaisType.NZ;
          }
        case "OM":
          {
            return Enumerations.CodPaisType.OM;
          }
        case "PA":
          {
            return Enumerations.CodPaisType.PA;
          }
        case "PE":
          {
            return Enumerations.CodPaisType.PE;
          }
        case "PF":
          {
            return Enumerations.CodPaisType.PF;
          }
        case "PG":
          {
            return Enumerations.CodPaisType.PG;
          }
        case "PH":
          {
            return Enumerations.CodPaisType.PH;
          }
        case "PK":
          {
            return Enumerations.CodPaisType.PK;
          }
        case "PL":
          {
            return Enumerations.CodPaisType.PL;
          }
        case "PM":
          {
            return Enumerations.CodPaisType.PM;
          }
        case "PN":
          {
            return Enumerations.CodPaisType.PN;
          }
        case "PR":
          {
            return Enumerations.CodPaisType.PR;
          }
        case "PS":
          {
            return Enumerations.CodPaisType.PS;
          }
        case "PT":
          {
            return Enumerations.CodPaisType.PT;
          }
        case "PW":
          {
            return Enumerations.CodPaisType.PW;
          }
        case "PY":
          {
            return Enumerations.CodPaisType.PY;
          }
        case "QA":
          {
            return Enumerations.CodPaisType.QA;
          }
        case "RE":
          {
            return Enumerations.CodPaisType.RE;
          }
        case "RO":
          {
            return Enumerations.CodPaisType.RO;
          }
        case "RS":
          {
            return Enumerations.CodPaisType.RS;
          }
        case "RU":
          {
            return Enumerations.CodPaisType.RU;
          }
        case "RW":
          {
            return Enumerations.CodPaisType.RW;
          }
        case "SA":
          {
            return Enumerations.CodPaisType.SA;
          }
        case "SB":
          {
            return Enumerations.CodPaisType.SB;
          }
        case "SC":
          {
            return Enumerations.CodPaisType.SC;
          }
        case "SD":
          {
            return Enumerations.CodPaisType.SD;
          }
        case "SE":
          {
            return Enumerations.CodPaisType.SE;
          }
        case "SG":
          {
            return Enumerations.CodPaisType.SG;
          }
        case "SH":
          {
            return Enumerations.CodPaisType.SH;
          }
        case "SI":
          {
            return Enumerations.CodPaisType.SI;
          }
        case "SJ":
          {
            return Enumerations.CodPaisType.SJ;
          }
        case "SK":
          {
            return Enumerations.CodPaisType.SK;
          }
        case "SL":
          {
            return Enumerations.CodPaisType.SL;
          }
        case "SM":
          {
            return Enumerations.CodPaisType.SM;
          }
        case "SN":
          {
            return Enumerations.CodPaisType.SN;
          }
        case "SO":
          {
            return Enumerations.CodPaisType.SO;
          }
        case "SR":
          {
            return Enumerations.CodPaisType.SR;
          }
        case "SS":
          {
            return Enumerations.CodPaisType.SS;
          }
        case "ST":
          {
            return Enumerations.CodPaisType.ST;
          }
        case "SU":
          {
            return Enumerations.CodPaisType.SU;
          }
        case "SV":
          {
            return Enumerations.CodPaisType.SV;
          }
        case "SX":
          {
            return Enumerations.CodPaisType.SX;
          }
        case "SY":
          {
            return Enumerations.CodPaisType.SY;
          }
        case "SZ":
          {
            return Enumerations.CodPaisType.SZ;
          }
        case "TC":
          {
            return Enumerations.CodPaisType.TC;
          }
        case "TD":
          {
            return Enumerations.CodPaisType.TD;
          }
        case "TF":
          {
            return Enumerations.CodPaisType.TF;
          }
        case "TG":
          {
            return Enumerations.CodPaisType.TG;
          }
        case "TH":
          {
            return Enumerations.CodPaisType.TH;
          }
        case "TJ":
          {
            return Enumerations.CodPaisType.TJ;
          }
        case "TK":
          {
            return Enumerations.CodPaisType.TK;
          }
        case "TL":
          {
            return Enumerations.CodPaisType.TL;
          }
        case "TM":
          {
            return Enumerations.CodPaisType.TM;
          }
        case "TN":
          {
            return Enumerations.CodPaisType.TN;
          }
        case "TO":
          {
            // "TO" is the last of the five labels whose member is lower-case with a trailing
            // underscore: it returns to_. Enum.ToString gives "to_", so code that writes the value
            // back must map it to "TO" itself.
            return Enumerations.CodPaisType.to_;
          }
        case "TP":
          {
            return Enumerations.CodPaisType.TP;
          }
        case "TR":
          {
            return Enumerations.CodPaisType.TR;
          }
        case "TT":
          {
            return Enumerations.CodPaisType.TT;
          }
        case "TV":
          {
            return Enumerations.CodPaisType.TV;
          }
        case "TW":
          {
            return Enumerations.CodPaisType.TW;
          }
        case "TZ":
          {
            return Enumerations.CodPaisType.TZ;
          }
        case "UA":
          {
            return Enumerations.CodPaisType.UA;
          }
        case "UE":
          {
            return Enumerations.CodPaisType.UE;
          }
        case "UG":
          {
            return Enumerations.CodPaisType.UG;
          }
        case "UM":
          {
            return Enumerations.CodPaisType.UM;
          }
        // Worked example: the call argument "US" collapses to "US". The switch compares it with
        // the labels, finds this one equal, and returns CodPaisType.US. The call ends there, with
        // no exception and no further comparisons.
        case "US":
          {
            return Enumerations.CodPaisType.US;
          }
        case "UY":
          {
            return Enumerations.CodPaisType.UY;
          }
        case "UZ":
          {
            return Enumerations.CodPaisType.UZ;
          }
        case "VA":
          {
            return Enumerations.CodPaisType.VA;
          }
        case "VC":
          {
            return Enumerations.CodPaisType.VC;
          }
        case "VE":
          {
            return Enumerations.CodPaisType.VE;
          }
        case "VG":
          {
            return Enumerations.CodPaisType.VG;
          }
        case "VI":
          {
            return Enumerations.CodPaisType.VI;
          }
        case "VN":
          {
            return Enumerations.CodPaisType.VN;
          }
        case "VU":
          {
            return Enumerations.CodPaisType.VU;
          }
        case "WF":
          {
            return Enumerations.CodPaisType.WF;
          }
        case "WS":
          {
            return Enumerations.CodPaisType.WS;
          }
        case "YD":
          {
            return Enumerations.CodPaisType.YD;
          }
        case "YE":
          {
            return Enumerations.CodPaisType.YE;
          }
        case "YT":
          {
            return Enumerations.CodPaisType.YT;
          }
        case "YU":
          {
            return Enumerations.CodPaisType.YU;
          }
        case "ZA":
          {
            return Enumerations.CodPaisType.ZA;
          }
        case "ZM":
          {
            return Enumerations.CodPaisType.ZM;
          }
        case "ZR":
          {
            return Enumerations.CodPaisType.ZR;
          }
        // Adding a new code takes both a label here and a member of that name in CodPaisType.
        // Returning a member that the enum does not declare fails to compile, so the two cannot
        // silently drift apart in that direction.
        case "ZW":
          {
            return Enumerations.CodPaisType.ZW;
          }
        // The digit label comes after "ZW" even though digits sort before letters. Position has no
        // effect on matching because the labels are distinct, so this placement changes no result.
        case "99":
          {
            // "99" is matched as text like the letter codes and is the only input that yields
            // n99. A successful parse therefore does not mean the input was two letters.
            return Enumerations.CodPaisType.n99;
          }
        // Reached for any collapsed text that equals none of the labels above. That includes an
        // empty string, lower-case codes, codes of other lengths and a null result from Collapse.
        // The method never maps unmatched text to some member.
        default:
          {
            // The message joins the original enumValue, not trimmedVal, so it shows exactly what
            // the caller passed. A null enumValue joins as empty text, which leaves nothing
            // between the quotes. The exception type comes from the same LiquidTechnologies
            // runtime as WhitespaceUtils, so any code that catches it by type must reference that
            // library too.
            throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException("Unrecognised value '" + enumValue + "' for typeDescansoEnum");
          }
      }
    }
  }
}
