/*
 * Binds strings to a spinner and applies the app-wide text size from Settings to both the closed
 * view and the drop-down rows. It keeps its own copy of the items in _data next to the base
 * ArrayAdapter list. Count and both view methods read _data, and only Clear and the two AddAll
 * overloads update it, so items should be changed through those overrides to show up.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Configurator.AndroidMobile.Adapters
{

    public class SpinnerAdapter : ArrayAdapter<string>
    {
        /// <summary>
        /// A separate list from the one handed to the base class, since each ToList call builds a
        /// new list.
        /// </summary>
        List<string> _data;
        /// <summary>
        /// Layout inflated in GetView for the closed spinner; its root must be a TextView for the
        /// cast there.
        /// </summary>
        int _resourceId;

        public SpinnerAdapter(
           Context context,
           int textViewResourceId,
           string[] objects)
           : base(context, textViewResourceId, objects.ToList())
        {
            _data = objects.ToList();
            _resourceId = textViewResourceId;
        }

        public override int Count { get { return _data.Count; } }

        /// <summary>
        /// Ids are plain positions, not tied to the item values.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override void Clear()
        {
            // _data is cleared before the base list so Count already reads zero when the base
            // notifies observers.
            _data.Clear();
            base.Clear();
        }

        public override void AddAll(params Java.Lang.Object[] items)
        {
            _data.AddRange(items.Select(i => i.ToString()));
            base.AddAll(items);
        }

        public override void AddAll(ICollection collection)
        {
            // CopyTo into a string array needs every element to be a string, or it throws.
            var c = new string[collection.Count];
            collection.CopyTo(c, 0);
            _data.AddRange(c.ToList());
            base.AddAll(collection);
        }

        public override void NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            if (view == null)
            {
                // Inflated only when no recycled view is passed in; the layout root must be a
                // CheckedTextView for the cast below.
                view = LayoutInflater.From(parent.Context)
                               .Inflate(Resource.Layout.simple_spinner_dropdown_item, parent, false);
            }

            var textView = (CheckedTextView)view;
            // The text size is set again on every bind, so recycled views follow changes to the
            // setting.
            textView.TextSize = Settings.GetInstance().TextSize;
            textView.Text = _data[position];

            return view;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            if (view == null)
            {
                view = LayoutInflater.From(parent.Context)
                               .Inflate(_resourceId, parent, false);
            }

            var textView = (TextView)view;
            textView.TextSize = Settings.GetInstance().TextSize;
            // _data[position] throws if position is not below Count.
            textView.Text = _data[position];

            return view;
        }
    }

}
