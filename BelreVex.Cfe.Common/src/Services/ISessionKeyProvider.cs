/*
 * Supplies a session key as a string through one parameterless method.
 */
namespace BelreVex.Cfe.Common.Services
{
    public interface ISessionKeyProvider
    {
        string GetSessionKey();
    }
}
