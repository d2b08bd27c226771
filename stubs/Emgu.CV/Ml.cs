// Stand-in for Emgu CV 3.x, written over OpenCvSharp4: Emgu.CV.ML.SVM and TrainData.
// OpenCvSharp's own TrainData class is empty, so SVM.TrainAuto's grid search and k-fold
// cross-validation are written here, over OpenCvSharp's SVM Train and Predict.
using System;
using System.Collections.Generic;
using Emgu.CV.ML.MlEnum;
using Emgu.CV.Structure;
using Cv = OpenCvSharp;
using CvMl = OpenCvSharp.ML;

namespace Emgu.CV.ML.MlEnum
{
    public enum DataLayoutType
    {
        RowSample = 0,
        ColSample = 1
    }
}

namespace Emgu.CV.ML
{
    /// <summary>The samples and responses to train on, kept with one sample per row.</summary>
    public class TrainData : IDisposable
    {
        public TrainData(IInputArray samples, DataLayoutType layoutType, IInputArray response,
            IInputArray varIdx = null, IInputArray sampleIdx = null, IInputArray sampleWeight = null,
            IInputArray varType = null)
        {
            Cv.Mat sampleMat = CvArray.MatOf(samples);
            if (layoutType == DataLayoutType.ColSample)
            {
                Samples = sampleMat.T();
            }
            else
            {
                Samples = CvArray.Share(sampleMat);
            }

            // Responses as a column, one per sample.
            Cv.Mat responseMat = CvArray.MatOf(response);
            if (responseMat.Rows == 1 && Samples.Rows > 1)
            {
                Responses = responseMat.Clone().Reshape(1, Samples.Rows);
            }
            else
            {
                Responses = CvArray.Share(responseMat);
            }
        }

        internal Cv.Mat Samples { get; }

        internal Cv.Mat Responses { get; }

        public void Dispose()
        {
            Samples.Dispose();
            Responses.Dispose();
        }
    }

    public class SVM : IDisposable
    {
        public enum SvmKernelType
        {
            Custom = -1,
            Linear = 0,
            Poly = 1,
            Rbf = 2,
            Sigmoid = 3,
            Chi2 = 4,
            Inter = 5
        }

        public enum SvmType
        {
            CSvc = 100,
            NuSvc = 101,
            OneClass = 102,
            EpsSvr = 103,
            NuSvr = 104
        }

        private readonly CvMl.SVM svm = CvMl.SVM.Create();

        public SvmKernelType KernelType
        {
            get { return (SvmKernelType)svm.KernelType; }
            set { svm.KernelType = (CvMl.SVM.KernelTypes)value; }
        }

        public SvmType Type
        {
            get { return (SvmType)svm.Type; }
            set { svm.Type = (CvMl.SVM.Types)value; }
        }

        public double Gamma
        {
            get { return svm.Gamma; }
            set { svm.Gamma = value; }
        }

        public double C
        {
            get { return svm.C; }
            set { svm.C = value; }
        }

        public MCvTermCriteria TermCriteria
        {
            get { return MCvTermCriteria.FromCv(svm.TermCriteria); }
            set { svm.TermCriteria = value.ToCv(); }
        }

        /// <summary>
        /// Picks C and gamma by k-fold cross-validation over OpenCV's default grids (C from 0.1
        /// below 500, times 5 each step; gamma from 1e-5 below 0.6, times 15 each step), keeps the
        /// first pair with the smallest error, then trains on all the samples with it. C is searched
        /// for CSvc, EpsSvr and NuSvr, gamma for the Poly, Rbf, Sigmoid and Chi2 kernels; the
        /// other parameters stay as set. Sample i is tested in fold i % kFold. With fewer samples
        /// than folds, each sample is a fold of its own (at least 2 folds).
        /// </summary>
        public bool TrainAuto(TrainData data, int kFold = 10)
        {
            Cv.Mat samples = data.Samples;
            Cv.Mat responses = data.Responses;
            int count = samples.Rows;
            if (count < 2)
            {
                return false;
            }
            int folds = Math.Max(2, Math.Min(kFold, count));

            bool searchC = Type == SvmType.CSvc || Type == SvmType.EpsSvr || Type == SvmType.NuSvr;
            bool searchGamma = KernelType == SvmKernelType.Poly || KernelType == SvmKernelType.Rbf
                || KernelType == SvmKernelType.Sigmoid || KernelType == SvmKernelType.Chi2;
            List<double> cValues = searchC ? Grid(0.1, 500, 5) : new List<double> { C };
            List<double> gammaValues = searchGamma ? Grid(1e-5, 0.6, 15) : new List<double> { Gamma };

            List<Fold> foldList = new List<Fold>();
            try
            {
                for (int f = 0; f < folds; f++)
                {
                    foldList.Add(new Fold(samples, responses, f, folds));
                }

                double bestError = double.MaxValue;
                double bestC = C;
                double bestGamma = Gamma;
                foreach (double c in cValues)
                {
                    foreach (double gamma in gammaValues)
                    {
                        double error = 0;
                        foreach (Fold fold in foldList)
                        {
                            error += CrossValidationError(fold, c, gamma);
                        }
                        if (error < bestError)
                        {
                            bestError = error;
                            bestC = c;
                            bestGamma = gamma;
                        }
                    }
                }

                C = bestC;
                Gamma = bestGamma;
                return svm.Train(samples, CvMl.SampleTypes.RowSample, responses);
            }
            finally
            {
                foreach (Fold fold in foldList)
                {
                    fold.Dispose();
                }
            }
        }

        /// <summary>Writes the trained model; a name without .xml gets YAML, as OpenCV writes it.</summary>
        public void Save(string fileName)
        {
            svm.Save(fileName);
        }

        /// <summary>
        /// Loads a model. OpenCV reads it from the model's own node, the first top-level node of
        /// the file; given the root (FileStorage.GetRoot), that node is taken.
        /// </summary>
        public void Read(FileNode node)
        {
            Cv.FileNode modelNode = node.ModelNode;
            if (modelNode == null || modelNode.Empty)
            {
                throw new InvalidOperationException("The file holds no model.");
            }
            svm.Read(modelNode);
        }

        public Mat GetSupportVectors()
        {
            return new Mat(svm.GetSupportVectors());
        }

        /// <summary>The response to the first sample; all of them go to results when given.</summary>
        public float Predict(IInputArray samples, IOutputArray results = null, int flags = 0)
        {
            return svm.Predict(CvArray.In(samples), CvArray.Out(results), (CvMl.StatModel.Flags)flags);
        }

        public void Dispose()
        {
            svm.Dispose();
        }

        /// <summary>OpenCV's grid: min, then times logStep while below max.</summary>
        private static List<double> Grid(double min, double max, double logStep)
        {
            List<double> values = new List<double>();
            for (double value = min; value < max; value *= logStep)
            {
                values.Add(value);
            }
            return values;
        }

        /// <summary>Trains a copy of this SVM with c and gamma on the fold's training rows and
        /// returns its error on the fold's test rows: the count of wrong classes, or the sum of
        /// squared differences for a regression.</summary>
        private double CrossValidationError(Fold fold, double c, double gamma)
        {
            bool regression = Type == SvmType.EpsSvr || Type == SvmType.NuSvr;
            using (CvMl.SVM model = CvMl.SVM.Create())
            using (Cv.Mat results = new Cv.Mat())
            {
                model.Type = svm.Type;
                model.KernelType = svm.KernelType;
                model.Degree = svm.Degree;
                model.Coef0 = svm.Coef0;
                model.Nu = svm.Nu;
                model.P = svm.P;
                model.TermCriteria = svm.TermCriteria;
                model.C = c;
                model.Gamma = gamma;
                try
                {
                    model.Train(fold.TrainSamples, CvMl.SampleTypes.RowSample, fold.TrainResponses);
                }
                catch (Cv.OpenCVException)
                {
                    // A training part OpenCV refuses (e.g. a single class) gets every test row wrong.
                    return regression ? double.PositiveInfinity : fold.Expected.Length;
                }
                model.Predict(fold.TestSamples, results);

                double error = 0;
                for (int i = 0; i < fold.Expected.Length; i++)
                {
                    float predicted = results.At<float>(i, 0);
                    if (regression)
                    {
                        double difference = predicted - fold.Expected[i];
                        error += difference * difference;
                    }
                    else if (predicted != fold.Expected[i])
                    {
                        error += 1;
                    }
                }
                return error;
            }
        }

        /// <summary>One cross-validation split: sample i is a test row when i % folds == index.</summary>
        private sealed class Fold : IDisposable
        {
            public Fold(Cv.Mat samples, Cv.Mat responses, int index, int folds)
            {
                List<int> trainRows = new List<int>();
                List<int> testRows = new List<int>();
                int count = samples.Rows;
                for (int i = 0; i < count; i++)
                {
                    (i % folds == index ? testRows : trainRows).Add(i);
                }

                TrainSamples = SelectRows(samples, trainRows);
                TrainResponses = SelectRows(responses, trainRows);
                TestSamples = SelectRows(samples, testRows);
                Expected = new float[testRows.Count];
                using (Cv.Mat testResponses = SelectRows(responses, testRows))
                using (Cv.Mat asFloat = new Cv.Mat())
                {
                    testResponses.ConvertTo(asFloat, Cv.MatType.CV_32F);
                    for (int i = 0; i < Expected.Length; i++)
                    {
                        Expected[i] = asFloat.At<float>(i, 0);
                    }
                }
            }

            public Cv.Mat TrainSamples { get; }

            public Cv.Mat TrainResponses { get; }

            public Cv.Mat TestSamples { get; }

            public float[] Expected { get; }

            public void Dispose()
            {
                TrainSamples.Dispose();
                TrainResponses.Dispose();
                TestSamples.Dispose();
            }

            private static Cv.Mat SelectRows(Cv.Mat source, List<int> rows)
            {
                Cv.Mat result = new Cv.Mat(rows.Count, source.Cols, source.Type());
#pragma warning disable OCVS003 // one row header per copied row is fine here
                for (int i = 0; i < rows.Count; i++)
                {
                    using (Cv.Mat from = source.Row(rows[i]))
                    using (Cv.Mat to = result.Row(i))
                    {
                        from.CopyTo(to);
                    }
                }
#pragma warning restore OCVS003
                return result;
            }
        }
    }
}
