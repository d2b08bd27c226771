/*
 * Holds process-wide status values that the static constructor reads once and static getters
 * return; SetEnabled is the only way to change one of them afterwards.
 */
using System;
using Emgu.CV;
using Emgu.CV.ML;
using AI.ANPR;
using Emgu.CV.Structure;
using AI.ANPR.NeuralNetwork;

namespace Anpr.Engine
{
    internal sealed class TrialState
    {
        private static bool decodedOption;
        private static StatusFlag status;
        private static DateTime elapsed;
        private static int count;

     
        public TrialState()
        {
        }

        /// <summary>
        /// Runs once before the type is first used. The flag, status and count come from stored
        /// constants, and the date is the result of passing ew.bin's value to dc.bex along with a
        /// stored constant.
        /// </summary>
        static TrialState()
        {
            decodedOption = Literals.abl(20492) != 0;
            status = (StatusFlag)Literals.abl(20496);
            System.DateTime now = ew.bin();
            elapsed = dc.bex(ref now, Literals.cue(20500));
            count = Literals.abl(20508);
        }

        #region NoWarning
        [System.Runtime.CompilerServices.SpecialName]
        public static bool IsEnabled()
        {
            return decodedOption;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static void SetEnabled(bool value)
        {
            decodedOption = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static StatusFlag GetStatus()
        {
            return status;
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
        #endregion NoWarning
    }
}
