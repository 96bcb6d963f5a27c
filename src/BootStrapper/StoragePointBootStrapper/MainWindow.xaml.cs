namespace StoragePointBootStrapper
{
    using System;
    using System.Security.Principal;
    using System.Windows;
    using StoragePointBootStrapper.ViewModels;

    /// <summary>
    /// Interaction logic for MainWindow.xaml.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Property get IsLocalAdminUser.
        /// </summary>
        private bool IsLocalAdminUser
        {
            get
            {
                var identity = WindowsIdentity.GetCurrent();
                // IsInRole(Administrator) is true only when the process token holds the
                // Administrators group. Under UAC that means the program was started elevated.
                return identity != null && new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        /// <summary>
        /// MainWindow class constructor.
        /// </summary>
        public MainWindow()
        {
            // Without elevation the window is closed before InitializeComponent, so no controls,
            // data context or Bootstrapper reference are set.
            if (!this.IsLocalAdminUser)
            {
                MessageBox.Show(Constants.ELEVATED_PERMISSIONS_NEEDED, Constants.PRODUCT_NAME, MessageBoxButton.OK, MessageBoxImage.Hand);
                this.Close();
                return;
            }

            this.InitializeComponent();

            // The below line will set the main window datacontext.
            this.DataContext = MainWindowViewModel.Instance;
            // LaunchStoragePointSetup closes this window through Bootstrapper once the installer
            // has started.
            MainWindowViewModel.Instance.Bootstrapper = this;

            Version version = Utilities.GetInstalledSharePointVersion();

            // Null means neither the assembly lookup nor the registry lookup found SharePoint.
            // Both labels are hidden rather than shown empty.
            if (version == null)
            {
                this.lblSharePointVersion.Visibility = Visibility.Hidden;
                this.lblSharePointVersionNumber.Visibility = Visibility.Hidden;
            }
            else
            {
                this.lblSharePointVersionNumber.Content = version.ToString();
            }
        }

        /// <summary>
        /// Method will close the window.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An System.Windows.RoutedEventArgs that contains the event data.</param>
        private void CloseWindow(object sender, RoutedEventArgs e)
        {
            string title = string.Format("{0} Installation", Constants.PRODUCT_NAME);

            // The window closes only on an explicit Yes.
            if (MessageBox.Show(string.Format("Are you sure you want to exit {0}?", title), title, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                this.Close();
            }
        }
    }
}
