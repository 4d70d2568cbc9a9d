// Stand-in for System.IO.Ports.SerialPort, compiled in where the program is built on a system other
// than Windows: Mono's SerialPort on Linux never raises DataReceived, and its Open() fails on a
// pseudo-terminal. Inside the namespace DP40_FirmUpdater this class is found before System.IO.Ports'.
// It opens the device file twice (Mono's FileStream shares one buffer between reading and writing),
// reads it on a thread of its own and raises DataReceived on another one, one call at a time, so that
// a handler's ReadLine can wait for the rest of its line.
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace DP40_FirmUpdater
{
    class SerialPort
    {
        private readonly string m_port_name;

        private readonly StringBuilder m_received = new StringBuilder();

        private FileStream m_stream;

        private bool m_unannounced;

        public string NewLine { get; set; } = "\n";

        public Handshake Handshake { get; set; }

        public bool IsOpen => m_stream != null;

        public event SerialDataReceivedEventHandler DataReceived;

        /// <summary>
        /// Baud rate, parity, data bits and stop bits are ignored here, unlike System.IO.Ports,
        /// which applies them on Open.
        /// </summary>
        public SerialPort(string port_name, int baud_rate, Parity parity, int data_bits, StopBits stop_bits)
        {
            m_port_name = port_name;
        }

        public void Open()
        {
            var stream = new FileStream(m_port_name, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            var reader = new FileStream(m_port_name, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            m_stream = stream;
            new Thread(() => Receive(stream, reader)) { IsBackground = true }.Start();
            new Thread(() => Announce(stream)) { IsBackground = true }.Start();
        }

        public void Close()
        {
            var stream = m_stream;
            m_stream = null;
            lock (m_received)
            {
                Monitor.PulseAll(m_received);
            }
            stream?.Dispose();
        }

        /// <summary>
        /// On a closed port this throws NullReferenceException, unlike System.IO.Ports, which
        /// throws InvalidOperationException.
        /// </summary>
        public void Write(string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            m_stream.Write(bytes, 0, bytes.Length);
            m_stream.Flush();
        }

        public string ReadLine()
        {
            lock (m_received)
            {
                int end;
                while ((end = m_received.ToString().IndexOf(NewLine)) < 0)
                {
                    if (m_stream == null)
                    {
                        throw new IOException("The port is closed.");
                    }
                    Monitor.Wait(m_received);
                }
                var line = m_received.ToString(0, end);
                m_received.Remove(0, end + NewLine.Length);
                return line;
            }
        }

        private void Receive(FileStream stream, FileStream reader)
        {
            var buffer = new byte[4096];
            try
            {
                int count;
                while ((count = reader.Read(buffer, 0, buffer.Length)) > 0 && m_stream == stream)
                {
                    lock (m_received)
                    {
                        m_received.Append(Encoding.ASCII.GetString(buffer, 0, count));
                        m_unannounced = true;
                        Monitor.PulseAll(m_received);
                    }
                }
            }
            catch (IOException)
            {
            }
            reader.Dispose();
            if (m_stream == stream)
            {
                Close();
            }
        }

        private void Announce(FileStream stream)
        {
            while (true)
            {
                lock (m_received)
                {
                    while (!m_unannounced)
                    {
                        if (m_stream != stream)
                        {
                            return;
                        }
                        Monitor.Wait(m_received);
                    }
                    m_unannounced = false;
                }
                DataReceived?.Invoke(this, null);
            }
        }
    }
}
