/*
 * Registers a Revit dynamic updater that clears the "Expert Utilization" parameter, setting it
 * back to 0, on changed structural connection family instances. Register must run before Revit can
 * call Execute. Execute runs ResetUtilization, which wraps its writes in BeginUpdate and EndUpdate
 * so the updater is disabled while it edits. Instance is a static slot for one shared updater.
 */
using Autodesk.Revit.DB;
using System;

namespace Braberex
{
  public class UtilizationUpdater : IUpdater
  {
    public static UtilizationUpdater Instance { get; set; } = null;

    private UpdaterId id;

    #region Lifetime

    public UtilizationUpdater( AddInId addInId )
    {
      // A fixed GUID, so the updater keeps its ID across sessions; documents refer to it.
      this.id = new UpdaterId( addInId, new Guid( "{38E79D74-4A24-46CC-A9A3-99439882CB85}" ) );
    }

    public void Register()
    {
      UpdaterRegistry.RegisterUpdater( this );
      // The trigger covers any change in the category, but ResetUtilization visits only modified
      // IDs, so newly added elements are not reset.
      UpdaterRegistry.AddTrigger( id, new ElementCategoryFilter( BuiltInCategory.OST_StructConnections ), Element.GetChangeTypeAny() );
    }

    public void Unregister()
    {
      UpdaterRegistry.UnregisterUpdater( id );
    }

    /// <summary>
    /// Nesting counter: only the first BeginUpdate disables, and only the matching last EndUpdate
    /// re-enables. Calls must come in pairs.
    /// </summary>
    private int lockCounter = 0;

    public void BeginUpdate()
    {
      if( ++lockCounter == 1 )
        UpdaterRegistry.DisableUpdater( id );
    }

    public void EndUpdate()
    {
      if( --lockCounter == 0 )
        UpdaterRegistry.EnableUpdater( id );
    }

    #endregion

    private void ResetUtilization( UpdaterData data )
    {
      this.BeginUpdate();

      try
      {
        var doc = data.GetDocument();
        foreach( var id in data.GetModifiedElementIds() )
        {
          if( doc.GetElement( id ) is FamilyInstance fi )
          {
            var utilization = fi.LookupParameter( ParameterNames.Utilization );
            // Only non-zero values are written, so elements already at 0 are left untouched.
            if( utilization != null && utilization.AsDouble() != 0 )
            {
              utilization.Set( 0.0 );
            }
          }
        }
      }
      finally
      {
        this.EndUpdate();
      }
    }

    #region IUpdater impl

    public void Execute( UpdaterData data )
    {
      try
      {
        // Any exception is discarded, so a failure ends the reset silently.
        this.ResetUtilization(data);
      }
      catch (Exception)
      {
      }
    }

    public string GetAdditionalInformation() => this.GetType().Name;

    public ChangePriority GetChangePriority() => ChangePriority.Connections;

    public UpdaterId GetUpdaterId() => this.id;

    public string GetUpdaterName() => this.GetType().Name;

    #endregion
  }
}
