/*
 * Builds a machine identifier from WMI data and checks license material against it. Value computes
 * the identifier once through GetMachineCode and caches it. GetMachineCode tries its sources in a
 * fixed order: records from a first WMI query, then a match between disk records from a second
 * query and the volume label of a key path, then GetMacAddress, and finally a fixed table string.
 * It tags the result with the source that supplied it. Validate mixes the caller's seed with a
 * static seed and passes it to CheckKey, which runs the license strings through a LicenseContext
 * cipher and reports acceptance through a ref StatusFlag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.IO;
using System.Diagnostics;
using Anpr.Engine;

namespace AI.ANPR.Authencation
{
    public partial class AuthCode
    {
        public AuthCode() { }
        /// <summary>
        /// Cache for Value. It is static, so every caller in the process shares one result, and it
        /// stays empty until the first call fills it.
        /// </summary>
        private static string authCode = String.Empty;

        /// <summary>
        /// Read once when the type initializes. Validate mixes it into every seed before CheckKey,
        /// so changing it changes every derived key.
        /// </summary>
        private static string hashSeed = StringTable.abn(9450);

        public static string Value()
        {
            // The test is IsNullOrEmpty, so if axy returns an empty string the hardware queries
            // run again on the next call instead of being cached.
            if (String.IsNullOrEmpty(authCode))
            {
                authCode = axy(GetMachineCode());
            }

            return authCode;
        }

        /// <summary>
        /// pResult is written only on CheckKey's accepting paths. On rejection the caller's value
        /// stays as it was passed in.
        /// </summary>
        internal static bool Validate(string hashCode, string keyName, string seedValue, ref StatusFlag pResult)
        {
            String input = seedValue;
            input = fz.bkx(input, hashSeed);
            return CheckKey(hashCode, keyName, input, ref pResult);
        }

        private static string GetMachineCode()
        {
            // response holds a tag for the source of retCode. It starts as a default table string,
            // each successful branch overwrites it, and at the end it is combined with retCode.
            string response = StringTable.abn(8328);
            List<DeviceRecord> cpus = eo.bhx();
            List<DiskRecord> hdds = cu.beh();
            String VolumeSerial = "";
            String retCode = "";

            try
            {
                // Each instance from the first WMI query becomes a DeviceRecord. Its serial goes
                // through gy.bna with a table string before the record is appended to the list
                // from eo.bhx.
                ManagementObjectSearcher mos1 = new ManagementObjectSearcher(StringTable.abn(8372));
                foreach (ManagementObject mo in mos1.Get())
                {
                    DeviceRecord cpu = new DeviceRecord();
                    cpu.deviceId = (string)mo[StringTable.abn(8431)];
                    cpu.serialNumber = (string)mo[StringTable.abn(8456)];
                    cpu.serialNumber = gy.bna(cpu.serialNumber, StringTable.abn(652), "");
                    cpus.Add(cpu);
                }

                // Three-way branch on how many records the query returned, measured against table
                // constants. One count takes the record at a fixed index directly, a lower count
                // leaves retCode empty, and every other count goes on to the disk matching below.
                if (cpus.Count == Literals.abl(21264))
                {
                    DeviceRecord cupInfo = cpus[Literals.abl(21268)];
                    response = StringTable.abn(8339);
                    retCode = cupInfo.serialNumber;
                }
                else if (cpus.Count < Literals.abl(21272))
                {
                    retCode = "";
                }
                else
                {
                    // Both properties of each second-query instance get the same two gy.bna
                    // replacements. That way they can be compared with hashInput and the serial
                    // marker, which are built from the same kind of strings.
                    ManagementObjectSearcher mos2 = new ManagementObjectSearcher(StringTable.abn(8473));
                    foreach (ManagementObject mo in mos2.Get())
                    {
                        DiskRecord hdd = new DiskRecord();
                        hdd.antecedent = (string)mo[StringTable.abn(8558)];
                        hdd.antecedent = gy.bna(hdd.antecedent, StringTable.abn(8579), "");
                        hdd.antecedent = gy.bna(hdd.antecedent, StringTable.abn(652), "");
                        hdd.dependent = (string)mo[StringTable.abn(8582)];
                        hdd.dependent = gy.bna(hdd.dependent, StringTable.abn(8579), "");
                        hdd.dependent = gy.bna(hdd.dependent, StringTable.abn(652), "");
                        hdds.Add(hdd);
                    }

                    // The volume comes from the root of the path returned by nz.cbo. A rootless
                    // path (GetPathRoot gives "") or an unready drive makes DriveInfo throw. The
                    // catch below swallows that and leaves retCode empty.
                    string keypath = nz.cbo();
                    string disk = Path.GetPathRoot(keypath);

                    DriveInfo di = new DriveInfo(disk);
                    VolumeSerial = di.VolumeLabel;

                    VolumeSerial = gy.bna(VolumeSerial, StringTable.abn(8121), "");

                    String hashInput = fz.bkx(StringTable.abn(8601), VolumeSerial);

                    DiskRecord hd = new DiskRecord();
                    // Picks the first disk record for which hn.boe of its dependent and hashInput
                    // exceeds a table constant. When none qualifies, hd stays the fresh DiskRecord
                    // built above, and the kr.but test below decides whether to go on.
                    foreach (DiskRecord h in hdds)
                    {
                        if (hn.boe(h.dependent, hashInput) > Literals.abl(21276))
                        {
                            hd = h;
                            break;
                        }
                    }

                    if (kr.but(hd.dependent) > Literals.abl(21280))
                    {

                        // start is hn.boe of a marker in antecedent plus kr.buu of that marker.
                        // end comes from pf.cdy scanning from start. Sentinel25.cqa receives start
                        // and end - start.
                        int start = hn.boe(hd.antecedent, StringTable.abn(8620)) + kr.buu(StringTable.abn(8620));
                        int end = pf.cdy(hd.antecedent, StringTable.abn(312), start);
                        var serial = Sentinel25.cqa(hd.antecedent, start, end - start);

                        String hashSerial = fz.bkx(StringTable.abn(8631), serial);
                        DeviceRecord ic = new DeviceRecord();
                        // Same first-match scan as the disk loop, this time over device serials
                        // using hashSerial. Only a match that passes the kr.but test replaces
                        // retCode and the response tag.
                        foreach (DeviceRecord ci in cpus)
                        {
                            if (hn.boe(ci.serialNumber, hashSerial) > Literals.abl(21284))
                            {
                                ic = ci;
                                break;
                            }
                        }

                        if (kr.but(ic.serialNumber) > Literals.abl(21288))
                        {
                            response = StringTable.abn(8339);
                            retCode = ic.serialNumber;
                        }
                    }
                }
            }
            catch (Exception) { }

            // The empty catch above means any exception from WMI, the drive lookup or the slicing
            // leaves retCode as it was at that point. A null serial read from WMI can also arrive
            // here, so it is reset.
            if (retCode is null)
            {
                retCode = "";
            }

            // Fallback chain. Each test compares kr.but of retCode with one constant and checks
            // the outcome against a second. When the test holds, retCode and the tag are replaced:
            // first by GetMacAddress, then, if that still fails the next test, by a fixed table
            // string.
            if ((kr.but(retCode) > Literals.abl(21292)) == (Literals.abl(21296) != 0))
            {
                response = StringTable.abn(8350);
                retCode = GetMacAddress();
            }

            if ((kr.but(retCode) > Literals.abl(21300)) == (Literals.abl(21304) != 0))
            {
                response = StringTable.abn(8361);
                retCode = StringTable.abn(8658);
            }

            // The returned string carries both the identifier and the tag of the source that
            // produced it, joined by fz.bkx.
            return fz.bkx(retCode, response);
        }

        /// <summary>
        /// Follows the same source chain as GetMachineCode but returns the bare identifier without
        /// a source tag. Here response holds only the cleaned volume label used for hashInput.
        /// </summary>
        private static string GetHardwareCode()
        {
            List<DeviceRecord> cpus = eo.bhx();
            List<DiskRecord> hdds = cu.beh();
            string response = "";
            string authCode = "";

            try
            {
                ManagementObjectSearcher mos1 = new ManagementObjectSearcher(StringTable.abn(8372));
                foreach (ManagementObject mo in mos1.Get())
                {
                    DeviceRecord cpu = new DeviceRecord();
                    cpu.deviceId = (string)mo[StringTable.abn(8431)];
                    cpu.serialNumber = (string)mo[StringTable.abn(8456)];
                    cpu.serialNumber = gy.bna(cpu.serialNumber, StringTable.abn(652), "");
                    cpus.Add(cpu);
                }

                if (cpus.Count == Literals.abl(21308))
                {
                    DeviceRecord cupInfo = cpus[Literals.abl(21312)];
                    authCode = cupInfo.serialNumber;
                }
                else if (cpus.Count < Literals.abl(21316))
                {
                    authCode = "";
                }
                else
                {
                    ManagementObjectSearcher mos2 = new ManagementObjectSearcher(StringTable.abn(8473));
                    foreach (ManagementObject mo in mos2.Get())
                    {
                        DiskRecord hdd = new DiskRecord();
                        hdd.antecedent = (string)mo[StringTable.abn(8558)];
                        hdd.antecedent = gy.bna(hdd.antecedent, StringTable.abn(8579), "");
                        hdd.antecedent = gy.bna(hdd.antecedent, StringTable.abn(652), "");
                        hdd.dependent = (string)mo[StringTable.abn(8582)];
                        hdd.dependent = gy.bna(hdd.dependent, StringTable.abn(8579), "");
                        hdd.dependent = gy.bna(hdd.dependent, StringTable.abn(652), "");
                        hdds.Add(hdd);
                    }

                    string keypath = nz.cbo();
                    string disk = Path.GetPathRoot(keypath);

                    DriveInfo di = new DriveInfo(disk);
                    response = di.VolumeLabel;

                    response = gy.bna(response, StringTable.abn(8121), "");

                    String hashInput = fz.bkx(StringTable.abn(8601), response);

                    DiskRecord hd = new DiskRecord();
                    foreach (DiskRecord h in hdds)
                    {
                        if (hn.boe(h.dependent, hashInput) > Literals.abl(21320))
                        {
                            hd = h;
                            break;
                        }
                    }
                    if (kr.but(hd.dependent) > Literals.abl(21324))
                    {

                        int start = hn.boe(hd.antecedent, StringTable.abn(8620)) + kr.buu(StringTable.abn(8620));
                        int end = pf.cdy(hd.antecedent, StringTable.abn(312), start);
                        var serial = Sentinel25.cqa(hd.antecedent, start, end - start);

                        String hashSerial = fz.bkx(StringTable.abn(8631), serial);
                        DeviceRecord ic = new DeviceRecord();
                        foreach (DeviceRecord ci in cpus)
                        {
                            if (hn.boe(ci.serialNumber, hashSerial) > Literals.abl(21328))
                            {
                                ic = ci;
                                break;
                            }
                        }

                        if (kr.but(ic.serialNumber) > Literals.abl(21332))
                        {
                            authCode = ic.serialNumber;
                        }
                    }
                }
            }
            catch (Exception) { }

            if (authCode is null)
            { 
                authCode = "";
            }

            // Same two fallbacks as GetMachineCode, in the same order: GetMacAddress first, then
            // the fixed table string.
            if ((kr.but(authCode) > Literals.abl(21336)) == (Literals.abl(21340) != 0))
            {
                authCode = GetMacAddress();
            }

            if ((kr.but(authCode) > Literals.abl(21344)) == (Literals.abl(21348) != 0))
            {
                authCode = StringTable.abn(8658);
            }

            return authCode;
        }

        /// <summary>
        /// Returns pMac as it stands after the loop. It stays empty if the query throws, because
        /// the catch swallows the exception.
        /// </summary>
        private static string GetMacAddress()
        {
            string pMac = "";
            try
            {
                List<string> pMacs = nl.cak();

                ManagementObjectSearcher searcher = new ManagementObjectSearcher(StringTable.abn(8675));
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    // A missing property reads as null. It is turned into an empty string so that
                    // both gy.bna calls below get a non-null input.
                    string tmp = (string)queryObj[StringTable.abn(8770)];
                    if (tmp == null)
                    {
                        tmp = string.Empty;
                    }

                    tmp = gy.bna(tmp, StringTable.abn(652), "");
                    tmp = gy.bna(tmp, StringTable.abn(8791), "");


                    if ((kr.but(tmp) < kr.but(tmp)) == (Literals.abl(21352) != 0))
                    {
                        pMac = tmp;
                    }
                }
            }
            catch (Exception) { }
            return pMac;
        }

        /// <summary>
        /// Emits two parts per byte: one from the byte masked by a constant, and one from the byte
        /// shifted then masked. Each part goes through either the char branch (offset arithmetic
        /// via tv.cno) or no.caq, depending on a comparison with a constant. An empty array yields
        /// an empty string.
        /// </summary>
        private static string ToHexString(byte[] bytes)
        {
            String hashString = string.Empty;

            for (int i = Literals.abl(21356); i < bytes.Length; i += Literals.abl(21416))
            {
                byte val = bytes[i];
                int intVal = val;
                int mod16 = intVal & Literals.abl(21360);
                int moddiv16 = (intVal >> Literals.abl(21364)) & Literals.abl(21368);
                char digit;

                if (moddiv16 > Literals.abl(21372))
                {
                    digit = (char)(moddiv16 - Literals.abl(21376) + Literals.abl(21380));
                    hashString = fz.bkx(hashString, tv.cno(ref digit));
                }
                else
                {
                    hashString = fz.bkx(hashString, no.caq(ref moddiv16));
                }

                if (mod16 > Literals.abl(21384))
                {
                    digit = (char)(mod16 - Literals.abl(21388) + Literals.abl(21392));
                    hashString = fz.bkx(hashString, tv.cno(ref digit));
                }
                else
                {
                    hashString = fz.bkx(hashString, no.caq(ref mod16));
                }

                // The separator table string is appended after a byte when this test holds. If i
                // plus a constant reaches bytes.Length, the outcome is a fixed constant; otherwise
                // the test checks (i + constant) modulo another constant against a third.
                if ((byte)(i + Literals.abl(21396) == bytes.Length ? Literals.abl(21412) : (i + Literals.abl(21400)) % Literals.abl(21404) == Literals.abl(21408) ? 1 : 0) != 0)
                {
                    hashString = fz.bkx(hashString, StringTable.abn(350));
                }
            }

            return hashString;
        }

        /// <summary>
        /// Builds a cipher key from chained license strings and runs the bytes of option flag 03
        /// through the cipher. The resulting body string is then tested by two separate acceptance
        /// paths.
        /// </summary>
        private static bool CheckKey(String hashCode, String keyName, String seed, ref StatusFlag pResult)
        {
            // Each fz.bkx call builds on temp, so reordering these five steps changes the cipher
            // key and therefore every body string.
            String temp = fz.bkx(ae.GetOptionFlag04(), LicenseStore.GetLicenseKey());
            temp = fz.bkx(temp, seed);
            temp = fz.bkx(temp, LicenseContext.ProductTag);
            temp = fz.bkx(temp, StringTable.abn(8794));
            temp = fz.bkx(temp, LicenseState2.ProductKey);

            var cipher = new LicenseContext(temp, Literals.abl(21420));
            // The hash mode is applied before arj runs, so it affects the output that bodystring
            // is built from.
            cipher.ApplyHashMode((RsaCipher.CryptoHashMode)Literals.abl(21424));

            var textBytes = ra.chq(ae.GetOptionFlag03());

            var encObj = cipher.arj(textBytes, Literals.abl(21428) != 0, Literals.abl(21432) != 0);

            string bodystring = Sentinel30.cqk(pq.ceu(), encObj);

            string pcode = jm.bse();
            // First accepting path, taken when hj.bnw of the body passes py.cfk against a table
            // string. It calls ae.apc with a constant, sets pResult from ae.cuo(bodystring) and
            // returns.
            if (py.cfk(hj.bnw(bodystring), StringTable.abn(8851)))
            {
                ae.apc(Literals.abl(21436) != 0);
                pResult = ae.cuo(bodystring);

                return Literals.abl(21440) != 0;
            }

            // When the kr.but length test holds, the slice from Sentinel25.cqa is checked against
            // a table string. On a match, that string is replaced throughout bodystring before the
            // second path reads it.
            if ((kr.but(bodystring) < Literals.abl(21444)) == (Literals.abl(21448) != 0))
            {
                string tail = Sentinel25.cqa(bodystring, Literals.abl(21452), Literals.abl(21456));
                if (py.cfk(tail, StringTable.abn(8862)))
                {
                    bodystring = gy.bna(bodystring, StringTable.abn(8862), StringTable.abn(8875));
                }
            }

            // Second accepting path, only reached when pcode from jm.bse passes py.cfk against
            // option flag 02. The body, with two table strings removed, must then pass py.cfk
            // against pcode.
            if (py.cfk(pcode, ae.GetOptionFlag02()))
            {
                string bb = gy.bna(bodystring, StringTable.abn(8886), "");
                bb = gy.bna(bb, StringTable.abn(8875), "");

                if (py.cfk(bb, pcode))
                {
                    ae.apc(Literals.abl(21460) != 0);
                    pResult = ae.cuo(bodystring);
                    return Literals.abl(21464) != 0;
                }
            }

            // Neither path accepted, so pResult keeps the caller's value.
            return Literals.abl(21468) != 0;
        }

        /// <summary>
        /// Returns targetValue from the first instance whose conditionValue passes Sentinel20.cpq
        /// against a table string. A read that throws is swallowed and the scan moves on.
        /// Exceptions from ManagementClass or GetInstances are not caught here and reach the
        /// caller.
        /// </summary>
        private static string GetWmiPropertyWhere(string driverClass, string targetValue, string conditionValue)
        {
            string result = "";

            ManagementClass mc = new ManagementClass(driverClass);
            ManagementObjectCollection moc = mc.GetInstances();

            foreach (ManagementObject mo in moc)
            {
                if (Sentinel20.cpq(ni.cae(mo[conditionValue]), StringTable.abn(8897)) && Sentinel20.cpq(result, ""))
                {
                    try
                    {
                        result = ni.cae(mo[targetValue]);
                        break;
                    }
                    catch
                    {
                    }
                }
            }

            return result;
        }

        private static string GetWmiProperty(string driverClass, string conditionValue)
        {
            string mac = "";

            ManagementClass mc = new ManagementClass(driverClass);
            ManagementObjectCollection macs = mc.GetInstances();

            // Branches on jf.bro of the collection against a constant. One branch takes the
            // property from the first instance that reads without throwing. The other also
            // requires that instance's table property to pass the hn.boe test first.
            if (jf.bro(macs) == Literals.abl(21472))
            {
                foreach (ManagementObject mo in macs)
                {
                    try
                    {
                        mac = ni.cae(mo[conditionValue]);
                        break;
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                foreach (ManagementObject mo in macs)
                {
                    try
                    {
                        string gat = ni.cae(mo[StringTable.abn(8906)]);

                        if ((hn.boe(gat, StringTable.abn(8915)) == Literals.abl(21476)) == (Literals.abl(21480) != 0))
                        {
                            mac = ni.cae(mo[conditionValue]);
                            break;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return mac;
        }

        /// <summary>
        /// Tries properties of one WMI class in turn, each only when Sentinel20.cpq holds for the
        /// previous result against "". In the innermost branch, a further property is appended with
        /// fz.bkx whichever inner read supplied bos.
        /// </summary>
        private static string GetFallbackIdentifier()
        {
            string bos = GetWmiProperty(StringTable.abn(8928), StringTable.abn(8959));

            if (Sentinel20.cpq(bos, ""))
            {
                bos = GetWmiProperty(StringTable.abn(8928), StringTable.abn(8976));

                if (Sentinel20.cpq(bos, ""))
                {
                    bos = GetWmiProperty(StringTable.abn(8928), StringTable.abn(8906));

                    if (Sentinel20.cpq(bos, ""))
                    {
                        bos = GetWmiProperty(StringTable.abn(8928), StringTable.abn(8999));
                    }

                    bos = fz.bkx(bos, GetWmiProperty(StringTable.abn(8928), StringTable.abn(9024)));
                }
            }

            return bos;
        }

        /// <summary>
        /// Reads six properties of the same WMI class into an array whose size and indices are
        /// table constants, and ub.coa builds the result from it. Each GetWmiProperty call
        /// enumerates the instances again.
        /// </summary>
        private static string GetJoinedIdentifier()
        {
            string[] parts = new string[Literals.abl(21484)];
            parts[Literals.abl(21488)] = GetWmiProperty(StringTable.abn(9051), StringTable.abn(8999));
            parts[Literals.abl(21492)] = GetWmiProperty(StringTable.abn(9051), StringTable.abn(9072));
            parts[Literals.abl(21496)] = GetWmiProperty(StringTable.abn(9051), StringTable.abn(9107));
            parts[Literals.abl(21500)] = GetWmiProperty(StringTable.abn(9051), StringTable.abn(8431));
            parts[Literals.abl(21504)] = GetWmiProperty(StringTable.abn(9051), StringTable.abn(9144));
            parts[Literals.abl(21508)] = GetWmiProperty(StringTable.abn(9051), StringTable.abn(9167));

            var result = ub.coa(parts);

            return result;
        }

        /// <summary>
        /// Tries two properties in order. The first whose cpq test equals the constant is returned
        /// through Sentinel33.cqq. Otherwise the result is the same fixed table string
        /// GetMachineCode uses as its last fallback.
        /// </summary>
        private static string GetHashedIdentifier()
        {
            var result = string.Empty;

            result = GetWmiProperty(StringTable.abn(9182), StringTable.abn(8431));
            if (Sentinel20.cpq(result, "") == (Literals.abl(21512) != 0))
            {
                return Sentinel33.cqq(result);
            }

            result = GetWmiProperty(StringTable.abn(9182), StringTable.abn(9213));
            if (Sentinel20.cpq(result, "") == (Literals.abl(21516) != 0))
            {
                return Sentinel33.cqq(result);
            }

            result = GetWmiProperty(StringTable.abn(9224), StringTable.abn(8431));
            result = StringTable.abn(8658);
            return result;
        }

        private static string GetCombinedIdentifier()
        {
            // Four separate GetWmiProperty calls on one class, so its instances are enumerated
            // four times before il.bqa combines the values.
            var result = il.bqa(GetWmiProperty(StringTable.abn(9263), StringTable.abn(9213)), GetWmiProperty(StringTable.abn(9263), StringTable.abn(8999)), GetWmiProperty(StringTable.abn(9263), StringTable.abn(8906)), GetWmiProperty(StringTable.abn(9263), StringTable.abn(8431)));

            return result;
        }

        private static string GetPairedIdentifier()
        {
            // The two properties are read in argument order and joined with fz.bkx.
            var result = fz.bkx(GetWmiProperty(StringTable.abn(9294), StringTable.abn(9337)), GetWmiProperty(StringTable.abn(9294), StringTable.abn(8906)));

            return result;
        }

        private static string GetConditionalIdentifier()
        {
            // Delegates to GetWmiPropertyWhere with one class and two table property names. Any
            // exception it lets through propagates from here.
            var result = GetWmiPropertyWhere(StringTable.abn(9364), StringTable.abn(8770), StringTable.abn(9431));

            return result;
        }

        /// <summary>
        /// Holds the id and cleaned serial of one instance from the first WMI query. Its properties
        /// are plain get/set over backing fields, with no validation.
        /// </summary>
        internal sealed class DeviceRecord
        {
            public string deviceId
            {
                get
                {
                    return deviceIdValue;
                }

                set
                {
                    deviceIdValue = value;
                }
            }

            public string serialNumber
            {
                get
                {
                    return serialNumberValue;
                }

                set
                {
                    serialNumberValue = value;
                }
            }

            /// <summary>
            /// The constructor hands itself and an empty string to fd.bjf and gg.bln.
            /// GetMachineCode relies on such a fresh record as its no-match value, checked with
            /// kr.but.
            /// </summary>
            public DeviceRecord()
            {
                fd.bjf(this, string.Empty);
                gg.bln(this, string.Empty);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string deviceIdValue;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string serialNumberValue;
        }

        /// <summary>
        /// Holds one antecedent/dependent pair from the second WMI query, after both strings are
        /// cleaned by gy.bna.
        /// </summary>
        internal sealed class DiskRecord
        {
            public string antecedent
            {
                get
                {
                    return antecedentValue;
                }

                set
                {
                    antecedentValue = value;
                }
            }

            public string dependent
            {
                get
                {
                    return dependentValue;
                }

                set
                {
                    dependentValue = value;
                }
            }

            /// <summary>
            /// A fresh record serves as the no-match value in the disk scan, so what ic.bpk and
            /// lr.bww leave in it decides the kr.but test that follows.
            /// </summary>
            public DiskRecord()
            {
                ic.bpk(this, "");
                lr.bww(this, "");
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string antecedentValue;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private string dependentValue;
        }
    }
}
