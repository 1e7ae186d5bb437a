using System.Collections.Generic;

using Newtonsoft.Json;

namespace FoodSafety.Core.Models
{
    /// <summary>
    /// A kind of target with its targets; Name is what setTarget sends back. TextSize is for
    /// display only and never travels.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class TargetType
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("inactive")]
        public bool Inactive { get; set; }
        [JsonProperty("children")]
        public List<Target> Children { get; set; } = new List<Target>();

        public int TextSize { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class Target
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("inactive")]
        public bool Inactive { get; set; }

        public int TextSize { get; set; }
    }
}
