/*
 * Turns raw numbers into short localized display strings: memory sizes in binary units, disk sizes
 * in decimal units, plain numbers, percentages, power-on hours and elapsed spans, all formatted
 * and labeled through Loc.
 */
using System;

namespace AtlasNebula {

  static class Fmt {

    public static string Size(double bytes) {
      // Zero or negative input returns null so callers can drop the row; from 1000 binary
      // gigabytes up it switches to TB, e.g. 8 GiB gives 8 GB and 1.5e12 bytes gives about 1.36
      // TB.
      if (bytes <= 0) return null;
      const double kb = 1024, mb = kb * 1024, gb = mb * 1024, tb = gb * 1024;
      if (bytes / gb >= 1000) return Loc.N(bytes / tb, bytes / tb >= 10 ? "0" : "0.##") + " " + Loc.K("TB");
      if (bytes >= gb) return Loc.N(bytes / gb, bytes / gb >= 100 ? "0" : "0.#") + " " + Loc.K("GB");
      return Loc.N(bytes / mb, "0") + " " + Loc.K("MB");
    }

    // disky se v GB a TB počítají po 1000 (na rozdíl od RAM)
    public static string DiskSize(double bytes) {
      if (bytes <= 0) return null;
      const double dgb = 1e9, dtb = 1e12;
      if (bytes / dgb < 1000) return Loc.N(bytes / dgb, "0") + " " + Loc.K("GB");
      return Loc.N(bytes / dtb, "0.##") + " " + Loc.K("TB");
    }
    public static string Num(double n, string f = "#,0") { return Loc.N(n, f); }
    public static string Pct(double p) { return Loc.N(p, "0") + "%"; }
    public static string Unit(double v, string fmt, string unit) { return Loc.N(v, fmt) + " " + Loc.K(unit); }

    public static string Hours(long h) {
      if (h < 0) return null;
      // Under 48 hours shows hours only, under 730 days adds days, beyond that adds years: 30000 h
      // is 1250 days, about 3.4 years.
      if (h < 48) return Loc.K("hours", Num(h));
      double days = h / 24.0;
      if (days < 730) return Loc.K("hours_days", Num(h), Num(days));
      return Loc.K("hours_years", Num(h), Loc.N(days / 365.0, "0.#"));
    }
    public static string Span(TimeSpan t) {
      if (t.TotalDays >= 1) return Loc.K("span_d", (int)t.TotalDays, t.Hours, t.Minutes);
      if (t.TotalHours >= 1) return Loc.K("span_h", t.Hours, t.Minutes);
      // Spans shorter than a minute still read as one minute.
      return Loc.K("span_m", Math.Max(1, t.Minutes));
    }
  }
}
