namespace Resources.Services
{
    /// <summary>
    /// Texts of EntityServices (read through the alias Lang): the element names of the CFE XML
    /// that the referenced-documents reading looks for.
    /// </summary>
    internal static class EntityServices
    {
        public const string eTicket = "eTicket";
        public const string eFactura = "eFactura";
        public const string eTicketCompra = "eTicketCompra";
        public const string eFacturaCompra = "eFacturaCompra";
        public const string eTicketEntreEmpresasSarlaft = "eTicketEntreEmpresasSarlaft";
        public const string eFacturaEntreEmpresasSarlaft = "eFacturaEntreEmpresasSarlaft";
        public const string eTicketComprobanteAfectacion = "eTicketComprobanteAfectacion";
        public const string comprobantesCfeReferenciados = "comprobantesCfeReferenciados";
        public const string tipoCfeReferenciado = "tipoCfeReferenciado";
        public const string serieCfeReferenciado = "serieCfeReferenciado";
        public const string nroCfeReferenciado = "nroCfeReferenciado";
        public const string fechaCfeReferenciado = "fechaCfeReferenciado";
        public const string motivoReferenciado = "motivoReferenciado";
    }
}
