/*
 * Turns a character image into numeric feature rows for an SVM classifier, and each instance holds
 * one labelled sample. The labelled constructor calls HogDiscription, which resizes the image to
 * one window and builds a row of HOG values followed by column and row intensity averages. That
 * row becomes HOGFeature. SVMTrainning copies these rows into its training matrix, and
 * charRecognize builds the same vector at prediction time, so both sides depend on this one
 * layout. GetDataFlattenned1, GetOnOffFeature and ZoneAVR produce other per-pixel or per-zone
 * rows, and getBitmap rebuilds an image from imgDataReshaped.
 */
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using System;
using System.Collections.Generic;
using System.Drawing;

using System.Drawing.Imaging;
using Anpr.Engine;

namespace AI.ANPR.NeuralNetwork
{
    public class CharSVM : IDisposable
    {
        /// <summary>
        /// Read by getBitmap and released by Dispose; nothing in this class assigns it, so a caller
        /// must set it before calling getBitmap.
        /// </summary>
        public Matrix<float> imgDataReshaped;
        /// <summary>
        /// One row laid out as HOG bins, then numPixelW column averages, then numPixelH row
        /// averages, as HogDiscription builds it.
        /// </summary>
        public Matrix<float> HOGFeature;
        public int character = Literals.GetInt(19908);
        public string strFilename = "";
        public CharSVM()
        {
        }
        public CharSVM(int c, Mat anyimg)
        {
            character = Literals.GetInt(19912);
            strFilename = "";

            // Overwrites the stored default assigned just above; c is the class label, which
            // during training is a character code.
            character = c;
            HOGFeature = HogDiscription(anyimg);
        }

        /// <summary>
        /// Get data feature reshape to pixel 1D array
        /// </summary>
        public static Matrix<float> GetDataFlattenned1(Matrix<float> img)
        {
            // Row-major layout: pixel (y, x) goes to column y * numPixelW + x, scaled from 0..255
            // into 0..1. Only the top-left numPixelH x numPixelW block of img is read, so img must
            // be at least that large.
            Matrix<float> imgDataFlattenned = new Matrix<float>(1, ANPRConst.numPixelH * ANPRConst.numPixelW);
            //The pixel values in the char image. Each individual pixel

            for (int y = 0; y < ANPRConst.numPixelH; y += 1)
            {
                for (int x = 0; x < ANPRConst.numPixelW; x += 1)
                {
                    //Store the pixel data in the data matrix
                    imgDataFlattenned[0, (y * ANPRConst.numPixelW) + x] = (float)(img[y, x]) / 255;
                }
            }
            return imgDataFlattenned;
        }

        /// <summary>
        /// A pixel equal to exactly 255 becomes 0 and any other pixel becomes 1. The flag flips at
        /// every 255 pixel and resets at each row, but both branches write the same values, so it
        /// does not change the output.
        /// </summary>
        public static Matrix<float> GetOnOffFeature(Matrix<float> img)
        {
            //Store the pixel data in the data matrix//The pixel values in the char image. Each individual pixel
            Matrix<float> imgDataFlattenned = new Matrix<float>(1, ANPRConst.numPixelH * ANPRConst.numPixelW);
            for (int y = 0; y < ANPRConst.numPixelH; y += 1)
            {
                bool flag = false;
                for (int x = 0; x < ANPRConst.numPixelW; x += 1)
                {
                    if (flag == false)
                    {
                        if (img[y, x] == 255.0f)
                        {
                            imgDataFlattenned[0, (y * ANPRConst.numPixelW) + x] = 0.0f;
                            flag = true;
                        }
                        else
                            imgDataFlattenned[0, (y * ANPRConst.numPixelW) + x] = 1.0f;
                    }
                    else
                    {
                        if (img[y, x] == 255.0f)
                        {
                            imgDataFlattenned[0, (y * ANPRConst.numPixelW) + x] = 0.0f;
                            flag = false;
                        }
                        else
                            imgDataFlattenned[0, (y * ANPRConst.numPixelW) + x] = 1.0f;
                    }

                }
            }
            return imgDataFlattenned;
        }

        public static Matrix<float> GetFeature(Matrix<float> img)
        {
            // This path uses the zone averages; see ZoneAVR for their order.
            return ZoneAVR(img);
        }

        public static List<CharSVM> GetCharSVNList(List<CharSVM> lst, int c)
        {
            // FindAll returns an empty list rather than null when no sample has label c, so
            // callers receive an empty list in that case.
            List<CharSVM> filteredList = lst.FindAll(r => r.character == c);

            if (filteredList != null)
                return filteredList;
            else
                return null;
        }

        public Bitmap getBitmap()
        {
            // width holds numPixelH and becomes the row count, so the matrix matches the row-major
            // layout that GetDataFlattenned1 produces.
            int height = ANPRConst.numPixelW;
            int width = ANPRConst.numPixelH;

            Matrix<byte> shapedBytes = new Matrix<byte>(width, height);

            Rectangle charRect;

            for (int i = 0; i < width; i += 1)
            {
                for (int j = 0; j < height; j += 1)
                {
                    // Convert.ToByte rounds to the nearest byte and throws OverflowException
                    // outside 0..255, so imgDataReshaped must hold raw 0..255 intensities, not
                    // values scaled to 0..1.
                    shapedBytes[i, j] = Convert.ToByte(imgDataReshaped[0, i * height + j]);
                }
            }
            charRect = new System.Drawing.Rectangle(new Point(0, 0), shapedBytes.Size);

            Mat charMat = new Mat(shapedBytes.Mat, charRect);
            Bitmap bitmap = charMat.Bitmap;
            charMat.Dispose();
            shapedBytes.Dispose();
            return bitmap;
        }


        /// <summary>
        /// Compare 2 char HOGFeature. If different => return true
        /// </summary>
        public bool IsDifferent(CharSVM other)
        {
            bool bflag = false;
            // Only every ninth column is compared, with exact float equality. Samples that differ
            // only in the skipped columns count as equal.
            for (int i = 0; i < HOGFeature.Cols; i += 9)
            {
                if (HOGFeature[0, i] != other.HOGFeature[0, i])
                {
                    bflag = true;
                    break;
                }
            }
            return bflag;
        }

        public static Matrix<float> HogDiscription(Mat imgInput)
        {
            Mat newImg = new Mat();
            // Resizing first gives every input the same vector length. Training relies on this
            // because every row takes the first sample's width.
            CvInvoke.Resize(imgInput, newImg, new Size(ANPRConst.numPixelW, ANPRConst.numPixelH), 0, 0, Inter.Cubic);

            Size winSize = new Size(ANPRConst.numPixelW, ANPRConst.numPixelH);
            // With 8x8 blocks, strides and cells, each block holds one cell of 9 bins and blocks
            // do not overlap. For example, a 16x32 window gives 2 x 4 blocks and 72 HOG values,
            // and the 16 + 32 averages bring the row to 120 columns. Each window side must fit a
            // whole number of 8-pixel strides.
            Size blockSize = new Size(2 * 4, 2 * 4);
            Size blockStride = new Size(2 * 4, 2 * 4);
            Size cellSize = new Size(2 * 4, 2 * 4);
            Emgu.CV.HOGDescriptor des = new Emgu.CV.HOGDescriptor(winSize,
                                        blockSize,
                                        blockStride,
                                        cellSize,
                                        9,
                                        1,
                                        -1,
                                        0.2,
                                        false);

            float[] feature = des.Compute(newImg);
            des.Dispose();
            des = null;
            // Reserves room for one average per column and one per row, appended after the HOG
            // values.
            Matrix<float> newfeature = new Matrix<float>(1, feature.Length + ANPRConst.numPixelW + ANPRConst.numPixelH);

            for (int i = 0; i < feature.Length; i += 1)
                newfeature[0, i] = feature[i];

            // 01/02 cong them feature thu 2
            int siz = feature.Length;
            Matrix<byte> iArr = new Matrix<byte>(ANPRConst.numPixelH, ANPRConst.numPixelW);
            newImg.CopyTo(iArr);
            // Column averages: here y walks columns and x walks rows, so iArr[x, y] is row x,
            // column y. Dividing by numPixelH * 255 maps a fully white column to 1.
            for (int y = 0; y < ANPRConst.numPixelW; y += 1)
            {
                float average = 0;

                for (int x = 0; x < ANPRConst.numPixelH; x += 1)
                    average += iArr[x, y];

                average /= (ANPRConst.numPixelH * 255);

                newfeature[0, siz] = average;
                siz += 1;
            }

            // Row averages come next and fill the last numPixelH entries, in the same 0..1 range.
            for (int y = 0; y < ANPRConst.numPixelH; y += 1)
            {
                float average = 0;

                for (int x = 0; x < ANPRConst.numPixelW; x += 1)
                    average += iArr[y, x];
                average /= (ANPRConst.numPixelW * 255);
                newfeature[0, siz] = average;
                siz += 1;
            }
            iArr.Dispose();
            newImg.Dispose();
            return newfeature;
        }

        public static Matrix<float> ZoneAVR(Matrix<float> input)
        {
            // Integer division drops any rows or columns left over past the last whole zone. For
            // example, 20 rows by 10 columns with zoneSize 5 gives x = 2, y = 4 and 8 outputs.
            int x = input.Cols / ANPRConst.zoneSize;
            int y = input.Rows / ANPRConst.zoneSize;
            Matrix<float> output = new Matrix<float>(1, x * y);
            for (int j = 0; j < x; j += 1)
            {
                for (int k = 0; k < y; k += 1)
                {
                    // Zones are stored in column-major order: in the example above, the zone at
                    // zone-row 1, zone-column 1 lands at index 1 * 4 + 1 = 5. Aug takes the row
                    // index first.
                    output[0, j * y + k] = Aug(input, k, j);
                }
            }

            return output;
        }
        /// <summary>
        /// Returns the mean of one zoneSize square divided by 255, so inputs in 0..255 give results
        /// in 0..1.
        /// </summary>
        private static float Aug(Matrix<float> im, int nrow, int ncol)
        {
            float a = 0;
            for (int i = 0; i < ANPRConst.zoneSize; i += 1)
            {
                for (int j = 0; j < ANPRConst.zoneSize; j += 1)
                {
                    a += im[i + nrow * ANPRConst.zoneSize, j + (ncol) * ANPRConst.zoneSize];
                }
            }
            return a / (ANPRConst.zoneSize * ANPRConst.zoneSize * 255);
        }

        #region IDisposable Members
        public void Dispose()
        {
            if (imgDataReshaped != null)
            {
                imgDataReshaped.Dispose();
                imgDataReshaped = null;
            }
        }
        #endregion
    }
}
