/*
 * Base activity for the configurator's category screens. OnCreate builds a padded layout holding a
 * scroll view, subscribes to the RS232 connection monitor and the process-wide exception events,
 * and sets the app's file directories. OnResume reads the category identifiers from the intent,
 * copies them into the static Workspace, re-applies immersive fullscreen, and starts a timer that
 * re-applies it every few seconds until OnPause. Menu visibility and the connection icon follow
 * Workspace.isDeviceConnected. The tree helpers read category objects by reflection and key each
 * node by its view model's hash code. Unhandled exceptions are formatted and sent by email.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Text;
using Android.Webkit;
using Android.Widget;
using Android.Views;
using Com.Unnamed.B.Atv.Model;
using Configurator.AndroidMobile;
using Configurator.CommonViewModel;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using Configurator.AndroidMobile.Model;
using Android.Net;
using ImageViews.Photo;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Services;
using Debug = System.Diagnostics.Debug;
using Exception = System.Exception;
using Java.IO;
using Log = System.Diagnostics.Debug;
using System.ComponentModel;
using System.Reflection;
using NorbeRex.SharedResources;
using NorbeRex.SharedResources.Enums;
using NorbeRex.SharedResources.Interfaces;
using PerpetualEngine;
using Configurator.AndroidMobile.RS232Monitor;
using File = System.IO.File;
using Object = Java.Lang.Object;
using Languages;

namespace Configurator.AndroidMobile {
	public class BaseActivity : FragmentActivity, IConfirmMessageListener
	{
		public const bool AUTO_HIDE = true;
		/// <summary>
		/// Interval, in milliseconds, of the repeating timer that OnResume starts to re-hide the
		/// system bars.
		/// </summary>
		public const int AUTO_HIDE_DELAY_MILLIS = 3000;

		#region Fields
		/// <summary>
		/// Menu items are null until OnCreateOptionsMenu runs. UpdateMenu checks for null, but
		/// SetReadWriteEnabled does not.
		/// </summary>
		private IMenuItem _actionCreate;
		private IMenuItem _actionRead;
		private IMenuItem _actionWrite;
		private IMenuItem _actionOpen;
		private IMenuItem _actionSave;
		private IMenuItem _actionUpdateBoot;
		private IMenuItem _actionUpdateFirmware;

		//app state
		private IMenuItem _connect_state;

		protected ImageView toolbarBackspace;
		protected ImageView deviceStateIcon;
		protected TextView toolbarTitle;
		protected TextView deviceinfo_title;

		/// <summary>
		/// Hash code of the selected category's view model, taken from the "class_hash" extra; -1
		/// when the extra is missing.
		/// </summary>
		protected int categoryHash;
		protected string categoryName;
		protected string className;
		protected ViewModelBase currentViewModel;
		protected LinearLayout mainLayout;
		protected ScrollView scrollView;
		/// <summary>
		/// Created in OnCreate but attached to scrollView only by LoadDataFromModel, and emptied on
		/// every resume.
		/// </summary>
		protected LinearLayout dataLayout;

		/// <summary>
		/// The timer and its action are kept in fields so OnResume can schedule the same action and
		/// OnPause can clear it.
		/// </summary>
		private DroidSimpleTimer fullscreenTimer;
		private Action fullscreenTickAction;

		#endregion

		#region Activity

		protected virtual void Init()
		{
			
		}

		/// <summary>
		/// Subclasses fill dataLayout and then call this to attach it. Android rejects adding a
		/// view that already has a parent, so a second call without removing it first throws.
		/// </summary>
		protected virtual void LoadDataFromModel()
		{
			if (scrollView != null && dataLayout != null)
			{
				scrollView.AddView(dataLayout);
			}
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			// The fullscreen window flag is set before the content view is inflated.
			Window.AddFlags(WindowManagerFlags.Fullscreen);
			SetContentView(Resource.Layout.category_layout);

			mainLayout = FindViewById<LinearLayout>(Resource.Id.category_layout);
			mainLayout.SetPadding(10, 10, 10, 10);
			scrollView = UIHelper.CreateScrollView(this, UIHelper.DefaultMatchParentFrameLayoutParam);
			mainLayout.AddView(scrollView);
			// Not attached here; see LoadDataFromModel.
			dataLayout = UIHelper.CreateLayout(this, Orientation.Vertical);

			// Subscribed on every OnCreate and removed in OnDestroy, so each live activity is
			// a handler of the monitor singleton.
			RS232DeviceMonitor.GetInstance(this).EventDeviceConnect += OnConnectedRs232;

			fullscreenTimer = new DroidSimpleTimer();
			fullscreenTickAction = delegate
			{
				SetFullscreen();
			};

			// Global handlers, added by every activity instance and removed in OnDestroy; one
			// crash can therefore send one email per live activity.
			AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
			TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;

			#region App directories
			// App-private root taken from the ApplicationData special folder; static, so every
			// OnCreate overwrites it for the whole app.
			FileUtils.ROOT_FILES_DIR = new Java.IO.File(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData));
			var personalPath = FileUtils.ROOT_FILES_DIR.AbsolutePath;

			// On Android 10 (Q) or lower, or when the external-access check passes, user data goes
			// to the app folder under the public Documents directory; otherwise it falls back to
			// the private root.
			FileUtils.USER_DATA_DIR = (Build.VERSION.SdkInt <= BuildVersionCodes.Q || FileUtils.IsExtDirAccessOK()) ? new Java.IO.File(System.IO.Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDocuments).AbsolutePath, MainConstants.APP_FOLDER)) : FileUtils.ROOT_FILES_DIR;

            #endregion
        }

		protected override void OnSaveInstanceState(Bundle outState)
		{
			base.OnSaveInstanceState(outState);
		}

		protected override void OnRestoreInstanceState(Bundle inState)
		{
			// The category identity is restored from the Workspace statics written in OnResume,
			// not from the bundle, since OnSaveInstanceState stores nothing extra.
			categoryHash = Workspace.currCategoryHash;
			categoryName = Workspace.currCategoryName;
			className = Workspace.currClassName;
			base.OnRestoreInstanceState(inState);
		}

		protected override void OnResume()
		{
			base.OnResume();
			// Fullscreen and UI language are re-applied on every resume, so changes made while the
			// activity was paused are picked up.
			SetFullscreen();
			SetUICulture();

			toolbarTitle = FindViewById<TextView>(Resource.Id.title);
			deviceinfo_title = FindViewById<TextView>(Resource.Id.deviceinfo_title);

			categoryHash = Intent.GetIntExtra("class_hash", -1);
			categoryName = Intent.GetStringExtra("category_name");
			className = Intent.GetStringExtra("class_name");

			Workspace.currCategoryHash = categoryHash;
			Workspace.currCategoryName = categoryName;
			Workspace.currClassName = className;

			// With no category name, the layout's own title text stays.
			if (!string.IsNullOrEmpty(categoryName))
			{
				toolbarTitle.Text = categoryName;
			}

			if (dataLayout != null)
			{
				// Clears the old content so the subclass can rebuild it; RemoveAllViewsInLayout
				// does not request a layout pass.
				dataLayout.RemoveAllViewsInLayout();
			}

			// On the first resume the menu may not exist yet; UpdateMenu skips the missing items,
			// and OnCreateOptionsMenu applies the same state later.
			UpdateMenu(Workspace.isDeviceConnected);
			
			// Every 3000 ms the system-bar flags are set again, which hides the bars after the
			// user has swiped them back. OnPause clears the timer.
			fullscreenTimer.Repeat(TimeSpan.FromMilliseconds(AUTO_HIDE_DELAY_MILLIS), fullscreenTickAction);

		}

		protected override void OnPause()
		{
			fullscreenTimer.Clear();
			base.OnPause();
		}

		protected override void OnDestroy()
		{
			RS232DeviceMonitor.GetInstance(this).EventDeviceConnect -= OnConnectedRs232;
			AppDomain.CurrentDomain.UnhandledException -= CurrentDomainOnUnhandledException;
			TaskScheduler.UnobservedTaskException -= TaskSchedulerOnUnobservedTaskException;
			base.OnDestroy();
		}


		/// <summary>
		/// Checks the lower-cased current culture name for a language code by substring, in a fixed
		/// order, and the first match wins. For example "ca-ES" becomes "ca-es", which fails "ru"
		/// but contains "es", so Spanish is chosen. Names with no match fall back to en-US.
		/// </summary>
		private void SetUICulture()
		{
			if (Thread.CurrentThread.CurrentCulture.Name.ToLower().Contains("ru"))
			{
				Language.Culture = new CultureInfo("ru-RU");
				return;
			}

			if (Thread.CurrentThread.CurrentCulture.Name.ToLower().Contains("es"))
			{
				Language.Culture = new CultureInfo("es-ES");
				return;
			}

			if (Thread.CurrentThread.CurrentCulture.Name.ToLower().Contains("fr"))
			{
				Language.Culture = new CultureInfo("fr-FR");
				return;
			}

			if (Thread.CurrentThread.CurrentCulture.Name.ToLower().Contains("lv"))
			{
				Language.Culture = new CultureInfo("lv-LV");
				return;
			}

			if (Thread.CurrentThread.CurrentCulture.Name.ToLower().Contains("pl"))
			{
				Language.Culture = new CultureInfo("pl-PL");
				return;
			}
						
			if (Thread.CurrentThread.CurrentCulture.Name.ToLower().Contains("tr"))
			{
				Language.Culture = new CultureInfo("tr-TR");
				return;
			}

			if (Thread.CurrentThread.CurrentCulture.Name.ToLower().Contains("uk"))
			{
				Language.Culture = new CultureInfo("uk-UA");
				return;
			}

			Language.Culture = new CultureInfo("en-US");
		}

		/// <summary>
		/// ORs the four flags onto the current visibility, so flags already set stay set. Without a
		/// sticky flag, a swipe brings the bars back until the timer runs again.
		/// </summary>
		private void SetFullscreen()
		{
			var decorVu = Window.DecorView;
			var uiOption = (int)decorVu.SystemUiVisibility;
			int newUiOptions = uiOption;
			newUiOptions |= (int)SystemUiFlags.LowProfile;
			newUiOptions |= (int)SystemUiFlags.HideNavigation;
			newUiOptions |= (int)SystemUiFlags.Fullscreen;
			newUiOptions |= (int)SystemUiFlags.Immersive;

			decorVu.SystemUiVisibility = (StatusBarVisibility)newUiOptions;
		}

		public override void OnBackPressed()
		{
				base.OnBackPressed();
		}

		/// <summary>
		/// Precondition: the menu must already be created, since _actionRead and _actionWrite are
		/// used without null checks.
		/// </summary>
		protected void SetReadWriteEnabled(bool isEnabled)
		{
			_actionRead.SetVisible(isEnabled);
			_actionWrite.SetVisible(isEnabled);
		}

		/// <summary>
		/// A null device info hides the line. Otherwise the line reads, for example, "App: 1.2
		/// Boot: 3" only when the app version is not "0" and the boot version is not 0; any other
		/// pair leaves the text empty, and the view is hidden.
		/// </summary>
		protected void SetDeviceInfo(IDeviceInfo deviceInfo)
		{
			if (deviceInfo == null)
			{
				deviceinfo_title.Visibility = ViewStates.Gone;
				return;
			}

			var appVer = deviceInfo.AppVersion;
			var bootVer = deviceInfo.BootParameters.BootVersion;

			if (deviceinfo_title == null)
			{
				return;
			}

			deviceinfo_title.Text = string.Empty;
			if (appVer != "0" && bootVer != 0)
			{
				deviceinfo_title.Text = "App: " + appVer + " Boot: " + bootVer;
			}

			deviceinfo_title.Visibility = string.IsNullOrEmpty(deviceinfo_title.Text) ? ViewStates.Gone : ViewStates.Visible;
		}


		/// <summary>
		/// Chooses the connect icon. A cancelled lock password always shows the "off" icon;
		/// otherwise the icon shows the connection state and the screen is kept on.
		/// </summary>
		protected void UpdateDeviceConnectState()
		{
			if (_connect_state != null)
			{
				if (Workspace.DeviceLockPassCancel)
				{
					_connect_state.SetIcon(Resource.Drawable.baseline_portable_wifi_off_white_18dp);
				}
				else
				{
					Window.SetFlags(WindowManagerFlags.KeepScreenOn, WindowManagerFlags.KeepScreenOn);
					_connect_state.SetIcon(Workspace.isDeviceConnected
										 ? Resource.Drawable.barcode_connect
										 : Resource.Drawable.bareline_portable_wifi_off_white_18dp);
				}
			}
			if (!Workspace.isDeviceConnected)
			{
				deviceStateIcon.Visibility = ViewStates.Gone;
			}
		}

		/// <summary>
		/// Inflates the menu, caches its items, and applies the current connection state before
		/// wiring the clicks.
		/// </summary>
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.menu_category, menu);

			_connect_state = menu.FindItem(Resource.Id.action_connect);
			_actionCreate = menu.FindItem(Resource.Id.action_create);
			_actionRead = menu.FindItem(Resource.Id.action_read);
			_actionWrite = menu.FindItem(Resource.Id.action_write);
			_actionOpen = menu.FindItem(Resource.Id.action_open);
			_actionSave = menu.FindItem(Resource.Id.action_save);
			_actionUpdateBoot = menu.FindItem(Resource.Id.action_update_boot);
			_actionUpdateFirmware = menu.FindItem(Resource.Id.action_update_firmware);

			UpdateMenu(Workspace.isDeviceConnected);

			// Items that show an action view do not raise the normal selection callback, so their
			// views' clicks are routed to OnOptionsItemSelected by hand. This assumes both items
			// define an action view.
			_actionRead.ActionView.Click += (o, e) => { OnOptionsItemSelected(_actionRead); };
			_actionWrite.ActionView.Click += (o, e) => { OnOptionsItemSelected(_actionWrite); };

			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnPrepareOptionsMenu(IMenu menu)
		{
			_connect_state = menu.FindItem(Resource.Id.action_connect);
			UpdateDeviceConnectState();
			return base.OnPrepareOptionsMenu(menu);
		}

		public override void Finish()
		{
			base.Finish();
		}

		/// <summary>
		/// When connected, read, write, boot update and firmware update are shown and create is
		/// hidden; when disconnected, the reverse. Open and save are left as they are.
		/// </summary>
		public void UpdateMenu(bool isConnect)
		{
			if (_actionRead != null)
			{
				_actionRead.SetVisible(isConnect);
			}
			if (_actionWrite != null)
			{
				_actionWrite.SetVisible(isConnect);
			}
			if (_actionCreate != null)
			{
				_actionCreate.SetVisible(!isConnect);
			}
			if (_actionUpdateBoot != null)
			{
				_actionUpdateBoot.SetVisible(isConnect);
			}
			if (_actionUpdateFirmware != null)
			{
				_actionUpdateFirmware.SetVisible(isConnect);
			}
		}

		/// <summary>
		/// Handler for the RS232 monitor event. A disconnect clears both the connected and the lock
		/// flags, while a connect sets only the connected flag. Both cases then refresh the icon
		/// and the menu.
		/// </summary>
		protected void OnConnectedRs232(object sender, GenericEventArgs<bool> e)
		{
			if (!e.Value)
			{
				Workspace.isDeviceConnected = false;
				Workspace.IsDeviceLock = false;

			}
			else {
				Workspace.isDeviceConnected = true;
			}
			UpdateDeviceConnectState();
			UpdateMenu(Workspace.isDeviceConnected);
		}



		/// <summary>
		/// Adds one flat level of nodes, one per operator, all with device type RD and enabled; it
		/// does not recurse. Each node carries the operator's hash code and type name.
		/// </summary>
		public void PrintOperatorsNodesRecursive(TreeNode rootNode, IEnumerable<OperatorViewModel> operators)
		{
			if (operators == null)
			{
				return;
			}

			foreach (var item in operators)
			{
				var treeItem = new TreeItem
				{
					text = item.Name,
					classHash = item.GetHashCode(),
					className = item.GetType().Name,
					deviceType = DeviceType.RD,
					isEnabled = true

				};
				var catNode = new TreeNode(treeItem).SetViewHolder(new CategoryNode(this));
				rootNode.AddChild(catNode);
			}
		}
		/// <summary>
		/// Compares the TreeItem classHash of each node in the list. The first root node met
		/// returns the search of its children and ends the scan, so only one level below a root is
		/// searched.
		/// </summary>
		private TreeNode GetTreeItemByHash(IList<TreeNode> childNodes, int classHash)
		{
			foreach (var item in childNodes)
			{
				if (item.IsRoot)
				{
					return GetTreeItemByHash(item.Children, classHash);
				}

				if (item.Value != null && (item.Value as TreeItem).classHash == classHash)
				{
					return item;
				}
			}

			return null;
		}

		/// <summary>
		/// Updates nodes that already exist for the given categories only; ChildCategories are not
		/// visited. CategoryViewModel must exist, since a missing property throws. A missing
		/// DisplayName keeps the current name, and a missing IsEnabled counts as enabled.
		/// </summary>
		protected void RefreshEnabledNodesRecursive(TreeNode node, IEnumerable<object> categories)
		{
			foreach (object category in categories)
			{
				PropertyInfo categoryViewModelProperty = category.GetType().GetProperty("CategoryViewModel");
				object categoryViewModel = categoryViewModelProperty.GetValue(category, null);
				bool isEnabled = true;
				string dName = String.Empty;
				try
				{
					dName = (string)category.GetType().GetProperty("DisplayName").GetValue(category, null);
				}
				catch (Exception ex) { }

				try
				{
					isEnabled = (bool)category.GetType().GetProperty("IsEnabled").GetValue(category, null);
				}
				catch (Exception ex) { }

				var treeViewModel = GetTreeItemByHash(node.Children, categoryViewModel.GetHashCode());
				if (treeViewModel != null)
				{
					if (!string.IsNullOrEmpty(dName))
					{
						((CategoryNode)treeViewModel.ViewHolder).SetName(dName);
					}
					((CategoryNode)treeViewModel.ViewHolder).SetEnabled(isEnabled);
				}
			}
		}

		/// <summary>
		/// Builds the category tree under node, depth first. CategoryViewModel, DisplayName and
		/// ChildCategories must exist on each category. The node's hash and type name let other
		/// code find the matching view model again.
		/// </summary>
		protected void PrintNodesRecursive(TreeNode node, IEnumerable<object> categories, DeviceType deviceType)
		{
			foreach (object category in categories)
			{
				PropertyInfo categoryViewModelProperty = category.GetType().GetProperty("CategoryViewModel");
				object categoryViewModel = categoryViewModelProperty.GetValue(category, null);
				object displayName = category.GetType().GetProperty("DisplayName").GetValue(category, null);
				bool isEnabled = true;
				try
				{
					isEnabled = (bool)category.GetType().GetProperty("IsEnabled").GetValue(category, null);
				}
				catch (Exception ex) { }

				var treeItem = new TreeItem
				{
					text = displayName.ToString(),
					classHash = categoryViewModel.GetHashCode(),
					className = categoryViewModel.GetType().Name,
					deviceType = deviceType,
					isEnabled = isEnabled

				};
				var catNode = new TreeNode(treeItem).SetViewHolder(new CategoryNode(this));
				node.AddChild(catNode);
				object childCats = category.GetType().GetProperty("ChildCategories").GetValue(category, null);
				// By covariance, a list of any reference type passes this test. A list of value
				// types does not, and its subtree is skipped.
				if (childCats is IEnumerable<object>)
				{
					IEnumerable<object> dynamicChildCats = childCats as IEnumerable<object>;
					PrintNodesRecursive(catNode, dynamicChildCats, deviceType);
				}
			}
		}

		private void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs unobservedTaskExceptionEventArgs)
		{
			// The wrapper's message names the event that caught the exception, and the caught
			// exception becomes its inner exception.
			Exception exception = new Exception("TaskSchedulerOnUnobservedTaskException", unobservedTaskExceptionEventArgs.Exception);
			LogUnhandledException(exception);
		}

		private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
		{
			// If ExceptionObject is not an Exception, the inner exception is null.
			Exception exception = new Exception("CurrentDomainOnUnhandledException", unhandledExceptionEventArgs.ExceptionObject as Exception);
			LogUnhandledException(exception);
		}

		/// <summary>
		/// Placeholders: {0} current time, {1} full exception text, {2} inner exception, {3} app
		/// version, {4} SDK level, {5} a fixed "-". Any failure while formatting or sending is
		/// swallowed, so the handler itself never throws.
		/// </summary>
		private void LogUnhandledException(Exception exception)
		{
			try
			{
				if (string.IsNullOrEmpty(exception.ToString()))
				{
					return;
				}

				var sb = string.Format("Device: {5}\r\n SDK Version: {4}\r\n Version: {3}\r\n Time: {0}\r\nError: Unhandled Exception\r\n{1} \r\nInner Exception\r\n{2}", DateTime.Now, exception.ToString(), exception.InnerException, Workspace.AppVersion, Build.VERSION.SdkInt.ToString(), "-");
				MailService.Instance().SendEmail(sb);
			}
			catch
			{
			}
		}

		#region Callback

		public void onConfirmDialog(object data)
		{
		}

		#endregion

		#endregion
	}
}
