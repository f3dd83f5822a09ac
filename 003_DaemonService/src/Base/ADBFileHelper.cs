using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Base
{
    /// <summary>
    /// ADB文件传输操作类
    /// </summary>
    public class ADBFileHelper
    {
        /// <summary>
        /// 端口
        /// </summary>
        public static int port = Convert.ToInt32(XmlHelper.GetServerPort());
        /// <summary>
        /// 设置端口
        /// </summary>
        public static Socket _sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
      
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public static byte[] sendData(byte[] cmd)
        {
            // Zero-filled reply buffer, returned as is if connecting or receiving fails; a reply
            // shorter than 8 bytes leaves its tail at zero.
            var result = new byte[8];
            try
            {

                // A blocking Connect either succeeds or throws, so in practice this makes at most
                // one attempt per call.
                while (!_sock.Connected)
                {

                    _sock.Connect(new IPEndPoint(IPAddress.Parse("127.0.0.1"), port));
                }
            }
            catch (Exception)
            {

                // After a failed connect the socket is shut down, closed and replaced; the send
                // below then runs on the fresh unconnected socket, throws, and the call returns
                // zeros, so the next call is the one that reconnects.
                try
                {
                    _sock.Shutdown(SocketShutdown.Both);
                }
                catch (Exception)
                {


                }
                finally
                {
                    // The replacement keeps _sock non-null for the send below and for every later
                    // caller, since all methods here share this one field and nothing here
                    // serializes access to it.
                    _sock.Close();

                    _sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                }


            }
            try
            {
                // Receive waits at most 3000 ms; when nothing arrives it throws and the catch
                // below returns whatever result holds.
                _sock.ReceiveTimeout = 3000;

                // One request, one read: only the first read of up to 8 bytes is taken, and any
                // further reply bytes stay queued on the socket for the next Receive.
                _sock.Send(cmd);


                _sock.Receive(result);

                // Both lines log only after a completed exchange; a failed send or receive logs
                // nothing.
                Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss.fff][发送] ") + DataHandle.ByteArrayToHexString(cmd));
                Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss.fff][接收] ") + DataHandle.ByteArrayToHexString(result));
            }
            catch (Exception ex)
            {
                // SocketException derives from Win32Exception, so socket errors match the first
                // cast; the inner-exception check covers wrapped ones.
                var sockEx = ex as Win32Exception;
                    // Try the InnerException
                    if (sockEx == null)
                    sockEx = ex.InnerException as Win32Exception;

                if (sockEx != null)
                {
                    int socError = sockEx.ErrorCode;
                    if (socError == 10057)
                    {

                       
                    }
                }
            
            
            }

            return result;
        }

        /// <summary>
        /// 异步接收客户端请求
        /// </summary>
        /// <param name="socket"></param>
        public static void AsynRecive(Socket socket)
        {
            // Each call allocates a fresh 8-byte buffer and the bytes read are never kept, so this
            // only keeps reading the socket until the peer closes or an error occurs.
            var bytes = new byte[8];
            try
            {
                // The callback re-posts the receive only after a read of one or more bytes, so
                // each pending read starts the next one.
                socket.BeginReceive(bytes, 0, bytes.Length, SocketFlags.None, (asyncResult) =>
                {

                    // A closed socket throws here and a closed peer reads 0 bytes; both end the loop.
                    try
                    {
                        if (socket.EndReceive(asyncResult) > 0)
                            AsynRecive(socket);
                    }
                    catch (Exception)
                    {
                    }

                }, null);


            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="cmd"></param>
        public static byte[] sendOperationData(byte[] cmd)
        {
            // Prefilled with 0xDE rather than zeros: if no reply arrives, all eight bytes stay
            // 0xDE for the caller to see.
            var result = new byte[8] { 0xde, 0xde, 0xde, 0xde, 0xde, 0xde, 0xde, 0xde };
           
            try
            {

                // A single connect attempt per call, where sendData loops.
                if (!_sock.Connected)
                 {

                    _sock.Connect(new IPEndPoint(IPAddress.Parse("127.0.0.1"), port));

                 }
            }
            catch (Exception)
            {

                try
                {
                    _sock.Shutdown(SocketShutdown.Both);
                }
                catch (Exception ex2)
                {

                    

                    // The check matches the exception's message text, so it fires only when the
                    // system words the not-connected error exactly this way. The finally block
                    // still closes and replaces the socket before the 0xDE result is returned.
                    if (ex2.Message.Contains("由于套接字没有连接并且(当使用一个 sendto 调用发送数据报套接字时)没有提供地址，发送或接收数据的请求没有被接受"))
                    {

                        
                        // Clearing the flag stops every gated sendData caller in this file from
                        // sending until something sets it again.
                        CommLibs.CommLib.SystemSettingModel.IsConnection = false;

                        return result;
                    }
                }
                finally
                {
                    _sock.Close();

                    // Runs on both paths, including the early return above, so _sock is always a
                    // new unconnected socket after a failed connect.
                    _sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                }
              
            }
           
            try
            {

                        // A fresh socket has no timeout yet; a silent screen must not block the pass.
                        _sock.ReceiveTimeout = 3000;
                        _sock.Send(cmd);
                        // A timeout or send failure is swallowed, and only the sent frame is
                        // logged, not the reply.
                        _sock.Receive(result);
                        Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss.fff][发送] ") + DataHandle.ByteArrayToHexString(cmd));

            }
            catch (Exception)
            {


            }

            return result;
        }
        public static byte[] sendOperationData_bak(byte[] cmd)
        {

            // Filled with 0x63 wherever the reply does not overwrite it.
            var result = new byte[8] { 0x63, 0x63, 0x63, 0x63, 0x63, 0x63, 0x63, 0x63 };
        
            try
            {

                if (!_sock.Connected)
                {

                    _sock.Connect(new IPEndPoint(IPAddress.Parse("127.0.0.1"), port));

                }
            }
            catch (Exception)
            {

                // Shutdown on a socket that never connected throws; the socket is replaced anyway.
                try
                {
                    _sock.Shutdown(SocketShutdown.Both);
                }
                catch (Exception)
                {
                }
                // Closed and replaced after every failed connect, as in the other two senders.
                _sock.Close();
               

                _sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            }

            // No ReceiveTimeout is set here, so the wait is bounded only by a timeout an earlier
            // call left on this same socket.
            try
            {
                _sock.Send(cmd);
                _sock.Receive(result);
                Console.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss.fff][发送] ") + DataHandle.ByteArrayToHexString(cmd));
            }
            catch (Exception)
            {

                
            }
         

            return result;
        }
        /// <summary>  
        ///设置字节序号
        /// </summary>  
        /// <param name="number">字节序号</param>  
        /// <returns></returns>  
        private static int GetserialNumber(int number)
        {
            // Callers cast the result to a byte, so number 0 sends serial 1 and number 255 sends
            // 0x00 (256 truncated).
            int serialNumber = number + 1;
            if (number >= 65536)
                number = 0;

            return serialNumber;
        }
        /// <summary>
        /// Frame layout shared by every command here: AA F5, 16-bit little-endian length, serial
        /// byte, command byte, payload, checksum. The length field counts serial + command +
        /// payload + checksum, not the header or itself. Here that is 1 + 1 + 2 + 1 = 5.
        /// </summary>
        public static void Set_Brightness(int brightness)
        {
            List<byte> _dataBytes = new List<byte>();
            _dataBytes.Add(0xAA);
            _dataBytes.Add(0xF5);
            // BitConverter uses the machine's byte order, which is little-endian on x86 and x64
            // Windows. For example, 5 becomes 05 00.
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)5));//+64
            _dataBytes.Add((byte)GetserialNumber(0));
            _dataBytes.Add(0X07);
            _dataBytes.Add(0X00);
            // Only the low byte is sent: 300 goes out as 44.
            _dataBytes.Add((byte)brightness);
            // The checksum is computed over every byte built so far, header and length included,
            // and ends the frame.
            _dataBytes.Add(DataHandle.CheckSum(_dataBytes.ToArray(), _dataBytes.Count, 0));
            // When the flag is off, the frame is built and dropped without any send.
            if (CommLibs.CommLib.SystemSettingModel.IsConnection) {


                sendData(_dataBytes.ToArray()); 
            }
         

        }


        public static byte[] Set_FanData(int number, int surfaceTemperature, int CoreTemperature, int packageTemperature,
        int voltage, int CpuPower, int CPUUsage, int cpuSpeed, int MemoryUsage,
        int gpuTemp, int gpuLoadrate, int gpuFrequency, int speed)
        {
            List<byte> _dataBytes = new List<byte>();
            _dataBytes.Add(0xAA);
            _dataBytes.Add(0xF5);
            // The declared length of 42 matches this frame exactly: serial 1 + command 1 + payload
            // 39 + checksum 1.
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)42));
            // number + 1, truncated to a byte, becomes the serial.
            _dataBytes.Add((byte)GetserialNumber(number));
            _dataBytes.Add(0X15);
            // Each ushort cast keeps the low 16 bits, written low byte first: 70000 wraps to 4464
            // and -1 to FF FF.
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)surfaceTemperature));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)CoreTemperature));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)packageTemperature));
            // Voltage is a 3-byte little-endian field: 1200 (0x0004B0) is sent as B0 04 00, and
            // anything above 0xFFFFFF loses its top byte.
            _dataBytes.Add((byte)(voltage & 0xff));
            _dataBytes.Add((byte)((voltage >> 8) & 0xff));
            _dataBytes.Add((byte)((voltage >> 16) & 0xff));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)CpuPower));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)CPUUsage));
            // Memory usage is written before CPU speed, the reverse of the parameter order, and
            // the device receives them in this written order.
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)MemoryUsage));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)cpuSpeed));
            // Twelve bytes of fixed zeros follow: one 4-byte field and four 2-byte fields.
            _dataBytes.AddRange(BitConverter.GetBytes((uint)0x00));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)0x00));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)0x00));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)0x00));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)0x00));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)gpuTemp));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)gpuLoadrate));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)gpuFrequency));
            // Another fixed 2-byte zero sits between GPU frequency and speed.
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)0x00));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)speed));
            _dataBytes.Add(DataHandle.CheckSum(_dataBytes.ToArray(), _dataBytes.Count, 0));
            // sendOperationData does not consult IsConnection, so this frame is sent even when the
            // flag is off, and the reply (0xDE-filled if none) is returned.
            return sendOperationData(_dataBytes.ToArray());
        }
        /// <summary>
        /// Extended 0x15 frame: the same first 39 payload bytes as the overload above, then 16
        /// extra 16-bit fields.
        /// </summary>
        public static byte[] Set_FanData(int surfaceTemperature, int CoreTemperature, int packageTemperature,
       int voltage, int CpuPower, int CPUUsage, int cpuSpeed, int MemoryUsage,
       int gpuTemp, int gpuLoadrate, int gpuFrequency, int speed,

       int GPUXianCunUsed,//TNumber: 1,
       int GPUXianCunFuZai,//TNumber: 2,
       int GpuFuZai,//TNumber: 3,
       int GpuVoltage,//TNumber: 4,
       int GpuPower,//TNumber: 5,
       int GpuFszs,//TNumber: 6,
       int RamUsed,//TNumber: 7,
       int CpuSbzs,//TNumber: 8,
       int HddWenDu,//TNumber: 9,
       int HddCapacity,//TNumber: 10,
       int HDDUsed,//TNumber: 11,
       int HDDCanUse,//TNumber: 12,
       int HddUsedRate,//TNumber: 13,
       int LanUploadSpeed,//TNumber: 14,
       int LanDownloadSpeed,//TNumber: 15

       int RamAvailable//可使用内存
       )
        {
            List<byte> _dataBytes = new List<byte>();
            _dataBytes.Add(0xAA);
            _dataBytes.Add(0xF5);
            // The 32 extra bytes make the count 42 + 32 = 74.
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)74));
            // The serial is always 1 here, because this overload takes no number.
            _dataBytes.Add((byte)GetserialNumber(0));
            _dataBytes.Add(0X15);
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)surfaceTemperature));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)CoreTemperature));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)packageTemperature));
            _dataBytes.Add((byte)(voltage & 0xff));
            _dataBytes.Add((byte)((voltage >> 8) & 0xff));
            _dataBytes.Add((byte)((voltage >> 16) & 0xff));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)CpuPower));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)CPUUsage));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)MemoryUsage));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)cpuSpeed));
            _dataBytes.AddRange(BitConverter.GetBytes((uint)0x00));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)0x00));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)0x00));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)0x00));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)0x00));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)gpuTemp));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)gpuLoadrate));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)gpuFrequency));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)0x00));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)speed));

            // The 16 extra fields follow in parameter order, each as a wrapped 16-bit value, so a
            // value such as disk capacity arrives intact only within 0 to 65535.
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)GPUXianCunUsed));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)GPUXianCunFuZai));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)GpuFuZai));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)GpuVoltage));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)GpuPower));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)GpuFszs));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)RamUsed));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)CpuSbzs));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)HddWenDu));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)HddCapacity));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)HDDUsed));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)HDDCanUse));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)HddUsedRate));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)LanUploadSpeed));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)LanDownloadSpeed));
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)RamAvailable));




            // The checksum again covers all bytes before it, now including the 32 extra ones.
            _dataBytes.Add(DataHandle.CheckSum(_dataBytes.ToArray(), _dataBytes.Count, 0));
            return sendOperationData(_dataBytes.ToArray());
        }
        /// <summary>
        /// 文件名，图片视频。图片视频删除文件
        /// </summary>
        /// <param name="number">序号</param>
        /// <param name="FileName">本地图片、视频名称</param>
        public static void Set_ImageVideoOrDelete(int number, string FileName)
        {

            //AA F5  LL LH   XX  1F  XX XX XX XX XX XX+(FileName)   SUM

            List<byte> _dataBytes = new List<byte>();
            _dataBytes.Add(0xAA);
            _dataBytes.Add(0xF5);


            //必填项
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)(31 + 4)));
            _dataBytes.Add((byte)GetserialNumber(number));
            _dataBytes.Add((byte)0x1F);
            #region MyRegion


            //必填项
            byte[] name = Encoding.UTF8.GetBytes(FileName);


            // The limit is 32 UTF-8 bytes, not characters: ten Chinese characters take 30 bytes
            // and fit, while eleven take 33 and the method returns without sending anything.
            if (name.Length <= 32)
            {
                _dataBytes.AddRange(name);
                // Zero padding brings the name to exactly 32 bytes, which the fixed length of 35
                // (serial 1 + command 1 + name 32 + checksum 1) depends on.
                DataHandle.List_Add(_dataBytes, 0x00, 32 - name.Length);
            }
            else
                return;

            #endregion

            _dataBytes.Add(DataHandle.CheckSum(_dataBytes.ToArray(), _dataBytes.Count, 0));

            if (CommLibs.CommLib.SystemSettingModel.IsConnection) {

                sendData(_dataBytes.ToArray());
            }
            

        }
        /// <summary>
        /// 设置背景图片
        /// </summary>
        /// <param name="number">序号</param>
        /// <param name="type">显示类型</param>
        /// <param name="showData">显示温度或者转速</param>
        /// <param name="Unit">显示单位</param>
        /// <param name="FileName">背景名称</param>
        public static void Set_BackgroundImage(int number, int type, int showData, string Unit, string FileName)
        {
            //AA F5  LL   LH     XX  22   XX  xx  xx  xx+9*sid + fileName SUM

            List<byte> _dataBytes = new List<byte>();

            _dataBytes.Add(0xAA);
            _dataBytes.Add(0xF5);
            // 41 = serial 1 + command 1 + type 1 + value 2 + unit 3 + name 32 + checksum 1.
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)(38 + 3)));
            _dataBytes.Add((byte)GetserialNumber(number));
            _dataBytes.Add((byte)0x22);


            // Truncated to one byte, so only the low 8 bits of type are sent.
            _dataBytes.Add((byte)type);//类型 温度还是转速

            //必填项
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)showData));//16位温度或者转速

            byte[] UnitByte = Encoding.UTF8.GetBytes(Unit);
            // A unit over 3 bytes is sent empty, so the file name keeps its offset.
            if (UnitByte.Length <= 3)
            {
                _dataBytes.AddRange(UnitByte);
                DataHandle.List_Add(_dataBytes, 0x00, 3 - UnitByte.Length);

            }
            else
                DataHandle.List_Add(_dataBytes, 0x00, 3);


            //必填项
            byte[] name = Encoding.UTF8.GetBytes(FileName);


            // A name over 32 UTF-8 bytes drops the whole frame, even though the unit has already
            // been added.
            if (name.Length <= 32)
            {
                _dataBytes.AddRange(name);
                DataHandle.List_Add(_dataBytes, 0x00, 32 - name.Length);
            }
            else
                return;

            _dataBytes.Add(DataHandle.CheckSum(_dataBytes.ToArray(), _dataBytes.Count, 0));

            if (CommLibs.CommLib.SystemSettingModel.IsConnection) {

                sendData(_dataBytes.ToArray());
            }
            

        }
        /// <summary>
        /// 图片视频展示
        /// </summary>
        /// <param name="number">序号</param>
        /// <param name="angle">旋转角度</param>
        /// <param name="listData">展示数据</param>
        /// <param name="FileName"></param>
        public static void Set_DisplayData(int number, int angle, List<(int type, int data, String Unit)> listData, string FileName) {

            //数据展示  AA F5  LL   LH     XX  34     XX  xx(n)  xx  xx+4+(n*6)+fileName SUM

            List<byte> _dataBytes = new List<byte>();

            _dataBytes.Add(0xAA);
            _dataBytes.Add(0xF5);
            // 38 covers serial, command, count, angle (2), name (32) and checksum; each item adds
            // 6 (type 1, value 2, unit 3), so two items give 50.
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)(38 + listData.Count * 6)));
            _dataBytes.Add((byte)GetserialNumber(number));
            _dataBytes.Add((byte)0x34);

            // The item count is a single byte, so counts above 255 do not fit it.
            _dataBytes.Add((byte)listData.Count);//个数

            // The angle takes two bytes here, unlike the single byte Set_PictureRotationAngle
            // sends.
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)angle));

            if (listData!=null && listData.Count>0) {
                foreach (var item in listData)
                {
                    var type = item.type;

                    var data = item.data;

                    String Unit = item.Unit;

                    // Each item is laid out as type byte, 16-bit value and 3-byte padded unit,
                    // matching the 6 per item in the length field.
                    _dataBytes.Add((byte)type);//类型 温度还是转速
                                               //必填项
                    _dataBytes.AddRange(BitConverter.GetBytes((ushort)data));//16位温度或者转速

                    byte[] UnitByte = Encoding.UTF8.GetBytes(Unit);
                    // As in Set_BackgroundImage, an oversized unit is sent empty.
                    if (UnitByte.Length <= 3)
                    {
                        _dataBytes.AddRange(UnitByte);
                        DataHandle.List_Add(_dataBytes, 0x00, 3 - UnitByte.Length);

                    }
                    else
                        DataHandle.List_Add(_dataBytes, 0x00, 3);
                }
            
            }

            //必填项
            byte[] name = Encoding.UTF8.GetBytes(FileName);


            // A name over 32 bytes drops the frame after all items have been built.
            if (name.Length <= 32)
            {
                _dataBytes.AddRange(name);
                DataHandle.List_Add(_dataBytes, 0x00, 32 - name.Length);
            }
            else
                return;

            _dataBytes.Add(DataHandle.CheckSum(_dataBytes.ToArray(), _dataBytes.Count, 0));

            if (CommLibs.CommLib.SystemSettingModel.IsConnection) {

                sendData(_dataBytes.ToArray());
            }

        }


        public static void Set_OpenOrCloseScreen(int operation)
        {
            List<byte> _dataBytes = new List<byte>();
            _dataBytes.Add(0xAA);
            _dataBytes.Add(0xF5);
            // Length 4 = serial + command + one option byte + checksum; the other one-option
            // commands below use the same layout with a different command byte.
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)4));//+64
            _dataBytes.Add((byte)GetserialNumber(0));
            _dataBytes.Add(0x24);
            // operation is truncated to one byte.
            _dataBytes.Add((byte)operation);

            _dataBytes.Add(DataHandle.CheckSum(_dataBytes.ToArray(), _dataBytes.Count, 0));

            if (CommLibs.CommLib.SystemSettingModel.IsConnection) {

                sendData(_dataBytes.ToArray());
            } 
            
        }

        public static void Set_VideoLoopMode(int operation)
        {
            List<byte> _dataBytes = new List<byte>();
            _dataBytes.Add(0xAA);
            _dataBytes.Add(0xF5);
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)4));//+64
            _dataBytes.Add((byte)GetserialNumber(0));
            // Same frame as Set_OpenOrCloseScreen except for command byte 0x26.
            _dataBytes.Add(0x26);
            _dataBytes.Add((byte)operation);

            _dataBytes.Add(DataHandle.CheckSum(_dataBytes.ToArray(), _dataBytes.Count, 0));
            if (CommLibs.CommLib.SystemSettingModel.IsConnection) {

                sendData(_dataBytes.ToArray());
            } 
           
        }

        public static void Set_VideoRandomMode(int operation)
        {
            List<byte> _dataBytes = new List<byte>();
            _dataBytes.Add(0xAA);
            _dataBytes.Add(0xF5);
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)4));//+64
            _dataBytes.Add((byte)GetserialNumber(0));
            // Same layout again, with command byte 0x27.
            _dataBytes.Add(0x27);
            _dataBytes.Add((byte)operation);

            _dataBytes.Add(DataHandle.CheckSum(_dataBytes.ToArray(), _dataBytes.Count, 0));

            if (CommLibs.CommLib.SystemSettingModel.IsConnection) {

                sendData(_dataBytes.ToArray());
            }

        }
        /// <summary>
        /// 获取终端软件版本
        /// </summary>
        public static byte[] Get_TerminalVersion()
        {

            List<byte> _dataBytes = new List<byte>();
            _dataBytes.Add(0xAA);
            _dataBytes.Add(0xF5);
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)4));//+64
            _dataBytes.Add((byte)GetserialNumber(0));
            _dataBytes.Add(0X2E);
            // A single zero payload byte keeps this query at the common length of 4.
            _dataBytes.Add(0x00);

            _dataBytes.Add(DataHandle.CheckSum(_dataBytes.ToArray(), _dataBytes.Count, 0));

            if (CommLibs.CommLib.SystemSettingModel.IsConnection)
            {

                // Returns the raw 8-byte reply; when the flag is off the caller gets null instead
                // and has to check for it.
                return sendData(_dataBytes.ToArray());

            }
           
            return null;

        }

        /// <summary>
        /// 获取终端环境噪音
        /// </summary>
        /// <returns></returns>
        public static byte[] Get_TerminalEnvironmentalNoise()
        {

            List<byte> _dataBytes = new List<byte>();
            _dataBytes.Add(0xAA);
            _dataBytes.Add(0xF5);
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)4));//+64
            _dataBytes.Add((byte)GetserialNumber(0));
            _dataBytes.Add(0X2F);
            _dataBytes.Add(0x00);

            _dataBytes.Add(DataHandle.CheckSum(_dataBytes.ToArray(), _dataBytes.Count, 0));
            if (CommLibs.CommLib.SystemSettingModel.IsConnection) {
                // As in Get_TerminalVersion: the 8-byte reply, or null when the flag is off.
                return sendData(_dataBytes.ToArray());
            }

            return null;
        }
        /// <summary>
        /// 设置图片旋转角度
        /// </summary>
        /// <param name="angle">旋转角度</param>
        public static void Set_PictureRotationAngle(int angle)
        {

            //背景图片 AA F5  LL LH   XX   32     XX SUM
            List<byte> _dataBytes = new List<byte>();
            _dataBytes.Add(0xAA);
            _dataBytes.Add(0xF5);
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)4));//+64
            _dataBytes.Add((byte)GetserialNumber(0));
            _dataBytes.Add(0x32);
            // The angle is one byte, so values over 255 wrap: 270 arrives as 14.
            _dataBytes.Add((byte)angle);

            _dataBytes.Add(DataHandle.CheckSum(_dataBytes.ToArray(), _dataBytes.Count, 0));

         
            if (CommLibs.CommLib.SystemSettingModel.IsConnection) {

                sendData(_dataBytes.ToArray());
            }
            

        }
        /// <summary>
        /// 设置显示语言
        /// </summary>
        /// <param name="language"></param>
        public static void Set_Language(int language)
        {
            //语言设置 AA F5  LL LH   XX   30     XX SUM
            List<byte> _dataBytes = new List<byte>();
            _dataBytes.Add(0xAA);
            _dataBytes.Add(0xF5);
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)4));//+64
            _dataBytes.Add((byte)GetserialNumber(0));
            _dataBytes.Add(0x30);
            _dataBytes.Add((byte)language);

            _dataBytes.Add(DataHandle.CheckSum(_dataBytes.ToArray(), _dataBytes.Count, 0));


            if (CommLibs.CommLib.SystemSettingModel.IsConnection) {

                sendData(_dataBytes.ToArray());
            } 
            
        }
        /// <summary>
        /// 空中升级
        /// </summary>
        public static byte[] Set_OTA()
        {
            //空中升级，AA F5 LL LH XX 32 SUM
            List<byte> _dataBytes = new List<byte>();
            _dataBytes.Add(0xAA);
            _dataBytes.Add(0xF5);
            // Length 3: serial, command and checksum, with no payload.
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)3));
            _dataBytes.Add((byte)GetserialNumber(0));
            // Shares command byte 0x32 with Set_PictureRotationAngle; the two frames differ only
            // in length and in the missing payload byte.
            _dataBytes.Add(0X32);
            _dataBytes.Add(DataHandle.CheckSum(_dataBytes.ToArray(), _dataBytes.Count, 0));
            if (CommLibs.CommLib.SystemSettingModel.IsConnection) {

                return sendData(_dataBytes.ToArray());
            }

            return null;
        }
        /// <summary>
        /// 获取固件版本号
        /// </summary>
        public static byte[] Get_OTAVersion()
        {
            //获取固件当前版本号，AA F5 LL LH XX 33 SUM
            List<byte> _dataBytes = new List<byte>();
            _dataBytes.Add(0xAA);
            _dataBytes.Add(0xF5);
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)3));
            _dataBytes.Add((byte)GetserialNumber(0));
            _dataBytes.Add(0X33);
            _dataBytes.Add(DataHandle.CheckSum(_dataBytes.ToArray(), _dataBytes.Count, 0));
            if (CommLibs.CommLib.SystemSettingModel.IsConnection) { 
            
                // Returns the 8-byte reply, or null below when the flag is off.
                return sendData(_dataBytes.ToArray());
            }

            return null;
        }

        public static void Start_Screen(int iType) {

            List<byte> _dataBytes = new List<byte>();
            _dataBytes.Add(0xAA);
            _dataBytes.Add(0xF5);
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)4));//+64
            _dataBytes.Add((byte)GetserialNumber(0));
            // Builds the same frame as Set_OpenOrCloseScreen: command 0x24 with one option byte.
            _dataBytes.Add(0X24);
            _dataBytes.Add((byte)iType);
            _dataBytes.Add(DataHandle.CheckSum(_dataBytes.ToArray(), _dataBytes.Count, 0));

            if (CommLibs.CommLib.SystemSettingModel.IsConnection) {

                sendData(_dataBytes.ToArray());
            }
            
        }

        /// <summary>
        /// 设置时间
        /// </summary>
        /// <param name="millisecond">毫秒时间</param>
        public static bool SetDateTime(long millisecond)
        {
            bool result = false;
            List<byte> _dataBytes = new List<byte>();
            _dataBytes.Add(0xAA);
            _dataBytes.Add(0xF5);
            // 11 = serial 1 + command 1 + timestamp 8 + checksum 1.
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)11));//+64
            _dataBytes.Add((byte)GetserialNumber(0));
            _dataBytes.Add(0X36);
            // BitConverter gives 8 bytes for a long, written low byte first on little-endian
            // machines.
            var m_byte = BitConverter.GetBytes(millisecond);
            _dataBytes.AddRange(m_byte);
            if (m_byte.Length < 8)
            {
                DataHandle.List_Add(_dataBytes, 0x00, 8 - m_byte.Length);
            }

            _dataBytes.Add(DataHandle.CheckSum(_dataBytes.ToArray(), _dataBytes.Count, 0));

            if (CommLibs.CommLib.SystemSettingModel.IsConnection) {

                //正确返回0；错误返回1
                byte[] value = sendData(_dataBytes.ToArray());
                // The 8 reply bytes are decoded as UTF-8 and trailing NULs are trimmed: 0x30
                // followed by zeros yields "0" and true, while an all-zero timed-out reply or any
                // other text yields false.
                result = Encoding.UTF8.GetString(value).TrimEnd('\0') == "0" ? true : false;
                return result;
            }
            return result;
        }

        /// <summary>
        /// 显示日期时间选择
        /// </summary>
        /// <param name="iOpt">选择操作</param>
        public static void DisplayDateTime(int iOpt)
        {
            // 日期时间展示  AA F5 LL LH XX 37 OPT SUM
            List<byte> _dataBytes = new List<byte>();
            _dataBytes.Add(0xAA);
            _dataBytes.Add(0xF5);
            // Serial + command + option byte + checksum.
            _dataBytes.AddRange(BitConverter.GetBytes((ushort)4));
            _dataBytes.Add((byte)GetserialNumber(0));
            _dataBytes.Add(0x37);
            // iOpt is truncated to one byte.
            _dataBytes.Add((byte)iOpt);
            _dataBytes.Add(DataHandle.CheckSum(_dataBytes.ToArray(), _dataBytes.Count, 0));

            if (CommLibs.CommLib.SystemSettingModel.IsConnection) {

                sendData(_dataBytes.ToArray());
            }
            
        }

    }
}
