/*
 * Lazily creates and reuses one shared license window through Current, owned by the main window;
 * closing it clears the cache so the next access builds a fresh one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FolderColorPicker.Windows
{
    public partial class LicenseWindow
    {
        private static LicenseWindow _current;

        public static LicenseWindow Current => _current ?? (_current = new LicenseWindow());

        public LicenseWindow()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            // Clearing the cache matters because a closed WPF window cannot be shown again.
            Closed += (sender, args) => _current = null;
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnDragMoveWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
