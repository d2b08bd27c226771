using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using AI.ANPR.NeuralNetwork;
using Anpr.Engine;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Util;

namespace AI.ANPR
{
    public partial class DetectPlates
    {
        /// <summary>
        /// Finds the plate in the current image and reads it. Characters are contours that pass
        /// ContourCandidate's limits; neighbours of a like height form a plate of one or two rows;
        /// each character of the plate's image is read by the SVM model, left to right, top row
        /// first.
        /// </summary>
        private static class PlateSearch
        {
            private static SVMTrainning reader;

            public static void Run(DetectPlates detector)
            {
                Stopwatch watch = Stopwatch.StartNew();
                detector.PlateString = "";
                detector.plateRoi = Rectangle.Empty;
                if (reader == null && File.Exists(StringTable.Get(8177)))
                {
                    reader = new SVMTrainning();
                    reader.LoadSVMModel();
                }
                if (reader == null)
                {
                    detector.ReturnCode = (int)ErrCode.KernelError;
                    detector.ProcessTime = watch.ElapsedMilliseconds;
                    return;
                }

                Mat gray = detector.image;
                if (gray.NumberOfChannels > 1)
                {
                    gray = new Mat();
                    CvInvoke.CvtColor(detector.image, gray, ColorConversion.Bgr2Gray);
                }
                List<PlateInfo> plates = new List<PlateInfo>();
                // Dark characters on a light plate first, then light characters on a dark plate.
                foreach (bool dark in new bool[] { false, true })
                {
                    // The characters come out white: darker (or lighter) than their surroundings by 10.
                    Mat binary = new Mat();
                    CvInvoke.AdaptiveThreshold(gray, binary, 255, AdaptiveThresholdType.MeanC, dark ? ThresholdType.Binary : ThresholdType.BinaryInv, 25, dark ? -10 : 10);
                    foreach (global::PlateResult plate in FindPlates(FindCharacters(binary), detector))
                    {
                        PlateInfo info = ReadPlate(detector, gray, plate, dark);
                        if (info != null)
                            plates.Add(info);
                    }
                }
                plates.Sort();
                if (plates.Count == 0)
                {
                    detector.ReturnCode = (int)ErrCode.PlateNotFound;
                }
                else
                {
                    detector.PlateString = plates[0].PlateString;
                    detector.plateRoi = plates[0].PlateRoi;
                    detector.ReturnCode = (int)ErrCode.Success;
                }
                detector.ProcessTime = watch.ElapsedMilliseconds;
            }

            /// <summary>
            /// Contours of the white shapes that pass the character limits, without the shapes that
            /// lie inside another one (the holes of 0, 8, A...).
            /// </summary>
            private static List<ContourCandidate> FindCharacters(Mat binary)
            {
                List<ContourCandidate> found = new List<ContourCandidate>();
                VectorOfVectorOfPoint contours = new VectorOfVectorOfPoint();
                CvInvoke.FindContours(binary, contours, null, RetrType.List, ChainApproxMethod.ChainApproxSimple);
                for (int i = 0; i < contours.Size; i += 1)
                {
                    ContourCandidate candidate = new ContourCandidate(contours[i]);
                    if (candidate.IsValid && StandsClear(binary, candidate.Bounds))
                        found.Add(candidate);
                }
                return found.FindAll(c => !found.Exists(o => o != c && o.Bounds.Contains(c.Bounds)));
            }

            /// <summary>
            /// A character stands on a clean plate: the bands just above and below it are nearly
            /// empty, where a blob of a busy background has other blobs.
            /// </summary>
            private static bool StandsClear(Mat binary, Rectangle box)
            {
                int band = Math.Max(box.Height / 4, 1);
                Rectangle image = new Rectangle(Point.Empty, binary.Size);
                Rectangle above = Rectangle.Intersect(image, new Rectangle(box.X, box.Y - band, box.Width, band));
                Rectangle below = Rectangle.Intersect(image, new Rectangle(box.X, box.Bottom, box.Width, band));
                int set = 0;
                foreach (Rectangle part in new Rectangle[] { above, below })
                {
                    if (!part.IsEmpty)
                        set += CvInvoke.CountNonZero(new Mat(binary, part));
                }
                return set * 10 < 2 * band * box.Width;
            }

            /// <summary>
            /// Joins characters of a like height that stand side by side, or one row above the
            /// other, into plates whose rows and shape suit the vehicle type.
            /// </summary>
            private static List<global::PlateResult> FindPlates(List<ContourCandidate> chars, DetectPlates detector)
            {
                int[] group = new int[chars.Count];
                for (int i = 0; i < chars.Count; i += 1)
                    group[i] = i;
                for (int i = 0; i < chars.Count; i += 1)
                {
                    for (int j = i + 1; j < chars.Count; j += 1)
                    {
                        if (AreNeighbours(chars[i].Bounds, chars[j].Bounds))
                        {
                            int old = group[j];
                            for (int k = 0; k < chars.Count; k += 1)
                            {
                                if (group[k] == old)
                                    group[k] = group[i];
                            }
                        }
                    }
                }

                List<global::PlateResult> plates = new List<global::PlateResult>();
                for (int g = 0; g < chars.Count; g += 1)
                {
                    List<ContourCandidate> members = new List<ContourCandidate>();
                    for (int k = 0; k < chars.Count; k += 1)
                    {
                        if (group[k] == g)
                            members.Add(chars[k]);
                    }
                    if (members.Count < 2)
                        continue;
                    int rows = SplitRows(members).Count;
                    if (rows > 2 || (detector.VehicleType == EnumVehicleType.Oto && rows != 1) || (detector.VehicleType == EnumVehicleType.Moto && rows != 2))
                        continue;
                    Rectangle area = members[0].Bounds;
                    foreach (ContourCandidate c in members)
                        area = Rectangle.Union(area, c.Bounds);
                    int margin = members[0].Bounds.Height / 4;
                    area.Inflate(margin, margin);
                    area.Intersect(new Rectangle(0, 0, detector.imageWidth - 1, detector.imageHeight - 1));
                    double ratio = (double)area.Width / area.Height;
                    if (ratio >= detector.minRatio && ratio <= detector.maxRatio)
                        plates.Add(new global::PlateResult(members, area));
                }
                return plates;
            }

            /// <summary>
            /// Characters of one row share their top and bottom; a second row of characters of the
            /// same height starts less than a character's height below the first.
            /// </summary>
            private static bool AreNeighbours(Rectangle a, Rectangle b)
            {
                int height = Math.Max(a.Height, b.Height);
                int gapX = Math.Max(a.Left, b.Left) - Math.Min(a.Right, b.Right);
                int gapY = Math.Max(a.Top, b.Top) - Math.Min(a.Bottom, b.Bottom);
                bool sameRow = Math.Abs(a.Top - b.Top) * 5 < height && Math.Abs(a.Bottom - b.Bottom) * 5 < height && gapX < height;
                bool nextRow = Math.Abs(a.Height - b.Height) * 5 < height && gapY >= 0 && gapY < height && gapX < height / 2;
                return sameRow || nextRow;
            }

            /// <summary>
            /// The text rows of a plate, top first: a character whose centre lies in a row's span
            /// belongs to that row.
            /// </summary>
            private static List<TextRow> SplitRows(List<ContourCandidate> chars)
            {
                List<TextRow> rows = new List<TextRow>();
                foreach (ContourCandidate c in chars)
                {
                    TextRow row = rows.Find(r => r.StartY <= c.CenterY && c.CenterY <= r.EndY);
                    if (row == null)
                        rows.Add(new TextRow(c.Bounds.Top, c.Bounds.Bottom));
                }
                rows.Sort();
                return rows;
            }

            /// <summary>
            /// Reads the characters of the plate's image (inverted when the plate is dark).
            /// </summary>
            private static PlateInfo ReadPlate(DetectPlates detector, Mat gray, global::PlateResult plate, bool dark)
            {
                List<TextRow> rows = SplitRows(plate.Characters);
                PlateRegion candidate = new PlateRegion(gray, plate, gray, rows.Count, detector.VehicleType, dark);
                PlateScanner scanner = candidate.GetScanner();
                if (scanner == null || candidate.GetBounds().IsEmpty || plate.Characters.Count < scanner.MinCharCount || plate.Characters.Count > scanner.MaxCharCount)
                    return null;

                string text = "";
                foreach (TextRow row in rows)
                {
                    List<ContourCandidate> rowChars = plate.Characters.FindAll(c => row.StartY <= c.CenterY && c.CenterY <= row.EndY);
                    rowChars.Sort();
                    foreach (ContourCandidate c in rowChars)
                    {
                        Rectangle box = c.Bounds;
                        box.Offset(-plate.Area.X, -plate.Area.Y);
                        box.Inflate(2, 2);
                        box.Intersect(new Rectangle(Point.Empty, scanner.SourceImage.Size));
                        text += reader.charRecognize(new Mat(scanner.SourceImage, box).Bitmap);
                    }
                }

                PlateInfo info = new PlateInfo();
                info.PlateString = text;
                info.PlateRoi = plate.Area;
                info.isDarkBackground = dark;
                // Vietnamese plates: two digits, a series letter, then a letter or digit, then digits.
                for (int i = 0; i < text.Length; i += 1)
                {
                    bool ok = i == 2 ? char.IsLetter(text[i]) : i == 3 ? char.IsLetterOrDigit(text[i]) : char.IsDigit(text[i]);
                    if (!ok)
                        info.syntaxErrCount += 1;
                }
                info.syntaxOk = info.syntaxErrCount == 0 && text.Length >= 7;
                return info;
            }
        }
    }
}
