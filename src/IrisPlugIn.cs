using Rhino;
using Rhino.FileIO;
using Rhino.PlugIns;

namespace Iris
{
    /// <summary>
    /// The plug-in that Rhino loads: File > Export offers the three Iris types, and each export
    /// runs in a new IrisMain.
    /// </summary>
    public class IrisPlugIn : FileExportPlugIn
    {
        protected override FileTypeList AddFileTypes(FileWriteOptions options)
        {
            FileTypeList result = new FileTypeList();
            result.AddFileType("Iris Web Viewer (*.iris)", "iris");
            result.AddFileType("Iris HTML (*.html)", "html");
            result.AddFileType("Iris JSON (*.json)", "json");
            return result;
        }

        protected override WriteFileResult WriteFile(string filename, int index, RhinoDoc doc, FileWriteOptions options)
        {
            return new IrisMain().TraverseModel(filename, doc, options);
        }
    }
}
