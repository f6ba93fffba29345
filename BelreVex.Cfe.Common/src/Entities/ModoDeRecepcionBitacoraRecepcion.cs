/*
 * Channel a reception log entry arrived by: email (1) or web service (2).
 */
namespace BelreVex.Cfe.Common.Entities
{
    public enum ModoDeRecepcionBitacoraRecepcion
    {
        Email = 1,

        WebService = 2
    }

}
