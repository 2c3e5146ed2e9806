/*
 * Turns one drive's health readings into a section of report rows and returns a single verdict for
 * that drive. Build first works out the overall level from NVMe warning bits and spare, or from
 * SATA attribute thresholds, then from remaining life and temperature. Only after that does it
 * write the header, so the header shows the final verdict. It then writes the detail rows, the
 * SATA attribute table and any issues, and adds a history line to the shared report listing.
 * Negative readings mean unknown and hide their rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AtlasNebula
{
    static class SsdHealth
    {
        // Emits the verdict header and per-drive rows, and adds any issues and a listing entry to the report.
        // Returns the drive's overall health.
        public static Level Build(Section s, Report r, string name, string firmware, string serial,
                                  DriveHealth h, string model)
        {
            // overall only ever escalates: Bad sticks once set, Warn applies only while not Bad,
            // and Good or Info passed to raise change nothing.
            Level overall = Level.Good;
            var crit = new List<string>();
            Action<Level> raise = lv => { if (lv == Level.Bad) overall = Level.Bad; else if (lv == Level.Warn && overall != Level.Bad) overall = Level.Warn; };

            // Remaining life is 100 minus the used percent, clamped at 0, so 25 used gives 75 and
            // 120 used gives 0; a negative reading yields -1, meaning unknown.
            double left = h.PercentUsed >= 0 ? Math.Max(0, 100 - Math.Min(100, h.PercentUsed)) : -1;

            if (h.Nvme)
            {
                // Each set warning bit adds its localized label to crit, which later feeds both
                // the warnings row and the report issue.
                if ((h.CriticalWarning & 0x01) != 0) { crit.Add(Loc.K("cw_spare")); raise(Level.Bad); }
                if ((h.CriticalWarning & 0x02) != 0) { crit.Add(Loc.K("cw_temp")); raise(Level.Warn); }
                if ((h.CriticalWarning & 0x04) != 0) { crit.Add(Loc.K("cw_rel")); raise(Level.Bad); }
                if ((h.CriticalWarning & 0x08) != 0) { crit.Add(Loc.K("cw_ro")); raise(Level.Bad); }
                if ((h.CriticalWarning & 0x10) != 0) { crit.Add(Loc.K("cw_vol")); raise(Level.Warn); }
                // Spare at or below its threshold counts only when a positive threshold was
                // reported.
                if (h.SparePct >= 0 && h.SpareThreshold > 0 && h.SparePct <= h.SpareThreshold) raise(Level.Bad);
                if (h.MediaErrors > 0) raise(Level.Warn);
            }
            else
            {
                foreach (var a in h.Attrs)
                {
                    // A normalized value at or below a nonzero threshold is Bad; attribute 5 is
                    // excused from the critical-raw rule and warns only above 10, so raw 8 leaves
                    // the verdict alone.
                    if (a.Threshold > 0 && a.Value <= a.Threshold) raise(Level.Bad);
                    else if (Smart.IsCriticalAttr(a.Id) && a.Raw > 0 && a.Id != 5) raise(Level.Warn);
                    else if (a.Id == 5 && a.Raw > 10) raise(Level.Warn);
                }
            }
            // Life bands match the bar and used rows below: 10 or less is Bad, 30 or less is Warn.
            if (left >= 0) raise(left <= 10 ? Level.Bad : left <= 30 ? Level.Warn : Level.Good);
            // At 70 °C or above the verdict only warns, although the temperature row below marks
            // that reading Bad.
            if (h.TempC >= 70) raise(Level.Warn);

            s.Header(name, Loc.K(overall == Level.Bad ? "failing" : overall == Level.Warn ? "warning" : "healthy"), overall);

            if (left >= 0)
                s.Bar(Loc.K("ssd_life"), Loc.K("left", Fmt.Pct(left)), left,
                      left <= 10 ? Level.Bad : left <= 30 ? Level.Warn : Level.Good);

            if (h.PowerOnHours > 0)
                s.KV(Loc.K("poh"), Fmt.Hours((long)h.PowerOnHours), Level.Info);
            if (left >= 0)
                s.KV(Loc.K("h_used"), Fmt.Pct(Math.Min(100, h.PercentUsed)),
                    left <= 10 ? Level.Bad : left <= 30 ? Level.Warn : Level.Good);

            if (h.Nvme && h.SparePct >= 0)
                s.KV(Loc.K("h_spare"), h.SpareThreshold > 0 ? Loc.K("h_spare_v", h.SparePct, h.SpareThreshold) : h.SparePct + "%",
                    h.SpareThreshold > 0 && h.SparePct <= h.SpareThreshold ? Level.Bad : h.SparePct < 50 ? Level.Warn : Level.Good);

            if (h.TempC > 0)
            {
                string tv = Loc.N(h.TempC, "0") + " °C";
                // Individual sensor readings are appended only when there is more than one.
                if (h.Sensors.Count > 1)
                    tv += "  (" + string.Join(" / ", h.Sensors.Select(x => Loc.N(x, "0"))) + ")";
                s.KV(Loc.K("temperature"), tv, h.TempC >= 70 ? Level.Bad : h.TempC >= 55 ? Level.Warn : Level.Good);
            }

            if (h.BytesWritten >= 0) s.KV(Loc.K("h_written"), (h.WrittenIsEstimate ? "≈ " : "") + Fmt.Size(h.BytesWritten));
            if (h.BytesRead >= 0) s.KV(Loc.K("h_read"), Fmt.Size(h.BytesRead));
            if (h.PowerCycles > 0) s.KV(Loc.K("h_cycles"), Fmt.Num(h.PowerCycles, "#,0"));

            // NVMe drives always show unsafe shutdowns, even zero; SATA drives show them only when
            // counted.
            if (h.Nvme || h.UnsafeShutdowns > 0) s.KV(Loc.K("h_unsafe"), Fmt.Num(h.UnsafeShutdowns, "#,0"));

            if (h.Nvme)
            {
                s.KV(Loc.K("h_media"), h.MediaErrors == 0 ? Loc.K("none") : Fmt.Num(h.MediaErrors, "#,0"),
                    h.MediaErrors == 0 ? Level.Good : Level.Bad);
                s.KV(Loc.K("h_errlog"), h.ErrorLogEntries == 0 ? Loc.K("none") : Fmt.Num(h.ErrorLogEntries, "#,0"));
                s.KV(Loc.K("h_crit"), crit.Count == 0 ? Loc.K("none") : string.Join(", ", crit),
                    crit.Count == 0 ? Level.Good : Level.Bad);
                if (h.WarnTempMinutes > 0 || h.CritTempMinutes > 0)
                    s.KV(Loc.K("h_tempwarn"), Loc.K("h_tempwarn_v", Fmt.Num(h.WarnTempMinutes, "#,0"), Fmt.Num(h.CritTempMinutes, "#,0")),
                        h.CritTempMinutes > 0 ? Level.Bad : Level.Warn);
            }

            // How hard the drive has been driven, and — once there's a wear figure to extrapolate from —
            // what that means in years if it keeps up at this rate.
            if (h.BytesWritten > 0 && h.PowerOnHours >= 24)
                s.KV(Loc.K("h_daily"), Fmt.Size(h.BytesWritten / (h.PowerOnHours / 24.0)));
            if (h.PercentUsed >= 1 && h.PercentUsed < 100 && h.PowerOnHours >= 48)
            {
                // Hours per percent used, times the percent left, over 8766 hours a year: 8766
                // hours at 10 used gives 8766·90/10/8766 = 9 years.
                double years = h.PowerOnHours * (100.0 - h.PercentUsed) / h.PercentUsed / 8766.0;
                // Estimates beyond 30 years are capped; below 10 they keep one decimal.
                s.KV(Loc.K("h_est"), years > 30 ? Loc.K("h_est_long", 30) : Loc.K("h_est_v", Loc.N(years, years < 10 ? "0.#" : "0")));
            }

            if (!string.IsNullOrWhiteSpace(firmware)) s.KV(Loc.K("h_firmware"), firmware.Trim());
            // Serials are trimmed of whitespace, then of leading or trailing dots and underscores.
            if (!string.IsNullOrWhiteSpace(serial)) s.KV(Loc.K("h_serial"), serial.Trim().Trim('.', '_'));

            // SATA: show the raw attribute table rather than only the verdict.
            if (!h.Nvme && h.Attrs.Count > 0)
            {
                s.Header(Loc.K("h_smart"), null, Level.Info);
                foreach (var a in h.Attrs.OrderBy(x => x.Id))
                {
                    string nm = Smart.AttrName(a.Id) ?? ("Attribute " + a.Id);
                    Level lv = Level.None;
                    if (a.Threshold > 0 && a.Value <= a.Threshold) lv = Level.Bad;
                    else if (Smart.IsCriticalAttr(a.Id)) lv = a.Raw == 0 ? Level.Good : a.Id == 5 && a.Raw <= 10 ? Level.Warn : Level.Bad;
                    s.KV(a.Id.ToString("00") + "  " + nm,
                        Loc.K(a.Threshold > 0 ? "h_attr_v" : "h_attr_n", a.Value, a.Worst, a.Threshold, a.Raw), lv);
                }
            }

            // Both issues carry penalties and are added only when there is something to report.
            if (crit.Count > 0)
                r.Issues.Add(new Issue { Text = Loc.K("iss_ssd_crit", name, string.Join(", ", crit)), Penalty = 20, Level = Level.Bad });
            if (h.Nvme && h.MediaErrors > 0)
                r.Issues.Add(new Issue { Text = Loc.K("iss_disk_err", name, h.MediaErrors), Penalty = 15, Level = Level.Bad });

            // The history entry needs a written figure and some powered-on time, and sorts into
            // the listing by Order.
            if (h.BytesWritten >= 0 && h.PowerOnHours > 0)
                r.Listing.Add(new Summary { Label = Loc.K("li_ssd_hist"),
                    Value = Loc.K("li_hist", Fmt.Size(h.BytesWritten), Fmt.Hours((long)h.PowerOnHours), Fmt.Num(h.PowerCycles, "#,0")), Order = 41 });

            return overall;
        }
    }
}
