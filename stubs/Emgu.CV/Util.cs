// Stand-in for Emgu CV 3.x, written over OpenCvSharp4: the point vectors of Emgu.CV.Util.
// A VectorOfPoint keeps its points in .NET and makes an N x 1 CV_32SC2 OpenCvSharp Mat of them
// when a call needs one.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Cv = OpenCvSharp;

namespace Emgu.CV.Util
{
    public class VectorOfPoint : IInputOutputArray, ICvArray, IDisposable
    {
        private readonly Point[] points;
        private Cv.Mat mat;

        public VectorOfPoint(Point[] points)
        {
            this.points = (Point[])points.Clone();
        }

        public int Size => points.Length;

        Cv.Mat ICvArray.CvMat
        {
            get
            {
                if (mat == null)
                {
                    mat = Cv.Mat.FromArray(points.Select(CvArray.ToCv).ToArray());
                }
                return mat;
            }
        }

        public Point[] ToArray()
        {
            return (Point[])points.Clone();
        }

        /// <summary>Frees the OpenCvSharp copy; the points stay, so the vector remains usable.</summary>
        public void Dispose()
        {
            if (mat != null)
            {
                mat.Dispose();
                mat = null;
            }
        }
    }

    /// <summary>The contours that CvInvoke.FindContours writes.</summary>
    public class VectorOfVectorOfPoint : IInputOutputArray, IDisposable
    {
        private readonly List<VectorOfPoint> items = new List<VectorOfPoint>();

        public VectorOfVectorOfPoint()
        {
        }

        public int Size => items.Count;

        public VectorOfPoint this[int index] => items[index];

        internal void Assign(IEnumerable<Point[]> contours)
        {
            Dispose();
            items.AddRange(contours.Select(contour => new VectorOfPoint(contour)));
        }

        public void Dispose()
        {
            foreach (VectorOfPoint item in items)
            {
                item.Dispose();
            }
            items.Clear();
        }
    }
}
