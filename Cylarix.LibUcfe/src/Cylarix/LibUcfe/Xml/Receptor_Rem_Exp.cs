namespace Cylarix.LibUcfe.Xml
{
	/// <summary>
	/// Receiver section of an export delivery note (EncabezadoD.Receptor). It has the same elements
	/// as Receptor_Fact_Exp; only the choice is reached under the name Receptor_Rem_Exp_Choice.
	/// </summary>
	public class Receptor_Rem_Exp : Receptor_Fact_Exp {
		public Receptor_Rem_Exp() : base("Receptor_Rem_Exp") {
		}
		public Receptor_Rem_Exp(string elementName) : base(elementName) {
		}
		public Receptor_Rem_Exp_Choice Receptor_Rem_Exp_Choice {
			get { return m_Receptor_Fact_Exp_Choice as Receptor_Rem_Exp_Choice; }
			set { Receptor_Fact_Exp_Choice = value; }
		}
		public override object Clone() {
			Receptor_Rem_Exp clone = (Receptor_Rem_Exp) MemberwiseClone();
			if (m_Receptor_Fact_Exp_Choice != null) clone.m_Receptor_Fact_Exp_Choice = (Receptor_Fact_Exp_Choice) m_Receptor_Fact_Exp_Choice.Clone();
			return clone;
		}
	}
	/// <summary>The DocRecep / DocRecepExt choice of Receptor_Rem_Exp.</summary>
	public class Receptor_Rem_Exp_Choice : Receptor_Fact_Exp_Choice {
		public override object Clone() {
			return MemberwiseClone();
		}
	}
}
