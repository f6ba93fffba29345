/*
 * Debtor list sort keys as single-bit flags, with an Asc and a Dsc bit per column; RazonSocialDsc
 * takes 0x1 while RazonSocialAsc sits at 0x8000.
 */
using System;

namespace BelreVex.Cfe.Common.Entities
{
    [Flags]
    public enum DeudoresOrder
    {
        RazonSocialDsc = 0X1,
        MonAsc = 0X2,
        MonDsc = 0X4,
        SaldoActualAsc = 0X8,
        SaldoActualDsc = 0X10,
        Saldo30Asc = 0X20,
        Saldo30Dsc = 0X40,
        Saldo60Asc = 0X80,
        Saldo60Dsc = 0X100,
        Saldo90Asc = 0X200,
        Saldo90Dsc = 0X400,
        UltimoContactoAsc = 0X800,
        UltimoContactoDsc = 0X1000,
        ProximoContactoAsc = 0X2000,
        ProximoContactoDsc = 0X4000,
        RazonSocialAsc = 0X8000,
        /// <summary>
        /// Codigo has a single bit with no Asc/Dsc pair.
        /// </summary>
        Codigo = 0X10000,
    }
}
