namespace Iris
{
    /// <summary>
    /// The scene file's IrisLambertMaterials, each written once.
    /// </summary>
    public class IrisLambertMaterialCollection : IrisCollection<IrisLambertMaterial>
    {
    }
}
