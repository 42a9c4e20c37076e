// Stand-in for the maker's DHTools library (not to be had here): the serial and TCP channels that
// CMeterDataDeal sends its frames through, written from their callers on System.IO.Ports and
// System.Net.Sockets.
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Net.Sockets;

namespace DHTools
{
    /// <summary>
    /// A serial port (Modbus RTU and M-Bus).
    /// </summary>
    public class CSerial
    {
        private readonly SerialPort m_Port;

        public CSerial(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            m_Port = new SerialPort(portName, baudRate, parity, dataBits, stopBits);
        }

        public void Open()
        {
            m_Port.Open();
        }

        public void Close()
        {
            m_Port.Close();
        }

        /// <summary>
        /// Writes the frame and reads the reply into rev until rev is full or the line stays quiet
        /// for timeoutMs; returns how many bytes came.
        /// </summary>
        public int SendCommand(byte[] buf, ref byte[] rev, int timeoutMs)
        {
            m_Port.DiscardInBuffer();
            m_Port.Write(buf, 0, buf.Length);
            return ReadReply(rev, timeoutMs, (b, offset, size) =>
                m_Port.BytesToRead > 0 ? m_Port.Read(b, offset, Math.Min(size, m_Port.BytesToRead)) : 0);
        }

        /// <summary>
        /// Reads into rev until it is full, the line stays quiet for timeoutMs or read reports the
        /// line closed (-1); read returns 0 while nothing is waiting.
        /// </summary>
        internal static int ReadReply(byte[] rev, int timeoutMs, Func<byte[], int, int, int> read)
        {
            int count = 0;
            Stopwatch quiet = Stopwatch.StartNew();
            while (count < rev.Length && quiet.ElapsedMilliseconds < timeoutMs)
            {
                int n = read(rev, count, rev.Length - count);
                if (n < 0)
                    break;
                if (n > 0)
                {
                    count += n;
                    quiet.Restart();
                }
                else
                {
                    System.Threading.Thread.Sleep(1);
                }
            }
            return count;
        }

        public int SendMbusReadCommand(byte[] buf, ref byte[] rev, int timeoutMs)
        {
            return SendCommand(buf, ref rev, timeoutMs);
        }
    }

    /// <summary>
    /// A Modbus TCP connection.
    /// </summary>
    public class CSocket
    {
        private readonly string m_Host;
        private readonly int m_Port;
        private TcpClient m_Client;

        public CSocket(string host, int port)
        {
            m_Host = host;
            m_Port = port;
        }

        public void Open()
        {
            m_Client = new TcpClient();
            m_Client.Connect(m_Host, m_Port);
        }

        public void Close()
        {
            if (m_Client != null)
                m_Client.Close();
            m_Client = null;
        }

        /// <summary>
        /// Sends the frame and reads the reply into rev until rev is full or no byte comes for
        /// timeoutMs; returns how many bytes came.
        /// </summary>
        public int SendCommand(byte[] buf, ref byte[] rev, int timeoutMs)
        {
            Socket socket = m_Client.Client;
            while (socket.Available > 0)
                socket.Receive(new byte[socket.Available]);
            socket.Send(buf);
            return CSerial.ReadReply(rev, timeoutMs, (b, offset, size) =>
            {
                if (!socket.Poll(0, SelectMode.SelectRead))
                    return 0;
                int n = socket.Receive(b, offset, size, SocketFlags.None);
                return n > 0 ? n : -1;
            });
        }

        public int SendCommand_NoAck(byte[] buf, int timeoutMs)
        {
            m_Client.Client.SendTimeout = timeoutMs;
            return m_Client.Client.Send(buf);
        }
    }
}
