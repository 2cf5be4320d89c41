namespace Iris
{
    /// <summary>
    /// The scene file's IrisLineMaterials, each written once.
    /// </summary>
    public class IrisLineMaterialCollection : IrisCollection<IrisLineMaterial>
    {
    }
}
