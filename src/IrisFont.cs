using Newtonsoft.Json;

namespace Iris
{
    /// <summary>
    /// A typeface that texts are shaped from: its name and its three.js typeface data.
    /// </summary>
    public class IrisFont : IrisElement
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "glyphs")]
        public object Glyphs { get; set; }
    }
}
