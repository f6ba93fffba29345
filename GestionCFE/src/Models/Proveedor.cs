/*
 * Plain data record of settable properties, with no logic or validation.
 */
namespace GestionCFE.Models
{
    using System.Web;

    public class Proveedor
    {
        /// <summary>
        /// This is a long, wider than the int Id in FamiliaProductos.
        /// </summary>
        public long Id { get; set; }
        public int TipoDocumento { get; set; }
        public string NroDocumento { get; set; }
        public string Direccion { get; set; }
        /// <summary>
        /// Nested CodigoPais object; NombrePais is a separate string that nothing here keeps in
        /// sync with it.
        /// </summary>
        public CodigoPais CodigoPais { get; set; }
        public string NombrePais { get; set; }
        public string CodigoQR { get; set; }
        public string RazonSocial { get; set; }
        public string NombreComercial { get; set; }
        public string Ciudad { get; set; }
        public string DepProvEstado { get; set; }
        public string CodigoPostal { get; set; }
        public string InfoAdicional { get; set; }
        public string Telefono1 { get; set; }
        public string Telefono2 { get; set; }
    }
}
