/*
 * Checks that the about box shows a logo, the name and the version, and that the link texts are
 * web addresses in English and German.
 */
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.ApplicationServices;

using Braberex.UI;

using Xunit;

namespace Braberex.Tests
{
    public class GeneralTests
    {
        [Fact]
        public void AboutBox_ShowsLogoNameAndVersion()
        {
            using var session = new Session();
            using var box = new AboutBox();

            Assert.NotNull(box.Controls.OfType<PictureBox>().Single().Image);
            var texts = box.Controls.OfType<Label>().Select(l => l.Text).ToList();
            Assert.Contains("Braberex", texts);
            Assert.Contains("Version 1.0.0.0", texts);
        }

        [Theory]
        [InlineData(LanguageType.English_GB)]
        [InlineData(LanguageType.German)]
        public void Links_AreAddressesInEveryLanguage(LanguageType language)
        {
            using var session = new Session(language);
            Assert.All(new[] { "websiteLink", "tutorialLink", "updateLink" }, key => Assert.StartsWith("https://", key._()));
        }
    }
}
