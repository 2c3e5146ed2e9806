/*
 * Runs Collector.Scan against Machine descriptions and checks the localized Report it builds:
 * stage order, section rows, issues, summaries, scores and the origin section. Each test starts
 * from Machine.Laptop, overwrites one or a few files and rescans, so that it can compare the
 * report before and after the change. Sec and Val find sections and rows by their localized titles
 * and labels, so each lookup depends on the language that the Machine constructor sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace AtlasNebula.Tests
{
    public class ScanTests
    {
        /// <summary>
        /// Records the stage keys in the order the scan reports them, but only when a list is
        /// passed in.
        /// </summary>
        private static Report Scan(List<string> stages = null)
        {
            return Collector.Scan(k => { if (stages != null) stages.Add(k); }).Localized();
        }
        private static Section Sec(Report r, string key) { return r.Sections.FirstOrDefault(s => s.Title == Loc.T(key)); }
        /// <summary>
        /// Returns null when no row has the label, which tests use to check that a row is absent.
        /// </summary>
        private static string Val(Section s, string key) { Row w = s.Rows.FirstOrDefault(x => x.Label == Loc.T(key)); return w == null ? null : w.Value; }

        [Fact]
        public void Scan_ReportsEachStage_AndBuildsEverySection()
        {
            using (Machine m = Machine.Laptop())
            {
                var stages = new List<string>();
                Report r = Scan(stages);
                // Each stage is reported once, in this order, from preparation to done.
                Assert.Equal(new[] { "st_prep", "st_system", "st_cpu", "st_gpu", "st_ram", "st_disk", "st_bat", "st_board", "st_os", "st_mon", "st_net", "st_temps", "st_done" }, stages);
                Assert.Equal("Acme Book 14", r.DeviceTitle);
                Assert.Equal("Microsoft Windows 11 Pro", r.OsTitle);
                // A MaxClockSpeed of 2300 MHz is shown as 2.30 GHz.
                Assert.Equal("2.30 GHz", Val(Sec(r, "sec_cpu"), "base_clock"));
                Assert.Equal("16 GB", Val(Sec(r, "sec_ram"), "capacity"));
                Assert.Equal("NVMe SSD", Val(Sec(r, "sec_disk"), "type"));
                // A full charge of 47000 against the designed 50000 is 94%.
                Assert.Equal("94%", Val(Sec(r, "sec_bat"), "bat_health"));
                Assert.Equal("22631", Val(Sec(r, "sec_os"), "build"));
                Assert.NotNull(Sec(r, "sec_gpu"));
                Assert.NotNull(Sec(r, "sec_temps"));
                // The origin section comes last.
                Assert.Equal(Loc.T("sec_orig"), r.Sections.Last().Title);
                Assert.Contains(r.Summaries, s => s.Icon == "battery" && s.LaptopOnly && s.Value == Loc.T("sum_bat", "94%"));
            }
        }

        [Fact]
        public void Laptop_IsDecidedByChassisOrSystemType()
        {
            using (Machine m = Machine.Laptop())
            {
                // Overwrites the system file with PCSystemType 1 and keeps chassis 10 from Laptop.
                m.Wmi("Win32_ComputerSystem", "Manufacturer = Acme\nPCSystemType : uint16 = 1");
                Assert.True(Scan().IsLaptop);                      // chassis 10: notebook
                m.Wmi("Win32_SystemEnclosure", "ChassisTypes : uint16[] = 3");
                Assert.False(Scan().IsLaptop);                     // desktop chassis, desktop system
                // With chassis 3 still in place, PCSystemType 2 alone is enough again.
                m.Wmi("Win32_ComputerSystem", "PCSystemType : uint16 = 2");
                Assert.True(Scan().IsLaptop);
            }
        }

        [Fact]
        public void Memory_CountsSlots_AndFlagsSlowAndSingleModules()
        {
            using (Machine m = Machine.Laptop())
            {
                // One module in a two-slot array shows as one of two slots used, with a note about
                // the single module.
                Section s = Sec(Scan(), "sec_ram");
                Assert.Equal(Loc.T("slots_used", 1, 2), Val(s, "slots"));
                Assert.Contains(s.Rows, w => w.Kind == RowKind.Note && w.Label == Loc.T("single_mod"));

                // Two modules rated at 3200, one of them configured at 2666, in a four-slot array.
                m.Wmi("Win32_PhysicalMemory", "Capacity : uint64 = 8589934592\nSpeed : uint32 = 3200\nConfiguredClockSpeed : uint32 = 2666\n\nCapacity : uint64 = 8589934592\nSpeed : uint32 = 3200\nConfiguredClockSpeed : uint32 = 3200")
                 .Wmi("Win32_PhysicalMemoryArray", "MemoryDevices : uint16 = 4");
                Report r = Scan();
                s = Sec(r, "sec_ram");
                Assert.Equal(Loc.T("slots_used", 2, 4), Val(s, "slots"));
                // The first header row is now labelled as slot 1.
                Assert.Equal(Loc.T("slot_n", 1), s.Rows.First(w => w.Kind == RowKind.Header).Label);
                Assert.DoesNotContain(s.Rows, w => w.Label == Loc.T("single_mod"));
                Assert.Contains(s.Rows, w => w.Label == Loc.T("m_tip_lap"));
                // The issue quotes the configured speed and the rated speed, 2666 and 3200, and
                // costs points.
                Assert.Contains(r.Issues, i => i.Text == Loc.T("iss_ram_slow", 2666, 3200) && i.Penalty > 0);
            }
        }

        [Fact]
        public void HybridCpu_GetsCoreTypes_AndLiveTiles()
        {
            using (Machine m = Machine.Laptop())
            {
                // Two performance cores with two threads each, and four efficiency cores.
                m.File("topology.txt", "1 0,0 0,1\n1 0,2 0,3\n0 0,4\n0 0,5\n0 0,6\n0 0,7\n");
                Report r = Scan();
                Section s = Sec(r, "sec_cpu");
                // core_types_v receives the counts 2 and 4. The listing line also carries 20, the
                // logical processor count from Win32_Processor.
                Assert.Equal(Loc.T("core_types_v", 2, 4), Val(s, "core_types"));
                // The per-core tiles come as a Live row labelled with the raw key "cores", not
                // with localized text.
                Assert.Contains(s.Rows, w => w.Kind == RowKind.Live && w.Label == "cores");
                Assert.Contains(r.Listing, l => l.Value.Contains(Loc.T("li_pe", 2, 4, 20)));

                // With only class 0 cores, every core has kind C and the core-types row is absent.
                m.File("topology.txt", "0 0,0 0,1\n0 0,2 0,3\n");
                r = Scan();
                Assert.All(r.Cores, c => Assert.Equal("C", c.Kind));
                Assert.Null(Val(Sec(r, "sec_cpu"), "core_types"));
            }
        }

        [Fact]
        public void Drives_FailurePredictionAndFullVolumes_BecomeIssues()
        {
            using (Machine m = Machine.Laptop())
            {
                // The plain laptop has no failure prediction, so it has no SMART issue.
                Assert.DoesNotContain(Scan().Issues, i => i.Text == Loc.T("iss_smart"));
                // The failure-prediction instance name is the drive's PNPDeviceID plus _0. The
                // partition link ties C: to disk 0, and the C: bar is expected in this drive's
                // section.
                m.Acpi("MSStorageDriver_FailurePredictStatus", "InstanceName = SCSI\\DISK&VEN_NVME\\0_0\nPredictFailure : boolean = true")
                 .Wmi("Win32_LogicalDiskToPartition", "Antecedent = \\\\PC\\root\\cimv2:Win32_DiskPartition.DeviceID=\"Disk #0, Partition #1\"\nDependent = \\\\PC\\root\\cimv2:Win32_LogicalDisk.DeviceID=\"C:\"")
                 .Wmi("Win32_LogicalDisk", "DeviceID = C:\nDriveType : uint32 = 3\nSize : uint64 = 500000000000\nFreeSpace : uint64 = 20000000000");
                // C: has 20 GB free of 500 GB, so its bar shows 96% used and the iss_full issue is
                // raised.
                Report r = Scan();
                Section s = Sec(r, "sec_disk");
                Assert.Contains(r.Issues, i => i.Text == Loc.T("iss_smart") && i.Level == Level.Bad);
                Assert.Contains(s.Rows, w => w.Kind == RowKind.Note && w.Label == Loc.T("smart_fail"));
                // A predicted failure turns the badge of the drive header to failing.
                Assert.Equal(Loc.T("failing"), s.Rows[0].Badge);
                Assert.Contains(r.Issues, i => i.Text == Loc.T("iss_full", "C:"));
                Assert.Contains(s.Rows, w => w.Kind == RowKind.Bar && w.Label == "C:" && w.Percent == 96);
                // The expected score of 55 is written as 100 less 40 and less 5.
                Assert.Equal(100 - 40 - 5, r.Score(true));
            }
        }

        [Fact]
        public void SsdHealth_ReadsTheDrivesThroughKernel32_AndFailingOnesLowerTheScore()
        {
            using (Machine m = Machine.Laptop())
            {
                Report r = Scan();
                // There is no drives file yet, so the SSD section reports no data.
                Assert.Equal(Loc.T("h_nodata_b"), Sec(r, "sec_ssd").Badge);
                // 313 K is about 40 °C for the disk sensor, and 6% used leaves 94%.
                m.File("drives/PhysicalDrive0.txt", "type = nvme\ntemperature_k = 313\npercent_used = 6\npower_on_hours = 4000");
                r = Scan();
                Section s = Sec(r, "sec_ssd");
                Assert.Equal(Loc.T("healthy"), s.Rows[0].Badge);
                Assert.Equal("94% left", s.Rows[1].Value);
                Assert.Contains(r.Sensors, x => x.Kind == "disk" && Math.Round(x.Static) == 40);
                Assert.Contains("4,000 h", Val(Sec(r, "sec_orig"), "or_disk"));   // the disk age that Origin weighs
                // Kept so that the next case can be checked to score lower.
                int score = r.Score(true);

                // A critical_warning of 4 is reported as cw_rel and marks the drive as failing in
                // both the SSD section and the disk section.
                m.File("drives/PhysicalDrive0.txt", "type = nvme\ncritical_warning = 4\npercent_used = 6");
                r = Scan();
                Assert.Equal(Loc.T("failing"), Sec(r, "sec_ssd").Rows[0].Badge);
                Assert.Equal(Loc.T("failing"), Sec(r, "sec_disk").Rows[0].Badge);
                Assert.Contains(r.Issues, i => i.Text == Loc.T("iss_ssd_crit", "Acme NVMe 512", Loc.T("cw_rel")));
                Assert.True(r.Score(true) < score);

                // An ATA drive whose attribute fell to its threshold.
                m.File("wmi/root/Microsoft/Windows/Storage/MSFT_PhysicalDisk.txt", "DeviceId = 0\nMediaType : uint16 = 4\nBusType : uint16 = 11")
                 .File("drives/PhysicalDrive0.txt", "type = ata\nattr = 5 100 100 10 0\nattr = 9 100 100 0 1200\nattr = 202 5 5 10 95");
                // Each attr line gives id, value, worst, threshold and raw. Attribute 202 has a
                // value of 5, below its threshold of 10.
                r = Scan();
                Assert.Equal(Loc.T("failing"), Sec(r, "sec_ssd").Rows[0].Badge);
                Assert.Contains(Sec(r, "sec_ssd").Rows, w => w.Label == "202  Percent Lifetime Remaining" && w.Level == Level.Bad);
                // The ATA failure raises iss_disk_bad, naming the drive model.
                Assert.Contains(r.Issues, i => i.Text == Loc.T("iss_disk_bad", "Acme NVMe 512"));
            }
        }

        [Fact]
        public void Battery_MissingOrWorn()
        {
            using (Machine m = Machine.Laptop())
            {
                // A full charge of 30000 against the designed 50000 is 60%, which counts as worn.
                m.Acpi("BatteryFullChargedCapacity", "FullChargedCapacity : uint32 = 30000");
                Report r = Scan();
                Assert.Contains(r.Issues, i => i.Text == Loc.T("iss_bat_worn", "60%") && i.LaptopOnly);
                Assert.Equal(Loc.T("bat_worn"), Sec(r, "sec_bat").Badge);

                // An empty class file means there is no battery instance.
                m.Wmi("Win32_Battery", "");
                r = Scan();
                Assert.Equal(Loc.T("bat_none"), Sec(r, "sec_bat").Rows[0].Label);
                // The missing battery still yields a LaptopOnly summary.
                Assert.Contains(r.Summaries, s => s.Value == Loc.T("bat_none_sum") && s.LaptopOnly);
            }
        }

        [Fact]
        public void Origin_WeighsWhatTheScanFound()
        {
            using (Machine m = Machine.Laptop())
            {
                // 9000 power-on hours with 3% used still gets the or_b_ok badge.
                m.File("drives/PhysicalDrive0.txt", "type = nvme\npower_on_hours = 9000\npercent_used = 3");
                Section o = Sec(Scan(), "sec_orig");
                Assert.Equal(Loc.T("or_b_ok"), o.Badge);

                // A 4th-gen name that the table lacks dates from its generation; a 7040-series part
                // takes DDR5-5600, so the 4800 MT/s module runs slow.
                m.Wmi("Win32_Processor", "Name = Intel(R) Core(TM) i7-4700HQ CPU @ 2.40GHz");
                Assert.StartsWith("≈ 2013 ", Val(Sec(Scan(), "sec_orig"), "yr_label"));
                m.Wmi("Win32_Processor", "Name = AMD Ryzen 7 7840HS w/ Radeon 780M Graphics");
                Assert.Equal(Loc.T("or_ram_slow", 4800, 5600), Val(Sec(Scan(), "sec_orig"), "or_ram_speed"));

                // Modules of two sizes, and no serial on a laptop: two signs of change.
                m.Wmi("Win32_PhysicalMemory", "PartNumber = A1\nCapacity : uint64 = 8589934592\n\nPartNumber = A1\nCapacity : uint64 = 17179869184")
                 .Wmi("Win32_BIOS", "SerialNumber = To be filled by O.E.M.");
                o = Sec(Scan(), "sec_orig");
                Assert.Equal(Loc.T("or_b_mod"), o.Badge);
                Assert.Equal(Level.Warn, o.BadgeLevel);
                Assert.Equal(Loc.T("or_ram_mixed"), Val(o, "or_ram"));
            }
        }
    }
}
