using System;
using System.Collections.Generic;
using System.Drawing;
using Anpr.Engine;

namespace Anpr.Engine
{
    /// <summary>
    /// Character image size and zone size shared by training and reading. A 16x32 HOG window with
    /// 8x8 blocks gives 72 values.
    /// </summary>
    internal static class ANPRConst
    {
        public const int numPixelW = 16;
        public const int numPixelH = 32;
        public const int zoneSize = 4;
    }

    /// <summary>
    /// A point with a strength, as paired by SegmentScore.
    /// </summary>
    internal sealed class ScoredPoint
    {
        public Point Location;
        public int Strength;

        public ScoredPoint(Point point, int strength)
        {
            Location = point;
            Strength = strength;
        }

        /// <summary>
        /// Distance to the other point, rounded to whole pixels.
        /// </summary>
        public int DistanceTo(ScoredPoint other)
        {
            double dx = Location.X - other.Location.X;
            double dy = Location.Y - other.Location.Y;
            return (int)Math.Round(Math.Sqrt(dx * dx + dy * dy));
        }
    }

    internal sealed partial class PlateInfo
    {
        /// <summary>
        /// Plates with a good syntax come first, then those with fewer syntax errors.
        /// </summary>
        public int CompareTo(object obj)
        {
            PlateInfo other = (PlateInfo)obj;
            if (syntaxOk != other.syntaxOk)
                return syntaxOk ? -1 : 1;
            return syntaxErrCount.CompareTo(other.syntaxErrCount);
        }
    }
}

/// <summary>
/// A plate found by the search: its character segments and the area around them.
/// </summary>
internal sealed class PlateResult
{
    public List<ContourCandidate> Characters;
    public Rectangle Area;

    public PlateResult(List<ContourCandidate> characters, Rectangle area)
    {
        Characters = characters;
        Area = area;
    }
}
