// Stand-in for Rhino's API: the host's document, command line and settings, as plain data
// holders that a document can be built with in code. Rhino itself cannot run here.
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;

namespace Rhino
{
    public class RhinoDoc
    {
        /// <summary>
        /// A new document has the Default layer and one active perspective view, as the host has.
        /// </summary>
        public RhinoDoc()
        {
            Objects = new ObjectTable(this);
            Layers.Add(new Layer { Name = "Default" });
            Views.Add(new RhinoView(new RhinoViewport { Name = "Perspective" }));
            Views.ActiveView = Views[0];
        }

        public ObjectTable Objects { get; }
        public List<LightObject> Lights { get; } = new List<LightObject>();
        public LayerTable Layers { get; } = new LayerTable();
        public List<Material> Materials { get; } = new List<Material>();
        public List<ViewInfo> NamedViews { get; } = new List<ViewInfo>();
        public ViewTable Views { get; } = new ViewTable();
        public List<ConstructionPlane> NamedConstructionPlanes { get; } = new List<ConstructionPlane>();
        public NamedPositionTable NamedPositions { get; } = new NamedPositionTable();
        public BitmapTable Bitmaps { get; } = new BitmapTable();
        public double ModelAbsoluteTolerance { get; set; } = 0.001;
    }

    /// <summary>
    /// The host's command line is the console.
    /// </summary>
    public static class RhinoApp
    {
        public static int ExeVersion => 8;
        public static int ExeServiceRelease => 0;

        public static void WriteLine(string message) => Console.WriteLine(message);

        public static void WriteLine(string format, object arg0) => Console.WriteLine(format, arg0);
    }

    public static class RhinoMath
    {
        public static double ToDegrees(double radians) => radians * 180.0 / Math.PI;
    }
}

namespace Rhino.ApplicationSettings
{
    public static class AppearanceSettings
    {
        public static Color ViewportBackgroundColor { get; set; } = Color.FromArgb(160, 160, 160);
    }
}

namespace Rhino.Commands
{
    public enum Result { Success, Cancel, Failure }
}

namespace Rhino.FileIO
{
    public class FileWriteOptions
    {
        public bool WriteSelectedObjectsOnly { get; set; }
    }
}

namespace Rhino.PlugIns
{
    public enum WriteFileResult { Cancel, Failure, Success }

    /// <summary>
    /// The host asks an export plug-in for its file types, then calls WriteFile with the name and
    /// the type that the user picked in the save dialog.
    /// </summary>
    public abstract class FileExportPlugIn
    {
        protected internal abstract FileTypeList AddFileTypes(Rhino.FileIO.FileWriteOptions options);

        protected internal abstract WriteFileResult WriteFile(string filename, int index, RhinoDoc doc, Rhino.FileIO.FileWriteOptions options);
    }

    public class FileTypeList
    {
        internal readonly List<(string Description, string Extension)> Types = new List<(string, string)>();

        public int AddFileType(string description, string extension)
        {
            Types.Add((description, extension));
            return Types.Count - 1;
        }
    }
}

namespace Rhino.UI
{
    /// <summary>
    /// The progress meter of the host's status bar; there is no window to show it in.
    /// </summary>
    public static class StatusBar
    {
        public static int ShowProgressMeter(int lowerLimit, int upperLimit, string label, bool embedLabel, bool showPercentComplete) => 1;

        public static int UpdateProgressMeter(int position, bool absolute) => 1;

        public static void HideProgressMeter() { }
    }
}

namespace Rhino.Render
{
    /// <summary>
    /// Custom render meshes that a render plug-in provides for an object.
    /// </summary>
    public class RenderPrimitiveList
    {
        public List<Geometry.Mesh> Meshes { get; } = new List<Geometry.Mesh>();

        public Geometry.Mesh[] ToMeshArray() => Meshes.ToArray();
    }
}
