/*
 * Pairs a Name string with an integer RefType; no logic beyond settable properties.
 */
namespace GestionCFE.Models
{
    public class TipoReferencia
    {
        public TipoReferencia()
        {
        }

        public string Name { get; set; }
        public int RefType { get; set; }
    }
}
