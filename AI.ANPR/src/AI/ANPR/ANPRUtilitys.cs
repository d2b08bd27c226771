/*
 * Static facade over the engine. It returns fixed identity strings for model, version, customer
 * and vendor, and it forwards auth-code, key-storage and settings calls to engine helpers.
 */
using Anpr.Engine;

namespace AI.ANPR
{
    public static class ANPRUtilitys
    {
        public static string getANPRModel()
        {
            return "igxihpker";
        }
        public static string getVersion()
        {
            return "v1.0.0";
        }
        public static string getCustomerID()
        {
            return "dev_2022_01";
        }
        public static string getVendorID()
        {
            return "dev_2022_01";
        }
        public static string getAuthCode()
        {
            return CachingFiles.KeyGen();
        }
        /// <summary>
        /// Passes ANPRKernel.xd unchanged as the first argument to LicenseStore.DecryptKey and
        /// hands back that call's bool as the outcome.
        /// </summary>
        public static bool WriteKey(string auth_code, string key)
        {
            string file = ANPRKernel.xd;
            return LicenseStore.DecryptKey(file, auth_code, key);
        }


        /// <summary>
        /// Both setters return whatever Utility reports, with no checking or conversion of the name
        /// or value here.
        /// </summary>
        public static bool setProperty(string propertyName, string value)
        {
            return Utility.SetProperty(propertyName, value);
        }

        public static bool setDebug(string propertyName, string value)
        {
            return Utility.SetDebug(propertyName, value);
        }
    }
}
