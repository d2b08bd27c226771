/*
 * Manual image-processing checks that write intermediate images to disk. Test1 builds a filled
 * matrix and copies it into a byte matrix, then saves and shows it both whole and piece by piece.
 * Test2 wraps a locked Bitmap's pixels in a Mat and reduces them to one channel. It then runs an
 * edge step and morphology and saves both results.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Anpr.Engine;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;

namespace AI.ANPR
{
    public static class Test
    {
        public static void Test1()
        {
            // Rows, columns, depth and channel count all come from the Literals table, so that
            // table fixes the test image's shape at run time.
            Mat ImageMat = new Mat(Literals.GetInt32(10500), Literals.GetInt32(10504), (DepthType)Literals.GetInt32(10508), Literals.GetInt32(10512));
            ImageMat.SetTo(new MCvScalar(Literals.GetDouble(10516)));

            Matrix<byte> menset = new Matrix<byte>(Literals.GetInt32(10524), Literals.GetInt32(10528), Literals.GetInt32(10532));
            ImageMat.CopyTo(menset, null);
            // Relative file names land in the process working directory and are overwritten on
            // each run.
            CvInvoke.Imwrite("whiteBordatest.jpg", ImageMat);
            CvInvoke.Imwrite("whiteBordaRedtest.jpg", menset);
            // Each pass copies one quarter of menset and shows it.
            for (int quarter = Literals.GetInt32(10536); quarter < Literals.GetInt32(10544); quarter += Literals.GetInt32(10540))
            {
                Matrix<byte> CMenset = Utility.copyIplRect(menset, quarter);
                Utility.imshowMatrixB(CMenset);
            }

            CvInvoke.Imwrite("whiteBordaRedRuptest.jpg", menset);
            Utility.imshowMatrixB(menset);
            CvInvoke.Imwrite(StringTable.Get(1237), menset);
        }

        public static void Test2(Bitmap bmp)
        {
            Mat BaseGryImg;
            Rectangle rect = new Rectangle(Literals.GetInt32(10548), Literals.GetInt32(10552), bmp.Width, bmp.Height);
            // The lock must be released on every path, which is why the unsupported-format branch
            // unlocks before it throws.
            BitmapData bmpData = bmp.LockBits(rect, (ImageLockMode)Literals.GetInt32(10556), bmp.PixelFormat);
            IntPtr imageDataPtr = bmpData.Scan0;
            int stride = bmpData.Stride;

            // Each branch maps one pixel format to a depth and channel count and wraps Scan0 with
            // the bitmap's own stride, so padded rows are read at the right offsets.
            if ((int)bmp.PixelFormat == Literals.GetInt32(10560))
                BaseGryImg = new Mat(bmp.Height, bmp.Width, (DepthType)Literals.GetInt32(10564), Literals.GetInt32(10568), imageDataPtr, stride);
            else if ((int)bmp.PixelFormat == Literals.GetInt32(10572))
                BaseGryImg = new Mat(bmp.Height, bmp.Width, (DepthType)Literals.GetInt32(10576), Literals.GetInt32(10580), imageDataPtr, stride);
            else if ((int)bmp.PixelFormat == Literals.GetInt32(10584))
                BaseGryImg = new Mat(bmp.Height, bmp.Width, (DepthType)Literals.GetInt32(10588), Literals.GetInt32(10592), imageDataPtr, stride);
            else if ((int)bmp.PixelFormat == Literals.GetInt32(10596))
                BaseGryImg = new Mat(bmp.Height, bmp.Width, (DepthType)Literals.GetInt32(10600), Literals.GetInt32(10604), imageDataPtr, stride);
            else if ((int)bmp.PixelFormat == Literals.GetInt32(10608))
                BaseGryImg = new Mat(bmp.Height, bmp.Width, (DepthType)Literals.GetInt32(10612), Literals.GetInt32(10616), imageDataPtr, stride);
            else
            {
                bmp.UnlockBits(bmpData);
                throw new InvalidCastException("Pixelformat not supported!");
            }


            Mat grayImg = new Mat();
            // The channel test is turned into 1 or 0 and compared with a second literal, so
            // whether the colour conversion runs depends on both values.
            if ((BaseGryImg.NumberOfChannels == Literals.GetInt32(10620) ? 1 : 0) == Literals.GetInt32(10624))
            {
                CvInvoke.CvtColor(BaseGryImg, grayImg, (ColorConversion)Literals.GetInt32(10628), Literals.GetInt32(10632));
            }
            else
            {
                // Clone gives grayImg its own pixels, which is what lets the bitmap be unlocked
                // right afterwards.
                grayImg = BaseGryImg.Clone();
            }
            // BaseGryImg shares the locked pixels, so the bitmap is unlocked only once they are read.
            bmp.UnlockBits(bmpData);
            // Edge detection runs on the one-channel copy, and morphology writes into a separate
            // Mat so both stages can be saved side by side.
            Mat img_cannyup = CrystalLaterPreProcessWithRGB.KCanny255To0Rev3(grayImg);
            Mat morImgmup = new Mat();
            ImageMorphology.Apply(img_cannyup, morImgmup);
            CvInvoke.Imwrite(StringTable.Get(1305), img_cannyup);
            CvInvoke.Imwrite(StringTable.Get(1324), morImgmup);
        }
    }
}
