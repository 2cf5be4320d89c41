// Stand-in for Rhino's API: the geometry types that the plug-in reads, with the plain math that
// its callers need (bounding boxes, plane-to-plane transforms, mesh joins, polyline points).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using Rhino.DocObjects;

namespace Rhino.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        /// <summary>
        /// Any index other than 0 or 1 gives Z, and there is no setter; Rhino's indexer can be set
        /// and throws for an index outside 0 to 2.
        /// </summary>
        public double this[int index] => index == 0 ? X : index == 1 ? Y : Z;

        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        /// <summary>
        /// As with Point3d, an index past 1 gives Z instead of an error, and the value cannot be
        /// set.
        /// </summary>
        public double this[int index] => index == 0 ? X : index == 1 ? Y : Z;
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        public static Vector3d operator *(Vector3d v, double t) => new Vector3d(v.X * t, v.Y * t, v.Z * t);

        public static Vector3d CrossProduct(Vector3d a, Vector3d b) =>
            new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
    }

    public struct Point3f
    {
        public Point3f(float x, float y, float z) { X = x; Y = y; Z = z; }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
    }

    public struct Vector3f
    {
        public Vector3f(float x, float y, float z) { X = x; Y = y; Z = z; }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
    }

    public struct Point2f
    {
        public Point2f(float x, float y) { X = x; Y = y; }

        public float X { get; set; }
        public float Y { get; set; }
    }

    public struct Interval
    {
        public Interval(double t0, double t1) { T0 = t0; T1 = t1; }

        public double T0 { get; }
        public double T1 { get; }

        public double ParameterAt(double normalizedParameter) => T0 + (T1 - T0) * normalizedParameter;
    }

    public struct Plane
    {
        /// <summary>
        /// The X axis follows xDirection; Y is made perpendicular to it within the two directions.
        /// </summary>
        public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
        {
            Origin = origin;
            XAxis = xDirection * (1 / xDirection.Length);
            Vector3d z = Vector3d.CrossProduct(xDirection, yDirection);
            ZAxis = z * (1 / z.Length);
            YAxis = Vector3d.CrossProduct(ZAxis, XAxis);
        }

        public static Plane WorldXY => new Plane(new Point3d(0, 0, 0), new Vector3d(1, 0, 0), new Vector3d(0, 1, 0));

        public Point3d Origin { get; set; }
        public Vector3d XAxis { get; }
        public Vector3d YAxis { get; }
        public Vector3d ZAxis { get; }
        public Vector3d Normal => ZAxis;
    }

    /// <summary>
    /// A 4x4 matrix; Mrc is row r, column c, and the translation is the last column.
    /// </summary>
    public struct Transform
    {
        public double M00, M01, M02, M03, M10, M11, M12, M13, M20, M21, M22, M23, M30, M31, M32, M33;

        public static Transform Identity => new Transform { M00 = 1, M11 = 1, M22 = 1, M33 = 1 };

        /// <summary>
        /// Maps plane0 onto plane1: each point keeps its coordinates in the plane's axes.
        /// </summary>
        public static Transform PlaneToPlane(Plane plane0, Plane plane1)
        {
            Vector3d[] from = { plane0.XAxis, plane0.YAxis, plane0.ZAxis };
            Vector3d[] to = { plane1.XAxis, plane1.YAxis, plane1.ZAxis };
            double R(int r, int c) => to[0][r] * from[0][c] + to[1][r] * from[1][c] + to[2][r] * from[2][c];
            double T(int r) => plane1.Origin[r] - R(r, 0) * plane0.Origin.X - R(r, 1) * plane0.Origin.Y - R(r, 2) * plane0.Origin.Z;

            return new Transform
            {
                M00 = R(0, 0), M01 = R(0, 1), M02 = R(0, 2), M03 = T(0),
                M10 = R(1, 0), M11 = R(1, 1), M12 = R(1, 2), M13 = T(1),
                M20 = R(2, 0), M21 = R(2, 1), M22 = R(2, 2), M23 = T(2),
                M33 = 1
            };
        }

        public float[] ToFloatArray(bool rowDominant)
        {
            double[] m = rowDominant
                ? new[] { M00, M01, M02, M03, M10, M11, M12, M13, M20, M21, M22, M23, M30, M31, M32, M33 }
                : new[] { M00, M10, M20, M30, M01, M11, M21, M31, M02, M12, M22, M32, M03, M13, M23, M33 };
            return Array.ConvertAll(m, v => (float)v);
        }
    }

    public struct BoundingBox
    {
        public BoundingBox(Point3d min, Point3d max) { Min = min; Max = max; }

        public BoundingBox(IEnumerable<Point3d> points) : this()
        {
            this = Unset;
            foreach (Point3d p in points)
                Union(new BoundingBox(p, p));
        }

        public static BoundingBox Unset => new BoundingBox(
            new Point3d(double.MaxValue, double.MaxValue, double.MaxValue),
            new Point3d(double.MinValue, double.MinValue, double.MinValue));

        public Point3d Min { get; set; }
        public Point3d Max { get; set; }
        public bool IsValid => Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z;
        public Vector3d Diagonal => Max - Min;
        public Point3d Center => Min + Diagonal * 0.5;

        public void Union(BoundingBox other)
        {
            if (!other.IsValid)
                return;
            if (!IsValid)
            {
                this = other;
                return;
            }
            Min = new Point3d(Math.Min(Min.X, other.Min.X), Math.Min(Min.Y, other.Min.Y), Math.Min(Min.Z, other.Min.Z));
            Max = new Point3d(Math.Max(Max.X, other.Max.X), Math.Max(Max.Y, other.Max.Y), Math.Max(Max.Z, other.Max.Z));
        }

        public void Inflate(double amount)
        {
            Min += new Vector3d(-amount, -amount, -amount);
            Max += new Vector3d(amount, amount, amount);
        }

        /// <summary>
        /// 0: a box, 1: a rectangle, 2: a line, 3: a point (the number of flat sides), 4: invalid.
        /// </summary>
        public int IsDegenerate(double tolerance)
        {
            if (!IsValid)
                return 4;
            Vector3d d = Diagonal;
            return (d.X <= tolerance ? 1 : 0) + (d.Y <= tolerance ? 1 : 0) + (d.Z <= tolerance ? 1 : 0);
        }

        /// <summary>
        /// 0 to 3: the bottom face from Min, counter-clockwise; 4 to 7: the top face; 6 is Max.
        /// </summary>
        public Point3d[] GetCorners()
        {
            Point3d a = Min, b = Max;
            return new[]
            {
                new Point3d(a.X, a.Y, a.Z), new Point3d(b.X, a.Y, a.Z), new Point3d(b.X, b.Y, a.Z), new Point3d(a.X, b.Y, a.Z),
                new Point3d(a.X, a.Y, b.Z), new Point3d(b.X, a.Y, b.Z), new Point3d(b.X, b.Y, b.Z), new Point3d(a.X, b.Y, b.Z)
            };
        }
    }

    public abstract class GeometryBase
    {
        private readonly NameValueCollection m_userStrings = new NameValueCollection();

        /// <summary>
        /// Always returns true and keeps a null value under the key, where Rhino removes the key
        /// when the value is null.
        /// </summary>
        public bool SetUserString(string key, string value)
        {
            m_userStrings[key] = value;
            return true;
        }

        public NameValueCollection GetUserStrings() => new NameValueCollection(m_userStrings);

        public abstract BoundingBox GetBoundingBox(bool accurate);
    }

    public enum MeshType { Default, Render, Analysis }

    public class MeshingParameters
    {
        public static MeshingParameters Default => new MeshingParameters();
    }

    public struct MeshFace
    {
        public MeshFace(int a, int b, int c) : this(a, b, c, c) { }

        public MeshFace(int a, int b, int c, int d) { A = a; B = b; C = c; D = d; }

        public int A { get; }
        public int B { get; }
        public int C { get; }
        public int D { get; }
        public bool IsQuad => C != D;
    }

    public class MeshVertexList : List<Point3f>
    {
        public int Add(double x, double y, double z)
        {
            Add(new Point3f((float)x, (float)y, (float)z));
            return Count - 1;
        }
    }

    public class MeshFaceList : List<MeshFace>
    {
        public int AddFace(int a, int b, int c) => AddFace(new MeshFace(a, b, c));

        public int AddFace(int a, int b, int c, int d) => AddFace(new MeshFace(a, b, c, d));

        private int AddFace(MeshFace face)
        {
            Add(face);
            return Count - 1;
        }
    }

    public class Mesh : GeometryBase
    {
        public MeshVertexList Vertices { get; } = new MeshVertexList();
        public MeshFaceList Faces { get; } = new MeshFaceList();
        public List<Vector3f> Normals { get; } = new List<Vector3f>();
        public List<Point2f> TextureCoordinates { get; } = new List<Point2f>();

        /// <summary>
        /// Adds the other mesh's vertices and faces, the faces' indices moved past this mesh's
        /// vertices. Normals and texture coordinates stay only where both meshes have them.
        /// </summary>
        public void Append(Mesh other)
        {
            int offset = Vertices.Count;
            Vertices.AddRange(other.Vertices);
            Normals.AddRange(other.Normals);
            TextureCoordinates.AddRange(other.TextureCoordinates);
            Faces.AddRange(other.Faces.Select(f => new MeshFace(f.A + offset, f.B + offset, f.C + offset, f.D + offset)));
            if (Normals.Count != Vertices.Count)
                Normals.Clear();
            if (TextureCoordinates.Count != Vertices.Count)
                TextureCoordinates.Clear();
        }

        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Vertices.Select(v => new Point3d(v.X, v.Y, v.Z)));
    }

    public class Point : GeometryBase
    {
        public Point(Point3d location) { Location = location; }

        public Point3d Location { get; set; }

        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Location, Location);
    }

    public class PointCloud : GeometryBase
    {
        private readonly List<Point3d> m_points = new List<Point3d>();
        private readonly List<Color> m_colors = new List<Color>();

        public bool ContainsColors => m_colors.Any(c => !c.IsEmpty);

        public void Add(Point3d point) => Add(point, Color.Empty);

        public void Add(Point3d point, Color color)
        {
            m_points.Add(point);
            m_colors.Add(color);
        }

        public Point3d[] GetPoints() => m_points.ToArray();

        public Color[] GetColors() => m_colors.ToArray();

        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(m_points);
    }

    public abstract class Curve : GeometryBase
    {
        public abstract int Degree { get; }
        public abstract int SpanCount { get; }

        public abstract Interval SpanDomain(int spanIndex);

        public abstract Point3d PointAt(double t);
    }

    /// <summary>
    /// Straight segments through the points; the parameter of point i is i.
    /// </summary>
    public class PolylineCurve : Curve
    {
        private readonly Point3d[] m_points;

        public PolylineCurve(IEnumerable<Point3d> points) { m_points = points.ToArray(); }

        public override int Degree => 1;
        public override int SpanCount => m_points.Length - 1;

        public override Interval SpanDomain(int spanIndex) => new Interval(spanIndex, spanIndex + 1);

        public override Point3d PointAt(double t)
        {
            int i = Math.Max(0, Math.Min((int)Math.Floor(t), SpanCount - 1));
            return m_points[i] + (m_points[i + 1] - m_points[i]) * (t - i);
        }

        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(m_points);
    }

    public class TextEntity : GeometryBase
    {
        public string Text { get; set; }
        public double TextHeight { get; set; } = 1;
        public Plane Plane { get; set; } = Plane.WorldXY;
        public Font Font { get; set; } = new Font("Arial");

        /// <summary>
        /// The box spans only the origin and the point TextHeight up the plane's Y axis, with no
        /// width for the text, where Rhino bounds the laid-out text.
        /// </summary>
        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Plane.Origin, Plane.Origin + Plane.YAxis * TextHeight);
    }

    /// <summary>
    /// Three styles numbered from 0 here; Rhino's LightStyle has more, such as camera-relative,
    /// ambient, linear and rectangular lights, and other numbers.
    /// </summary>
    public enum LightStyle { WorldPoint, WorldDirectional, WorldSpot }

    public class Light : GeometryBase
    {
        public LightStyle LightStyle { get; set; }
        public bool IsPointLight => LightStyle == LightStyle.WorldPoint;
        public bool IsDirectionalLight => LightStyle == LightStyle.WorldDirectional;
        public bool IsSpotLight => LightStyle == LightStyle.WorldSpot;
        public Point3d Location { get; set; }
        public Vector3d Direction { get; set; } = new Vector3d(0, 0, -1);
        public double Intensity { get; set; } = 1;
        public Color Diffuse { get; set; } = Color.White;
        public double SpotAngleRadians { get; set; } = Math.PI / 4;
        public double SpotExponent { get; set; }
        public double HotSpot { get; set; } = 0.5;

        /// <summary>
        /// The radii of the cone at the end of Direction: the outer one from the spot angle, the
        /// inner one the hot spot's share of it.
        /// </summary>
        public bool GetSpotLightRadii(out double innerRadius, out double outerRadius)
        {
            outerRadius = Direction.Length * Math.Tan(SpotAngleRadians);
            innerRadius = outerRadius * HotSpot;
            return IsSpotLight;
        }

        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Location, Location);
    }

    public class ClippingPlaneSurface : GeometryBase
    {
        public ClippingPlaneSurface(Plane plane) { Plane = plane; }

        public Plane Plane { get; set; }

        /// <summary>
        /// A single point at the plane's origin, where Rhino's clipping plane surface is a bounded
        /// rectangle on the plane, so its box has extent.
        /// </summary>
        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Plane.Origin, Plane.Origin);
    }
}
