/*
 * Tests the COM entry points of ClsAiAnprX64 as a client calls them. It covers plate reading from
 * an image path and from base64, camera slots fed by a local AVI, JPEG and BMP save and load round
 * trips, and drawing into a WinForms control. Images that come back as base64 are checked by
 * Decode, which writes them through saveBitmap to a temporary BMP and measures that. Tests that
 * read plates train the drawn character model first.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using aiAnprX64;
using Emgu.CV;
using Emgu.CV.CvEnum;
using PlateReader;
using Xunit;

namespace AI.ANPR.Tests
{
    /// <summary>
    /// The COM jobs through ClsAiAnprX64, as a COM client calls them (run under xvfb-run -a).
    /// </summary>
    public class ClsAiAnprX64Tests
    {
        /// <summary>
        /// Decodes a base64 image through saveBitmap: GDI+ JPEG may be unusable in this process
        /// (see ClsAiAnprX64's gdiJpeg), BMP always works.
        /// </summary>
        private static Bitmap Decode(string base64)
        {
            // The GUID in "N" form gives each decode its own temporary file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bmp");
            Assert.True(new ClsAiAnprX64().saveBitmap(base64, path));
            // The file's bytes are read into memory first, so the Bitmap does not keep the file
            // open.
            return new Bitmap(new MemoryStream(File.ReadAllBytes(path)));
        }

        private static string Base64(Bitmap picture)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // Pictures are sent as PNG base64.
                picture.Save(stream, ImageFormat.Png);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        [Fact]
        public void ImagePathReadGivesPlateAndBothImages()
        {
            DrawnCharacters.Train();
            string path = PlateDrawing.SaveTemp(PlateDrawing.Scene(out Rectangle box, "51A12345"));
            ClsAiAnprX64 anpr = new ClsAiAnprX64();
            anpr.setIsCar(true);
            string original = "", plate = "";
            // The scene is 640 x 480. The offsets 10 and 20 take 30 rows and 5 and 15 take 20
            // columns, which gives the 620 x 450 original checked next.
            Assert.Equal("51A12345", anpr.numberPlateFromImagePath_2(path, ref original, ref plate, 10, 20, 5, 15));
            Assert.Equal(new Size(620, 450), Decode(original).Size);
            Size plateSize = Decode(plate).Size;
            // The cut-out plate may be from 60 to 120 percent of the drawn box in each direction.
            Assert.InRange(plateSize.Width, box.Width * 0.6, box.Width * 1.2);
            Assert.InRange(plateSize.Height, box.Height * 0.6, box.Height * 1.2);
        }

        [Fact]
        public void Base64ReadGivesPlateAndBadBase64AnErrorCode()
        {
            DrawnCharacters.Train();
            ClsAiAnprX64 anpr = new ClsAiAnprX64();
            anpr.setIsMoto(true);
            string plate = "";
            // Moto() with no arguments reads as "59X112345", top row first.
            Assert.Equal("59X112345", anpr.numberPlateFromStringBase64(Base64(PlateDrawing.Moto()), ref plate));
            Assert.NotEqual("", plate);
            // Text that is not base64 gives the code "-6" and clears the plate image reference.
            Assert.Equal("-6", anpr.numberPlateFromStringBase64("not base64!", ref plate));
            Assert.Equal("", plate);
        }

        [Fact]
        public void CameraSlotDecodesLocalVideoAndReportsStreamThatCannotOpen()
        {
            DrawnCharacters.Train();
            string png = PlateDrawing.SaveTemp(PlateDrawing.Car());
            string video = Path.ChangeExtension(png, ".avi");
            // ffmpeg loops the car PNG for one second at 10 frames per second into an MJPEG AVI,
            // about 10 frames.
            Process ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", $"-y -loglevel error -loop 1 -i {png} -t 1 -r 10 -c:v mjpeg -q:v 2 {video}") { UseShellExecute = false });
            ffmpeg.WaitForExit();
            ClsAiAnprX64 anpr = new ClsAiAnprX64();
            anpr.setNumberOfCammeras(2);
            Assert.True(anpr.playRtspUrl(0, 0, video, "", ""));
            Assert.True(anpr.playCaptureCamera(0, 1, "", "", video));
            // Polls up to 100 times, 50 ms apart (about 5 seconds), until both slots have a frame.
            for (int i = 0; i < 100 && (anpr.captureImgBase64(0) == "" || anpr.imageCameraCapture(1) == ""); i += 1)
            {
                Thread.Sleep(50);
            }

            Assert.False(anpr.cameraError(0));
            Assert.Equal(new Size(640, 480), Decode(anpr.captureImgBase64(0)).Size);
            // Percentages 50 and 25 of 640 x 480 give 320 x 120.
            Assert.Equal(new Size(320, 120), Decode(anpr.captureImgBase64Resize(0, 50, 25)).Size);
            Assert.Equal(new Size(640, 480), Decode(anpr.imageCameraCapture(1)).Size);
            Assert.Equal("51A12345", anpr.numberPlateFromCamera_1(0));
            // Login to the local address is expected to fail, and slot 1 reports an error
            // afterwards.
            Assert.False(anpr.login("127.0.0.1", "user", "pass", 1, 1));
            Assert.True(anpr.cameraError(1));
            // After dispose, slot 0 has no frame and returns an empty string.
            anpr.dispose();
            Assert.Equal("", anpr.captureImgBase64(0));
        }

        [Fact]
        public void SaveJpgThenLoadImageRoundTrips()
        {
            ClsAiAnprX64 anpr = new ClsAiAnprX64();
            string jpg = Path.ChangeExtension(PlateDrawing.SaveTemp(PlateDrawing.Car()), ".jpg");
            Assert.True(anpr.saveJpg(Base64(PlateDrawing.Car()), jpg));
            string loaded = anpr.loadImageToImgBase64(jpg);
            // loadImageToImgBase64 returns the file's bytes as base64, unchanged.
            Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(jpg)), loaded);
            // Read little-endian, the bytes FF D8 (the JPEG start-of-image marker) give 0xD8FF.
            Assert.Equal(0xD8FF, BitConverter.ToUInt16(Convert.FromBase64String(loaded), 0));
            Assert.Equal(new Size(640, 480), Decode(loaded).Size);
            Assert.True(anpr.saveBitmap(loaded, jpg + ".bmp"));
            // A BMP file begins with 'B' of its "BM" signature.
            Assert.Equal((byte)'B', File.ReadAllBytes(jpg + ".bmp")[0]);
            // Bad base64 makes saveJpg return false, and a missing file makes the load return an
            // empty string.
            Assert.False(anpr.saveJpg("not base64!", jpg));
            Assert.Equal("", anpr.loadImageToImgBase64(jpg + ".missing"));
        }

        [Fact]
        public void DisplayImageDrawsOnFormControl()
        {
            // OpenCV's windows (Test.Test1) run GTK 3, Mono's WinForms loads GTK 2, and GTK 3
            // aborts the process when it starts after GTK 2 is loaded. So GTK 3 starts first (one
            // OpenCV window), and WinForms takes its KDE way, which does not start GTK 2.
            CvInvoke.Imshow("gtk3", new Mat(1, 1, DepthType.Cv8U, 1));
            CvInvoke.DestroyAllWindows();
            Environment.SetEnvironmentVariable("DESKTOP_SESSION", "kde");
            using (Form form = new Form { ClientSize = new Size(200, 100) })
            using (Bitmap red = new Bitmap(50, 50))
            {
                form.Show();
                using (Graphics graphics = Graphics.FromImage(red))
                {
                    graphics.Clear(Color.Red);
                }

                // The control handle goes over as Int32. The 50 x 50 red image must come back
                // stretched to the 200 x 100 client area, and its centre pixel at (100, 50) must
                // be red.
                new ClsAiAnprX64().displayImage(form.Handle.ToInt32(), Base64(red));
                Bitmap shown = (Bitmap)form.BackgroundImage;
                Assert.Equal(form.ClientSize, shown.Size);
                Assert.Equal(Color.Red.ToArgb(), shown.GetPixel(100, 50).ToArgb());
            }
        }
    }
}
