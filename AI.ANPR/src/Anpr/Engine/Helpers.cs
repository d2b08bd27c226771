using System;
using System.Collections.Generic;
using System.Management;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using static AI.ANPR.Authencation.AuthCode;

namespace Anpr.Engine
{
    // One-line calls that the licence code makes through small classes. Each does exactly the
    // call its callers imply.

    // Strings
    internal static class fz { public static string bkx(string a, string b) => string.Concat(a, b); }
    /// <summary>
    /// string.Concat treats a null argument as an empty string, so a null part never throws here.
    /// </summary>
    internal static class il { public static string bqa(string a, string b, string c, string d) => string.Concat(a, b, c, d); }
    internal static class ub { public static string coa(string[] parts) => string.Concat(parts); }
    /// <summary>
    /// string.Replace matches case-sensitively and throws when oldValue is null or empty.
    /// </summary>
    internal static class gy { public static string bna(string text, string oldValue, string newValue) => text.Replace(oldValue, newValue); }
    internal static class kr
    {
        public static int but(string text) => text.Length;
        public static int buu(string text) => text.Length;
    }
    /// <summary>
    /// Ordinal comparison applies no culture rules. Returns -1 when value is absent.
    /// </summary>
    internal static class hn { public static int boe(string text, string value) => text.IndexOf(value, StringComparison.Ordinal); }
    /// <summary>
    /// start must lie within text, or ArgumentOutOfRangeException is thrown.
    /// </summary>
    internal static class pf { public static int cdy(string text, string value, int start) => text.IndexOf(value, start, StringComparison.Ordinal); }
    /// <summary>
    /// Throws ArgumentOutOfRangeException when start plus length runs past the end of text.
    /// </summary>
    internal static class Sentinel25 { public static string cqa(string text, int start, int length) => text.Substring(start, length); }
    internal static class Sentinel20
    {
        /// <summary>
        /// string.Equals is ordinal and case-sensitive, and two nulls compare equal.
        /// </summary>
        public static bool cpq(string a, string b) => string.Equals(a, b);
        public static bool Matches(string a, string b) => string.Equals(a, b);
    }
    internal static class py { public static bool cfk(string a, string b) => string.Equals(a, b); }
    internal static class hj { public static string bnw(string text) => text.Trim(); }
    /// <summary>
    /// Convert.ToString returns an empty string for null.
    /// </summary>
    internal static class ni { public static string cae(object value) => Convert.ToString(value); }
    internal static class tv { public static string cno(ref char value) => value.ToString(); }
    internal static class no { public static string caq(ref int value) => value.ToString(); }
    /// <summary>
    /// Trimming happens before invariant upper-casing, so the result does not depend on the current
    /// culture. Null throws.
    /// </summary>
    internal static class Sentinel33 { public static string cqq(string identifier) => identifier.Trim().ToUpperInvariant(); }
    /// <summary>
    /// Throws FormatException when text is not valid Base64.
    /// </summary>
    internal static class ra { public static byte[] chq(string text) => Convert.FromBase64String(text); }
    internal static class pq { public static Encoding ceu() => Encoding.UTF8; }
    internal static class Sentinel30 { public static string cqk(Encoding encoding, byte[] bytes) => encoding.GetString(bytes); }

    // Lists and misc
    internal static class eo { public static List<DeviceRecord> bhx() => new List<DeviceRecord>(); }
    internal static class cu { public static List<DiskRecord> beh() => new List<DiskRecord>(); }
    internal static class nl { public static List<string> cak() => new List<string>(); }
    internal static class jf { public static int bro(ManagementObjectCollection items) => items.Count; }
    /// <summary>
    /// ANPRKernel builds its key file path from this value.
    /// </summary>
    internal static class nz { public static string cbo() => Assembly.GetExecutingAssembly().Location; }
    /// <summary>
    /// Delegate.Combine returns the other argument when one of them is null.
    /// </summary>
    internal static class sy { public static Delegate clq(Delegate a, Delegate b) => Delegate.Combine(a, b); }
    /// <summary>
    /// Delegate.Remove returns null when nothing remains in the invocation list.
    /// </summary>
    internal static class tz { public static Delegate cnw(Delegate source, Delegate value) => Delegate.Remove(source, value); }
    /// <summary>
    /// This is local time, so a clock or time-zone change shifts every date built from it.
    /// </summary>
    internal static class ew { public static DateTime bin() => DateTime.Now; }
    internal static class Clock { public static DateTime Now() => ew.bin(); }
    /// <summary>
    /// AddDays accepts fractional days and throws when the result falls outside the DateTime range.
    /// The date passed by ref is not changed.
    /// </summary>
    internal static class dc { public static DateTime bex(ref DateTime date, double days) => date.AddDays(days); }
    internal static class DateOffset { public static DateTime Add(ref DateTime date, double days) => dc.bex(ref date, days); }
    internal static class ExceptionFactory { public static Exception Create(string message) => new Exception(message); }
    internal static class ErrorText { public static string Get(Exception ex) => ex.Message; }
    internal static class TypeOf { public static Type Get(object value) => value.GetType(); }
    internal static class TypeName { public static string Get(Type type) => type.Name; }
    /// <summary>
    /// Each call returns a new disposable instance that the caller owns.
    /// </summary>
    internal static class DefaultHash { public static HashAlgorithm Create() => SHA1.Create(); }
    internal static class LegacyHash { public static HashAlgorithm Create() => MD5.Create(); }
    internal static class StandardHash { public static HashAlgorithm Create() => SHA256.Create(); }

    // Setters
    internal static class fd { public static void bjf(DeviceRecord record, string value) => record.deviceId = value; }
    internal static class gg { public static void bln(DeviceRecord record, string value) => record.serialNumber = value; }
    internal static class ic { public static void bpk(DiskRecord record, string value) => record.antecedent = value; }
    internal static class lr { public static void bww(DiskRecord record, string value) => record.dependent = value; }
    internal static class CrtOption { public static void Apply(LicenseContext context, bool value) => context.UseCRTForPublicDecryption = value; }
}
