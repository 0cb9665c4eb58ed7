/*
 * Takes transfer data posted as JSON, parses it into a TransferObject and lets the user pick the
 * target: the current project, an existing project file or a newly created one, whose UIDocument
 * then receives a modal ImportForm. ImportChannels writes channels into a document within one
 * transaction, loading the family for JTA_K and JTA_W channels and then linking or creating their
 * elements. Any exception ends the command as Failed with its text.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Braberex.Common;
using Braberex.Transfer;
using Braberex.UI;
using Braberex.Utilities;

namespace Braberex.Commands
{

    [Transaction(TransactionMode.Manual)]
    public class ExpertImport : ExecutableCommand<string>
    {
        /// <summary>
        /// json is the argument PostCommand queued; the base Execute dequeues it before calling
        /// here.
        /// </summary>
        public override Result ExecuteImpl(ExternalCommandData data, ref string message, ElementSet elements, string json)
        {
            return ExpertImportHelper.ExpertImport(data, ref message, json);
        }
    }

    public static class ExpertImportHelper
    {
        /// <summary>
        /// Creates, saves and opens a new project, returning its activated UIDocument, or null when
        /// the user cancels the save dialog.
        /// </summary>
        private static UIDocument CreateNewProject(TransferObject transfer, ExternalCommandData data)
        {
            using var dialog = new OpenFileDialog()
            {
                Title = Extensions._("selectRevitTemplate"),
                Filter = $"{Extensions._("revitTemplateFiles")} (*.rte)|*.rte",
                FileName = Path.GetFileName(ApiCache.Application.DefaultProjectTemplate),
                InitialDirectory = Path.GetDirectoryName(ApiCache.Application.DefaultProjectTemplate)
            };
            using var saveDialog = new SaveFileDialog()
            {
                Title = Extensions._("saveRevitProject"),
                Filter = $"{Extensions._("revitProjectFiles")} (*.rvt)|*.rvt",
                FileName = ((transfer.ProjectName.Length > 0 ? transfer.ProjectName : Extensions._("newProject")) + ".rvt"),
                RestoreDirectory = true,
                OverwritePrompt = true
            };
            if (saveDialog.ShowDialog() == DialogResult.OK)
            {
                Document target = null;
                // Units follow the current document: metric when there is no active UI document or
                // it displays metric units, imperial otherwise.
                if (data.UIDoc() == null || data.Doc().DisplayUnitSystem == DisplayUnit.METRIC)
                {
                    target = data.App().NewProjectDocument(UnitSystem.Metric);
                }
                else
                {
                    target = data.App().NewProjectDocument(UnitSystem.Imperial);
                }
                // Document.SaveAs without options does not overwrite, so an existing file at the
                // chosen path, already confirmed by the overwrite prompt, is removed first; a
                // failed delete is ignored and left to SaveAs.
                try
                {
                    // delete file before attempting to save
                    if (File.Exists(saveDialog.FileName))
                    {
                        File.Delete(saveDialog.FileName);
                    }
                }
                catch (Exception)
                {
                    // suppress Exception
                }
                target.SaveAs(saveDialog.FileName);
                // Opening by the saved PathName yields the UIDocument that ImportForm needs.
                return data.UIApp().OpenAndActivateDocument(target.PathName);
            }
            return null;
        }

        public static void ImportChannels(UIDocument uidoc, TransferObject transfer)
        {
            try
            {
                // BeginUpdate and EndUpdate bracket the import, and the finally block pairs them
                // even when a channel throws; with no Instance both calls do nothing.
                UtilizationUpdater.Instance?.BeginUpdate();
                var doc = uidoc.Document;
                using var trans = new Transaction(doc, nameof(ImportChannels));
                if (trans.Start() == TransactionStatus.Started)
                {

                    foreach (var channel in transfer.ChannelList.Items)
                    {
                        // Only JTA_K and JTA_W channels are written; other families, and channels
                        // whose family ImportInto rejects, are skipped.
                        switch (channel.Family)
                        {
                            case ExpertFamily.JTA_K: // fall through
                            case ExpertFamily.JTA_W:
                                {
                                    if (ExpertFamilyManager.ImportInto(doc, channel.Family))
                                    {
                                        // A channel whose ElementGuid still finds a FamilyInstance
                                        // in this document is bound to it instead of duplicated;
                                        // otherwise a new element goes into the active view.
                                        if (doc.GetElement(channel.ElementGuid) is FamilyInstance fi)
                                        {
                                            channel.AssignToElement(fi);
                                        }
                                        else
                                        {
                                            channel.CreateElement(doc, uidoc.ActiveView);
                                        }
                                    }
                                    break;
                                }
                            default:
                                {
                                    break;
                                }
                        }
                    }
                    // There is one commit after the loop: if any channel throws, the transaction
                    // is disposed uncommitted and Revit rolls back every channel of this run.
                    trans.Commit();
                }
            }
            finally
            {
                UtilizationUpdater.Instance?.EndUpdate();
            }
        }

        /// <summary>
        /// Cancel is the default; the current-project link appears only when ApiCache.UIDocument is
        /// set, so with no open document only an existing or a new project is offered.
        /// </summary>
        private static TaskDialogResult ShowImportDialog()
        {
            var dialog = new TaskDialog(Extensions._("confirm"))
            {
                MainInstruction = Extensions._("receivedDataFromExpert"),
                MainContent = Extensions._("howShouldTheDataBeHandled"),
                CommonButtons = TaskDialogCommonButtons.Cancel,
                DefaultButton = TaskDialogResult.Cancel
            };
            if (ApiCache.UIDocument != null)
            {
                dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Extensions._("importIntoCurrentProject"));
            }
            dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Extensions._("importIntoExistingProject"));
            dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink3, Extensions._("createNewProject"));
            return dialog.Show();
        }

        private static Result DoExpertImport(ExternalCommandData data, string json, ref string message)
        {
            WindowsUtility.WindowToForeground();
            var transfer = JsonObject<TransferObject>.LoadFromJson(json);
            UIDocument uidoc = null;
            // Cancelling or closing the dialog matches no case and leaves uidoc null.
            switch (ShowImportDialog())
            {
                case TaskDialogResult.CommandLink1: // "Import into current Project"
                    {
                        uidoc = data.UIDoc();
                        break;
                    }
                case TaskDialogResult.CommandLink2: // "Import into existing Project"
                    {
                        using var dialog = new OpenFileDialog();
                        // The first channel with a non-empty FilePath seeds the dialog's folder
                        // and file name; if that file is gone, RestoreDirectory makes the dialog
                        // put the process's current directory back when it closes.
                        var existingFile = transfer.ChannelList.Items.FirstOrDefault(c => c.FilePath != string.Empty);
                        if (existingFile != null && File.Exists(existingFile.FilePath))
                        {
                            dialog.InitialDirectory = Path.GetDirectoryName(existingFile.FilePath);
                            dialog.FileName = Path.GetFileName(existingFile.FilePath);
                        }
                        else
                        {
                            dialog.RestoreDirectory = true;
                        }
                        dialog.Title = Extensions._("openRevitProject");
                        dialog.Filter = $"{Extensions._("revitProjectFiles")} (*.rvt)|*.rvt";
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            uidoc = data.UIApp().OpenAndActivateDocument(dialog.FileName);
                        }
                        break;
                    }
                case TaskDialogResult.CommandLink3: // "Create new Project"
                    {
                        uidoc = CreateNewProject(transfer, data);
                        break;
                    }
            }
            // A null uidoc, from any cancelled choice, ends quietly with Succeeded rather than
            // Failed.
            if (uidoc != null)
            {
                using var form = new ImportForm(transfer, uidoc);
                form.ShowDialog();
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Parse errors from LoadFromJson and dialog or file errors all become Failed, with
        /// e.ToString() in message.
        /// </summary>
        public static Result ExpertImport(ExternalCommandData data, ref string message, string json)
        {
            try
            {
                return DoExpertImport(data, json, ref message);
            }
            catch (Exception e)
            {
                message = e.ToString();
                return Result.Failed;
            }
        }
    }
}
