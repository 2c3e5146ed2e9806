/*
 * Builds the origin section of a report by estimating the machine's year from the CPU and
 * comparing other evidence against it. On laptops without a CPU year, the panel year is used
 * instead. The evidence checked is the BIOS serial, the OEM key, the OS install date, disk
 * power-on hours, the RAM modules and the panel year. A local counter tallies graded checks and
 * warnings, and the warning count picks the header, badge and summary level. The report's evidence
 * fields must be filled before Build runs, and it writes YearText, Listing and Summaries back into
 * the report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;


namespace AtlasNebula {
  static class Origin {

    static readonly string[] RetailRam = {"KVR","KF","KCP","HX","CT","BLS","BLE","CMK","CMSX","CMW","CMH","F4-","F5-","TF","TED","AD4","AD5","AX4","AX5","PSD","CD4","LD4","9905"};
    static readonly string[] RetailSsd = {"CRUCIAL","CT","KINGSTON","SA400","SNV","NV2","WD_BLACK","WD BLUE","WD GREEN","WDS","SAMSUNG SSD 9","SAMSUNG SSD 8","SEAGATE","FIRECUDA","CORSAIR","SABRENT","LEXAR","PATRIOT","ADATA","TEAM","PNY","SOLIDIGM P4","GIGABYTE"};
    /// <summary>
    /// Keeps a trimmed serial only when Ram.IsPlaceholder rejects it and it matches none of the
    /// common filler texts (case-insensitive); otherwise returns null.
    /// </summary>
    static string Ph(string s) { return !Ram.IsPlaceholder(s) && !Regex.IsMatch(s ?? "", @"(?i)default string|system serial|o\.e\.m|not applicable|123456789|0123456789") ? s.Trim() : null; }


    public static Section Build(Report r) {
      Section s = new Section(Loc.K("sec_orig"), "board");
      // cpuYear is kept apart from year because the OS and panel checks compare against the CPU
      // year only, while year may come from the panel.
      int cpuYear = CpuRank.Year(r.CpuName);
      int year = cpuYear;
      if (year <= 0 && r.IsLaptop) year = r.PanelYear;                 // panel bývá i mladší než notebook
      if (year > 0) {
        r.YearText = Loc.K("yr_line", year);
        r.Listing.Add(new Summary { Label = Loc.K("yr_label"), Value = "≈ " + year, Order = 5 });
      }

      int warns = 0, checks = 0;
      // Rows at Level.None are shown but not counted; any other level counts as a check, and only
      // Warn adds to warns.
      Action<string, string, Level> chk = (lab, val, lv) => { s.KV(Loc.K(lab), val, lv); if (lv != Level.None) checks++; if (lv == Level.Warn) warns++; };

      if (year > 0) s.KV(Loc.K("yr_label"), Loc.K("yr_val", year, Math.Max(0, DateTime.Now.Year - year)), Level.Info);

      // sériové číslo
      string man = null, serial = null;
      // Query failures are swallowed, leaving serial null so it is reported as missing, which is a
      // warning only on laptops.
      try {
        serial = Ph(Collector.Q0("SELECT SerialNumber FROM Win32_BIOS"));
        man = Collector.Q0("SELECT Manufacturer FROM Win32_ComputerSystem");
      } catch { }
      if (serial != null) {
        chk("or_serial", serial, Level.Good);
        string hint = SupportHint(man);
        if (hint != null) s.KV(Loc.K("or_check"), hint);
      } else chk("or_serial", Loc.K("or_serial_none"), r.IsLaptop ? Level.Warn : Level.Info);

      bool? oem = Collector.OemKeyPresent();
      if (oem.HasValue && r.IsLaptop)
        chk("or_oem", Loc.K(oem.Value ? "or_oem_yes" : "or_oem_no"), oem.Value ? Level.Good : Level.Info);

      if (r.OsInstall != null && cpuYear > 0) {
        // An install year before the CPU's year is flagged; years of 1999 or earlier fall to the
        // good branch.
        if (r.OsInstall.Value.Year < cpuYear && r.OsInstall.Value.Year > 1999)
          chk("or_win", Loc.K("or_win_old", r.OsInstall.Value.Year, cpuYear), Level.Warn);
        else chk("or_win", Loc.K("or_win_ok"), Level.Good);
      }

      // disky: najeté hodiny vs stáří počítače
      foreach (EvDisk d in r.EvDisks) {
        double days = d.Hours / 24.0;
        string up = (d.Name ?? "").ToUpperInvariant();
        // The short prefix CT matches only at the start of the name or in its longer listed form,
        // and names containing MZ never count as retail.
        bool retail = RetailSsd.Any(x => up.StartsWith(x) || up.Contains(x == "CT" ? "CRUCIAL CT" : x)) && !up.Contains("MZ");
        if (year > 0) {
          TimeSpan since = DateTime.Now - new DateTime(year, 1, 1);
          // Too many hours for the age: with 1000 days since Jan 1 of the year, the limit is 1000
          // × 1.15 + 60 = 1210 days, about 29040 hours. The continue skips the retail note for a
          // flagged disk.
          if (days > since.TotalDays * 1.15 + 60) { chk("or_disk", Loc.K("or_disk_old", d.Name, Fmt.Hours((long)d.Hours), DateTime.Now.Year - year), Level.Warn); continue; }
          // Too few hours for a machine over two years old: with 1000 days elapsed, under 120 days
          // (2880 hours) warns.
          if (since.TotalDays > 730 && days < since.TotalDays * 0.12) { chk("or_disk", Loc.K("or_disk_new", d.Name, Fmt.Hours((long)d.Hours), DateTime.Now.Year - year), Level.Warn); continue; }
          chk("or_disk", Loc.K("or_disk_ok", d.Name, Fmt.Hours((long)d.Hours)), Level.Good);
        }
        if (retail) chk("or_disk_retail", Loc.K("or_disk_retail_v", d.Name), Level.Info);
      }
      bool noDiskData = r.EvDisks.Count == 0;
      // Not counted as a check, so a report without disk data can only reach the partial verdict.
      if (noDiskData) s.KV(Loc.K("or_disk"), Loc.K(r.IsAdmin ? "or_disk_nodata" : "or_disk_nodata_admin"), Level.Info);

      // RAM
      List<EvMod> mods = r.EvMods;
      if (mods.Count > 0) {
        // Modules count as mixed if they differ in maker and part, in size, or in any nonzero
        // speed; zero speeds are ignored.
        bool mixed = mods.Select(m => m.Maker + "|" + m.Part).Distinct().Count() > 1
                  || mods.Select(m => m.SizeMb).Distinct().Count() > 1
                  || mods.Select(m => m.Mts).Where(x => x > 0).Distinct().Count() > 1;
        bool retail = mods.Any(m => m.Part != null && RetailRam.Any(p => m.Part.StartsWith(p, StringComparison.OrdinalIgnoreCase)));
        if (mixed) chk("or_ram", Loc.K("or_ram_mixed"), Level.Warn);
        else if (retail) chk("or_ram", Loc.K("or_ram_retail"), Level.Warn);
        else chk("or_ram", Loc.K(mods.Count > 1 ? "or_ram_same" : "or_ram_one"), Level.Info);

        int platformMax = CpuRank.MaxMemMts(r.CpuName);
        // The slowest reported speed, or 0 when none is known, which suppresses the warning;
        // modules at 2400 on a platform rated 3200 warn.
        int running = mods.Select(m => m.Mts).Where(x => x > 0).DefaultIfEmpty(0).Min();
        if (platformMax > 0 && running > 0 && running < platformMax)
          chk("or_ram_speed", Loc.K("or_ram_slow", running, platformMax), Level.Warn);
      }

      // panel notebooku mladší než procesor = vyměňovaný displej
      if (r.IsLaptop && r.PanelYear > 0 && cpuYear > 0) {
        // A panel three or more years newer than the CPU warns, one at most a year newer is good,
        // and exactly two years newer adds no row.
        if (r.PanelYear >= cpuYear + 3) chk("or_panel", Loc.K("or_panel_new", r.PanelYear, cpuYear), Level.Warn);
        else if (r.PanelYear <= cpuYear + 1) chk("or_panel", Loc.K("or_panel_ok", r.PanelYear), Level.Good);
      }

      // With no counted checks, the whole section is dropped.
      if (checks == 0) return null;
      bool uncertain = noDiskData && warns == 0;
      // Missing disk data with no warnings reads as partial at Info; otherwise zero warnings is
      // Good, one is Info and two or more is Warn.
      Level lvl = uncertain ? Level.Info : warns == 0 ? Level.Good : warns >= 2 ? Level.Warn : Level.Info;
      // The header goes in at index 0 only now, because it needs the final warning count.
      s.Rows.Insert(0, new Row { Kind = RowKind.Header,
        Label = Loc.K(uncertain ? "or_head_part" : warns == 0 ? "or_head_ok" : "or_head_mod", warns),
        Badge = Loc.K(uncertain ? "or_b_part" : warns == 0 ? "or_b_ok" : "or_b_mod"), Level = lvl });
      s.Note(Loc.K("or_note"));
      s.Badge = Loc.K(uncertain ? "or_b_part" : warns == 0 ? "or_b_ok" : "or_b_mod"); s.BadgeLevel = lvl;
      r.Summaries.Add(new Summary { Icon = "board", Label = Loc.K("sec_orig"), Value = Loc.K(uncertain ? "or_b_part" : warns == 0 ? "or_b_ok" : "or_b_mod"), Level = lvl });
      r.Listing.Add(new Summary { Label = Loc.K("sec_orig"), Value = Loc.K(uncertain ? "or_b_part" : warns == 0 ? "or_b_ok" : "or_b_mod") + (year > 0 ? " · ≈ " + year : ""), Order = 6 });
      return s;
    }

    /// <summary>
    /// Matches the uppercased manufacturer name by substring, in a fixed order, and returns a
    /// support-site hint for looking up the serial; a null or unmatched name returns null, so no
    /// hint row is added.
    /// </summary>
    static string SupportHint(string man) {
      string m = (man ?? "").ToUpperInvariant();
      if (m.Contains("DELL")) return "dell.com/support (Service Tag)";
      if (m.Contains("LENOVO")) return "pcsupport.lenovo.com";
      if (m.Contains("HP") || m.Contains("HEWLETT")) return "support.hp.com/checkwarranty";
      if (m.Contains("ASUS")) return "asus.com/support";
      if (m.Contains("ACER")) return "acer.com/support";
      if (m.Contains("MICRO-STAR") || m.Contains("MSI")) return "msi.com/support";
      return null;
    }
  }
}
