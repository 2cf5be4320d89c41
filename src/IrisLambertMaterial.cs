using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Rhino.DocObjects;

namespace Iris
{
    /// <summary>
    /// A three.js MeshLambertMaterial from a Rhino material: its colour, its opacity from the
    /// transparency, and its texture maps.
    /// </summary>
    public class IrisLambertMaterial : IrisElement, IIrisMaterial
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; private set; }

        [JsonProperty(PropertyName = "color", DefaultValueHandling = DefaultValueHandling.Include)]
        public int Color { get; private set; }

        [JsonProperty(PropertyName = "opacity", DefaultValueHandling = DefaultValueHandling.Include)]
        public double Opacity { get; private set; }

        [JsonProperty(PropertyName = "transparent")]
        public bool Transparent { get; private set; }

        [JsonProperty(PropertyName = "side")]
        public int Side { get; private set; }

        [JsonProperty(PropertyName = "map")]
        public Guid Map { get; private set; }

        [JsonProperty(PropertyName = "bumpMap")]
        public Guid BumpMap { get; private set; }

        [JsonProperty(PropertyName = "alphaMap")]
        public Guid AlphaMap { get; private set; }

        [JsonProperty(PropertyName = "envMap")]
        public Guid EnvMap { get; private set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public IrisLambertMaterial()
        {
            Type = "MeshLambertMaterial";
        }

        /// <summary>
        /// A material without textures. Side 2 is three.js's DoubleSide.
        /// </summary>
        public IrisLambertMaterial(Material material, int side) : this(material, new Dictionary<string, Guid>(), side)
        {
        }

        /// <summary>
        /// A material with the textures in maps, by kind: bitmap, bump, transparency, environment.
        /// </summary>
        public IrisLambertMaterial(Material material, Dictionary<string, Guid> maps, int side) : this()
        {
            Guid Find(string kind) => maps.TryGetValue(kind, out Guid texture) ? texture : Guid.Empty;

            Name = material.Name;
            Color = IrisMethods.ColorToRGB(material.DiffuseColor);
            Opacity = 1 - material.Transparency;
            Transparent = material.Transparency > 0 || maps.ContainsKey("transparency");
            Side = side;
            Map = Find("bitmap");
            BumpMap = Find("bump");
            AlphaMap = Find("transparency");
            EnvMap = Find("environment");
        }
    }
}
