/*
 * Static holder for a license key, three byte blocks and a HID key reader; the getters return the
 * stored references, which are null until something assigns them.
 */
namespace Anpr.Engine
{
    internal static partial class LicenseStore
    {
        private static string licenseKey;

        private static byte[] headerData;

        private static byte[] bodyData;

        private static byte[] footerData;

        private static HidKeyReader keyReader;

        [System.Runtime.CompilerServices.SpecialName]
        public static HidKeyReader GetKeyReader()
        {
            return keyReader;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static string GetLicenseKey()
        {
            return licenseKey;
        }
    }
}
