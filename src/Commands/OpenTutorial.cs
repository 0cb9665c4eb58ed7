/*
 * Read-only Revit command that asks the shell to open the address returned by Extensions._ for the
 * "tutorialLink" key.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using System;
using System.Diagnostics;

namespace Braberex.Commands
{
    [Transaction(TransactionMode.ReadOnly)]
    public class OpenTutorial : IExternalCommand
    {
        public Result Execute(ExternalCommandData data, ref string message, ElementSet elements)
        {
            try
            {
                System.Diagnostics.Process.Start(Extensions._("tutorialLink"));
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                // A launch error becomes the command's message text with Result.Failed, so Revit
                // reports it rather than the exception escaping.
                message = ex.ToString();
                return Result.Failed;
            }
        }
    }
}
