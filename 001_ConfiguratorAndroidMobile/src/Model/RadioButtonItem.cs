using System;
using Android.Views;
using Android.Widget;

namespace Configurator.AndroidMobile.Model
{
    /// <summary>
    /// One button of UIHelper.CreateRadioGroup: its text, start state, gravity and change handler.
    /// </summary>
    public class RadioButtonItem
    {
        public string Text { get; }
        public bool IsChecked { get; }
        public bool IsEnabled { get; }
        public GravityFlags Gravity { get; }
        public EventHandler<CompoundButton.CheckedChangeEventArgs> Handler { get; }

        /// <param name="isVertical">Whether the button can be pressed (its IsEnabled); the pages name it so.</param>
        public RadioButtonItem(string text, bool check, bool isVertical, GravityFlags gravityFlags, EventHandler<CompoundButton.CheckedChangeEventArgs> onCheckChanged)
        {
            Text = text;
            IsChecked = check;
            IsEnabled = isVertical;
            Gravity = gravityFlags;
            Handler = onCheckChanged;
        }
    }
}
