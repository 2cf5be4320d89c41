using System.Collections.Generic;
using System.Drawing;
using Newtonsoft.Json;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Iris
{
    /// <summary>
    /// Directional light. The matrix carries its location, and UserData its direction under the
    /// tX, tY, tZ keys, as the spot light writes them.
    /// </summary>
    public class IrisObjectDirectionalLight : IrisObjectLight
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; private set; }

        [JsonProperty(PropertyName = "color")]
        public int Color { get; private set; }

        [JsonProperty(PropertyName = "intensity")]
        public double Intensity { get; private set; }

        [JsonProperty(PropertyName = "userData")]
        public List<Dictionary<string, object>> UserData { get; private set; }

        [JsonProperty(PropertyName = "matrix")]
        public IList<double> Matrix { get; private set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public IrisObjectDirectionalLight()
        {
            Type = "DirectionalLight";
        }

        /// <summary>
        /// Constructor to create a light from a RhinoCommon LightObject.
        /// </summary>
        public IrisObjectDirectionalLight(LightObject lightObject)
            : this(lightObject.LightGeometry.Location, lightObject.LightGeometry.Direction, lightObject.LightGeometry.Diffuse, lightObject.LightGeometry.Intensity)
        {
            Name = lightObject.Name;
        }

        /// <summary>
        /// The default light: white, at the box's corner, aimed at the box's centre.
        /// </summary>
        public IrisObjectDirectionalLight(BoundingBox box, int corner)
            : this(box.GetCorners()[corner], box.Center - box.GetCorners()[corner], System.Drawing.Color.White, 1)
        {
        }

        private IrisObjectDirectionalLight(Point3d location, Vector3d direction, Color color, double intensity) : this()
        {
            double[] matrix =
            {
                1,0,0,0,
                0,1,0,0,
                0,0,1,0,
                location.X,
                location.Y,
                location.Z,
                1
            };

            Color = IrisMethods.ColorToRGB(color);
            Intensity = intensity;
            UserData = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object>
                {
                    { "tX", direction.X },
                    { "tY", direction.Y },
                    { "tZ", direction.Z }
                }
            };
            Matrix = matrix;
        }
    }
}
