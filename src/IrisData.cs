namespace Iris
{
    /// <summary>
    /// State of the running export.
    /// </summary>
    public static class IrisData
    {
        /// <summary>
        /// The ExportType of the running export; null when none is running.
        /// </summary>
        public static int? Export { get; set; }

        /// <summary>
        /// Whether the .html and .iris outputs keep the UI panel.
        /// </summary>
        public static bool UI { get; set; }

        /// <summary>
        /// The scene's matrix: identity.
        /// </summary>
        public static float[] Matrix => new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
    }
}
