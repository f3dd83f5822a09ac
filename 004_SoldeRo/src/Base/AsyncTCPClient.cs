/*
 * Talks TCP to a server on the local loopback address, using the port read once from the XML
 * settings. sendData is a blocking round trip over one shared static socket, which it reconnects
 * on demand. AsynConnect starts a separate chain on a fresh socket each time: connect, then send
 * the payload, then receive in a loop. Small context objects carry the socket and payload into
 * each callback, because every Begin call passes a null state.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Windows;

namespace SoldeRo.Base
{
    /// <summary>
    /// Socket异步连接
    /// </summary>
    public class AsyncTCPClient
    {
        /// <summary>
        /// Read once when the class is first used, so later changes to the setting do not reach
        /// this class.
        /// </summary>
        public static int port = Convert.ToInt32(XmlHelper.GetServerPort());
        /// <summary>
        /// Shared by every sendData caller and replaced when a connect fails.
        /// </summary>
        public static Socket _sock = new Socket(AddressFamily.InterNetwork,
                                                   SocketType.Stream,
                                                   ProtocolType.Tcp);

        public static byte[] sendData(byte[] cmd)
        {
            // One Receive fills at most these 1024 bytes, and the rest stay zero; a 10-byte reply
            // leaves bytes 10 to 1023 at zero. The caller gets the whole array with no length.
            byte[] buffer = new byte[1024];
            try
            {
                if(!_sock.Connected)
                    _sock.Connect(new IPEndPoint(IPAddress.Parse("127.0.0.1"), port));
            }
            catch (Exception ex)
            {
                // A socket whose connect failed cannot connect again, so it is replaced with a
                // new one before retrying; Shutdown throws on it, as it never connected.
                try
                {
                    _sock.Shutdown(SocketShutdown.Both);
                }
                catch (SocketException)
                {
                }
                _sock.Close();
                _sock = new Socket(AddressFamily.InterNetwork,
                                                   SocketType.Stream,
                                                   ProtocolType.Tcp);
                    // This retry is not inside a try, so a second failed connect leaves sendData
                    // with that exception.
                    _sock.Connect(new IPEndPoint(IPAddress.Parse("127.0.0.1"), port));
                LogHelper.Error(ex.Message + ex.StackTrace);
            }

            try
            {
                _sock.Send(cmd);
                // Receive blocks until some data arrives or the peer closes.
                _sock.Receive(buffer);
            }
            catch (Exception ex)
            {
                // The socket error may come directly, since SocketException derives from
                // Win32Exception, or wrapped as the inner exception.
                var nativeError = ex as System.ComponentModel.Win32Exception;
                if (nativeError == null)
                    nativeError = ex.InnerException as System.ComponentModel.Win32Exception;
                
                if (nativeError != null)
                {
                    int errorCode = nativeError.ErrorCode;
                    
                    // Winsock codes for "not connected" (10057) and "connection aborted" (10053)
                    // are skipped without logging. Other socket errors are logged, but buffer is
                    // still returned.
                    if (errorCode != 10057 && errorCode != 10053)
                    {
                        LogHelper.Error("socket通讯错误:" + ex.StackTrace);
                    }
                }
            }

            return buffer;


        }

        //一、连接/监听
        //异步获取数据
        public static  void AsynConnect( byte[] data)
        {
            //异步调用接口
            SendPayload payload = new SendPayload();
            payload.data = data;
            // The loop ends only once BeginConnect returns without throwing. Each failed attempt
            // logs, calls ADBHelper.ConnectDevice and retries on a new socket.
            while (true)
            {
                try
                {
                    ConnectContext context = new ConnectContext();
                    context.payload = payload;
                    context.socket = new Socket(AddressFamily.InterNetwork,
                                               SocketType.Stream,
                                               ProtocolType.Tcp);
                    IPEndPoint iPEndPoint = new IPEndPoint(IPAddress.Parse("127.0.0.1"), port);
                    // The callback is bound to this context instance, which is how OnConnected
                    // gets the socket and payload.
                    context.socket.BeginConnect(iPEndPoint, new AsyncCallback(context.OnConnected), null);
                    break;
                }
                catch (Exception ex)
                {
                
                    LogHelper.Error("socket通讯错误:" + ex.StackTrace);
                    ADBHelper.ConnectDevice();

                }
            }
      
        }
        private sealed class SendPayload
        {
            public byte[] data;
        }
        private sealed class ConnectContext
        {
            public Socket socket;
            public SendPayload payload;
            internal void OnConnected(IAsyncResult b)
            {
                try
                {
                    // A failed EndConnect is only logged. The send and receive below still run,
                    // and their own catch blocks handle the unconnected socket.
                    socket.EndConnect(b);
                }
                catch (Exception ex)
                {
                    LogHelper.Error("socket通讯错误:" + ex.StackTrace);

                }
                //异步发送
                AsyncTCPClient.AsynSend(socket, payload.data);
                // Each completed receive posts another one, so the loop keeps going until the
                // peer closes or EndReceive throws.
                AsyncTCPClient.AsynRecive(socket);
            }
        }
        //发送数据
        public static  void AsynSend(Socket socket, byte[] data)
        {
            //调用异步发送方法
            SendContext context = new SendContext();
            context.socket = socket;
            // A null socket or null data ends the call quietly, with no send.
            if (context.socket == null || data == null)
            {
                return;
            }
            try
            {
                context.socket.BeginSend(data, 0, data.Length, SocketFlags.None, new AsyncCallback(context.OnSent), null);
            }
            catch (Exception ex)
            {
                LogHelper.Info("数据发送错误：" + ex.Message);

            }
        }
        private sealed class SendContext
        {
            public Socket socket;

            internal void OnSent(IAsyncResult b)
            {
                //异步发送动作完成
                try
                {
                    socket.EndSend(b);
                }
                catch (Exception ex)
                {
                    LogHelper.Info("数据发送错误：" + ex.Message);
                }
            }
        }
        //接受数据
        public static  void AsynRecive(Socket socket)
        {
            ReceiveContext context = new ReceiveContext();
            context.socket = socket;
            // Each receive posts a new 1024-byte buffer.
            byte[] buffer = new byte[1024];
            try
            {
                context.socket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, new AsyncCallback(context.OnReceived), null);

            }
            catch (Exception ex)
            {
                LogHelper.Info("数据接受错误：" + ex.Message);
                // If a receive cannot be posted, the socket is closed here.
                context.socket.Close();
            }
        }
        private sealed class ReceiveContext
        {
            public Socket socket;
            internal void OnReceived(IAsyncResult b)
            {
                //异步接受动作完成
                // A closed peer reads 0 bytes and a broken link throws; either ends the loop and
                // closes the socket.
                try
                {
                    // More than zero bytes means the peer is still open, so another receive is
                    // posted and the socket stays open.
                    if (socket.EndReceive(b) > 0)
                    {
                        AsynRecive(socket);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Info("数据接受错误：" + ex.Message);
                }
                socket.Close();
            }
        }
    }
}
