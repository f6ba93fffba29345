/*
 * Contract that passes a single text message on to the user.
 */
namespace Cylarix.LibUcfe
{
    public interface INotificadorUsuario
    {
        void Notificar(string mensaje);
    }
}
