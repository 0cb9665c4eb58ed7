/*
 * Tests the link to the external Expert program and the export and import of anchor channels, all
 * through a Session test host. A TCP client on a free loopback port plays the part of Expert.
 * ExpertConnection.Instance is the shared link, and the tests remove their event handlers from it
 * in finally blocks. EXPERT_PATH is set for each test to say whether Expert is installed, then
 * cleared. Channels are placed by pressing ribbon buttons and read with
 * TransferObject.LoadFromDocument. They are then edited the way calculation results would be and
 * written back with ExpertImportHelper.ImportChannels.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Braberex.Commands;
using Braberex.Common;
using Braberex.Connection;
using Braberex.Transfer;
using Braberex.UI;

using Xunit;

namespace Braberex.Tests
{
    public class ExpertTests
    {
        /// <summary>
        /// Asks the system for a free loopback port by binding port 0, then releases it so that the
        /// Session can listen on that number.
        /// </summary>
        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Reads the utilization parameter of an instance as a number, while TypeText below reads a
        /// parameter of the instance's type as display text.
        /// </summary>
        static double Utilization(Element element) => element.LookupParameter(ParameterNames.Utilization).AsDouble();

        static string TypeText(FamilyInstance element, string name) => element.Symbol.LookupParameter(name).AsValueString();

        [Fact]
        public void Connection_SendsToTheConnectedPeer_AndRaisesEventsForItsMessages()
        {
            var port = FreePort();
            using var session = new Session(port: port);
            // Events may arrive on the connection's own thread, so they go into blocking
            // collections that the test can wait on with a timeout.
            var data = new BlockingCollection<string>();
            var closes = new BlockingCollection<string>();
            EventHandler<ExpertConnectionEventArgs> onData = (s, e) => data.Add(e.Json);
            EventHandler<ExpertConnectionEventArgs> onClose = (s, e) => closes.Add(e.Json);
            ExpertConnection.Instance.OnDataIn += onData;
            ExpertConnection.Instance.OnCloseExportForm += onClose;
            try
            {
                // The test connects as Expert would, on the port where the session already
                // listens.
                using var expert = new TcpClient("127.0.0.1", port);
                var reader = new StreamReader(expert.GetStream());
                var writer = new StreamWriter(expert.GetStream()) { AutoFlush = true };

                // Not JSON, so that the import it posts fails at once wherever it runs.
                writer.WriteLine("results");
                // Waits at most 5000 ms for the line to come back as one OnDataIn event that
                // carries the text as it was sent.
                Assert.True(data.TryTake(out var json, 5000));
                Assert.Equal("results", json);

                // Data sent by the add-in reaches the peer as a single line.
                ExpertConnection.Instance.SendData("{\"ProjectName\":\"export\"}");
                Assert.Equal("{\"ProjectName\":\"export\"}", reader.ReadLine());

                // The close message must raise OnCloseExportForm only, and the empty data
                // collection shows that it was not also passed on as data.
                writer.WriteLine(ExpertConnection.CloseExportFormMessage);
                Assert.True(closes.TryTake(out _, 5000));
                Assert.Empty(data);
            }
            finally
            {
                ExpertConnection.Instance.OnDataIn -= onData;
                ExpertConnection.Instance.OnCloseExportForm -= onClose;
            }
        }

        [Fact]
        public void SendData_WithoutExpert_StartsItAndDeliversWhenItConnects()
        {
            var port = FreePort();
            // /bin/true starts and exits at once, so SendData finds a program to start while the
            // test's own client takes the place of Expert.
            Environment.SetEnvironmentVariable("EXPERT_PATH", "/bin/true");
            try
            {
                using var session = new Session(port: port);
                // The message is sent before any peer connects, so it must be held and written
                // once the client below connects.
                ExpertConnection.Instance.SendData("{\"ProjectName\":\"export\"}");

                using var expert = new TcpClient("127.0.0.1", port);
                Assert.Equal("{\"ProjectName\":\"export\"}", new StreamReader(expert.GetStream()).ReadLine());
            }
            finally
            {
                // Cleared so that later tests see Expert as not installed unless they set the
                // variable themselves.
                Environment.SetEnvironmentVariable("EXPERT_PATH", null);
            }
        }

        [Theory]
        [InlineData(null, false, "Expert is not installed on this computer, so nothing can be exported.")]
        [InlineData("/bin/true", true, "Sends the anchor channels of this project to Expert for calculation.")]
        public void ExportButton_IsEnabledOnlyWhenExpertIsInstalled(string expertPath, bool enabled, string tooltip)
        {
            // A null path means Expert is not installed. The export button is the single item on
            // the first panel of the Braberex tab.
            Environment.SetEnvironmentVariable("EXPERT_PATH", expertPath);
            try
            {
                using var session = new Session();
                var export = session.Controlled.GetRibbonPanels("Braberex")[0].GetItems().Single();
                Assert.Equal(enabled, export.Enabled);
                Assert.Equal(tooltip, export.ToolTip);
            }
            finally
            {
                Environment.SetEnvironmentVariable("EXPERT_PATH", null);
            }
        }

        [Fact]
        public void ExportForm_SendsTheCheckedChannels_OnEveryExport()
        {
            var port = FreePort();
            Environment.SetEnvironmentVariable("EXPERT_PATH", "/bin/true");
            try
            {
                using var session = new Session(port: port);
                // Three placed channels give three rows in the form's grid.
                session.Press(ExpertElement.ButtonJTA_K_300);
                session.Press(ExpertElement.ButtonJTA_K_550);
                session.Press(ExpertElement.ButtonJTA_W_250);
                using var form = new ExportForm(TransferObject.LoadFromDocument(session.Doc));
                form.Show();
                var grid = form.Controls[0].Controls.OfType<DataGridView>().Single();
                // Column 1 holds each row's element name. The expected names leave out row 1,
                // whose check box in column 0 is cleared next.
                var expected = Enumerable.Range(0, grid.RowCount).Where(row => row != 1).Select(row => grid[1, row].Value).ToList();
                grid[0, 1].Value = false;
                var export = form.Controls[0].Controls.OfType<Button>().Single();
                // Two clicks must send two messages, each with the same checked channels.
                export.PerformClick();
                export.PerformClick();

                // Connecting only after the clicks shows that both exports were held until Expert
                // connected. The timeout makes a missing line fail the read instead of hanging.
                using var expert = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 5000 };
                var reader = new StreamReader(expert.GetStream());
                for (var i = 0; i < 2; i++)
                    Assert.Equal(expected, JsonObject<TransferObject>.LoadFromJson(reader.ReadLine()).ChannelList.Items.Select(c => (object)c.ElementName));
            }
            finally
            {
                Environment.SetEnvironmentVariable("EXPERT_PATH", null);
            }
        }

        [Fact]
        public void LoadFromDocument_KeepsOnlyChannelsValidForCalculation()
        {
            using var session = new Session();
            session.Press(ExpertElement.ButtonJTA_K_300);
            session.Press(ExpertElement.ButtonJTA_W_250);
            session.Press(ExpertElement.ButtonJTA_K_550);
            // JDA_10 places an element of another family, and the expected list shows it is not
            // taken as a channel.
            session.Press(ExpertElement.ButtonJDA_10);
            var incomplete = session.Instances.Single(i => i.Name == "JTA-K L=550 mm");
            // With zero anchors the 550 mm channel is not valid for calculation and must be left
            // out.
            session.Modify(() => incomplete.LookupParameter(ParameterNames.NumberOfAnchors).Set(0));

            var transfer = TransferObject.LoadFromDocument(session.Doc);

            Assert.Equal(new[] { "JTA-K L=300 mm", "JTA-W L=250 mm" }, transfer.ChannelList.Items.Select(c => c.ElementName));
            var channel = transfer.ChannelList.Items[0];
            Assert.Equal(300, channel.ElementLength, 6);
            Assert.Equal("40/22", channel.ProfileType);
            // Rounded to six places because the bolt positions are doubles that need not come back
            // exact.
            Assert.Equal(new[] { 50.0, 100.0 }, channel.Bolts.Items.Select(b => Math.Round(b, 6)));
            Assert.Equal("Level 1", channel.ScheduleLevel);
        }

        [Fact]
        public void ImportChannels_UpdatesExistingChannels_CreatesMissingOnes_AndSkipsOtherFamilies()
        {
            using var session = new Session();
            session.Press(ExpertElement.ButtonJTA_K_300);
            session.Press(ExpertElement.ButtonJTA_W_250);
            var transfer = TransferObject.LoadFromDocument(session.Doc);
            var (first, second) = (transfer.ChannelList.Items[0], transfer.ChannelList.Items[1]);
            first.Utilization = 85;
            // Found by its GUID, whatever element id the results carry.
            first.ElementId = -1;
            second.Utilization = 120;
            var missing = JsonConvertCopy(first);
            // This copy has a GUID that matches no element, so the import must create a new 250 mm
            // channel with the 50/30 profile.
            missing.ElementGuid = "deleted";
            // 250 mm has no exact length in feet.
            missing.ElementLength = 250;
            missing.ProfileType = "50/30";
            var other = JsonConvertCopy(first);
            // A channel of family JBA must be skipped, so no JBA family gets loaded for it.
            other.ElementGuid = "other";
            other.FamilyName = "JBA";
            transfer.ChannelList.Items.AddRange(new[] { missing, other });

            ExpertImportHelper.ImportChannels(session.UIApp.ActiveUIDocument, transfer);

            var k = (FamilyInstance)session.Doc.GetElement(first.ElementGuid);
            Assert.Equal(85, Utilization(k));
            // After import the type name carries the instance id in brackets. At 85 % the warning
            // text is "-".
            Assert.Equal($"JTA-K L=300 mm ({k.Id})", k.Symbol.Name);
            Assert.Equal("-", TypeText(k, ParameterNames.WarningText));
            var w = (FamilyInstance)session.Doc.GetElement(second.ElementGuid);
            Assert.Equal(120, Utilization(w));
            // At 120 % the overconstraint flag becomes 1 and the overload warning is set.
            Assert.Equal("1", TypeText(w, ParameterNames.WarningOverconstraint));
            Assert.Equal("Utilization above 100 %: the anchor channel is overloaded.", TypeText(w, ParameterNames.WarningText));
            // The created channel is the only instance other than the two that were updated.
            var created = session.Instances.Single(i => i.Id != k.Id && i.Id != w.Id);
            Assert.Equal($"JTA-K L=250 mm ({created.Id})", created.Name);
            Assert.Equal("profiles : 50/30", created.LookupParameter(ParameterNames.ProfileType).AsValueString());
            Assert.False(ExpertFamilyManager.HasFamily(session.Doc, ExpertFamily.JBA));
        }

        /// <summary>
        /// A JSON round trip gives an independent copy, so edits to it leave the original channel
        /// unchanged.
        /// </summary>
        static Channel JsonConvertCopy(Channel channel) => Newtonsoft.Json.JsonConvert.DeserializeObject<Channel>(Newtonsoft.Json.JsonConvert.SerializeObject(channel));

        [Fact]
        public void PostedImport_RunsThroughCommandExecutor()
        {
            // Registered before posting, so that the posted command can be found by this name.
            RevitCommandId.Register(CommandExecutor.Id);
            using var session = new Session();

            // Posting only queues the command, and nothing runs until the host runs
            // CommandExecutor.
            new ExpertImport().PostCommand("not json");

            Assert.True(session.UIApp.PostedCommands.TryDequeue(out var posted));
            Assert.Equal(CommandExecutor.Id, posted.Name);
            // The bad JSON makes the run fail, and the message names the reader exception. A
            // second run also gives Failed.
            Assert.Equal(Result.Failed, session.Run(new CommandExecutor()));
            Assert.Contains("JsonReaderException", session.Message);
            Assert.Equal(Result.Failed, session.Run(new CommandExecutor()));
        }

        [Fact]
        public void UtilizationUpdater_ResetsAChangedChannel_ButNotTheImport()
        {
            using var session = new Session();
            session.Press(ExpertElement.ButtonJTA_K_300);
            var transfer = TransferObject.LoadFromDocument(session.Doc);
            transfer.ChannelList.Items[0].Utilization = 85;
            ExpertImportHelper.ImportChannels(session.UIApp.ActiveUIDocument, transfer);
            var channel = session.Instances.Single();
            Assert.Equal(85, Utilization(channel));

            // Changing the bolt length after the import must reset utilization to 0, while the
            // value 85 set by the import itself was kept.
            session.Modify(() => channel.LookupParameter(ParameterNames.BoltLength).Set(0.2));

            Assert.Equal(0, Utilization(channel));
        }
    }
}
