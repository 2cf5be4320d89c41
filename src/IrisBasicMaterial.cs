/*
 * Holds an unlit three.js material's name and 0xRRGGBB colour. Both are set in the two-argument
 * constructor, which first runs the parameterless one to fix the type.
 */
using Newtonsoft.Json;

namespace Iris
{
    /// <summary>
    /// A three.js MeshBasicMaterial: one colour, unlit.
    /// </summary>
    public class IrisBasicMaterial : IrisElement, IIrisMaterial
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; private set; }

        /// <summary>
        /// Include makes a colour of 0 (black) get written rather than dropped as a default value.
        /// </summary>
        [JsonProperty(PropertyName = "color", DefaultValueHandling = DefaultValueHandling.Include)]
        public int Color { get; private set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public IrisBasicMaterial()
        {
            Type = "MeshBasicMaterial";
        }

        public IrisBasicMaterial(string name, int color) : this()
        {
            Name = name;
            Color = color;
        }
    }
}
