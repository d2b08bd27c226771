// Stand-in for Emgu CV 3.x, written over OpenCvSharp4: Emgu.CV.CvInvoke, each call handed to
// the OpenCvSharp Cv2 function of the same name. The enums carry OpenCV's numbers, so they
// cast straight across.
using System;
using System.Drawing;
using System.Linq;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using Cv = OpenCvSharp;
using Cv2 = OpenCvSharp.Cv2;

namespace Emgu.CV
{
    /// <summary>
    /// Every call that takes an array passes it through CvArray.MatOf, which throws
    /// NotSupportedException for any array not backed by an OpenCvSharp Mat (ICvArray). Emgu
    /// instead lets each IInputArray supply its own native array.
    /// </summary>
    public static class CvInvoke
    {
        /// <summary>Reads an image file; an empty Mat when it cannot be read, as in Emgu.</summary>
        public static Mat Imread(string fileName, LoadImageType loadType)
        {
            return new Mat(Cv2.ImRead(fileName, (Cv.ImreadModes)loadType));
        }

        /// <summary>Writes an image file; the extension of fileName picks the format.</summary>
        public static bool Imwrite(string fileName, IInputArray image)
        {
            // Unlike Emgu's Imwrite, this one takes no encoding parameters, so the defaults for
            // the format are always used.
            return Cv2.ImWrite(fileName, CvArray.MatOf(image));
        }

        public static void CvtColor(IInputArray src, IOutputArray dst, ColorConversion code, int dstCn = 0)
        {
            Cv2.CvtColor(CvArray.In(src), CvArray.Out(dst), (Cv.ColorConversionCodes)code, dstCn);
        }

        /// <summary>Returns the threshold used (the one Otsu or Triangle chose, when asked).</summary>
        public static double Threshold(IInputArray src, IOutputArray dst, double threshold, double maxValue,
            ThresholdType thresholdType)
        {
            return Cv2.Threshold(CvArray.In(src), CvArray.Out(dst), threshold, maxValue, (Cv.ThresholdTypes)thresholdType);
        }

        public static void AdaptiveThreshold(IInputArray src, IOutputArray dst, double maxValue,
            AdaptiveThresholdType adaptiveType, ThresholdType thresholdType, int blockSize, double param1)
        {
            Cv2.AdaptiveThreshold(CvArray.In(src), CvArray.Out(dst), maxValue, (Cv.AdaptiveThresholdTypes)adaptiveType,
                (Cv.ThresholdTypes)thresholdType, blockSize, param1);
        }

        public static void Resize(IInputArray src, IOutputArray dst, Size dsize, double fx = 0, double fy = 0,
            Inter interpolation = Inter.Linear)
        {
            Cv2.Resize(CvArray.In(src), CvArray.Out(dst), CvArray.ToCv(dsize), fx, fy, (Cv.InterpolationFlags)interpolation);
        }

        public static Rectangle BoundingRectangle(IInputArray points)
        {
            return CvArray.FromCv(Cv2.BoundingRect(CvArray.In(points)));
        }

        public static void FillConvexPoly(IInputOutputArray img, IInputArray points, MCvScalar color,
            LineType lineType = LineType.EightConnected, int shift = 0)
        {
            Cv2.FillConvexPoly(CvArray.InOut(img), CvArray.In(points), color.ToCv(), (Cv.LineTypes)lineType, shift);
        }

        public static int CountNonZero(IInputArray arr)
        {
            return Cv2.CountNonZero(CvArray.In(arr));
        }

        public static void Subtract(IInputArray src1, IInputArray src2, IOutputArray dst, IInputArray mask = null,
            DepthType dtype = DepthType.Default)
        {
            Cv2.Subtract(CvArray.In(src1), CvArray.In(src2), CvArray.Out(dst), CvArray.In(mask), (int)dtype);
        }

        /// <summary>contours must be a VectorOfVectorOfPoint; hierarchy may be null.</summary>
        public static void FindContours(IInputOutputArray image, IOutputArray contours, IOutputArray hierarchy,
            RetrType mode, ChainApproxMethod method, Point offset = default(Point))
        {
            // Only a VectorOfVectorOfPoint is accepted for the contours; any other output array
            // throws here. Emgu takes any IOutputArray for them.
            VectorOfVectorOfPoint target = contours as VectorOfVectorOfPoint;
            if (target == null)
            {
                throw new NotSupportedException("FindContours writes its contours to a VectorOfVectorOfPoint.");
            }

            using (Cv.Mat unusedHierarchy = new Cv.Mat())
            {
                Cv.Mat hierarchyMat = hierarchy == null ? unusedHierarchy : CvArray.MatOf(hierarchy);
                Cv2.FindContours(CvArray.In(image), out Cv.Mat[] found, hierarchyMat,
                    (Cv.RetrievalModes)mode, (Cv.ContourApproximationModes)method, CvArray.ToCv(offset));
                target.Assign(found.Select(ToPoints).ToList());
            }
        }

        public static void Canny(IInputArray image, IOutputArray edges, double threshold1, double threshold2,
            int apertureSize = 3, bool l2Gradient = false)
        {
            Cv2.Canny(CvArray.In(image), CvArray.Out(edges), threshold1, threshold2, apertureSize, l2Gradient);
        }

        public static void BitwiseNot(IInputArray src, IOutputArray dst, IInputArray mask = null)
        {
            Cv2.BitwiseNot(CvArray.In(src), CvArray.Out(dst), CvArray.In(mask));
        }

        public static Mat GetStructuringElement(ElementShape shape, Size ksize, Point anchor)
        {
            return new Mat(Cv2.GetStructuringElement((Cv.MorphShapes)shape, CvArray.ToCv(ksize), CvArray.ToCv(anchor)));
        }

        public static void MorphologyEx(IInputArray src, IOutputArray dst, MorphOp operation, IInputArray kernel,
            Point anchor, int iterations, BorderType borderType, MCvScalar borderValue)
        {
            Cv2.MorphologyEx(CvArray.In(src), CvArray.Out(dst), (Cv.MorphTypes)operation, CvArray.In(kernel),
                CvArray.ToCv(anchor), iterations, (Cv.BorderTypes)borderType, borderValue.ToCv());
        }

        public static MCvScalar Mean(IInputArray src, IInputArray mask = null)
        {
            return MCvScalar.FromCv(Cv2.Mean(CvArray.In(src), CvArray.In(mask)));
        }

        /// <summary>Shows the image in a window (needs a display: under Xvfb on a server).</summary>
        public static void Imshow(string name, IInputArray image)
        {
            Cv2.ImShow(name, CvArray.MatOf(image));
        }

        public static int WaitKey(int delay = 0)
        {
            return Cv2.WaitKey(delay);
        }

        public static void DestroyAllWindows()
        {
            Cv2.DestroyAllWindows();
        }

        private static Point[] ToPoints(Cv.Mat contour)
        {
            using (contour)
            {
                contour.GetArray(out Cv.Point[] points);
                return points.Select(p => new Point(p.X, p.Y)).ToArray();
            }
        }
    }
}
