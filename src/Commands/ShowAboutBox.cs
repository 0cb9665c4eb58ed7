/*
 * Read-only Revit command that shows the add-in's AboutBox form modally, delegating to a static
 * helper that reports failures through Revit's message string.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Braberex.Commands
{
    [Transaction(TransactionMode.ReadOnly)]
    public class ShowAboutBox : IExternalCommand
    {
        public Result Execute(ExternalCommandData data, ref string message, ElementSet elements)
        {
            return ShowAboutBoxHelper.ShowAboutBox(data, ref message);
        }
    }

    internal static class ShowAboutBoxHelper
    {
        public static Result ShowAboutBox(ExternalCommandData data, ref string message)
        {
            try
            {
                // ShowDialog blocks until the user closes the box; the using block then disposes
                // the form, also when an exception leaves early.
                using (UI.AboutBox dialog = new UI.AboutBox())
                {
                    dialog.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                message = ex.ToString();
                return Result.Failed;
            }

            // Reached only after the dialog closed without throwing; the dialog result itself is
            // not checked.
            return Result.Succeeded;
        }
    }
}
