namespace Iris
{
    /// <summary>
    /// The scene file's IrisPhongMaterials, each written once.
    /// </summary>
    public class IrisPhongMaterialCollection : IrisCollection<IrisPhongMaterial>
    {
    }
}
