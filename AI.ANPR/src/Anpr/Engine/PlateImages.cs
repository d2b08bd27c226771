/*
 * Plain holders that carry plate-detection images, results and status values between engine steps.
 * PlateImages keeps the Mats it is given by reference and has no disposal of its own, so the
 * caller keeps ownership of them. PlateResult and PlateInfo are settable value holders.
 * LicenseState reads its static values once, when the type is first used, and they stay shared
 * across the process.
 */
using System;
using Emgu.CV;
using Emgu.CV.ML;
using AI.ANPR;
using Emgu.CV.Structure;
using System.Drawing;
using AI.ANPR.NeuralNetwork;

namespace Anpr.Engine
{
    internal sealed class PlateImages
    {
        /// <summary>
        /// Starts at a stored constant; GetScore and SetScore read and write it.
        /// </summary>
        double areaRedPercent = Literals.GetDouble(20360);

        /// <summary>
        /// Starts at a stored constant; GetThreshold and SetThreshold read and write this value,
        /// not areaRedPercent.
        /// </summary>
        double areaDiv = Literals.GetDouble(20368);

        private Mat MatOriginal;

        private Mat MatCannyPlate;

        private Mat MatThreshold;

        private Mat MatPlateLine;

        private EnumVehicleType plateType;

        /// <summary>
        /// Parameters map by position: prePlate becomes the Canny plate, plate the threshold image
        /// and bestChar the plate line.
        /// </summary>
        public PlateImages(Mat original, Mat prePlate, Mat plate, Mat bestChar, EnumVehicleType type)
        {
            MatOriginal = original;

            MatCannyPlate = prePlate;

            MatThreshold = plate;

            MatPlateLine = bestChar;

            plateType = type;
        }


        public Mat GetOriginal()
        {
            return MatOriginal;
        }

        public Mat GetCannyPlate()
        {
            return MatCannyPlate;
        }

        public Mat GetThresholdImage()
        {
            return MatThreshold;
        }

        public Mat GetPlateLine()
        {
            return MatPlateLine;
        }

        public AI.ANPR.EnumVehicleType GetVehicleType()
        {
            return plateType;
        }

        public double GetThreshold()
        {
            return areaDiv;
        }

        public void SetThreshold(double value)
        {
            areaDiv = value;
        }

        public double GetScore()
        {
            return areaRedPercent;
        }

        public void SetScore(double value)
        {
            areaRedPercent = value;
        }
    }

    internal sealed class PlateResult
    {
        private string pstring;

        private Rectangle platergn;

        private ErrCode pErrCode;

        public PlateResult()
        {
        }

        public string GetText()
        {
            return pstring;
        }

        public void SetText(string value)
        {
            pstring = value;
        }

        public Rectangle GetArea()
        {
            return platergn;
        }

        public void SetArea(Rectangle value)
        {
            platergn = value;
        }

        public ErrCode GetErrCode()
        {
            return pErrCode;
        }

        public void SetErrCode(ErrCode value)
        {
            pErrCode = value;
        }
    }

    internal sealed partial class PlateInfo : IComparable
    {
        public PlateInfo()
        {
        }

        public string PlateString { get; set; }

        public bool syntaxOk { get; set; }

        public int syntaxErrCount { get; set; }

        public bool isDarkBackground { get; set; }

        public bool isDarkBackgroundMode { get; set; }

        public Rectangle PlateRoi { get; set; }
    }

    internal sealed class LicenseState
    {
        /// <summary>
        /// All state here is static and set once by the static constructor, so every caller sees
        /// the same values, and SetEnabled changes pArea process-wide.
        /// </summary>
        private static bool pArea;

        private static StatusFlag ErrorType;

        private static DateTime elapsed;

        private static int count;



        public LicenseState()
        {
        }

        /// <summary>
        /// Runs once before the type is first used. The flag, status and count come from stored
        /// constants, and the date is the result of passing ew.bin's value to dc.bex along with a
        /// stored constant.
        /// </summary>
        static LicenseState()
        {
            pArea = Literals.abl(20460) != 0;
            ErrorType = (StatusFlag)Literals.abl(20464);
            System.DateTime now = ew.bin();
            elapsed = dc.bex(ref now, Literals.cue(20468));
            count = Literals.abl(20476);
        }


        [System.Runtime.CompilerServices.SpecialName]
        public static bool IsEnabled()
        {
            return pArea;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static void SetEnabled(bool value)
        {
            pArea = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static StatusFlag GetStatus()
        {
            return ErrorType;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static DateTime GetDate()
        {
            return elapsed;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static int GetCount()
        {
            return count;
        }

        /// <summary>
        /// Math.Round defaults to rounding half to even: 2.5 gives 2, 3.5 gives 4 and -2.5 gives
        /// -2.
        /// </summary>
        public static int Round(double value)
        {
            return (int)Math.Round(value);
        }
    }

}
