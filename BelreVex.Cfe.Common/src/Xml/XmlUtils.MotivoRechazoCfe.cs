/*
 * Turns a text motivo code such as "E02" into the RechazoCFE_PartesTypeMotivo member of the same
 * name, through one static switch on the partial XmlUtils class. Any code without a case makes the
 * method throw instead of returning a default, so the caller learns at once that the text cannot
 * be mapped.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using BelreVex.Cfe.Common.Xml.Types;

namespace BelreVex.Cfe.Common.Xml
{
    public static partial class XmlUtils
    {
        /// <summary>
        /// Gets its result by exact string comparison only: there is no trimming, parsing or case
        /// folding. So "e02" or " E02" throws just as an unknown code does. A null motivo matches
        /// no case and also reaches the throw.
        /// </summary>
        public static RechazoCFE_PartesTypeMotivo GetRechazoCfePartesTypeMotivo(string motivo)
        {
            // The switch compares strings by ordinal equality. The input must therefore match the
            // listed codes character for character, with an uppercase E and two digits.
            switch (motivo)
            {
                //rechazo xml
                case "E02":
                    // Each case returns the enum member named like its label. For example, "E02"
                    // yields RechazoCFE_PartesTypeMotivo.E02.
                    return RechazoCFE_PartesTypeMotivo.E02;
                case "E03":
                    return RechazoCFE_PartesTypeMotivo.E03;
                case "E04":
                    return RechazoCFE_PartesTypeMotivo.E04;
                case "E05":
                    return RechazoCFE_PartesTypeMotivo.E05;
                // "E06" has no case, and neither has "E01". Both skip the switch and raise the
                // exception below.
                case "E07":
                    return RechazoCFE_PartesTypeMotivo.E07;
                case "E08":
                    return RechazoCFE_PartesTypeMotivo.E08;
                case "E09":
                    return RechazoCFE_PartesTypeMotivo.E09;
                case "E10":
                    return RechazoCFE_PartesTypeMotivo.E10;
                case "E11":
                    return RechazoCFE_PartesTypeMotivo.E11;
                case "E12":
                    return RechazoCFE_PartesTypeMotivo.E12;
                case "E13":
                    return RechazoCFE_PartesTypeMotivo.E13;
                case "E14":
                    return RechazoCFE_PartesTypeMotivo.E14;
                case "E15":
                    return RechazoCFE_PartesTypeMotivo.E15;
                // Codes "E16" through "E19" have no case, so they also end in the exception.
                // Adding one means adding a case label here, plus a matching enum member for it to
                // return.
                case "E20":
                    return RechazoCFE_PartesTypeMotivo.E20;
                case "E21":
                    return RechazoCFE_PartesTypeMotivo.E21;
                case "E22":
                    return RechazoCFE_PartesTypeMotivo.E22;
                case "E23":
                    return RechazoCFE_PartesTypeMotivo.E23;
                case "E24":
                    return RechazoCFE_PartesTypeMotivo.E24;
                case "E25":
                    return RechazoCFE_PartesTypeMotivo.E25;
                case "E26":
                    return RechazoCFE_PartesTypeMotivo.E26;
                case "E27":
                    return RechazoCFE_PartesTypeMotivo.E27;
                case "E28":
                    return RechazoCFE_PartesTypeMotivo.E28;
                case "E29":
                    return RechazoCFE_PartesTypeMotivo.E29;
                case "E30":
                    return RechazoCFE_PartesTypeMotivo.E30;
                case "E31":
                    return RechazoCFE_PartesTypeMotivo.E31;
                case "E32":
                    return RechazoCFE_PartesTypeMotivo.E32;
                case "E33":
                    return RechazoCFE_PartesTypeMotivo.E33;
                case "E34":
                    return RechazoCFE_PartesTypeMotivo.E34;
                case "E35":
                    return RechazoCFE_PartesTypeMotivo.E35;
                case "E36":
                    return RechazoCFE_PartesTypeMotivo.E36;
                case "E37":
                    return RechazoCFE_PartesTypeMotivo.E37;
                case "E38":
                    return RechazoCFE_PartesTypeMotivo.E38;
                case "E39":
                    return RechazoCFE_PartesTypeMotivo.E39;
                case "E40":
                    return RechazoCFE_PartesTypeMotivo.E40;
                case "E41":
                    return RechazoCFE_PartesTypeMotivo.E41;
                case "E42":
                    return RechazoCFE_PartesTypeMotivo.E42;
                case "E43":
                    return RechazoCFE_PartesTypeMotivo.E43;
                case "E44":
                    return RechazoCFE_PartesTypeMotivo.E44;
                case "E45":
                    return RechazoCFE_PartesTypeMotivo.E45;
                case "E46":
                    return RechazoCFE_PartesTypeMotivo.E46;
                case "E47":
                    return RechazoCFE_PartesTypeMotivo.E47;
                case "E48":
                    return RechazoCFE_PartesTypeMotivo.E48;
                case "E49":
                    return RechazoCFE_PartesTypeMotivo.E49;
                case "E50":
                    return RechazoCFE_PartesTypeMotivo.E50;
                case "E51":
                    return RechazoCFE_PartesTypeMotivo.E51;
                case "E52":
                    return RechazoCFE_PartesTypeMotivo.E52;
                case "E53":
                    return RechazoCFE_PartesTypeMotivo.E53;
                case "E54":
                    return RechazoCFE_PartesTypeMotivo.E54;
                case "E55":
                    return RechazoCFE_PartesTypeMotivo.E55;
                case "E56":
                    return RechazoCFE_PartesTypeMotivo.E56;
                case "E57":
                    return RechazoCFE_PartesTypeMotivo.E57;
                case "E58":
                    return RechazoCFE_PartesTypeMotivo.E58;
                case "E59":
                    return RechazoCFE_PartesTypeMotivo.E59;
                case "E60":
                    return RechazoCFE_PartesTypeMotivo.E60;
            }
            // This is reached for every input that no case returns, including null, empty strings
            // and unlisted codes. The offending value is placed after the comma in the message
            // text; a null motivo shows as nothing there. ApplicationException is not caught here,
            // so callers that want a fallback value must catch it themselves.
            throw new ApplicationException(string.Format("Valor invalido en placeParesListRechazoCFEPartesTypeMotivo,{0}",motivo));
        }
    }
}
