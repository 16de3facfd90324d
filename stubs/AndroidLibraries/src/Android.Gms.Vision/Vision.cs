// Stand-in for Google Play services' barcode scanning (Android.Gms.Vision, .Barcodes): the camera
// is a device of the host; while a CameraSource runs, each barcode held before it
// (AndroidHost.ShowBarcode) is detected and handed to the detector's processor on the UI thread.
using System;
using Android.Content;
using Android.Host;
using Android.Util;
using Android.Views;

namespace Android.Gms.Vision
{
    public abstract class Detector : Java.Lang.Object
    {
        private IProcessor processor;

        public void SetProcessor(IProcessor processor) => this.processor = processor;

        /// <summary>What this detector makes of a code the camera sees (null: nothing found).</summary>
        internal abstract Java.Lang.Object Detect(string seen);

        internal void Look(string seen)
        {
            var found = Detect(seen);
            if (found == null || processor == null) return;
            var items = new SparseArray();
            items.Put(0, found);
            processor.ReceiveDetections(new Detections(items));
        }

        public interface IProcessor
        {
            void ReceiveDetections(Detections detections);

            void Release();
        }

        public class Detections : Java.Lang.Object
        {
            internal Detections(SparseArray items) { DetectedItems = items; }

            public SparseArray DetectedItems { get; }
        }
    }

    public enum CameraFacing
    {
        Back = 0,
        Front = 1,
    }

    public class CameraSource : Java.Lang.Object
    {
        private readonly Detector detector;
        private bool running;

        private CameraSource(Detector detector) { this.detector = detector; }

        /// <summary>Starts the preview: codes held before the camera now, or later, are detected.</summary>
        public CameraSource Start(ISurfaceHolder holder)
        {
            if (running) return this;
            running = true;
            // The surface holder is never drawn on in this stub, whereas the library's
            // CameraSource shows the camera preview on that surface.
            AndroidHost.BarcodeShown += Look;
            AndroidHost.Ui.Post(Look);
            return this;
        }

        public void Stop()
        {
            running = false;
            AndroidHost.BarcodeShown -= Look;
        }

        private void Look()
        {
            string seen;
            while (running && (seen = AndroidHost.TakeBarcode()) != null) detector.Look(seen);
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Detector detector;

            public Builder(Context context, Detector detector) { this.detector = detector; }

            /// <summary>
            /// The requested preview size is ignored in this stub, and so are the focus, facing and
            /// frame-rate setters below it; in Google Play services the builder applies them to the
            /// camera.
            /// </summary>
            public Builder SetRequestedPreviewSize(int width, int height) => this;

            public Builder SetAutoFocusEnabled(bool enabled) => this;

            public Builder SetFacing(CameraFacing facing) => this;

            public Builder SetRequestedFps(float fps) => this;

            public CameraSource Build() => new CameraSource(detector);
        }
    }
}

namespace Android.Gms.Vision.Barcodes
{
    [Flags]
    public enum BarcodeFormat
    {
        AllFormats = 0,
        DataMatrix = 16,
        QrCode = 256,
    }

    public class Barcode : Java.Lang.Object, Android.OS.IParcelable
    {
        internal Barcode(string value, BarcodeFormat format)
        {
            RawValue = value;
            DisplayValue = value;
            Format = format;
        }

        public string RawValue { get; }

        public string DisplayValue { get; }

        public BarcodeFormat Format { get; }
    }

    public class BarcodeDetector : Detector
    {
        private readonly BarcodeFormat formats;

        private BarcodeDetector(BarcodeFormat formats) { this.formats = formats; }

        /// <summary>The host's camera sees QR codes; a detector that looks for them finds them.</summary>
        internal override Java.Lang.Object Detect(string seen) =>
            formats == BarcodeFormat.AllFormats || formats.HasFlag(BarcodeFormat.QrCode) ? new Barcode(seen, BarcodeFormat.QrCode) : null;

        public class Builder : Java.Lang.Object
        {
            private BarcodeFormat formats;

            public Builder(Context context) { }

            public Builder SetBarcodeFormats(BarcodeFormat formats)
            {
                this.formats = formats;
                return this;
            }

            public BarcodeDetector Build() => new BarcodeDetector(formats);
        }
    }
}
