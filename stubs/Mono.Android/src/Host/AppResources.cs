// Stand-in for Android's resource system: maps the ids of the app's generated Resource class (and
// of Android.Resource) to names by reflection, reads the app's values files (strings, colours,
// arrays) and finds its layout, menu and xml files under the app root's Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Host
{
    internal static class AppResources
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private static readonly object sync = new object();
        private static Dictionary<int, (string Type, string Name)> byId;
        private static Dictionary<(string, string), int> byName;
        private static Dictionary<(string, string), XElement> values;
        private static readonly Dictionary<string, XElement> files = new Dictionary<string, XElement>();
        private static int nextId = 0x7f7f0000;

        public static void Reset()
        {
            lock (sync) { byId = null; byName = null; values = null; files.Clear(); }
        }

        private static void EnsureIds()
        {
            lock (sync)
            {
                if (byId != null) return;
                var ids = new Dictionary<int, (string, string)>();
                var names = new Dictionary<(string, string), int>();
                void Scan(Type resource, string prefix)
                {
                    if (resource == null) return;
                    foreach (var nested in resource.GetNestedTypes())
                    {
                        var type = nested.Name.ToLowerInvariant();
                        foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                        {
                            int id = (int)f.GetValue(null);
                            names[(type, prefix + f.Name)] = id;
                            ids.TryAdd(id, (type, prefix + f.Name));
                        }
                    }
                }
                Scan(typeof(global::Android.Resource), "android:");
                Scan(FindAppResourceClass(), "");
                byId = ids;
                byName = names;
            }
        }

        private static Type FindAppResourceClass()
        {
            var assemblies = AndroidHost.AppAssembly != null ? new[] { AndroidHost.AppAssembly } : AppDomain.CurrentDomain.GetAssemblies();
            foreach (var asm in assemblies)
            {
                var attr = asm.GetCustomAttribute<ResourceDesignerAttribute>();
                if (attr != null && attr.IsApplication) return asm.GetType(attr.FullName);
            }
            return null;
        }

        /// <summary>The (type, name) of an id, e.g. ("layout", "activity_main").</summary>
        public static (string Type, string Name) NameOf(int id)
        {
            EnsureIds();
            return byId.TryGetValue(id, out var n) ? n : throw new Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
        }

        public static string TryNameOf(int id)
        {
            EnsureIds();
            return byId.TryGetValue(id, out var n) ? n.Name : null;
        }

        public static int GetId(string type, string name)
        {
            EnsureIds();
            if (byName.TryGetValue((type, name), out var id)) return id;
            lock (sync)
            {
                // An id that the Resource class lacks (a layout-only @+id) still gets a stable number.
                id = nextId++;
                byName[(type, name)] = id;
                byId[id] = (type, name);
                return id;
            }
        }

        /// <summary>Resolves "@type/name", "@+id/name" and "@android:type/name" to an id.</summary>
        public static int ResolveReference(string reference)
        {
            var r = reference.TrimStart('@', '+');
            var android = r.StartsWith("android:");
            if (android) r = r.Substring(8);
            var slash = r.IndexOf('/');
            return GetId(r.Substring(0, slash), (android ? "android:" : "") + r.Substring(slash + 1));
        }

        public static string FilePath(string folder, int id) => FilePath(folder, NameOf(id).Name);

        public static string FilePath(string folder, string name)
        {
            var dir = Path.Combine(AndroidHost.AppRoot, "Resources", folder);
            var path = Path.Combine(dir, name + ".xml");
            if (File.Exists(path)) return path;
            // Names may differ in case on disk (aapt lower-cases nothing, but the file system may).
            var match = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.xml").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) : null;
            return match ?? throw new FileNotFoundException("No resource file " + folder + "/" + name + ".xml under " + AndroidHost.AppRoot);
        }

        /// <summary>The root element of a layout, menu or xml file (read once).</summary>
        public static XElement Load(string folder, int id)
        {
            var path = FilePath(folder, id);
            lock (sync)
            {
                if (!files.TryGetValue(path, out var root)) files[path] = root = XDocument.Load(path).Root;
                return root;
            }
        }

        private static XElement Value(string type, string name)
        {
            lock (sync)
            {
                if (values == null)
                {
                    values = new Dictionary<(string, string), XElement>();
                    // Only the plain values folder is read, so values-fr, values-night and similar
                    // folders are never consulted, unlike Android, which chooses among them by the
                    // device configuration.
                    var dir = Path.Combine(AndroidHost.AppRoot, "Resources", "values");
                    if (Directory.Exists(dir))
                        foreach (var file in Directory.GetFiles(dir, "*.xml"))
                            foreach (var e in XDocument.Load(file).Root.Elements())
                            {
                                var t = e.Name.LocalName;
                                if (t == "item") t = (string)e.Attribute("type");
                                if (t == "string-array" || t == "integer-array") t = "array";
                                var n = (string)e.Attribute("name");
                                // When two files define the same name, the file read later wins
                                // and no error is raised, whereas Android's build rejects a
                                // duplicate resource.
                                if (t != null && n != null) values[(t, n)] = e;
                            }
                }
                return values.TryGetValue((type, name), out var v) ? v : null;
            }
        }

        private static XElement ValueOf(int id, string expected)
        {
            var (type, name) = NameOf(id);
            return Value(type, name) ?? throw new Content.Res.Resources.NotFoundException(expected + " resource " + type + "/" + name);
        }

        public static string GetString(int id) => Text(ValueOf(id, "String").Value);

        public static string[] GetStringArray(int id) => ValueOf(id, "Array").Elements("item").Select(e => ResolveText(e.Value)).ToArray();

        public static string GetValueText(int id)
        {
            var (type, name) = NameOf(id);
            return Value(type, name)?.Value?.Trim();
        }

        /// <summary>A literal text or an @string reference, as layout attributes give it.</summary>
        public static string ResolveText(string text)
        {
            if (text != null && text.StartsWith("@") && text.Contains('/')) return GetString(ResolveReference(text));
            return Text(text);
        }

        public static int ResolveColor(string text)
        {
            text = text.Trim();
            if (text.StartsWith("@")) return ResolveColor(GetValueText(ResolveReference(text)));
            return Graphics.Color.ParseColor(text).ToArgb();
        }

        private static string Text(string raw)
        {
            if (raw == null) return null;
            var s = raw.Trim();
            if (s.Length >= 2 && s[0] == '"' && s[^1] == '"') s = s.Substring(1, s.Length - 2);
            return s.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\t", "\t").Replace("\\\\", "\\");
        }

        /// <summary>A dimension such as 16dp, 12sp, match_parent or wrap_content, in pixels (density 1).</summary>
        public static int Dimension(string text)
        {
            switch (text)
            {
                case null: return -2;
                case "match_parent":
                case "fill_parent": return -1;
                case "wrap_content": return -2;
            }
            if (text.StartsWith("@")) return Dimension(GetValueText(ResolveReference(text)));
            // The unit is dropped without scaling, so 16dp, 16sp, 16px and even 1in all give the
            // number before the unit; Android scales dp by density, sp by font scale, and in, mm
            // and pt by the screen's dpi.
            var digits = new string(text.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            return (int)float.Parse(digits, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
