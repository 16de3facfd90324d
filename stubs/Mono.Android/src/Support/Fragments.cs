// Stand-in for the Android support library's fragments (Android.Support.V4.App): Fragment,
// DialogFragment, FragmentActivity and a FragmentManager whose transactions add, replace, show and
// remove at once on the calling thread, bringing each fragment through its lifecycle calls in
// Android's order (attach, create, create view, activity created, start, resume, and back down).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public class Fragment : Java.Lang.Object
    {
        internal int State;
        internal bool Moving;
        internal bool Removing;
        internal int ContainerId;

        public FragmentActivity Activity { get; internal set; }

        public Context Context => Activity;

        /// <summary>The manager this fragment is added to.</summary>
        public FragmentManager FragmentManager { get; internal set; }

        public Bundle Arguments { get; set; }

        public View View { get; internal set; }

        public string Tag { get; internal set; }

        public int Id => ContainerId;

        /// <summary>
        /// When the fragment is not attached this throws NullReferenceException in this stub, where
        /// Android throws IllegalStateException.
        /// </summary>
        public Resources Resources => Activity.Resources;

        public string GetString(int resId) => Activity.GetString(resId);

        public virtual void OnAttach(Context context) { }

        public virtual void OnCreate(Bundle savedInstanceState) { }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }

        public virtual void OnActivityCreated(Bundle savedInstanceState) { }

        public virtual void OnStart() { }

        public virtual void OnResume() { }

        public virtual void OnPause() { }

        public virtual void OnStop() { }

        public virtual void OnDestroyView() { }

        public virtual void OnDestroy() { }

        public virtual void OnDetach() { }

        public virtual void OnSaveInstanceState(Bundle outState) { }

        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);

        /// <summary>The result comes back to this fragment's OnActivityResult.</summary>
        public void StartActivityForResult(Intent intent, int requestCode) => Activity.StartActivityFromFragment(this, intent, requestCode);

        internal virtual void AfterCreateView() { }

        internal virtual void AfterStart() { }

        internal virtual void BeforeStop() { }

        internal virtual void AfterDestroyView() { }
    }

    public class FragmentActivity : Activity
    {
        private FragmentManager manager;
        private readonly List<Fragment> requestFragments = new List<Fragment>();
        internal int FragmentState;

        internal FragmentManager FragmentManagerOfActivity => manager ??= new FragmentManager(this);

        internal override void DispatchState(int state)
        {
            FragmentState = state;
            manager?.MoveAll(state);
        }

        internal void StartActivityFromFragment(Fragment fragment, Intent intent, int requestCode)
        {
            if (requestCode < 0) { StartActivity(intent); return; }
            requestFragments.Add(fragment);
            // A request code wider than the lower 16 bits is masked here, unlike Android's
            // FragmentActivity, which throws IllegalArgumentException for it.
            StartActivityForResult(intent, (requestFragments.Count << 16) + (requestCode & 0xffff));
        }

        /// <summary>Hands a result that a fragment asked for to that fragment.</summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            int index = requestCode >> 16;
            if (index == 0 || index > requestFragments.Count) return;
            var fragment = requestFragments[index - 1];
            fragment?.OnActivityResult(requestCode & 0xffff, (int)resultCode, data);
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        private readonly FragmentActivity host;
        private readonly List<Fragment> added = new List<Fragment>();

        internal FragmentManager(FragmentActivity host) { this.host = host; }

        public IList<Fragment> Fragments => added.ToList();

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentByTag(string tag) => added.LastOrDefault(f => f.Tag == tag);

        internal void Add(Fragment f, int containerId, string tag)
        {
            if (added.Contains(f)) throw new Java.Lang.IllegalStateException("Fragment already added: " + f);
            f.ContainerId = containerId;
            f.Tag = tag ?? f.Tag;
            f.Removing = false;
            f.FragmentManager = this;
            f.Activity = host;
            added.Add(f);
            if (f is DialogFragment d && containerId != 0) d.ShowsDialog = false;
            MoveTo(f, host.FragmentState);
        }

        internal void Remove(Fragment f)
        {
            if (!added.Remove(f)) return;
            f.Removing = true;
            if (!f.Moving) MoveTo(f, 0);
        }

        internal void Replace(int containerId, Fragment f, string tag)
        {
            foreach (var old in added.Where(o => o.ContainerId == containerId && o != f).ToList()) Remove(old);
            if (!added.Contains(f)) Add(f, containerId, tag);
        }

        internal void MoveAll(int state)
        {
            foreach (var f in added.ToList()) MoveTo(f, state);
        }

        private ViewGroup Container(int id) => host.FindViewById(id) as ViewGroup
            ?? throw new Java.Lang.IllegalArgumentException("No view found for id 0x" + id.ToString("x") + " for fragment");

        /// <summary>Brings a fragment up or down to a state: 1 created, 2 view made, 3 started, 4 resumed.</summary>
        private void MoveTo(Fragment f, int target)
        {
            if (f.Moving) return;
            f.Moving = true;
            try
            {
                while (f.State < target && !f.Removing)
                {
                    switch (f.State)
                    {
                        case 0:
                            f.OnAttach(host);
                            // The saved state passed is always null in this stub, including to
                            // OnActivityCreated below; Android passes the bundle saved before the
                            // activity was recreated.
                            f.OnCreate(null);
                            break;
                        case 1:
                            var container = f.ContainerId != 0 ? Container(f.ContainerId) : null;
                            if (f is DialogFragment d) d.PrepareDialog();
                            f.View = f.OnCreateView(host.LayoutInflater, container, null);
                            if (f.View != null)
                            {
                                if (container != null) container.AddView(f.View);
                                f.OnViewCreated(f.View, null);
                            }
                            f.OnActivityCreated(null);
                            f.AfterCreateView();
                            break;
                        case 2:
                            f.OnStart();
                            f.AfterStart();
                            break;
                        case 3:
                            f.OnResume();
                            break;
                    }
                    f.State++;
                }
                if (f.Removing) target = 0;
                while (f.State > target)
                {
                    switch (f.State)
                    {
                        case 4:
                            f.OnPause();
                            break;
                        case 3:
                            f.BeforeStop();
                            f.OnStop();
                            break;
                        case 2:
                            f.OnDestroyView();
                            if (f.View?.Parent is ViewGroup parent) parent.RemoveView(f.View);
                            f.View = null;
                            f.AfterDestroyView();
                            break;
                        case 1:
                            f.OnDestroy();
                            f.OnDetach();
                            break;
                    }
                    f.State--;
                }
                if (f.State == 0 && f.Removing)
                {
                    f.FragmentManager = null;
                    f.Activity = null;
                }
            }
            finally
            {
                f.Moving = false;
            }
        }
    }

    /// <summary>A transaction; Commit runs its steps at once.</summary>
    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager manager;
        private readonly List<Action> steps = new List<Action>();

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Add(Fragment fragment, string tag) { steps.Add(() => manager.Add(fragment, 0, tag)); return this; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) { steps.Add(() => manager.Add(fragment, containerViewId, tag)); return this; }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) { steps.Add(() => manager.Replace(containerViewId, fragment, tag)); return this; }

        public FragmentTransaction Remove(Fragment fragment) { steps.Add(() => manager.Remove(fragment)); return this; }

        /// <summary>Runs the steps now on the UI thread; from another thread they are posted to it.</summary>
        public int Commit()
        {
            // In this stub the steps run at once on the UI thread, unlike Android, whose commit
            // only schedules them on the main thread. The returned 0 also differs from Android,
            // which gives a negative number when the transaction was not added to the back stack.
            var run = steps.ToList();
            steps.Clear();
            if (Host.AndroidHost.Ui.IsCurrent) foreach (var s in run) s();
            else Host.AndroidHost.Ui.Post(() => { foreach (var s in run) s(); });
            return 0;
        }

        /// <summary>
        /// Commit has no saved-state check in this stub, so the two calls act alike. On Android,
        /// commit after the activity's state is saved throws IllegalStateException, while this call
        /// does not.
        /// </summary>
        public int CommitAllowingStateLoss() => Commit();
    }

    /// <summary>A fragment shown in a dialog window (unless added into a container).</summary>
    public class DialogFragment : Fragment, IDialogInterfaceOnDismissListener, IDialogInterfaceOnCancelListener
    {
        private bool dismissed;
        private bool viewDestroyed;

        public bool ShowsDialog { get; set; } = true;

        public bool Cancelable { get; set; } = true;

        public Dialog Dialog { get; private set; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        public void Show(FragmentManager manager, string tag)
        {
            dismissed = false;
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        public virtual void Dismiss() => DismissInternal();

        public virtual void DismissAllowingStateLoss() => DismissInternal();

        private void DismissInternal()
        {
            if (!Host.AndroidHost.Ui.IsCurrent)
            {
                Host.AndroidHost.Ui.Post(DismissInternal);
                return;
            }
            if (dismissed) return;
            dismissed = true;
            Dialog?.Dismiss();
            FragmentManager?.Remove(this);
        }

        public virtual void OnDismiss(IDialogInterface dialog)
        {
            if (!viewDestroyed) DismissInternal();
        }

        public virtual void OnCancel(IDialogInterface dialog) { }

        internal void PrepareDialog()
        {
            if (!ShowsDialog) return;
            viewDestroyed = false;
            Dialog = OnCreateDialog(null);
            Dialog.SetCancelable(Cancelable);
            Dialog.SetOnDismissListener(this);
            Dialog.SetOnCancelListener(this);
        }

        internal override void AfterCreateView()
        {
            if (Dialog != null && View != null) Dialog.SetContentView(View);
        }

        internal override void AfterStart()
        {
            if (Dialog != null && !dismissed) Dialog.Show();
        }

        internal override void BeforeStop() => Dialog?.Hide();

        internal override void AfterDestroyView()
        {
            if (Dialog == null) return;
            viewDestroyed = true;
            Dialog.Dismiss();
            Dialog = null;
        }
    }

    public static class ActivityCompat
    {
        public static void RequestPermissions(global::Android.App.Activity activity, string[] permissions, int requestCode) =>
            activity.RequestPermissions(permissions, requestCode);
    }

    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            private readonly Notification notification = new Notification();

            public Builder(Context context) { }

            public Builder SetContentTitle(string title) { notification.Title = title; return this; }

            public Builder SetContentText(string text) { notification.Text = text; return this; }

            public Builder SetSmallIcon(int icon) { notification.SmallIcon = icon; return this; }

            public Builder SetChannelId(string channelId) { notification.ChannelId = channelId; return this; }

            public Notification Build() => notification;
        }
    }
}

namespace Android.Support.V4.Content
{
    using Android.Content.PM;

    public static class ContextCompat
    {
        public static int CheckSelfPermission(Context context, string permission) => (int)context.CheckSelfPermission(permission);
    }

    public static class FileProvider
    {
        /// <summary>A content URI for a file of the host.</summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
            ContentResolver.UriForFile(file.AbsolutePath, authority);
    }
}
