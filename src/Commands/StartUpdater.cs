/*
 * Opens the localized update link through the shell and reports any failure to Revit as a failed
 * result with the exception text.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using System;

namespace Braberex.Commands
{
    /// <summary>
    /// ReadOnly: the command changes no document.
    /// </summary>
    [Transaction(TransactionMode.ReadOnly)]
    public class StartUpdater : IExternalCommand
    {
        public Result Execute(ExternalCommandData data, ref string message, ElementSet elements)
        {
            try
            {
                // The shell opens the update link with its default handler, as OpenWebsite does.
                System.Diagnostics.Process.Start(Extensions._("updateLink"));
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                // Revit shows this message to the user when the command returns Failed.
                message = ex.ToString();
                return Result.Failed;
            }
        }
    }
}
