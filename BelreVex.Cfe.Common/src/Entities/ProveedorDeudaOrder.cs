/*
 * Bit flags that pick sort columns and directions for supplier debt lists; every member is a
 * distinct power of two.
 */
namespace BelreVex.Cfe.Common.Entities
{
    using System;

    [Flags]
    public enum ProveedorDeudaOrder
    {
        RazonSocialDsc = 1,
        MonAsc = 2,
        MonDsc = 4,
        SaldoActualAsc = 8,
        SaldoActualDsc = 0x10,
        Saldo30Asc = 0x20,
        Saldo30Dsc = 0x40,
        Saldo60Asc = 0x80,
        Saldo60Dsc = 0x100,
        Saldo90Asc = 0x200,
        Saldo90Dsc = 0x400,
        RazonSocialAsc = 0x800
    }
}
