/*
 * Describes a spot light for JSON output from either a RhinoCommon LightObject or a bare Light.
 * Both constructors take the same matrix, colour, intensity, angle and exponent, and derive
 * Distance from the cold radius and spot angle. Only the Light constructor also stores the light
 * direction in UserData, which otherwise stays null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Rhino;
using Rhino.DocObjects;

namespace Iris
{
    public class IrisObjectSpotLight : IrisObjectLight
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; private set; }

        [JsonProperty(PropertyName = "color")]
        public int Color { get; private set; }

        [JsonProperty(PropertyName = "intensity")]
        public double Intensity { get; private set; }

        [JsonProperty(PropertyName = "distance")]
        public double Distance { get; private set; }

        [JsonProperty(PropertyName = "angle")]
        public double Angle { get; private set; }

        [JsonProperty(PropertyName = "exponent")]
        public double Exponent { get; private set; }

        [JsonProperty(PropertyName = "userData")]
        public List<Dictionary<string, object>> UserData { get; private set; }

        [JsonProperty(PropertyName = "matrix")]
        public IList<double> Matrix { get; private set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public IrisObjectSpotLight()
        {
            Type = "SpotLight";
        }

        /// <summary>
        /// Constructor to create a light from a RhinoCommon LightObject.
        /// </summary>
        public IrisObjectSpotLight(LightObject lightObject) : this()
        {
            // The light location fills the translation slot of a column-major 4x4 matrix with
            // identity rotation, so the beam direction is not encoded here.
            double[] matrix =
            {
                1,0,0,0,
                0,1,0,0,
                0,0,1,0,
                lightObject.LightGeometry.Location.X,
                lightObject.LightGeometry.Location.Y,
                lightObject.LightGeometry.Location.Z,
                1
            };

            var angle = lightObject.LightGeometry.SpotAngleRadians;
            lightObject.LightGeometry.GetSpotLightRadii(out var hotRadius, out var coldRadius);

            Color = IrisMethods.ColorToRGB(lightObject.LightGeometry.Diffuse);
            Intensity = lightObject.LightGeometry.Intensity;
            // Distance is the cold radius over the tangent of the spot angle in radians: an angle
            // of pi/4 and a cold radius of 10 give 10. An angle of 0 divides by zero in double
            // arithmetic and yields infinity or NaN rather than throwing.
            Distance = coldRadius / Math.Tan(angle);
            // Angle stays in radians; it is not converted to degrees.
            Angle = angle;
            Exponent = lightObject.LightGeometry.SpotExponent;
            Matrix = matrix;
        }

        /// <summary>
        /// Constructor to create a light from a block instance object.
        /// </summary>
        public IrisObjectSpotLight(Rhino.Geometry.Light light) : this()
        {
            double[] matrix =
            {
                1,0,0,0,
                0,1,0,0,
                0,0,1,0,
                light.Location.X,
                light.Location.Y,
                light.Location.Z,
                1
            };

            var angle = light.SpotAngleRadians;
            light.GetSpotLightRadii(out var hotRadius, out var coldRadius);

            Color = IrisMethods.ColorToRGB(light.Diffuse);
            Intensity = light.Intensity;
            Distance = coldRadius / Math.Tan(angle);
            Angle = angle;
            Exponent = light.SpotExponent;
            // The direction is wrapped in a one-element list under tX, tY and tZ, the same key
            // names the cameras use for their target point, though here the values form a
            // direction vector.
            UserData = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object>
                {
                    { "tX", light.Direction.X },
                    { "tY", light.Direction.Y },
                    { "tZ", light.Direction.Z }
                }
            };
            Matrix = matrix;
        }
    }
}
