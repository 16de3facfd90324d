// Stand-in for android.widget's adapters and adapter views (BaseAdapter, ArrayAdapter, AdapterView,
// Spinner, ListView): the views ask their adapter for GetView so that rows exist; a spinner's
// selection raises ItemSelected after the change (posted, as Android's layout pass does, and once
// for the first item); a list row tap raises ItemClick.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter
    {
        int Count { get; }

        Java.Lang.Object GetItem(int position);

        long GetItemId(int position);

        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal event Action Changed;

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);

        public virtual void NotifyDataSetChanged() => Changed?.Invoke();
    }

    /// <summary>An adapter over a list; each row is the layout's TextView showing item.ToString().</summary>
    public class ArrayAdapter<T> : BaseAdapter
    {
        private readonly List<T> items;
        private readonly int resource;

        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : this(context, textViewResourceId, objects.ToList()) { }

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            Context = context;
            resource = textViewResourceId;
            items = objects.ToList();
        }

        public Context Context { get; }

        public override int Count => items.Count;

        public override Java.Lang.Object GetItem(int position) => items[position] is string s ? new Java.Lang.String(s) : items[position] as Java.Lang.Object;

        public override long GetItemId(int position) => position;

        public virtual void AddAll(ICollection collection)
        {
            items.AddRange(collection.Cast<T>());
            NotifyDataSetChanged();
        }

        public virtual void AddAll(params Java.Lang.Object[] items)
        {
            this.items.AddRange(items.Select(i => (T)(object)(typeof(T) == typeof(string) ? i.ToString() : i)));
            NotifyDataSetChanged();
        }

        public virtual void Clear()
        {
            items.Clear();
            NotifyDataSetChanged();
        }

        public override View GetView(int position, View convertView, ViewGroup parent) => Row(resource, position, convertView, parent);

        private View Row(int layout, int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(Context).Inflate(layout, parent, false);
            var text = view as TextView ?? throw new InvalidOperationException("ArrayAdapter requires the resource ID to be a TextView");
            text.Text = items[position]?.ToString();
            return view;
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;

        protected AdapterView(Context context) : base(context) { }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public event EventHandler<ItemClickEventArgs> ItemClick;

        internal abstract IAdapter RawAdapter { get; }

        internal abstract void UserSelect(int position);

        protected void RaiseItemSelected(View view, int position) =>
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, RawAdapter?.GetItemId(position) ?? position));

        public bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null) return false;
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        /// <summary>What ItemSelected and ItemClick tell: the list, the row's view, its position and id.</summary>
        public abstract class ItemEventArgs : EventArgs
        {
            protected ItemEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : ItemEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
        }

        public class ItemClickEventArgs : ItemEventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        private T adapter;

        protected AdapterView(Context context) : base(context) { }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public T Adapter
        {
            get => adapter;
            set
            {
                if (adapter is BaseAdapter old) old.Changed -= OnDataChanged;
                adapter = value;
                if (adapter is BaseAdapter b) b.Changed += OnDataChanged;
                OnDataChanged();
            }
        }

        internal override IAdapter RawAdapter => adapter;

        internal abstract void OnDataChanged();
    }

    public enum SpinnerMode
    {
        Dialog = 0,
        Dropdown = 1,
    }

    /// <summary>Shows the selected item's row; ItemSelected follows each change of selection.</summary>
    public class Spinner : AdapterView<ISpinnerAdapter>
    {
        private int selected = InvalidPosition;
        private int notified = InvalidPosition;
        private bool checkPosted;
        private bool checkOnAdd;

        public Spinner(Context context) : base(context) { }

        /// <summary>
        /// The mode is ignored in this stub; on Android it chooses whether the choices open in a
        /// dialog or as a drop-down.
        /// </summary>
        public Spinner(Context context, SpinnerMode mode) : base(context) { }

        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int SelectedItemPosition => selected;

        public GravityFlags Gravity { get; private set; }

        public void SetGravity(GravityFlags gravity) => Gravity = gravity;

        public void SetSelection(int position)
        {
            if (Adapter == null || position < 0 || position >= Adapter.Count) return;
            selected = position;
            ShowSelected();
        }

        /// <summary>The texts of the choices (the drop-down rows).</summary>
        public IReadOnlyList<string> Choices
        {
            get
            {
                var list = new List<string>();
                if (Adapter == null) return list;
                for (int i = 0; i < Adapter.Count; i++)
                    list.Add((Adapter.GetDropDownView(i, null, this) as TextView)?.Text ?? Adapter.GetItem(i)?.ToString());
                return list;
            }
        }

        internal override void UserSelect(int position)
        {
            if (Adapter == null || position < 0 || position >= Adapter.Count) throw new ArgumentOutOfRangeException(nameof(position));
            SetSelection(position);
        }

        internal override void OnDataChanged()
        {
            // As Android does at its next layout, an emptied list drops the selection only if it is
            // still empty then, so a list cleared and filled again in one go keeps its selection.
            var count = Adapter?.Count ?? 0;
            if (count > 0 && selected < 0) selected = 0;
            else if (count > 0 && selected >= count) selected = count - 1;
            ShowSelected();
        }

        private void ShowSelected()
        {
            RemoveAllViews();
            if (selected >= 0 && selected < (Adapter?.Count ?? 0)) AddView(Adapter.GetView(selected, null, this));
            // A spinner built off the UI thread (rows that a background task builds) tells its
            // selection once the UI thread adds it to the tree, as Android does on its first layout.
            if (!AndroidHost.Ui.IsCurrent)
            {
                checkOnAdd = true;
                return;
            }
            PostCheck();
        }

        internal override void OnAddedOnUiThread()
        {
            base.OnAddedOnUiThread();
            if (!checkOnAdd) return;
            checkOnAdd = false;
            PostCheck();
        }

        private void PostCheck()
        {
            if (checkPosted) return;
            checkPosted = true;
            AndroidHost.Ui.Post(() =>
            {
                checkPosted = false;
                if ((Adapter?.Count ?? 0) == 0) selected = InvalidPosition;
                if (selected == notified) return;
                notified = selected;
                // An emptied list makes the selection invalid but raises nothing here, unlike
                // Android, which calls the listener's onNothingSelected when the selection is
                // lost.
                if (selected >= 0) RaiseItemSelected(GetChildAt(0), selected);
            });
        }
    }

    /// <summary>Holds one row view per item; a tap on a row raises ItemClick.</summary>
    public class ListView : AdapterView<IListAdapter>
    {
        public ListView(Context context) : base(context) { }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal override void OnDataChanged()
        {
            RemoveAllViews();
            if (Adapter == null) return;
            // Builds a row for every item and never passes a view to reuse, unlike Android's
            // ListView, which builds only the visible rows and hands recycled rows back as
            // convertView.
            for (int i = 0; i < Adapter.Count; i++) AddView(Adapter.GetView(i, null, this));
        }

        internal override void UserSelect(int position)
        {
            if (Adapter == null || position < 0 || position >= Adapter.Count) throw new ArgumentOutOfRangeException(nameof(position));
            PerformItemClick(GetChildAt(position), position, Adapter.GetItemId(position));
        }
    }
}
