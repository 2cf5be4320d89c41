/*
 * Describes a named group of scene elements for JSON output, with its children, a matrix list and
 * user data nested first by section and then by field. The default constructor only sets Type to
 * "Group". The children constructor adds the child list and a "Scene" section. The layer
 * constructor records a layer name in that section and leaves Children null.
 */
using System;
using Newtonsoft.Json;
using Rhino.Geometry;
using System.Collections.Generic;

namespace Iris
{
    public class IrisObjectGroup : IrisElement
    {
        // Group properties
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "children")]
        public List<IIrisElement> Children { get; set; }

        [JsonProperty(PropertyName = "userData")]
        public Dictionary<string,Dictionary<string, object>> UserData { get; private set; }

        [JsonProperty(PropertyName = "matrix")]
        public IList<float> Matrix { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public IrisObjectGroup()
        {
            Type = "Group";
        }

        /// <summary>
        /// Group constructor
        /// </summary>
        /// <param name="children"></param>
        public IrisObjectGroup(List<IIrisElement> children) : this()
        {
            Children = children;
            // Selected starts false and BBoxId starts null; no Layer key is written here, unlike
            // in the layer constructor.
            UserData = new Dictionary<string, Dictionary<string, object>>
            {
                {"Scene", new Dictionary<string, object>
                {
                    {"Selected", false},
                    {"BBoxId", null}
                }
                }
            };
        }

        /// <summary>
        /// Layer constructor for objects without a parent group.
        /// </summary>
        /// <param name="layer"></param>
        public IrisObjectGroup(string layer) : this()
        {
            UserData = new Dictionary<string, Dictionary<string, object>>
            {
                {"Scene", new Dictionary<string, object>
                {
                    {"Layer", layer},
                    {"Selected", false},
                    {"BBoxId", null}
                }
                }
            };
        }
    }
}
