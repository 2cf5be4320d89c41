namespace Iris
{
    /// <summary>
    /// A three.js material of the scene file.
    /// </summary>
    public interface IIrisMaterial : IIrisElement
    {
    }
}
