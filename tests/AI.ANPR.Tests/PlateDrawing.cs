using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;

namespace AI.ANPR.Tests
{
    /// <summary>
    /// Test pictures: a white plate with a black border and black DejaVu Sans Bold characters on a
    /// noisy grey 640x480 background. The same arguments always give the same picture.
    /// </summary>
    public static class PlateDrawing
    {
        /// <summary>
        /// A one-row car plate, e.g. "51A12345".
        /// </summary>
        public static Bitmap Car(string text = "51A12345")
        {
            return Scene(out _, text);
        }

        /// <summary>
        /// A two-row motorbike plate, e.g. "59X1" over "12345".
        /// </summary>
        public static Bitmap Moto(string top = "59X1", string bottom = "12345")
        {
            return Scene(out _, top, bottom);
        }

        /// <summary>
        /// The background with a plate of the rows given (none: no plate) centred at
        /// (320 + shiftX, 240 + shiftY) of 640x480; plate is its box, border included.
        /// </summary>
        public static Bitmap Scene(out Rectangle plate, params string[] rows)
        {
            return Scene(out plate, 0, 0, rows);
        }

        public static Bitmap Scene(out Rectangle plate, int shiftX, int shiftY, params string[] rows)
        {
            Bitmap scene = new Bitmap(640, 480, PixelFormat.Format24bppRgb);
            BitmapData data = scene.LockBits(new Rectangle(0, 0, 640, 480), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            byte[] pixels = new byte[data.Stride * 480];
            Random random = new Random(480);
            for (int i = 0; i < pixels.Length; i += 3)
            {
                byte grey = (byte)random.Next(100, 156);
                pixels[i] = pixels[i + 1] = pixels[i + 2] = grey;
            }

            Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
            scene.UnlockBits(data);
            plate = Rectangle.Empty;
            if (rows.Length == 0)
            {
                return scene;
            }

            const int charHeight = 48, gap = 6, pad = 12, border = 3;
            using (Font font = new Font("DejaVu Sans", charHeight, FontStyle.Bold, GraphicsUnit.Pixel))
            using (Graphics graphics = Graphics.FromImage(scene))
            {
                graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                StringFormat format = StringFormat.GenericTypographic;
                int rowWidth(string row)
                {
                    int width = -gap;
                    foreach (char c in row)
                    {
                        width += (int)Math.Ceiling(graphics.MeasureString(c.ToString(), font, PointF.Empty, format).Width) + gap;
                    }

                    return width;
                }

                int plateWidth = 0;
                foreach (string row in rows)
                {
                    plateWidth = Math.Max(plateWidth, rowWidth(row) + 2 * (pad + border));
                }

                // DejaVu's capitals and digits are about 0.73 em high, with a fifth of the em above.
                int capHeight = (int)(charHeight * 0.73), lineHeight = (int)(charHeight * 1.25);
                int plateHeight = (rows.Length - 1) * lineHeight + capHeight + 2 * (pad + border);
                plate = new Rectangle(320 + shiftX - plateWidth / 2, 240 + shiftY - plateHeight / 2, plateWidth, plateHeight);
                graphics.FillRectangle(Brushes.Black, plate);
                graphics.FillRectangle(Brushes.White, Rectangle.Inflate(plate, -border, -border));
                for (int r = 0; r < rows.Length; r += 1)
                {
                    float x = plate.X + (plate.Width - rowWidth(rows[r])) / 2;
                    float y = plate.Y + border + pad + r * lineHeight - charHeight * 0.2f;
                    foreach (char c in rows[r])
                    {
                        graphics.DrawString(c.ToString(), font, Brushes.Black, x, y, format);
                        x += (int)Math.Ceiling(graphics.MeasureString(c.ToString(), font, PointF.Empty, format).Width) + gap;
                    }
                }
            }

            return scene;
        }

        /// <summary>
        /// Saves the picture as PNG in a new temporary file and returns its path.
        /// </summary>
        public static string SaveTemp(Bitmap picture, string extension = ".png")
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
            picture.Save(path, ImageFormat.Png);
            return path;
        }
    }
}
