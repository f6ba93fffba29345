/*
 * Pairs a country code with its name as plain properties.
 */
namespace GestionCFE.GestionLib.Entities
{
    public class Pais
    {
        public Pais() 
        {

        }

        public string Code { get; set; }
        public string Nombre { get; set; }
    }
}
