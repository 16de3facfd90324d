/*
 * Implements IQrScanningService. ScanAsync completes with null without scanning, and the
 * constructor does not store the context, so the fields keep their defaults.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Configurator.AndroidMobile.Interfaces;
using PerpetualEngine;

namespace Configurator.AndroidMobile.Services
{
    public class QrScanningService : IQrScanningService
    {
        private Context _context;
        private DroidSimpleTimer _timerAutoFocus;
        private Action _tickAction;

        public QrScanningService(Context context)
        {
        }

        /// <summary>
        /// There is no await, so the returned task is already completed when the method returns.
        /// </summary>
        public async Task<string> ScanAsync()
        {
            try
            {
                return null;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
