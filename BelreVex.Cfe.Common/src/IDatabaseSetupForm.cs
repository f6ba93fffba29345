/*
 * Setup form contract that exposes whether the form created the database.
 */
namespace BelreVex.Cfe.Common
{
    public interface IDatabaseSetupForm
    {
        bool DatabaseWasCreated { get; }
    }
}
