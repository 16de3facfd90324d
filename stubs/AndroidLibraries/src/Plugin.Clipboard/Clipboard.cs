// Stand-in for the clipboard plug-in (Plugin.Clipboard): CrossClipboard.Current reads and writes
// the host's clipboard (AndroidHost.Clipboard).
using Android.Host;

namespace Plugin.Clipboard
{
    public interface IClipboard
    {
        void SetText(string text);
    }

    public static class CrossClipboard
    {
        public static IClipboard Current { get; } = new HostClipboard();

        private sealed class HostClipboard : IClipboard
        {
            public void SetText(string text) => AndroidHost.Clipboard = text;
        }
    }
}
