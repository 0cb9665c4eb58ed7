using System.Collections.Generic;
using Autodesk.Revit.DB;
using Braberex.Utilities;

namespace Braberex
{
  /// <summary>
  /// Finds families, types and placed elements of a product family by the name from GetName,
  /// searching structural connections only.
  /// </summary>
  public static class ExpertFamilyManager
  {
    public static Family GetFamily( Document doc, ExpertFamily family ) => doc.GetBy<Family>( BuiltInCategory.OST_StructConnections, x => family.GetName() == x.Name );

    public static IEnumerable<FamilySymbol> GetSymbols( Document doc, ExpertFamily family ) => doc.GetAllBy<FamilySymbol>( BuiltInCategory.OST_StructConnections, x => family.GetName() == x.FamilyName );

    public static IEnumerable<FamilyInstance> GetFamilyElements( Document doc, ExpertFamily family ) => doc.GetAllBy<FamilyInstance>( BuiltInCategory.OST_StructConnections, x => family.GetName() == x.FamilyName() );

    public static bool HasFamily( Document doc, ExpertFamily family ) => doc.HasAny<FamilySymbol>( BuiltInCategory.OST_StructConnections, x => family.GetName() == x.FamilyName );

    /// <summary>
    /// Returns false for Invalid and true when a type of the family is already loaded. Otherwise it
    /// returns the result of loading the family file. The check avoids loading the file again.
    /// </summary>
    public static bool ImportInto( Document doc, ExpertFamily family )
    {
      if( family == ExpertFamily.Invalid )
        return false;

      if( HasFamily( doc, family ) )
        return true;

      return doc.LoadFamily( family.GetFilePath() );
    }
  }
}
