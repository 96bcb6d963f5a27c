/*
 * Code-behind for a user control: it builds the XAML-defined visuals and binds them to a new
 * BootStrapperViewModel created for each control instance.
 */
namespace StoragePointBootStrapper.UserControls
{
    using System.Windows.Controls;
    using StoragePointBootStrapper.ViewModels;

    /// <summary>
    /// Interaction logic for BootStrapper.xaml.
    /// </summary>
    public partial class BootStrapper : UserControl
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public BootStrapper()
        {
            this.InitializeComponent();
            this.DataContext = new BootStrapperViewModel();
        }
    }
}
