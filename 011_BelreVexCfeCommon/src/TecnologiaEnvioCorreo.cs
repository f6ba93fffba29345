namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Numeric mail sending technology.
    /// </summary>
    public enum TecnologiaEnvioCorreo
    {
        Smtp = 0,
        SmtpGmailOauth2 = 1,
        SmtpMicrosoftOauth2 = 2
        ,
        // Names the portal (007 EmpresaController.6) uses.
        SMTP = Smtp,
        Microsoft = SmtpMicrosoftOauth2
    }
}
