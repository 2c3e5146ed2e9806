/*
 * Tests the speed test in three ways. One starts a Python stub server on a free loopback port and
 * points SpeedTest.Run at it through the ATLAS_SPEED_URL environment variable. It then checks the
 * phase order, the measured values and the report text. Another points at a port with no listener
 * and expects the error phase. The last checks TrimmedMean directly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace AtlasNebula.Tests
{
    public class SpeedTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so Loc.Set(0) runs before every test.
        /// </summary>
        public SpeedTests() { Loc.Set(0); }

        private static int FreePort()
        {
            // Binding to port 0 makes the OS choose an unused port, which is read back and
            // released for the stub to use.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private static string Server()
        {
            // Walks up from the base directory through each parent until stubs/speed-server.py is
            // found, and throws if no ancestor has it.
            for (string d = AppDomain.CurrentDomain.BaseDirectory; d != null; d = Path.GetDirectoryName(d))
                if (File.Exists(Path.Combine(d, "stubs", "speed-server.py"))) return Path.Combine(d, "stubs", "speed-server.py");
            throw new FileNotFoundException("stubs/speed-server.py");
        }

        [Fact]
        public void Run_AgainstTheStandIn_MeasuresPingDownloadAndUpload()
        {
            int port = FreePort();
            using (Process p = Process.Start(new ProcessStartInfo("python3", "\"" + Server() + "\" " + port + " --city Testville --mbps 40") { UseShellExecute = false }))
            {
                try
                {
                    Environment.SetEnvironmentVariable("ATLAS_SPEED_URL", "http://127.0.0.1:" + port + "/");
                    // Gives the stub 1.5 seconds to start listening before the run begins.
                    Thread.Sleep(1500);
                    SpeedState st = new SpeedState();
                    var phases = new List<SpeedPhase>();
                    // A phase is recorded only when it differs from the last one, so repeated
                    // callbacks within one phase collapse to a single entry.
                    SpeedTest.Run(st, () => { if (phases.Count == 0 || phases[phases.Count - 1] != st.Phase) phases.Add(st.Phase); });
                    Assert.Equal(new[] { SpeedPhase.Ping, SpeedPhase.Download, SpeedPhase.Upload, SpeedPhase.Done }, phases.ToArray());
                    Assert.False(st.Running);
                    Assert.True(st.DownMbps > 0 && st.UpMbps > 0 && st.PingMs >= 0 && st.JitterMs >= 0);
                    Assert.Equal(0, st.LossPct);
                    Assert.Equal("Testville", st.Server);
                    string text = new Report().ToText(false, null, null, st);
                    Assert.Contains("== " + Loc.T("sp_report") + " ==", text);
                    Assert.Contains("Testville", text);
                }
                finally { p.Kill(); }
            }
        }

        [Fact]
        public void Run_WithNoServer_EndsInError()
        {
            // Nothing listens on this port, so the run's connection fails.
            Environment.SetEnvironmentVariable("ATLAS_SPEED_URL", "http://127.0.0.1:" + FreePort());
            SpeedState st = new SpeedState();
            SpeedTest.Run(st, () => { });
            Assert.Equal(SpeedPhase.Error, st.Phase);
            Assert.Equal(Loc.T("sp_error"), Loc.X(st.Error));
            Assert.False(st.Running || st.HasResult);
        }

        [Fact]
        public void TrimmedMean_DropsTheLowestTenthAndHighestTwentieth()
        {
            // The values are added from 20 down to 1, and the expected 11 needs the trim to go by
            // value rather than position. Cutting two from the front and one from the back, in
            // list order, would leave 18 down to 2, whose mean is 10.
            var v = new List<double>();
            for (int i = 20; i >= 1; i--) v.Add(i);
            Assert.Equal(11, SpeedTest.TrimmedMean(v));                       // 3..19
            // With five values neither trim removes anything, since 3 is the mean of all of 1 to
            // 5. An empty list gives 0.
            Assert.Equal(3, SpeedTest.TrimmedMean(new List<double> { 1, 2, 3, 4, 5 }));
            Assert.Equal(0, SpeedTest.TrimmedMean(new List<double>()));
        }
    }
}
