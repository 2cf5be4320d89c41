namespace Iris
{
    /// <summary>
    /// The scene file's IrisPointCloudMaterials, each written once.
    /// </summary>
    public class IrisPointCloudMaterialCollection : IrisCollection<IrisPointCloudMaterial>
    {
    }
}
