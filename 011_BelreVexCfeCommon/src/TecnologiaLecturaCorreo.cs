namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Ninguna is 99, set apart from the real protocols.
    /// </summary>
    public enum TecnologiaLecturaCorreo
    {
        Pop3 = 0,
        Imap = 1,
        ImapGmailOauth2 = 2,
        ImapMicrosoftOauth2 = 3,
        // Names the portal (007 ParametrosController, EmpresaController.6) uses.
        Imap4 = Imap,
        Imap4MicrosoftOAuth = ImapMicrosoftOauth2,
        IMAP = Imap,
        POP = Pop3,
        Microsoft = ImapMicrosoftOauth2,
        NINGUNO = Ninguna,
        Ninguna = 99
    }
}
