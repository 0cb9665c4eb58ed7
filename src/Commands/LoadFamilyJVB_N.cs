/*
 * Revit command deriving from LoadFamily that selects ExpertFamily.JVB_N through its Family
 * override, under a manual transaction.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Braberex;

namespace Braberex.Commands
{
    [Transaction(TransactionMode.Manual)]
    public class LoadFamilyJVB_N : LoadFamily
    {
        public override ExpertFamily Family { get { return ExpertFamily.JVB_N; } }
    }
}
