/*
 * Holds the settings, working images and candidate lists for one plate scan. The constructor first
 * loads defaults from the Literals table, then overwrites mode, colour use, stage and vehicle type
 * with its arguments, so caller values win over table values. It allocates the source and binary
 * images and an array of channel Mats. Every other image, list and unassigned setting stays null
 * or zero until other code fills it.
 */
using System.Collections.Generic;
using AI.ANPR;
using Emgu.CV;

namespace Anpr.Engine
{
    internal sealed class PlateScanner
    {
        public string ResultText;
        public Mat SourceImage;
        public Mat GrayImage;
        public Mat BinaryImage;
        public Mat[] ChannelImages;
        public List<ContourCandidate>[] CandidateGroups;
        public List<ContourCandidate> Candidates;
        public int Stage;
        public double ScaleFactor;
        public int MaxIterations;
        public double MinAspect;
        public double MaxAspect;
        public double MinDensity;
        public double MaxDensity;
        public bool UseColor;
        public double Tolerance;
        public int MinHeight;
        public int MaxHeight;
        public int MinWidth;
        public int MaxWidth;
        public bool DebugEnabled;
        public bool Verbose;
        public List<List<ContourCandidate>> CandidateRows;
        public int MinCharCount;
        public int MaxCharCount;
        public int MinGap;
        public int MaxGap;
        public int MinSlant;
        public int ModeIndex;
        public int Padding;
        public int Margin;
        public int SearchRadius;
        public int StepSize;
        public int MinArea;
        public int MaxArea;
        public int ThresholdLow;
        public int ThresholdHigh;
        public int BlurSize;
        public int ErodeSize;
        public int DilateSize;
        public int EdgeMinimum;
        public int EdgeMaximum;
        public int RetryCount;
        public LevelKind Region;
        public Mat HsvImage;
        public Mat MaskImage;
        public Mat ContourImage;
        public Mat ResultImage;
        public HistogramFeatures HorizontalProfile;
        public HistogramFeatures VerticalProfile;
        private EnumVehicleType vehicleType;
        public bool IsReady;

        /// <summary>
        /// wp becomes ModeIndex, rgb becomes UseColor, l becomes Stage, and vt becomes the vehicle
        /// type.
        /// </summary>
        public PlateScanner(int wp, bool rgb, int l, EnumVehicleType vt)
        {
            ScaleFactor = Literals.GetDouble(7716);
            MaxIterations = Literals.GetInt32(7724);
            MinAspect = Literals.GetDouble(7728);
            UseColor = Literals.GetInt32(7736) != 0;
            Tolerance = Literals.GetDouble(7740);
            MinHeight = Literals.GetInt32(7748);
            MaxHeight = Literals.GetInt32(7752);
            MinWidth = Literals.GetInt32(7756);
            MaxWidth = Literals.GetInt32(7760);
            DebugEnabled = Literals.GetInt32(7764) != 0;
            Verbose = Literals.GetInt32(7768) != 0;
            MinCharCount = Literals.GetInt32(7772);
            MaxCharCount = Literals.GetInt32(7776);
            MinGap = Literals.GetInt32(7780);
            MaxGap = Literals.GetInt32(7784);
            MinSlant = Literals.GetInt32(7788);
            ModeIndex = Literals.GetInt32(7792);
            MinArea = Literals.GetInt32(7796);
            MaxArea = Literals.GetInt32(7800);
            ThresholdLow = Literals.GetInt32(7804);
            ThresholdHigh = Literals.GetInt32(7808);
            BlurSize = Literals.GetInt32(7812);
            ErodeSize = Literals.GetInt32(7816);
            DilateSize = Literals.GetInt32(7820);
            EdgeMinimum = Literals.GetInt32(7824);
            EdgeMaximum = Literals.GetInt32(7828);
            RetryCount = Literals.GetInt32(7832);
            Region = (LevelKind)Literals.GetInt32(7836);
            // This value is replaced two lines down by vt, so the table value never survives
            // construction.
            vehicleType = (EnumVehicleType)Literals.GetInt32(7840);
            IsReady = Literals.GetInt32(7844) != 0;
            vehicleType = vt;
            // Only the one vehicle type picked by a literal switches Region to a second literal
            // level; every other type keeps the default region.
            if ((int)vehicleType == Literals.GetInt32(7848))
                Region = (LevelKind)Literals.GetInt32(7852);
            SourceImage = new Mat();
            BinaryImage = new Mat();
            ModeIndex = wp;
            UseColor = rgb;
            Stage = l;
            // Utility.GetChannelCount() is read again on every loop test, so the array size and
            // the loop bound agree only while that count stays fixed.
            ChannelImages = new Mat[Utility.GetChannelCount()];
            // The start index and step come from literals, so which slots receive a Mat depends on
            // them; any slot skipped stays null.
            for (int i = Literals.GetInt32(7856); i < Utility.GetChannelCount(); i += Literals.GetInt32(7860))
                ChannelImages[i] = new Mat();
            // Only the array is created; each list slot is null until filled.
            CandidateGroups = new List<ContourCandidate>[Utility.GetChannelCount()];
            // Set to empty rather than null, so string operations on it work before any text is
            // found.
            ResultText = "";
        }
    }
}
