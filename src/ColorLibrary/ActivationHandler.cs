/*
 * Brings the main window up when the app is launched again, and hands any license key from an
 * activation URI to the activation flow. If there is no main window or it is closed, a new one is
 * queued on the UI dispatcher with the shared view model; otherwise the existing window is
 * activated synchronously. The license key step also runs on the dispatcher.
 */
using System;
using System.Windows;
using FolderColorPicker.ViewModels;
using FolderColorPicker.Windows;

namespace ColorLibrary
{
    public class ActivationHandler
    {
        public static void HandleActivation(params string[] args)
        {
            var licenseKey = "";

            var currentWindow = FolderColorPicker.MainWindow.Current;
            if (currentWindow == null || currentWindow.IsClosed)
            {
                Application.Current.Dispatcher?.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    var mainWindow = new FolderColorPicker.MainWindow();
                    Application.Current.MainWindow = mainWindow;
                    mainWindow.DataContext = MainViewModel.Current;
                    mainWindow.Show();
                }));
            }
            else
            {
                Application.Current.Dispatcher?.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => currentWindow.Activate()));
            }

            if (args.Length == 0 ||
                !ActivationUriParser.Current.IsActivationUri(args[0])) return;

            licenseKey = ActivationUriParser.Current.GetLicenseKey(args[0]);

            if (string.IsNullOrEmpty(licenseKey)) return;
            Application.Current.Dispatcher?.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                // Without a license window instance, the key is dropped and no activation window
                // opens.
                if(LicenseWindow.Current==null) return;
                LicenseWindow.Current.Hide();
                MainViewModel.Current.Activation.OpenActivationWindow(licenseKey);

            }));
        }
    }
}
