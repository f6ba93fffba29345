namespace BelreVex.Cfe.Common
{
    // condiciones
    public enum TipoCondicionDesencadenador
    {
        /// <summary>
        /// Condition kinds stored by number.
        /// </summary>
        ReglaSobreXmlCfe = 0,
        CfeRecibidoYaExiste = 1,
        CfeTieneEtiqueta = 2
        ,
        // The name the portal (007 ActionController) uses.
        CumpleRegla = ReglaSobreXmlCfe
    }
}
