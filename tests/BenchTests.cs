/*
 * Runs the real benchmarks on the test host and checks what each one writes into its BenchItem:
 * the result text, the level and the failure flags. GPU runs go through RunGpu, which hosts
 * GpuWindow, and Bench.Gpu then scores the GpuResult it returns. The last test checks how Report
 * turns a BenchState into a listing and into a text report.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace AtlasNebula.Tests
{
    public class BenchTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts in language 0, which the
        /// expected suffixes such as " GB/s" depend on.
        /// </summary>
        public BenchTests() { Loc.Set(0); }

        [Fact]
        public void Cpu_ScoresPointsOnOneAndAllThreads()
        {
            BenchState b = new BenchState();
            // The cpu1 item runs with 1 and the cpun item with 2, giving the one-thread and
            // all-thread scores.
            Bench.Cpu(b["cpu1"], 1, 10);
            Bench.Cpu(b["cpun"], 2, 10);
            foreach (BenchItem it in new[] { b["cpu1"], b["cpun"] })
            {
                Assert.False(it.Running || it.Failed);
                Assert.Equal(Level.Good, it.Level);
                Assert.Equal(1, it.Progress, 3);
                // Loc.X renders the result, and the thousands separators are removed so that
                // "1,234" parses as 1234.
                Assert.True(double.Parse(Loc.X(it.Result).Replace(",", "")) > 0);
            }
        }

        [Fact]
        public void Memory_BandwidthAndErrorCheck()
        {
            BenchState b = new BenchState();
            Bench.Ram(b["ram"], 8, 4);
            Assert.EndsWith(" GB/s", Loc.X(b["ram"].Result));
            // 512L << 20 is 512 MB, and the expected message names 64 MB, the last argument.
            Bench.MemTest(b["memtest"], 512L << 20, 64);
            Assert.Equal(Loc.T("mt_ok", "64 MB"), Loc.X(b["memtest"].Result));
            Assert.Equal(Level.Good, b["memtest"].Level);
        }

        [Fact]
        public void Disk_WritesReadsAndRemovesItsFile_OrReportsNoSpace()
        {
            // Counts the benchmark files left in the temp folder, so the test can check that each
            // disk run removes its own file, whether it passes or fails.
            Func<int> tmp = () => Directory.GetFiles(Path.GetTempPath(), "AtlasNebula-*.tmp").Length;
            int before = tmp();
            BenchState b = new BenchState();
            Assert.Equal(Loc.T("bn_disk", Bench.DiskRoot()), Loc.X(b["disk"].Name));
            Bench.Disk(b["disk"], 16);
            Assert.Matches(@"^[\d,]+ / [\d,]+ MB/s$", Loc.X(b["disk"].Result));
            Assert.Equal(before, tmp());
            // A size of int.MaxValue cannot fit, so the run must fail with the no-space message
            // and still leave no file behind.
            Bench.Disk(b["disk"], int.MaxValue);
            Assert.True(b["disk"].Failed);
            Assert.Equal(Loc.T("b_nospace"), Loc.X(b["disk"].Result));
            Assert.Equal(before, tmp());
        }

        /// <summary>Runs GpuWindow as the bench card does, in a message loop of its own.</summary>
        private static GpuResult RunGpu(Func<bool> cancel, Action<double> progress)
        {
            GpuResult res = null;
            // A WinForms window needs an STA thread with a message loop. Application.Run returns
            // once the window closes, and only then is Result read.
            Thread t = new Thread(() =>
            {
                GpuWindow w = new GpuWindow(false) { Cancel = cancel, Progress = progress };
                Application.Run(w);
                res = w.Result;
            });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            // Stops waiting after 60 s, so a hung render fails the test instead of blocking the
            // run.
            Assert.True(t.Join(60000));
            return res;
        }

        [Fact]
        public void Gpu_RendersTheNebula_AndScoresFps()
        {
            double last = 0;
            GpuResult r = RunGpu(null, p => last = p);
            Assert.Null(r.Error);
            Assert.True(r.Fps > 0);
            Assert.Contains("llvmpipe", r.Renderer);
            // The progress callback must have gone past 0.9 before the window closed.
            Assert.True(last > 0.9);
            BenchItem it = new BenchState()["gpu"];
            Bench.Gpu(it, r);
            Assert.EndsWith(" FPS", Loc.X(it.Result));
        }

        [Fact]
        public void Gpu_ClosedEarly_IsCancelled_AndGlFailuresAreUnsupported()
        {
            BenchItem it = new BenchState()["gpu"];
            // A cancel callback that returns true closes the window early, and Bench.Gpu must
            // report that as a cancelled failure.
            Bench.Gpu(it, RunGpu(() => true, null));
            Assert.Equal(Loc.T("b_cancelled"), Loc.X(it.Result));
            Assert.True(it.Failed);
            foreach (string e in new[] { "nogl", "shader" })
            {
                Bench.Gpu(it, new GpuResult { Error = e });
                Assert.Equal(Loc.T("b_unsupported"), Loc.X(it.Result));
            }
        }

        [Fact]
        public void Listing_TakesOnlySucceededResults_TheReportTextAll()
        {
            Report r = new Report { DeviceTitle = "PC" };
            BenchState b = new BenchState();
            b["cpu1"].Finish(Fmt.Num(1234), Level.Good);
            b["disk"].Fail("b_nospace");
            b["ram"].Finish(Fmt.Unit(20, "0.0", "gb_s"), Level.Good);
            // The listing takes only successful items: the failed disk run is left out, and the
            // CPU line appears only once cpu1 and cpun both have scores, which are joined in one
            // li_bcpu_v value.
            string listing = r.ToListing(false, b);
            Assert.DoesNotContain(Loc.T("li_bcpu"), listing);       // needs both CPU runs
            Assert.DoesNotContain(Loc.T("li_bdisk"), listing);
            Assert.Contains("• " + Loc.T("li_bram") + ": 20.0 GB/s", listing);
            b["cpun"].Finish(Fmt.Num(9876), Level.Good);
            Assert.Contains("• " + Loc.T("li_bcpu") + ": " + Loc.T("li_bcpu_v", "1,234", "9,876"), r.ToListing(false, b));
            // Unlike the listing, the text report also shows failures, here the no-space message.
            string text = r.ToText(false, b);
            Assert.Contains(Loc.T("b_nospace"), text);
            Assert.True(b.AnyResult);
            Assert.False(new BenchState().AnyResult);
            // Items come in this fixed key order, not in the order their results were set.
            Assert.Equal(new[] { "cpu1", "cpun", "ram", "memtest", "disk", "gpu" }, b.Items.Select(i => i.Key));
        }
    }
}
