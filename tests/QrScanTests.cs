using System.Collections.Generic;
using System.Linq;
using Android.Host;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile;
using Configurator.CommonViewModel.Lun11;
using Languages;
using NorbeRex.Lun11Mod8.ViewModel;
using Xunit;

namespace Configurator.Tests
{
    /// <summary>
    /// A sensor's QR code scanned into the wireless pages, driven from MainActivity
    /// through the Android host: the camera sees the code that the test holds before it.
    /// </summary>
    [Collection("AndroidHost")]
    public class QrScanTests : AppDriver
    {
        [Fact]
        public void ScanIntoAWirelessZone_StoresTheParsedIdentifier_AndNotOneTheFieldRefuses()
        {
            Start();
            OpenDefault("Lun 11 mod8");
            Loaded();
            Tap("Wireless system");
            var receiver = AndroidHost.Find<Spinner>(s => s.Choices.Contains(Lun11Lists.ReceiverTypes[Lun11Lists.ReceiverCrow]));
            AndroidHost.Select(receiver, Lun11Lists.ReceiverCrow);
            Open("Wireless zones");
            AndroidHost.Select(AndroidHost.Find<Spinner>(s => s.Id == Resource.Id.zonesQuantity__spinner), 2);
            Loaded();
            var zones = PluginRules.Page<WirelesZonesViewModel>((Lun11M8DeviceViewModel)Workspace("currentConfVM")).WirelesZones;

            Scan(0, "0412-7654321");

            Assert.Equal("7654321", zones[0].NewWirelesZoneID);
            Assert.Equal("7654321", Identifiers()[0].Text);

            var refused = Identifiers()[1];
            Scan(1, "9999-7654321");

            Assert.Equal("7654321", refused.Text);
            Assert.Equal(Language.DevIdExists, refused.Error);
            Assert.Equal(string.Empty, zones[1].NewWirelesZoneID);
            Assert.Equal(string.Empty, Identifiers()[1].Text);
            Assert.Empty(AndroidHost.Errors);
        }

        #region Helpers

        /// <summary>Taps the zone's QR button and holds the code before the camera of the scan screen.</summary>
        private void Scan(int zone, string code)
        {
            AndroidHost.Tap(Shown<Button>(Page().View).Where(b => b.Text == "QR").ElementAt(zone));
            Assert.IsType<ScanActivity>(AndroidHost.CurrentActivity);
            AndroidHost.ShowBarcode(code);
            Assert.Same(main, AndroidHost.CurrentActivity);
            Loaded();
        }

        /// <summary>The identifier field of each zone: the field before the zone's QR button.</summary>
        private List<EditText> Identifiers()
        {
            var views = Shown<View>(Page().View);
            return views.Select((v, i) => (v, i)).Where(p => p.v is Button b && b.Text == "QR").Select(p => views.Take(p.i).OfType<EditText>().Last()).ToList();
        }

        #endregion
    }
}
