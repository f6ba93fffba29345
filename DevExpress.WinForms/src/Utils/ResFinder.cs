/*
 * Declares an empty public class whose only member is a parameterless constructor.
 */
using System.ComponentModel.Design;
namespace DevExpress.Utils {
	public class ResFinder {
		public ResFinder() { }
	}
}
