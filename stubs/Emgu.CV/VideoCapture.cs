// Stand-in for Emgu CV 3.x, written over OpenCvSharp4: Emgu.CV.VideoCapture reads frames from
// anything OpenCV's FFmpeg back end opens (a video file or a stream URL).
using System;
using Cv = OpenCvSharp;

namespace Emgu.CV
{
    public class VideoCapture : IDisposable
    {
        private readonly Cv.VideoCapture capture;

        public VideoCapture(string fileName)
        {
            capture = new Cv.VideoCapture(fileName);
        }

        public bool IsOpened => capture.IsOpened();

        /// <summary>Reads the next frame into frame; false at the end or on an error.</summary>
        public bool Read(IOutputArray frame)
        {
            return capture.Read(CvArray.Out(frame));
        }

        /// <summary>The next frame as a new Mat, or null at the end or on an error.</summary>
        public Mat QueryFrame()
        {
            Mat frame = new Mat();
            if (Read(frame))
            {
                return frame;
            }
            frame.Dispose();
            return null;
        }

        public void Dispose()
        {
            capture.Dispose();
        }
    }
}
