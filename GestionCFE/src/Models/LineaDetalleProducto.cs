/*
 * Declares an empty class with no members or behavior.
 */
namespace GestionCFE.Models
{
    using System.Web;

    public class LineaDetalleProducto
    {
    }
}
