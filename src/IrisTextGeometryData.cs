using System;
using Newtonsoft.Json;

namespace Iris
{
    /// <summary>
    /// The shape of a text: its size, its extrusion height, and the uuid of its font.
    /// </summary>
    public class IrisTextGeometryData
    {
        [JsonProperty(PropertyName = "size")]
        public double Size { get; set; }

        [JsonProperty(PropertyName = "height")]
        public double Height { get; set; }

        [JsonProperty(PropertyName = "glyphs")]
        public Guid Glyphs { get; set; }
    }
}
