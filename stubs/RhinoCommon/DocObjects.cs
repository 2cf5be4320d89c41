// Stand-in for Rhino's API: the document's objects, attributes, layers, materials, views and
// tables, as data holders with settable values so that a document can be built in code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using Rhino.Display;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using Rhino.Render;

namespace Rhino.DocObjects
{
    /// <summary>
    /// The members here count up from 0 in order, while Rhino's ObjectType is a set of bit flags
    /// with other values, so a cast to int or a bitwise test gives other results here.
    /// </summary>
    public enum ObjectType { None, Point, PointSet, Curve, Mesh, Light, Annotation, InstanceReference, ClipPlane }

    /// <summary>
    /// Only two sources exist here, so DrawColor never takes the colour from a material or a
    /// parent, which Rhino's enum also offers as ColorFromMaterial and ColorFromParent.
    /// </summary>
    public enum ObjectColorSource { ColorFromLayer, ColorFromObject }

    public enum ObjectMaterialSource { MaterialFromLayer, MaterialFromObject, MaterialFromParent }

    public class ObjectAttributes
    {
        private readonly NameValueCollection m_userStrings = new NameValueCollection();

        public string Name { get; set; } = "";
        public int LayerIndex { get; set; }
        public bool Visible { get; set; } = true;
        public ObjectColorSource ColorSource { get; set; }
        public Color ObjectColor { get; set; } = Color.Black;
        public double PlotWeight { get; set; }
        public ObjectMaterialSource MaterialSource { get; set; }
        public int MaterialIndex { get; set; } = -1;

        public Color DrawColor(RhinoDoc document) =>
            ColorSource == ObjectColorSource.ColorFromObject ? ObjectColor : document.Layers[LayerIndex].Color;

        /// <summary>
        /// Always returns true, and a null value is stored under the key, where Rhino removes the
        /// key when the value is null.
        /// </summary>
        public bool SetUserString(string key, string value)
        {
            m_userStrings[key] = value;
            return true;
        }

        public NameValueCollection GetUserStrings() => new NameValueCollection(m_userStrings);
    }

    public class RhinoObject
    {
        private Mesh[] m_renderMeshes = new Mesh[0];
        private bool m_selected;

        /// <summary>
        /// A mesh or a curve object; the other kinds have their own classes.
        /// </summary>
        public RhinoObject(GeometryBase geometry, ObjectAttributes attributes = null)
            : this(geometry, attributes, geometry is Curve ? ObjectType.Curve : ObjectType.Mesh) { }

        protected RhinoObject(GeometryBase geometry, ObjectAttributes attributes, ObjectType objectType)
        {
            Geometry = geometry;
            Attributes = attributes ?? new ObjectAttributes();
            ObjectType = objectType;
        }

        public Guid Id { get; } = Guid.NewGuid();
        public ObjectType ObjectType { get; }
        public GeometryBase Geometry { get; }
        public ObjectAttributes Attributes { get; }
        public string Name => Attributes.Name;

        public int Select(bool on)
        {
            m_selected = on;
            return on ? 1 : 0;
        }

        /// <summary>
        /// 0: not selected, 1: selected.
        /// </summary>
        public int IsSelected(bool checkSubObjects) => m_selected ? 1 : 0;

        public bool IsMeshable(MeshType meshType) => Geometry is Mesh;

        /// <summary>
        /// The render meshes made so far; none until CreateMeshes runs.
        /// </summary>
        public Mesh[] GetMeshes(MeshType meshType) => m_renderMeshes;

        /// <summary>
        /// The mesh type, the meshing parameters and the flag are ignored: a Mesh geometry becomes
        /// its own single render mesh and any other geometry leaves the list as it was, where Rhino
        /// builds the meshes from the object's geometry with the given parameters.
        /// </summary>
        public int CreateMeshes(MeshType meshType, MeshingParameters parameters, bool ignoreCustomParameters)
        {
            if (Geometry is Mesh mesh)
                m_renderMeshes = new[] { mesh };
            return m_renderMeshes.Length;
        }

        /// <summary>
        /// No render plug-in runs here to give objects custom render meshes.
        /// </summary>
        public RenderPrimitiveList GetRenderPrimitiveList(ViewportInfo viewport, bool plugInsProvideObjects) => null;
    }

    public class PointObject : RhinoObject
    {
        public PointObject(Point3d point, ObjectAttributes attributes = null) : base(new Geometry.Point(point), attributes, ObjectType.Point) { }

        public Geometry.Point PointGeometry => (Geometry.Point)Geometry;
    }

    public class PointCloudObject : RhinoObject
    {
        public PointCloudObject(PointCloud cloud, ObjectAttributes attributes = null) : base(cloud, attributes, ObjectType.PointSet) { }

        public PointCloud PointCloudGeometry => (PointCloud)Geometry;
    }

    public class LightObject : RhinoObject
    {
        public LightObject(Light light, ObjectAttributes attributes = null) : base(light, attributes, ObjectType.Light) { }

        public Light LightGeometry => (Light)Geometry;
    }

    public class ClippingPlaneObject : RhinoObject
    {
        public ClippingPlaneObject(Plane plane, ObjectAttributes attributes = null) : base(new ClippingPlaneSurface(plane), attributes, ObjectType.ClipPlane) { }

        public ClippingPlaneSurface ClippingPlaneGeometry => (ClippingPlaneSurface)Geometry;
    }

    public class AnnotationObjectBase : RhinoObject
    {
        public AnnotationObjectBase(TextEntity text, ObjectAttributes attributes = null) : base(text, attributes, ObjectType.Annotation) { }
    }

    public class InstanceObject : RhinoObject
    {
        public InstanceObject(InstanceDefinition definition, Transform instanceXform, ObjectAttributes attributes = null)
            : base(null, attributes, ObjectType.InstanceReference)
        {
            InstanceDefinition = definition;
            InstanceXform = instanceXform;
        }

        public InstanceDefinition InstanceDefinition { get; }
        public Transform InstanceXform { get; }
    }

    public class InstanceDefinition
    {
        private readonly RhinoObject[] m_objects;

        public InstanceDefinition(string name, params RhinoObject[] objects)
        {
            Name = name;
            m_objects = objects;
        }

        public string Name { get; }

        public RhinoObject[] GetObjects() => m_objects;
    }

    public class ObjectEnumeratorSettings
    {
        public bool HiddenObjects { get; set; }

        /// <summary>
        /// Lights are kept in the document's light table here, never in its object list.
        /// </summary>
        public bool IncludeLights { get; set; }
    }

    public class Layer
    {
        internal LayerTable Table;

        public Guid Id { get; } = Guid.NewGuid();
        public Guid ParentLayerId { get; set; }
        public string Name { get; set; }
        // The host gives colours by value, never as named colours.
        public Color Color { get; set; } = Color.FromArgb(0, 0, 0);
        public int RenderMaterialIndex { get; set; } = -1;
        public int SortIndex { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsDeleted { get; set; }

        /// <summary>
        /// The names from the top layer down, joined by "::".
        /// </summary>
        public string FullPath => ParentLayerId == Guid.Empty ? Name : Table.First(l => l.Id == ParentLayerId).FullPath + "::" + Name;
    }

    /// <summary>
    /// Bitmap, Bump and Transparency are 0, 1 and 2 here, while Rhino numbers them from 1, with 0
    /// for None.
    /// </summary>
    public enum TextureType { Bitmap, Bump, Transparency, Environment = 86 }

    public enum TextureUvwWrapping { Repeat, Clamp }

    public class Texture
    {
        public string FileName { get; set; }
        public TextureType TextureType { get; set; }
        public TextureUvwWrapping WrapU { get; set; }
        public TextureUvwWrapping WrapV { get; set; }
        public Transform UvwTransform { get; set; } = Transform.Identity;
    }

    /// <summary>
    /// Texture slots: bitmap, bump, transparency and environment.
    /// </summary>
    public class Material
    {
        private Texture[] m_textures;

        public Material() { Default(); }

        public string Name { get; set; }
        public Color DiffuseColor { get; set; }
        public Color SpecularColor { get; set; }
        public double Shine { get; set; }
        public double Transparency { get; set; }

        public void Default()
        {
            Name = "";
            DiffuseColor = Color.White;
            SpecularColor = Color.White;
            Shine = 0;
            Transparency = 0;
            m_textures = new Texture[4];
        }

        public bool SetBitmapTexture(string filename) => SetTexture(0, filename, TextureType.Bitmap);
        public bool SetBumpTexture(string filename) => SetTexture(1, filename, TextureType.Bump);
        public bool SetTransparencyTexture(string filename) => SetTexture(2, filename, TextureType.Transparency);
        public bool SetEnvironmentTexture(string filename) => SetTexture(3, filename, TextureType.Environment);

        public Texture GetBitmapTexture() => m_textures[0];
        public Texture GetBumpTexture() => m_textures[1];
        public Texture GetTransparencyTexture() => m_textures[2];
        public Texture GetEnvironmentTexture() => m_textures[3];

        public Texture[] GetTextures() => m_textures.Where(t => t != null).ToArray();

        private bool SetTexture(int slot, string filename, TextureType type)
        {
            m_textures[slot] = new Texture { FileName = filename, TextureType = type };
            return true;
        }
    }

    public class Font
    {
        public Font(string faceName) { FaceName = faceName; }

        public string FaceName { get; }
    }

    /// <summary>
    /// A camera as the document stores it. The frustum is that of a 35 mm frame (36 x 24 mm)
    /// behind a lens of Camera35mmLensLength, cut to FrustumAspect (width over height).
    /// </summary>
    public class ViewportInfo
    {
        public ViewportInfo() { }

        public ViewportInfo(RhinoViewport viewport)
        {
            CameraLocation = viewport.CameraLocation;
            TargetPoint = viewport.TargetPoint;
            FrustumAspect = viewport.FrustumAspect;
            Camera35mmLensLength = viewport.Camera35mmLensLength;
            IsParallelProjection = viewport.IsParallelProjection;
        }

        public Point3d CameraLocation { get; set; }
        public Point3d TargetPoint { get; set; }
        public double FrustumAspect { get; set; } = 1.5;
        public double Camera35mmLensLength { get; set; } = 50;
        public bool IsParallelProjection { get; set; }
        public bool IsPerspectiveProjection => !IsParallelProjection;

        public bool GetCameraAngles(out double halfDiagonalAngle, out double halfVerticalAngle, out double halfHorizontalAngle)
        {
            double halfDiagonal = Math.Sqrt(18 * 18 + 12 * 12) / Camera35mmLensLength;
            double halfHeight = halfDiagonal / Math.Sqrt(1 + FrustumAspect * FrustumAspect);
            halfDiagonalAngle = Math.Atan(halfDiagonal);
            halfVerticalAngle = Math.Atan(halfHeight);
            halfHorizontalAngle = Math.Atan(halfHeight * FrustumAspect);
            return true;
        }
    }

    public class ViewInfo
    {
        public string Name { get; set; }
        public ViewportInfo Viewport { get; set; } = new ViewportInfo();
    }

    public class ConstructionPlane
    {
        public string Name { get; set; }
        public Plane Plane { get; set; } = Plane.WorldXY;
    }
}

namespace Rhino.DocObjects.Tables
{
    public class ObjectTable : List<RhinoObject>
    {
        private readonly RhinoDoc m_doc;

        internal ObjectTable(RhinoDoc doc) { m_doc = doc; }

        public IEnumerable<RhinoObject> GetObjectList(ObjectEnumeratorSettings settings) =>
            this.Where(o => settings.HiddenObjects || o.Attributes.Visible).ToList();

        public RhinoObject[] FindByLayer(Layer layer) =>
            this.Where(o => m_doc.Layers[o.Attributes.LayerIndex] == layer).ToArray();
    }

    public class LayerTable : IEnumerable<Layer>
    {
        private readonly List<Layer> m_layers = new List<Layer>();

        public Layer this[int index] => m_layers[index];
        public int Count => m_layers.Count;

        /// <summary>
        /// Any layer is taken and its index returned, even when a sibling already has its name,
        /// where Rhino refuses such a duplicate and returns -1.
        /// </summary>
        public int Add(Layer layer)
        {
            layer.Table = this;
            layer.SortIndex = m_layers.Count;
            m_layers.Add(layer);
            return m_layers.Count - 1;
        }

        public IEnumerator<Layer> GetEnumerator() => m_layers.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ViewTable : List<RhinoView>
    {
        public RhinoView ActiveView { get; set; }
    }

    /// <summary>
    /// Saved positions: each names a transform for each of its objects.
    /// </summary>
    public class NamedPositionTable
    {
        private readonly Dictionary<Guid, (string Name, Dictionary<Guid, Transform> Xforms)> m_positions =
            new Dictionary<Guid, (string, Dictionary<Guid, Transform>)>();

        public int Count => m_positions.Count;
        public Guid[] Ids => m_positions.Keys.ToArray();

        public Guid Save(string name, IDictionary<Guid, Transform> objectXforms)
        {
            Guid id = Guid.NewGuid();
            m_positions.Add(id, (name, new Dictionary<Guid, Transform>(objectXforms)));
            return id;
        }

        public string Name(Guid id) => m_positions[id].Name;

        public Guid[] ObjectIds(Guid id) => m_positions[id].Xforms.Keys.ToArray();

        public bool ObjectXform(Guid id, Guid objectId, ref Transform xform) =>
            m_positions[id].Xforms.TryGetValue(objectId, out xform);
    }

    /// <summary>
    /// Finds a texture's file: the name is a path, answered when the file exists on disk.
    /// </summary>
    public class BitmapTable
    {
        /// <summary>
        /// The createFile argument is ignored and the name is only looked up on disk: this table
        /// holds no bitmaps, so none is written out as Rhino does for an embedded one.
        /// </summary>
        public bool Find(string name, bool createFile, out string fileName)
        {
            fileName = File.Exists(name) ? Path.GetFullPath(name) : null;
            return fileName != null;
        }
    }
}
