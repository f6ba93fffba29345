/*
 * Plain data holder made only of string properties, with no checks of its own.
 */
namespace GestionCFE.Models
{
    using System.Web;

    public class EmpresaInvitada
    {
        public string Rut { get; set; }
        public string RazonSocial { get; set; }
        public string DomicilioFiscal { get; set; }
        public string Email { get; set; }
        public string Nombre { get; set; }
        public string Apellido { get; set; }
        public string Telefono { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Nothing here compares this with Password; the two are independent values.
        /// </summary>
        public string ValidacionPassword { get; set; }
        public string Token { get; set; }
    }
}
