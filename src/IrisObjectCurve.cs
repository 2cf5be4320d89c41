using System;
using Rhino.DocObjects;

namespace Iris
{
    /// <summary>
    /// A three.js Line through the points of a curve's geometry.
    /// </summary>
    public class IrisObjectCurve : IrisObjectMesh
    {
        /// <summary>
        /// The curve object's name and id go with it.
        /// </summary>
        public IrisObjectCurve(Guid geometry, Guid material, string layer, RhinoObject rhinoObject)
            : base(geometry, material, rhinoObject.Name, layer)
        {
            Type = "Line";
            SetId(rhinoObject.Id);
        }
    }
}
