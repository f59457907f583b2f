using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xunit;

namespace Client.Tests.Main
{
    // The images and dictionaries the screens ask for by pack URI
    // (pack://application:,,,/ASSEMBLY;component/PATH) must stand in ASSEMBLY.g.resources under
    // PATH, lower case, a XAML page as .baml: a missing one throws when the screen loads it.
    public class PackResourcesTests
    {
        /// <summary>
        /// Must match LayoutTask's icon names exactly, since each becomes a resource path.
        /// </summary>
        private static readonly string[] Layouts =
        {
            "_1x1", "_2x2", "_2x2q", "_3x3", "_3x3z", "_4x4", "_4x4z", "_5x5", "_6x6", "_3x2Wide", "_4x3Wide", "_5x4Wide", "_6x5Wide",
            "_1x2Plus1Data", "_2x1Plus1Data", "_2x2Plus1Data", "_2x3Plus1Data", "_3x2Plus1Data", "_3x4Plus1Data", "_3x4Plus2Data", "_4x3Plus1Data", "fisheye",
        };

        private static readonly string[] TreeIcons =
        {
            "Collection", "Group", "IntegralSystem", "IntegralSystem_Disconnected", "Tours", "DvrSystem", "DataSystem", "Recorder",
            "AnalogOutput", "Camera", "AudioChannel", "DataChannel",
        };

        [Fact]
        public void EveryResourceTheScreensAskForIsBuiltAtItsPath()
        {
            var asked = new[]
                {
                    // The data search setups (App.GenerateResourceUri(..., false)).
                    "pack://application:,,,/Syraro;Component/DataSearch/CashRegister/CashRegisterResources.xaml",
                    "pack://application:,,,/Syraro;Component/DataSearch/ActiveAlert/ActiveAlertResources.xaml",
                    "pack://application:,,,/Syraro;Component/DataSearch/iOmniscient/iOmniscientResources.xaml",
                    // The data count filter tasks.
                    "pack://application:,,,/ObraNia.Sources.UI;component/Resources/refresh.png",
                    "pack://application:,,,/ObraNia.Sources.UI;component/Resources/delete.png",
                }
                // LayoutTask's menu icons.
                .Concat(Layouts.Select(l => "pack://application:,,,/ObraNia.Sources.UI;component/Resources/Layouts/" + l + ".png"))
                // The navigation tree's nodes (LocalCacheContext, ICSContextProvider).
                .Concat(TreeIcons.Select(i => "pack://application:,,,/ObraNia.Sources.Context;Component/Resources/" + i + "_Image.png"));

            // Filtering before asserting makes one failure list every missing URI at once.
            Assert.Empty(asked.Where(uri => !IsBuilt(uri)));
        }

        private static bool IsBuilt(string uri)
        {
            string rest = uri.Substring("pack://application:,,,/".Length);
            // The URIs write both "Component" and "component", so the split ignores case.
            int split = rest.IndexOf(";component/", StringComparison.OrdinalIgnoreCase);
            // Keys in g.resources are lower case, and a page is stored as BAML:
            // "DataSearch/CashRegister/CashRegisterResources.xaml" is looked up as
            // "datasearch/cashregister/cashregisterresources.baml".
            string path = rest.Substring(split + ";component/".Length).ToLowerInvariant();
            if (path.EndsWith(".xaml"))
                path = path.Substring(0, path.Length - ".xaml".Length) + ".baml";
            // The text before ";component/", such as "Syraro", is the assembly to load.
            string assemblyName = rest.Substring(0, split);
            // When the assembly has no g.resources stream, ResourceReader throws on the null
            // stream, so the test fails with an exception instead of a false result.
            using (var stream = Assembly.Load(assemblyName).GetManifestResourceStream(assemblyName + ".g.resources"))
            using (var reader = new ResourceReader(stream))
                return reader.Cast<DictionaryEntry>().Any(e => (string)e.Key == path);
        }
    }
}
