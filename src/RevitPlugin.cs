/*
 * Revit add-in entry point. On startup it records a static instance, creates a context provider,
 * sets up translations for Revit's language, subscribes to two events of the shared Expert
 * connection, registers a utilization updater and builds a ribbon tab with four panels. Starting
 * the connection itself waits for the first Idling event. Incoming connection data becomes an
 * ExpertImport posted with the JSON payload, and a close request closes the open export form
 * through Invoke. On shutdown it clears the instance, unregisters the updater and shuts the
 * connection down.
 */
namespace Braberex {
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.IO;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Events;
    using Braberex.UI;
    using Braberex.Connection;
    using Braberex.Commands;
    using Braberex.Utilities;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Revit creates this class as the external application and calls OnStartup and OnShutdown on
    /// it. Ribbon buttons are built from ExpertElement values, which supply each button's name,
    /// caption and command name.
    /// </summary>
    public class RevitPlugin : IExternalApplication {
        /// <summary>
        /// Kept so that OnApplicationIdling can unsubscribe itself. It is assigned only after
        /// BuildUI has succeeded.
        /// </summary>
        UIControlledApplication application;

        /// <summary>
        /// Null before startup and after Shutdown. Initialize sets it first, so it is already set
        /// even if a later startup step throws.
        /// </summary>
        public static RevitPlugin Instance { get; private set; }

        public RevitContextProvider Context { get; private set; }

        /// <summary>
        /// Any exception from Initialize is swallowed and reported to Revit only as Failed. Steps
        /// that already ran, such as the event subscriptions, stay in place.
        /// </summary>
        public Result OnStartup(UIControlledApplication application) {
            try {
                Initialize(application);
                
                return Result.Succeeded;
            } catch (Exception) {
                return Result.Failed;
            }
        }

        /// <summary>
        /// As with startup, any exception is swallowed and reported only as Failed.
        /// </summary>
        public Result OnShutdown(UIControlledApplication application) {
            try {
                Shutdown(application);

                return Result.Succeeded;
            } catch (Exception) {
                return Result.Failed;
            }
        }

        private void Initialize(UIControlledApplication application) {
            Instance = this;

            Context = new RevitContextProvider(application);

            // Runs before BuildUI, which reads captions and tooltip strings for the buttons.
            TranslationManager.Instance.Init(application.ControlledApplication.Language);
            // Both handlers are attached here, before the connection's Init runs in the idle
            // handler.
            ExpertConnection.Instance.OnDataIn += OnConnectionDataIn;
            ExpertConnection.Instance.OnCloseExportForm += OnConnectionCloseExportForm;

            // The updater clears a channel's utilization whenever the model changes the channel.
            UtilizationUpdater.Instance = new UtilizationUpdater(application.ActiveAddInId);
            // Register is called only after Instance is assigned, so Shutdown can find the same
            // updater to unregister.
            UtilizationUpdater.Instance.Register();

            // build specific ui
            BuildUI(application);

            // save the application pointer for the idling event
            this.application = application;
            // Subscribing is the last startup step. The connection therefore starts only after the
            // whole UI has been built.
            this.application.Idling += OnApplicationIdling;
        }

        private void Shutdown(UIControlledApplication application) {
            // Instance is cleared before the updater and connection are torn down.
            Instance = null;

            // The null-conditional covers a startup that failed before the updater was created.
            UtilizationUpdater.Instance?.Unregister();
            UtilizationUpdater.Instance = null;

            // dispose connection handler
            ExpertConnection.Instance.Shutdown();
        }

        /// <summary>
        /// Runs once: it starts the connection on the first Idling event and then detaches itself,
        /// so later idle cycles do nothing.
        /// </summary>
        private void OnApplicationIdling(object sender, IdlingEventArgs e) {
            ExpertConnection.Instance.Init();
            application.Idling -= OnApplicationIdling;
        }

        private void OnConnectionDataIn(object sender, ExpertConnectionEventArgs e) {
            // Each incoming payload gets its own ExpertImport, which is posted with the JSON from
            // the event args.
            new ExpertImport().PostCommand(e.Json);
        }

        private void OnConnectionCloseExportForm(object sender, ExpertConnectionEventArgs e) {
            // If no export form exists, nothing happens. Otherwise Close runs through Invoke on
            // the thread that owns the form's handle, and it reads ExportForm.Instance again when
            // it runs.
            ExportForm.Instance?.Invoke(new MethodInvoker(() => ExportForm.Instance.Close()));
        }

        /// <summary>
        /// The tab caption is also passed as the tab name to every CreateRibbonPanel call. All four
        /// panels are created before any of them is filled.
        /// </summary>
        private void BuildUI(UIControlledApplication application) {
            application.CreateRibbonTab(ExpertElement.Ribbon.Caption());
            var panelExpert = application.CreateRibbonPanel(ExpertElement.Ribbon.Caption(), ExpertElement.PanelExpert.Caption());
            var panelSchedule = application.CreateRibbonPanel(ExpertElement.Ribbon.Caption(), ExpertElement.PanelSchedule.Caption());
            var panelFamilies = application.CreateRibbonPanel(ExpertElement.Ribbon.Caption(), ExpertElement.PanelFamilies.Caption());
            var panelGeneral = application.CreateRibbonPanel(ExpertElement.Ribbon.Caption(), ExpertElement.PanelGeneral.Caption());

            FillPanelExpert(panelExpert);
            FillPanelSchedule(panelSchedule);
            FillPanelFamilies(panelFamilies);
            FillPanelGeneral(panelGeneral);
        }

        static void FillPanelExpert(RibbonPanel ribbonPanel) {
            // expert
            var pushButton = (RibbonButton)ribbonPanel.AddItem(CreatePushButtonData(ExpertElement.ButtonExport));
            // The image is set whether Expert is installed or not; only the enabled state and
            // tooltip depend on installation.
            pushButton.LargeImage = LoadImage("expert.png");

            // Without Expert installed, the export button is disabled and shows the "missing" tooltip.
            if (ExpertUtility.IsInstalled) {
                pushButton.ToolTip = "exportTooltip"._();
            } else {
                pushButton.Enabled = false;
                pushButton.ToolTip = "exportMissingTooltip"._();
            }
        }

        static void FillPanelSchedule(RibbonPanel ribbonPanel) {
            // A single large button with the same image as the export button.
            var pushButton = (RibbonButton)ribbonPanel.AddItem(CreatePushButtonData(ExpertElement.ButtonSchedule));
            pushButton.LargeImage = LoadImage("expert.png");
            pushButton.ToolTip = "importScheduleJTA"._();
        }

        /// <summary>
        /// Builds stacked pulldown buttons, one per product family, and fills each pulldown with an
        /// import entry and one create entry per size.
        /// </summary>
        static void FillPanelFamilies(RibbonPanel ribbonPanel) {
            // The order must match the flattened family order in buttonsGroup. There are 11 images
            // for 3+3+3+2 = 11 families.
            var images = new List<BitmapImage>() {
                LoadImage(Path.Combine("families", "jta-k.png")),
                LoadImage(Path.Combine("families", "jta-w.png")),
                LoadImage(Path.Combine("families", "jba.png")),
                LoadImage(Path.Combine("families", "jda.png")),
                LoadImage(Path.Combine("families", "jdsd.png")),
                LoadImage(Path.Combine("families", "jmw.png")),
                LoadImage(Path.Combine("families", "jta-rad.png")),
                LoadImage(Path.Combine("families", "jtb.png")),
                LoadImage(Path.Combine("families", "jvb-n.png")),
                LoadImage(Path.Combine("families", "jvb-v.png")),
                LoadImage(Path.Combine("families", "jxa.png")),
            };

            // Outer list: one stack per entry, with 2 or 3 families each. In each family list, [0]
            // is the pulldown header, [1] the import command, and [2] onward the size commands.
            // For example, the JTA_K list has 13 entries: header, import and 11 sizes.
            var buttonsGroup = new List<List<List<ExpertElement>>>() {
                new List<List<ExpertElement>>() {
                    new List<ExpertElement>() {ExpertElement.ButtonJTA_K, ExpertElement.ButtonJTA_K_Import, ExpertElement.ButtonJTA_K_150, ExpertElement.ButtonJTA_K_200, ExpertElement.ButtonJTA_K_250, ExpertElement.ButtonJTA_K_300, ExpertElement.ButtonJTA_K_350, ExpertElement.ButtonJTA_K_400, ExpertElement.ButtonJTA_K_550, ExpertElement.ButtonJTA_K_800, ExpertElement.ButtonJTA_K_1050, ExpertElement.ButtonJTA_K_3000, ExpertElement.ButtonJTA_K_6000},
                    new List<ExpertElement>() {ExpertElement.ButtonJTA_W, ExpertElement.ButtonJTA_W_Import, ExpertElement.ButtonJTA_W_150, ExpertElement.ButtonJTA_W_200, ExpertElement.ButtonJTA_W_250, ExpertElement.ButtonJTA_W_300, ExpertElement.ButtonJTA_W_350, ExpertElement.ButtonJTA_W_400, ExpertElement.ButtonJTA_W_550, ExpertElement.ButtonJTA_W_800, ExpertElement.ButtonJTA_W_1050, ExpertElement.ButtonJTA_W_3000, ExpertElement.ButtonJTA_W_6000},
                    new List<ExpertElement>() {ExpertElement.ButtonJBA, ExpertElement.ButtonJBA_Import, ExpertElement.ButtonJBA_1, ExpertElement.ButtonJBA_2, ExpertElement.ButtonJBA_3, ExpertElement.ButtonJBA_4, ExpertElement.ButtonJBA_5, ExpertElement.ButtonJBA_6, ExpertElement.ButtonJBA_7, ExpertElement.ButtonJBA_8},
                },
                new List<List<ExpertElement>>() {
                    new List<ExpertElement>() {ExpertElement.ButtonJDA, ExpertElement.ButtonJDA_Import, ExpertElement.ButtonJDA_10, ExpertElement.ButtonJDA_12, ExpertElement.ButtonJDA_14, ExpertElement.ButtonJDA_16, ExpertElement.ButtonJDA_20, ExpertElement.ButtonJDA_25},
                    new List<ExpertElement>() {ExpertElement.ButtonJDSD, ExpertElement.ButtonJDSD_Import, ExpertElement.ButtonJDSD_20, ExpertElement.ButtonJDSD_25, ExpertElement.ButtonJDSD_30, ExpertElement.ButtonJDSD_45, ExpertElement.ButtonJDSD_60, ExpertElement.ButtonJDSD_90, ExpertElement.ButtonJDSD_120, ExpertElement.ButtonJDSD_130, ExpertElement.ButtonJDSD_150, ExpertElement.ButtonJDSD_400, ExpertElement.ButtonJDSD_450},
                    new List<ExpertElement>() {ExpertElement.ButtonJM_W, ExpertElement.ButtonJM_W_Import, ExpertElement.ButtonJM_W_4022, ExpertElement.ButtonJM_W_5030, ExpertElement.ButtonJM_W_5334, ExpertElement.ButtonJM_W_5542, ExpertElement.ButtonJM_W_7248}
                },
                new List<List<ExpertElement>>() {
                    new List<ExpertElement>() {ExpertElement.ButtonJTA_RAD, ExpertElement.ButtonJTA_RAD_Import, ExpertElement.ButtonJTA_RAD_4022, ExpertElement.ButtonJTA_RAD_5030, ExpertElement.ButtonJTA_RAD_5334, ExpertElement.ButtonJTA_RAD_5542, ExpertElement.ButtonJTA_RAD_7248},
                    new List<ExpertElement>() {ExpertElement.ButtonJTB, ExpertElement.ButtonJTB_Import, ExpertElement.ButtonJTB_60226, ExpertElement.ButtonJTB_60243},
                    new List<ExpertElement>() {ExpertElement.ButtonJVB_N, ExpertElement.ButtonJVB_N_Import, ExpertElement.ButtonJVB_N_2815, ExpertElement.ButtonJVB_N_3817, ExpertElement.ButtonJVB_N_5030}
                },
                new List<List<ExpertElement>>() {
                    new List<ExpertElement>() {ExpertElement.ButtonJVB_V, ExpertElement.ButtonJVB_V_Import, ExpertElement.ButtonJVB_V_2815, ExpertElement.ButtonJVB_V_3817, ExpertElement.ButtonJVB_V_5030},
                    new List<ExpertElement>() {ExpertElement.ButtonJXA, ExpertElement.ButtonJXA_Import, ExpertElement.ButtonJXA_200, ExpertElement.ButtonJXA_350, ExpertElement.ButtonJXA_400, ExpertElement.ButtonJXA_550, ExpertElement.ButtonJXA_800, ExpertElement.ButtonJXA_1050, ExpertElement.ButtonJXA_3000, ExpertElement.ButtonJXA_6000}
                }
            };

            // Declared outside the group loop, so for the fourth stack it starts at 9 and reaches
            // 11 at the end.
            int imageIndex = 0;
            foreach (var group in buttonsGroup) {
                var items = new List<PulldownButtonData>();
                foreach (var item in group) {
                    var button = CreatePulldownButtonData(item[0]);
                    // imageIndex keeps counting across groups, so each family takes the next image in
                    // the list.
                    button.Image = images[imageIndex++];
                    items.Add(button);
                }

                // Only stacks of 2 or 3 are handled. Any count other than 3 takes the two-item
                // overload and uses only items[0] and items[1].
                var stackedItems = (group.Count == 3)
                 ? ribbonPanel.AddStackedItems(items[0], items[1], items[2])
                 : ribbonPanel.AddStackedItems(items[0], items[1]);

                // The returned items follow the order passed in, so stackedItems[i] belongs to the
                // family list group[i].
                for (var i = 0; i < stackedItems.Count; i++) {
                    // Each pulldown first gets its import entry, then a separator, then the size
                    // entries in list order.
                    var importButton = CreatePushButtonData(group[i][1]);
                    importButton.LargeImage = LoadImage("import.png");

                    var pulldownButton = (PulldownButton)stackedItems[i];
                    pulldownButton.AddPushButton(importButton);
                    pulldownButton.AddSeparator();

                    // Starts at 2 to skip the header and import entries. The 13-entry JTA_K list
                    // adds 11 size buttons, k = 2 through 12.
                    for (var k = 2; k < group[i].Count; k++) {
                        var sizeButton = CreatePushButtonData(group[i][k]);
                        sizeButton.LargeImage = LoadImage("create.png");

                        pulldownButton.AddPushButton(sizeButton);
                    }
                }
            }
        }

        /// <summary>
        /// Two stacks of two buttons each. Stacked buttons get Image rather than LargeImage.
        /// </summary>
        static void FillPanelGeneral(RibbonPanel ribbonPanel) {
            var stackedButtons1 = ribbonPanel.AddStackedItems(CreatePushButtonData(ExpertElement.ButtonAbout), CreatePushButtonData(ExpertElement.ButtonWebsite));
            var pushButton = (RibbonButton)stackedButtons1[0];
            pushButton.Image = LoadImage("about.png");
            pushButton = (RibbonButton)stackedButtons1[1];
            pushButton.Image = LoadImage("website.png");

            var stackedButtons2 = ribbonPanel.AddStackedItems(CreatePushButtonData(ExpertElement.ButtonTutorial), CreatePushButtonData(ExpertElement.ButtonUpdate));
            pushButton = (RibbonButton)stackedButtons2[0];
            pushButton.Image = LoadImage("tutorial.png");
            pushButton = (RibbonButton)stackedButtons2[1];
            pushButton.Image = LoadImage("update.png");
        }

        static BitmapImage LoadImage(string name) {
            // Builds a Uri from Paths.Images joined with the name. The name may include a
            // subfolder, as the families images do.
            return new BitmapImage(new Uri(Path.Combine(Paths.Images, name)));
        }

        static PushButtonData CreatePushButtonData(ExpertElement element) {
            // The button points at this assembly's file and at the command class named by
            // element.CommandName(), which Revit runs when the button is clicked. element.Name()
            // is the button's internal name, which Revit requires to be unique within its panel.
            return new PushButtonData(element.Name(), element.Caption(), System.Reflection.Assembly.GetExecutingAssembly().Location, element.CommandName());
        }

        static PulldownButtonData CreatePulldownButtonData(ExpertElement element) {
            // A pulldown is only a container with a name and caption; it runs no command itself,
            // so only the entries added to it carry commands.
            return new PulldownButtonData(element.Name(), element.Caption());
        }
    }
}
