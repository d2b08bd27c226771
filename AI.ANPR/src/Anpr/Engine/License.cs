using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using AI.ANPR;
using AI.ANPR.Authencation;

namespace Anpr.Engine
{
    /// <summary>
    /// Process-wide licence state. A key file beside the assembly is checked once at start; without
    /// a valid key the engine runs in trial mode, and UsageCount counts the detectors created in
    /// this process.
    /// </summary>
    internal static class ANPRKernel
    {
        public static readonly string xd = Path.ChangeExtension(nz.cbo(), "key");
        public static bool KeyLoad;
        public static StatusFlag LicenseMode = StatusFlag.Paused;
        public static int UsageCount;

        static ANPRKernel()
        {
            if (File.Exists(xd))
            {
                string[] lines = File.ReadAllLines(xd);
                if (lines.Length == 2)
                {
                    LicenseStore.DecryptKey(xd, lines[0], lines[1]);
                }
            }
        }

        public static void RegisterUse()
        {
            Interlocked.Increment(ref UsageCount);
        }
    }

    internal static class CachingFiles
    {
        public static string KeyGen()
        {
            return AuthCode.Value();
        }
    }

    internal static class jm
    {
        public static string bse()
        {
            return AuthCode.Value();
        }
    }

    internal static partial class LicenseStore
    {
        /// <summary>
        /// Checks the key for this machine's code. Only a key that passes is written to the key
        /// file and loaded; any failure returns false.
        /// </summary>
        public static bool DecryptKey(string file, string authCode, string key)
        {
            StatusFlag status = StatusFlag.Ready;
            try
            {
                ae.Load(authCode, key);
                if (!AuthCode.Validate(authCode, file, authCode, ref status))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                air(ErrorText.Get(ex));
                return false;
            }
            File.WriteAllLines(file, new string[] { authCode, key });
            ANPRKernel.KeyLoad = true;
            ANPRKernel.LicenseMode = status;
            return true;
        }

        /// <summary>
        /// Writes a log line when the debug switch is on.
        /// </summary>
        public static void air(string message)
        {
            if (LicenseContext.IsDebugMode())
            {
                Console.Error.WriteLine(message);
            }
        }
    }

    /// <summary>
    /// The licence being checked: the machine code it is for, its enciphered body, and the result.
    /// </summary>
    internal static class ae
    {
        private static string authCode = "";
        private static string keyBody = "";
        private static bool licensed;

        public static void Load(string code, string key)
        {
            authCode = code;
            keyBody = key;
        }

        public static string GetOptionFlag02()
        {
            return authCode;
        }

        public static string GetOptionFlag03()
        {
            return keyBody;
        }

        public static string GetOptionFlag04()
        {
            return ANPRUtilitys.getCustomerID();
        }

        public static void apc(bool value)
        {
            licensed = value;
        }

        public static StatusFlag cuo(string body)
        {
            return licensed ? StatusFlag.Ready : StatusFlag.Stopped;
        }
    }

    internal sealed partial class BigNumbers
    {
        /// <summary>
        /// The public key written as RSA key XML.
        /// </summary>
        public static RsaCipher FromKey(string key, int keySize)
        {
            RSA rsa = RSA.Create();
            rsa.FromXmlString(key);
            RSAParameters parameters = rsa.ExportParameters(false);
            return new RsaCipher(parameters.Modulus, parameters.Exponent, keySize);
        }

        /// <summary>
        /// An unsigned number from its bytes; null gives zero.
        /// </summary>
        public static BigInteger FromBytes(byte[] bytes, bool bigEndian)
        {
            if (bytes == null)
            {
                return BigInteger.Zero;
            }
            byte[] little = new byte[bytes.Length + 1];
            Array.Copy(bytes, little, bytes.Length);
            if (bigEndian)
            {
                Array.Reverse(little, 0, bytes.Length);
            }
            return new BigInteger(little);
        }

        /// <summary>
        /// The number as size big-endian bytes.
        /// </summary>
        public static byte[] ToBytes(BigInteger value, int size)
        {
            byte[] little = value.ToByteArray();
            byte[] result = new byte[size];
            for (int i = 0; i < size && i < little.Length; i += 1)
            {
                result[size - 1 - i] = little[i];
            }
            return result;
        }
    }
}

namespace AI.ANPR.Authencation
{
    public partial class AuthCode
    {
        /// <summary>
        /// The machine code as the hex form of its MD5 hash.
        /// </summary>
        private static string axy(string machineCode)
        {
            return ToHexString(Anpr.Engine.LegacyHash.Create().ComputeHash(Encoding.UTF8.GetBytes(machineCode)));
        }
    }
}
