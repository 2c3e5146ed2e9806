/*
 * Defines the report model: a Report holds sections of typed rows, summary tiles, scored issues
 * and raw evidence for the origin checks. Score subtracts issue penalties, and Verdict and
 * VerdictLevel map the score to a text and a level. Localized makes a copy with every stored text
 * passed through Loc.X. ToListing and ToText render plain-text outputs, optionally merging
 * benchmark, live sensor and speed-test state. When laptop is false, items marked LaptopOnly are
 * left out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace AtlasNebula {

  enum RowKind { Header, KV, Bar, Live, Note }

  sealed class Row {
    public RowKind Kind;
    public string Label;
    public string Value;
    public Level Level;
    public string Badge;
    /// <summary>
    /// -1 marks a row without a bar; Bar always stores a value clamped to 0–100.
    /// </summary>
    public double Percent = -1;
  }

  sealed class Section {
    public Section(string title, string icon) { Title = title; Icon = icon; }
    public string Title;
    public string Icon;
    public bool LaptopOnly;
    public string Badge;
    public Level BadgeLevel = Level.Info;
    public readonly List<Row> Rows = new List<Row>();

    public Section KV(string label, string value, Level lv = Level.None) {
      // Blank or whitespace values add no row, so callers can pass null results, such as Fmt's,
      // without checking.
      if (!string.IsNullOrWhiteSpace(value))
        Rows.Add(new Row { Kind = RowKind.KV, Label = label, Value = value.Trim(), Level = lv });
      return this;
    }
    public Section Bar(string label, string value, double pct, Level lv) {
      // NaN percentages add nothing; other values are clamped, e.g. 130 becomes 100 and -5 becomes
      // 0.
      if (double.IsNaN(pct)) return this;
      Rows.Add(new Row { Kind = RowKind.Bar, Label = label, Value = value, Percent = Math.Max(0, Math.Min(100, pct)), Level = lv });
      return this;
    }
    public Section Header(string text, string badge = null, Level lv = Level.Info) {
      Rows.Add(new Row { Kind = RowKind.Header, Label = text, Badge = badge, Level = lv });
      return this;
    }
    /// <summary>
    /// Stores only a key in Label with no value; ToText prints nothing for Live rows.
    /// </summary>
    public Section Live(string key) { Rows.Add(new Row { Kind = RowKind.Live, Label = key }); return this; }
    public Section Note(string text, Level lv = Level.None) {
      Rows.Add(new Row { Kind = RowKind.Note, Label = text, Level = lv });
      return this;
    }
  }

  sealed class Summary {
    public string Icon;
    public string Label;
    public string Value;
    public Level Level;
    public bool LaptopOnly;
    /// <summary>
    /// Sort key for ToListing; lower values print first.
    /// </summary>
    public int Order;
  }

  sealed class Issue {
    public string Text;
    public int Penalty;
    public Level Level;
    public bool LaptopOnly;
  }

  sealed class EvMod {
    public string Maker;
    public string Part;
    public string Serial;
    public long SizeMb;
    public int Mts;
  }
  sealed class EvDisk {
    public string Name;
    /// <summary>
    /// Power-on hours; Origin divides them by 24 to compare days against the machine's age.
    /// </summary>
    public ulong Hours;
    public bool Nvme;
  }

  sealed class Report {
    public DateTime Time = DateTime.Now;
    public string PcName = Environment.MachineName;
    public string DeviceTitle;
    public string OsTitle;
    public bool IsLaptop;
    public bool HasBattery;
    public bool IsAdmin;
    public string NvidiaSmi;
    public readonly List<Section> Sections = new List<Section>();
    public readonly List<Summary> Summaries = new List<Summary>();
    public readonly List<Issue> Issues = new List<Issue>();
    public readonly List<Summary> Listing = new List<Summary>();

    public readonly List<CoreInfo> Cores = new List<CoreInfo>();
    public readonly List<SensorInfo> Sensors = new List<SensorInfo>();

    // pro odvozování originálnosti / datace
    public string CpuName;       // raw
    public string YearText;
    public int PanelYear;       // jen notebook
    public readonly List<EvMod> EvMods = new List<EvMod>();
    public readonly List<EvDisk> EvDisks = new List<EvDisk>();
    public DateTime? OsInstall;

    /// <summary>
    /// Starts at 100, subtracts each issue's penalty (skipping laptop-only issues in desktop mode),
    /// then clamps to 5–100; penalties of 30, 40 and 50 give -20, reported as 5.
    /// </summary>
    public int Score(bool laptop) {
      int s = 100;
      foreach (Issue i in Issues)
        if (laptop || !i.LaptopOnly) s -= i.Penalty;
      return Math.Max(5, Math.Min(100, s));
    }

    /// <summary>
    /// 90 and up is excellent, 75–89 good, 50–74 issues, below 50 needs attention.
    /// </summary>
    public static string Verdict(int s) {
      if (s >= 90) return Loc.T("v_excellent");
      if (s >= 75) return Loc.T("v_good");
      if (s >= 50) return Loc.T("v_issues");
      return Loc.T("v_attention");
    }
    public static Level VerdictLevel(int s) {
      // Coarser than Verdict: both 90+ and 75–89 map to Good.
      return s >= 75 ? Level.Good : s >= 50 ? Level.Warn : Level.Bad;
    }

    // Kopie lokalizovaná do aktuálního jazyka.
    public Report Localized() {
      // Every display text goes through Loc.X for the current language, while levels, percentages
      // and flags are copied as they are; Cores are added unchanged.
      Report r = new Report {
        Time = Time, PcName = PcName,
        DeviceTitle = Loc.X(DeviceTitle), OsTitle = Loc.X(OsTitle),
        IsLaptop = IsLaptop, HasBattery = HasBattery, IsAdmin = IsAdmin,
        NvidiaSmi = NvidiaSmi, YearText = Loc.X(YearText),
      };
      r.Cores.AddRange(Cores);
      // Only the key, kind, static value and translated label are carried over to each new
      // SensorInfo.
      foreach (SensorInfo s in Sensors)
        r.Sensors.Add(new SensorInfo { Key = s.Key, Kind = s.Kind, Static = s.Static, Label = Loc.X(s.Label) });
      foreach (Section s in Sections) {
        Section ns = new Section(Loc.X(s.Title), s.Icon) {
          LaptopOnly = s.LaptopOnly, Badge = Loc.X(s.Badge), BadgeLevel = s.BadgeLevel,
        };
        foreach (Row w in s.Rows)
          ns.Rows.Add(new Row {
            Kind = w.Kind, Label = Loc.X(w.Label), Value = Loc.X(w.Value),
            Level = w.Level, Percent = w.Percent, Badge = Loc.X(w.Badge),
          });
        r.Sections.Add(ns);
      }
      foreach (Summary m in Summaries)
        r.Summaries.Add(new Summary {
          Icon = m.Icon, Label = Loc.X(m.Label), Value = Loc.X(m.Value),
          Level = m.Level, LaptopOnly = m.LaptopOnly,
        });
      foreach (Issue i in Issues)
        r.Issues.Add(new Issue { Text = Loc.X(i.Text), Penalty = i.Penalty, Level = i.Level, LaptopOnly = i.LaptopOnly });
      foreach (Summary l in Listing)
        r.Listing.Add(new Summary { Label = Loc.X(l.Label), Value = Loc.X(l.Value), LaptopOnly = l.LaptopOnly, Order = l.Order });
      return r;
    }

    /// <summary>
    /// Builds a short shareable summary: the device title or PC name, Listing entries in Order with
    /// blank values skipped, successful benchmark results, then a footer with time, score and
    /// lowercased verdict.
    /// </summary>
    public string ToListing(bool laptop, BenchState bench = null) {
      StringBuilder sb = new StringBuilder();
      sb.AppendLine(string.IsNullOrEmpty(DeviceTitle) ? PcName : DeviceTitle);
      foreach (Summary s in Listing.Where(x => laptop || !x.LaptopOnly).OrderBy(x => x.Order)) {
        if (string.IsNullOrWhiteSpace(s.Value)) continue;
        sb.AppendLine("• " + s.Label + ": " + s.Value);
      }
      if (bench != null) {
        BenchItem c1 = bench["cpu1"], cn = bench["cpun"];
        // The CPU line needs both the single- and multi-thread results present and not failed,
        // because it prints them together.
        if (c1.Result != null && !c1.Failed && cn.Result != null && !cn.Failed)
          sb.AppendLine("• " + Loc.T("li_bcpu") + ": " + Loc.T("li_bcpu_v", Loc.X(c1.Result), Loc.X(cn.Result)));
        // Each pair maps a benchmark key to its listing label; failed or empty results are
        // skipped.
        foreach (string[] t in new[] { new[] { "ram", "li_bram" }, new[] { "memtest", "li_bmem" }, new[] { "disk", "li_bdisk" }, new[] { "gpu", "li_bgpu" } }) {
          BenchItem b = bench[t[0]];
          if (b.Result != null && !b.Failed) sb.AppendLine("• " + Loc.T(t[1]) + ": " + Loc.X(b.Result));
        }
      }
      int score = Score(laptop);
      sb.AppendLine(); sb.Append(Loc.T("li_footer", Loc.DateTimeShort(DateTime.Now), score, Verdict(score).ToLower(Loc.Culture)));
      return sb.ToString();
    }

    /// <summary>
    /// Full plain-text report: a header with the score and the issues that apply to the mode, each
    /// section's rows, then optional core loads, speed-test results, temperatures and benchmark
    /// results.
    /// </summary>
    public string ToText(bool laptop, BenchState bench = null, LiveState live = null, SpeedState speed = null) {
      StringBuilder sb = new StringBuilder();
      int score = Score(laptop);
      sb.AppendLine(Loc.T("rep_title"));
      sb.AppendLine(new string('=', 48));
      sb.AppendLine(Loc.T("rep_computer") + ": " + PcName);
      if (!string.IsNullOrEmpty(DeviceTitle)) sb.AppendLine(Loc.T("device") + ": " + DeviceTitle);
      sb.AppendLine(Loc.T("rep_mode") + ": " + Loc.T(laptop ? "mode_laptop_t" : "mode_pc_t"));
      sb.AppendLine(Loc.T("rep_date") + ": " + Loc.DateTimeShort(Time));
      sb.AppendLine(Loc.T("rep_health") + ": " + score + "/100 — " + Verdict(score));
      foreach (Issue i in Issues)
        if (laptop || !i.LaptopOnly) sb.AppendLine("  ! " + i.Text);
      sb.AppendLine();
      foreach (Section s in Sections) {
        if (s.LaptopOnly && !laptop) continue;
        sb.AppendLine("== " + s.Title + " ==");
        foreach (Row r in s.Rows) {
          // Live rows have no case here and print nothing; Bar rows print their value text like KV
          // rows.
          switch (r.Kind) {
            case RowKind.Header:
              sb.AppendLine(); sb.AppendLine("[" + r.Label + (string.IsNullOrEmpty(r.Badge) ? "" : " — " + r.Badge) + "]"); break;
            case RowKind.KV:
            case RowKind.Bar:
              sb.AppendLine(("  " + r.Label + ":").PadRight(30) + r.Value); break;
            case RowKind.Note:
              sb.AppendLine("  * " + r.Label); break;
          }
        }
        sb.AppendLine();
      }

      // okamžité hodnoty: vytížení jader, rychlost připojení, teploty, výsledky testů
      if (live != null && Cores.Count > 0) {
        sb.AppendLine("== " + Loc.T("sec_cpu") + " · " + Loc.T("kind_c") + " ==");
        // live.Sync is held for the whole loop so the load and clock dictionaries are read
        // together.
        lock (live.Sync)
          foreach (CoreInfo c in Cores) {
            // A core's load is the average over its logical processors that have a reading, and
            // its clock is the highest one; loads of 40 and 60 give 50%. With no readings, a dash
            // is printed.
            double load = 0, mhz = -1; int n = 0;
            foreach (string k in c.Logical) {
              double v;
              if (live.Load.TryGetValue(k, out v)) { load += v; n++; }
              if (live.Mhz.TryGetValue(k, out v) && v > mhz) mhz = v;
            }
            // Cores of kind C are labeled with # instead.
            sb.AppendLine(("  " + (c.Kind == "C" ? "#" : c.Kind) + c.Index + ":").PadRight(10)
              + (n > 0 ? Loc.Num(load / n, "0") + "%" : "—")
              + (mhz > 0 ? " · " + Loc.Num(mhz / 1000.0, "0.00") + " " + Loc.T("GHz") : ""));
          }
        sb.AppendLine();
      }
      // Printed only after a finished test that produced results; negative values mean missing and
      // print a dash.
      if (speed != null && speed.Phase == SpeedPhase.Done && speed.HasResult) {
        sb.AppendLine("== " + Loc.T("sp_report") + " ==");
        // Lowercases the localized label, then capitalizes its first letter; an empty string stays
        // empty.
        Func<string, string> low = k => { string t = Loc.T(k).ToLower(Loc.Culture); return t.Length > 0 ? char.ToUpper(t[0], Loc.Culture) + t.Substring(1) : t; };
        // Below 10 Mbps one decimal is shown, so 8.46 gives 8.5 while 85.6 gives 86.
        Func<double, string> mb = v => v < 0 ? "—" : Loc.Num(v, v < 10 ? "0.0" : "0") + " " + Loc.T("Mbps");
        sb.AppendLine(("  " + low("sp_down") + ":").PadRight(30) + mb(speed.DownMbps));
        sb.AppendLine(("  " + low("sp_up") + ":").PadRight(30) + mb(speed.UpMbps));
        sb.AppendLine(("  " + low("sp_ping") + ":").PadRight(30)
          + (speed.PingMs >= 0 ? Loc.Num(speed.PingMs, "0") + " " + Loc.T("ms") + (speed.JitterMs >= 0 ? " (" + Loc.T("sp_jitter", Loc.Num(speed.JitterMs, "0") + " " + Loc.T("ms")) + ")" : "") : "—"));
        if (speed.LoadedDownMs >= 0 || speed.LoadedUpMs >= 0)
          sb.AppendLine("  " + Loc.T("sp_loaded", speed.LoadedDownMs >= 0 ? Loc.Num(speed.LoadedDownMs, "0") : "—", speed.LoadedUpMs >= 0 ? Loc.Num(speed.LoadedUpMs, "0") : "—"));
        if (speed.LossPct >= 0) sb.AppendLine("  " + Loc.T("sp_loss", Loc.Num(speed.LossPct, "0.#")));
        if (!string.IsNullOrEmpty(speed.Isp)) sb.AppendLine("  " + speed.Isp);
        sb.AppendLine("  Cloudflare" + (string.IsNullOrEmpty(speed.Server) ? "" : " · " + speed.Server) + " · " + Loc.DateTimeShort(speed.When));
        sb.AppendLine();
      }
      if (Sensors.Count > 0) {
        sb.AppendLine("== " + Loc.T("sec_temps") + " ==");
        foreach (SensorInfo s in Sensors) {
          double v = s.Static, t;
          // A live reading overrides the static value when present; a negative result prints a
          // dash.
          if (live != null) lock (live.Sync) if (live.Temps.TryGetValue(s.Key, out t)) v = t;
          sb.AppendLine(("  " + s.Label + ":").PadRight(36) + (v >= 0 ? Loc.Num(v, "0") + " °C" : "—"));
        }
        sb.AppendLine();
      }
      if (bench != null && bench.AnyResult) {
        sb.AppendLine("== " + Loc.T("sec_bench") + " ==");
        // Lists every item that has a result, failed ones included, unlike ToListing.
        foreach (BenchItem b in bench.Items)
          if (b.Result != null) sb.AppendLine(("  " + Loc.X(b.Name) + ":").PadRight(36) + Loc.X(b.Result));
        sb.AppendLine();
      }
      sb.AppendLine(Loc.T("rep_made"));
      sb.AppendLine(Loc.T("copyright", DateTime.Now.Year));
      return sb.ToString();
    }
  }
}
