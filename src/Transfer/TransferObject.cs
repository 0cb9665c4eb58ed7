/*
 * Collects the JTA channels of a Revit document into one serializable object, together with the
 * project name, keeping only channels whose IsValidForCalculation is true.
 */
using Autodesk.Revit.DB;

using Braberex.Common;
using Braberex.UI;
using Braberex.Utilities;

using Newtonsoft.Json;

namespace Braberex.Transfer
{
    public class TransferObject : JsonObject<TransferObject>
    {
        public string ProjectName { get; set; } = "";
        public DelphiList<Channel> ChannelList { get; set; } = new DelphiList<Channel>();

        public static TransferObject LoadFromDocument(Document doc)
        {
            var transferObject = new TransferObject { ProjectName = doc.ProjectInformation.Name };
            // Channels that fail validation are left out without notice, so the list may end up
            // empty.
            foreach (var element in doc.GetElementsJTA())
            {
                var channel = new Channel(element);
                if (channel.IsValidForCalculation)
                {
                    transferObject.ChannelList.Items.Add(channel);
                }
            }
            return transferObject;
        }
    }
}
