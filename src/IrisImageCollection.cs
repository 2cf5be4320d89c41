using System;
using System.Linq;

namespace Iris
{
    /// <summary>
    /// The scene file's images, each written once.
    /// </summary>
    public class IrisImageCollection : IrisCollection<IrisImage>
    {
        public IrisImage FindById(Guid uuid)
        {
            return this.First(i => i.Uuid == uuid);
        }
    }
}
