using System;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Braberex.Utilities;

namespace Braberex.Commands
{
    /// <summary>
    /// Lets the user place one product size. Each subclass fixes the ExpertElement, because Revit
    /// runs a command by its class.
    /// </summary>
    public abstract class PlaceElement : IExternalCommand
    {
        public abstract ExpertElement Element { get; }

        public Result Execute(ExternalCommandData data, ref string message, ElementSet elements)
        {
            try
            {
                var uidoc = data.UIDoc();
                var symbol = PrepareSymbol(uidoc.Document);
                if (symbol == null)
                {
                    message = Extensions._("typeNotFound", Element.TypeName());
                    return Result.Failed;
                }
                // Placement runs its own transactions, so it starts after the one above has ended.
                uidoc.PromptForFamilyInstancePlacement(symbol);
                return Result.Succeeded;
            }
            catch (Exception e)
            {
                message = e.ToString();
                return Result.Failed;
            }
        }

        /// <summary>
        /// Loads the family when it is missing, as LoadFamily does, and activates the type named
        /// TypeName. Null when the family has no such type.
        /// </summary>
        private FamilySymbol PrepareSymbol(Document doc)
        {
            using var trans = new Transaction(doc, "PlaceElement");
            if (trans.Start() != TransactionStatus.Started)
            {
                return null;
            }
            var family = Element.GetFamily();
            var typeName = Element.TypeName();
            ExpertFamilyManager.ImportInto(doc, family);
            var symbol = ExpertFamilyManager.GetSymbols(doc, family).FirstOrDefault(x => x.Name == typeName);
            symbol?.Activate();
            trans.Commit();
            return symbol;
        }
    }
}
