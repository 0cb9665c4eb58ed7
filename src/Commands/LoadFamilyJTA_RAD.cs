/*
 * Revit command deriving from LoadFamily that selects ExpertFamily.JTA_RAD through its Family
 * override, under a manual transaction.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Braberex;

namespace Braberex.Commands
{
    [Transaction(TransactionMode.Manual)]
    public class LoadFamilyJTA_RAD : LoadFamily
    {
        public override ExpertFamily Family { get { return ExpertFamily.JTA_RAD; } }
    }
}
