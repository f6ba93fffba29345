namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Numeric codes for where the xml goes in the email.
    /// </summary>
    public enum ModoEnvioEmailEmisor
    {
        /// <summary>
        /// xml en un archivo adjunto
        /// </summary>
        ArchivoAdjunto = 0,

        /// <summary>
        /// xml en el cuerpo del mail
        /// </summary>
        XmlEnElCuerpoDelMensaje = 1
    }
}
