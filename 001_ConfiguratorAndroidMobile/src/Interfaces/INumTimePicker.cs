/*
 * Receives a picked time span together with the sender object and the originating view.
 */
using Android.Views;
using System;

namespace Configurator.AndroidMobile.Interfaces
{
    public interface INumTimePicker
    {
        void OnNumTimePickerResult(Object sender, View senderView, TimeSpan timespan);
    }
}
