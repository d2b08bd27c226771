// Stand-in for Emgu CV 3.x, written over OpenCvSharp4: Emgu.CV.Mat wraps one OpenCvSharp.Mat
// for its whole life, so an output Mat keeps its identity when OpenCV reallocates it.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Cv = OpenCvSharp;

namespace Emgu.CV
{
    public class Mat : IInputOutputArray, ICvArray, IDisposable
    {
        private readonly Cv.Mat mat;

        public Mat()
            : this(new Cv.Mat())
        {
        }

        /// <summary>A new image; its pixels start at zero.</summary>
        public Mat(int rows, int cols, DepthType type, int channels)
            : this(new Cv.Mat(rows, cols, CvArray.MakeType(type, channels), Cv.Scalar.All(0)))
        {
        }

        public Mat(Size size, DepthType type, int channels)
            : this(size.Height, size.Width, type, channels)
        {
        }

        /// <summary>
        /// Shares the pixels at data (rows of step bytes), as Emgu does: they must stay valid while
        /// the Mat is used.
        /// </summary>
        public Mat(int rows, int cols, DepthType type, int channels, IntPtr data, int step)
            : this(Cv.Mat.FromPixelData(rows, cols, CvArray.MakeType(type, channels), data, step))
        {
        }

        public Mat(Size size, DepthType type, int channels, IntPtr data, int step)
            : this(size.Height, size.Width, type, channels, data, step)
        {
        }

        /// <summary>A view of the region roi of parent, sharing its pixels.</summary>
        public Mat(Mat parent, Rectangle roi)
            : this(new Cv.Mat(parent.mat, CvArray.ToCv(roi)))
        {
        }

        internal Mat(Cv.Mat mat)
        {
            this.mat = mat;
        }

        Cv.Mat ICvArray.CvMat => mat;

        public int Rows => mat.Rows;

        public int Cols => mat.Cols;

        public int Width => mat.Cols;

        public int Height => mat.Rows;

        public Size Size => new Size(mat.Cols, mat.Rows);

        public int NumberOfChannels => mat.Channels();

        public DepthType Depth => (DepthType)mat.Depth();

        public bool IsEmpty => mat.Empty();

        /// <summary>
        /// A copy as a Bitmap: 8-bit images only, 1 channel as 8bpp indexed with a grey palette,
        /// 3 channels as 24bpp RGB, 4 as 32bpp ARGB (OpenCV's BGR(A) byte order is GDI's).
        /// </summary>
        public Bitmap Bitmap
        {
            get
            {
                if (mat.Empty())
                {
                    return null;
                }
                if (Depth != DepthType.Cv8U)
                {
                    throw new NotSupportedException("Only 8-bit images convert to a Bitmap.");
                }

                PixelFormat format;
                switch (NumberOfChannels)
                {
                    case 1:
                        format = PixelFormat.Format8bppIndexed;
                        break;
                    case 3:
                        format = PixelFormat.Format24bppRgb;
                        break;
                    case 4:
                        format = PixelFormat.Format32bppArgb;
                        break;
                    default:
                        throw new NotSupportedException("A Bitmap needs 1, 3 or 4 channels.");
                }

                Bitmap bitmap = new Bitmap(Cols, Rows, format);
                if (format == PixelFormat.Format8bppIndexed)
                {
                    ColorPalette palette = bitmap.Palette;
                    for (int i = 0; i < 256; i++)
                    {
                        palette.Entries[i] = Color.FromArgb(i, i, i);
                    }
                    bitmap.Palette = palette;
                }

                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, Cols, Rows), ImageLockMode.WriteOnly, format);
                try
                {
                    int rowBytes = Cols * NumberOfChannels;
                    byte[] row = new byte[rowBytes];
                    for (int y = 0; y < Rows; y++)
                    {
                        Marshal.Copy(mat.Ptr(y), row, 0, rowBytes);
                        Marshal.Copy(row, 0, IntPtr.Add(data.Scan0, y * data.Stride), rowBytes);
                    }
                }
                finally
                {
                    bitmap.UnlockBits(data);
                }
                return bitmap;
            }
        }

        public void SetTo(MCvScalar value, IInputArray mask = null)
        {
            mat.SetTo(value.ToCv(), CvArray.MatOf(mask));
        }

        public void CopyTo(IOutputArray dst, IInputArray mask = null)
        {
            mat.CopyTo(CvArray.Out(dst), CvArray.In(mask));
        }

        public Mat Clone()
        {
            return new Mat(mat.Clone());
        }

        public void Dispose()
        {
            mat.Dispose();
        }
    }
}
