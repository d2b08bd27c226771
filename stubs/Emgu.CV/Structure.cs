// Stand-in for Emgu CV 3.x, written over OpenCvSharp4: the small value types of
// Emgu.CV.Structure, turned into OpenCvSharp's Scalar and TermCriteria where a call needs them.
using Cv = OpenCvSharp;

namespace Emgu.CV.Structure
{
    public struct MCvScalar
    {
        public double V0;
        public double V1;
        public double V2;
        public double V3;

        public MCvScalar(double v0, double v1 = 0, double v2 = 0, double v3 = 0)
        {
            V0 = v0;
            V1 = v1;
            V2 = v2;
            V3 = v3;
        }

        internal Cv.Scalar ToCv()
        {
            return new Cv.Scalar(V0, V1, V2, V3);
        }

        internal static MCvScalar FromCv(Cv.Scalar scalar)
        {
            return new MCvScalar(scalar.Val0, scalar.Val1, scalar.Val2, scalar.Val3);
        }
    }

    public struct MCvTermCriteria
    {
        /// <summary>OpenCV's criteria flags: 1 = stop after MaxIter, 2 = stop at Epsilon.</summary>
        public int Type;
        public int MaxIter;
        public double Epsilon;

        /// <summary>Stops after maxIteration iterations or at accuracy eps, whichever comes first.</summary>
        public MCvTermCriteria(int maxIteration, double eps)
        {
            Type = (int)(Cv.CriteriaTypes.Count | Cv.CriteriaTypes.Eps);
            MaxIter = maxIteration;
            Epsilon = eps;
        }

        internal Cv.TermCriteria ToCv()
        {
            return new Cv.TermCriteria((Cv.CriteriaTypes)Type, MaxIter, Epsilon);
        }

        internal static MCvTermCriteria FromCv(Cv.TermCriteria criteria)
        {
            MCvTermCriteria result = new MCvTermCriteria(criteria.MaxCount, criteria.Epsilon);
            result.Type = (int)criteria.Type;
            return result;
        }
    }
}
