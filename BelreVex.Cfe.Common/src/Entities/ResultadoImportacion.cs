/*
 * Outcome of importing one record: inserted (0) or updated (1).
 */
namespace BelreVex.Cfe.Common.Entities
{
    public enum ResultadoImportacion
    {
        Insertado,
        Actualizado
    }
}
