/*
 * Counts non-zero elements along each column or each row of a byte matrix with OpenCV's
 * CountNonZero. It records the largest and smallest count together with the index where each was
 * first reached. All work happens in a constructor, and the accessors only return the stored
 * results. The Mat constructor first copies the image into a temporary Matrix<byte> and disposes
 * it after the scan.
 */
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.CvEnum;

namespace Anpr.Engine
{
    internal sealed class ChannelStats
    {
        /// <summary>
        /// Relies on the field initializers for the starting extremes and indices. byColumns
        /// chooses whether lines are columns or rows.
        /// </summary>
        public ChannelStats(Matrix<byte> matrix, bool byColumns)
        {
            if (byColumns)
            {
                count = matrix.Cols;
                values = new int[count];
                for (int index = Literals.GetInt(20724); index < count; index += Literals.GetInt(20728))
                {
                    Matrix<byte> line = matrix.GetCol(index);
                    values[index] = CvInvoke.CountNonZero(line);
                    // The comparisons are strict, so a later line with an equal count does not
                    // replace the stored index and ties keep the earliest line scanned. If no
                    // count beats the starting extreme, the index keeps its initial constant.
                    if (maxValue < values[index])
                    {
                        maxValue = values[index];
                        maxIndex = index;
                    }
                    if (minValue > values[index])
                    {
                        minValue = values[index];
                        minIndex = index;
                    }
                }
            }
            else
            {
                count = matrix.Rows;
                values = new int[count];
                for (int index = Literals.GetInt(20732); index < count; index += Literals.GetInt(20736))
                {
                    Matrix<byte> line = matrix.GetRow(index);
                    values[index] = CvInvoke.CountNonZero(line);
                    if (maxValue < values[index])
                    {
                        maxValue = values[index];
                        maxIndex = index;
                    }
                    if (minValue > values[index])
                    {
                        minValue = values[index];
                        minIndex = index;
                    }
                }
            }
        }

        public ChannelStats(Mat image, bool byColumns)
        {
            // Resets the four extremes to a second set of constants, overriding the field
            // initializers for this constructor only.
            maxValue = Literals.GetInt(20740);
            minValue = Literals.GetInt(20744);
            maxIndex = Literals.GetInt(20748);
            minIndex = Literals.GetInt(20752);
            // The element count passed is a constant, and CopyTo with a null mask copies every
            // element. The matrix is disposed at the end; the results are plain ints and need
            // nothing from it afterwards.
            Matrix<byte> matrix = new Matrix<byte>(image.Rows, image.Cols, Literals.GetInt(20756));
            image.CopyTo(matrix, null);
            if (byColumns)
            {
                count = matrix.Cols;
                values = new int[count];
                for (int index = Literals.GetInt(20760); index < count; index += Literals.GetInt(20764))
                {
                    Matrix<byte> line = matrix.GetCol(index);
                    values[index] = CvInvoke.CountNonZero(line);
                    if (maxValue < values[index])
                    {
                        maxValue = values[index];
                        maxIndex = index;
                    }
                    if (minValue > values[index])
                    {
                        minValue = values[index];
                        minIndex = index;
                    }
                }
            }
            else
            {
                count = matrix.Rows;
                values = new int[count];
                for (int index = Literals.GetInt(20768); index < count; index += Literals.GetInt(20772))
                {
                    Matrix<byte> line = matrix.GetRow(index);
                    values[index] = CvInvoke.CountNonZero(line);
                    if (maxValue < values[index])
                    {
                        maxValue = values[index];
                        maxIndex = index;
                    }
                    if (minValue > values[index])
                    {
                        minValue = values[index];
                        minIndex = index;
                    }
                }
            }
            matrix.Dispose();
        }

        /// <summary>
        /// For an empty matrix this is zero, the loops never run, and the extremes and indices keep
        /// their starting values.
        /// </summary>
        public int Count()
        {
            return count;
        }

        public int MaxValue()
        {
            return maxValue;
        }

        public int MaxIndex()
        {
            return maxIndex;
        }

        public int MinIndex()
        {
            return minIndex;
        }

        public int MinValue()
        {
            return minValue;
        }

        private int count;

        private int[] values;

        /// <summary>
        /// Starting extremes for the Matrix constructor. Whether a count ever replaces them depends
        /// on these constants, not on the data alone.
        /// </summary>
        private int maxValue = Literals.GetInt(20708);

        private int minValue = Literals.GetInt(20712);

        private int maxIndex = Literals.GetInt(20716);

        private int minIndex = Literals.GetInt(20720);
    }
}
