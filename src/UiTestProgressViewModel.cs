using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using static WeldeVio.General.ValidationAndTests;
using static WeldeVio.ConnectionTestViewModel;

namespace WeldeVio
{
    public class UiTestProgressViewModel : ViewModelBase
    {
        #region Private members

        private ObservableCollection<string> _testingResponseString;

        #endregion Private members

        #region public members
        public ObservableCollection<string> TestingResponseString
        {
            get
            {
                return _testingResponseString;
            }
            set
            {
                _testingResponseString = value;
                OnPropertyChanged(nameof(TestingResponseString));
            }
        }

        public event EventHandler<bool> TestLoginResponse;

        public event EventHandler<bool> TestErpSelectionResponse;

        public event EventHandler<bool> TestsCompleted;
        #endregion public members


        /// <summary>
        /// constructor
        /// </summary>
        public UiTestProgressViewModel()
        {
            TestingResponseString = new ObservableCollection<string>();
            // Tests start as soon as the view model exists; events raised before a listener
            // subscribes are not replayed.
            Test();
        }

        /// <summary>
        /// Test method will start the tests in background
        /// </summary>
        public void Test()
        {
            validationAndTests.backgroundWorker = new BackgroundWorker();
            // Must be set, or ReportProgress throws InvalidOperationException.
            validationAndTests.backgroundWorker.WorkerReportsProgress = true;
            validationAndTests.backgroundWorker.DoWork += new DoWorkEventHandler(BackgroundWorker_DoWork);
            validationAndTests.backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(BackgroundWorker_ProgressChanged);
            validationAndTests.backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Simple function to update the responses in an observable collection
        /// </summary>
        private void BackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressChanged is raised through the SynchronizationContext captured by
            // RunWorkerAsync, so when Test runs on the UI thread the bound collection is changed
            // there. UserState must be a string; anything else throws here.
            string Response = (string)e.UserState;
            TestingResponseString.Add(Response);
        }

        /// <summary>
        /// We run the tests here so it runs in the background, this prevents UI from blocking
        /// </summary>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The events below are raised on the worker thread; listeners that touch the UI must
            // marshal back themselves.
            bool? LoginResponse = validationAndTests.LoginUITest();
            // A null login result raises no login event; ERP selection still runs.
            if (LoginResponse != null)
            {
                TestLoginProcessCompleted(LoginResponse.Value);
            }

            var ErpSelectionResponse = validationAndTests.ErpSelectionUITest();
            TestErpSelectionProcessCompleted(ErpSelectionResponse);

            // Always reports true, whatever the earlier results.
            TestProcessCompleted(true);
        }

        /// <summary>
        /// Passes the login response for further use
        /// </summary>
        protected virtual void TestLoginProcessCompleted(bool response)
        {
            TestLoginResponse?.Invoke(this, response);
        }

        /// <summary>
        /// Passes the ERP selection response for further use
        /// </summary>
        protected virtual void TestErpSelectionProcessCompleted(bool response)
        {
            TestErpSelectionResponse?.Invoke(this, response);
        }

        /// <summary>
        /// Passes the test response for further use
        /// </summary>
        protected virtual void TestProcessCompleted(bool response)
        {
            TestsCompleted?.Invoke(this, response);
        }
    }
}
