// Stand-in for the Android.Binding library (data binding for Android views). The app imports
// Android.Binding and Android.Binding.Extensions without naming a type from them, so each holds
// only an internal marker.
namespace Android.Binding { internal static class NamespaceMarker { } }

namespace Android.Binding.Extensions { internal static class NamespaceMarker { } }
