/*
 * Singleton that runs a timed job on a BackgroundWorker. The job has 101 steps of 100 ms, reports
 * progress 0 to 100 through EventChangeProgress, and finishes by raising EventWorkFinish with
 * true, or false when cancelled. GetInstance returns the one shared instance and replaces its
 * stored context.
 */
using System;
using System.ComponentModel;
using System.Threading;
using NorbeRex.SharedResources;

namespace Configurator.AndroidMobile.Services
{
    public class TestService
    {
        /// <summary>
        /// Created once at type initialisation; every GetInstance call returns this object.
        /// </summary>
        private static readonly TestService instance = new TestService();
        private static readonly string TAG = typeof(DeviceOperations).Name;

        public EventHandler<GenericEventArgs<Boolean>> EventWorkFinish; //end of process. arg can be true or false
        public EventHandler<GenericEventArgs<Int32>> EventChangeProgress; //change progress

        /// <summary>
        ///     commands object for USB transfer
        /// </summary>
        private readonly BackgroundWorker _USBworker;

        private static Android.Content.Context _context;
        private double _currentLength;

        private TestService()
        {
            // The worker is set to report progress and accept cancellation, which ReportProgress
            // and CancellationPending need.
            _USBworker = new BackgroundWorker();
            _USBworker.DoWork += USBDoWork;
            _USBworker.RunWorkerCompleted += OnUsBworkerCompleted;
            _USBworker.ProgressChanged += OnUsBworkerProgressChanged;
            _USBworker.WorkerReportsProgress = true;
            _USBworker.WorkerSupportsCancellation = true;
        }

        public static TestService GetInstance(Android.Content.Context context)
        {
            // The context is static, so each call overwrites the context seen by all callers.
            _context = context;
            return instance;
        }

        public void ExecutedDevice()
        {
            // RunWorkerAsync throws InvalidOperationException if a previous run is still busy.
            _USBworker.RunWorkerAsync();
        }

        #region ВСЕ ДЛЯ USB

        private void USBDoWork(object sender, DoWorkEventArgs e)
        {
            // Runs i from 0 to 100. Without cancellation this takes about 10 seconds. Once
            // cancellation is pending, the remaining steps only set Cancel, skipping the sleep and
            // the progress report.
            for (var i = 0; i <= 100; i++)
                if (_USBworker.CancellationPending)
                {
                    e.Cancel = true;
                }
                else
                {
                    simulateHeavyJob();
                    _USBworker.ReportProgress(i);
                }
        }

        private void OnUsBworkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Forwards the worker's percentage unchanged to subscribers.
            EventChangeProgress?.Invoke(this, new GenericEventArgs<Int32>(e.ProgressPercentage));
        }

        private void OnUSBDeviceStep(int percent)
        {
            _USBworker.ReportProgress((int)((percent + _currentLength) / 100));
        }

        private void simulateHeavyJob()
        {
            Thread.Sleep(100);
        }

        private void OnUsBworkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var worker = sender as BackgroundWorker;

            // A cancelled run reports false; a run that finished all steps reports true.
            if (e.Cancelled)
            {
                EventWorkFinish?.Invoke(this, new GenericEventArgs<Boolean>(false));
            }
            else
            {
                EventWorkFinish?.Invoke(this, new GenericEventArgs<Boolean>(true));
                worker?.CancelAsync();
            }
        }

        #endregion
    }
}
