// The example host: a console program that plays Revit's part for an add-in, and no more. It reads
// the add-in manifest, starts the add-in's applications in the Revit stand-in, prints the ribbon
// they built, raises Idling while it waits, runs posted commands and the buttons that are typed.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    static class Program
    {
        /// <summary>
        /// Command entries from the manifest, keyed by AddInId. A posted command is looked up here
        /// by its name, so it has to come from a Command entry.
        /// </summary>
        static readonly Dictionary<string, (string Assembly, string Class)> commands = new Dictionary<string, (string, string)>();
        /// <summary>
        /// Push buttons keyed by their ribbon name, filled while the ribbon is printed. A later
        /// button with the same name replaces the earlier one, and a typed line equal to a name
        /// runs that button.
        /// </summary>
        static readonly Dictionary<string, PushButton> buttons = new Dictionary<string, PushButton>();
        /// <summary>
        /// The session that Run hands to every command. It is set once in Main, before any add-in
        /// starts.
        /// </summary>
        static UIApplication uiapp;

        /// <summary>Arguments: [manifest.addin] [German] [project.rvt]; by default src/Braberex.addin,
        /// English and a new project.</summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Arguments are told apart by their ending, so their order does not matter. With two
            // .addin arguments, the first one wins.
            var manifest = args.FirstOrDefault(a => a.EndsWith(".addin")) ?? Path.Combine("src", "Braberex.addin");
            var project = args.FirstOrDefault(a => a.EndsWith(".rvt"));
            // Only an argument equal to German selects German; everything else gives English_GB.
            var app = new Application(args.Contains("German") ? LanguageType.German : LanguageType.English_GB);
            uiapp = new UIApplication(app);
            // The document is made active before any add-in starts, so OnStartup already sees one.
            uiapp.ActiveUIDocument = new UIDocument(project != null ? app.OpenDocumentFile(project) : app.NewProjectDocument(UnitSystem.Metric));

            // As Revit does, an add-in's dependencies are found in the add-in's folder, whatever
            // version is asked for.
            var folders = new List<string>();
            // The resolver tries the folders in manifest order and loads the first dll whose file
            // name is the requested simple name, ignoring version, culture and key. Null lets the
            // load fail as usual. The handler is attached before the folders are filled, so later
            // loads see every add-in's folder.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) => folders
                .Select(folder => Path.Combine(folder, new AssemblyName(e.Name).Name + ".dll"))
                .Where(File.Exists).Select(Assembly.LoadFrom).FirstOrDefault();

            // Each application is paired with its own UIControlledApplication, so OnShutdown gets
            // the same object that OnStartup had.
            var applications = new List<(IExternalApplication, UIControlledApplication)>();
            foreach (var addIn in XDocument.Load(manifest).Root.Elements("AddIn"))
            {
                // The Assembly text is taken relative to the manifest's folder: src/Braberex.addin
                // with bin/Braberex.dll gives the full path of src/bin/Braberex.dll. An absolute
                // Assembly path is used as it stands.
                var assembly = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(manifest)), (string)addIn.Element("Assembly"));
                var id = (string)addIn.Element("AddInId");
                var className = (string)addIn.Element("FullClassName");
                folders.Add(Path.GetDirectoryName(assembly));
                // Commands are only registered here; their assembly is loaded each time they run.
                // Any other Type is started as an application.
                if ((string)addIn.Attribute("Type") == "Command")
                {
                    RevitCommandId.Register(id);
                    commands[id] = (assembly, className);
                    continue;
                }
                var application = (IExternalApplication)Assembly.LoadFrom(assembly).CreateInstance(className);
                // AddInId text that is not a GUID makes the Guid constructor throw, and nothing in
                // Main catches it.
                var controlled = new UIControlledApplication(uiapp, new AddInId(new Guid(id)));
                Console.WriteLine($"OnStartup {className}: {application.OnStartup(controlled)}");
                applications.Add((application, controlled));
                // Printing also fills buttons, so the buttons of each application can be typed
                // once it has started.
                PrintRibbon(controlled);
            }

            // Console reads block, so a background thread feeds trimmed lines into this queue and
            // signals lineReady. That leaves the main thread free to raise Idling and run posted
            // commands.
            var lines = new ConcurrentQueue<string>();
            var lineReady = new AutoResetEvent(false);
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Enqueue(line.Trim());
                    lineReady.Set();
                }
                // End of input counts as a typed quit, so piped input still shuts the applications
                // down.
                lines.Enqueue("quit");
                lineReady.Set();
            }) { IsBackground = true }.Start();

            while (true)
            {
                try
                {
                    // Idling is raised before the prompt on every pass. Commands posted meanwhile
                    // are run by the loop below in the same pass.
                    uiapp.RaiseIdling();
                }
                catch (Exception e)
                {
                    // Revit reports an event handler's failure and goes on.
                    Console.WriteLine($"Idling: {e.Message}");
                }
                // The queue is drained until it is empty, so no posted command waits for a typed
                // line.
                while (uiapp.PostedCommands.TryDequeue(out var posted))
                    Run(posted.Name, commands[posted.Name].Assembly, commands[posted.Name].Class);
                Console.Write("> ");
                // The wait ends on a typed line or when EventsPending is signalled. In the second
                // case the loop raises Idling again without any input.
                WaitHandle.WaitAny(new WaitHandle[] { lineReady, uiapp.EventsPending });
                while (lines.TryDequeue(out var line))
                {
                    // quit returns at once, so any lines queued after it are dropped. OnShutdown
                    // runs in start order.
                    if (line == "quit")
                    {
                        foreach (var (application, controlled) in applications)
                            Console.WriteLine($"OnShutdown: {application.OnShutdown(controlled)}");
                        return;
                    }
                    // A failing line prints only its message, and the loop goes on.
                    try
                    {
                        Handle(line);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Takes one trimmed line: list, set, a button name, or anything else, which prints the
        /// help. The empty line does nothing.
        /// </summary>
        static void Handle(string line)
        {
            // The document is read afresh for each line, so a change to the active document shows
            // on the next line.
            var document = uiapp.ActiveUIDocument.Document;
            if (line == "list")
            {
                Console.WriteLine($"{document.Title} {document.PathName}");
                foreach (var element in new FilteredElementCollector(document))
                {
                    // When GetElement gives null, the type part is left out of the printed line.
                    var type = document.GetElement(element.GetTypeId());
                    Console.WriteLine($"#{element.Id} {element.GetType().Name} \"{element.Name}\"" + (type != null ? $" type #{type.Id}" : ""));
                    foreach (var parameter in element.Parameters)
                        Console.WriteLine($"    {parameter.Definition.Name} = {parameter.AsValueString()}");
                }
            }
            else if (line.StartsWith("set "))
            {
                // set ID NAME = VALUE: changes an instance parameter, as in Revit's properties panel.
                var equals = line.IndexOf('=');
                // Only the text before '=' is split, into at most three words, so a name with
                // spaces stays whole. For example, set 12 Top Offset = 0.5 gives set, 12 and Top
                // Offset. A line without '=' makes Substring throw, and Main prints the message.
                var words = line.Substring(0, equals).Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                var parameter = document.GetElement(new ElementId(int.Parse(words[1]))).LookupParameter(words[2].Trim());
                var value = line.Substring(equals + 1).Trim();
                using var transaction = new Transaction(document, "Modify");
                transaction.Start();
                // The value is parsed by storage type. Integer and ElementId are read as int.
                // Double uses the invariant culture, so 0.5 reads alike in any culture. Anything
                // else is set as text.
                var changed = parameter.StorageType == StorageType.Integer ? parameter.Set(int.Parse(value))
                    : parameter.StorageType == StorageType.Double ? parameter.Set(double.Parse(value, CultureInfo.InvariantCulture))
                    : parameter.StorageType == StorageType.ElementId ? parameter.Set(new ElementId(int.Parse(value)))
                    : parameter.Set(value);
                // The transaction commits even when Set returned false. A parse failure throws
                // before this point, and the using disposes the uncommitted transaction.
                transaction.Commit();
                Console.WriteLine(changed ? "set" : "not set");
            }
            else if (buttons.TryGetValue(line, out var button))
            {
                // A disabled button is reported instead of run.
                if (button.Enabled)
                    Run(button.Name, button.AssemblyName, button.ClassName);
                else
                    Console.WriteLine($"{button.Name} is disabled");
            }
            else if (line != "")
            {
                Console.WriteLine("Type a button's name, list, set ID NAME = VALUE or quit.");
            }
        }

        /// <summary>
        /// Creates a new command object from its assembly on every run. Any exception, including
        /// the one that follows when the class is not found, is printed in full and the host goes
        /// on.
        /// </summary>
        static void Run(string name, string assembly, string className)
        {
            var message = "";
            try
            {
                var command = (IExternalCommand)Assembly.LoadFrom(assembly).CreateInstance(className);
                // The command gets the session and an empty selection. Its message is printed only
                // when the command set one.
                var result = command.Execute(new ExternalCommandData { Application = uiapp }, ref message, new ElementSet());
                Console.WriteLine($"{name}: {result}" + (message != "" ? $": {message}" : ""));
            }
            catch (Exception e)
            {
                Console.WriteLine($"{name} threw: {e}");
            }
        }

        static void PrintRibbon(UIControlledApplication application)
        {
            // Output is nested as tab, panel, item; a pulldown's entries print one level deeper.
            foreach (var tab in application.RibbonTabs)
            {
                Console.WriteLine($"Tab \"{tab}\"");
                foreach (var panel in application.GetRibbonPanels(tab))
                {
                    Console.WriteLine($"  Panel \"{panel.Name}\"");
                    foreach (var item in panel.GetItems())
                    {
                        Print(item, "    ");
                        if (item is PulldownButton pulldown)
                            foreach (var entry in pulldown.GetItems())
                                Print(entry, "      ");
                    }
                }
            }
        }

        /// <summary>
        /// Records push buttons for Handle, then prints each item's name, text, disabled state,
        /// image and tooltip.
        /// </summary>
        static void Print(RibbonItem item, string indent)
        {
            if (item is PushButton push)
                buttons[push.Name] = push;
            var button = (RibbonButton)item;
            // LargeImage wins when both images are set.
            var image = button.LargeImage ?? button.Image;
            Console.WriteLine($"{indent}{item.Name} \"{item.ItemText}\"" + (item.Enabled ? "" : " (disabled)")
                + (image != null ? $" image {Path.GetFileName(image.UriSource.LocalPath)} {image.PixelWidth}x{image.PixelHeight}" : " no image")
                + (item.ToolTip != null ? $" tooltip \"{item.ToolTip}\"" : ""));
        }
    }
}
