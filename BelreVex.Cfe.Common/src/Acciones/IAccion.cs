/*
 * Contract for a trigger action: its kind and a string serialization.
 */
namespace BelreVex.Cfe.Common.Acciones
{
    public interface IAccion
    {
        TipoAccionDesencadenador Tipo { get; }
        string Serialize();
    }
}
