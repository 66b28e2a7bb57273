using System.Collections;
using System.Linq;
using System.Resources;
using Xunit;

namespace Tests
{
    // The views' XAML is compiled to the BAML that their InitializeComponent loads
    // ("/TordeNia;component/ui/views/<view>.xaml"). WPF does not run under Mono, so this is checked
    // in the assembly's resources.
    public class ViewResourceTests
    {
        [Fact]
        public void EveryViewsBamlIsWhereItsInitializeComponentLoadsIt()
        {
            var assembly = typeof(TordeNia.SalientApiWrapper).Assembly;
            string[] keys;
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream("TordeNia.g.resources")))
            {
                keys = reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToArray();
            }

            foreach (string view in new[] { "LiveVideoView", "ReplayVideoView", "ReplayVideoWindow", "DisplayVideoClipConfig", "VideoControlView",
                "ServerConfigView", "CameraConfigView", "GotoPresetWindow", "GotoPresetConfig" })
            {
                Assert.Contains("ui/views/" + view.ToLowerInvariant() + ".baml", keys);
            }
        }
    }
}
