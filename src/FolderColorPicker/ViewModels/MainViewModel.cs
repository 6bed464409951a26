using System;
using System.IO;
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
            var iconFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), App.AppFolderName);
            foreach (var folderPath in App.FolderPaths)
            {
                FolderColorSetter.SetColor(folderPath, color, iconFolder);
            }
            DesktopRefresher.NotifyAssociationChanged();
        }
    }
}
