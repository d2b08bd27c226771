using System;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace AI.ANPR.Tests
{
    /// <summary>
    /// OpenCV's native library carries its own libjpeg, and libgdiplus another: in one Mono process
    /// the first one loaded serves both. Loading OpenCV first, as the engine's own callers do, keeps
    /// OpenCV's JPEG reading and writing working in a test process that draws bitmaps.
    /// </summary>
    internal static class NativeOrder
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void LoadOpenCvFirst()
        {
            new Emgu.CV.Mat().Dispose();
        }
    }
}
