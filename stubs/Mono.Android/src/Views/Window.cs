// Stand-in for android.view.Window and the view enums (visibility, gravity, flags): a window is
// the decor frame that holds an activity's or dialog's content, and records its flags.
using System;
using Android.Content;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Top = 48,
        Bottom = 80,
        Center = 17,
        FillHorizontal = 7,
        FillVertical = 112,
        Fill = 119,
        Start = 8388611,
        End = 8388613,
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
    }

    [Flags]
    public enum StatusBarVisibility
    {
        Visible = 0,
        Hidden = 1,
    }

    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0,
        LowProfile = 1,
        HideNavigation = 2,
        Fullscreen = 4,
        Immersive = 2048,
        ImmersiveSticky = 4096,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128,
        Fullscreen = 1024,
    }

    public enum WindowFeatures
    {
        NoTitle = 1,
    }

    public class Window : Java.Lang.Object
    {
        internal Window(Context context)
        {
            Context = context;
            DecorView = new DecorFrame(context, this);
        }

        public Context Context { get; }

        /// <summary>The window's root; the content views are its children.</summary>
        public View DecorView { get; }

        public WindowManagerFlags Flags { get; private set; }

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);

        /// <summary>
        /// This stub always returns true and records nothing; Android returns whether the feature
        /// is available and throws if content was already added.
        /// </summary>
        public bool RequestFeature(WindowFeatures feature) => true;

        internal Widget.FrameLayout Content => (Widget.FrameLayout)DecorView;

        internal void SetContentView(View view)
        {
            Content.RemoveAllViews();
            if (view != null) Content.AddView(view);
        }

        /// <summary>The root frame of a window (android.R.id.content).</summary>
        internal sealed class DecorFrame : Widget.FrameLayout
        {
            public DecorFrame(Context context, Window window) : base(context)
            {
                Window = window;
                // This stub gives the decor view itself the content id; on Android the content
                // frame is a child nested inside the decor view.
                Id = global::Android.Resource.Id.Content;
            }

            public Window Window { get; }
        }
    }
}

namespace Android.Views.InputMethods
{
    [System.Flags]
    public enum ImeAction
    {
        Done = 6,
        ImeFlagNoExtractUi = 268435456,
    }
}
