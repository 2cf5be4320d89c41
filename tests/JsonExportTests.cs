/*
 * Checks the JSON scene that the exporter writes for documents built in code. Each test exports
 * through the base class's Json helper and reads the parsed scene back. Children filters a node's
 * children by their type string. Find resolves a uuid reference into one of the scene's top-level
 * lists, such as geometries or materials. Several tests start from the example program's
 * BuildDocument and add objects to it, so their counts and names include what that document
 * already holds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Iris.Example;
using Newtonsoft.Json.Linq;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.PlugIns;
using Xunit;
using static Iris.Example.Program;

namespace Iris.Tests
{
    public class JsonExportTests : ExportTest
    {
        [Fact]
        public void JsonExport_WritesEveryKindOfObject()
        {
            // BuildDocument comes from the example program; the checks below on Room, the Walls
            // layer, the Overview camera and the Arial font rest on what it builds.
            RhinoDoc doc = BuildDocument();
            PointObject point = new PointObject(new Point3d(1, 2, 3));
            doc.Objects.Add(point);
            doc.Objects.Add(new ClippingPlaneObject(Plane.WorldXY));
            doc.Lights.Add(new LightObject(new Light { LightStyle = LightStyle.WorldSpot, Location = new Point3d(0, 0, 9) }));
            Transform lift = Transform.Identity;
            // Row 2, column 3 is the z translation, so this position lifts the point by 4; the
            // saved entry is later expected to equal this matrix's float array.
            lift.M23 = 4;
            doc.NamedPositions.Save("Lifted", new Dictionary<Guid, Transform> { { point.Id, lift } });
            // Old holds no objects here and only parents the added Walls layer; the Layers check
            // below expects it to be left out.
            int old = doc.Layers.Add(new Layer { Name = "Old" });
            doc.Layers.Add(new Layer { Name = "Walls", ParentLayerId = doc.Layers[old].Id });

            JObject scene = Json(doc);

            Assert.Equal(4.3, (double)scene["metadata"]["version"]);
            JToken room = Children(scene, "Mesh").Single(m => (string)m["name"] == "Room");
            Assert.Equal("Walls", (string)room["userData"]["Scene"]["Layer"]);
            // 36 indices make 12 triangles for the room's mesh, read from the geometry entry its
            // uuid points to.
            Assert.Equal(36, Find(scene, "geometries", room["geometry"])["data"]["index"]["array"].Count());
            // These counts include the objects of BuildDocument as well as the point, clipping
            // plane and spot light added above.
            Assert.Equal(2, Children(scene, "Mesh").Length);
            Assert.Single(Children(scene, "Line"));
            Assert.Equal(2, Children(scene, "Points").Length);
            Assert.Single(Children(scene, "Group"));
            Assert.Single(Children(scene, "DirectionalLight"));
            Assert.Single(Children(scene, "SpotLight"));
            Assert.Equal("Overview", (string)Children(scene, "PerspectiveCamera").Single()["name"]);
            JToken userData = scene["object"]["userData"];
            // Sorting makes the check independent of the order in which layers are written; only
            // Walls and Default are expected, not Old.
            Assert.Equal(new[] { "Walls", "Default" }, ((JObject)userData["Layers"]).Properties().Select(p => p.Name).OrderByDescending(n => n));
            // The clipping plane has no name, so it is expected under the numbered key Plane_1.
            Assert.Equal(new[] { "Plane_1" }, ((JObject)userData["Planes"]).Properties().Select(p => p.Name));
            // Each saved position maps a name to a list, and the first entry of Lifted is the
            // transform stored for the point.
            Assert.Equal(lift.ToFloatArray(false), userData["Positions"]["Lifted"]["positions"][0].ToObject<float[]>());
            Assert.Equal("Arial", (string)scene["fonts"].Single()["name"]);
        }

        [Fact]
        public void Materials_FollowTexturesShineAndLayer()
        {
            string png = Path.Combine(Dir, "wood.png");
            // A small PNG written into the test's folder, used as bitmap, bump and transparency
            // texture by the materials below.
            File.WriteAllBytes(png, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
            // Shine 51 is expected to give a MeshPhongMaterial with shininess 0.2; matte, with no
            // shine set, is expected to become a MeshLambertMaterial.
            Material shiny = new Material { Shine = 51 };
            shiny.SetBitmapTexture(png);
            shiny.SetBumpTexture(png);
            Material matte = new Material();
            matte.SetBitmapTexture(png);
            matte.SetBumpTexture(png);
            matte.SetTransparencyTexture(png);
            // An unknown texture type on the bump and transparency textures: matte is then
            // expected without a bumpMap while its bitmap map stays.
            matte.GetBumpTexture().TextureType = matte.GetTransparencyTexture().TextureType = (TextureType)99;
            // Transparency 0.25 is expected to be written as opacity 0.75 with transparent set.
            Material plain = new Material { DiffuseColor = Color.Blue, Transparency = 0.25 };

            RhinoDoc doc = new RhinoDoc();
            doc.Materials.AddRange(new[] { shiny, matte, plain });
            int red = doc.Layers.Add(new Layer { Name = "Red", Color = Color.Red });
            string[] names = { "shiny", "matte", "plain" };
            // Each box takes the material at its own index, so shiny, matte and plain get
            // materials 0, 1 and 2.
            for (int i = 0; i < names.Length; i++)
                doc.Objects.Add(new RhinoObject(Box(new Point3d(i, 0, 0), 1, 1, 1), new ObjectAttributes { Name = names[i], MaterialSource = ObjectMaterialSource.MaterialFromObject, MaterialIndex = i }));
            // These two boxes leave the material source unset, so their expected colours come from
            // their layers, the second from Red.
            doc.Objects.Add(new RhinoObject(Box(new Point3d(0, 5, 0), 1, 1, 1), new ObjectAttributes { Name = "black layer" }));
            doc.Objects.Add(new RhinoObject(Box(new Point3d(0, 9, 0), 1, 1, 1), new ObjectAttributes { Name = "red layer", LayerIndex = red }));

            JObject scene = Json(doc);
            JToken MaterialOf(string name) => Find(scene, "materials", Children(scene, "Mesh").Single(m => (string)m["name"] == name)["material"]);

            // All three materials load the same file, and a single texture entry is expected,
            // shared by every map that points at it.
            JToken texture = scene["textures"].Single();
            // The image is expected inline as a base64 data URL rather than as a file path.
            Assert.StartsWith("data:image/png;base64,", (string)Find(scene, "images", texture["image"])["url"]);
            Assert.Equal(new[] { 1000, 1000 }, texture["wrap"].ToObject<int[]>());
            Assert.Equal(300, (int)texture["mapping"]);
            Assert.Equal("MeshPhongMaterial", (string)MaterialOf("shiny")["type"]);
            Assert.Equal(0.2, (double)MaterialOf("shiny")["shininess"]);
            Assert.Equal(texture["uuid"], MaterialOf("shiny")["map"]);
            Assert.Equal(texture["uuid"], MaterialOf("shiny")["bumpMap"]);
            Assert.Equal("MeshLambertMaterial", (string)MaterialOf("matte")["type"]);
            Assert.Equal(texture["uuid"], MaterialOf("matte")["map"]);
            Assert.Null(MaterialOf("matte")["bumpMap"]);
            Assert.Equal("MeshLambertMaterial", (string)MaterialOf("plain")["type"]);
            Assert.Equal(0x0000FF, (int)MaterialOf("plain")["color"]);
            Assert.Equal(0.75, (double)MaterialOf("plain")["opacity"]);
            Assert.True((bool)MaterialOf("plain")["transparent"]);
            Assert.Null(MaterialOf("plain")["map"]);
            Assert.Equal(0x969696, (int)MaterialOf("black layer")["color"]);
            Assert.Equal(0xFF0000, (int)MaterialOf("red layer")["color"]);
        }

        [Fact]
        public void SelectedOnly_KeepsSelectedObjects_AndEqualMeshesShareAGeometry()
        {
            RhinoObject picked = new RhinoObject(Box(new Point3d(0, 0, 0), 1, 1, 1), new ObjectAttributes { Name = "picked" });
            picked.Select(true);
            RhinoDoc doc = Doc(picked, new RhinoObject(Box(new Point3d(0, 0, 0), 1, 1, 1), new ObjectAttributes { Name = "other" }));

            // Both boxes have the same corner and size, so both meshes are expected to point at
            // one geometry uuid.
            JToken[] all = Children(Json(doc), "Mesh");
            Assert.Equal(2, all.Length);
            Assert.Equal(all[0]["geometry"], all[1]["geometry"]);

            // With WriteSelectedObjectsOnly set, only the box selected above is exported.
            JToken[] selected = Children(Json(doc, new FileWriteOptions { WriteSelectedObjectsOnly = true }), "Mesh");
            Assert.Equal("picked", (string)selected.Single()["name"]);
        }

        [Fact]
        public void Block_IsAGroupWithTheInstanceTransform_ItsMeshesTakeTheInstanceMaterialAndLayer()
        {
            RhinoDoc doc = new RhinoDoc();
            int wood = doc.Layers.Add(new Layer { Name = "Wood", Color = Color.Brown });
            Transform up = Transform.Identity;
            up.M23 = 2;
            Transform move = Transform.Identity;
            // up lifts by 2 along z and move shifts by 5 along x, so each group's matrix can be
            // told apart.
            move.M03 = 5;
            InstanceDefinition leg = new InstanceDefinition("Leg", new RhinoObject(Box(new Point3d(0, 0, 0), 1, 1, 2)));
            // Table holds a box and a nested instance of Leg, so the export is expected to nest a
            // Leg group inside the Table group.
            InstanceDefinition table = new InstanceDefinition("Table", new RhinoObject(Box(new Point3d(0, 0, 0), 4, 2, 1)), new InstanceObject(leg, up));
            // Only the outer instance is on Wood; the nested Leg instance keeps default
            // attributes.
            doc.Objects.Add(new InstanceObject(table, move, new ObjectAttributes { LayerIndex = wood }));

            JObject scene = Json(doc);

            JToken group = Children(scene, "Group").Single();
            Assert.Equal("Table", (string)group["name"]);
            Assert.Equal(move.ToFloatArray(false), group["matrix"].ToObject<float[]>());
            JToken top = Children(group, "Mesh").Single();
            Assert.Equal("Wood", (string)top["userData"]["Scene"]["Layer"]);
            Assert.Equal(IrisMethods.ColorToRGB(Color.Brown), (int)Find(scene, "materials", top["material"])["color"]);
            JToken nested = Children(group, "Group").Single();
            Assert.Equal("Leg", (string)nested["name"]);
            Assert.Equal(up.ToFloatArray(false), nested["matrix"].ToObject<float[]>());
            // The leg's mesh takes the layer of its nearest instance, the nested one, which is
            // Default rather than Wood.
            Assert.Equal("Default", (string)Children(nested, "Mesh").Single()["userData"]["Scene"]["Layer"]);
        }

        [Fact]
        public void Cameras_NamedViewsFirstByName_OnePerName_ActiveViewLeftOut()
        {
            RhinoDoc doc = Doc(new RhinoObject(Box(new Point3d(0, 0, 0), 1, 1, 1)));
            doc.NamedViews.Add(new ViewInfo { Name = "B" });
            doc.NamedViews.Add(new ViewInfo { Name = "A", Viewport = { CameraLocation = new Point3d(1, 2, 3) } });
            // A second A with a default viewport: only one camera per name is expected, and the
            // location check below shows that the first A is kept.
            doc.NamedViews.Add(new ViewInfo { Name = "A" });
            doc.NamedViews.Add(new ViewInfo { Name = "Plan", Viewport = { IsParallelProjection = true } });
            // Top and Side are added next to the active Perspective view, which is expected to be
            // left out of the cameras.
            doc.Views.Add(new RhinoView(new RhinoViewport { Name = "Top", IsParallelProjection = true }));
            doc.Views.Add(new RhinoView(new RhinoViewport { Name = "Side" }));

            JObject scene = Json(doc);

            string[] cameras = scene["object"]["children"].Where(c => ((string)c["type"]).EndsWith("Camera")).Select(c => (string)c["name"]).ToArray();
            // The expected order puts the perspective cameras A, B and Side before the
            // orthographic Plan and Top, with named views ahead of document views within each
            // kind.
            Assert.Equal(new[] { "A", "B", "Side", "Plan", "Top" }, cameras);
            // Elements 12 to 14 of the matrix hold its translation, here the camera location (1,
            // 2, 3) of the first A.
            Assert.Equal(new[] { 1.0, 2, 3 }, Children(scene, "PerspectiveCamera")[0]["matrix"].Skip(12).Take(3).Select(v => (double)v));
            foreach (JToken camera in Children(scene, "OrthographicCamera"))
                Assert.Equal(1.5, ((double)camera["right"] - (double)camera["left"]) / ((double)camera["top"] - (double)camera["bottom"]));
        }

        [Fact]
        public void Planes_UnnamedOnesAreNumbered()
        {
            RhinoDoc doc = Doc(new RhinoObject(Box(new Point3d(0, 0, 0), 1, 1, 1)), new ClippingPlaneObject(Plane.WorldXY), new ClippingPlaneObject(Plane.WorldXY));
            doc.NamedConstructionPlanes.Add(new ConstructionPlane { Name = "Top" });

            JObject planes = (JObject)Json(doc)["object"]["userData"]["Planes"];

            // Unnamed clipping planes are numbered from 1 in document order, and the named
            // construction plane follows them.
            Assert.Equal(new[] { "Plane_1", "Plane_2", "Top" }, planes.Properties().Select(p => p.Name));
            Assert.Equal(new[] { 0.0, 0, 1 }, planes["Top"]["normal"].ToObject<double[]>());
        }

        [Fact]
        public void Errors_UnknownExtensionCancels_NoObjectsFails()
        {
            // An extension the plug-in doesn't know ends in Cancel, even though the document has
            // an object to export.
            Assert.Equal(WriteFileResult.Cancel, Export(Doc(new RhinoObject(Box(new Point3d(0, 0, 0), 1, 1, 1))), "model.obj"));
            Assert.Equal(WriteFileResult.Failure, Export(new RhinoDoc(), "model.json"));
            Assert.Contains("Iris: No objects processed", Output.ToString());
            // Neither unsuccessful export leaves a file in the test's folder.
            Assert.Empty(Directory.GetFileSystemEntries(Dir));
        }

        [Fact]
        public void DefaultLight_AddedFromTheBoundingBox_OnlyWithoutLights_BackgroundWritten()
        {
            // For one 10 by 6 by 3 box at the origin, the light is expected at the far corner (10,
            // 6, 3), and its target offsets -5, -3, -1.5 reach the box centre (5, 3, 1.5) from
            // there.
            JToken light = Children(Json(Doc(new RhinoObject(Box(new Point3d(0, 0, 0), 10, 6, 3)))), "DirectionalLight").Single();
            Assert.Equal(new[] { 10.0, 6, 3 }, light["matrix"].Skip(12).Take(3).Select(v => (double)v));
            Assert.Equal(new[] { -5.0, -3, -1.5 }, new[] { "tX", "tY", "tZ" }.Select(k => (double)light["userData"][0][k]));

            // 136 is 10 squared plus 6 squared, so d is the diagonal of the flat box; with zero
            // height, the expected position is the corner moved out by d on each axis.
            double d = Math.Sqrt(136);
            light = Children(Json(Doc(new RhinoObject(Box(new Point3d(0, 0, 0), 10, 6, 0)))), "DirectionalLight").Single();
            Assert.Equal(new[] { 10 + d, 6 + d, d }, light["matrix"].Skip(12).Take(3).Select(v => (double)v), new ToleranceComparer());

            // A document with a light of its own is expected to get no default light, only its
            // point light.
            RhinoDoc lit = Doc(new RhinoObject(Box(new Point3d(0, 0, 0), 10, 6, 3)));
            lit.Lights.Add(new LightObject(new Light { LightStyle = LightStyle.WorldPoint }));
            JObject scene = Json(lit);
            Assert.Empty(Children(scene, "DirectionalLight"));
            Assert.Single(Children(scene, "PointLight"));
            // The stubbed viewport background setting is 160, 160, 160, written as the hex string
            // #A0A0A0.
            Assert.Equal("#A0A0A0", (string)scene["object"]["userData"]["Background"]["background"]);
        }

        /// <summary>
        /// Compares doubles to within 1e-4 for the square root positions; GetHashCode returns one
        /// value for every number so that equality rests on Equals alone, since a hash of the exact
        /// value could separate numbers that lie within tolerance.
        /// </summary>
        private class ToleranceComparer : IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-4;

            public int GetHashCode(double value) => 0;
        }
    }
}
