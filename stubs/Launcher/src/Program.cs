// Stand-in for the phone that runs the app: installs the app (manifest, resources, assets) into a
// folder of its own, starts the activity marked MainLauncher on the Android host stand-in with
// Android's lifecycle, prints the screen after each action and takes a user's actions as typed
// commands, plugging a simulated panel in and out among them.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;
using NorbeRex.SharedResources.Enums;
using Stubs.Panels;

namespace Launcher
{
    internal static class Program
    {
        /// <summary>The panel last attached.</summary>
        private static Panel panel;

        private const string Help =
@"Commands (n is a view's number on the screen, or its exact text in quotes):
  tap n                 tap a view (a button, a field, a category, a row of a list)
  type n text           type text into a field (it replaces the field's text)
  select n item         choose in a spinner (or a list) by the item's text or position
  menu m                tap a menu item, by number (m3) or title
  pick file             answer the file picker with a file; `pick` alone cancels it
  scan code             hold a barcode with this text before the camera
  attach hid [type app boot password pcn]
                        plug in a Lun 11 family panel on USB HID (default: Lun11M3 12 3, no
                        password, PCN lock 0); type is a device type name, app and boot versions
  attach serial [type app boot password]
                        plug in a Lun 25 panel behind the serial bridge (default: Lun25 5 2)
  attach                plug the last panel in again (it keeps its memory)
  detach                unplug the panel
  key hex               touch a key with this number (hex) to the attached panel's reader
  back                  the back key
  show                  print the screen again
  help                  this list
  quit                  leave (the app is not told)";

        /// <summary>
        /// dotnet Configurator.Launcher.dll [--dir folder] [--api level]: the folder holds the
        /// installed app (app/), the shared storage (storage/) and the app's files (files/).
        /// </summary>
        private static int Main(string[] args)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "phone");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--dir") dir = Path.GetFullPath(args[i + 1]);
                else if (args[i] == "--api") AndroidHost.SdkInt = (BuildVersionCodes)int.Parse(args[i + 1]);
            }

            Install(Path.Combine(dir, "app"));
            AndroidHost.StorageRoot = Path.Combine(dir, "storage");
            AndroidHost.FilesRoot = Path.Combine(dir, "files");
            // Dialogs show on the screen; toasts, notifications, intents to other apps and errors pass by.
            AndroidHost.Recorded += r => { if (r.Kind != "Dialog") Console.WriteLine("» " + r); };

            var app = Assembly.Load("Configurator.AndroidMobile");
            var screen = new Screen(app);
            Console.WriteLine("Installed in " + dir + " (API " + (int)AndroidHost.SdkInt + "). Type `help` for the commands.");
            AndroidHost.StartLauncher(app);
            Console.Write(screen.Print());

            string line;
            while (Prompt() && (line = Console.ReadLine()) != null)
            {
                var (command, rest) = Split(line.Trim());
                if (command == "") continue;
                if (command == "quit") break;
                try
                {
                    if (!Execute(command, rest, screen)) continue;
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.Message);
                    continue;
                }
                AndroidHost.WaitIdle();
                if (AndroidHost.ProcessKilled || AndroidHost.CurrentActivity == null)
                {
                    Console.WriteLine("The app has ended.");
                    break;
                }
                Console.Write(screen.Print());
            }
            return 0;
        }

        /// <summary>Runs one command; false when there is nothing new to show.</summary>
        private static bool Execute(string command, string rest, Screen screen)
        {
            switch (command)
            {
                case "tap":
                    var view = Target(rest, screen, out _);
                    if (view.Parent is AdapterView list) AndroidHost.Select(list, list.Children.ToList().IndexOf(view));
                    else AndroidHost.Tap(view);
                    return true;
                case "type":
                    var field = Target(rest, screen, out var text) as EditText ?? throw new ArgumentException("That view is no field.");
                    AndroidHost.Type(field, text);
                    return true;
                case "select":
                    var chooser = Target(rest, screen, out var choice) as AdapterView ?? throw new ArgumentException("That view is no spinner or list.");
                    // An item's text first (the choices may be numbers), else a position.
                    var items = chooser is Spinner spinner ? spinner.Choices.ToList() : chooser.Children.Select(c => (c as TextView)?.Text).ToList();
                    int position = items.IndexOf(choice);
                    if (position < 0 && !int.TryParse(choice, out position)) throw new ArgumentException("No item \"" + choice + "\".");
                    AndroidHost.Select(chooser, position);
                    return true;
                case "menu":
                    AndroidHost.TapMenu(screen.MenuItem(rest).ItemId);
                    return true;
                case "pick":
                    if (rest == "") AndroidHost.CancelPicker();
                    else AndroidHost.AnswerPicker(rest);
                    return true;
                case "scan":
                    AndroidHost.ShowBarcode(rest);
                    return true;
                case "back":
                    AndroidHost.Back();
                    return true;
                case "show":
                    return true;
                case "attach":
                    var next = rest == "" ? panel : MakePanel(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                    if (next == null) throw new ArgumentException("Name the panel: attach hid or attach serial.");
                    if (panel?.Device != null) Execute("detach", "", screen);
                    panel = next;
                    panel.Attach();
                    // The app finds a panel by its polls.
                    System.Threading.Thread.Sleep(3000);
                    return true;
                case "key":
                    if (panel?.Device == null) throw new ArgumentException("Attach a panel first.");
                    panel.Key = uint.Parse(rest, System.Globalization.NumberStyles.HexNumber);
                    return true;
                case "detach":
                    panel?.Detach();
                    System.Threading.Thread.Sleep(1000);
                    return true;
                default:
                    Console.WriteLine(Help);
                    return false;
            }
        }

        /// <summary>
        /// A panel from `hid|serial [type app boot password pcn]`: its application and boot ids
        /// are the type's code and that of its CleanBoot name.
        /// </summary>
        private static Panel MakePanel(string[] a)
        {
            bool hid = a[0] == "hid";
            if (!hid && a[0] != "serial") throw new ArgumentException("A panel is hid or serial.");
            string type = a.Length > 1 ? a[1] : hid ? "Lun11M3" : "Lun25";
            int appId = (int)Enum.Parse<DeviceType>(type);
            int bootId = Enum.TryParse<DeviceType>(type + "CleanBoot", out var boot) ? (int)boot : appId;
            int app = a.Length > 2 ? int.Parse(a[2]) : hid ? 12 : 5;
            int bootVersion = a.Length > 3 ? int.Parse(a[3]) : hid ? 3 : 2;
            string password = a.Length > 4 ? a[4] : null;
            return hid
                ? new HidPanel(appId, app, bootId, bootVersion, password: password, pcnLock: a.Length > 5 ? byte.Parse(a[5]) : (byte)0)
                : new SerialPanel(appId, app, bootId, bootVersion, password: password);
        }

        /// <summary>The view named first in the text (a number, or a text in quotes); rest is what follows.</summary>
        private static View Target(string args, Screen screen, out string rest)
        {
            if (args.StartsWith("\""))
            {
                int end = args.IndexOf('"', 1);
                if (end < 0) throw new ArgumentException("A quote is not closed.");
                rest = args.Substring(end + 1).Trim();
                return screen.ViewByText(args.Substring(1, end - 1));
            }
            var (first, after) = Split(args);
            rest = after;
            return int.TryParse(first, out var n) ? screen.View(n) : throw new ArgumentException("Name a view by its number or its \"text\".");
        }

        private static (string First, string After) Split(string s)
        {
            int space = s.IndexOf(' ');
            return space < 0 ? (s, "") : (s.Substring(0, space), s.Substring(space + 1).Trim());
        }

        private static bool Prompt()
        {
            Console.Write("> ");
            return true;
        }

        /// <summary>
        /// Copies the app's manifest, resources and assets from beside this program into the
        /// install folder. Files already there are replaced and others kept, as an update keeps
        /// what a user put into the app's folders (a firmware file in Assets/DevicesLfu).
        /// </summary>
        private static void Install(string appDir)
        {
            var source = AppContext.BaseDirectory;
            File.Copy(Path.Combine(source, "AndroidManifest.xml"), Path.Combine(Directory.CreateDirectory(appDir).FullName, "AndroidManifest.xml"), true);
            foreach (var folder in new[] { "Resources", "Assets" })
                foreach (var file in Directory.GetFiles(Path.Combine(source, folder), "*", SearchOption.AllDirectories))
                {
                    var target = Path.Combine(appDir, Path.GetRelativePath(source, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target, true);
                }
            AndroidHost.AppRoot = appDir;
        }
    }
}
