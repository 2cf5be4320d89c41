using Newtonsoft.Json;

namespace Iris
{
    /// <summary>
    /// A text: a BufferGeometry with no attributes, whose data holds what a viewer needs to shape
    /// the text from its font.
    /// </summary>
    public class IrisGeometryText : IrisElement
    {
        [JsonProperty(PropertyName = "text")]
        public string Text { get; private set; }

        [JsonProperty(PropertyName = "data")]
        public IrisTextGeometryData Data { get; set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public IrisGeometryText()
        {
            Type = "BufferGeometry";
        }

        public IrisGeometryText(string text, IrisTextGeometryData data) : this()
        {
            Text = text;
            Data = data;
        }
    }
}
