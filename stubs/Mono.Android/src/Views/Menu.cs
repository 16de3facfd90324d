// Stand-in for android.view.Menu, MenuItem, SubMenu and MenuInflater: menus built from the app's
// Resources/menu files, whose items hold their title, visibility, enabled state, icon, action
// view and submenu (a <menu> inside the <item>).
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

        bool HasSubMenu { get; }

        ISubMenu SubMenu { get; }
    }

    public interface ISubMenu : IMenu
    {
        IMenuItem Item { get; }
    }

    internal class Menu : Java.Lang.Object, IMenu
    {
        private readonly List<MenuItem> items = new List<MenuItem>();

        public int Size() => items.Count;

        public IMenuItem GetItem(int index) => items[index];

        /// <summary>The item with this id, searched in the submenus too, as Android does.</summary>
        public IMenuItem FindItem(int id) => items.Select(i => i.ItemId == id ? i : i.SubMenu?.FindItem(id)).FirstOrDefault(i => i != null);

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

        public ISubMenu SubMenu { get; set; }

        public bool HasSubMenu => SubMenu != null;

        public override string ToString() => TitleFormatted;
    }

    internal sealed class SubMenu : Menu, ISubMenu
    {
        public SubMenu(IMenuItem item) { Item = item; }

        public IMenuItem Item { get; }
    }

    public class MenuInflater : Java.Lang.Object
    {
        private readonly Context context;

        internal MenuInflater(Context context) { this.context = context; }

        /// <summary>Adds the items of the menu file to the menu.</summary>
        public void Inflate(int menuRes, IMenu menu) => Add(AppResources.Load("menu", menuRes), (Menu)menu);

        private void Add(XElement menu, Menu target)
        {
            // Only direct item children are read, so items inside a group element are skipped in
            // this stub, unlike Android, which inflates them too.
            foreach (var e in menu.Elements().Where(e => e.Name.LocalName == "item"))
            {
                string A(string n) => (string)e.Attribute(AppResources.AndroidNs + n);
                var item = new MenuItem(A("id") != null ? AppResources.ResolveReference(A("id")) : 0) { TitleFormatted = AppResources.ResolveText(A("title")) };
                if (A("visible") == "false") item.SetVisible(false);
                if (A("icon") != null) item.SetIcon(AppResources.ResolveReference(A("icon")));
                if (A("actionViewClass") is string cls) item.ActionView = (View)System.Activator.CreateInstance(LayoutInflater.ResolveType(cls), context);
                if (A("actionLayout") is string layout) item.ActionView = LayoutInflater.From(context).Inflate(AppResources.ResolveReference(layout), null);
                if (e.Elements().FirstOrDefault(m => m.Name.LocalName == "menu") is XElement sub) Add(sub, (Menu)(item.SubMenu = new SubMenu(item)));
                target.Add(item);
            }
        }
    }
}
