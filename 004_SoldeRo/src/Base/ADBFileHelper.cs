/*
 * Builds binary command frames for a screen device and exchanges them over one shared TCP socket
 * to a local port; a few methods drive the device through ADB shell commands instead. Every frame
 * starts with bytes 0xAA 0xF5, a 2-byte length in machine order, a serial byte and a command byte,
 * followed by the payload and a checksum byte. Most setters send only while
 * StaticConfig.IsConnection is true, through sendData, which connects lazily and reads an 8-byte
 * reply. The sensor frames go through sendOperationData instead, which can set that flag to false.
 * All send methods share the static _sock, and StopRunADB closing it makes the next send open a
 * new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Base;
using SoldeRo.Model;

namespace SoldeRo.Base
{
    public partial class ADBFileHelper
    {
        public static int port = Convert.ToInt32(XmlHelper.GetServerPort());

        /// <summary>
        /// The single connection used by every send method; the connect-failure paths replace this
        /// instance with a new one, so callers must not keep a reference to it.
        /// </summary>
        public static Socket _sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        public static int ErrCount = 0;

        /// <summary>
        /// Sends one frame and returns whatever the first Receive puts into an 8-byte array.
        /// Connect errors are absorbed: after one close-and-reconnect attempt it sends only if the
        /// socket reports connected, so a dead link yields an all-zero array rather than an
        /// exception.
        /// </summary>
        public static byte[] sendData(byte[] cmd)
        {
            DateTime now;
            byte[] reply = new byte[8];
            try
            {
                // A refused connect throws out of this loop into the catch below instead of
                // spinning; after StopRunADB, Connect on the closed instance throws too and takes
                // the same path.
                while (!_sock.Connected)
                {
                    _sock.Connect(new IPEndPoint(IPAddress.Parse("127.0.0.1"), port));
                }
            }
            catch (Exception)
            {
                try
                {
                    // A socket whose connect failed cannot be reused for another connect, so it is
                    // closed and replaced before retrying, also when Shutdown throws on it.
                    try
                    {
                        _sock.Shutdown(SocketShutdown.Both);
                    }
                    finally
                    {
                        _sock.Close();
                        _sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        _sock.Connect(new IPEndPoint(IPAddress.Parse("127.0.0.1"), port));
                    }
                }
                catch (SocketException)
                {
                }
            }
            try
            {
                // If the retry above also failed, nothing is sent and the zeroed reply is
                // returned.
                if (_sock.Connected)
                {
                    // A receive that times out after 3000 ms throws, is logged below, and the
                    // method returns the reply array as it stands, all zeros if nothing arrived.
                    _sock.ReceiveTimeout = 3000;
                    now = DateTime.Now;
                    // cmd[5] is the command byte (0-1 header, 2-3 length, 4 serial, 5 command);
                    // the format prints the hex frame first and then that byte, so a brightness
                    // frame logs ending in ":7".
                    Console.WriteLine(now.ToString() + "  发送:" + string.Format("{1}:{0}", cmd[5], DataHandle.ByteArrayToHexString(cmd)));
                    LogHelper.Debug(string.Format("{1}:{0}", cmd[5], DataHandle.ByteArrayToHexString(cmd)));
                    _sock.Send(cmd);
                    // Receive returns once any bytes arrive, so a reply split across packets
                    // leaves trailing zeros, and bytes past eight stay queued for the next call's
                    // Receive.
                    _sock.Receive(reply);
                    now = DateTime.Now;
                    Console.WriteLine(now.ToString() + "  接收:" + DataHandle.ByteArrayToHexString(reply));
                    LogHelper.Debug("  接收:" + DataHandle.ByteArrayToHexString(reply));
                }
            }
            catch (Exception ex3)
            {
                LogHelper.Error("  接收:" + ex3.Message, ex3);
            }
            return reply;
        }

        /// <summary>
        /// Drains the socket in 8-byte reads: each completed read that returned data starts the
        /// next one, so the chain runs until the peer closes or the socket fails. The bytes read
        /// are not passed anywhere.
        /// </summary>
        public static void AsynRecive(Socket socket)
        {
            byte[] buffer = new byte[8];
            try
            {
                socket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, ar =>
                {
                    // A closed socket throws here and a closed peer reads 0 bytes; both end the loop.
                    try
                    {
                        if (socket.EndReceive(ar) > 0)
                            AsynRecive(socket);
                    }
                    catch (Exception)
                    {
                    }
                }, null);
            }
            catch (Exception ex)
            {
                // Reached when a read cannot be started, for example on a closed socket.
                LogHelper.Info("发送:" + ex.Message);
            }
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="cmd"></param>
        public static byte[] sendOperationData(byte[] cmd)
        {
            // 0xDE in every byte marks a missing reply; Receive overwrites from the start, so a
            // 3-byte answer leaves bytes 3 to 7 at 0xDE and a failed exchange returns all eight
            // untouched.
            var result = new byte[8] { 0xde, 0xde, 0xde, 0xde, 0xde, 0xde, 0xde, 0xde };
           
            try
            {

                // One connect attempt only, unlike the loop in sendData; a failure goes to the
                // catch below.
                if (!_sock.Connected)
                 {

                    _sock.Connect(new IPEndPoint(IPAddress.Parse("127.0.0.1"), port));

                 }
            }
            catch (Exception ex)
            {

                try
                {
                    // Shutdown on a socket that never connected throws, and that exception's
                    // message is tested below.
                    _sock.Shutdown(SocketShutdown.Both);
                }
                catch (Exception ex2)
                {

                    

                    // The match depends on the system producing exactly this localized message
                    // text. On a match, setters that check IsConnection stop sending, and the
                    // filler result is returned, after the finally below has already replaced the
                    // socket.
                    if (ex2.Message.Contains("由于套接字没有连接并且(当使用一个 sendto 调用发送数据报套接字时)没有提供地址，发送或接收数据的请求没有被接受"))
                    {

                        
                        StaticConfig.IsConnection = false;

                        return result;
                    }
                }
                finally
                {
                    // Runs on every exit from this catch, the early return included, so the next
                    // call starts with a fresh, unconnected socket.
                    _sock.Close();

                    _sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                }
              
            }
           
            // After a failed connect the replacement socket is not connected here, so Send throws,
            // this pass returns the 0xDE filler, and only the next call's connect check connects
            // it.
            try
            {

                        // A fresh socket has no timeout yet; a silent screen must not block the pass.
                        _sock.ReceiveTimeout = 3000;
                        _sock.Send(cmd);
                        _sock.Receive(result);
                        // Logs only after a completed exchange, so failed sends leave no console
                        // line.
                        Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss.fff][发送] ") + DataHandle.ByteArrayToHexString(cmd));

            }
            catch (Exception ex)
            {
                // Send failures and the 3000 ms receive timeout both end here and are dropped.
                string ss = ex.Message;


            }

            return result;
        }
        /// <summary>
        /// 关闭与屏幕的连接
        /// </summary>
        public static void StopRunADB()
        {
            try
            {
                // After Close, Connected is false and a later Connect on this instance throws,
                // which sends the send methods down their replace-the-socket path.
                _sock.Close();
            }
            catch (Exception ex)
            {
                LogHelper.Error("StopRunADB:" + ex.Message);
            }
        }

        /// <summary>
        /// Sends without reading a reply. A connect or send failure is logged and then the socket
        /// is replaced and reconnected; those reconnects sit outside any try, so a refused
        /// connection there throws to the caller.
        /// </summary>
        public static void sendOperationData_bak(byte[] cmd)
        {
            try
            {
                if (!_sock.Connected)
                {
                    _sock.Connect(new IPEndPoint(IPAddress.Parse("127.0.0.1"), port));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("  发送:" + ex.Message, ex);
                try
                {
                    _sock.Shutdown(SocketShutdown.Both);
                }
                catch (SocketException)
                {
                }
                _sock.Close();
                _sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                _sock.Connect(new IPEndPoint(IPAddress.Parse("127.0.0.1"), port));
            }
            try
            {
                _sock.Send(cmd);
                DateTime now = DateTime.Now;
                Console.WriteLine(now.ToString() + "  发送:" + string.Format("{1}:{0}", cmd[5], DataHandle.ByteArrayToHexString(cmd)));
                LogHelper.Debug(string.Format("{1}:{0}", cmd[5], DataHandle.ByteArrayToHexString(cmd)));
            }
            catch (Exception ex2)
            {
                LogHelper.Error("  发送:" + ex2.Message, ex2);
                _sock.Shutdown(SocketShutdown.Both);
                _sock.Close();
                _sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                _sock.Connect(new IPEndPoint(IPAddress.Parse("127.0.0.1"), port));
            }
        }

        /// <summary>
        /// Returns b + 1, so the usual call with 0 puts serial 1 in the frame; the callers' (byte)
        /// cast keeps the low 8 bits, e.g. number 300 gives 301, which goes out as 45.
        /// </summary>
        private static int NextSequence(int b)
        {
            int next = b + 1;
            if (b >= 65536)
            {
                b = 0;
            }
            return next;
        }

        /// <summary>
        /// Command 7 with a zero byte and the level, which the cast cuts to its low 8 bits (e.g.
        /// 300 sends 44); the reply is ignored.
        /// </summary>
        public static void Set_Brightness(int brightness)
        {
            List<byte> list = new List<byte>();
            list.Add(170);
            list.Add(245);
            // BitConverter uses machine byte order. On the x86/x64 Windows hosts this targets that
            // is little-endian, so 5 goes out as 05 00. It counts serial, command, 2 bytes, checksum.
            list.AddRange(BitConverter.GetBytes((ushort)5));
            list.Add((byte)NextSequence(0));
            list.Add(7);
            list.Add(0);
            list.Add((byte)brightness);
            // CheckSum runs over every byte appended so far, header included, and its result ends
            // the frame; every builder below finishes the same way.
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count, 0));
            if (StaticConfig.IsConnection)
            {
                sendData(list.ToArray());
            }
        }

        /// <summary>
        /// Sets brightness through an ADB shell command rather than the socket, without checking
        /// IsConnection, and reports success only when the command output contains "Success".
        /// </summary>
        public static bool Set_Brightness2(int brightness)
        {
            if (ADBHelper.SendAdbCmd(string.Format("shell dat shell setbrightness {0}", brightness)).ToString().Contains("Success"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same 74-length layout as Set_FanData, but with a zero where Set_FanData carries RamSize.
        /// It sends through sendOperationData without checking IsConnection and returns that reply,
        /// which is 0xDE filler when nothing came back.
        /// </summary>
        public static byte[] Set_FanData_org(int surfaceTemperature, int CoreTemperature, int packageTemperature, int voltage, int CpuPower, int CPUUsage, int cpuSpeed, int MemoryUsage, int gpuTemp, int gpuLoadrate, int gpuFrequency, int speed, int GPUXianCunUsed, int GPUXianCunFuZai, int GpuFuZai, int GpuVoltage, int GpuPower, int GpuFszs, int RamUsed, int CpuSbzs, int HddWenDu, int HddCapacity, int HDDUsed, int HDDCanUse, int HddUsedRate, int LanUploadSpeed, int LanDownloadSpeed, int RamAvailable)
        {
            List<byte> list = new List<byte>();
            list.Add(170);
            list.Add(245);
            // The 71 payload bytes are three temperatures (6), a 3-byte voltage, four readings
            // (8), 12 reserved zero bytes, three GPU readings (6), a zero and speed (4), and 16
            // further readings (32).
            list.AddRange(BitConverter.GetBytes((ushort)74));
            list.Add((byte)NextSequence(0));
            list.Add(21);
            // Each reading is cast to ushort, so it wraps modulo 65536 and a negative value wraps
            // as well, e.g. -1 sends FF FF.
            list.AddRange(BitConverter.GetBytes((ushort)surfaceTemperature));
            list.AddRange(BitConverter.GetBytes((ushort)CoreTemperature));
            list.AddRange(BitConverter.GetBytes((ushort)packageTemperature));
            // Voltage takes 3 bytes, least significant first: 70000 (0x011170) goes out as 70 11
            // 01, and bits above the 24th are dropped.
            list.Add((byte)(voltage & 0xFF));
            list.Add((byte)(voltage >> 8 & 0xFF));
            list.Add((byte)(voltage >> 16 & 0xFF));
            list.AddRange(BitConverter.GetBytes((ushort)CpuPower));
            list.AddRange(BitConverter.GetBytes((ushort)CPUUsage));
            list.AddRange(BitConverter.GetBytes((ushort)MemoryUsage));
            list.AddRange(BitConverter.GetBytes((ushort)cpuSpeed));
            list.AddRange(BitConverter.GetBytes((uint)0));
            list.AddRange(BitConverter.GetBytes((ushort)0));
            list.AddRange(BitConverter.GetBytes((ushort)0));
            list.AddRange(BitConverter.GetBytes((ushort)0));
            list.AddRange(BitConverter.GetBytes((ushort)0));
            list.AddRange(BitConverter.GetBytes((ushort)gpuTemp));
            list.AddRange(BitConverter.GetBytes((ushort)gpuLoadrate));
            list.AddRange(BitConverter.GetBytes((ushort)gpuFrequency));
            list.AddRange(BitConverter.GetBytes((ushort)0));
            list.AddRange(BitConverter.GetBytes((ushort)speed));
            list.AddRange(BitConverter.GetBytes((ushort)GPUXianCunUsed));
            list.AddRange(BitConverter.GetBytes((ushort)GPUXianCunFuZai));
            list.AddRange(BitConverter.GetBytes((ushort)GpuFuZai));
            list.AddRange(BitConverter.GetBytes((ushort)GpuVoltage));
            list.AddRange(BitConverter.GetBytes((ushort)GpuPower));
            list.AddRange(BitConverter.GetBytes((ushort)GpuFszs));
            list.AddRange(BitConverter.GetBytes((ushort)RamUsed));
            list.AddRange(BitConverter.GetBytes((ushort)CpuSbzs));
            list.AddRange(BitConverter.GetBytes((ushort)HddWenDu));
            list.AddRange(BitConverter.GetBytes((ushort)HddCapacity));
            list.AddRange(BitConverter.GetBytes((ushort)HDDUsed));
            list.AddRange(BitConverter.GetBytes((ushort)HDDCanUse));
            list.AddRange(BitConverter.GetBytes((ushort)HddUsedRate));
            list.AddRange(BitConverter.GetBytes((ushort)LanUploadSpeed));
            list.AddRange(BitConverter.GetBytes((ushort)LanDownloadSpeed));
            list.AddRange(BitConverter.GetBytes((ushort)RamAvailable));
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count, 0));
            return sendOperationData(list.ToArray());
        }

        /// <summary>
        /// Builds the command-21 sensor frame and returns the reply from sendOperationData. It
        /// sends even while IsConnection is false, and it is a caller of the path that sets that
        /// flag to false.
        /// </summary>
        public static byte[] Set_FanData(int surfaceTemperature, int CoreTemperature, int packageTemperature, int voltage, int CpuPower, int CPUUsage, int cpuSpeed, int RamSize, int MemoryUsage, int gpuTemp, int gpuLoadrate, int gpuFrequency, int speed, int GPUXianCunUsed, int GPUXianCunFuZai, int GpuFuZai, int GpuVoltage, int GpuPower, int GpuFszs, int RamUsed, int CpuSbzs, int HddWenDu, int HddCapacity, int HDDUsed, int HDDCanUse, int HddUsedRate, int LanUploadSpeed, int LanDownloadSpeed, int RamAvailable)
        {
            List<byte> list = new List<byte>();
            list.Add(170);
            list.Add(245);
            // Serial, command, 71 bytes of readings and the checksum.
            list.AddRange(BitConverter.GetBytes((ushort)74));
            list.Add((byte)NextSequence(0));
            list.Add(21);
            list.AddRange(BitConverter.GetBytes((ushort)surfaceTemperature));
            list.AddRange(BitConverter.GetBytes((ushort)CoreTemperature));
            list.AddRange(BitConverter.GetBytes((ushort)packageTemperature));
            list.Add((byte)(voltage & 0xFF));
            list.Add((byte)(voltage >> 8 & 0xFF));
            list.Add((byte)(voltage >> 16 & 0xFF));
            list.AddRange(BitConverter.GetBytes((ushort)CpuPower));
            list.AddRange(BitConverter.GetBytes((ushort)CPUUsage));
            // MemoryUsage is written before cpuSpeed, not in parameter order; the wire position,
            // not the parameter list, fixes the layout.
            list.AddRange(BitConverter.GetBytes((ushort)MemoryUsage));
            list.AddRange(BitConverter.GetBytes((ushort)cpuSpeed));
            list.AddRange(BitConverter.GetBytes((uint)0));
            list.AddRange(BitConverter.GetBytes((ushort)0));
            list.AddRange(BitConverter.GetBytes((ushort)0));
            list.AddRange(BitConverter.GetBytes((ushort)0));
            // RamSize fills the last reserved slot that Set_FanData_org leaves zero.
            list.AddRange(BitConverter.GetBytes((ushort)RamSize));
            list.AddRange(BitConverter.GetBytes((ushort)gpuTemp));
            list.AddRange(BitConverter.GetBytes((ushort)gpuLoadrate));
            list.AddRange(BitConverter.GetBytes((ushort)gpuFrequency));
            list.AddRange(BitConverter.GetBytes((ushort)0));
            list.AddRange(BitConverter.GetBytes((ushort)speed));
            list.AddRange(BitConverter.GetBytes((ushort)GPUXianCunUsed));
            list.AddRange(BitConverter.GetBytes((ushort)GPUXianCunFuZai));
            list.AddRange(BitConverter.GetBytes((ushort)GpuFuZai));
            list.AddRange(BitConverter.GetBytes((ushort)GpuVoltage));
            list.AddRange(BitConverter.GetBytes((ushort)GpuPower));
            list.AddRange(BitConverter.GetBytes((ushort)GpuFszs));
            list.AddRange(BitConverter.GetBytes((ushort)RamUsed));
            list.AddRange(BitConverter.GetBytes((ushort)CpuSbzs));
            list.AddRange(BitConverter.GetBytes((ushort)HddWenDu));
            list.AddRange(BitConverter.GetBytes((ushort)HddCapacity));
            list.AddRange(BitConverter.GetBytes((ushort)HDDUsed));
            list.AddRange(BitConverter.GetBytes((ushort)HDDCanUse));
            list.AddRange(BitConverter.GetBytes((ushort)HddUsedRate));
            list.AddRange(BitConverter.GetBytes((ushort)LanUploadSpeed));
            list.AddRange(BitConverter.GetBytes((ushort)LanDownloadSpeed));
            list.AddRange(BitConverter.GetBytes((ushort)RamAvailable));
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count, 0));
            return sendOperationData(list.ToArray());
        }

        /// <summary>
        /// A shorter, 42-length form of command 21 that ends after speed, giving 39 payload bytes.
        /// It is sent only while IsConnection holds, and the reply is discarded.
        /// </summary>
        public static void Set_FanData2(int surfaceTemperature, int CoreTemperature, int packageTemperature, int voltage, int CpuPower, int speed, int cpuFrequency, int CPUUsage, int MemoryUsage, int gpuTemp, int gpuLoadrate, int gpuFrequency)
        {
            List<byte> list = new List<byte>();
            list.Add(170);
            list.Add(245);
            list.AddRange(BitConverter.GetBytes((ushort)42));
            list.Add((byte)NextSequence(0));
            list.Add(21);
            list.AddRange(BitConverter.GetBytes((ushort)surfaceTemperature));
            list.AddRange(BitConverter.GetBytes((ushort)CoreTemperature));
            list.AddRange(BitConverter.GetBytes((ushort)packageTemperature));
            list.Add((byte)(voltage & 0xFF));
            list.Add((byte)(voltage >> 8 & 0xFF));
            list.Add((byte)(voltage >> 16 & 0xFF));
            list.AddRange(BitConverter.GetBytes((ushort)CpuPower));
            list.AddRange(BitConverter.GetBytes((ushort)CPUUsage));
            list.AddRange(BitConverter.GetBytes((ushort)MemoryUsage));
            list.AddRange(BitConverter.GetBytes((ushort)cpuFrequency));
            list.AddRange(BitConverter.GetBytes((uint)0));
            list.AddRange(BitConverter.GetBytes((ushort)0));
            list.AddRange(BitConverter.GetBytes((ushort)0));
            list.AddRange(BitConverter.GetBytes((ushort)0));
            list.AddRange(BitConverter.GetBytes((ushort)0));
            list.AddRange(BitConverter.GetBytes((ushort)gpuTemp));
            list.AddRange(BitConverter.GetBytes((ushort)gpuLoadrate));
            list.AddRange(BitConverter.GetBytes((ushort)gpuFrequency));
            list.AddRange(BitConverter.GetBytes((ushort)0));
            list.AddRange(BitConverter.GetBytes((ushort)speed));
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count, 0));
            if (StaticConfig.IsConnection)
            {
                sendOperationData(list.ToArray());
            }
        }

        /// <summary>
        /// Command 31 with the file name in a fixed 32-byte field; length 35 = serial, command, 32
        /// name bytes, checksum.
        /// </summary>
        public static void Set_ImageVideoOrDelete(string FileName)
        {
            List<byte> list = new List<byte>();
            list.Add(170);
            list.Add(245);
            list.AddRange(BitConverter.GetBytes((ushort)35));
            list.Add((byte)NextSequence(0));
            list.Add(31);
            byte[] nameBytes = Encoding.UTF8.GetBytes(FileName);
            // The limit is in UTF-8 bytes, not characters: eleven 3-byte Chinese characters (33
            // bytes) already exceed it, and the frame is then dropped without notice.
            if (nameBytes.Length > 32)
            {
                return;
            }
            list.AddRange(nameBytes);
            // Pads the name to the full 32 bytes, e.g. "a.mp4" gets 27 pad bytes.
            DataHandle.List_Add(list, 0, 32 - nameBytes.Length);
            byte value = DataHandle.CheckSum(list.ToArray(), list.Count, 0);
            list.Add(value);
            if (StaticConfig.IsConnection)
            {
                sendData(list.ToArray());
            }
        }

        /// <summary>
        /// Command 34: a type byte, a 2-byte value, a 3-byte unit and a 32-byte file name; 41 = 2 +
        /// 1 + 2 + 3 + 32 + 1.
        /// </summary>
        public static void Set_BackgroundImage(int type, int showData, string Unit, string FileName)
        {
            List<byte> list = new List<byte>();
            list.Add(170);
            list.Add(245);
            list.AddRange(BitConverter.GetBytes((ushort)41));
            list.Add((byte)NextSequence(0));
            list.Add(34);
            list.Add((byte)type);
            // showData is cast to ushort, so only 0 to 65535 arrives intact.
            list.AddRange(BitConverter.GetBytes((ushort)showData));
            byte[] unitBytes = Encoding.UTF8.GetBytes(Unit);
            // The unit is padded to 3 bytes when it fits in 3 UTF-8 bytes, else sent empty.
            if (unitBytes.Length <= 3)
            {
                list.AddRange(unitBytes);
                DataHandle.List_Add(list, 0, 3 - unitBytes.Length);
            }
            else
                DataHandle.List_Add(list, 0, 3);
            byte[] nameBytes = Encoding.UTF8.GetBytes(FileName);
            if (nameBytes.Length > 32)
            {
                return;
            }
            list.AddRange(nameBytes);
            DataHandle.List_Add(list, 0, 32 - nameBytes.Length);
            byte value = DataHandle.CheckSum(list.ToArray(), list.Count, 0);
            list.Add(value);
            if (StaticConfig.IsConnection)
            {
                sendData(list.ToArray());
            }
        }

        /// <summary>
        /// Same frame as the other overload, but the serial comes from number and the 8-byte reply
        /// is returned. Null means the name was over 32 bytes or IsConnection was false.
        /// </summary>
        public static byte[] Set_ImageVideoOrDelete(int number, string FileName)
        {
            List<byte> bytes = new List<byte>();
            bytes.Add(170);
            bytes.Add(245);
            bytes.AddRange(BitConverter.GetBytes((ushort)35));
            bytes.Add((byte)NextSequence(number));
            bytes.Add(31);
            byte[] nameBytes = Encoding.UTF8.GetBytes(FileName);
            if (nameBytes.Length > 32)
            {
                return null;
            }
            bytes.AddRange(nameBytes);
            DataHandle.List_Add(bytes, 0, 32 - nameBytes.Length);
            bytes.Add(DataHandle.CheckSum(bytes.ToArray(), bytes.Count, 0));
            if (!StaticConfig.IsConnection)
            {
                return null;
            }
            return sendData(bytes.ToArray());
        }

        /// <summary>
        /// Command 36 with one operation byte; length 4 = serial, command, operation, checksum.
        /// </summary>
        public static void Set_OpenOrCloseScreen(int operation)
        {
            List<byte> list = new List<byte>();
            list.Add(170);
            list.Add(245);
            list.AddRange(BitConverter.GetBytes((ushort)4));
            list.Add((byte)NextSequence(0));
            list.Add(36);
            list.Add((byte)operation);
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count, 0));
            if (StaticConfig.IsConnection)
            {
                sendData(list.ToArray());
            }
        }

        /// <summary>
        /// Same one-byte shape as Set_OpenOrCloseScreen, with command 38.
        /// </summary>
        public static void Set_VideoLoopMode(int operation)
        {
            List<byte> list = new List<byte>();
            list.Add(170);
            list.Add(245);
            list.AddRange(BitConverter.GetBytes((ushort)4));
            list.Add((byte)NextSequence(0));
            list.Add(38);
            list.Add((byte)operation);
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count, 0));
            if (StaticConfig.IsConnection)
            {
                sendData(list.ToArray());
            }
        }

        /// <summary>
        /// Same one-byte shape, with command 39.
        /// </summary>
        public static void Set_VideoRandomMode(int operation)
        {
            List<byte> list = new List<byte>();
            list.Add(170);
            list.Add(245);
            list.AddRange(BitConverter.GetBytes((ushort)4));
            list.Add((byte)NextSequence(0));
            list.Add(39);
            list.Add((byte)operation);
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count, 0));
            if (StaticConfig.IsConnection)
            {
                sendData(list.ToArray());
            }
        }

        /// <summary>
        /// Query with command 46 and a zero payload byte; the answer is what sendData reads into 8
        /// bytes, or null while IsConnection is false.
        /// </summary>
        public static byte[] Get_TerminalVersion()
        {
            List<byte> list = new List<byte>();
            list.Add(170);
            list.Add(245);
            list.AddRange(BitConverter.GetBytes((ushort)4));
            list.Add((byte)NextSequence(0));
            list.Add(46);
            list.Add(0);
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count, 0));
            if (!StaticConfig.IsConnection)
            {
                return null;
            }
            return sendData(list.ToArray());
        }

        /// <summary>
        /// Same query shape as Get_TerminalVersion, with command 47.
        /// </summary>
        public static byte[] Get_TerminalEnvironmentalNoise()
        {
            List<byte> list = new List<byte>();
            list.Add(170);
            list.Add(245);
            list.AddRange(BitConverter.GetBytes((ushort)4));
            list.Add((byte)NextSequence(0));
            list.Add(47);
            list.Add(0);
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count, 0));
            if (!StaticConfig.IsConnection)
            {
                return null;
            }
            return sendData(list.ToArray());
        }

        /// <summary>
        /// The angle is cast to a byte, so only 0 to 255 fits; 270 would go out as 14.
        /// </summary>
        public static void Set_PictureRotationAngle(int angle)
        {
            List<byte> list = new List<byte>();
            list.Add(170);
            list.Add(245);
            list.AddRange(BitConverter.GetBytes((ushort)4));
            list.Add((byte)NextSequence(0));
            list.Add(50);
            list.Add((byte)angle);
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count, 0));
            if (StaticConfig.IsConnection)
            {
                sendData(list.ToArray());
            }
        }

        /// <summary>
        /// Same one-byte shape, with command 48 and the language code as its payload.
        /// </summary>
        public static void Set_Language(int language)
        {
            List<byte> list = new List<byte>();
            list.Add(170);
            list.Add(245);
            list.AddRange(BitConverter.GetBytes((ushort)4));
            list.Add((byte)NextSequence(0));
            list.Add(48);
            list.Add((byte)language);
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count, 0));
            if (StaticConfig.IsConnection)
            {
                sendData(list.ToArray());
            }
        }

        /// <summary>
        /// Length 3: serial, command and checksum with no payload. Returns null while IsConnection
        /// is false, else the 8-byte reply.
        /// </summary>
        public static byte[] Set_OTA()
        {
            List<byte> list = new List<byte>();
            list.Add(170);
            list.Add(245);
            list.AddRange(BitConverter.GetBytes((ushort)3));
            list.Add((byte)NextSequence(0));
            list.Add(50);
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count, 0));
            if (StaticConfig.IsConnection)
            {
                return sendData(list.ToArray());
            }
            return null;
        }

        /// <summary>
        /// Same payload-less shape as Set_OTA, with command 51.
        /// </summary>
        public static byte[] Get_OTAVersion()
        {
            List<byte> list = new List<byte>();
            list.Add(170);
            list.Add(245);
            list.AddRange(BitConverter.GetBytes((ushort)3));
            list.Add((byte)NextSequence(0));
            list.Add(51);
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count, 0));
            if (!StaticConfig.IsConnection)
            {
                return null;
            }
            return sendData(list.ToArray());
        }

        /// <summary>
        /// Command 54 carrying the current UTC time as Unix-epoch milliseconds in 8 bytes; 11 =
        /// serial, command, 8 time bytes, checksum.
        /// </summary>
        public static void Set_Time()
        {
            List<byte> list = new List<byte>();
            list.Add(170);
            list.Add(245);
            list.AddRange(BitConverter.GetBytes((ushort)11));
            list.Add((byte)NextSequence(0));
            list.Add(54);
            // Using UtcNow keeps the local time zone out of the count.
            TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            long totalMilliseconds = (long)timeSpan.TotalMilliseconds;
            Console.WriteLine(string.Format("{0}:{1}", totalMilliseconds, DataHandle.ByteArrayToHexString(BitConverter.GetBytes(totalMilliseconds))));
            list.AddRange(BitConverter.GetBytes(totalMilliseconds));
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count, 0));
            if (StaticConfig.IsConnection)
            {
                sendData(list.ToArray());
            }
        }

        /// <summary>
        /// Command 53 with a fixed 1, a theme index byte and a type byte, then the same value, unit
        /// and name fields as Set_BackgroundImage; 43 = 2 + 3 + 2 + 3 + 32 + 1. An over-long name
        /// drops the frame before the console line is written.
        /// </summary>
        public static void Set_ThemeImage(int theme_index, int type, int showData, string Unit, string FileName)
        {
            List<byte> list = new List<byte>();
            list.Add(170);
            list.Add(245);
            list.AddRange(BitConverter.GetBytes((ushort)43));
            list.Add((byte)NextSequence(0));
            list.Add(53);
            list.Add(1);
            list.Add((byte)theme_index);
            list.Add((byte)type);
            list.AddRange(BitConverter.GetBytes((ushort)showData));
            byte[] unitBytes = Encoding.UTF8.GetBytes(Unit);
            if (unitBytes.Length <= 3)
            {
                list.AddRange(unitBytes);
                DataHandle.List_Add(list, 0, 3 - unitBytes.Length);
            }
            else
                DataHandle.List_Add(list, 0, 3);
            byte[] nameBytes = Encoding.UTF8.GetBytes(FileName);
            if (nameBytes.Length > 32)
            {
                return;
            }
            list.AddRange(nameBytes);
            DataHandle.List_Add(list, 0, 32 - nameBytes.Length);
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count, 0));
            Console.WriteLine(string.Format("{0},{1},{2},{3},{4}", theme_index, type, showData, Unit, FileName));
            if (StaticConfig.IsConnection)
            {
                sendData(list.ToArray());
            }
        }

        /// <summary>
        /// Command 55 with a flag byte and an optional 32-byte name, where true is sent as 0 and
        /// false as 1. The default empty name goes out as 32 pad bytes; 36 = 2 + 1 + 32 + 1.
        /// </summary>
        public static void Set_DisplayTime(bool flag, string sFileName = "")
        {
            List<byte> list = new List<byte>();
            list.Add(170);
            list.Add(245);
            list.AddRange(BitConverter.GetBytes((ushort)36));
            list.Add((byte)NextSequence(0));
            list.Add(55);
            if (flag)
            {
                list.Add(0);
            }
            else
            {
                list.Add(1);
            }
            byte[] nameBytes = Encoding.UTF8.GetBytes(sFileName);
            if (nameBytes.Length > 32)
            {
                return;
            }
            list.AddRange(nameBytes);
            DataHandle.List_Add(list, 0, 32 - nameBytes.Length);
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count, 0));
            if (StaticConfig.IsConnection)
            {
                sendData(list.ToArray());
            }
        }

        /// <summary>
        /// Sends one project layout with command 53: entry count, project index, one entry per
        /// tuple, then the name, background and foreground text and the angle. Returns true only
        /// when the frame was sent and the reply reads "OK". Returns false when the name (32),
        /// background (6) or foreground (6) exceeds its byte limit, when IsConnection is false, or
        /// on any other reply.
        /// </summary>
        public static bool Set_DisplayDataByProject(int projectIndex, List<(int type, int data, string unit)> listData, string FileName, string background, string foreground, int angle)
        {
            var ok = false;
            List<byte> list = new List<byte>
            {
                170,
                245
            };
            byte[] bytes;
            byte[] backgroundBytes;
            byte[] foregroundBytes;
            // Declared length is 80 plus 6 per entry, matching the 6-byte entry shape, and 22 more
            // for each type 18 entry's 25-byte text. For example, 3 plain entries give 98.
            list.AddRange(BitConverter.GetBytes((ushort) (80 + listData.Count * 6 + listData.Count(d => d.type == 18) * 22)));
            list.Add((byte)NextSequence(0));
            list.Add(53);
            // Count and index are single bytes, so with more than 255 entries the count wraps
            // while every entry is still written.
            list.Add((byte) listData.Count);
            list.Add((byte) projectIndex);
            if (listData is { Count: > 0 })
                foreach (var (type, data, unit) in listData)
                {
                    list.Add((byte)type);
                    list.AddRange(BitConverter.GetBytes((ushort)data));
                    var text = unit;
                    var unitBytes = Encoding.UTF8.GetBytes(text);
                    // Type 18 carries text in a 25-byte field and every other type gets the 3-byte
                    // unit field, so an entry is 28 or 6 bytes long.
                    if (type == 18)
                    {
                        if (unitBytes.Length <= 25)
                        {
                            list.AddRange(unitBytes);
                            DataHandle.List_Add(list, 0, 25 - unitBytes.Length);
                        }
                        else
                        {
                            // Text over 25 bytes is cut to whole characters within 22 bytes plus
                            // "...", then padded to 25 bytes.
                            while (Encoding.UTF8.GetByteCount(text) > 22)
                                text = text.Substring(0, text.Length - 1);
                            // E.g. ten 3-byte characters (30 bytes) shrink to seven (21 bytes),
                            // and with "..." make 24 bytes plus one pad byte; 30 ASCII letters
                            // keep 22 and fill all 25.
                            var value = Encoding.UTF8.GetBytes(text + "...");
                            list.AddRange(value);
                            DataHandle.List_Add(list, 0, 25 - value.Length);
                        }
                    }
                    else if (unitBytes.Length <= 3)
                    {
                        list.AddRange(unitBytes);
                        DataHandle.List_Add(list, 0, 3 - unitBytes.Length);
                    }
                    else
                        DataHandle.List_Add(list, 0, 3);
                }

            bytes = Encoding.UTF8.GetBytes(FileName);
            if (bytes.Length <= 32)
            {
                list.AddRange(bytes);
                DataHandle.List_Add(list, 0, 32 - bytes.Length);
            }
            else
            {
                return ok;
            }

            backgroundBytes = Encoding.UTF8.GetBytes(background);
            if (backgroundBytes.Length <= 6)
            {
                list.AddRange(backgroundBytes);
                DataHandle.List_Add(list, 0, 6 - backgroundBytes.Length);
            }
            else
            {
                return ok;
            }

            foregroundBytes = Encoding.UTF8.GetBytes(foreground);
            if (foregroundBytes.Length <= 6)
            {
                list.AddRange(foregroundBytes);
                DataHandle.List_Add(list, 0, 6 - foregroundBytes.Length);
            }
            else
            {
                return ok;
            }

            // The angle is written as 2 bytes here, unlike the 1-byte angle commands.
            list.AddRange(BitConverter.GetBytes((ushort) angle));
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count, 0));
            BitConverter.ToString(list.ToArray());
            byte[] buffer = null;
            if (StaticConfig.IsConnection)
            {
                buffer = sendData(list.ToArray());
            }

            // buffer stays null while IsConnection is false, and that ends here as false.
            if (buffer == null)
            {
                return ok;
            }

            // TrimEnd(new char[1]) strips trailing '\0' characters, so the reply 4F 4B followed by
            // six zero bytes decodes to "OK"; an all-zero failure reply or anything else after OK
            // does not match.
            ok = Encoding.UTF8.GetString(buffer).TrimEnd(new char[1]) == "OK";
            return ok;
        }

        /// <summary>
        /// Sends a custom theme as a header frame followed by element frames of up to 8 elements
        /// each, all with command 57 and the same serial taken from number. Each frame waits 100 ms
        /// before sending, and the delays are awaited in turn, so 20 elements take at least 400 ms
        /// (header plus 3 pages).
        /// </summary>
        public static async Task Set_CustomThemeData(int number, List<ThemeElement> listData, string FileName)
        {
            List<byte> list = new List<byte>();
            list.Add(170);
            list.Add(245);
            list.AddRange(BitConverter.GetBytes((ushort)(42)));
            list.Add((byte)NextSequence(number));
            list.Add(57);
            // The three fixed bytes 1, 1, 3 and the two zero ushorts after the name frame the
            // 32-byte field; 42 = 2 + 3 + 32 + 4 + 1.
            list.Add(1);
            list.Add(1);
            list.Add(3);
            byte[] bytes = Encoding.UTF8.GetBytes(FileName);
            if (bytes.Length <= 32)
            {
                list.AddRange(bytes);
                DataHandle.List_Add(list, 0, 32 - bytes.Length);
            }
            else
            {
                return;
            }

            list.AddRange(BitConverter.GetBytes((ushort)0));
            list.AddRange(BitConverter.GetBytes((ushort)0));
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count, 0));
            await Task.Delay(100);
            if (StaticConfig.IsConnection)
            {
                sendData(list.ToArray());
            }

            list = null;
            int pageSize = 8;
            // Ceiling division: 20 elements give 2 full pages plus 1 for the remaining 4, so 3
            // pages; an empty list gives none, and only the header is sent.
            int pageCount = listData.Count / pageSize + ((listData.Count % pageSize > 0) ? 1 : 0);
            for (int i = 0; i < pageCount; i++)
            {
                List<ThemeElement> page = listData.Skip(i * pageSize).Take(pageSize).ToList();
                list = new List<byte>();
                list.Add(170);
                list.Add(245);
                // 5 = serial, command, element count, a zero byte and the checksum; each element
                // adds 17 bytes (two type bytes, 3 unit bytes, X, Y and size at 2 each, and 6
                // colour bytes).
                list.AddRange(BitConverter.GetBytes((ushort)(5 + page.Count * 17)));
                list.Add((byte)NextSequence(number));
                list.Add(57);
                list.Add((byte)page.Count);
                list.Add(0);
                if (page != null && page.Count > 0)
                {
                    foreach (ThemeElement item in page)
                    {
                        list.Add((byte)item.ElementType);
                        list.Add((byte)item.DataType);
                        byte[] unitBytes = Encoding.UTF8.GetBytes(item.DataUnit);
                        if (unitBytes.Length <= 3)
                        {
                            list.AddRange(unitBytes);
                            DataHandle.List_Add(list, 0, 3 - unitBytes.Length);
                        }

                        list.AddRange(BitConverter.GetBytes((ushort)item.X));
                        list.AddRange(BitConverter.GetBytes((ushort)item.Y));
                        // Size is 14 scaled by ScaleX and truncated by the cast, e.g. ScaleX 1.5
                        // sends 21.
                        list.AddRange(BitConverter.GetBytes((ushort)(14.0 * item.ScaleX)));
                        // The leading '#' is removed so a colour such as "#FF8800" fits the 6-byte
                        // field as FF8800.
                        byte[] colorBytes = Encoding.UTF8.GetBytes(item.ColorString.Replace("#", ""));
                        if (colorBytes.Length <= 6)
                        {
                            list.AddRange(colorBytes);
                            DataHandle.List_Add(list, 0, 6 - colorBytes.Length);
                        }
                    }
                }

                list.Add(DataHandle.CheckSum(list.ToArray(), list.Count, 0));
                await Task.Delay(100);
                if (StaticConfig.IsConnection)
                {
                    sendData(list.ToArray());
                }

                list = null;
            }
        }

        /// <summary>
        /// Same one-byte shape, with command 56 and the angle cut to its low 8 bits.
        /// </summary>
        public static void Set_Angle(int angle)
        {
            List<byte> list = new List<byte>();
            list.Add(170);
            list.Add(245);
            list.AddRange(BitConverter.GetBytes((ushort)4));
            list.Add((byte)NextSequence(0));
            list.Add(56);
            list.Add((byte)angle);
            list.Add(DataHandle.CheckSum(list.ToArray(), list.Count, 0));
            if (StaticConfig.IsConnection)
            {
                sendData(list.ToArray());
            }
        }

        /// <summary>
        /// Reads the device's power state over ADB; it is true only when the dumpsys output
        /// contains mWakefulness=Awake, so any other state or a failed command reads as off.
        /// </summary>
        public static bool GetScreenState()
        {
            if (ADBHelper.SendAdbCmd("shell dumpsys power").ToString().Contains("mWakefulness=Awake"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends Android key event 26, the power key, which toggles the screen rather than setting
        /// a given state; check GetScreenState first to reach the state you want.
        /// </summary>
        public static void SetScreenState()
        {
            ADBHelper.SendAdbCmd("shell input keyevent 26");
        }
    }
}
