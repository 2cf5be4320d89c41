namespace Iris
{
    /// <summary>
    /// The scene file's IrisGeometrys, each written once.
    /// </summary>
    public class IrisGeometryCollection : IrisCollection<IrisGeometry>
    {
    }
}
