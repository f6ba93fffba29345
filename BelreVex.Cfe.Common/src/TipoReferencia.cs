namespace BelreVex.Cfe.Common
{
    /// <summary>
    /// Value 1 is unused; codes are stored, so keep them.
    /// </summary>
    public enum TipoReferencia
    {
        CfeEmitido = 0,
        CfeRecibido = 2,
        CfneRecibido = 3,
        Recibo = 4,
        Movimiento = 5,
        ResguardoRecibido = 6,
        PagoACuentaCliente = 7,
        CfeEmitidoVersionado = 8,
        GeneraSaldoAFavor = 9,
        ResguardoEmitido = 10,
        Cta = 11,
        AnticipoCliente = 12,
        Resguardo = 13,
        Referencia = 14,
        Cobranza = 15,
        CuentaPorPagerNet = 16,
        CuentaPorRecibirNet = 17,
        TOTAL_DESCUENTOS_RECARGOS = 18,
        Ninguna = 19,
        MovimientoCuentaCliente = 20,
        ReciboProv = 21,
        Ingreso = 22,
        SaldoACuentaProveedor = 23,
        ReciboProveedor = 24,
        Ninguno = 25,
        MovimientoCuentaProveedor = 26,
        CFEProveedor = 27,
        CFEProveedorNC = 28,
        CFEProveedorND = 29,
        SaldoFavorProveedor = 30,
        SaldoACuentaCliente = 31,
        Emitido = 32,
        DevolucionRecibido = 33,
        Devolucion = 34,
        INVOICE = 35,
        RECIBO = 36,
        ReciboDePago = 37,
        AVISO_DE_ANULACION_DE_RECHAZO = 38,
        Venta = 39,
        Venta2 = 40,
        CREDITO = 41,
        PagoContado = 42,
        NotaCredito = 43,
        Factura = 44,
        // A settled reference (007 EstadoCuentaProveedorController: a supplier movement with other references cannot be removed).
        Saldado = 45,
        // A reference typed by hand, to no stored document (007 ReciboProveedorController).
        Manual = 46,
        // Names the portal (007 ClientController) gives the kinds of document a payment refers to: an issued CFE, a received CFE, a purchase invoice or retention (a received CFNE).
        CFE = CfeEmitido,
        // The name 007 CFEEmitidosController (SaldarComprobantePendiente) gives an issued CFE it pays with the customer's balance.
        FrenteAFrente = CfeEmitido,
        CFERECIBIDO = CfeRecibido,
        FACTURACOMPRARESGEMITIDO = CfneRecibido,
        // The name 012's POS/ERP processor uses for no reference.
        SinReferencia = Ninguna,
    }
}
