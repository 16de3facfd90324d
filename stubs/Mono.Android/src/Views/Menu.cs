// Stand-in for android.view.Menu, MenuItem and MenuInflater: menus built from the app's
// Resources/menu files, whose items hold their title, visibility, enabled state, icon and action
// view.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Host;

namespace Android.Views
{
    public interface IMenu
    {
        int Size();

        IMenuItem GetItem(int index);

        IMenuItem FindItem(int id);
    }

    public interface IMenuItem
    {
        int ItemId { get; }

        string TitleFormatted { get; }

        bool IsVisible { get; }

        int IconResource { get; }

        View ActionView { get; }

        IMenuItem SetVisible(bool visible);

        IMenuItem SetIcon(int iconRes);
    }

    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        private readonly List<MenuItem> items = new List<MenuItem>();

        public int Size() => items.Count;

        public IMenuItem GetItem(int index) => items[index];

        public IMenuItem FindItem(int id) => items.FirstOrDefault(i => i.ItemId == id);

        internal void Add(MenuItem item) => items.Add(item);
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int id) { ItemId = id; }

        public int ItemId { get; }

        public string TitleFormatted { get; set; }

        public bool IsVisible { get; private set; } = true;

        public int IconResource { get; private set; }

        public View ActionView { get; set; }

        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }

        public IMenuItem SetIcon(int iconRes) { IconResource = iconRes; return this; }

        public override string ToString() => TitleFormatted;
    }

    public class MenuInflater : Java.Lang.Object
    {
        private readonly Context context;

        internal MenuInflater(Context context) { this.context = context; }

        /// <summary>Adds the items of the menu file to the menu.</summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            var target = (Menu)menu;
            foreach (var e in AppResources.Load("menu", menuRes).Descendants().Where(e => e.Name.LocalName == "item"))
            {
                string A(string n) => (string)e.Attribute(AppResources.AndroidNs + n);
                var item = new MenuItem(A("id") != null ? AppResources.ResolveReference(A("id")) : 0) { TitleFormatted = AppResources.ResolveText(A("title")) };
                if (A("visible") == "false") item.SetVisible(false);
                if (A("icon") != null) item.SetIcon(AppResources.ResolveReference(A("icon")));
                if (A("actionViewClass") is string cls) item.ActionView = (View)System.Activator.CreateInstance(LayoutInflater.ResolveType(cls), context);
                if (A("actionLayout") is string layout) item.ActionView = LayoutInflater.From(context).Inflate(AppResources.ResolveReference(layout), null);
                target.Add(item);
            }
        }
    }
}
