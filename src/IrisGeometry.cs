using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Rhino.Geometry;

namespace Iris
{
    /// <summary>
    /// A three.js BufferGeometry: float attributes (position, normal, uv, color) and, for meshes,
    /// a triangle index.
    /// </summary>
    public class IrisGeometry : IrisElement
    {
        private readonly Dictionary<string, object> m_attributes = new Dictionary<string, object>();

        [JsonProperty(PropertyName = "data")]
        public Dictionary<string, object> Data { get; private set; }

        /// <summary>
        /// Default constructor: no attributes yet.
        /// </summary>
        public IrisGeometry()
        {
            Type = "BufferGeometry";
            Data = new Dictionary<string, object> { { "attributes", m_attributes } };
        }

        /// <summary>
        /// A mesh: positions, texture coordinates and faces, and the vertex normals when normals
        /// is true. A quad is split into two triangles.
        /// </summary>
        public IrisGeometry(Mesh mesh, bool normals) : this()
        {
            AddAttribute("position", 3, mesh.Vertices.SelectMany(v => new[] { v.X, v.Y, v.Z }));

            if (normals && mesh.Normals.Count == mesh.Vertices.Count)
                AddAttribute("normal", 3, mesh.Normals.SelectMany(n => new[] { n.X, n.Y, n.Z }));

            if (mesh.TextureCoordinates.Count == mesh.Vertices.Count)
                AddAttribute("uv", 2, mesh.TextureCoordinates.SelectMany(t => new[] { t.X, t.Y }));

            Data.Add("index", new Dictionary<string, object>
            {
                { "type", "Uint32Array" },
                { "array", mesh.Faces.SelectMany(f => f.IsQuad ? new[] { f.A, f.B, f.C, f.A, f.C, f.D } : new[] { f.A, f.B, f.C }).ToArray() }
            });
        }

        /// <summary>
        /// Points along a curve, for a three.js Line: the ends of each span, and points between
        /// them where the span is not straight.
        /// </summary>
        public IrisGeometry(Curve curve) : this()
        {
            int steps = curve.Degree == 1 ? 1 : 16;
            List<Point3d> points = new List<Point3d> { curve.PointAt(curve.SpanDomain(0).T0) };

            for (int span = 0; span < curve.SpanCount; span++)
            {
                for (int i = 1; i <= steps; i++)
                {
                    points.Add(curve.PointAt(curve.SpanDomain(span).ParameterAt((double)i / steps)));
                }
            }

            AddPositions(points);
        }

        protected void AddPositions(IEnumerable<Point3d> points)
        {
            AddAttribute("position", 3, points.SelectMany(p => new[] { (float)p.X, (float)p.Y, (float)p.Z }));
        }

        protected void AddAttribute(string name, int itemSize, IEnumerable<float> array)
        {
            m_attributes.Add(name, new Dictionary<string, object>
            {
                { "itemSize", itemSize },
                { "type", "Float32Array" },
                { "array", array.ToArray() }
            });
        }
    }
}
