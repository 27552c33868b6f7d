/*
 * Starts and ends the application.
 *
 * Start: the working folder becomes the executable's folder (tools.json, HTMLFiles\, SwitchMatrix\,
 * Firmware Files\, Checkpoints.json and Config.json are all read relative to it); the theme named by
 * Settings.ApplicationThemeFile ("Themes/Brushes/NewDarkTheme.xaml", a ResourceDictionary compiled into
 * the assembly as a Page at that path) is merged into the application resources; one MainModel is built
 * from Settings.ApplicationToolsFile, then a MeasurementDashboardViewModel over that model, then the main
 * window, Application.MainWindow (the owner of dialogs), with that view model as its DataContext.
 *
 * Contract with the XAML side: the main window is class SensorExpertGUI.MainWindow (MainWindow.xaml),
 * a Window with a parameterless constructor that hosts SensorExpertGUI.Views.MeasurementDashboardPage
 * (inheriting the DataContext) and whose code-behind runs the view model's WindowLoadedCommand on Loaded
 * and WindowClosingCommand on Closing. App sets nothing else on it.
 *
 * Exit: the checkpoints (MainModel.CheckPointModel) go to Checkpoints.json and the selected port to
 * Config.json, which MainModel reads at the next start, and the user settings are saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using SensorExpertGUI.Properties;
using SensorExpertGUI.ViewModel;
using SensorExpertModel;
using Utilities;
using Utilities.JSONParser;

namespace SensorExpertGUI
{
    public partial class App : Application
    {
        private MainModel main;
        private MeasurementDashboardViewModel dashboard;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Resources.MergedDictionaries.Add((ResourceDictionary)LoadComponent(new Uri(Settings.Default.ApplicationThemeFile, UriKind.Relative)));

            main = new MainModel(Settings.Default.ApplicationToolsFile);
            // Before the window: the page's status line binds the static Feedback, which this constructor sets.
            dashboard = new MeasurementDashboardViewModel(main);
            MainWindow = new MainWindow();
            MainWindow.DataContext = dashboard;
            MainWindow.Show();
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            if (main != null)
            {
                try
                {
                    JSONParserEngine jsonParser = new JSONParserEngine();
                    File.WriteAllText("Checkpoints.json", jsonParser.ObjectToString(main.CheckPointModel, typeof(List<CheckpointModel>)));
                    File.WriteAllText("Config.json", jsonParser.ObjectToString(new Configuration { COMPort = dashboard?.CurrentPort }, typeof(Configuration)));
                }
                catch (Exception exception)
                {
                    LogEvent.EventLog("Saving Checkpoints.json and Config.json encountered an error : " + exception.Message);
                }
            }
            Settings.Default.Save();
        }
    }
}
