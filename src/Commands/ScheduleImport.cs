/*
 * Copies every schedule view of the schedule project into the active document. Execute hands the
 * session and document to DoScheduleImport, which opens the file, copies the schedule ids in one
 * transaction and always closes the source. Any exception becomes the failure message.
 */
using System;
using System.IO;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Braberex.Utilities;

namespace Braberex.Commands
{
    /// <summary>
    /// Copies the schedule views of the JTA channel schedule project into the active document.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ScheduleImport : IExternalCommand
    {
        public static string ScheduleFile => Path.Combine(Paths.Schedules, "JTA.rvt");

        public Result Execute(ExternalCommandData data, ref string message, ElementSet elements)
        {
            try
            {
                DoScheduleImport(data.App(), data.Doc());
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                message = e.ToString();
                return Result.Failed;
            }
        }

        private static void DoScheduleImport(Autodesk.Revit.ApplicationServices.Application app, Document doc)
        {
            // The file is opened outside the try, so a failed open leaves nothing to close, and
            // Execute reports it.
            var source = app.OpenDocumentFile(ScheduleFile);
            try
            {
                var schedules = new FilteredElementCollector(source).OfClass(typeof(ViewSchedule)).ToElementIds();
                using var trans = new Transaction(doc, nameof(ScheduleImport));
                // If the transaction does not start, nothing is copied, yet Execute still returns
                // Succeeded.
                if (trans.Start() == TransactionStatus.Started)
                {
                    ElementTransformUtils.CopyElements(source, schedules, doc, Transform.Identity, new CopyPasteOptions());
                    trans.Commit();
                }
            }
            finally
            {
                // The schedule project is only read, so it closes without saving.
                source.Close(false);
            }
        }
    }
}
