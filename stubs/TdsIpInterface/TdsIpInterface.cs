// A plain stand-in for the TDS-IP interface, a device that is not here. It listens on 127.0.0.1,
// reads the frames that Cyladex.Tds_Port writes (0x02, length, payload, 8-bit sum), acknowledges
// each good one with 0x0D and does the device's work from what it receives: it prints display
// messages, keeps set values, answers gets and sends reports. It is not the device's firmware.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TdsIpInterface
{
    public class Device
    {
        private readonly TcpListener listener;
        private readonly TextWriter output;
        private readonly List<Socket> clients = new List<Socket>();
        private readonly Dictionary<int, byte> values = new Dictionary<int, byte>();
        private readonly bool[] reporting = new bool[256];

        public Device(int port, TextWriter output)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            this.output = output;
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public static void Main(string[] args)
        {
            Device device = new Device(args.Length > 0 ? int.Parse(args[0]) : 55957, Console.Out);
            device.Start();
            Console.WriteLine("TDS-IP interface stand-in listening on 127.0.0.1:" + device.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops listening and closes every connection, as a device that is switched off.
        /// </summary>
        public void Stop()
        {
            listener.Stop();
            lock (clients)
            {
                foreach (Socket client in clients)
                {
                    client.Close();
                }
                clients.Clear();
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    Socket client = listener.AcceptSocket();
                    lock (clients)
                    {
                        clients.Add(client);
                    }
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // The listener was stopped.
            }
        }

        private void Serve(Socket client)
        {
            try
            {
                Stream stream = new NetworkStream(client);
                int start;
                while ((start = stream.ReadByte()) >= 0)
                {
                    // Bytes outside a frame are skipped until the next start byte.
                    if (start != 0x02)
                    {
                        continue;
                    }
                    int length = stream.ReadByte();
                    if (length < 2)
                    {
                        continue;
                    }
                    byte[] frame = new byte[length + 1];
                    frame[0] = 0x02;
                    frame[1] = (byte)length;
                    for (int i = 2; i <= length; i++)
                    {
                        int b = stream.ReadByte();
                        if (b < 0)
                        {
                            return;
                        }
                        frame[i] = (byte)b;
                    }
                    if (Sum(frame, length) != frame[length])
                    {
                        output.WriteLine("checksum wrong: frame dropped");
                        continue;
                    }
                    Send(client, new byte[] { 0x0D });
                    byte[] payload = new byte[length - 2];
                    Array.Copy(frame, 2, payload, 0, payload.Length);
                    Handle(client, payload);
                }
            }
            catch (Exception)
            {
                // The connection was closed.
            }
            finally
            {
                lock (clients)
                {
                    clients.Remove(client);
                }
                client.Close();
            }
        }

        private void Handle(Socket client, byte[] p)
        {
            switch (p[0])
            {
                case 3:
                    reporting[p[1]] = p[2] != 0;
                    output.WriteLine("report function {0}: {1}", p[1], p[2] != 0 ? "on" : "off");
                    if (p[1] == 255)
                    {
                        // The log text, then five bytes that Tds_Port.OnLogReport passes over.
                        byte[] log = Encoding.ASCII.GetBytes("IC," + p[2] + "\0\0\0\0\0");
                        byte[] payload = new byte[log.Length + 1];
                        payload[0] = 0x0C;
                        log.CopyTo(payload, 1);
                        Send(client, Frame(payload));
                    }
                    break;
                case 4:
                    DisplayMessage(p);
                    break;
                case 6:
                    byte value;
                    lock (values)
                    {
                        values.TryGetValue(Key(p), out value);
                    }
                    output.WriteLine("get central {0} function {1} number {2}: {3}", p[1], p[2], (p[3] << 8) | p[4], value);
                    Send(client, Report(p, value));
                    break;
                case 7:
                    lock (values)
                    {
                        values[Key(p)] = p[5];
                    }
                    output.WriteLine("set central {0} function {1} number {2}: {3}", p[1], p[2], (p[3] << 8) | p[4], p[5]);
                    if (reporting[p[2]])
                    {
                        Socket[] all;
                        lock (clients)
                        {
                            all = clients.ToArray();
                        }
                        foreach (Socket other in all)
                        {
                            Send(other, Report(p, p[5]));
                        }
                    }
                    break;
                case 11:
                    output.WriteLine("keep-alive");
                    break;
            }
        }

        /// <summary>
        /// Shows a display message (command 4) as each addressed panel would: central, bus numbers,
        /// interface addresses, message flag, ASCII flag, two lines of 16 bytes and the beeps.
        /// </summary>
        private void DisplayMessage(byte[] p)
        {
            int count = (p.Length - 37) / 2;
            int flags = 2 + 2 * count;
            Encoding encoding = p[flags + 1] == 1 ? Encoding.ASCII : Encoding.Unicode;
            string line1 = encoding.GetString(p, flags + 2, 16);
            string line2 = encoding.GetString(p, flags + 18, 16);
            for (int i = 0; i < count; i++)
            {
                output.WriteLine("display bus {0} address {1}: [{2}] [{3}] message {4} beeps {5}",
                    p[2 + i], p[2 + count + i], line1, line2, p[flags], p[flags + 34]);
            }
        }

        private static int Key(byte[] p)
        {
            return (p[1] << 24) | (p[2] << 16) | (p[3] << 8) | p[4];
        }

        /// <summary>
        /// A report frame (0x10) as Tds_Port.OnExtReport reads it: central, function, number
        /// big-endian, one byte, then the value.
        /// </summary>
        private static byte[] Report(byte[] p, byte value)
        {
            return Frame(new byte[] { 0x10, p[1], p[2], p[3], p[4], 0, value });
        }

        private static byte[] Frame(byte[] payload)
        {
            byte[] frame = new byte[payload.Length + 3];
            frame[0] = 0x02;
            frame[1] = (byte)(payload.Length + 2);
            payload.CopyTo(frame, 2);
            frame[frame.Length - 1] = Sum(frame, frame.Length - 1);
            return frame;
        }

        /// <summary>
        /// The 8-bit sum of the first count bytes: a frame's checksum.
        /// </summary>
        private static byte Sum(byte[] frame, int count)
        {
            byte sum = 0;
            for (int i = 0; i < count; i++)
            {
                sum += frame[i];
            }
            return sum;
        }

        private static void Send(Socket client, byte[] bytes)
        {
            lock (client)
            {
                client.Send(bytes);
            }
        }
    }
}
