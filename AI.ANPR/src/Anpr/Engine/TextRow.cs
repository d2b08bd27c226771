/*
 * Band of image rows between StartY and EndY, with a score, a process flag and a width derived
 * from the two ends; rows sort by StartY.
 */
using System;

namespace Anpr.Engine
{
    internal sealed class TextRow : IComparable
    {
        private double score;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int startY;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int endY;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int width;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool process;

        public TextRow(int startY_, int endY_)
        {
            score = Literals.GetDouble(10208);
            StartY = startY_;
            EndY = endY_;
            // Width is derived once here from the two ends plus a literal. Later changes to StartY
            // or EndY do not update it, because its setter is private and nothing else writes it.
            Width = EndY - StartY + Literals.GetInt32(10216);
            // The process flag starts from a literal and can be changed freely afterwards through
            // its public setter.
            Process = Literals.GetInt32(10220) != 0;
        }

        public int StartY
        {
            get
            {
                return startY;
            }
            set
            {
                startY = value;
            }
        }

        public int EndY
        {
            get
            {
                return endY;
            }
            set
            {
                endY = value;
            }
        }

        public int Width
        {
            get
            {
                return width;
            }
            private set
            {
                width = value;
            }
        }

        /// <summary>
        /// The score is fixed at construction from the literal table; nothing in this class changes
        /// it afterwards.
        /// </summary>
        public double GetScore()
        {
            return score;
        }

        public bool Process
        {
            get
            {
                return process;
            }
            set
            {
                process = value;
            }
        }

        /// <summary>
        /// Sorts rows top to bottom by StartY. An argument that is not a TextRow makes other null,
        /// and the first comparison then throws NullReferenceException.
        /// </summary>
        public int CompareTo(object obj)
        {
            TextRow other = obj as TextRow;
            if (StartY < other.StartY)
                return Literals.GetInt32(10144);
            else if (StartY == other.StartY)
                return Literals.GetInt32(10148);
            else
                return Literals.GetInt32(10152);
        }
    }
}
