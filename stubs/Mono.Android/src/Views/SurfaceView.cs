// Stand-in for android.view.SurfaceView / SurfaceHolder and android.hardware.Camera: a surface is
// created when its activity is shown (after OnResume) and destroyed when it stops; the camera
// reports one picture size.
using System.Collections.Generic;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    public interface ISurfaceHolderCallback
    {
        void SurfaceChanged(ISurfaceHolder holder, [Runtime.GeneratedEnum] Graphics.Format format, int width, int height);

        void SurfaceCreated(ISurfaceHolder holder);

        void SurfaceDestroyed(ISurfaceHolder holder);
    }

    public interface ISurfaceHolder
    {
        void AddCallback(ISurfaceHolderCallback callback);

        void RemoveCallback(ISurfaceHolderCallback callback);
    }

    public class SurfaceView : View
    {
        private readonly SurfaceHolder holder;

        public SurfaceView(Context context) : base(context) { holder = new SurfaceHolder(); }

        public SurfaceView(Context context, IAttributeSet attrs) : base(context, attrs) { holder = new SurfaceHolder(); }

        public ISurfaceHolder Holder => holder;

        /// <summary>Creates or destroys the surfaces of the views under root (host: window shown or hidden).</summary>
        internal static void SetSurfaces(View root, bool shown)
        {
            if (root is SurfaceView s) s.holder.SetCreated(s.holder, shown);
            if (root is ViewGroup g) foreach (var c in g.Children) SetSurfaces(c, shown);
        }

        private sealed class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
        {
            private readonly List<ISurfaceHolderCallback> callbacks = new List<ISurfaceHolderCallback>();
            private bool created;

            public void AddCallback(ISurfaceHolderCallback callback) => callbacks.Add(callback);

            public void RemoveCallback(ISurfaceHolderCallback callback) => callbacks.Remove(callback);

            public void SetCreated(ISurfaceHolder self, bool value)
            {
                if (created == value) return;
                created = value;
                foreach (var c in callbacks.ToArray())
                {
                    if (value)
                    {
                        c.SurfaceCreated(self);
                        // This stub always reports an Rgba8888 surface at 1280x720, whatever the
                        // view's size; Android reports the surface's real format and dimensions.
                        c.SurfaceChanged(self, Graphics.Format.Rgba8888, 1280, 720);
                    }
                    else c.SurfaceDestroyed(self);
                }
            }
        }
    }
}

namespace Android.Hardware
{
    /// <summary>The phone's camera: one picture size, 1280x720.</summary>
    public class Camera : Java.Lang.Object
    {
        private Camera() { }

        public static Camera Open() => new Camera();

        public Parameters GetParameters() => new Parameters();

        /// <summary>
        /// This stub's body is empty; on Android, Release frees the camera for other clients, and
        /// the object must not be used afterwards.
        /// </summary>
        public void Release() { }

        public class Parameters : Java.Lang.Object
        {
            public IList<Size> SupportedPictureSizes => new List<Size> { new Size(1280, 720) };
        }

        public class Size : Java.Lang.Object
        {
            public Size(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; }

            public int Height { get; }
        }
    }
}
