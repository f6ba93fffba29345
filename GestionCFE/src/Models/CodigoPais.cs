/*
 * Holds a code and a name as two plain strings, unvalidated.
 */
namespace GestionCFE.Models
{
    using System.Web;

    public class CodigoPais
    {
        public string Code { get; set; }
        public string Nombre { get; set; }
    }
}
