/*
 * Holds the DGI gateway as a settable property, with no checks on the value.
 */
using System.Diagnostics;
using BelreVex.Cfe.Core;

namespace Reports
{
	internal class DgiSettings
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IDgiGateway _ConectorDgi;

		public IDgiGateway ConectorDgi
		{
			get
			{
				return this._ConectorDgi;
			}
			set
			{
				this._ConectorDgi = value;
			}
		}
	}
}
