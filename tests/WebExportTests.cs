/*
 * Checks the HTML and .iris outputs, the options typed at the prompt, opening the written page,
 * and the example program's entry point. Each export reads its prompt answers from the input
 * string passed to Export. A typed option name flips the saved setting, which the base class
 * clears before each test. The HTML page carries the scene as a JSON literal in a script tag,
 * which Data cuts out and parses.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Iris.Properties;
using Newtonsoft.Json.Linq;
using Rhino.PlugIns;
using Xunit;
using static Iris.Example.Program;

namespace Iris.Tests
{
    public class WebExportTests : ExportTest
    {
        /// <summary>
        /// The UI script as copied next to the test binaries; the HTML export is expected to inline
        /// it exactly when the UI is on.
        /// </summary>
        private static readonly string UiCode = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "ui", "js", "ui.min.js"));

        private string Read(string name) => File.ReadAllText(Path.Combine(Dir, name));

        /// <summary>
        /// Takes the text after the 15-character prefix, up to the first closing script tag, and
        /// drops the trailing semicolon to leave the JSON object.
        /// </summary>
        private static JObject Data(string script) =>
            JObject.Parse(script.Substring(script.IndexOf("var irisdata = ") + 15).Split("</script>")[0].TrimEnd(';'));

        [Fact]
        public void HtmlExport_InlinesTheData_AndCutsTheUiWhenOff()
        {
            Rhino.RhinoDoc doc = BuildDocument();
            // Data cuts at the first closing script tag, so this name only survives the round trip
            // if the page writes it without that literal sequence.
            doc.Objects[0].Attributes.Name = "a</script>b";
            Assert.Equal(WriteFileResult.Success, Export(doc, "model.html", "UI\n\n"));
            string page = Read("model.html");
            Assert.Contains("<title>Iris model</title>", page);
            Assert.Contains("<script id=\"data\">var irisdata = {", page);
            JToken room = Data(page)["object"]["children"][0];
            Assert.Equal("Walls", (string)room["userData"]["Scene"]["Layer"]);
            Assert.Equal("a</script>b", (string)room["name"]);
            Assert.Contains("<script id=\"ui\">" + UiCode + "</script>", page);

            // The export above saved the UI setting as on, so typing UI again switches it off.
            Assert.Equal(WriteFileResult.Success, Export(BuildDocument(), "plain.html", "UI\n\n"));
            page = Read("plain.html");
            Assert.Contains("<script id=\"ui\"></script>\n</body></html>", page);
            Assert.DoesNotContain(UiCode, page);
        }

        [Fact]
        public void IrisExport_WritesTheViewerFolder_WithoutTheUiTagWhenOff()
        {
            // With cleared settings and no option typed, the folder is written without the UI tag,
            // but the UI script file is still copied.
            Assert.Equal(WriteFileResult.Success, Export(BuildDocument(), "model.iris", "\n"));
            foreach (string file in new[] { "app/three.min.js", "app/OrbitControls.js", "app/iris.js", "ui/js/ui.min.js" })
                Assert.True(File.Exists(Path.Combine(Dir, "model.iris", file)), file);
            string index = Read("model.iris/index.html");
            Assert.Contains("<title>Iris model</title>", index);
            Assert.DoesNotContain("ui.min.js", index);
            Assert.StartsWith("var irisdata = {", Read("model.iris/data/data.js"));

            Assert.Equal(WriteFileResult.Success, Export(BuildDocument(), "ui.iris", "UI\n\n"));
            Assert.Contains("<script src=\"ui/js/ui.min.js\" id=\"ui\"></script>", Read("ui.iris/index.html"));
        }

        [Fact]
        public void Options_TypedTogglesAreApplied_SavedAndReadByTheNextExport()
        {
            Rhino.RhinoDoc doc = BuildDocument();
            doc.NamedViews.Add(new Rhino.DocObjects.ViewInfo { Name = "Plan", Viewport = { IsParallelProjection = true } });

            // Option names match regardless of case, and both toggles are expected to be saved to
            // the settings.
            Assert.Equal(WriteFileResult.Success, Export(doc, "first.html", "Waypoint\nui\n\n"));
            Settings.Default.Reload();
            Assert.True(Settings.Default.CheckUI);
            Assert.True(Settings.Default.CheckNavigation);

            Assert.Equal(WriteFileResult.Success, Export(doc, "next.html", "\n"));
            string page = Read("next.html");
            Assert.Contains(UiCode, page);
            JToken scene = Data(page)["object"];
            Assert.True((bool)scene["userData"]["Navigation"]["waypointNav"]);
            Assert.Empty(Children(scene, "OrthographicCamera"));
            Assert.Single(Children(scene, "PerspectiveCamera"));
        }

        [Fact]
        [System.Runtime.Versioning.UnsupportedOSPlatform("windows")]
        public void Launch_OpensTheWrittenPageWithTheSystemOpener()
        {
            // A fake xdg-open put first on PATH records its argument by writing a temporary file
            // and renaming it, so the poll below never reads a half-written path; the shell script
            // and the ':' separator need a non-Windows system.
            string bin = Directory.CreateDirectory(Path.Combine(Dir, "bin")).FullName;
            string opened = Path.Combine(Dir, "opened");
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" > " + opened + ".tmp && mv " + opened + ".tmp " + opened + "\n");
            File.SetUnixFileMode(Path.Combine(bin, "xdg-open"), UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                Assert.True(WriteFileResult.Success == Export(BuildDocument(), "model.html", "Launch\n\n"), Output.ToString());
                // Polls for up to about ten seconds, since the opener may finish after the export
                // call returns.
                for (int i = 0; i < 100 && !File.Exists(opened); i++)
                    Thread.Sleep(100);
                Assert.Equal(Path.Combine(Dir, "model.html"), File.ReadAllText(opened).Trim());
            }
            finally
            {
                // PATH belongs to the whole process, so it is restored even when an assertion
                // fails.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void Example_ExportsByTheExtension_AndCancelsAnUnknownOne()
        {
            Assert.Equal(0, Main(new[] { Path.Combine(Dir, "out", "model.json") }));
            Assert.Equal("Overview", (string)Children(JObject.Parse(Read("out/model.json")), "PerspectiveCamera").Single()["name"]);
            // An unknown extension makes Main return 1, and the command line reports the Cancel
            // result.
            Assert.Equal(1, Main(new[] { Path.Combine(Dir, "out", "model.obj") }));
            Assert.Contains("Export Cancel", Output.ToString());
        }
    }
}
