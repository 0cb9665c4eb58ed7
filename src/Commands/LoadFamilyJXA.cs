/*
 * Revit command deriving from LoadFamily that selects ExpertFamily.JXA through its Family
 * override, under a manual transaction.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Braberex;

namespace Braberex.Commands
{
    [Transaction(TransactionMode.Manual)]
    public class LoadFamilyJXA : LoadFamily
    {
        public override ExpertFamily Family { get { return ExpertFamily.JXA; } }
    }
}
