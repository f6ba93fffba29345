/*
 * Mail connection security: none, SSL/TLS from connect, or a STARTTLS upgrade.
 */
namespace BelreVex.Cfe.Common
{
    public enum SeguridadCorreo
    {
        Ninguna = 0,
        SslTls = 1,
        StartTls = 2
    }
}
