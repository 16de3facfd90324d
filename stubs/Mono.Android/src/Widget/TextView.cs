// Stand-in for android.widget.TextView and its kin (EditText, Button, CheckedTextView): the text,
// its look and input settings, input filters, and the TextChanged / AfterTextChanged events that
// setting the text or a user's typing raises, as Android raises them.
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        private string text = string.Empty;
        private IInputFilter[] filters = new IInputFilter[0];

        public TextView(Context context) : base(context) { }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>Setting the text runs the input filters and raises the text events, as on Android.</summary>
        public string Text
        {
            get => text;
            set => SetTextInternal(value ?? string.Empty);
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => new Java.Lang.String(text);
            set => Text = value?.ToString();
        }

        /// <summary>The error message shown beside the field (null when none).</summary>
        public string Error { get; set; }

        public float TextSize { get; set; } = 14;

        public Color CurrentTextColor { get; private set; } = Color.Black;

        public GravityFlags Gravity { get; set; }

        public InputTypes InputType { get; set; }

        public ImeAction ImeOptions { get; set; }

        public ITransformationMethod TransformationMethod { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public void SetTextColor(Color color) => CurrentTextColor = color;

        /// <summary>
        /// This stub ignores the unit and stores the number as given; Android converts it from the
        /// given unit to pixels.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;

        /// <summary>
        /// This stub's body is empty, so the typeface and style are not kept; Android applies them
        /// to the text.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) { }

        public void SetFilters(IInputFilter[] value) => filters = value ?? new IInputFilter[0];

        internal override void ApplyAttribute(string name, string value)
        {
            switch (name)
            {
                case "text": Text = AppResources.ResolveText(value); break;
                case "textSize": TextSize = AppResources.Dimension(value); break;
                case "textColor": SetTextColor(new Color(AppResources.ResolveColor(value))); break;
                case "maxLength": SetFilters(new IInputFilter[] { new InputFilterLengthFilter(int.Parse(value)) }); break;
            }
        }

        private void SetTextInternal(string value)
        {
            // Android runs every filter on a new text as if it replaced an empty one.
            Java.Lang.ICharSequence source = new Java.Lang.String(value);
            foreach (var f in filters)
                source = f.FilterFormatted(source, 0, source.Length(), Spanned.Empty, 0, 0) ?? source;
            Replace(0, text.Length, source.ToString());
        }

        /// <summary>A user's edit: replaces text[start..end] with typed text after the filters.</summary>
        internal void UserEdit(int start, int end, string typed)
        {
            Java.Lang.ICharSequence source = new Java.Lang.String(typed);
            foreach (var f in filters)
                source = f.FilterFormatted(source, 0, source.Length(), new Spanned(text), start, end) ?? source;
            var inserted = source.ToString();
            Replace(start, end, inserted);
        }

        private void Replace(int start, int end, string inserted)
        {
            var old = text;
            text = old.Substring(0, start) + inserted + old.Substring(end);
            TextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(text), start, end - start, inserted.Length));
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new Editable(text)));
        }

        public override string ToString() => base.ToString() + " \"" + text + "\"";
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Focusable = true; }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class CheckedTextView : TextView
    {
        public CheckedTextView(Context context) : base(context) { }

        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>A two-state button; a tap toggles it, and a change raises CheckedChange.</summary>
    public abstract class CompoundButton : Button
    {
        private bool isChecked;

        protected CompoundButton(Context context) : base(context) { }

        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                OnCheckedChanged(value);
            }
        }

        internal virtual void OnCheckedChanged(bool value) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        internal override void ApplyAttribute(string name, string value)
        {
            if (name == "checked") Checked = value == "true";
            else base.ApplyAttribute(name, value);
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }

            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }

        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string TextOn { get; set; }

        public string TextOff { get; set; }

        public bool ShowText { get; set; }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }

        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>A tap checks a radio button but never unchecks it.</summary>
        public override void Toggle()
        {
            if (!Checked) base.Toggle();
        }

        internal override void OnCheckedChanged(bool value)
        {
            if (value && Parent is RadioGroup group) group.OnChildChecked(this);
        }
    }

    /// <summary>Keeps one of its radio buttons checked and raises CheckedChange with its id.</summary>
    public class RadioGroup : LinearLayout
    {
        private bool updating;

        public RadioGroup(Context context) : base(context) { Orientation = Orientation.Vertical; }

        /// <summary>
        /// This stub leaves Orientation at Horizontal unless an orientation attribute is applied,
        /// unlike the other constructor; Android's RadioGroup defaults to vertical here too.
        /// </summary>
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int CheckedRadioButtonId { get; private set; } = -1;

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public override void AddView(View child, int index, ViewGroup.LayoutParams lp)
        {
            base.AddView(child, index, lp);
            if (child is RadioButton rb && rb.Checked) OnChildChecked(rb);
        }

        internal void OnChildChecked(RadioButton button)
        {
            if (updating) return;
            updating = true;
            foreach (var rb in Children.OfType<RadioButton>().Where(r => r != button)) rb.Checked = false;
            updating = false;
            SetChecked(button.Id);
        }

        private void SetChecked(int id)
        {
            if (CheckedRadioButtonId == id) return;
            CheckedRadioButtonId = id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }

            public int CheckedId { get; }
        }
    }
}
