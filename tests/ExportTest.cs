using System;
using System.IO;
using System.Linq;
using Iris.Properties;
using Newtonsoft.Json.Linq;
using Rhino;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.PlugIns;
using Xunit;

// The export keeps its state in statics, the console and the saved settings: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Iris.Tests
{
    /// <summary>
    /// Runs exports as Rhino does, through IrisPlugIn.WriteFile, into a folder of the test's own,
    /// from cleared options; the command line goes to Output, the prompt reads from a string.
    /// </summary>
    public abstract class ExportTest : IDisposable
    {
        protected readonly string Dir = Directory.CreateTempSubdirectory("iris").FullName;
        protected readonly StringWriter Output = new StringWriter();
        private readonly TextWriter m_console = Console.Out;

        protected ExportTest()
        {
            IrisData.Export = null;
            IrisData.UI = false;
            Settings.Default.CheckUI = false;
            Settings.Default.CheckLaunch = false;
            Settings.Default.CheckNavigation = false;
            Console.SetOut(Output);
        }

        protected WriteFileResult Export(RhinoDoc doc, string name, string input = "", FileWriteOptions options = null)
        {
            Console.SetIn(new StringReader(input));
            return ((FileExportPlugIn)new IrisPlugIn()).WriteFile(Path.Combine(Dir, name), 0, doc, options ?? new FileWriteOptions());
        }

        protected JObject Json(RhinoDoc doc, FileWriteOptions options = null)
        {
            Assert.Equal(WriteFileResult.Success, Export(doc, "model.json", "", options));
            return JObject.Parse(File.ReadAllText(Path.Combine(Dir, "model.json")));
        }

        protected static RhinoDoc Doc(params RhinoObject[] objects)
        {
            RhinoDoc doc = new RhinoDoc();
            doc.Objects.AddRange(objects);
            return doc;
        }

        protected static JToken[] Children(JToken parent, string type) =>
            (parent["object"] ?? parent)["children"].Where(c => (string)c["type"] == type).ToArray();

        protected static JToken Find(JObject scene, string list, JToken uuid) =>
            scene[list].Single(e => (string)e["uuid"] == (string)uuid);

        public void Dispose()
        {
            Console.SetOut(m_console);
            Directory.Delete(Dir, true);
        }
    }
}
