/*
 * Revit command deriving from LoadFamily that selects ExpertFamily.JM_W through its Family
 * override, under a manual transaction.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Braberex;

namespace Braberex.Commands
{
    [Transaction(TransactionMode.Manual)]
    public class LoadFamilyJM_W : LoadFamily
    {
        public override ExpertFamily Family { get { return ExpertFamily.JM_W; } }
    }
}
