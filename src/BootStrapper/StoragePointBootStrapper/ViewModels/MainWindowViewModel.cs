namespace StoragePointBootStrapper.ViewModels
{
    using System.ComponentModel;
    using System.Windows;

    /// <summary>
    /// MainWindowViewModel class.
    /// </summary>
    public class MainWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// MainWindowViewModel private variable.
        /// </summary>
        private static MainWindowViewModel _instance = null;

        /// <summary>
        /// The private variable.
        /// </summary>
        private static readonly object _lockObject = new object();

        /// <summary>
        /// The ErrorMessage string private variable.
        /// </summary>
        private string _errorMessage;

        /// <summary>
        /// ViewModelBase private variable.
        /// </summary>
        private ViewModelBase _content;

        /// <summary>
        /// Initializes static members of the <see cref="MainWindowViewModel"/> class.
        /// </summary>
        static MainWindowViewModel()
        {
            // A static constructor runs once, before the type is first used, so _instance already
            // exists when Instance is first read.
            if (_instance == null)
            {
                lock (_lockObject)
                {
                    if (_instance == null)
                    {
                        _instance = new MainWindowViewModel();
                    }
                }
            }
        }

        /// <summary>
        /// Event handler of PropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets MainWindowViewModel <see cref="MainWindowViewModel"/>.
        /// </summary>
        public static MainWindowViewModel Instance
        {
            get
            {
                // The check is repeated under the lock so that at most one instance is created
                // while _instance is null.
                if (_instance == null)
                {
                    lock (_lockObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new MainWindowViewModel();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Gets or sets content.
        /// </summary>
        public ViewModelBase Content
        {
            get
            {
                // Defaults on first read to a new BootStrapperViewModel, separate from the one the
                // BootStrapper control creates. This default raises no change event.
                if (this._content == null)
                {
                    this._content = new BootStrapperViewModel();
                }

                return this._content;
            }

            set
            {
                this._content = value;
                // Only the setter notifies bindings.
                this.RaisePropertyChangedEvent("Content");
            }
        }

        /// <summary>
        /// Gets or sets bootstrapper.
        /// </summary>
        public Window Bootstrapper { get; set; }

        /// <summary>
        /// Gets or sets setup name.
        /// </summary>
        public string SetupName { get; set; }

        /// <summary>
        /// Gets or sets <see cref="string"/>ErrorMessage.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                // Never returns null. A null assignment reads back as an empty string.
                if (this._errorMessage == null)
                {
                    this._errorMessage = string.Empty;
                }

                return this._errorMessage;
            }

            set
            {
                this._errorMessage = value;
                this.RaisePropertyChangedEvent("ErrorMessage");
            }
        }

        /// <summary>
        /// RaisePropertyChanged event.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        public void RaisePropertyChangedEvent(string propertyName)
        {
            // Same pattern as ViewModelBase. This class does not derive from it, so it keeps its
            // own copy.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
