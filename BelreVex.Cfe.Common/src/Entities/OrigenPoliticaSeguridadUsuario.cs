namespace BelreVex.Cfe.Common.Entities
{
    /// <summary>
    /// Members take implicit values 0, 1, 2, so reordering them changes stored numbers.
    /// </summary>
    public enum OrigenPoliticaSeguridadUsuario
    {
        Sistema,
        Empresa,
        Usuario
        ,
        // A company with no policy of its own (007 EmpresaController).
        SinPolitica,
        // Names 007 ApiUsuarioController uses: the user's own policy, and none configured.
        ENTIDAD = Usuario,
        SIN_CONFIGURAR = SinPolitica
    }
}
