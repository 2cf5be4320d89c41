using Newtonsoft.Json;

namespace Iris
{
    /// <summary>
    /// The metadata of a three.js scene file.
    /// </summary>
    public class IrisMetadata
    {
        [JsonProperty(PropertyName = "version")]
        public double Version { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "generator")]
        public string Generator { get; set; }
    }
}
