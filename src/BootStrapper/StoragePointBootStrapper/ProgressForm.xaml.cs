namespace StoragePointBootStrapper
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for ProgressForm.xaml.
    /// </summary>
    public partial class ProgressForm : Window
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ProgressForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The method is used to set the percentage value.
        /// </summary>
        /// <param name="percent">integer.</param>
        public void SetPercent(int percent)
        {
            // Receives 1, 50 or 100 from BootStrapperExecutionCode. At 100 the form is also closed
            // there.
            this.progressBar.Value = percent;
        }
    }
}
