/*
 * Builds a ZlibStringFieldFormatter from the factory's settings, creating new instances from the
 * length manager, encoder, padding and validator factories.
 */
using Trx.Exceptions;
using Trx.Messaging;
using Trx.Utilities;

namespace BelreVex.Cfe.Common.Messaging
{
	public class ZlibStringFieldFormatterFactory : StringFieldFormatterFactory
	{
		public override FieldFormatter GetInstance()
		{
			// Encoder and length manager must be set, or a ConfigurationException is thrown; a
			// missing padding or validator passes null, and the value formatter is always null.
			if (this.Encoder == null)
				throw new ConfigurationException("A string encoder factory must be set in property Encoder");
			if (this.LengthManager == null)
				throw new ConfigurationException("A length manager factory must be set in property LengthManager");

			return new ZlibStringFieldFormatter(
				this.FieldNumber,
				this.LengthManager.GetInstance(),
				this.Encoder.GetInstance(),
				this.Padding == null ? (IStringPadding)null : this.Padding.GetInstance(),
				this.Validator == null ? (IStringValidator)null : this.Validator.GetInstance(),
				(IStringFieldValueFormatter)null,
				this.Description);
		}
	}
}
