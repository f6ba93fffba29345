/*
 * Groups one Supplier with a list of ItemDiscount entries for reports.
 */
using System.Collections.Generic;
using BelreVex.Cfe.Core.MercadoLibre.Entities;

namespace Reports;

internal class OrderDetails
{
    public Supplier Supplier { get; set; }

    public List<ItemDiscount> Items { get; set; }
}
