using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Host;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile;
using Xunit;

namespace Configurator.Tests
{
    /// <summary>Tests that run the app on the Android host stand-in: one app at a time.</summary>
    [CollectionDefinition("AndroidHost", DisableParallelization = true)]
    public class AndroidHostCollection
    {
    }

    /// <summary>
    /// Drives the app on the Android host as a user would: each test gets a phone of its own (the
    /// installed app, storage and the app's files in a temporary folder). A test class that runs
    /// the app derives from this and joins the collection "AndroidHost".
    /// </summary>
    public abstract class AppDriver : IDisposable
    {
        protected readonly string phone = Directory.CreateTempSubdirectory("phone").FullName;
        protected MainActivity main;

        public void Dispose()
        {
            AndroidHost.Reset();
            AndroidHost.AppRoot = AndroidHost.StorageRoot = AndroidHost.FilesRoot = null;
            AndroidHost.SdkInt = BuildVersionCodes.R;
            Directory.Delete(phone, true);
        }

        #region Helpers

        protected string UserConfigs => Path.Combine(phone, "storage", "Documents", "ConfiguratorLun11", "UserConfig");

        /// <summary>Installs the app (manifest, resources, assets) into the test's own folder.</summary>
        protected void Install()
        {
            var app = Path.Combine(phone, "app");
            if (Directory.Exists(app)) return;
            File.Copy(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"), Path.Combine(Directory.CreateDirectory(app).FullName, "AndroidManifest.xml"));
            foreach (var folder in new[] { "Resources", "Assets" })
                foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, folder), "*", SearchOption.AllDirectories))
                {
                    var target = Path.Combine(app, Path.GetRelativePath(AppContext.BaseDirectory, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
        }

        /// <summary>
        /// Starts the app as a new process does: the app's static state is new; the host (settings,
        /// records) is reset unless resetHost is false.
        /// </summary>
        protected void Start(BuildVersionCodes api = BuildVersionCodes.R, string storage = null, bool resetHost = true, bool closeWarning = true)
        {
            if (resetHost) AndroidHost.Reset();
            var workspace = typeof(MainActivity).Assembly.GetType("Configurator.AndroidMobile.Helpers.Workspace");
            foreach (var field in workspace.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral))
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);

            Install();
            AndroidHost.AppRoot = Path.Combine(phone, "app");
            AndroidHost.StorageRoot = storage ?? Path.Combine(phone, "storage");
            AndroidHost.FilesRoot = Path.Combine(phone, "files");
            AndroidHost.SdkInt = api;
            main = (MainActivity)AndroidHost.StartLauncher(typeof(MainActivity).Assembly);
            Assert.NotNull(main);
            if (closeWarning && AndroidHost.OpenDialogs.Count > 0) Tap("OK");
        }

        protected static object Workspace(string field) =>
            typeof(MainActivity).Assembly.GetType("Configurator.AndroidMobile.Helpers.Workspace").GetField(field).GetValue(null);

        /// <summary>Opens a bundled default configuration as the file list names it (menu Open).</summary>
        protected void OpenDefault(string name)
        {
            AndroidHost.TapMenu(Resource.Id.action_create);
            AndroidHost.TapMenu(Resource.Id.action_open_config);
            Choose(name);
        }

        /// <summary>Taps a row of the open file list.</summary>
        protected static void Choose(string name)
        {
            var list = AndroidHost.Find<ListView>();
            AndroidHost.Select(list, list.Children.ToList().FindIndex(row => ((TextView)row).Text == name));
        }

        protected void SaveAs(string name)
        {
            AndroidHost.TapMenu(Resource.Id.action_save);
            AndroidHost.TapMenu(Resource.Id.action_save_config_to_disk);
            AndroidHost.Type(AndroidHost.Find<EditText>(e => e.Id == Resource.Id.set_name_text), name);
            Tap("OK");
        }

        /// <summary>
        /// Opens a saved configuration (menu Open user config): below API 30 from the app's file
        /// list, from API 30 on through the document picker.
        /// </summary>
        protected void OpenSaved(string file)
        {
            AndroidHost.TapMenu(Resource.Id.action_open);
            AndroidHost.TapMenu(Resource.Id.action_open_user_config);
            if (AndroidHost.SdkInt < BuildVersionCodes.R) Choose(file);
            else AndroidHost.AnswerPicker(Path.Combine(UserConfigs, file));
        }

        protected static void Tap(string text) => AndroidHost.Tap(AndroidHost.FindByText(text) ?? throw new InvalidOperationException("Nothing shows \"" + text + "\"."));

        /// <summary>The page shown in the detail area.</summary>
        protected Fragment Page() => AndroidHost.Run(() => main.SupportFragmentManager.Fragments.LastOrDefault(f => f.Id == Resource.Id.fragment_container));

        /// <summary>Taps a category and waits until its page's rows are in; returns the page's view.</summary>
        protected View Open(string node)
        {
            Tap(node);
            Loaded();
            return Page().View;
        }

        /// <summary>Opens every category of the tree: each shows its own page, with rows.</summary>
        protected void OpenEveryPage()
        {
            foreach (var node in TreeTexts())
            {
                Assert.NotEmpty(Shown<TextView>(Open(node)));
                Assert.Equal(node, Page().Arguments.GetString("category_name"));
            }
        }

        /// <summary>Waits until the page's loader is gone and the rows it built on a background task are in.</summary>
        protected static void Loaded() => Assert.True(AndroidHost.WaitFor(() => AndroidHost.OpenDialogs.Count == 0));

        /// <summary>The fields of the page shown, once its rows are built.</summary>
        protected List<EditText> PageFields()
        {
            Assert.True(AndroidHost.WaitFor(() => Fields(Page().View).Count > 0));
            return Fields(Page().View);
        }

        protected string Title() => main.FindViewById<TextView>(Resource.Id.title).Text;

        protected List<string> TreeTexts() => Texts(main.FindViewById(Resource.Id.categoriesList));

        protected static List<string> DialogTexts() => AndroidHost.OpenDialogs.SelectMany(d => Texts(d.Window.DecorView)).ToList();

        protected static List<string> Texts(View root) => Shown<TextView>(root).Where(t => !(t is EditText) && !(t is Button)).Select(t => t.Text).ToList();

        /// <summary>The views of the open dialogs.</summary>
        protected static List<T> DialogViews<T>() where T : View => AndroidHost.OpenDialogs.SelectMany(d => Shown<T>(d.Window.DecorView)).ToList();

        /// <summary>The first field after the label with this text.</summary>
        protected static EditText FieldAfter(View root, string label) => After<EditText>(root, label);

        /// <summary>The first view of this kind after the label with this text.</summary>
        protected static T After<T>(View root, string label) where T : View =>
            Shown<View>(root).SkipWhile(v => !(v is TextView t) || t is EditText || t.Text != label).OfType<T>().First();

        /// <summary>Chooses a spinner's item by its text.</summary>
        protected static void Select(Spinner spinner, string item) => AndroidHost.Select(spinner, spinner.Choices.ToList().IndexOf(item));

        protected static string Selected(Spinner spinner) => spinner.Choices[spinner.SelectedItemPosition];

        protected static List<EditText> Fields(View root) => Shown<EditText>(root);

        protected static List<T> Shown<T>(View root) where T : View => AndroidHost.Run(() =>
        {
            var found = new List<T>();
            void Walk(View v)
            {
                if (v.Visibility != ViewStates.Visible) return;
                if (v is T t) found.Add(t);
                if (v is ViewGroup g) foreach (var c in g.Children) Walk(c);
            }
            Walk(root);
            return found;
        });

        #endregion
    }
}
