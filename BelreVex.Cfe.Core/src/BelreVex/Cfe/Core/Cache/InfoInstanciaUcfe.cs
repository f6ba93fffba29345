namespace BelreVex.Cfe.Core.Cache
{
    /// <summary>
    /// Record of one installation kept in Redis under "instancias.ucfe", keyed by its identifier
    /// (RedisConnection.GetDatabase creates it on first use).
    /// </summary>
    public class InfoInstanciaUcfe
    {
        public string Nombre { get; set; }
    }
}
