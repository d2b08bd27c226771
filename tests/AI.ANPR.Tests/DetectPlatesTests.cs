/*
 * Tests DetectPlates as a .NET caller uses it: loading from a path or a Bitmap, ProcessImage with
 * crop offsets, and the ReturnCode, PlateString, PlateROI and image results. It also covers how
 * the vehicle type limits the row layouts accepted and how the minCharArea property hides small
 * characters. The assembly attribute runs every test in the assembly one at a time, since tests
 * change shared engine settings and move the model file.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using PlateReader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AI.ANPR.Tests
{
    /// <summary>
    /// Plate search and reading through DetectPlates, as a .NET caller uses it.
    /// </summary>
    public class DetectPlatesTests
    {
        /// <summary>
        /// Reads a Bitmap with any vehicle type and offsets. The defaults are Unknown and no crop.
        /// </summary>
        private static DetectPlates Read(Bitmap picture, EnumVehicleType type = EnumVehicleType.Unknown, int top = 0, int bottom = 0, int left = 0, int right = 0)
        {
            DrawnCharacters.Train();
            DetectPlates detector = new DetectPlates(type);
            detector.LoadImg(picture);
            // The loaded image must not rest on the bitmap copy LoadImg made and let go: once that
            // copy is collected, the next picture may take its memory.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Drawing and dropping a new scene after the collection lets freed memory be reused
            // before ProcessImage reads the loaded image.
            PlateDrawing.Scene(out _).Dispose();
            // The offsets are given in the order top, bottom, left, right.
            detector.ProcessImage(top, bottom, left, right);
            return detector;
        }

        [Fact]
        public void CarPlateFromFileIsReadWithItsBox()
        {
            DrawnCharacters.Train();
            Rectangle box;
            string path = PlateDrawing.SaveTemp(PlateDrawing.Scene(out box, "51A12345"));
            DetectPlates detector = new DetectPlates(EnumVehicleType.Unknown);
            detector.LoadImg(path);
            detector.ProcessImage(0, 0, 0, 0);
            Assert.Equal((int)ErrCode.Success, detector.ReturnCode);
            Assert.Equal("51A12345", detector.PlateString);
            // The found region must lie inside the drawn box and cover more than three quarters of
            // its width.
            Assert.True(box.Contains(detector.PlateROI));
            Assert.True(detector.PlateROI.Width > box.Width * 3 / 4);
            Assert.True(detector.ProcessTime >= 0);
            Bitmap plate = detector.GetPlateImage();
            // The plate image has exactly the size of PlateROI, and the original keeps the full
            // 640 x 480.
            Assert.Equal(detector.PlateROI.Size, plate.Size);
            Assert.Equal(new Size(640, 480), detector.GetOriginalImage().Size);
        }

        [Fact]
        public void MotoPlateIsReadTopRowFirst()
        {
            DetectPlates detector = Read(PlateDrawing.Moto("59X1", "12345"), EnumVehicleType.Moto);
            Assert.Equal((int)ErrCode.Success, detector.ReturnCode);
            Assert.Equal("59X112345", detector.PlateString);
        }

        [Fact]
        public void VehicleTypeDecidesTheRowsAccepted()
        {
            // A two-row moto plate is refused when the type is Oto, and a one-row car plate is
            // refused when the type is Moto.
            Assert.Equal((int)ErrCode.PlateNotFound, Read(PlateDrawing.Moto(), EnumVehicleType.Oto).ReturnCode);
            Assert.Equal((int)ErrCode.PlateNotFound, Read(PlateDrawing.Car(), EnumVehicleType.Moto).ReturnCode);
        }

        [Fact]
        public void PictureWithoutPlateGivesPlateNotFound()
        {
            Rectangle box;
            DetectPlates detector = Read(PlateDrawing.Scene(out box));
            Assert.Equal((int)ErrCode.PlateNotFound, detector.ReturnCode);
            Assert.Equal("", detector.PlateString);
            // With no plate, PlateString is empty and GetPlateImage returns null.
            Assert.Null(detector.GetPlateImage());
        }

        [Fact]
        public void OffsetsCropBeforeTheSearch()
        {
            // A top offset of 300 leaves 480 - 300 = 180 rows, and no plate is found in them.
            DetectPlates detector = Read(PlateDrawing.Car(), EnumVehicleType.Unknown, 300, 0, 0, 0);
            Assert.Equal((int)ErrCode.PlateNotFound, detector.ReturnCode);
            Assert.Equal(new Size(640, 180), detector.GetOriginalImage().Size);
        }

        [Fact]
        public void UnlistedPixelFormatIsRefused()
        {
            DetectPlates detector = new DetectPlates();
            // A 1 bpp indexed bitmap is refused with an exception.
            Assert.ThrowsAny<Exception>(() => detector.LoadImg(new Bitmap(64, 32, PixelFormat.Format1bppIndexed)));
        }

        [Fact]
        public void MinimumCharacterAreaAboveThePlatesCharactersHidesThePlate()
        {
            // Text that is not a number and an unknown property name are both refused with false.
            Assert.False(ANPRUtilitys.setProperty("minCharArea", "big"));
            Assert.False(ANPRUtilitys.setProperty("noSuchValue", "10"));
            // Characters smaller than 5000 are dropped, which hides the plate. The finally block
            // sets the value back to 60 even if the assertion fails, so later tests read plates
            // again.
            Assert.True(ANPRUtilitys.setProperty("minCharArea", "5000"));
            try
            {
                Assert.Equal((int)ErrCode.PlateNotFound, Read(PlateDrawing.Car()).ReturnCode);
            }
            finally
            {
                Assert.True(ANPRUtilitys.setProperty("minCharArea", "60"));
            }
            Assert.Equal((int)ErrCode.Success, Read(PlateDrawing.Car()).ReturnCode);
        }
    }
}
