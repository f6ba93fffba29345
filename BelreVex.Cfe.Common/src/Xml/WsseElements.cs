namespace BelreVex.Cfe.Common.Xml
{
    /// <summary>
    /// Names of the WS-Security message parts (012 ProtectionLevelBehaviorEmisorReceptor).
    /// </summary>
    public static class WsseElements
    {
        public const string Body = "Body";
    }
}
