/*
 * Holds one named position for JSON output: object ids and per-object transform values, as filled
 * in by IrisObjectScene.WritePositions. The constructor only sets Type to "Position".
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Rhino.Geometry;
using Rhino;

namespace Iris
{
    public class IrisObjectPosition : IrisElement
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "positions")]
        public float[][] Positions { get; set; }

        [JsonProperty(PropertyName = "objectIds")]
        public Guid[] ObjectIds { get; set; }

        [JsonProperty(PropertyName = "userData")]
        public List<Dictionary<string, object>> UserData { get; private set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public IrisObjectPosition()
        {
            Type = "Position";
        }
    }
}
