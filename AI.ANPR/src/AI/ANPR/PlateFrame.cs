/*
 * Mutable rectangle of top, left, width and height whose starting values come from the Literals
 * table; the properties are plain field accessors with no range checks, so negative or oversized
 * values are kept as given.
 */
using Anpr.Engine;

namespace AI.ANPR
{
    public class PlateFrame
    {
        private int top;
        private int left;
        private int width;
        private int height;
        public PlateFrame()
        {
            top = Literals.GetInt32(10224);
            left = Literals.GetInt32(10228);
            width = Literals.GetInt32(10232);
            height = Literals.GetInt32(10236);
        }
        public int Top
        {
            get { return top; }
            set { top = value; }
        }

        public int Left
        {
            get { return left; }
            set { left = value; }
        }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }
    }
}
