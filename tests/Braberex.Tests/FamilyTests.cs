/*
 * Checks the ribbon commands that load families, place family types and copy a schedule into the
 * Session's document. Each command is pressed through its ExpertElement button and judged by its
 * Result and by what the document holds afterwards.
 */
using System.IO;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Braberex.Commands;
using Braberex.Utilities;

using Xunit;

namespace Braberex.Tests
{
    public class FamilyTests
    {
        [Fact]
        public void LoadFamily_LoadsTheFamilyOnce()
        {
            using var session = new Session();
            Assert.Equal(Result.Succeeded, session.Press(ExpertElement.ButtonJDA_Import));
            // A second press must not load the family again, leaving one JDA family with its 6
            // types.
            Assert.Equal(Result.Succeeded, session.Press(ExpertElement.ButtonJDA_Import));

            Assert.Single(new FilteredElementCollector(session.Doc).OfClass(typeof(Family)), f => f.Name == "JDA");
            Assert.Equal(6, ExpertFamilyManager.GetSymbols(session.Doc, ExpertFamily.JDA).Count());
        }

        [Fact]
        public void PlaceElement_PlacesTheTypeThatTypeNameNames()
        {
            using var session = new Session();
            Assert.Equal(Result.Succeeded, session.Press(ExpertElement.ButtonJTA_K_300));
            Assert.Equal(Result.Succeeded, session.Press(ExpertElement.ButtonJBA_8));

            // Each button places the type its name gives, in the order pressed. The placed channel
            // has 2 anchors and the 40/22 profile.
            Assert.Equal(new[] { "JTA-K L=300 mm", "JBA 8" }, session.Instances.Select(i => i.Symbol.Name));
            var channel = session.Instances.First();
            Assert.Equal(2, channel.LookupParameter(ParameterNames.NumberOfAnchors).AsInteger());
            Assert.Equal("profiles : 40/22", channel.LookupParameter(ParameterNames.ProfileType).AsValueString());
        }

        [Fact]
        public void PlaceElement_WithoutTheFamilyFile_PlacesNothing()
        {
            using var session = new Session();
            var file = ExpertFamily.JXA.GetFilePath();
            // The JXA family file is moved aside so that the press fails, and it is moved back in
            // finally so that later tests find it.
            File.Move(file, file + ".moved");
            try
            {
                Assert.Equal(Result.Failed, session.Press(ExpertElement.ButtonJXA_200));
                Assert.Equal("The family type \"JXA(-PC) L=200 mm\" could not be found.", session.Message);
                Assert.False(ExpertFamilyManager.HasFamily(session.Doc, ExpertFamily.JXA));
                Assert.Empty(session.Instances);
            }
            finally
            {
                File.Move(file + ".moved", file);
            }
        }

        [Fact]
        public void ScheduleImport_CopiesTheScheduleView()
        {
            using var session = new Session();
            Assert.Equal(Result.Succeeded, session.Press(ExpertElement.ButtonSchedule));

            var schedule = Assert.Single(new FilteredElementCollector(session.Doc).OfClass(typeof(ViewSchedule)));
            Assert.Equal("JTA anchor channel schedule", schedule.Name);
        }
    }
}
