/*
 * Carries one anchor channel between a Revit family instance and the JSON transfer format, in
 * millimetres. The constructor that takes an instance reads its instance parameters and then its
 * type parameters. AssignToElement writes the values back, first into a per-element custom type
 * and then into the instance. The custom type is duplicated from the family's base type when
 * needed. CreateElement places a new instance from the symbol whose length matches, assigns the
 * values and reloads them, so the object reflects what the element now holds. Lengths cross the
 * Revit boundary through the feet/millimetre conversions at the end, while utilization and counts
 * pass through unchanged.
 */
using System;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using Newtonsoft.Json;

using Braberex.UI;
using Braberex.Utilities;

namespace Braberex.Transfer
{
    public class Channel
    {
        #region Properties
        // Note that units are all metric
        /// <summary>
        /// Length of the channel in mm
        /// </summary>
        public double ElementLength { get; set; }
        /// <summary>
        /// Read from the instance but written to the type's MasterNumberOfAnchors parameter; zero
        /// makes IsValidForCalculation false.
        /// </summary>
        public int NumberOfAnchors { get; set; }
        /// <summary>
        /// Thickness of connected part in mm
        /// </summary>
        public double ThicknessPart { get; set; }
        /// <summary>
        /// Indicates if the channel should be made of stainless steel
        /// </summary>
        public bool StainlessSteel { get; set; }
        /// <summary>
        /// Length of bolts in mm
        /// </summary>
        public double BoltLength { get; set; }
        /// <summary>
        /// Diameter of bolts in mm
        /// </summary>
        public double BoltDiameter { get; set; }
        /// <summary>
        /// Utilization of the connection
        /// </summary>
        public double Utilization { get; set; }
        #endregion

        #region Derived parameters
        /// <summary>
        /// Not serialized. It is true only when the profile is set, the length and anchor count are
        /// non-zero and at least one bolt position was read; TransferObject drops channels that
        /// fail it.
        /// </summary>
        [JsonIgnore]
        public bool IsValidForCalculation
        {
            get => ProfileType != "" && ElementLength != 0.0 && Bolts.Items.Count != 0 && NumberOfAnchors != 0;
        }

        /// <summary>
        /// Derived from FamilyName by substring, not equality: a name containing "JTA-K" wins over
        /// "JTA-W", and a name with neither gives Invalid. Not serialized.
        /// </summary>
        [JsonIgnore]
        public ExpertFamily Family
        {
            get => FamilyName.Contains("JTA-K") ? ExpertFamily.JTA_K : FamilyName.Contains("JTA-W") ? ExpertFamily.JTA_W : ExpertFamily.Invalid;
        }
        #endregion

        #region PropertiesStrings
        public string FilePath { get; set; } = "";
        public string ProjectName { get; set; } = "";
        public string RevitVersion { get; set; } = "";
        /// <summary>
        /// Stays -1 until the channel is loaded from or assigned to an element.
        /// </summary>
        public int ElementId { get; set; } = -1;
        public string ElementGuid { get; set; } = "";
        public string ElementName { get; set; } = "";

        public string FamilyName { get; set; } = "";

        /// <summary>
        /// Holds the profile's type name without the "profiles : " prefix that LoadFromElement
        /// strips; UpdateElement matches it against nested type names.
        /// </summary>
        public string ProfileType { get; set; } = "";

        /// <summary>
        /// BoltType of format {type}+{anchor} (e.g. for frame 31 with anchor M10, it would be 31M10)
        /// </summary>
        public string BoltType { get; set; } = "";

        public DelphiList<double> Bolts { get; set; } = new DelphiList<double>();

        #region ReturnStrings
        public string ProjectData { get; set; } = "";
        public string Host { get; set; } = "";
        public string ScheduleLevel { get; set; } = "";

        public string Position { get; set; } = "";

        /// <summary>
        /// Not serialized; it is reloaded from the element and shown in the export grid.
        /// </summary>
        [JsonIgnore]
        public string WarningText { get; set; } = "";
        #endregion

        #endregion

        #region Constructors
        public Channel()
        {
        }

        public Channel(FamilyInstance element)
        {
            LoadFrom(element);
        }
        #endregion

        #region Loading family
        /// <summary>
        /// Instance parameters are read before type parameters; the two methods read different
        /// parameters, so neither overwrites the other.
        /// </summary>
        private void LoadFrom(FamilyInstance element)
        {
            LoadFromElement(element);
            LoadFromType(element);
        }

        private void LoadFromElement(FamilyInstance element)
        {
            ElementId = element.Id.IntegerValue;
            ElementGuid = element.UniqueId;
            ElementName = element.Name;
            FamilyName = element.FamilyName();
            ScheduleLevel = element.ScheduleLevel();
            FilePath = element.Document.PathName;
            RevitVersion = element.Document.Application.VersionNumber;
            Host = element.Host?.Name ?? "";

            // Each parameter below is copied only when GetParameter returns true, so a missing
            // parameter leaves the current value, which is the default for a new object.
            if (element.GetParameter(out var parameter, ParameterNames.NumberOfAnchors))
            {
                NumberOfAnchors = parameter.AsInteger();
            }
            if (element.GetParameter(out parameter, ParameterNames.ProfileType))
            {
                // A stored value of "profiles : X" becomes "X".
                ProfileType = parameter.AsValueString().Replace("profiles : ", "");
            }
            if (element.GetParameter(out parameter, ParameterNames.StainlessSteel))
            {
                // Yes/no parameters store integers, so any non-zero value reads as true.
                StainlessSteel = Convert.ToBoolean(parameter.AsInteger());
            }
            if (element.GetParameter(out parameter, ParameterNames.ThicknessPart))
            {
                ThicknessPart = ConvertFromInternal(parameter);
            }
            if (element.GetParameter(out parameter, ParameterNames.BoltLength))
            {
                BoltLength = ConvertFromInternal(parameter);
            }
            if (element.GetParameter(out parameter, ParameterNames.BoltDiameter))
            {
                BoltDiameter = ConvertFromInternal(parameter);
            }
            if (element.GetParameter(out parameter, ParameterNames.BoltType))
            {
                BoltType = parameter.AsString();
            }
            if (element.GetParameter(out parameter, ParameterNames.Utilization))
            {
                // Utilization is taken as stored, with no unit conversion.
                Utilization = parameter.AsDouble();
            }
            if (element.GetParameter(out parameter, ParameterNames.WarningText))
            {
                WarningText = parameter.AsString();
            }
            if (element.GetParameter(out parameter, ParameterNames.Position))
            {
                Position = parameter.AsString();
            }

            // Positions are read in the order of ParameterNames.Bolts and stop at the first
            // missing parameter or zero value, so later slots are ignored. For example, slots
            // holding 50, 150, 0 and 300 mm give Bolts = [50, 150].
            Bolts.Items.Clear();
            foreach (var boltName in ParameterNames.Bolts)
            {
                if (!element.GetParameter(out parameter, boltName))
                {
                    break;
                }
                var bolt = ConvertFromInternal(parameter);
                if (bolt == 0.0)
                {
                    break;
                }
                Bolts.Items.Add(bolt);
            }
        }

        private void LoadFromType(FamilyInstance element)
        {
            // These two values live on the element's type, not on the instance.
            var type = element.type();
            if (type.GetParameter(out var parameter, ParameterNames.ElementLength))
            {
                ElementLength = ConvertFromInternal(parameter);
            }
            if (type.GetParameter(out parameter, ParameterNames.ProjectData))
            {
                ProjectData = parameter.AsString();
            }
        }
        #endregion

        #region Updating family
        /// <summary>
        /// Writes the channel's values into the given element; Revit only allows such changes
        /// inside an open transaction.
        /// </summary>
        public void AssignToElement(FamilyInstance element)
        {
            // The ids come first, since UpdateType puts ElementId into the type name. The element
            // is switched to its custom type before its instance parameters are written.
            ElementId = element.Id.IntegerValue;
            ElementGuid = element.UniqueId;
            UpdateType(element);
            UpdateElement(element);
        }

        /// <summary>
        /// Instance parameters only; ElementLength, BoltDiameter, the warnings, BoltType and
        /// ProjectData go onto the type in UpdateType.
        /// </summary>
        private void UpdateElement(FamilyInstance element)
        {
            if (element.GetParameter(out var parameter, ParameterNames.StainlessSteel))
            {
                parameter.Set(Convert.ToInt32(StainlessSteel));
            }
            if (element.GetParameter(out parameter, ParameterNames.BoltLength))
            {
                parameter.Set(ConvertToInternal(BoltLength));
            }
            if (element.GetParameter(out parameter, ParameterNames.Utilization))
            {
                parameter.Set(Utilization);
            }
            if (element.GetParameter(out parameter, ParameterNames.ThicknessPart))
            {
                parameter.Set(ConvertToInternal(ThicknessPart));
            }

            // Every bolt slot is written, with 0 past the end of Bolts, so stale positions are
            // cleared and a later load stops at the same count. For example, Bolts = [50, 150]
            // writes 50 and 150, then 0 to each remaining slot. The loop ends at the first slot
            // the element lacks.
            for (int i = 0; i < ParameterNames.Bolts.Length; ++i)
            {
                double position = 0.0;
                if (i < Bolts.Items.Count)
                {
                    position = Bolts.Items[i];
                }
                if (!element.GetParameter(out parameter, ParameterNames.Bolts[i]))
                {
                    break;
                }
                parameter.Set(ConvertToInternal(position));
            }

            // The profile parameter holds the element id of a nested family type. The id whose
            // TypeName equals ProfileType is looked up among the values the family allows for that
            // parameter; if none matches, the parameter keeps its value.
            if (element.GetParameter(out parameter, ParameterNames.ProfileType))
            {
                var doc = element.Document;
                if (doc.GetBy<FamilySymbol>(BuiltInCategory.OST_StructConnections, value => {
                    return value.Family.Name == FamilyName;
                }) is FamilySymbol symbol)
                {
                    foreach (var typeParameterId in symbol.Family.GetFamilyTypeParameterValues(parameter.Id))
                    {
                        if (doc.GetElement(typeParameterId) is NestedFamilyTypeReference type && type.TypeName == ProfileType)
                        {
                            parameter.Set(type.Id);
                            break;
                        }
                    }
                }
            }
        }

        private void UpdateType(FamilyInstance element)
        {
            var type = element.type();
            ElementType customType = type;

            // The current type is reused only when it is custom (JTADefault 0) and belongs to the
            // same family. Otherwise a new type is duplicated from the family's base type, after
            // importing the family if needed.
            if (!IsCustomType(type) || type.FamilyName != FamilyName)
            {
                EnsureFamily(element.Document);
                var baseType = FindCustomBase(element.Document);
                if (baseType == null)
                {
                    // Without a base type the element keeps its current type and no type parameter
                    // is written; UpdateElement still runs afterwards.
                    return;
                }

                // The temporary name is replaced right below.
                customType = baseType.Duplicate("temp");
            }

            // Gives each element its own type name; FamilyName "JTA-K", length 1200 and id 4711
            // give "JTA-K L=1200 mm (4711)".
            customType.Name = $"{FamilyName} L={ElementLength} mm ({ElementId})";

            if (customType.GetParameter(out var p, ParameterNames.ElementLength))
            {
                p.Set(ConvertToInternal(ElementLength));
            }
            if (customType.GetParameter(out p, ParameterNames.BoltDiameter))
            {
                p.Set(ConvertToInternal(BoltDiameter));
            }
            if (customType.GetParameter(out p, ParameterNames.WarningOverconstraint))
            {
                // The flag is 1 only above 100 % utilization, so 100.5 gives 1 and 100 gives 0;
                // the warning text below uses the same test.
                p.Set(Convert.ToInt32(Utilization > 100));
            }
            if (customType.GetParameter(out p, ParameterNames.WarningText))
            {
                if (Utilization > 100)
                {
                    p.Set(Extensions._("warningOverconstraint"));
                }
                else
                {
                    p.Set(Extensions._("warningOverconstraintPlaceholder"));
                }
            }
            if (customType.GetParameter(out p, ParameterNames.BoltTypeMaster))
            {
                p.Set(BoltType);
            }
            if (customType.GetParameter(out p, ParameterNames.ProjectData))
            {
                p.Set(ProjectData);
            }
            // Marks the type as custom, so IsCustomType reuses it on later calls and
            // FindCustomBase never picks it as a base.
            if (customType.GetParameter(out p, ParameterNames.JTADefault))
            {
                p.Set(0);
            }
            if (customType.GetParameter(out p, ParameterNames.MasterNumberOfAnchors))
            {
                p.Set(NumberOfAnchors);
            }
            element.ChangeTypeId(customType.Id);
        }

        /// <summary>
        /// A type without the JTADefault parameter is never treated as custom.
        /// </summary>
        private static bool IsCustomType(ElementType type)
        {
            if (!type.GetParameter(out var param, ParameterNames.JTADefault))
            {
                return false;
            }
            return param.AsInteger() == 0;
        }

        /// <summary>
        /// Looks for a structural connection type whose family name contains FamilyName and whose
        /// JTADefault is 1, which marks the family's base type; UpdateType treats a null result as
        /// having no base.
        /// </summary>
        private ElementType FindCustomBase(Document doc)
        {
            return doc.GetBy<ElementType>(BuiltInCategory.OST_StructConnections, type => {
                if (!type.FamilyName.Contains(FamilyName))
                {
                    return false;
                }

                if (!type.GetParameter(out var param, ParameterNames.JTADefault))
                {
                    return false;
                }

                return param.AsInteger() == 1;
            });
        }

        /// <summary>
        /// Only the exact names "JTA-K" and "JTA-W" trigger an import; any other FamilyName does
        /// nothing here.
        /// </summary>
        private void EnsureFamily(Document doc)
        {
            if (FamilyName == "JTA-K")
            {
                ExpertFamilyManager.ImportInto(doc, ExpertFamily.JTA_K);
            }
            else if (FamilyName == "JTA-W")
            {
                ExpertFamilyManager.ImportInto(doc, ExpertFamily.JTA_W);
            }
        }

        /// <summary>
        /// Picks a symbol of this family whose ElementLength, converted to mm, matches the channel
        /// length.
        /// </summary>
        private FamilySymbol FindMatchingSymbol(Document doc)
        {
            return doc.GetBy<FamilySymbol>(BuiltInCategory.OST_StructConnections, symbol => {
                if (symbol.FamilyName.Contains(FamilyName))
                {
                    if (symbol.GetParameter(out var p, ParameterNames.ElementLength))
                    {
                        // Lengths are stored in feet, so the converted length may differ from
                        // the millimetres by rounding.
                        return ConvertFromInternal(p).EqualsEpsilon(ElementLength);
                    }
                }
                return false;
            });
        }
        #endregion

        #region Creating family
        /// <summary>
        /// Places a new instance of the matching symbol at the origin on the view's sketch plane,
        /// then writes the channel values into it and reads them back.
        /// </summary>
        public FamilyInstance CreateElement(Document doc, View view)
        {
            EnsureFamily(doc);
            // Returns null when no type has this channel length.
            if (FindMatchingSymbol(doc) is not FamilySymbol symbol)
            {
                return null;
            }

            // Revit requires a symbol to be active before instances of it can be placed.
            symbol.Activate();
            var element = doc.Create.NewFamilyInstance(
                XYZ.Zero, symbol, view.SketchPlane, StructuralType.NonStructural
            );

            AssignToElement(element);
            // Rereading stores what the element actually holds and fills values only the element
            // knows, such as Host, ScheduleLevel and FilePath.
            LoadFrom(element);
            return element;
        }
        #endregion

        #region UnitConversion
        /// <summary>
        /// Revit stores lengths in feet, at 304.8 mm per foot: 0.5 ft gives 152.4 mm and 1000 mm
        /// gives about 3.2808 ft.
        /// </summary>
        private static double ConvertFromInternal(Parameter parameter) => parameter.AsDouble() * 304.8;
        private static double ConvertToInternal(double value) => value / 304.8;
        #endregion
    }
}
