namespace Iris
{
    /// <summary>
    /// A light of the scene.
    /// </summary>
    public interface IIrisObjectLight : IIrisElement
    {
    }
}
