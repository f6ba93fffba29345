/*
 * Data class whose only rule is a required Nombre, checked through DataAnnotations validation.
 */
namespace GestionCFE.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.Web;

    public class FamiliaProductos
    {
        public int Id { get; set; }
        public int IdEmpresa { get; set; }
        /// <summary>
        /// Nullable, unlike IdEmpresa, so it may be left unset.
        /// </summary>
        public int? IdFamilia { get; set; }

        [Required(ErrorMessage = "Debe ingresar el nombre de la familia.")]
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
    }
}
