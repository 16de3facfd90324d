// Stand-in for android.app.Dialog, AlertDialog and the notification classes: a shown dialog is a
// window the host lists (AndroidHost.OpenDialogs) and records; an AlertDialog builds its title,
// message and buttons as views that a tap presses; notifications are recorded by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        private bool created;
        private IDialogInterfaceOnDismissListener dismissListener;
        private IDialogInterfaceOnCancelListener cancelListener;

        public Dialog(Context context)
        {
            Context = context;
            Window = new Window(context);
        }

        public Context Context { get; }

        public Window Window { get; }

        public bool IsShowing { get; private set; }

        public bool IsCancelable { get; private set; } = true;

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnStart() { }

        protected virtual void OnStop() { }

        /// <summary>Shows the dialog (from another thread the showing is posted to the UI thread).</summary>
        public virtual void Show()
        {
            if (!AndroidHost.Ui.IsCurrent)
            {
                AndroidHost.Ui.Post(Show);
                return;
            }
            if (!created)
            {
                created = true;
                OnCreate(null);
            }
            if (IsShowing) return;
            IsShowing = true;
            OnStart();
            AndroidHost.OpenDialogList.Add(this);
            AndroidHost.Record("Dialog", Describe());
        }

        public virtual void Dismiss()
        {
            if (!AndroidHost.Ui.IsCurrent)
            {
                AndroidHost.Ui.Post(Dismiss);
                return;
            }
            if (!IsShowing) return;
            IsShowing = false;
            AndroidHost.OpenDialogList.Remove(this);
            OnStop();
            dismissListener?.OnDismiss(this);
        }

        /// <summary>Takes the window off the screen without dismissing (activity stopped).</summary>
        internal void Hide()
        {
            if (!IsShowing) return;
            IsShowing = false;
            AndroidHost.OpenDialogList.Remove(this);
        }

        public virtual void Cancel()
        {
            cancelListener?.OnCancel(this);
            Dismiss();
        }

        public void SetContentView(View view) => Window.SetContentView(view);

        public void SetCancelable(bool flag) => IsCancelable = flag;

        /// <summary>
        /// Ignores its argument; on Android this sets whether a touch outside the dialog's window
        /// cancels the dialog.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }

        internal void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => dismissListener = listener;

        internal void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => cancelListener = listener;

        /// <summary>The texts the dialog shows, for the host's record.</summary>
        internal virtual string Describe()
        {
            var texts = new List<string>();
            void Walk(View v)
            {
                if (v.Visibility != ViewStates.Visible) return;
                if (v is TextView t && !string.IsNullOrEmpty(t.Text)) texts.Add(t.Text);
                if (v is ViewGroup g) foreach (var c in g.Children) Walk(c);
            }
            Walk(Window.DecorView);
            return string.Join(" | ", texts);
        }
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3,
    }

    /// <summary>A dialog of a message and up to three buttons; a button's tap calls its handler, then dismisses.</summary>
    public class AlertDialog : Dialog
    {
        private readonly Dictionary<DialogButtonType, (string Text, EventHandler<DialogClickEventArgs> Handler)> buttons = new Dictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)>();
        private readonly Dictionary<DialogButtonType, Button> buttonViews = new Dictionary<DialogButtonType, Button>();
        private TextView messageView;

        protected AlertDialog(Context context) : base(context) { }

        public string Message { get; private set; }

        public void SetMessage(string message)
        {
            Message = message;
            if (messageView != null) messageView.Text = message ?? "";
        }

        /// <summary>Sets the positive button.</summary>
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler)
        {
            buttons[DialogButtonType.Positive] = (text, handler);
            if (buttonViews.TryGetValue(DialogButtonType.Positive, out var b)) b.Text = text;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Context) { Orientation = Orientation.Vertical };
            messageView = new TextView(Context);
            layout.AddView(messageView);
            SetMessage(Message);
            var row = new LinearLayout(Context) { Orientation = Orientation.Horizontal };
            foreach (var which in new[] { DialogButtonType.Neutral, DialogButtonType.Negative, DialogButtonType.Positive })
            {
                var button = new Button(Context);
                button.Click += (s, e) =>
                {
                    if (buttons.TryGetValue(which, out var bb)) bb.Handler?.Invoke(this, new DialogClickEventArgs((int)which));
                    Dismiss();
                };
                buttonViews[which] = button;
                row.AddView(button);
            }
            layout.AddView(row);
            SetContentView(layout);
            ShowButtons();
        }

        public override void Show()
        {
            if (AndroidHost.Ui.IsCurrent) ShowButtons();
            base.Show();
        }

        /// <summary>Only the buttons that are set are shown.</summary>
        private void ShowButtons()
        {
            foreach (var kv in buttonViews)
            {
                kv.Value.Visibility = buttons.ContainsKey(kv.Key) ? ViewStates.Visible : ViewStates.Gone;
                if (buttons.TryGetValue(kv.Key, out var b)) kv.Value.Text = b.Text;
            }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Context context;

            public Builder(Context context) { this.context = context; }

            /// <summary>
            /// This builder has no setters, so Create gives a dialog with no message or buttons
            /// until they are set on the dialog itself; Android's Builder carries the title,
            /// message and buttons set on it into Create.
            /// </summary>
            public AlertDialog Create() => new AlertDialog(context);
        }
    }

    public enum NotificationImportance
    {
        Low = 2,
        Default = 3,
        High = 4,
    }

    public class Notification : Java.Lang.Object
    {
        internal Notification() { }

        public string Title { get; internal set; }

        public string Text { get; internal set; }

        public int SmallIcon { get; internal set; }

        public string ChannelId { get; internal set; }

        public override string ToString() => Title + ": " + Text;
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }

        public string Name { get; }

        public NotificationImportance Importance { get; }

        public int LightColor { get; set; }

        /// <summary>
        /// Ignores its argument; on Android this sets whether notifications posted to the channel
        /// show lights.
        /// </summary>
        public void EnableLights(bool lights) { }

        /// <summary>
        /// Ignores its argument; on Android this sets whether notifications posted to the channel
        /// vibrate.
        /// </summary>
        public void EnableVibration(bool vibration) { }
    }

    /// <summary>Posts notifications to the host (AndroidHost.Notifications and its records).</summary>
    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new NotificationManager();
        private readonly HashSet<string> channels = new HashSet<string>();

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (channels) channels.Add(channel.Id);
        }

        /// <summary>From API 26 a notification without a known channel is dropped, as on Android.</summary>
        public void Notify(int id, Notification notification)
        {
            bool known;
            lock (channels) known = notification.ChannelId != null && channels.Contains(notification.ChannelId);
            if ((int)AndroidHost.SdkInt >= 26 && !known)
            {
                AndroidHost.Record("Warning", "notification dropped: no channel (" + notification + ")");
                return;
            }
            lock (AndroidHost.Notifications) AndroidHost.Notifications[id] = notification;
            AndroidHost.Record("Notification", notification.ToString());
        }
    }
}
