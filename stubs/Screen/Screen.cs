// Stand-in for the cooler's LCD screen (the Android app behind "adb forward"), which is a
// device and is not rebuilt. It listens on 127.0.0.1 at a port, reads each frame of the
// ADBFileHelper format (AA F5, length, serial, command, payload, checksum) by its length
// field (the display frame 0x35 by its entries), checks the checksum with the programs' own
// DataHandle.CheckSum, records the decoded frame
// and answers with at most 8 bytes: "0" to the time command 0x36, "OK" (first byte not 0xDE)
// to the sensor frame 0x15, the version settings to 0x2E/0x33, "ERR" to a bad checksum and
// "OK" to the rest.
// Run as a program: Screen <SysInfo.xml>, which reads ServerPort from that file (either
// program's format) and prints each frame. Settings: SCREEN_VERSION (0x2E, default "1") and
// SCREEN_OTA_VERSION (0x33, default "1").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Base;

namespace ScreenStandIn
{
    public class Frame
    {
        public byte Command;
        public byte Serial;
        public int Length;
        public byte[] Payload;
        public bool SumOk;

        public override string ToString()
        {
            return string.Format("cmd {0:X2} serial {1} len {2} sum {3} payload {4}", Command, Serial, Length, SumOk ? "ok" : "BAD", DataHandle.ByteArrayToHexString(Payload));
        }
    }

    public class Screen : IDisposable
    {
        private readonly TcpListener listener;
        private readonly List<Frame> frames = new List<Frame>();
        private readonly List<Socket> clients = new List<Socket>();
        public event Action<Frame> Received;

        public Screen(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>Every frame received so far, in order.</summary>
        public List<Frame> Frames
        {
            get { lock (frames) return frames.ToList(); }
        }

        public static int ServerPort(string sysInfoFile)
        {
            XElement info = XDocument.Load(sysInfoFile).Root.Elements()
                .First(e => (string)(e.Attribute("key") ?? e.Attribute("Name")) == "ServerPort");
            return int.Parse((string)(info.Attribute("value") ?? info.Attribute("Value")));
        }

        public static void Main(string[] args)
        {
            using (var screen = new Screen(ServerPort(args[0])))
            {
                screen.Received += f => Console.WriteLine(f);
                Console.WriteLine("Screen stand-in on 127.0.0.1:" + ServerPort(args[0]));
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            listener.Stop();
            lock (clients)
                clients.ForEach(c => c.Close());
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    Socket client = listener.AcceptSocket();
                    lock (clients)
                        clients.Add(client);
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        private void Serve(Socket client)
        {
            using (var stream = new NetworkStream(client, true))
            {
                try
                {
                    while (true)
                    {
                        var data = new List<byte>(Read(stream, 6));
                        if (data[0] != 0xAA || data[1] != 0xF5)
                            continue;
                        int length = BitConverter.ToUInt16(data.ToArray(), 2);
                        byte command = data[5];
                        if (command == 0x35)
                            data.AddRange(ReadDisplayData(stream));
                        else
                            data.AddRange(Read(stream, length - 2));
                        byte[] bytes = data.ToArray();
                        var frame = new Frame
                        {
                            Command = command,
                            Serial = bytes[4],
                            Length = length,
                            Payload = bytes.Skip(6).Take(bytes.Length - 7).ToArray(),
                            SumOk = DataHandle.CheckSum(bytes, bytes.Length - 1, 0) == bytes[bytes.Length - 1]
                        };
                        lock (frames) frames.Add(frame);
                        Received?.Invoke(frame);
                        byte[] reply = Encoding.ASCII.GetBytes(Reply(frame));
                        stream.Write(reply, 0, reply.Length);
                    }
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            }
        }


        /// <summary>0x35: count, project, count × (type, data, unit or 25-byte text), name, colours, angle, sum.</summary>
        private static IEnumerable<byte> ReadDisplayData(Stream stream)
        {
            var data = new List<byte>(Read(stream, 2));
            for (int i = 0; i < data[0]; i++)
            {
                byte[] type = Read(stream, 1);
                data.AddRange(type);
                data.AddRange(Read(stream, type[0] == 18 ? 27 : 5));
            }
            data.AddRange(Read(stream, 32 + 6 + 6 + 2 + 1));
            return data;
        }

        private static string Reply(Frame frame)
        {
            if (!frame.SumOk)
                return "ERR";
            switch (frame.Command)
            {
                case 0x36: return "0";
                case 0x2E: return Environment.GetEnvironmentVariable("SCREEN_VERSION") ?? "1";
                case 0x33: return Environment.GetEnvironmentVariable("SCREEN_OTA_VERSION") ?? "1";
                default: return "OK";
            }
        }

        private static byte[] Read(Stream stream, int count)
        {
            var buffer = new byte[count];
            int done = 0;
            while (done < count)
            {
                int n = stream.Read(buffer, done, count - done);
                if (n == 0)
                    throw new EndOfStreamException();
                done += n;
            }
            return buffer;
        }
    }
}
