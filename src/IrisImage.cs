using System;
using System.IO;
using Newtonsoft.Json;

namespace Iris
{
    /// <summary>
    /// An image file inlined as a data URL, so that no output needs the file beside it.
    /// </summary>
    public class IrisImage : IrisElement
    {
        [JsonProperty(PropertyName = "url")]
        public string Url { get; private set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public IrisImage()
        {
        }

        /// <summary>
        /// A .png, .jpg or .jpeg file.
        /// </summary>
        public IrisImage(string path) : this()
        {
            string mime = Path.GetExtension(path).ToLowerInvariant() == ".png" ? "image/png" : "image/jpeg";
            Url = "data:" + mime + ";base64," + Convert.ToBase64String(File.ReadAllBytes(path));
        }
    }
}
