// Stand-in for Emgu CV 3.x, written over OpenCvSharp4: Emgu.CV.VideoCapture reads frames from a
// video file through OpenCV, and from a URL with a scheme (rtsp://, http://, ...) through Debian's
// ffmpeg program, since the FFmpeg inside OpenCvSharp's served runtime is built without network.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Cv = OpenCvSharp;

namespace Emgu.CV
{
    public class VideoCapture : IDisposable
    {
        private readonly Cv.VideoCapture capture;

        private readonly Process ffmpeg;

        private readonly int width;

        private readonly int height;

        private readonly byte[] buffer;

        public VideoCapture(string fileName)
        {
            if (!fileName.Contains("://"))
            {
                capture = new Cv.VideoCapture(fileName);
                return;
            }

            // ffprobe gives the frame size; ffmpeg then writes raw BGR frames of that size.
            string[] size = Run("ffprobe", "-v error -select_streams v:0 -show_entries stream=width,height -of csv=p=0 \"" + fileName + "\"").Split(',');
            if (size.Length != 2 || !int.TryParse(size[0], out width) || !int.TryParse(size[1].Trim(), out height))
            {
                return;
            }

            buffer = new byte[width * height * 3];
            ffmpeg = Start("ffmpeg", "-nostdin -v error -i \"" + fileName + "\" -f rawvideo -pix_fmt bgr24 pipe:1");
        }

        public bool IsOpened => capture != null ? capture.IsOpened() : ffmpeg != null;

        /// <summary>Reads the next frame into frame; false at the end or on an error.</summary>
        public bool Read(IOutputArray frame)
        {
            if (capture != null)
            {
                return capture.Read(CvArray.Out(frame));
            }
            if (ffmpeg == null)
            {
                return false;
            }

            Stream output = ffmpeg.StandardOutput.BaseStream;
            int count = 0;
            while (count < buffer.Length)
            {
                int read = output.Read(buffer, count, buffer.Length - count);
                if (read <= 0)
                {
                    return false;
                }
                count += read;
            }

            Cv.Mat mat = CvArray.MatOf(frame);
            mat.Create(height, width, Cv.MatType.CV_8UC3);
            Marshal.Copy(buffer, 0, mat.Data, buffer.Length);
            return true;
        }

        public void Dispose()
        {
            capture?.Dispose();
            if (ffmpeg != null)
            {
                try
                {
                    ffmpeg.Kill();
                }
                catch (InvalidOperationException)
                {
                }
                ffmpeg.WaitForExit();
                ffmpeg.Dispose();
            }
        }

        private static Process Start(string program, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(program, arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            return Process.Start(info);
        }

        /// <summary>The program's output; empty when it runs longer than ten seconds.</summary>
        private static string Run(string program, string arguments)
        {
            using (Process process = Start(program, arguments))
            {
                Task<string> output = process.StandardOutput.ReadToEndAsync();
                if (!process.WaitForExit(10000))
                {
                    process.Kill();
                    return "";
                }
                return output.Result.Trim();
            }
        }
    }
}
