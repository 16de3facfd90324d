using System;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Com.Unnamed.B.Atv.Model;
using Configurator.AndroidMobile.Dictionary;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Model;

namespace Configurator.AndroidMobile
{
	/// <summary>
	/// The view of one category tree node: its header text. A tap on the text opens the node's page
	/// in the detail area and opens or closes the node's children.
	/// </summary>
	public class CategoryNode : TreeNode.BaseNodeViewHolder
	{
		private TextView _headerText;

		public CategoryNode(Context context) : base(context)
		{
		}

		public override View CreateNodeView(TreeNode node, Java.Lang.Object value)
		{
			var item = (TreeItem)value;
			var view = LayoutInflater.From(Context).Inflate(Resource.Layout.category_node, null, false);

			_headerText = view.FindViewById<TextView>(Resource.Id.node_header_text);
			_headerText.TextSize = Settings.GetInstance().TextSize;
			// Each level is indented one step further than its parent.
			_headerText.SetPadding(20 * (node.Level - 1) + 5, 5, 5, 5);
			SetName(item.text);
			SetEnabled(item.isEnabled);

			_headerText.Click += (o, e) =>
			{
				OpenPage(node, item);
				if (!node.IsLeaf)
				{
					TreeView.ToggleNode(node);
				}
			};

			return view;
		}

		public void SetName(string name)
		{
			_headerText.Text = name;
		}

		public void SetEnabled(bool isEnabled)
		{
			_headerText.Enabled = isEnabled;
		}

		/// <summary>
		/// Shows the page that ActivityViewModelDict gives for the node's device type and view model
		/// class, with the arguments BaseFragment reads. A node without a page shows none.
		/// </summary>
		private void OpenPage(TreeNode node, TreeItem item)
		{
			Type pageType = ActivityViewModelDict.GetActivityByDeviceTypeAndClassName(item.deviceType, item.className);
			if (pageType == null)
			{
				return;
			}

			// Remembered so that a reload of the tree selects this node again.
			Workspace.selectedCategory = node.Path;

			var page = (Fragment)Activator.CreateInstance(pageType);
			var arguments = new Bundle();
			arguments.PutInt("class_hash", item.classHash);
			arguments.PutString("category_name", item.text);
			arguments.PutString("class_name", item.className);
			page.Arguments = arguments;

			((FragmentActivity)Context).SupportFragmentManager.BeginTransaction()
				.Replace(Resource.Id.fragment_container, page)
				.CommitAllowingStateLoss();
		}
	}
}
