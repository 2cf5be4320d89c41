using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Iris
{
    /// <summary>
    /// Elements written once each: an element equal to one already held, but for its uuid,
    /// is not added again.
    /// </summary>
    public class IrisCollection<T> : List<T> where T : IIrisElement
    {
        private readonly Dictionary<string, Guid> m_uuids = new Dictionary<string, Guid>();

        /// <summary>
        /// Adds the element when it is new and returns the uuid of the one held.
        /// </summary>
        public Guid AddIfNew(T element)
        {
            JObject json = JObject.FromObject(element);
            json.Remove("uuid");
            string key = json.ToString(Formatting.None);

            if (!m_uuids.TryGetValue(key, out Guid uuid))
            {
                uuid = element.Uuid;
                m_uuids.Add(key, uuid);
                Add(element);
            }

            return uuid;
        }
    }
}
