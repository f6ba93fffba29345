/*
 * Contract for a trigger condition: its kind and a string serialization.
 */
namespace BelreVex.Cfe.Common.Acciones
{
    public interface ICondicion
    {
        TipoCondicionDesencadenador Tipo { get; }
        string Serialize();
    }
}
