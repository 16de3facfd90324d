// Stand-in for android.view.LayoutInflater: builds the views of one of the app's layout files
// (Resources/layout/NAME.xml): creates the view class for each tag, sets ids from the Resource
// class, texts from the values files or literal, visibility, enabled, checked and layout params,
// follows <include> and <merge>, and adds the children.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Host;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        internal LayoutInflater(Context context) { Context = context; }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => context.LayoutInflater;

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var element = AppResources.Load("layout", resource);
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot) throw new InvalidOperationException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                AddChildren(element, root);
                return root;
            }
            var view = Create(element);
            var lp = LayoutParamsFor(root, element) ?? view.LayoutParameters;
            if (root != null && attachToRoot)
            {
                root.AddView(view, lp);
                return root;
            }
            if (root != null) view.LayoutParameters = lp;
            return view;
        }

        private View Create(XElement element)
        {
            if (element.Name.LocalName == "include")
            {
                var included = AppResources.Load("layout", AppResources.ResolveReference((string)element.Attribute("layout")));
                var view = Create(included);
                var id = element.Attribute(AppResources.AndroidNs + "id");
                // Only the id is taken from the include tag here; Android also applies the tag's
                // android:visibility to the included view.
                if (id != null) view.Id = AppResources.ResolveReference(id.Value);
                return view;
            }

            var type = ResolveType(element.Name.LocalName);
            var attrs = new XmlAttributeSet(element);
            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            // Without a (Context, IAttributeSet) constructor this stub falls back to (Context),
            // unlike Android, which requires the two-argument constructor and throws
            // InflateException otherwise.
            var result = (View)(ctor != null ? ctor.Invoke(new object[] { Context, attrs }) : Activator.CreateInstance(type, Context));
            Apply(result, element);
            if (result is ViewGroup group) AddChildren(element, group);
            result.OnFinishInflate();
            return result;
        }

        private void AddChildren(XElement element, ViewGroup parent)
        {
            foreach (var child in element.Elements())
            {
                // The requestFocus tag is skipped here; Android gives the parent view focus for
                // it.
                if (child.Name.LocalName == "requestFocus") continue;
                var view = Create(child);
                parent.AddView(view, LayoutParamsFor(parent, child.Name.LocalName == "include" ? IncludedRoot(child) : child));
            }
        }

        private static XElement IncludedRoot(XElement include) =>
            include.Attribute(AppResources.AndroidNs + "layout_width") != null
                ? include
                : AppResources.Load("layout", AppResources.ResolveReference((string)include.Attribute("layout")));

        private static ViewGroup.LayoutParams LayoutParamsFor(ViewGroup parent, XElement element)
        {
            if (parent == null) return null;
            string A(string n) => (string)element.Attribute(AppResources.AndroidNs + n);
            int w = AppResources.Dimension(A("layout_width")), h = AppResources.Dimension(A("layout_height"));
            var weight = A("layout_weight") is string s ? float.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : 0f;
            switch (parent)
            {
                case TableRow _: return new TableRow.LayoutParams(w, h, weight);
                case TableLayout _: return new TableLayout.LayoutParams(w, h, weight);
                case LinearLayout _: return new LinearLayout.LayoutParams(w, h, weight);
                case FrameLayout _: return new FrameLayout.LayoutParams(w, h);
                default: return new ViewGroup.LayoutParams(w, h);
            }
        }

        private void Apply(View view, XElement element)
        {
            foreach (var a in element.Attributes().Where(a => a.Name.Namespace == AppResources.AndroidNs))
            {
                var v = a.Value;
                switch (a.Name.LocalName)
                {
                    case "id": view.Id = AppResources.ResolveReference(v); break;
                    case "tag": view.Tag = AppResources.ResolveText(v); break;
                    case "visibility": view.Visibility = v == "gone" ? ViewStates.Gone : v == "invisible" ? ViewStates.Invisible : ViewStates.Visible; break;
                    case "enabled": view.Enabled = v == "true"; break;
                    case "background":
                        if (v.StartsWith("@")) view.SetBackgroundResource(AppResources.ResolveReference(v));
                        else view.SetBackgroundColor(new Graphics.Color(AppResources.ResolveColor(v)));
                        break;
                    default: view.ApplyAttribute(a.Name.LocalName, v); break;
                }
            }
        }

        /// <summary>The view class of a layout tag: Android's widgets by simple name, others by full name.</summary>
        internal static Type ResolveType(string tag)
        {
            lock (typeCache)
            {
                if (typeCache.TryGetValue(tag, out var cached)) return cached;
                Type found = null;
                if (!tag.Contains('.'))
                {
                    foreach (var ns in new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." })
                        found ??= typeof(View).Assembly.GetType(ns + tag);
                }
                else
                {
                    // Support v7 names are looked up under v4 and the match ignores case, unlike
                    // Android, which loads the class by its exact name.
                    var name = tag.StartsWith("android.") ? tag.Substring(0, tag.LastIndexOf('.') + 1).Replace("android.support.v7.", "android.support.v4.") + tag.Substring(tag.LastIndexOf('.') + 1) : tag;
                    foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type[] types;
                        try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                        found = types.FirstOrDefault(t => typeof(View).IsAssignableFrom(t) && string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase));
                        if (found != null) break;
                    }
                }
                return typeCache[tag] = found ?? throw new InflateException("Binary XML file: Error inflating class " + tag);
            }
        }
    }

    public class InflateException : Exception
    {
        public InflateException(string message) : base(message) { }
    }
}

namespace Android.Util
{
    /// <summary>The attributes of a layout tag, as a custom view's constructor gets them.</summary>
    public interface IAttributeSet
    {
        int AttributeCount { get; }

        string GetAttributeName(int index);

        string GetAttributeValue(int index);

        string GetAttributeValue(string namespaceUri, string name);
    }

    internal sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        private readonly List<XAttribute> attributes;

        public XmlAttributeSet(XElement element) { attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList(); }

        public int AttributeCount => attributes.Count;

        public string GetAttributeName(int index) => attributes[index].Name.LocalName;

        public string GetAttributeValue(int index) => attributes[index].Value;

        public string GetAttributeValue(string namespaceUri, string name) => (string)attributes.FirstOrDefault(a => a.Name == XName.Get(name, namespaceUri ?? ""));
    }
}
