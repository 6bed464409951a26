/*
 * Runs startup for the folder colouring app. It creates the per-user data folder, loads the colour
 * palette from colors.txt or seeds and saves defaults, and rewrites the file on every later
 * change. A lone activation URI is handed to ActivationHandler and ends startup; otherwise the
 * arguments yield an optional colour and a folder list, published through static members. A folder
 * the user cannot fully access leads to an elevated relaunch. Finally it sets version info, reads
 * the analytics opt-in and builds the tracker.
 */
using System;
using System.IO;
using ColorLibrary;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using Common.Core.Logging;
using Common.WinInterop.Helpers;
using FolderColorPicker.Windows;
using GoogleAnalytics.MeasurementProtocol;
using GoogleAnalytics.MeasurementProtocol.Measurements;
using Microsoft.Win32;
using System.Security.Principal;
using System.Text.RegularExpressions;

namespace FolderColorPicker
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Set by InitializeAppFolder before anything else in OnStartup reads it; it is null until
        /// then.
        /// </summary>
        private string appDataFolder;

        public string AppDataFolder
        {
            get { return appDataFolder; }
        }

        /// <summary>
        /// Holds existing directories named on the command line, in argument order; only OnStartup
        /// fills it.
        /// </summary>
        public static List<string> FolderPaths = new List<string>();
        /// <summary>
        /// Becomes true only once a /c: argument resolves to a colour; Color means something only
        /// when this is set.
        /// </summary>
        private static bool hasColor = false;
        /// <summary>
        /// Transparent is both the default and the value chosen by the '_' argument, so check
        /// HasColor to tell them apart.
        /// </summary>
        private static System.Drawing.Color color = System.Drawing.Color.Transparent;

        public static bool HasColor
        {
            get { return hasColor; }
            set { hasColor = value; }
        }
        public static System.Drawing.Color Color
        {
            get { return color; }
            set { color = value; }
        }
        public const string AppFolderName = "FolderColorize";
        private Assembly assembly;

        public Assembly Assembly
        {
            get { return assembly; }
            private set { assembly = value; }
        }

        private FileVersionInfo appInfo;

        public FileVersionInfo AppInfo
        {
            get { return appInfo; }
            private set { appInfo = value; }
        }

        private Tracker googleTracker;

        public Tracker GoogleTracker
        {
            get { return googleTracker; }
            private set { googleTracker = value; }
        }

        /// <summary>
        /// Stays false unless the registry opt-in reads as true, including on the early-exit paths
        /// of OnStartup.
        /// </summary>
        private bool allowAnalyticsTracking;

        /// <summary>
        /// Is application allowed to track events for Google Analytics
        /// </summary>
        public bool AllowAnalyticsTracking
        {
            get { return allowAnalyticsTracking; }
            private set { allowAnalyticsTracking = value; }
        }

        private bool isAppLaunchedFromContextMenu;

        public bool IsAppLaunchedFromContextMenu
        {
            get { return isAppLaunchedFromContextMenu; }
            private set { isAppLaunchedFromContextMenu = value; }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // This must run first, because appDataFolder is null until here and Path.Combine would
            // throw on it.
            InitializeAppFolder();
            var colorsFilePath = Path.Combine(appDataFolder, "colors.txt");
            // When LoadFromFile returns false, the default palette is added and written out once.
            if (!ColorLibrary.ColorDataCollection.Collection.LoadFromFile(colorsFilePath))
            {
                ColorLibrary.ColorDataCollection.Collection.Add(new ColorData
                {
                    Name = "Turquoise",
                    AssignedColor = System.Drawing.Color.FromArgb(255, 26, 188, 156)
                });
                ColorLibrary.ColorDataCollection.Collection.Add(new ColorData
                {
                    Name = "Sun Flower",
                    AssignedColor = System.Drawing.Color.FromArgb(255, 241, 196, 14)
                });
                ColorLibrary.ColorDataCollection.Collection.Add(new ColorData
                {
                    Name = "Emerald",
                    AssignedColor = System.Drawing.Color.FromArgb(255, 39, 175, 97)
                });
                ColorLibrary.ColorDataCollection.Collection.Add(new ColorData
                {
                    Name = "Carrot",
                    AssignedColor = System.Drawing.Color.FromArgb(255, 230, 127, 34)
                });
                ColorLibrary.ColorDataCollection.Collection.Add(new ColorData
                {
                    Name = "Peter River",
                    AssignedColor = System.Drawing.Color.FromArgb(255, 27, 154, 243)
                });
                ColorLibrary.ColorDataCollection.Collection.Add(new ColorData
                {
                    Name = "Alizarin",
                    AssignedColor = System.Drawing.Color.FromArgb(255, 231, 76, 60)
                });
                ColorLibrary.ColorDataCollection.Collection.Add(new ColorData
                {
                    Name = "Wisteria",
                    AssignedColor = System.Drawing.Color.FromArgb(255, 142, 68, 174)
                });
                ColorLibrary.ColorDataCollection.Collection.SaveToFile(colorsFilePath);
            }

            // The handler is attached only after seeding, so the seven default adds do not each
            // rewrite the file; every later change saves the whole collection.
            ColorLibrary.ColorDataCollection.Collection.CollectionChanged += (sender, args) =>
            {
                ColorLibrary.ColorDataCollection.Collection.SaveToFile(colorsFilePath);
            };

            // With exactly one argument that is an activation URI, startup stops after the
            // handler. StartupUri, version info and the tracker are then never set, and
            // HandleActivation creates the main window itself.
            if(e.Args.Length==1 && ActivationUriParser.Current.IsActivationUri(e.Args[0]))
            {
                ColorLibrary.ActivationHandler.HandleActivation(e.Args);
                return;
            }

            foreach (var argument in e.Args)
            {
                // A /c: argument is parsed only while no colour is set; once one matches, later
                // ones fall through to the directory check. For /c:"Carrot", Substring(3) keeps
                // the quotes and Trim removes them, giving Carrot.
                if (argument.StartsWith("/c:") && !HasColor)
                {
                    IsAppLaunchedFromContextMenu = true;
                    var colorParam = argument.Substring(3).Trim(new[] { '\"' });
                    if (colorParam == "_")
                    {
                        HasColor = true;
                        Color = System.Drawing.Color.Transparent;
                        continue;
                    }
                    // An unknown name leaves HasColor false, so a later /c: argument still gets a
                    // try; either way, continue skips the directory check.
                    if (ColorLibrary.ColorDataCollection.Collection.ContainsName(colorParam))
                    {
                        HasColor = true;
                        Color = ColorLibrary.ColorDataCollection.Collection[colorParam].AssignedColor;
                    }
                    continue;
                }
                if (Directory.Exists(argument))
                {
                    // The first folder that fails the access check triggers a relaunch with all
                    // original arguments. Returning here stops parsing, and RestartElevated shuts
                    // this instance down.
                    if (!HasFolderAccess(argument))
                    {
                        RestartElevated(e);
                        return;
                    }
                    FolderPaths.Add(argument);
                }
            }

            // Shutdown is only requested here; the method does not return, so the rest of the
            // setup still runs.
            if (FolderPaths.Count == 0)
            {
                Application.Current.Shutdown();
            }

            StartupUri = new Uri("MainWindow.xaml", UriKind.Relative);

            Assembly = Assembly.GetExecutingAssembly();
            if (Assembly != null)
            {
                // Version details come from the version resource of the executing assembly file.
                AppInfo = FileVersionInfo.GetVersionInfo(Assembly.Location);
            }

            // This runs before the tracker is built; TrackMeasurement checks the flag it sets
            // before touching the tracker.
            InitializeAnalyticsTrackingAvailability();

            GoogleTracker = new Tracker(new GeneralMeasurements("UA-XXXXXXXX-X", "1", @"SOFTWARE\Dratedex\FC2"));

        }

        /// <summary>
        /// Returns true only when a single rule, explicit or inherited, whose SID the current user
        /// holds grants all five rights below. Rights spread across several rules do not count, and
        /// any exception yields false.
        /// </summary>
        private static bool HasFolderAccess(string folderPath)
        {
            //fc2 has someproblems with processing folders located on desktop and have no rights 
            //need to reelvate process to have enough rights to access folder
            //if exception happens - lets reevalute
            try
            {
                var accessRules = Directory.GetAccessControl(folderPath).GetAccessRules(true, true, typeof(SecurityIdentifier));
                WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());

                foreach (var accessRule in accessRules)
                {
                    var rule = accessRule as System.Security.AccessControl.FileSystemAccessRule;
                    if (rule == null) continue;
                    if (rule.IdentityReference == null) continue;
                    if (!(rule.IdentityReference is SecurityIdentifier sid)) continue;
                    if (!principal.IsInRole(sid)) continue;
                    if ((rule.FileSystemRights & System.Security.AccessControl.FileSystemRights.ReadData) == 0) continue;
                    if ((rule.FileSystemRights & System.Security.AccessControl.FileSystemRights.WriteData) == 0) continue;
                    if ((rule.FileSystemRights & System.Security.AccessControl.FileSystemRights.ExecuteFile) == 0) continue;
                    if ((rule.FileSystemRights & System.Security.AccessControl.FileSystemRights.ReadAttributes) == 0) continue;
                    if ((rule.FileSystemRights & System.Security.AccessControl.FileSystemRights.ReadExtendedAttributes) == 0) continue;
                    return true;
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Relaunches with the runas verb, which raises the elevation prompt, only when the app is
        /// not already an administrator. This instance shuts down in every case, including when an
        /// exception from a refused prompt is swallowed.
        /// </summary>
        private void RestartElevated(StartupEventArgs startupArgs)
        {
            if (!IsRunningAsAdministrator())
            {
                ProcessStartInfo startInfo = new
                    ProcessStartInfo(System.Reflection.Assembly.GetExecutingAssembly().Location,
                    string.Join(" ", startupArgs.Args.Select(QuoteArgument)))
                {
                    Verb = "runas"
                };

                try
                {
                    Process.Start(startInfo);
                }
                catch (Exception)
                {
                    // The user refused the elevation.
                }
            }

            Shutdown();
        }

        /// <summary>
        /// Quotes one argument for the Windows command-line parser. Backslashes before a quote are
        /// doubled and the quote escaped; trailing backslashes are doubled so the closing quote
        /// still ends the argument. For C:\Dir\ the result is "C:\Dir\\", and null becomes an empty
        /// quoted argument.
        /// </summary>
        private static string QuoteArgument(string argument)
        {
            var escaped = Regex.Replace(argument ?? string.Empty, @"(\\*)""", @"$1$1\""");
            escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
            return "\"" + escaped + "\"";
        }

        private static bool IsRunningAsAdministrator()
        {
            var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        private void InitializeAppFolder()
        {
            appDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                      AppFolderName);
            if (!Directory.Exists(appDataFolder))
            {
                Directory.CreateDirectory(appDataFolder);
            }
        }

        /// <summary>
        /// Track the event using Google Measurement protocol to Google Analytics
        /// </summary>
        public bool TrackMeasurement(IMeasurement measurement)
        {
            // GoogleTracker is set only at the end of OnStartup. This guard also keeps the
            // early-exit paths, where the flag is still false, away from a null tracker.
            if (!AllowAnalyticsTracking) return false;
            GoogleTracker.AddMeasurement(measurement);
            var tracked = GoogleTracker.Track();
            if (!tracked)
            {
                Logger.Log("Application crashes track is not sent");
            }

            return tracked;
        }

        /// <summary>
        /// Check "AllowAnonymousReport" registry option and set AllowAnalyticsTracking for the variable
        /// </summary>
        private void InitializeAnalyticsTrackingAvailability()
        {
            Logger.Log("InitializeAnalyticsTrackingAvailability called");
            // The flag is reset first, so a missing key or any failure below leaves tracking off.
            AllowAnalyticsTracking = false;
            try
            {
                using (RegistryKey settingsKey = RegistryHelper.SafeOpenSubKey(Registry.LocalMachine, @"SOFTWARE\Dratedex\FC2", false))
                {
                    if (settingsKey != null)
                    {
                        // A null value converts to false; a string must read True or False, or
                        // Convert throws and the catch below logs it.
                        this.AllowAnalyticsTracking = Convert.ToBoolean(RegistryHelper.SafeGetValue(settingsKey, "AllowAnonymousReport", null));
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("InitializeAnalyticsTrackingAvailability failed : \n " + e.Message + " \n");
            }
        }
    }
}
