/*
 * Names four transaction states, numbered 0 to 3 in declaration order.
 */
namespace BelreVex.Cfe.ServicioUcfePos2000.Common
{
	public enum EstadoTransaccionPos2000
	{
		Pendiente,
		Sometida,
        Procesada,
        Cancelada
	}
}
