/*
 * Measures one contour as a possible character and decides whether it passes size, area and shape
 * limits read from Utility. The first constructor filters on bounding-box width, area and
 * height-to-width ratio. The second skips the width test and widens the upper ratio limit, and it
 * also requires enough set mask pixels inside the contour. The position and centre fields, and the
 * final IsValid value, are set only when every test passes; an early return leaves them at their
 * starting values. CompareTo lets a list of candidates be sorted left to right.
 */
using System;
using System.Drawing;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;

namespace Anpr.Engine
{
    internal sealed class ContourCandidate : IComparable
    {
        public VectorOfPoint Contour;
        public Rectangle Bounds;
        public int Left;
        public int Top;
        public int Height;
        public int Width;
        public int CenterX;
        public int CenterY;
        public double Diagonal;
        public double AspectRatio;
        public double FillRatio;
        public int Area;
        public bool IsValid;

        public ContourCandidate(VectorOfPoint contour)
        {
            FillRatio = Literals.GetDouble(6608);
            IsValid = Literals.GetInt32(6616) != 0;
            // The points are copied into a new vector, so the candidate does not depend on the
            // caller's vector staying alive.
            Contour = new VectorOfPoint(contour.ToArray());
            Bounds = CvInvoke.BoundingRectangle(contour);
            // Any failed limit returns at once, leaving IsValid at the value set above and the
            // position fields at zero.
            if (Bounds.Width < Utility.GetMinCharWidth())
            {
                return;
            }
            else if (Bounds.Width > Utility.GetMaxCharWidth())
            {
                return;
            }

            // Area is the bounding-box area, not the contour area: a 10 by 20 box gives 200
            // however thin the stroke inside it.
            Area = Bounds.Height * Bounds.Width;
            if (Area < Utility.GetMinCharArea())
            {
                return;
            }
            else if (Area > Utility.GetMaxCharArea())
            {
                return;
            }

            // Height over width: a box 10 wide and 25 tall gives 2.5. A zero width gives an
            // infinite or NaN double rather than an exception.
            AspectRatio = (double)Bounds.Height / (double)Bounds.Width;
            // Below the minimum, the outcome rests on a literal; otherwise a ratio above the
            // maximum rejects the contour.
            if (AspectRatio < Utility.GetMinCharAspect() ? Literals.GetInt32(6620) != 0 : AspectRatio > Utility.GetMaxCharAspect())
            {
                return;
            }
            Left = Bounds.Left;
            Top = Bounds.Top;
            Width = Bounds.Right;
            Height = Bounds.Bottom;
            // The integer division happens before Convert.ToInt32, so the centre is already
            // truncated.
            CenterX = Convert.ToInt32((Bounds.Left + Bounds.Right) / Literals.GetInt32(6624));
            CenterY = Convert.ToInt32((Bounds.Top + Bounds.Bottom) / Literals.GetInt32(6628));
            Diagonal = Math.Sqrt(Math.Pow(Bounds.Height, Literals.GetDouble(6632)) + Math.Pow(Bounds.Width, Literals.GetDouble(6640)));
            IsValid = Literals.GetInt32(6648) != 0;
        }

        public ContourCandidate(VectorOfPoint contour, Mat mask)
        {
            FillRatio = Literals.GetDouble(6652);
            IsValid = Literals.GetInt32(6660) != 0;
            Contour = new VectorOfPoint(contour.ToArray());
            Bounds = CvInvoke.BoundingRectangle(contour);

            Area = Bounds.Height * Bounds.Width;
            if (Area < Utility.GetMinCharArea())
            {
                return;
            }
            else if (Area > Utility.GetMaxCharArea())
            {
                return;
            }
            AspectRatio = (double)Bounds.Height / (double)Bounds.Width;
            // Compared with the first constructor, the upper ratio limit is raised by a literal
            // offset.
            if (AspectRatio < Utility.GetMinCharAspect() ? Literals.GetInt32(6672) != 0 : AspectRatio > Utility.GetMaxCharAspect() + Literals.GetDouble(6664))
            {
                return;
            }
            // Two scratch images the size of mask: one receives the filled contour shape, the
            // other receives only the mask pixels inside that shape.
            Mat contourMask = new Mat(mask.Size, (DepthType)Literals.GetInt32(6676), mask.NumberOfChannels);
            Mat maskedImage = new Mat(mask.Size, (DepthType)Literals.GetInt32(6680), mask.NumberOfChannels);
            contourMask.SetTo(new MCvScalar(Literals.GetDouble(6684)));
            maskedImage.SetTo(new MCvScalar(Literals.GetDouble(6692)));
            CvInvoke.FillConvexPoly(contourMask, contour, new MCvScalar(Literals.GetDouble(6700)), (LineType)Literals.GetInt32(6708), Literals.GetInt32(6712));
            mask.CopyTo(maskedImage, contourMask);

            // A view of the masked image cropped to Bounds, so only pixels inside the box are
            // counted.
            Mat fillContour = new Mat(maskedImage, Bounds);

            int fillPixels = CvInvoke.CountNonZero(fillContour);
            // The cropped view is disposed before the image it points into.
            fillContour.Dispose();
            maskedImage.Dispose();
            contourMask.Dispose();
            // Share of the bounding box that is set: 120 set pixels in a 200-pixel box gives 0.6,
            // which is then held against a minimum literal.
            FillRatio = (double)fillPixels / (double)Area;
            if (FillRatio < Literals.GetDouble(6716))
            {
                return;
            }
            Left = Bounds.Left;
            Top = Bounds.Top;
            Width = Bounds.Right;
            Height = Bounds.Bottom;
            CenterX = Convert.ToInt32((Bounds.Left + Bounds.Right) / Literals.GetInt32(6724));
            CenterY = Convert.ToInt32((Bounds.Top + Bounds.Bottom) / Literals.GetInt32(6728));
            Diagonal = Math.Sqrt(Math.Pow(Bounds.Height, Literals.GetDouble(6732)) + Math.Pow(Bounds.Width, Literals.GetDouble(6740)));
            IsValid = Literals.GetInt32(6748) != 0;
        }

        /// <summary>
        /// Orders candidates left to right by CenterX. An argument that is not a ContourCandidate
        /// makes other null, and the first comparison then throws NullReferenceException.
        /// </summary>
        public int CompareTo(object obj)
        {
            ContourCandidate other = obj as ContourCandidate;
            if (CenterX < other.CenterX)
                return Literals.GetInt32(6548);
            else if (CenterX == other.CenterX)
                return Literals.GetInt32(6552);
            else
                return Literals.GetInt32(6556);
        }
    }
}
