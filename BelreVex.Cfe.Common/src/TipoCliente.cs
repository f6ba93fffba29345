namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// ClienteProveedor means both roles at once.
    /// </summary>
    public enum TipoCliente
    {
        Cliente = 0,
        Proveedor = 1,
        ClienteProveedor = 2,
        T1 = 3,
        Emisor = 4,
        Receptor = 5,
        Exterior = 6,
        // The name the portal (007 ClientController) uses.
        CLIENTE = Cliente,
        CLIENTEPROVEEDOR = ClienteProveedor,
        // Read by 012 EntityServices (customer audit texts).
        Empresa = 7,
        Vacio = 8,
        CNoResidente = 9,
        // The name 012's POS/ERP processor uses.
        PROVEEDOR = Proveedor,
    }
}
