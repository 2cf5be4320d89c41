/*
 * Exports a Rhino document as a JSON scene in one of three forms: a bare .json file, a single
 * .html page with the data inlined, or a folder holding a copied web app with the data in
 * data/data.js. TraverseModel picks the form from the file extension and the Iris Options prompt.
 * It then walks every object and light through ProcessObject, or ProcessInstanceObject for block
 * instances, which turn geometry into mesh, curve, point, light and text children and fill the
 * instance's geometry, material, image, texture and font collections. ProcessMaterial converts
 * each object's Rhino material and textures and returns the Guid its mesh refers to. After the
 * walk TraverseModel adds a default light if no point, directional or spot light was found, then
 * cameras and planes, serializes the scene with Json.NET and writes the files from the Resources
 * folder beside the assembly; the static IrisData.Export value steers each stage and is set back
 * to null after a successful export.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using System.Diagnostics;

using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.PlugIns;
using Rhino.Render;
using Rhino.UI;

using Newtonsoft.Json;

using System.Collections.Specialized;

using System.Diagnostics.Eventing.Reader;
using System.Drawing;
using Iris.Properties;
using Rhino.FileIO;

namespace Iris
{
    /// <summary>
    /// Holds the state of one export. Objects, materials, images, textures and fonts gather in the
    /// collections below as TraverseModel walks the document, and nothing here clears them, so each
    /// export needs a new instance. Only the parameterless constructor creates these collections,
    /// and TraverseModel writes into them.
    /// </summary>
    public class IrisMain
    {      
        /// <summary>
        /// Geometry list written to the file. Point, curve, text and block point-cloud buffers are
        /// added here directly; mesh geometry goes into m_geometryCollection first and is appended
        /// after the object walk.
        /// </summary>
        private List<IIrisElement> m_geometry;
        /// <summary>
        /// Material list written to the file. The typed collections are appended after the walk in
        /// line, point, Phong, Lambert, basic order, behind any block point materials that
        /// ProcessInstanceObject adds directly.
        /// </summary>
        private List<IIrisMaterial> m_materials;        
        /// <summary>
        /// Top-level scene children: meshes, points, curves, lights, text and block groups from the
        /// walk, then the default light and the cameras.
        /// </summary>
        private List<IIrisElement> m_children;
        /// <summary>
        /// Clipping planes and named construction planes; they reach the scene through WritePlanes,
        /// not as children.
        /// </summary>
        private List<IIrisElement> m_planes;

        /// <summary>
        /// Serialized scene. It first holds the bare JSON text and is then replaced by the same
        /// text wrapped as a "var irisdata = ...;" statement, so after an export it holds the
        /// script form.
        /// </summary>
        public string Json { get; private set; }

        /// <summary>
        /// Mesh geometry registered through AddIfNew; the Guid it returns is the geometry reference
        /// each mesh child stores.
        /// </summary>
        private IrisGeometryCollection m_geometryCollection;
        /// <summary>
        /// Typed material collections filled through AddIfNew while objects are processed; the Guid
        /// each call returns is what a child stores to refer to its material.
        /// </summary>
        private IrisPhongMaterialCollection m_phongMaterials;
        private IrisLambertMaterialCollection m_lambertMaterials;
        private IrisLineMaterialCollection m_lineMaterials;
        private IrisPointCloudMaterialCollection m_pointMaterials;
        private IrisBasicMaterialCollection m_basicMaterials;
        /// <summary>
        /// Images and textures come from ProcessMaterial and fonts from text objects; each is
        /// written as its own list in the scene file.
        /// </summary>
        private IrisImageCollection m_images;
        private IrisTextureCollection m_textures;
        private IrisFontCollection m_fonts;

        private Dictionary<string, PointCloud> m_points;
        /// <summary>
        /// Point clouds for the block instance being processed. ProcessInstanceObject replaces it
        /// with an empty dictionary for each instance and turns every entry into a point geometry,
        /// a point material and a points child, passing the key to IrisObjectPoints.
        /// </summary>
        private Dictionary<string, PointCloud> m_pointsInBlock;

        /// <summary>
        /// Union of the bounding boxes of the objects that set the boundingBox flag in
        /// ProcessObject; it is used to build the default directional light. Starts as
        /// BoundingBox.Unset.
        /// </summary>
        private BoundingBox m_boundingBox;

        private PlatformID m_platformId;

        /// <summary>
        /// Stays true until ProcessObject meets a point, directional or spot light; while still
        /// true after the walk, TraverseModel adds one directional light built from m_boundingBox.
        /// </summary>
        private bool m_defaultLighting;

        public IrisMain()
        {            
            m_geometry = new List<IIrisElement>();
            m_materials = new List<IIrisMaterial>();
            m_children = new List<IIrisElement>();
            m_planes = new List<IIrisElement>();

            m_geometryCollection = new IrisGeometryCollection();
            m_phongMaterials = new IrisPhongMaterialCollection();
            m_lambertMaterials = new IrisLambertMaterialCollection();
            m_lineMaterials = new IrisLineMaterialCollection();
            m_pointMaterials = new IrisPointCloudMaterialCollection();
            m_basicMaterials = new IrisBasicMaterialCollection();
            m_images = new IrisImageCollection();
            m_textures = new IrisTextureCollection();
            m_fonts = new IrisFontCollection();

            m_boundingBox = BoundingBox.Unset;
            m_points = new Dictionary<string, PointCloud>();

            m_defaultLighting = true;
        }        

        public IrisMain(dynamic doc)
        {
            TraverseModel(doc);           
        }

        public IrisMain(RhinoDoc doc)
        {
        }

        #region Runtime
        public string TraverseModel(dynamic doc)
        {
            return "";
        }
        #endregion

        #region Rhino
        /// <summary>
        /// Runs a whole export and returns Success, Cancel or Failure to Rhino. The steps must stay
        /// in this order: choose the export type, gather objects and lights, add lighting and
        /// cameras, build and serialize the scene, then write files. The .json file is written
        /// before Json gets its script prefix, and the browser launch reads outputFile as set by
        /// the writing blocks. An exception escaping the inner steps is printed and reported as
        /// Failure.
        /// </summary>
        public WriteFileResult TraverseModel(string filename, RhinoDoc doc, FileWriteOptions options)
        {
            try
            {
                m_platformId = Environment.OSVersion.Platform;

                // The extension picks the starting export type. An extension matching none of the
                // cases leaves IrisData.Export as it was, and if that is null the export is
                // cancelled a few steps below.
                var ext = Path.GetExtension(filename).ToLowerInvariant();

                switch (ext)
                {
                    case ".html":
                        IrisData.Export = (int)ExportType.HTML;
                        break;
                    case ".json":
                        IrisData.Export = (int)ExportType.JSON;
                        break;
                    case ".iris":
                        IrisData.Export = (int)ExportType.Iris;
                        break;
                }
                
                // IrisData.Export is set when exporting
                // It can be changed using GetOption
                // 0: Normal Run
                // 1: Normal Run with Browser Launch
                // 2: HTML Output
                // 3: HTML Output with Browser Launch

                if (IrisData.Export == (int)ExportType.HTML || IrisData.Export == (int)ExportType.Iris)
                {
                    // Launch browser check
                    if (Settings.Default.CheckLaunch)
                        IrisData.Export++;

                    // The UI flag also starts from the saved setting, so accepting the prompt
                    // without touching the toggles keeps it.
                    if (Settings.Default.CheckUI)
                        IrisData.UI = true;

                    // Only HTML and folder exports reach this prompt; JSON goes straight on. Each
                    // toggle starts from its saved setting, and AcceptNothing lets Enter accept
                    // the values as shown.
                    GetOption go = new GetOption();
                    go.SetCommandPrompt("Iris Options: ");

                    OptionToggle UIOption = new OptionToggle(Settings.Default.CheckUI, "No", "Yes");
                    OptionToggle LaunchOption = new OptionToggle(Settings.Default.CheckLaunch, "No", "Yes");
                    OptionToggle WaypointOption = new OptionToggle(Settings.Default.CheckNavigation, "No", "Yes");

                    go.AddOptionToggle("UI", ref UIOption);
                    go.AddOptionToggle("Launch", ref LaunchOption);
                    go.AddOptionToggle("Waypoint", ref WaypointOption);
                    go.AcceptNothing(true);
                    GetResult res;
                    // Each pass reads one answer. Choosing an option applies it at once and asks
                    // again; Enter or Escape leaves the loop with res holding that result.
                    while (true)
                    {
                        res = go.Get();
                        if (res != GetResult.Option)
                            break;

                        IrisData.UI = UIOption.CurrentValue;

                        // Launch browser check
                        if (LaunchOption.CurrentValue)
                        {
                            // Export moves by one between a type and its browser-launch variant:
                            // up when Launch is on and the type has no launch yet, down when
                            // Launch is off and it has one. Testing the current value first keeps
                            // a repeated choice from moving it twice, so turning Launch on twice
                            // from Iris still ends at Iris_lb.
                            if (IrisData.Export == (int)ExportType.Iris || IrisData.Export == (int)ExportType.HTML)
                            {
                                IrisData.Export++;
                            }
                        }
                        else
                        {
                            if (IrisData.Export == (int)ExportType.Iris_lb || IrisData.Export == (int)ExportType.HTML_lb)
                            {
                                IrisData.Export--;
                            }
                        }
                    }

                    // Escape cancels the export, and the choices are not saved.
                    if (res == GetResult.Cancel)
                    {
                        IrisData.Export = null;
                        return WriteFileResult.Cancel;
                    }

                    // Reached on Enter: the three choices become the defaults for the next export.
                    // The Waypoint choice is read later only through
                    // Settings.Default.CheckNavigation, so it has to be saved before the camera
                    // step.
                    Settings.Default.CheckUI = UIOption.CurrentValue;
                    Settings.Default.CheckLaunch = LaunchOption.CurrentValue;
                    Settings.Default.CheckNavigation = WaypointOption.CurrentValue;
                    Settings.Default.Save();
                }

                // Export is null here when the extension matched nothing and no value was left
                // from before, or after the prompt was cancelled.
                if (!IrisData.Export.HasValue)
                {
                    return WriteFileResult.Cancel;
                }

                // Screen Print
                switch (IrisData.Export)
                {
                    case (int)ExportType.Iris:
                        RhinoApp.WriteLine("Exporting Rhino Model");
                        break;
                    case (int)ExportType.Iris_lb:
                        RhinoApp.WriteLine("Exporting Rhino Model.  Default browser will launch when finished.");
                        break;
                    case (int)ExportType.HTML:
                        RhinoApp.WriteLine("Exporting Rhino Model to HTML");
                        break;
                    case (int)ExportType.HTML_lb:
                        RhinoApp.WriteLine("Exporting Rhino Model to HTML.  Default browser will launch when finished.");
                        break;
                    case (int)ExportType.JSON:
                        RhinoApp.WriteLine("Exporting Rhino Model to JSON");
                        break;
                }

                // Export Process
                int numberOfObjects =
                    doc.Objects.ToList().Count +
                    doc.Lights.ToList().Count +
                    10;
                // The progress range is the object count plus the light count plus 10. step rises
                // by one per object and per light, and the last update at step + 10 fills the
                // reserved 10; with 40 objects and 2 lights the range is 52.
                int step = 0;

                StatusBar.ShowProgressMeter(0, numberOfObjects, "Processing Objects", true, true);                
                
                // Hidden objects are exported too. Lights are left out of this enumeration because
                // the loop over doc.Lights below processes them, so each light is handled once.
                ObjectEnumeratorSettings setting = new ObjectEnumeratorSettings
                {
                    HiddenObjects = true,
                    IncludeLights = false
                };

                // m_materials, m_geometry
                foreach (RhinoObject rhinoObject in doc.Objects.GetObjectList(setting))
                {
                    // With WriteSelectedObjectsOnly off, every object passes. With it on, the test
                    // comes down to IsSelected(true) returning 1 or 2; an unselected object
                    // returns 0 and is skipped.
                    if ((options.WriteSelectedObjectsOnly && rhinoObject.IsSelected(true) == 1) || (!options.WriteSelectedObjectsOnly || rhinoObject.IsSelected(true) == 2))
                    {                        
                        // Block instances take the group path so their transform and nested
                        // contents are kept; other objects become direct children of the scene
                        // with isBlock false.
                        if (rhinoObject.ObjectType != ObjectType.InstanceReference)
                        {
                            ProcessObject(rhinoObject, doc, m_children, false);
                        }
                        else
                        {
                            InstanceObject instanceObject = rhinoObject as InstanceObject;
                            ProcessInstanceObject(instanceObject, doc, m_children);
                        }
                    }

                    StatusBar.UpdateProgressMeter(step++, true);
                }

                // m_materials, m_geometry
                for (int i = 0; i < doc.Lights.Count; i++)
                {
                    LightObject lightObject = doc.Lights[i];

                    // Same selection test as for objects, applied to each light.
                    if ((options.WriteSelectedObjectsOnly && lightObject.IsSelected(true) == 1) || (!options.WriteSelectedObjectsOnly || lightObject.IsSelected(true) == 2))
                    {
                        ProcessObject(lightObject, doc, m_children, false);
                    }

                    StatusBar.UpdateProgressMeter(step++, true);
                }

                // Checked before the default light is added, so a document with nothing exportable
                // fails instead of writing a scene that holds only a light. The progress meter is
                // hidden on this path.
                if (m_children.Count == 0)
                {
                    RhinoApp.WriteLine("Iris: No objects processed");
                    StatusBar.HideProgressMeter();
                    return WriteFileResult.Failure;
                }

                if (m_defaultLighting)
                {
                    // IsDegenerate returns 0 for a solid box, 1 to 3 when one, two or three
                    // dimensions are zero, and 4 for an invalid box. Flat or thin boxes grow by
                    // their own diagonal on every side: a 10 by 10 by 0 box has a diagonal of
                    // about 14.14 and becomes about 38.28 by 38.28 by 28.28. For a point the
                    // diagonal is 0 and the box stays the same; case 4 only prints a message and
                    // the light is still built.
                    switch (m_boundingBox.IsDegenerate(doc.ModelAbsoluteTolerance))
                    {
                        case 1:
                        case 2:
                        case 3:
                            m_boundingBox.Inflate(m_boundingBox.Diagonal.Length);
                            break;
                        case 4:
                            RhinoApp.WriteLine("Default Lighting Failed");
                            break;
                    }
                    IrisObjectDirectionalLight defaultLight = new IrisObjectDirectionalLight(m_boundingBox, 6);
                    // Added after the lights from the walk and before the cameras, and only when
                    // m_defaultLighting survived the walk.
                    m_children.Add(defaultLight);                    
                }

                // m_materials
                m_materials.AddRange(m_lineMaterials);
                // Like the line materials, each typed collection is appended only after the walk,
                // since ProcessObject and ProcessMaterial keep adding to them until the last
                // object; the resulting order is line, point, Phong, Lambert, basic.
                m_materials.AddRange(m_pointMaterials);
                m_materials.AddRange(m_phongMaterials);
                m_materials.AddRange(m_lambertMaterials);
                m_materials.AddRange(m_basicMaterials);

                // m_geometry
                m_geometry.AddRange(m_geometryCollection);

                // m_children
                List<IIrisElement> pChild = new List<IIrisElement>();
                // Perspective and orthographic cameras are kept in separate lists, so all
                // perspective cameras come before the orthographic ones in m_children.
                List<IIrisElement> oChild = new List<IIrisElement>();

                // Named views are visited in name order and before the open view windows. When a
                // window's camera has the same name as a named view, the named view's camera is
                // the one kept; name equality is the only duplicate test.
                foreach (ViewInfo view in doc.NamedViews.OrderBy(vi => vi.Name).ToList())
                {
                    if (view.Viewport.IsPerspectiveProjection)
                    {
                        IrisObjectPerspectiveCamera perspectiveCamera = new IrisObjectPerspectiveCamera(view);

                        if (!(pChild.Exists(v => (v as IrisObjectPerspectiveCamera).Name == perspectiveCamera.Name)))
                        {
                            pChild.Add(perspectiveCamera);
                        }
                    }

                    // Orthographic cameras are exported only while the Waypoint option is off;
                    // perspective named views are always exported.
                    if (!Settings.Default.CheckNavigation)
                    {
                        if (view.Viewport.IsParallelProjection)
                        {
                            IrisObjectOrthographicCamera orthographicCamera = new IrisObjectOrthographicCamera(view);

                            if (!(oChild.Exists(v => (v as IrisObjectOrthographicCamera).Name == orthographicCamera.Name)))
                            {
                                oChild.Add(orthographicCamera);
                            }
                        }
                    }
                }

                if (!Settings.Default.CheckNavigation)
                {
                    // Open views add cameras too, except the active view. A view that is neither
                    // parallel nor perspective adds nothing.
                    foreach (RhinoView r in doc.Views)
                    {
                        // Ortho
                        if (r.MainViewport.IsParallelProjection && r != doc.Views.ActiveView)
                        {
                            IrisObjectOrthographicCamera orthographicCamera = new IrisObjectOrthographicCamera(r.MainViewport);

                            if (!(oChild.Exists(v => (v as IrisObjectOrthographicCamera).Name == orthographicCamera.Name)))
                            {
                                oChild.Add(orthographicCamera);
                            }
                        }
                        else if (r.MainViewport.IsPerspectiveProjection && r != doc.Views.ActiveView)
                        {
                            IrisObjectPerspectiveCamera perspectiveCamera = new IrisObjectPerspectiveCamera(r.MainViewport);

                            if (!(pChild.Exists(v => (v as IrisObjectPerspectiveCamera).Name == perspectiveCamera.Name)))
                            {
                                pChild.Add(perspectiveCamera);
                            }
                        }
                    }
                }

                m_children.AddRange(pChild);

                if (oChild.Count > 0)
                {
                    m_children.AddRange(oChild);
                }

                // m_planes
                foreach (RhinoObject cp in doc.Objects.Where(c => c.ObjectType == ObjectType.ClipPlane))
                {
                    // Every clipping plane object in the document becomes a plane entry here,
                    // apart from the selection test used in the object walk.
                    m_planes.Add(new IrisObjectCPlane(cp as ClippingPlaneObject));
                }

                // Named construction planes follow, in name order.
                foreach (ConstructionPlane mcp in doc.NamedConstructionPlanes.OrderBy(c => c.Name))
                {
                    m_planes.Add(new IrisObjectCPlane(mcp));
                }

                // JSON
                IrisMetadata metadata = new IrisMetadata() { Version = 4.3, Type = "Object", Generator = "Iris for Rhinoceros" };
                // The Write calls run on the scene before it is serialized, so whatever they set
                // on it is included in Json; WritePlanes receives the plane list gathered above.
                IrisObjectScene scene = new IrisObjectScene() { Name = "Scene", Matrix = IrisData.Matrix, Children = m_children };
                
                scene.WriteAnalytics();
                scene.WriteLayers(doc);
                scene.WriteBackground();
                scene.WritePlanes(m_planes);
                scene.WriteNavigation();
                scene.WritePositions(doc);

                IrisSceneFile sceneFile = new IrisSceneFile()
                {
                    Metadata = metadata,
                    Fonts = m_fonts,
                    Geometries = m_geometry,
                    Materials = m_materials,
                    Images = m_images,
                    Textures = m_textures,
                    Object = scene
                };

                // DefaultValueHandling.Ignore leaves out every property holding its type's default
                // value, such as null, 0 or false, so such values do not appear in the output at
                // all. Formatting.None writes the JSON on one line.
                Json = JsonConvert.SerializeObject(sceneFile, Formatting.None, new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore });

                // WRITE FILE
                string dir = Path.GetDirectoryName(filename);
                // For out/model.html, dir is out and fileName is model, so folder is out/model;
                // the folder export below replaces folder with the full chosen path.
                string fileName = Path.GetFileNameWithoutExtension(filename);
                string folder = Path.Combine(dir, fileName);

                // Source File Path
                string iSource = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Resources");

                // JSON
                var outputFile = "";
                // A JSON export writes plain JSON beside the chosen path, before the script
                // wrapping below changes Json.
                if (IrisData.Export == (int)ExportType.JSON)
                {
                    outputFile = Path.Combine(dir, fileName + ".json");

                    try
                    {
                        File.WriteAllText(outputFile, Json);
                    }
                    catch (Exception e)
                    {
                        RhinoApp.WriteLine("There has been an error in writing the Iris data file.");
                        RhinoApp.WriteLine(e.Message);

                        return WriteFileResult.Failure;
                    }
                }

                // From here Json is a JavaScript statement defining irisdata, the form written to
                // data.js and inlined into the HTML page.
                Json = "var irisdata = " + Json + ";";

                // Of the types this method sets, only Iris and Iris_lb pass this test and build a
                // folder app.
                if (IrisData.Export != (int)ExportType.HTML && IrisData.Export != (int)ExportType.HTML_lb && IrisData.Export != (int)ExportType.JSON)
                {
                    // The chosen path itself becomes the app folder, extension included, so
                    // model.iris turns into a directory of that name.
                    folder = filename;

                    // COPY APP
                    string iSourceApp = Path.Combine(iSource, "app");
                    string iSourceUI = Path.Combine(iSource, "ui");

                    // TARGET APP
                    string tSourceApp = Path.Combine(folder, "app");
                    string tSourceUI = Path.Combine(folder, "ui");

                    // App
                    Directory.CreateDirectory(tSourceApp);
                    // File.Copy does not create folders, so every ui subfolder is recreated under
                    // the target first. Paths are mapped by replacing the source root with the
                    // target root: Resources/ui/js/ui.min.js becomes <folder>/ui/js/ui.min.js.
                    string[] paths = Directory.GetDirectories(iSourceUI, "*", SearchOption.AllDirectories);

                    foreach (string p in paths)
                    {
                        Directory.CreateDirectory(p.Replace(iSourceUI, tSourceUI));                            
                    }

                    // App files keep their path below the app folder and are copied with overwrite
                    // on, so exporting again to the same folder replaces them.
                    paths = Directory.GetFiles(iSourceApp, "*.*", SearchOption.AllDirectories);
                    foreach (string p in paths)
                    {
                        File.Copy(p, p.Replace(iSourceApp, tSourceApp), true);
                    }
                    
                    // UI
                    paths = Directory.GetFiles(iSourceUI, "*.*", SearchOption.AllDirectories);
                    foreach (string p in paths)
                    {
                        File.Copy(p, p.Replace(iSourceUI, tSourceUI), true);
                    }

                    // INDEX
                    string iSourceIndex = Path.Combine(iSource, "index.html");
                    outputFile = Path.Combine(folder, "index.html");
                    // The template index.html is copied first and then rewritten in place with the
                    // title and UI changes.
                    File.Copy(iSourceIndex, outputFile, true);

                    // Replace Title
                    var irisSourceIndex = File.ReadAllText(outputFile);

                    // Replace acts only when the template holds this exact title tag; otherwise
                    // the page keeps its own title.
                    var original = "<title>Iris WebApp</title>";
                    var replacement = "<title>Iris " + fileName + "</title>";
                    irisSourceIndex = irisSourceIndex.Replace(original, replacement);

                    // Include UI
                    if (IrisData.UI == false)
                    {
                        // With the UI option off, the script tag that loads the UI bundle is
                        // removed from the page; the ui files are still copied.
                        original = "<script src=\"ui/js/ui.min.js\" id=\"ui\"></script>";
                        irisSourceIndex = irisSourceIndex.Replace(original, "");
                    }

                    try
                    {
                        File.WriteAllText(outputFile, irisSourceIndex);
                    }
                    catch (Exception e)
                    {
                        RhinoApp.WriteLine("There has been an error in writing the Iris file.");
                        RhinoApp.WriteLine(e.Message);

                        return WriteFileResult.Failure;
                    }

                    // DATA
                    // Folder Create
                    string dataFolder= Path.Combine(folder, "data");

                    // The data folder and data/data.js hold the irisdata statement. Each failure
                    // here prints its message and returns Failure, leaving the files already
                    // copied in place.
                    try
                    {
                        Directory.CreateDirectory(dataFolder);
                    }
                    catch (Exception e)
                    {
                        RhinoApp.WriteLine("There has been an error in writing the Iris data directory.");
                        RhinoApp.WriteLine(e.Message);

                        return WriteFileResult.Failure;
                    }

                    string dataPath;

                    // Any exception from Path.Combine is reported as a corrupt path and ends the
                    // export with Failure.
                    try
                    {
                        dataPath = Path.Combine(dataFolder, "data.js");
                    }
                    catch (Exception e)
                    {
                        RhinoApp.WriteLine("Path to JSON data is corrupt.");
                        RhinoApp.WriteLine(e.Message);

                        return WriteFileResult.Failure;
                    }

                    try
                    {
                        File.WriteAllText(dataPath, Json);
                    }
                    catch (Exception e)
                    {
                        RhinoApp.WriteLine("There has been an error in writing Iris data.");
                        RhinoApp.WriteLine(e.Message);

                        return WriteFileResult.Failure;
                    }
                }

                // HTML
                if (IrisData.Export == (int)ExportType.HTML_lb || IrisData.Export == (int)ExportType.HTML)
                {
                    // The single-page export copies index-min.html beside the chosen path as
                    // <fileName>.html and writes the data into that copy.
                    string iHTML = Path.Combine(iSource, "index-min.html");
                    outputFile = Path.Combine(dir, fileName + ".html");

                    try
                    {
                        File.Copy(iHTML, outputFile, true);
                    }
                    catch (Exception e)
                    {
                        RhinoApp.WriteLine("There has been an error in copying the Iris file.");
                        RhinoApp.WriteLine(e.Message);

                        return WriteFileResult.Failure;
                    }
                    
                    // Write Data
                    var irisSource = File.ReadAllText(outputFile);
                    // The data is inlined into the page inside a script tag, as the "var irisdata
                    // = ...;" statement. "</" is written "<\/" so no text in the model ends the tag.
                    var original = "<script id=\"data\"></script>";
                    var replacement = "<script id=\"data\">" + Json.Replace("</", "<\\/") + "</script>";
                    irisSource = irisSource.Replace(original, replacement);

                    // Replace Title
                    original = "<title>Iris WebApp</title>";
                    replacement = "<title>Iris " + fileName + "</title>";
                    irisSource = irisSource.Replace(original, replacement);

                    if (IrisData.UI == false)
                    {
                        // With UI off, the text between the end of the opening ui script tag and
                        // the last </script> in the page is cut, leaving an empty ui script
                        // element. This expects the ui script to be the last one in the page;
                        // since the data was inlined just before, a data tag placed after the ui
                        // tag would be cut as well. Replace removes every occurrence of that text.
                        int indexStart = irisSource.IndexOf("<script id=\"ui\">") + "<script id=\"ui\">".Length;
                        int indexEnd = irisSource.LastIndexOf("</script>");
                        original = irisSource.Substring(indexStart, indexEnd - indexStart);
                        irisSource = irisSource.Replace(original, "");
                    }

                    try
                    {
                        File.WriteAllText(outputFile, irisSource);
                    }
                    catch (Exception e)
                    {
                        RhinoApp.WriteLine("There has been an error in writing the Iris file.");
                        RhinoApp.WriteLine(e.Message);

                        return WriteFileResult.Failure;
                    }                    
                }
                
                // After the loops step equals the object count plus the light count, so this fills
                // the last 10 units reserved in the progress range.
                StatusBar.UpdateProgressMeter(step + 10, true);

                // Launch Browser
                if (IrisData.Export == (int)ExportType.Iris_lb || IrisData.Export == (int)ExportType.HTML_lb)
                {                    
                    // outputFile is the index.html or the .html file here. Both launch cases set it
                    // in the blocks above. With UseShellExecute the file opens in the default
                    // browser.
                    Process.Start(new ProcessStartInfo(outputFile)
                    {
                        WorkingDirectory = Path.GetDirectoryName(outputFile), 
                        UseShellExecute = true
                    });
                }
                
                // Cleared so the next export starts from its own extension instead of this
                // export's type.
                IrisData.Export = null;

                StatusBar.HideProgressMeter();
                
                return WriteFileResult.Success;
            }
            catch (Exception e)
            {
                // Exceptions not handled by the inner blocks end here; the stack trace and the
                // name of the method that threw are printed.
                RhinoApp.WriteLine(e.StackTrace);
                RhinoApp.WriteLine(e.TargetSite.Name);
                return WriteFileResult.Failure;
            }
        }

        /// <summary>
        /// A block instance becomes a group holding the instance transform. Nested instances
        /// recurse into blockChildren.
        /// </summary>
        public void ProcessInstanceObject(InstanceObject instanceObject, RhinoDoc rhinoDocument, List<IIrisElement> childList)
        {
            InstanceDefinition definition = instanceObject.InstanceDefinition;

            // Geometry Parent
            IrisObjectGroup groupChild = new IrisObjectGroup(rhinoDocument.Layers[instanceObject.Attributes.LayerIndex].FullPath);
            groupChild.Name = definition.Name;

            m_pointsInBlock = new Dictionary<string, PointCloud>();
            // ToFloatArray(false) writes the 4x4 transform in column-major order.
            groupChild.Matrix = instanceObject.InstanceXform.ToFloatArray(false);

            // Load array and add to load array
            // [Object, Point] + Material
            List<IIrisElement> blockChildren = new List<IIrisElement>();

            // Children
            foreach (RhinoObject blockObject in definition.GetObjects())
            {
                // A nested instance becomes a group inside this group, with its own matrix.
                if (blockObject is InstanceObject nestedInstance)
                {
                    ProcessInstanceObject(nestedInstance, rhinoDocument, blockChildren);
                }
                else
                {
                    // Other objects are processed into blockChildren instead of the scene list.
                    ProcessObject(blockObject, rhinoDocument, blockChildren, true);
                }
            }

            // [Mesh/Lines]
            foreach (IrisElement el in blockChildren)
            {
                // Each mesh directly in this block takes the instance object's material and layer
                // instead of its own, so a block shows the material and layer of its placement.
                // ProcessMaterial runs once per mesh, each time for the same instance object.
                // Meshes inside nested groups keep what their own instance gave them.
                if (el.Type == "Mesh")
                {
                    Guid groupGeoMatGuid = ProcessMaterial(instanceObject, rhinoDocument);
                    ((IrisObjectMesh)el).Material = groupGeoMatGuid;
                    ((IrisObjectMesh)el).UserData["Scene"]["Layer"] = rhinoDocument.Layers[instanceObject.Attributes.LayerIndex].FullPath;
                }
            }

            // [PointCloud]
            foreach (KeyValuePair<string, PointCloud> kp in m_pointsInBlock)
            {
                // Each collected point cloud becomes a geometry buffer and a new point material,
                // both added straight to the output lists, and a points child linked to them by
                // their Uuids.
                IrisGeometryBuffer groupGeoPoints = new IrisGeometryBuffer(kp.Value);
                IrisPointCloudMaterial groupGeoPointsMat = new IrisPointCloudMaterial();

                IrisObjectPoints groupPoints = new IrisObjectPoints(groupGeoPoints.Uuid, groupGeoPointsMat.Uuid, kp.Key);

                m_geometry.Add(groupGeoPoints);
                m_materials.Add(groupGeoPointsMat);

                blockChildren.Add(groupPoints);
            }

            // Children are attached only after the point clouds are appended, so the group holds
            // meshes, curves, nested groups and points together.
            groupChild.Children = blockChildren;

            // Add to scene
            childList.Add(groupChild);
        }

        // childList = m_children, isBlock is true if Block Instance
        public void ProcessObject(RhinoObject rhinoObject, RhinoDoc rhinoDocument, List<IIrisElement> childList, bool isBlock)
        {
            // Geometry
            // Points - Point
            // Curves
            // Meshes
            // PointClouds

            IrisGeometry geo = new IrisGeometry();
            // mesh gathers every render mesh part of the object, so one geometry is written per
            // object. boundingBox marks objects whose box joins m_boundingBox; custom and skip are
            // set only when render primitives were found, and skip keeps the type switch below
            // from running for them.
            Mesh mesh = new Mesh();
            Mesh[] meshes;
            bool boundingBox = false;
            bool custom = false;
            bool skip = false;

            // Types met here are reported once processing is done. The list is made per call, so
            // every unsupported object prints its own message.
            List<string> typeNotSupported = new List<string>();

            // Object Output
            // Mesh Convert or Mesh Objects
            if (rhinoObject.ObjectType == ObjectType.Curve || rhinoObject.IsMeshable(MeshType.Render))
            {
                // Render primitives are requested for the active viewport, so the export needs an
                // active view. A non-null list wins over the object's own render meshes. A curve
                // enters this block too; when it gives no render primitives and is not meshable,
                // mesh gets no faces and the switch below writes it as a line.
                ViewportInfo activeViewport = new ViewportInfo(rhinoDocument.Views.ActiveView.MainViewport);
                RenderPrimitiveList renderList = rhinoObject.GetRenderPrimitiveList(activeViewport, false);

                if (renderList != null)
                {
                    custom = true;
                    skip = true;
                    meshes = renderList.ToMeshArray();
                    foreach (Mesh part in meshes)
                    {
                        mesh.Append(part);
                    }
                    boundingBox = true;
                }
                else if (!custom && rhinoObject.IsMeshable(MeshType.Render))
                {
                    // Reached only when there were no render primitives.
                    meshes = rhinoObject.GetMeshes(MeshType.Render);
                    // Meshable is true but no mesh exists so we lazy load them

                    if (meshes.Length == 0)
                    {
                        rhinoObject.CreateMeshes(MeshType.Render, MeshingParameters.Default, false);
                        meshes = rhinoObject.GetMeshes(MeshType.Render);
                    }
                    
                    foreach (Mesh part in meshes)
                    {
                        mesh.Append(part);
                    }

                    boundingBox = true;
                }

                // Output
                if (mesh.Faces.Count > 0)
                {
                    // Geometry
                    // Check IrisGeometry.cs for more details
                    geo = new IrisGeometry(mesh, IrisData.Export == (int)ExportType.JSON);

                    // Material
                    // Iris uses matID to connect geometry and material
                    // ProcessMaterial will match Rhino Object to a Rhino Material by Layer or MatID
                    // MatID
                    Guid matID = ProcessMaterial(rhinoObject, rhinoDocument);
                    // The geometry above is built with its second argument true only for JSON
                    // exports. User strings from the geometry and from the object attributes are
                    // passed to the mesh child separately.
                    NameValueCollection geometryUserStrings = rhinoObject.Geometry.GetUserStrings();
                    NameValueCollection objectUserStrings = rhinoObject.Attributes.GetUserStrings();

                    // Create Iris Mesh
                    // Name references original RhinoObject Name in Identifier
                    IrisObjectMesh meshChild = new IrisObjectMesh(
                        m_geometryCollection.AddIfNew(geo), matID, rhinoObject.Name, rhinoDocument.Layers[rhinoObject.Attributes.LayerIndex].FullPath, geometryUserStrings, objectUserStrings);

                    meshChild.SetId(rhinoObject.Id);

                    // childList will create hierarchy
                    childList.Add(meshChild);
                }
            }

            // NURBS Type Objects
            // ObjectType is used for Lights, Blocks, etc.
            if (!skip && !rhinoObject.IsMeshable(MeshType.Render))
            {
                // This switch runs for objects that gave no render primitives and are not
                // meshable: points, point clouds, curves, lights, clipping planes, annotations and
                // other types. A meshable object that produced no faces matches neither path and
                // adds nothing.
                switch (rhinoObject.ObjectType)
                {
                    case ObjectType.Point:
                        {
                            PointObject pObj = rhinoObject as PointObject;
                            boundingBox = true;

                            // Points can hold custom color info we can build material on the fly
                            IrisGeometryBuffer pointGeo = new IrisGeometryBuffer(pObj.PointGeometry.Location, rhinoObject.Attributes.DrawColor(rhinoDocument));
                            // Points and point clouds get their point material through AddIfNew;
                            // the point color goes into the geometry buffer, not the material.
                            Guid pointMatId = m_pointMaterials.AddIfNew(new IrisPointCloudMaterial());

                            // Iris Object
                            IrisObjectPoints pointChild = new IrisObjectPoints(pointGeo.Uuid, pointMatId, rhinoDocument.Layers[rhinoObject.Attributes.LayerIndex].FullPath, rhinoObject);

                            m_geometry.Add(pointGeo);
                            childList.Add(pointChild);
                            break;
                        }
                    case ObjectType.PointSet:
                        {
                            boundingBox = true;

                            IrisGeometryBuffer pointsGeo = new IrisGeometryBuffer((rhinoObject as PointCloudObject).PointCloudGeometry);
                            Guid pointsMatId = m_pointMaterials.AddIfNew(new IrisPointCloudMaterial());

                            IrisObjectPoints pointsChild = new IrisObjectPoints(pointsGeo.Uuid, pointsMatId, rhinoDocument.Layers[rhinoObject.Attributes.LayerIndex].FullPath, rhinoObject);

                            m_geometry.Add(pointsGeo);
                            childList.Add(pointsChild);

                            break;
                        }
                    case ObjectType.Curve:
                        {
                            boundingBox = true;
                            geo = new IrisGeometry(rhinoObject.Geometry as Curve);

                            // The line material is built from the draw color and plot weight and
                            // registered through AddIfNew, while the curve geometry goes straight
                            // into m_geometry.
                            IrisLineMaterial curveMat = new IrisLineMaterial(rhinoObject.Attributes.DrawColor(rhinoDocument), rhinoObject.Attributes.PlotWeight);
                            Guid curveMatId = m_lineMaterials.AddIfNew(curveMat);

                            IrisObjectCurve crvChild = new IrisObjectCurve(geo.Uuid, curveMatId, rhinoDocument.Layers[rhinoObject.Attributes.LayerIndex].FullPath, rhinoObject);

                            m_geometry.Add(geo);
                            childList.Add(crvChild);
                            break;
                        }
                    case ObjectType.Light:
                        boundingBox = true;
                        LightObject light = rhinoObject as LightObject;

                        // Every light type shown here clears m_defaultLighting, which starts true,
                        // so the default light is only added to a model without lights.
                        if (light.LightGeometry.IsPointLight)
                        {
                            m_defaultLighting = false;

                            // Point lights are built from location, intensity and diffuse color;
                            // directional and spot lights take the whole light object.
                            IrisObjectPointLight pLight = new IrisObjectPointLight(
                                new[] { light.LightGeometry.Location.X, light.LightGeometry.Location.Y, light.LightGeometry.Location.Z },
                                light.LightGeometry.Intensity,
                                light.LightGeometry.Diffuse);

                            childList.Add(pLight);
                        }
                        else if (light.LightGeometry.IsDirectionalLight)
                        {
                            m_defaultLighting = false;

                            IrisObjectDirectionalLight dLight =
                                new IrisObjectDirectionalLight(light);

                            childList.Add(dLight);
                        }
                        else if (light.LightGeometry.IsSpotLight)
                        {
                            IrisObjectSpotLight spotlight = new IrisObjectSpotLight(light);
                            m_defaultLighting = false;
                            childList.Add(spotlight);
                        }

                        // Light types other than point, directional and spot add no child and
                        // leave m_defaultLighting as it was.
                        break;

                    // Clipping planes add no child here; TraverseModel collects them into
                    // m_planes, and only their box is counted.
                    case ObjectType.ClipPlane:
                        boundingBox = true;
                        break;

                    case ObjectType.Annotation:
                        boundingBox = true;

                        AnnotationObjectBase annoObj = rhinoObject as AnnotationObjectBase;

                        if (annoObj == null) { break; }

                        // The switch compares the string from Geometry.ToString() with full type
                        // names. Leaders match but add nothing, and annotation types matching
                        // neither name are reported as not supported.
                        string geoType = rhinoObject.Geometry.ToString();

                        switch (geoType)
                        {
                            case "Rhino.Geometry.Leader":
                                break;
                            case "Rhino.Geometry.TextEntity":
                            {
                                TextEntity textObj = rhinoObject.Geometry as TextEntity;

                                // Font glyph files are read from Resources/fonts beside the
                                // plug-in assembly, the same Resources tree the web app is copied
                                // from.
                                string sourcePath =
                                    Path.Combine(
                                        Path.Combine(
                                            Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                                            "Resources"),
                                        "fonts");

                                var font = new IrisFont();
                                font.Name = textObj.Font.FaceName;

                                // Resources
                                var fontFiles = Directory.GetFiles(sourcePath);
                                var fontFile = "";
                                // A font file is chosen when its path contains the face name, and
                                // the first match wins; with no match Arial_Regular.json is used.
                                if (fontFiles.Where(f => f.Contains(font.Name)).Any())
                                {
                                    fontFile = Path.GetFileName(fontFiles.Where(f => f.Contains(font.Name)).First());
                                }
                                else
                                {
                                    fontFile = "Arial_Regular.json";
                                }

                                // The glyph file is read and parsed for every text object;
                                // m_fonts.AddIfNew then returns the Guid stored as the text's
                                // Glyphs.
                                font.Glyphs = JsonConvert.DeserializeObject(File.ReadAllText(Path.Combine(sourcePath, fontFile)));

                                IrisTextGeometryData geoData = new IrisTextGeometryData
                                {
                                    Size = textObj.TextHeight,
                                    Height = 0f,
                                    Glyphs = m_fonts.AddIfNew(font)
                                };

                                string text = textObj.Text;

                                // Fix for new lines from Windows
                                if (text.Contains(Environment.NewLine))
                                {
                                    // \r\n, a lone \r and \n all become \n, so "A\r\nB" turns into
                                    // "A\nB". The test uses Environment.NewLine, so the
                                    // replacement runs only when the text holds that sequence.
                                    text = Regex.Replace(text, @"\r\n?|\n", "\n");
                                }

                                IrisGeometryText geoText = new IrisGeometryText(text, geoData) { Data = geoData };

                                // Text gets a basic material in the object's draw color.
                                IrisBasicMaterial geoMat = new IrisBasicMaterial("", IrisMethods.ColorToRGB(rhinoObject.Attributes.DrawColor(rhinoDocument)));
                                Guid textMatId = m_basicMaterials.AddIfNew(geoMat);

                                m_geometry.Add(geoText);
                                // Text geometry lies on the world XY plane; this transform moves
                                // it onto the text entity's plane and becomes the child's matrix
                                // in column-major order.
                                Transform transform = Transform.PlaneToPlane(Plane.WorldXY, textObj.Plane);

                                IrisObjectMesh textChild = new IrisObjectMesh(geoText.Uuid, textMatId, rhinoObject.Name, rhinoDocument.Layers[rhinoObject.Attributes.LayerIndex].FullPath, transform.ToFloatArray(false));

                                childList.Add(textChild);
                                break;
                            }
                            default:
                            {
                                // The full type name of the geometry is what the "not supported"
                                // message shows.
                                string annotationType = rhinoObject.Geometry.GetType().ToString();
                                if (!typeNotSupported.Contains(annotationType))
                                {
                                    typeNotSupported.Add(annotationType);
                                }

                                break;
                            }
                        }
                        break;

                    default:
                    {
                        // Any other object type is reported by its ObjectType name and adds
                        // nothing to the scene.
                        string type = rhinoObject.ObjectType.ToString();
                        if (!typeNotSupported.Contains(type))
                        {
                            typeNotSupported.Add(type);
                        }

                        break;
                    }
                }
            }

            // Precalculated Bounding Box = May speed up export and navigation preview setup
            if (boundingBox)
            {
                // GetBoundingBox(true) asks for an accurate box; every object with boundingBox set
                // widens m_boundingBox, which later builds the default light.
                BoundingBox objectBox = rhinoObject.Geometry.GetBoundingBox(true);
                m_boundingBox.Union(objectBox);
            }

            // Unused object output messages
            foreach (string s in typeNotSupported)
            {
                RhinoApp.WriteLine("{0} not supported.", s);
            }
        }

        /// <summary>
        /// Finds the Rhino material an object renders with, converts it and its usable textures
        /// into Iris entries, and returns the Guid a mesh stores to refer to that material. A
        /// material with shine above zero becomes a Phong material and any other a Lambert
        /// material; an object with no usable material gets a Lambert material in its layer color.
        /// </summary>
        public Guid ProcessMaterial(RhinoObject rhinoObject, RhinoDoc rhinoDocument)
        {
            // Matches Rhino materials
            // Material can be Materials Tables in one-to-one match or Object/Layer Mat

            // Get an Material or null
            Material material = new Material();

            // Default = WorldMaterialIndex
            // LayerMaterialIndex - Index of the object's layer's rendering material, -1 if no material is assigned
            // MaterialIndex - Index of material parameters to use if the material source is ObjectMaterialSource::MaterialFromObject

            int matID = -1; // bugfix: fixes default throw if -1 bug

            // Layer, object and parent sources each give an index into the document's material
            // table; any other source leaves -1.
            if (rhinoObject.Attributes.MaterialSource == ObjectMaterialSource.MaterialFromLayer)
            {
                matID = rhinoDocument.Layers[rhinoObject.Attributes.LayerIndex].RenderMaterialIndex;
            }
            else if (rhinoObject.Attributes.MaterialSource == ObjectMaterialSource.MaterialFromObject)
            {
                matID = rhinoObject.Attributes.MaterialIndex;
            }
            else if (rhinoObject.Attributes.MaterialSource == ObjectMaterialSource.MaterialFromParent)
            {
                matID = rhinoObject.Attributes.MaterialIndex;
            }

            // An index outside the table, including -1, falls back to Default() on a new material
            // and sets matID to -1, which leads to the layer-colored branch unless that material
            // has textures. Index 5 with three materials in the table counts as no material.
            if (matID < 0 || matID >= rhinoDocument.Materials.Count)
            {
                matID = -1;
                material.Default();
            }
            else
            {
                material = rhinoDocument.Materials[matID];
            }

            IrisImage image = new IrisImage();
            IrisTexture texture = new IrisTexture();

            Guid matGuid = Guid.Empty;
            // Each texture slot whose file is found and is a .jpg, .jpeg or .png becomes an image,
            // a texture and a mapIndex entry under its map type.
            Texture[] textures = material.GetTextures();
            Dictionary<string, Guid> mapIndex = new Dictionary<string, Guid>();
            List<int> wrap = new List<int>();
            List<double> repeat = new List<double>();
            string filePath = "";

            if (textures.Length > 0)
            {
                // Bitmap Texture
                // Bitmap Texture has Filename and Offset
                // Bump Texture has Filename and Offset
                // Transparency Texture has Filename and Offset
                foreach (Texture rhinoTexture in textures)
                {
                    // wrap, repeat and filePath are reused for each texture, so they are cleared
                    // before each one.
                    wrap.Clear();
                    repeat.Clear();
                    filePath = "";

                    Guid imageGuid;
                    Guid textureGuid;

                    string imageUrl = "";

                    string imageExt;
                    string mapType = "";

                    // Types
                    switch (rhinoTexture.TextureType)
                    {
                        case TextureType.Bitmap:
                            // Each case looks up the material's single texture slot of that type,
                            // not rhinoTexture itself.
                            rhinoDocument.Bitmaps.Find(material.GetBitmapTexture().FileName, true, out filePath);
                            mapType = "bitmap";
                            break;
                        case TextureType.Bump:
                            rhinoDocument.Bitmaps.Find(material.GetBumpTexture().FileName, true, out filePath);
                            mapType = "bump";
                            break;
                        case TextureType.Transparency:
                            rhinoDocument.Bitmaps.Find(material.GetTransparencyTexture().FileName, true, out filePath);
                            mapType = "transparency";
                            break;
                    }

                    if (String.IsNullOrEmpty(mapType))
                    {
                        // This branch only runs when the texture type matched none of the cases
                        // above. 86 is the environment texture's type.
                        if ((int)rhinoTexture.TextureType == 86)
                        {
                            rhinoDocument.Bitmaps.Find(material.GetEnvironmentTexture().FileName, true, out filePath);
                            mapType = "environment";
                        }
                    }

                    // filePath stays empty when the file is not found or the type matched nothing.
                    if (String.IsNullOrEmpty(filePath))
                    {
                        RhinoApp.WriteLine("WARNING: " + mapType + " texture resource not found on this disk.");
                        RhinoApp.WriteLine("Export will continue, but archive will not include this resource.");
                    }
                    else
                    {
                        imageExt = Path.GetExtension(filePath).ToLowerInvariant();

                        // The extension was lowered first, so .PNG passes as well. Other formats
                        // are skipped with a warning; the material is still built, only without
                        // that map.
                        if (imageExt != ".jpg" && imageExt != ".jpeg" && imageExt != ".png")
                        {
                            RhinoApp.WriteLine("WARNING: Only .png or .jpg resources are supported.");
                            RhinoApp.WriteLine("Export will continue, but archive will not include this resource");
                        }
                        else
                        {
                            // The image is registered first; its Guid and the Url stored in
                            // m_images under that Guid are what the texture points to.
                            image = new IrisImage(filePath);
                            imageGuid = m_images.AddIfNew(image);
                            imageUrl = m_images.FindById(imageGuid).Url;
                            
                            // Each axis gets 1000 when Rhino repeats it and 1001 otherwise, U
                            // first, then V.
                            wrap.Add(rhinoTexture.WrapU == TextureUvwWrapping.Repeat ? 1000 : 1001);
                            wrap.Add(rhinoTexture.WrapV == TextureUvwWrapping.Repeat ? 1000 : 1001);
                            
                            // The repeat values are the first two diagonal entries of the
                            // texture's UVW transform; a transform that scales U by 4 and V by 2
                            // without rotation gives repeat [4, 2].
                            repeat.Add(rhinoTexture.UvwTransform.M00);
                            repeat.Add(rhinoTexture.UvwTransform.M11);
                            
                            if (mapType == "environment")
                            {
                                texture = new IrisTexture(imageGuid, imageUrl, wrap.ToArray(), repeat.ToArray(), 305);
                            }
                            else
                            {
                                texture = new IrisTexture(imageGuid, imageUrl, wrap.ToArray(), repeat.ToArray(),
                                    300);
                            }

                            textureGuid = m_textures.AddIfNew(texture);

                            // mapIndex maps a map type to its texture Guid and is handed to the
                            // Phong or Lambert constructor, which is how the material refers to
                            // its maps.
                            mapIndex.Add(mapType, textureGuid);
                        }
                    }
                }

                // Rhino can interpret Phong, Lambert, and Basic types (compared to Threejs's 20+ types)

                // Rhino Shine [0-255] to Threejs [0-1]
                // Use Phong
                if (material.Shine > 0)
                {
                    // When the material has texture slots it is built with mapIndex, even if that
                    // stayed empty because no file was usable.
                    IrisPhongMaterial phongMat = new IrisPhongMaterial(material, mapIndex, 2);
                    matGuid = m_phongMaterials.AddIfNew(phongMat);
                }
                // Use Lambert
                else
                {
                    IrisLambertMaterial lambertMat = new IrisLambertMaterial(material, mapIndex, 2);
                    matGuid = m_lambertMaterials.AddIfNew(lambertMat);
                }
            }
            // Rhino But Has Material - Concept
            else if (matID != -1)
            {
                // Rhino Shine [0-255] to Threejs [0-1]
                // Use Phong
                if (material.Shine > 0)
                {
                    // The same Phong or Lambert choice without maps, for a material from the table
                    // that has no textures.
                    IrisPhongMaterial phongMat = new IrisPhongMaterial(material, 2);
                    matGuid = m_phongMaterials.AddIfNew(phongMat);
                }
                // Use Lambert
                else
                {
                    IrisLambertMaterial lambertMat = new IrisLambertMaterial(material, 2);
                    matGuid = m_lambertMaterials.AddIfNew(lambertMat);
                }
            }
            // No Material = Default
            else
            {
                // With no usable material the layer color becomes the diffuse color, except that a
                // black layer gives mid-gray 150, 150, 150. The material passes through AddIfNew,
                // which returns the Guid to store.
                if (rhinoDocument.Layers[rhinoObject.Attributes.LayerIndex].Color.ToArgb() == Color.Black.ToArgb())
                {
                    material.DiffuseColor = Color.FromArgb(150, 150, 150);
                }
                else
                {
                    material.DiffuseColor = rhinoDocument.Layers[rhinoObject.Attributes.LayerIndex].Color;
                }
                IrisLambertMaterial lambertMat = new IrisLambertMaterial(material, 2);
                matGuid = m_lambertMaterials.AddIfNew(lambertMat);
            }

            return matGuid;
        }
        #endregion
    }
}
