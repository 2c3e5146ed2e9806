/*
 * Builds raw SMART data by hand and tests both stages of the drive-health path. Smart.ParseNvme
 * and Smart.ParseAta turn an NVMe health log, or a pair of ATA attribute and threshold sectors,
 * into a DriveHealth. SsdHealth.Build then turns a DriveHealth into section rows, a level and
 * report issues. Put writes an n-byte little-endian integer, which is the byte order both parsers
 * are expected to read.
 */
using System;
using System.Linq;
using Xunit;

namespace AtlasNebula.Tests
{
    public class SmartTests
    {
        private static void Put(byte[] b, int off, ulong v, int n) { for (int i = 0; i < n; i++) b[off + i] = (byte)(v >> (8 * i)); }

        /// <summary>
        /// Places the log at offset o inside a larger buffer, so the parser must use the offset it
        /// is given.
        /// </summary>
        private static byte[] NvmePage(int o)
        {
            byte[] b = new byte[o + 512];
            b[o] = 0x04;
            // 318 K at offset 1 is expected back as 44.85 °C.
            Put(b, o + 1, 318, 2);
            b[o + 3] = 90; b[o + 4] = 10; b[o + 5] = 37;
            // The counts at offsets 32 and 48 come back as bytes read and bytes written, at
            // 512,000 bytes per unit: 1000 gives 512,000,000.
            Put(b, o + 32, 1000, 8); Put(b, o + 48, 2000, 8);
            Put(b, o + 112, 55, 8); Put(b, o + 128, 12345, 8); Put(b, o + 144, 7, 8);
            Put(b, o + 160, 2, 8); Put(b, o + 176, 9, 8);
            Put(b, o + 192, 15, 4); Put(b, o + 196, 3, 4);
            // Sensor values of 320 K and 330 K become 46.85 °C and 56.85 °C.
            Put(b, o + 200, 320, 2); Put(b, o + 204, 330, 2);
            return b;
        }

        // Attribute sector and threshold sector, the thresholds in another slot order.
        private static byte[][] AtaPages(params ulong[][] attrs)
        {
            byte[] d = new byte[512], t = new byte[512];
            for (int i = 0; i < attrs.Length; i++)
            {
                // Each 12-byte entry starts at offset 2 and holds the id, the current and worst
                // values at +3 and +4, and a 6-byte raw value at +5. The threshold sector holds
                // the id and threshold in reverse slot order.
                int p = 2 + 12 * i, q = 2 + 12 * (attrs.Length - 1 - i);
                d[p] = (byte)attrs[i][0]; d[p + 3] = (byte)attrs[i][1]; d[p + 4] = (byte)attrs[i][2];
                Put(d, p + 5, attrs[i][4], 6);
                t[q] = (byte)attrs[i][0]; t[q + 1] = (byte)attrs[i][3];
            }
            return new[] { d, t };
        }

        [Fact]
        public void ParseNvme_ReadsTheHealthLogAtItsOffset()
        {
            DriveHealth h = Smart.ParseNvme(NvmePage(40), 40);
            Assert.True(h.Nvme);
            Assert.Equal(4, h.CriticalWarning);
            Assert.Equal(44.85, h.TempC, 2);
            Assert.Equal(new[] { 90, 10, 37 }, new[] { h.SparePct, h.SpareThreshold, h.PercentUsed });
            Assert.Equal(12345UL, h.PowerOnHours);
            Assert.Equal(1024000000d, h.BytesWritten);
            Assert.Equal(512000000d, h.BytesRead);
            Assert.Equal(new[] { 55UL, 7UL, 2UL, 9UL }, new[] { h.PowerCycles, h.UnsafeShutdowns, h.MediaErrors, h.ErrorLogEntries });
            Assert.Equal(new uint[] { 15, 3 }, new[] { h.WarnTempMinutes, h.CritTempMinutes });
            Assert.Equal(new[] { 46.85, 56.85 }, h.Sensors.Select(x => Math.Round(x, 2)));
            // A buffer too short to hold a log gives null.
            Assert.Null(Smart.ParseNvme(new byte[100], 0));
        }

        [Fact]
        public void ParseAta_MatchesThresholdsById_AndReadsTemperatureHoursAndWrites()
        {
            byte[][] p = AtaPages(new ulong[] { 5, 100, 100, 10, 0 }, new ulong[] { 9, 98, 98, 0, 0x0100002000 },
                                  new ulong[] { 194, 60, 40, 0, 0x2800000021 }, new ulong[] { 231, 87, 87, 5, 13 }, new ulong[] { 241, 100, 100, 0, 1000 });
            DriveHealth h = Smart.ParseAta(p[0], p[1], "Samsung SSD 870");
            Assert.False(h.Nvme);
            // Thresholds are matched by attribute id even though the two sectors list the
            // attributes in opposite order.
            Assert.Equal(10, h.Attr(5).Threshold);
            Assert.Equal(5, h.Attr(231).Threshold);
            // Only the low byte of attribute 194's raw value, 0x21, is expected as the
            // temperature, 33.
            Assert.Equal(33, h.TempC);
            // Power-on hours take 0x2000 from the raw value 0x0100002000, ignoring its upper
            // bytes.
            Assert.Equal(0x2000UL, h.PowerOnHours);
            Assert.Equal(13, h.PercentUsed);
            // For this model, attribute 241's raw value of 1000 gives 512,000 bytes, flagged as an
            // estimate. For KINGSTON SA400 the same value is counted in GiB.
            Assert.Equal(512000d, h.BytesWritten);
            Assert.True(h.WrittenIsEstimate);
            Assert.Equal(1000d * 1024 * 1024 * 1024, Smart.ParseAta(p[0], p[1], "KINGSTON SA400").BytesWritten);
            // Without a threshold sector, each threshold reads 0.
            Assert.Equal(0, Smart.ParseAta(p[0], null, "x").Attr(5).Threshold);
        }

        private static Level Verdict(DriveHealth h, out Report r, out Section s)
        {
            // A new report and section for each case keep the rows and issues of one verdict out
            // of the next.
            r = new Report(); s = new Section("ssd", "disk");
            return SsdHealth.Build(s, r, "Drive", "FW1", "SN", h, "Drive");
        }

        [Fact]
        public void SsdHealth_NvmeCriticalBitsSpareAndLife()
        {
            Report r; Section s;
            Assert.Equal(Level.Good, Verdict(new DriveHealth { Nvme = true, PercentUsed = 10, SparePct = 100, SpareThreshold = 10 }, out r, out s));
            Assert.Empty(r.Issues);
            Assert.Equal(Level.Warn, Verdict(new DriveHealth { Nvme = true, CriticalWarning = 0x02, PercentUsed = 10 }, out r, out s));
            // Flags 0x01 and 0x10 together give Bad, and the issue names both flags and costs 20
            // points.
            Assert.Equal(Level.Bad, Verdict(new DriveHealth { Nvme = true, CriticalWarning = 0x01 | 0x10, PercentUsed = 10 }, out r, out s));
            Assert.Equal(Loc.K("failing"), s.Rows[0].Badge);
            Assert.Contains(r.Issues, i => i.Text == Loc.K("iss_ssd_crit", "Drive", Loc.K("cw_spare") + ", " + Loc.K("cw_vol")) && i.Penalty == 20);
            // A spare value below its threshold is Bad, but a threshold of 0 turns that check off.
            Assert.Equal(Level.Bad, Verdict(new DriveHealth { Nvme = true, SparePct = 9, SpareThreshold = 10 }, out r, out s));
            Assert.Equal(Level.Good, Verdict(new DriveHealth { Nvme = true, SparePct = 5, SpareThreshold = 0 }, out r, out s));
            // 75% used is a warning. 120% is Bad, and the life bar shows 0% left.
            Assert.Equal(Level.Warn, Verdict(new DriveHealth { Nvme = true, PercentUsed = 75 }, out r, out s));
            Assert.Equal(Level.Bad, Verdict(new DriveHealth { Nvme = true, PercentUsed = 120 }, out r, out s));
            Assert.Equal(Loc.K("left", Fmt.Pct(0)), s.Rows.First(w => w.Kind == RowKind.Bar).Value);
        }

        [Fact]
        public void SsdHealth_AtaThresholdsAndReallocatedAllowance()
        {
            Report r; Section s;
            Func<int, int, int, ulong, DriveHealth> one = (id, value, thr, raw) =>
            {
                DriveHealth h = new DriveHealth();
                h.Attrs.Add(new SmartAttr { Id = id, Value = value, Worst = value, Threshold = thr, Raw = raw });
                return h;
            };
            // Attribute 1 with a value of 10 under a threshold of 16 fails, while a threshold of 0
            // means the value is not compared.
            Assert.Equal(Level.Bad, Verdict(one(1, 10, 16, 0), out r, out s));
            Assert.Equal(Level.Good, Verdict(one(1, 10, 0, 0), out r, out s));
            // Attribute 5 allows a raw count of 10, and 11 gives a warning.
            Assert.Equal(Level.Good, Verdict(one(5, 100, 10, 10), out r, out s));
            Assert.Equal(Level.Warn, Verdict(one(5, 100, 10, 11), out r, out s));
            // One pending sector makes the drive Warn, while its own row is marked Bad.
            Assert.Equal(Level.Warn, Verdict(one(197, 100, 0, 1), out r, out s));
            Assert.Contains(s.Rows, w => w.Label == "197  Current Pending Sector Count" && w.Level == Level.Bad);
        }
    }
}
