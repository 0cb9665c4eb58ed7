/*
 * Command that only reports, through message, that it should not be called and returns Failed;
 * ReadOnly mode forbids it any model change.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Braberex.Commands
{
    [Transaction(TransactionMode.ReadOnly)]
    public class Dummy : IExternalCommand
    {
        public Result Execute(ExternalCommandData data, ref string message, ElementSet elements)
        {
            message = "Dummy command should not be called";
            return Result.Failed;
        }
    }
}
