/*
 * Turns a Rhino clipping plane or named construction plane into a named plane element of the scene
 * file, with its origin and normal as three-number arrays. Both public constructors pass into the
 * private one. Only the clipping-plane path replaces the uuid with the object's id, so a
 * construction plane keeps the random uuid from IrisElement.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Iris
{
    /// <summary>
    /// A clipping plane or a named construction plane: its name, origin and normal.
    /// </summary>
    public class IrisObjectCPlane : IrisElement
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; private set; }

        [JsonProperty(PropertyName = "origin")]
        public IList<double> Origin { get; private set; }

        [JsonProperty(PropertyName = "normal")]
        public IList<double> Normal { get; private set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public IrisObjectCPlane()
        {
            Type = "Plane";
        }

        public IrisObjectCPlane(ClippingPlaneObject clippingPlane) : this(clippingPlane.Name, clippingPlane.ClippingPlaneGeometry.Plane)
        {
            SetId(clippingPlane.Id);
        }

        public IrisObjectCPlane(ConstructionPlane constructionPlane) : this(constructionPlane.Name, constructionPlane.Plane)
        {
        }

        private IrisObjectCPlane(string name, Plane plane) : this()
        {
            Name = name;
            Origin = new[] { plane.Origin.X, plane.Origin.Y, plane.Origin.Z };
            Normal = new[] { plane.Normal.X, plane.Normal.Y, plane.Normal.Z };
        }

        /// <summary>
        /// Lets a caller replace the name after construction, since otherwise only the constructors
        /// set it.
        /// </summary>
        public void SetName(string name)
        {
            Name = name;
        }
    }
}
