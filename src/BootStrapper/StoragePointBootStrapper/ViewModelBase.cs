namespace StoragePointBootStrapper.ViewModels
{
    using System.ComponentModel;
    using System.Windows;

    /// <summary>
    /// Implement general functionality and properties.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Event handler of PropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// RaisePropertyChanged event.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        public void RaisePropertyChangedEvent(string propertyName)
        {
            // The null check covers the case where nothing is bound yet.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Method to show all errors to the user.
        /// </summary>
        /// <param name="message">Error message.</param>
        public void ShowError(string message)
        {
            // Errors use the product name as caption and the stop icon, matching the other message
            // boxes.
            MessageBox.Show(message, Constants.PRODUCT_NAME, MessageBoxButton.OK, MessageBoxImage.Hand);
        }
    }
}
