// Stand-in for android.app.Activity, Application and Service: the lifecycle calls in Android's
// order (driven by the host), the content view in a window, the options menu, results, permission
// requests and the UI-thread helpers.
using System;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1,
    }

    public class Activity : ContextWrapper
    {
        private Window window;
        private MenuInflater menuInflater;

        public Intent Intent { get; set; }

        public Window Window => window ??= new Window(this);

        public MenuInflater MenuInflater => menuInflater ??= new MenuInflater(this);

        public bool IsFinishing { get; private set; }

        public bool IsDestroyed { get; private set; }

        /// <summary>The toolbar set as the action bar.</summary>
        public Toolbar ActionBarToolbar { get; private set; }

        /// <summary>The options menu, made after the first OnResume (host side).</summary>
        public IMenu OptionsMenu { get; private set; }

        internal Activity ResultTo;
        internal int RequestCodeFromCaller = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal bool IsResumedState;
        internal bool IsStarted;

        // ---- lifecycle (the host calls Perform*, which call the overridable On*) ----

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnStart() { }

        protected virtual void OnRestart() { }

        protected virtual void OnResume() { }

        protected virtual void OnPause() { }

        protected virtual void OnStop() { }

        protected virtual void OnDestroy() { }

        protected virtual void OnSaveInstanceState(Bundle outState) { }

        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

        internal virtual void DispatchState(int state) { }

        internal void PerformCreate()
        {
            DispatchState(1);
            // The saved state is always null here; Android passes the bundle saved by
            // OnSaveInstanceState when it recreates the activity.
            OnCreate(null);
            DispatchState(2);
        }

        internal void PerformStart()
        {
            OnStart();
            IsStarted = true;
            DispatchState(3);
        }

        internal void PerformRestart()
        {
            OnRestart();
            PerformStart();
        }

        internal void PerformResume()
        {
            OnResume();
            IsResumedState = true;
            DispatchState(4);
            if (OptionsMenu == null) CreateOptionsMenu();
            SurfaceView.SetSurfaces(Window.DecorView, true);
        }

        internal void PerformPause()
        {
            if (!IsResumedState) return;
            DispatchState(3);
            IsResumedState = false;
            OnPause();
        }

        internal void PerformStop()
        {
            if (!IsStarted) return;
            SurfaceView.SetSurfaces(Window.DecorView, false);
            DispatchState(2);
            IsStarted = false;
            OnStop();
        }

        internal void PerformDestroy()
        {
            DispatchState(0);
            OnDestroy();
            IsDestroyed = true;
        }

        // ---- options menu ----

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual bool OnMenuItemSelected(int featureId, IMenuItem item) => OnOptionsItemSelected(item);

        public void InvalidateOptionsMenu() => AndroidHost.Ui.Post(() => { if (!IsDestroyed) CreateOptionsMenu(); });

        private void CreateOptionsMenu()
        {
            var menu = new Menu();
            OptionsMenu = menu;
            if (OnCreateOptionsMenu(menu)) OnPrepareOptionsMenu(menu);
        }

        // ---- content ----

        public void SetContentView(int layoutResId)
        {
            window ??= new Window(this);
            window.SetContentView(null);
            LayoutInflater.Inflate(layoutResId, window.Content, true);
        }

        public void SetContentView(View view) => Window.SetContentView(view);

        public void AddContentView(View view, ViewGroup.LayoutParams lp) => Window.Content.AddView(view, lp);

        public View FindViewById(int id) => Window.DecorView.FindViewById(id);

        /// <summary>
        /// Only records the toolbar; on Android, SetActionBar makes the toolbar the window's action
        /// bar, which shows its title and the options menu.
        /// </summary>
        public void SetActionBar(Toolbar toolbar) => ActionBarToolbar = toolbar;

        // ---- finishing and results ----

        public virtual void OnBackPressed() => Finish();

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            AndroidHost.Finish(this);
        }

        public void FinishAffinity()
        {
            // Finishes every activity on the host's stack; Android's FinishAffinity finishes this
            // activity and only those below it in the current task that share its affinity.
            foreach (var a in AndroidHost.Stack.ToList()) a.Finish();
        }

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public void StartActivityForResult(Intent intent, int requestCode) =>
            AndroidHost.Ui.Post(() => AndroidHost.Launch(this, intent, requestCode, this));

        internal void OnActivityResultInternal(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        /// <summary>Covered by an activity outside the app (picker, share): paused and stopped.</summary>
        internal void Cover()
        {
            PerformPause();
            PerformStop();
        }

        /// <summary>The result of an activity outside the app: restart, OnActivityResult, resume.</summary>
        internal void DeliverResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode < 0) return;
            Cover();
            bool top = !IsFinishing && !IsDestroyed && AndroidHost.Stack.LastOrDefault(a => !a.IsFinishing) == this;
            if (top) PerformRestart();
            OnActivityResult(requestCode, resultCode, data);
            if (top) PerformResume();
        }

        /// <summary>Asks the user (the host answers from AndroidHost.DeniedPermissions).</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            AndroidHost.Ui.Post(() =>
            {
                var results = permissions.Select(CheckSelfPermission).ToArray();
                bool wasResumed = IsResumedState;
                PerformPause();
                OnRequestPermissionsResult(requestCode, permissions, results);
                if (wasResumed && !IsFinishing) PerformResume();
            });
        }
    }

    /// <summary>The app's process-wide context.</summary>
    public class Application : ContextWrapper
    {
        public static Context Context { get; } = new Application();
    }

    public enum StartCommandResult
    {
        NotSticky = 2,
        Sticky = 1,
    }

    [Flags]
    public enum StartCommandFlags
    {
        None = 0,
    }

    public abstract class Service : ContextWrapper
    {
        internal bool Started;
        internal int StartId;
        internal Intent BindIntent;

        public virtual void OnCreate() { }

        public virtual StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public abstract IBinder OnBind(Intent intent);

        public virtual bool OnUnbind(Intent intent) => false;

        public virtual void OnDestroy() { }
    }
}
