/*
 * Copies user edits from Android widgets into a named public property of a target object by
 * reflection. Port text is written only after ValidateHelper.ValidateInterval accepts it against
 * the FTP port limits. A spinner writes the list item the user chose.
 */
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Reflection;
using Configurator.AndroidMobile.Constants;
using Android.Views;

namespace Configurator.AndroidMobile.Helpers
{
    class DataChangeHelper
    {
        /// <summary>
        /// The property must accept a ushort. Text that passes validation but does not parse as a
        /// ushort is ignored.
        /// </summary>
        public static void PortChange(EditText view, object target, string propertyName)
        {
            if (ValidateHelper.ValidateInterval(view, MainConstants.MIN_FTP_PORT_VALUE, MainConstants.MAX_FTP_PORT_VALUE))
            {
                ushort value = 0;
                if (ushort.TryParse(view.Text, out value))
                {
                    PropertyInfo prop = target.GetType().GetProperty(propertyName);

                    prop.SetValue(target, value);
                }
            }
        }

        public static void PortChangeString(EditText view, object target, string propertyName)
        {
            if (ValidateHelper.ValidateInterval(view, MainConstants.MIN_FTP_PORT_VALUE, MainConstants.MAX_FTP_PORT_VALUE))
            {
                PropertyInfo prop = target.GetType().GetProperty(propertyName);

                prop.SetValue(target, (view.Text).ToString());
            }
        }

        /// <summary>
        /// The handler is attached before the current value is selected, and each call adds one
        /// more handler. A current value missing from data gives index -1.
        /// </summary>
        public static void SpinnerChange(Spinner view, object target, string propertyName, List<string> data)
        {
            PropertyInfo prop = target.GetType().GetProperty(propertyName);
            view.ItemSelected += delegate (object s, AdapterView.ItemSelectedEventArgs e)
                                 {
                                     prop.SetValue(target, data[e.Position]);
                                 };
            view.SetSelection(data.IndexOf((string)prop.GetValue(target)));
        }
    }
}
