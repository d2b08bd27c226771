// Stand-in for Emgu CV 3.x, written over OpenCvSharp4: the enums of Emgu.CV.CvEnum. Each member
// carries OpenCV's own number, so a value casts straight to the matching OpenCvSharp enum.
using System;

namespace Emgu.CV.CvEnum
{
    public enum DepthType
    {
        Default = -1,
        Cv8U = 0,
        Cv8S = 1,
        Cv16U = 2,
        Cv16S = 3,
        Cv32S = 4,
        Cv32F = 5,
        Cv64F = 6
    }

    /// <summary>
    /// Only these conversions are defined in this stub. Emgu's ColorConversion has many more, such
    /// as the HSV and YCrCb ones.
    /// </summary>
    public enum ColorConversion
    {
        Bgr2Bgra = 0,
        Rgb2Rgba = 0,
        Bgra2Bgr = 1,
        Rgba2Rgb = 1,
        Bgr2Rgba = 2,
        Rgb2Bgra = 2,
        Rgba2Bgr = 3,
        Bgra2Rgb = 3,
        Bgr2Rgb = 4,
        Rgb2Bgr = 4,
        Bgra2Rgba = 5,
        Rgba2Bgra = 5,
        Bgr2Gray = 6,
        Rgb2Gray = 7,
        Gray2Bgr = 8,
        Gray2Rgb = 8,
        Gray2Bgra = 9,
        Gray2Rgba = 9,
        Bgra2Gray = 10,
        Rgba2Gray = 11
    }

    [Flags]
    public enum ThresholdType
    {
        Binary = 0,
        BinaryInv = 1,
        Trunc = 2,
        ToZero = 3,
        ToZeroInv = 4,
        Mask = 7,
        Otsu = 8,
        Triangle = 16
    }

    public enum AdaptiveThresholdType
    {
        MeanC = 0,
        GaussianC = 1
    }

    public enum Inter
    {
        Nearest = 0,
        Linear = 1,
        Cubic = 2,
        Area = 3,
        Lanczos4 = 4
    }

    public enum LineType
    {
        Filled = -1,
        FourConnected = 4,
        EightConnected = 8,
        AntiAlias = 16
    }

    public enum LoadImageType
    {
        Unchanged = -1,
        Grayscale = 0,
        Color = 1,
        AnyDepth = 2,
        AnyColor = 4
    }

    public enum RetrType
    {
        External = 0,
        List = 1,
        Ccomp = 2,
        Tree = 3
    }

    public enum ChainApproxMethod
    {
        ChainCode = 0,
        ChainApproxNone = 1,
        ChainApproxSimple = 2,
        ChainApproxTc89L1 = 3,
        ChainApproxTc89Kcos = 4
    }

    public enum ElementShape
    {
        Rectangle = 0,
        Cross = 1,
        Ellipse = 2
    }

    public enum MorphOp
    {
        Erode = 0,
        Dilate = 1,
        Open = 2,
        Close = 3,
        Gradient = 4,
        Tophat = 5,
        Blackhat = 6
    }

    public enum BorderType
    {
        Constant = 0,
        Replicate = 1,
        Reflect = 2,
        Wrap = 3,
        Reflect101 = 4,
        Default = 4,
        Isolated = 16
    }
}
