/*
 * Builds projection counts for a byte image through one of two processing paths, chosen by
 * Utility.GetFineHistogram(); GetCount exposes the count afterwards.
 */
using Emgu.CV;

namespace Anpr.Engine
{
    internal sealed partial class ProjectionProfile
    {
        int count;

        int[] buckets;

        int total;

        /// <summary>
        /// Projection features of a byte block. Utility.GetFineHistogram() picks ProcessPrimary or
        /// ProcessSecondary.
        /// </summary>
        public ProjectionProfile(Matrix<byte> input)
        {
            if (Utility.GetFineHistogram())
                ProcessPrimary(input);
            else
                ProcessSecondary(input);
        }

        public ProjectionProfile(Mat input)
        {
            // Copied into a temporary byte matrix that is disposed after processing, whereas the
            // Matrix overload above leaves ownership with the caller.
            Matrix<byte> block_array = new Matrix<byte>(input.Rows, input.Cols, Literals.GetInt32(9056));
            input.CopyTo(block_array, null);
            if (Utility.GetFineHistogram())
                ProcessPrimary(block_array);
            else
                ProcessSecondary(block_array);
            block_array.Dispose();
        }

        /// <summary>
        /// Zero if the processing path never set count.
        /// </summary>
        public int GetCount()
        {
            return count;
        }
    }
}
