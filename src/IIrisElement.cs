using System;

namespace Iris
{
    /// <summary>
    /// Anything written into the scene file under a uuid: geometries, materials, scene objects.
    /// </summary>
    public interface IIrisElement
    {
        Guid Uuid { get; }

        string Type { get; }
    }
}
