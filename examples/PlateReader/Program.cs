using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using AI.ANPR.NeuralNetwork;
using aiAnprX64;
using Emgu.CV;
using Emgu.CV.CvEnum;

namespace PlateReader
{
    /// <summary>
    /// Plays a COM client of aiAnprX64: reads the plate of an image file, prints it (or the error
    /// code) and writes the plate image. Usage: PlateReader.exe image [plate.jpg]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: PlateReader.exe image [plate.jpg]");
                return 2;
            }

            ClsAiAnprX64 anpr = new ClsAiAnprX64();
            string plateBase64 = "";
            string plate = anpr.numberPlateFromImagePath(args[0], ref plateBase64);
            if (plate == ((int)AI.ANPR.ErrCode.KernelError).ToString())
            {
                Console.WriteLine("No character model: training one from drawn characters.");
                DrawnCharacters.Train();
                plate = anpr.numberPlateFromImagePath(args[0], ref plateBase64);
            }

            Console.WriteLine(plate);
            string output = args.Length > 1 ? args[1] : "plate.jpg";
            if (anpr.saveJpg(plateBase64, output))
            {
                Console.WriteLine("plate image: " + output);
            }

            anpr.dispose();
            return plate.StartsWith("-") ? 1 : 0;
        }
    }

    /// <summary>
    /// Trains and loads the character model from the plate characters drawn in DejaVu Sans Bold,
    /// black on white, at a few sizes and small offsets, thresholded as charRecognize thresholds.
    /// </summary>
    public static class DrawnCharacters
    {
        public const string Characters = "0123456789ABCDEFGHKLMNPSTUVXYZ";

        private static readonly object sync = new object();

        private static bool trained;

        /// <summary>
        /// Trains once per process (later calls return at once) and loads the model.
        /// </summary>
        public static void Train()
        {
            lock (sync)
            {
                if (trained)
                {
                    return;
                }

                SVMTrainning trainer = new SVMTrainning { listSVNChar = new List<CharSVM>() };
                foreach (char character in Characters)
                {
                    foreach (int size in new[] { 24, 34, 48 })
                    {
                        foreach (Point offset in new[] { new Point(0, 0), new Point(-1, 0), new Point(1, 0), new Point(0, -1), new Point(0, 1) })
                        {
                            using (Bitmap sample = Draw(character, size, offset))
                            {
                                trainer.listSVNChar.Add(new CharSVM(character, Threshold(sample)));
                            }
                        }
                    }
                }

                trainer.TrainningData(1, 0.5, 1000, 1e-6);
                // Not disposed: SVMTrainning.Dispose would release the shared model just loaded.
                trainer.LoadSVMModel();
                trained = true;
            }
        }

        /// <summary>
        /// The character cut to its ink with a 2-pixel margin, the cut moved by the offset.
        /// </summary>
        public static Bitmap Draw(char character, int size, Point offset)
        {
            using (Font font = new Font("DejaVu Sans", size, FontStyle.Bold, GraphicsUnit.Pixel))
            using (Bitmap canvas = new Bitmap(size * 2, size * 2, PixelFormat.Format24bppRgb))
            {
                using (Graphics graphics = Graphics.FromImage(canvas))
                {
                    graphics.Clear(Color.White);
                    graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                    graphics.DrawString(character.ToString(), font, Brushes.Black, size / 2, size / 4);
                }

                int left = canvas.Width, top = canvas.Height, right = 0, bottom = 0;
                for (int y = 0; y < canvas.Height; y += 1)
                {
                    for (int x = 0; x < canvas.Width; x += 1)
                    {
                        if (canvas.GetPixel(x, y).R < 128)
                        {
                            left = Math.Min(left, x);
                            right = Math.Max(right, x);
                            top = Math.Min(top, y);
                            bottom = Math.Max(bottom, y);
                        }
                    }
                }

                Rectangle cut = Rectangle.FromLTRB(left - 2 + offset.X, top - 2 + offset.Y, right + 3 + offset.X, bottom + 3 + offset.Y);
                cut.Intersect(new Rectangle(Point.Empty, canvas.Size));
                return canvas.Clone(cut, PixelFormat.Format24bppRgb);
            }
        }

        /// <summary>
        /// Bitmap 24bpp to Mat, gray, then Binary|Otsu, the steps of SVMTrainning.charRecognize.
        /// </summary>
        private static Mat Threshold(Bitmap bitmap)
        {
            Mat gray = new Mat();
            Mat binary = new Mat();
            BitmapData data = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            using (Mat input = new Mat(bitmap.Size, DepthType.Cv8U, 3, data.Scan0, data.Stride))
            {
                CvInvoke.CvtColor(input, gray, ColorConversion.Rgb2Gray, 1);
            }

            bitmap.UnlockBits(data);
            CvInvoke.Threshold(gray, binary, 128, 255, ThresholdType.Binary | ThresholdType.Otsu);
            gray.Dispose();
            return binary;
        }
    }
}
