/*
 * Drives the live sensors from a machine description. Topology.Read turns topology.txt into
 * performance and efficiency cores. LiveMonitor polls the WMI processor and thermal counters into
 * a LiveState guarded by its Sync lock, and the report text reads that state for its per-core and
 * temperature lines. A second monitor runs a GPU tool that never exits, to show that the poll
 * still completes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace AtlasNebula.Tests
{
    public class LiveTests
    {
        [Fact]
        public void Topology_ReadsPerformanceAndEfficientCores()
        {
            using (Machine m = new Machine())
            {
                // Each line gives a core class, 1 for performance and 0 for efficiency, followed
                // by its logical processors. The # line is skipped, and each kind is numbered from
                // 1.
                m.File("topology.txt", "# class, logical processors\n1 0,0 0,1\n1 0,2 0,3\n0 0,4\n0 0,5\n0 0,6\n");
                var cores = Topology.Read();
                Assert.Equal(new[] { "P1", "P2", "E1", "E2", "E3" }, cores.Select(c => c.Kind + c.Index));
                Assert.Equal(new[] { "0,2", "0,3" }, cores[1].Logical);
                Assert.Equal(new[] { "0,6" }, cores[4].Logical);
            }
        }

        [Fact]
        public void OnePoll_FillsLiveState_ThatTheReportTextReads()
        {
            using (Machine m = Machine.Laptop())
            {
                m.File("topology.txt", "1 0,0 0,1\n0 0,2\n")
                 .Wmi("Win32_PerfFormattedData_Counters_ProcessorInformation",
                      "Name = _Total\nPercentProcessorUtility : uint64 = 30\n\n" +
                      "Name = 0,0\nPercentProcessorUtility : uint64 = 40\nPercentProcessorPerformance : uint64 = 150\nProcessorFrequency : uint32 = 2400\n\n" +
                      "Name = 0,1\nPercentProcessorUtility : uint64 = 60\nPercentProcessorPerformance : uint64 = 150\nProcessorFrequency : uint32 = 2400\n\n" +
                      "Name = 0,2\nPercentProcessorUtility : uint64 = 120\n")
                 .Wmi("Win32_PerfFormattedData_Counters_ThermalZoneInformation", "Name = \\_TZ.CPUZ\nHighPrecisionTemperature : uint32 = 3432");
                Report r = Collector.Scan(k => { });
                LiveMonitor mon = new LiveMonitor(null);
                mon.Start();
                // Waits up to 5 s (50 × 100 ms) for the first poll, which sets Updated.
                for (int i = 0; i < 50 && mon.State.Updated == default(DateTime); i++) Thread.Sleep(100);
                mon.Stop();
                // Reads under Sync because the poll thread writes to these same dictionaries.
                lock (mon.State.Sync)
                {
                    Assert.Equal(30, mon.State.TotalLoad);
                    Assert.Equal(100, mon.State.Load["0,2"]);          // clamped
                    // A performance of 150% on a 2400 MHz clock gives 2400 × 1.5 = 3600 MHz.
                    Assert.Equal(3600, mon.State.Mhz["0,0"]);
                    // 3432 tenths of a kelvin is 343.2 K, or 70.05 °C. Thermal zones are keyed
                    // with a "zone:" prefix.
                    Assert.Equal(70.05, mon.State.Temps["zone:\\_TZ.CPUZ"], 2);
                }
                string text = r.Localized().ToText(true, null, mon.State);
                // P1 holds 0,0 and 0,1, so its load is the mean of 40 and 60, which is 50%.
                Assert.Contains("  P1:     50% · 3.60 GHz", text);
                Assert.Contains("  E1:     100%", text);
                Assert.Contains(Loc.T("tz_cpu") + ":", text);
                Assert.Contains("70 °C", text);

                // A GPU tool that never closes its output is killed after 4 s, and the poll goes on.
                string tool = Path.Combine(m.Root, "nvidia-smi.exe");
                m.File("nvidia-smi.exe", "#!/bin/sh\nexec sleep 60\n");
                // The tool is a shell script made executable with chmod, so this part expects a
                // Unix-like host.
                Process.Start("chmod", "+x \"" + tool + "\"").WaitForExit();
                mon = new LiveMonitor(tool);
                mon.Start();
                // Allows up to 10 s, which is more than the 4 s limit on the tool.
                for (int i = 0; i < 100 && mon.State.Updated == default(DateTime); i++) Thread.Sleep(100);
                mon.Stop();
                Assert.NotEqual(default(DateTime), mon.State.Updated);
            }
        }
    }
}
