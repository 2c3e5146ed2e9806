using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;

namespace AtlasNebula
{
    /// <summary>The memory section, and the test for filler values that firmware reports.</summary>
    internal static class Ram
    {
        /// <summary>Blank, or a filler such as "Unknown", "To be filled by O.E.M." or "00000000".</summary>
        public static bool IsPlaceholder(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return true;
            return Regex.IsMatch(s.Trim(), @"^(unknown|to be filled by o\.?e\.?m\.?|not specified|not available|default string|none|n/?a|undefined|0+|f+|x+)$", RegexOptions.IgnoreCase);
        }

        public static void Build(Report r)
        {
            Section s = new Section(Loc.K("sec_ram"), "ram");
            List<ManagementObject> mods = Collector.Q("SELECT DeviceLocator, BankLabel, Manufacturer, PartNumber, SerialNumber, Capacity, Speed, ConfiguredClockSpeed, Attributes, DataWidth, TotalWidth, SMBIOSMemoryType FROM Win32_PhysicalMemory");
            double slots = Collector.Q("SELECT MemoryDevices FROM Win32_PhysicalMemoryArray").Sum(a => Math.Max(0, Collector.D(a, "MemoryDevices")));
            ManagementObject os = Collector.Q("SELECT TotalVisibleMemorySize, FreePhysicalMemory FROM Win32_OperatingSystem").FirstOrDefault();
            double total = mods.Sum(m => Math.Max(0, Collector.D(m, "Capacity")));
            if (total <= 0) double.TryParse(Collector.Q0("SELECT TotalPhysicalMemory FROM Win32_ComputerSystem"), out total);
            s.KV(Loc.K("capacity"), Fmt.Size(total));
            if (os != null)
            {
                double vis = Collector.D(os, "TotalVisibleMemorySize"), free = Collector.D(os, "FreePhysicalMemory");
                if (vis > 0 && free >= 0)
                {
                    double pct = (vis - free) * 100 / vis;
                    s.Bar(Loc.K("in_use"), Loc.K("of", Fmt.Size((vis - free) * 1024), Fmt.Size(vis * 1024)), pct, pct >= 90 ? Level.Bad : pct >= 80 ? Level.Warn : Level.Info);
                    if (pct >= 90) r.Issues.Add(new Issue { Text = Loc.K("iss_ram", Fmt.Pct(pct)), Penalty = 5, Level = Level.Warn });
                }
            }
            if (slots > 0) s.KV(Loc.K("slots"), Loc.K("slots_used", mods.Count, slots));
            int rated = (int)mods.Select(m => Collector.D(m, "Speed")).DefaultIfEmpty(0).Max();
            double type = mods.Select(m => Collector.D(m, "SMBIOSMemoryType")).DefaultIfEmpty(0).Max();
            string ddr = type == 34 ? "DDR5" : type == 26 ? "DDR4" : type == 24 ? "DDR3" : type == 35 ? "LPDDR5" : type == 30 ? "LPDDR4" : null;
            if (rated > 0) s.KV(Loc.K("rated"), (ddr != null ? ddr + " · " : "") + rated + " MT/s");

            int slow = 0, slowRated = 0;
            for (int i = 0; i < mods.Count; i++)
            {
                ManagementObject m = mods[i];
                double cap = Collector.D(m, "Capacity"), speed = Collector.D(m, "Speed"), run = Collector.D(m, "ConfiguredClockSpeed");
                string loc = Collector.S(m, "DeviceLocator");
                s.Header(Ram.IsPlaceholder(loc) ? Loc.K("slot_n", i + 1) : loc, Fmt.Size(cap), Level.Info);
                string maker = Collector.S(m, "Manufacturer"), part = Collector.S(m, "PartNumber");
                if (!IsPlaceholder(maker)) s.KV(Loc.K("m_maker"), maker);
                if (!IsPlaceholder(part)) s.KV(Loc.K("m_part"), part);
                double rank = Collector.D(m, "Attributes");
                if (rank > 0) s.KV(Loc.K("m_rank"), rank.ToString());
                if (speed > 0) s.KV(Loc.K("m_rated"), speed + " MT/s");
                bool below = run > 0 && speed > 0 && run < speed;
                if (run > 0) s.KV(Loc.K("m_running"), run + " MT/s", below ? Level.Warn : Level.Good);
                if (below && (slow == 0 || run < slow)) { slow = (int)run; slowRated = (int)speed; }
                double dw = Collector.D(m, "DataWidth"), tw = Collector.D(m, "TotalWidth");
                if (dw > 0) s.KV(Loc.K("m_width"), Loc.K("m_bits", dw));
                if (dw > 0 && tw > 0) s.KV(Loc.K("m_ecc"), tw > dw ? Loc.K("enabled") : Loc.K("m_ecc_off"));
                r.EvMods.Add(new EvMod { Maker = maker, Part = part, Serial = Collector.S(m, "SerialNumber"), SizeMb = (long)(cap / 1048576), Mts = (int)(run > 0 ? run : Math.Max(0, speed)) });
            }
            if (slow > 0)
            {
                s.Note(Loc.K("m_below"), Level.Warn);
                s.Header(Loc.K("m_tip_h"));
                s.Note(Loc.K(r.IsLaptop ? "m_tip_lap" : "m_tip_pc"));
                r.Issues.Add(new Issue { Text = Loc.K("iss_ram_slow", slow, slowRated), Penalty = 5, Level = Level.Warn });
            }
            if (mods.Count == 1 && slots > 1) s.Note(Loc.K("single_mod"), Level.Info);

            // Health: hardware error reports of the last 90 days, and the last Windows memory check.
            s.Header(Loc.K("m_health"));
            int whea = Collector.Q("SELECT EventCode FROM Win32_NTLogEvent WHERE Logfile = 'System' AND SourceName = 'Microsoft-Windows-WHEA-Logger' AND TimeGenerated >= '" + Collector.Dmtf(DateTime.Now.AddDays(-90)) + "'").Count;
            s.KV(Loc.K("m_whea"), Fmt.Num(whea), whea == 0 ? Level.Good : Level.Warn);
            if (whea > 0) r.Issues.Add(new Issue { Text = Loc.K("iss_whea", whea), Penalty = 10, Level = Level.Warn });
            ManagementObject diag = Collector.Q("SELECT EventCode, TimeGenerated FROM Win32_NTLogEvent WHERE Logfile = 'System' AND SourceName = 'Microsoft-Windows-MemoryDiagnostics-Results'")
                .OrderByDescending(e => Collector.S(e, "TimeGenerated")).FirstOrDefault();
            if (diag == null) s.KV(Loc.K("m_diag"), Loc.K("m_diag_none"));
            else
            {
                // 1101 and 1201 report no errors; 1102 and 1202 report errors.
                double code = Collector.D(diag, "EventCode");
                DateTime? when = Collector.Dmtf(diag, "TimeGenerated");
                string date = when == null ? "" : Loc.Dt(when.Value);
                bool bad = code == 1102 || code == 1202;
                s.KV(Loc.K("m_diag"), Loc.K(bad ? "m_diag_bad" : "m_diag_ok", date), bad ? Level.Bad : Level.Good);
                if (bad) r.Issues.Add(new Issue { Text = Loc.K("iss_ram_diag"), Penalty = 25, Level = Level.Bad });
            }
            s.Note(Loc.K("m_spd_note"));
            r.Sections.Add(s);

            string sum = Fmt.Size(total) + (rated > 0 ? " · " + (slow > 0 ? slow : rated) + " MT/s" : "");
            r.Summaries.Add(new Summary { Icon = "ram", Label = Loc.K("sum_ram"), Value = sum, Level = slow > 0 ? Level.Warn : Level.Info });
            string split = mods.Count > 1 ? " (" + string.Join(" + ", mods.Select(m => Fmt.Size(Collector.D(m, "Capacity"))).ToArray()) + ")" : "";
            r.Listing.Add(new Summary { Label = Loc.K("li_ram"), Value = Fmt.Size(total) + (ddr != null ? " " + ddr : "") + (rated > 0 ? " " + rated + " MT/s" : "") + split, Order = 30 });
        }
    }
}
