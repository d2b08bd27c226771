/*
 * Holds engine-wide settings, the public plate detector, and the RSA helpers used for licensing.
 * EngineSettings is a static store read through getters, and only five of its values have setters.
 * A DetectPlates instance checks and registers a usage in its constructor. Its methods are then
 * called in order: LoadImg fills the shared image field, ProcessImage crops it and hands the
 * instance to PlateSearch.Run, and GetPlateImage cuts plateRoi out of that image. LicenseContext
 * raises blocks of data against the key numbers held by an RsaCipher. PlateCandidate and
 * ContextHolder keep references to the images they are given.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Numerics;
using System.Security.Cryptography;
using AI.ANPR;
using Anpr.Engine;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;

namespace Anpr.Engine
{
    /// <summary>
    /// Every field is private and static, and the class has no field initializers or static
    /// constructor. A value therefore changes only through one of its five setters. Every other
    /// field keeps false, zero or null as far as this class goes.
    /// </summary>
    internal static class EngineSettings
    {
        private static bool optionFlag01;

        private static bool optionFlag02;

        private static bool optionFlag03;

        private static bool optionFlag04;

        private static bool optionFlag05;

        private static bool optionFlag06;

        private static bool optionFlag07;

        private static bool optionFlag08;

        private static bool optionFlag09;

        private static bool optionFlag10;

        private static bool optionFlag11;

        private static bool optionFlag12;

        private static bool optionFlag13;

        private static double factor01;

        private static double sharpness;

        private static int parameter01;

        private static int parameter02;

        /// <summary>
        /// The getter returns this array itself, not a copy, so a caller that writes into it
        /// changes what every later caller reads. No code in this class assigns it.
        /// </summary>
        private static int[] areaTable01;

        /// <summary>
        /// Like areaTable01, this is handed out by reference through its getter, so writes by one
        /// caller are seen by all.
        /// </summary>
        private static int[] areaTable02;

        private static int parameter03;

        private static int parameter04;

        private static int parameter05;

        private static int parameter06;

        private static int parameter07;

        private static int parameter08;

        private static double factor02;

        private static int parameter09;

        private static double factor03;

        private static int parameter10;

        private static double factor04;

        private static double factor05;

        private static double factor06;

        private static int parameter11;

        private static int parameter12;

        private static int parameter13;

        private static MCvScalar color01;

        private static MCvScalar color02;

        private static MCvScalar color03;

        private static MCvScalar color04;

        private static int hueBins;

        private static int satBins;

        private static int valBins;

        private static double factor07;

        private static double factor08;

        private static int cropTop;

        private static int cropBottom;

        private static double factor09;

        private static double factor10;

        private static double factor11;

        private static double factor12;

        private static double factor13;

        private static double factor14;

        private static double factor15;

        private static int dilateSteps;

        private static double factor16;

        private static double factor17;

        private static double factor18;

        private static double factor19;

        private static double factor20;

        private static double factor21;

        private static double factor22;

        private static double factor23;

        private static double factor24;

        private static double factor25;

        private static double factor26;

        private static int passCount;

        private static int passLimit;

        private static int retryCount;

        private static int timeoutTicks;

        /// <summary>
        /// The DetectPlates constructor compares this against two literals to choose the vehicle
        /// type. It has no setter here.
        /// </summary>
        private static int frameIndex;

        private static double factor27;

        private static bool switch01;

        private static bool switch02;

        private static bool switch03;

        private static bool switch04;

        /// <summary>
        /// Both name lists are returned by reference, so element writes through a getter change the
        /// shared array.
        /// </summary>
        private static string[] nameList01;

        private static string[] nameList02;

        private static string text01;

        private static string text02;

        private static string text03;

        private static string text04;

        /// <summary>
        /// Written only by SetIsLicensed. Readers see the last value stored, and the class adds no
        /// locking around it.
        /// </summary>
        private static bool isLicensed;

        private static StatusFlag status;

        private static DateTime startTime;

        private static int revision;

        public static bool GetOptionFlag01()
        {
            return optionFlag01;
        }

        public static bool GetOptionFlag02()
        {
            return optionFlag02;
        }

        public static bool GetOptionFlag03()
        {
            return optionFlag03;
        }

        public static bool GetOptionFlag04()
        {
            return optionFlag04;
        }

        public static bool GetOptionFlag05()
        {
            return optionFlag05;
        }

        public static bool GetOptionFlag06()
        {
            return optionFlag06;
        }

        public static bool GetOptionFlag07()
        {
            return optionFlag07;
        }

        public static bool GetOptionFlag08()
        {
            return optionFlag08;
        }

        public static bool GetOptionFlag09()
        {
            return optionFlag09;
        }

        public static bool GetOptionFlag10()
        {
            return optionFlag10;
        }

        public static bool GetOptionFlag11()
        {
            return optionFlag11;
        }

        public static bool GetOptionFlag12()
        {
            return optionFlag12;
        }

        public static bool GetOptionFlag13()
        {
            return optionFlag13;
        }

        public static double GetFactor01()
        {
            return factor01;
        }

        public static double GetSharpness()
        {
            return sharpness;
        }

        /// <summary>
        /// Stores the value as given, with no range check, so every reader of GetSharpness gets the
        /// raw number.
        /// </summary>
        public static void SetSharpness(double value)
        {
            sharpness = value;
        }

        public static int GetParameter01()
        {
            return parameter01;
        }

        public static int GetParameter02()
        {
            return parameter02;
        }

        public static int[] GetAreaTable01()
        {
            return areaTable01;
        }

        public static int[] GetAreaTable02()
        {
            return areaTable02;
        }

        public static int GetParameter03()
        {
            return parameter03;
        }

        public static int GetParameter04()
        {
            return parameter04;
        }

        public static int GetParameter05()
        {
            return parameter05;
        }

        public static int GetParameter06()
        {
            return parameter06;
        }

        public static int GetParameter07()
        {
            return parameter07;
        }

        public static int GetParameter08()
        {
            return parameter08;
        }

        public static double GetFactor02()
        {
            return factor02;
        }

        public static int GetParameter09()
        {
            return parameter09;
        }

        public static double GetFactor03()
        {
            return factor03;
        }

        public static int GetParameter10()
        {
            return parameter10;
        }

        public static double GetFactor04()
        {
            return factor04;
        }

        public static double GetFactor05()
        {
            return factor05;
        }

        public static double GetFactor06()
        {
            return factor06;
        }

        public static int GetParameter11()
        {
            return parameter11;
        }

        public static int GetParameter12()
        {
            return parameter12;
        }

        public static int GetParameter13()
        {
            return parameter13;
        }

        public static MCvScalar GetColor01()
        {
            return color01;
        }

        public static MCvScalar GetColor02()
        {
            return color02;
        }

        public static MCvScalar GetColor03()
        {
            return color03;
        }

        public static MCvScalar GetColor04()
        {
            return color04;
        }

        public static int GetHueBins()
        {
            return hueBins;
        }

        public static int GetSatBins()
        {
            return satBins;
        }

        public static int GetValBins()
        {
            return valBins;
        }

        public static double GetFactor07()
        {
            return factor07;
        }

        public static double GetFactor08()
        {
            return factor08;
        }

        public static int GetCropTop()
        {
            return cropTop;
        }

        public static int GetCropBottom()
        {
            return cropBottom;
        }

        public static double GetFactor09()
        {
            return factor09;
        }

        public static double GetFactor10()
        {
            return factor10;
        }

        public static double GetFactor11()
        {
            return factor11;
        }

        public static double GetFactor12()
        {
            return factor12;
        }

        public static double GetFactor13()
        {
            return factor13;
        }

        public static double GetFactor14()
        {
            return factor14;
        }

        public static double GetFactor15()
        {
            return factor15;
        }

        public static int GetDilateSteps()
        {
            return dilateSteps;
        }

        public static double GetFactor16()
        {
            return factor16;
        }

        public static double GetFactor17()
        {
            return factor17;
        }

        public static double GetFactor18()
        {
            return factor18;
        }

        public static double GetFactor19()
        {
            return factor19;
        }

        public static double GetFactor20()
        {
            return factor20;
        }

        public static double GetFactor21()
        {
            return factor21;
        }

        public static double GetFactor22()
        {
            return factor22;
        }

        public static double GetFactor23()
        {
            return factor23;
        }

        public static double GetFactor24()
        {
            return factor24;
        }

        public static double GetFactor25()
        {
            return factor25;
        }

        public static double GetFactor26()
        {
            return factor26;
        }

        public static int GetPassCount()
        {
            return passCount;
        }

        public static void SetPassCount(int value)
        {
            passCount = value;
        }

        public static int GetPassLimit()
        {
            return passLimit;
        }

        public static void SetPassLimit(int value)
        {
            passLimit = value;
        }

        public static int GetRetryCount()
        {
            return retryCount;
        }

        public static void SetRetryCount(int value)
        {
            retryCount = value;
        }

        public static int GetTimeoutTicks()
        {
            return timeoutTicks;
        }

        public static int GetFrameIndex()
        {
            return frameIndex;
        }

        public static double GetFactor27()
        {
            return factor27;
        }

        public static bool GetSwitch01()
        {
            return switch01;
        }

        public static bool GetSwitch02()
        {
            return switch03;
        }

        public static bool GetSwitch03()
        {
            return switch02;
        }

        public static bool GetSwitch04()
        {
            return switch04;
        }

        public static string[] GetNameList01()
        {
            return nameList01;
        }

        public static string[] GetNameList02()
        {
            return nameList02;
        }

        public static string GetText01()
        {
            return text01;
        }

        public static string GetText02()
        {
            return text02;
        }

        public static string GetText03()
        {
            return text03;
        }

        public static string GetText04()
        {
            return text04;
        }

        public static bool GetIsLicensed()
        {
            return isLicensed;
        }

        public static void SetIsLicensed(bool value)
        {
            isLicensed = value;
        }

        public static StatusFlag GetStatus()
        {
            return status;
        }

        public static DateTime GetStartTime()
        {
            return startTime;
        }

        public static int GetRevision()
        {
            return revision;
        }
    }
}

namespace AI.ANPR
{
    /// <summary>
    /// Represents methods and properties that allow you to detect all plates from a picture.
    /// </summary>
    public partial class DetectPlates
    {
        /// <summary>
        /// This is the working image. LoadImg replaces it and ProcessImage narrows it to a
        /// sub-region, while GetOriginalImage and GetPlateImage read from it. imageWidth and
        /// imageHeight must be refreshed whenever it changes, because ProcessImage computes its
        /// crop from them.
        /// </summary>
        private Mat image;

        private Mat stageImage1;

        private Mat stageImage2;

        private Mat stageImage3;

        private Mat stageImage4;

        private int imageWidth;

        private int imageHeight;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int returnCode;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string plateString;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long processTime;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EnumVehicleType vehicleType;

        /// <summary>
        /// The plate region is in the coordinates of image as it stands after ProcessImage.
        /// GetPlateImage checks it against that image's size before cropping.
        /// </summary>
        private Rectangle plateRoi;

        /// <summary>
        /// The field initializers for minRatio, maxRatio and usageLimit run before this body, so
        /// the three lines below replace the initializer values; the other constructor keeps them.
        /// The vehicle type comes from the frame index setting, which is compared against two
        /// literals with a third literal as the fallback.
        /// </summary>
        public DetectPlates()
        {
            minRatio = Literals.GetDouble(13396);
            maxRatio = Literals.GetDouble(13404);
            usageLimit = Literals.GetInt(13412);
            if (EngineSettings.GetFrameIndex() == Literals.GetInt(13416))
            {
                this.VehicleType = (EnumVehicleType)Literals.GetInt(13420);
            }
            else
            {
                if (EngineSettings.GetFrameIndex() == Literals.GetInt(13424))
                {
                    this.VehicleType = (EnumVehicleType)Literals.GetInt(13428);
                }
                else
                {
                    this.VehicleType = (EnumVehicleType)Literals.GetInt(13432);
                }
            }

            // Initial runs last. If it throws, no instance reaches the caller and no use is
            // registered.
            this.Initial();
        }

        /// <summary>
        /// This initial value survives only when the vehicle-type constructor is used, because the
        /// parameterless constructor overwrites it, as it does maxRatio.
        /// </summary>
        private double minRatio = Literals.GetDouble(13436);

        private double maxRatio = Literals.GetDouble(13444);

        /// <summary>
        /// Both constructors end in Initial, which assigns usageLimit again, so this starting value
        /// is replaced before any caller sees the object.
        /// </summary>
        private int usageLimit = Literals.GetInt(13452);

        /// <summary>
        /// Initializes a new instance of the <see cref="T:AI.ANPR.DetectPlates" /> class and with specified vehicle type.
        /// </summary>
        /// <param name="vehicleType">vehicle type, <see cref="T:AI.ANPR.EnumVehicleType" /></param>
        public DetectPlates(EnumVehicleType vehicleType)
        {
            // The caller's vehicle type is used as given, and the frame index setting is not
            // consulted.
            this.VehicleType = vehicleType;
            this.Initial();
        }

        /// <summary>
        /// Gets whether the license key is OK.
        /// </summary>
        public bool keyStatus
        {
            // The value is read from ANPRKernel on every access; the instance caches nothing.
            get
            {
                return ANPRKernel.KeyLoad;
            }
        }

        /// <summary>
        /// Gets return code.
        /// </summary>
        public int ReturnCode
        {
            // Only code inside DetectPlates can assign the result properties; callers can only
            // read them.
            get => returnCode;
            private set => returnCode = value;
        }

        /// <summary>
        /// Gets plate string returned by OCRed. 
        /// </summary>
        public string PlateString
        {
            get => plateString;
            private set => plateString = value;
        }

        /// <summary>
        /// Gets process time in millisecond.
        /// </summary>
        public long ProcessTime
        {
            get => processTime;
            private set => processTime = value;
        }

        /// <summary>
        /// Gets and sets vehicle type. 
        /// </summary>
        public EnumVehicleType VehicleType
        {
            get => vehicleType;
            set => vehicleType = value;
        }

        /// <summary>
        /// Gets the original image ROI of plate in original image.
        /// </summary>
        public Rectangle PlateROI
        {
            // Rectangle is a struct, so callers receive a copy and cannot move the stored region
            // through this property.
            get
            {
                return plateRoi;
            }
        }

        /// <summary>
        /// The usage check comes before RegisterUse, so a rejected construction throws without
        /// counting a use. usageLimit is derived from the count read before this instance
        /// registers. For example, a count of 4 gives Round(4 plus the literal), not Round(5 plus
        /// the literal).
        /// </summary>
        private void Initial()
        {
            bool flag = (int)ANPRKernel.LicenseMode == Literals.GetInt(13068);
            if (flag)
            {
                // The comparison is strictly greater, so a usage count equal to the literal still
                // passes.
                bool flag2 = ANPRKernel.UsageCount > Literals.GetInt(13072);
                if (flag2)
                {
                    throw ExceptionFactory.Create(StringTable.Get(5692));
                }
            }

            this.usageLimit = LicenseState.Round(ANPRKernel.UsageCount + Literals.GetInt(13076));
            ANPRKernel.RegisterUse();
        }

        /// <summary>
        /// Loads the Bitmap in preparation for another method to do visual proesess.
        /// </summary>
        /// <param name="bmp">Original image.</param>
        public void LoadImg(Bitmap bmp)
        {
            // The method works on a clone so that locking and disposing happen on its own copy.
            // The caller's bitmap stays untouched and remains owned by the caller.
            Bitmap bitmap = (Bitmap)bmp.Clone();
            // The lock covers the bitmap's full width and height and uses the bitmap's own pixel
            // format, so no format conversion happens while locking.
            Rectangle rectangle = new Rectangle(Literals.GetInt(13080), Literals.GetInt(13084), bitmap.Width, bitmap.Height);
            BitmapData bitmapdata = bitmap.LockBits(rectangle, (ImageLockMode)Literals.GetInt(13088), bitmap.PixelFormat);
            IntPtr scan = bitmapdata.Scan0;
            // Stride is the byte length of one row including padding, which can exceed width times
            // bytes per pixel. Passing it to Mat keeps each row starting at the right address.
            int stride = bitmapdata.Stride;
            // Each recognised pixel format selects a depth and channel count for a Mat that points
            // straight at the locked buffer.
            if ((int)bitmap.PixelFormat == Literals.GetInt(13092))
            {
                this.image = new Mat(bitmap.Height, bitmap.Width, (DepthType)Literals.GetInt(13096), Literals.GetInt(13100), scan, stride);
            }
            else
            {
                if ((int)bitmap.PixelFormat == Literals.GetInt(13104))
                {
                    this.image = new Mat(bitmap.Height, bitmap.Width, (DepthType)Literals.GetInt(13108), Literals.GetInt(13112), scan, stride);
                }
                else
                {
                    if ((int)bitmap.PixelFormat == Literals.GetInt(13116))
                    {
                        this.image = new Mat(bitmap.Height, bitmap.Width, (DepthType)Literals.GetInt(13120), Literals.GetInt(13124), scan, stride);
                    }
                    else
                    {
                        if ((int)bitmap.PixelFormat == Literals.GetInt(13128))
                        {
                            this.image = new Mat(bitmap.Height, bitmap.Width, (DepthType)Literals.GetInt(13132), Literals.GetInt(13136), scan, stride);
                        }
                        else
                        {
                            // A format matching none of the listed literals ends here. The lock is
                            // released and the clone disposed before throwing, and image keeps
                            // whatever it held before.
                            if ((int)bitmap.PixelFormat != Literals.GetInt(13140))
                            {
                                bitmap.UnlockBits(bitmapdata);
                                bitmap.Dispose();
                                throw new Exception(StringTable.Get(1268));
                            }

                            this.image = new Mat(bitmap.Height, bitmap.Width, (DepthType)Literals.GetInt(13144), Literals.GetInt(13148), scan, stride);
                        }
                    }
                }
            }

            // The conversion only runs when there are more channels than the literal allows.
            // Source and destination are the same Mat, so it writes new pixels of its own; any
            // other image is cloned, so none keeps the bitmap copy's pixels.
            if (this.image.NumberOfChannels > Literals.GetInt(13152))
            {
                CvInvoke.CvtColor(this.image, this.image, (ColorConversion)Literals.GetInt(13156), Literals.GetInt(13160));
            }
            else
            {
                Mat shared = this.image;
                this.image = shared.Clone();
                shared.Dispose();
            }

            // Unlocking must wait until after the conversion or clone, because until then image
            // reads its pixels from the locked buffer that is released here.
            bitmap.UnlockBits(bitmapdata);
            bitmap.Dispose();
            // The cached size is taken after the conversion, and it is what ProcessImage crops
            // against.
            this.imageWidth = this.image.Width;
            this.imageHeight = this.image.Height;
        }

        /// <summary>
        /// Loads the file in preparation for another method to do visual proesess.
        /// </summary>
        /// <param name="fileName">The image file name</param>
        public void LoadImg(string fileName)
        {
            try
            {
                // Any exception from reading is replaced by a plain Exception that carries only
                // the message, so callers lose the original exception type and stack trace.
                this.image = CvInvoke.Imread(fileName, (LoadImageType)Literals.GetInt(13164));
            }
            catch (Exception origEx)
            {
                throw new Exception(origEx.Message);
            }

            // When image comes back null, the cached width and height keep the values from the
            // previous load.
            if (this.image != null)
            {
                this.imageWidth = this.image.Width;
                this.imageHeight = this.image.Height;
            }
        }

        /// <summary>
        /// Gets the current image.
        /// </summary>
        /// <returns>The image as Bitmap, or null when it cannot be converted.</returns>
        public Bitmap GetOriginalImage()
        {
            try
            {
                // The caller receives a clone that it owns and must dispose. Any failure,
                // including no image being loaded yet, is swallowed and returned as null.
                return (Bitmap)this.image.Bitmap.Clone();
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Cut the limited useless area of image. 
        /// </summary>
        /// <param name="topOffset">The offset value start from up.</param>
        /// <param name="bottomOffset">The offset value start from down.</param>
        /// <param name="leftOffset">The offset value start from left.</param>
        /// <param name="rightOffset">The offset value start from right.</param>
        public void ProcessImage(int topOffset, int bottomOffset, int leftOffset, int rightOffset)
        {
            // The offsets shrink the current image from each side. For example, a 1920 by 1080
            // image with top 100, bottom 80, left 0 and right 0 gives Rectangle(0, 100, 1920,
            // 900). The offsets apply to the current image, so a second call crops the already
            // cropped image again.
            Rectangle rectangle = new Rectangle(leftOffset, topOffset, this.imageWidth - leftOffset - rightOffset, this.imageHeight - topOffset - bottomOffset);
            // The new Mat is a region of the old one and shares its pixel data rather than copying
            // it.
            this.image = new Mat(this.image, rectangle);
            this.imageWidth = this.image.Width;
            this.imageHeight = this.image.Height;
            // The search runs only after the size fields are refreshed, since it receives the
            // whole instance together with the cropped image.
            PlateSearch.Run(this);
        }

        /// <summary>
        /// Gets the ROI image of plate in original image,you should call this method after using <see cref="M:AI.ANPR.DetectPlates.LoadImg(System.Drawing.Bitmap)" /> and  <see cref="M:AI.ANPR.DetectPlates.ProcessImage(System.Int32,System.Int32,System.Int32,System.Int32)" />.
        /// </summary>
        /// <returns></returns>
        public Bitmap GetPlateImage()
        {
            Bitmap result;
            // This first literal gate returns null before plateRoi is examined at all.
            if (Literals.GetInt(13300) != 0)
            {
                result = null;
            }
            else
            {
                bool hasSize;
                // A zero-width region falls back to a literal to decide whether to continue.
                // Otherwise the height is compared as unsigned, so a negative height counts as a
                // very large value and passes this test.
                if (this.PlateROI.Width != 0)
                {
                    hasSize = (uint)this.PlateROI.Height > (uint)Literals.GetInt(13304);
                }
                else
                {
                    hasSize = Literals.GetInt(13308) != 0;
                }

                if (hasSize)
                {
                    // The size and bounds checks below read plateRoi, while the crop further down
                    // uses PlateROI. Each check that fails makes the method return null.
                    if (this.plateRoi.Width < Literals.GetInt(13312))
                    {
                        result = null;
                    }
                    else
                    {
                        if (this.plateRoi.Height < Literals.GetInt(13316))
                        {
                            result = null;
                        }
                        else
                        {
                            // Each bounds test turns its comparison into 1 or 0 and returns null
                            // when that matches the literal. This checks the region's right and
                            // bottom edges against the current image's size.
                            if ((this.plateRoi.Right < this.image.Width ? 1 : 0) == Literals.GetInt(13320))
                            {
                                result = null;
                            }
                            else
                            {
                                if ((this.plateRoi.Bottom < this.image.Height ? 1 : 0) == Literals.GetInt(13324))
                                {
                                    result = null;
                                }
                                else
                                {
                                    // The crop shares pixels with image, but the Bitmap is cloned,
                                    // so the caller receives its own copy.
                                    Mat mat = new Mat(this.image, this.PlateROI);
                                    result = (Bitmap)mat.Bitmap.Clone();
                                }
                            }
                        }
                    }
                }
                else
                {
                    result = null;
                }
            }

            return result;
        }
    }
}

namespace Anpr.Engine
{
    /// <summary>
    /// The static members are shared by every instance and set once, when the type is first used.
    /// Each instance ties one RsaCipher to its own random number generator and to a CRT option.
    /// </summary>
    internal sealed class LicenseContext
    {
        /// <summary>
        /// expiryTime is measured from the clock reading at the moment the type is first touched,
        /// not from a fixed point, so it differs from run to run.
        /// </summary>
        static LicenseContext()
        {
            ProductTag = StringTable.Get(6761);
            debugMode = Literals.GetInt(14372) != 0;
            status = (StatusFlag)Literals.GetInt(14376);
            DateTime dateTime = Clock.Now();
            expiryTime = DateOffset.Add(ref dateTime, Literals.GetDouble(14380));
            limit = Literals.GetInt(14388);
        }

        /// <summary>
        /// This field is public and writable, so any code that can see the class can replace the
        /// tag after it is set.
        /// </summary>
        public static string ProductTag;

        private static bool debugMode;

        private static StatusFlag status;

        private static DateTime expiryTime;

        private static int limit;

        private RsaCipher cipher;

        private RNGCryptoServiceProvider random;

        /// <summary>
        /// Read and written through UseCRTForPublicDecryption. arj does not consult it and always
        /// uses the plain exponent.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool useCrtForPublicDecryption;

        /// <summary>
        /// The given cipher is kept as is, not copied, so a hash change made through ApplyHashMode
        /// is seen by every holder of that cipher.
        /// </summary>
        public LicenseContext(RsaCipher cipher)
        {
            random = new RNGCryptoServiceProvider();
            this.cipher = cipher;
            // CrtOption.Apply receives the instance last, after cipher and random are both set.
            CrtOption.Apply(this, Literals.GetInt(14364) != 0);
        }

        public LicenseContext(string key, int keySize)
        {
            random = new RNGCryptoServiceProvider();
            // Here the cipher is built from the key string and size, so this instance is its only
            // holder.
            cipher = BigNumbers.FromKey(key, keySize);
            CrtOption.Apply(this, Literals.GetInt(14368) != 0);
        }

        public bool UseCRTForPublicDecryption
        {
            get => useCrtForPublicDecryption;
            set => useCrtForPublicDecryption = value;
        }

        public static bool IsDebugMode()
        {
            return debugMode;
        }

        public static void SetDebugMode(bool value)
        {
            debugMode = value;
        }

        public static StatusFlag GetStatus()
        {
            return status;
        }

        public static DateTime GetExpiryTime()
        {
            return expiryTime;
        }

        public static int GetLimit()
        {
            return limit;
        }

        /// <summary>
        /// This changes the hash on the shared cipher object; SetHashMode decides which modes
        /// actually change anything.
        /// </summary>
        public void ApplyHashMode(RsaCipher.CryptoHashMode mode)
        {
            cipher.SetHashMode(mode);
        }

        /// <summary>
        /// RSA decryption block by block: each block of the key's size is raised to the public
        /// exponent (or the private one) modulo the modulus. With removePadding, the PKCS#1 padding
        /// (00, 01 or 02, filler, 00) is taken off each block.
        /// </summary>
        public byte[] arj(byte[] data, bool usePrivateKey, bool removePadding)
        {
            // Suppose the key is 128 bytes and the data is 300 bytes. The loop then reads blocks
            // of 128, 128 and 44 bytes, and each decrypted value is written back as a size-byte
            // array. Empty data skips the loop and returns an empty array.
            int size = cipher.GetKeySizeBytes();
            // The flag picks only the exponent. The modulus is the same either way, and no CRT
            // values are used.
            BigInteger exponent = usePrivateKey ? cipher.GetPrivateExponent() : cipher.GetPublicExponent();
            List<byte> result = new List<byte>();
            for (int start = 0; start < data.Length; start += size)
            {
                // The last block is shorter than size when the data length is not a multiple of
                // it.
                byte[] block = new byte[Math.Min(size, data.Length - start)];
                Array.Copy(data, start, block, 0, block.Length);
                // Each block is treated as an independent number; no state carries from one block
                // to the next.
                BigInteger value = BigInteger.ModPow(BigNumbers.FromBytes(block, true), exponent, cipher.GetModulus());
                byte[] plain = BigNumbers.ToBytes(value, size);
                int first = 0;
                if (removePadding)
                {
                    // The search looks for the first zero byte from index 2 onward. For example,
                    // 00 02 AA BB 00 48 49 finds the zero at index 4, so first is 5 and the block
                    // yields 48 49. With no zero, IndexOf gives -1, first becomes 0, and the check
                    // below throws.
                    first = Array.IndexOf(plain, (byte)0, 2) + 1;
                    // A block is rejected unless it starts with 00, then 01 or 02, and contains a
                    // separating zero.
                    if (plain[0] != 0 || (plain[1] != 1 && plain[1] != 2) || first == 0)
                    {
                        throw new CryptographicException("Bad padding.");
                    }
                }
                // Bytes are copied from first to the end of the block. Without padding removal,
                // first is 0 and the whole size-byte block is kept, leading zeros included.
                for (int i = first; i < size; i += 1)
                {
                    result.Add(plain[i]);
                }
            }
            return result.ToArray();
        }
    }

    /// <summary>
    /// Holds one RSA key as BigInteger parts, plus a hash algorithm and three flags. Each
    /// constructor fills only the parts it is given, and the rest keep BigInteger's default of
    /// zero. Every constructor first sets the hash and the flags, and most then set the same flags
    /// again from other literals, so the later assignment is the one that holds.
    /// </summary>
    internal sealed class RsaCipher
    {
        private int keySizeBytes;

        private BigInteger modulus;

        private BigInteger primeP;

        private BigInteger primeQ;

        private BigInteger exponentP;

        private BigInteger exponentQ;

        private BigInteger coefficient;

        private BigInteger publicExponent;

        private BigInteger privateExponent;

        private HashAlgorithm hashAlgorithm;

        private int hashOffset;

        private bool optionEnabled;

        private bool paddingEnabled;

        private bool keyComplete;

        public RsaCipher(RSAParameters parameters, int keySize)
        {
            hashAlgorithm = DefaultHash.Create();
            hashOffset = Literals.GetInt(14420);
            optionEnabled = Literals.GetInt(14424) != 0;
            paddingEnabled = Literals.GetInt(14428) != 0;
            keyComplete = Literals.GetInt(14432) != 0;
            // keySize is divided by a literal to get the block size that LicenseContext.arj uses
            // for each chunk. Integer division drops any remainder.
            keySizeBytes = keySize / Literals.GetInt(14436);
            // RSAParameters holds each key number as a big-endian byte array, which BigNumbers
            // turns into a BigInteger.
            publicExponent = BigNumbers.FromBytes(parameters.Exponent, Literals.GetInt(14440) != 0);
            privateExponent = BigNumbers.FromBytes(parameters.D, Literals.GetInt(14444) != 0);
            modulus = BigNumbers.FromBytes(parameters.Modulus, Literals.GetInt(14448) != 0);
            primeP = BigNumbers.FromBytes(parameters.P, Literals.GetInt(14452) != 0);
            primeQ = BigNumbers.FromBytes(parameters.Q, Literals.GetInt(14456) != 0);
            exponentP = BigNumbers.FromBytes(parameters.DP, Literals.GetInt(14460) != 0);
            exponentQ = BigNumbers.FromBytes(parameters.DQ, Literals.GetInt(14464) != 0);
            coefficient = BigNumbers.FromBytes(parameters.InverseQ, Literals.GetInt(14468) != 0);
            // These three flags were already set at the top of the constructor, and these later
            // values replace them.
            optionEnabled = Literals.GetInt(14472) != 0;
            keyComplete = Literals.GetInt(14476) != 0;
            paddingEnabled = Literals.GetInt(14480) != 0;
        }

        /// <summary>
        /// This constructor takes the public key only, so privateExponent and the CRT parts stay
        /// zero.
        /// </summary>
        public RsaCipher(byte[] modulusBytes, byte[] exponentBytes, int keySize)
        {
            hashAlgorithm = DefaultHash.Create();
            hashOffset = Literals.GetInt(14484);
            optionEnabled = Literals.GetInt(14488) != 0;
            paddingEnabled = Literals.GetInt(14492) != 0;
            keyComplete = Literals.GetInt(14496) != 0;
            keySizeBytes = keySize / Literals.GetInt(14500);
            publicExponent = BigNumbers.FromBytes(exponentBytes, Literals.GetInt(14504) != 0);
            modulus = BigNumbers.FromBytes(modulusBytes, Literals.GetInt(14508) != 0);
            keyComplete = Literals.GetInt(14512) != 0;
        }

        /// <summary>
        /// This constructor adds the private exponent, but the primes, CRT exponents and
        /// coefficient stay zero.
        /// </summary>
        public RsaCipher(byte[] modulusBytes, byte[] exponentBytes, byte[] privateExponentBytes, int keySize)
        {
            hashAlgorithm = DefaultHash.Create();
            hashOffset = Literals.GetInt(14516);
            optionEnabled = Literals.GetInt(14520) != 0;
            paddingEnabled = Literals.GetInt(14524) != 0;
            keyComplete = Literals.GetInt(14528) != 0;
            keySizeBytes = keySize / Literals.GetInt(14532);
            publicExponent = BigNumbers.FromBytes(exponentBytes, Literals.GetInt(14536) != 0);
            modulus = BigNumbers.FromBytes(modulusBytes, Literals.GetInt(14540) != 0);
            privateExponent = BigNumbers.FromBytes(privateExponentBytes, Literals.GetInt(14544) != 0);
            keyComplete = Literals.GetInt(14548) != 0;
            paddingEnabled = Literals.GetInt(14552) != 0;
        }

        public RsaCipher(byte[] modulusBytes, byte[] exponentBytes, byte[] privateExponentBytes, byte[] primePBytes, byte[] primeQBytes, byte[] exponentPBytes, byte[] exponentQBytes, byte[] coefficientBytes, int keySize)
        {
            hashAlgorithm = DefaultHash.Create();
            hashOffset = Literals.GetInt(14556);
            optionEnabled = Literals.GetInt(14560) != 0;
            paddingEnabled = Literals.GetInt(14564) != 0;
            keyComplete = Literals.GetInt(14568) != 0;
            keySizeBytes = keySize / Literals.GetInt(14572);
            publicExponent = BigNumbers.FromBytes(exponentBytes, Literals.GetInt(14576) != 0);
            modulus = BigNumbers.FromBytes(modulusBytes, Literals.GetInt(14580) != 0);
            privateExponent = BigNumbers.FromBytes(privateExponentBytes, Literals.GetInt(14584) != 0);
            primeP = BigNumbers.FromBytes(primePBytes, Literals.GetInt(14588) != 0);
            primeQ = BigNumbers.FromBytes(primeQBytes, Literals.GetInt(14592) != 0);
            exponentP = BigNumbers.FromBytes(exponentPBytes, Literals.GetInt(14596) != 0);
            exponentQ = BigNumbers.FromBytes(exponentQBytes, Literals.GetInt(14600) != 0);
            coefficient = BigNumbers.FromBytes(coefficientBytes, Literals.GetInt(14604) != 0);
            optionEnabled = Literals.GetInt(14608) != 0;
            keyComplete = Literals.GetInt(14612) != 0;
            paddingEnabled = Literals.GetInt(14616) != 0;
        }

        /// <summary>
        /// The mode is derived from the type name of the current hash object rather than stored.
        /// Three strings are matched in turn, the first match wins, and an unmatched name gives the
        /// literal default.
        /// </summary>
        public CryptoHashMode GetHashMode()
        {
            CryptoHashMode result = (CryptoHashMode)Literals.GetInt(14392);
            string text = TypeName.Get(TypeOf.Get(hashAlgorithm));
            string left = text;
            if (Sentinel20.Matches(left, StringTable.Get(6828)))
            {
                result = (CryptoHashMode)Literals.GetInt(14396);
            }
            else if (Sentinel20.Matches(left, StringTable.Get(6837)))
            {
                result = (CryptoHashMode)Literals.GetInt(14400);
            }
            else if (Sentinel20.Matches(left, StringTable.Get(6850)))
            {
                result = (CryptoHashMode)Literals.GetInt(14404);
            }

            return result;
        }

        /// <summary>
        /// Each handled mode replaces the hash object and its offset together. Extended, and any
        /// value outside the named members, matches no case, so the previous hash and offset stay
        /// as they were.
        /// </summary>
        public void SetHashMode(CryptoHashMode mode)
        {
            switch (mode)
            {
                case CryptoHashMode.Unspecified:
                    hashAlgorithm = DefaultHash.Create();
                    hashOffset = Literals.GetInt(14408);
                    break;
                case CryptoHashMode.Legacy:
                    hashAlgorithm = LegacyHash.Create();
                    hashOffset = Literals.GetInt(14412);
                    break;
                case CryptoHashMode.Standard:
                    hashAlgorithm = StandardHash.Create();
                    hashOffset = Literals.GetInt(14416);
                    break;
            }
        }

        public bool IsOptionEnabled()
        {
            return optionEnabled;
        }

        public bool IsPaddingEnabled()
        {
            return paddingEnabled;
        }

        public bool IsKeyComplete()
        {
            return keyComplete;
        }

        public int GetKeySizeBytes()
        {
            return keySizeBytes;
        }

        public BigInteger GetModulus()
        {
            return modulus;
        }

        /// <summary>
        /// The offset always belongs to the hash set alongside it, because every constructor and
        /// SetHashMode assign the pair together.
        /// </summary>
        public int GetHashOffset()
        {
            return hashOffset;
        }

        public BigInteger GetPrimeP()
        {
            return primeP;
        }

        public BigInteger GetPrimeQ()
        {
            return primeQ;
        }

        public BigInteger GetExponentP()
        {
            return exponentP;
        }

        public BigInteger GetExponentQ()
        {
            return exponentQ;
        }

        public BigInteger GetCoefficient()
        {
            return coefficient;
        }

        public BigInteger GetPublicExponent()
        {
            return publicExponent;
        }

        public BigInteger GetPrivateExponent()
        {
            return privateExponent;
        }

        /// <summary>
        /// Only the first three members have a case in SetHashMode.
        /// </summary>
        public enum CryptoHashMode
        {
            Unspecified = 0,
            Legacy = 1,
            Standard = 2,
            Extended = 3,
        }
    }

    internal sealed partial class BigNumbers
    {
        public BigNumbers()
        {
        }
    }

    /// <summary>
    /// Keeps the images reference it is given and exposes nothing about it.
    /// </summary>
    internal sealed class ContextHolder
    {
        public ContextHolder(PlateImages images)
        {
            this.images = images;
        }

        private PlateImages images;
    }

    internal sealed class PlateCandidate
    {
        /// <summary>
        /// vehicleType is first set from a literal and then overwritten by the argument, so the
        /// argument wins. Width and height come from work, not original. The Mats are stored by
        /// reference, not cloned, so the candidate shares them with the caller and sees later
        /// changes. Plates is not assigned here and stays null, while results starts as an empty
        /// list and resultImage stays null.
        /// </summary>
        public PlateCandidate(Mat original, Mat work, Mat mask, EnumVehicleType vehicleType)
        {
            this.vehicleType = (EnumVehicleType)Literals.GetInt(15640);
            IsValid = Literals.GetInt(15644) != 0;
            IsComplete = Literals.GetInt(15648) != 0;
            originalImage = original;
            workImage = work;
            maskImage = mask;
            width = work.Width;
            height = work.Height;
            results = new List<PlateResult>();
            this.vehicleType = vehicleType;
        }

        private Mat originalImage;

        private Mat workImage;

        private Mat maskImage;

        private Mat resultImage;

        private int width;

        private int height;

        private EnumVehicleType vehicleType;

        public List<PlateResult> Plates;

        private List<PlateResult> results;

        public bool IsValid;

        public bool IsComplete;
    }
}
