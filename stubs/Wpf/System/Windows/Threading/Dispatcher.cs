// Stand-in for WPF's System.Windows.Threading.Dispatcher: there is no WPF message loop here, so
// an invoked action runs at once on the calling thread.
using System;
using System.Threading.Tasks;

namespace System.Windows.Threading
{
    public enum DispatcherPriority
    {
        Normal = 9
    }

    public sealed class Dispatcher
    {
        [ThreadStatic]
        private static Dispatcher _current;

        public static Dispatcher CurrentDispatcher => _current ?? (_current = new Dispatcher());

        public void Invoke(DispatcherPriority priority, Delegate method)
        {
            method.DynamicInvoke();
        }

        public Task BeginInvoke(DispatcherPriority priority, Delegate method)
        {
            method.DynamicInvoke();
            return Task.CompletedTask;
        }
    }
}
