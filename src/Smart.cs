/*
 * Reads health data from a Windows physical drive and turns it into a DriveHealth. Read tries the
 * NVMe path first when asked, then falls back to the legacy ATA SMART path. Both paths open
 * \\.\PhysicalDriveN, send a DeviceIoControl request, and pass the returned bytes to ParseNvme or
 * ParseAta. Fields left at -1 mean the drive did not report them. AttrName and IsCriticalAttr give
 * a display name and a critical flag for ATA attribute ids.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Win32.SafeHandles;

namespace AtlasNebula
{
    /// <summary>
    /// One ATA SMART attribute entry. It holds the normalized current and worst values, the
    /// matching threshold (0 when none is found) and the six-byte raw counter.
    /// </summary>
    internal sealed class SmartAttr
    {
        public int Id;
        public int Value, Worst, Threshold;
        public ulong Raw;
    }

    /// <summary>
    /// Combined health snapshot for NVMe or ATA drives. Fields initialised to -1 mean unknown, and
    /// unsigned counters stay 0 when the source lacks them.
    /// </summary>
    internal sealed class DriveHealth
    {
        public bool Nvme;
        public double TempC = -1;
        public int CriticalWarning;
        public int SparePct = -1, SpareThreshold = -1, PercentUsed = -1;
        public ulong DataUnitsRead, DataUnitsWritten, PowerCycles, PowerOnHours, UnsafeShutdowns, MediaErrors, ErrorLogEntries, BusyMinutes;
        public uint WarnTempMinutes, CritTempMinutes;
        public List<double> Sensors = new List<double>();
        public List<SmartAttr> Attrs = new List<SmartAttr>();
        public double BytesWritten = -1, BytesRead = -1;
        /// <summary>
        /// ParseAta sets this whenever a host-writes attribute supplies BytesWritten, because the
        /// unit of that attribute is chosen from the model name.
        /// </summary>
        public bool WrittenIsEstimate;
        /// <summary>
        /// Returns the first attribute with the id, or null, so callers can chain fallback ids with
        /// ??.
        /// </summary>
        public SmartAttr Attr(int id) { return Attrs.FirstOrDefault(a => a.Id == id); }
    }

    internal static class Smart
    {
        const uint IOCTL_STORAGE_QUERY_PROPERTY = 0x002D1400, SMART_RCV_DRIVE_DATA = 0x0007C088;

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern SafeFileHandle CreateFile(string name, uint access, uint share, IntPtr sec, uint disp, uint flags, IntPtr tmpl);
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool DeviceIoControl(SafeFileHandle h, uint code, IntPtr inBuf, uint inSize, IntPtr outBuf, uint outSize, out uint returned, IntPtr ov);

        /// <summary>
        /// Parses an NVMe SMART/health log page that starts at offset o of b, reading fixed
        /// little-endian positions. It returns null when fewer than 200 bytes follow o.
        /// </summary>
        public static DriveHealth ParseNvme(byte[] b, int o)
        {
            if (b == null || b.Length < o + 200) return null;
            Func<int, ulong> u64 = p => BitConverter.ToUInt64(b, o + p);
            var h = new DriveHealth { Nvme = true };
            h.CriticalWarning = b[0 + o];
            int t = BitConverter.ToUInt16(b, 1 + o);
            // The composite temperature is in kelvin, and 0 means unreported, which maps to -1.
            // For example, 308 K gives 34.85 °C.
            h.TempC = t > 0 ? t - 273.15 : -1;
            h.SparePct = b[3 + o];
            h.SpareThreshold = b[4 + o];
            h.PercentUsed = b[5 + o];
            h.DataUnitsRead = u64(32);
            h.DataUnitsWritten = u64(48);
            h.BusyMinutes = u64(96);
            h.PowerCycles = u64(112);
            h.PowerOnHours = u64(128);
            h.UnsafeShutdowns = u64(144);
            h.MediaErrors = u64(160);
            h.ErrorLogEntries = u64(176);
            h.WarnTempMinutes = BitConverter.ToUInt32(b, 192 + o);
            h.CritTempMinutes = BitConverter.ToUInt32(b, 196 + o);
            // Reads up to eight sensor temperatures from bytes 200..215. Zero entries are skipped,
            // so Sensors keeps only the reported ones, in order.
            for (int i = 0; i < 8; i++)
            {
                int v = BitConverter.ToUInt16(b, 200 + o + i * 2);
                if (v > 0) h.Sensors.Add(v - 273.15);
            }
            // Each data unit counts as 512,000 bytes. For example, 2 units give 1,024,000 bytes.
            h.BytesWritten = h.DataUnitsWritten * 512000d;
            h.BytesRead = h.DataUnitsRead * 512000d;
            return h;
        }

        /// <summary>
        /// Parses a 512-byte ATA SMART data sector plus an optional threshold sector; model only
        /// selects the host-write unit. At least 362 bytes are needed, the end of the 30-entry
        /// table (2 + 30 × 12).
        /// </summary>
        public static DriveHealth ParseAta(byte[] data, byte[] thr, string model)
        {
            if (data == null || data.Length < 362) return null;
            var h = new DriveHealth();
            // attributes start at offset 2, 30 entries of 12
            for (int i = 0; i < 30; i++)
            {
                int p = 2 + i * 12;
                int id = data[p];
                if (id == 0) continue;
                ulong raw = 0;
                // Raw is six little-endian bytes at p+5..p+10. The loop starts from byte p+10 and
                // shifts each lower byte in, so byte p+5 ends up least significant. For example,
                // bytes 0x10, 0x02, 0, 0, 0, 0 give 0x0210 = 528.
                for (int k = 5; k >= 0; k--) raw = (raw << 8) | data[p + 5 + k];
                var a = new SmartAttr { Id = id, Value = data[p + 3], Worst = data[p + 4], Raw = raw };
                // The threshold table uses the same layout, with the threshold in the byte after
                // the id. Threshold stays 0 when thr is missing, short, or lacks the id.
                if (thr != null && thr.Length >= 362)
                    for (int j = 0; j < 30; j++)
                        if (thr[2 + j * 12] == id) { a.Threshold = thr[2 + j * 12 + 1]; break; }
                h.Attrs.Add(a);
            }
            var temp = h.Attr(194) ?? h.Attr(190);
            // Attribute 194 wins over 190. Only the low raw byte is taken, and values outside
            // 1..119 leave TempC at -1.
            if (temp != null) { int t = (int)(temp.Raw & 0xFF); if (t > 0 && t < 120) h.TempC = t; }
            var poh = h.Attr(9);
            // Counters keep only the low 32 bits of the raw value.
            if (poh != null) h.PowerOnHours = poh.Raw & 0xFFFFFFFF;
            var pc = h.Attr(12);
            if (pc != null) h.PowerCycles = pc.Raw & 0xFFFFFFFF;
            var unsafeShut = h.Attr(174) ?? h.Attr(192);
            if (unsafeShut != null) h.UnsafeShutdowns = unsafeShut.Raw & 0xFFFFFFFF;

            // Host writes: attr 241 or 246, 512-byte units normally, GiB units on some vendors
            var w = h.Attr(241) ?? h.Attr(246);
            string m = (model ?? "").ToUpperInvariant();
            // A raw value of 0 leaves BytesWritten at -1. Units are 512 bytes, or 1 GiB when the
            // model contains one of the four listed strings. For example, raw 2000 gives 1,024,000
            // bytes or 2000 GiB.
            if (w != null && w.Raw > 0)
            {
                double mult = 512.0;
                if (m.Contains("KINGSTON") || m.Contains("SANDFORCE") || m.Contains("ADATA") || m.Contains("PNY"))
                    mult = 1024.0 * 1024 * 1024; // assume GiB raw units
                h.BytesWritten = w.Raw * mult;
                h.WrittenIsEstimate = true;
            }
            var r = h.Attr(242) ?? h.Attr(247);
            // Reads always use 512-byte units, without the model check.
            if (r != null && r.Raw > 0) h.BytesRead = r.Raw * 512.0;

            // PercentUsed is derived from the remaining life. For example, a normalized value of
            // 93 gives 7.
            double life = LifeLeft(h);
            if (life >= 0) h.PercentUsed = (int)Math.Round(100 - life);
            return h;
        }

        // returns % remaining from common wear attributes, or -1
        public static double LifeLeft(DriveHealth h)
        {
            // The array order is the priority. The first id present with a normalized value in
            // 1..100 wins. A value of 0 or above 100 falls through to the next id.
            foreach (int id in new[] { 231, 233, 202, 177, 169, 173 })
            {
                var a = h.Attr(id);
                if (a == null) continue;
                int v = a.Value;
                if (v > 0 && v <= 100) return v; // normalized wear attribute
            }
            return -1;
        }

        /// <summary>
        /// Returns null for unlisted ids. Some ids share a name, such as 173 and 177, or 170 and
        /// 232.
        /// </summary>
        public static string AttrName(int id)
        {
            switch (id)
            {
                case 1: return "Raw Read Error Rate";
                case 3: return "Spin-Up Time";
                case 4: return "Start/Stop Count";
                case 5: return "Reallocated Sectors Count";
                case 7: return "Seek Error Rate";
                case 9: return "Power-On Hours";
                case 10: return "Spin Retry Count";
                case 12: return "Power Cycle Count";
                case 168: return "SATA PHY Error Count";
                case 169: return "Remaining Lifetime";
                case 170: return "Available Reserved Space";
                case 171: return "Program Fail Count";
                case 172: return "Erase Fail Count";
                case 173: return "Wear Leveling Count";
                case 174: return "Unexpected Power Loss Count";
                case 177: return "Wear Leveling Count";
                case 178: return "Used Reserved Block Count";
                case 179: return "Used Reserved Block Count Total";
                case 180: return "Unused Reserved Block Count";
                case 181: return "Program Fail Count Total";
                case 182: return "Erase Fail Count Total";
                case 183: return "Runtime Bad Block";
                case 184: return "End-to-End Error";
                case 187: return "Reported Uncorrectable Errors";
                case 188: return "Command Timeout";
                case 190: return "Airflow Temperature";
                case 192: return "Unsafe Shutdown Count";
                case 194: return "Temperature";
                case 195: return "Hardware ECC Recovered";
                case 196: return "Reallocation Event Count";
                case 197: return "Current Pending Sector Count";
                case 198: return "Offline Uncorrectable Sector Count";
                case 199: return "UDMA CRC Error Count";
                case 202: return "Percent Lifetime Remaining";
                case 231: return "SSD Life Left";
                case 232: return "Available Reserved Space";
                case 233: return "Media Wearout Indicator";
                case 241: return "Total Host Writes";
                case 242: return "Total Host Reads";
                case 245: return "Flash Writes (NAND)";
                case 246: return "Total Host Sector Writes";
                case 247: return "Host Program Page Count";
                case 248: return "Background Program Page Count";
                default: return null;
            }
        }

        public static bool IsCriticalAttr(int id)
        {
            // Flags ids 5, 184, 187, 196, 197 and 198; every other id is not critical.
            return id == 5 || id == 187 || id == 196 || id == 197 || id == 198 || id == 184;
        }

        static SafeFileHandle Open(int n, uint access)
        {
            // Returns null rather than an invalid handle, so callers only test for null. The
            // caller owns the handle and disposes it.
            var h = CreateFile("\\\\.\\PhysicalDrive" + n, access, 3, IntPtr.Zero, 3, 0, IntPtr.Zero);
            return (h != null && !h.IsInvalid) ? h : null;
        }

        /// <summary>
        /// NVMe is attempted only when preferNvme is set; a null result falls through to ATA. Any
        /// exception on either path, including parse errors, returns null.
        /// </summary>
        public static DriveHealth Read(int driveNumber, string model, bool preferNvme)
        {
            try
            {
                if (preferNvme)
                {
                    var n = ReadNvme(driveNumber);
                    if (n != null) return n;
                }
                return ReadAta(driveNumber, model);
            }
            catch { return null; }
        }

        // ---------------- NVMe ----------------
        static DriveHealth ReadNvme(int n)
        {
            // Tries access 0 first, then 0xC0000000 when opening fails or no query succeeds with
            // the first handle.
            foreach (uint access in new uint[] { 0, 0xC0000000 })
            {
                using (var h = Open(n, access))
                {
                    if (h == null) continue;
                    // Each value is tried as ProtocolDataOffset, and the first reply that passes
                    // validation and parses wins.
                    int[] features = { 0x28, 0x20, 0x1C };
                    foreach (int feat in features)
                    {
                        // The buffer holds an 8-byte header (PropertyId, QueryType), the protocol
                        // block at 8, and 512 bytes of log room past the offset. For example, 0x28
                        // gives 560 bytes.
                        int cap = 8 + feat + 512;
                        IntPtr buf = Marshal.AllocHGlobal(cap);
                        try
                        {
                            // Zero-fills the buffer, since AllocHGlobal memory is not cleared.
                            Marshal.Copy(new byte[cap], 0, buf, cap);
                            Marshal.WriteInt32(buf, 0, 0x32); // PropertyId
                            Marshal.WriteInt32(buf, 4, 0); // QueryType
                            Marshal.WriteInt32(buf, 8, 3); // ProtocolSpecific.ProtocolType
                            Marshal.WriteInt32(buf, 12, 2); // DataType
                            Marshal.WriteInt32(buf, 16, 2); // RequestValue
                            Marshal.WriteInt32(buf, 20, 0); // FIRST_USER_NAMESPACE_ID
                            Marshal.WriteInt32(buf, 24, feat); // ProtocolDataOffset
                            Marshal.WriteInt32(buf, 28, 512); // ProtocolDataLength
                            uint ret;
                            // The same buffer serves as input and output. A failed call moves on
                            // to the next offset.
                            if (!DeviceIoControl(h, IOCTL_STORAGE_QUERY_PROPERTY, buf, (uint)cap, buf, (uint)cap, out ret, IntPtr.Zero)) continue;
                            // The driver writes back the actual offset and length. The offset is
                            // relative to the protocol block at byte 8, hence valOff = 8 +
                            // dataOff.
                            int dataOff = Marshal.ReadInt32(buf, 24);
                            int dataLen = Marshal.ReadInt32(buf, 28);
                            // Rejects offsets outside 1..256 and replies shorter than 200 bytes,
                            // the minimum ParseNvme accepts.
                            if (dataOff <= 0 || dataOff > 256 || dataLen < 200) continue;
                            // validate range
                            int valOff = 8 + dataOff;
                            if (valOff + 512 > cap && valOff + dataLen > cap) continue;
                            // Copies at most 512 bytes and never past the buffer end. For example,
                            // cap 560 and dataOff 40 give valOff 48 and 512 bytes.
                            var data = new byte[Math.Min(512, cap - valOff)];
                            Marshal.Copy(IntPtr.Add(buf, valOff), data, 0, data.Length);
                            var parsed = ParseNvme(data, 0);
                            if (parsed != null) return parsed;
                        }
                        finally { Marshal.FreeHGlobal(buf); }
                    }
                }
            }
            return null;
        }

        // ---------------- ATA (legacy SMART) ----------------
        static byte[] AtaCommand(SafeFileHandle h, int n, byte feature)
        {
            // SENDCMDINPARAMS: cBufferSize then IDEREGS{bFeaturesReg,bSectorCountReg,bSectorNumberReg,bCylLow,bCylHigh,bDriveHeadReg,bCommandReg,bReserved}, bDriveNumber
            IntPtr inp = Marshal.AllocHGlobal(33);
            // The output is a 16-byte header followed by the 512-byte data sector.
            IntPtr outp = Marshal.AllocHGlobal(528);
            try
            {
                // Zero-fills both buffers so every register left unwritten is 0.
                Marshal.Copy(new byte[33], 0, inp, 33);
                Marshal.Copy(new byte[528], 0, outp, 528);
                Marshal.WriteInt32(inp, 0, 512); // cBufferSize
                Marshal.WriteByte(inp, 4, feature);
                Marshal.WriteByte(inp, 5, 1);
                Marshal.WriteByte(inp, 6, 1);
                Marshal.WriteByte(inp, 7, 0x4F); // cylLow
                Marshal.WriteByte(inp, 8, 0xC2); // cylHigh
                // Sets bit 4 of the drive/head byte for odd drive numbers. For example, n = 3
                // gives 0xB0.
                Marshal.WriteByte(inp, 9, (byte)(0xA0 | ((n & 1) << 4)));
                Marshal.WriteByte(inp, 10, 0xB0); // SMART cmd
                Marshal.WriteByte(inp, 12, (byte)n); // bDriveNumber
                uint ret;
                // A failed call or a nonzero status byte at output offset 4 both yield null.
                bool ok = DeviceIoControl(h, SMART_RCV_DRIVE_DATA, inp, 33, outp, 528, out ret, IntPtr.Zero);
                if (!ok) return null;
                byte status = Marshal.ReadByte(outp, 4);
                if (status != 0) return null;
                var data = new byte[512];
                Marshal.Copy(IntPtr.Add(outp, 16), data, 0, 512); // DataBuffer at offset 16
                return data;
            }
            finally { Marshal.FreeHGlobal(inp); Marshal.FreeHGlobal(outp); }
        }

        static DriveHealth ReadAta(int n, string model)
        {
            // Opens the drive with access 0xC0000000. If the 0xD0 data read fails, no health is
            // returned. A failed 0xD1 threshold read only leaves thresholds at 0. The handle is
            // disposed on every path.
            using (var h = Open(n, 0xC0000000))
            {
                if (h == null) return null;
                var data = AtaCommand(h, n, 0xD0);
                if (data == null) return null;
                var thr = AtaCommand(h, n, 0xD1);
                return ParseAta(data, thr, model);
            }
        }
    }
}
