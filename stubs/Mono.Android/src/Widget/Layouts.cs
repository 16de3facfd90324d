// Stand-in for android.widget's layouts and simple widgets (LinearLayout, FrameLayout, TableLayout,
// TableRow, ScrollView, Toolbar, ImageView, ImageButton, ProgressBar) and Toast, which the host
// records.
using System;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Orientation Orientation { get; set; }

        public float WeightSum { get; set; }

        public GravityFlags Gravity { get; private set; }

        /// <summary>
        /// This stub stores the value as given; Android's LinearLayout adds Start when no
        /// horizontal gravity is set and Top when no vertical gravity is set.
        /// </summary>
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;

        internal override void ApplyAttribute(string name, string value)
        {
            if (name == "orientation") Orientation = value == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }

            public float Weight { get; set; }
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class TableLayout : LinearLayout
    {
        public TableLayout(Context context) : base(context) { Orientation = Orientation.Vertical; }

        public TableLayout(Context context, IAttributeSet attrs) : base(context, attrs) { Orientation = Orientation.Vertical; }

        public new class LayoutParams : LinearLayout.LayoutParams
        {
            public LayoutParams(int width, int height, float weight) : base(width, height, weight) { }
        }
    }

    public class TableRow : LinearLayout
    {
        public TableRow(Context context) : base(context) { }

        public TableRow(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public new class LayoutParams : LinearLayout.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public LayoutParams(int width, int height, float weight) : base(width, height, weight) { }
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }

        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>A scroll view holds one child, as on Android.</summary>
        public override void AddView(View child, int index, ViewGroup.LayoutParams lp)
        {
            if (ChildCount > 0) throw new Java.Lang.IllegalStateException("ScrollView can host only one direct child");
            base.AddView(child, index, lp);
        }
    }

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>The image resource shown (0 when none or a bitmap).</summary>
        public int ImageResource { get; private set; }

        public Bitmap ImageBitmap { get; private set; }

        /// <summary>
        /// This stub defaults to Center, the enum's first value; Android's ImageView starts with
        /// FitCenter.
        /// </summary>
        public ScaleType Scale { get; private set; }

        public void SetImageResource(int resId)
        {
            ImageResource = resId;
            ImageBitmap = null;
        }

        public void SetImageBitmap(Bitmap bm)
        {
            ImageBitmap = bm;
            ImageResource = 0;
        }

        public void SetScaleType(ScaleType scaleType) => Scale = scaleType;

        internal override void ApplyAttribute(string name, string value)
        {
            if (name == "src" && value.StartsWith("@")) SetImageResource(AppResources.ResolveReference(value));
        }

        public enum ScaleType
        {
            Center,
            CenterCrop,
            CenterInside,
            FitCenter,
            FitXy,
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int Max { get; set; } = 100;

        /// <summary>
        /// This stub stores the value as given; Android clamps progress into the range 0 to Max.
        /// </summary>
        public int Progress { get; set; }

        internal override void ApplyAttribute(string name, string value)
        {
            if (name == "max") Max = int.Parse(value);
            if (name == "progress") Progress = int.Parse(value);
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    /// <summary>A toast: shown means recorded by the host (AndroidHost.Toasts).</summary>
    public class Toast : Java.Lang.Object
    {
        private Toast(string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        public string Text { get; }

        public ToastLength Duration { get; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);

        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.GetString(resId), duration);

        /// <summary>
        /// This stub sends only the text to the host and drops the duration; Android keeps the
        /// toast on screen for a short or long interval.
        /// </summary>
        public void Show() => AndroidHost.Toast(Text);
    }
}
