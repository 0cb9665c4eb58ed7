/*
 * Loads a flat key-to-text JSON table for the Revit UI language, German or otherwise English, from
 * the languages folder, and serves lookups through the shared Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.ApplicationServices;
using Newtonsoft.Json;

namespace Braberex
{
  public class TranslationManager
  {
    private Dictionary<string, string> translations;

    public void Init( LanguageType language )
    {
      switch( language )
      {
        case LanguageType.German:
          Load("de_DE.json");
          break;
        default:
          Load("en_GB.json");
          break;
      }
    }

    private void Load(string filename)
    {
      var path = Path.Combine(Utilities.Paths.Languages, filename);
      // A missing file leaves the current table unchanged, which is null before any load, so
      // lookups then return the keys.
      if (File.Exists(path))
      {
        this.translations = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
      }
    }

    public static TranslationManager Instance = new TranslationManager();

    public string GetString(string resource) =>
      this.translations != null && resource != null && this.translations.TryGetValue(resource, out var result)
      ? result
      : (resource == null || resource == string.Empty)
        ? "?"
        : resource;

    public string Translate( string resource, params object[] args )
    {
      var str = this.GetString(resource);
      try
      {
        // A malformed format string, or a placeholder index beyond args, is reported in the
        // returned text instead of being thrown.
        return string.Format( str, args );
      }
      catch (FormatException ex)
      {
        return resource + ": \"" + str + "\" -> " + ex.Message;
      }
    }
  }
}
