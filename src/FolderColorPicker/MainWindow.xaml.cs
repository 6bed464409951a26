/*
 * Builds one button per palette colour, each colouring the selected folders through MainViewModel
 * and then closing the window. Current and IsClosed let other code reach the window and learn
 * whether it has been closed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ColorLibrary;
using FolderColorPicker.ViewModels;

namespace FolderColorPicker
{
    public partial class MainWindow : Window
    {
        private static MainWindow current;
        private bool isClosed;

        public static MainWindow Current => current;

        public bool IsClosed => isClosed;

        public MainWindow()
        {
            InitializeComponent();
            current = this;
            Closed += (sender, args) => isClosed = true;

            // A colour given on the context menu is applied at once, without showing the palette.
            if (App.HasColor)
            {
                MainViewModel.Current.ColorFolders(App.Color);
                Application.Current.Shutdown();
                // Shutdown doesn't leave the constructor, so this return keeps the palette from
                // being built.
                return;
            }

            foreach (var colorData in ColorDataCollection.Collection)
            {
                // Captured by the click handler below, so each button applies its own colour.
                var color = colorData.AssignedColor;
                var button = new Button
                {
                    Content = colorData.Name,
                    Background = new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B))
                };
                button.Click += (sender, args) =>
                {
                    MainViewModel.Current.ColorFolders(color);
                    Close();
                };
                Palette.Children.Add(button);
            }
        }
    }
}
