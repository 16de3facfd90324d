// Stand-in for the ImageViews.Photo library (a zoomable image view). The app imports the namespace
// without naming a type from it, so it holds only an internal marker.
namespace ImageViews.Photo { internal static class NamespaceMarker { } }
