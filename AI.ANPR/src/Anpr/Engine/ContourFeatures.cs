/*
 * Derives statistics from a one-channel byte image through one of two processing paths. The path
 * is chosen by Utility.GetFineHistogram(), and the result, average, variance and median are then
 * read back through getters. The four statistics start from literal values and keep them unless
 * the chosen path replaces them.
 */
using Emgu.CV;

namespace Anpr.Engine
{
    internal sealed partial class ContourFeatures
    {
        int result;

        double[] firstHistogram;

        double[] secondHistogram;

        double average;

        double variance;

        double median;

        double offset;

        /// <summary>
        /// The matrix is processed as given and not disposed here, so the caller keeps ownership of
        /// it.
        /// </summary>
        public ContourFeatures(Matrix<byte> input)
        {
            average = Literals.GetDouble(10076);
            variance = Literals.GetDouble(10084);
            median = Literals.GetDouble(10092);
            offset = Literals.GetDouble(10100);
            // Utility.GetFineHistogram() decides which processing path runs.
            if (Utility.GetFineHistogram())
                ProcessPrimary(input);
            else
                ProcessSecondary(input);
        }

        public ContourFeatures(Mat input)
        {
            average = Literals.GetDouble(10108);
            variance = Literals.GetDouble(10116);
            median = Literals.GetDouble(10124);
            offset = Literals.GetDouble(10132);
            // A temporary byte matrix receives a copy of the Mat and is disposed once processing
            // returns, so the processing must not keep a reference to it.
            Matrix<byte> row_array = new Matrix<byte>(input.Rows, input.Cols, Literals.GetInt32(10140));
            input.CopyTo(row_array, null);
            if (Utility.GetFineHistogram())
                ProcessPrimary(row_array);
            else
                ProcessSecondary(row_array);
            row_array.Dispose();
        }

        /// <summary>
        /// Zero unless the processing path assigned it.
        /// </summary>
        public int GetResult()
        {
            return result;
        }

        public double GetAverage()
        {
            return average;
        }

        public double GetVariance()
        {
            return variance;
        }

        public double GetMedian()
        {
            return median;
        }
    }
}
