using System.Drawing;
using Newtonsoft.Json;

namespace Iris
{
    /// <summary>
    /// A three.js LineBasicMaterial in the curve's colour, as wide as its plot weight.
    /// </summary>
    public class IrisLineMaterial : IrisElement, IIrisMaterial
    {
        [JsonProperty(PropertyName = "color", DefaultValueHandling = DefaultValueHandling.Include)]
        public int Color { get; private set; }

        [JsonProperty(PropertyName = "linewidth")]
        public double LineWidth { get; private set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public IrisLineMaterial()
        {
            Type = "LineBasicMaterial";
        }

        public IrisLineMaterial(Color color, double plotWeight) : this()
        {
            Color = IrisMethods.ColorToRGB(color);
            LineWidth = plotWeight;
        }
    }
}
