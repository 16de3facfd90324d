/*
 * Holds a display name paired with a minimum count; it has two settable properties and no logic,
 * so callers must check the values.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Fragments;
using Configurator.AndroidMobile.Helpers;
using Configurator.AndroidMobile.Interfaces;
using Configurator.CommonViewModel;
using Languages;
using NorbeRex.Lun11Mod5.ViewModel;

namespace Configurator.AndroidMobile
{
    public class DisplayKeysCount
    {
        public string Name { get; set; }

        public int Min { get; set; }
    }
}
