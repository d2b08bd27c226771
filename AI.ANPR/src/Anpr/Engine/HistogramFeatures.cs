/*
 * Derives mean, deviation and minimum from a byte image through one of two processing paths. Each
 * constructor first seeds these from the Literals table, and GetResult and the other getters
 * report whatever processing left behind.
 */
using Emgu.CV;

namespace Anpr.Engine
{
    internal sealed partial class HistogramFeatures
    {
        int result;

        double[] firstHistogram;

        double[] secondHistogram;

        double mean;

        double deviation;

        double minimum;

        double offset;

        /// <summary>
        /// The caller's matrix is processed in place of a copy and remains the caller's to dispose.
        /// </summary>
        public HistogramFeatures(Matrix<byte> input)
        {
            mean = Literals.GetDouble(8876);
            deviation = Literals.GetDouble(8884);
            minimum = Literals.GetDouble(8892);
            offset = Literals.GetDouble(8900);
            // Utility.GetFineHistogram() decides which of the two processing paths runs.
            if (Utility.GetFineHistogram())
                ProcessPrimary(input);
            else
                ProcessSecondary(input);
        }

        public HistogramFeatures(Mat input)
        {
            mean = Literals.GetDouble(8908);
            deviation = Literals.GetDouble(8916);
            minimum = Literals.GetDouble(8924);
            offset = Literals.GetDouble(8932);
            // Mat input goes through a temporary byte matrix whose channel count is a literal; it
            // is disposed after processing, so nothing may hold on to it.
            Matrix<byte> matrix = new Matrix<byte>(input.Rows, input.Cols, Literals.GetInt32(8940));
            input.CopyTo(matrix, null);
            if (Utility.GetFineHistogram())
                ProcessPrimary(matrix);
            else
                ProcessSecondary(matrix);
            matrix.Dispose();
        }

        /// <summary>
        /// Zero unless the processing path assigned a value.
        /// </summary>
        public int GetResult()
        {
            return result;
        }

        public double GetMean()
        {
            return mean;
        }

        public double GetDeviation()
        {
            return deviation;
        }

        public double GetMinimum()
        {
            return minimum;
        }
    }
}
