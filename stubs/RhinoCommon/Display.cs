// Stand-in for Rhino's API: the document's views and their viewports, as data holders.
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.Display
{
    public class RhinoView
    {
        public RhinoView(RhinoViewport mainViewport) { MainViewport = mainViewport; }

        public RhinoViewport MainViewport { get; }
    }

    /// <summary>
    /// A live viewport; its camera is held as a ViewportInfo holds it.
    /// </summary>
    public class RhinoViewport : ViewportInfo
    {
        public string Name { get; set; }

        public Point3d CameraTarget
        {
            get => TargetPoint;
            set => TargetPoint = value;
        }

        public bool GetCameraAngle(out double halfDiagonalAngle, out double halfVerticalAngle, out double halfHorizontalAngle) =>
            GetCameraAngles(out halfDiagonalAngle, out halfVerticalAngle, out halfHorizontalAngle);
    }
}
