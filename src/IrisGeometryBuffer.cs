using System.Drawing;
using System.Linq;
using Rhino.Geometry;

namespace Iris
{
    /// <summary>
    /// Positions and colours of points, for a three.js Points object.
    /// </summary>
    public class IrisGeometryBuffer : IrisGeometry
    {
        /// <summary>
        /// A point cloud; its points are white when it holds no colours.
        /// </summary>
        public IrisGeometryBuffer(PointCloud pointCloud)
            : this(pointCloud.GetPoints(), pointCloud.ContainsColors ? pointCloud.GetColors() : pointCloud.GetPoints().Select(p => Color.White).ToArray())
        {
        }

        /// <summary>
        /// One point in one colour.
        /// </summary>
        public IrisGeometryBuffer(Point3d point, Color color) : this(new[] { point }, new[] { color })
        {
        }

        private IrisGeometryBuffer(Point3d[] points, Color[] colors)
        {
            AddPositions(points);
            AddAttribute("color", 3, colors.SelectMany(c => new[] { c.R / 255f, c.G / 255f, c.B / 255f }));
        }
    }
}
