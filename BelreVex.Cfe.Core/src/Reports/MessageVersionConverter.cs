/*
 * A TypeConverter that turns the names of the eight predefined WCF MessageVersion values into
 * those values and back. ConvertFrom and ConvertTo use the same eight names, so a name read in and
 * written out comes back unchanged. Any name or version outside that set throws
 * ArgumentOutOfRangeException instead of falling back to a default.
 */
using System;
using System.ComponentModel;
using System.ServiceModel.Channels;

namespace Reports
{
    /// <summary>
    /// The WCF Message Version determines the version of SOAP to be used (1.1 or 1.2) as well as the version of addressing headers to be used.
    /// </summary>
    internal class MessageVersionConverter : TypeConverter
    {
        #region Overrides of TypeConverter

        /// <summary>
        /// Adds string as a source on top of what the base TypeConverter accepts.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return typeof(string) == sourceType ? true : base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// The base TypeConverter already reports string as a target, which is the case ConvertTo
        /// handles itself.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor) == destinationType ? true : base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                string str = (string)value;

                // Matching is exact and case-sensitive, so "soap12" is not recognised and reaches
                // the throw below.
                switch (str)
                {
                    case "Soap11WSAddressing10":
                        return MessageVersion.Soap11WSAddressing10;
                    case "Soap12WSAddressing10":
                        return MessageVersion.Soap12WSAddressing10;

                    case "Soap11WSAddressingAugust2004":
                        return MessageVersion.Soap11WSAddressingAugust2004;
                    case "Soap12WSAddressingAugust2004":
                        return MessageVersion.Soap12WSAddressingAugust2004;

                    case "Soap11":
                        return MessageVersion.Soap11;
                    case "Soap12":
                        return MessageVersion.Soap12;

                    case "None":
                        return MessageVersion.None;
                    case "Default":
                        return MessageVersion.Default; 
                }

                // Every unlisted string ends here rather than mapping to Default.
                throw new ArgumentOutOfRangeException("str");
            }
            // Non-string input goes to the base converter, which throws NotSupportedException for
            // types it cannot convert.
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Only a string target with a MessageVersion value is handled here; every other pair
            // goes to the base converter at the end.
            if (typeof(string) == destinationType && value is MessageVersion)
            {

                var messageVersion = (MessageVersion)value;

                string str;

                // Default is tested first, so a version equal to it is written as "Default" even
                // if it also equals a named version; reading "Default" back returns that same
                // version.
                if (MessageVersion.Default == messageVersion)
                {
                    str = "Default";
                }
                else if (MessageVersion.Soap11WSAddressing10 == messageVersion)
                {
                    str = "Soap11WSAddressing10";
                }
                else if (MessageVersion.Soap12WSAddressing10 == messageVersion)
                {
                    str = "Soap12WSAddressing10";
                }
                else if (MessageVersion.Soap11WSAddressingAugust2004 == messageVersion)
                {
                    str = "Soap11WSAddressingAugust2004";
                }
                else if (MessageVersion.Soap12WSAddressingAugust2004 == messageVersion)
                {
                    str = "Soap12WSAddressingAugust2004";
                }
                else if (MessageVersion.Soap11 == messageVersion)
                {
                    str = "Soap11";
                }
                else if (MessageVersion.Soap12 == messageVersion)
                {
                    str = "Soap12";
                }
                else if (MessageVersion.None == messageVersion)
                {
                    str = "None";
                }
                else throw new ArgumentOutOfRangeException("str");

                return str;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        #endregion
    }
}
