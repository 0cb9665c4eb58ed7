/*
 * Captures Revit context that is not available at startup. It takes the UIApplication from the
 * first Idling event whose sender is one, and the active view from each ViewActivated event. Both
 * properties stay null until those events fire.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace Braberex
{
  public class RevitContextProvider
  {
    public View ActiveView { get; private set; } = null;
    public UIApplication UIApplication { get; private set; } = null;
    public UIControlledApplication Application { get; private set; } = null;

    public RevitContextProvider( UIControlledApplication application )
    {
      this.Application = application;
      this.Application.Idling += this.OnApplicationIdling;
      this.Application.ViewActivated += this.OnApplicationViewActivated;
    }

    private void OnApplicationIdling( object sender, IdlingEventArgs e )
    {
      if( sender is UIApplication app )
      {
        this.UIApplication = app;
        // Unsubscribing after the first capture stops all further idling callbacks.
        this.Application.Idling -= this.OnApplicationIdling;
      }
    }

    private void OnApplicationViewActivated( object sender, ViewActivatedEventArgs e )
    {
      this.ActiveView = e.CurrentActiveView;
    }
  }
}
