/*
 * Converts a CodPaisType value into text: each value has one case that returns the string
 * StringTable holds under a fixed integer id. Nothing is computed or stored, so the result depends
 * only on the value passed in and on what StringTable.GetString returns for that id. Most ids rise
 * by 5 from one case to the next, but several cases use ids outside that run, so an id cannot be
 * worked out from its neighbours. A value with no case, such as an integer cast to the enum that
 * matches no member, goes to the default branch. That branch builds a message from two table
 * strings around the value's own text and throws instead of returning.
 */
using CaeRanges;

namespace Cylarix.LibUcfe.Xml
{
	public partial class Enumerations
	{  
#region CodPaisList
		/// <summary>
		/// Takes the value by copy and keeps no state between calls, so repeated calls with the
		/// same value make the same lookup. A matched value makes exactly one GetString call. Every
		/// path either returns that string or throws, so callers never receive a fallback string
		/// for an unmatched value; they must be ready for the exception.
		/// </summary>
		public static string CodPaisTypeToString(CodPaisType enumValue)
		{
			// C# rejects two case labels with the same constant value, so each member listed here
			// leads to exactly one id. Two enum members that shared an underlying number could not
			// both appear, and the order of the cases has no effect on which one matches.
			switch(enumValue)
			{
				// The run starts here at 178541. AE follows with 178546 and AF with 178551, each 5
				// above the case before it, and it continues that way through most of the switch.
				case CodPaisType.AD:
					// Every case ends in return, so no break is needed and control never falls
					// through into the next label.
					return StringTable.GetString(178541);

				case CodPaisType.AE:
					return StringTable.GetString(178546);

				case CodPaisType.AF:
					return StringTable.GetString(178551);

				case CodPaisType.AG:
					return StringTable.GetString(178556);

				case CodPaisType.AI:
					return StringTable.GetString(178561);

				case CodPaisType.AL:
					return StringTable.GetString(178566);

				case CodPaisType.AM:
					return StringTable.GetString(178571);

				case CodPaisType.AN:
					return StringTable.GetString(178576);

				case CodPaisType.AO:
					return StringTable.GetString(178581);

				case CodPaisType.AQ:
					return StringTable.GetString(178586);

				case CodPaisType.AR:
					return StringTable.GetString(178591);

				case CodPaisType.as_:
					return StringTable.GetString(178596);

				case CodPaisType.AT:
					return StringTable.GetString(178601);

				case CodPaisType.AU:
					return StringTable.GetString(178606);

				case CodPaisType.AW:
					return StringTable.GetString(178611);

				case CodPaisType.AX:
					return StringTable.GetString(178616);

				case CodPaisType.AZ:
					return StringTable.GetString(178621);

				case CodPaisType.BA:
					return StringTable.GetString(178626);

				case CodPaisType.BB:
					return StringTable.GetString(178631);

				case CodPaisType.BD:
					return StringTable.GetString(178636);

				case CodPaisType.BE:
					return StringTable.GetString(178641);

				case CodPaisType.BF:
					return StringTable.GetString(178646);

				case CodPaisType.BG:
					return StringTable.GetString(178651);

				case CodPaisType.BH:
					return StringTable.GetString(178656);

				case CodPaisType.BI:
					return StringTable.GetString(178661);

				case CodPaisType.BJ:
					return StringTable.GetString(178666);

				case CodPaisType.BL:
					return StringTable.GetString(178671);

				case CodPaisType.BM:
					return StringTable.GetString(178676);

				case CodPaisType.BN:
					return StringTable.GetString(178681);

				case CodPaisType.BO:
					return StringTable.GetString(178686);

				case CodPaisType.BQ:
					return StringTable.GetString(178691);

				case CodPaisType.BR:
					return StringTable.GetString(178696);

				case CodPaisType.BS:
					return StringTable.GetString(178701);

				case CodPaisType.BT:
					return StringTable.GetString(178706);

				case CodPaisType.BU:
					return StringTable.GetString(178711);

				case CodPaisType.BV:
					return StringTable.GetString(178716);

				case CodPaisType.BW:
					return StringTable.GetString(178721);

				case CodPaisType.BY:
					return StringTable.GetString(178726);

				case CodPaisType.BZ:
					return StringTable.GetString(178731);

				case CodPaisType.CA:
					return StringTable.GetString(178736);

				case CodPaisType.CC:
					return StringTable.GetString(178741);

				case CodPaisType.CD:
					return StringTable.GetString(178746);

				case CodPaisType.CF:
					return StringTable.GetString(178751);

				case CodPaisType.CG:
					return StringTable.GetString(178756);

				case CodPaisType.CH:
					return StringTable.GetString(178761);

				case CodPaisType.CI:
					return StringTable.GetString(178766);

				case CodPaisType.CK:
					return StringTable.GetString(178771);

				case CodPaisType.CL:
					return StringTable.GetString(178776);

				case CodPaisType.CM:
					return StringTable.GetString(178781);

				case CodPaisType.CN:
					return StringTable.GetString(178786);

				case CodPaisType.CO:
					return StringTable.GetString(178791);

				case CodPaisType.CR:
					return StringTable.GetString(178796);

				case CodPaisType.CS:
					return StringTable.GetString(178801);

				case CodPaisType.CU:
					return StringTable.GetString(178806);

				case CodPaisType.CV:
					return StringTable.GetString(178811);

				case CodPaisType.CW:
					return StringTable.GetString(178816);

				case CodPaisType.CX:
					return StringTable.GetString(178821);

				case CodPaisType.CY:
					return StringTable.GetString(178826);

				case CodPaisType.CZ:
					return StringTable.GetString(178831);

				case CodPaisType.DE:
					return StringTable.GetString(178836);

				case CodPaisType.DJ:
					return StringTable.GetString(178841);

				case CodPaisType.DK:
					return StringTable.GetString(178846);

				case CodPaisType.DM:
					return StringTable.GetString(178851);

				case CodPaisType.do_:
					return StringTable.GetString(178856);

				case CodPaisType.DZ:
					return StringTable.GetString(178861);

				case CodPaisType.EA:
					return StringTable.GetString(178866);

				// EC and EE leave the run with 129312 and 129364, so an id here must be read from
				// the code rather than inferred from its place in the list.
				case CodPaisType.EC:
					return StringTable.GetString(129312);

				case CodPaisType.EE:
					return StringTable.GetString(129364);

				// EG resumes the run at 178871, exactly 5 above EA's 178866. In-run ids therefore
				// count only the in-run cases and skip EC and EE. A case inserted in the middle
				// cannot just take the next step, because that id already belongs to the following
				// case.
				case CodPaisType.EG:
					return StringTable.GetString(178871);

				case CodPaisType.EH:
					return StringTable.GetString(178876);

				// ER takes 129546, outside the run. ES then continues at 178881, 5 above EH's
				// 178876, following the same skipping as before.
				case CodPaisType.ER:
					return StringTable.GetString(129546);

				case CodPaisType.ES:
					return StringTable.GetString(178881);

				case CodPaisType.ET:
					return StringTable.GetString(178886);

				case CodPaisType.FI:
					return StringTable.GetString(178891);

				case CodPaisType.FJ:
					return StringTable.GetString(178896);

				case CodPaisType.FK:
					return StringTable.GetString(178901);

				case CodPaisType.FM:
					return StringTable.GetString(178906);

				case CodPaisType.FO:
					return StringTable.GetString(178911);

				case CodPaisType.FR:
					return StringTable.GetString(178916);

				case CodPaisType.GA:
					return StringTable.GetString(178921);

				case CodPaisType.GB:
					return StringTable.GetString(178926);

				case CodPaisType.GD:
					return StringTable.GetString(178931);

				case CodPaisType.GE:
					return StringTable.GetString(178936);

				case CodPaisType.GF:
					return StringTable.GetString(178941);

				case CodPaisType.GG:
					return StringTable.GetString(178946);

				case CodPaisType.GH:
					return StringTable.GetString(178951);

				case CodPaisType.GI:
					return StringTable.GetString(178956);

				case CodPaisType.GL:
					return StringTable.GetString(178961);

				case CodPaisType.GM:
					return StringTable.GetString(178966);

				case CodPaisType.GN:
					return StringTable.GetString(178971);

				case CodPaisType.GP:
					return StringTable.GetString(178976);

				case CodPaisType.GQ:
					return StringTable.GetString(178981);

				// The step of 5 carries on past a change in the leading digits. GR is 178986, GS
				// 178991, GT 178996 and GU 179001, with no gap at the crossing.
				case CodPaisType.GR:
					return StringTable.GetString(178986);

				case CodPaisType.GS:
					return StringTable.GetString(178991);

				case CodPaisType.GT:
					return StringTable.GetString(178996);

				case CodPaisType.GU:
					return StringTable.GetString(179001);

				case CodPaisType.GW:
					return StringTable.GetString(179006);

				case CodPaisType.GY:
					return StringTable.GetString(179011);

				case CodPaisType.HK:
					return StringTable.GetString(179016);

				case CodPaisType.HM:
					return StringTable.GetString(179021);

				case CodPaisType.HN:
					return StringTable.GetString(179026);

				case CodPaisType.HR:
					return StringTable.GetString(179031);

				case CodPaisType.HT:
					return StringTable.GetString(179036);

				case CodPaisType.HU:
					return StringTable.GetString(179041);

				case CodPaisType.ID:
					return StringTable.GetString(179046);

				case CodPaisType.IE:
					return StringTable.GetString(179051);

				case CodPaisType.IL:
					return StringTable.GetString(179056);

				case CodPaisType.IM:
					return StringTable.GetString(179061);

				case CodPaisType.in_:
					return StringTable.GetString(179066);

				case CodPaisType.IO:
					return StringTable.GetString(179071);

				case CodPaisType.IQ:
					return StringTable.GetString(179076);

				case CodPaisType.IR:
					return StringTable.GetString(179081);

				case CodPaisType.is_:
					return StringTable.GetString(179086);

				case CodPaisType.IT:
					return StringTable.GetString(179091);

				case CodPaisType.JE:
					return StringTable.GetString(179096);

				case CodPaisType.JM:
					return StringTable.GetString(179101);

				case CodPaisType.JO:
					return StringTable.GetString(179106);

				case CodPaisType.JP:
					return StringTable.GetString(179111);

				case CodPaisType.KA:
					return StringTable.GetString(179116);

				case CodPaisType.KE:
					return StringTable.GetString(179121);

				case CodPaisType.KG:
					return StringTable.GetString(179126);

				case CodPaisType.KH:
					return StringTable.GetString(179131);

				case CodPaisType.KI:
					return StringTable.GetString(179136);

				case CodPaisType.KM:
					return StringTable.GetString(179141);

				case CodPaisType.KN:
					return StringTable.GetString(179146);

				case CodPaisType.KP:
					return StringTable.GetString(179151);

				case CodPaisType.KR:
					return StringTable.GetString(179156);

				case CodPaisType.KW:
					return StringTable.GetString(179161);

				case CodPaisType.KY:
					return StringTable.GetString(179166);

				case CodPaisType.KZ:
					return StringTable.GetString(179171);

				case CodPaisType.LA:
					return StringTable.GetString(179176);

				case CodPaisType.LB:
					return StringTable.GetString(179181);

				case CodPaisType.LC:
					return StringTable.GetString(179186);

				case CodPaisType.LI:
					return StringTable.GetString(179191);

				case CodPaisType.LK:
					return StringTable.GetString(179196);

				case CodPaisType.LR:
					return StringTable.GetString(179201);

				case CodPaisType.LS:
					return StringTable.GetString(179206);

				case CodPaisType.LT:
					return StringTable.GetString(179211);

				case CodPaisType.LU:
					return StringTable.GetString(179216);

				case CodPaisType.LV:
					// LV uses 129286 instead of the run's next value. LY takes 179221, which is 5
					// above LU's 179216.
					return StringTable.GetString(129286);

				case CodPaisType.LY:
					return StringTable.GetString(179221);

				case CodPaisType.MA:
					return StringTable.GetString(179226);

				case CodPaisType.MC:
					return StringTable.GetString(179231);

				case CodPaisType.MD:
					return StringTable.GetString(179236);

				case CodPaisType.ME:
					return StringTable.GetString(179241);

				case CodPaisType.MF:
					return StringTable.GetString(179246);

				case CodPaisType.MG:
					return StringTable.GetString(179251);

				case CodPaisType.MH:
					return StringTable.GetString(179256);

				case CodPaisType.MK:
					// MK is another out-of-run id at 129404. ML continues at 179261, 5 above MG...
					// MH's 179256.
					return StringTable.GetString(129404);

				case CodPaisType.ML:
					return StringTable.GetString(179261);

				case CodPaisType.MM:
					return StringTable.GetString(179266);

				case CodPaisType.MN:
					return StringTable.GetString(179271);

				case CodPaisType.MO:
					return StringTable.GetString(179276);

				case CodPaisType.MP:
					return StringTable.GetString(179281);

				case CodPaisType.MQ:
					return StringTable.GetString(179286);

				case CodPaisType.MR:
					return StringTable.GetString(179291);

				case CodPaisType.MS:
					return StringTable.GetString(179296);

				case CodPaisType.MT:
					return StringTable.GetString(179301);

				case CodPaisType.MU:
					return StringTable.GetString(179306);

				case CodPaisType.MV:
					return StringTable.GetString(179311);

				case CodPaisType.MW:
					return StringTable.GetString(179316);

				case CodPaisType.MX:
					return StringTable.GetString(179321);

				case CodPaisType.MY:
					return StringTable.GetString(179326);

				case CodPaisType.MZ:
					return StringTable.GetString(179331);

				case CodPaisType.NA:
					return StringTable.GetString(179336);

				case CodPaisType.NC:
					return StringTable.GetString(179341);

				case CodPaisType.NE:
					return StringTable.GetString(179346);

				case CodPaisType.NF:
					return StringTable.GetString(179351);

				case CodPaisType.NG:
					return StringTable.GetString(179356);

				case CodPaisType.NI:
					return StringTable.GetString(179361);

				case CodPaisType.NL:
					return StringTable.GetString(179366);

				case CodPaisType.NO:
					return StringTable.GetString(179371);

				case CodPaisType.NP:
					// NP and NR both use ids outside the run, 129496 and 129444, and the second is
					// lower than the first. NU continues at 179376, 5 above NO's 179371.
					return StringTable.GetString(129496);

				case CodPaisType.NR:
					return StringTable.GetString(129444);

				case CodPaisType.NU:
					return StringTable.GetString(179376);

				case CodPaisType.NZ:
					return StringTable.GetString(179381);

				case CodPaisType.OM:
					return StringTable.GetString(179386);

				case CodPaisType.PA:
					return StringTable.GetString(179391);

				case CodPaisType.PE:
					return StringTable.GetString(179396);

				case CodPaisType.PF:
					return StringTable.GetString(179401);

				case CodPaisType.PG:
					return StringTable.GetString(179406);

				case CodPaisType.PH:
					return StringTable.GetString(179411);

				case CodPaisType.PK:
					return StringTable.GetString(179416);

				case CodPaisType.PL:
					return StringTable.GetString(179421);

				case CodPaisType.PM:
					return StringTable.GetString(179426);

				case CodPaisType.PN:
					return StringTable.GetString(179431);

				case CodPaisType.PR:
					return StringTable.GetString(179436);

				case CodPaisType.PS:
					return StringTable.GetString(179441);

				case CodPaisType.PT:
					return StringTable.GetString(179446);

				case CodPaisType.PW:
					return StringTable.GetString(179451);

				case CodPaisType.PY:
					return StringTable.GetString(179456);

				case CodPaisType.QA:
					return StringTable.GetString(179461);

				case CodPaisType.RE:
					return StringTable.GetString(179466);

				case CodPaisType.RO:
					return StringTable.GetString(179471);

				case CodPaisType.RS:
					return StringTable.GetString(179476);

				case CodPaisType.RU:
					return StringTable.GetString(179481);

				case CodPaisType.RW:
					return StringTable.GetString(179486);

				case CodPaisType.SA:
					return StringTable.GetString(179491);

				case CodPaisType.SB:
					return StringTable.GetString(179496);

				case CodPaisType.SC:
					return StringTable.GetString(179501);

				case CodPaisType.SD:
					return StringTable.GetString(179506);

				case CodPaisType.SE:
					return StringTable.GetString(179511);

				case CodPaisType.SG:
					return StringTable.GetString(179516);

				case CodPaisType.SH:
					return StringTable.GetString(179521);

				case CodPaisType.SI:
					return StringTable.GetString(179526);

				case CodPaisType.SJ:
					return StringTable.GetString(179531);

				case CodPaisType.SK:
					return StringTable.GetString(179536);

				case CodPaisType.SL:
					return StringTable.GetString(179541);

				case CodPaisType.SM:
					return StringTable.GetString(179546);

				case CodPaisType.SN:
					return StringTable.GetString(179551);

				case CodPaisType.SO:
					return StringTable.GetString(179556);

				case CodPaisType.SR:
					return StringTable.GetString(179561);

				case CodPaisType.SS:
					return StringTable.GetString(179566);

				case CodPaisType.ST:
					return StringTable.GetString(179571);

				case CodPaisType.SU:
					return StringTable.GetString(179576);

				case CodPaisType.SV:
					return StringTable.GetString(179581);

				case CodPaisType.SX:
					return StringTable.GetString(179586);

				case CodPaisType.SY:
					return StringTable.GetString(179591);

				case CodPaisType.SZ:
					return StringTable.GetString(179596);

				case CodPaisType.TC:
					return StringTable.GetString(179601);

				case CodPaisType.TD:
					return StringTable.GetString(179606);

				case CodPaisType.TF:
					return StringTable.GetString(179611);

				case CodPaisType.TG:
					return StringTable.GetString(179616);

				case CodPaisType.TH:
					return StringTable.GetString(179621);

				case CodPaisType.TJ:
					return StringTable.GetString(179626);

				case CodPaisType.TK:
					return StringTable.GetString(179631);

				case CodPaisType.TL:
					return StringTable.GetString(179636);

				case CodPaisType.TM:
					return StringTable.GetString(179641);

				case CodPaisType.TN:
					// TN and to_ use 129156 and 128974, outside the run. TP continues at 179646, 5
					// above TM's 179641.
					return StringTable.GetString(129156);

				case CodPaisType.to_:
					return StringTable.GetString(128974);

				case CodPaisType.TP:
					return StringTable.GetString(179646);

				case CodPaisType.TR:
					return StringTable.GetString(179651);

				case CodPaisType.TT:
					return StringTable.GetString(179656);

				case CodPaisType.TV:
					return StringTable.GetString(179661);

				case CodPaisType.TW:
					return StringTable.GetString(179666);

				case CodPaisType.TZ:
					return StringTable.GetString(179671);

				case CodPaisType.UA:
					return StringTable.GetString(179676);

				case CodPaisType.UE:
					return StringTable.GetString(179681);

				case CodPaisType.UG:
					return StringTable.GetString(179686);

				case CodPaisType.UM:
					return StringTable.GetString(179691);

				case CodPaisType.US:
					return StringTable.GetString(179696);

				case CodPaisType.UY:
					return StringTable.GetString(179701);

				case CodPaisType.UZ:
					return StringTable.GetString(179706);

				case CodPaisType.VA:
					return StringTable.GetString(179711);

				case CodPaisType.VC:
					return StringTable.GetString(179716);

				case CodPaisType.VE:
					return StringTable.GetString(179721);

				case CodPaisType.VG:
					return StringTable.GetString(179726);

				case CodPaisType.VI:
					return StringTable.GetString(179731);

				case CodPaisType.VN:
					return StringTable.GetString(179736);

				case CodPaisType.VU:
					return StringTable.GetString(179741);

				case CodPaisType.WF:
					return StringTable.GetString(179746);

				case CodPaisType.WS:
					return StringTable.GetString(179751);

				case CodPaisType.YD:
					return StringTable.GetString(179756);

				case CodPaisType.YE:
					return StringTable.GetString(179761);

				case CodPaisType.YT:
					return StringTable.GetString(179766);

				case CodPaisType.YU:
					return StringTable.GetString(179771);

				case CodPaisType.ZA:
					return StringTable.GetString(179776);

				case CodPaisType.ZM:
					return StringTable.GetString(179781);

				case CodPaisType.ZR:
					return StringTable.GetString(179786);

				case CodPaisType.ZW:
					return StringTable.GetString(179791);

				// n99 is the only member here whose name starts with a lowercase letter followed
				// by digits, and its id 25621 sits far below every other id in the switch. The
				// last in-run case, ZW, ends the run at 179791.
				case CodPaisType.n99:
					return StringTable.GetString(25621);

				// Reached for any value without a case above. This includes a number cast to
				// CodPaisType that names no member, and any enum member left out of the list.
				default:
					// The message is the string at 179796 (5 above ZW's 179791), then
					// enumValue.ToString(), then the string at 176258. Enum.ToString returns the
					// member name for a defined member and the digits for an undefined value. For
					// example, (CodPaisType)500 matching no member yields the first string, then
					// "500", then the second. Both table strings are fetched before the throw, so
					// the exception carries whatever text the table holds for those ids.
					throw new LiquidTechnologies.Runtime.Net40.LtInvalidValueException(StringTable.GetString(179796) + enumValue.ToString() + StringTable.GetString(176258));
			} 
		} 
#endregion
	}
}
