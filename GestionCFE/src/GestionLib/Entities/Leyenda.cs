/*
 * Pairs a legend name with its body text.
 */
namespace GestionCFE.GestionLib.Entities
{
    public class Leyenda
    {
        public Leyenda() 
        {

        }

        public string Nombre { get; set; }
        public string CuerpoLeyenda { get; set; }
    }
}
