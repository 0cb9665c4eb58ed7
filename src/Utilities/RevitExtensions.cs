using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Braberex.Utilities
{
    /// <summary>
    /// Shorthands for the Revit API calls that the commands and the transfer classes make.
    /// </summary>
    public static class RevitExtensions
    {
        public static UIApplication UIApp(this ExternalCommandData data) => data.Application;

        public static Application App(this ExternalCommandData data) => data.Application.Application;

        /// <summary>
        /// Null when no document is open.
        /// </summary>
        public static UIDocument UIDoc(this ExternalCommandData data) => data.Application.ActiveUIDocument;

        public static Document Doc(this ExternalCommandData data) => data.UIDoc()?.Document;

        /// <summary>
        /// Elements of class T in the category that satisfy the predicate.
        /// </summary>
        public static IEnumerable<T> GetAllBy<T>(this Document doc, BuiltInCategory category, Func<T, bool> predicate) where T : Element
            => new FilteredElementCollector(doc).OfClass(typeof(T)).OfCategory(category).Cast<T>().Where(predicate);

        /// <summary>
        /// The first such element, or null.
        /// </summary>
        public static T GetBy<T>(this Document doc, BuiltInCategory category, Func<T, bool> predicate) where T : Element
            => doc.GetAllBy(category, predicate).FirstOrDefault();

        public static bool HasAny<T>(this Document doc, BuiltInCategory category, Func<T, bool> predicate) where T : Element
            => doc.GetAllBy(category, predicate).Any();

        /// <summary>
        /// The placed JTA-K and JTA-W channels.
        /// </summary>
        public static IEnumerable<FamilyInstance> GetElementsJTA(this Document doc)
            => ExpertFamilyManager.GetFamilyElements(doc, ExpertFamily.JTA_K).Concat(ExpertFamilyManager.GetFamilyElements(doc, ExpertFamily.JTA_W));

        public static FamilySymbol type(this FamilyInstance element) => element.Symbol;

        public static string FamilyName(this FamilyInstance element) => element.Symbol.FamilyName;

        /// <summary>
        /// The name of the level that schedules list the instance under, or "".
        /// </summary>
        public static string ScheduleLevel(this FamilyInstance element) => element.LookupParameter("Schedule Level")?.AsValueString() ?? "";

        /// <summary>
        /// Looks the parameter up on the element and then on its type, since a channel's values are
        /// split between the two. False when neither has it.
        /// </summary>
        public static bool GetParameter(this Element element, out Parameter parameter, string name)
        {
            parameter = element.LookupParameter(name) ?? (element as FamilyInstance)?.Symbol?.LookupParameter(name);
            return parameter != null;
        }
    }
}
