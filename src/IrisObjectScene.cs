/*
 * Represents the root scene for JSON output: its children, matrix and background colour, plus a
 * UserData map that the Write methods fill one section at a time. Each Write method adds its own
 * key with Dictionary.Add, so calling any of them twice on one scene throws ArgumentException. The
 * order of calls only decides insertion order.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Rhino;
using Rhino.Render;
using Rhino.Geometry;
using Rhino.ApplicationSettings;
using Rhino.DocObjects;
using System.Linq;

namespace Iris
{
    public class IrisObjectScene : IrisElement
    {
        // Scene variables
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "matrix")]
        public IList<float> Matrix { get; set; }

        [JsonProperty(PropertyName = "children")]
        public IList<IIrisElement> Children { get; set; }

        // Background values
        [JsonProperty(PropertyName = "background", DefaultValueHandling = DefaultValueHandling.Include)]
        public int BackgroundColor { get; set; }

        [JsonProperty(PropertyName = "userData")]
        public Dictionary<string, Dictionary<string, object>> UserData { get; private set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public IrisObjectScene()
        {
            Type = "Scene";
            // The background is read from the application's viewport background colour when the
            // scene is constructed.
            BackgroundColor = IrisMethods.ColorToRGB(AppearanceSettings.ViewportBackgroundColor);
            UserData = new Dictionary<string, Dictionary<string, object>>();
        }

        /// <summary>
        /// Write layer visibility relationship data to user data
        /// </summary>
        /// <param name="document"></param>
        public void WriteLayers(RhinoDoc document)
        {
            Dictionary<string, object> userLayers = new Dictionary<string, object>();

            foreach (Layer layer in document.Layers.OrderBy(l => l.SortIndex).ToList())
            {
                // A layer is kept only if it has a name, holds at least one object, is not deleted
                // and its full path is not already recorded. For a repeated path, the first layer
                // in SortIndex order wins.
                if (layer.Name != null && document.Objects.FindByLayer(layer).Length > 0 && !userLayers.ContainsKey(layer.FullPath) && !layer.IsDeleted)
                {
                    userLayers.Add(layer.FullPath, layer.IsVisible);
                }
            }

            UserData.Add("Layers", userLayers);
        }

        /// <summary>
        /// Write colors to user data
        /// </summary>
        public void WriteBackground()
        {
            Dictionary<string, object> userBackground = new Dictionary<string, object>();
            var color = AppearanceSettings.ViewportBackgroundColor;
            // The mask drops the alpha byte and X6 pads to six hex digits: ARGB 0xFFFF8000 becomes
            // "#FF8000" and opaque blue 0xFF0000FF becomes "#0000FF".
            userBackground.Add("background", $"#{color.ToArgb() & 0x00ffffff:X6}");
            UserData.Add("Background", userBackground);
        }

        public void WritePlanes(IEnumerable<IIrisElement> planes)
        {
            Dictionary<string, object> planeUserData = new Dictionary<string, object>();

            int iter = 1;
            // The foreach casts each element to IrisObjectCPlane, so any other element type throws
            // InvalidCastException.
            foreach (IrisObjectCPlane plane in planes)
            {
                // Only empty names are replaced, and the counter advances only for them: unnamed,
                // named, unnamed gives Plane_1 and Plane_2. A name already in the dictionary makes
                // Add throw.
                if (plane.Name == "")
                {
                    plane.SetName("Plane_" + iter);
                    iter++;
                }
                planeUserData.Add(plane.Name, plane);
            }

            UserData.Add("Planes", planeUserData);
        }

        public void WritePositions(RhinoDoc document)
        {
            // With no named positions, no "Positions" section is written at all.
            if (document.NamedPositions.Count == 0)
                return;
            Dictionary<string, object> namedPositionsDataByName = new Dictionary<string, object>();

            foreach (var id in document.NamedPositions.Ids)
            {
                List<float[]> transforms = new List<float[]>();
                foreach (var objectId in document.NamedPositions.ObjectIds(id))
                {
                    Transform transform = new Transform();
                    document.NamedPositions.ObjectXform(id, objectId, ref transform);
                    // false requests column-major order, the same layout as the matrix arrays
                    // built in the camera and light classes.
                    transforms.Add(transform.ToFloatArray(false));
                }

                // Positions is built in the order of the ObjectIds enumeration above, so it lines
                // up index by index with this second ObjectIds call when both return the same
                // order.
                var position = new IrisObjectPosition
                {
                    Name = document.NamedPositions.Name(id),
                    ObjectIds = document.NamedPositions.ObjectIds(id),
                    Positions = transforms.ToArray()
                };

                namedPositionsDataByName.Add(position.Name, position);
            }

            UserData.Add("Positions", namedPositionsDataByName);
        }

        public void WriteAnalytics()
        {
            Dictionary<string, object> analytics = new Dictionary<string, object>();
            analytics.Add("appName", Properties.Settings.Default.IrisAppName);
            analytics.Add("appId", Properties.Settings.Default.IrisAppId);
            analytics.Add("appVersion", Properties.Settings.Default.IrisPluginVersion);
            // The Rhino version is the executable version followed by a dot and the service
            // release number.
            analytics.Add("rhinoVersion", RhinoApp.ExeVersion.ToString() + "." + RhinoApp.ExeServiceRelease.ToString());

            UserData.Add("Analytics", analytics);
        }

        public void WriteNavigation()
        {
            Dictionary<string, object> navSettingsDict = new Dictionary<string, object>();
            navSettingsDict.Add("waypointNav", Properties.Settings.Default.CheckNavigation);

            UserData.Add("Navigation", navSettingsDict);
        }
    }
}
