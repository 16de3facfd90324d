/*
 * Builds Android views in code for the configurator's table-style screens. The widget factories
 * create text, edit, checkbox, spinner, switch, radio, image and button views, take their text
 * size from the shared Settings instance and attach the caller's event handler. The cell helpers
 * wrap one widget in a padded LinearLayout whose weight sets its share of a row's width. The row,
 * header and scroll helpers then stack those cells into rows and the rows into a vertical
 * scrolling list. Overloads with an out parameter also return the inner widget, so callers can
 * read or change it after the wrapper is added to a row.
 */
#nullable enable

using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Adapters;
using Configurator.AndroidMobile.Constants;
using Configurator.AndroidMobile.Model;
using Plugin.Clipboard;
using System;
using System.Collections.Generic;
using System.Linq;
using static Android.Content.Res.Resources;

namespace Configurator.AndroidMobile.Helpers
{
    class UIHelper
    {
        /// <summary>
        /// Each of these properties is expression-bodied, so every read builds a new LayoutParams
        /// object. Views therefore never share one instance, and changing one view's parameters
        /// cannot move another view.
        /// </summary>
        public static TableRow.LayoutParams DefaultLayoutParam => new TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        public static TableRow.LayoutParams DefaultWrapContentLayoutParam => new TableRow.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        public static FrameLayout.LayoutParams DefaultMatchParentFrameLayoutParam => new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        /// <summary>
        /// Width matches the parent and only the height wraps content.
        /// </summary>
        public static FrameLayout.LayoutParams DefaultWrapContentFrameLayoutParam => new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        public static TableRow.LayoutParams DefaultMatchParentLayoutParam => new TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        /// <summary>
        /// Fills both dimensions and also carries a LinearLayout weight of 1.
        /// </summary>
        public static LinearLayout.LayoutParams DefaultMatchParentWeightFrameLayoutParam => new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, 1);

        /// <summary>
        /// Marks a view as invalid or valid by swapping its background between the error-border
        /// drawable and transparent. The optional message view shows msgText on error and is hidden
        /// otherwise. msgText is ignored when clearing, so the old message stays in the hidden view
        /// until the next error replaces it.
        /// </summary>
        public static void SetError(View view, bool isError, TextView? msgView, string msgText)
        {
            if (isError)
            {
                view.SetBackgroundResource(Resource.Drawable.edit_with_error_border);
                if (msgView != null)
                {
                    msgView.Visibility = ViewStates.Visible;
                    msgView.Text = msgText;
                }
            }
            else
            {
                view.SetBackgroundResource(Android.Resource.Color.Transparent);
                if (msgView != null)
                {
                    msgView.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// The two adapter factories differ only in the item layout resource they pass. The list is
        /// converted to a new array, so the list object itself is not handed to the adapter.
        /// </summary>
        public static SpinnerAdapter GetSpinnerAdapter(Context context, List<string> data)
        { 
            var adapter = new Adapters.SpinnerAdapter(context, Resource.Layout.list_item, data.ToArray());
            return adapter;
        }

        public static SpinnerAdapter GetDefaultSpinnerAdapter(Context context, List<string> data)
        {
            var adapter = new Adapters.SpinnerAdapter(context, Resource.Layout.list_item_default, data.ToArray());
            return adapter;
        }

        /// <summary>
        /// Replaces the adapter's whole contents rather than merging them: it clears, adds all
        /// items, then notifies so any bound spinner redraws. An empty list leaves the adapter
        /// empty.
        /// </summary>
        public static void UpdateAdapter(SpinnerAdapter adapter, List<string> data)
        {
            adapter.Clear();
            adapter.AddAll(data);
            adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Text size is read from Settings once, when the view is built, so a later change to the
        /// setting does not resize views that already exist.
        /// </summary>
        public static View CreateDefaultText(Context context, string defaultText)
        {
            return new TextView(context)
            {
                Text = defaultText,
                TextSize = Settings.GetInstance().TextSize,
                LayoutParameters = DefaultLayoutParam
            };
        }

        /// <summary>
        /// The row gets a weight sum of 1 and its only cell a weight of 1, so the cell spans the
        /// full row width and the centered text sits in the middle. The out parameter supplies the
        /// inner TextView so its color can be set.
        /// </summary>
        public static View CreateCenterBlueText(Context context, string defaultText)
        {          
            LinearLayout layout = CreateRow(context, 1);
            layout.AddView(CreateTextCell(context, defaultText, 1, out View text));
            (text as TextView).SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            return layout;
        }

        /// <summary>
        /// Same as CreateDefaultText, with the text centered inside its bounds.
        /// </summary>
        public static View CreateText(Context context, string defaultText)
        {
            var view = CreateDefaultText(context, defaultText);
            (view as TextView).Gravity = GravityFlags.Center;
            return view;
        }

        /// <summary>
        /// The IME flags keep the soft keyboard from switching to a full-screen extract editor and
        /// show a Done action. Text is set in the initializer before the change handler is
        /// attached, so the handler is not raised for defaultText.
        /// </summary>
        public static View CreateDefaultEdit(Context context, string defaultText, int maxLenght, EventHandler<TextChangedEventArgs> handler)
        {
            var editView = new EditText(context)
            {
                Text = defaultText,
                TextSize = Settings.GetInstance().TextSize,
                ImeOptions = Android.Views.InputMethods.ImeAction.ImeFlagNoExtractUi | Android.Views.InputMethods.ImeAction.Done,
            };
            
            // A maxLenght of zero or less means no length limit. A positive value installs a
            // length filter that replaces any filters already set on the view.
            if (maxLenght > 0)
            {
                editView.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(maxLenght) });
            }
            editView.TextChanged += handler;
            editView.LayoutParameters = DefaultLayoutParam;
            return editView;
        }

        /// <summary>
        /// The input type is set after the base edit is built, so it overrides the EditText
        /// default.
        /// </summary>
        public static View CreateDefaultEdit(Context context, string defaultText, int maxLenght, InputTypes type, EventHandler<TextChangedEventArgs> handler)
        {
            var editView = CreateDefaultEdit(context, defaultText, maxLenght, handler);
            (editView as EditText).InputType = type;
            return editView;
        }

        public static View CreateEdit(Context context, string defaultText, int maxLenght, EventHandler<TextChangedEventArgs> handler)
        {
            var editView = CreateDefaultEdit(context, defaultText, maxLenght, handler);
            (editView as EditText).Gravity = GravityFlags.Center;
            return editView;
        }

        public static CheckBox CreateCheckbox(Context context, string defaultText, bool defaultChecked, 
            EventHandler<CompoundButton.CheckedChangeEventArgs> handler, bool isBlueText = false, bool enabled = true)
        {
            // Checked is set through the activity's RunOnUiThread. On the UI thread that call runs
            // at once, before the handler is attached, so the handler does not see the initial
            // state. From another thread the change is posted and may run after the handler is
            // attached, which raises it. MainActivity.Context must be an Activity, or the cast
            // throws.
            CheckBox checkbox = new CheckBox(context);
            ((Android.App.Activity)MainActivity.Context).RunOnUiThread(() =>
            {
                checkbox.Checked = defaultChecked;
            });
            checkbox.Text = defaultText;
            checkbox.TextSize = Settings.GetInstance().TextSize;
            checkbox.CheckedChange += handler;           
            checkbox.LayoutParameters = DefaultLayoutParam;
            checkbox.Enabled = enabled;
            // A checkbox without a label only needs the box itself, so its width switches from
            // filling the parent to wrapping content. The label-less cells of the group table take
            // this path.
            if (string.IsNullOrEmpty(defaultText))
            {
                checkbox.LayoutParameters = DefaultWrapContentLayoutParam;
            }
            if (isBlueText)
            {
                checkbox.SetTextColor(MainConstants.TITLE_TEXT_COLOR);
            }
            return checkbox;
        }

        /// <summary>
        /// The drawable is set as the background rather than as the image source, and the view
        /// wraps its content.
        /// </summary>
        public static View CreateImage(Context context, int resourceId, EventHandler handler)
        {
            ImageView imageView = new ImageView(context);
            imageView.SetBackgroundResource(resourceId);
            imageView.SetScaleType(ImageView.ScaleType.CenterInside);
            imageView.LayoutParameters = DefaultWrapContentLayoutParam;
            imageView.Click += handler;
            return imageView;
        }

        /// <summary>
        /// Shows its choices in a dialog rather than a dropdown and wraps its width to content. The
        /// handler is attached before the selection is applied. A negative selectedInd skips
        /// SetSelection and leaves the spinner at its own default position.
        /// </summary>
        public static View CreateDefaultSpinner(Context context, Android.Widget.ISpinnerAdapter adapter, int selectedInd, EventHandler<AdapterView.ItemSelectedEventArgs> handler)
        {
            Spinner spinner = new Spinner(context, SpinnerMode.Dialog);
            spinner.LayoutParameters = DefaultWrapContentLayoutParam;
            spinner.Adapter = adapter;
            // Scroll bars stay visible for 15000 ms before fading.
            spinner.ScrollBarDefaultDelayBeforeFade = 15000;
            spinner.ItemSelected += handler;

            if (selectedInd >= 0)
            {
                spinner.SetSelection(selectedInd);
            }

            return spinner;
        }

        /// <summary>
        /// Identical to CreateDefaultSpinner, except that the width fills the parent instead of
        /// wrapping.
        /// </summary>
        public static View CreateSpinner(Context context, Android.Widget.ISpinnerAdapter adapter, int selectedInd, EventHandler<AdapterView.ItemSelectedEventArgs> handler)
        {
            View spinner = CreateDefaultSpinner(context, adapter, selectedInd, handler);
            spinner.LayoutParameters = DefaultLayoutParam;
            return spinner;
        }

        /// <summary>
        /// Text size is one unit below the shared setting. The text color is swapped by hand on
        /// touch, alongside the selector background.
        /// </summary>
        public static View CreateButton(Context context, string text, EventHandler handler)
        {
            var button = new Button(context)
            {
                LayoutParameters = DefaultWrapContentLayoutParam,
                Text = text
            };

            button.SetTextColor(MainConstants.BUTTON_TEXT_COLOR);
            button.TextSize = Settings.GetInstance().TextSize -1;
            button.SetBackgroundResource(Resource.Drawable.button_selector);
            button.Click += handler;
            // The touch handler takes over press handling. On Down it switches to the pressed text
            // color; on Up it invokes the Click handlers through CallOnClick and restores the
            // normal color. Both actions report Handled, so the click is delivered by CallOnClick.
            // Any other action, such as Move, is left unhandled.
            button.Touch += (s, e) =>
            {                
                bool value = false;
                if (e.Event.Action == MotionEventActions.Down)
                {
                    (s as Button).SetTextColor(MainConstants.BUTTON_SELECT_TEXT_COLOR);
                    value = true;
                } else if (e.Event.Action == MotionEventActions.Up)
                {
                    button.CallOnClick();
                    (s as Button).SetTextColor(MainConstants.BUTTON_TEXT_COLOR);
                    value = true;
                }
                e.Handled = value;
            };
            return button;
        }

        /// <summary>
        /// ShowText is turned on only when both labels are given. defaultChecked is applied before
        /// the handler is attached, so the handler does not fire for the initial state.
        /// </summary>
        public static View CreateSwitchBtn(Context context, string textOn, string textOff, bool defaultChecked, EventHandler<CompoundButton.CheckedChangeEventArgs> handler)
        {
            Switch switchView = new Switch(context);
            switchView.LayoutParameters = DefaultWrapContentLayoutParam;

            if (!(string.IsNullOrEmpty(textOn) || string.IsNullOrEmpty(textOff)))
            {
                switchView.TextOn = textOn;
                switchView.TextOff = textOff;
                switchView.ShowText = true;
            }
            
            switchView.Checked = defaultChecked;
            switchView.CheckedChange += handler;

            return switchView;
        }

        /// <summary>
        /// Builds one RadioButton per item, in list order. Each button's id is its index in the
        /// list, starting at 0, so a checked id read from the group maps back to a position in
        /// buttons. The ids restart at 0 in every group this method builds.
        /// </summary>
        public static View CreateRadioGroup(Context context, Android.Widget.Orientation orientation, List<RadioButtonItem> buttons)
        {
            RadioGroup radioGroup = new RadioGroup(context);
            radioGroup.LayoutParameters = DefaultLayoutParam;
            radioGroup.Orientation = orientation;

            int id = 0;

            foreach (var item in buttons)
            {
                RadioButton radioButton = new RadioButton(context);
                radioButton.LayoutParameters = DefaultWrapContentLayoutParam;
                radioButton.Id = id;
                radioButton.Text = item.Text;
                radioButton.TextSize = Settings.GetInstance().TextSize;
                // The item's handler is attached before Checked is applied, so an item with
                // IsChecked true raises its handler while the group is being built.
                radioButton.CheckedChange += item.Handler;
                radioButton.Checked = item.IsChecked;
                radioButton.Gravity = item.Gravity;
                radioButton.Enabled = item.IsEnabled;
                radioGroup.AddView(radioButton);
                id += 1;
            }
            return radioGroup;
        }

        /// <summary>
        /// Only the vertical scroll bar is enabled. The caller supplies the layout parameters.
        /// </summary>
        public static ScrollView CreateScrollView(Context context, FrameLayout.LayoutParams layoutParams)
        {
            ScrollView scrollView = new ScrollView(context);
            scrollView.LayoutParameters = layoutParams;

            scrollView.HorizontalScrollBarEnabled = false;
            scrollView.VerticalScrollBarEnabled = true;
            return scrollView;
        }

        /// <summary>
        /// The cell wraps a centered TextView. This overload also returns that TextView through
        /// text so the caller can restyle or update it later, as CreateCenterBlueText does.
        /// </summary>
        public static View CreateTextCell(Context context, string defaultText, float weight, out View text)
        {
            text = CreateText(context, defaultText);
            LinearLayout layout = CreateCellLayout(context, weight, text);
            return layout;
        }

        public static View CreateTextCell(Context context, string defaultText, float weight = 1)
        {
            View text = CreateText(context, defaultText);
            LinearLayout layout = CreateCellLayout(context, weight, text);
            return layout;
        }

        /// <summary>
        /// Builds a centered EditText, overrides its input type and wraps it in a weighted cell.
        /// The out overload below also returns the EditText so its text can be read later.
        /// </summary>
        public static View CreateEditCell(Context context, string defaultText, float weight, InputTypes inputType, int maxLenght, EventHandler<TextChangedEventArgs> handler)
        {
            View editView = CreateEdit(context, defaultText, maxLenght, handler);
            (editView as EditText).InputType = inputType;
            LinearLayout layout = CreateCellLayout(context, weight, editView);
            return layout;
        }

        public static View CreateEditCell(Context context, string defaultText, float weight, InputTypes inputType, int maxLenght, EventHandler<TextChangedEventArgs> handler, out View edit)
        {
            edit = CreateEdit(context, defaultText, maxLenght, handler);
            (edit as EditText).InputType = inputType;
            LinearLayout layout = CreateCellLayout(context, weight, edit);
            return layout;
        }

        public static View CreateButtonCell(Context context, string text, float weight, EventHandler handler, out View button)
        {
                        
            button = CreateButton(context, text, handler);
            LinearLayout layout = CreateCellLayout(context, weight, button);
            return layout;
        }

        public static View CreateCheckboxCell(Context context, string defaultText, bool defaultChecked, float weight, 
            EventHandler<CompoundButton.CheckedChangeEventArgs> handler)
        {
            View checkbox = CreateCheckbox(context, defaultText, defaultChecked, handler);
            LinearLayout layout = CreateCellLayout(context, weight, checkbox);
            return layout;
        }

        public static View CreateCheckboxCell(Context context, string defaultText, bool defaultChecked, float weight,
            EventHandler<CompoundButton.CheckedChangeEventArgs> handler, out View checkbox)
        {
            checkbox = CreateCheckbox(context, defaultText, defaultChecked, handler);
            LinearLayout layout = CreateCellLayout(context, weight, checkbox);
            return layout;
        }

        public static View CreateImageCell(Context context, int resourceId, float weight,  EventHandler handler)
        {            
            View image = CreateImage(context, resourceId, handler);
            LinearLayout layout = CreateCellLayout(context, weight, image);
            return layout;
        }

        /// <summary>
        /// Pairs a clipboard icon with an existing text view. The text is read when the icon is
        /// tapped, not when the cell is built, so the current contents are copied. edit must be a
        /// TextView or a subclass such as EditText, since the cast otherwise yields null at click
        /// time.
        /// </summary>
        public static View CreateCopyClipboardImgCell(Context context, View edit,  float weight = 0.1f)
        {
            View image = CreateImage(context, Resource.Drawable.ic_clipboard, delegate (object e, EventArgs sender)
            {
                CrossClipboard.Current.SetText((edit as TextView).Text);
                // A short toast confirms the copy, using the copied string resource.
                Toast.MakeText(context, context.GetString(Resource.String.copied), ToastLength.Short).Show();
            });

            LinearLayout layout = CreateCellLayout(context, weight, image);
            return layout;
        }

        public static View CreateImageCell(Context context, int resourceId, float weight, EventHandler handler, out View image)
        {
            image = CreateImage(context, resourceId, handler);
            LinearLayout layout = CreateCellLayout(context, weight, image);
            return layout;
        }

        /// <summary>
        /// Padding is cleared so the spinner's own inset adds nothing to the cell's 5-pixel
        /// padding. This version fills the cell width, while CreateDefaultSpinnerCell keeps the
        /// spinner at its content width.
        /// </summary>
        public static View CreateSpinnerCell(Context context, float weight, Android.Widget.ISpinnerAdapter adapter,
            int selectedInd, EventHandler<AdapterView.ItemSelectedEventArgs> handler)
        {
            View spinner = CreateSpinner(context, adapter, selectedInd, handler);
            spinner.SetPadding(0,0,0,0);
            LinearLayout layout = CreateCellLayout(context, weight, spinner);
            return layout;
        }

        public static View CreateDefaultSpinnerCell(Context context, float weight, Android.Widget.ISpinnerAdapter adapter,
            int selectedInd, EventHandler<AdapterView.ItemSelectedEventArgs> handler, out View spinner)
        {
            spinner = CreateDefaultSpinner(context, adapter, selectedInd, handler);
            spinner.SetPadding(0, 0, 0, 0);
            LinearLayout layout = CreateCellLayout(context, weight, spinner);
            return layout;
        }

        public static View CreateSpinnerCell(Context context, float weight, Android.Widget.ISpinnerAdapter adapter,
            int selectedInd, EventHandler<AdapterView.ItemSelectedEventArgs> handler, out View spinner)
        {
            spinner = CreateSpinner(context, adapter, selectedInd, handler);
            spinner.SetPadding(0, 0, 0, 0);
            LinearLayout layout = CreateCellLayout(context, weight, spinner);
            return layout;
        }

        public static View CreateSwitchCell(Context context, float weight, string textOn, string textOff, bool defaultChecked, EventHandler<CompoundButton.CheckedChangeEventArgs> handler, out View switchView)
        {
            switchView = CreateSwitchBtn(context, textOn, textOff, defaultChecked, handler);            
            LinearLayout layout = CreateCellLayout(context, weight, switchView);
            return layout;
        }

        /// <summary>
        /// Width fills the parent and height wraps content. Orientation defaults to horizontal.
        /// </summary>
        public static LinearLayout CreateLayout(Context context, Android.Widget.Orientation orientation = Android.Widget.Orientation.Horizontal)
        {
            LinearLayout layout = new LinearLayout(context);
            layout.LayoutParameters = DefaultLayoutParam;
            layout.Orientation = orientation;
            return layout;
        }

        /// <summary>
        /// Sizes a header cell with the same weight rule as CreateCellLayout, but adds no child and
        /// no gravity. The caller adds the view.
        /// </summary>
        public static LinearLayout CreateHeaderCellLayout(Context context, float weight)
        {
            TableRow.LayoutParams layoutParam;

            if (weight > 0)
            {
                layoutParam = new TableRow.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, weight);
            } else
            {
                layoutParam = DefaultLayoutParam;
            }

            LinearLayout layout = new LinearLayout(context)
            {
                LayoutParameters = layoutParam,
                Orientation = Android.Widget.Orientation.Horizontal
            };
            layout.SetPadding(5, 5, 5, 5);
            return layout;
        }

        /// <summary>
        /// Wraps one view in a horizontally centered LinearLayout with 5 pixels of padding on each
        /// side. TableRow.LayoutParams derives from LinearLayout.LayoutParams, so the weight takes
        /// effect when the parent is a LinearLayout row.
        /// </summary>
        public static LinearLayout CreateCellLayout(Context context, float weight, View child)
        {
            TableRow.LayoutParams layoutParam;
            // With a positive weight the width is 0 and the row splits its space by weight. For
            // example, in a row with weight sum 16, a cell of weight 1 gets 1/16 of the width and
            // a cell of weight 4 gets 4/16. A weight of zero or less makes the cell fill the
            // parent width instead.
            if (weight > 0)
            {
                layoutParam = new TableRow.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, weight);
            }
            else
            {
                layoutParam = DefaultLayoutParam;
            }

            LinearLayout layout = new LinearLayout(context);
            layout.LayoutParameters = layoutParam;
            layout.SetPadding(5,5,5,5);
            layout.SetGravity(GravityFlags.CenterHorizontal);
            layout.AddView(child);
            return layout;
        }

        /// <summary>
        /// Builds a horizontal row whose children are centered vertically.
        /// </summary>
        public static LinearLayout CreateRow(Context context, float weightSum = 0)
        {
            LinearLayout layout = CreateLayout(context, Android.Widget.Orientation.Horizontal);

            // WeightSum is set only for a positive value. Otherwise LinearLayout falls back to the
            // sum of its children's weights.
            if (weightSum > 0)
            {
                layout.WeightSum = weightSum;
            }            

            layout.SetGravity(GravityFlags.CenterVertical);
            return layout;
        }

        /// <summary>
        /// Produces a thin colored bar between rows. The layout parameters are replaced with a
        /// plain full-width, 3-pixel-high set, and the background carries the color.
        /// </summary>
        public static LinearLayout CreateRowSeparator(Context context)
        {
            LinearLayout layout = CreateLayout(context, Android.Widget.Orientation.Horizontal);
            layout.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, 3);
            layout.SetPadding(0, 10, 0, 10);
            layout.SetBackgroundResource(Resource.Color.blue_border_color);
            return layout;
        }

        /// <summary>
        /// A row built by CreateRow with a colored background, as used for the group table header.
        /// </summary>
        public static LinearLayout CreateHeaderRow(Context context, float weightSum)
        {
            LinearLayout layout = CreateRow(context, weightSum);
         
            layout.SetBackgroundResource(Resource.Color.blue_clear_color);

            return layout;
        }

        /// <summary>
        /// A ScrollView takes a single direct child, so rows must be added to dataLayout, which is
        /// returned through the out parameter. The returned scroll view is what the caller places
        /// in its own layout.
        /// </summary>
        public static ScrollView CreateDataScrollLayout(Context context, float weightSum, out LinearLayout dataLayout)
        {
            dataLayout = CreateLayout(context, Android.Widget.Orientation.Vertical);

            ScrollView dataScroll = CreateScrollView(context, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            dataScroll.AddView(dataLayout);
            return dataScroll;
        }

        /// <summary>
        /// Appends three views to headerRow: a separator, the weighted cell holding the centered
        /// label, and another separator.
        /// </summary>
        public static void CreateHeaderTextCell(Context context, LinearLayout headerRow, string headerName, float weight = 1)
        {
            LinearLayout headerLayout = CreateHeaderCellLayout(context, weight);
            View textView = CreateText(context, headerName);
            headerLayout.AddView(textView);

            // Each cell brings separators on both sides, so neighbouring cells get two 1-pixel
            // lines between them. For example, two calls give: separator, cell 1, separator,
            // separator, cell 2, separator.
            headerRow.AddView(CreateHorizontalSeparator(context));
            headerRow.AddView(headerLayout);
            headerRow.AddView(CreateHorizontalSeparator(context));
        }

        /// <summary>
        /// Builds one row of 16 label-less checkboxes bound to the model's Group1 to Group16
        /// properties. With a weight sum of 16 and a weight of 1 each, the boxes share the width in
        /// equal sixteenths.
        /// </summary>
        public static View CreateGroupsTableDataLayout(object model)
        {
            LinearLayout dataLayout = CreateRow(MainActivity.Context, 16);

            for (int i = 1; i <= 16; i++)
            {
                // The value from GetPropValue is unboxed to bool, so each GroupN property must
                // hold a non-null bool or the cast throws. The PropertyInfo from the out parameter
                // is what the checkbox handler later writes through.
                var value = MainHelper.GetPropValue(model, "Group" + i, out System.Reflection.PropertyInfo propertyInfo);
                // propertyInfo is declared inside the loop body, so each delegate captures its own
                // variable. A tick on box N therefore writes e.IsChecked to GroupN on the same
                // model object.
                dataLayout.AddView(CreateCheckboxCell(MainActivity.Context, string.Empty, (bool)value,  1, delegate (object sender, CompoundButton.CheckedChangeEventArgs e)  { propertyInfo.SetValue(model, e.IsChecked); }));
            }
            return dataLayout;
        }

        /// <summary>
        /// Builds the matching header: a colored row with a weight sum of 16 holding the labels 1
        /// through 16. Each label sits in a weight-1 cell framed by separators from
        /// CreateHeaderTextCell.
        /// </summary>
        public static View CreateGroupsTableHeaderLayout()
        {
            LinearLayout headerLayout = CreateHeaderRow(MainActivity.Context, 16);
            for (int i = 1; i <= 16; i++)
            {
                CreateHeaderTextCell(MainActivity.Context, headerLayout, i.ToString(), 1);
            }
            return headerLayout;
        }

        /// <summary>
        /// A vertical divider: 1 pixel wide and as tall as the row, colored with the border color.
        /// </summary>
        static View CreateHorizontalSeparator(Context context)
        {
            View separator = new View(context);
            separator.LayoutParameters = new TableRow.LayoutParams(1, ViewGroup.LayoutParams.MatchParent);
            separator.SetBackgroundResource(Resource.Color.blue_border_color);
            return separator;
        }
    }
}
