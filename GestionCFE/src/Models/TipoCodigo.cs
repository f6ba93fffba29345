/*
 * Holds a single Type string; a settable data holder with no logic.
 */
namespace GestionCFE.Models
{
    public class TipoCodigo
    {
        public TipoCodigo()
        {
        }

        public string Type { get; set; }
    }
}
