using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace AtlasNebula.Tests
{
    /// <summary>What the window's actions produce from a scanned report.</summary>
    public class ActionTests
    {
        [Fact]
        public void ReportText_HoldsScoreSectionsAndBenchLines()
        {
            using (Machine m = Machine.Laptop())
            {
                Report r = Collector.Scan(k => { });
                BenchState b = new BenchState();
                b["ram"].Finish(Fmt.Unit(12.5, "0.0", "gb_s"), Level.Good);
                string text = r.Localized().ToText(true, b, null, null);
                Assert.StartsWith(Loc.T("rep_title"), text);
                Assert.Contains(Loc.T("rep_health") + ": " + r.Score(true) + "/100", text);
                Assert.Contains("== " + Loc.T("sec_ram") + " ==", text);
                Assert.Contains("== " + Loc.T("sec_bat") + " ==", text);
                Assert.Contains("  " + Loc.T("bn_ram") + ":", text);
                Assert.Contains("12.5 GB/s", text);
            }
        }

        [Fact]
        public void Listing_HoldsTheListingLinesInOrder_AndTheFooter()
        {
            using (Machine m = Machine.Laptop())
            {
                string text = Collector.Scan(k => { }).Localized().ToListing(true, new BenchState());
                string[] lines = text.Split('\n').Select(x => x.TrimEnd('\r')).ToArray();
                Assert.Equal("Acme Book 14", lines[0]);
                int cpu = Array.FindIndex(lines, l => l.StartsWith("• " + Loc.T("li_cpu") + ": 12th Gen Intel Core i7-12700H"));
                int ram = Array.FindIndex(lines, l => l.StartsWith("• " + Loc.T("li_ram") + ": 16 GB"));
                int bat = Array.FindIndex(lines, l => l.StartsWith("• " + Loc.T("li_bat") + ": " + Loc.T("li_bat_v", "94%")));
                Assert.True(cpu > 0 && ram > cpu && bat > ram, text);
                Assert.StartsWith("Checked with Atlas Nebula", lines.Last());
            }
        }

        [Fact]
        public void Language_IsSavedAndDetectedAtTheNextStart()
        {
            MethodInfo detect = typeof(Loc).GetMethod("Detect", BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                Loc.Set(3);
                Loc.Save();
                Loc.Set(0);
                Assert.Equal(3, (int)detect.Invoke(null, null));
                Loc.Set(3);
                Assert.Equal("BERICHT", Loc.T("btn_txt"));
            }
            finally { Loc.Set(0); Loc.Save(); }
        }

        [Theory]
        [InlineData(1280, 0, true)]
        [InlineData(420, 4, false)]
        public void Bar_KeepsEveryPillInTheWindow_InRowsThatTheBarCovers(int width, int lang, bool oneRow)
        {
            Loc.Set(lang);
            try
            {
                using (MainForm f = new MainForm { Width = width })
                using (Bitmap b = new Bitmap(width, 400))
                using (Graphics g = Graphics.FromImage(b))
                {
                    const BindingFlags all = BindingFlags.NonPublic | BindingFlags.Instance;
                    typeof(MainForm).GetMethod("OnPaint", all).Invoke(f, new object[] { new PaintEventArgs(g, new Rectangle(0, 0, width, 400)) });
                    var tools = (Dictionary<string, RectangleF>)typeof(MainForm).GetField("tools", all).GetValue(f);
                    int barH = (int)typeof(MainForm).GetProperty("BarH", all).GetValue(f);
                    Assert.Equal(7 + Loc.Labels.Length, tools.Count);
                    Assert.All(tools.Values, r => Assert.True(r.X >= 0 && r.Right <= f.ClientSize.Width - f.Controls[0].Width, r.ToString()));
                    Assert.Equal(barH, tools.Values.Max(r => r.Bottom) + 9, 0);
                    Assert.Equal(oneRow, barH == 44);
                }
            }
            finally { Loc.Set(0); }
        }

        [Fact]
        public void Mode_ChangesScoreSectionsAndSummaries()
        {
            using (Machine m = Machine.Laptop())
            {
                m.Acpi("BatteryFullChargedCapacity", "FullChargedCapacity : uint32 = 20000");
                Report r = Collector.Scan(k => { }).Localized();
                Assert.True(r.Score(true) < r.Score(false));
                Assert.Contains("== " + Loc.T("sec_bat") + " ==", r.ToText(true));
                Assert.DoesNotContain("== " + Loc.T("sec_bat") + " ==", r.ToText(false));
                Assert.DoesNotContain(Loc.T("li_bat"), r.ToListing(false));
                Assert.Equal(Report.Verdict(r.Score(false)), Loc.T("v_excellent"));
            }
        }
    }
}
