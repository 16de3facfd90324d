// Stand-in for the phone's screen: prints what is shown as text (the activity's views, then each
// dialog's; texts, fields and their values, checked and enabled states, the category tree), numbers
// the views a user can act on and lists the options menu.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.Host;
using Android.Views;
using Android.Widget;

namespace Launcher
{
    internal sealed class Screen
    {
        private readonly Dictionary<int, string> idNames = new Dictionary<int, string>();
        private readonly List<View> views = new List<View>();
        private readonly List<IMenuItem> menuItems = new List<IMenuItem>();

        /// <param name="app">The app's assembly; its Resource.Id class names the views.</param>
        public Screen(Assembly app)
        {
            var ids = app.GetTypes().FirstOrDefault(t => t.FullName.EndsWith(".Resource+Id"));
            if (ids == null) return;
            foreach (var field in ids.GetFields(BindingFlags.Public | BindingFlags.Static))
                idNames[(int)field.GetValue(null)] = field.Name;
        }

        /// <summary>The view numbered n on the last printed screen.</summary>
        public View View(int n) => n >= 1 && n <= views.Count ? views[n - 1] : throw new ArgumentException("No view [" + n + "] on the screen.");

        /// <summary>The view with exactly this text (the top window first).</summary>
        public View ViewByText(string text) => views.LastOrDefault(v => v is TextView t && t.Text == text) ?? throw new ArgumentException("No view \"" + text + "\" on the screen.");

        /// <summary>The shown menu item with this number (m1, m2, ...) or title.</summary>
        public IMenuItem MenuItem(string which)
        {
            if (which.StartsWith("m") && int.TryParse(which.Substring(1), out var n) && n >= 1 && n <= menuItems.Count) return menuItems[n - 1];
            return menuItems.FirstOrDefault(i => string.Equals(i.TitleFormatted, which, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("No menu item \"" + which + "\".");
        }

        /// <summary>The screen as text; runs on the UI thread.</summary>
        public string Print() => AndroidHost.Ui.Invoke(() =>
        {
            views.Clear();
            menuItems.Clear();
            var text = new StringBuilder();
            var activity = AndroidHost.CurrentActivity;
            if (activity == null) return "(no activity)";

            text.AppendLine("=== " + activity.GetType().Name + " ===");
            PrintView(activity.Window.DecorView, 0, text);

            var menu = (IMenu)AndroidHost.OpenSubMenu ?? activity.OptionsMenu;
            if (menu != null)
            {
                if (menu is ISubMenu sub) text.AppendLine("--- submenu " + sub.Item.TitleFormatted + " (back closes it)");
                var shown = new List<string>();
                for (int i = 0; i < menu.Size(); i++)
                {
                    var item = menu.GetItem(i);
                    if (!item.IsVisible) continue;
                    menuItems.Add(item);
                    shown.Add("[m" + menuItems.Count + "] " + item.TitleFormatted + (item.HasSubMenu && item.ActionView == null ? "..." : ""));
                }
                text.AppendLine("--- menu: " + string.Join("  ", shown));
            }

            foreach (var dialog in AndroidHost.OpenDialogs)
            {
                text.AppendLine("--- dialog ---");
                PrintView(dialog.Window.DecorView, 1, text);
            }

            if (AndroidHost.PendingPicker != null)
                text.AppendLine("--- file picker (" + AndroidHost.PendingPicker.Type + "): answer with `pick <file>`, or `pick` to cancel");
            return text.ToString();
        });

        /// <summary>
        /// One line per shown widget; a layout adds a level of indentation only where it holds
        /// more than one shown view, so the category tree's levels show.
        /// </summary>
        private void PrintView(View view, int depth, StringBuilder text)
        {
            if (view.Visibility != ViewStates.Visible) return;
            if (view is ViewGroup group && !(view is Spinner))
            {
                var shown = group.Children.Where(c => c.Visibility == ViewStates.Visible).ToList();
                foreach (var child in shown) PrintView(child, shown.Count > 1 ? depth + 1 : depth, text);
                return;
            }

            var line = Describe(view);
            if (line == null) return;
            views.Add(view);
            var indent = new string(' ', 2 * depth);
            text.Append(indent).Append("[" + views.Count + "] ").Append(line.Replace("\n", "\n" + indent + "    "));
            if (!view.Enabled) text.Append(" (disabled)");
            text.AppendLine();
        }

        private string Describe(View view)
        {
            string id = idNames.TryGetValue(view.Id, out var name) ? "#" + name + " " : "";
            switch (view)
            {
                case CompoundButton button:
                    return (button.Checked ? "[x] " : "[ ] ") + id + Quote(button.Text);
                case Button button:
                    return "Button " + id + Quote(button.Text);
                case EditText field:
                    return "Field " + id + "= " + Quote(field.Text) + (field.Error != null ? "  ! " + field.Error : "");
                case TextView label:
                    return string.IsNullOrEmpty(label.Text) ? null : id + Quote(label.Text) + (label.Error != null ? "  ! " + label.Error : "");
                case Spinner spinner:
                    var choices = spinner.Choices;
                    var selected = spinner.SelectedItemPosition >= 0 ? choices[spinner.SelectedItemPosition] : "";
                    return "Spinner " + id + "= " + Quote(selected) + "  (" + string.Join(" | ", choices.Select((c, i) => i + ":" + c)) + ")";
                case ProgressBar progress:
                    return "Progress " + progress.Progress + "/" + progress.Max;
                case ImageView image:
                    return "Image " + id.Trim();
                default:
                    return null;
            }
        }

        private static string Quote(string s) => "\"" + s + "\"";
    }
}
