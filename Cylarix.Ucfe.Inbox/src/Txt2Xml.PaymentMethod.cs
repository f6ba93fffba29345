/*
 * Turns one payment-method text line into a MediosPagoMedioPago and appends it to the MediosPago
 * array of the document's CFE item, found by trying a cast to each supported item type. Fields
 * come from token positions 1 to 5 of the split line.
 */
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using BelreVex.Cfe.Common;
using BelreVex.Cfe.Common.Xml.Types;
using CfeErrores=BelreVex.Cfe.Common.Xml;

namespace Cylarix.Ucfe.Inbox
{
	public partial class Txt2Xml:IPreprocesadorRequerimiento
	{
		void AddPaymentMethod(CfeModel.CfeDocument cfe, string[] tkn, int linea, string texto)
		{
			CFEDefTypeETck e = cfe.Cfe.Item as CFEDefTypeETck;
			CFEDefTypeEFact f = cfe.Cfe.Item as CFEDefTypeEFact;
			CFEDefTypeERem r = cfe.Cfe.Item as CFEDefTypeERem;
			CFEDefTypeEResg s = cfe.Cfe.Item as CFEDefTypeEResg;
			CFEDefTypeEFact_Exp fx = cfe.Cfe.Item as CFEDefTypeEFact_Exp;
			CFEDefTypeERem_Exp rx = cfe.Cfe.Item as CFEDefTypeERem_Exp;
			CFEDefTypeEBoleta eb = cfe.Cfe.Item as CFEDefTypeEBoleta;
			// Throws BugException when the item matches none of the seven cast types.
			if(e == null && f == null && r == null && s == null && fx==null && rx==null && eb==null) throw new Trx.Exceptions.BugException();

			MediosPagoMedioPago mp = new MediosPagoMedioPago();
			// Token 0 is not read here; a missing or empty token leaves its field unset. For
			// example, a three-token array sets only NroLinMP and CodMP.
			if(tkn.Length > 1 && !string.IsNullOrEmpty(tkn[1]))
				mp.NroLinMP = tkn[1];
			if(tkn.Length > 2 && !string.IsNullOrEmpty(tkn[2]))
				mp.CodMP = tkn[2];
			if(tkn.Length > 3 && !string.IsNullOrEmpty(tkn[3]))
				mp.GlosaMP = tkn[3];
			if(tkn.Length > 4 && !string.IsNullOrEmpty(tkn[4]))
				mp.OrdenMP = tkn[4];
			if(tkn.Length > 5 && !string.IsNullOrEmpty(tkn[5]))
				mp.ValorPago = ParseDecimal(tkn[5], linea);

			// The array is rebuilt rather than grown in place: Concat puts mp last, so two
			// existing payments become three, and a null array becomes a single-element one. The
			// else-if chain updates only the first non-null cast among e, f, fx and eb.
			if(e != null) {
				if(e.MediosPago != null) {
					e.MediosPago = e.MediosPago.Concat(new MediosPagoMedioPago[] { mp }).ToArray();
				} else
					e.MediosPago = new MediosPagoMedioPago[] { mp };
			} else
				if(f != null) {
				if(f.MediosPago != null) {
					f.MediosPago = f.MediosPago.Concat(new MediosPagoMedioPago[] { mp }).ToArray();
				} else
					f.MediosPago = new MediosPagoMedioPago[] { mp };
			} else
				if(fx != null) {
				if(fx.MediosPago != null) {
					fx.MediosPago = fx.MediosPago.Concat(new MediosPagoMedioPago[] { mp }).ToArray();
				} else
					fx.MediosPago = new MediosPagoMedioPago[] { mp };
			} else
				if(eb != null) {
				if(eb.MediosPago != null) {
					eb.MediosPago = eb.MediosPago.Concat(new MediosPagoMedioPago[] { mp }).ToArray();
				} else
					eb.MediosPago = new MediosPagoMedioPago[] { mp };
			}
		}
	}
}
