/*
 * Runs an HTTP speed test of latency, download and upload against a configurable base URL.
 * Progress goes into a SpeedState that callers read after each changed callback. Run steps through
 * metadata, ping, download and upload in that order. Measure starts background workers that share
 * a byte counter and a stopwatch, while the calling thread samples throughput every 100 ms and
 * adds streams while the rate keeps growing. Every request goes through NewRequest and is
 * registered in a shared list, so AbortAll can cut open transfers at cancel or at the end of a
 * phase.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Threading;
using System.Diagnostics;

namespace AtlasNebula
{
    /// <summary>
    /// Progress and results shared between the test thread and readers. Numeric results use -1 for
    /// not measured, and Cancel is set from another thread to stop the test at its next check.
    /// </summary>
    internal sealed class SpeedState
    {
        public volatile bool Running, Cancel;
        public SpeedPhase Phase;
        public double PingMs = -1, JitterMs = -1, DownMbps = -1, UpMbps = -1;
        public double LoadedDownMs = -1, LoadedUpMs = -1, LossPct = -1;
        public double Progress, LiveMbps = -1;
        public int Streams;
        public string Server, Isp, Country;
        public string Error;
        public DateTime When;
        /// <summary>
        /// True once any of the three main results exists; on cancel this decides whether partial
        /// results are kept.
        /// </summary>
        public bool HasResult { get { return DownMbps >= 0 || UpMbps >= 0 || PingMs >= 0; } }
    }

    internal static class SpeedTest
    {
        // background HTTP requests we have to kill when the user cancels
        static readonly object reqLock = new object();
        /// <summary>
        /// Guarded by reqLock. Each request added by NewRequest must be removed with Done in a
        /// finally block, or it stays listed until the next AbortAll.
        /// </summary>
        static readonly List<HttpWebRequest> active = new List<HttpWebRequest>();

        static string Base
        {
            get
            {
                // The environment variable overrides the default base. Trailing slashes are
                // trimmed so paths such as /meta append cleanly.
                string o = Environment.GetEnvironmentVariable("ATLAS_SPEED_URL");
                return string.IsNullOrEmpty(o) ? "https://speed.cloudflare.com" : o.TrimEnd('/');
            }
        }

        // HTTP engine: keep-alive + persistent connections + no silly Nagle pacing on upload
        static HttpWebRequest NewRequest(string url, string method, bool keepAlive, string group)
        {
            // Sets 12 s timeouts, which callers shorten for meta and probes. The connection group
            // keeps ping, loaded probes and each transfer direction in separate pools.
            var r = (HttpWebRequest)WebRequest.Create(url);
            r.Method = method;
            r.UserAgent = "AtlasNebula/2.0";
            r.Timeout = 12000;
            r.ReadWriteTimeout = 12000;
            r.KeepAlive = keepAlive;
            r.ConnectionGroupName = group;
            r.AutomaticDecompression = DecompressionMethods.None;
            r.Proxy = WebRequest.DefaultWebProxy;
            r.Pipelined = false;
            lock (reqLock) active.Add(r);
            return r;
        }
        static void Done(HttpWebRequest r) { lock (reqLock) active.Remove(r); }
        static void AbortAll()
        {
            // Aborts every registered request and clears the list. Exceptions from Abort are
            // swallowed so one failure does not stop the rest.
            lock (reqLock)
            {
                foreach (var r in active) { try { r.Abort(); } catch { } }
                active.Clear();
            }
        }

        /// <summary>
        /// Runs the whole test synchronously on the caller's thread after resetting all results.
        /// changed is raised after each state update.
        /// </summary>
        public static void Run(SpeedState st, Action changed)
        {
            st.Running = true; st.Cancel = false;
            st.PingMs = st.JitterMs = st.DownMbps = st.UpMbps = st.LiveMbps = st.LoadedDownMs = st.LoadedUpMs = st.LossPct = -1;
            st.Error = null; st.Server = st.Isp = st.Country = null; st.Progress = 0; st.Streams = 0;
            try
            {
                // Adds TLS 1.1 and 1.2 to the process-wide enabled protocols; a failure here is
                // ignored.
                try { ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11; } catch { }
                // Raises the per-host connection limit to at least 64, so up to 16 streams plus
                // the probes are not queued.
                ServicePointManager.DefaultConnectionLimit = Math.Max(ServicePointManager.DefaultConnectionLimit, 64);
                ServicePointManager.Expect100Continue = false;
                ServicePointManager.UseNagleAlgorithm = false;

                st.Phase = SpeedPhase.Ping; changed();
                ReadMeta(st);
                // A failed ping phase ends the test as an error unless it was cancelled; the
                // transfer phases never start.
                if (!Ping(st, changed)) { if (!st.Cancel) { st.Phase = SpeedPhase.Error; st.Error = Loc.K("sp_error"); } return; }
                if (st.Cancel) return;

                st.Phase = SpeedPhase.Download; st.Progress = 0; st.LiveMbps = 0; changed();
                double loadedDown;
                double down = Measure(st, changed, false, out loadedDown);
                if (st.Cancel) return;
                // Results are assigned only when the phase was not cancelled, so a cancelled phase
                // leaves -1.
                st.DownMbps = down; st.LoadedDownMs = loadedDown;

                st.Phase = SpeedPhase.Upload; st.Progress = 0; st.LiveMbps = 0; changed();
                double loadedUp;
                double up = Measure(st, changed, true, out loadedUp);
                if (st.Cancel) return;
                st.UpMbps = up; st.LoadedUpMs = loadedUp;

                st.Phase = SpeedPhase.Done; st.When = DateTime.Now;
            }
            catch
            {
                st.Phase = SpeedPhase.Error; st.Error = Loc.K("sp_error");
            }
            finally
            {
                AbortAll();
                // On cancel, the phase shows Done when HasResult, otherwise Idle. This block also
                // runs after the early returns above, so Running is always cleared and changed
                // always fires.
                if (st.Cancel && st.Phase != SpeedPhase.Done) st.Phase = st.HasResult ? SpeedPhase.Done : SpeedPhase.Idle;
                st.LiveMbps = -1;
                st.Streams = 0;
                st.Running = false;
                changed();
            }
        }

        static string Json(string json, string key)
        {
            // Only quoted string values match, and the first occurrence wins. The key goes into
            // the pattern unescaped. Returns null when there is no match.
            var m = System.Text.RegularExpressions.Regex.Match(json, "\"" + key + "\"\\s*:\\s*\"([^\"]*)\"");
            return m.Success ? System.Text.RegularExpressions.Regex.Unescape(m.Groups[1].Value) : null;
        }

        static void ReadMeta(SpeedState st)
        {
            HttpWebRequest r = null;
            try
            {
                r = NewRequest(Base + "/meta", "GET", false, "meta");
                r.Timeout = 5000;
                using (var resp = r.GetResponse())
                using (var sr = new StreamReader(resp.GetResponseStream()))
                {
                    string j = sr.ReadToEnd();
                    // The city is preferred, with colo as the fallback. Any metadata failure is
                    // ignored and leaves these fields null.
                    st.Server = Json(j, "city") ?? Json(j, "colo");
                    st.Isp = Json(j, "asOrganization");
                    st.Country = Json(j, "country");
                }
            }
            catch { /* optional */ }
            finally { if (r != null) Done(r); }
        }

        // returns round-trip ms of a small request, -1 on failure
        static double Probe(string group)
        {
            HttpWebRequest r = null;
            try
            {
                // Times a zero-byte download from before GetResponse until the body is drained.
                // Keep-alive with a named group lets later probes reuse a pooled connection. Any
                // failure, including the 2.5 s timeout, returns -1.
                r = NewRequest(Base + "/__down?bytes=0", "GET", true, group);
                r.Timeout = 2500;
                var sw = Stopwatch.StartNew();
                using (var resp = r.GetResponse())
                using (var s = resp.GetResponseStream())
                {
                    var b = new byte[64];
                    while (s.Read(b, 0, b.Length) > 0) { }
                }
                return sw.Elapsed.TotalMilliseconds;
            }
            catch { return -1; }
            finally { if (r != null) Done(r); }
        }

        static double Median(List<double> v)
        {
            // Returns -1 when empty. An even count averages the middle two values; for example,
            // 10, 20, 30, 40 give 25.
            if (v.Count == 0) return -1;
            var s = v.OrderBy(x => x).ToList();
            return s.Count % 2 == 1 ? s[s.Count / 2] : (s[s.Count / 2 - 1] + s[s.Count / 2]) / 2;
        }

        // mean without the lowest 10% and the highest 5% of the samples - ignores the
        // outlier samples whose delta straddles the bucket boundary, stays stable where a single outlier doesn't
        public static double TrimmedMean(List<double> v)
        {
            // Returns 0 when empty. With 20 samples, lo is 2 and hi is 19, so indices 2..18 are
            // averaged. With fewer than 10 samples nothing is cut at the bottom, and with fewer
            // than 20 nothing is cut at the top.
            if (v.Count == 0) return 0;
            var s = v.OrderBy(x => x).ToList();
            int lo = (int)Math.Floor(s.Count * 0.10), hi = s.Count - (int)Math.Floor(s.Count * 0.05);
            if (hi - lo < 1) { lo = 0; hi = s.Count; }
            return s.Skip(lo).Take(hi - lo).Average();
        }

        const int PingCount = 20;

        static bool Ping(SpeedState st, Action changed)
        {
            // 1 discarded warm-up, the rest kept
            var v = new List<double>();
            int lost = 0, tried = 0;
            for (int i = 0; i < PingCount && !st.Cancel; i++)
            {
                double ms = Probe("ping");
                // A failed warm-up aborts the ping phase. The remaining 19 probes count toward
                // loss, and PingMs is updated live as the median of the successes.
                if (i == 0) { if (ms < 0) return false; continue; }
                tried++;
                if (ms < 0) lost++; else v.Add(ms);
                st.Progress = (double)(i + 1) / PingCount;
                if (v.Count > 0) st.PingMs = Median(v);
                changed();
                Thread.Sleep(30);
            }
            if (v.Count >= 2)
            {
                double jit = 0;
                // Jitter is the mean absolute difference between consecutive successful probes in
                // arrival order. For example, 20, 24, 22 give (4 + 2) / 2 = 3 ms.
                for (int i = 1; i < v.Count; i++) jit += Math.Abs(v[i] - v[i - 1]);
                st.JitterMs = jit / (v.Count - 1);
            }
            // For example, 1 lost out of 19 gives about 5.26%. The method returns true only if at
            // least one probe succeeded.
            st.LossPct = tried > 0 ? lost * 100.0 / tried : 0;
            return v.Count > 0;
        }

        // ---------------- throughput engine ----------------
        const double DownSeconds = 11, UpSeconds = 9, Skip = 2;
        const long MaxDownBytes = 2000L * 1024 * 1024;
        const long MaxUpBytes = 1000L * 1024 * 1024;
        /// <summary>
        /// A phase ends at its time limit or its byte cap, whichever comes first. Streams start at
        /// 3 and never exceed 16.
        /// </summary>
        const int StartStreams = 3, MaxStreams = 16;

        /// <summary>
        /// Measures one direction, returning Mbps and, through loadedMs, the median latency under
        /// load (-1 when no loaded probe succeeded).
        /// </summary>
        static double Measure(SpeedState st, Action changed, bool upload, out double loadedMs)
        {
            double seconds = upload ? UpSeconds : DownSeconds;
            long cap = upload ? MaxUpBytes : MaxDownBytes;

            long total = 0;
            var sw = Stopwatch.StartNew();
            bool stop = false;
            int running = 0;
            var payload = new byte[65536];
            // The upload body is 64 KiB filled by a Random seeded with 1, so it is the same bytes
            // every run.
            new Random(1).NextBytes(payload);
            string group = upload ? "up" : "down";

            ThreadStart worker = () =>
            {
                // running counts live workers. Each worker opens fresh non-keep-alive requests
                // until stop, cancel, the time limit or the cap. Bytes go into total via
                // Interlocked so the main loop reads whole counts.
                Interlocked.Increment(ref running);
                var buf = new byte[65536];
                while (!stop && !st.Cancel)
                {
                    if (sw.Elapsed.TotalSeconds >= seconds || Interlocked.Read(ref total) >= cap) break;
                    HttpWebRequest r = null;
                    try
                    {
                        if (!upload)
                        {
                            // Each GET asks for 50,000,000 bytes. Bytes are counted as they are
                            // read, and the request is aborted mid-body once time runs out or stop
                            // or cancel is set.
                            r = NewRequest(Base + "/__down?bytes=50000000", "GET", false, group);
                            using (var resp = r.GetResponse())
                            using (var s = resp.GetResponseStream())
                            {
                                int n;
                                while ((n = s.Read(buf, 0, buf.Length)) > 0)
                                {
                                    Interlocked.Add(ref total, n);
                                    if (stop || st.Cancel || sw.Elapsed.TotalSeconds >= seconds) { r.Abort(); break; }
                                }
                            }
                        }
                        else
                        {
                            r = NewRequest(Base + "/__up", "POST", false, group);
                            r.ContentType = "application/octet-stream";
                            // Each POST streams 8 MiB in 64 KiB chunks. With write buffering off,
                            // bytes are counted as they are handed to the request stream.
                            r.ContentLength = 8L * 1024 * 1024;
                            r.AllowWriteStreamBuffering = false;
                            using (var s = r.GetRequestStream())
                            {
                                long left = 8L * 1024 * 1024;
                                while (left > 0)
                                {
                                    int chunk = (int)Math.Min(payload.Length, left);
                                    s.Write(payload, 0, chunk);
                                    left -= chunk;
                                    Interlocked.Add(ref total, chunk);
                                    if (stop || st.Cancel || sw.Elapsed.TotalSeconds >= seconds) { r.Abort(); break; }
                                }
                            }
                            // don't block on the response if we're ending anyway
                            if (!stop && !st.Cancel && sw.Elapsed.TotalSeconds < seconds)
                                using (var resp = r.GetResponse()) { }
                        }
                    }
                    catch
                    {
                        // A failed request pauses 100 ms before retrying, unless the phase is
                        // ending.
                        if (!stop && !st.Cancel) Thread.Sleep(100);
                    }
                    finally { if (r != null) Done(r); }
                }
                Interlocked.Decrement(ref running);
            };

            int streams = 0;
            Action<int> addStreams = n =>
            {
                // Starts up to n background threads, capped at MaxStreams. streams counts threads
                // started, not threads still alive; at 14, addStreams(4) starts only 2.
                for (int i = 0; i < n && streams < MaxStreams; i++)
                {
                    streams++;
                    var t = new Thread(worker) { IsBackground = true };
                    t.Start();
                }
            };
            addStreams(StartStreams);
            st.Streams = streams;

            // latency probe under load (separate thread, its own connections)
            var loaded = new List<double>();
            // Waits 1.5 s, then probes every 150 ms on its own group ("loaded-down" or
            // "loaded-up"), appending successes to loaded under its lock.
            var probe = new Thread(() =>
            {
                Thread.Sleep(1500);
                while (!stop && !st.Cancel && sw.Elapsed.TotalSeconds < seconds)
                {
                    double ms = Probe("loaded-" + group);
                    if (ms >= 0) lock (loaded) loaded.Add(ms);
                    Thread.Sleep(150);
                }
            }) { IsBackground = true };
            probe.Start();

            // MAIN measurement: the rate is sampled over ~0.25s deltas; samples after the
            // first seconds are kept and averaged with the outliers trimmed.
            var samples = new List<double>();   // 0.25s-window Mbps after the skipped start
            // Holds (time, bytes) pairs spanning about the last second, used for LiveMbps.
            var hi = new Queue<KeyValuePair<double, long>>();
            long aMark = 0; double aT = 0;      // current 0.25s window
            double adjT = 0, ramp = 0;          // last stream adjustment, previous averaged rate
            double lastAdd = 0;                 // time streams were last added
            var recent = new List<double>();    // samples since the last adjustment

            while (true)
            {
                Thread.Sleep(100);
                double t = sw.Elapsed.TotalSeconds;
                long b = Interlocked.Read(ref total);
                hi.Enqueue(new KeyValuePair<double, long>(t, b));
                while (hi.Count > 1 && t - hi.Peek().Key > 1.0) hi.Dequeue();
                var oldest = hi.Peek();
                // For example, 12,500,000 bytes over 1.0 s give 100 Mbps. The update is skipped
                // while the window is under 50 ms.
                if (t - oldest.Key > 0.05) st.LiveMbps = (b - oldest.Value) * 8.0 / 1e6 / (t - oldest.Key);

                if (t - aT >= 0.25)
                {
                    // Rate over the last 0.25 s window. Only windows ending after Skip (2 s) go
                    // into samples, but every window goes into recent for stream adjustment.
                    double wmbps = (b - aMark) * 8.0 / 1e6 / (t - aT);
                    if (t > Skip) samples.Add(wmbps);
                    recent.Add(wmbps);
                    aMark = b; aT = t;
                }

                // stream adjustment every ~1.2s while enough time is left: more streams
                // as long as the averaged rate still grows by more than 8%
                if (t - adjT >= 1.2 && t < seconds - 2.5)
                {
                    // Adjustment stops 2.5 s before the end, at 8.5 s for download and 6.5 s for
                    // upload. The first add starts 3 streams; later adds start 4 when the recent
                    // average beats the previous one by over 8%, e.g. 100 to 109 Mbps. Streams can
                    // go 3, 6, 10, 14, 16.
                    if (recent.Count > 0)
                    {
                        double mbps = recent.Average();
                        if (streams < MaxStreams && (ramp <= 0 || mbps > ramp * 1.08) && t - lastAdd >= 1.2 && t > 1.0)
                        {
                            addStreams(ramp <= 0 ? 3 : 4);
                            lastAdd = t;
                            st.Streams = streams;
                            // Clears samples after each add so the final rate reflects only the
                            // latest stream count.
                            samples.Clear();
                        }
                        // ramp is updated even when nothing is added, so growth is always compared
                        // with the previous interval only.
                        ramp = mbps;
                    }
                    recent.Clear();
                    adjT = t;
                }

                st.Progress = Math.Min(1.0, t / seconds);
                st.Streams = streams;
                changed();
                if (st.Cancel || stop || t >= seconds) break;
                if (t >= seconds || Interlocked.Read(ref total) >= cap) break;
                // every worker failed - start more so the test doesn't stall
                if (running == 0 && t > 1.0 && t < seconds - 1.0) addStreams(StartStreams - 1);
                if (t > seconds + 3) break;
            }

            // stop ends the workers and the probe thread. AbortAll cuts in-flight transfers,
            // including blocked reads.
            stop = true;
            AbortAll();
            lock (loaded) loadedMs = Median(loaded);

            // Four or more samples use TrimmedMean, and one to three use a plain mean. With none,
            // the rate is total bytes over the elapsed time capped at the phase length; for
            // example, 50,000,000 bytes in 4 s give 100 Mbps.
            double rate = samples.Count >= 4 ? TrimmedMean(samples) : samples.Count > 0 ? samples.Average() : 0;
            // no samples: total bytes / transfer time
            if (samples.Count == 0)
            {
                double secs = Math.Min(sw.Elapsed.TotalSeconds, seconds);
                rate = secs > 0 ? Interlocked.Read(ref total) * 8.0 / 1e6 / secs : 0;
            }
            return rate;
        }
    }
}
