// Stand-in for Emgu CV 3.x, written over OpenCvSharp4: Emgu.CV.HOGDescriptor hands its work
// to OpenCvSharp's HOGDescriptor (L2-Hys block normalisation, as in Emgu).
using System;
using System.Drawing;
using Cv = OpenCvSharp;

namespace Emgu.CV
{
    public class HOGDescriptor : IDisposable
    {
        private readonly Cv.HOGDescriptor hog;

        public HOGDescriptor(Size winSize, Size blockSize, Size blockStride, Size cellSize, int nbins,
            int derivAperture, double winSigma, double L2HysThreshold, bool gammaCorrection)
        {
            hog = new Cv.HOGDescriptor(CvArray.ToCv(winSize), CvArray.ToCv(blockSize), CvArray.ToCv(blockStride),
                CvArray.ToCv(cellSize), nbins, derivAperture, winSigma, Cv.HistogramNormType.L2Hys,
                L2HysThreshold, gammaCorrection);
        }

        /// <summary>The descriptor of the image, window by window from its top-left corner.</summary>
        public float[] Compute(IInputArray image)
        {
            return hog.Compute(CvArray.MatOf(image));
        }

        public void Dispose()
        {
            hog.Dispose();
        }
    }
}
