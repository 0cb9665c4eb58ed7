/*
 * Holds the parameter names the add-in reads and writes on connection family instances. Revit's
 * LookupParameter matches by exact name, so each string must equal the name in the family,
 * including case and spacing.
 */
namespace Braberex
{
  public static class ParameterNames
  {
    // instance parameters
    public static readonly string NumberOfAnchors = "number_anchor";
    public static readonly string MasterNumberOfAnchors = "Master number_anchor";
    public static readonly string ProfileType = "channel profil";
    public static readonly string StainlessSteel = "material Stainless Steel";
    public static readonly string ElementLength = "length";
    public static readonly string NumberOfBolts = "Number of T Bolts";
    public static readonly string BoltLength = "T Bolt length";
    public static readonly string BoltDiameter = "Master T Bolt diameter";
    public static readonly string BoltSpacing = "T Bolt spacing";
    public static readonly string BoltTypeMaster = "Master T Bolt type";
    public static readonly string BoltType = "T Bolt type";
    /// <summary>
    /// UtilizationUpdater sets this parameter back to 0 on connection instances that change.
    /// </summary>
    public static readonly string Utilization = "Expert Utilization";
    public static readonly string ProjectData = "Expert Project Data";
    public static readonly string WarningText = "Master Warning text";
    public static readonly string WarningOverconstraint = "Master Warning Overconstraint";

    // same
    public static readonly string Position = "Pos.";
    /// <summary>
    /// One name per bolt position, from X1 up to X10, in that order.
    /// </summary>
    public static readonly string[] Bolts = new[] { "X1", "X2", "X3", "X4", "X5", "X6", "X7", "X8", "X9", "X10" };

    // JTA
    public static readonly string JTADefault = "JTA Default";
    public static readonly string ThicknessPart = "Thickness of Attaching part";
  }
}
