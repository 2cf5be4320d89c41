namespace Iris
{
    /// <summary>
    /// The scene file's IrisFonts, each written once.
    /// </summary>
    public class IrisFontCollection : IrisCollection<IrisFont>
    {
    }
}
