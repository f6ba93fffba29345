/*
 * Mail reading protocol; Ninguna is 99, so the default 0 means POP3, not none.
 */
namespace BelreVex.Cfe.Common
{
    public enum TecnologiaLecturaCorreo
    {
        Pop3 = 0,
        Imap = 1,
        ImapGmailOauth2 = 2,
        ImapMicrosoftOauth2 = 3,
        Ninguna = 99
    }
}
