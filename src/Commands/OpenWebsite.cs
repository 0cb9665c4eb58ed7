/*
 * Read-only Revit command that opens the address returned by Extensions._ for the "websiteLink"
 * key, forwarding all work to a static helper.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace Braberex.Commands
{
    [Transaction(TransactionMode.ReadOnly)]
    public class OpenWebsite : IExternalCommand
    {
        public Result Execute(ExternalCommandData data, ref string message, ElementSet elements)
        {
            return OpenWebsiteHelper.OpenWebsite(data, ref message);
        }
    }

    public static class OpenWebsiteHelper
    {
        /// <summary>
        /// Starts the shell on the looked-up address and returns at once; any exception is turned
        /// into the message text and Result.Failed, so the caller never sees it thrown.
        /// </summary>
        public static Result OpenWebsite(ExternalCommandData data, ref string message)
        {
            try
            {
                System.Diagnostics.Process.Start(Extensions._("websiteLink"));
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                message = ex.ToString();
                return Result.Failed;
            }
        }
    }

}
