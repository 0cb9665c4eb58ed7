/*
 * Maps the add-in's two enums to text and files: ExpertFamily values to model family names and
 * .rfa paths, and ExpertElement values to ribbon captions, type names and command class names. The
 * code treats both enums as sharing one numeric layout. A family's value is its index times
 * ExpertFamilyOffset.Value, and an element's value is its family's value plus a size number.
 * GetIndex, GetFamily and TypeName recover index, family and size from this layout with integer
 * arithmetic. Translated captions go through the _ extension, which reads
 * TranslationManager.Instance, so until its Init has loaded a file the captions come back as bare
 * keys.
 */
using System;
using System.Collections.Generic;

namespace Braberex
{
  public static class Extensions
  {
    /// <summary>
    /// Returns the family name as it appears in the model, which ExpertFamilyManager compares
    /// against. Invalid and unknown values give null, which matches no family.
    /// </summary>
    public static string GetName( this ExpertFamily family )
    {
      // ExpertFamilyManager matches these names with exact string equality, so each returned text
      // must equal the loaded family's name character for character, including the space in "JM
      // W".
      switch( family )
      {
        case ExpertFamily.JBA:
          return "JBA";
        case ExpertFamily.JDA:
          return "JDA";
        case ExpertFamily.JDSD:
          return "JDSD";
        case ExpertFamily.JM_W:
          return "JM W";
        // JTA_RAD is named "JTA" here and loads "JTA.rfa", while its ribbon caption is "JTA-RAD";
        // only this name takes part in matching model families.
        case ExpertFamily.JTA_RAD:
          return "JTA";
        case ExpertFamily.JTA_K:
          return "JTA-K";
        case ExpertFamily.JTA_W:
          return "JTA-W";
        case ExpertFamily.JTB:
          return "JTB";
        case ExpertFamily.JVB_N:
          return "JVB-N";
        case ExpertFamily.JVB_V:
          return "JVB-V";
        case ExpertFamily.JXA:
          return "JXA";
        default:
          return null;
      }
    }
    /// <summary>
    /// Integer division drops the size part: a value of 3 × ExpertFamilyOffset.Value + 7 gives
    /// index 3, the same as the bare family value.
    /// </summary>
    public static int GetIndex( this ExpertFamily family ) => (int) family / ExpertFamilyOffset.Value;

    public static string GetFilePath( this ExpertFamily family )
    {
      // Invalid is filtered out here so it never reaches the array lookup below.
      if( family == ExpertFamily.Invalid )
        return null;

      // Entries are ordered by family index, not by the order used in GetName: index 1 selects
      // "JTA-K.rfa", index 2 "JTA-W.rfa", and so on. Adding or reordering ExpertFamily values
      // requires changing this list in step.
      var files = new[]
      {
        @"JTA-K.rfa", // JTA-K
        @"JTA-W.rfa", // JTA-W
        @"JBA.rfa", // JBA
        @"JDA.rfa", // JDA
        @"JDSD.rfa", // JDSD
        @"JM W.rfa", // JM_W
        @"JTA.rfa", // JTA_RAD
        @"JTB.rfa", // JTB
        @"JVB-N.rfa", // JVB_N
        @"JVB-V.rfa", // JVB_V
        @"JXA.rfa", // JXA
      };
      // The path is the families folder, then a folder named by ApiCache.LatestSupportedVersion,
      // then the file; an index of 0 or above 11 makes the array lookup throw
      // IndexOutOfRangeException.
      return System.IO.Path.Combine( Utilities.Paths.Families, Utilities.ApiCache.LatestSupportedVersion, files[ family.GetIndex() - 1 ] );
    }

    /// <summary>
    /// Looks the key up through TranslationManager.Instance and formats it with args. A key with no
    /// translation is used as the format string itself, and a null or empty key yields "?".
    /// </summary>
    public static string _( this string resource, params object[] args ) => TranslationManager.Instance.Translate( resource, args );

    /// <summary>
    /// The comparison is strict, so a difference equal to epsilon counts as unequal; with the
    /// default 1e-6, 2.0 and 2.0000005 are equal, but 2.0 and 2.00001 are not.
    /// </summary>
    public static bool EqualsEpsilon( this double value, double other, double epsilon = 1e-6 ) => Math.Abs( value - other ) < epsilon;

    /// <summary>
    /// Yields items from last to first by index without copying the list; nothing runs until the
    /// result is enumerated, and Count is read once when enumeration starts.
    /// </summary>
    public static IEnumerable<T> FastReverse<T>( this IList<T> items )
    {
      for( var i = items.Count - 1; i >= 0; --i )
        yield return items[ i ];
    }

    /// <summary>
    /// Gives the enum member's identifier, such as "ButtonJTA_K_Import", not a display text.
    /// </summary>
    public static string Name( this ExpertElement element ) => element.ToString();

    /// <summary>
    /// Resolves in three stages: fixed captions first, then one shared text for every import
    /// button, then a "place" text built from TypeName for placement buttons. Anything still
    /// unmatched falls back to the enum name.
    /// </summary>
    public static string Caption( this ExpertElement element )
    {
      switch( element )
      {
        // Ribbon, panel and general buttons use translation keys; a key missing from the loaded
        // file is shown as the key itself.
        case ExpertElement.Ribbon: return "braberex"._();
        case ExpertElement.PanelExpert: return "expert"._();
        case ExpertElement.PanelSchedule: return "schedule"._();
        case ExpertElement.PanelFamilies: return "families"._();
        case ExpertElement.PanelGeneral: return "general"._();
        case ExpertElement.ButtonExport: return "exportToExpert"._();
        case ExpertElement.ButtonSchedule: return "importSchedule"._();
        case ExpertElement.ButtonWebsite: return "website"._();
        case ExpertElement.ButtonAbout: return "about"._();
        case ExpertElement.ButtonTutorial: return "tutorial"._();
        case ExpertElement.ButtonUpdate: return "update"._();
        // Product names are returned as literals and are never translated.
        case ExpertElement.ButtonJTA_K: return "JTA-K";
        case ExpertElement.ButtonJTA_W: return "JTA-W";
        case ExpertElement.ButtonJBA: return "JBA";
        case ExpertElement.ButtonJDA: return "JDA";
        case ExpertElement.ButtonJDSD: return "JDSD";
        case ExpertElement.ButtonJM_W: return "JM W";
        case ExpertElement.ButtonJTA_RAD: return "JTA-RAD";
        case ExpertElement.ButtonJTB: return "JTB";
        case ExpertElement.ButtonJVB_N: return "JVB-N";
        case ExpertElement.ButtonJVB_V: return "JVB-V";
        case ExpertElement.ButtonJXA: return "JXA(-PC)";
      }

      // A separate switch lets all import buttons fall through to the one translated label.
      switch( element )
      {
        case ExpertElement.ButtonJTA_K_Import:
        case ExpertElement.ButtonJTA_W_Import:
        case ExpertElement.ButtonJBA_Import:
        case ExpertElement.ButtonJDA_Import:
        case ExpertElement.ButtonJDSD_Import:
        case ExpertElement.ButtonJM_W_Import:
        case ExpertElement.ButtonJTA_RAD_Import:
        case ExpertElement.ButtonJTB_Import:
        case ExpertElement.ButtonJVB_N_Import:
        case ExpertElement.ButtonJVB_V_Import:
        case ExpertElement.ButtonJXA_Import:
          return "importFamily"._();
      }

      // typeName is passed as the format argument, so the "place" translation is expected to
      // contain a {0} placeholder; without one, string.Format ignores the argument and the type
      // name does not appear.
      var typeName = TypeName(element);
      return typeName != null ? "place"._( typeName ) : element.ToString();
    }

    /// <summary>
    /// Builds the type name to place from the element value. It returns null for elements whose
    /// family has no case here and for JVB_V elements other than the three listed, which makes
    /// Caption fall back to the enum name.
    /// </summary>
    public static string TypeName( this ExpertElement element )
    {
      var family = GetFamily( element );
      // size is the element's offset within its family's block; for example, an element whose
      // value is JM_W plus 4022 gives size 4022.
      var size = (int) element - (int) family;
      switch( family )
      {
        case ExpertFamily.JTA_K: return $"JTA-K L={size} mm";
        case ExpertFamily.JTA_W: return $"JTA-W L={size} mm";
        case ExpertFamily.JBA: return $"JBA {size}";
        case ExpertFamily.JDA: return $"JDA {size} mm";
        // The "HF" suffix is added only up to 120: size 120 gives "JDSD 120HF", while size 130
        // gives "JDSD 130".
        case ExpertFamily.JDSD: return $"JDSD {size}{( size <= 120 ? "HF" : "" )}"; // no unit !?
        // size splits into hundreds and a two-digit rest: 4022 gives "JM W40/22 - L".
        case ExpertFamily.JM_W: return $"JM W{size/100}/{size%100} - L";
        // Same split as JM_W: 5334 gives "JTA W 53/34-A4-CE curved".
        case ExpertFamily.JTA_RAD: return $"JTA W {size/100}/{size%100}-A4-CE curved";
        // Splits off the last digit: 226 gives "JTB 60/22/6".
        case ExpertFamily.JTB: return $"JTB 60/{size/10}/{size%10}";
        case ExpertFamily.JVB_N: return $"JVB-N-{size}";
        // JVB_V appends a third number chosen per button rather than derived from size; for
        // example, ButtonJVB_V_3817 with size 3817 gives "JVB-V-3817-122".
        case ExpertFamily.JVB_V:
          switch( element )
          {
            case ExpertElement.ButtonJVB_V_2815: return $"JVB-V-{size}-108";
            case ExpertElement.ButtonJVB_V_3817: return $"JVB-V-{size}-122";
            case ExpertElement.ButtonJVB_V_5030: return $"JVB-V-{size}-152";
          }
          // An unlisted JVB_V element leaves the inner switch and reaches the null return below.
          break;
        case ExpertFamily.JXA: return $"JXA(-PC) L={size} mm";
      }
      return null;
    }

    /// <summary>
    /// Returns the full type name of the command class a button runs. Each listed element has its
    /// own class, so a new button needs both a case here and a matching class.
    /// </summary>
    public static string CommandName( this ExpertElement element )
    {
      switch( element )
      {
        case ExpertElement.ButtonExport: return typeof(Commands.ExpertExport).FullName;
        case ExpertElement.ButtonSchedule: return typeof(Commands.ScheduleImport).FullName;
        case ExpertElement.ButtonWebsite: return typeof(Commands.OpenWebsite).FullName;
        case ExpertElement.ButtonTutorial: return typeof(Commands.OpenTutorial).FullName;
        case ExpertElement.ButtonAbout: return typeof(Commands.ShowAboutBox).FullName;
        case ExpertElement.ButtonUpdate: return typeof(Commands.StartUpdater).FullName;
        case ExpertElement.ButtonJTA_K_Import: return typeof(Commands.LoadFamilyJTA_K).FullName;
        case ExpertElement.ButtonJTA_W_Import: return typeof(Commands.LoadFamilyJTA_W).FullName;
        case ExpertElement.ButtonJBA_Import: return typeof(Commands.LoadFamilyJBA).FullName;
        case ExpertElement.ButtonJDA_Import: return typeof(Commands.LoadFamilyJDA).FullName;
        case ExpertElement.ButtonJDSD_Import: return typeof(Commands.LoadFamilyJDSD).FullName;
        case ExpertElement.ButtonJM_W_Import: return typeof(Commands.LoadFamilyJM_W).FullName;
        case ExpertElement.ButtonJTA_RAD_Import: return typeof(Commands.LoadFamilyJTA_RAD).FullName;
        case ExpertElement.ButtonJTB_Import: return typeof(Commands.LoadFamilyJTB).FullName;
        case ExpertElement.ButtonJVB_N_Import: return typeof(Commands.LoadFamilyJVB_N).FullName;
        case ExpertElement.ButtonJVB_V_Import: return typeof(Commands.LoadFamilyJVB_V).FullName;
        case ExpertElement.ButtonJXA_Import: return typeof(Commands.LoadFamilyJXA).FullName;
        case ExpertElement.ButtonJTA_K_150: return typeof(Commands.PlaceElementJTA_K_150).FullName;
        case ExpertElement.ButtonJTA_K_200: return typeof(Commands.PlaceElementJTA_K_200).FullName;
        case ExpertElement.ButtonJTA_K_250: return typeof(Commands.PlaceElementJTA_K_250).FullName;
        case ExpertElement.ButtonJTA_K_300: return typeof(Commands.PlaceElementJTA_K_300).FullName;
        case ExpertElement.ButtonJTA_K_350: return typeof(Commands.PlaceElementJTA_K_350).FullName;
        case ExpertElement.ButtonJTA_K_400: return typeof(Commands.PlaceElementJTA_K_400).FullName;
        case ExpertElement.ButtonJTA_K_550: return typeof(Commands.PlaceElementJTA_K_550).FullName;
        case ExpertElement.ButtonJTA_K_800: return typeof(Commands.PlaceElementJTA_K_800).FullName;
        case ExpertElement.ButtonJTA_K_1050: return typeof(Commands.PlaceElementJTA_K_1050).FullName;
        case ExpertElement.ButtonJTA_K_3000: return typeof(Commands.PlaceElementJTA_K_3000).FullName;
        case ExpertElement.ButtonJTA_K_6000: return typeof(Commands.PlaceElementJTA_K_6000).FullName;
        case ExpertElement.ButtonJTA_W_150: return typeof(Commands.PlaceElementJTA_W_150).FullName;
        case ExpertElement.ButtonJTA_W_200: return typeof(Commands.PlaceElementJTA_W_200).FullName;
        case ExpertElement.ButtonJTA_W_250: return typeof(Commands.PlaceElementJTA_W_250).FullName;
        case ExpertElement.ButtonJTA_W_300: return typeof(Commands.PlaceElementJTA_W_300).FullName;
        case ExpertElement.ButtonJTA_W_350: return typeof(Commands.PlaceElementJTA_W_350).FullName;
        case ExpertElement.ButtonJTA_W_400: return typeof(Commands.PlaceElementJTA_W_400).FullName;
        case ExpertElement.ButtonJTA_W_550: return typeof(Commands.PlaceElementJTA_W_550).FullName;
        case ExpertElement.ButtonJTA_W_800: return typeof(Commands.PlaceElementJTA_W_800).FullName;
        case ExpertElement.ButtonJTA_W_1050: return typeof(Commands.PlaceElementJTA_W_1050).FullName;
        case ExpertElement.ButtonJTA_W_3000: return typeof(Commands.PlaceElementJTA_W_3000).FullName;
        case ExpertElement.ButtonJTA_W_6000: return typeof(Commands.PlaceElementJTA_W_6000).FullName;
        case ExpertElement.ButtonJBA_1: return typeof(Commands.PlaceElementJBA_1).FullName;
        case ExpertElement.ButtonJBA_2: return typeof(Commands.PlaceElementJBA_2).FullName;
        case ExpertElement.ButtonJBA_3: return typeof(Commands.PlaceElementJBA_3).FullName;
        case ExpertElement.ButtonJBA_4: return typeof(Commands.PlaceElementJBA_4).FullName;
        case ExpertElement.ButtonJBA_5: return typeof(Commands.PlaceElementJBA_5).FullName;
        case ExpertElement.ButtonJBA_6: return typeof(Commands.PlaceElementJBA_6).FullName;
        case ExpertElement.ButtonJBA_7: return typeof(Commands.PlaceElementJBA_7).FullName;
        case ExpertElement.ButtonJBA_8: return typeof(Commands.PlaceElementJBA_8).FullName;
        case ExpertElement.ButtonJDA_10: return typeof(Commands.PlaceElementJDA_10).FullName;
        case ExpertElement.ButtonJDA_12: return typeof(Commands.PlaceElementJDA_12).FullName;
        case ExpertElement.ButtonJDA_14: return typeof(Commands.PlaceElementJDA_14).FullName;
        case ExpertElement.ButtonJDA_16: return typeof(Commands.PlaceElementJDA_16).FullName;
        case ExpertElement.ButtonJDA_20: return typeof(Commands.PlaceElementJDA_20).FullName;
        case ExpertElement.ButtonJDA_25: return typeof(Commands.PlaceElementJDA_25).FullName;
        case ExpertElement.ButtonJDSD_20: return typeof(Commands.PlaceElementJDSD_20).FullName;
        case ExpertElement.ButtonJDSD_25: return typeof(Commands.PlaceElementJDSD_25).FullName;
        case ExpertElement.ButtonJDSD_30: return typeof(Commands.PlaceElementJDSD_30).FullName;
        case ExpertElement.ButtonJDSD_45: return typeof(Commands.PlaceElementJDSD_45).FullName;
        case ExpertElement.ButtonJDSD_60: return typeof(Commands.PlaceElementJDSD_60).FullName;
        case ExpertElement.ButtonJDSD_90: return typeof(Commands.PlaceElementJDSD_90).FullName;
        case ExpertElement.ButtonJDSD_120: return typeof(Commands.PlaceElementJDSD_120).FullName;
        case ExpertElement.ButtonJDSD_130: return typeof(Commands.PlaceElementJDSD_130).FullName;
        case ExpertElement.ButtonJDSD_150: return typeof(Commands.PlaceElementJDSD_150).FullName;
        case ExpertElement.ButtonJDSD_400: return typeof(Commands.PlaceElementJDSD_400).FullName;
        case ExpertElement.ButtonJDSD_450: return typeof(Commands.PlaceElementJDSD_450).FullName;
        case ExpertElement.ButtonJM_W_4022: return typeof(Commands.PlaceElementJM_W_4022).FullName;
        case ExpertElement.ButtonJM_W_5030: return typeof(Commands.PlaceElementJM_W_5030).FullName;
        case ExpertElement.ButtonJM_W_5334: return typeof(Commands.PlaceElementJM_W_5334).FullName;
        case ExpertElement.ButtonJM_W_5542: return typeof(Commands.PlaceElementJM_W_5542).FullName;
        case ExpertElement.ButtonJM_W_7248: return typeof(Commands.PlaceElementJM_W_7248).FullName;
        case ExpertElement.ButtonJTA_RAD_4022: return typeof(Commands.PlaceElementJTA_RAD_4022).FullName;
        case ExpertElement.ButtonJTA_RAD_5030: return typeof(Commands.PlaceElementJTA_RAD_5030).FullName;
        case ExpertElement.ButtonJTA_RAD_5334: return typeof(Commands.PlaceElementJTA_RAD_5334).FullName;
        case ExpertElement.ButtonJTA_RAD_5542: return typeof(Commands.PlaceElementJTA_RAD_5542).FullName;
        case ExpertElement.ButtonJTA_RAD_7248: return typeof(Commands.PlaceElementJTA_RAD_7248).FullName;
        case ExpertElement.ButtonJTB_60226: return typeof(Commands.PlaceElementJTB_60226).FullName;
        case ExpertElement.ButtonJTB_60243: return typeof(Commands.PlaceElementJTB_60243).FullName;
        case ExpertElement.ButtonJVB_N_2815: return typeof(Commands.PlaceElementJVB_N_2815).FullName;
        case ExpertElement.ButtonJVB_N_3817: return typeof(Commands.PlaceElementJVB_N_3817).FullName;
        case ExpertElement.ButtonJVB_N_5030: return typeof(Commands.PlaceElementJVB_N_5030).FullName;
        case ExpertElement.ButtonJVB_V_2815: return typeof(Commands.PlaceElementJVB_V_2815).FullName;
        case ExpertElement.ButtonJVB_V_3817: return typeof(Commands.PlaceElementJVB_V_3817).FullName;
        case ExpertElement.ButtonJVB_V_5030: return typeof(Commands.PlaceElementJVB_V_5030).FullName;
        case ExpertElement.ButtonJXA_200: return typeof(Commands.PlaceElementJXA_200).FullName;
        case ExpertElement.ButtonJXA_350: return typeof(Commands.PlaceElementJXA_350).FullName;
        case ExpertElement.ButtonJXA_400: return typeof(Commands.PlaceElementJXA_400).FullName;
        case ExpertElement.ButtonJXA_550: return typeof(Commands.PlaceElementJXA_550).FullName;
        case ExpertElement.ButtonJXA_800: return typeof(Commands.PlaceElementJXA_800).FullName;
        case ExpertElement.ButtonJXA_1050: return typeof(Commands.PlaceElementJXA_1050).FullName;
        case ExpertElement.ButtonJXA_3000: return typeof(Commands.PlaceElementJXA_3000).FullName;
        case ExpertElement.ButtonJXA_6000: return typeof(Commands.PlaceElementJXA_6000).FullName;
      }
      // Fallback for the ribbon, the panels and any element without a case above.
      return typeof(Commands.Dummy).FullName;
    }

    /// <summary>
    /// Rounds the element value down to a multiple of ExpertFamilyOffset.Value and casts it, so 2 ×
    /// offset + 150 becomes 2 × offset. The result is a named family only if one is defined at that
    /// multiple.
    /// </summary>
    public static ExpertFamily GetFamily( this ExpertElement element ) => (ExpertFamily)((int) element / ExpertFamilyOffset.Value * ExpertFamilyOffset.Value);
  }
}
