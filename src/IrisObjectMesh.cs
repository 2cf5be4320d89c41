using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json;

namespace Iris
{
    /// <summary>
    /// A three.js Mesh: a geometry and a material by uuid, with its layer in UserData["Scene"]
    /// as in IrisObjectGroup(layer).
    /// </summary>
    public class IrisObjectMesh : IrisElement
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; protected set; }

        [JsonProperty(PropertyName = "geometry")]
        public Guid Geometry { get; private set; }

        [JsonProperty(PropertyName = "material")]
        public Guid Material { get; set; }

        [JsonProperty(PropertyName = "userData")]
        public Dictionary<string, Dictionary<string, object>> UserData { get; private set; }

        [JsonProperty(PropertyName = "matrix")]
        public IList<float> Matrix { get; private set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public IrisObjectMesh()
        {
            Type = "Mesh";
        }

        /// <summary>
        /// A mesh object, with the user strings of its geometry and of its attributes.
        /// </summary>
        public IrisObjectMesh(Guid geometry, Guid material, string name, string layer, NameValueCollection geometryUserStrings, NameValueCollection objectUserStrings)
            : this(geometry, material, name, layer)
        {
            UserData.Add("GeometryUserStrings", geometryUserStrings.AllKeys.ToDictionary(k => k, k => (object)geometryUserStrings[k]));
            UserData.Add("ObjectUserStrings", objectUserStrings.AllKeys.ToDictionary(k => k, k => (object)objectUserStrings[k]));
        }

        /// <summary>
        /// A mesh placed by a column-major matrix.
        /// </summary>
        public IrisObjectMesh(Guid geometry, Guid material, string name, string layer, float[] matrix)
            : this(geometry, material, name, layer)
        {
            Matrix = matrix;
        }

        protected IrisObjectMesh(Guid geometry, Guid material, string name, string layer) : this()
        {
            Geometry = geometry;
            Material = material;
            Name = name;
            UserData = new Dictionary<string, Dictionary<string, object>>
            {
                {"Scene", new Dictionary<string, object>
                {
                    {"Layer", layer},
                    {"Selected", false},
                    {"BBoxId", null}
                }
                }
            };
        }
    }
}
