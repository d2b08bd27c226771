/*
 * Keeps process-wide license defaults in static fields that the static constructor sets once: a
 * product key, a trial flag, a status, an expiry date and a counter. Only the trial flag has a
 * setter; ProductKey is a public field that AuthCode.CheckKey chains into its cipher key. The file
 * also declares an X-coordinate point comparer and several marker classes.
 */
using System;
using System.Runtime.CompilerServices;
using AI.ANPR.Authencation;

namespace Anpr.Engine
{
    internal sealed class LicenseState2
    {
        public LicenseState2()
        {

        }

        /// <summary>
        /// Runs once before any static member is first used. expiryDate is therefore fixed from
        /// ew.bin's value at that moment by dc.bex, and does not move with later calls to
        /// GetExpiryDate.
        /// </summary>
        static LicenseState2()
        {
            ProductKey = StringTable.abn(9523);
            trial = Literals.abl(21592) != 0;
            status = (StatusFlag)Literals.abl(21596);
            DateTime now = ew.bin();
            expiryDate = dc.bex(ref now, Literals.cue(21600));
            counter = Literals.abl(21608);
        }
        
        /// <summary>
        /// Public and writable. Any assignment changes the key that CheckKey derives, and with it
        /// every later validation.
        /// </summary>
        public static string ProductKey;

        private static bool trial;

        private static StatusFlag status;

        private static DateTime expiryDate;

        private static int counter;

        public static bool IsTrial()
        {
            return trial;
        }

        /// <summary>
        /// Changes the flag for the whole process, because the field is static.
        /// </summary>
        public static void SetTrial(bool value)
        {
            trial = value;
        }

        public static StatusFlag GetStatus()
        {
            return status;
        }

        public static DateTime GetExpiryDate()
        {
            return expiryDate;
        }

        public static int GetCounter()
        {
            return counter;
        }
    }
    internal static class PointOrdering
    {
        [Serializable]
        internal sealed class PointComparer
        {
            public static readonly PointComparer Default = new PointComparer();

            public static Comparison<ScoredPoint> AscendingComparer;

            public static Comparison<ScoredPoint> DescendingComparer;

            public PointComparer()
            {
            }

            /// <summary>
            /// Both comparisons key on the X of each point's Location field.
            /// </summary>
            internal int CompareAscending(ScoredPoint left, ScoredPoint right)
            {
                return left.Location.X.CompareTo(right.Location.X);
            }

            /// <summary>
            /// Swaps the operands so that larger X sorts first. Equal X compares as zero, so an
            /// unstable sort such as List.Sort leaves those points in no fixed order.
            /// </summary>
            internal int CompareDescending(ScoredPoint left, ScoredPoint right)
            {
                return right.Location.X.CompareTo(left.Location.X);
            }
        }
    }
    internal sealed class DefaultMarker
    {
        internal static readonly DefaultMarker Instance;
    }
    internal sealed class CacheMarker
    {
        protected internal static readonly CacheMarker Instance;
    }
    internal sealed class BufferMarker
    {
        protected internal static readonly BufferMarker Instance;
    }
    internal sealed class CounterMarker
    {
        protected internal static readonly CounterMarker Instance;
    }
    internal sealed class DeviceMarker
    {
        internal static readonly DeviceMarker Instance;
    }
    internal sealed class EventMarker
    {
        protected internal static readonly EventMarker Instance;
    }
    internal sealed partial class IntComparer
    {
        internal static readonly IntComparer Instance;
    }
    internal sealed class ModeMarker
    {
        internal static readonly ModeMarker Instance;

        protected internal static readonly ModeMarker Shared;
    }
}
