/*
 * Holds a city and state pair, used as a buyer's address.
 */
using Newtonsoft.Json;

namespace BelreVex.Cfe.Core.MercadoLibre.Entities;

public class Address
{
    public string City { get; set; }
    public string State { get; set; }
}
