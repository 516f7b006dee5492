using TMPro;
using Xunit;

namespace PingDisplay.Tests
{
    public class PluginTests
    {
        [Fact]
        public void StartedPluginShowsKnownLabelInChinese()
        {
            Host.Language.Value = Plugin.LanguageMode.Chinese;
            var label = new TextMeshProUGUI();
            label.text = "Max Ping";
            Assert.Equal("最大延迟", label.text);
        }
    }
}
