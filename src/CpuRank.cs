/*
 * Maps a CPU name to an entry in a fixed table of laptop CPUs by substring match, and uses it to
 * report a launch year, a maximum memory speed and a ranked bar chart. Find is the shared lookup.
 * Year and AddChart both start from it, and Year falls back to regex parsing of the model number
 * when the table has no match, while MaxMemMts works from regexes alone. AddChart compares the
 * matched entry against the highest-scoring entries flagged Top. It writes a header, bars, a level
 * line and a note into the given Section, in that order.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace AtlasNebula {
    internal static class CpuRank {
        private sealed class Entry {
            public string Key;
            /// <summary>
            /// Score is the value charted and compared in AddChart; Year is returned directly by
            /// Year() when the name matches this entry.
            /// </summary>
            public int Score, Year;
            /// <summary>
            /// Exact drops the ≈ prefix on the user's bar; Top makes the entry a candidate for the
            /// reference bars in AddChart.
            /// </summary>
            public bool Exact, Top;
        }

        // Fixed performance ladder of mobile CPUs. Exact entries carry measured scores, the rest
        // are estimates. Lookup picks the longest key found in the CPU name.
        private static Entry E(string key, int score, int year, bool exact = false, bool top = false) {
            return new Entry { Key = key, Score = score, Year = year, Exact = exact, Top = top };
        }

        /// <summary>
        /// Row order does not matter: Find scans every row and keeps the longest matching key, and
        /// AddChart sorts by score itself. Keys are matched as case-insensitive substrings, so a
        /// new row must be spelled as it appears inside the CPU name, with single spaces.
        /// </summary>
        private static readonly Entry[] Table = new[] {
            // key                          score   year  exact  top
            E("Ryzen 9 9955HX3D",           62674,  2025,  true,  true),
            E("Ultra 9 290HX Plus",         59439,  2026,  true,  true),
            E("Ultra 9 285HX",              56877,  2025,  true,  true),
            E("Ryzen 9 9955HX",             56180,  2025,  true,  true),
            E("Ultra 9 275HX",              55764,  2025,  true,  true),
            E("Ryzen AI Max+ 395",          54939,  2025,  true,  true),
            E("Ryzen AI Max+ PRO 395",      51502,  2025,  true,  true),
            E("Ryzen 9 9850HX",             51722,  2025,  true,  true),
            E("Ryzen 9 8945HX",             51434,  2024,  true,  true),
            E("Ryzen 9 8940HX",             49697,  2024,  true,  true),
            E("Ultra 7 270HX Plus",         48270,  2026,  true,  false),
            E("Ultra 7 255HX",              48222,  2025,  true,  false),
            E("Ryzen 9 7945HX3D",           56000,  2023),
            E("Ryzen 9 7945HX",             55000,  2023),
            E("Ryzen 9 7845HX",             43000,  2023),
            E("Ryzen 7 7745HX",             35000,  2023),
            E("Ryzen 9 7940HS",             30500,  2023),
            E("Ryzen 7 7840HS",             29500,  2023),
            E("Ryzen 7 7840U",              24000,  2023),
            E("Ryzen 7 7735HS",             20500,  2023),
            E("Ryzen 5 7640HS",             24500,  2023),
            E("Ryzen 5 7535HS",             17500,  2023),
            E("Ryzen 7 8845HS",             29500,  2024),
            E("Ryzen 5 8645HS",             24500,  2024),
            E("Ryzen AI 9 HX 370",          35000,  2024),
            E("Ryzen AI 7 350",             26000,  2025),
            E("Ryzen 9 6900HX",             24500,  2022),
            E("Ryzen 7 6800H",              22500,  2022),
            E("Ryzen 5 6600H",              17500,  2022),
            E("Ryzen 9 5900HX",             24000,  2021),
            E("Ryzen 7 5800H",              20000,  2021),
            E("Ryzen 5 5600H",              17000,  2021),
            E("Ryzen 7 4800H",              17500,  2020),
            E("Ryzen 5 4600H",              14000,  2020),
            E("i9-14900HX",                 47000,  2024),
            E("i9-13980HX",                 46500,  2023),
            E("i9-13950HX",                 45500,  2023),
            E("i9-13900HX",                 45500,  2023),
            E("i7-14700HX",                 41000,  2024),
            E("i7-13700HX",                 38500,  2023),
            E("i5-14500HX",                 33000,  2024),
            E("i5-13500HX",                 31500,  2023),
            E("i9-13900H",                  29500,  2023),
            E("i7-13700H",                  28500,  2023),
            E("i5-13500H",                  23500,  2023),
            E("i7-13620H",                  25000,  2023),
            E("i7-12700H",                  26500,  2022),
            E("i7-12650H",                  24500,  2022),
            E("i5-12500H",                  21500,  2022),
            E("i5-12450H",                  17500,  2022),
            E("i9-12900H",                  28500,  2022),
            E("i7-11800H",                  20500,  2021),
            E("i5-11400H",                  16000,  2021),
            E("i7-11370H",                  11500,  2021),
            E("i7-10750H",                  12500,  2020),
            E("i5-10300H",                  8500,   2020),
            E("i5-9300H",                   8000,   2019),
            E("i7-1360P",                   20500,  2023),
            E("i7-1355U",                   14500,  2023),
            E("i5-1335U",                   13500,  2023),
            E("i7-1260P",                   19500,  2022),
            E("i7-1165G7",                  10500,  2020),
            E("Ultra 9 185H",               28500,  2024),
            E("Ultra 7 155H",               25500,  2024),
            E("Ultra 5 125H",               21500,  2024),
            E("Ultra 7 258V",               17000,  2024),
            E("Ultra 7 165H",               26000,  2024),
        };
        private static Entry Find(string name) {
            if (string.IsNullOrEmpty(name)) return null;
            // Collapses runs of whitespace to one space so multi-word keys like "Ryzen 9 7945HX"
            // still match names with tabs or doubled spaces.
            var n = Regex.Replace(name, @"\s+", " ");
            Entry best = null;
            int bestLen = 0;
            foreach (var e in Table) {
                int idx = n.IndexOf(e.Key, StringComparison.OrdinalIgnoreCase);
                if (idx < 0) continue;
                // a key must end on a word boundary (keys ending in "Plus" excepted) and start on one
                int end = idx + e.Key.Length;
                // Trailing boundary: "Ryzen 9 7945HX" inside "Ryzen 9 7945HX3D" is followed by '3'
                // and rejected, as is "i7-13700H" inside "i7-13700HX". Keys ending in Plus are
                // exempt, so a letter or digit directly after them still counts as a match.
                if (end < n.Length && char.IsLetterOrDigit(n[end]) && !e.Key.EndsWith("Plus", StringComparison.OrdinalIgnoreCase)) continue;
                // Leading boundary: the character before the key must not be a letter or digit.
                if (idx > 0 && char.IsLetterOrDigit(n[idx - 1])) continue;
                // Ties keep the earlier row, since only a strictly longer key replaces the current
                // best.
                if (e.Key.Length > bestLen) { best = e; bestLen = e.Key.Length; }
            }
            // Null when no key matches or the name is null or empty.
            return best;
        }

        /// <summary>Launch year from the CPU name alone.</summary>
        public static int Year(string name) {
            var e = Find(name);
            if (e != null) return e.Year;
            if (string.IsNullOrEmpty(name)) return 0;
            // unknown branding: the model number itself carries it
            var m = Regex.Match(name, @"Core\(TM\)\s*(?:i[3579]|[3579])-(\d{4,5})");
            if (!m.Success) m = Regex.Match(name, @"i[3579]-(\d{4,5})");
            if (m.Success) {
                // Five-digit numbers and four-digit numbers starting with 1 take two digits as the
                // generation, the rest one: "10750" → 10, "1165" → 11, "8750" → 8.
                int gen = m.Groups[1].Value.Length == 5 || m.Groups[1].Value[0] == '1' ? int.Parse(m.Groups[1].Value.Substring(0, 2)) : int.Parse(m.Groups[1].Value.Substring(0, 1));
                // For example "4700" → gen 4 → 2013.
                if (m.Groups[1].Value.Length == 4 && gen < 6) return 2009 + gen;   // 2nd-5th gen
                // So gen 8 → 2017 and gen 11 → 2020.
                if (gen >= 6 && gen <= 12) return 2009 + gen;                      // 6th-12th gen
                // From gen 13 the offset is 2010: "13420" → 13 → 2023. Any other generation falls
                // through to the later patterns.
                if (gen >= 13 && gen <= 15) return 2010 + gen;                     // 13th-15th gen
            }
            m = Regex.Match(name, @"Ultra\s*[3579]\s*(\d)\d\d");                    // Intel Core Ultra laptop parts
            if (m.Success) return m.Groups[1].Value == "1" ? 2024 : 2025;           // 1xx = 2024, later series = 2025
            m = Regex.Match(name, @"Ryzen\s*(?:AI\s*)?[3579]?\s*(?:HX\s*)?(\d)\d{3}");   // AMD, excludes "Ryzen AI"
            // Example: "Ryzen 7 5800H" captures 5 → 2021. Any name containing "AI" in any case
            // skips this step and gets 0.
            if (m.Success && name.IndexOf("AI", StringComparison.OrdinalIgnoreCase) < 0) return 2016 + int.Parse(m.Groups[1].Value);
            // 0 means the year could not be determined.
            return 0;
        }

        /// <summary>Max memory MT/s by CPU model; 0 when unknown.</summary>
        public static int MaxMemMts(string name) {
            if (string.IsNullOrEmpty(name)) return 0;
            // Only Ryzen 7000-series numbers are inspected here. The suffix needs a word boundary
            // after it, so "7945HX" is captured as HX and "7945HX3D" as HX3D.
            var q = Regex.Match(name, @"Ryzen\s*[3579]\s*(7\d\d\d)(HS|H|U|HX3D|HX)\b");
            if (q.Success) {
                string block = q.Groups[1].Value, suf = q.Groups[2].Value;
                // Third digit 4 and fourth 0 with an H or HS suffix, e.g. 7840HS or 7940HS, gives
                // 5600; a U part such as 7840U matches neither rule and falls through.
                if (block[2] == '4' && block[3] == '0' && (suf == "HS" || suf == "H")) return 5600;
                // HX or HX3D with third digit 4, e.g. 7945HX, gives 5200.
                if (suf.StartsWith("HX") && block[2] == '4') return 5200;
            }
            // Intel 13th/14th gen HX parts, e.g. i9-13900HX, give 5600; the H rule below needs a
            // word boundary after H, so it does not also catch HX.
            if (Regex.IsMatch(name, @"i[579]-1[34]\d{3}HX")) return 5600;
            if (Regex.IsMatch(name, @"i[579]-13\d{3}H\b")) return 5200;
            // Core Ultra 1xx and 2xx numbers give 5600.
            if (Regex.IsMatch(name, @"Ultra\s*[579]\s*(1\d\d|2\d\d)HX?")) return 5600;
            return 0;
        }

        /// <summary>"Your CPU against the world" — the snapshot CPU placed in the fixed score ladder.
        /// Exact matches are measured; the rest are estimates.
        /// Shown as ≈ percentage + relative ranking (today's top = 100).</summary>
        public static void AddChart(Section s, string cpuName) {
            // No chart at all when the name is not in the table.
            var me = Find(cpuName);
            if (me == null) return;
            // Reference ladder: at most ten Top entries, highest score first.
            var sorted = Table.Where(x => x.Top).OrderByDescending(x => x.Score).Take(10).ToList();
            // Bars are scaled to the larger of the top reference score and the user's score, so no
            // bar exceeds 100.
            double max = Math.Max(sorted[0].Score, me.Score);
            s.Header(Loc.K("cpu_cmp"), null, Level.Info);
            bool placed = false;
            // Draws the user's bar in the Good level and records that it was drawn.
            Action show = () => {
                s.Bar(Loc.K("cpu_you", me.Key), (me.Exact ? "" : "≈ ") + Fmt.Num(me.Score, "#,0"), me.Score * 100.0 / max, Level.Good);
                placed = true;
            };
            foreach (var x in sorted) {
                // When the user's entry is not one of the reference bars, its bar is inserted
                // before the first reference it equals or beats; placed stops a second insertion.
                if (!placed && me.Score >= x.Score && !sorted.Contains(me)) show();
                // When it is one of them, it is drawn once at its own sorted position in place of
                // a plain reference bar.
                if (ReferenceEquals(x, me)) show();
                else s.Bar(Pretty(x.Key), Fmt.Num(x.Score, "#,0"), x.Score * 100.0 / max, Level.Info);
            }
            // A score below every reference puts the user's bar last.
            if (!placed) show();
            // Rank counts only strictly higher reference scores, so with ten references a CPU
            // below all of them gets rank 11 and the percentage wording instead of the top-ten
            // wording.
            int rank = sorted.Count(x => x.Score > me.Score) + 1;
            // Percentage is against the top reference score, not max. Example: 28500 against 62674
            // gives about 45, shown in the Info level; 60 and above is Good, below 30 is Warn.
            double pct = me.Score * 100.0 / sorted[0].Score;
            s.KV(Loc.K("cpu_level"), rank <= 10 ? Loc.K("cpu_level_top", rank, Fmt.Num(pct, "0")) : Loc.K("cpu_level_pct", Fmt.Num(pct, "0")), pct >= 60 ? Level.Good : pct >= 30 ? Level.Info : Level.Warn);
            s.Note(Loc.K("cpu_cmp_note"), Level.None);
        }

        private static string Pretty(string key) {
            // Intel keys such as "i9-14900HX" fall through and are shown unchanged.
            if (key.StartsWith("Ultra")) return "Core " + key;
            if (key.StartsWith("Ryzen")) return "AMD " + key;
            return key;
        }
    }
}
