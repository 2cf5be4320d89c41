using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Iris
{
    /// <summary>
    /// A three.js texture of an image. Wrap: 1000 repeat, 1001 clamp to edge; mapping: 300 uv,
    /// 305 for an environment.
    /// </summary>
    public class IrisTexture : IrisElement
    {
        [JsonProperty(PropertyName = "image")]
        public Guid Image { get; private set; }

        /// <summary>
        /// The image's data URL; the file refers to the image by its uuid.
        /// </summary>
        [JsonIgnore]
        public string Url { get; private set; }

        [JsonProperty(PropertyName = "wrap")]
        public IList<int> Wrap { get; private set; }

        [JsonProperty(PropertyName = "repeat")]
        public IList<double> Repeat { get; private set; }

        [JsonProperty(PropertyName = "mapping")]
        public int Mapping { get; private set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public IrisTexture()
        {
        }

        public IrisTexture(Guid image, string url, int[] wrap, double[] repeat, int mapping) : this()
        {
            Image = image;
            Url = url;
            Wrap = wrap;
            Repeat = repeat;
            Mapping = mapping;
        }
    }
}
