/*
 * A news item with title, short and full text, category, created and modified dates, display
 * targets and status.
 */
using Fentavio.WelviTo.FfeDomain.Domain.Enums;
using Fentavio.WelviTo.Fma.Mvx.Data;
using Newtonsoft.Json;
using System;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    public class News : ObjectBase
    {
        #region ctor

        public News()
        {
        }

        #endregion

        #region properties

        public string Title { get; set; }

        public string ShortText { get; set; }

        public string Text { get; set; }

        public string Category { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// JsonProperty makes Newtonsoft.Json write this value under the key "Showfor" instead of
        /// the property name.
        /// </summary>
        [JsonProperty("Showfor")]
        public string ShowFor { get; set; }

        /// <summary>
        /// Same as ShowFor: the JSON key is "Showfor" + "route".
        /// </summary>
        [JsonProperty("Showforroute")]
        public string ShowForRoute { get; set; }

        public EStatus Status { get; set; }

        #endregion
    }
}
