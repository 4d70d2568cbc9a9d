/*
 * Finds the instrument's serial ports through WMI and runs request-reply exchanges over an open
 * port. Send writes a request and completes a task with the first line read after data arrives.
 * SendSync blocks on that task, so each caller waits for one reply before the next request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Threading.Tasks;

namespace DP40_FirmUpdater
{
    class InstrumentSerialPort : IDisposable
    {
        public static IEnumerable<string> SearchInstrumnets()
        {
            // The query keeps only ports whose PnP device ID contains the fixed ID pattern. It
            // yields their DeviceID values, which are the port names passed to the constructor.
            var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_SerialPort WHERE PnPDeviceID LIKE \"%VID_132B&PID_210D%\"");
            return searcher.Get()
                .Cast<ManagementObject>()
                .Select(serial_port => serial_port.GetPropertyValue("DeviceID"))
                .Cast<string>();
        }

        private SerialPort SerialPort { get; set; }

        private TaskCompletionSource<string> Tcs { get; set; }

        public InstrumentSerialPort(string port_name)
        {
            SerialPort = CreateSerialPort(port_name);
        }

        public void Open()
        {
            if (SerialPort.IsOpen)
            {
                return;
            }

            SerialPort.Open();
        }

        public void Dispose()
        {
            if (SerialPort.IsOpen)
            {
                try
                {
                    SerialPort.Close();
                }
                catch (IOException)
                {
                }
            }
        }

        public async Task<string> SendAsync(string request)
        {
            return await Send(request);
        }

        public string SendSync(string request)
        {
            return Send(request).Result;
        }

        private Task<string> Send(string request)
        {
            Tcs = new TaskCompletionSource<string>();

            if (!SerialPort.IsOpen)
            {
                // A closed port yields a text reply instead of an exception, and no Command branch
                // accepts that text as success.
                Tcs.SetResult("PortClosed.");
                return Tcs.Task;
            }

            SerialDataReceivedEventHandler handler = null;
            // The handler reads up to the next carriage return, detaches itself so it fires for
            // one reply only, and completes the task. DataReceived is raised on a thread other
            // than the caller's.
            handler = (sender, _) =>
            {
                var response = (sender as SerialPort).ReadLine();
                SerialPort.DataReceived -= handler;
                Tcs.TrySetResult(response);
            };

            SerialPort.DataReceived += handler;
            SerialPort.Write(request);
            return Tcs.Task;
        }

        SerialPort CreateSerialPort(string port_name)
        {
            return new SerialPort(port_name, 9600, Parity.None, 8, StopBits.One)
            {
                NewLine = "\r",
                Handshake = Handshake.None,
            };
        }
    }
}
