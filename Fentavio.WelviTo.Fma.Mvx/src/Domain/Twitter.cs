/*
 * JSON shapes for Twitter search and token replies. JsonProperty maps the snake_case names on the
 * wire onto these properties.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Fentavio.WelviTo.Fma.Mvx.Domain
{
    /// <summary>
    /// One tweet of a search result.
    /// </summary>
    public class Status
    {
    }

    public class TwitterResponse
    {
        [JsonProperty("statuses")]
        public IList<Status> Statuses { get; set; }
    }

    public class AccessTokenResponse
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
    }
}
