namespace CfeInbox
{
    /// <summary>Definitions that the Trx digester reads for the CFE POS messages.</summary>
    internal static class FormatterResources
    {
        /// <summary>The POS formatter: no message security schema is applied.</summary>
        public const string CFE_POS_Formatter = "<FormatterDefinition type=\"Trx.Messaging.FormatterDefinition\"/>";
    }
}
