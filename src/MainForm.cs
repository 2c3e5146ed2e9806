/*
 * Scans the machine on a background thread, renders the report into one tall bitmap, and shows it
 * under a bar of pill buttons, scrolled by a docked scroll bar. Each paint measures the bar first,
 * then draws the page, the live tiles, the bench card and the speed card in page coordinates, and
 * finally draws the bar on top. The card drawing fills a dictionary of hit rects that the mouse
 * handlers read, and a click fires Act only when press and release land on the same id. Scan,
 * benchmark and speed-test threads reach the form only through Ui, which posts work with
 * BeginInvoke. Three timers keep things moving: a one-second tick for live readings and the stress
 * temperature limit, a 100 ms repaint while something animates, and a 200 ms delay before
 * re-rendering after the width changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace AtlasNebula
{
    /// <summary>
    /// The main window: scans on a background thread, then shows the page under a slim bar of
    /// actions, and draws the live tiles, the bench card and the speed card over its glass.
    /// </summary>
    internal sealed class MainForm : Form
    {
        /// <summary>
        /// report is the raw scan result. shown is its localized copy, rebuilt on every Rerender,
        /// and is what the live tiles, the listing and the text export read.
        /// </summary>
        private Report report, shown;
        /// <summary>
        /// laptop is taken from the first finished scan only and after that follows the mode
        /// buttons. scanning blocks overlapping scans, hides the page and turns off most actions.
        /// </summary>
        private bool laptop, scanning;
        /// <summary>
        /// Written by the scan thread and read during paint, hence volatile. It holds a Loc key,
        /// not display text.
        /// </summary>
        private volatile string stage = "st_prep";
        private string error;
        /// <summary>
        /// DPI factor, never below 1. It is set once in the constructor and multiplies every pixel
        /// size through P.
        /// </summary>
        private readonly float scale = 1f;
        private Renderer.PageResult page;
        private Renderer overlay;
        /// <summary>
        /// The width the current page was rendered at. OnResize compares against it to decide
        /// whether the page must be rendered again.
        /// </summary>
        private int pageWidth;
        private readonly VScrollBar scrollBar = new VScrollBar();
        /// <summary>
        /// tick drives live data and toasts, fast animates spinners and running tests, and resize
        /// is a one-shot delay for re-rendering.
        /// </summary>
        private readonly Timer tick = new Timer { Interval = 1000 }, fast = new Timer { Interval = 100 }, resize = new Timer { Interval = 200 };
        private LiveMonitor monitor;
        private readonly BenchState bench = new BenchState();
        private readonly SpeedState speed = new SpeedState();
        /// <summary>
        /// Rebuilt on every paint from the cards and the link, so HitAt always tests the rects of
        /// the last frame.
        /// </summary>
        private readonly Dictionary<string, RectangleF> hits = new Dictionary<string, RectangleF>();    // page pixels
        /// <summary>
        /// Rebuilt by each DrawBar pass, in window coordinates, so no scroll offset applies.
        /// </summary>
        private readonly Dictionary<string, RectangleF> tools = new Dictionary<string, RectangleF>();   // window pixels
        private string hover, pressed, toast;
        private DateTime toastUntil;
        private readonly Font barFont;
        /// <summary>
        /// Row count found by the last DrawBar pass. A change updates the scroll range, because
        /// BarH depends on it.
        /// </summary>
        private int barRows = 1;

        private LiveState Live { get { return monitor == null ? null : monitor.State; } }
        /// <summary>
        /// The bar has a 9 px top margin plus 35 px per row, scaled. For example, two rows at scale
        /// 1.5 give (9 + 70) × 1.5 = 118.5, which Math.Round takes to the even value 118.
        /// </summary>
        private int BarH { get { return (int)Math.Round((9 + 35 * barRows) * scale); } }
        private float P(float v) { return v * scale; }

        public MainForm()
        {
            Text = Loc.T("app_name");
            BackColor = Color.FromArgb(6, 7, 20);
            StartPosition = FormStartPosition.CenterScreen;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            // At 144 dpi the scale is 1.5. Screens under 96 dpi are clamped to 1, so nothing is
            // drawn smaller than designed.
            using (Graphics g = CreateGraphics()) scale = Math.Max(1f, g.DpiX / 96f);
            barFont = Theme.F(Theme.Body, 11.5f * scale, true);
            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            // At scale 1.5 this asks for 1920×1350, capped to the primary working area less 40 and
            // 60 px.
            ClientSize = new Size(Math.Min((int)(1280 * scale), wa.Width - 40), Math.Min((int)(900 * scale), wa.Height - 60));
            MinimumSize = new Size(420, 400);
            scrollBar.Dock = DockStyle.Right;
            // The page bitmap is drawn offset by the scroll value, so scrolling only needs a
            // repaint.
            scrollBar.ValueChanged += (s, e) => Invalidate();
            Controls.Add(scrollBar);
            tick.Tick += OnTick;
            // Repaints ten times a second only while something animates, which keeps an idle
            // window from redrawing at that rate.
            fast.Tick += (s, e) => { if (scanning || speed.Running || bench.Busy) Invalidate(); };
            // resize stops itself before rendering, so a burst of resizes renders once, 200 ms
            // after the last restart.
            resize.Tick += (s, e) => { resize.Stop(); Rerender(); };
            tick.Start(); fast.Start();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            StartScan();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Stops the monitor and sets the flags and the cancel request that the background
            // loops read.
            if (monitor != null) monitor.Stop();
            bench.CpuStress = bench.GpuStress = false;
            speed.Cancel = true;
            base.OnFormClosed(e);
        }

        /// <summary>Runs a on the UI thread, unless the window is gone.</summary>
        private void Ui(Action a)
        {
            // The handle can be destroyed between the check and BeginInvoke. The exception that
            // follows is swallowed, so late callbacks from worker threads are dropped.
            try { if (IsHandleCreated && !IsDisposed) BeginInvoke(a); } catch (InvalidOperationException) { }
        }

        // ---------------------------------------------------------------- scan and page

        private void StartScan()
        {
            // A refresh click during a scan is ignored. The flag is set on the UI thread before
            // the thread starts, so a second click sees it.
            if (scanning) return;
            scanning = true; error = null; stage = "st_prep";
            Invalidate();
            Thread t = new Thread(() =>
            {
                try
                {
                    // Each stage key is stored and a repaint is requested, so the scanning screen
                    // names the current step. The result is handed to ScanDone on the UI thread.
                    Report r = Collector.Scan(k => { stage = k; Ui(Invalidate); });
                    Ui(() => ScanDone(r));
                }
                catch (Exception ex) { Ui(() => { scanning = false; error = ex.Message; Invalidate(); }); }
            }) { IsBackground = true };
            t.Start();
        }

        private void ScanDone(Report r)
        {
            // Only the first scan sets the mode. A refresh keeps whatever the user chose.
            if (report == null) laptop = r.IsLaptop;
            report = r;
            scanning = false;
            // The live monitor is created and started once, from the first report. Later scans
            // reuse it.
            if (monitor == null) { monitor = new LiveMonitor(r.NvidiaSmi); monitor.Start(); }
            Rerender();
        }

        /// <summary>Renders the page at the window's width, in the current mode and language.</summary>
        private void Rerender()
        {
            if (report == null) return;
            // Renders at the client width minus the scroll bar, but never narrower than 320 px.
            int w = Math.Max(320, ClientSize.Width - scrollBar.Width);
            // The old bitmap stays alive until the new page exists, and is disposed only after the
            // swap.
            Renderer.PageResult old = page;
            page = Renderer.Render(report, laptop, w, scale, null, bench, false, Renderer.Mode.Window, Live, speed);
            shown = report.Localized();
            if (overlay != null) overlay.Dispose();
            // The overlay renderer is recreated for the new width, since the cards are drawn to
            // match the page.
            overlay = new Renderer(w, scale);
            if (old != null) old.Bitmap.Dispose();
            pageWidth = w;
            UpdateScroll();
            Invalidate();
        }

        private void UpdateScroll()
        {
            // The scroll maximum is the page height and a large step is one view. For a 3000 px
            // page in a 900 px window with a 44 px bar, the view is 856 and ScrollTo allows values
            // up to 2144.
            int view = Math.Max(1, ClientSize.Height - BarH), h = page == null ? 0 : page.Bitmap.Height;
            scrollBar.Minimum = 0;
            scrollBar.Maximum = Math.Max(0, h);
            scrollBar.LargeChange = view;
            scrollBar.SmallChange = (int)P(60);
            // Scrolling is switched off when the whole page fits under the bar.
            scrollBar.Enabled = h > view;
            ScrollTo(scrollBar.Value);
        }

        private void ScrollTo(int v)
        {
            // Clamps to 0..(page height − view), so the page bottom never rises above the window
            // bottom.
            int max = page == null ? 0 : Math.Max(0, page.Bitmap.Height - (ClientSize.Height - BarH));
            scrollBar.Value = Math.Max(0, Math.Min(max, v));
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (page == null) return;
            // Only a width change restarts the delayed render. A height change just refits the
            // scroll range.
            if (ClientSize.Width - scrollBar.Width != pageWidth) { resize.Stop(); resize.Start(); }
            UpdateScroll();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // One wheel notch (delta 120) moves P(100) px. Wheeling up gives a positive delta, so
            // the value drops and the page moves down.
            ScrollTo(scrollBar.Value - e.Delta * (int)P(100) / 120);
        }

        // ---------------------------------------------------------------- painting

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Theme.Quality(g);
            g.Clear(BackColor);
            // This measuring pass runs first so that BarH already counts every bar row when top
            // and the clip are computed below.
            DrawBar(g, false);
            int top = BarH - scrollBar.Value;
            if (scanning || page == null) DrawScanning(g);
            else
            {
                GraphicsState gs = g.Save();
                // The clip keeps the page from drawing under the bar and over the scroll bar.
                g.SetClip(new Rectangle(0, BarH, pageWidth, ClientSize.Height - BarH));
                g.DrawImageUnscaled(page.Bitmap, 0, top);
                // After this translate, the overlays draw in page pixels, the same space as
                // page.Live, the card rects and hits.
                g.TranslateTransform(0, top);
                Renderer.Widgets(g, pageWidth, scale, DateTime.Now);
                foreach (KeyValuePair<string, RectangleF> kv in page.Live) overlay.DrawLive(g, kv.Key, kv.Value, shown, Live);
                hits.Clear();
                overlay.BenchCard(g, page.BenchRect, bench, true, hits, hover, pressed, DateTime.Now);
                overlay.SpeedCard(g, page.SpeedRect, speed, true, hits, hover, pressed);
                // The link rect is added after the cards, so it lives in the same page-pixel
                // dictionary.
                hits["link"] = page.LinkRect;
                g.Restore(gs);
            }
            // Second pass, which actually paints the bar and its pills over the cleared top strip.
            DrawBar(g, true);
            // An expired toast simply stops being drawn. The one-second tick repaint removes it
            // from the screen.
            if (toast != null && DateTime.Now < toastUntil) DrawToast(g);
        }

        private void DrawScanning(Graphics g)
        {
            float cx = ClientSize.Width / 2f, cy = ClientSize.Height / 2f;
            using (Font ft = Theme.F(Theme.Brand, P(34), false))
            using (Font fs = Theme.FD(P(14)))
            using (Font fn = Theme.F(Theme.Body, P(13), false))
            using (StringFormat c = new StringFormat { Alignment = StringAlignment.Center })
            {
                // The title is painted with a cyan-to-pink horizontal gradient over a 440 px band
                // centred on the window.
                using (LinearGradientBrush tb = new LinearGradientBrush(new RectangleF(cx - P(220), cy - P(120), P(440), P(50)), Theme.Cyan, Theme.Pink, 0f))
                    g.DrawString(Loc.T("app_title"), ft, tb, cx, cy - P(120), c);
                float r = P(22);
                // A faint full ring serves as the spinner track, and it stays visible in the error
                // state as well.
                using (Pen track = new Pen(Theme.A(Theme.Violet, 60), P(4))) g.DrawEllipse(track, cx - r, cy - P(40) - r, 2 * r, 2 * r);
                if (error == null)
                    using (Pen arc = new Pen(Theme.Cyan, P(4)) { StartCap = LineCap.Round, EndCap = LineCap.Round })
                        g.DrawArc(arc, cx - r, cy - P(40) - r, 2 * r, 2 * r, (float)(DateTime.Now.TimeOfDay.TotalMilliseconds / 3 % 360), 90);
                using (SolidBrush b = new SolidBrush(error == null ? Theme.Text : Theme.Red))
                    g.DrawString(error == null ? Loc.T("scanning") : Loc.T("scan_error", error), fs, b, new RectangleF(P(20), cy + P(4), ClientSize.Width - P(40), P(60)), c);
                if (error == null)
                    using (SolidBrush b = new SolidBrush(Theme.Muted))
                        g.DrawString(Loc.T(stage) + "…", fn, b, cx, cy + P(34), c);
            }
        }

        /// <summary>
        /// The slim bar of actions at the top, in as many rows as the window's width needs; records
        /// each control's rect. Called first without drawing, so that BarH covers every row.
        /// </summary>
        private void DrawBar(Graphics g, bool draw)
        {
            // rows starts at 1 and grows whenever a pill would pass the scroll bar's left edge.
            int w = ClientSize.Width, h = BarH, rows = 1;
            if (draw)
            {
                using (LinearGradientBrush bg = new LinearGradientBrush(new Rectangle(0, 0, w, h), Color.FromArgb(250, 16, 16, 44), Color.FromArgb(250, 8, 9, 26), 90f))
                    g.FillRectangle(bg, 0, 0, w, h);
                using (Pen p = new Pen(Theme.A(Theme.Cyan, 90), 1)) g.DrawLine(p, 0, h - 1, w, h - 1);
            }
            tools.Clear();
            float x = P(12), ph = P(26);
            bool ready = report != null && !scanning;
            Action<string, string, bool, bool> pill = (id, label, active, enabled) =>
            {
                float tw = g.MeasureString(label, barFont, PointF.Empty, StringFormat.GenericTypographic).Width;
                // Wraps to a new row at the left margin. A pill that is wider than the whole
                // window still gets its own row and overflows it.
                if (x + tw + P(22) > w - scrollBar.Width) { x = P(12); rows++; }
                // Row n (from 0) sits at y = 9 + 35n scaled, the same spacing that BarH assumes.
                RectangleF r = new RectangleF(x, P(9 + 35 * (rows - 1)), tw + P(22), ph);
                tools[id] = r;
                x = r.Right + P(6);
                // In the measuring pass, only the rect and the x advance are recorded.
                if (!draw) return;
                bool hot = enabled && hover == id;
                using (GraphicsPath gp = Theme.Round(r, ph / 2))
                {
                    if (active)
                        using (LinearGradientBrush b = new LinearGradientBrush(r, Theme.A(Theme.Cyan, 220), Theme.A(Theme.Violet, 220), 0f)) g.FillPath(b, gp);
                    else using (SolidBrush b = new SolidBrush(hot ? Color.FromArgb(160, 40, 44, 96) : Color.FromArgb(110, 26, 28, 66))) g.FillPath(b, gp);
                    using (Pen pn = new Pen(Theme.A(enabled ? Theme.Cyan : Theme.Dim, hot ? 200 : 110), P(1))) g.DrawPath(pn, gp);
                }
                using (SolidBrush tb = new SolidBrush(active ? Color.FromArgb(8, 10, 28) : enabled ? Theme.Text : Theme.Dim))
                    g.DrawString(label, barFont, tb, r.X + P(11), r.Y + (ph - barFont.GetHeight(g)) / 2f, StringFormat.GenericTypographic);
            };
            pill("refresh", Loc.T("btn_refresh"), false, !scanning);
            // Extra 10 px gaps separate the groups: refresh, modes, languages and exports.
            x += P(10);
            pill("mode_pc", Loc.T("mode_pc"), ready && !laptop, ready);
            pill("mode_laptop", Loc.T("mode_laptop"), ready && laptop, ready);
            x += P(10);
            // One pill per language, with the id "lang_" plus its index, which Act parses back.
            for (int i = 0; i < Loc.Labels.Length; i++) pill("lang_" + i, Loc.Labels[i], Loc.Lang == i, true);
            x += P(10);
            pill("png", Loc.T("btn_png"), false, ready);
            pill("txt", Loc.T("btn_txt"), false, ready);
            pill("pack", Loc.T("btn_pack"), false, ready);
            pill("copy", Loc.T("btn_copy"), false, ready);
            // Updating barRows changes BarH, so the scroll range is refitted. That also
            // invalidates, so the next frame uses the new layout.
            if (rows != barRows) { barRows = rows; UpdateScroll(); }
        }

        private void DrawToast(Graphics g)
        {
            float w = Math.Min(ClientSize.Width - P(40), P(640));
            using (Font f = Theme.F(Theme.Body, P(13), true))
            using (StringFormat c = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                // The text is measured at the toast width minus padding, with the toast capped at
                // 640 px wide.
                float th = g.MeasureString(toast, f, new SizeF(w - P(32), 1000), c).Height;
                // The toast sits centred, 60 px above the bottom edge, and grows upward with the
                // text height.
                RectangleF r = new RectangleF((ClientSize.Width - w) / 2f, ClientSize.Height - th - P(60), w, th + P(24));
                using (GraphicsPath gp = Theme.Round(r, P(14)))
                {
                    using (SolidBrush b = new SolidBrush(Color.FromArgb(235, 18, 20, 52))) g.FillPath(b, gp);
                    using (Pen p = new Pen(Theme.A(Theme.Cyan, 200), P(1.2f))) g.DrawPath(p, gp);
                }
                using (SolidBrush b = new SolidBrush(Theme.Text)) g.DrawString(toast, f, b, RectangleF.Inflate(r, -P(16), 0), c);
            }
        }

        private void Toast(string text)
        {
            toast = text;
            // Each new toast replaces the previous one and shows for four seconds.
            toastUntil = DateTime.Now.AddSeconds(4);
            Invalidate();
        }

        // ---------------------------------------------------------------- mouse

        private string HitAt(Point p)
        {
            // Bar controls are tested first, in window pixels, so they win over page content
            // scrolled beneath them.
            foreach (KeyValuePair<string, RectangleF> kv in tools) if (kv.Value.Contains(p)) return kv.Key;
            if (page == null || scanning || p.Y < BarH) return null;
            // Converts window pixels to page pixels. A click at y = 200 with BarH 44 and scroll
            // 1000 maps to page y 1156.
            PointF q = new PointF(p.X, p.Y - BarH + scrollBar.Value);
            foreach (KeyValuePair<string, RectangleF> kv in hits) if (kv.Value.Contains(q)) return kv.Key;
            return null;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            string h = HitAt(e.Location);
            // The hand cursor shows over any hit id, including disabled bar pills.
            Cursor = h != null ? Cursors.Hand : Cursors.Default;
            if (h != hover) { hover = h; Invalidate(); }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            // Only a left press records a target. The release then has to match it.
            pressed = HitAt(e.Location);
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            string id = HitAt(e.Location), was = pressed;
            pressed = null;
            Invalidate();
            // An action fires only when the release is over the same id as the press, so dragging
            // off a control cancels it.
            if (id != null && id == was) Act(id);
        }

        private void Act(string id)
        {
            // Refresh and language pills work at any time. Everything below the ready check needs
            // a finished report and no scan running.
            bool ready = report != null && !scanning;
            // Benchmarks start only when no benchmark or stress run is active.
            bool idle = !bench.Busy && !bench.CpuStress && !bench.GpuStress;
            if (id == "refresh") StartScan();
            else if (id.StartsWith("lang_"))
            {
                // Strips the five-character "lang_" prefix to get the language index, then saves
                // the choice and retitles the window.
                Loc.Set(int.Parse(id.Substring(5)));
                Loc.Save();
                Text = Loc.T("app_name");
                Rerender();
                Invalidate();
            }
            else if (!ready) return;
            else if (id == "mode_pc" || id == "mode_laptop") { laptop = id == "mode_laptop"; Rerender(); }
            else if (id == "png") Save("toast_png", d => SaveSnapshot(Path.Combine(d, Stamp() + ".png")));
            else if (id == "txt") Save("toast_txt", d => File.WriteAllText(Path.Combine(d, Stamp() + ".txt"), ReportText(), Encoding.UTF8));
            else if (id == "pack")
                Save("toast_pack", d =>
                {
                    // The pack goes into a stamped folder, and its three files are named after the
                    // localized button labels.
                    string dir = Path.Combine(d, Stamp());
                    Directory.CreateDirectory(dir);
                    SaveSnapshot(Path.Combine(dir, Loc.T("btn_png") + ".png"));
                    File.WriteAllText(Path.Combine(dir, Loc.T("btn_txt") + ".txt"), ReportText(), Encoding.UTF8);
                    File.WriteAllText(Path.Combine(dir, Loc.T("btn_pack") + ".txt"), shown.ToListing(laptop, bench), Encoding.UTF8);
                });
            else if (id == "copy")
            {
                // Clipboard failures become an error toast instead of an exception.
                try { Clipboard.SetText(shown.ToListing(laptop, bench)); Toast(Loc.T("toast_copy")); }
                catch (Exception ex) { Toast(Loc.T("toast_err", ex.Message)); }
            }
            else if (id == "link") { try { Process.Start("https://hwcheck.example/"); } catch { } }
            else if (id == "speed_go")
            {
                // The same card button starts the speed test on a background thread, or asks a
                // running test to cancel.
                if (speed.Running) speed.Cancel = true;
                else new Thread(() => SpeedTest.Run(speed, () => Ui(Invalidate))) { IsBackground = true }.Start();
            }
            else if (id == "bench_all" && idle) RunBench(bench.Items.Select(i => i.Key).ToList());
            else if (id.StartsWith("bench_") && idle) RunBench(new List<string> { id.Substring(6) });
            else if (id == "stress_cpu") CpuStress();
            else if (id == "stress_gpu") GpuStress();
        }

        // ---------------------------------------------------------------- saving

        private static string Desktop() { return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory); }
        /// <summary>
        /// The time uses hyphens, because colons are not allowed in Windows file names.
        /// </summary>
        private static string Stamp() { return Loc.T("snapshot_file") + " " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"); }
        /// <summary>
        /// Exports the localized report, together with the current mode, bench results, live
        /// readings and speed results.
        /// </summary>
        private string ReportText() { return shown.ToText(laptop, bench, Live, speed); }

        private void SaveSnapshot(string file)
        {
            // Renders a fresh bitmap in Snapshot mode with the current time, at the on-screen
            // width, and disposes it after saving. The shown page is not touched.
            using (Bitmap b = Renderer.Render(report, laptop, pageWidth, scale, DateTime.Now, bench, true, Renderer.Mode.Snapshot, Live, speed).Bitmap)
                b.Save(file, ImageFormat.Png);
        }

        private void Save(string okKey, Action<string> write)
        {
            // Writes to the desktop and reports success or the exception message as a toast, so
            // export errors never escape.
            try { write(Desktop()); Toast(Loc.T(okKey)); }
            catch (Exception ex) { Toast(Loc.T("toast_err", ex.Message)); }
        }

        // ---------------------------------------------------------------- live, bench, stress

        private void OnTick(object sender, EventArgs e)
        {
            LiveState st = Live;
            if (st != null && (bench.CpuStress || bench.GpuStress))
            {
                // -1 marks "no reading", so the > 0 checks below leave the fields empty.
                double zone = -1, gpu = -1, mhz = -1;
                // The monitor's dictionaries are read under its lock.
                lock (st.Sync)
                {
                    // Sensors keyed with "gpu:" feed the GPU maximum, and all others feed the zone
                    // maximum.
                    foreach (KeyValuePair<string, double> kv in st.Temps)
                        if (kv.Key.StartsWith("gpu:")) gpu = Math.Max(gpu, kv.Value); else zone = Math.Max(zone, kv.Value);
                    foreach (double m in st.Mhz.Values) mhz = Math.Max(mhz, m);
                    bench.LiveLoad = st.TotalLoad;
                }
                // For example, 4350 MHz shows as 4.35 GHz.
                bench.LiveClock = mhz > 0 ? Fmt.Unit(mhz / 1000.0, "0.00", "GHz") : null;
                bench.LiveTemp = zone > 0 ? Loc.N(zone, "0") + " °C" : null;
                // CPU stress checks non-GPU sensors only. GPU stress checks the hotter of both.
                double hot = bench.CpuStress ? zone : Math.Max(zone, gpu);
                // At or above the limit, both stress flags are cleared, which the stress loops and
                // the GPU window's cancel check read.
                if (hot >= Bench.SafetyC)
                {
                    Toast(Loc.T("stress_safety", bench.CpuStress ? "CPU" : "GPU", Loc.Num(hot, "0")));
                    bench.CpuStress = bench.GpuStress = false;
                }
            }
            // Repaints every second regardless, which refreshes the live tiles and lets expired
            // toasts disappear.
            Invalidate();
        }

        private void RunBench(List<string> keys)
        {
            // Busy is set on the UI thread before the worker starts, so the idle check in Act
            // rejects a second run.
            bench.Busy = true;
            Invalidate();
            new Thread(() =>
            {
                foreach (string k in keys)
                {
                    BenchItem it = bench[k];
                    // Non-GPU items run one after another on this worker thread.
                    if (k != "gpu") { Bench.Run(it); continue; }
                    // The GPU item needs a window, which must be made on the UI thread. The worker
                    // blocks on the event until that window closes.
                    it.Start();
                    using (ManualResetEvent done = new ManualResetEvent(false))
                    {
                        Ui(() => ShowGpu(false, it, () => done.Set()));
                        done.WaitOne();
                    }
                }
                // Busy clears only after every requested key has finished.
                bench.Busy = false;
                Ui(Invalidate);
            }) { IsBackground = true }.Start();
        }

        private void ShowGpu(bool stress, BenchItem it, Action closed)
        {
            GpuWindow w = new GpuWindow(stress);
            // Benchmark progress from the window is forwarded to the item shown on the bench card.
            if (it != null) w.Progress = p => it.Progress = p;
            // In stress mode, the window's cancel check turns true once GpuStress is cleared,
            // whether by the toggle, the temperature limit or closing the form.
            if (stress) { w.Fps = f => bench.GpuStressFps = f; w.Cancel = () => !bench.GpuStress; }
            w.FormClosed += (s, e) =>
            {
                // The result is recorded before closed runs, so the waiting benchmark thread
                // resumes with the item finished.
                if (it != null) Bench.Gpu(it, w.Result);
                closed();
                Invalidate();
            };
            // Shown without blocking and owned by this form.
            w.Show(this);
        }

        private void CpuStress()
        {
            // A second click stops CPU stress. It won't start while a benchmark or GPU stress is
            // running.
            if (bench.CpuStress) { bench.CpuStress = false; return; }
            if (bench.Busy || bench.GpuStress) return;
            // Old live readings are cleared, so the card shows none until the next tick fills
            // them.
            bench.LiveLoad = -1; bench.LiveClock = bench.LiveTemp = null;
            bench.CpuStressStart = DateTime.Now;
            bench.CpuStress = true;
            // It is given a function that turns true once the flag is cleared.
            Bench.CpuStress(() => !bench.CpuStress);
        }

        private void GpuStress()
        {
            // A second click stops GPU stress. It won't start while a benchmark or CPU stress is
            // running.
            if (bench.GpuStress) { bench.GpuStress = false; return; }
            if (bench.Busy || bench.CpuStress) return;
            bench.GpuStressFps = 0;
            bench.GpuStressStart = DateTime.Now;
            bench.GpuStress = true;
            // Closing the stress window clears the flag, so the card leaves the stress state.
            ShowGpu(true, null, () => bench.GpuStress = false);
        }
    }
}
