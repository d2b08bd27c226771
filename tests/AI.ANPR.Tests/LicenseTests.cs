/*
 * Tests the licence code: the machine code, key refusal, RSA recovery and the trial limit. The
 * trial test runs UseUpTheTrial through Isolated.Run, which returns a string the test compares
 * against. UseUpTheTrial stores that string in its AppDomain under "result".
 */
using System;
using System.IO;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using AI.ANPR.Authencation;
using Anpr.Engine;
using Xunit;

namespace AI.ANPR.Tests
{
    /// <summary>
    /// Machine code, licence key and trial. No key can pass here: its key material is hidden.
    /// </summary>
    public class LicenseTests
    {
        [Fact]
        public void MachineCodeIsStable()
        {
            string code = ANPRUtilitys.getAuthCode();
            Assert.NotEmpty(code);
            // A second call must return the same code, and AuthCode.Value must agree with it.
            Assert.Equal(code, ANPRUtilitys.getAuthCode());
            Assert.Equal(code, AuthCode.Value());
        }

        [Fact]
        public void EveryKeyIsRefusedAndNothingIsWritten()
        {
            string code = ANPRUtilitys.getAuthCode();
            Assert.False(ANPRUtilitys.WriteKey(code, "QUJDREVGR0g="));
            Assert.False(ANPRUtilitys.WriteKey(code, ""));
            Assert.False(File.Exists(ANPRKernel.xd));
            Assert.False(new DetectPlates().keyStatus);
        }

        [Fact]
        public void ArjRecoversWhatThePrivateKeyEnciphered()
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024);
            RSAParameters key = rsa.ExportParameters(true);
            byte[] message = Encoding.UTF8.GetBytes("licence body");
            // PKCS#1 type 1 block: 00 01 FF..FF 00 message.
            byte[] block = new byte[128];
            // block[0] stays zero from allocation, and block[1] set to 1 marks the type 1 block.
            block[1] = 1;
            // The 12-byte message gives a bound of 128 - 12 - 1 = 115. Bytes 2 to 114 become FF,
            // byte 115 stays as the zero separator, and the message fills bytes 116 to 127.
            for (int i = 2; i < block.Length - message.Length - 1; i += 1)
                block[i] = 0xFF;
            message.CopyTo(block, block.Length - message.Length);
            BigInteger n = BigNumbers.FromBytes(key.Modulus, true);
            // Raising to the private exponent D mod n enciphers with the private key, which arj
            // must undo.
            BigInteger enciphered = BigInteger.ModPow(BigNumbers.FromBytes(block, true), BigNumbers.FromBytes(key.D, true), n);

            LicenseContext context = new LicenseContext(new RsaCipher(key, 1024));
            byte[] plain = context.arj(BigNumbers.ToBytes(enciphered, 128), false, true);
            Assert.Equal(message, plain);
            Assert.Throws<CryptographicException>(() => context.arj(new byte[128], false, true));
        }

        [Fact]
        public void TrialRefusesDetectorsPastItsLimit()
        {
            Assert.Equal("1001 False s5692", Isolated.Run(UseUpTheTrial));
        }

        private static void UseUpTheTrial()
        {
            DetectPlates last = null;
            int made = 0;
            try
            {
                // Each successful construction adds one to made. A count of 1001 therefore means
                // the 1002nd constructor threw.
                while (made <= 2000)
                {
                    last = new DetectPlates();
                    made += 1;
                }
            }
            catch (Exception ex)
            {
                // The result records the count, the last detector's key status and the exception
                // text.
                AppDomain.CurrentDomain.SetData("result", made + " " + last.keyStatus + " " + ex.Message);
            }
        }
    }
}
