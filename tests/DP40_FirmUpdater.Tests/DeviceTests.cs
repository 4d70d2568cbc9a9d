/*
 * xUnit tests that drive InstrumentSerialPort, Instrument and Command against dp40_sim.py, a
 * Python device simulator that each test starts as a child process. Every test instance points
 * WMI_REPOSITORY at a fresh folder. The simulator registers its port there, so the port search
 * finds only that port. Simulator queues the process's output lines, and WaitFor consumes them in
 * order. Tests can therefore check both the program's results and what the device logged. Dispose
 * stops the simulator, then removes the folder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace DP40_FirmUpdater.Tests
{
    /// <summary>The program's own classes against the device stand-in (stubs/dp40_sim.py).</summary>
    public class DeviceTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so the Guid gives each test its own registry
        /// folder.
        /// </summary>
        private readonly string m_wmi_folder = Path.Combine(Path.GetTempPath(), "dp40_tests_" + Guid.NewGuid().ToString("N"));

        private Simulator m_simulator;

        public DeviceTests()
        {
            // Set before any Start, so the simulator inherits it through Process.Start, and the
            // in-process WMI lookup reads it too.
            Environment.SetEnvironmentVariable("WMI_REPOSITORY", m_wmi_folder);
        }

        public void Dispose()
        {
            // The simulator is stopped before the folder it registered its port in is deleted.
            m_simulator.Dispose();
            Directory.Delete(m_wmi_folder, true);
        }

        [Fact]
        public void FindsTheInstrumentAndOpensItsPort()
        {
            var port_name = Start().PortName;
            // The search must return exactly the one port the simulator registered.
            Assert.Equal(new[] { port_name }, InstrumentSerialPort.SearchInstrumnets());
            using (var serial_port = new InstrumentSerialPort(port_name))
            {
                serial_port.Open();
                Assert.Equal("OK00,NORMAL", serial_port.SendSync("opm\r"));
            }
        }

        [Fact]
        public void ConnectReadsSerialNoAndVersion()
        {
            Start("--serial", "12345678", "--version", "Ver.1.01.0002");
            using (var instrument = OpenInstrument())
            {
                Assert.True(instrument.Connect());
                Assert.True(instrument.Dp40);
                Assert.False(instrument.BootMode);
                Assert.Equal("12345678", instrument.SerialNo);
                Assert.Equal("Ver.1.01.0002", instrument.FirmwareVersion);
            }
        }

        [Fact]
        public void ConnectToTheBootLoaderGivesBootMode()
        {
            Start("--boot");
            using (var instrument = OpenInstrument())
            {
                Assert.True(instrument.Connect());
                Assert.True(instrument.BootMode);
                // The boot loader reports a text that is not a Ver.x.y.z string.
                Assert.Equal("(Running on Boot)", instrument.FirmwareVersion);
            }
        }

        [Fact]
        public void AnotherVariationIsNotDp40()
        {
            Start("--variation", "00200");
            using (var instrument = OpenInstrument())
            {
                Assert.True(instrument.Connect());
                Assert.False(instrument.Dp40);
            }
        }

        [Fact]
        public void UpdatesTheFirmwareThroughTheBootLoader()
        {
            // Two sessions are needed. The first switches the device to its boot loader and closes
            // the port, and WaitFor holds off reopening until the simulator says it has switched.
            var simulator = Start();
            using (var instrument = OpenInstrument())
            {
                Assert.True(instrument.Connect());
                Assert.True(instrument.IsBatteryDriven(out var is_battery));
                Assert.False(is_battery);
                Assert.True(instrument.EnterBootMode());
            }
            simulator.WaitFor("(boot loader)");
            var program = new ProgramData();
            var progress = new Reports();
            using (var instrument = OpenInstrument())
            {
                Assert.True(instrument.UpdateFirmware(progress, program));
            }
            // Progress is cumulative. For the 2112-byte image, the 2048-byte chunk reports 2048,
            // and the 64-byte remainder reports 2112.
            Assert.Equal(new[] { 2048, program.ByteCount }, progress.Values);
            // The simulator confirms the byte count and checksum it received.
            Assert.Equal($"image received: {program.ByteCount} bytes (pui: {program.ByteCount}), checksum matches", simulator.WaitFor("image received"));
            simulator.WaitFor("rbt -> OK00");
        }

        [Fact]
        public void BatteryPowerIsReported()
        {
            Start("--battery");
            using (var instrument = OpenInstrument())
            {
                Assert.True(instrument.Connect());
                Assert.True(instrument.IsBatteryDriven(out var is_battery));
                Assert.True(is_battery);
            }
        }

        [Fact]
        public void UpdateModeIsRefusedWithoutTheJigCommand()
        {
            // Only the remote command precedes upd here, and the simulator answers ER00.
            var simulator = Start();
            using (var serial_port = new InstrumentSerialPort(InstrumentSerialPort.SearchInstrumnets().Single()))
            {
                serial_port.Open();
                Command.CreateRemoteCommand(true).Execute(serial_port);
                var command = Command.CreateUpdateModeInCommand();
                command.Execute(serial_port);
                Assert.False(command.IsSuccess);
            }
            simulator.WaitFor("upd -> ER00");
        }

        [Fact]
        public void DisconnectLeavesRemoteMode()
        {
            var simulator = Start();
            using (var instrument = OpenInstrument())
            {
                Assert.True(instrument.Connect());
                instrument.Disconnect();
            }
            // Disconnect sends COM,0 to leave remote mode, which the simulator acknowledges.
            simulator.WaitFor("COM,0 -> OK00");
        }

        private Simulator Start(params string[] options)
        {
            // Kept so Dispose can stop it.
            m_simulator = new Simulator(options);
            return m_simulator;
        }

        private static Instrument OpenInstrument()
        {
            // Single throws unless exactly one instrument port is found.
            var serial_port = new InstrumentSerialPort(InstrumentSerialPort.SearchInstrumnets().Single());
            serial_port.Open();
            return new Instrument(serial_port);
        }

        private class Reports : IProgress<int>
        {
            /// <summary>
            /// Records each reported value in call order.
            /// </summary>
            public List<int> Values { get; } = new List<int>();

            public void Report(int value) => Values.Add(value);
        }

        private class Simulator : IDisposable
        {
            private readonly Process m_process;

            private readonly BlockingCollection<string> m_lines = new BlockingCollection<string>();

            public string PortName { get; }

            public Simulator(string[] options)
            {
                // The script is looked up next to the test assembly.
                var script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dp40_sim.py");
                // -u turns off Python's output buffering, which otherwise holds piped stdout back
                // so WaitFor would time out.
                m_process = Process.Start(new ProcessStartInfo("python3", $"-u {script} {string.Join(" ", options)}")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                });
                // A null Data marks the end of the output and is not queued.
                m_process.OutputDataReceived += (_, e) => { if (e.Data != null) m_lines.Add(e.Data); };
                m_process.BeginOutputReadLine();
                // The first line containing "port " gives its second space-separated word, e.g.
                // "port X" yields X.
                PortName = WaitFor("port ").Split(' ')[1];
            }

            public string WaitFor(string text)
            {
                // Each take waits up to 10 s for the next line. Lines without the text are dropped
                // for good, so later WaitFor calls see only later output.
                while (m_lines.TryTake(out var line, TimeSpan.FromSeconds(10)))
                {
                    if (line.Contains(text))
                    {
                        return line;
                    }
                }
                throw new TimeoutException($"The device stand-in printed no \"{text}\".");
            }

            public void Dispose()
            {
                // WaitForExit ensures the process is gone before the folder is deleted.
                m_process.Kill();
                m_process.WaitForExit();
            }
        }
    }
}
