namespace Iris
{
    /// <summary>
    /// The outputs; _lb launches the default browser when the export is written.
    /// </summary>
    public enum ExportType
    {
        Iris = 0,
        Iris_lb = 1,
        HTML = 2,
        HTML_lb = 3,
        JSON = 4
    }
}
