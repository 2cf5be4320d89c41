using System;
using System.Drawing;
using System.IO;
using Rhino;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.PlugIns;

namespace Iris.Example
{
    /// <summary>
    /// Does the host's part of an export, as Rhino does after its Save dialog: builds a small
    /// document with the stand-in for Rhino's API, picks the file type from the path's extension
    /// and hands both to the plug-in. The options prompt reads its answers from standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("Usage: dotnet run --project example -- out/model.html (or .json, .iris)");
                return 2;
            }

            string path = Path.GetFullPath(args[0]);
            Directory.CreateDirectory(Path.GetDirectoryName(path));

            FileExportPlugIn plugIn = new IrisPlugIn();
            FileWriteOptions options = new FileWriteOptions();
            int index = plugIn.AddFileTypes(options).Types.FindIndex(t => "." + t.Extension == Path.GetExtension(path).ToLowerInvariant());

            WriteFileResult result = plugIn.WriteFile(path, index, BuildDocument(), options);
            Console.WriteLine(result == WriteFileResult.Success ? "Exported " + path : "Export " + result + ": " + path);
            return result == WriteFileResult.Success ? 0 : 1;
        }

        /// <summary>
        /// A mesh on a coloured layer, a curve, a point cloud, a light, a text, a block instance
        /// and a named view.
        /// </summary>
        public static RhinoDoc BuildDocument()
        {
            RhinoDoc doc = new RhinoDoc();
            int walls = doc.Layers.Add(new Layer { Name = "Walls", Color = Color.IndianRed });

            doc.Objects.Add(new RhinoObject(Box(new Point3d(0, 0, 0), 10, 6, 3), new ObjectAttributes { Name = "Room", LayerIndex = walls }));
            doc.Objects.Add(new RhinoObject(new PolylineCurve(new[] { new Point3d(0, -2, 0), new Point3d(10, -2, 0), new Point3d(10, -2, 4) })));

            PointCloud cloud = new PointCloud();
            for (int i = 0; i < 10; i++)
                cloud.Add(new Point3d(i, 8, Math.Sin(i) + 1), Color.FromArgb(25 * i, 120, 255 - 25 * i));
            doc.Objects.Add(new PointCloudObject(cloud));

            doc.Lights.Add(new LightObject(new Light { LightStyle = LightStyle.WorldDirectional, Location = new Point3d(20, -15, 25), Direction = new Vector3d(-20, 15, -25) }));

            TextEntity text = new TextEntity { Text = "Iris", TextHeight = 1.5, Plane = new Plane(new Point3d(0, -4, 0), new Vector3d(1, 0, 0), new Vector3d(0, 0, 1)) };
            doc.Objects.Add(new AnnotationObjectBase(text));

            Transform move = Transform.Identity;
            move.M03 = 14;
            InstanceDefinition column = new InstanceDefinition("Column", new RhinoObject(Box(new Point3d(0, 0, 0), 1, 1, 5)));
            doc.Objects.Add(new InstanceObject(column, move, new ObjectAttributes { LayerIndex = walls }));

            doc.NamedViews.Add(new ViewInfo
            {
                Name = "Overview",
                Viewport = new ViewportInfo { CameraLocation = new Point3d(28, -24, 18), TargetPoint = new Point3d(7, 3, 1) }
            });
            return doc;
        }

        /// <summary>
        /// A box mesh from its lowest corner, with quad faces.
        /// </summary>
        public static Mesh Box(Point3d corner, double x, double y, double z)
        {
            Mesh mesh = new Mesh();
            for (int i = 0; i < 8; i++)
                mesh.Vertices.Add(corner.X + (i % 4 == 1 || i % 4 == 2 ? x : 0), corner.Y + (i % 4 > 1 ? y : 0), corner.Z + (i > 3 ? z : 0));
            mesh.Faces.AddFace(0, 3, 2, 1);
            mesh.Faces.AddFace(4, 5, 6, 7);
            mesh.Faces.AddFace(0, 1, 5, 4);
            mesh.Faces.AddFace(1, 2, 6, 5);
            mesh.Faces.AddFace(2, 3, 7, 6);
            mesh.Faces.AddFace(3, 0, 4, 7);
            return mesh;
        }
    }
}
