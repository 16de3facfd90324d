// Stand-in for the SimpleTimer library (namespaces PerpetualEngine, SimpleTimer, SimpleTimer.Droid,
// SimpleTimer.Droid.Helpers): DroidSimpleTimer repeats an action at an interval, on the host's UI
// thread or on a background thread, until cleared.
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Host;

namespace PerpetualEngine
{
    public class DroidSimpleTimer
    {
        private CancellationTokenSource running;

        /// <summary>
        /// Runs the action every interval (the first time after one interval) until Clear; on the
        /// UI thread when onUiThread is set, otherwise on a background thread, one tick at a time.
        /// A new Repeat replaces the old one.
        /// </summary>
        public void Repeat(TimeSpan interval, Action action, bool onUiThread = true)
        {
            Clear();
            var cts = new CancellationTokenSource();
            running = cts;
            Task.Run(async () =>
            {
                while (true)
                {
                    try { await Task.Delay(interval, cts.Token); }
                    catch (TaskCanceledException) { return; }
                    if (cts.IsCancellationRequested) return;
                    if (onUiThread)
                        AndroidHost.Ui.Post(() => { if (!cts.IsCancellationRequested) action(); });
                    else
                    {
                        try { action(); }
                        catch (Exception e) { AndroidHost.ReportError(e); }
                    }
                }
            });
        }

        public void Clear()
        {
            running?.Cancel();
            running = null;
        }
    }
}

// The app's files import these namespaces without naming a type from them; each holds only an
// internal marker so that the namespace exists.
namespace SimpleTimer { internal static class NamespaceMarker { } }

namespace SimpleTimer.Droid { internal static class NamespaceMarker { } }

namespace SimpleTimer.Droid.Helpers { internal static class NamespaceMarker { } }
