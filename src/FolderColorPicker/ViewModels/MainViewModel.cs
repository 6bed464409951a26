/*
 * Applies one colour to every folder the app was started with, keeping icons in the app's data
 * folder, and calls DesktopRefresher once after the loop. A single lazily made instance also holds
 * the activation view model.
 */
using System.Windows;
using ColorLibrary;

namespace FolderColorPicker.ViewModels
{
    public class MainViewModel
    {
        private static MainViewModel current;
        private readonly ActivationViewModel activation = new ActivationViewModel();

        public static MainViewModel Current => current ?? (current = new MainViewModel());

        public ActivationViewModel Activation => activation;

        public void ColorFolders(System.Drawing.Color color)
        {
            var iconFolder = ((App)Application.Current).AppDataFolder;
            foreach (var folderPath in App.FolderPaths)
            {
                FolderColorSetter.SetColor(folderPath, color, iconFolder);
            }
            DesktopRefresher.NotifyAssociationChanged();
        }
    }
}
