/*
 * Records the group, code, description, requester, time and application of a cancellation, each
 * bound to its snake_case JSON key. A missing date leaves DateTime's default value.
 */
using System;
using Newtonsoft.Json;

namespace BelreVex.Cfe.Core.MercadoLibre.Entities;
public class CancelDetail
{
    [JsonProperty("group")]
    public string Group { get; set; }

    [JsonProperty("code")]
    public string Code { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("requested_by")]
    public string RequestedBy { get; set; }

    [JsonProperty("date")]
    public DateTime Date { get; set; }

    [JsonProperty("application_id")]
    public string ApplicationId { get; set; }
}
