/*
 * Pairs an integer with a string name, both publicly settable.
 */
namespace GestionCFE.Models
{
    using System.Web;

    public class Indicadorfacturacion
    {
        public string retName { get; set; }
        public int retId { get; set; }
    }
}
