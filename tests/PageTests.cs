/*
 * Renders a sample report at a narrow width and a wide width, then checks the geometry that
 * Renderer.Render returns: the bitmap size, the card and footer rectangles, and where the bench
 * card sits.
 */
using System;
using System.Linq;
using Xunit;

namespace AtlasNebula.Tests
{
    public class PageTests
    {
        private static Report Sample()
        {
            // Five identical CPU sections with header, key-value, bar and note rows, plus a
            // laptop-only battery section, a summary and one issue.
            Report r = new Report { DeviceTitle = "Acme Book 14", IsLaptop = true };
            for (int i = 0; i < 5; i++)
            {
                Section s = new Section(Loc.K("sec_cpu"), "cpu");
                s.Header("Header " + i, Loc.K("healthy"), Level.Good).KV(Loc.K("cores_threads"), "8 / 16").Bar(Loc.K("load"), "40%", 40, Level.Info).Note(Loc.K("or_note"));
                r.Sections.Add(s);
            }
            r.Sections.Add(new Section(Loc.K("sec_bat"), "battery") { LaptopOnly = true }.KV(Loc.K("wear"), "11%"));
            r.Summaries.Add(new Summary { Icon = "cpu", Label = Loc.K("sec_cpu"), Value = "Core i7" });
            r.Issues.Add(new Issue { Text = Loc.K("iss_full", "C:"), Penalty = 5, Level = Level.Warn });
            return r;
        }

        [Theory]
        [InlineData(600, false)]
        [InlineData(1280, true)]
        public void Page_RendersNarrowAndWideLayouts_AsTallAsMeasured(int width, bool wide)
        {
            // Set here because this test builds no Machine, which would otherwise set the
            // language.
            Loc.Set(0);
            Renderer.PageResult p = Renderer.Render(Sample(), true, width, 1f, null, null, false, Renderer.Mode.Window, null);
            Assert.Equal(width, p.Bitmap.Width);
            // The footer ends 23 px below the copyright line, and the bitmap ends with it.
            Assert.Equal(Math.Ceiling(p.LinkRect.Bottom + 23), p.Bitmap.Height, 0);
            Assert.True(p.Cards.All(c => c.Bottom <= p.LinkRect.Top));
            // Narrow: the bench card spans the page under the status card; wide: it sits beside it.
            Assert.Equal(wide, p.BenchRect.X > width / 2f);
            // The bench card's right edge is 22 px from the page edge when the layout is wide and
            // 16 px when it is narrow.
            Assert.Equal(wide ? width - 22f : width - 16f, p.BenchRect.Right, 0);
            // When wide, some card shares the bench card's top and lies to its left. When narrow,
            // a card of the same width sits below the speed card and above the bench card.
            if (wide) Assert.Contains(p.Cards, c => c.Y == p.BenchRect.Y && c.Right < p.BenchRect.X);
            else Assert.Contains(p.Cards, c => c.Width == p.BenchRect.Width && c.Bottom < p.BenchRect.Y && c.Y > p.SpeedRect.Bottom);
        }
    }
}
