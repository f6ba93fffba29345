namespace GestionCFE.Utils
{
    /// <summary>Shared values of the Mercado Libre screens (MercadoLibreApiController).</summary>
    public static class Utiles
    {
        /// <summary>Prefix of the order numbers stored for orders that came through the Dalrarel channel.</summary>
        public const string PrefijoDalrarel = "DALRAREL-";
    }
}
