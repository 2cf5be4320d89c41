using Newtonsoft.Json;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using System;

namespace Iris
{
    /// <summary>
    /// Base class for Iris light types.
    /// </summary>
    public class IrisObjectLight : IIrisObjectLight
    {
        // Light properties
        [JsonProperty(PropertyName = "uuid", Order = -2)]
        public Guid Uuid { get; private set; }

        /// <summary>
        /// Order -2 puts uuid and type ahead of the subclass properties, which keep Json.NET's
        /// default order.
        /// </summary>
        [JsonProperty(PropertyName = "type", Order = -2)]
        public string Type { get; set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public IrisObjectLight()
        {
            // A fresh id per instance, so the same light gets a different uuid on every export.
            Uuid = Guid.NewGuid();
        }
    }
}
