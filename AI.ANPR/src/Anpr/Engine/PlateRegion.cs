/*
 * Copies a detected plate out of a frame into its own image and sets up a PlateScanner sized from
 * the average character height. It also scores candidate point pairs. The constructor does all its
 * work inside one try block that swallows any exception. A failed setup leaves IsDetected false
 * and bounds empty, and scanner is either null or partly set up; GetScanner and GetBounds return
 * these as they are. SegmentScore objects compare by Cost so that they can be sorted.
 */
using AI.ANPR;
using System;
using Emgu.CV;
using System.Drawing;
using Emgu.CV.Structure;
using Emgu.CV.CvEnum;
namespace Anpr.Engine
{
    internal sealed class PlateRegion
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
        /// <summary>
        /// plate is the global-namespace PlateResult, which has Characters and Area, not the
        /// Anpr.Engine PlateResult class.
        /// </summary>
        public PlateRegion(Mat frame, global::PlateResult plate, Mat grayImage, int mode, EnumVehicleType type, bool detected)
        {
            PlateText = "";
            IsInverted = Literals.GetInt(19480) != 0;
            IsNight = Literals.GetInt(19484) != 0;
            Rotation = Literals.GetInt(19488);
            HasShadow = Literals.GetInt(19492) != 0;
            IsBlurred = Literals.GetInt(19496) != 0;
            // Replaced at once by type on the next line.
            vehicleType = (EnumVehicleType)Literals.GetInt(19500);
            vehicleType = type;
            try
            {
                int height = Literals.GetInt(19504);
                // Average character height: each height is added to a stored starting value, and
                // the sum is divided by the count using integer division. An empty Characters list
                // throws DivideByZeroException, which the catch swallows before scanner is
                // created.
                foreach (ContourCandidate item in plate.Characters)
                {
                    height += item.Bounds.Height;
                }
                height /= plate.Characters.Count;
                scanner = new PlateScanner(height, Literals.GetInt(19508) != 0, mode, vehicleType);
                scanner.GrayImage = grayImage;
                // A separate buffer sized to the plate, so later work on SourceImage does not
                // touch frame.
                scanner.SourceImage = new Mat(plate.Area.Size, (DepthType)Literals.GetInt(19512), Literals.GetInt(19516));
                // This Mat is a view that shares pixels with frame rather than a copy. The
                // rectangle must lie inside frame, or OpenCV throws and the catch below swallows
                // it.
                Mat roi = new Mat(frame, plate.Area);
                roi.CopyTo(scanner.SourceImage, null);
                roi.Dispose();
                if (detected)
                {
                    // When detected is true, each pixel becomes the stored fill value minus the
                    // original, which reverses the brightness order of the plate.
                    Mat overlay = new Mat(scanner.SourceImage.Size, (DepthType)Literals.GetInt(19520), Literals.GetInt(19524));
                    overlay.SetTo(new MCvScalar(Literals.GetDouble(19528)), null);
                    CvInvoke.Subtract(overlay, scanner.SourceImage, scanner.SourceImage, null, (DepthType)Literals.GetInt(19536));
                    overlay.Dispose();
                }
                // Set only after every step above succeeds; after an exception, IsDetected and
                // bounds keep their defaults.
                IsDetected = detected;
                bounds = plate.Area;
            }
            catch (Exception)
            {
            }
        }
        public Rectangle GetBounds()
        {
            return bounds;
        }
        public PlateScanner GetScanner()
        {
            return scanner;
        }
        /// <summary>
        /// Score for pairing two points. It starts from the smaller Strength of the pair and
        /// loses penalties, so a weak endpoint caps the whole pair.
        /// </summary>
        internal sealed class SegmentScore : IComparable
        {
            public ScoredPoint First;
            public ScoredPoint Second;
            public double Cost = Literals.GetDouble(21924);
            public SegmentScore(ScoredPoint start, ScoredPoint end, int scale)
            {
                First = start;
                Second = end;
                int lower;
                // Example: Strength values 12 and 9 give a starting Cost of 9.
                if (First.Strength >= Second.Strength)
                {
                    lower = Second.Strength;
                }
                else
                {
                    lower = First.Strength;
                }
                Cost = lower;
                // penalty starts from a stored value. Each rule below adds to it, except that
                // short chords take from it, and the total is subtracted from the starting Cost.
                double penalty = Literals.GetDouble(21932);
                double startRatio = 0;
                double endRatio = 0;
                double minRatio = 0;
                // A pair closer together than a stored multiple of scale loses a fixed fraction of
                // its Cost and skips the chord rule.
                if (First.DistanceTo(Second) < Literals.GetInt(21940) * scale)
                    penalty += Cost * Literals.GetDouble(21944);
                else if (First.Strength < Literals.GetInt(21952) ? Literals.GetInt(21964) != 0 : (Second.Strength < Literals.GetInt(21956) ? 1 : 0) == Literals.GetInt(21960))
                {
                    // Distance measured in units of scale: short chords lower the penalty by their
                    // length, and long chords raise it by how far they exceed a stored length.
                    double chord = (double)First.DistanceTo(Second) / scale;
                    if (chord < Literals.GetDouble(21968))
                        penalty -= chord;
                    else if (chord > Literals.GetDouble(21976))
                        penalty += chord - Literals.GetDouble(21984);
                }
                // Vertical positions are scaled the same way. If the point nearer the top (the
                // smaller Y) lies above a stored ratio, the penalty grows the closer that point is
                // to the top.
                startRatio = (double)start.Location.Y / scale;
                endRatio = (double)end.Location.Y / scale;
                minRatio = startRatio < endRatio ? startRatio : endRatio;
                if (minRatio < Literals.GetDouble(21992))
                    penalty += Cost * (Literals.GetDouble(22000) - minRatio);

                Cost -= penalty;
            }
            public int CompareTo(object obj)
            {
                // Casting throws InvalidCastException for any other type, and a null obj throws on
                // other.Cost; a NaN Cost falls through to the last branch.
                SegmentScore other = (SegmentScore)obj;

                // The three results are stored constants, so the sort direction depends on their
                // values.
                if (Cost > other.Cost)
                {
                    return Literals.GetInt(21912);
                }
                else if (Cost == other.Cost)
                {
                    return Literals.GetInt(21916);
                }
                else
                {
                    return Literals.GetInt(21920);
                }
            }
        }
    }
}
