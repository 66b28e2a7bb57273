namespace TordeNia.UI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;
    using System.Xml.Linq;
    using PluginSupport.Commands;
    using PluginSupport.ViewModels;
    using TordeNia.Enums;
    using TordeNia.Models;

    /// <summary>
    /// Edits a ServerModel for the server config view. Validation errors are collected while
    /// binding reads them and only appear after validation has been requested.
    /// </summary>
    public class ServerConfigViewModel : NotifyPropertyChangedBase, IDataErrorInfo, IDisposable
    {
        private RelayCommand _testConnectionCommand;

        private bool _isTestConnectionProgress;

        private readonly ServerModel _model;
        
        private BackgroundWorker _testConnectionBackgroundWorker = new BackgroundWorker();
        
        private Dictionary<string, string> Errors = new Dictionary<string, string>();

        /// <summary>
        /// While this is true the indexer records errors but returns null to the view. This keeps a
        /// fresh form from showing errors before the user has tried to validate or test.
        /// </summary>
        private bool _suppressValidators = true;

        /// <summary>
        /// Initializes a new instance of the TordeNia.UI.ViewModels.ServerConfigViewModel class.
        /// </summary>
        /// <param name="serverConfig">The server configuration document.</param>
        public ServerConfigViewModel(XDocument serverConfig)
        {
            if (serverConfig != null)
            {
                string errormessage;
                // The result and the error message are ignored. _model is whatever TryParse puts
                // in its out argument.
                ServerModel.TryParse(serverConfig.Root, out this._model, out errormessage);
            }
            else
            {
                // With no document, a new model is made, so GetDeviceConfig never reports that a
                // refresh is needed.
                this._model = new ServerModel(true);
            }
            this._testConnectionBackgroundWorker.DoWork += this.TestConnectionBackgroundWorkerDoWork;
            this._testConnectionBackgroundWorker.RunWorkerCompleted += this.TestConnectionBackgroundWorkerRunWorkerCompleted;
        }

        /// <summary>
        /// Gets or sets the host name or IP address of the device.
        /// </summary>
        public string HostOrIP
        {
            get
            {
                return this._model.HostOrIP;
            }

            set
            {
                if (this._model.HostOrIP != value)
                {
                    this._model.HostOrIP = value;
                    this._model.IsChanged = true;
                    this.OnPropertyChanged("HostOrIP");
                }
            }
        }

        /// <summary>
        /// Gets or sets the username for accessing the device.
        /// </summary>
        public string UserName
        {
            get
            {
                return this._model.UserName;
            }

            set
            {
                if (this._model.UserName != value)
                {
                    this._model.UserName = value;
                    this._model.IsChanged = true;
                    this.OnPropertyChanged("UserName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the password for accessing the device.
        /// </summary>
        public string Password
        {
            get
            {
                return this._model.Password;
            }

            set
            {
                if (this._model.Password != value)
                {
                    this._model.Password = value;
                    this._model.IsChanged = true;
                    this.OnPropertyChanged("Password");
                }
            }
        }

        /// <summary>
        /// Gets the text used to report the test login results.
        /// </summary>
        public string TestResult
        {
            get
            {
                return this._model.TestResult;
            }

            set
            {
                if (value != this._model.TestResult)
                {
                    this._model.TestResult = value;
                    this.OnPropertyChanged("TestResult");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the ability to test login to the device
        /// has been enabled.
        /// </summary>
        public bool IsTestConnectionEnabled
        {
            get
            {
                // This can only be true or false reliably because the worker raises
                // "IsTestConnectionEnabled" when it starts and when it finishes.
                return !this._testConnectionBackgroundWorker.IsBusy;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the ability to test login to the device
        /// is in progress.
        /// </summary>
        public bool IsTestConnectionProgress
        {
            get
            {
                return this._isTestConnectionProgress;
            }

            set
            {
                if (this._isTestConnectionProgress != value)
                {
                    this._isTestConnectionProgress = value;
                    this.OnPropertyChanged("IsTestConnectionProgress");
                }
            }
        }
        
        /// <summary>
        /// Gets the command to test login to the device.
        /// </summary>
        public ICommand TestConnectionCommand
        {
            get
            {
                if (this._testConnectionCommand == null)
                {
                    this._testConnectionCommand = new RelayCommand(
                        () => { if (!this._testConnectionBackgroundWorker.IsBusy) { if (Errors.Count == 0) { this._testConnectionBackgroundWorker.RunWorkerAsync(); } else this.DisableSuppressValidators(); } });
                }

                return this._testConnectionCommand;
            }
        }

        /// <summary>
        /// Gets the complete error text.
        /// </summary>
        public string Error
        {
            get
            {
                string result = null;
                
                if (this.Errors != null && this.Errors.Count > 0)
                {
                    // Only the first error in the dictionary is reported.
                    result = this.Errors.ToList()[0].Value;
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the error associated with the name of the property on this object.
        /// </summary>
        /// <param name="columnName">The property name to retrieve the error information for.</param>
        /// <returns>The error string for this property, or an empty string or null if there are no errors.</returns>
        public string this[string columnName]
        {
            get
            {
                string result = null;
                // The old error for the property is removed and re-evaluated on every read. Errors
                // therefore holds only the errors from the latest binding reads. A property never
                // read through here has no entry.
                this.Errors.Remove(columnName);

                if (columnName == "HostOrIP")
                {
                    if (string.IsNullOrEmpty(this.HostOrIP))
                    {
                        result = "A host is required";
                    }
                }
                else if (columnName == "UserName")
                {
                    if (string.IsNullOrEmpty(this.UserName))
                    {
                        result = "Username cannot be null or empty string";
                    }
                }
                else if (columnName == "Password")
                {
                    if (string.IsNullOrEmpty(this.Password))
                    {
                        result = "Password cannot be null or empty string";
                    }
                }

                if (!string.IsNullOrEmpty(result))
                {
                    // This cannot collide with an existing key, because the Remove above has
                    // already cleared it.
                    this.Errors.Add(columnName, result);
                }

                if (this._suppressValidators)
                {
                    result = null;
                }
                
                return result;
            }
        }
        
        /// <summary>
        /// Validate values.
        /// </summary>
        /// <param name="errormessage">Error message when data binding failed.</param>
        /// <returns>Result of data bind, return false when binding failed.</returns>
        public bool Validate(out string errormessage)
        {
            bool returnValue = true;
            errormessage = string.Empty;

            // Errors holds only what binding has read so far, so this relies on the view having
            // read every validated property.
            if (this.Errors.Count > 0)
            {
                errormessage = this.Errors.ToList()[0].Value;
                returnValue = false;
            }

            // Any later binding read now shows its error.
            this.DisableSuppressValidators();

            return returnValue;
        }
        
        private void DisableSuppressValidators()
        {
            this._suppressValidators = false;
            this.OnPropertyChanged("HostOrIP");
            // No Port property is shown in this class.
            this.OnPropertyChanged("Port");
            this.OnPropertyChanged("UserName");
            this.OnPropertyChanged("Password");
        }

        /// <summary>
        /// Returns a System.Xml.Linq.XDocument instance representing
        /// the current configuration of the device.
        /// </summary>
        /// <returns>An XDocument instance representing the device.</returns>
        public XDocument GetDeviceConfig(out bool refreshNeed)
        {
            XDocument document = null;
            refreshNeed = false;
            string errormessage;

            if (Validate(out errormessage))
            {
                document = this._model.ToXmlDocument();
                // A refresh is flagged only for an existing model that was edited. New models and
                // unchanged models never ask for one.
                if (this._model.IsChanged && !this._model.IsNew)
                {
                    refreshNeed = true;
                }
            }
            return document;
        }

        /// <summary>
        /// Disposes resources held by this instance.
        /// </summary>
        public void Dispose()
        {
            if (this._testConnectionBackgroundWorker != null)
            {
                this._testConnectionBackgroundWorker.Dispose();
            }
        }

        /// <summary>
        /// Background worker completed event callback.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void TestConnectionBackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.IsTestConnectionProgress = false;
            this.OnPropertyChanged("IsTestConnectionEnabled");
        }

        /// <summary>
        /// Background worker dowork event callback.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void TestConnectionBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            SalientApiWrapper apiWrapper = new SalientApiWrapper();
            // DoWork runs on a worker thread, so these property-changed events are raised from
            // that thread and not from the UI thread.
            this.IsTestConnectionProgress = true;
            this.OnPropertyChanged("IsTestConnectionEnabled");
            // Errors is checked again because it may have changed after the command queued the
            // work.
            if (this.Errors.Count == 0)
            {
                this.TestResult = "Testing ...";
                ResultCode result = apiWrapper.TestLogin(this._model);
                if (result == ResultCode.ResultCode_Success)
                {
                    this.TestResult = "Connected Successfully";
                }
                else
                {
                    this.TestResult = "Failed To Connect";
                }
            }
        }
    }
}
