/*
 * Wraps a single token string in an object with one read/write property.
 */
namespace BelreVex.Cfe.Common.Entities
{
    public class OktaTokenWrapper
    {
        #region Propiedades

        public string Token { get; set; }

        #endregion
    }
}
