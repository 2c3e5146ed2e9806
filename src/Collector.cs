/*
 * Builds the hardware Report by querying WMI in a fixed sequence of stages, announcing each stage
 * key through the callback before it runs. Q, Q0, S, D, A and Dmtf wrap every WMI read so that a
 * failed query yields an empty list and a missing or unconvertible property yields null or -1; the
 * stage methods test for those values rather than catching errors. Each stage appends sections,
 * summaries, listing rows, issues and sensors to the shared Report, and later steps read what
 * earlier ones stored, such as IsAdmin, DeviceTitle and Cores. Thermal zones and GPU readings are
 * fetched once up front and passed to the stages that use them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AtlasNebula
{
    /// <summary>
    /// The hardware scan: builds the Report through WMI, one stage (an st_* key) at a time.
    /// </summary>
    internal static class Collector
    {
        // ---------------------------------------------------------------- WMI helpers

        /// <summary>Every instance of a query, or none when WMI fails.</summary>
        public static List<ManagementObject> Q(string wql, string scope = "root\\cimv2")
        {
            List<ManagementObject> list = new List<ManagementObject>();
            // Any exception, from an unknown class, a missing namespace or refused access, is
            // swallowed, so callers get a list and never an error; instances already read before a
            // failure stay in it.
            try
            {
                // Scope defaults to root\cimv2; callers pass root\wmi or the storage namespace
                // explicitly when they need those classes.
                using (ManagementObjectSearcher s = new ManagementObjectSearcher(scope, wql))
                using (ManagementObjectCollection found = s.Get())
                    foreach (ManagementObject o in found) list.Add(o);
            }
            catch { }
            return list;
        }

        /// <summary>The first selected value of the first instance, as trimmed text, or null.</summary>
        public static string Q0(string wql)
        {
            // The property name is the first word after SELECT, so only the first selected column
            // is read: for "SELECT FreePhysicalMemory FROM ..." it is FreePhysicalMemory. A query
            // without that shape gives an empty name, which S turns into null.
            string prop = Regex.Match(wql, @"SELECT\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
            // Returns from inside the loop, so only the first instance counts; no instances at all
            // give null.
            foreach (ManagementObject o in Q(wql)) return S(o, prop);
            return null;
        }

        /// <summary>Whether the firmware holds an OEM Windows key; null when WMI cannot tell.</summary>
        public static bool? OemKeyPresent()
        {
            // No instance means WMI could not answer, so the result is null rather than false;
            // otherwise it is true exactly when the first instance has a non-empty key value, and
            // the key text itself is not returned.
            List<ManagementObject> l = Q("SELECT OA3xOriginalProductKey FROM SoftwareLicensingService");
            if (l.Count == 0) return null;
            return S(l[0], "OA3xOriginalProductKey") != null;
        }

        /// <summary>
        /// Converts with the invariant culture so numeric text does not depend on the user's
        /// locale; empty or whitespace text becomes null, and so does any exception from a property
        /// the instance lacks.
        /// </summary>
        internal static string S(ManagementObject o, string p)
        {
            try
            {
                object v = o[p];
                string s = v == null ? null : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture).Trim();
                return string.IsNullOrEmpty(s) ? null : s;
            }
            catch { return null; }
        }
        /// <summary>A numeric property, or -1 when it is missing or not a number.</summary>
        internal static double D(ManagementObject o, string p)
        {
            // Callers treat a negative result as missing, which is why reads through D are
            // followed by checks such as > 0 or >= 0.
            try { object v = o[p]; return v == null ? -1 : Convert.ToDouble(v); } catch { return -1; }
        }
        /// <summary>An array property, or null when it is missing or not an array.</summary>
        internal static Array A(ManagementObject o, string p)
        {
            try { return o[p] as Array; } catch { return null; }
        }
        /// <summary>
        /// Parses the property's CIM datetime text; an absent, empty or malformed value gives null
        /// instead of an exception.
        /// </summary>
        internal static DateTime? Dmtf(ManagementObject o, string p)
        {
            string s = S(o, p);
            if (s == null) return null;
            try { return ManagementDateTimeConverter.ToDateTime(s); } catch { return null; }
        }
        /// <summary>
        /// The reverse conversion, from a DateTime to CIM datetime text.
        /// </summary>
        internal static string Dmtf(DateTime t) { return ManagementDateTimeConverter.ToDmtfDateTime(t); }

        /// <summary>
        /// Strips trademark marks, then a trailing " CPU @ clock" or " N-Core Processor", then
        /// collapses runs of whitespace: "Brand(R) Model(TM) X100 CPU @ 3.20GHz" becomes "Brand
        /// Model X100". Null passes straight through.
        /// </summary>
        private static string Clean(string s)
        {
            if (s == null) return null;
            s = Regex.Replace(s, @"\((R|TM|tm|r)\)|®|™", "");
            s = Regex.Replace(s, @"\s+CPU\s*@.*$|\s+\d+-Core Processor$", "");
            return Regex.Replace(s, @"\s+", " ").Trim();
        }

        // ---------------------------------------------------------------- scan

        public static Report Scan(Action<string> stage)
        {
            Report r = new Report();
            stage("st_prep");
            // Admin rights decide later hints in the disk stage and the closing admin issue; if
            // the check throws, IsAdmin is left as it was.
            try { r.IsAdmin = new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator); } catch { }
            r.NvidiaSmi = Sensors.NvidiaSmi();
            // Cores must be filled before the processor stage, which counts the P and E kinds in
            // it.
            r.Cores.AddRange(Topology.Read());

            // Read once: the processor and graphics cards and the temperatures all use them.
            Dictionary<string, double> zones = Sensors.ThermalZones();
            // Fetched once here because the graphics stage and the temperatures stage both use the
            // same readings.
            List<GpuLive> nvidia = Sensors.QueryNvidia(r.NvidiaSmi);

            // The order of stages is the order of r.Sections, and it matters for data too:
            // SystemInfo sets DeviceTitle before Board prints it.
            stage("st_system"); SystemInfo(r);
            stage("st_cpu"); Cpu(r, zones);
            stage("st_gpu"); Gpu(r, nvidia);
            stage("st_ram"); Ram.Build(r);
            stage("st_disk"); Disks(r);
            stage("st_bat"); Battery(r);
            stage("st_board"); Board(r);
            stage("st_os"); Os(r);
            stage("st_mon"); Monitors(r);
            stage("st_net"); Network(r);
            stage("st_temps"); Temps(r, zones, nvidia);
            // Origin weighs what the stages above found, so it comes last.
            Section orig = Origin.Build(r);
            if (orig != null) r.Sections.Add(orig);
            // Added after every stage, so the admin hint follows the issues the stages raised.
            if (!r.IsAdmin) r.Issues.Add(new Issue { Text = Loc.K("admin_issue"), Level = Level.Info });
            stage("st_done");
            return r;
        }

        private static void SystemInfo(Report r)
        {
            // FirstOrDefault gives null when the query failed or found nothing, which skips both
            // the title and the PCSystemType check.
            ManagementObject cs = Q("SELECT Manufacturer, Model, PCSystemType FROM Win32_ComputerSystem").FirstOrDefault();
            if (cs != null)
            {
                string man = S(cs, "Manufacturer"), model = S(cs, "Model");
                // Manufacturer and model are joined with placeholder values dropped; if both are
                // dropped the title is empty and DeviceTitle is left untouched.
                string title = string.Join(" ", new[] { man, model }.Where(x => !Ram.IsPlaceholder(x)).ToArray());
                if (title.Length > 0) r.DeviceTitle = title;
                // Either PCSystemType 2 or a mobile chassis type below sets IsLaptop; nothing in
                // this method clears it.
                if (D(cs, "PCSystemType") == 2) r.IsLaptop = true;
            }
            // Portable, laptop, notebook, handheld, sub-notebook, tablet, convertible, detachable.
            int[] mobile = { 8, 9, 10, 11, 14, 30, 31, 32 };
            // Every enclosure and every chassis type in it is checked, and one match is enough.
            foreach (ManagementObject e in Q("SELECT ChassisTypes FROM Win32_SystemEnclosure"))
            {
                Array types = A(e, "ChassisTypes");
                if (types != null && types.Cast<object>().Any(t => mobile.Contains(Convert.ToInt32(t)))) r.IsLaptop = true;
            }
            // Any Win32_Battery instance counts, independently of IsLaptop.
            r.HasBattery = Q("SELECT Name FROM Win32_Battery").Count > 0;
        }

        // ---------------------------------------------------------------- processor

        private static void Cpu(Report r, Dictionary<string, double> zones)
        {
            List<ManagementObject> cpus = Q("SELECT Name, NumberOfCores, NumberOfLogicalProcessors, MaxClockSpeed, L2CacheSize, L3CacheSize, SocketDesignation, Architecture, VirtualizationFirmwareEnabled, LoadPercentage FROM Win32_Processor");
            Section s = new Section(Loc.K("sec_cpu"), "cpu");
            // Only the first processor supplies the name, clock, caches and other details; cores
            // and threads are summed over all instances below.
            ManagementObject c = cpus.FirstOrDefault();
            r.CpuName = c == null ? null : S(c, "Name");
            // Clean passes null through, so an unknown name shows the cpu_unknown text while
            // r.CpuName itself stays null.
            string name = Clean(r.CpuName) ?? Loc.K("cpu_unknown");
            // More than one processor instance is shown as a socket-count badge.
            if (cpus.Count > 1) { s.Badge = Loc.K("sockets", cpus.Count); s.BadgeLevel = Level.Info; }
            s.Header(name);
            // Math.Max(0, ...) keeps a missing value's -1 from lowering the totals.
            double cores = cpus.Sum(x => Math.Max(0, D(x, "NumberOfCores"))), threads = cpus.Sum(x => Math.Max(0, D(x, "NumberOfLogicalProcessors")));
            if (cores > 0) s.KV(Loc.K("cores_threads"), Fmt.Num(cores) + " / " + Fmt.Num(threads));
            // The P and E split is shown only when both kinds are present; a processor of one kind
            // gets no row.
            int pc = r.Cores.Count(x => x.Kind == "P"), ec = r.Cores.Count(x => x.Kind == "E");
            if (pc > 0 && ec > 0) s.KV(Loc.K("core_types"), Loc.K("core_types_v", pc, ec), Level.Info);
            if (c != null)
            {
                // WMI gives the clock in MHz and caches in KB, hence the division and
                // multiplications below: 3200 MHz shows as 3.20 GHz, and an L3 of 12288 KB passes
                // 12582912 bytes to Fmt.Size.
                double mhz = D(c, "MaxClockSpeed"), l2 = D(c, "L2CacheSize"), l3 = D(c, "L3CacheSize"), arch = D(c, "Architecture");
                if (mhz > 0) s.KV(Loc.K("base_clock"), Fmt.Unit(mhz / 1000.0, "0.00", "GHz"));
                var cache = new List<string>();
                if (l2 > 0) cache.Add("L2 " + Fmt.Size(l2 * 1024));
                if (l3 > 0) cache.Add("L3 " + Fmt.Size(l3 * 1024));
                s.KV(Loc.K("cache"), string.Join(" · ", cache.ToArray()));
                s.KV(Loc.K("socket"), S(c, "SocketDesignation"));
                // Architecture codes 9, 0 and 12 map to x64, x86 and ARM64; any other code gives a
                // null value.
                s.KV(Loc.K("arch"), arch == 9 ? Loc.K("x64") : arch == 0 ? Loc.K("x86") : arch == 12 ? "ARM64" : null);
                string virt = S(c, "VirtualizationFirmwareEnabled");
                // The boolean arrives through S as "True" or "False", so anything other than
                // "True" is shown as off with a warning.
                if (virt != null) s.KV(Loc.K("virt"), Loc.K(virt == "True" ? "enabled" : "virt_off"), virt == "True" ? Level.Good : Level.Warn);
                double load = D(c, "LoadPercentage");
                // Load is drawn as a bar from 0 to 100 and warns from 90 up; a missing value (-1)
                // draws no bar.
                if (load >= 0) s.Bar(Loc.K("load"), Fmt.Pct(load), load, load >= 90 ? Level.Warn : Level.Info);
            }
            // The hottest processor zone at scan time.
            double hot = zones.Where(z => Sensors.ZoneLabel(z.Key) == Loc.K("tz_cpu")).Select(z => z.Value).DefaultIfEmpty(-1).Max();
            // hot is -1 when no zone is labelled as a processor zone, and the > 0 test also drops
            // zero readings; zones are matched by their translated label, not by key.
            if (hot > 0)
            {
                // 75 up to 90 warns, and 90 or more is bad and also adds a 10-point issue: a
                // reading of 82 only shows as a warning.
                Level lv = hot >= 90 ? Level.Bad : hot >= 75 ? Level.Warn : Level.Good;
                s.KV(Loc.K("temp_acpi"), Loc.N(hot, "0") + " °C", lv);
                if (hot >= 90) r.Issues.Add(new Issue { Text = Loc.K("iss_hot", Loc.N(hot, "0")), Penalty = 10, Level = Level.Bad });
            }
            // The live cores panel is offered only when Topology found cores.
            if (r.Cores.Count > 0) s.Live("cores");
            CpuRank.AddChart(s, r.CpuName);
            r.Sections.Add(s);
            r.Summaries.Add(new Summary { Icon = "cpu", Label = Loc.K("sec_cpu"), Value = name, Level = Level.Info });
            // The listing line prefers the P and E split, then plain cores and threads, and
            // otherwise shows the name alone.
            string ct = pc > 0 && ec > 0 ? Loc.K("li_pe", pc, ec, threads) : cores > 0 ? Loc.K("li_cores", cores, threads) : null;
            r.Listing.Add(new Summary { Label = Loc.K("li_cpu"), Value = name + (ct != null ? ", " + ct : ""), Order = 10 });
        }

        // ---------------------------------------------------------------- graphics

        private static void Gpu(Report r, List<GpuLive> nv)
        {
            Section s = new Section(Loc.K("sec_gpu"), "gpu");
            List<ManagementObject> vcs = Q("SELECT Name, AdapterRAM, AdapterCompatibility, CurrentHorizontalResolution, CurrentVerticalResolution, CurrentRefreshRate, DriverVersion, Status FROM Win32_VideoController");
            string dedicated = null, integrated = null;
            if (vcs.Count > 1) { s.Badge = Loc.K("pcs", vcs.Count); s.BadgeLevel = Level.Info; }
            foreach (ManagementObject v in vcs)
            {
                // vendor joins AdapterCompatibility with the name, so the integrated-graphics
                // pattern below can match either one.
                string name = S(v, "Name") ?? Loc.K("gpu_adapter"), vendor = (S(v, "AdapterCompatibility") ?? "") + " " + name;
                // Intel graphics and AMD's processor graphics share the system memory.
                bool igpu = Regex.IsMatch(vendor, @"Intel(?!.*\bArc\b)|Radeon\(TM\) Graphics|Radeon Graphics|Vega \d+ Graphics|Microsoft Basic", RegexOptions.IgnoreCase);
                s.Header(name, Loc.K(igpu ? "integrated" : "discrete"), Level.Info);
                // A live reading is paired when either name contains the other, because the two
                // sources word names differently; the first match wins, so two adapters with the
                // same name get the same reading.
                GpuLive live = nv.FirstOrDefault(g => name.IndexOf(g.Name, StringComparison.OrdinalIgnoreCase) >= 0 || g.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);
                // AdapterRAM is a 32-bit field, so nvidia-smi's total is preferred where it exists.
                double ram = live != null && live.MemTotal > 0 ? live.MemTotal * 1024 * 1024 : D(v, "AdapterRAM");
                if (igpu) s.KV(Loc.K("vram"), ram > 0 ? Loc.K("plus_shared", Fmt.Size(ram)) : Loc.K("shared_ram"));
                else s.KV(Loc.K("vram_ded"), Fmt.Size(ram));
                double w = D(v, "CurrentHorizontalResolution"), h = D(v, "CurrentVerticalResolution"), hz = D(v, "CurrentRefreshRate");
                // Resolution is printed from the raw numbers; the refresh rate is appended only
                // when it is above 1 Hz.
                if (w > 0 && h > 0) s.KV(Loc.K("display_mode"), w + " × " + h + (hz > 1 ? " · " + Fmt.Unit(hz, "0", "Hz") : ""));
                s.KV(Loc.K("driver"), S(v, "DriverVersion"));
                string st = S(v, "Status");
                if (st != null)
                {
                    // Any status other than OK, ignoring case, is shown as bad and costs 15
                    // points.
                    bool ok = st.Equals("OK", StringComparison.OrdinalIgnoreCase);
                    s.KV(Loc.K("dev_status"), ok ? Loc.K("b_ok") : st, ok ? Level.Good : Level.Bad);
                    if (!ok) r.Issues.Add(new Issue { Text = Loc.K("iss_gpu", st), Penalty = 15, Level = Level.Bad });
                }
                // Only the first integrated and the first discrete adapter reach the summary and
                // listing, and a discrete one wins the summary.
                if (igpu) { if (integrated == null) integrated = name; }
                else if (dedicated == null) dedicated = name + (ram > 0 ? " " + Fmt.Size(ram) : "");
            }
            // No controller at all still adds the section, with a warning note and a warning
            // summary.
            if (vcs.Count == 0) s.Note(Loc.K("no_gpu"), Level.Warn);
            r.Sections.Add(s);
            r.Summaries.Add(new Summary { Icon = "gpu", Label = Loc.K("sum_gpu"), Value = dedicated ?? integrated ?? Loc.K("no_gpu"), Level = vcs.Count == 0 ? Level.Warn : Level.Info });
            if (dedicated != null) r.Listing.Add(new Summary { Label = Loc.K("li_gpu"), Value = dedicated, Order = 20 });
            if (integrated != null) r.Listing.Add(new Summary { Label = Loc.K("li_igpu"), Value = integrated, Order = 21 });
        }

        // ---------------------------------------------------------------- storage

        private static string Bus(double t)
        {
            // BusType codes without a case here give null, so the caller falls back to
            // InterfaceType from Win32_DiskDrive.
            switch ((int)t)
            {
                case 1: return "SCSI";
                case 3: return "ATA";
                case 7: return "USB";
                case 8: return "RAID";
                case 10: return "SAS";
                case 11: return "SATA";
                case 12: return "SD";
                case 17: return "NVMe";
                default: return null;
            }
        }

        private static void Disks(Report r)
        {
            Section s = new Section(Loc.K("sec_disk"), "disk");
            // A second section gathers per-drive health through SsdHealth.Build and is added after
            // the main disk section.
            Section ssd = new Section(Loc.K("sec_ssd"), "disk");
            // Storage-namespace disks are matched to Win32_DiskDrive later by DeviceId equal to
            // the drive Index as text.
            List<ManagementObject> pds = Q("SELECT DeviceId, MediaType, BusType, SpindleSpeed, HealthStatus FROM MSFT_PhysicalDisk", "root\\Microsoft\\Windows\\Storage");
            // Failure predictions are matched to drives by an InstanceName that starts with the
            // drive's PNP device id.
            List<ManagementObject> predict = Q("SELECT InstanceName, PredictFailure FROM MSStorageDriver_FailurePredictStatus", "root\\wmi");
            // Which logical disks lie on which drive, from the partition links.
            var letters = new Dictionary<string, int>();
            foreach (ManagementObject l in Q("SELECT Antecedent, Dependent FROM Win32_LogicalDiskToPartition"))
            {
                // Antecedent holds "Disk #N" and Dependent holds DeviceID="C:"; the map goes from
                // the volume's DeviceID to disk number N, so a volume linked twice keeps its last
                // link.
                Match d = Regex.Match(S(l, "Antecedent") ?? "", @"Disk #(\d+)"), v = Regex.Match(S(l, "Dependent") ?? "", "DeviceID=\\\\?\"([^\"\\\\]+)");
                if (d.Success && v.Success) letters[v.Groups[1].Value] = int.Parse(d.Groups[1].Value);
            }
            // DriveType 3 keeps only local fixed volumes.
            List<ManagementObject> vols = Q("SELECT DeviceID, VolumeName, Size, FreeSpace FROM Win32_LogicalDisk WHERE DriveType = 3");
            var sums = new List<string>(); var lis = new List<string>();
            Level worst = Level.Good;
            bool anyHealth = false;
            // Drives are ordered by Index, so the headers, summary parts and listing follow disk
            // numbering.
            foreach (ManagementObject dd in Q("SELECT Index, Model, Size, InterfaceType, Status, SerialNumber, FirmwareRevision, PNPDeviceID FROM Win32_DiskDrive").OrderBy(x => D(x, "Index")))
            {
                int index = (int)D(dd, "Index");
                string model = S(dd, "Model") ?? Loc.K("disk") + " " + index, pnp = S(dd, "PNPDeviceID") ?? "";
                ManagementObject pd = pds.FirstOrDefault(x => S(x, "DeviceId") == index.ToString());
                double media = pd == null ? 0 : D(pd, "MediaType"), health = pd == null ? 0 : D(pd, "HealthStatus");
                // The bus label prefers the storage BusType and falls back to InterfaceType when
                // no storage disk matched or the code has no label.
                string bus = pd == null ? S(dd, "InterfaceType") : Bus(D(pd, "BusType")) ?? S(dd, "InterfaceType");
                // NVMe counts as solid state whatever MediaType says; MediaType 4 is read as SSD
                // and 3 as HDD.
                bool nvme = bus == "NVMe", solid = media == 4 || nvme, hdd = media == 3;
                // A null result means no health data for this drive, which leaves anyHealth false
                // unless another drive has some.
                DriveHealth h = Smart.Read(index, model, nvme);
                // pnp must be non-empty, because every InstanceName starts with the empty string
                // and would match.
                bool fails = predict.Any(p => pnp.Length > 0 && (S(p, "InstanceName") ?? "").StartsWith(pnp, StringComparison.OrdinalIgnoreCase) && S(p, "PredictFailure") == "True");
                string status = S(dd, "Status");
                Level lv = Level.Good;
                if (h != null)
                {
                    anyHealth = true;
                    // The level SsdHealth.Build returns is the drive's starting level, which the
                    // checks below can only raise.
                    lv = SsdHealth.Build(ssd, r, model, S(dd, "FirmwareRevision"), S(dd, "SerialNumber"), h, model);
                    r.EvDisks.Add(new EvDisk { Name = model, Hours = h.PowerOnHours, Nvme = h.Nvme });
                    if (h.TempC > 0) r.Sensors.Add(new SensorInfo { Key = "disk:" + index, Label = model, Kind = "disk", Static = h.TempC });
                }
                // HealthStatus 1 lowers the drive to a warning and adds a 10-point issue.
                if (health == 1) { lv = Level.Warn; r.Issues.Add(new Issue { Text = Loc.K("iss_disk_warn", model), Penalty = 10, Level = Level.Warn }); }
                if (status != null && !status.Equals("OK", StringComparison.OrdinalIgnoreCase))
                    r.Issues.Add(new Issue { Text = Loc.K("iss_disk_status", model, status), Penalty = 10, Level = Level.Warn });
                // A failure prediction or HealthStatus 2 forces bad, overriding the levels set
                // above.
                if (fails || health == 2) lv = Level.Bad;
                // A predicted failure has an issue of its own.
                if (lv == Level.Bad && !fails) r.Issues.Add(new Issue { Text = Loc.K("iss_disk_bad", model), Penalty = 25, Level = Level.Bad });
                // worst keeps the highest level by Level's ordering, so the disk summary shows the
                // worst drive.
                if (lv > worst) worst = lv;

                s.Header(model, Loc.K(lv == Level.Bad ? "failing" : lv == Level.Warn ? "warning" : h != null ? "healthy" : "b_ok"), lv);
                // The virtual label is used only when MediaType is 0 and the PNP id contains
                // VIRTUAL; otherwise the type row gets null.
                string type = solid ? (nvme ? "NVMe SSD" : "SSD") : hdd ? "HDD" : media == 0 && pnp.IndexOf("VIRTUAL", StringComparison.OrdinalIgnoreCase) >= 0 ? Loc.K("virtual") : null;
                s.KV(Loc.K("type"), type);
                s.KV(Loc.K("interface"), bus);
                double size = D(dd, "Size");
                s.KV(Loc.K("capacity"), Fmt.DiskSize(size));
                double rpm = pd == null ? 0 : D(pd, "SpindleSpeed");
                // Spindle speed shows only for HDDs and only between 1 and 99999 rpm.
                if (hdd && rpm > 0 && rpm < 100000) s.KV(Loc.K("spindle"), Fmt.Unit(rpm, "#,0", "rpm"));
                if (h != null && h.TempC > 0)
                {
                    // 55 °C up to 70 warns; 70 or more is bad and adds a 10-point issue.
                    s.KV(Loc.K("temperature"), Loc.N(h.TempC, "0") + " °C", h.TempC >= 70 ? Level.Bad : h.TempC >= 55 ? Level.Warn : Level.Good);
                    if (h.TempC >= 70) r.Issues.Add(new Issue { Text = Loc.K("iss_disk_hot", model, Loc.N(h.TempC, "0")), Penalty = 10, Level = Level.Warn });
                }
                if (h != null && h.PowerOnHours > 0) s.KV(Loc.K("poh"), Fmt.Hours((long)h.PowerOnHours));
                // PercentUsed is the wear consumed, and left is clamped to 0 to 100: 7 used gives
                // 93 left, 120 used gives 0; no data gives -1.
                double left = h != null && h.PercentUsed >= 0 ? Math.Max(0, 100 - Math.Min(100, h.PercentUsed)) : -1;
                if (left >= 0)
                {
                    // 10% or less left is bad and costs 25 points; above 10 up to 30 warns at 8.
                    if (left <= 10) r.Issues.Add(new Issue { Text = Loc.K("iss_ssd_dead", model, Fmt.Pct(left)), Penalty = 25, Level = Level.Bad });
                    else if (left <= 30) r.Issues.Add(new Issue { Text = Loc.K("iss_ssd_low", model, Fmt.Pct(left)), Penalty = 8, Level = Level.Warn });
                }
                // A predicted failure adds a note and a 40-point issue, and the check above skips
                // the generic bad-drive issue for it.
                if (fails)
                {
                    s.Note(Loc.K("smart_fail"), Level.Bad);
                    r.Issues.Add(new Issue { Text = Loc.K("iss_smart"), Penalty = 40, Level = Level.Bad });
                }
                // One bar per volume on this drive: used space, with the free space as text.
                foreach (ManagementObject v in vols)
                {
                    string id = S(v, "DeviceID");
                    int on;
                    // Only volumes whose partition link names this drive's index get a bar here.
                    if (id == null || !letters.TryGetValue(id, out on) || on != index) continue;
                    double vs = D(v, "Size"), free = D(v, "FreeSpace");
                    if (vs <= 0 || free < 0) continue;
                    // Used percent comes from free space: 100 GB free of 500 GB gives 80 used, and
                    // under 10% free marks the volume full.
                    double used = 100 - free * 100 / vs;
                    bool full = free / vs < 0.1;
                    string vn = S(v, "VolumeName");
                    s.Bar(id + (vn != null ? " " + vn : ""), Loc.K("free_of", Fmt.DiskSize(free), Fmt.DiskSize(vs)), used, full ? Level.Warn : Level.Info);
                    if (full) r.Issues.Add(new Issue { Text = Loc.K("iss_full", id), Penalty = 5, Level = Level.Warn });
                }
                sums.Add(Fmt.DiskSize(size) + (type != null ? " " + type : ""));
                lis.Add(model + " " + Fmt.DiskSize(size) + " (" + Loc.K(lv == Level.Bad ? "li_bad" : lv == Level.Warn ? "li_warn" : "li_ok")
                    + (left >= 0 ? ", " + Loc.K("li_life", Fmt.Pct(left)) : "") + ")");
            }
            // The admin hint is shown only when no drive gave health data and the process is not
            // elevated.
            if (!anyHealth && !r.IsAdmin) s.Note(Loc.K("admin_disk"));
            r.Sections.Add(s);
            r.Summaries.Add(new Summary { Icon = "disk", Label = Loc.K("sec_disk"), Value = string.Join(" + ", sums.ToArray()), Level = worst });
            r.Listing.Add(new Summary { Label = Loc.K("li_disk"), Value = string.Join("; ", lis.ToArray()), Order = 40 });
            // The health section is still added when no drive had data, carrying a badge and a
            // note instead.
            if (!anyHealth)
            {
                ssd.Badge = Loc.K("h_nodata_b"); ssd.BadgeLevel = Level.None;
                ssd.Note(Loc.K(r.IsAdmin ? "h_nodata" : "h_nodata_admin"));
            }
            r.Sections.Add(ssd);
        }

        // ---------------------------------------------------------------- battery

        private static void Battery(Report r)
        {
            Section s = new Section(Loc.K("sec_bat"), "battery") { LaptopOnly = true };
            ManagementObject b = Q("SELECT Name, EstimatedChargeRemaining, BatteryStatus, EstimatedRunTime, Chemistry, DesignVoltage FROM Win32_Battery").FirstOrDefault();
            // Without a battery the section and summary say so with a warning and the method
            // returns early; both stay laptop-only.
            if (b == null)
            {
                s.Header(Loc.K("bat_none"), Loc.K("b_none"), Level.Warn);
                s.Note(Loc.K("bat_none_note"));
                r.Sections.Add(s);
                r.Summaries.Add(new Summary { Icon = "battery", Label = Loc.K("sec_bat"), Value = Loc.K("bat_none_sum"), Level = Level.Warn, LaptopOnly = true });
                return;
            }
            // Capacity, cycle and live status come from root\wmi classes; each may be absent,
            // which gives -1 or null below.
            ManagementObject st = Q("SELECT DesignedCapacity FROM BatteryStaticData", "root\\wmi").FirstOrDefault();
            ManagementObject fc = Q("SELECT FullChargedCapacity FROM BatteryFullChargedCapacity", "root\\wmi").FirstOrDefault();
            ManagementObject cc = Q("SELECT CycleCount FROM BatteryCycleCount", "root\\wmi").FirstOrDefault();
            ManagementObject bs = Q("SELECT ChargeRate, DischargeRate, Voltage, PowerOnline, Charging FROM BatteryStatus", "root\\wmi").FirstOrDefault();
            double design = st == null ? -1 : D(st, "DesignedCapacity"), full = fc == null ? -1 : D(fc, "FullChargedCapacity");
            double cycles = cc == null ? -1 : D(cc, "CycleCount");
            // Health is full charge over design capacity, capped at 100: 42000 of 50000 mWh gives
            // 84, which is good and adds only the 3-point wear issue for 16%.
            double health = design > 0 && full > 0 ? Math.Min(100, full * 100 / design) : -1;
            // 80 and up is good, 60 up to 80 warns, below 60 is bad; no capacity data gives an
            // info level and no badge.
            Level lv = health < 0 ? Level.Info : health >= 80 ? Level.Good : health >= 60 ? Level.Warn : Level.Bad;
            string badge = health < 0 ? null : Loc.K(health >= 80 ? "bat_good" : health >= 60 ? "bat_worn" : "bat_replace");
            s.Header(S(b, "Name") ?? Loc.K("battery"), badge, lv);
            if (health >= 0)
            {
                s.Badge = badge; s.BadgeLevel = lv;
                s.Bar(Loc.K("bat_health"), health >= 98 ? Loc.K("like_new", Fmt.Pct(health)) : Fmt.Pct(health), health, lv);
                s.KV(Loc.K("wear"), Fmt.Pct(100 - health));
                // The issue tiers are below 50 at 20 points, below 70 at 10 and below 85 at 3; 85
                // or more adds none.
                if (health < 50) r.Issues.Add(new Issue { Text = Loc.K("iss_bat_bad", Fmt.Pct(health)), Penalty = 20, Level = Level.Bad, LaptopOnly = true });
                else if (health < 70) r.Issues.Add(new Issue { Text = Loc.K("iss_bat_worn", Fmt.Pct(health)), Penalty = 10, Level = Level.Warn, LaptopOnly = true });
                else if (health < 85) r.Issues.Add(new Issue { Text = Loc.K("iss_bat_some", Fmt.Pct(100 - health)), Penalty = 3, Level = Level.Info, LaptopOnly = true });
            }
            else s.Note(Loc.K("no_capacity"), Level.Warn);
            s.KV(Loc.K("cycles"), cycles > 0 ? Fmt.Num(cycles) : Loc.K("cycles_na"));
            if (design > 0) s.KV(Loc.K("design_cap"), Fmt.Unit(design, "#,0", "mWh"));
            if (full > 0) s.KV(Loc.K("full_cap"), Fmt.Unit(full, "#,0", "mWh"));
            double charge = D(b, "EstimatedChargeRemaining");
            if (charge >= 0) s.Bar(Loc.K("charge_now"), Fmt.Pct(charge), charge, charge < 15 ? Level.Warn : Level.Info);
            // Live BatteryStatus flags win; without them BatteryStatus 2 counts as mains and 6 to
            // 9 as charging.
            bool online = bs != null ? S(bs, "PowerOnline") == "True" : D(b, "BatteryStatus") == 2;
            bool charging = bs != null ? S(bs, "Charging") == "True" : D(b, "BatteryStatus") >= 6 && D(b, "BatteryStatus") <= 9;
            s.KV(Loc.K("power"), Loc.K(online ? (charging ? "ac_charging" : "ac") : "on_battery"));
            double drain = bs == null ? -1 : D(bs, "DischargeRate"), rate = bs == null ? -1 : D(bs, "ChargeRate");
            // Rates are in mW, so 12500 shows as 12.5 W; drain is shown only on battery and charge
            // rate only while charging.
            if (!online && drain > 0) s.KV(Loc.K("drain"), Fmt.Unit(drain / 1000.0, "0.0", "W"));
            if (charging && rate > 0) s.KV(Loc.K("charge_rate"), Fmt.Unit(rate / 1000.0, "0.0", "W"));
            // 71582788 minutes is what WMI reports while on mains.
            double left = D(b, "EstimatedRunTime");
            if (!online && left > 0 && left < 71582788) s.KV(Loc.K("time_left"), Fmt.Span(TimeSpan.FromMinutes(left)));
            // Live voltage is preferred over DesignVoltage; both are in mV, so 11400 shows as 11.4
            // V.
            double mv = bs != null && D(bs, "Voltage") > 0 ? D(bs, "Voltage") : D(b, "DesignVoltage");
            if (mv > 0) s.KV(Loc.K("voltage"), Fmt.Unit(mv / 1000.0, "0.0", "V"));
            double chem = D(b, "Chemistry");
            s.KV(Loc.K("chemistry"), chem == 6 ? Loc.K("chem_liion") : chem == 8 ? Loc.K("chem_lipo") : chem == 5 ? Loc.K("chem_nimh") : chem == 3 ? Loc.K("chem_pb") : null);
            r.Sections.Add(s);
            string hv = health >= 0 ? Fmt.Pct(health) : null;
            // The summary shows health with cycles when known, health alone otherwise, and a
            // no-capacity text without health.
            r.Summaries.Add(new Summary { Icon = "battery", Label = Loc.K("sec_bat"), LaptopOnly = true, Level = lv,
                Value = hv == null ? Loc.K("bat_no_cap") : cycles > 0 ? Loc.K("sum_bat_cyc", hv, Fmt.Num(cycles)) : Loc.K("sum_bat", hv) });
            if (hv != null)
                r.Listing.Add(new Summary { Label = Loc.K("li_bat"), LaptopOnly = true, Order = 60,
                    Value = Loc.K("li_bat_v", hv) + (cycles > 0 ? ", " + Loc.K("li_cycles", Fmt.Num(cycles)) : "") });
        }

        // ---------------------------------------------------------------- board, system

        private static void Board(Report r)
        {
            Section s = new Section(Loc.K("sec_board"), "board");
            // DeviceTitle was set by SystemInfo, which runs earlier in Scan.
            s.KV(Loc.K("device"), r.DeviceTitle);
            ManagementObject bb = Q("SELECT Manufacturer, Product FROM Win32_BaseBoard").FirstOrDefault();
            if (bb != null)
                s.KV(Loc.K("board"), string.Join(" ", new[] { S(bb, "Manufacturer"), S(bb, "Product") }.Where(x => !Ram.IsPlaceholder(x)).ToArray()));
            ManagementObject bios = Q("SELECT Manufacturer, SMBIOSBIOSVersion, ReleaseDate FROM Win32_BIOS").FirstOrDefault();
            if (bios != null)
            {
                s.KV(Loc.K("bios_vendor"), S(bios, "Manufacturer"));
                DateTime? rel = Dmtf(bios, "ReleaseDate");
                string ver = S(bios, "SMBIOSBIOSVersion");
                // The BIOS row appears only when a version exists; the release date is appended
                // when it parses.
                if (ver != null) s.KV("BIOS", ver + (rel != null ? " (" + Loc.Dt(rel.Value) + ")" : ""));
            }
            r.Sections.Add(s);
        }

        private static void Os(Report r)
        {
            ManagementObject os = Q("SELECT Caption, Version, BuildNumber, OSArchitecture, InstallDate, LastBootUpTime FROM Win32_OperatingSystem").FirstOrDefault();
            // Without the OS instance the whole section and its listing row are skipped.
            if (os == null) return;
            Section s = new Section(Loc.K("sec_os"), "os");
            r.OsTitle = S(os, "Caption");
            s.Header(r.OsTitle ?? "Windows");
            // BuildNumber is preferred and Version is the fallback.
            string build = S(os, "BuildNumber") ?? S(os, "Version");
            s.KV(Loc.K("build"), build);
            string arch = S(os, "OSArchitecture") ?? "";
            // OSArchitecture text starting with 64 or 32 is translated; any other text is shown as
            // it is.
            s.KV(Loc.K("arch"), arch.StartsWith("64") ? Loc.K("x64") : arch.StartsWith("32") ? Loc.K("x86") : arch);
            DateTime? boot = Dmtf(os, "LastBootUpTime");
            // A boot time later than now is ignored rather than shown as a negative uptime.
            if (boot != null && boot.Value < DateTime.Now) s.KV(Loc.K("uptime"), Fmt.Span(DateTime.Now - boot.Value));
            r.OsInstall = Dmtf(os, "InstallDate");
            if (r.OsInstall != null) s.KV(Loc.K("installed"), Loc.Dt(r.OsInstall.Value));
            ManagementObject cs = Q("SELECT Name, UserName FROM Win32_ComputerSystem").FirstOrDefault();
            // r.PcName is the fallback when the query or its Name value is missing.
            s.KV(Loc.K("pc_name"), cs == null ? r.PcName : S(cs, "Name") ?? r.PcName);
            s.KV(Loc.K("user"), (cs == null ? null : S(cs, "UserName")) ?? Environment.UserName);
            r.Sections.Add(s);
            r.Listing.Add(new Summary { Label = Loc.K("li_os"), Value = r.OsTitle + (build != null ? " (" + build + ")" : ""), Order = 80 });
        }

        // ---------------------------------------------------------------- displays

        private static string Chars(ManagementObject o, string p)
        {
            // The name arrives as an array of character codes; reading stops at the first zero so
            // padding is dropped: 65, 66, 0, 0 gives "AB".
            Array a = A(o, p);
            if (a == null) return null;
            string s = new string(a.Cast<object>().Select(x => (char)Convert.ToInt32(x)).TakeWhile(c => c != '\0').ToArray()).Trim();
            return s.Length > 0 ? s : null;
        }

        private static void Monitors(Report r)
        {
            List<ManagementObject> ids = Q("SELECT InstanceName, UserFriendlyName, YearOfManufacture FROM WmiMonitorID", "root\\wmi");
            // No monitor identities means no monitor section at all.
            if (ids.Count == 0) return;
            List<ManagementObject> basic = Q("SELECT InstanceName, MaxHorizontalImageSize, MaxVerticalImageSize FROM WmiMonitorBasicDisplayParams", "root\\wmi");
            List<ManagementObject> conn = Q("SELECT InstanceName, VideoOutputTechnology FROM WmiMonitorConnectionParams", "root\\wmi");
            // One refresh rate, from the first controller reporting one, shown only on the primary
            // monitor.
            ManagementObject mode = Q("SELECT CurrentRefreshRate FROM Win32_VideoController WHERE CurrentRefreshRate > 0").FirstOrDefault();
            Screen[] screens = Screen.AllScreens;
            Section s = new Section(Loc.K("sec_mon"), "monitor");
            for (int i = 0; i < ids.Count; i++)
            {
                string inst = S(ids[i], "InstanceName");
                Func<List<ManagementObject>, ManagementObject> of = l => l.FirstOrDefault(x => S(x, "InstanceName") == inst);
                ManagementObject bp = of(basic), cp = of(conn);
                // LVDS, embedded DisplayPort, embedded UDI, or the internal flag.
                double tech = cp == null ? -1 : D(cp, "VideoOutputTechnology");
                // Any of these output technology values marks the panel as built-in.
                bool builtin = tech == 6 || tech == 11 || tech == 13 || tech == 2147483648;
                string name = Chars(ids[i], "UserFriendlyName") ?? Loc.K("monitor_n", i + 1);
                // Screens are paired with WMI monitors by position; a monitor beyond the screen
                // count gets no resolution or primary badge.
                Screen sc = i < screens.Length ? screens[i] : null;
                bool primary = sc != null && sc.Primary;
                s.Header(builtin ? Loc.K("builtin", name) : name, primary ? Loc.K("primary_b") : null, Level.Info);
                if (sc != null)
                    s.KV(Loc.K("resolution"), sc.Bounds.Width + " × " + sc.Bounds.Height);
                if (primary && mode != null) s.KV(Loc.K("refresh"), Fmt.Unit(D(mode, "CurrentRefreshRate"), "0", "Hz"));
                double cw = bp == null ? -1 : D(bp, "MaxHorizontalImageSize"), ch = bp == null ? -1 : D(bp, "MaxVerticalImageSize");
                string diag = null;
                // Image size is in centimetres: 31 by 17 cm gives sqrt(961 + 289) = 35.36 cm, and
                // / 2.54 gives 13.9 inches.
                if (cw > 0 && ch > 0) diag = Loc.K("inch", Loc.N(Math.Sqrt(cw * cw + ch * ch) / 2.54, "0.#"));
                s.KV(Loc.K("diagonal"), diag);
                double year = D(ids[i], "YearOfManufacture");
                if (year > 1990) s.KV(Loc.K("year"), year.ToString());
                if (builtin)
                {
                    // Only the first built-in panel with a year after 1990 sets PanelYear.
                    if (year > 1990 && r.PanelYear == 0) r.PanelYear = (int)year;
                    r.Listing.Add(new Summary { Label = Loc.K("li_screen"), Order = 50, LaptopOnly = true,
                        Value = (diag != null ? diag + " " : "") + (sc != null ? sc.Bounds.Width + " × " + sc.Bounds.Height : "") });
                }
            }
            r.Sections.Add(s);
        }

        // ---------------------------------------------------------------- network

        private static void Network(Report r)
        {
            // Only physical adapters are listed; none means no network section.
            List<ManagementObject> nics = Q("SELECT Index, Name, NetConnectionID, NetConnectionStatus, Speed FROM Win32_NetworkAdapter WHERE PhysicalAdapter = TRUE");
            if (nics.Count == 0) return;
            List<ManagementObject> cfg = Q("SELECT Index, IPAddress FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = TRUE");
            Section s = new Section(Loc.K("sec_net"), "net");
            foreach (ManagementObject n in nics)
            {
                string name = S(n, "Name") ?? "?", id = S(n, "NetConnectionID");
                // NetConnectionStatus 2 counts as connected; every other value is shown as
                // disconnected.
                bool up = D(n, "NetConnectionStatus") == 2;
                s.Header(id != null ? id + " · " + name : name, Loc.K(up ? "connected" : "disconnected"), up ? Level.Good : Level.None);
                double bps = D(n, "Speed");
                // Speed is in bits per second: 1e9 and up shows in Gbps with one decimal, below
                // that in Mbps, and values of 1e13 or more are dropped.
                if (up && bps > 0 && bps < 1e13) s.KV(Loc.K("link_speed"), bps >= 1e9 ? Fmt.Unit(bps / 1e9, "0.#", "Gbps") : Fmt.Unit(bps / 1e6, "0", "Mbps"));
                // The configuration is matched by Index compared as text; only IP-enabled
                // configurations were fetched.
                ManagementObject c = cfg.FirstOrDefault(x => S(x, "Index") == S(n, "Index"));
                string[] ips = c == null ? null : A(c, "IPAddress") as string[];
                // The first address containing a dot is preferred, otherwise the first address of
                // any kind.
                if (ips != null) s.KV(Loc.K("ip"), ips.FirstOrDefault(x => x.Contains(".")) ?? ips.FirstOrDefault());
                // Only one Wi-Fi listing row is added: an existing row with Order 70 stops further
                // ones.
                if (Regex.IsMatch(name + " " + id, @"Wi-?Fi|Wireless|WLAN|802\.11", RegexOptions.IgnoreCase) && !r.Listing.Any(x => x.Order == 70))
                    r.Listing.Add(new Summary { Label = Loc.K("li_wifi"), Value = name, Order = 70 });
            }
            r.Sections.Add(s);
        }

        // ---------------------------------------------------------------- temperatures

        private static void Temps(Report r, Dictionary<string, double> zones, List<GpuLive> gpus)
        {
            // Zone readings are stored as static sensors keyed "zone:" plus the zone key, labelled
            // the same way the processor stage matched them.
            foreach (KeyValuePair<string, double> z in zones)
                r.Sensors.Add(new SensorInfo { Key = "zone:" + z.Key, Label = Sensors.ZoneLabel(z.Key), Kind = "zone", Static = z.Value });
            // GPU readings get keys "gpu:" plus their position in the list.
            for (int i = 0; i < gpus.Count; i++)
                r.Sensors.Add(new SensorInfo { Key = "gpu:" + i, Label = gpus[i].Name, Kind = "gpu", Static = gpus[i].Temp });
            Section s = new Section(Loc.K("sec_temps"), "temp");
            // The temperatures section holds only the live panel; its values come from the sensors
            // added above.
            s.Live("temps");
            r.Sections.Add(s);
        }
    }
}
