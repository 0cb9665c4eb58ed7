using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Xunit;

// The plugin, the connection and Revit's registries are shared state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Braberex.Tests
{
    /// <summary>A Revit session with a new project, as the example host starts it: the plugin is
    /// started and the first Idling has passed, so the Expert connection listens on the port given.</summary>
    public sealed class Session : IDisposable
    {
        public Session(LanguageType language = LanguageType.English_GB, int port = 0)
        {
            Environment.SetEnvironmentVariable("EXPERT_PORT", port.ToString());
            var app = new Application(language);
            UIApp = new UIApplication(app) { ActiveUIDocument = new UIDocument(app.NewProjectDocument(UnitSystem.Metric)) };
            Controlled = new UIControlledApplication(UIApp, new AddInId(Guid.NewGuid()));
            Started = Plugin.OnStartup(Controlled);
            UIApp.RaiseIdling();
        }

        public RevitPlugin Plugin { get; } = new RevitPlugin();
        public Result Started { get; }
        public UIApplication UIApp { get; }
        public UIControlledApplication Controlled { get; }
        public Document Doc => UIApp.ActiveUIDocument.Document;
        public string Message { get; private set; }

        public IEnumerable<FamilyInstance> Instances => new FilteredElementCollector(Doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>();

        public Result Run(IExternalCommand command)
        {
            var message = "";
            var result = command.Execute(new ExternalCommandData { Application = UIApp }, ref message, new ElementSet());
            Message = message;
            return result;
        }

        /// <summary>Runs the command that a ribbon button names, as the host does.</summary>
        public Result Press(ExpertElement button) => Run((IExternalCommand)Activator.CreateInstance(typeof(RevitPlugin).Assembly.GetType(button.CommandName())));

        /// <summary>A change in a transaction of its own, as the user makes it in Revit.</summary>
        public void Modify(Action change)
        {
            using var transaction = new Transaction(Doc, "Modify");
            transaction.Start();
            change();
            transaction.Commit();
        }

        public void Dispose() => Plugin.OnShutdown(Controlled);
    }
}
