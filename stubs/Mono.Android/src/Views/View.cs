// Stand-in for android.view.View and ViewGroup: views that hold their state (id, tag, visibility,
// enabled, layout params, background, children) and raise Click, LongClick and Touch as a user's
// tap would.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Views
{
    public interface IViewParent
    {
    }

    public class View : Java.Lang.Object
    {
        private ViewStates visibility = ViewStates.Visible;

        public View(Context context) { Context = context; }

        /// <summary>
        /// This stub ignores the attribute set; Android's View constructor reads the standard view
        /// attributes from it.
        /// </summary>
        public View(Context context, IAttributeSet attrs) : this(context) { }

        public Context Context { get; }

        public virtual int Id { get; set; } = -1;

        public Java.Lang.Object Tag { get; set; }

        public virtual ViewStates Visibility
        {
            get => visibility;
            set => visibility = value;
        }

        public virtual bool Enabled { get; set; } = true;

        public bool Focusable { get; set; }

        public bool FocusableInTouchMode { get; set; }

        public float Alpha { get; set; } = 1f;

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public IViewParent Parent { get; internal set; }

        /// <summary>True when the view and all its parents are visible and it sits in a window.</summary>
        public bool IsShown
        {
            get
            {
                View v = this;
                while (v != null)
                {
                    if (v.Visibility != ViewStates.Visible) return false;
                    if (v is Window.DecorFrame) return true;
                    v = v.Parent as View;
                }
                return false;
            }
        }

        /// <summary>The resource last given to SetBackgroundResource (0 when none).</summary>
        public int BackgroundResource { get; private set; }

        public Drawable Background { get; set; }

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }

        public StatusBarVisibility SystemUiVisibility { get; set; }

        public bool HorizontalScrollBarEnabled { get; set; }

        public bool VerticalScrollBarEnabled { get; set; }

        public int ScrollBarDefaultDelayBeforeFade { get; set; }

        public event EventHandler Click;

        public event EventHandler<TouchEventArgs> Touch;

        /// <summary>Raises Click; true when a handler was there.</summary>
        public virtual bool PerformClick()
        {
            if (Click == null) return false;
            Click(this, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// This stub routes through the virtual PerformClick, so a CompoundButton toggles here;
        /// Android's callOnClick only invokes the click listener, without the toggle that
        /// CompoundButton adds to performClick.
        /// </summary>
        public bool CallOnClick() => PerformClick();

        /// <summary>Gives a touch event to the touch listeners; true when one handled it.</summary>
        internal bool DispatchTouch(MotionEventActions action)
        {
            if (Touch == null) return false;
            var args = new TouchEventArgs(true, new MotionEvent(action));
            Touch(this, args);
            return args.Handled;
        }

        public void SetBackgroundResource(int resid)
        {
            BackgroundResource = resid;
            // This stub leaves Background null after the call; Android loads the resource's
            // drawable and sets it as the background.
            Background = null;
        }

        public void SetBackgroundColor(Color color)
        {
            Background = new ColorDrawable(color);
            BackgroundResource = 0;
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public bool IsFocused { get; private set; }

        /// <summary>
        /// This stub always succeeds, whatever Focusable or Visibility say, and never clears
        /// IsFocused when another view takes focus; Android refuses views that cannot take focus
        /// and moves focus from the previous holder.
        /// </summary>
        public bool RequestFocus()
        {
            IsFocused = true;
            return true;
        }

        /// <summary>
        /// This stub's body is empty; Android stores the minimum width and uses it when measuring.
        /// </summary>
        public void SetMinimumWidth(int minWidth) { }

        public void Invalidate() { }

        public View FindViewById(int id) => FindViewTraversal(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewTraversal(id);

        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        /// <summary>Called by the inflater once the view and its children are built.</summary>
        protected internal virtual void OnFinishInflate() { }

        /// <summary>Applies a layout attribute that the inflater does not know in general.</summary>
        internal virtual void ApplyAttribute(string name, string value) { }

        /// <summary>Called when the UI thread adds the view (or a parent of it) to a view group.</summary>
        internal virtual void OnAddedOnUiThread() { }

        public override string ToString()
        {
            var name = Id > 0 ? Host.AppResources.TryNameOf(Id) : null;
            return GetType().Name + (name != null ? "#" + name : "");
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }
    }

    public class MotionEvent : Java.Lang.Object
    {
        internal MotionEvent(MotionEventActions action) { Action = action; }

        public MotionEventActions Action { get; }
    }

    public class ViewGroup : View, IViewParent
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int ChildCount => children.Count;

        /// <summary>The children in order (host view of the tree).</summary>
        public IReadOnlyList<View> Children => children.ToList();

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public virtual void AddView(View child) => AddView(child, -1, child.LayoutParameters);

        public void AddView(View child, LayoutParams lp) => AddView(child, -1, lp);

        public virtual void AddView(View child, int index, LayoutParams lp)
        {
            if (child.Parent != null)
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.LayoutParameters = lp ?? child.LayoutParameters ?? GenerateDefaultLayoutParams();
            child.Parent = this;
            // This stub appends when the index is past the end; Android throws
            // IndexOutOfBoundsException there (a negative index appends in both).
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            if (Host.AndroidHost.Ui.IsCurrent) child.OnAddedOnUiThread();
        }

        internal override void OnAddedOnUiThread()
        {
            foreach (var c in children.ToList()) c.OnAddedOnUiThread();
        }

        public virtual void RemoveView(View child)
        {
            if (children.Remove(child)) child.Parent = null;
        }

        public virtual void RemoveAllViews()
        {
            foreach (var c in children) c.Parent = null;
            children.Clear();
        }

        public void RemoveAllViewsInLayout() => RemoveAllViews();

        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        internal override View FindViewTraversal(int id)
        {
            if (Id == id) return this;
            foreach (var c in children)
            {
                var v = c.FindViewTraversal(id);
                if (v != null) return v;
            }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }
    }
}
