using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace AtlasNebula
{
    /// <summary>What GpuWindow measured: FPS scaled to 720p, or the reason it could not.</summary>
    internal sealed class GpuResult
    {
        public double Fps;
        public string Error;      // "nogl", "shader" or "closed"
        public string Renderer;
    }

    /// <summary>One row of the bench card. Name and Result hold Loc marker text.</summary>
    internal sealed class BenchItem
    {
        public string Key, Name, Result;
        public Level Level = Level.None;
        public bool Failed;
        public volatile bool Running;
        public double Progress;

        public void Start() { Result = null; Failed = false; Level = Level.None; Progress = 0; Running = true; }
        public void Finish(string result, Level lv) { Result = result; Level = lv; Running = false; }
        public void Fail(string key) { Result = Loc.K(key); Failed = true; Level = Level.None; Running = false; }
    }

    /// <summary>The bench card's rows and the state of the stress tests.</summary>
    internal sealed class BenchState
    {
        public readonly List<BenchItem> Items = new List<BenchItem>();
        public volatile bool Busy, CpuStress, GpuStress;
        public DateTime CpuStressStart, GpuStressStart;
        public double LiveLoad = -1, GpuStressFps;
        public string LiveClock, LiveTemp;

        public BenchState()
        {
            foreach (string k in new[] { "cpu1", "cpun", "ram", "memtest", "disk", "gpu" })
                Items.Add(new BenchItem { Key = k, Name = Loc.K(k == "memtest" ? "bn_mem" : "bn_" + k) });
            this["disk"].Name = Loc.K("bn_disk", Bench.DiskRoot());
        }

        public BenchItem this[string key] { get { return Items.First(i => i.Key == key); } }
        public bool AnyResult { get { return Items.Any(i => i.Result != null); } }
    }

    /// <summary>The benchmark runners. Each fills its BenchItem with a result or a failure.</summary>
    internal static class Bench
    {
        /// <summary>A stress test stops itself when a temperature reaches this.</summary>
        public const double SafetyC = 95;

        // One round of the fixed CPU workload: a Mandelbrot tile in doubles plus an integer hash.
        private static double Round(int seed)
        {
            double acc = 0;
            for (int py = 0; py < 64; py++)
                for (int px = 0; px < 64; px++)
                {
                    double cr = -2.0 + px * 2.5 / 64 + seed * 1e-9, ci = -1.25 + py * 2.5 / 64, zr = 0, zi = 0;
                    int n = 0;
                    while (n < 200 && zr * zr + zi * zi < 4) { double t = zr * zr - zi * zi + cr; zi = 2 * zr * zi + ci; zr = t; n++; }
                    acc += n;
                }
            uint h = (uint)seed * 2654435761u;
            for (int i = 0; i < 20000; i++) { h ^= h << 13; h ^= h >> 17; h ^= h << 5; }
            return acc + (h & 1);
        }

        /// <summary>
        /// Runs rounds of the workload on each of threads threads and scores rounds per second
        /// over all threads: 1000 points are 100 rounds a second.
        /// </summary>
        public static void Cpu(BenchItem it, int threads, int rounds)
        {
            it.Start();
            try
            {
                int done = 0;
                double sink = 0;   // keeps the results alive, so no round is optimised away
                Stopwatch sw = Stopwatch.StartNew();
                Thread[] ts = new Thread[threads];
                for (int t = 0; t < threads; t++)
                {
                    ts[t] = new Thread(() =>
                    {
                        double s = 0;
                        for (int r = 0; r < rounds; r++)
                        {
                            s += Round(r);
                            it.Progress = Interlocked.Increment(ref done) / (double)(rounds * threads);
                        }
                        lock (ts) sink += s;
                    }) { IsBackground = true };
                    ts[t].Start();
                }
                foreach (Thread t in ts) t.Join();
                double points = rounds * threads / sw.Elapsed.TotalSeconds * 10;
                it.Finish(Fmt.Num(points, "#,0"), Level.Good);
            }
            catch { it.Fail("b_error"); }
        }

        /// <summary>Copies between two buffers of mb MiB each and reports GB/s read plus written.</summary>
        public static void Ram(BenchItem it, int mb, int passes)
        {
            it.Start();
            try
            {
                byte[] a = new byte[mb << 20], b = new byte[mb << 20];
                for (int i = 0; i < a.Length; i += 4096) a[i] = (byte)i;
                Buffer.BlockCopy(a, 0, b, 0, a.Length);   // warm-up, touches every page
                Stopwatch sw = Stopwatch.StartNew();
                for (int p = 0; p < passes; p++)
                {
                    if (p % 2 == 0) Buffer.BlockCopy(a, 0, b, 0, a.Length); else Buffer.BlockCopy(b, 0, a, 0, b.Length);
                    it.Progress = (p + 1) / (double)passes;
                }
                double gbs = 2.0 * a.Length * passes / sw.Elapsed.TotalSeconds / 1e9;
                it.Finish(Fmt.Unit(gbs, "0.0", "gb_s"), Level.Good);
            }
            catch (OutOfMemoryException) { it.Fail("b_nospace"); }
            catch { it.Fail("b_error"); }
        }

        /// <summary>
        /// Writes patterns over a quarter of the free memory, at most capMb MiB, reads them back
        /// and counts the words that differ.
        /// </summary>
        public static void MemTest(BenchItem it, long freeBytes, int capMb)
        {
            it.Start();
            try
            {
                long bytes = Math.Min(freeBytes / 4, (long)capMb << 20);
                const int chunkWords = 8 << 20;   // 64 MiB a block
                int blocks = (int)Math.Max(1, bytes / (chunkWords * 8L));
                List<long[]> mem = new List<long[]>();
                for (int i = 0; i < blocks; i++) mem.Add(new long[chunkWords]);
                long[] patterns = { 0x5555555555555555L, unchecked((long)0xAAAAAAAAAAAAAAAAUL), 0, -1, 0x0123456789ABCDEFL };
                long bad = 0;
                int step = 0, steps = patterns.Length * blocks;
                foreach (long pat in patterns)
                    for (int bi = 0; bi < blocks; bi++)
                    {
                        long[] blk = mem[bi];
                        // The word's own index is mixed in, so a misplaced write is caught too.
                        for (int i = 0; i < blk.Length; i++) blk[i] = pat ^ ((long)bi << 32 | (long)i);
                        for (int i = 0; i < blk.Length; i++) if (blk[i] != (pat ^ ((long)bi << 32 | (long)i))) bad++;
                        it.Progress = ++step / (double)steps;
                    }
                string size = Fmt.Size(blocks * chunkWords * 8.0);
                if (bad == 0) it.Finish(Loc.K("mt_ok", size), Level.Good);
                else it.Finish(Loc.K("mt_err", Fmt.Num(bad)), Level.Bad);
            }
            catch (OutOfMemoryException) { it.Fail("b_nospace"); }
            catch { it.Fail("b_error"); }
        }

        /// <summary>The drive of the temp folder, where the disk test writes.</summary>
        public static string DiskRoot()
        {
            string root = Path.GetPathRoot(Path.GetTempPath());
            return root.Length > 1 ? root.TrimEnd('\\') : root;
        }

        /// <summary>Writes mb MiB to a temporary file, reads it back, and removes it.</summary>
        public static void Disk(BenchItem it, int mb)
        {
            it.Start();
            string file = Path.Combine(Path.GetTempPath(), "AtlasNebula-" + Guid.NewGuid().ToString("N") + ".tmp");
            try
            {
                long size = (long)mb << 20;
                if (new DriveInfo(Path.GetPathRoot(file)).AvailableFreeSpace < size + (64L << 20)) { it.Fail("b_nospace"); return; }
                byte[] buf = new byte[1 << 20];
                new Random(3).NextBytes(buf);
                Stopwatch sw = Stopwatch.StartNew();
                using (FileStream fs = new FileStream(file, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1 << 20, FileOptions.WriteThrough))
                {
                    for (int i = 0; i < mb; i++) { fs.Write(buf, 0, buf.Length); it.Progress = (i + 1) * 0.5 / mb; }
                    fs.Flush(true);
                }
                double write = mb * 1.048576 / sw.Elapsed.TotalSeconds;
                sw.Restart();
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None, 1 << 20, FileOptions.SequentialScan))
                    for (int i = 0; fs.Read(buf, 0, buf.Length) > 0; i++) it.Progress = 0.5 + (i + 1) * 0.5 / mb;
                double read = mb * 1.048576 / sw.Elapsed.TotalSeconds;
                it.Finish(Loc.K("disk_wr", Fmt.Num(write, "#,0"), Fmt.Num(read, "#,0")), Level.Good);
            }
            catch (IOException) { it.Fail(File.Exists(file) ? "b_nospace" : "b_error"); }
            catch { it.Fail("b_error"); }
            finally { try { File.Delete(file); } catch { } }
        }

        /// <summary>Turns GpuWindow's result into the gpu row.</summary>
        public static void Gpu(BenchItem it, GpuResult r)
        {
            if (r.Error == "closed") it.Fail("b_cancelled");
            else if (r.Error != null || r.Fps <= 0) it.Fail("b_unsupported");
            else it.Finish(Loc.N(r.Fps, r.Fps < 100 ? "0.0" : "0") + " FPS", Level.Good);
        }

        /// <summary>Runs one row with the card's own sizes; the gpu row runs in GpuWindow instead.</summary>
        public static void Run(BenchItem it)
        {
            switch (it.Key)
            {
                case "cpu1": Cpu(it, 1, 2000); break;
                case "cpun": Cpu(it, Environment.ProcessorCount, 2000); break;
                case "ram": Ram(it, 256, 16); break;
                case "memtest":
                    double kb;
                    if (!double.TryParse(Collector.Q0("SELECT FreePhysicalMemory FROM Win32_OperatingSystem"), out kb)) kb = 2 << 20;
                    MemTest(it, (long)(kb * 1024), 1024);
                    break;
                case "disk": Disk(it, 512); break;
            }
        }

        /// <summary>Keeps every logical processor busy until stop returns true.</summary>
        public static void CpuStress(Func<bool> stop)
        {
            for (int t = 0; t < Environment.ProcessorCount; t++)
                new Thread(() => { int r = 0; while (!stop()) Round(r++); }) { IsBackground = true, Priority = ThreadPriority.BelowNormal }.Start();
        }
    }
}
