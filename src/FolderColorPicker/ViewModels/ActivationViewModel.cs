/*
 * Fills the shared license window's key box with the given key and shows the window.
 */
using FolderColorPicker.Windows;

namespace FolderColorPicker.ViewModels
{
    public class ActivationViewModel
    {
        public void OpenActivationWindow(string licenseKey)
        {
            var window = LicenseWindow.Current;
            window.LicenseKey.Text = licenseKey;
            window.Show();
        }
    }
}
