using AI.ANPR;
using System;
using Emgu.CV;
using System.Drawing;
using Emgu.CV.Structure;
using Emgu.CV.CvEnum;
namespace Anpr.Engine
{
    /// <summary>
    /// Holds one plate region cut from a frame, its image flags and a scanner built for that
    /// region. Construction never throws: if any step fails, the fields set after that step keep
    /// their defaults, so scanner can be null, IsDetected false and bounds empty.
    /// </summary>
    internal sealed class PlateCandidate2
    {
        public string PlateText;
        public bool IsInverted;
        public bool IsNight;
        public int Rotation;
        public bool IsDetected;
        public bool HasShadow;
        public bool IsBlurred;
        private PlateScanner scanner;
        private Rectangle bounds;
        private EnumVehicleType vehicleType;
        public PlateCandidate2(Mat frame, global::PlateResult plate, Mat grayImage, int mode, EnumVehicleType type, bool detected)
        {
            PlateText = "";
            IsInverted = Literals.abl(19480) != 0;
            IsNight = Literals.abl(19484) != 0;
            Rotation = Literals.abl(19488);
            HasShadow = Literals.abl(19492) != 0;
            IsBlurred = Literals.abl(19496) != 0;
            vehicleType = (EnumVehicleType)Literals.abl(19500);
            vehicleType = type;
            try
            {
                int height = Literals.abl(19504);
                // Values from each item are summed here and divided once after the loop, so the
                // scanner is built from an average rather than any single item.
                foreach (PlateCandidate3 item in plate.Characters)
                {
                    height += item.Bounds.Height;
                }
                height /= plate.Characters.Count;
                scanner = new PlateScanner(height, Literals.abl(19508) != 0, mode, vehicleType);
                scanner.GrayImage = grayImage;
                scanner.SourceImage = new Mat(plate.Area.Size, (DepthType)Literals.abl(19512), Literals.abl(19516));
                // This Mat is a view that shares pixels with frame rather than a copy. The
                // rectangle must lie inside frame, or OpenCV throws and the catch below swallows
                // it.
                Mat roi = new Mat(frame, plate.Area);
                roi.CopyTo(scanner.SourceImage, null);
                roi.Dispose();
                // Only detected candidates get the extra overlay pass on SourceImage. Other
                // candidates keep SourceImage as it was set just above.
                if (detected)
                {
                    Mat overlay = new Mat(scanner.SourceImage.Size, (DepthType)Literals.abl(19520), Literals.abl(19524));
                    overlay.SetTo(new MCvScalar(Literals.cue(19528)), null);
                    CvInvoke.Subtract(overlay, scanner.SourceImage, scanner.SourceImage, null, (DepthType)Literals.abl(19536));
                    overlay.Dispose();
                }
                IsDetected = detected;
                bounds = plate.Area;
            }
            catch (Exception)
            {
            }
        }
        [System.Runtime.CompilerServices.SpecialName]
        public Rectangle GetBounds()
        {
            return bounds;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public PlateScanner GetScanner()
        {
            return scanner;
        }
        /// <summary>
        /// Score for pairing two points. It starts from the smaller ach of the pair and loses
        /// penalties, so a weak endpoint caps the whole pair.
        /// </summary>
        internal sealed class SegmentScore : IComparable
        {
            public p First;
            public p Second;
            public double Cost = Literals.cue(21924);
            public SegmentScore(p start, p end, int scale)
            {
                First = start;
                Second = end;
                int lower;
                // Example: ach values 12 and 9 give a starting Cost of 9.
                if (First.ach >= Second.ach)
                {
                    lower = Second.ach;
                }
                else
                {
                    lower = First.ach;
                }
                Cost = lower;
                double penalty = Literals.cue(21932);
                double startRatio = 0;
                double endRatio = 0;
                double minRatio = 0;
                if (First.acl(Second) < Literals.abl(21940) * scale)
                    penalty += Cost * Literals.cue(21944);
                else if (First.ach < Literals.abl(21952) ? Literals.abl(21964) != 0 : (Second.ach < Literals.abl(21956) ? 1 : 0) == Literals.abl(21960))
                {
                    // Dividing by scale keeps the thresholds independent of image size. scale must
                    // be non-zero for these ratios to be finite.
                    double chord = (double)First.acl(Second) / (double)scale;
                    if (chord < Literals.cue(21968))
                        penalty -= chord;
                    else if (chord > Literals.cue(21976))
                        penalty += chord - Literals.cue(21984);
                }
                startRatio = (double)start.abp.Y / (double)scale;
                endRatio = (double)end.abp.Y / (double)scale;
                minRatio = startRatio < endRatio ? startRatio : endRatio;
                // This penalty is proportional to Cost, so a short endpoint costs a strong pair
                // more than a weak one.
                if (minRatio < Literals.cue(21992))
                    penalty += Cost * (Literals.cue(22000) - minRatio);

                // Nothing clamps the result, so Cost can go below zero.
                Cost -= penalty;
            }
            /// <summary>
            /// Casting obj throws InvalidCastException for other types and leads to
            /// NullReferenceException for null.
            /// </summary>
            public int CompareTo(object obj)
            {
                SegmentScore other = (SegmentScore)obj;

                if (Cost > other.Cost)
                {
                    return Literals.abl(21912);
                }
                else if (Cost == other.Cost)
                {
                    return Literals.abl(21916);
                }
                else
                {
                    return Literals.abl(21920);
                }
            }
        }
    }
}
