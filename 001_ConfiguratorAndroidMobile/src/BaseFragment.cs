/*
 * Base fragment for category detail pages. OnCreateView inflates the page and stacks a fixed white
 * panel above a scroll view; the content layout `ul` is created but attached only by
 * LoadDataFromModel. OnResume reads the class hash, category name and class name from Arguments,
 * hides the activity's category button row, and clears the content. It then walks the Categories
 * tree of Workspace.currentConfVM by reflection to find the view model whose type name and hash
 * code both match. ShowLoader and HideLoader manage one progress dialog under
 * ProgressFragment.TAG.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V4.App;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Configurator.CommonViewModel;
using Configurator.AndroidMobile.Interfaces;
using System.Reflection;
using Android.Binding;
using Android.Binding.Extensions;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Services;
using Android.Net;


namespace Configurator.AndroidMobile
{
    public class BaseFragment : Fragment
    {

        #region Fields

        /// <summary>
        /// Set by GetViewModelRecursive or GetOperatorsViewModel. When neither finds a match, it
        /// keeps its previous value.
        /// </summary>
        protected ViewModelBase currentViewModel;
        /// <summary>
        /// -1 when the "class_hash" argument is missing.
        /// </summary>
        protected int categoryHash;
        protected string categoryName;
        protected string className;

        protected DialogFragment progressFragment;

        protected LinearLayout categoryMenuBtnLayout;
        protected LinearLayout mainLayout;
        /// <summary>
        /// Added before the scroll view, so content placed here stays above the scrolling area.
        /// </summary>
        protected LinearLayout mainNonScrolledLayout;
        protected ScrollView scrollView;
        /// <summary>
        /// Content layout for the page; subclasses fill it after the reset in OnResume.
        /// </summary>
        protected LinearLayout ul;
        protected bool isNeedReloadFragment = false;

        /// <summary>
        /// The argument that is true until a page has built its views.
        /// </summary>
        protected const string resume = "resume";

        protected View v;

        /// <summary>
        /// Cell weights and field lengths that the pages' rows use.
        /// </summary>
        protected const float CELL_WEIGHT015 = 0.15f, CELL_WEIGHT05 = 0.5f, CELL_WEIGHT085 = 0.85f, CELL_WEIGHT15 = 1.5f, CELL_WEIGHT2 = 2f;
        protected const int MAX_LEN02 = 2, MAX_LEN04 = 4, MAX_LEN06 = 6, MAX_LEN20 = 20;
        #endregion

        #region Methods

        /// <summary>
        /// Attaches ul to the scroll view. On any failure it throws a new exception whose message
        /// is the text of ul's Tag.
        /// </summary>
        protected virtual void LoadDataFromModel()
        {
            try
            {
                if (scrollView != null && ul != null)
                {
                    scrollView.AddView(ul);
                }
            }
            catch (Exception e)
            {
                throw new Exception(ul.Tag.ToString());
            }
        }
        #endregion

        #region Fragment events

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            v = inflater.Inflate(Resource.Layout.categories_detail, container, false);

            mainLayout = v.FindViewById<LinearLayout>(Resource.Id.category_layout);
            mainLayout.SetPadding(2, 2, 2, 2);

            // Uses MainActivity.Context as the context for the created views, not the fragment's
            // own activity.
            mainNonScrolledLayout = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            mainNonScrolledLayout.SetBackgroundColor(Android.Graphics.Color.White);
            mainLayout.AddView(mainNonScrolledLayout);

            scrollView = UIHelper.CreateScrollView(MainActivity.Context, UIHelper.DefaultMatchParentFrameLayoutParam);
            mainLayout.AddView(scrollView);
            ul = UIHelper.CreateLayout(MainActivity.Context, Orientation.Vertical);
            ul.SetPadding(5, 5, 5, 5);

            return v;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Each created view is built on the next resume.
            Arguments.PutBoolean(resume, true);
        }

        public override void OnResume()
        {
            base.OnResume();

            // Same argument keys as the activity's intent extras.
            categoryHash = Arguments.GetInt("class_hash", -1);
            categoryName = Arguments.GetString("category_name");
            className = Arguments.GetString("class_name");

            // The row belongs to the activity's layout and must exist there, or setting its
            // visibility throws.
            categoryMenuBtnLayout = MainActivity.Context.FindViewById<LinearLayout>(Resource.Id.category_menu_btn_layout);
            categoryMenuBtnLayout.Visibility = ViewStates.Gone;

			if (ul != null)
			{
				ul.RemoveAllViewsInLayout();
			}

			if (Workspace.currentConfVM != null)
			{
				// Categories is read by reflection, so any configuration view model type works,
				// but a missing property throws.
				var categories = Workspace.currentConfVM.GetType().GetProperty("Categories").GetValue(Workspace.currentConfVM, null);
				if ( categories is IEnumerable<object>)
				{
					IEnumerable<object> dynamicChildCats = categories as IEnumerable<object>;
					GetViewModelRecursive(dynamicChildCats.ToList());
				}
			}

			// Closes any progress dialog left open by code that started the navigation.
			HideLoader();
        }

        /// <summary>
        /// Returns at the first operator whose type name and hash code both match; without a match,
        /// currentViewModel is unchanged.
        /// </summary>
        public void GetOperatorsViewModel(String findClassName, int classHash)
        {
            foreach (var item in Workspace.Operators)
            {
                if (item.GetType().Name == findClassName && item.GetHashCode() == classHash)
                {
                    currentViewModel = item;
                    return;
                }
            }
        }
        #endregion


        #region Helper

        /// <summary>
        /// Hides any existing loader first, so at most one dialog with this tag is shown; each call
        /// shows a new ProgressFragment.
        /// </summary>
        protected void ShowLoader()
        {
            HideLoader();
			if (progressFragment == null)
			{
				progressFragment = new ProgressFragment();
			}

			progressFragment.Show(FragmentManager, ProgressFragment.TAG);
		}

        /// <summary>
        /// Dismisses the dialog found by tag in the activity's fragment manager, ignoring any
        /// exception. It then dismisses this fragment's own instance, allowing state loss, and
        /// drops the reference so the next ShowLoader creates a fresh one.
        /// </summary>
        protected void HideLoader()
        {
			try
			{
				var fr = ((FragmentActivity)MainActivity.Context).SupportFragmentManager.FindFragmentByTag(ProgressFragment.TAG);

				if (fr != null)
				{
					var dialogFragment = (DialogFragment)fr;
					dialogFragment.Dismiss();
				}

			}
			catch (Exception ex)
			{
				var e = ex.Message.ToString();
			}

			if (progressFragment != null)
			{
				if (progressFragment.Dialog != null)
				{
					progressFragment.DismissAllowingStateLoss();
				}
			}
			progressFragment = null;
        }

		#endregion
		/// <summary>
		/// Depth-first search that requires both the class name and the hash to match. Its return
		/// exits only the current level, and the caller's loop goes on with the remaining siblings.
		/// </summary>
		protected void GetViewModelRecursive(List<object> categories)
		{
			foreach (object category in categories)
			{
				PropertyInfo categoryViewModelProperty = category.GetType().GetProperty("CategoryViewModel");
				object categoryViewModel = categoryViewModelProperty.GetValue(category, null);
				if (categoryViewModel.GetType().Name == className && categoryViewModel.GetHashCode() == categoryHash)
				{
					currentViewModel = (ViewModelBase)categoryViewModel;
					return;
				}
				object childCats = category.GetType().GetProperty("ChildCategories").GetValue(category, null);
				if (childCats is IEnumerable<object>)
				{
					IEnumerable<object> dynamicChildCats = childCats as IEnumerable<object>;
					GetViewModelRecursive(dynamicChildCats.ToList());
				}
			}
		}
	}
}
