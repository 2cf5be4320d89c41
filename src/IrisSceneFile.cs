/*
 * Gathers the metadata, fonts, geometries, materials, images, textures and root object into one
 * class whose JSON names follow a three.js ObjectLoader file. It holds no logic, so callers fill
 * every list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Iris
{
    /// <summary>
    /// The whole scene file, as three.js's ObjectLoader reads it. Fonts are kept for text.
    /// </summary>
    public class IrisSceneFile
    {
        [JsonProperty(PropertyName = "metadata")]
        public IrisMetadata Metadata { get; set; }

        [JsonProperty(PropertyName = "fonts")]
        public IList<IrisFont> Fonts { get; set; }

        /// <summary>
        /// Interface-typed lists let different geometry and material classes share one array.
        /// </summary>
        [JsonProperty(PropertyName = "geometries")]
        public IList<IIrisElement> Geometries { get; set; }

        [JsonProperty(PropertyName = "materials")]
        public IList<IIrisMaterial> Materials { get; set; }

        [JsonProperty(PropertyName = "images")]
        public IList<IrisImage> Images { get; set; }

        [JsonProperty(PropertyName = "textures")]
        public IList<IrisTexture> Textures { get; set; }

        [JsonProperty(PropertyName = "object")]
        public IrisObjectScene Object { get; set; }
    }
}
