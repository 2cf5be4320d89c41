namespace Iris
{
    /// <summary>
    /// The scene file's IrisBasicMaterials, each written once.
    /// </summary>
    public class IrisBasicMaterialCollection : IrisCollection<IrisBasicMaterial>
    {
    }
}
