/*
 * Describes a point light for JSON output as a colour, an intensity, a fixed distance of 100 and a
 * translation-only matrix. The position constructor runs the default constructor first, so Type is
 * "PointLight".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Iris
{
    public class IrisObjectPointLight : IrisObjectLight
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; private set; }

        [JsonProperty(PropertyName = "color")]
        public int Color { get; private set; }

        [JsonProperty(PropertyName = "intensity")]
        public double Intensity { get; private set; }

        [JsonProperty(PropertyName = "distance")]
        public double Distance { get; private set; }

        [JsonProperty(PropertyName = "matrix")]
        public IList<double> Matrix { get; private set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public IrisObjectPointLight()
        {
            Type = "PointLight";
        }

        /// <summary>
        /// Constructor to create a light from a LightObject's location, intensity and colour
        /// </summary>
        /// <param name="position"></param>
        /// <param name="intensity"></param>
        /// <param name="diffuse"></param>
        public IrisObjectPointLight(double[] position, double intensity, System.Drawing.Color diffuse) : this()
        {
            // Only the first three entries of position are read, as X, Y and Z; an array shorter
            // than three throws IndexOutOfRangeException.
            double[] matrix =
            {
                1,0,0,0,
                0,1,0,0,
                0,0,1,0,
                position[0],
                position[1],
                position[2],
                1
            };

            // The diffuse colour is stored as the int that IrisMethods.ColorToRGB returns, and
            // Distance is the same 100 for every light.
            Color = IrisMethods.ColorToRGB(diffuse);
            Intensity = intensity;
            Distance = 100;
            Matrix = matrix;
        }
    }
}
