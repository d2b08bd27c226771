/*
 * Tests the SVM character reader SVMTrainning and CharSVM's static feature builders. Tests that
 * read characters call DrawnCharacters.Train first and build their reader after it. The model is
 * shared by every SVMTrainning instance, as the dispose test shows.
 * DisposedOrMissingModelReadsSpaces moves the model file aside and must put it back and reload it
 * in its finally block, so that later tests still find a model.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Anpr.Engine;
using AI.ANPR.NeuralNetwork;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using PlateReader;
using Xunit;

namespace AI.ANPR.Tests
{
    /// <summary>
    /// The SVM character model and CharSVM's feature rows.
    /// </summary>
    public class CharacterModelTests
    {
        [Fact]
        public void TrainedModelNamesCharactersOfAnUntrainedSize()
        {
            // Training comes before the reader is built. The string pairs characters of similar
            // shape (8 and B, 5 and S, 0 and D), each drawn at size 40 at the origin.
            DrawnCharacters.Train();
            SVMTrainning reader = new SVMTrainning();
            foreach (char c in "8B5S0D")
            {
                Assert.Equal(c, reader.charRecognize(DrawnCharacters.Draw(c, 40, Point.Empty)));
            }
        
            // The same character as an 8-bit grey bitmap, as a one-channel Mat gives it.
            Bitmap drawn = DrawnCharacters.Draw('8', 40, Point.Empty);
            // Only the green channel is copied into a one-channel byte matrix, so the reader also
            // gets an 8-bit bitmap and not only the 32-bit one Draw returns.
            Matrix<byte> grey = new Matrix<byte>(drawn.Height, drawn.Width);
            for (int y = 0; y < drawn.Height; y += 1)
            {
                for (int x = 0; x < drawn.Width; x += 1)
                    grey[y, x] = drawn.GetPixel(x, y).G;
            }
            Assert.Equal('8', reader.charRecognize(grey.Mat.Bitmap));
        }

        [Fact]
        public void WithoutModelEveryCharacterIsASpace()
        {
            // The read runs in a fresh AppDomain, where no model has been loaded, so the reader
            // falls back to a space.
            Assert.Equal(' ', Isolated.Run(ReadWithoutModel));
        }

        private static void ReadWithoutModel()
        {
            // A CrossAppDomainDelegate cannot return a value, so the character is stored as
            // "result" for Isolated.Run to fetch.
            AppDomain.CurrentDomain.SetData("result", new SVMTrainning().charRecognize(new Bitmap(16, 32)));
        }

        [Fact]
        public void DisposedOrMissingModelReadsSpaces()
        {
            // Run in this domain: OpenCV used in an unloaded domain crashes later errors.
            DrawnCharacters.Train();
            SVMTrainning reader = new SVMTrainning();
            Bitmap eight = DrawnCharacters.Draw('8', 40, Point.Empty);
            string model = StringTable.Get(8177);
            try
            {
                // Disposing a different instance is enough to make this reader answer with a
                // space, so the model is held in state that all instances share.
                new SVMTrainning().Dispose();
                Assert.Equal(' ', reader.charRecognize(eight));
                // With the file moved away, LoadSVMModel finds no model and reading again gives a
                // space.
                File.Move(model, model + ".aside");
                reader.LoadSVMModel();
                Assert.Equal(' ', reader.charRecognize(eight));
            }
            finally
            {
                // The move back happens only if the file was actually moved. The reload then
                // restores the shared model for the tests that follow, even when an assertion
                // above failed.
                if (File.Exists(model + ".aside"))
                    File.Move(model + ".aside", model);
                reader.LoadSVMModel();
            }
        }

        [Fact]
        public void HogDiscriptionGivesHogThenColumnThenRowAverages()
        {
            // Black left half, white right half.
            Mat image = new Mat(64, 32, DepthType.Cv8U, 1);
            image.SetTo(new MCvScalar(255));
            new Mat(image, new Rectangle(0, 0, 16, 64)).SetTo(new MCvScalar(0));
            // The image is 64 rows by 32 columns, with its left 16 columns black.
            Matrix<float> feature = CharSVM.HogDiscription(image);
            // The feature has 72 HOG values, then 16 column averages, then 32 row averages, 120 in
            // all. The averages come out at half the image's 32 columns and 64 rows.
            Assert.Equal(72 + 16 + 32, feature.Cols);
            // Entries 72 to 87 are the column averages on a 0 to 1 scale: the first 8 are black
            // (0) and the last 8 white (1).
            for (int x = 0; x < 16; x += 1)
                Assert.Equal(x < 8 ? 0f : 1f, feature[0, 72 + x], 2);
            // Entries 88 to 119 are the row averages. Every row is half black and half white,
            // giving 0.5.
            for (int y = 0; y < 32; y += 1)
                Assert.Equal(0.5f, feature[0, 88 + y], 2);
        }

        [Fact]
        public void FeatureRowsFollowTheirLayout()
        {
            Matrix<float> pixels = new Matrix<float>(32, 16);
            pixels[2, 3] = 51;
            pixels[5, 0] = 255;
            // The flattened row is row-major and scaled by 1/255: pixel (2, 3) sits at 2 * 16 + 3
            // = 35, and 51 / 255 = 0.2.
            Assert.Equal(0.2f, CharSVM.GetDataFlattenned1(pixels)[0, 2 * 16 + 3], 4);
            // As asserted, the on/off feature gives 1 for the pixel of 51 and 0 for the pixel of
            // 255.
            Matrix<float> onOff = CharSVM.GetOnOffFeature(pixels);
            Assert.Equal(0f, onOff[0, 5 * 16]);
            Assert.Equal(1f, onOff[0, 2 * 16 + 3]);
            // 4x4 zones, column zone first: zone (0, 0) holds pixel (2, 3), zone (1, 0) pixel (5, 0).
            Matrix<float> zones = CharSVM.GetFeature(pixels);
            // A 32 x 16 picture in 4 x 4 zones gives 8 x 4 = 32 zone values.
            Assert.Equal(32, zones.Cols);
            // Each zone value is its sum divided by 16 pixels and by 255: 51 / 16 / 255 is about
            // 0.0125, and 255 / 16 / 255 is 0.0625.
            Assert.Equal(51f / 16 / 255, zones[0, 0], 4);
            Assert.Equal(255f / 16 / 255, zones[0, 1], 4);
        }

        [Fact]
        public void SamplesAreFilteredComparedAndDrawnBack()
        {
            CharSVM first = new CharSVM('A', new Mat(32, 16, DepthType.Cv8U, 1));
            CharSVM second = new CharSVM('B', new Mat(32, 16, DepthType.Cv8U, 1));
            // Two blank 32 x 16 samples have equal features. Changing one HOG entry at 383 makes
            // them different.
            Assert.False(first.IsDifferent(second));
            second.HOGFeature[0, 9] = 1;
            Assert.True(first.IsDifferent(second));
            // GetCharSVNList keeps only the samples labelled 'B', here only the second.
            Assert.Same(second, Assert.Single(CharSVM.GetCharSVNList(new List<CharSVM> { first, second }, 'B')));

            first.imgDataReshaped = new Matrix<float>(1, 16 * 32);
            // Index 3 * 16 + 2 = 50 is row 3, column 2, so getBitmap shows it at x = 2, y = 3 on a
            // 16 x 32 bitmap.
            first.imgDataReshaped[0, 3 * 16 + 2] = 200;
            Bitmap bitmap = first.getBitmap();
            Assert.Equal(new Size(16, 32), bitmap.Size);
            Assert.Equal(200, bitmap.GetPixel(2, 3).R);
        }
    }
}
