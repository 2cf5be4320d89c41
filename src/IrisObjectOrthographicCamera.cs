/*
 * Builds an orthographic camera description for JSON output, either from a live Rhino viewport or
 * from a view saved in a 3dm file. Both paths fill the same fields the same way: a fixed-height
 * frustum scaled by the viewport aspect, fixed near and far planes, a translation-only matrix at
 * the camera location, and the camera target in user data under "Target". In each path the default
 * constructor runs first and sets Type.
 */
using System;
using Newtonsoft.Json;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using System.Collections.Generic;

namespace Iris
{
    public class IrisObjectOrthographicCamera : IrisElement
    {
        // Camera Properties
        [JsonProperty(PropertyName = "name")]
        public string Name { get; private set; }

        [JsonProperty(PropertyName = "left")]
        public double Left { get; private set; }

        [JsonProperty(PropertyName = "right")]
        public double Right { get; private set; }

        [JsonProperty(PropertyName = "top")]
        public double Top { get; private set; }

        [JsonProperty(PropertyName = "bottom")]
        public double Bottom { get; private set; }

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
        public IrisObjectOrthographicCamera()
        {
            Type = "OrthographicCamera";
        }

        /// <summary>
        /// Constructor for viewport orthographic camera. Set up placeholder values.
        /// </summary>
        /// <param name="viewport"></param>
        public IrisObjectOrthographicCamera(RhinoViewport viewport) : this()
        {
            // Sixteen values with an identity rotation and the camera location in the three values
            // before the final 1, which is the translation slot of a column-major 4x4 matrix. The
            // matrix carries no rotation, so the view direction can only be recovered from this
            // location together with the target stored in UserData.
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

            Name = viewport.Name;
            // The frustum height is fixed at 300 and the width is scaled by aspect. An aspect of 1.5
            // gives Left -225 and Right 225, with Top 150 and Bottom -150.
            Left = 300 * viewport.FrustumAspect / -2;
            Right = 300 * viewport.FrustumAspect / 2;
            // 300 / 2 and 300 / -2 are integer divisions that give exactly 150 and -150 before
            // widening to double, so the vertical extent never depends on the viewport.
            Top = 300 / 2;
            Bottom = 300 / -2;
            // Near and far are fixed at 1 and 100000 whatever the viewport's own settings.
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
        public IrisObjectOrthographicCamera(ViewInfo viewInfo) : this()
        {
            // The camera location, aspect and target all come from the saved view's ViewportInfo,
            // with TargetPoint taking the place of the live viewport's CameraTarget.
            var viewportInfo = viewInfo.Viewport;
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

            Name = viewInfo.Name;
            // Same fixed sizing as the viewport path: an aspect of 2 gives Left -300 and Right
            // 300, with Top 150 and Bottom -150.
            Left = 300 * viewportInfo.FrustumAspect / -2;
            Right = 300 * viewportInfo.FrustumAspect / 2;
            Top = 300 / 2;
            Bottom = 300 / -2;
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
