namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Actividades registradas en bitacora de usuario
    /// </summary>
    public enum BitacoraUsuarioTiposEntrada
    {
        /// <summary>
        /// Codes start at 1.
        /// </summary>
        NoEspecificado = 1,
        Seguridad = 2,
        Contabilidad = 3,
        Administracion = 4,
        Homologacion = 5
    }
}
