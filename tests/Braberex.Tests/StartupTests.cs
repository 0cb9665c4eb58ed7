/*
 * Checks the plugin's startup and shutdown through Session: the translated ribbon in two Revit
 * languages, failure when an image is missing, and how ProjectGuidSchema creates a document's
 * project guid. Each test starts its own Session, which runs OnStartup and the first Idling, and
 * disposing it calls OnShutdown.
 */
using System.IO;
using System.Linq;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;

using Braberex.Utilities;

using Xunit;

namespace Braberex.Tests
{
    public class StartupTests
    {
        [Theory]
        [InlineData(LanguageType.English_GB, "Expert|Schedule|Families|General", "Place JTA-K L=300 mm", "About")]
        [InlineData(LanguageType.German, "Expert|Bauteilliste|Familien|Allgemein", "JTA-K L=300 mm platzieren", "Info")]
        public void Startup_BuildsTheTranslatedRibbon_AndShutdownUnregistersTheUpdater(LanguageType language, string panelNames, string placeCaption, string aboutCaption)
        {
            var session = new Session(language);
            Assert.Equal(Result.Succeeded, session.Started);
            Assert.Equal(new[] { "Braberex" }, session.Controlled.RibbonTabs);
            var panels = session.Controlled.GetRibbonPanels("Braberex");
            // The split names must match the panels in order, so the panel indexes below rely on
            // this order.
            Assert.Equal(panelNames.Split('|'), panels.Select(p => p.Name));

            // The cast fails if the third panel holds anything other than pulldowns.
            var families = panels[2].GetItems().Cast<PulldownButton>().ToList();
            Assert.Equal(11, families.Count);
            var sizes = families[0].GetItems();
            Assert.Equal(12, sizes.Count);
            Assert.Equal(placeCaption, sizes[4].ItemText);
            Assert.Equal(aboutCaption, panels[3].GetItems()[0].ItemText);
            // Every panel item and every button inside a pulldown must carry a large or a small
            // image.
            var buttons = panels.SelectMany(p => p.GetItems()).Concat(families.SelectMany(f => f.GetItems())).Cast<RibbonButton>();
            Assert.All(buttons, b => Assert.NotNull(b.LargeImage ?? b.Image));

            var updater = UtilizationUpdater.Instance.GetUpdaterId().GetGUID();
            // Shutdown is called here directly, so the first session is not disposed and its
            // shutdown runs only once.
            Assert.Equal(Result.Succeeded, session.Plugin.OnShutdown(session.Controlled));
            Assert.Null(UtilizationUpdater.Instance);

            // The documents that the updater changed refer to it, so a later session keeps its id.
            using var later = new Session(language);
            Assert.Equal(updater, UtilizationUpdater.Instance.GetUpdaterId().GetGUID());
        }

        [Fact]
        public void Startup_Fails_WhenAnImageIsMissing()
        {
            var image = Path.Combine(Paths.Images, "about.png");
            // Restoring the file in finally keeps the image in place for later tests even when the
            // assertion fails.
            File.Move(image, image + ".moved");
            try
            {
                using var session = new Session();
                Assert.Equal(Result.Failed, session.Started);
            }
            finally
            {
                File.Move(image + ".moved", image);
            }
        }

        [Fact]
        public void ProjectGuid_IsCreatedOnce_AndNotWithoutCreate()
        {
            using var session = new Session();
            // With false the guid is not created, so a new project reports none and gives
            // Guid.Empty.
            Assert.False(ProjectGuidSchema.Get(session.Doc, "project", out var none, false));
            Assert.Equal(System.Guid.Empty, none);

            // The first call creates the guid and the second reads the same one back.
            Assert.True(ProjectGuidSchema.Get(session.Doc, "project", out var first));
            Assert.True(ProjectGuidSchema.Get(session.Doc, "project", out var second));
            Assert.NotEqual(System.Guid.Empty, first);
            Assert.Equal(first, second);
        }
    }
}
