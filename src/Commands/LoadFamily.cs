/*
 * Commands that load one family into the active document: each subclass fixes Family, and
 * LoadFamilyHelper calls ExpertFamilyManager.ImportInto inside a transaction, turning any
 * exception into Failed with its text as message.
 */
using System;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Braberex.Utilities;

namespace Braberex.Commands
{
    public abstract class LoadFamily : IExternalCommand
    {
        public abstract ExpertFamily Family { get; }

        public Result Execute(ExternalCommandData data, ref string message, ElementSet elements)
        {
            return LoadFamilyHelper.LoadFamily(data, ref message, Family);
        }
    }

    static class LoadFamilyHelper
    {
        public static Result LoadFamily(ExternalCommandData data, ref string message, ExpertFamily family)
        {
            try
            {
                DoLoadFamily(data.Doc(), family);
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                message = e.ToString();
                return Result.Failed;
            }
        }

        private static void DoLoadFamily(Document doc, ExpertFamily family)
        {
            using var trans = new Transaction(doc, "LoadFamily");
            // If the transaction does not start, nothing is loaded and the command still reports
            // Succeeded.
            if (trans.Start() == TransactionStatus.Started)
            {
                // The result of ImportInto is not checked, so the transaction commits either way.
                ExpertFamilyManager.ImportInto(doc, family);
                trans.Commit();
            }
        }
    }

    /// <summary>
    /// Manual mode is needed because DoLoadFamily opens its own transaction.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class LoadFamilyJTA_K : LoadFamily
    {
        public override ExpertFamily Family => ExpertFamily.JTA_K;
    }
    [Transaction(TransactionMode.Manual)]
    public class LoadFamilyJTA_W : LoadFamily
    {
        public override ExpertFamily Family => ExpertFamily.JTA_W;
    }
}
