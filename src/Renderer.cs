/*
 * Renders a report page with GDI+. The page has a header (logo, title, device chip, speed-test
 * row), a status card with a score ring and issue list, a benchmark card, the section cards and a
 * footer. Every builder takes a draw flag, so Render runs Layout twice: first on a throwaway 4×4
 * bitmap to total the page height, then on the real bitmap to paint at the same coordinates.
 * During the painting pass, fields collect the rectangles of cards, the bench block, the speed
 * row, live rows and the footer link, and Render copies them into a PageResult. Sizes are design
 * units multiplied by the scale S.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;

namespace AtlasNebula
{
    /// <summary>
    /// One instance lives only for a single Render call: it owns the scaled fonts and string
    /// formats, and layout state accumulates in its fields during the drawing pass.
    /// </summary>
    internal sealed class Renderer : IDisposable
    {
        /// <summary>
        /// Window leaves the speed row and the live rows as glass holes for the caller to fill;
        /// Snapshot paints them into the bitmap.
        /// </summary>
        public enum Mode { Window, Snapshot }
        /// <summary>
        /// S multiplies every design-unit size through P; W is the page width in pixels and decides
        /// the wide/narrow layout against P(760).
        /// </summary>
        private readonly float S, W;
        /// <summary>
        /// Fonts are created once per renderer at sizes already multiplied by S and are all
        /// released in Dispose.
        /// </summary>
        private readonly Font fTitle, fSub, fSection, fHeader, fLabel, fValue, fBadge, fNote, fScore, fScoreSub, fSumLabel, fSumValue, fFoot, fChip;
        /// <summary>
        /// wrap measures and draws multi-line text, one draws single-line text with an ellipsis,
        /// oneR is the right-aligned copy of one, and center is the centered copy of wrap.
        /// </summary>
        private readonly StringFormat wrap, one, oneR, center;
        /// <summary>
        /// Render always sets this to true, which makes CardBg use the more transparent card fill
        /// so the glass image underneath shows through.
        /// </summary>
        private bool glassMode;

        /// <summary>
        /// The localized report, kept so that Row can pass it to DrawLive and LiveHeight can count
        /// cores and sensors while laying out live rows.
        /// </summary>
        private Report report;
        /// <summary>
        /// The glass backdrop image, set only for the drawing pass; CardBg and Hole copy the
        /// matching rectangle from it, and both skip that step while it is null.
        /// </summary>
        private Bitmap glassSrc;
        /// <summary>
        /// live supplies per-core load, clock and sensor values; drawLive is true only in Snapshot
        /// mode, and Row and Hero check it before painting live content.
        /// </summary>
        private LiveState live;
        private bool drawLive;
        /// <summary>
        /// Bench state shown in the bench card; drawBench chooses between painting the card and
        /// leaving a glass hole at benchRect.
        /// </summary>
        private BenchState bench;
        private bool drawBench;
        /// <summary>
        /// benchRect is set by Layout in both passes and linkRect by Footer in the drawing pass;
        /// Render returns them so the caller can place the bench card or detect clicks on the
        /// footer link.
        /// </summary>
        private RectangleF benchRect, linkRect;
        private SpeedState speed;
        private RectangleF speedRect;
        /// <summary>
        /// Every card or hole rectangle painted in the drawing pass, in painting order.
        /// </summary>
        private readonly List<RectangleF> cardRects = new List<RectangleF>();
        /// <summary>
        /// Live row rectangles keyed by the row label ("cores", "temps"); a later row with the same
        /// label replaces the earlier entry.
        /// </summary>
        private readonly Dictionary<string, RectangleF> liveRects = new Dictionary<string, RectangleF>();
        /// <summary>
        /// What Render hands back: the bitmap plus every rectangle recorded during the drawing
        /// pass, copied out so they stay valid after the renderer is disposed.
        /// </summary>
        public sealed class PageResult
        {
            public Bitmap Bitmap;
            public RectangleF BenchRect, LinkRect, SpeedRect;
            public List<RectangleF> Cards = new List<RectangleF>();
            public Dictionary<string, RectangleF> Live = new Dictionary<string, RectangleF>();
        }

        /// <summary>
        /// Builds every font at its design size times S; with scale 2, for example, fTitle is 62
        /// units and fBadge is 19.
        /// </summary>
        public Renderer(float width, float scale)
        {
            W = width; S = scale;
            fTitle = Theme.F(Theme.Brand, 31f * S, false);
            fSub = Theme.F(Theme.Body, 11f * S, true);
            fSection = Theme.FD(13.5f * S);
            fHeader = Theme.F(Theme.Body, 15f * S, true);
            fLabel = Theme.F(Theme.Body, 12.5f * S, false);
            fValue = Theme.F(Theme.Body, 13f * S, true);
            fBadge = Theme.F(Theme.Body, 9.5f * S, true);
            fNote = Theme.F(Theme.Body, 12f * S, false);
            fScore = Theme.F(Theme.Brand, 40f * S, false);
            fScoreSub = Theme.F(Theme.Body, 12f * S, true);
            fSumLabel = Theme.F(Theme.Body, 9.5f * S, true);
            fSumValue = Theme.F(Theme.Body, 13f * S, true);
            fFoot = Theme.F(Theme.Body, 11f * S, false);
            fChip = Theme.F(Theme.Body, 12.5f * S, true);
            // Trailing spaces are measured so that per-character measuring in MeasureTracked and
            // DrawTracked counts a space's width instead of zero.
            wrap = new StringFormat(StringFormat.GenericTypographic);
            wrap.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            wrap.Trimming = StringTrimming.Word;
            // Single-line format: NoWrap plus ellipsis trimming cuts text that overflows its
            // rectangle.
            one = new StringFormat(StringFormat.GenericTypographic) { Trimming = StringTrimming.EllipsisCharacter };
            one.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            // oneR and center are built from one and wrap, so they keep those flags and change
            // only the alignment.
            oneR = new StringFormat(one) { Alignment = StringAlignment.Far };
            center = new StringFormat(wrap) { Alignment = StringAlignment.Center };
        }

        /// <summary>
        /// Releases all fourteen fonts and the four string formats created in the constructor;
        /// Render calls it through its using block.
        /// </summary>
        public void Dispose()
        {
            foreach (Font f in new Font[] { fTitle, fSub, fSection, fHeader, fLabel, fValue, fBadge, fNote, fScore, fScoreSub, fSumLabel, fSumValue, fFoot, fChip })
                f.Dispose();
            wrap.Dispose(); one.Dispose(); oneR.Dispose(); center.Dispose();
        }

        /// <summary>
        /// Scales a design value to pixels: with S = 1.5, P(16) is 24.
        /// </summary>
        private float P(float v) { return v * S; }

        /// <summary>
        /// Shortest entry point: no BenchState is passed and drawBench is true, so the bench card
        /// is painted with default state and the page is rendered in Snapshot mode.
        /// </summary>
        public static Bitmap RenderPage(Report raw, bool laptop, int width, float scale, DateTime? clock = null)
        {
            RectangleF b;
            return RenderPage(raw, laptop, width, scale, clock, null, true, out b);
        }

        /// <summary>
        /// Passing drawBench also selects the mode: true gives Snapshot (everything painted in),
        /// false gives Window (holes left for the speed row and live rows). Only the bench
        /// rectangle comes back here.
        /// </summary>
        public static Bitmap RenderPage(Report raw, bool laptop, int width, float scale, DateTime? clock, BenchState bench, bool drawBench, out RectangleF benchRect)
        {
            PageResult r = Render(raw, laptop, width, scale, clock, bench, drawBench, drawBench ? Mode.Snapshot : Mode.Window, null, null);
            benchRect = r.BenchRect;
            return r.Bitmap;
        }

        /// <summary>
        /// Full entry point. Null bench or speed are replaced with fresh default states, so the
        /// card builders never see null; live may stay null, in which case cores and sensors show
        /// "—" placeholders.
        /// </summary>
        public static PageResult Render(Report raw, bool laptop, int width, float scale, DateTime? clock, BenchState bench, bool drawBench, Mode mode, LiveState live, SpeedState speed = null)
        {
            // All layout and drawing works on the result of Localized, not on raw.
            Report r = raw.Localized();
            PageResult res = new PageResult();
            using (Renderer rd = new Renderer(width, scale))
            {
                rd.bench = bench ?? new BenchState();
                rd.drawBench = drawBench;
                rd.live = live;
                rd.speed = speed ?? new SpeedState();
                // Live rows and the speed card are painted only in Snapshot mode; otherwise Row
                // records the live rectangles and Hero leaves the speed row as a hole.
                rd.drawLive = mode == Mode.Snapshot;
                rd.glassMode = true;
                rd.report = r;
                float fullH;
                // Measuring pass: Layout with draw = false returns the total page height without
                // painting, using a tiny bitmap only to get a Graphics for text measurement with
                // the same quality settings.
                using (Bitmap m = new Bitmap(4, 4)) using (Graphics mg = Graphics.FromImage(m)) { Theme.Quality(mg); fullH = rd.Layout(mg, r, laptop, false); }
                // The height is rounded up so that the last fractional pixel row of the footer
                // still fits.
                int H = (int)Math.Ceiling(fullH);
                Bitmap bmp = new Bitmap(width, H, PixelFormat.Format32bppPArgb);
                Bitmap back = null, src = null;
                try
                {
                    // The backdrop is asked for the full page size and a second value capped at
                    // 0.8 × width; for a 1000 × 2400 page that is 800. The two images come back
                    // through out parameters and are disposed in the finally block.
                    Backdrop.MakePage(width, H, Math.Min(H, width * 0.8f), scale, out back, out src);
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        Theme.Quality(g);
                        // Without a backdrop image the page starts fully transparent.
                        if (back != null) g.DrawImageUnscaled(back, 0, 0); else g.Clear(Color.Transparent);
                        // glassSrc must be set before the drawing pass because CardBg and Hole
                        // read it; it points at src, which is disposed right after, so the
                        // renderer must not draw again once this block ends.
                        rd.glassSrc = src;
                        // Both lists are cleared so that only rectangles from this drawing pass
                        // reach the PageResult.
                        rd.cardRects.Clear();
                        rd.liveRects.Clear();
                        // Drawing pass at the same coordinates the measuring pass used, so
                        // contents fill exactly fullH.
                        rd.Layout(g, r, laptop, true);
                        // The clock and calendar are drawn last, over the header, and only when a
                        // time is given.
                        if (clock != null) Widgets(g, width, scale, clock.Value);
                    }
                }
                finally { if (back != null) back.Dispose(); if (src != null) src.Dispose(); }
                // Rectangle fields were filled during the drawing pass; the lists are copied so
                // that the result owns its own collections.
                res.Bitmap = bmp;
                res.BenchRect = rd.benchRect;
                res.LinkRect = rd.linkRect;
                res.SpeedRect = rd.speedRect;
                res.Cards.AddRange(rd.cardRects);
                foreach (var kv in rd.liveRects) res.Live[kv.Key] = kv.Value;
                return res;
            }
        }

        // ---------------------------------------------------------------- Widgets

        // 右上の時計と左上のカレンダー。
        // 狭いウィンドウでは大きさを絞って左右の上端に置く。
        public static void Widgets(Graphics g, float W, float S, DateTime t)
        {
            Func<float, float> P = delegate(float v) { return v * S; };
            // At S = 1, a width of 800 is wide: the clock is 118 across, 40 from the edge,
            // centered 108 from the top. A width of 600 gets a 68-unit clock 14 from the edge and
            // 66 from the top.
            bool wide = W >= P(760f);
            float d = wide ? P(118f) : P(68f);
            float pad = wide ? P(40f) : P(14f);
            float top = wide ? P(108f) : P(66f);
            // The clock center sits d/2 in from the right margin, so with the wide numbers above
            // and W = 800 it lands at x = 800 − 40 − 59 = 701.
            Clock(g, W - pad - d / 2f, top, d, S, t, wide);
            // The calendar mirrors the clock on the left: its box starts at the same margin and
            // shares the clock's vertical center.
            Calendar(g, new RectangleF(pad, top - d / 2f, wide ? P(118f) : P(68f), d), S, t, wide);
        }

        /// <summary>
        /// Draws an analog clock centered at (cx, cy) with diameter d, plus the time as digits
        /// underneath; wide enables minute ticks and thicker strokes.
        /// </summary>
        private static void Clock(Graphics g, float cx, float cy, float d, float S, DateTime t, bool wide)
        {
            Func<float, float> P = delegate(float v) { return v * S; };
            float r = d / 2f;
            using (GraphicsPath gp = new GraphicsPath())
            {
                // Soft halo reaching 1.45 × the radius, fading to transparent at its edge.
                gp.AddEllipse(cx - r * 1.45f, cy - r * 1.45f, r * 2.9f, r * 2.9f);
                using (PathGradientBrush pg = new PathGradientBrush(gp))
                {
                    pg.CenterColor = Theme.A(Theme.Violet, 70);
                    pg.SurroundColors = new Color[] { Theme.A(Theme.Violet, 0) };
                    g.FillPath(pg, gp);
                }
            }
            using (GraphicsPath gp = new GraphicsPath())
            {
                // The face gradient's center is offset up and to the left so that the dial looks
                // lit from that side.
                gp.AddEllipse(cx - r, cy - r, d, d);
                using (PathGradientBrush pg = new PathGradientBrush(gp))
                {
                    pg.CenterPoint = new PointF(cx - r * 0.3f, cy - r * 0.4f);
                    pg.CenterColor = Color.FromArgb(235, 30, 26, 74);
                    pg.SurroundColors = new Color[] { Color.FromArgb(235, 8, 9, 26) };
                    g.FillPath(pg, gp);
                }
            }
            // A pen with a diagonal gradient brush colors the rim from one tint to another across
            // the dial.
            using (LinearGradientBrush rb = new LinearGradientBrush(new RectangleF(cx - r, cy - r, d, d), Theme.Cyan, Theme.Pink, 45f))
            using (Pen rp = new Pen(rb, P(wide ? 2.4f : 1.8f)))
                g.DrawEllipse(rp, cx - r, cy - r, d, d);
            // 目盛りと針。
            for (int k = 0; k < 60; k++)
            {
                // Angle k·π/30 steps 6° per tick starting at 12 o'clock; every fifth tick is a
                // long hour mark.
                double a = k * Math.PI / 30.0; bool big = k % 5 == 0;
                // Narrow clocks draw only the twelve hour marks; the 48 minute ticks would be too
                // crowded.
                if (!wide && !big) continue;
                // Ticks run inward from 4 units inside the rim; hour marks are 10 long when wide,
                // 7 when narrow, and minute ticks 6.
                float t1 = r - P(big ? (wide ? 10 : 7) : 6), t2 = r - P(4f);
                using (Pen tp = new Pen(big ? Theme.A(Theme.Cyan, 230) : Color.FromArgb(70, 170, 185, 255), P(big ? 1.8f : 1f)) { StartCap = LineCap.Round, EndCap = LineCap.Round })
                    g.DrawLine(tp, cx + (float)(Math.Sin(a) * t1), cy - (float)(Math.Cos(a) * t1), cx + (float)(Math.Sin(a) * t2), cy - (float)(Math.Cos(a) * t2));
            }
            // Fractional hours and minutes make the hands sweep smoothly: at 3:30:00, mn = 30 and
            // hr = 3.5, so the hour hand sits halfway between 3 and 4.
            double sec = t.Second, mn = t.Minute + sec / 60.0, hr = (t.Hour % 12) + mn / 60.0;
            // Draws one hand from a short tail behind the center (back) to its tip (len), with a
            // wide translucent stroke under a solid one to give it a glow.
            Action<double, float, float, Color, float> hand = delegate(double frac, float len, float back, Color col, float w)
            {
                double a = frac * Math.PI * 2.0;
                // Angles are measured clockwise from 12: x uses sin and y uses −cos, and the tail
                // point is the tip point mirrored through the center.
                float ex = cx - (float)(Math.Sin(a) * back), ey = cy + (float)(Math.Cos(a) * back);
                float ix = cx + (float)(Math.Sin(a) * len), iy = cy - (float)(Math.Cos(a) * len);
                using (Pen hp = new Pen(Theme.A(col, 60), w + P(3f)) { StartCap = LineCap.Round, EndCap = LineCap.Round })
                    g.DrawLine(hp, ex, ey, ix, iy);
                using (Pen hp = new Pen(col, w) { StartCap = LineCap.Round, EndCap = LineCap.Round })
                    g.DrawLine(hp, ex, ey, ix, iy);
            };
            // Fractions of a full turn: 3.5/12 ≈ 0.292 puts the hour hand at 105°. The second hand
            // is longest and has the longest tail.
            hand(hr / 12.0, r * 0.5f, r * 0.08f, Color.White, P(wide ? 3.6f : 2.6f));
            hand(mn / 60.0, r * 0.74f, r * 0.08f, Theme.Cyan, P(wide ? 2.6f : 2f));
            hand(sec / 60.0, r * 0.82f, r * 0.18f, Theme.Pink, P(wide ? 1.3f : 1f));
            // Hub cap over the hand roots: a colored disc with a small white dot on top.
            using (SolidBrush kb = new SolidBrush(Theme.Pink)) g.FillEllipse(kb, cx - P(4f), cy - P(4f), P(8f), P(8f));
            using (SolidBrush kb = new SolidBrush(Color.White)) g.FillEllipse(kb, cx - P(1.6f), cy - P(1.6f), P(3.2f), P(3.2f));
            using (Font f = Theme.F(Theme.Brand, P(wide ? 17 : 11), false))
            {
                // Invariant culture with the pattern HH:mm:ss keeps the digits in 24-hour form
                // whatever the UI culture is.
                string txt = t.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                SizeF sz = g.MeasureString(txt, f, PointF.Empty, StringFormat.GenericTypographic);
                float ty = cy + r + P(wide ? 10 : 5);
                // A shadow copy one unit down and to the right, under the gradient text.
                using (SolidBrush sb = new SolidBrush(Theme.A(Theme.Violet, 90))) g.DrawString(txt, f, sb, cx - sz.Width / 2f + P(1f), ty + P(1f), StringFormat.GenericTypographic);
                using (LinearGradientBrush gb = new LinearGradientBrush(new RectangleF(cx - sz.Width / 2f, ty, sz.Width + 1f, sz.Height + 1f), Theme.Cyan, Theme.Pink, 0f))
                    g.DrawString(txt, f, gb, cx - sz.Width / 2f, ty, StringFormat.GenericTypographic);
            }
        }

        /// <summary>
        /// Draws a tear-off calendar page inside r: a colored top strip holding the month name, two
        /// ring holes, the day number and the weekday line.
        /// </summary>
        private static void Calendar(Graphics g, RectangleF r, float S, DateTime t, bool wide)
        {
            Func<float, float> P = delegate(float v) { return v * S; };
            // Month and weekday names come from Loc.Culture, so they follow the UI language rather
            // than the system culture.
            System.Globalization.DateTimeFormatInfo df = Loc.Culture.DateTimeFormat;
            float radius = P(wide ? 16f : 10f);
            using (GraphicsPath glow = new GraphicsPath())
            {
                // The glow ellipse is r grown by 45% of its size on each side, so it spreads well
                // past the page.
                RectangleF b = RectangleF.Inflate(r, r.Width * 0.45f, r.Height * 0.45f);
                glow.AddEllipse(b);
                using (PathGradientBrush pg = new PathGradientBrush(glow))
                {
                    pg.CenterColor = Theme.A(Theme.Cyan, 45);
                    pg.SurroundColors = new Color[] { Theme.A(Theme.Cyan, 0) };
                    g.FillPath(pg, glow);
                }
            }
            // The same outline path fills the page, clips the top strip and is stroked as the rim.
            using (GraphicsPath gp = Theme.Round(r, radius))
            {
                using (LinearGradientBrush bg = new LinearGradientBrush(r, Color.FromArgb(235, 26, 24, 70), Color.FromArgb(235, 8, 9, 26), 90f))
                    g.FillPath(bg, gp);
                // 上端の帯。輪郭からはみ出さないようクリップする。
                float stripH = r.Height * 0.27f;
                RectangleF band = new RectangleF(r.X, r.Y, r.Width, stripH);
                // The strip is a plain rectangle; clipping it to the outline keeps its top corners
                // inside the rounded page, and Restore removes the clip before the rim is drawn.
                GraphicsState q = g.Save();
                g.SetClip(gp);
                using (LinearGradientBrush tb = new LinearGradientBrush(band, Theme.A(Theme.Violet, 235), Theme.A(Theme.Pink, 220), 0f))
                    g.FillRectangle(tb, band);
                g.Restore(q);
                using (LinearGradientBrush rb = new LinearGradientBrush(r, Theme.Pink, Theme.Cyan, 45f))
                using (Pen rp = new Pen(rb, P(wide ? 2.2f : 1.6f)))
                    g.DrawPath(rp, gp);
                using (StringFormat sf = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
                {
                    // The month name is upper-cased with the UI culture; the flags of sf keep it
                    // on one line with an ellipsis when it is too long.
                    string month = df.GetMonthName(t.Month).ToUpper(Loc.Culture);
                    using (Font mf = Theme.F(Theme.Display, P(wide ? 12f : 8f), Loc.IsZh))
                    using (SolidBrush mb = new SolidBrush(Color.White))
                        g.DrawString(month, mf, mb, new RectangleF(r.X + P(4f), r.Y + P(1f), r.Width - P(8f), stripH), sf);
                    // Two binding holes at one quarter and three quarters of the width, near the
                    // top of the strip.
                    using (SolidBrush hole = new SolidBrush(Color.FromArgb(220, 8, 9, 26)))
                    {
                        float rr = P(wide ? 3f : 2f);
                        g.FillEllipse(hole, r.X + r.Width * 0.25f - rr, r.Y + P(wide ? 4f : 3f) - rr, rr * 2f, rr * 2f);
                        g.FillEllipse(hole, r.X + r.Width * 0.75f - rr, r.Y + P(wide ? 4f : 3f) - rr, rr * 2f, rr * 2f);
                    }
                    // The body is the part of the page below the strip: the day number takes its
                    // upper two thirds and the weekday line sits from 64% down.
                    float bodyY = r.Y + stripH, bodyH = r.Height - stripH;
                    using (Font df_ = Theme.F(Theme.Brand, P(wide ? 42f : 24f), false))
                    using (LinearGradientBrush db = new LinearGradientBrush(new RectangleF(r.X, bodyY, r.Width, bodyH * 0.7f), Color.White, Color.FromArgb(200, 210, 255), 90f))
                        g.DrawString(t.Day.ToString(), df_, db, new RectangleF(r.X, bodyY + P(wide ? 2f : 1f), r.Width, bodyH * 0.66f), sf);
                    string dow = df.GetDayName(t.DayOfWeek).ToUpper(Loc.Culture);
                    // Wide calendars show the full weekday name with the year; narrow ones only
                    // the abbreviated weekday.
                    string sub = wide ? dow + "  ·  " + t.Year.ToString() : df.GetAbbreviatedDayName(t.DayOfWeek).ToUpper(Loc.Culture);
                    using (Font wf = Theme.F(Theme.Body, P(wide ? 10f : 8f), true))
                    using (SolidBrush wb = new SolidBrush(Theme.Cyan))
                        g.DrawString(sub, wf, wb, new RectangleF(r.X + P(4f), bodyY + bodyH * 0.64f, r.Width - P(8f), bodyH * 0.3f), sf);
                }
            }
        }

        // ---------------------------------------------------------------- builders

        private float Layout(Graphics g, Report r, bool laptop, bool draw)
        {
            // Wide/narrow uses the same P(760) threshold as Widgets, Hero and SpeedCard, so all
            // parts switch together.
            bool wide = W >= P(760f);
            // Margins and gaps shrink in narrow mode: 22/18 when wide, 16/14 when narrow at S = 1.
            float margin = wide ? P(22) : P(16), gap = wide ? P(18) : P(14);
            float y = 0;
            y += Hero(g, r, laptop, y, draw);
            // Laptop-only sections are dropped for desktops, and the "os" section is always
            // dropped here because OsLine shows it inside the header chip.
            List<Section> secs = r.Sections.Where(delegate(Section s) { return (laptop || !s.LaptopOnly) && s.Icon != "os"; }).ToList();
            float inner = W - 2 * margin;
            // 狭い表示では単列。広い表示ではステータスとベンチを 56/44 の2列にする。
            if (!wide)
            {
                // Narrow order: status card, bench block, then every section full width, each
                // separated by gap.
                y += StatusCard(g, r, laptop, margin, y, inner, draw, -1);
                y += gap;
                // The bench block gets its height from BenchHeight for the full inner width, since
                // it shares no row with the status card here.
                float bh = BenchHeight(g, inner);
                benchRect = new RectangleF(margin, y, inner, bh);
                // The bench card is painted only in the drawing pass and only when drawBench is
                // set; otherwise its rectangle becomes a glass hole for the caller to fill.
                if (draw && drawBench) BenchCard(g, benchRect, bench, false, null, null, null, DateTime.Now);
                else if (draw) Hole(g, benchRect);
                y += bh;
                foreach (Section s in secs) { y += gap; y += Card(g, s, margin, y, inner, draw, -1); }
            }
            else
            {
                // For W = 1000 at S = 1: inner = 956, leftW = (956 − 18) × 0.56 ≈ 525 and rightW ≈
                // 413.
                float leftW = (inner - gap) * 0.56f;
                float rightW = inner - gap - leftW;
                float bh = BenchHeight(g, rightW);
                // The status card is measured first so that the shared row height can be the
                // taller of status and bench; the status card is then drawn stretched to that
                // height.
                float statusNeed = StatusCard(g, r, laptop, margin, y, leftW, false, -1);
                float rowH = Math.Max(statusNeed, bh);
                StatusCard(g, r, laptop, margin, y, leftW, draw, rowH);
                // The bench rectangle takes the full row height even when the bench needs less,
                // keeping both cards flush at the bottom.
                benchRect = new RectangleF(margin + leftW + gap, y, rightW, rowH);
                if (draw && drawBench) BenchCard(g, benchRect, bench, false, null, null, null, DateTime.Now);
                else if (draw) Hole(g, benchRect);
                y += rowH;
                // Sections below go into two equal columns; need measures a section's natural
                // height at that column width.
                float colW = (inner - gap) / 2f;
                Func<Section, float> need = delegate(Section sec) { return Card(g, sec, 0, 0, colW, false, -1); };
                // バッテリーとネットワークはペアにして最後の段に並べる。
                List<Section> list = new List<Section>(secs);
                List<Section> straggler = new List<Section>();
                Section bat = list.FirstOrDefault(delegate (Section sec) { return sec.Icon == "battery"; });
                Section net = list.FirstOrDefault(delegate (Section sec) { return sec.Icon == "net" || sec.Icon == "network"; });
                // Battery and network are held back only when both exist; if either is missing,
                // both stay in the normal flow.
                if (bat != null && net != null) { list.Remove(bat); list.Remove(net); } else { bat = null; net = null; }
                // Each row is a pair of column lists; a column may end up holding more than one
                // section.
                List<List<Section>[]> rows = new List<List<Section>[]>();
                while (list.Count > 0)
                {
                    Section first = list[0]; list.RemoveAt(0);
                    // A single section left over has no partner.
                    if (list.Count == 0)
                    {
                        // 余りが1つだけなら、すでにあるペアで需要の小さい側に足す（2列の高さを揃える）。
                        // 行を自立させて端に並べると、右列の高さに行ごと合わせられて両端に大きな隙間ができる。
                        if (rows.Count > 0)
                        {
                            List<Section>[] L = rows[rows.Count - 1];
                            float sa = L[0].Sum(need) + gap * (L[0].Count - 1);
                            float sb = L[1].Sum(need) + gap * (L[1].Count - 1);
                            // Example: last row columns sa = 500 and sb = 300, a leftover needing
                            // 150, gap 18 → the 200-unit difference is at least 150 + 18 − 40 =
                            // 128, so the leftover is stacked under the shorter column. Otherwise
                            // it becomes a straggler.
                            if (Math.Abs(sa - sb) >= need(first) + gap - P(40))
                            { (sa < sb ? L[0] : L[1]).Add(first); continue; }
                        }
                        // Stragglers are laid out full width after every row, including the
                        // battery/network row.
                        straggler.Insert(0, first);
                        break;
                    }
                    Section second = list[0]; list.RemoveAt(0);
                    var A = new List<Section> { first }; var B = new List<Section> { second };
                    float aH = need(first), bH = need(second);
                    // Sections are paired in list order; drift is how much taller one of the pair
                    // is.
                    float drift = Math.Abs(aH - bH);
                    // Above 90 units of drift, the code looks for a third section to stack under
                    // the shorter one.
                    if (drift > P(90f))
                    {
                        // 高さの差が大きいときは、差に近い高さのセクションを1つ低い側の列に足す。
                        Section pick = null; float best = float.MaxValue;
                        foreach (Section cand in list)
                        {
                            float ch = need(cand) + gap;
                            // A candidate is skipped when it would overshoot the drift by more
                            // than 60 units, gap included.
                            if (ch > drift + P(60)) continue;
                            float d = Math.Abs(drift - ch);
                            if (d < best) { best = d; pick = cand; }
                        }
                        // Example: heights 300 and 150 give drift 150; a remaining section of 120
                        // costs 138 with the gap and misses by 12, so it is picked if nothing is
                        // closer, and goes under the 150 column.
                        if (pick != null) { list.Remove(pick); (aH < bH ? A : B).Add(pick); }
                    }
                    rows.Add(new List<Section>[] { A, B });
                }
                // The battery/network pair always forms the last row of paired cards.
                if (bat != null) rows.Add(new List<Section>[] { new List<Section> { bat }, new List<Section> { net } });
                foreach (List<Section>[] pair in rows)
                {
                    y += gap;
                    // Column totals include the gaps between stacked cards; the row is as tall as
                    // the taller column.
                    float aSum = pair[0].Sum(need) + gap * (pair[0].Count - 1);
                    float bSum = pair[1].Sum(need) + gap * (pair[1].Count - 1);
                    float pairH = Math.Max(aSum, bSum);
                    for (int col = 0; col < 2; col++)
                    {
                        float cy = y; float cx = margin + col * (colW + gap);
                        float sum = col == 0 ? aSum : bSum;
                        for (int i = 0; i < pair[col].Count; i++)
                        {
                            float h = need(pair[col][i]);
                            // The last card in each column absorbs the slack, so both columns end
                            // at the same y: a 280-high column in a 320 row stretches its last
                            // card by 40.
                            if (i == pair[col].Count - 1) h += pairH - sum;
                            Card(g, pair[col][i], cx, cy, colW, draw, h);
                            cy += h + gap;
                        }
                    }
                    y += pairH;
                }
                // Full-width stragglers use the whole inner width and their natural height.
                foreach (Section s in straggler) { y += gap; y += Card(g, s, margin, y, inner, draw, -1); }
            }
            // The footer is added in both modes; the returned y is the full page height used for
            // the bitmap.
            y += Footer(g, r, y, draw);
            return y;
        }

        /// <summary>
        /// Lays out the header from y0 down (logo, title, tagline, device chip and speed row) and
        /// returns its height so that Layout can advance y.
        /// </summary>
        private float Hero(Graphics g, Report r, bool laptop, float y0, bool draw)
        {
            float cx = W / 2;
            float y = y0 + P(22);
            float logoSize = P(96);
            // The header pieces stack downward: 22 of top space, the 96-unit logo, 12, the title
            // line, 6, the tagline, 14, then the chip.
            float logoBot = y + logoSize + P(12);
            float titleH = fTitle.GetHeight(g);
            float titleBot = logoBot + titleH + P(6);
            float tagBot = titleBot + fSub.GetHeight(g) + P(14);
            float chipH = P(30);
            string osLine = OsLine(r);
            // The chip grows by 26 units when there is an OS line to show as a second row inside
            // it.
            float modeH = chipH + (osLine != null ? P(26) : 0);
            if (draw)
            {
                Logo(g, cx, y + logoSize / 2, logoSize);
                using (GraphicsPath titlePath = new GraphicsPath())
                {
                    using (StringFormat sf = new StringFormat(StringFormat.GenericTypographic) { Alignment = StringAlignment.Center })
                        titlePath.AddString(Loc.T("app_title"), Theme.Brand, 0, fTitle.Size, new PointF(cx, logoBot), sf);
                    RectangleF tb = titlePath.GetBounds();
                    // Three strokes from widest and faintest to narrowest and strongest: widths
                    // 7.5, 5 and 2.5 × S, alpha 22, 36 and 50.
                    for (int glowPass = 3; glowPass >= 1; glowPass--)
                    using (Pen gp = new Pen(Theme.A(Theme.Violet, 22 + (3 - glowPass) * 14), P(2.5f) * glowPass) { LineJoin = LineJoin.Round })
                        g.DrawPath(gp, titlePath);
                    using (LinearGradientBrush tb2 = new LinearGradientBrush(new RectangleF(tb.X - 1, tb.Y, tb.Width + 2, tb.Height), Theme.Cyan, Theme.Pink, 0f))
                    {
                        tb2.InterpolationColors = new ColorBlend(3)
                        {
                            Colors = new Color[] { Theme.Cyan, Color.FromArgb(214, 200, 255), Theme.Pink },
                            Positions = new float[] { 0f, 0.5f, 1f }
                        };
                        g.FillPath(tb2, titlePath);
                    }
                }
                // The tagline is centered at cx with 1.6 units of letter spacing.
                DrawTracked(g, Loc.T("tagline"), fSub, Theme.A(Theme.Cyan, 210), cx, titleBot, P(1.6f), true);
                // The device title is preferred, with the PC name used when it is empty.
                string modeText = !string.IsNullOrEmpty(r.DeviceTitle) ? r.DeviceTitle : r.PcName;
                float maxTxt = W - P(64);
                float iconW = P(18);
                // Text width is capped so the chip stays 64 units narrower than the page; longer
                // names are cut with an ellipsis by the one format.
                float modeW = Math.Min(g.MeasureString(modeText, fChip, PointF.Empty, one).Width, maxTxt - iconW - P(30));
                float chipW = modeW + iconW + P(30);
                float osW = 0;
                if (osLine != null)
                {
                    osW = Math.Min(g.MeasureString(osLine, fNote, PointF.Empty, one).Width, maxTxt - iconW - P(30));
                    // The chip is as wide as the wider of its two lines, each measured with room
                    // for the icon and padding.
                    chipW = Math.Max(chipW, osW + iconW + P(30));
                }
                RectangleF chip = new RectangleF(cx - chipW / 2f, tagBot, chipW, modeH);
                // One-line chips are fully rounded pills (radius half the height); two-line chips
                // use a fixed 19-unit radius.
                using (GraphicsPath cp = Theme.Round(chip, osLine != null ? P(19) : chipH / 2f))
                {
                    using (SolidBrush cs = new SolidBrush(Color.FromArgb(150, 14, 16, 42))) g.FillPath(cs, cp);
                    using (LinearGradientBrush cb = new LinearGradientBrush(chip, Theme.A(Theme.Cyan, 170), Theme.A(Theme.Pink, 150), 0f))
                    using (Pen cr = new Pen(cb, P(1.1f))) g.DrawPath(cr, cp);
                }
                // Icon and name are centered as one group inside the chip; the OS line below is
                // centered the same way, separately.
                float iconX = chip.X + (chip.Width - (modeW + iconW + P(7))) / 2f;
                Icon(g, laptop ? "laptop" : "desktop", new RectangleF(iconX, chip.Y + (chipH - iconW) / 2, iconW, iconW), Theme.Cyan);
                using (SolidBrush tcb = new SolidBrush(Theme.Text))
                    g.DrawString(modeText, fChip, tcb, new RectangleF(iconX + iconW + P(7), chip.Y + (chipH - fChip.GetHeight(g)) / 2, modeW + P(2), fChip.GetHeight(g) * 1.6f), one);
                // モードチップの中に、もう一段の情報（OS種別・ビルド・稼働時間）を足す
                if (osLine != null)
                {
                    // The second line starts just below the first row and gets a thin rule on top,
                    // inset 18 units from the chip edges.
                    float callH = chip.Y + chipH + P(2);
                    using (Pen dp = new Pen(Theme.A(Theme.Cyan, 45), P(1f))) g.DrawLine(dp, chip.X + P(18), callH - P(3), chip.Right - P(18), callH - P(3));
                    float osIcon = P(13);
                    float osX = chip.X + (chip.Width - (osW + osIcon + P(7))) / 2f;
                    Icon(g, "os", new RectangleF(osX, callH + (P(22) - osIcon) / 2f, osIcon, osIcon), Theme.Violet);
                    using (SolidBrush ncb = new SolidBrush(Theme.Muted))
                        g.DrawString(osLine, fNote, ncb, new RectangleF(osX + osIcon + P(7), callH + (P(22) - fNote.GetHeight(g)) / 2, osW + P(2), fNote.GetHeight(g) * 1.6f), one);
                }
            }
            // The speed row sits 16 units under the chip in both passes, so that the measured and
            // drawn heights match.
            float speedTop = tagBot + modeH + P(16);
            // The speed row is capped at 720 units and otherwise fills the page minus the same
            // margins Layout uses.
            float rowW = Math.Min(P(720), W - 2 * (W >= P(760) ? P(22) : P(16)));
            float rowH = SpeedHeight();
            // Position and width are rounded to whole pixels.
            RectangleF row = new RectangleF((float)Math.Round(cx - rowW / 2f), speedTop, (float)Math.Round(rowW), rowH);
            if (draw)
            {
                speedRect = row;
                // The speed rectangle is recorded only in the drawing pass; Window mode leaves it
                // as a hole for the caller to fill.
                if (drawLive) SpeedCard(g, row, speed, false, null, null, null);
                else Hole(g, row);
            }
            // The height covers everything from y0 down to 18 units below the speed row.
            return speedTop + rowH + P(18) - y0;
        }

        /// <summary>モードチップの2段目に入れる OS 情報の列。取得できない項目は省く。</summary>
        private static string OsLine(Report r)
        {
            // Builds the header's second line from the "os" section: the header label and badge,
            // then build, architecture, uptime and the report's year text, skipping each missing
            // part; null when there is nothing.
            Section os = r.Sections.FirstOrDefault(delegate (Section x) { return x.Icon == "os"; });
            if (os == null) return null;
            Row h = os.Rows.FirstOrDefault(delegate (Row x) { return x.Kind == RowKind.Header; });
            var parts = new List<string>();
            if (h != null) parts.Add(h.Label + (string.IsNullOrEmpty(h.Badge) ? "" : " " + h.Badge));
            // KV rows are matched by their localized label, so lookups use the same text keys the
            // report uses for those rows.
            Func<string, string> f = delegate (string lab)
            {
                Row p = os.Rows.FirstOrDefault(delegate (Row x) { return x.Kind == RowKind.KV && x.Label == Loc.T(lab); });
                return p != null ? p.Value : null;
            };
            string build = f("build"), arch = f("arch"), up = f("uptime");
            if (build != null) parts.Add(Loc.T("build") + " " + build);
            if (arch != null) parts.Add(arch);
            if (up != null) parts.Add(Loc.T("uptime") + " " + up);
            if (!string.IsNullOrEmpty(r.YearText)) parts.Add(r.YearText);
            // Example with all parts: "label badge  ·  build-text  ·  arch  ·  uptime-text  ·
            // year".
            return parts.Count > 0 ? string.Join("  ·  ", parts.ToArray()) : null;
        }

        /// <summary>
        /// Draws the logo: a glowing sphere with a tilted ring around it, painted so that the ring
        /// seems to pass behind the sphere and then in front of it.
        /// </summary>
        private void Logo(Graphics g, float cx, float cy, float size)
        {
            float inner = size * 0.3f;
            using (GraphicsPath gp = new GraphicsPath())
            {
                // Halo reaching 0.62 × size from the center, fading to transparent.
                gp.AddEllipse(cx - size * 0.62f, cy - size * 0.62f, size * 1.24f, size * 1.24f);
                using (PathGradientBrush pg = new PathGradientBrush(gp))
                {
                    pg.CenterColor = Theme.A(Theme.Violet, 110);
                    pg.SurroundColors = new Color[] { Theme.A(Theme.Violet, 0) };
                    g.FillPath(pg, gp);
                }
            }
            // The whole ring is drawn first, in a frame moved to the center and turned 20°
            // counter-clockwise, so it sits behind the sphere.
            GraphicsState state = g.Save();
            g.TranslateTransform(cx, cy);
            g.RotateTransform(-20f);
            float oa = size * 1.02f, ob = size * 0.3f;
            using (LinearGradientBrush gb = new LinearGradientBrush(new RectangleF(-oa / 2, -ob / 2, oa, ob), Theme.Cyan, Theme.Pink, 0f))
            using (Pen ringPen = new Pen(gb, P(2.6f)))
            {
                g.DrawEllipse(ringPen, -oa / 2, -ob / 2, oa, ob);
                // Going back to page coordinates before drawing the sphere is why the core ellipse
                // uses cx and cy directly.
                g.Restore(state);
                state = g.Save();
                using (GraphicsPath core = new GraphicsPath())
                {
                    core.AddEllipse(cx - inner, cy - inner, inner * 2, inner * 2);
                    using (PathGradientBrush cb = new PathGradientBrush(core))
                    {
                        cb.CenterPoint = new PointF(cx - inner * 0.35f, cy - inner * 0.4f);
                        cb.CenterColor = Color.FromArgb(255, 226, 214, 255);
                        cb.SurroundColors = new Color[] { Color.FromArgb(255, 58, 26, 128) };
                        cb.InterpolationColors = new ColorBlend(3)
                        {
                            Colors = new Color[] { Color.FromArgb(255, 40, 16, 96), Color.FromArgb(255, 132, 84, 230), Color.FromArgb(255, 232, 220, 255) },
                            Positions = new float[] { 0f, 0.6f, 1f }
                        };
                        g.FillPath(cb, core);
                    }
                    // A partial rim arc from 120° through 250° highlights one edge of the sphere.
                    using (Pen rim = new Pen(Theme.A(Theme.Cyan, 150), P(1.2f)))
                        g.DrawArc(rim, cx - inner, cy - inner, inner * 2, inner * 2, 120, 130);
                }
                // 前面の弧だけ残して奥行きを出す
                g.TranslateTransform(cx, cy);
                // The same rotated frame is set up again and clipped to the half below the ring's
                // long axis, so redrawing the ring shows only its near half over the sphere.
                g.RotateTransform(-20f);
                g.SetClip(new RectangleF(-oa, 0, oa * 2, ob));
                g.DrawEllipse(ringPen, -oa / 2, -ob / 2, oa, ob);
                g.ResetClip();
            }
            // Restore removes both the rotation and the clip before the final sparkles.
            g.Restore(state);
            using (SolidBrush spark = new SolidBrush(Theme.Cyan))
                g.FillEllipse(spark, cx + size * 0.38f, cy - size * 0.36f, P(6f), P(6f));
            Space.Flare(g, cx - size * 0.44f, cy - size * 0.3f, P(8f), Color.White);
        }

        /// <summary>
        /// ステータスカードは中身の高さで立てる。forcedH があればそれに揃えて中身を上下中央に寄せる。
        /// </summary>
        private float StatusCard(Graphics g, Report r, bool laptop, float x, float y, float w, bool draw, float forcedH)
        {
            // Measures the natural height first; a forcedH taller than that makes the card taller,
            // while a smaller one is ignored.
            float natural = StatusContent(g, r, laptop, x, y, w, false, 0);
            float h = forcedH > natural ? forcedH : natural;
            if (draw)
            {
                CardBg(g, new RectangleF(x, y, w, h), true);
                // The extra height is passed to the content, which splits it evenly above and
                // below the ring/summary block.
                StatusContent(g, r, laptop, x, y, w, true, h - natural);
            }
            return h;
        }

        /// <summary>
        /// Measures or draws the status card content: title, score ring with verdict, summary
        /// cells, divider and the issue list; returns the height from y down.
        /// </summary>
        private float StatusContent(Graphics g, Report r, bool laptop, float x, float y, float w, bool draw, float extra)
        {
            float pad = P(16);
            float cx = x + pad, cw = w - 2 * pad;
            float yy = y + pad;
            // The title row's badge shows laptop or desktop mode.
            yy += TitleRow(g, "status", Loc.T("status_title"), Loc.T(laptop ? "mode_laptop_b" : "mode_pc_b"), Level.Info, cx, yy, cw, draw);
            // The score and verdict level depend on laptop mode, so the same report can score
            // differently as a laptop and as a desktop.
            int sc = r.Score(laptop);
            Level lv = Report.VerdictLevel(sc);
            // 評点リング + サマリー2列
            float ringD = P(118);
            // The ring block reserves 26 units under the ring for the verdict text.
            float ringBlock = ringD + P(26);
            List<Summary> items = r.Summaries
                .Where(delegate (Summary s) { return laptop || !s.LaptopOnly; })
                .ToList();
            // Summary cells start 28 units to the right of the ring and fill the rest of the
            // width.
            float textX = cx + ringD + P(28);
            float textW = cx + cw - textX;
            // Two columns only above 520 units of text width; two-column rows are taller (46
            // against 37) because each cell gets a background tile.
            int columns = textW > P(520) ? 2 : 1;
            float rowH = columns == 2 ? P(46) : P(37);
            float gutter = P(24);
            float cellW = (textW - gutter * (columns - 1)) / columns;
            // 行数は項目の多い側の列で決める。
            int rows = (items.Count + columns - 1) / columns;
            // Rows are rounded up: 7 items in 2 columns make 4 rows, 184 units at S = 1.
            float colNeed = rows * rowH;
            // The block is as tall as the taller of the ring block (144 at S = 1) and the summary
            // grid.
            float cardH = Math.Max(ringBlock, colNeed);
            yy += extra / 2; // 強制高さで中央寄せ
            if (draw)
            {
                float ringX = cx;
                // Ring and grid are each centered vertically inside the shared block.
                float ringY = yy + (cardH - ringBlock) / 2;
                Ring(g, ringX + ringD / 2, ringY + ringD / 2, ringD, sc, lv);
                using (SolidBrush vb = new SolidBrush(Theme.Of(lv)))
                    g.DrawString(Report.Verdict(sc), fScoreSub, vb, new RectangleF(ringX - P(10), ringY + ringD + P(8), ringD + P(20), P(18)), center);
                float colTop = yy + (cardH - colNeed) / 2;
                for (int i = 0; i < items.Count; i++)
                {
                    Summary s = items[i];
                    // Items fill left to right, then down: item 5 in two columns is lane 1, row 2.
                    int lane = columns == 2 ? i % 2 : 0;
                    int row = columns == 2 ? i / 2 : i;
                    float sx = textX + lane * (cellW + gutter);
                    float sy = colTop + row * rowH;
                    // Info and unleveled items use the default accent, and other levels use their
                    // level color.
                    Color accent = s.Level == Level.Info || s.Level == Level.None ? Theme.Cyan : Theme.Of(s.Level);
                    // In two-column mode each cell gets a rounded tile, and its text moves down 4
                    // units inside it.
                    if (columns == 2)
                    {
                        using (GraphicsPath cp = Theme.Round(new RectangleF(sx - P(10), sy + P(1), cellW + P(10), rowH - P(7)), P(10)))
                        { using (SolidBrush cb = new SolidBrush(Color.FromArgb(22, 150, 170, 255))) g.FillPath(cb, cp); using (Pen cpn = new Pen(Theme.A(accent, 45), P(1))) g.DrawPath(cpn, cp); }
                        sy += P(4);
                    }
                    Icon(g, s.Icon, new RectangleF(sx, sy + P(4), P(15), P(15)), accent);
                    DrawTracked(g, s.Label, fSumLabel, Theme.Muted, sx + P(21), sy + P(5), P(1.2f), false);
                    // Only Warn and Bad values take their level color; other values use the normal
                    // text color, with "—" shown for null.
                    using (SolidBrush vb = new SolidBrush(s.Level == Level.Warn || s.Level == Level.Bad ? Theme.Of(s.Level) : Theme.Text))
                        g.DrawString(s.Value ?? "—", fSumValue, vb, new RectangleF(sx, sy + P(19), cellW - P(4), fSumValue.GetHeight(g) * 1.6f), one);
                }
            }
            // The other half of the extra height goes below the block.
            yy += cardH + P(12) + extra / 2;
            // Issues that apply to this mode are listed with the highest penalty first.
            List<Issue> issues = r.Issues
                .Where(delegate (Issue i) { return laptop || !i.LaptopOnly; })
                .OrderByDescending(delegate (Issue i) { return i.Penalty; })
                .ToList();
            // With nothing to report, one Good entry with the "no issues" text takes their place.
            if (issues.Count == 0) issues.Add(new Issue { Text = Loc.T("no_issues"), Level = Level.Good });
            if (draw) Divider(g, cx, yy - P(4), cw);
            yy += P(8);
            foreach (Issue it in issues)
            {
                // Unleveled issues are colored like Info.
                Color c = Theme.Of(it.Level == Level.None ? Level.Info : it.Level);
                float tw = cw - P(26);
                // Each issue is measured wrapped to the text width; the measuring pass and the
                // drawing pass both advance by this height.
                float th = g.MeasureString(it.Text, fNote, new SizeF(tw, 4000), wrap).Height;
                if (draw)
                {
                    // Good items get a check mark; others get a two-layer dot.
                    if (it.Level == Level.Good)
                    {
                        Check(g, new RectangleF(cx, yy + P(1), P(14), P(14)), c);
                    }
                    else
                    {
                        using (SolidBrush db = new SolidBrush(Theme.A(c, 60))) g.FillEllipse(db, cx + P(1), yy + P(2), P(12), P(12));
                        using (SolidBrush db = new SolidBrush(c)) g.FillEllipse(db, cx + P(4), yy + P(5), P(6), P(6));
                    }
                    // Info text is muted, and other levels blend 25% of their color into the text
                    // color.
                    using (SolidBrush tb = new SolidBrush(it.Level == Level.Info ? Theme.Muted : Theme.Mix(Theme.Text, c, 0.25f)))
                        g.DrawString(it.Text, fNote, tb, new RectangleF(cx + P(24), yy, tw, th + 2), wrap);
                }
                yy += th + P(8);
            }
            // Bottom padding is pad minus the 8 units already added after the last issue.
            yy += pad - P(8);
            return yy - y;
        }

        /// <summary>
        /// Draws the score gauge: glow, track, 60 ticks outside the ring, an arc for the score
        /// starting at 12 o'clock, a dot on the arc's end, the number and the "of 100" line.
        /// </summary>
        private void Ring(Graphics g, float cx, float cy, float d, int score, Level lv)
        {
            float th = P(11);
            // The arc rectangle is inset by half the pen width so the thick stroke stays inside
            // diameter d.
            RectangleF arc = new RectangleF(cx - d / 2 + th / 2, cy - d / 2 + th / 2, d - th, d - th);
            using (GraphicsPath gp = new GraphicsPath())
            {
                gp.AddEllipse(cx - d * 0.62f, cy - d * 0.62f, d * 1.24f, d * 1.24f);
                using (PathGradientBrush pg = new PathGradientBrush(gp))
                {
                    pg.CenterColor = Theme.A(Theme.Of(lv), 50);
                    pg.SurroundColors = new Color[] { Theme.A(Theme.Of(lv), 0) };
                    g.FillPath(pg, gp);
                }
            }
            using (Pen bg = new Pen(Color.FromArgb(34, 255, 255, 255), th)) g.DrawEllipse(bg, arc);
            // Ticks sit just outside the ring; every fifth one is longer and brighter.
            for (int k = 0; k < 60; k++)
            {
                double a = k * Math.PI * 2 / 60.0;
                float r1 = d / 2 + P(4), r2 = d / 2 + P(k % 5 == 0 ? 8 : 6);
                using (Pen tp = new Pen(Color.FromArgb(k % 5 == 0 ? 90 : 40, 160, 180, 255), P(1)))
                    g.DrawLine(tp, cx + (float)(Math.Cos(a) * r1), cy + (float)(Math.Sin(a) * r1), cx + (float)(Math.Cos(a) * r2), cy + (float)(Math.Sin(a) * r2));
            }
            // The sweep grows linearly with the score: 75 gives 270°. Starting at −90° puts the
            // start at the top, running clockwise.
            float sweep = 360f * score / 100f;
            // Good scores use a fixed pair of colors; other levels run from the level color to a
            // blend of it with pink.
            Color c1 = lv == Level.Good ? Theme.Cyan : Theme.Of(lv);
            Color c2 = lv == Level.Good ? Theme.Mint : Theme.Mix(Theme.Of(lv), Theme.Pink, 0.4f);
            using (LinearGradientBrush ag = new LinearGradientBrush(new RectangleF(cx - d / 2, cy - d / 2, d, d), c1, c2, 45f))
            using (Pen ap = new Pen(ag, th) { StartCap = LineCap.Round, EndCap = LineCap.Round })
                g.DrawArc(ap, arc, -90, sweep);
            // 弧の先端に光点
            double end = (-90 + sweep) * Math.PI / 180.0;
            // The end dot is placed with the arc's radius, from the angle −90° + sweep.
            float ex = cx + (float)(Math.Cos(end) * arc.Width / 2), ey = cy + (float)(Math.Sin(end) * arc.Height / 2);
            using (SolidBrush dot = new SolidBrush(Color.White)) g.FillEllipse(dot, ex - P(3), ey - P(3), P(6), P(6));
            // The number is centered with typographic measuring and lifted 6 units so the "of 100"
            // line fits under it.
            string num = score.ToString();
            SizeF ns = g.MeasureString(num, fScore, PointF.Empty, StringFormat.GenericTypographic);
            using (SolidBrush nb = new SolidBrush(Theme.Text))
                g.DrawString(num, fScore, nb, cx - ns.Width / 2, cy - ns.Height / 2 - P(6), StringFormat.GenericTypographic);
            // 数字の下に「/ 100」を添える。
            DrawTracked(g, Loc.T("of100"), fSumLabel, Theme.Muted, cx, cy + ns.Height / 2 - P(4), P(1.5f), true);
        }

        /// <summary>
        /// Section card: a natural height from a measuring run, stretched only when forcedH is
        /// larger, as in StatusCard.
        /// </summary>
        private float Card(Graphics g, Section s, float x, float y, float w, bool draw, float forcedH)
        {
            float natural = CardContent(g, s, x, y, w, false);
            float h = forcedH > natural ? forcedH : natural;
            if (draw)
            {
                CardBg(g, new RectangleF(x, y, w, h), false);
                CardContent(g, s, x, y, w, true);
            }
            return h;
        }

        /// <summary>
        /// Lays out a section's rows, in two columns when the card is at least 800 units wide and
        /// has four or more rows.
        /// </summary>
        private float CardContent(Graphics g, Section s, float x, float y, float w, bool draw)
        {
            float pad = P(16);
            float cx = x + pad, cw = w - 2 * pad;
            float yy = y + pad;
            yy += TitleRow(g, s.Icon, s.Title, s.Badge, s.BadgeLevel, cx, yy, cw, draw);
            List<Row> body = s.Rows;
            // Cards in the wide two-column grid are narrower than 800 units, so in practice only
            // full-width cards switch their rows to two columns.
            bool twoCol = w >= P(800) && body.Count >= 4;
            if (!twoCol)
            {
                for (int i = 0; i < body.Count; i++) yy += Row(g, body[i], cx, yy, cw, draw, i == 0);
            }
            else
            {
                int start = 0;
                // A leading header row spans both columns and is left out of the split.
                if (body[0].Kind == RowKind.Header) { yy += Row(g, body[0], cx, yy, cw, draw, true); start = 1; }
                float gap = P(36);
                float colW = (cw - gap) / 2;
                // 行が短いと左右の高さが揃わず、縦の罫線が途中で止まって見えた。
                // 左右それぞれの行の高さを先に積み、合計が近くなる分割点を選ぶ。
                List<float> heights = new List<float>();
                // Each remaining row is measured at column width so the split can balance the
                // heights.
                for (int i = start; i < body.Count; i++) heights.Add(Row(g, body[i], 0, 0, colW, false, i == start));
                float total = heights.Sum();
                float run = 0, bestDiff = float.MaxValue;
                int split = heights.Count / 2;
                // Tries every split point and keeps the one whose taller side is smallest. For
                // heights 20, 30, 40, 10 (total 100) the taller sides are 80, 50 and 90, so the
                // split falls after the second row.
                for (int i = 1; i < heights.Count; i++)
                {
                    run += heights[i - 1];
                    float diff = Math.Max(run, total - run);
                    if (diff < bestDiff) { bestDiff = diff; split = i; }
                }
                // 左右とも同じ始点から積む。
                float ly = yy, ry = yy;
                // Rows before the split go left and the rest go right; each column starts with its
                // own first-row flag.
                for (int i = 0; i < heights.Count; i++)
                {
                    Row row = body[start + i];
                    if (i < split) ly += Row(g, row, cx, ly, colW, draw, i == 0);
                    else ry += Row(g, row, cx + colW + gap, ry, colW, draw, i == split);
                }
                // 中央の縦罫線（行の中央に置くと各行の罫線と重なって断片的に見えた）
                if (draw)
                {
                    // The divider runs from the top of the columns to 8 units above the taller
                    // one's end.
                    using (Pen dp = new Pen(Color.FromArgb(40, 140, 150, 220), P(1))) g.DrawLine(dp, cx + colW + gap / 2f, yy + P(2), cx + colW + gap / 2f, Math.Max(ly, ry) - P(8));
                }
                yy = Math.Max(ly, ry);
            }
            // The bottom padding is 6 units less than the top because each row already adds space
            // below itself.
            yy += pad - P(6);
            return yy - y;
        }

        /// <summary>
        /// 1行ぶんの高さを返す。draw なら描く。
        /// </summary>
        private float Row(Graphics g, Row row, float ix, float cy, float iw, bool draw, bool firstRow)
        {
            // Each row kind adds its own space below it, so callers simply add the returned
            // height.
            float start = cy;
            switch (row.Kind)
            {
                case RowKind.Header:
                    // A header that is not first gets a faint divider with space above and below
                    // it.
                    if (!firstRow)
                    {
                        cy += P(6);
                        if (draw) Divider(g, ix, cy, iw, true);
                        cy += P(10);
                    }
                    float bw = 0;
                    // Room for the badge is kept out of the header's wrapping width; the badge is
                    // right-aligned to the row's right edge.
                    if (!string.IsNullOrEmpty(row.Badge)) bw = BadgeWidth(g, row.Badge) + P(10);
                    float hw = iw - bw;
                    float hh = g.MeasureString(row.Label, fHeader, new SizeF(hw, 4000), wrap).Height;
                    if (draw)
                    {
                        using (SolidBrush hb = new SolidBrush(Theme.Text))
                            g.DrawString(row.Label, fHeader, hb, new RectangleF(ix, cy, hw, hh + 2), wrap);
                        if (bw > 0) Badge(g, row.Badge, row.Level, ix + iw, cy + P(1));
                    }
                    cy += hh + P(9);
                    break;
                case RowKind.KV:
                    {
                        // Label and value split the width 43/57, with 8 units between; both wrap,
                        // and the row is as tall as the taller side.
                        float kw = iw * 0.43f, vw = iw - kw - P(8);
                        float kh = g.MeasureString(row.Label, fLabel, new SizeF(kw, 4000), wrap).Height;
                        float vh = g.MeasureString(row.Value, fValue, new SizeF(vw, 4000), wrap).Height;
                        float rh = Math.Max(kh, vh);
                        if (draw)
                        {
                            using (SolidBrush kb = new SolidBrush(Theme.Muted))
                                g.DrawString(row.Label, fLabel, kb, new RectangleF(ix, cy + P(0.5f), kw, kh * 1.6f), wrap);
                            // As in the summaries, Info and unleveled values use the text color,
                            // and other levels use their level color.
                            Color vc = row.Level == Level.Info || row.Level == Level.None ? Theme.Text : Theme.Of(row.Level);
                            using (SolidBrush vb = new SolidBrush(vc))
                                g.DrawString(row.Value, fValue, vb, new RectangleF(ix + kw + P(8), cy, vw, vh + 2), wrap);
                        }
                        cy += rh + P(7);
                        break;
                    }
                case RowKind.Bar:
                    {
                        // Bar rows have a fixed height: one label line, 6, the 8-unit bar and 11
                        // of space.
                        float lh = fLabel.GetHeight(g);
                        if (draw)
                        {
                            string pct = row.Value ?? "";
                            float pw = g.MeasureString(pct, fValue, new SizeF(10000, 1000), wrap).Width;
                            float lw = g.MeasureString(row.Label ?? "", fLabel, new SizeF(10000, 1000), wrap).Width;
                            Color pc = row.Level == Level.Info || row.Level == Level.None ? Theme.Text : Theme.Of(row.Level);
                            // Label and value share a line when both fit with 12 units to spare;
                            // otherwise the value gets up to 62% of the width and both are cut
                            // with an ellipsis.
                            if (pw + lw + P(12) <= iw)
                            {
                                // 余白があるときは名前と割合を同じ行に置き、下にゲージだけ残す
                                using (SolidBrush lb = new SolidBrush(Theme.Muted))
                                    g.DrawString(row.Label, fLabel, lb, ix, cy, wrap);
                                using (SolidBrush vb = new SolidBrush(pc))
                                    g.DrawString(pct, fValue, vb, ix + iw - pw, cy - P(0.5f), wrap);
                            }
                            else
                            {
                                // 幅が足りないときは割合の幅を抑え、名前と割合を省略記号で詰める
                                float pctW = Math.Min(pw, iw * 0.62f);
                                using (SolidBrush lb = new SolidBrush(Theme.Muted))
                                    g.DrawString(row.Label, fLabel, lb, new RectangleF(ix, cy, iw - pctW - P(10), lh * 1.6f), one);
                                using (SolidBrush vb = new SolidBrush(pc))
                                    g.DrawString(pct, fValue, vb, new RectangleF(ix + iw - pctW, cy - P(0.5f), pctW + P(1), lh * 1.6f), one);
                            }
                            // The bar sits under the text and shows row.Percent; BarGfx keeps a
                            // non-zero value visible.
                            BarGfx(g, new RectangleF(ix, cy + lh + P(6), iw, P(8)), row.Percent, row.Level);
                        }
                        cy += lh + P(6) + P(8) + P(11);
                        break;
                    }
                case RowKind.Live:
                    {
                        // 先頭でなければ少し間をあける
                        if (!firstRow) cy += P(4);
                        // Live rows take their height from LiveHeight, which depends only on the
                        // report and the width, so both passes agree even when drawLive is false.
                        float lh = LiveHeight(g, row.Label, iw);
                        RectangleF lr = new RectangleF(ix, cy, iw, lh);
                        if (draw)
                        {
                            // The rectangle is recorded under the row label in every drawing pass,
                            // so that Window mode can draw live content there later.
                            liveRects[row.Label] = lr;
                            if (drawLive) DrawLive(g, row.Label, lr, report, live);
                        }
                        cy += lh + P(6);
                        break;
                    }
                case RowKind.Note:
                    {
                        // Notes wrap in a width 14 units narrower than the row, to leave room for
                        // the accent bar on the left.
                        float maxW = iw - P(14);
                        float nh = g.MeasureString(row.Label, fNote, new SizeF(maxW, 4000), wrap).Height;
                        if (draw)
                        {
                            // Unleveled notes get the default accent; Bad notes also turn their
                            // text red.
                            Color accent = row.Level == Level.None ? Theme.Violet : Theme.Of(row.Level);
                            using (SolidBrush ab = new SolidBrush(Theme.A(accent, 200)))
                                g.FillRectangle(ab, ix, cy + P(1), P(3), nh);
                            using (SolidBrush nb = new SolidBrush(row.Level == Level.Bad ? Theme.Red : Theme.Muted))
                                g.DrawString(row.Label, fNote, nb, new RectangleF(ix + P(12), cy, maxW, nh + 2), wrap);
                        }
                        cy += nh + P(9);
                        break;
                    }
            }
            return cy - start;
        }

        // コアのタイル寸法。
        private float TileH { get { return P(46); } }
        /// <summary>
        /// Tiles target 72 units wide: (w + 6) / (72 + 6) columns, at least one. A 300-unit row
        /// gives 306 / 78 = 3.92, so 3 columns.
        /// </summary>
        private float TileGap { get { return P(6); } }
        private int TileCols(float w) { return Math.Max(1, (int)((w + TileGap) / (P(72) + TileGap))); }

        /// <summary>ライブ領域の高さ。静的な測り取りは、Layout が測る幅と同じにしておく必要がある。</summary>
        public float LiveHeight(Graphics g, string key, float w)
        {
            // Without a report, or with a key other than "cores" or "temps", the live area takes
            // no space.
            if (report == null) return 0;
            if (key == "cores")
            {
                float h = 0; int cols = TileCols(w);
                foreach (string kind in Kinds)
                {
                    int n = report.Cores.Count(delegate (CoreInfo c) { return c.Kind == kind; });
                    if (n == 0) continue;
                    // Each core kind with cores gets a 20-unit caption plus its tile rows: 8 cores
                    // in 3 columns need 3 rows, 20 + 3 × 52 = 176 at S = 1.
                    h += P(20) + (int)Math.Ceiling(n / (double)cols) * (TileH + TileGap);
                }
                return h;
            }
            if (key == "temps")
            {
                // GPU は行が2段なので高さを変える。
                float th = 0;
                // Must match DrawTemps line by line: 38 per sensor, plus 16 for a GPU's extra
                // line.
                foreach (SensorInfo info in report.Sensors) th += info.Kind == "gpu" ? P(54) : P(38);
                // The "no sensors" note and the closing note are measured with the same width and
                // format DrawTemps uses.
                if (report.Sensors.Count == 0) th += g.MeasureString(Loc.T("no_sensors"), fNote, new SizeF(w - P(14), 4000), wrap).Height + P(8);
                th += g.MeasureString(Loc.T("core_temp_note"), fNote, new SizeF(w - P(14), 4000), wrap).Height + P(4);
                return th;
            }
            return 0;
        }

        /// <summary>
        /// Draws one live area by its key; other keys and a null report draw nothing.
        /// </summary>
        public void DrawLive(Graphics g, string key, RectangleF r, Report rep, LiveState st)
        {
            if (rep == null) return;
            if (key == "cores") { DrawCores(g, r, rep, st); return; }
            if (key == "temps") { DrawTemps(g, r, rep, st); }
        }

        private void DrawCores(Graphics g, RectangleF r, Report rep, LiveState st)
        {
            // The tile width spreads the leftover space so that the tiles, with their gaps, fill
            // the row exactly.
            int cols = TileCols(r.Width);
            float tw = (r.Width - TileGap * (cols - 1)) / cols;
            float cy = r.Y;
            foreach (string kind in Kinds)
            {
                List<CoreInfo> group = rep.Cores.Where(delegate (CoreInfo c) { return c.Kind == kind; }).ToList();
                if (group.Count == 0) continue;
                // E cores use violet tiles; P and C cores use cyan.
                Color kc = kind == "E" ? Theme.Violet : Theme.Cyan;
                // The caption is the localized kind name followed by the core count.
                string label = Loc.T(kind == "P" ? "kind_p" : kind == "E" ? "kind_e" : "kind_c") + "  ·  " + group.Count;
                DrawTracked(g, label, fSumLabel, kc, r.X, cy + P(3), P(1.2f), false);
                // 平均負荷とクロック（最高値）
                double sum = 0, maxMhz = 0; int n = 0;
                // Load and clock per tile are collected once and used for both the summary and the
                // tiles.
                List<double> loads = new List<double>(), mhzs = new List<double>();
                foreach (CoreInfo c in group)
                {
                    double l, m;
                    CoreValues(c, st, out l, out m);
                    loads.Add(l); mhzs.Add(m);
                    // Cores without a load reading (−1) are left out of the average rather than
                    // counted as 0.
                    if (l >= 0) { sum += l; n++; }
                    if (m > maxMhz) maxMhz = m;
                }
                if (n > 0)
                {
                    // Summary example: loads 40 and 60 with a top clock of 4800 MHz give "Ø 50%  ·
                    // 4.80" plus the GHz unit; the clock part is dropped when no clock reading is
                    // above 0.
                    string right = "Ø " + Loc.Num(sum / n, "0") + "%" + (maxMhz > 0 ? "  ·  " + Loc.Num(maxMhz / 1000.0, "0.00") + " " + Loc.T("GHz") : "");
                    float rw = g.MeasureString(right, fSumLabel, new SizeF(10000, 100), wrap).Width;
                    using (SolidBrush rb2 = new SolidBrush(Theme.Muted)) g.DrawString(right, fSumLabel, rb2, r.Right - rw, cy + P(3), wrap);
                }
                cy += P(20);
                // Tiles fill left to right, wrapping every cols tiles.
                for (int i = 0; i < group.Count; i++)
                {
                    int col = i % cols, row = i / cols;
                    RectangleF tr = new RectangleF(r.X + col * (tw + TileGap), cy + row * (TileH + TileGap), tw, TileH);
                    Tile(g, tr, group[i], loads[i], mhzs[i], kc);
                }
                // Advances by whole tile rows, matching LiveHeight.
                cy += (int)Math.Ceiling(group.Count / (double)cols) * (TileH + TileGap);
            }
        }

        /// <summary>タイルに入れる値。着色とバーもここから作る（LiveState 無しなら -1）。</summary>
        private static void CoreValues(CoreInfo c, LiveState st, out double load, out double mhz)
        {
            // Both values start at −1 ("no reading"), so callers can tell a missing value from a
            // real 0.
            load = -1; mhz = -1;
            if (st == null) return;
            double sum = 0;
            int cnt = 0;
            // The live dictionaries are read under st.Sync, the lock that other code holding the
            // same LiveState uses.
            lock (st.Sync)
            {
                foreach (string lid in c.Logical)
                {
                    double v;
                    // Load is averaged over the logical processors that have a reading, and the
                    // clock is the highest one found.
                    if (st.Load.TryGetValue(lid, out v)) { sum += v; cnt++; }
                    if (st.Mhz.TryGetValue(lid, out v) && v > mhz) mhz = v;
                }
            }
            if (cnt > 0) load = sum / cnt;
        }

        /// <summary>
        /// One core tile: a label with the index and thread count, the load percentage, a load bar
        /// and the clock.
        /// </summary>
        private void Tile(Graphics g, RectangleF r, CoreInfo c, double load, double mhz, Color kc)
        {
            using (GraphicsPath gp = Theme.Round(r, P(9)))
            {
                using (SolidBrush b = new SolidBrush(Color.FromArgb(70, 12, 14, 40))) g.FillPath(b, gp);
                using (Pen p = new Pen(Theme.A(kc, 70), P(1))) g.DrawPath(p, gp);
            }
            // C cores show "#" before the index, and multi-threaded cores add their thread count:
            // a P core with index 3 and two logical processors reads "P3·2T".
            string idx = (c.Kind == "C" ? "#" : c.Kind) + c.Index + (c.Logical.Count > 1 ? "·" + c.Logical.Count + "T" : "");
            using (SolidBrush ib = new SolidBrush(Theme.A(kc, 230))) g.DrawString(idx, fBadge, ib, r.X + P(7), r.Y + P(5), wrap);
            string pct = load >= 0 ? Loc.Num(load, "0") + "%" : "—";
            // Loads of 90 and above turn amber, and missing loads are dimmed.
            Color pc = load >= 90 ? Theme.Amber : load >= 0 ? Theme.Text : Theme.Dim;
            float pw = g.MeasureString(pct, fSumValue, new SizeF(10000, 100), wrap).Width;
            using (SolidBrush pb = new SolidBrush(pc)) g.DrawString(pct, fSumValue, pb, r.Right - P(7) - pw, r.Y + P(3), wrap);
            RectangleF bar = new RectangleF(r.X + P(7), r.Y + P(23), r.Width - P(14), P(5));
            using (GraphicsPath gp = Theme.Round(bar, bar.Height / 2))
            { using (SolidBrush b = new SolidBrush(Color.FromArgb(40, 160, 175, 255))) g.FillPath(b, gp); }
            // A fill appears only for loads above 0; the width is capped at 100% and never drops
            // below the bar height, so the rounded end stays round.
            if (load > 0)
            {
                using (GraphicsPath gp = Theme.Round(new RectangleF(bar.X, bar.Y, Math.Max(bar.Height, (float)(bar.Width * Math.Min(100, load) / 100.0)), bar.Height), bar.Height / 2))
                using (LinearGradientBrush bb = new LinearGradientBrush(new RectangleF(bar.X - 1, bar.Y, bar.Width + 2, bar.Height), kc, load >= 90 ? Theme.Amber : Theme.Pink, 0f))
                    g.FillPath(bb, gp);
            }
            // The clock line is left empty when there is no clock reading.
            string clk = mhz > 0 ? Loc.Num(mhz / 1000.0, "0.00") + " " + Loc.T("GHz") : "";
            using (SolidBrush cb = new SolidBrush(Theme.Muted)) g.DrawString(clk, fBadge, cb, r.X + P(7), r.Y + P(31), wrap);
        }

        /// <summary>センサを種類順に並べ、GPU は稼働率・クロック・電力・ファンを足す。</summary>
        private void DrawTemps(Graphics g, RectangleF r, Report rep, LiveState st)
        {
            float yy = r.Y;
            // Thermal zones come first, then GPUs, then everything else, including disks.
            List<SensorInfo> sens = rep.Sensors.OrderBy(delegate (SensorInfo x) { return x.Kind == "zone" ? 0 : x.Kind == "gpu" ? 1 : 2; }).ToList();
            foreach (SensorInfo s in sens)
            {
                // The static value from the report is used unless live state has a newer
                // temperature under the same key; a GPU's extra data comes from live state only.
                double v = s.Static;
                GpuLive gl = null;
                if (st != null)
                    lock (st.Sync) { double t; if (st.Temps.TryGetValue(s.Key, out t)) v = t; st.Gpus.TryGetValue(s.Key, out gl); }
                bool disk = s.Kind == "disk";
                // Disks are rated on a lower scale: 55 °C and up is Warn and 70 and up Bad,
                // against 72 and 85 for other sensors. A negative value means no reading.
                Level lv = v < 0 ? Level.None : v >= (disk ? 70 : 85) ? Level.Bad : v >= (disk ? 55 : 72) ? Level.Warn : Level.Good;
                string ic = s.Kind == "gpu" ? "gpu" : disk ? "disk" : "temp";
                Icon(g, ic, new RectangleF(r.X, yy + P(1), P(15), P(15)), lv == Level.None ? Theme.Muted : Theme.Of(lv));
                string val = v >= 0 ? Loc.Num(v, "0") + " °C" : "—";
                float vw = g.MeasureString(val, fValue, new SizeF(10000, 100), wrap).Width;
                using (SolidBrush lb = new SolidBrush(Theme.Muted))
                    g.DrawString(s.Label + (disk ? "  ·  " + Loc.T("at_scan") : ""), fLabel, lb, new RectangleF(r.X + P(22), yy, r.Width - P(22) - vw - P(10), fLabel.GetHeight(g) * 1.6f), one);
                using (SolidBrush vb = new SolidBrush(lv == Level.None ? Theme.Dim : Theme.Of(lv)))
                    g.DrawString(val, fValue, vb, r.Right - vw, yy - P(0.5f), wrap);
                // The bar treats 105 °C as full: 63 °C fills 60%.
                BarGfx(g, new RectangleF(r.X + P(22), yy + P(21), r.Width - P(22), P(6)), v < 0 ? 0 : Math.Min(100, v / 105.0 * 100), lv == Level.None ? Level.Info : lv);
                yy += P(38);
                // GPUs get a second line with utilization, clock, power and fan; it is blank when
                // there is no live data.
                if (s.Kind == "gpu")
                {
                    string line = gl == null ? "" : Loc.T("gpu_line",
                        gl.Util >= 0 ? Loc.Num(gl.Util, "0") + "%" : "—",
                        gl.Clock >= 0 ? Loc.Num(gl.Clock, "0") : "—",
                        gl.Power >= 0 ? Loc.Num(gl.Power, "0") : "—",
                        gl.Fan >= 0 ? Loc.Num(gl.Fan, "0") + "%" : "—");
                    using (SolidBrush nb = new SolidBrush(Theme.Muted))
                        g.DrawString(line, fNote, nb, new RectangleF(r.X + P(22), yy - P(6), r.Width - P(22), fNote.GetHeight(g) * 1.6f), one);
                    yy += P(16);
                }
            }
            // With no sensors at all, a note with an accent bar takes their place, as in a Note
            // row.
            if (rep.Sensors.Count == 0)
            {
                float th = g.MeasureString(Loc.T("no_sensors"), fNote, new SizeF(r.Width - P(14), 4000), wrap).Height;
                using (SolidBrush ab = new SolidBrush(Theme.A(Theme.Violet, 200))) g.FillRectangle(ab, r.X, yy + P(1), P(3), th);
                using (SolidBrush nb = new SolidBrush(Theme.Muted)) g.DrawString(Loc.T("no_sensors"), fNote, nb, new RectangleF(r.X + P(12), yy, r.Width - P(14), th + 2), wrap);
                yy += th + P(8);
            }
            // The closing note fills the rest of the area.
            using (SolidBrush nb = new SolidBrush(Theme.Dim))
                g.DrawString(Loc.T("core_temp_note"), fNote, nb, new RectangleF(r.X, yy, r.Width, r.Bottom - yy + P(4)), wrap);
        }

        // ---------------------------------------------------------------- bench card

        private static string BenchIcon(string key)
        {
            // cpu 系は CPU、メモリ系は RAM の記号を使う。
            if (key.StartsWith("cpu")) { return "cpu"; }
            // Both "ram" and "memtest" share the RAM icon; other keys map to the icon with the
            // same name.
            if (key == "ram" || key == "memtest") { return "ram"; }
            return key;
        }
        /// <summary>
        /// Each bench item row is 40 units tall.
        /// </summary>
        private float BenchItemH { get { return P(40); } }

        /// <summary>
        /// Bench card height: padding, the 42-unit title row, six item rows, the stress buttons,
        /// and the default note measured at the content width. The same formula is used in both
        /// passes.
        /// </summary>
        public float BenchHeight(Graphics g, float w)
        {
            float pad = P(16), cw = w - 2 * pad;
            float noteH = g.MeasureString(Loc.T("b_note"), fNote, new SizeF(cw, 4000), wrap).Height;
            // Example at S = 1 with a one-line note of 16: 16 + 42 + 240 + 8 + 36 + 10 + 16 + 16 −
            // 4 = 380.
            return pad + P(42) + 6 * BenchItemH + P(8) + P(36) + P(10) + noteH + pad - P(4);
        }

        /// <summary>
        /// ベンチカード。interactive=false は背後画像への焼き込み用（ヒット記録・ホバー・ボタン操作なし）。
        /// </summary>
        public void BenchCard(Graphics g, RectangleF r, BenchState st, bool interactive, Dictionary<string, RectangleF> hits, string hover, string pressed, DateTime now)
        {
            // Draws the bench card into r. With interactive set, it also draws the run buttons and
            // records their rectangles in hits under the ids "bench_all", "bench_<key>",
            // "stress_cpu" and "stress_gpu".
            CardBg(g, r, false);
            float pad = P(16), cx = r.X + pad, cw = r.Width - 2 * pad;
            float yy = r.Y + pad;
            // Any running benchmark or stress test disables the run buttons.
            bool stBusy = st.Busy || st.CpuStress || st.GpuStress;
            // Always drawn, even in measuring calls, because the card is drawn straight into r;
            // rowH is the 42-unit title row height.
            float rowH = TitleRow(g, "bench", Loc.T("sec_bench"), null, Level.Info, cx, yy, cw, true);
            // The "run all" button sits at the right end of the title row, sized to its spaced
            // label plus 36 units.
            if (interactive)
            {
                string allLabel = Loc.T("b_all");
                float pillW = MeasureTracked(g, allLabel, fBadge, P(1f)) + P(36);
                float ph = P(24);
                RectangleF pill = new RectangleF(cx + cw - pillW, yy, pillW, ph);
                if (hits != null) hits["bench_all"] = pill;
                PillButton(g, pill, allLabel, "play", !stBusy, true, hover == "bench_all", pressed == "bench_all");
            }
            yy += rowH;
            // Items stack at fixed 40-unit steps, so their positions depend only on the index.
            for (int i = 0; i < st.Items.Count; i++)
            {
                BenchItem it = st.Items[i];
                float iy = yy + i * BenchItemH;
                float br = P(26);
                // In interactive mode the item text and bar stop short of the round button on the
                // right.
                float barW = cx + cw - (interactive ? br + P(10) : 0);
                Icon(g, BenchIcon(it.Key), new RectangleF(cx, iy + P(4), P(15), P(15)), it.Key == "memtest" ? Theme.Pink : Theme.Cyan);

                string name = Loc.X(it.Name);
                // Running items show their progress percentage, finished ones their result, and
                // items never run show "—".
                string state = it.Running ? Fmt0Pct(it.Progress) : it.Result != null ? Loc.X(it.Result) : "—";
                // Running items show amber, or red at Bad level. Failed items are muted. Results
                // are mint for Good, red for Bad and plain text otherwise.
                Color sc = it.Running ? (it.Level == Level.Bad ? Theme.Red : Theme.Amber)
                    : it.Failed ? Theme.Muted : it.Result != null ? (it.Level == Level.Good ? Theme.Mint : it.Level == Level.Bad ? Theme.Red : Theme.Text) : Theme.Dim;
                float sw = g.MeasureString(state, fValue, new SizeF(10000, 100), wrap).Width;
                using (SolidBrush nb = new SolidBrush(Theme.Muted))
                    g.DrawString(name, fLabel, nb, new RectangleF(cx + P(23), iy + P(3), barW - cx - P(23) - sw - P(10), fLabel.GetHeight(g) * 1.6f), one);
                using (SolidBrush sb2 = new SolidBrush(sc))
                    g.DrawString(state, fValue, sb2, barW - sw, iy + P(2.5f), wrap);
                RectangleF bar = new RectangleF(cx + P(23), iy + P(25), barW - (cx + P(23)), P(4));
                // A running bar always shows at least 2%; idle items get a thin line that is
                // brighter when a result exists.
                if (it.Running)
                    BarGfx(g, bar, Math.Max(2, it.Progress * 100), Level.Info);
                else
                    using (SolidBrush tbg = new SolidBrush(Color.FromArgb(it.Result != null ? 40 : 22, 150, 170, 255)))
                        g.FillRectangle(tbg, bar.X, bar.Y + P(1.5f), bar.Width, P(1));

                if (interactive)
                {
                    // The round run button is a square of br units at the item row's right edge.
                    RectangleF btn = new RectangleF(cx + cw - br, iy + P(1), br, br);
                    string id = "bench_" + it.Key;
                    if (hits != null) hits[id] = btn;
                    RoundIconButton(g, btn, !stBusy, hover == id, pressed == id);
                }
            }
            // Space below the item list before the stress buttons.
            yy += st.Items.Count * BenchItemH + P(8);
            // Two half-width stress buttons with a 10-unit gap between them.
            float gap = P(10), half = (cw - gap) / 2, stH = P(36);
            RectangleF cpu = new RectangleF(cx, yy, half, stH), gpu = new RectangleF(cx + half + gap, yy, half, stH);
            // ストレス中はボタンに経過時間を出す
            string cpuLabel = st.CpuStress ? Loc.T("st_stop", Elapsed(now - st.CpuStressStart)) : Loc.T("st_cpu_b");
            // An active stress button shows its elapsed time as mm:ss.
            string gpuLabel = st.GpuStress ? Loc.T("st_stop", Elapsed(now - st.GpuStressStart)) : Loc.T("st_gpu_b");
            if (interactive)
            {
                if (hits != null) { hits["stress_cpu"] = cpu; hits["stress_gpu"] = gpu; }
                // A stress button is enabled only while no benchmark and not the other stress test
                // is running; the active one stays clickable so it can be stopped.
                StressButton(g, cpu, cpuLabel, st.CpuStress, !st.Busy && !st.GpuStress, hover == "stress_cpu", pressed == "stress_cpu");
                StressButton(g, gpu, gpuLabel, st.GpuStress, !st.Busy && !st.CpuStress, hover == "stress_gpu", pressed == "stress_gpu");
            }
            else { StressButton(g, cpu, Loc.T("st_cpu_b"), false, false, false, false); StressButton(g, gpu, Loc.T("st_gpu_b"), false, false, false, false); }
            yy += stH + P(10);
            Color nc = Theme.Muted;
            string note;
            // During a CPU stress run the note lists the live load, clock and temperature when
            // available; a GPU run shows its frame rate, with one decimal below 100.
            if (st.CpuStress)
            {
                var parts = new List<string>();
                if (st.LiveLoad >= 0) parts.Add(Loc.T("b_live", Loc.Num(st.LiveLoad, "0") + "%"));
                if (st.LiveClock != null) parts.Add(Loc.X(st.LiveClock));
                if (st.LiveTemp != null) parts.Add(Loc.X(st.LiveTemp));
                note = parts.Count > 0 ? ("CPU · " + string.Join(" · ", parts.ToArray())) : Loc.T("b_stress_note");
                nc = Theme.Amber;
            }
            else if (st.GpuStress)
            {
                note = st.GpuStressFps > 0 ? Loc.T("b_gpu_live", Loc.Num(st.GpuStressFps, st.GpuStressFps < 100 ? "0.0" : "0")) : Loc.T("b_stress_note");
                nc = Theme.Amber;
            }
            else note = Loc.T("b_note");
            using (SolidBrush nb = new SolidBrush(nc))
                g.DrawString(note, fNote, nb, new RectangleF(cx, yy, cw, r.Bottom - yy - P(8)), wrap);
        }

        // ---------------------------------------------------------------- connection

        /// <summary>速度ブロックの高さ。狭い表示では指標をゲージの下に回すので高くする。</summary>
        public float SpeedHeight()
        {
            // The narrow layout puts the metrics under the gauge instead of beside it, so it needs
            // 164 units instead of 112.
            return W >= P(760) ? P(112) : P(164);
        }

        /// <summary>
        /// Speeds below 10 get one decimal: 8.25 shows as about 8.3, and 85.2 as 85.
        /// </summary>
        private static string Mbps(double v) { return Loc.Num(v, v < 10 ? "0.0" : "0"); }

        /// <summary>
        /// Maps the phase and its progress onto one 0–1 bar: ping fills 0–0.08, download 0.08–0.60
        /// and upload 0.60–1.0. Halfway through download gives 0.08 + 0.26 = 0.34.
        /// </summary>
        private static double SpeedProgress(SpeedState st)
        {
            switch (st.Phase)
            {
                case SpeedPhase.Ping: return 0.08 * st.Progress;
                case SpeedPhase.Download: return 0.08 + 0.52 * st.Progress;
                case SpeedPhase.Upload: return 0.60 + 0.40 * st.Progress;
                default: return 0;
            }
        }

        /// <summary>
        /// Draws the speed-test card: gauge, start/stop button (interactive only), title and phase
        /// text, three metric columns, a line of extra details and a thin progress strip at the
        /// bottom while a test runs.
        /// </summary>
        public void SpeedCard(Graphics g, RectangleF r, SpeedState st, bool interactive,
            Dictionary<string, RectangleF> hits, string hover, string pressed)
        {
            CardBg(g, r, true);
            bool wide = W >= P(760);
            // The bottom 28 units are kept for the details line; everything else is laid out in
            // bodyH.
            float pad = P(12), toolH = P(28), bodyH = r.Height - toolH;

            // ゲージ。広い表示では縦の中央に、狭い表示では上段に置き、指標はその下に並べる
            float gd = wide ? bodyH - P(14) : P(70);
            // Wide cards make the gauge nearly the body height and center it vertically; narrow
            // cards use a fixed 70-unit gauge near the top.
            RectangleF gauge = new RectangleF(r.X + pad, r.Y + (wide ? (bodyH - gd) / 2f : P(8)), gd, gd);
            // The gauge shows the live rate during download and upload, −1 ("—") during ping, and
            // the final download speed when idle.
            double gaugeMbps = st.Running && (st.Phase == SpeedPhase.Download || st.Phase == SpeedPhase.Upload) ? st.LiveMbps : (st.Running ? -1 : st.DownMbps);
            // The upload phase is drawn in pink, everything else in cyan.
            Color pc = st.Running && st.Phase == SpeedPhase.Upload ? Theme.Pink : Theme.Cyan;
            Gauge(g, gauge, gaugeMbps, pc, st.Running && st.Phase == SpeedPhase.Ping);

            // 開始／停止は右端
            string goLabel = st.Running ? Loc.T("sp_stop") : st.HasResult || st.Phase == SpeedPhase.Error ? Loc.T("sp_again") : Loc.T("sp_start");
            float bh = P(30);
            float bw = MeasureTracked(g, goLabel, fBadge, P(1f)) + P(42);
            // The button is right-aligned and centered on the gauge's vertical middle; its
            // rectangle goes into hits only in interactive mode.
            RectangleF btn = new RectangleF(r.Right - pad - P(4) - bw, gauge.Y + (gd - bh) / 2, bw, bh);
            if (interactive)
            {
                if (hits != null) hits["speed_go"] = btn;
                SpeedButton(g, btn, goLabel, st.Running, hover == "speed_go", pressed == "speed_go");
            }

            // タイトルと進行段階
            float textX = gauge.Right + P(14);
            // The text area stops before the button when there is one, else at the right padding.
            float stop = interactive ? btn.X - P(14) : r.Right - pad;
            // Wide cards give the title and phase text a fixed 190-unit column; narrow cards give
            // them everything up to stop.
            float statusW = wide ? P(190) : stop - textX;
            float badgeH = fBadge.GetHeight(g), noteH = fNote.GetHeight(g);
            float stepH = badgeH + P(6) + noteH;
            // Title and phase text form one block centered on the gauge.
            float stepY = gauge.Y + (gd - stepH) / 2;
            using (LinearGradientBrush tb = new LinearGradientBrush(new RectangleF(textX, stepY, P(120), badgeH + 2), Theme.Cyan, Theme.Pink, 0f))
            {
                float tx = textX;
                // The title is drawn one character at a time with 2.2 units of extra spacing,
                // under a single gradient brush 120 units wide.
                foreach (char ch in Loc.T("sp_title"))
                {
                    string s = ch.ToString();
                    g.DrawString(s, fBadge, tb, tx, stepY, wrap);
                    tx += g.MeasureString(s, fBadge, PointF.Empty, wrap).Width + P(2.2f);
                }
            }
            // 完了後は接続先と実施時刻を出す。
            string stepText; Color sc2 = Theme.Muted;
            // Active phases show their name in amber and errors in red; a finished test shows the
            // server name (or a fixed provider name when empty) and the time it ran.
            switch (st.Phase)
            {
                case SpeedPhase.Ping: stepText = Loc.T("sp_ph_ping"); sc2 = Theme.Amber; break;
                case SpeedPhase.Download: stepText = Loc.T("sp_ph_down"); sc2 = Theme.Amber; break;
                case SpeedPhase.Upload: stepText = Loc.T("sp_ph_up"); sc2 = Theme.Amber; break;
                case SpeedPhase.Error: stepText = Loc.X(st.Error ?? Loc.K("sp_error")); sc2 = Theme.Red; break;
                case SpeedPhase.Done: stepText = (string.IsNullOrEmpty(st.Server) ? "Cloudflare" : st.Server) + " · " + st.When.ToString("t", Loc.Culture); break;
                default: stepText = Loc.T("sp_hint"); break;
            }
            using (SolidBrush nb = new SolidBrush(sc2))
                g.DrawString(stepText, fNote, nb, new RectangleF(textX, stepY + badgeH + P(6), statusW, noteH * 1.6f), one);

            // Wide cards put the metric columns between the status column and stop; narrow cards
            // put them under the gauge across the full width.
            RectangleF mr = wide ? new RectangleF(textX + statusW + P(6), r.Y, stop - (textX + statusW + P(6)), bodyH)
                : new RectangleF(r.X + pad, gauge.Bottom + P(4), r.Width - 2 * pad, r.Y + bodyH - gauge.Bottom - P(8));
            // Metrics are dropped entirely when the area is 120 units wide or less.
            if (mr.Width > P(120))
            {
                float cw = mr.Width / 3f;
                bool dl = st.Running && st.Phase == SpeedPhase.Download, ul = st.Running && st.Phase == SpeedPhase.Upload;
                // The column for the phase in progress shows the live rate; the others show their
                // stored results.
                double dlv = dl ? st.LiveMbps : st.DownMbps, ulv = ul ? st.LiveMbps : st.UpMbps;
                Metric(g, new RectangleF(mr.X, mr.Y, cw, mr.Height), "down",
                    Loc.T("sp_down"), dlv >= 0 ? Mbps(dlv) : "—", Loc.T("Mbps"), Theme.Cyan, dl, null);
                Metric(g, new RectangleF(mr.X + cw, mr.Y, cw, mr.Height), "up",
                    Loc.T("sp_up"), ulv >= 0 ? Mbps(ulv) : "—", Loc.T("Mbps"), Theme.Pink, ul, null);
                // Jitter is added to the ping unit only after a test, when it is 0 or more.
                string pingX = Loc.T("ms") + (st.JitterMs >= 0 && !st.Running ? "  ±" + Loc.Num(st.JitterMs, "0") : "");
                Metric(g, new RectangleF(mr.X + 2 * cw, mr.Y, cw, mr.Height), "ping",
                    Loc.T("sp_ping"), st.PingMs >= 0 ? Loc.Num(st.PingMs, st.PingMs < 10 ? "0.0" : "0") : "—", pingX, Theme.Mint,
                    st.Running && st.Phase == SpeedPhase.Ping, null);
                // Two faint dividers separate the three columns, spanning the middle half of their
                // height.
                using (Pen dp = new Pen(Color.FromArgb(40, 150, 170, 255), P(1)))
                    for (int i = 1; i < 3; i++) g.DrawLine(dp, mr.X + i * cw, mr.Y + mr.Height * 0.25f, mr.X + i * cw, mr.Bottom - mr.Height * 0.25f);
            }

            // 読み込み時の遅延・パケットロス・接続先を区切り線の下に出す
            var extraParts = new List<string>();
            // Each detail is added only when it has a value (non-negative number or non-empty
            // text); the stream count appears only while running.
            if (st.LoadedDownMs >= 0 || st.LoadedUpMs >= 0)
                extraParts.Add(Loc.T("sp_loaded", st.LoadedDownMs >= 0 ? Loc.Num(st.LoadedDownMs, "0") : "—", st.LoadedUpMs >= 0 ? Loc.Num(st.LoadedUpMs, "0") : "—"));
            if (st.LossPct >= 0) extraParts.Add(Loc.T("sp_loss", Loc.Num(st.LossPct, st.LossPct > 0 && st.LossPct < 10 ? "0.#" : "0")));
            if (!string.IsNullOrEmpty(st.Isp)) extraParts.Add(st.Isp + " → " + (string.IsNullOrEmpty(st.Server) ? "Cloudflare" : "Cloudflare " + st.Server));
            if (st.Running && st.Streams > 0) extraParts.Add(Loc.T("sp_streams", st.Streams));
            // The details line sits under a divider at the top of the reserved strip and is cut
            // with an ellipsis when too long.
            if (extraParts.Count > 0)
            {
                float lineY = r.Y + bodyH;
                using (Pen dp = new Pen(Color.FromArgb(34, 150, 170, 255), P(1)))
                    g.DrawLine(dp, r.X + pad + P(6), lineY, r.Right - pad - P(6), lineY);
                string extraText = string.Join("   ·   ", extraParts.ToArray());
                RectangleF er = new RectangleF(r.X + pad + P(8), lineY + P(3), r.Width - 2 * pad - P(16), fNote.GetHeight(g) * 1.6f);
                using (SolidBrush eb = new SolidBrush(Theme.Muted))
                    g.DrawString(extraText, fNote, eb, er, one);
            }

            // 計測の進捗を下辺に細く出す
            if (st.Running)
            {
                // The progress strip is clipped to the card outline so it follows the rounded
                // bottom corners.
                double f = SpeedProgress(st);
                using (GraphicsPath cp = Theme.Round(r, CardRadius(S)))
                {
                    GraphicsState q = g.Save();
                    g.SetClip(cp);
                    // A minimum of 2% keeps the strip visible as soon as a test starts.
                    RectangleF tr = new RectangleF(r.X, r.Bottom - P(3), (float)(r.Width * Math.Max(0.02, f)), P(3));
                    using (LinearGradientBrush tb = new LinearGradientBrush(new RectangleF(r.X, tr.Y, r.Width, tr.Height), Theme.Cyan, Theme.Pink, 0f))
                        g.FillRectangle(tb, tr);
                    g.Restore(q);
                }
            }
        }

        /// <summary>
        /// One metric column: a colored marker (down arrow, up arrow or dot), a label, a large
        /// value and a small unit; active makes the marker and value gradient amber and adds a
        /// shadow.
        /// </summary>
        private void Metric(Graphics g, RectangleF r, string arrow, string label, string value, string unit, Color c, bool active, string extra)
        {
            float lh = fBadge.GetHeight(g);
            using (Font fv = Theme.F(Theme.Brand, 21f * S, false))
            using (Font fu = Theme.F(Theme.Body, 10f * S, true))
            {
                float vh = fv.GetHeight(g);
                // Label and value are centered as one block in the column's height.
                float blockH = lh + P(4) + vh;
                float y0 = r.Y + (r.Height - blockH) / 2;
                float x0 = r.X + P(14);
                float ic = P(9);
                using (SolidBrush ab = new SolidBrush(active ? Theme.Amber : c))
                {
                    float ay = y0 + (lh - ic) / 2;
                    // The arrow parameter picks the marker: "down" points down, "up" points up,
                    // and any other value draws a dot.
                    if (arrow == "down") g.FillPolygon(ab, new PointF[] { new PointF(x0, ay + ic * 0.25f), new PointF(x0 + ic, ay + ic * 0.25f), new PointF(x0 + ic / 2, ay + ic) });
                    else if (arrow == "up") g.FillPolygon(ab, new PointF[] { new PointF(x0, ay + ic * 0.75f), new PointF(x0 + ic, ay + ic * 0.75f), new PointF(x0 + ic / 2, ay) });
                    else g.FillEllipse(ab, x0 + ic * 0.15f, ay + ic * 0.15f, ic * 0.7f, ic * 0.7f);
                }
                // The extra text, when given, is added to the label after a separator.
                string head = extra == null ? label : label + " · " + extra;
                using (SolidBrush mb = new SolidBrush(Theme.Muted))
                    g.DrawString(head, fBadge, mb, new RectangleF(x0 + ic + P(6), y0, r.Right - x0 - ic - P(8), lh * 1.6f), one);
                float vy = y0 + lh + P(4);
                float vw = g.MeasureString(value, fv, PointF.Empty, StringFormat.GenericTypographic).Width;
                if (active)
                    using (SolidBrush kb = new SolidBrush(Theme.A(c, 70))) g.DrawString(value, fv, kb, x0 + P(1), vy + P(1), StringFormat.GenericTypographic);
                using (LinearGradientBrush vb = new LinearGradientBrush(new RectangleF(x0, vy, vw + 2, vh + 2), Color.White, active ? Theme.Amber : c, 90f))
                    g.DrawString(value, fv, vb, x0, vy, StringFormat.GenericTypographic);
                // The unit is left out when the value is the "—" placeholder.
                if (value != "—")
                    using (SolidBrush ub = new SolidBrush(Theme.A(c, 200)))
                        g.DrawString(unit, fu, ub, new RectangleF(x0 + vw + P(5), vy + vh - fu.GetHeight(g) - P(3), Math.Max(P(10), r.Right - (x0 + vw + P(5))), fu.GetHeight(g) * 1.6f), one);
            }
        }

        /// <summary>
        /// Draws the round speed gauge: glow, face, a 270° track from the lower left through the
        /// top, five ticks, then either a spinning amber arc or a value arc, and the number with
        /// its unit in the middle.
        /// </summary>
        private void Gauge(Graphics g, RectangleF r, double mbps, Color c, bool spinning)
        {
            float cx = r.X + r.Width / 2, cy = r.Y + r.Height / 2, rad = r.Width / 2;
            using (GraphicsPath gp = new GraphicsPath())
            {
                gp.AddEllipse(cx - rad * 1.35f, cy - rad * 1.35f, rad * 2.7f, rad * 2.7f);
                using (PathGradientBrush pb = new PathGradientBrush(gp))
                {
                    pb.CenterColor = Theme.A(Theme.Violet, 60);
                    pb.SurroundColors = new Color[] { Theme.A(Theme.Violet, 0) };
                    g.FillPath(pb, gp);
                }
            }
            using (SolidBrush face = new SolidBrush(Color.FromArgb(200, 8, 9, 26)))
                g.FillEllipse(face, cx - rad, cy - rad, rad * 2, rad * 2);
            // 弧は対数で伸ばし、約1000 Mbps で満ちる。
            float track = Math.Max(P(3), rad * 0.13f);
            // The arc rectangle is inset by the track width so the stroke stays inside the face.
            RectangleF arc = new RectangleF(cx - rad + track, cy - rad + track, 2 * (rad - track), 2 * (rad - track));
            using (Pen bg = new Pen(Color.FromArgb(55, 150, 170, 255), track) { StartCap = LineCap.Round, EndCap = LineCap.Round })
                g.DrawArc(bg, arc, 135, 270);
            // Five ticks at 0%, 25%, 50%, 75% and 100% of the 270° track.
            for (int i = 0; i <= 4; i++)
            {
                double a = (135 + 270 * (i / 4.0)) * Math.PI / 180;
                float r1 = rad - track * 2.3f, r2 = rad - track * 1.7f;
                using (Pen tp = new Pen(Color.FromArgb(120, 170, 185, 255), P(1)))
                    g.DrawLine(tp, cx + (float)(Math.Cos(a) * r1), cy + (float)(Math.Sin(a) * r1), cx + (float)(Math.Cos(a) * r2), cy + (float)(Math.Sin(a) * r2));
            }
            if (spinning)
            {
                // While spinning, a 60° arc turns once every 900 ms (milliseconds / 2.5, modulo
                // 360), driven by the wall clock, so each redraw moves it on.
                float rot = (float)(DateTime.Now.TimeOfDay.TotalMilliseconds / 2.5 % 360);
                using (Pen ap = new Pen(Theme.A(Theme.Amber, 220), track) { StartCap = LineCap.Round, EndCap = LineCap.Round })
                    g.DrawArc(ap, arc, rot, 60);
            }
            else if (mbps > 0)
            {
                // The scale is logarithmic: 100 Mbps gives log10(101)/3.0004 ≈ 0.668, or about
                // 180°, and 1000 Mbps fills the track.
                float f = (float)Math.Min(1.0, Math.Log10(1 + mbps) / 3.0004);
                // A value arc is drawn only for speeds above 0 and is at least 2° long, so that
                // tiny speeds still show.
                float sweep = Math.Max(2, 270 * f);
                using (LinearGradientBrush ag = new LinearGradientBrush(r, c, Theme.Violet, 45f))
                using (Pen gp = new Pen(Theme.A(c, 60), track * 2.2f) { StartCap = LineCap.Round, EndCap = LineCap.Round })
                using (Pen ap = new Pen(ag, track) { StartCap = LineCap.Round, EndCap = LineCap.Round })
                { g.DrawArc(gp, arc, 135, sweep); g.DrawArc(ap, arc, 135, sweep); }
                // A white dot marks the arc's end on the track's center line.
                double end = (135 + sweep) * Math.PI / 180;
                float mr = rad - track;
                using (SolidBrush dot = new SolidBrush(Color.White))
                    g.FillEllipse(dot, cx + (float)(Math.Cos(end) * mr) - track * 0.45f, cy + (float)(Math.Sin(end) * mr) - track * 0.45f, track * 0.9f, track * 0.9f);
            }
            string num = mbps >= 0 ? Mbps(mbps) : "—";
            // Numbers longer than four characters get a smaller font so they fit inside the face.
            using (Font fv = Theme.F(Theme.Brand, rad * (num.Length > 4 ? 0.36f : 0.46f), false))
            using (Font fu = Theme.F(Theme.Body, Math.Max(P(7), rad * 0.2f), true))
            {
                SizeF ns = g.MeasureString(num, fv, PointF.Empty, StringFormat.GenericTypographic);
                // The number sits slightly above center so the unit below it stays inside the
                // face.
                float ny = cy - ns.Height * 0.62f;
                using (LinearGradientBrush nb = new LinearGradientBrush(new RectangleF(cx - ns.Width / 2, ny, ns.Width + 2, ns.Height + 2), Color.White, c, 90f))
                    g.DrawString(num, fv, nb, cx - ns.Width / 2, ny, StringFormat.GenericTypographic);
                string unit = Loc.T("Mbps");
                SizeF us = g.MeasureString(unit, fu, PointF.Empty, StringFormat.GenericTypographic);
                using (SolidBrush ub = new SolidBrush(Theme.Muted))
                    g.DrawString(unit, fu, ub, cx - us.Width / 2, cy + rad * 0.42f, StringFormat.GenericTypographic);
            }
        }

        /// <summary>
        /// The pill-shaped start/stop button: two outer glow rings, a gradient fill (red/amber
        /// while running, cyan/violet otherwise) whose alpha reflects hover and press, and a dark
        /// label with a stop square or play triangle.
        /// </summary>
        private void SpeedButton(Graphics g, RectangleF r, string label, bool running, bool hover, bool pressed)
        {
            using (GraphicsPath gp = Theme.Round(r, r.Height / 2f))
            {
                // Glow rings are drawn 4 and then 2 units outside the button, brighter on hover.
                for (int i = 2; i >= 1; i--)
                {
                    RectangleF b = RectangleF.Inflate(r, P(i * 2), P(i * 2));
                    using (GraphicsPath bp = Theme.Round(b, b.Height / 2f)) using (Pen gp2 = new Pen(Theme.A(running ? Theme.Red : Theme.Cyan, hover ? 40 : 22), P(2))) g.DrawPath(gp2, bp);
                }
                Color g1 = running ? Theme.Red : Theme.Cyan;
                Color g2 = running ? Theme.Amber : Theme.Violet;
                using (LinearGradientBrush br = new LinearGradientBrush(r, Theme.A(g1, pressed ? 160 : hover ? 245 : 215), Theme.A(g2, pressed ? 150 : hover ? 245 : 210), 0f))
                    g.FillPath(br, gp);
                using (Pen sp = new Pen(Color.FromArgb(120, 255, 255, 255), P(1))) g.DrawPath(sp, gp);
            }
            Color fg = Color.FromArgb(8, 10, 28);
            float tw = MeasureTracked(g, label, fBadge, P(1f));
            // The mark and label are centered as one group: the label width plus 15 units for the
            // mark.
            float ix = r.X + (r.Width - tw - P(15)) / 2;
            RectangleF mark = new RectangleF(ix, r.Y + (r.Height - P(9)) / 2, P(9), P(9));
            if (running)
                using (SolidBrush b = new SolidBrush(fg)) { g.FillRectangle(b, mark.X, mark.Y, P(8), P(8) + 1); }
            else Play(g, new RectangleF(mark.X, mark.Y, P(8), P(9)), fg);
            DrawTracked(g, label, fBadge, fg, ix + P(15), r.Y + (r.Height - fBadge.GetHeight(g)) / 2 + P(0.5f), P(1f), false);
        }

        // ---------------------------------------------------------------- bench gfx

        private static string Elapsed(TimeSpan t) { return ((int)t.TotalMinutes).ToString("00") + ":" + t.Seconds.ToString("00"); }

        /// <summary>0.0–1.0 を受け取り 0%–100% で返す。</summary>
        private static string Fmt0Pct(double p) { return Loc.Num(Math.Max(0, p) * 100, "0") + "%"; }

        /// <summary>
        /// A pill button with a play triangle. Only enabled primary buttons get the gradient fill
        /// and dark text; the rest are dim.
        /// </summary>
        private void PillButton(Graphics g, RectangleF r, string label, string icon, bool enabled, bool primary, bool hover, bool pressed)
        {
            using (GraphicsPath gp = Theme.Round(r, r.Height / 2))
            {
                if (enabled && primary)
                    using (LinearGradientBrush b = new LinearGradientBrush(r, Theme.A(Theme.Cyan, pressed ? 160 : hover ? 240 : 210), Theme.A(Theme.Violet, pressed ? 160 : hover ? 245 : 215), 0f))
                        g.FillPath(b, gp);
                else { using (SolidBrush b = new SolidBrush(Color.FromArgb(120, 30, 34, 70))) g.FillPath(b, gp); }
                using (Pen p = new Pen(Theme.A(enabled ? Theme.Cyan : Theme.Dim, 120), P(1))) g.DrawPath(p, gp);
            }
            Color fg = enabled && primary ? Color.FromArgb(8, 10, 28) : Theme.Dim;
            float tw = MeasureTracked(g, label, fBadge, P(1f));
            float x = r.X + (r.Width - tw - P(14)) / 2;
            Play(g, new RectangleF(x, r.Y + (r.Height - P(9)) / 2, P(8), P(9)), fg);
            DrawTracked(g, label, fBadge, fg, x + P(14), r.Y + (r.Height - fBadge.GetHeight(g)) / 2 + P(0.5f), P(1f), false);
        }

        /// <summary>
        /// Round play button next to each bench item; a disabled button is dim, and hovering swaps
        /// the cyan triangle for a dark one on a brighter fill.
        /// </summary>
        private void RoundIconButton(Graphics g, RectangleF r, bool enabled, bool hover, bool pressed)
        {
            using (GraphicsPath gp = new GraphicsPath())
            {
                gp.AddEllipse(r);
                if (enabled)
                    using (LinearGradientBrush b = new LinearGradientBrush(r, Theme.A(Theme.Cyan, pressed ? 120 : hover ? 220 : 60), Theme.A(Theme.Violet, pressed ? 120 : hover ? 230 : 70), 45f))
                        g.FillPath(b, gp);
                else { using (SolidBrush b = new SolidBrush(Color.FromArgb(60, 30, 34, 70))) g.FillPath(b, gp); }
                using (Pen p = new Pen(Theme.A(enabled ? Theme.Cyan : Theme.Dim, enabled ? 170 : 80), P(1))) g.DrawPath(p, gp);
            }
            Color fg = enabled ? (hover ? Color.FromArgb(8, 10, 28) : Theme.Cyan) : Theme.Dim;
            Play(g, new RectangleF(r.X + r.Width * 0.38f, r.Y + r.Height * 0.3f, r.Width * 0.34f, r.Height * 0.4f), fg);
        }

        /// <summary>
        /// Stress button. Active buttons get a red-to-amber fill and dark text. Inactive ones get a
        /// dark fill that changes with hover and press, and pink or dim accents depending on
        /// enabled.
        /// </summary>
        private void StressButton(Graphics g, RectangleF r, string label, bool active, bool enabled, bool hover, bool pressed)
        {
            Color accent = active ? Theme.Red : enabled ? Theme.Pink : Theme.Dim;
            using (GraphicsPath gp = Theme.Round(r, P(12)))
            {
                if (active)
                    using (LinearGradientBrush b = new LinearGradientBrush(r, Theme.A(Theme.Red, pressed ? 140 : hover ? 230 : 200), Theme.A(Theme.Amber, pressed ? 120 : hover ? 210 : 170), 0f))
                        g.FillPath(b, gp);
                else { using (SolidBrush b = new SolidBrush(pressed ? Color.FromArgb(200, 50, 30, 70) : hover && enabled ? Color.FromArgb(190, 40, 26, 64) : Color.FromArgb(150, 24, 18, 48))) g.FillPath(b, gp); }
                using (Pen p = new Pen(Theme.A(accent, enabled || active ? 170 : 70), P(1))) g.DrawPath(p, gp);
            }
            Color fg = active ? Color.FromArgb(20, 6, 12) : enabled ? Theme.Text : Theme.Dim;
            float ic = P(14);
            float tw = MeasureTracked(g, label, fBadge, P(1f));
            // The flame icon and label are centered together, with 7 units between them.
            float x = r.X + (r.Width - tw - ic - P(7)) / 2;
            Flame(g, new RectangleF(x, r.Y + (r.Height - ic) / 2, ic, ic), active ? fg : enabled ? Theme.Pink : Theme.Dim);
            DrawTracked(g, label, fBadge, fg, x + ic + P(7), r.Y + (r.Height - fBadge.GetHeight(g)) / 2 + P(0.5f), P(1f), false);
        }

        /// <summary>
        /// Filled triangle pointing right, filling r.
        /// </summary>
        private static void Play(Graphics g, RectangleF r, Color c)
        {
            using (SolidBrush b = new SolidBrush(c))
                g.FillPolygon(b, new PointF[] { new PointF(r.X, r.Y), new PointF(r.Right, r.Y + r.Height / 2), new PointF(r.X, r.Bottom) });
        }

        /// <summary>
        /// Draws a flame on a 16 × 16 grid scaled by r.Width: an outer shape in color c and a pale
        /// inner core.
        /// </summary>
        private static void Flame(Graphics g, RectangleF r, Color c)
        {
            float u = r.Width / 16f;
            Func<float, float, PointF> P = delegate(float x, float y) { return new PointF(r.X + x * u, r.Y + y * u); };
            using (GraphicsPath gp = new GraphicsPath())
            {
                // Five Bézier segments trace the outer outline, starting and ending at the bottom
                // center (8, 15.5).
                gp.AddBezier(P(8f, 15.5f), P(3.5f, 15.5f), P(1.8f, 11.5f), P(3.6f, 8.2f));
                gp.AddBezier(P(3.6f, 8.2f), P(4.4f, 6.8f), P(5.2f, 7.6f), P(5.6f, 8.6f));
                gp.AddBezier(P(5.6f, 8.6f), P(5.2f, 5.2f), P(7.4f, 2.6f), P(9.6f, 0.6f));
                gp.AddBezier(P(9.6f, 0.6f), P(9.4f, 3.6f), P(14.6f, 6.4f), P(13.6f, 11.2f));
                gp.AddBezier(P(13.6f, 11.2f), P(13f, 14f), P(10.6f, 15.5f), P(8f, 15.5f));
                gp.CloseFigure();
                using (SolidBrush b = new SolidBrush(c)) g.FillPath(b, gp);
            }
            using (GraphicsPath gp = new GraphicsPath())
            {
                // The inner core is drawn the same way with smaller points, in a fixed translucent
                // light color over the outer shape.
                gp.AddBezier(P(8f, 14.6f), P(6f, 14.6f), P(5.6f, 12.4f), P(6.6f, 10.8f));
                gp.AddBezier(P(6.6f, 10.8f), P(7.4f, 9.6f), P(8.2f, 9.2f), P(8.4f, 7.6f));
                gp.AddBezier(P(8.4f, 7.6f), P(10.4f, 9.4f), P(11f, 11.6f), P(10.4f, 13f));
                gp.AddBezier(P(10.4f, 13f), P(10f, 14f), P(9.2f, 14.6f), P(8f, 14.6f));
                gp.CloseFigure();
                using (SolidBrush b = new SolidBrush(Color.FromArgb(150, 255, 236, 180))) g.FillPath(b, gp);
            }
        }

        // ---------------------------------------------------------------- shared card parts

        /// <summary>戻り値はタイトル行の高さ。</summary>
        private float TitleRow(Graphics g, string icon, string title, string badge, Level badgeLevel, float x, float y, float w, bool draw)
        {
            // Title row: a 24-unit icon box, the title with 1.8 units of letter spacing, an
            // optional right-aligned badge and a divider under it.
            float box = P(24);
            if (draw)
            {
                RectangleF ib = new RectangleF(x, y, box, box);
                using (GraphicsPath gp = Theme.Round(ib, P(7)))
                {
                    using (LinearGradientBrush gb = new LinearGradientBrush(ib, Theme.A(Theme.Cyan, 60), Theme.A(Theme.Violet, 60), 45f)) g.FillPath(gb, gp);
                    using (Pen p = new Pen(Theme.A(Theme.Cyan, 120), P(1))) g.DrawPath(p, gp);
                }
                Icon(g, icon, new RectangleF(x + P(4), y + P(4), box - P(8), box - P(8)), Theme.Cyan);
                float ty = y + (box - fSection.GetHeight(g)) / 2 + P(1);
                DrawTracked(g, title, fSection, Theme.Text, x + box + P(10), ty, P(1.8f), false);
                if (!string.IsNullOrEmpty(badge))
                    Badge(g, badge, badgeLevel, x + w, y + (box - P(19)) / 2);
            }
            float h = box + P(10);
            if (draw) Divider(g, x, y + h - P(2), w);
            // The height is the same whether or not it draws: 24 + 10 + 8 = 42 at S = 1, the
            // figure BenchHeight uses for the bench title.
            return h + P(8);
        }

        /// <summary>
        /// Card corner radius, 18 design units; static so that callers without a renderer can use
        /// the same outline.
        /// </summary>
        public static float CardRadius(float S) { return 18f * S; }

        /// <summary>カードの穴。矩形を記録し、焼き込んだガラス像をそのまま出す。</summary>
        private void Hole(Graphics g, RectangleF r)
        {
            // The hole is recorded like a card so the caller knows where to draw; without a glass
            // image nothing is painted.
            cardRects.Add(r);
            if (glassSrc == null) return;
            using (GraphicsPath gp = Theme.Round(r, CardRadius(S)))
            {
                GraphicsState q = g.Save();
                g.SetClip(gp);
                // The same rectangle serves as source and destination, so the hole shows exactly
                // the glass pixels that lie under it on the page.
                g.DrawImage(glassSrc, r, r, GraphicsUnit.Pixel);
                g.Restore(q);
            }
        }

        /// <summary>カードの背景と縁。</summary>
        private void CardBg(Graphics g, RectangleF r, bool hero)
        {
            // Card background: glass image clipped to the outline, an outer glow, a tinted fill, a
            // highlight band at the top, a gradient edge and two corner accents. Every call
            // records r in cardRects.
            float radius = CardRadius(S);
            cardRects.Add(r);
            // 背後のガラス像の同じ位置を敷く。
            if (glassSrc != null)
            {
                using (GraphicsPath gp = Theme.Round(r, radius))
                {
                    GraphicsState q = g.Save();
                    g.SetClip(gp);
                    g.DrawImage(glassSrc, r, r, GraphicsUnit.Pixel);
                    g.Restore(q);
                }
            }
            // 光彩
            for (int i = 3; i >= 1; i--)
            {
                // Three glow outlines, each 1.6 units further out, drawn from the outside in; the
                // status card's glow uses violet at a higher alpha.
                RectangleF gr = RectangleF.Inflate(r, P(i * 1.6f), P(i * 1.6f));
                using (GraphicsPath gp = Theme.Round(gr, radius + P(i * 1.6f)))
                using (Pen p = new Pen(Theme.A(hero ? Theme.Violet : Theme.Cyan, hero ? 14 : 8), P(1.6f)))
                    g.DrawPath(p, gp);
            }
            using (GraphicsPath gp = Theme.Round(r, radius))
            {
                // In glass mode the fill is more transparent (alpha 140–175 against 195–215),
                // letting the glass image show through.
                int a1 = glassMode ? (hero ? 150 : 140) : (hero ? 205 : 195), a2 = glassMode ? (hero ? 175 : 165) : (hero ? 215 : 205);
                using (LinearGradientBrush bg = new LinearGradientBrush(r, Color.FromArgb(a1, 18, 21, 54), Color.FromArgb(a2, 9, 10, 30), 90f))
                    g.FillPath(bg, gp);
                // The highlight covers the top 60 units, or the whole card if shorter, and is
                // clipped to the rounded outline.
                RectangleF topB = new RectangleF(r.X, r.Y, r.Width, Math.Min(P(60), r.Height));
                using (LinearGradientBrush hb = new LinearGradientBrush(topB, Color.FromArgb(18, 160, 180, 255), Color.FromArgb(0, 160, 180, 255), 90f))
                {
                    GraphicsState q = g.Save();
                    g.SetClip(gp);
                    g.FillRectangle(hb, topB.X, topB.Y, topB.Width, topB.Height - 1f);
                    g.Restore(q);
                }
                using (LinearGradientBrush eb = new LinearGradientBrush(r, Theme.A(Theme.Cyan, 150), Theme.A(Theme.Violet, 70), 60f))
                using (Pen p = new Pen(eb, P(1.1f)))
                    g.DrawPath(p, gp);
            }
            // 角の電飾（左上と右下）
            using (Pen p = new Pen(Theme.A(Theme.Cyan, 210), P(2f)) { StartCap = LineCap.Round, EndCap = LineCap.Round })
            {
                // Short arcs of 50° on the top-left and bottom-right corners, starting at 200° and
                // 20°.
                g.DrawArc(p, r.X, r.Y, radius * 2, radius * 2, 200, 50);
                g.DrawArc(p, r.Right - radius * 2, r.Bottom - radius * 2, radius * 2, radius * 2, 20, 50);
            }
        }

        /// <summary>
        /// A one-pixel-high rule (at least 1 even at small scales) whose color fades along its
        /// length.
        /// </summary>
        private void Divider(Graphics g, float x, float y, float w, bool faint = false)
        {
            RectangleF r = new RectangleF(x, y, w, Math.Max(1, P(1)));
            using (LinearGradientBrush b = new LinearGradientBrush(new RectangleF(x - 1, y, w + 2, r.Height), Color.Transparent, Color.Transparent, 0f))
            {
                // Faint rules fade in and out at both ends; normal rules start bright on the left
                // and fade out to the right.
                b.InterpolationColors = new ColorBlend(3)
                {
                    Colors = faint
                        ? (new Color[] { Color.FromArgb(0, 140, 150, 220), Color.FromArgb(55, 140, 150, 220), Color.FromArgb(0, 140, 150, 220) })
                        : (new Color[] { Theme.A(Theme.Cyan, 140), Theme.A(Theme.Violet, 80), Theme.A(Theme.Violet, 0) }),
                    Positions = new float[] { 0f, 0.5f, 1f }
                };
                g.FillRectangle(b, r);
            }
        }

        /// <summary>
        /// Badge width is the spaced text plus 8 units of padding on each side.
        /// </summary>
        private float BadgeWidth(Graphics g, string text) { return MeasureTracked(g, text, fBadge, P(1f)) + P(16); }

        /// <summary>
        /// Draws a pill badge whose right edge is at right; unleveled badges are muted.
        /// </summary>
        private void Badge(Graphics g, string text, Level lv, float right, float y)
        {
            Color c = lv == Level.None ? Theme.Muted : Theme.Of(lv);
            float tw = BadgeWidth(g, text);
            float bh = P(19);
            RectangleF r = new RectangleF(right - tw, y, tw, bh);
            using (GraphicsPath gp = Theme.Round(r, bh / 2))
            {
                using (SolidBrush b = new SolidBrush(Theme.A(c, 34))) g.FillPath(b, gp);
                using (Pen p = new Pen(Theme.A(c, 170), P(1))) g.DrawPath(p, gp);
            }
            DrawTracked(g, text, fBadge, c, r.X + P(8), r.Y + (bh - fBadge.GetHeight(g)) / 2 + P(0.5f), P(1f), false);
        }

        /// <summary>
        /// Rounded progress bar: a track, then a filled part with a glow, a gradient, a highlight
        /// and a white knob at its end. pct runs from 0 to 100.
        /// </summary>
        private void BarGfx(Graphics g, RectangleF r, double pct, Level lv)
        {
            using (GraphicsPath gp = Theme.Round(r, r.Height / 2))
            using (SolidBrush b = new SolidBrush(Color.FromArgb(36, 160, 175, 255)))
                g.FillPath(b, gp);
            // A fill narrower than the bar height is raised to that height when pct is above 0:
            // width 200, height 8 and pct 2 give 4, raised to 8. pct 0 draws only the track.
            float fw = (float)(r.Width * pct / 100.0);
            if (fw < r.Height) fw = pct > 0 ? r.Height : 0;
            if (fw <= 0) return;
            RectangleF fr = new RectangleF(r.X, r.Y, fw, r.Height);
            Color c = lv == Level.Bad ? Theme.Red : lv == Level.Warn ? Theme.Amber : lv == Level.Good ? Theme.Mint : Theme.Cyan;
            // The gradient runs from an end color on the left to the level color on the right,
            // where the knob sits.
            Color end = lv == Level.Good ? Theme.Cyan : lv == Level.Info || lv == Level.None ? Theme.Violet : Theme.Mix(c, Theme.Pink, 0.45f);
            using (GraphicsPath gp = Theme.Round(fr, r.Height / 2))
            {
                // 塗りの周りの光彩
                using (GraphicsPath og = Theme.Round(RectangleF.Inflate(fr, P(2), P(2)), r.Height))
                using (SolidBrush bg = new SolidBrush(Theme.A(c, 40)))
                    g.FillPath(bg, og);
                // The brush is at least 2 units wide so very short fills still get a valid
                // gradient.
                using (LinearGradientBrush br = new LinearGradientBrush(new RectangleF(r.X - 1, r.Y, Math.Max(2, fw + 2), r.Height), end, c, 0f))
                    g.FillPath(br, gp);
                // ハイライト
                using (SolidBrush hb = new SolidBrush(Color.FromArgb(70, 255, 255, 255)))
                    g.FillRectangle(hb, fr.X + r.Height / 2, fr.Y + P(1.5f), Math.Max(0, fr.Width - r.Height), P(1.2f));
            }
            // The knob sits inside the right end of the fill.
            using (SolidBrush kb = new SolidBrush(Color.White))
                g.FillEllipse(kb, fr.Right - r.Height * 0.8f, fr.Y + r.Height * 0.2f, r.Height * 0.6f, r.Height * 0.6f);
        }

        /// <summary>
        /// A check mark inside a tinted disc, drawn as a three-point line scaled to r.
        /// </summary>
        private void Check(Graphics g, RectangleF r, Color c)
        {
            using (SolidBrush b = new SolidBrush(Theme.A(c, 50))) g.FillEllipse(b, r);
            using (Pen p = new Pen(c, P(1.8f)) { StartCap = LineCap.Round, EndCap = LineCap.Round, LineJoin = LineJoin.Round })
                g.DrawLines(p, new PointF[] { new PointF(r.X + r.Width * 0.27f, r.Y + r.Height * 0.52f), new PointF(r.X + r.Width * 0.44f, r.Y + r.Height * 0.68f), new PointF(r.X + r.Width * 0.74f, r.Y + r.Height * 0.34f) });
        }

        private float Footer(Graphics g, Report r, float y, bool draw)
        {
            float yy = y + P(22);
            float fH = fFoot.GetHeight(g);
            if (draw)
            {
                float cx = W / 2;
                using (Pen p = new Pen(Theme.A(Theme.Cyan, 90), P(1)))
                { g.DrawLine(p, cx - P(70), yy, cx - P(12), yy); g.DrawLine(p, cx + P(12), yy, cx + P(70), yy); }
                using (SolidBrush db = new SolidBrush(Theme.Cyan)) g.FillEllipse(db, cx - P(3), yy - P(3), P(6), P(6));
                using (SolidBrush tb = new SolidBrush(Theme.Muted))
                    g.DrawString(Loc.T("scan_at", Loc.DateTimeShort(r.Time)) + "  ·  " + r.PcName, fFoot, tb, new RectangleF(P(10), yy + P(12), W - P(20), fH * 1.6f), center);
                // The version label's " · " separators are widened to match the spacing used
                // elsewhere in the footer.
                DrawTracked(g, Loc.T("app_title") + "  ·  " + Program.VersionLabel().Replace(" · ", "  ·  "), fSumLabel, Theme.A(Theme.Violet, 230), cx, yy + P(16) + fH, P(2f), true);
                // 著作権表記（クリック領域を linkRect に記録する）
                string crText = Loc.T("copyright", DateTime.Now.Year);
                float crY = yy + P(22) + fH + fSumLabel.GetHeight(g);
                float crW = g.MeasureString(crText, fFoot, new SizeF(10000, 100), wrap).Width;
                // The click area pads the text by 6 units on each side and 3 above and below.
                linkRect = new RectangleF(cx - crW / 2 - P(6), crY - P(3), crW + P(12), fH + P(6));
                using (SolidBrush lb = new SolidBrush(Theme.A(Theme.Cyan, 200)))
                    g.DrawString(crText, fFoot, lb, cx - crW / 2, crY, wrap);
            }
            // The height does not depend on draw, so the measuring and drawing passes agree; it
            // matches the spacing used in the drawn part.
            return P(22) + P(22) + fH + fSumLabel.GetHeight(g) + fH + P(26);
        }

        /// <summary>
        /// 文字間にトラッキングを挟む。文字ごとに描いて送りを伸ばす。
        /// </summary>
        private float MeasureTracked(Graphics g, string text, Font f, float track)
        {
            // Sums each character's measured width plus the spacing, then removes the spacing
            // after the last one; an empty string gives 0.
            float w = 0;
            foreach (char ch in text) w += g.MeasureString(ch.ToString(), f, PointF.Empty, wrap).Width + track;
            return Math.Max(0, w - track);
        }

        private void DrawTracked(Graphics g, string text, Font f, Color c, float x, float y, float track, bool centered)
        {
            // Centered text moves left by half its spaced width, then draws one character at a
            // time, advancing by each character's width plus track.
            if (centered) x -= MeasureTracked(g, text, f, track) / 2;
            using (SolidBrush b = new SolidBrush(c))
                foreach (char ch in text)
                {
                    string s = ch.ToString();
                    g.DrawString(s, f, b, x, y, wrap);
                    x += g.MeasureString(s, f, PointF.Empty, wrap).Width + track;
                }
        }

        // ---------------------------------------------------------------- icons

        private static readonly string[] Kinds = { "P", "E", "C" };

        /// <summary>
        /// Draws a line icon on a 16 × 16 grid scaled to r.Width; X and Y map grid units to page
        /// coordinates.
        /// </summary>
        public static void Icon(Graphics g, string key, RectangleF r, Color c)
        {
            // Stroke width scales with the icon but never goes below 1 pixel.
            float u = r.Width / 16f;
            using (Pen p = new Pen(c, System.Math.Max(1, 1.5f * u)) { StartCap = LineCap.Round, EndCap = LineCap.Round, LineJoin = LineJoin.Round })
            using (SolidBrush b = new SolidBrush(c))
            using (SolidBrush soft = new SolidBrush(Theme.A(c, 70)))
            {
                Func<float, float> X = delegate(float v) { return r.X + v * u; };
                Func<float, float> Y = delegate(float v) { return r.Y + v * u; };
                // Unknown keys fall through to the default pulse line, so any unmapped icon key
                // still draws something.
                switch (key)
                {
                    case "cpu":
                        using (GraphicsPath gp = Theme.Round(new RectangleF(X(3.5f), Y(3.5f), 9 * u, 9 * u), 1.5f * u)) g.DrawPath(p, gp);
                        g.FillRectangle(soft, X(6), Y(6), 4 * u, 4 * u);
                        for (int i = 0; i < 3; i++)
                        {
                            float o = 5.5f + i * 2.5f;
                            g.DrawLine(p, X(o), Y(1), X(o), Y(3));
                            g.DrawLine(p, X(o), Y(13), X(o), Y(15));
                            g.DrawLine(p, X(1), Y(o), X(3), Y(o));
                            g.DrawLine(p, X(13), Y(o), X(15), Y(o));
                        }
                        break;
                    case "gpu":
                        using (GraphicsPath gp = Theme.Round(new RectangleF(X(1), Y(4), 14 * u, 8 * u), 1.5f * u)) g.DrawPath(p, gp);
                        g.DrawEllipse(p, X(7.5f), Y(5.5f), 5 * u, 5 * u);
                        g.FillEllipse(b, X(9.4f), Y(7.4f), 1.2f * u, 1.2f * u);
                        g.DrawLine(p, X(3.5f), Y(6.5f), X(5.5f), Y(6.5f));
                        g.DrawLine(p, X(3.5f), Y(9.5f), X(5.5f), Y(9.5f));
                        g.DrawLine(p, X(3), Y(12), X(3), Y(14));
                        g.DrawLine(p, X(6), Y(12), X(6), Y(14));
                        break;
                    case "ram":
                        using (GraphicsPath gp = Theme.Round(new RectangleF(X(1), Y(4), 14 * u, 7 * u), 1 * u)) g.DrawPath(p, gp);
                        for (int i = 0; i < 3; i++) g.FillRectangle(soft, X(3 + i * 3.6f), Y(5.8f), 2.4f * u, 3.4f * u);
                        for (int i = 0; i < 6; i++) g.DrawLine(p, X(2.5f + i * 2.2f), Y(11), X(2.5f + i * 2.2f), Y(13.5f));
                        break;
                    case "disk":
                        using (GraphicsPath gp = Theme.Round(new RectangleF(X(1.5f), Y(2), 13 * u, 12 * u), 2 * u)) g.DrawPath(p, gp);
                        g.DrawEllipse(p, X(4f), Y(4f), 6.5f * u, 6.5f * u);
                        g.FillEllipse(b, X(6.6f), Y(6.6f), 1.4f * u, 1.4f * u);
                        g.FillEllipse(b, X(11.4f), Y(11.2f), 1.4f * u, 1.4f * u);
                        break;
                    case "battery":
                        using (GraphicsPath gp = Theme.Round(new RectangleF(X(1f), Y(4.5f), 12.5f * u, 7 * u), 1.5f * u)) g.DrawPath(p, gp);
                        g.FillRectangle(b, X(13.8f), Y(6.5f), 1.4f * u, 3 * u);
                        g.FillRectangle(b, X(3), Y(6.5f), 2.2f * u, 3 * u);
                        g.FillRectangle(b, X(6), Y(6.5f), 2.2f * u, 3 * u);
                        g.FillRectangle(soft, X(9), Y(6.5f), 2.2f * u, 3 * u);
                        break;
                    case "board":
                        using (GraphicsPath gp = Theme.Round(new RectangleF(X(1.5f), Y(1.5f), 13 * u, 13 * u), 1.5f * u)) g.DrawPath(p, gp);
                        g.FillRectangle(soft, X(4), Y(4), 4.5f * u, 4.5f * u);
                        g.DrawRectangle(p, X(4), Y(4), 4.5f * u, 4.5f * u);
                        g.DrawLine(p, X(10.5f), Y(4.5f), X(12.5f), Y(4.5f));
                        g.DrawLine(p, X(10.5f), Y(7), X(12.5f), Y(7));
                        g.DrawLine(p, X(4), Y(11.5f), X(12.5f), Y(11.5f));
                        break;
                    case "os":
                        g.FillRectangle(b, X(2), Y(2), 5.5f * u, 5.5f * u);
                        g.FillRectangle(b, X(8.5f), Y(2), 5.5f * u, 5.5f * u);
                        g.FillRectangle(b, X(2), Y(8.5f), 5.5f * u, 5.5f * u);
                        g.FillRectangle(soft, X(8.5f), Y(8.5f), 5.5f * u, 5.5f * u);
                        break;
                    // "monitor" and "desktop" share the same screen icon.
                    case "monitor":
                    case "desktop":
                        using (GraphicsPath gp = Theme.Round(new RectangleF(X(1), Y(2), 14 * u, 9.5f * u), 1.5f * u)) g.DrawPath(p, gp);
                        g.DrawLine(p, X(8), Y(11.5f), X(8), Y(14));
                        g.DrawLine(p, X(5), Y(14), X(11), Y(14));
                        break;
                    case "laptop":
                        using (GraphicsPath gp = Theme.Round(new RectangleF(X(2.5f), Y(3), 11 * u, 7.5f * u), 1.2f * u)) g.DrawPath(p, gp);
                        g.DrawLine(p, X(0.8f), Y(12.8f), X(15.2f), Y(12.8f));
                        g.DrawLine(p, X(2.5f), Y(10.5f), X(1), Y(12.8f));
                        g.DrawLine(p, X(13.5f), Y(10.5f), X(15), Y(12.8f));
                        break;
                    case "net":
                        g.DrawArc(p, X(1), Y(3), 14 * u, 14 * u, 225, 90);
                        g.DrawArc(p, X(3.5f), Y(5.5f), 9 * u, 9 * u, 225, 90);
                        g.DrawArc(p, X(6), Y(8), 4 * u, 4 * u, 225, 90);
                        g.FillEllipse(b, X(7), Y(11.6f), 2 * u, 2 * u);
                        break;
                    case "temp":
                        using (GraphicsPath gp = Theme.Round(new RectangleF(X(6), Y(1), 4 * u, 10 * u), 2 * u)) g.DrawPath(p, gp);
                        g.DrawEllipse(p, X(4.5f), Y(9.5f), 7 * u, 5.5f * u);
                        g.FillEllipse(b, X(6.3f), Y(11), 3.4f * u, 3 * u);
                        g.DrawLine(p, X(8), Y(4), X(8), Y(11));
                        break;
                    case "bench":
                        g.DrawArc(p, X(1.5f), Y(3), 13 * u, 13 * u, 160, 220);
                        g.DrawLine(p, X(8), Y(9.5f), X(11.5f), Y(5.5f));
                        g.FillEllipse(b, X(6.8f), Y(8.3f), 2.4f * u, 2.4f * u);
                        break;
                    // The default case covers "status" and any key not listed above.
                    default:
                        // status: line
                        g.DrawLines(p, new PointF[] { new PointF(X(0.8f), Y(8.5f)), new PointF(X(4), Y(8.5f)), new PointF(X(6), Y(3)), new PointF(X(9), Y(13.5f)), new PointF(X(11), Y(8.5f)), new PointF(X(15.2f), Y(8.5f)) });
                        break;
                }
            }
        }
    }
}
