/*
 * Copies a file on a background worker while a modal progress window is shown. It either copies
 * into the temp folder and opens the copy with the shell, or copies to a given full path. Callers
 * first use Cleanup to remove an earlier temp copy, then SetupBackgroundWorker starts the worker
 * and blocks on the progress dialog. The worker and the progress form live in fields shared by the
 * handlers. DoWork reports 1, then 50 or 100, then 100. ProgressChanged moves the bar and closes
 * the form at 100. RunWorkerCompleted closes the form if it is still open, then logs the result or
 * rethrows the worker's error.
 */
namespace StoragePointBootStrapper
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;

    /// <summary>
    /// BootStrapperExecutionCode class.
    /// </summary>
    public class BootStrapperExecutionCode
    {
        /// <summary>
        /// BackgroundWorkerExt private variable.
        /// </summary>
        private static BackgroundWorkerExt _bw;

        /// <summary>
        /// ProgressForm private variable.
        /// </summary>
        private ProgressForm _progressForm;

        /// <summary>
        /// Method to cleanup the file.
        /// </summary>
        /// <param name="file">file name to cleanup.</param>
        /// <returns>boolean value.</returns>
        public bool Cleanup(string file)
        {
            // The path matches the one DoWork writes when no full path is given; for example
            // "Guide.pdf" becomes the temp folder plus "Guide.pdf".
            string path = Path.Combine(Path.GetTempPath(), file);

            try
            {
                if (File.Exists(path))
                {
                    // The exclusive open throws if any other handle to the file is open, for
                    // example a viewer still showing it, so an in-use copy ends in the catch
                    // rather than being deleted.
                    FileStream fs = File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                    fs.Close();
                    fs.Dispose();
                    File.Delete(path);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("BootStrapperExecutionCode.Cleanup --> Unable to delete file \"{0}\". Detail: Error={1}", path, ex.Message));
                // False means the earlier copy could not be removed, and the view model callers
                // then do not start the worker.
                return false;
            }

            // True is also returned when no earlier copy existed.
            return true;
        }

        /// <summary>
        /// Background worker to start StoragePoint user guides.
        /// </summary>
        /// <param name="fileName">File name param.</param>
        /// <param name="fullFilePath">full file path.</param>
        public void SetupBackgroundWorker(string fileName, string fullFilePath)
        {
            // Each call replaces the static worker. A null FullFilePath tells DoWork to copy into
            // the temp folder and launch the copy; a non-null value is the copy destination and
            // nothing is launched.
            _bw = new BackgroundWorkerExt
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true,

                FileName = fileName,
                FullFilePath = fullFilePath
            };

            // All three handlers must be attached before RunWorkerAsync below, or early events
            // would be missed.
            _bw.DoWork += new DoWorkEventHandler(this.bw_DoWork);
            _bw.ProgressChanged += new ProgressChangedEventHandler(this.bw_ProgressChanged);
            _bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bw_RunWorkerCompleted);

            // The argument reaches DoWork as e.Argument, which the handler does not read.
            _bw.RunWorkerAsync("Do Install");

            // The form is created after the worker starts. Progress events are posted to this UI
            // thread, so they wait in the queue until ShowDialog's message loop runs, and by then
            // _progressForm is set.
            _progressForm = new ProgressForm();
            // ShowDialog blocks this method until ProgressChanged or RunWorkerCompleted closes the
            // form. Its message loop keeps those handlers running meanwhile.
            _progressForm.ShowDialog();
        }

        /// <summary>
        /// BW_DoWork event handler.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An System.ComponentModel.DoWorkEventArgs that contains the event data.</param>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            // The first report of 1 makes the bar move as soon as work begins.
            int percentage = 1;
            BackgroundWorkerExt worker = (BackgroundWorkerExt)sender;
            _bw.ReportProgress(percentage);
            // For example, FileName "Guide.pdf" with a null FullFilePath gives the temp folder
            // plus "Guide.pdf" as the destination.
            string tmpPath = worker.FullFilePath ?? Path.Combine(Path.GetTempPath(), worker.FileName);

            // copy the file to the target path
            try
            {
                // A relative FileName is resolved against the process's current directory.
                Stream resFilestream = new FileStream(worker.FileName, FileMode.Open);
                if (resFilestream != null)
                {
                    using (BinaryReader br = new BinaryReader(resFilestream))
                    {
                        using (FileStream fs = new FileStream(tmpPath, FileMode.Create))
                        {
                            using (BinaryWriter bw = new BinaryWriter(fs))
                            {
                                // The whole source is read into memory in one call, and the int
                                // cast limits it to int.MaxValue bytes.
                                bw.Write(br.ReadBytes((int)resFilestream.Length));
                            }
                        }
                    }
                }
                else
                {
                    throw new FileNotFoundException(string.Format("{0}", worker.FileName));
                }

                resFilestream.Close();
                // 50 when a shell launch still follows. 100 when only a copy to FullFilePath was
                // asked for, which also makes ProgressChanged close the form.
                percentage = (worker.FullFilePath == null) ? 50 : 100;
            }
            catch (System.IO.FileNotFoundException)
            {
                // Rethrowing lets BackgroundWorker capture the exception into e.Error for
                // RunWorkerCompleted; uncaught exceptions of other types reach it the same way.
                throw;
            }

            _bw.ReportProgress(percentage);

            if (File.Exists(tmpPath))
            {
                // Only temp-folder copies are opened; a copy to an explicit path ends here without
                // a further progress report.
                if (worker.FullFilePath == null)
                {
                    // UseShellExecute opens the document with whatever application is associated
                    // with its extension. With shell execute, the stream redirections must stay
                    // false.
                    Process proc = new Process
                    {
                        StartInfo =
                        {
                            WindowStyle = ProcessWindowStyle.Normal,
                            CreateNoWindow = true,
                            RedirectStandardError = false,
                            RedirectStandardOutput = false,
                            RedirectStandardInput = false,
                            UseShellExecute = true,
                            FileName = tmpPath
                        }
                    };

                    // If no application is associated with the file, Start throws a
                    // Win32Exception. That exception becomes e.Error and is rethrown by
                    // RunWorkerCompleted.
                    proc.Start();
                    _bw.ReportProgress(100);
                    // An empty result makes the completion trace read "Complete: " with nothing
                    // after it.
                    e.Result = string.Empty;
                }
            }
            else
            {
                throw new FileNotFoundException(string.Format("'{0}' file not found", tmpPath));
            }
        }

        /// <summary>
        /// BW_ProgressChanged event handler.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An System.ComponentModel.ProgressChangedEventArgs that contains the event data.</param>
        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // This handler runs on the UI thread, so changing the form's progress bar here is
            // allowed.
            _progressForm.SetPercent(e.ProgressPercentage);

            // At 100 the form is closed and the field cleared, so RunWorkerCompleted does not
            // close it a second time.
            if (e.ProgressPercentage == 100 && _progressForm != null)
            {
                // Setting DialogResult on a window opened with ShowDialog makes ShowDialog return
                // true, which lets SetupBackgroundWorker return.
                _progressForm.DialogResult = true;
                _progressForm.Close();
                _progressForm = null;
            }
        }

        /// <summary>
        /// BW_RunWorkerCompleted event handler.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An System.ComponentModel.RunWorkerCompletedEventArgs that contains the event data.</param>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form is still open only when no 100 report arrived, for example after DoWork
            // threw.
            if (_progressForm != null)
            {
                _progressForm.DialogResult = true;
                _progressForm.Close();
                _progressForm = null;
            }

            if (e.Cancelled)
            {
                Trace.WriteLine("You canceled!");
            }
            else if (e.Error != null)
            {
                Trace.WriteLine(string.Format("Error: {0}", e.Error.Message));
                // The worker's exception is rethrown from this handler on the UI thread after it
                // is logged.
                throw e.Error;
            }
            else
            {
                Trace.WriteLine(string.Format("Complete: {0}", e.Result));
            }
        }

        /// <summary>
        /// BackgroundWorkerExt class.
        /// </summary>
        private class BackgroundWorkerExt : BackgroundWorker
        {
            /// <summary>
            /// Gets or sets <see cref="string"/>FileName.
            /// </summary>
            public string FileName { get; set; }

            /// <summary>
            /// Gets or sets <see cref="string"/>FullFilePath.
            /// </summary>
            public string FullFilePath { get; set; }
        }
    }
}
