namespace StoragePointBootStrapper.ViewModels
{
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// BootStrapperViewModel class.
    /// </summary>
    public class BootStrapperViewModel : ViewModelBase
    {
        /// <summary>
        /// Command <see cref="ICommand"/>private variable.
        /// </summary>
        private ICommand _readEvalGuideCommand;

        /// <summary>
        /// Command <see cref="ICommand"/>private variable.
        /// </summary>
        private ICommand _readQuickStartGuideCommand;

        /// <summary>
        /// Command <see cref="ICommand"/>private variable.
        /// </summary>
        private ICommand _installStoragePointCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="BootStrapperViewModel"/> class constructor.
        /// </summary>
        public BootStrapperViewModel()
        {
            // Each view model owns its own executor, but the worker inside it is static and so
            // shared across instances.
            this.ExecutionDetail = new BootStrapperExecutionCode();
        }

        /// <summary>
        /// Gets or sets execution detail.
        /// </summary>
        public BootStrapperExecutionCode ExecutionDetail { get; set; }

        /// <summary>
        /// Gets or sets <see cref="ICommand"/>A public getter setter for the command.
        /// </summary>
        public ICommand ReadEvalGuideCommand
        {
            get
            {
                // The command is created on first read. Assigning null makes the next read create
                // a fresh one.
                if (this._readEvalGuideCommand == null)
                {
                    this._readEvalGuideCommand = new DelegateCommand(this.LoadEvalGuide);
                }

                return this._readEvalGuideCommand;
            }

            set
            {
                this._readEvalGuideCommand = value;
            }
        }

        /// <summary>
        /// Gets or sets <see cref="ICommand"/>A public getter setter for the command.
        /// </summary>
        public ICommand ReadQuickStartGuideCommand
        {
            get
            {
                if (this._readQuickStartGuideCommand == null)
                {
                    this._readQuickStartGuideCommand = new DelegateCommand(this.LoadQuickStartGuide);
                }

                return this._readQuickStartGuideCommand;
            }

            set
            {
                this._readQuickStartGuideCommand = value;
            }
        }

        /// <summary>
        /// Gets or sets <see cref="ICommand"/>A public getter setter for the command.
        /// </summary>
        public ICommand InstallStoragePointCommand
        {
            get
            {
                if (this._installStoragePointCommand == null)
                {
                    this._installStoragePointCommand = new DelegateCommand(this.LaunchStoragePointSetup);
                }

                return this._installStoragePointCommand;
            }

            set
            {
                this._installStoragePointCommand = value;
            }
        }

        /// <summary>
        /// The method to load eval guidelines.
        /// </summary>
        /// <param name="parameter">The parameter passed by the command.</param>
        public void LoadEvalGuide(object parameter)
        {
            string file = @"Brabefen StoragePoint Evaluation Guide.pdf";

            try
            {
                // Cleanup returns false when an earlier copy in the temporary folder is still open
                // or cannot be deleted. Then nothing is opened and no message is shown.
                if (this.ExecutionDetail.Cleanup(file))
                {
                    this.ExecutionDetail.SetupBackgroundWorker(file, null);
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // Only this guide maps Win32Exception to the PDF-reader message. Other errors show
                // their own text.
                MessageBox.Show("There was a problem while trying to open this document. Please ensure that you have Adobe Reader installed before trying again.", Constants.PRODUCT_NAME, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            catch (Exception error)
            {
                MessageBox.Show("Exception : " + error.Message, Constants.PRODUCT_NAME, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Method to get quick start guide.
        /// </summary>
        /// <param name="parameter">Parameters passed by the command.</param>
        public void LoadQuickStartGuide(object parameter)
        {
            string file = @"Brabefen StoragePoint Quick Start Guide.pdf";

            try
            {
                // Follows the same flow as the evaluation guide but has no Win32Exception case, so
                // every error shows its raw message.
                if (this.ExecutionDetail.Cleanup(file))
                {
                    this.ExecutionDetail.SetupBackgroundWorker(file, null);
                }
            }
            catch (Exception error)
            {
                MessageBox.Show("Exception : " + error.Message, Constants.PRODUCT_NAME, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Method to launch storagepoint setup.
        /// </summary>
        /// <param name="parameter">The command parameter.</param>
        public void LaunchStoragePointSetup(object parameter)
        {
            try
            {
                // checking for x64 bit OS
                if (!Utilities.Is64BitVersion)
                {
                    // Is64BitVersion checks the process, so a 32-bit run of this program is
                    // refused here even on a 64-bit OS.
                    MessageBox.Show(Constants.X86_OPERATING_SYSTEM_PRESENT, Constants.PRODUCT_NAME, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                // get installed SharePoint version
                SharepointVersion expectedVersion = SharepointVersion.Unknown;

                // set for SharePoint 2013
                expectedVersion = SharepointVersion.Sharepoint2013;

                // set in case all steps were successful
                Version installedSharePointVersionNumber = Utilities.GetInstalledSharePointVersion();

                // set in case all steps were successful
                SharepointVersion installedSharePointVersion = SharepointVersion.Unknown;

                // Only the major number decides. For example, 15.0.4569.1000 maps to SharePoint
                // 2013, while major 13 or any unlisted number stays Unknown.
                if (installedSharePointVersionNumber != null)
                {
                    switch (installedSharePointVersionNumber.Major)
                    {
                        case 16:
                            installedSharePointVersion = SharepointVersion.Sharepoint2016;
                            break;
                        case 15:
                            installedSharePointVersion = SharepointVersion.Sharepoint2013;
                            break;
                        case 14:
                            installedSharePointVersion = SharepointVersion.Sharepoint2010;
                            break;
                        case 12:
                            installedSharePointVersion = SharepointVersion.Sharepoint2007;
                            break;
                        default:
                            installedSharePointVersion = SharepointVersion.Unknown;
                            break;
                    }
                }

                // Only SharePoint 2013 is accepted. 2016, 2010 and 2007 get the incompatibility
                // message, and Unknown gets the not-installed message.
                if (expectedVersion == installedSharePointVersion)
                {
                    // all OK, start the installation
                    var processStartInfo = new ProcessStartInfo(@"installer.exe");
                    // installer.exe is named without a path, so where it is found depends on the
                    // working directory.
                    Process installLauncher = new Process
                    {
                        StartInfo = processStartInfo
                    };

                    if (installLauncher.Start())
                    {
                        // The bootstrapper window closes only when Start reports a new process.
                        // Otherwise it stays open.
                        MainWindowViewModel.Instance.Bootstrapper.Close();
                    }
                }
                else
                {
                    // SharePoint is not installed OR there is SharePoint version incompatibility
                    if (installedSharePointVersion == SharepointVersion.Unknown)
                    {
                        // not installed OR problem when tryding to get installed version
                        MessageBox.Show(Constants.SHAREPOINT_NOT_INSTALLED, Constants.PRODUCT_NAME, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    else
                    {
                        // incompatibility
                        MessageBox.Show(string.Format(Constants.INCOMPATIBLE_SHAREPOINT_VERSION, Utilities.GetSharePointVersionText(installedSharePointVersion), Utilities.GetSharePointVersionText(expectedVersion)), Constants.PRODUCT_NAME, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
            catch (Exception ex)
            {
                // Covers failures from the version lookup and from starting the installer,
                // including a missing installer.exe.
                MessageBox.Show(string.Format("Error occurred when starting StoragePoint installer. Detail: Error={0}", ex.Message), Constants.PRODUCT_NAME, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }
}
