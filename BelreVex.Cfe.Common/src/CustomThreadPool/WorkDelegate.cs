namespace BelreVex.Cfe.Common.CustomThreadPool
{
    /// <summary>
    /// Delegado a ejecutar por un WorkItem.
    /// </summary>
    /// <param name="WorkObject">Objeto a pasar al delegado.</param>
    public delegate void WorkDelegate(object WorkObject);
}
