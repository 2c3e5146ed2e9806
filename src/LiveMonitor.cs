/*
 * Collects CPU topology and live hardware readings on Windows. Topology.Read parses kernel32 core
 * records into CoreInfo items whose logical ids use the same "group,cpu" form as the WMI processor
 * counter names, so per-CPU Load and Mhz entries can be joined to cores. LiveMonitor runs a
 * background thread that polls processor counters about once a second and, on every second pass,
 * thermal zones and nvidia-smi via Sensors. It copies the results into its LiveState under
 * State.Sync. The nvidia-smi path is given at construction, and a null path just yields no GPU
 * data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;

namespace AtlasNebula {
    /// <summary>One core from the CPU topology — kind is P (performance), E (efficiency) or C (homogeneous).</summary>
    internal sealed class CoreInfo {
        /// <summary>
        /// P, E or C, as set by Topology.Read.
        /// </summary>
        public string Kind;
        /// <summary>
        /// 1-based position within its kind, counted separately for P, E and C cores.
        /// </summary>
        public int Index;
        public readonly List<string> Logical = new List<string>();   // "group,cpu"
    }

    /// <summary>Friendly name and kind for one sensor.</summary>
    internal sealed class SensorInfo {
        public string Key;
        public string Label;
        public string Kind;
        public double Static = -1;
    }

    /// <summary>Latest NVIDIA readings (nvidia-smi polled on the background thread).</summary>
    internal sealed class GpuLive {
        public string Name;
        /// <summary>
        /// -1 marks a field nvidia-smi did not report as a parseable number.
        /// </summary>
        public double Temp = -1, Util = -1, Clock = -1, Power = -1, Fan = -1, MemUsed = -1, MemTotal = -1;
    }

    /// <summary>Snapshot of the last polled live data — read by the UI thread, written by the poller.</summary>
    internal sealed class LiveState {
        /// <summary>
        /// The poller writes every dictionary and TotalLoad inside a lock on this object; readers
        /// should take the same lock.
        /// </summary>
        public readonly object Sync = new object();
        public readonly Dictionary<string, double> Load = new Dictionary<string, double>();      // "0,3" group,proc -> load %
        public readonly Dictionary<string, double> Mhz = new Dictionary<string, double>();       // "0,3" -> MHz
        public readonly Dictionary<string, double> Temps = new Dictionary<string, double>();     // "zone:name" / "gpu:0" -> °C
        public readonly Dictionary<string, GpuLive> Gpus = new Dictionary<string, GpuLive>();    // "gpu:0" ..
        /// <summary>
        /// -1 until a poll finds the "_Total" counter row, and set back to -1 by any successful
        /// poll that lacks it.
        /// </summary>
        public double TotalLoad = -1;
        /// <summary>
        /// Set after every loop pass, including passes that skip sensors.
        /// </summary>
        public DateTime Updated;
    }

    /// <summary>CPU topology via GetLogicalProcessorInformationEx with hybrid P/E detection.</summary>
    internal static class Topology {
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetLogicalProcessorInformationEx(int relationship, IntPtr buffer, ref uint length);

        // parse each core record's efficiency class + group masks straight out of kernel32
        public static List<CoreInfo> Read() {
            var records = new List<KeyValuePair<int, List<string>>>();   // class -> logical cpu ids
            try {
                const int REL_CORE = 0;
                uint bytes = 0;
                // Sizing call: with a null buffer it reports the required byte count through
                // bytes; its return value is ignored.
                GetLogicalProcessorInformationEx(REL_CORE, IntPtr.Zero, ref bytes);
                if (bytes == 0) return new List<CoreInfo>();
                // Freed in the finally below on every path, including the early return.
                IntPtr buf = Marshal.AllocHGlobal((int)bytes);
                try {
                    if (!GetLogicalProcessorInformationEx(REL_CORE, buf, ref bytes)) return new List<CoreInfo>();
                    long pos = 0;
                    // Records are variable-length; each one's Size field advances pos to the next.
                    while (pos < bytes) {
                        IntPtr rec = new IntPtr(buf.ToInt64() + pos);
                        int type = Marshal.ReadInt32(rec, 0);
                        int size = Marshal.ReadInt32(rec, 4);
                        // A zero or negative size would never advance pos, so parsing stops there.
                        if (size <= 0) break;
                        if (type == REL_CORE) {
                            // Offsets follow the PROCESSOR_RELATIONSHIP layout starting at offset
                            // 8: Flags at 8, EfficiencyClass at 9, GroupCount at 30 and the
                            // GROUP_AFFINITY array at 32.
                            int efficiencyClass = Marshal.ReadByte(rec, 9);
                            int groupCount = Marshal.ReadInt16(rec, 30);
                            var ids = new List<string>();
                            // GROUP_AFFINITY is a pointer-sized mask, a 2-byte group and 6
                            // reserved bytes: 16 bytes on 64-bit, 12 on 32-bit. The group number
                            // sits right after the mask.
                            int step = IntPtr.Size == 8 ? 16 : 12;
                            // At least one mask is read even if GroupCount is 0.
                            for (int g = 0; g < Math.Max(1, groupCount); g++) {
                                IntPtr gm = new IntPtr(rec.ToInt64() + 32 + g * step);
                                ulong mask = IntPtr.Size == 8 ? (ulong)Marshal.ReadInt64(gm, 0) : (uint)Marshal.ReadInt32(gm, 0);
                                int grp = Marshal.ReadInt16(gm, IntPtr.Size);
                                for (int i = 0; i < 64; i++) {
                                    // Example: mask 0x3 in group 0 gives "0,0" and "0,1".
                                    if ((mask & (1UL << i)) != 0) ids.Add(grp + "," + i);
                                }
                            }
                            records.Add(new KeyValuePair<int, List<string>>(efficiencyClass, ids));
                        }
                        pos += size;
                    }
                } finally { Marshal.FreeHGlobal(buf); }
            } catch {
                // Any interop failure yields an empty topology rather than a partial one.
                return new List<CoreInfo>();
            }
            // hybrid = more than one core class
            var classes = records.Select(r => r.Key).Distinct().OrderByDescending(x => x).ToList();
            bool hybrid = classes.Count > 1;
            var list = new List<CoreInfo>();
            int p = 0, e = 0, c = 0;
            foreach (var cls in classes) {
                foreach (var r in records.Where(x => x.Key == cls)) {
                    var ci = new CoreInfo();
                    // hybrid: highest efficiency class = P cores, the rest = E cores
                    if (!hybrid) { ci.Kind = "C"; ci.Index = ++c; }
                    else if (cls == classes[0]) { ci.Kind = "P"; ci.Index = ++p; }
                    else { ci.Kind = "E"; ci.Index = ++e; }
                    ci.Logical.AddRange(r.Value);
                    // Output is grouped by class, highest first, keeping kernel record order
                    // within each class.
                    list.Add(ci);
                }
            }
            return list;
        }
    }

    /// <summary>Sensor sources — GPU readings via nvidia-smi, thermal zones via WMI with labels from their ACPI names.</summary>
    internal static class Sensors {
        public static string NvidiaSmi() {
            // The system folder is checked before the Program Files install folder; the first
            // existing path wins.
            string[] cands = { Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "nvidia-smi.exe"),
                               Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "NVIDIA Corporation\\NVSMI\\nvidia-smi.exe") };
            foreach (var c in cands) { try { if (File.Exists(c)) return c; } catch { } }
            // Null when neither exists, which QueryNvidia treats as no GPUs.
            return null;
        }

        /// <summary>name, temp, util, clock, power, fan, mem.used, mem.total — one CSV row per GPU (empty when no NVIDIA).</summary>
        public static List<GpuLive> QueryNvidia(string exe) {
            var outList = new List<GpuLive>();
            if (exe == null) return outList;
            try {
                var psi = new ProcessStartInfo(exe,
                    "--query-gpu=name,temperature.gpu,utilization.gpu,clocks.gr,power.draw,fan.speed,memory.used,memory.total --format=csv,noheader,nounits") {
                    CreateNoWindow = true, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WindowStyle = ProcessWindowStyle.Hidden
                };
                using (var p = Process.Start(psi)) {
                    // Stdout is read in the background while waiting, so a full output pipe cannot
                    // block the child and a tool that never closes it cannot block the wait.
                    var read = p.StandardOutput.ReadToEndAsync();
                    // After 4 s the process is killed and no GPUs are reported for this poll.
                    if (!p.WaitForExit(4000)) { try { p.Kill(); } catch { } return outList; }
                    string txt = read.Result;
                    // Splitting on '\n' leaves a trailing empty line and a '\r' that Trim removes;
                    // rows with fewer than eight fields or an empty name are skipped.
                    foreach (var line in txt.Split(new[] { '\n' })) {
                        var tr = line.Split(new[] { ',' }).Select(x => x.Trim()).ToArray();
                        if (tr.Length < 8 || string.IsNullOrEmpty(tr[0])) continue;
                        // Invariant culture so decimals like "45.30" parse on any system locale;
                        // anything unparsable becomes -1.
                        Func<string, double> d = t => { double v; return double.TryParse(t, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : -1; };
                        outList.Add(new GpuLive { Name = tr[0], Temp = d(tr[1]), Util = d(tr[2]), Clock = d(tr[3]), Power = d(tr[4]), Fan = d(tr[5]), MemUsed = d(tr[6]), MemTotal = d(tr[7]) });
                    }
                }
            } catch {}
            // Any failure returns the rows collected so far.
            return outList;
        }

        public static Dictionary<string, double> ThermalZones() {
            var map = new Dictionary<string, double>();
            try {
                // HighPrecisionTemperature is in tenths of kelvin and Temperature in whole kelvin;
                // the latter is read only when the former is missing or not positive.
                using (var search = new ManagementObjectSearcher("root\\cimv2", "SELECT Name, Temperature, HighPrecisionTemperature FROM Win32_PerfFormattedData_Counters_ThermalZoneInformation")) {
                    using (var found = search.Get()) foreach (ManagementObject o in found) using (o) {
                        double t = -1;
                        try { t = Convert.ToDouble(o["HighPrecisionTemperature"]) / 10.0; } catch { }
                        if (t <= 0) { try { t = Convert.ToDouble(o["Temperature"]); } catch { } }
                        // Example: 3132 tenths → 313.2 K → 40.05 °C. If both reads fail, t stays
                        // -1 and the result falls outside the accepted range.
                        double c = t - 273.15;
                        string nm = Convert.ToString(o["Name"]);
                        // Only readings strictly between 5 and 125 °C are kept; a repeated name
                        // overwrites the earlier value.
                        if (c > 5 && c < 125 && !string.IsNullOrEmpty(nm)) map[nm] = c;
                    }
                }
            } catch {}
            // The ACPI class under root\wmi is queried only when the first source produced
            // nothing; its CurrentTemperature is also in tenths of kelvin.
            if (map.Count == 0) {
                try {
                    using (var search = new ManagementObjectSearcher("root\\wmi", "SELECT InstanceName, CurrentTemperature FROM MSAcpi_ThermalZoneTemperature")) {
                        using (var found = search.Get()) foreach (ManagementObject o in found) using (o) {
                            double c = Convert.ToDouble(o["CurrentTemperature"]) / 10.0 - 273.15;
                            string nm = Convert.ToString(o["InstanceName"]);
                            if (c > 5 && c < 125 && !string.IsNullOrEmpty(nm)) map[nm] = c;
                        }
                    }
                } catch {}
            }
            return map;
        }

        /// <summary>Plain-language name for a thermal zone, from its ACPI name.</summary>
        public static string ZoneLabel(string name) {
            var u = name.ToUpperInvariant();
            int dot = u.LastIndexOf('.');                         // \\_SB_.PC00.TZ0_0 → TZ0_0
            // Removing "_0" then turns "TZ0_0" into "TZ0"; the tail is used only in the generic
            // label.
            string tail = (dot >= 0 ? u.Substring(dot + 1) : u).Replace("_0", "").Trim('_', '\\');
            // Keywords are checked in the full upper-cased name in this order, so a name
            // containing both CPU and BAT is labelled as CPU.
            if (u.Contains("CPU") || u.Contains("PROC")) return Loc.K("tz_cpu");
            if (u.Contains("GFX") || u.Contains("GPU")) return Loc.K("tz_gpu");
            if (u.Contains("BAT")) return Loc.K("tz_bat");
            if (u.Contains("SKIN") || u.Contains("SEN") || u.Contains("CHAS")) return Loc.K("tz_skin");
            if (u.Contains("PCH")) return Loc.K("tz_pch");
            return Loc.K("tz_zone", tail);
        }
    }

    /// <summary>Background poller for the Live tab — CPU counters every ~1s, sensors every ~2s.</summary>
    internal sealed class LiveMonitor {
        /// <summary>
        /// volatile so the polling thread sees a Stop() made from another thread.
        /// </summary>
        private volatile bool stop;
        private readonly string smi;
        public readonly LiveState State = new LiveState();

        public LiveMonitor(string nvidiaSmi) { smi = nvidiaSmi; }

        public void Start() {
            // A background thread does not keep the process alive; it also runs at below-normal
            // priority.
            var t = new Thread(Loop);
            t.IsBackground = true;
            t.Priority = ThreadPriority.BelowNormal;
            t.Start();
        }

        /// <summary>
        /// Only sets the flag and does not wait for the thread; the loop exits after its current
        /// poll or within one 100 ms sleep slice.
        /// </summary>
        public void Stop() { stop = true; }

        private void Loop() {
            int n = 0;
            while (!stop) {
                PollCpu();
                // Sensors run on even passes, so about every 2 s.
                if (n % 2 == 0) {
                    var zones = Sensors.ThermalZones();
                    // Entries are overwritten in place and never cleared, so a zone that stops
                    // reporting keeps its last value.
                    lock (State.Sync) { foreach (var kv in zones) State.Temps["zone:" + kv.Key] = kv.Value; }
                    // QueryNvidia, which can take up to 4 s, runs outside the lock so readers are
                    // not held up meanwhile.
                    var gpus = Sensors.QueryNvidia(smi);
                    lock (State.Sync) {
                        for (int i = 0; i < gpus.Count; i++) {
                            // GPU keys follow nvidia-smi row order.
                            State.Gpus["gpu:" + i] = gpus[i];
                            // Only a positive GPU temperature is copied into Temps, so a -1 from
                            // an unparsable reading is kept out.
                            if (gpus[i].Temp > 0) State.Temps["gpu:" + i] = gpus[i].Temp;
                        }
                    }
                }
                State.Updated = DateTime.Now;
                n++;
                for (int i = 0; i < 10 && !stop; i++) Thread.Sleep(100);   // ~1s, responsive to Stop
            }
        }

        private void PollCpu() {
            try {
                using (var s = new ManagementObjectSearcher("root\\cimv2", "SELECT Name, PercentProcessorUtility, PercentProcessorTime, PercentProcessorPerformance, ProcessorFrequency FROM Win32_PerfFormattedData_Counters_ProcessorInformation")) {
                    // Filled locally and copied into State only if the whole query completes
                    // without an exception.
                    var load = new Dictionary<string, double>(); var freq = new Dictionary<string, double>();
                    double total = -1;
                    using (var found = s.Get()) foreach (ManagementObject o in found) using (o) {
                        string nm = Convert.ToString(o["Name"]);
                        double pu = -1, pt = -1, pp = -1, fq = -1;
                        try { pu = Convert.ToDouble(o["PercentProcessorUtility"]); } catch { }
                        // PercentProcessorTime is read only when PercentProcessorUtility is
                        // unavailable.
                        if (pu < 0) { try { pt = Convert.ToDouble(o["PercentProcessorTime"]); } catch { } }
                        try { pp = Convert.ToDouble(o["PercentProcessorPerformance"]); } catch { }
                        try { fq = Convert.ToDouble(o["ProcessorFrequency"]); } catch { }
                        // -1 when neither counter could be read.
                        double l = pu >= 0 ? pu : pt;
                        if (l > 100) l = 100;
                        // "_Total" is the whole-machine figure.
                        if (nm == "_Total") { total = l; continue; }
                        if (nm.EndsWith("_Total")) continue;   // per-group totals ("0,_Total")
                        // Keys are counter instance names such as "0,3", matching CoreInfo.Logical
                        // ids.
                        load[nm] = l;
                        // Effective MHz = base frequency × performance % / 100, e.g. 2400 × 150 /
                        // 100 = 3600 MHz. Skipped when either counter is missing.
                        if (fq > 0 && pp > 0) freq[nm] = fq * pp / 100.0;
                    }
                    // A failed query never reaches this block, leaving the previous values in
                    // State.
                    lock (State.Sync) {
                        foreach (var kv in load) State.Load[kv.Key] = kv.Value;
                        foreach (var kv in freq) State.Mhz[kv.Key] = kv.Value;
                        State.TotalLoad = total;
                    }
                }
            } catch {}
        }
    }
}
