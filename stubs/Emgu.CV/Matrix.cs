// Stand-in for Emgu CV 3.x, written over OpenCvSharp4: Emgu.CV.Matrix<T> for byte, float and
// int, backed by one OpenCvSharp.Mat (CV_8U, CV_32F or CV_32S with 1 or more channels).
using System;
using System.Drawing;
using Cv = OpenCvSharp;

namespace Emgu.CV
{
    public class Matrix<T> : IInputOutputArray, ICvArray, IDisposable
        where T : unmanaged
    {
        private readonly Cv.Mat mat;

        /// <summary>A new matrix of one channel; its elements start at zero, as in Emgu.</summary>
        public Matrix(int rows, int cols)
            : this(rows, cols, 1)
        {
        }

        public Matrix(int rows, int cols, int channels)
            : this(new Cv.Mat(rows, cols, Cv.MatType.MakeType(ElementDepth(), channels), Cv.Scalar.All(0)))
        {
        }

        private Matrix(Cv.Mat mat)
        {
            this.mat = mat;
        }

        Cv.Mat ICvArray.CvMat => mat;

        public int Rows => mat.Rows;

        public int Cols => mat.Cols;

        public Size Size => new Size(mat.Cols, mat.Rows);

        /// <summary>A Mat sharing this matrix's data.</summary>
        public Mat Mat => new Mat(CvArray.Share(mat));

        /// <summary>The element at (row, col); in a matrix of several channels, its first channel.</summary>
        public T this[int row, int col]
        {
            get { return mat.At<T>(row, col); }
            set { mat.At<T>(row, col) = value; }
        }

        /// <summary>A view of one row: writes through it reach this matrix.</summary>
        public Matrix<T> GetRow(int row)
        {
            return new Matrix<T>(mat.Row(row));
        }

        /// <summary>A view of one column: writes through it reach this matrix.</summary>
        public Matrix<T> GetCol(int col)
        {
            return new Matrix<T>(mat.Col(col));
        }

        public void CopyTo(IOutputArray dst, IInputArray mask = null)
        {
            mat.CopyTo(CvArray.Out(dst), CvArray.In(mask));
        }

        public void Dispose()
        {
            mat.Dispose();
        }

        private static int ElementDepth()
        {
            if (typeof(T) == typeof(byte))
            {
                return Cv.MatType.CV_8U;
            }
            if (typeof(T) == typeof(float))
            {
                return Cv.MatType.CV_32F;
            }
            if (typeof(T) == typeof(int))
            {
                return Cv.MatType.CV_32S;
            }
            throw new NotSupportedException("Matrix<" + typeof(T).Name + "> is not supported: use byte, float or int.");
        }
    }
}
