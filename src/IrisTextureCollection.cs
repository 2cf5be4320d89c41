namespace Iris
{
    /// <summary>
    /// The scene file's IrisTextures, each written once.
    /// </summary>
    public class IrisTextureCollection : IrisCollection<IrisTexture>
    {
    }
}
