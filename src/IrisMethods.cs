using System.Drawing;

namespace Iris
{
    /// <summary>
    /// Conversions shared by the scene elements.
    /// </summary>
    public static class IrisMethods
    {
        /// <summary>
        /// A colour as three.js reads it: 0xRRGGBB.
        /// </summary>
        public static int ColorToRGB(Color color)
        {
            return (color.R << 16) | (color.G << 8) | color.B;
        }
    }
}
