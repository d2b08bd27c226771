/*
 * Builds a character classifier from folders of labelled images, saves it to a model file, loads
 * it back and labels single character bitmaps. GenerateData fills listSVNChar, and TrainningData
 * turns that list into a training matrix and writes the model. LoadSVMModel then reads the file
 * into svmClassifier, which charRecognize uses. Training alone does not change the loaded model,
 * so these calls must run in that order. Training and prediction both pass a thresholded image
 * through CharSVM.HogDiscription, so their vectors line up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using System.Drawing;
using Emgu.CV.ML;
using System.IO;
using Emgu.CV.ML.MlEnum;
using Anpr.Engine;
namespace AI.ANPR.NeuralNetwork
{
    public class SVMTrainning : IDisposable
    {
        /// <summary>
        /// Filled by GenerateData. TrainningData and ImageDuplicateCheck read it and throw
        /// NullReferenceException if it was never filled.
        /// </summary>
        public List<CharSVM> listSVNChar;
        Matrix<float> trainData;
        Matrix<int> trainClasses;
        static Emgu.CV.ML.SVM svmClassifier;

        public SVMTrainning()
        {

        }
        public void GenerateData()
        {
            string[] folders = Directory.GetDirectories(StringTable.Get(8136));
            listSVNChar = new List<CharSVM>();
            for (int i = 0; i < folders.Length; i += 1)
            {
                // Holds the two allowed extensions, which are compared with the lower-cased
                // extension of each file.
                string[] m = new string[] { StringTable.Get(8161), StringTable.Get(643) };
                var files = Directory.GetFiles(folders[i], StringTable.Get(8170)).Where(s => m.Contains(Path.GetExtension(s).ToLower())).ToArray();
                //Get the charater from the filename
                byte[] ascii = System.Text.Encoding.ASCII.GetBytes(folders[i]);
                // The label is the last ASCII byte of the folder path. A folder whose name ends in
                // 7 labels its images 55, which charRecognize later casts back to '7'; non-ASCII
                // characters encode as '?'.
                int charval = ascii[ascii.Length - 1];
                foreach (string currFile in files)
                {
                    // Any failure while reading or processing one file is swallowed, and that file
                    // is left out of listSVNChar.
                    try
                    {
                        Mat imgInput;
                        Mat imgGray = new Mat();
                        Mat imgThreshold = new Mat();
                        imgInput = CvInvoke.Imread(currFile, (LoadImageType)Literals.GetInt(19940));

                        // One branch converts the image to grayscale before thresholding, and the
                        // other thresholds the loaded image directly; which one runs depends on
                        // the channel count and stored constants.
                        if ((imgInput.NumberOfChannels == Literals.GetInt(19944) ? 1 : 0) == Literals.GetInt(19948))
                        {
                            CvInvoke.CvtColor(imgInput, imgGray, (ColorConversion)Literals.GetInt(19952), Literals.GetInt(19956));
                            double ret = CvInvoke.Threshold(imgGray, imgThreshold, Literals.GetDouble(19960), Literals.GetDouble(19968), (ThresholdType)Literals.GetInt(19976));
                        }
                        else
                        {
                            double ret = CvInvoke.Threshold(imgInput, imgThreshold, Literals.GetDouble(19980), Literals.GetDouble(19988), (ThresholdType)Literals.GetInt(19996));
                        }

                        // The CharSVM computes its HOG row from imgThreshold here, which is why
                        // the Mats can be disposed right after.
                        CharSVM newChar = new CharSVM(charval, imgThreshold);
                        newChar.strFilename = currFile;
                        listSVNChar.Add(newChar);
                        imgInput.Dispose();
                        imgGray.Dispose();
                        imgThreshold.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public void TrainningData(double cValue, double gama, int iteration, double eps)
        {
            int numRow = listSVNChar.Count;
            int numCol = ANPRConst.numPixelH * ANPRConst.numPixelW;
            // An empty sample list trains nothing and leaves the saved model unchanged.
            if (listSVNChar.Count <= 0)
            {
                return;
            }
            // Every row takes the first sample's width; because HogDiscription resizes each image
            // to one window, the widths agree.
            int HOGFeatureSize = listSVNChar[0].HOGFeature.Cols;
            trainData = new Matrix<float>(numRow, HOGFeatureSize);
            trainClasses = new Matrix<int>(numRow, 1);
            for (int i = 0; i < numRow; i += 1)
            {
                // GetRow returns a view into trainData, so CopyTo writes the sample straight into
                // row i.
                Matrix<float> row = trainData.GetRow(i);
                listSVNChar[i].HOGFeature.CopyTo(row);
                // The class label is the character code that GenerateData stored.
                trainClasses[i, 0] = listSVNChar[i].character;
            }

            SVM svmParams = new SVM();
            svmParams.KernelType = SVM.SvmKernelType.Rbf;
            svmParams.Gamma = gama;
            svmParams.Type = Emgu.CV.ML.SVM.SvmType.CSvc;
            svmParams.C = cValue;
            // Training stops after iteration steps or once the change falls below eps, whichever
            // comes first.
            svmParams.TermCriteria = new MCvTermCriteria( iteration, eps);

            Emgu.CV.ML.TrainData data = new Emgu.CV.ML.TrainData(trainData, DataLayoutType.RowSample, trainClasses, null, null, null, null);
            try
            {
                // TrainAuto runs a cross-validated grid search, so it can replace the C and Gamma
                // set above with values it picks.
                bool bSuccess = svmParams.TrainAuto(data);

                // Training does not update svmClassifier. LoadSVMModel must run afterwards for
                // charRecognize to use the new model. A failed training leaves the saved model as
                // it was.
                if (bSuccess)
                    svmParams.Save(StringTable.Get(8177));
            }
            finally
            {
                data.Dispose();
                svmParams.Dispose();
            }
        }
        /// <summary>
        /// Load the trainned File
        /// </summary>
        public void LoadSVMModel()
        {
            try
            {

            svmClassifier = new Emgu.CV.ML.SVM();
            // Reads the same path that TrainningData saves to.
            using (FileStorage fs = new FileStorage(StringTable.Get(8177), (FileStorage.Mode)Literals.GetInt(20052), null))
            {
            svmClassifier.Read(fs.GetRoot());
            Mat supportVectors = svmClassifier.GetSupportVectors();
            supportVectors.Dispose();
            }
            }
            catch
            {
                // A model that fails to load is dropped, so charRecognize reads spaces.
                svmClassifier = null;
            }
        }

        /// <summary>
        /// Check a char using the trainned File
        /// </summary>
        public char charRecognize(Bitmap bmp)
        {
            // With no model loaded, every bitmap reads as a space.
            if( svmClassifier == null)
            {
                return ' ';
            }
      
            Mat imgInput;
            Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);
            // The Mat built below wraps these locked bits in place. Every path after LockBits must
            // call UnlockBits, including the unsupported-format throw.
            System.Drawing.Imaging.BitmapData bmpData = bmp.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, bmp.PixelFormat);
            IntPtr ptr = bmpData.Scan0;
            int step = bmpData.Stride;
            if (bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
                imgInput = new Mat(bmp.Size, DepthType.Cv8U, 1, ptr, step);
            else if (bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format16bppGrayScale)
                imgInput = new Mat(bmp.Size, DepthType.Cv16U, 1, ptr, step);
            else if (bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb)
                imgInput = new Mat(bmp.Size, DepthType.Cv8U, 3, ptr, step);
            else if (bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb)
                imgInput = new Mat(bmp.Size, DepthType.Cv8U, 4, ptr, step);
            else if (bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format48bppRgb)
                imgInput = new Mat(bmp.Size, DepthType.Cv16U, 3, ptr, step);
            else
            {
                bmp.UnlockBits(bmpData);
                throw (new NotSupportedException("Unsupported image format."));
            }

            Emgu.CV.Mat imgGray = new Mat();
            Emgu.CV.Mat imgThreshold = new Mat();
            int numPixelW = ANPRConst.numPixelW;
            int numPixelH = ANPRConst.numPixelH;
            // Only 8-bit images with more than one channel go through grayscale conversion; 8-bit
            // single-channel and all 16-bit inputs are thresholded as they are.
            if (imgInput.Depth == DepthType.Cv8U && imgInput.NumberOfChannels > 1)
            {
                CvInvoke.CvtColor(imgInput, imgGray, ColorConversion.Rgb2Gray, 1);
                // ThresholdType.Otsu makes OpenCV choose the threshold itself, so the 128 passed
                // here is ignored; pixels above the chosen level become 255.
                double ret = CvInvoke.Threshold(imgGray, imgThreshold, 128, 255, ThresholdType.Binary | ThresholdType.Otsu);
            }
            else
            {
                double ret = CvInvoke.Threshold(imgInput, imgThreshold, 128, 255, ThresholdType.Binary | ThresholdType.Otsu);
            }
            // imgInput shares the locked pixels, so the bitmap is unlocked only once they are read.
            bmp.UnlockBits(bmpData);
            int iA;

            Matrix<float> feature = CharSVM.HogDiscription(imgThreshold);
            // Predict returns the label as a float, and the cast back to char recovers the
            // character code that GenerateData set.
            iA = (int)svmClassifier.Predict(feature);

            feature.Dispose();
            imgInput.Dispose();
            imgGray.Dispose();
            imgThreshold.Dispose();
            return ((char)iA);
        }
        /// <summary>
        /// Finds the first listed sample for which IsDifferent reports no difference and logs both
        /// file names through LicenseStore.air. It then moves charX's file into a DupeChar folder
        /// and returns true; if nothing matches it returns false.
        /// </summary>
        private bool ImageDuplicateCheck(CharSVM charX)
        {
            bool bflag = false;
            foreach(CharSVM charY in listSVNChar)
	        {
                if(charX.IsDifferent(charY) == false)
                {
                    bflag = true;
                    LicenseStore.air(charX.strFilename + StringTable.Get(8202) + charY.strFilename);
                    string currentFile = charX.strFilename;
                    string newDir = "";
                    // The path is split on backslashes and all but the last two parts are kept, so
                    // C:\data\A\x.png moves into C:\data\DupeChar, beside the class folders.
                    string[] file = currentFile.Split(new char[] { '\\' });
                    for (int j = 0; j < file.Length - 2; j++)
                    {
                        newDir = newDir + file[j] + "\\";
                    }

                    newDir = newDir + "DupeChar\\";
                    if (!Directory.Exists(newDir))
                    {
                        DirectoryInfo di = Directory.CreateDirectory(newDir);
                    }

                    newDir = newDir + "\\" + file[file.Length - 1];
                    // File.Move throws IOException if a file with the same name already exists in
                    // DupeChar.
                    File.Move(charX.strFilename, newDir);
                    break;
                }
	        }
            return bflag;
        }


        #region IDisposable Members
        public void Dispose()
        {
            if (trainData != null)
            {
                trainData.Dispose();
            }
            if (trainClasses != null)
            {
                trainClasses.Dispose();
            }
            // Each CharSVM.Dispose releases only that sample's imgDataReshaped.
            if (listSVNChar != null)
            {
                foreach (CharSVM item in listSVNChar)
                {
                    item.Dispose();
                }
            }

            // svmClassifier is static, so this disposes the model shared by every instance, and
            // each one reads spaces until LoadSVMModel runs again.
            if (svmClassifier != null)
            {
                svmClassifier.Dispose();
                svmClassifier = null;
            }
        }
        #endregion
    }
}
