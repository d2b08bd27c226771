/*
 * Tests the image test routines Test.Test1 and Test.Test2, ANPRUtilitys.setDebug, and the feature
 * classes run over one small striped block. It also checks ScoredPoint ordering and the default
 * sort of PlateInfo. Stripes builds a 3 x 6 byte block with value 200 in columns 0, 2 and 4 of
 * every row, so each statistic has a number that can be worked by hand.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Anpr.Engine;
using Emgu.CV;
using Xunit;

namespace AI.ANPR.Tests
{
    /// <summary>
    /// The image test routines, the debug switch and the feature classes.
    /// </summary>
    public class EnginePartsTests
    {
        [Fact]
        public void Test1WritesItsPlainlyNamedImagesThenFailsOnTheHiddenName()
        {
            // The output file is deleted first, so its presence afterwards shows that Test1 wrote
            // it on this run.
            File.Delete("whiteBordaRedRuptest.jpg");
            // Test1 writes both images and then throws an error whose message mentions an
            // extension.
            Exception error = Record.Exception(() => Test.Test1());
            Assert.Contains("extension", error.Message);
            Assert.True(File.Exists("whiteBordatest.jpg"));
            Assert.True(File.Exists("whiteBordaRedRuptest.jpg"));
        }

        [Fact]
        public void Test2ComputesListedFormatsAndRefusesOthers()
        {
            // A 24 bpp bitmap gets as far as the same extension error, while a 1 bpp indexed one
            // fails earlier with InvalidCastException.
            Exception error = Record.Exception(() => Test.Test2(new Bitmap(80, 40, PixelFormat.Format24bppRgb)));
            Assert.Contains("extension", error.Message);
            Assert.Throws<InvalidCastException>(() => Test.Test2(new Bitmap(80, 40, PixelFormat.Format1bppIndexed)));
        }

        [Fact]
        public void DebugSwitchTakesOnlyItsNameAndABoolean()
        {
            // Only the name "debugMode" with a value that parses as a boolean is accepted.
            Assert.True(ANPRUtilitys.setDebug("debugMode", "false"));
            Assert.False(ANPRUtilitys.setDebug("debugMode", "maybe"));
            Assert.False(ANPRUtilitys.setDebug("verbose", "true"));
        }

        /// <summary>
        /// 9 of the 18 cells hold 200 and the others hold 0.
        /// </summary>
        private static Matrix<byte> Stripes()
        {
            // Columns 0, 2, 4 set in every row of a 3x6 block.
            Matrix<byte> block = new Matrix<byte>(3, 6);
            for (int y = 0; y < 3; y += 1)
            {
                for (int x = 0; x < 6; x += 2)
                    block[y, x] = 200;
            }
            return block;
        }

        [Fact]
        public void HistogramFeaturesGiveTheBlocksStatistics()
        {
            // The mean is 9 * 200 / 18 = 100. Every cell is 100 away from it, so the deviation is
            // also 100, and the minimum is 0.
            HistogramFeatures features = new HistogramFeatures(Stripes());
            Assert.Equal(100, features.GetMean(), 6);
            Assert.Equal(100, features.GetDeviation(), 6);
            Assert.Equal(0, features.GetMinimum());
            Assert.Equal(0, features.GetResult());
        }

        [Fact]
        public void ContourFeaturesCountCrossingsAlongRows()
        {
            // Each row 200, 0, 200, 0, 200, 0 changes value 5 times. Three rows give 15, with
            // average 5, median 5 and variance 0.
            ContourFeatures features = new ContourFeatures(Stripes());
            Assert.Equal(15, features.GetResult());
            Assert.Equal(5, features.GetAverage());
            Assert.Equal(0, features.GetVariance());
            Assert.Equal(5, features.GetMedian());
        }

        [Fact]
        public void ProjectionProfileCountsColumnsWithSetPixels()
        {
            // Columns 0, 2 and 4 hold set pixels, which gives 3.
            Assert.Equal(3, new ProjectionProfile(Stripes()).GetCount());
        }

        [Fact]
        public void ChannelStatsNameTheColumnOfEachExtreme()
        {
            // Columns 0, 2 and 4 each have 3 set pixels and the others have 0. The first column at
            // each extreme is named: 0 for the maximum and 1 for the minimum.
            ChannelStats stats = new ChannelStats(Stripes(), true);
            Assert.Equal(3, stats.MaxValue());
            Assert.Equal(0, stats.MaxIndex());
            Assert.Equal(0, stats.MinValue());
            Assert.Equal(1, stats.MinIndex());
        }

        [Fact]
        public void PointsSortEitherWayByX()
        {
            System.Collections.Generic.List<ScoredPoint> points = new System.Collections.Generic.List<ScoredPoint> { new ScoredPoint(new Point(1, 0), 0), new ScoredPoint(new Point(3, 0), 0), new ScoredPoint(new Point(2, 0), 0) };
            // Both comparers order by Location.X, one upward and one downward.
            points.Sort(PointOrdering.PointComparer.Default.CompareAscending);
            Assert.Equal(new[] { 1, 2, 3 }, points.ConvertAll(point => point.Location.X));
            points.Sort(PointOrdering.PointComparer.Default.CompareDescending);
            Assert.Equal(new[] { 3, 2, 1 }, points.ConvertAll(point => point.Location.X));
        }

        [Fact]
        public void PlatesWithGoodSyntaxSortFirst()
        {
            PlateInfo good = new PlateInfo { syntaxOk = true, syntaxErrCount = 0 };
            PlateInfo fewErrors = new PlateInfo { syntaxErrCount = 1 };
            PlateInfo manyErrors = new PlateInfo { syntaxErrCount = 3 };
            System.Collections.Generic.List<PlateInfo> plates = new System.Collections.Generic.List<PlateInfo> { manyErrors, fewErrors, good };
            // The default sort puts plates with correct syntax first, then the others by fewer
            // syntax errors.
            plates.Sort();
            Assert.Equal(new[] { good, fewErrors, manyErrors }, plates);
        }
    }
}
