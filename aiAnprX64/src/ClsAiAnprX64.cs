/*
 * Reads plates from three kinds of source and runs camera streams that feed them. Path, base64 and
 * camera entry points all end in Read: a path goes in as a string, decoded base64 and camera
 * snapshots as Bitmaps, and a null source becomes an error code. Each stream lives in a Slot. Play
 * opens a VideoCapture and starts Decode on its own thread; Decode keeps the slot's latest frame
 * and hands a copy to Show for painting. Stop bumps the slot's Run number to end that thread.
 * Snapshot copies the frame under the slot's lock. JPEG encoding and decoding go through GDI+ or
 * OpenCV, chosen once by gdiJpeg, and every helper that takes an Image disposes it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using AI.ANPR;
using Emgu.CV;
using Emgu.CV.CvEnum;

namespace aiAnprX64
{
    /// <summary>
    /// The COM face of the engine: plate reads from a file, a base64 string or a camera's latest
    /// frame, camera streams decoded in the background (anything FFmpeg opens: an RTSP camera, a
    /// local video file), and a few image utilities. Failures come back as ErrCode's number in
    /// text ("-1" no plate, "-4" past the trial, "-6" bad input), false or "", never as exceptions.
    /// </summary>
    [ComVisible(true)]
    [Guid("4ec1d730-dbf4-4d3c-9f27-c23283fd3029")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("aiAnprX64.ClsAiAnprX64")]
    public class ClsAiAnprX64 : IClsAiAnprX64
    {
        /// <summary>
        /// One stream: the decode thread, the latest frame (under Sync) and what the client set.
        /// </summary>
        private sealed class Slot
        {
            /// <summary>
            /// Guards Frame: Decode replaces it, Stop disposes it, and Snapshot reads it, all while
            /// holding this lock.
            /// </summary>
            public readonly object Sync = new object();
            /// <summary>
            /// The decode thread of the latest Play; Play checks IsAlive to decide whether a stream
            /// can be kept instead of reopened.
            /// </summary>
            public Thread Thread;
            /// <summary>
            /// Run number: Stop adds one, and a Decode started under an older value leaves its loop
            /// and does not set Error.
            /// </summary>
            public volatile int Run;
            /// <summary>
            /// A clone owned by the slot, disposed when Decode replaces it or Stop clears it; null
            /// before the first frame.
            /// </summary>
            public Mat Frame;
            /// <summary>
            /// The last URL given to Play, kept so startDecodeStream can reopen the stream without
            /// being given it again.
            /// </summary>
            public volatile string Url;
            /// <summary>
            /// Window handle to paint into; 0 (as login sets it) means frames are kept but never
            /// shown.
            /// </summary>
            public volatile int Handle;
            public volatile bool Display = true;
            /// <summary>
            /// Set when the URL does not open or the stream yields no frame; cleared by the next
            /// Play whose capture opens.
            /// </summary>
            public volatile bool Error;
            /// <summary>
            /// True while a BeginInvoke paint is queued, so Decode drops frames instead of piling
            /// paints on the UI thread.
            /// </summary>
            public volatile bool Painting;
        }

        /// <summary>
        /// Marks the background images this class set, so only those are disposed when replaced.
        /// </summary>
        private static readonly object painted = new object();

        /// <summary>
        /// Plate-reading camera slots, indexed from 0.
        /// </summary>
        private Slot[] cameras = { new Slot() };

        /// <summary>
        /// Slots of the capture cameras, separate from cameras, so one index can run a stream in
        /// each set.
        /// </summary>
        private Slot[] captures = { new Slot() };

        private bool isCar;

        private bool isMoto;

        private bool truckOnly;

        /// <summary>
        /// truckOnly wins over the other flags. Car without moto gives Oto, and moto without car
        /// gives Moto. Both set or neither set gives Unknown, e.g. isCar and isMoto both true with
        /// truckOnly false.
        /// </summary>
        private EnumVehicleType VehicleType
        {
            get
            {
                if (truckOnly || (isCar && !isMoto))
                {
                    return EnumVehicleType.Oto;
                }

                return isMoto && !isCar ? EnumVehicleType.Moto : EnumVehicleType.Unknown;
            }
        }

        /// <summary>
        /// The path goes to Read as an object; Read casts anything that is not a Bitmap to string.
        /// Zero offsets leave the image uncropped, and the image outputs are thrown away.
        /// </summary>
        public string numberPlateFromImagePath_1(string inputPath)
        {
            string original = "", plate = "";
            return Read(inputPath, 0, 0, 0, 0, ref original, ref plate);
        }

        public string numberPlateFromImagePath(string inputPath, ref string plateImageBase64)
        {
            string original = "";
            return Read(inputPath, 0, 0, 0, 0, ref original, ref plateImageBase64);
        }

        /// <summary>
        /// The four offsets go unchanged to DetectPlates.ProcessImage.
        /// </summary>
        public string numberPlateFromImagePath_2(string inputPath, ref string originalImageBase64, ref string plateImageBase64, int topOffset, int bottomOffset, int leftOffset, int rightOffset)
        {
            return Read(inputPath, topOffset, bottomOffset, leftOffset, rightOffset, ref originalImageBase64, ref plateImageBase64);
        }

        public string numberPlateFromImagePath_3(string inputPath, int topOffset, int bottomOffset, int leftOffset, int rightOffset)
        {
            string original = "", plate = "";
            return Read(inputPath, topOffset, bottomOffset, leftOffset, rightOffset, ref original, ref plate);
        }

        /// <summary>
        /// FromBase64 returns null for input that does not decode, and Read turns null into the
        /// UnknowError code.
        /// </summary>
        public string numberPlateFromStringBase64_1(string imageBase64)
        {
            string original = "", plate = "";
            return Read(FromBase64(imageBase64), 0, 0, 0, 0, ref original, ref plate);
        }

        public string numberPlateFromStringBase64(string imageBase64, ref string plateImageBase64)
        {
            string original = "";
            return Read(FromBase64(imageBase64), 0, 0, 0, 0, ref original, ref plateImageBase64);
        }

        public string numberPlateFromStringBase64_2(string imageBase64, ref string originalImageBase64, ref string plateImageBase64, int topOffset, int bottomOffset, int leftOffset, int rightOffset)
        {
            return Read(FromBase64(imageBase64), topOffset, bottomOffset, leftOffset, rightOffset, ref originalImageBase64, ref plateImageBase64);
        }

        public string numberPlateFromStringBase64_3(string imageBase64, int topOffset, int bottomOffset, int leftOffset, int rightOffset)
        {
            string original = "", plate = "";
            return Read(FromBase64(imageBase64), topOffset, bottomOffset, leftOffset, rightOffset, ref original, ref plate);
        }

        /// <summary>
        /// Reads the slot's latest frame at full size; a bad index or a slot with no frame yet
        /// gives null and so the UnknowError code.
        /// </summary>
        public string numberPlateFromCamera_1(int cameraIndex)
        {
            string original = "", plate = "";
            return Read(Snapshot(At(cameras, cameraIndex), 100, 100), 0, 0, 0, 0, ref original, ref plate);
        }

        public string numberPlateFromCamera(int cameraIndex, ref string originalImageBase64, ref string plateImageBase64)
        {
            return Read(Snapshot(At(cameras, cameraIndex), 100, 100), 0, 0, 0, 0, ref originalImageBase64, ref plateImageBase64);
        }

        public string numberPlateFromCamera_2(int cameraIndex, ref string originalImageBase64, ref string plateImageBase64, int topOffset, int bottomOffset, int leftOffset, int rightOffset)
        {
            return Read(Snapshot(At(cameras, cameraIndex), 100, 100), topOffset, bottomOffset, leftOffset, rightOffset, ref originalImageBase64, ref plateImageBase64);
        }

        public string numberPlateFromCamera_3(int cameraIndex, int topOffset, int bottomOffset, int leftOffset, int rightOffset)
        {
            string original = "", plate = "";
            return Read(Snapshot(At(cameras, cameraIndex), 100, 100), topOffset, bottomOffset, leftOffset, rightOffset, ref original, ref plate);
        }

        /// <summary>
        /// Builds rtsp://user:password@ip:port/ and opens it on the slot, without a display yet.
        /// </summary>
        public bool login(string ip, string user, string password, int rtspPort, int cameraIndex)
        {
            // Handle 0 keeps Decode from painting; the URL stays in slot.Url, and a later
            // startDecodeStream with a handle reuses it.
            return Play(cameras, cameraIndex, 0, WithCredentials("rtsp://" + ip + ":" + rtspPort + "/", user, password));
        }

        public void startDecodeStream(int handle, int cameraIndex)
        {
            // When the stored URL is still playing, Play only swaps in the handle. When no URL was
            // ever stored, Play gets null and marks the slot as an error.
            Slot slot = At(cameras, cameraIndex);
            Play(cameras, cameraIndex, handle, slot?.Url);
        }

        public void startDecodeStream_1(int handle, int cameraIndex, string rtspUrl)
        {
            Play(cameras, cameraIndex, handle, rtspUrl);
        }

        public void play(int handle, int cameraIndex)
        {
            startDecodeStream(handle, cameraIndex);
        }

        public void playUrl(int handle, int cameraIndex, string rtspUrl)
        {
            Play(cameras, cameraIndex, handle, rtspUrl);
        }

        public bool playRtspUrl(int displayControlHandle, int cameraIndex, string cameraRtspUrl, string cameraUser, string cameraPassword)
        {
            return Play(cameras, cameraIndex, displayControlHandle, WithCredentials(cameraRtspUrl, cameraUser, cameraPassword));
        }

        public void stopLive(int cameraIndex)
        {
            // Does the same as stop.
            Stop(At(cameras, cameraIndex));
        }

        public void stop(int cameraIndex)
        {
            Stop(At(cameras, cameraIndex));
        }

        public bool cameraError(int cameraIndex)
        {
            Slot slot = At(cameras, cameraIndex);
            // An index outside the slots counts as an error.
            return slot == null || slot.Error;
        }

        public void setDisplay(int cameraIndex, bool displayValue)
        {
            Slot slot = At(cameras, cameraIndex);
            if (slot != null)
            {
                slot.Display = displayValue;
            }
        }

        public string captureImgBase64(int cameraIndex)
        {
            // Gives "" when the index is bad or no frame has arrived yet.
            return ToBase64(Snapshot(At(cameras, cameraIndex), 100, 100), ImageFormat.Jpeg);
        }

        public string captureImgBase64Resize(int cameraIndex, int PercentWidth, int PercentHeight)
        {
            // Percentages scale the frame; for example 50 and 50 turn 1920x1080 into 960x540, and
            // zero or negative values give "".
            return ToBase64(Snapshot(At(cameras, cameraIndex), PercentWidth, PercentHeight), ImageFormat.Jpeg);
        }

        public bool playCaptureCamera(int displayControlHandle, int cameraIndex, string cameraUser, string cameraPassword, string CameraRtspLink)
        {
            // Uses the capture slots, so it does not disturb a camera slot with the same index.
            return Play(captures, cameraIndex, displayControlHandle, WithCredentials(CameraRtspLink, cameraUser, cameraPassword));
        }

        public void stopCameraCapture(int cameraIndex)
        {
            Stop(At(captures, cameraIndex));
        }

        public string imageCameraCapture(int cameraIndex)
        {
            return ToBase64(Snapshot(At(captures, cameraIndex), 100, 100), ImageFormat.Jpeg);
        }

        public void setDisplayCameraCapture(int cameraIndex, bool displayValue)
        {
            Slot slot = At(captures, cameraIndex);
            if (slot != null)
            {
                slot.Display = displayValue;
            }
        }

        /// <summary>
        /// Sizes both the camera and the capture slots (one of each until this is called; indexes
        /// start at 0); slots past the new count are stopped.
        /// </summary>
        public void setNumberOfCammeras(int numberOfcameras)
        {
            cameras = Resize(cameras, numberOfcameras);
            captures = Resize(captures, numberOfcameras);
        }

        public void setTruckOnly(bool truckOnly)
        {
            this.truckOnly = truckOnly;
        }

        public void setIsCar(bool isCar)
        {
            this.isCar = isCar;
        }

        public void setIsMoto(bool isMoto)
        {
            this.isMoto = isMoto;
        }

        /// <summary>
        /// Only stops the streams; the slots stay, and a later Play can use them again.
        /// </summary>
        public void dispose()
        {
            foreach (Slot slot in cameras)
            {
                Stop(slot);
            }

            foreach (Slot slot in captures)
            {
                Stop(slot);
            }
        }

        public bool saveBitmap(string imageBase64, string fullFileName)
        {
            // Decodes and re-encodes the image, so the file holds BMP whatever format the base64
            // carried.
            return Save(imageBase64, fullFileName, ImageFormat.Bmp);
        }

        public bool saveJpg(string imageBase64, string fullFileName)
        {
            return Save(imageBase64, fullFileName, ImageFormat.Jpeg);
        }

        public string loadImageToImgBase64(string fullFileName)
        {
            try
            {
                // The file's bytes go out as they are, without decoding, so any file (image or
                // not) comes back as base64; any read failure gives "".
                return Convert.ToBase64String(File.ReadAllBytes(fullFileName));
            }
            catch (Exception)
            {
                return "";
            }
        }

        public void displayImage(int handle, string imageBase64)
        {
            // Show disposes the image; when called off the control's thread, it waits for the
            // paint.
            Bitmap image = FromBase64(imageBase64);
            if (image != null)
            {
                Show(handle, image, null);
            }
        }

        /// <summary>
        /// Reads the plate of a file path or a Bitmap (null: bad input) with a new DetectPlates.
        /// </summary>
        private string Read(object source, int top, int bottom, int left, int right, ref string originalBase64, ref string plateBase64)
        {
            // Cleared first, so every failure returns with both outputs set to "".
            originalBase64 = "";
            plateBase64 = "";
            if (source == null)
            {
                return ((int)ErrCode.UnknowError).ToString();
            }

            DetectPlates detect;
            try
            {
                // A DetectPlates constructor failure is reported as KeyCodeError. The source is
                // disposed before returning because the finally below is not yet in force.
                detect = new DetectPlates(VehicleType);
            }
            catch (Exception)
            {
                (source as IDisposable)?.Dispose();
                return ((int)ErrCode.KeyCodeError).ToString();
            }

            try
            {
                if (source is Bitmap bitmap)
                {
                    detect.LoadImg(bitmap);
                }
                else
                {
                    detect.LoadImg((string)source);
                }

                detect.ProcessImage(top, bottom, left, right);
                // A non-success code from the engine is returned as its number, and the image
                // outputs stay "".
                if (detect.ReturnCode != (int)ErrCode.Success)
                {
                    return detect.ReturnCode.ToString();
                }

                // ToBase64 disposes the images returned by GetOriginalImage and GetPlateImage once
                // they are encoded.
                originalBase64 = ToBase64(detect.GetOriginalImage(), ImageFormat.Jpeg);
                plateBase64 = ToBase64(detect.GetPlateImage(), ImageFormat.Jpeg);
                return detect.PlateString;
            }
            catch (Exception)
            {
                // Any exception from loading or processing becomes the UnknowError code.
                return ((int)ErrCode.UnknowError).ToString();
            }
            finally
            {
                (source as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// Whether GDI+ can use JPEG in this process. Under Mono, libgdiplus and OpenCV's native
        /// library each bring a libjpeg with the same function names, and the one loaded first
        /// serves both: GDI+ JPEG then fails past OpenCV, and OpenCV's JPEG crashes past GDI+.
        /// A 1x1 probe tells which; JPEG goes through the one that works.
        /// </summary>
        private static readonly Lazy<bool> gdiJpeg = new Lazy<bool>(() =>
        {
            // Lazy runs this probe only once per process, and its default mode lets only one
            // thread run it.
            try
            {
                using (Bitmap probe = new Bitmap(1, 1))
                {
                    // The JPEG bytes go to a throwaway stream; only whether Save throws matters.
                    probe.Save(new MemoryStream(), ImageFormat.Jpeg);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        });

        /// <summary>
        /// Decodes base64 into a 24bpp Bitmap, the format LoadImg takes; null for bad input.
        /// </summary>
        private static Bitmap FromBase64(string imageBase64)
        {
            try
            {
                // Throws on null or malformed base64; the catch turns that into null.
                byte[] bytes = Convert.FromBase64String(imageBase64);
                // FF D8 opens every JPEG; when GDI+ JPEG does not work, such bytes are decoded by
                // OpenCV from a temp file.
                if (bytes.Length > 2 && bytes[0] == 0xFF && bytes[1] == 0xD8 && !gdiJpeg.Value)
                {
                    string path = TempJpg();
                    try
                    {
                        File.WriteAllBytes(path, bytes);
                        using (Mat mat = CvInvoke.Imread(path, LoadImageType.Color))
                        using (Bitmap bitmap = mat.Bitmap)
                        {
                            // To24bpp draws a copy, so the result does not depend on the Mat or
                            // the Bitmap disposed here.
                            return To24bpp(bitmap);
                        }
                    }
                    finally
                    {
                        // The temp file is removed even when decoding throws.
                        File.Delete(path);
                    }
                }

                using (Image image = Image.FromStream(new MemoryStream(bytes)))
                {
                    // The copy is made before the stream-backed image is disposed, so the returned
                    // Bitmap needs neither.
                    return To24bpp(image);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The image (disposed here) encoded in the format given, as base64; "" when there is none.
        /// </summary>
        private static string ToBase64(Image image, ImageFormat format)
        {
            return image == null ? "" : Convert.ToBase64String(Encode(image, format));
        }

        private static byte[] Encode(Image image, ImageFormat format)
        {
            // The caller's image is disposed here; both encoding routes work from the 24bpp copy.
            using (image)
            using (Bitmap copy = To24bpp(image))
            {
                if (format.Equals(ImageFormat.Jpeg) && !gdiJpeg.Value)
                {
                    string path = TempJpg();
                    // The Mat wraps the locked pixels without copying. GDI+ stores 24bpp rows as
                    // B, G, R, the order Imwrite expects, and passing Stride handles padded rows.
                    BitmapData data = copy.LockBits(new Rectangle(Point.Empty, copy.Size), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                    try
                    {
                        using (Mat mat = new Mat(copy.Size, DepthType.Cv8U, 3, data.Scan0, data.Stride))
                        {
                            CvInvoke.Imwrite(path, mat);
                        }

                        return File.ReadAllBytes(path);
                    }
                    finally
                    {
                        // Unlocks only after the Mat over the pixels has been disposed, then
                        // deletes the temp file.
                        copy.UnlockBits(data);
                        File.Delete(path);
                    }
                }

                using (MemoryStream stream = new MemoryStream())
                {
                    copy.Save(stream, format);
                    return stream.ToArray();
                }
            }
        }

        private static string TempJpg()
        {
            // A fresh GUID per call, so concurrent encodes and decodes never share a temp file.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
        }

        private static Bitmap To24bpp(Image image)
        {
            // The caller owns the new Bitmap, and the source is left undisposed. Drawing into an
            // explicit rectangle keeps the source's DPI from rescaling the copy.
            Bitmap copy = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb);
            using (Graphics graphics = Graphics.FromImage(copy))
            {
                graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
            }

            return copy;
        }

        private static bool Save(string imageBase64, string fullFileName, ImageFormat format)
        {
            // False both when the base64 does not decode and when encoding or writing throws;
            // Encode disposes the image.
            Bitmap image = FromBase64(imageBase64);
            try
            {
                if (image != null)
                {
                    File.WriteAllBytes(fullFileName, Encode(image, format));
                }

                return image != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Puts "user:password@" after the scheme of the URL when a user is given.
        /// </summary>
        private static string WithCredentials(string url, string user, string password)
        {
            // A null URL, or one without "://", is returned as it is.
            int scheme = url == null ? -1 : url.IndexOf("://", StringComparison.Ordinal);
            if (scheme < 0 || string.IsNullOrEmpty(user))
            {
                return url;
            }

            string credentials = Uri.EscapeDataString(user) + (string.IsNullOrEmpty(password) ? "" : ":" + Uri.EscapeDataString(password));
            return url.Insert(scheme + 3, credentials + "@");
        }

        private static Slot At(Slot[] slots, int index)
        {
            // Out-of-range indexes give null, which every caller treats as a missing slot.
            return index >= 0 && index < slots.Length ? slots[index] : null;
        }

        private static Slot[] Resize(Slot[] slots, int count)
        {
            count = Math.Max(count, 0);
            // Dropped slots are stopped first so their decode threads end instead of running on
            // unreferenced.
            for (int i = count; i < slots.Length; i += 1)
            {
                Stop(slots[i]);
            }

            Slot[] resized = new Slot[count];
            for (int i = 0; i < count; i += 1)
            {
                // Kept slots carry their running streams over; only new indexes get fresh slots.
                resized[i] = i < slots.Length ? slots[i] : new Slot();
            }

            return resized;
        }

        /// <summary>
        /// Opens the URL and decodes it on a background thread; a stream that does not open sets
        /// the slot's error flag. The same URL already playing only takes the new handle.
        /// </summary>
        private static bool Play(Slot[] slots, int index, int handle, string url)
        {
            Slot slot = At(slots, index);
            if (slot == null)
            {
                return false;
            }

            // The same URL still decoding is not reopened; only the display target changes.
            if (url != null && url == slot.Url && slot.Thread != null && slot.Thread.IsAlive)
            {
                slot.Handle = handle;
                return true;
            }

            // Stop bumps Run and waits, so the old thread quits before this slot gets a new
            // capture.
            Stop(slot);
            slot.Url = url;
            slot.Handle = handle;
            VideoCapture capture = null;
            try
            {
                // The VideoCapture constructor can throw; the empty catch leaves capture null,
                // which counts as not opened.
                capture = string.IsNullOrEmpty(url) ? null : new VideoCapture(url);
            }
            catch (Exception)
            {
            }

            slot.Error = capture == null || !capture.IsOpened;
            if (slot.Error)
            {
                capture?.Dispose();
                return false;
            }

            // Read after Stop bumped it, so this thread's number differs from any older thread's.
            int run = slot.Run;
            // A background thread does not keep the process alive at exit.
            slot.Thread = new Thread(() => Decode(slot, capture, run)) { IsBackground = true };
            slot.Thread.Start();
            return true;
        }

        /// <summary>
        /// Keeps a clone of each frame as the slot's latest until Stop or the end of the stream,
        /// and shows it while display is on; a stream that gives no frame at all is an error.
        /// </summary>
        private static void Decode(Slot slot, VideoCapture capture, int run)
        {
            bool any = false;
            try
            {
                using (Mat frame = new Mat())
                {
                    // Ends on Stop, at the end of the stream, or on a frame with no width.
                    while (slot.Run == run && capture.Read(frame) && frame.Width > 0)
                    {
                        any = true;
                        lock (slot.Sync)
                        {
                            // Stop may bump Run between the loop test and this lock. Without this
                            // check, the old thread would store a frame after Stop had cleared the
                            // slot.
                            if (slot.Run != run)
                            {
                                break;
                            }

                            slot.Frame?.Dispose();
                            slot.Frame = frame.Clone();
                        }

                        if (slot.Display && slot.Handle != 0 && !slot.Painting)
                        {
                            // frame.Bitmap gives a new Bitmap, and Show disposes it. When Painting
                            // is true, the frame is still kept but not shown.
                            Show(slot.Handle, frame.Bitmap, slot);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The capture is disposed on this thread, whichever way the loop ended.
                capture.Dispose();
            }

            // A run that Stop ended before any frame is not an error; only the current run sets
            // the flag.
            if (!any && slot.Run == run)
            {
                slot.Error = true;
            }
        }

        private static void Stop(Slot slot)
        {
            if (slot == null)
            {
                return;
            }

            slot.Run += 1;
            // Waits up to 5 seconds for the thread; after that the slot forgets it either way.
            slot.Thread?.Join(5000);
            slot.Thread = null;
            lock (slot.Sync)
            {
                // Done under the lock so a Snapshot in progress never sees the Mat disposed under
                // it.
                slot.Frame?.Dispose();
                slot.Frame = null;
            }
        }

        /// <summary>
        /// The slot's latest frame as a 24bpp Bitmap scaled by percent; null when there is none.
        /// </summary>
        private static Bitmap Snapshot(Slot slot, int percentWidth, int percentHeight)
        {
            if (slot == null || percentWidth <= 0 || percentHeight <= 0)
            {
                return null;
            }

            lock (slot.Sync)
            {
                if (slot.Frame == null)
                {
                    return null;
                }

                using (Mat scaled = new Mat())
                {
                    // Each side is at least 1 pixel; for example 1% of a 50-pixel width gives 0,
                    // which becomes 1.
                    Size size = new Size(Math.Max(1, slot.Frame.Width * percentWidth / 100), Math.Max(1, slot.Frame.Height * percentHeight / 100));
                    CvInvoke.Resize(slot.Frame, scaled, size, 0, 0, Inter.Linear);
                    using (Bitmap bitmap = scaled.Bitmap)
                    {
                        // The Bitmap over the scaled Mat is copied, so the result stays valid
                        // after the Mat is disposed and the lock is released.
                        return To24bpp(bitmap);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the image (disposed here) as the background of the control of the handle, scaled
        /// to its client size, on the control's thread. A slot's frames go without waiting, one
        /// at a time; displayImage waits.
        /// </summary>
        private static void Show(int handle, Bitmap image, Slot slot)
        {
            // Handle 0, or a handle that belongs to no WinForms control in this process, leaves no
            // control, and the image is just disposed.
            Control control = handle == 0 ? null : Control.FromHandle((IntPtr)handle);
            if (control == null || control.IsDisposed)
            {
                image.Dispose();
                return;
            }

            Action paint = () =>
            {
                try
                {
                    Size size = control.ClientSize;
                    Image old = control.BackgroundImage;
                    control.BackgroundImageLayout = ImageLayout.None;
                    // The copy has the control's client size, at least 1x1 so a zero-sized control
                    // does not make the Bitmap constructor throw. The tag marks it as this class's
                    // own.
                    control.BackgroundImage = new Bitmap(image, Math.Max(1, size.Width), Math.Max(1, size.Height)) { Tag = painted };
                    // Only backgrounds this class set are disposed; an image the host put there
                    // stays alive.
                    if (old != null && old.Tag == painted)
                    {
                        old.Dispose();
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    image.Dispose();
                    if (slot != null)
                    {
                        slot.Painting = false;
                    }
                }
            };
            try
            {
                // Already on the control's thread, so paint runs at once.
                if (!control.InvokeRequired)
                {
                    paint();
                }
                else if (slot == null)
                {
                    control.Invoke(paint);
                }
                else
                {
                    // Set before queuing and cleared in paint's finally, so at most one frame per
                    // slot waits on the UI thread.
                    slot.Painting = true;
                    control.BeginInvoke(paint);
                }
            }
            catch (Exception)
            {
                // When queuing throws, paint never runs, so the image and the Painting flag are
                // cleaned up here.
                image.Dispose();
                if (slot != null)
                {
                    slot.Painting = false;
                }
            }
        }
    }
}
