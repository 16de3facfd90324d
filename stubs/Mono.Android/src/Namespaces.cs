// Stand-in for Android namespaces that the app's files import (a using) without naming a type from
// them: Android.Text.Style, Android.Views.Animations, Android.Webkit, Android.Support.V4.View,
// Android.Support.V4.Widget, Android.Support.Design.Widget, Java.Util. Each holds only an internal
// marker so that the namespace exists.
namespace Android.Text.Style { internal static class NamespaceMarker { } }

namespace Android.Views.Animations { internal static class NamespaceMarker { } }

namespace Android.Webkit { internal static class NamespaceMarker { } }

namespace Android.Support.V4.View { internal static class NamespaceMarker { } }

namespace Android.Support.V4.Widget { internal static class NamespaceMarker { } }

namespace Android.Support.Design.Widget { internal static class NamespaceMarker { } }

namespace Java.Util { internal static class NamespaceMarker { } }
