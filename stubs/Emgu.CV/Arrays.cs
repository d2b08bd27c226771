// Stand-in for Emgu CV 3.x, written over OpenCvSharp4: the array interfaces that let Mat,
// Matrix<T> and VectorOfPoint go into the same CvInvoke calls, and the bridge that hands
// the OpenCvSharp object behind each of them on to OpenCvSharp.
using System;
using Cv = OpenCvSharp;

namespace Emgu.CV
{
    /// <summary>An array that a call reads.</summary>
    public interface IInputArray
    {
    }

    /// <summary>An array that a call writes.</summary>
    public interface IOutputArray : IInputArray
    {
    }

    /// <summary>An array that a call reads and writes.</summary>
    public interface IInputOutputArray : IOutputArray
    {
    }

    /// <summary>Implemented by every array backed by one OpenCvSharp Mat.</summary>
    internal interface ICvArray
    {
        Cv.Mat CvMat { get; }
    }

    /// <summary>Turns the Emgu arrays into the OpenCvSharp arrays the calls take.</summary>
    internal static class CvArray
    {
        internal static Cv.Mat MatOf(IInputArray array)
        {
            if (array == null)
            {
                return null;
            }
            if (array is ICvArray cvArray)
            {
                return cvArray.CvMat;
            }
            throw new NotSupportedException(array.GetType().Name + " cannot be passed to this call.");
        }

        internal static Cv.InputArray In(IInputArray array)
        {
            Cv.Mat mat = MatOf(array);
            return mat == null ? null : (Cv.InputArray)mat;
        }

        internal static Cv.OutputArray Out(IOutputArray array)
        {
            Cv.Mat mat = MatOf(array);
            return mat == null ? null : (Cv.OutputArray)mat;
        }

        internal static Cv.InputOutputArray InOut(IInputOutputArray array)
        {
            Cv.Mat mat = MatOf(array);
            return mat == null ? null : (Cv.InputOutputArray)mat;
        }

        /// <summary>A second header on the same pixels (OpenCV counts the references).</summary>
        internal static Cv.Mat Share(Cv.Mat mat)
        {
            return new Cv.Mat(mat, new Cv.Rect(0, 0, mat.Cols, mat.Rows));
        }

        internal static Cv.Size ToCv(System.Drawing.Size size)
        {
            return new Cv.Size(size.Width, size.Height);
        }

        internal static Cv.Point ToCv(System.Drawing.Point point)
        {
            return new Cv.Point(point.X, point.Y);
        }

        internal static Cv.Rect ToCv(System.Drawing.Rectangle rect)
        {
            return new Cv.Rect(rect.X, rect.Y, rect.Width, rect.Height);
        }

        internal static System.Drawing.Rectangle FromCv(Cv.Rect rect)
        {
            return new System.Drawing.Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
        }

        internal static Cv.MatType MakeType(CvEnum.DepthType depth, int channels)
        {
            return Cv.MatType.MakeType((int)depth, channels);
        }
    }
}
