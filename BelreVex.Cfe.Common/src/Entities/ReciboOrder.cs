/*
 * Sort options for receipt lists as bit flags, each member a separate power of two.
 */
namespace BelreVex.Cfe.Common.Entities
{
    using System;

    [Flags]
    public enum ReciboOrder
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
