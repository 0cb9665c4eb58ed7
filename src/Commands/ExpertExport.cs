/*
 * Read-only command that builds transfer data from the active document with LoadFromDocument and
 * shows it in a modal ExportForm; any exception from loading or from the form becomes Failed, with
 * the exception text as message.
 */
using System;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Braberex.UI;
using Braberex.Utilities;

using static Braberex.Transfer.TransferObject;

namespace Braberex.Commands
{

    [Transaction(TransactionMode.ReadOnly)]
    public class ExpertExport : IExternalCommand
    {
        public Result Execute(ExternalCommandData data, ref string message, ElementSet elements)
        {
            return ExpertExportHelper.ExpertExport(data, ref message);
        }
    }

    public static class ExpertExportHelper
    {
        public static Result ExpertExport(ExternalCommandData data, ref string message)
        {
            try
            {
                DoExpertExport(data.Doc());
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                message = e.ToString();
                return Result.Failed;
            }
        }

        private static void DoExpertExport(Document doc)
        {
            // The using declaration disposes the form when the method returns, after the modal
            // ShowDialog has closed.
            using var form = new ExportForm(LoadFromDocument(doc));
            form.ShowDialog();
        }
    }
}
