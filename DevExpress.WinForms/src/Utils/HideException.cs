/*
 * An exception type that carries no data beyond its type.
 */
using System;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Animation;
namespace DevExpress.Utils {
	public class HideException : Exception {
		public HideException() {
		}
	}
}
