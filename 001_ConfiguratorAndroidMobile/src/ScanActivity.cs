/*
 * Opens a landscape camera preview that scans QR and Data Matrix codes and hands the first barcode
 * it detects back to the calling activity. OnCreate builds a barcode detector and a camera source
 * that feeds it frames, then registers this activity both as the surface holder callback and as
 * the detector's processor. Camera preview starts when the surface is created, or once camera
 * permission is granted, and stops when the surface is destroyed. ReceiveDetections stores the
 * first barcode in the result intent under BARCODE_KEY and closes the screen.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Vision;
using Android.Gms.Vision.Barcodes;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Configurator.AndroidMobile.Helpers;


namespace Configurator.AndroidMobile
{
    [Activity(ScreenOrientation=ScreenOrientation.Landscape)]
    public class ScanActivity : Activity, ISurfaceHolderCallback, Detector.IProcessor
    {
        Android.Graphics.Color maskColor = Android.Graphics.Color.ParseColor("#9be7ff");
        Android.Graphics.Color laserColor = Android.Graphics.Color.Red;
        float scannerAlpha = 0.5f;
        /// <summary>
        /// The caller reads the returned Barcode extra under this key.
        /// </summary>
        public static string BARCODE_KEY = "barcode";
        /// <summary>
        /// Number of rows in the mask overlay, also used as the root weight sum so the rows split
        /// the screen height among them.
        /// </summary>
        const int SCAN_TABLE_LEN = 3;
        


        Android.Gms.Vision.Barcodes.BarcodeDetector barcodeDetector;
        Android.Gms.Vision.CameraSource cameraSource;

        SurfaceView surfaceView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_scan);

            surfaceView = FindViewById<SurfaceView>(Resource.Id.surfaceView);
            // These 1024 defaults are used as the requested preview size if reading the camera's
            // picture sizes throws.
            int width = 1024;
            int height = 1024;
            try
            {
                try
                {
                    // The camera is opened only to read its supported picture sizes and is
                    // released straight away, so that CameraSource can open it again later.
                    var cam = Android.Hardware.Camera.Open();
                    var sizes = cam.GetParameters().SupportedPictureSizes;
                    cam.Release();

                    // The first supported size is taken, and its height and width are swapped when
                    // assigned to width and height.
                    var result = sizes[0];
                    width = result.Height;
                    height = result.Width;
                }
                catch (Exception ex)
                {

                }

                // The detector only reports QR and Data Matrix codes, so other formats in view
                // produce no detections.
                barcodeDetector = new BarcodeDetector.Builder(MainActivity.Context)
                    .SetBarcodeFormats(BarcodeFormat.QrCode | BarcodeFormat.DataMatrix)
                    .Build();

                // Frames from the back camera go to barcodeDetector, and the requested preview
                // size uses the width and height chosen above.
                cameraSource = new CameraSource.Builder(MainActivity.Context, barcodeDetector)
                    .SetRequestedPreviewSize(width, height)
                    .SetAutoFocusEnabled(true) // 오토포커스
                    .SetFacing(CameraFacing.Back)
                    .SetRequestedFps(60.0f)
                    .Build();

                // With both registrations, surface events drive Start and Stop, and detection
                // results arrive in ReceiveDetections.
                surfaceView.Holder.AddCallback(this);
                barcodeDetector.SetProcessor(this);

                // 마스크 생성
                CreateMaskView();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Builds three rows at 0.5 alpha: the top and bottom rows are filled with the mask color,
        /// and the middle row holds five cells with a weight sum of 5. Cells 0, 1, 3 and 4 are
        /// masked, and the center cell stays unfilled apart from a red line, leaving a scan window
        /// in the middle.
        /// </summary>
        private void CreateMaskView()
        {
            var rootLayout = new LinearLayout(this);
            rootLayout.LayoutParameters = UIHelper.DefaultMatchParentWeightFrameLayoutParam;
            rootLayout.Orientation = Orientation.Vertical;
            rootLayout.WeightSum = SCAN_TABLE_LEN;

            for (var i = 0; i < SCAN_TABLE_LEN; i++)
            {
                var tableLayout = new LinearLayout(this);
                tableLayout.LayoutParameters = UIHelper.DefaultMatchParentWeightFrameLayoutParam;
                tableLayout.Alpha = scannerAlpha;
                tableLayout.Orientation = Orientation.Horizontal;
                if (i == 1)
                {
                    tableLayout.WeightSum = 5;

                    for (var j = 0; j < 5; j++)
                    {
                        var cellLayout = new LinearLayout(this);
                        cellLayout.LayoutParameters = UIHelper.DefaultMatchParentWeightFrameLayoutParam;

                        if (j == 2)
                        {
                            var laser = new Android.Views.View(Android.App.Application.Context);
                            laser.SetBackgroundColor(laserColor);
                            // The line fills the full width of the cell and is 2 pixels tall, and
                            // the center-vertical gravity keeps it halfway down the window.
                            laser.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 2);

                            cellLayout.SetGravity(GravityFlags.CenterVertical);
                            cellLayout.AddView(laser);
                        }
                        else
                        {
                            cellLayout.SetBackgroundColor(maskColor);
                        }
                        tableLayout.AddView(cellLayout);
                    }
                }
                else
                {
                    tableLayout.SetBackgroundColor(maskColor);
                }
                rootLayout.AddView(tableLayout);
            }
            // AddContentView places the mask on top of the layout that holds the surface view, so
            // the preview shows through the translucent rows.
            AddContentView(rootLayout, UIHelper.DefaultMatchParentWeightFrameLayoutParam);
        }


        public void Release()
        {
        }

        public void SurfaceChanged(Android.Views.ISurfaceHolder holder, [GeneratedEnum] Android.Graphics.Format format,
            int width, int height)
        {
        }

        public void SurfaceCreated(Android.Views.ISurfaceHolder holder)
        {
            // Without camera permission, this asks for it and returns without starting the
            // preview. The preview is started from OnRequestPermissionsResult once permission is
            // granted.
            if (ContextCompat.CheckSelfPermission(MainActivity.Context, Android.Manifest.Permission.Camera) != (int)Android.Content.PM.Permission.Granted)
            {
                ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.Camera }, 1001);
                return;
            }

            try
            {
                cameraSource.Start(surfaceView.Holder);
            }
            catch (InvalidOperationException ex)
            {

            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Request code 1001 matches the one sent from SurfaceCreated, and only the first
            // result is checked because only the camera permission was requested.
            if (requestCode == 1001 && grantResults.Length > 0 && grantResults[0] == Permission.Granted)
            {
                try
                {
                    cameraSource.Start(surfaceView.Holder);
                }
                catch (InvalidOperationException ex)
                {

                }
            }
        }

        public void SurfaceDestroyed(Android.Views.ISurfaceHolder holder)
        {
            cameraSource.Stop();
        }

       

        public void ReceiveDetections(Detector.Detections detections)
        {
            SparseArray result = detections.DetectedItems;

            // Frames with no barcode are ignored, so scanning continues until something is found.
            if (result.Size() != 0)
            {
                // If several barcodes appear in one frame, only the one at index 0 is returned.
                var barcode = result.ValueAt(0);

                var intent = new Intent();
                intent.PutExtra(BARCODE_KEY, (Barcode)barcode);

                // The result is set before Finish so the calling activity receives it with
                // Result.Ok.
                SetResult(Result.Ok, intent);
                Finish();
            }
        }

        
    }
}
