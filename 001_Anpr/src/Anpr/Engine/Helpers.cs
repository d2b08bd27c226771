using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Management;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using AI.ANPR;
using AI.ANPR.NeuralNetwork;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using static AI.ANPR.Authencation.AuthCode;

namespace Anpr.Engine
{
    // One-line stand-ins for the calls that the obfuscated build routed through small classes.
    // Each does exactly the call its callers imply.

    // Strings
    internal static class fz { public static string bkx(string a, string b) => string.Concat(a, b); }
    internal static class il { public static string bqa(string a, string b, string c, string d) => string.Concat(a, b, c, d); }
    internal static class ub { public static string coa(string[] parts) => string.Concat(parts); }
    internal static class gy { public static string bna(string text, string oldValue, string newValue) => text.Replace(oldValue, newValue); }
    internal static class kr
    {
        public static int but(string text) => text.Length;
        public static int buu(string text) => text.Length;
    }
    internal static class hn { public static int boe(string text, string value) => text.IndexOf(value, StringComparison.Ordinal); }
    internal static class pf { public static int cdy(string text, string value, int start) => text.IndexOf(value, start, StringComparison.Ordinal); }
    internal static class Sentinel25 { public static string cqa(string text, int start, int length) => text.Substring(start, length); }
    internal static class Sentinel20
    {
        public static bool cpq(string a, string b) => string.Equals(a, b);
        public static bool Matches(string a, string b) => string.Equals(a, b);
    }
    internal static class py { public static bool cfk(string a, string b) => string.Equals(a, b); }
    internal static class hj { public static string bnw(string text) => text.Trim(); }
    internal static class ni { public static string cae(object value) => Convert.ToString(value); }
    internal static class tv { public static string cno(ref char value) => value.ToString(); }
    internal static class no { public static string caq(ref int value) => value.ToString(); }
    internal static class Sentinel33 { public static string cqq(string identifier) => identifier.Trim().ToUpperInvariant(); }
    internal static class ra { public static byte[] chq(string text) => Convert.FromBase64String(text); }
    internal static class pq { public static Encoding ceu() => Encoding.UTF8; }
    internal static class Sentinel30 { public static string cqk(Encoding encoding, byte[] bytes) => encoding.GetString(bytes); }

    // Lists and misc
    internal static class eo { public static List<DeviceRecord> bhx() => new List<DeviceRecord>(); }
    internal static class cu { public static List<DiskRecord> beh() => new List<DiskRecord>(); }
    internal static class nl { public static List<string> cak() => new List<string>(); }
    internal static class jf { public static int bro(ManagementObjectCollection items) => items.Count; }
    internal static class nz { public static string cbo() => Assembly.GetExecutingAssembly().Location; }
    internal static class sy { public static Delegate clq(Delegate a, Delegate b) => Delegate.Combine(a, b); }
    internal static class tz { public static Delegate cnw(Delegate source, Delegate value) => Delegate.Remove(source, value); }
    internal static class ew { public static DateTime bin() => DateTime.Now; }
    internal static class Clock { public static DateTime Now() => ew.bin(); }
    internal static class dc { public static DateTime bex(ref DateTime date, double days) => date.AddDays(days); }
    internal static class DateOffset { public static DateTime Add(ref DateTime date, double days) => dc.bex(ref date, days); }
    internal static class ExceptionFactory { public static Exception Create(string message) => new Exception(message); }
    internal static class ErrorText { public static string Get(Exception ex) => ex.Message; }
    internal static class TypeOf { public static Type Get(object value) => value.GetType(); }
    internal static class TypeName { public static string Get(Type type) => type.Name; }
    internal static class DefaultHash { public static HashAlgorithm Create() => SHA1.Create(); }
    internal static class LegacyHash { public static HashAlgorithm Create() => MD5.Create(); }
    internal static class StandardHash { public static HashAlgorithm Create() => SHA256.Create(); }
    internal sealed partial class IntComparer { public static int bdb(ref int a, int b) => a.CompareTo(b); }
    internal static class ip { public static PointOrdering.PointComparer bqg() => new PointOrdering.PointComparer(); }

    // Setters
    internal static class fd { public static void bjf(DeviceRecord record, string value) => record.deviceId = value; }
    internal static class gg { public static void bln(DeviceRecord record, string value) => record.serialNumber = value; }
    internal static class ic { public static void bpk(DiskRecord record, string value) => record.antecedent = value; }
    internal static class lr { public static void bww(DiskRecord record, string value) => record.dependent = value; }
    internal static class CrtOption { public static void Apply(LicenseContext context, bool value) => context.UseCRTForPublicDecryption = value; }
    internal static class VehicleConfig { public static void Apply(DetectPlates detector, EnumVehicleType type) => detector.VehicleType = type; }

    // Images
    internal static class MatWidth { public static int Get(Mat mat) => mat.Width; }
    internal static class MatHeight { public static int Get(Mat mat) => mat.Height; }
    internal static class MatChannels { public static int Get(Mat mat) => mat.NumberOfChannels; }
    internal static class ga { public static int bkz(Mat mat) => mat.Rows; }
    internal static class cq { public static int bdz(Matrix<byte> matrix) => matrix.Rows; }
    internal static class co { public static int bdv(Mat mat) => mat.Cols; }
    internal static class ek { public static int bhn(Matrix<byte> matrix) => matrix.Cols; }
    internal static class nc { public static Matrix<byte> bzs(Matrix<byte> matrix, int row) => matrix.GetRow(row); }
    internal static class jq { public static Matrix<byte> bsm(Matrix<byte> matrix, int col) => matrix.GetCol(col); }
    internal static class lh { public static int bwa(Matrix<byte> line) => CvInvoke.CountNonZero(line); }
    internal static class gc { public static void bld(Mat source, IOutputArray destination, IInputArray mask) => source.CopyTo(destination, mask); }
    internal static class sa { public static void cjs(Mat mat, MCvScalar value, IInputArray mask) => mat.SetTo(value, mask); }
    internal static class qw { public static void chi(IInputArray a, IInputArray b, IOutputArray result, IInputArray mask, DepthType depth) => CvInvoke.Subtract(a, b, result, mask, depth); }
    internal static class hg { public static Size bnq(Mat mat) => mat.Size; }
    internal static class hz { public static int bpc(Mat mat) => mat.NumberOfChannels; }
    internal static class jc { public static Mat bri(Mat frame) => frame; }
    internal static class MatCrop { public static Mat Crop(Mat mat, Rectangle rect) => new Mat(mat, rect); }
    internal static class MatImage { public static Bitmap Convert(Mat mat) => mat.Bitmap; }
    internal static class Sentinel46 { public static Bitmap ToBitmap(Bitmap bitmap) => (Bitmap)bitmap.Clone(); }
    internal static class ImageFile { public static Mat Read(string fileName, LoadImageType type) => CvInvoke.Imread(fileName, type); }
    internal static class ColorConvert { public static void Run(Mat source, Mat destination, ColorConversion code, int channels) => CvInvoke.CvtColor(source, destination, code, channels); }
    internal static class Sentinel72 { public static Mat CreateMat(int rows, int cols, DepthType depth, int channels, IntPtr data, int step) => new Mat(rows, cols, depth, channels, data, step); }
    internal static class BitmapWidth { public static int Get(Bitmap bitmap) => bitmap.Width; }
    internal static class BitmapHeight { public static int Get(Bitmap bitmap) => bitmap.Height; }
    internal static class BitmapFormat { public static PixelFormat Get(Bitmap bitmap) => bitmap.PixelFormat; }
    internal static class Sentinel21 { public static BitmapData LockBits(Bitmap bitmap, Rectangle rect, ImageLockMode mode, PixelFormat format) => bitmap.LockBits(rect, mode, format); }
    internal static class BitmapUnlock { public static void Run(Bitmap bitmap, BitmapData data) => bitmap.UnlockBits(data); }
    internal static class Sentinel41 { public static IntPtr GetScan0(BitmapData data) => data.Scan0; }
    internal static class Sentinel34 { public static int GetStride(BitmapData data) => data.Stride; }

    // Rectangles, points and plates
    internal static class RectangleSetup { public static void Init(ref Rectangle rect, int x, int y, int width, int height) => rect = new Rectangle(x, y, width, height); }
    internal static class RectWidth { public static int Get(ref Rectangle rect) => rect.Width; }
    internal static class RectHeight { public static int Get(ref Rectangle rect) => rect.Height; }
    internal static class RoiWidth { public static int Get(ref Rectangle rect) => rect.Width; }
    internal static class RoiHeight { public static int Get(ref Rectangle rect) => rect.Height; }
    internal static class RoiRight { public static int Get(ref Rectangle rect) => rect.Right; }
    internal static class RoiBottom { public static int Get(ref Rectangle rect) => rect.Bottom; }
    internal static class gr { public static int bml(ref Rectangle rect) => rect.Height; }
    internal static class ql { public static Size cgk(ref Rectangle rect) => rect.Size; }
    internal static class fq { public static Point bkf(ref Rectangle rect) => rect.Location; }
    internal static class ei { public static int bhj(ref Point point) => point.X; }
    internal static class kv { public static int bvc(ref Point point) => point.Y; }
    internal static class PlateRegion { public static Rectangle Get(DetectPlates detector) => detector.PlateROI; }
    internal static class gh { public static Rectangle blr(global::PlateResult plate) => plate.Area; }
    internal static class ie { public static List<PlateCandidate3> bpo(global::PlateResult plate) => plate.Characters; }
    internal static class kg { public static int btu(List<PlateCandidate3> items) => items.Count; }

    // Character features: the same call in training and reading
    internal static class oe { public static Matrix<float> cby(Mat image) => CharSVM.HogDiscription(image); }
    internal static class ap { public static Matrix<float> aul(Matrix<float> image) => CharSVM.ZoneAVR(image); }
}
