namespace StoragePointBootStrapper
{
    using System.Windows;
    using StoragePointBootStrapper.ViewModels;

    /// <summary>
    /// Interaction logic for App.xaml.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Creates the main window and shows it, unless its constructor has already closed it.
        /// </summary>
        /// <param name="e">An System.Windows.StartupEventArgs that contains the event data.</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Created before the check, since its constructor is what decides whether it becomes
            // the bootstrapper of the shared view model.
            MainWindow window = new MainWindow();

            // the constructor sets the bootstrapper only when the user is a local administrator
            if (MainWindowViewModel.Instance.Bootstrapper == window)
            {
                window.Show();
            }
        }
    }
}
