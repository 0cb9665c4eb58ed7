// Stand-in for Revit's application and user-interface API (RevitAPI.dll, RevitAPIUI.dll), which
// can't be had here: the session, documents that are opened and activated, the ribbon, posted
// commands, events and the task dialog. Members marked "stand-in" are for the example host only.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Media.Imaging;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Events;

using Application = Autodesk.Revit.ApplicationServices.Application;
using View = Autodesk.Revit.DB.View;
using System.Windows.Forms;

namespace Autodesk.Revit.ApplicationServices
{
    public enum LanguageType { Unknown = -1, English_USA = 0, German = 1, French = 3, English_GB = 13 }

    public class Application
    {
        internal readonly List<Document> Documents = new List<Document>();

        public Application(LanguageType language) { Language = language; }

        public LanguageType Language { get; }
        /// <summary>
        /// This stub returns a fixed value, whereas Revit reports the version of the running
        /// program.
        /// </summary>
        public string VersionNumber => "2022";
        public string DefaultProjectTemplate => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", "DefaultMetric.rte");

        /// <summary>An empty project: project information, one level and a plan view of it.</summary>
        public Document NewProjectDocument(UnitSystem unitSystem)
        {
            var document = new Document(this) { DisplayUnitSystem = unitSystem == UnitSystem.Metric ? DisplayUnit.METRIC : DisplayUnit.IMPERIAL };
            document.AddNew(new ProjectInfo(), "Project Name");
            var level = document.AddNew(new Level(), "Level 1");
            var plane = document.AddNew(new SketchPlane(), "Level 1");
            plane.Refs["Level"] = level.Id;
            document.AddNew(new View(), "Level 1").Refs["SketchPlane"] = plane.Id;
            Documents.Add(document);
            return document;
        }

        public Document OpenDocumentFile(string filepath)
        {
            var document = new Document(this);
            document.Load(filepath);
            Documents.Add(document);
            return document;
        }
    }

    public class ControlledApplication
    {
        readonly Application application;

        internal ControlledApplication(Application application) { this.application = application; }

        public LanguageType Language => application.Language;
        public string VersionNumber => application.VersionNumber;
    }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Automatic, Manual, ReadOnly }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }

        public TransactionMode Mode { get; }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class IdlingEventArgs : EventArgs { }

    public class ViewActivatedEventArgs : EventArgs
    {
        internal ViewActivatedEventArgs(View view) { CurrentActiveView = view; }

        public View CurrentActiveView { get; }
    }
}

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public class ExternalCommandData
    {
        public UIApplication Application { get; set; }
    }

    public class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document;
            // The stub takes the first view in the document that is not a schedule, whereas in
            // Revit the active view is the one the user has open.
            ActiveView = new FilteredElementCollector(document).OfClass(typeof(View)).FirstOrDefault(v => !(v is ViewSchedule)) as View;
        }

        public Document Document { get; }
        public View ActiveView { get; set; }

        /// <summary>The user places one instance in the active view, in a transaction of its own.</summary>
        public void PromptForFamilyInstancePlacement(FamilySymbol symbol)
        {
            if (Document.IsModifiable)
                throw new InvalidOperationException("Placement can't start while a transaction is open.");
            using var transaction = new Transaction(Document, "Place " + symbol.Name);
            transaction.Start();
            // The stub places exactly one instance at the origin without prompting. In Revit the
            // user picks each point and may place several instances before cancelling.
            Document.Create.NewFamilyInstance(XYZ.Zero, symbol, ActiveView?.SketchPlane, StructuralType.NonStructural);
            transaction.Commit();
        }
    }

    public class UIApplication
    {
        UIDocument active;

        public UIApplication(Application application) { Application = application; }

        public Application Application { get; }

        public event EventHandler<IdlingEventArgs> Idling;
        public event EventHandler<ViewActivatedEventArgs> ViewActivated;

        /// <summary>The setter is the stand-in's, for the host to activate a new document.</summary>
        public UIDocument ActiveUIDocument
        {
            get => active;
            set
            {
                active = value;
                ViewActivated?.Invoke(this, new ViewActivatedEventArgs(value?.ActiveView));
            }
        }

        public UIDocument OpenAndActivateDocument(string filepath)
        {
            var document = Application.Documents.FirstOrDefault(d => d.PathName == filepath) ?? Application.OpenDocumentFile(filepath);
            return ActiveUIDocument = new UIDocument(document);
        }

        /// <summary>Callable from any thread: the host runs the command at its next idle.</summary>
        public void PostCommand(RevitCommandId commandId) => PostedCommands.Enqueue(commandId);

        /// <summary>Wakes the host, so that it gets to its idle and runs what was posted.</summary>
        public void ProcessEvents() => EventsPending.Set();

        /// <summary>Stand-in: commands posted and not run yet.</summary>
        public ConcurrentQueue<RevitCommandId> PostedCommands { get; } = new ConcurrentQueue<RevitCommandId>();

        /// <summary>Stand-in: set when the host should process events.</summary>
        public AutoResetEvent EventsPending { get; } = new AutoResetEvent(false);

        /// <summary>Stand-in: the host raises Idling whenever it waits for the user.</summary>
        public void RaiseIdling() => Idling?.Invoke(this, new IdlingEventArgs());
    }

    public class UIControlledApplication
    {
        readonly UIApplication application;
        readonly Dictionary<string, List<RibbonPanel>> tabs = new Dictionary<string, List<RibbonPanel>>();

        public UIControlledApplication(UIApplication application, AddInId addInId)
        {
            this.application = application;
            ActiveAddInId = addInId;
            ControlledApplication = new ControlledApplication(application.Application);
        }

        public ControlledApplication ControlledApplication { get; }
        public AddInId ActiveAddInId { get; }

        /// <summary>Stand-in: the tabs that add-ins created.</summary>
        public IEnumerable<string> RibbonTabs => tabs.Keys;

        public event EventHandler<IdlingEventArgs> Idling { add => application.Idling += value; remove => application.Idling -= value; }
        public event EventHandler<ViewActivatedEventArgs> ViewActivated { add => application.ViewActivated += value; remove => application.ViewActivated -= value; }

        public void CreateRibbonTab(string tabName)
        {
            if (tabs.ContainsKey(tabName))
                throw new ArgumentException("The tab exists already.");
            tabs[tabName] = new List<RibbonPanel>();
        }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            var panel = new RibbonPanel(panelName);
            GetPanels(tabName).Add(panel);
            return panel;
        }

        public List<RibbonPanel> GetRibbonPanels(string tabName) => GetPanels(tabName).ToList();

        List<RibbonPanel> GetPanels(string tabName) => tabs.TryGetValue(tabName, out var panels) ? panels : throw new ArgumentException("No tab " + tabName);
    }

    public class RevitCommandId
    {
        static readonly ConcurrentDictionary<string, RevitCommandId> commands = new ConcurrentDictionary<string, RevitCommandId>();

        RevitCommandId(string name) { Name = name; }

        public string Name { get; }

        /// <summary>
        /// The stub finds only names passed to Register, whereas Revit also finds its own built-in
        /// commands by name.
        /// </summary>
        public static RevitCommandId LookupCommandId(string name) => commands.TryGetValue(name, out var id) ? id : null;

        /// <summary>Stand-in: the host registers each command of an add-in manifest by its AddInId.</summary>
        public static RevitCommandId Register(string name) => commands.GetOrAdd(name, n => new RevitCommandId(n));
    }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name, string text)
        {
            Name = name;
            Text = text;
        }

        public string Name { get; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
    }

    public abstract class ButtonData : RibbonItemData
    {
        protected ButtonData(string name, string text) : base(name, text) { }

        public BitmapImage Image { get; set; }
        public BitmapImage LargeImage { get; set; }
    }

    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName;
            ClassName = className;
        }

        public string AssemblyName { get; }
        public string ClassName { get; }
    }

    public class PulldownButtonData : ButtonData
    {
        public PulldownButtonData(string name, string text) : base(name, text) { }
    }

    public class RibbonItem
    {
        public string Name { get; internal set; }
        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        public bool Enabled { get; set; } = true;

        internal static RibbonItem Create(RibbonItemData data)
        {
            var button = data is PushButtonData push ? new PushButton { AssemblyName = push.AssemblyName, ClassName = push.ClassName } : (RibbonButton)new PulldownButton();
            button.Name = data.Name;
            button.ItemText = data.Text;
            button.ToolTip = data.ToolTip;
            button.Image = ((ButtonData)data).Image;
            button.LargeImage = ((ButtonData)data).LargeImage;
            return button;
        }
    }

    public class RibbonButton : RibbonItem
    {
        public BitmapImage Image { get; set; }
        public BitmapImage LargeImage { get; set; }
    }

    public class PushButton : RibbonButton
    {
        public string AssemblyName { get; internal set; }
        public string ClassName { get; internal set; }
    }

    public class PulldownButton : RibbonButton
    {
        readonly List<PushButton> items = new List<PushButton>();

        public PushButton AddPushButton(PushButtonData data)
        {
            var button = (PushButton)RibbonItem.Create(data);
            items.Add(button);
            return button;
        }

        /// <summary>
        /// The stub's body is empty, whereas Revit adds a separator line to the pull-down.
        /// </summary>
        public void AddSeparator() { }

        public IList<PushButton> GetItems() => items.ToList();
    }

    public class RibbonPanel
    {
        readonly List<RibbonItem> items = new List<RibbonItem>();

        internal RibbonPanel(string name) { Name = name; }

        public string Name { get; }

        public RibbonItem AddItem(RibbonItemData data) => AddStacked(data).Single();
        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2) => AddStacked(item1, item2);
        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2, RibbonItemData item3) => AddStacked(item1, item2, item3);
        public IList<RibbonItem> GetItems() => items.ToList();

        IList<RibbonItem> AddStacked(params RibbonItemData[] data)
        {
            var added = data.Select(RibbonItem.Create).ToList();
            items.AddRange(added);
            return added;
        }
    }

    public enum TaskDialogResult { None = 0, Ok = 1, Cancel = 2, Retry = 4, Yes = 6, No = 7, Close = 8, CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }

    public enum TaskDialogCommandLinkId { CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }

    [Flags]
    public enum TaskDialogCommonButtons { None = 0, Ok = 1, Yes = 2, No = 4, Cancel = 8, Retry = 16, Close = 32 }

    /// <summary>A plain Windows Forms dialog: the instruction, the content, a button for each
    /// command link, then the common buttons. Closing the window answers Cancel.</summary>
    public class TaskDialog
    {
        readonly string title;
        readonly List<KeyValuePair<TaskDialogResult, string>> buttons = new List<KeyValuePair<TaskDialogResult, string>>();

        public TaskDialog(string title) { this.title = title; }

        public string MainInstruction { get; set; }
        public string MainContent { get; set; }
        public TaskDialogCommonButtons CommonButtons { get; set; }
        public TaskDialogResult DefaultButton { get; set; }

        public void AddCommandLink(TaskDialogCommandLinkId id, string text) => buttons.Add(new KeyValuePair<TaskDialogResult, string>((TaskDialogResult)id, text));

        public TaskDialogResult Show()
        {
            var result = TaskDialogResult.Cancel;
            using var form = new Form { Text = title, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, StartPosition = FormStartPosition.CenterScreen };
            var panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(10) };
            panel.Controls.Add(new Label { Text = MainInstruction, AutoSize = true, Font = new Font(form.Font, FontStyle.Bold) });
            panel.Controls.Add(new Label { Text = MainContent, AutoSize = true });
            var common = new[] { TaskDialogCommonButtons.Ok, TaskDialogCommonButtons.Yes, TaskDialogCommonButtons.No, TaskDialogCommonButtons.Cancel, TaskDialogCommonButtons.Retry, TaskDialogCommonButtons.Close };
            foreach (var button in buttons.Concat(common.Where(c => CommonButtons.HasFlag(c)).Select(c => new KeyValuePair<TaskDialogResult, string>((TaskDialogResult)Enum.Parse(typeof(TaskDialogResult), c.ToString()), c.ToString()))))
            {
                var control = new Button { Text = button.Value, AutoSize = true };
                control.Click += (s, e) => { result = button.Key; form.Close(); };
                panel.Controls.Add(control);
                if (button.Key == DefaultButton)
                    form.AcceptButton = control;
            }
            form.Controls.Add(panel);
            form.ShowDialog();
            return result;
        }
    }
}

namespace System.Windows.Media.Imaging
{
    /// <summary>Stand-in for WPF's BitmapImage, which does not run under Mono. It reads the image
    /// at once, so that a missing or broken file fails here, as it does in Revit.</summary>
    public class BitmapImage
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
            // Only file URIs work here because the stub reads LocalPath from disk, whereas WPF's
            // BitmapImage also takes pack and web URIs.
            using var image = System.Drawing.Image.FromStream(new MemoryStream(File.ReadAllBytes(uriSource.LocalPath)));
            PixelWidth = image.Width;
            PixelHeight = image.Height;
        }

        public Uri UriSource { get; }
        public int PixelWidth { get; }
        public int PixelHeight { get; }
    }
}
