using System;
using Emgu.CV;

namespace Anpr.Engine
{
    internal sealed partial class HistogramFeatures
    {
        /// <summary>
        /// Grey levels in 256 bins.
        /// </summary>
        private void ProcessPrimary(Matrix<byte> input)
        {
            Process(input, 256);
        }

        /// <summary>
        /// Grey levels in 16 bins of 16 levels each.
        /// </summary>
        private void ProcessSecondary(Matrix<byte> input)
        {
            Process(input, 16);
        }

        /// <summary>
        /// firstHistogram holds the share of pixels in each bin, secondHistogram its running sum.
        /// result is the bin where the running sum reaches one half, offset the grey-level range.
        /// </summary>
        private void Process(Matrix<byte> input, int bins)
        {
            int total = input.Rows * input.Cols;
            int binWidth = 256 / bins;
            int maximum = 0;
            firstHistogram = new double[bins];
            secondHistogram = new double[bins];
            minimum = 255;
            mean = 0;
            for (int y = 0; y < input.Rows; y += 1)
            {
                for (int x = 0; x < input.Cols; x += 1)
                {
                    int value = input[y, x];
                    firstHistogram[value / binWidth] += 1.0 / total;
                    mean += (double)value / total;
                    minimum = Math.Min(minimum, value);
                    maximum = Math.Max(maximum, value);
                }
            }
            double variance = 0;
            for (int y = 0; y < input.Rows; y += 1)
            {
                for (int x = 0; x < input.Cols; x += 1)
                    variance += (input[y, x] - mean) * (input[y, x] - mean) / total;
            }
            deviation = Math.Sqrt(variance);
            offset = maximum - minimum;
            result = -1;
            double sum = 0;
            for (int i = 0; i < bins; i += 1)
            {
                sum += firstHistogram[i];
                secondHistogram[i] = sum;
                if (result < 0 && sum >= 0.5)
                    result = i;
            }
        }
    }

    internal sealed partial class ContourFeatures
    {
        /// <summary>
        /// Edge crossings along each row.
        /// </summary>
        private void ProcessPrimary(Matrix<byte> input)
        {
            Process(input, true);
        }

        /// <summary>
        /// Edge crossings along each column.
        /// </summary>
        private void ProcessSecondary(Matrix<byte> input)
        {
            Process(input, false);
        }

        /// <summary>
        /// firstHistogram counts, for each line, the changes between zero and set pixels;
        /// secondHistogram the set pixels of each line. result is the total of crossings, offset the
        /// line with the most of them.
        /// </summary>
        private void Process(Matrix<byte> input, bool byRows)
        {
            int lines = byRows ? input.Rows : input.Cols;
            int length = byRows ? input.Cols : input.Rows;
            firstHistogram = new double[lines];
            secondHistogram = new double[lines];
            result = 0;
            for (int i = 0; i < lines; i += 1)
            {
                bool previous = false;
                for (int j = 0; j < length; j += 1)
                {
                    bool set = (byRows ? input[i, j] : input[j, i]) != 0;
                    if (j > 0 && set != previous)
                        firstHistogram[i] += 1;
                    if (set)
                        secondHistogram[i] += 1;
                    previous = set;
                }
                result += (int)firstHistogram[i];
                if (firstHistogram[i] > firstHistogram[(int)offset])
                    offset = i;
            }
            average = (double)result / lines;
            variance = 0;
            foreach (double crossings in firstHistogram)
                variance += (crossings - average) * (crossings - average) / lines;
            double[] sorted = (double[])firstHistogram.Clone();
            Array.Sort(sorted);
            median = sorted[lines / 2];
        }
    }

    internal sealed partial class ProjectionProfile
    {
        /// <summary>
        /// Set pixels of each column.
        /// </summary>
        private void ProcessPrimary(Matrix<byte> input)
        {
            Process(input, true);
        }

        /// <summary>
        /// Set pixels of each row.
        /// </summary>
        private void ProcessSecondary(Matrix<byte> input)
        {
            Process(input, false);
        }

        /// <summary>
        /// buckets holds the set pixels of each column or row, total their sum and count the number
        /// of buckets that hold any.
        /// </summary>
        private void Process(Matrix<byte> input, bool byColumns)
        {
            buckets = new int[byColumns ? input.Cols : input.Rows];
            for (int y = 0; y < input.Rows; y += 1)
            {
                for (int x = 0; x < input.Cols; x += 1)
                {
                    if (input[y, x] != 0)
                        buckets[byColumns ? x : y] += 1;
                }
            }
            total = 0;
            count = 0;
            foreach (int bucket in buckets)
            {
                total += bucket;
                if (bucket > 0)
                    count += 1;
            }
        }
    }
}
