/*
 * Holds catalog product data; unlike the decimal amounts on detail lines, Price is a double.
 */
namespace GestionCFE.GestionLib.Entities
{
    public class Product
    {
        public Product() 
        {

        }

        public int Id { get; set; }
        public string Name { get; set; }
        public double Price { get; set; }
        public string Unit { get; set; }
        public string Descripcion { get; set; }
        public int IndFact { get; set; }
        public string TipoCodigo { get; set; }
    }
}
