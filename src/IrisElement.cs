using System;
using Newtonsoft.Json;

namespace Iris
{
    /// <summary>
    /// Base class of the scene file's elements: a new uuid each, and the three.js type.
    /// </summary>
    public class IrisElement : IIrisElement
    {
        [JsonProperty(PropertyName = "uuid", Order = -2)]
        public Guid Uuid { get; private set; }

        [JsonProperty(PropertyName = "type", Order = -2)]
        public string Type { get; set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public IrisElement()
        {
            Uuid = Guid.NewGuid();
        }

        /// <summary>
        /// Takes the id of the Rhino object that the element stands for.
        /// </summary>
        public void SetId(Guid id)
        {
            Uuid = id;
        }
    }
}
