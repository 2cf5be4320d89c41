using Newtonsoft.Json;

namespace Iris
{
    /// <summary>
    /// A three.js PointsMaterial that takes each point's colour from the geometry, drawn a few
    /// pixels wide at any distance.
    /// </summary>
    public class IrisPointCloudMaterial : IrisElement, IIrisMaterial
    {
        [JsonProperty(PropertyName = "vertexColors")]
        public bool VertexColors { get; private set; }

        [JsonProperty(PropertyName = "size")]
        public double Size { get; private set; }

        [JsonProperty(PropertyName = "sizeAttenuation", DefaultValueHandling = DefaultValueHandling.Include)]
        public bool SizeAttenuation { get; private set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public IrisPointCloudMaterial()
        {
            Type = "PointsMaterial";
            VertexColors = true;
            Size = 3;
            SizeAttenuation = false;
        }
    }
}
