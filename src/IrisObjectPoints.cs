using System;
using Rhino.DocObjects;

namespace Iris
{
    /// <summary>
    /// A three.js Points object: a point or a point cloud.
    /// </summary>
    public class IrisObjectPoints : IrisObjectMesh
    {
        /// <summary>
        /// The point object's name and id go with it.
        /// </summary>
        public IrisObjectPoints(Guid geometry, Guid material, string layer, RhinoObject rhinoObject)
            : this(geometry, material, layer)
        {
            Name = rhinoObject.Name;
            SetId(rhinoObject.Id);
        }

        public IrisObjectPoints(Guid geometry, Guid material, string layer)
            : base(geometry, material, null, layer)
        {
            Type = "Points";
        }
    }
}
