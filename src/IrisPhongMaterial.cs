/*
 * Extends the Lambert material with a specular colour and a shininess scaled from Rhino's 0–255
 * Shine. For example, Shine 255 gives 1.0 and Shine 51 gives 0.2.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Rhino.DocObjects;

namespace Iris
{
    /// <summary>
    /// A three.js MeshPhongMaterial: a Lambert material with a specular highlight. Rhino's Shine
    /// [0-255] becomes the shininess [0-1].
    /// </summary>
    public class IrisPhongMaterial : IrisLambertMaterial
    {
        [JsonProperty(PropertyName = "specular", DefaultValueHandling = DefaultValueHandling.Include)]
        public int Specular { get; private set; }

        [JsonProperty(PropertyName = "shininess")]
        public double Shininess { get; private set; }

        public IrisPhongMaterial(Material material, int side) : this(material, new Dictionary<string, Guid>(), side)
        {
        }

        public IrisPhongMaterial(Material material, Dictionary<string, Guid> maps, int side) : base(material, maps, side)
        {
            // The base constructor has already set the Lambert type, so overwriting it here makes
            // the element serialize as a Phong material.
            Type = "MeshPhongMaterial";
            Specular = IrisMethods.ColorToRGB(material.SpecularColor);
            Shininess = material.Shine / 255.0;
        }
    }
}
