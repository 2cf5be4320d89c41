/*
 * Builds a perspective camera description for JSON output from a live Rhino viewport or a view
 * saved in a 3dm file. Each path derives the vertical field of view in degrees from the viewport's
 * half vertical angle and copies the frustum aspect. It fixes near and far at 1 and 100000, places
 * the camera location in a translation-only matrix and stores the target point under "Target" in
 * user data.
 */
using Newtonsoft.Json;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using System.Collections.Generic;

namespace Iris
{
    public class IrisObjectPerspectiveCamera : IrisElement
    {
        // Camera Properties
        [JsonProperty(PropertyName = "name")]
        public string Name { get; private set; }

        [JsonProperty(PropertyName = "fov")]
        public double Fov { get; private set; }

        [JsonProperty(PropertyName = "aspect")]
        public double Aspect { get; private set; }

        [JsonProperty(PropertyName = "near")]
        public double Near { get; private set; }

        [JsonProperty(PropertyName = "far")]
        public double Far { get; private set; }

        [JsonProperty(PropertyName = "userData")]
        public Dictionary<string, Dictionary<string, object>> UserData { get; private set; }

        [JsonProperty(PropertyName = "matrix")]
        public IList<double> Matrix { get; private set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public IrisObjectPerspectiveCamera()
        {
            Type = "PerspectiveCamera";
        }

        /// <summary>
        /// Constructor for viewport perspective camera. Set up placeholder values.
        /// </summary>
        /// <param name="viewport"></param>
        public IrisObjectPerspectiveCamera(RhinoViewport viewport) : this()
        {
            // The location fills the translation slot of a column-major 4x4 matrix. Rotation stays
            // identity, so orientation is carried only by the target in UserData.
            double[] matrix =
            {
                1,0,0,0,
                0,1,0,0,
                0,0,1,0,
                viewport.CameraLocation.X,
                viewport.CameraLocation.Y,
                viewport.CameraLocation.Z,
                1
            };

            // The value landing in halfVerticalAngle is half the vertical view angle, in radians.
            viewport.GetCameraAngle(out _, out double halfVerticalAngle, out _);

            Name = viewport.Name;
            // The half angle is doubled to the full vertical angle and converted to degrees: a
            // half angle of 0.3927 radians (22.5 degrees) gives Fov 45.
            Fov = RhinoMath.ToDegrees(halfVerticalAngle * 2);
            // Aspect is copied as is; since Fov is vertical, the width of the view follows from
            // the two together.
            Aspect = viewport.FrustumAspect;
            Near = 1;
            Far = 100000;
            UserData = new Dictionary<string, Dictionary<string, object>>
            {
                {"Target", new Dictionary<string, object>
                {
                    { "tX", viewport.CameraTarget.X },
                    { "tY", viewport.CameraTarget.Y },
                    { "tZ", viewport.CameraTarget.Z }
                } }
            };
            Matrix = matrix;
        }

        /// <summary>
        /// Constructor for 3dm file saved view. Best information.
        /// </summary>
        /// <param name="viewInfo"></param>
        public IrisObjectPerspectiveCamera(ViewInfo viewInfo) : this()
        {
            // All values in this path come from the saved ViewportInfo, whose TargetPoint plays
            // the part of the live viewport's CameraTarget.
            ViewportInfo viewportInfo = viewInfo.Viewport;
            double[] matrix =
            {
                1,0,0,0,
                0,1,0,0,
                0,0,1,0,
                viewportInfo.CameraLocation.X,
                viewportInfo.CameraLocation.Y,
                viewportInfo.CameraLocation.Z,
                1
            };

            // The ViewportInfo form of the call, GetCameraAngles, fills the same half vertical
            // angle used for Fov; the other two outputs are discarded.
            viewInfo.Viewport.GetCameraAngles(out _, out double halfVerticalAngle, out _);

            Name = viewInfo.Name;
            Fov = RhinoMath.ToDegrees(halfVerticalAngle * 2);
            Aspect = viewportInfo.FrustumAspect;
            Near = 1;
            Far = 100000;
            UserData = new Dictionary<string, Dictionary<string, object>>
            {
                {"Target", new Dictionary<string, object>
                {
                    { "tX", viewportInfo.TargetPoint.X },
                    { "tY", viewportInfo.TargetPoint.Y },
                    { "tZ", viewportInfo.TargetPoint.Z }
                } }
            };
            Matrix = matrix;
        }
    }
}
