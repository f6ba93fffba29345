/*
 * Receipt sort flags for suppliers, with the same names and values as ReciboOrder, member for
 * member.
 */
namespace BelreVex.Cfe.Common.Entities
{
    using System;

    [Flags]
    public enum ReciboProveedorOrder
    {
        NumeroDsc = 0x1,
        FechaAsc = 0x2,
        FechaDsc = 0x4,
        MontoAsc = 0x8,
        MondoDsc = 0x10,
        MonedaAsc = 0x20,
        MonedaDsc = 0x40,
        NumeroAsc = 0x80
    }
}
