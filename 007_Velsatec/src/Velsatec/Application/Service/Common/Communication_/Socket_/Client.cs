/*
 * The local TCP client for the update service. ConnectServer connects to the loopback port and
 * sets up a UTF-8 writer. Start then reads reply lines on a background thread until the service
 * closes the connection. SendMessage writes one line per message. Dispose only ends sending, which
 * lets replies to earlier messages still arrive before the reader closes the socket. Start and
 * SendMessage do nothing until ConnectServer has succeeded.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Velsatec.Application.Service.Common.Communication_.Socket_
{
    /// <summary>
    /// 升级服务的客户端：本机TCP，UTF-8，一条JSON消息一行
    /// </summary>
    public class Client : IDisposable
    {
        #region 字段

        private readonly int _port;
        private TcpClient _tcpClient;
        private StreamWriter _writer;

        #endregion

        /// <summary>
        /// 服务的端口：环境变量VELSATEC_SERVICE_PORT，否则18861（服务用同一设置）
        /// </summary>
        public static int DefaultPort
        {
            get
            {
                int port;
                // A missing or non-numeric value falls back to 18861; for example, "20000" gives
                // port 20000.
                return int.TryParse(Environment.GetEnvironmentVariable("VELSATEC_SERVICE_PORT"), out port) ? port : 18861;
            }
        }

        /// <summary>
        /// 收到服务的一条消息（在读线程上）
        /// </summary>
        public event Action<string> MessageReceived;

        public Client() : this(DefaultPort)
        {
        }

        public Client(int port)
        {
            _port = port;
        }

        /// <summary>
        /// 连接服务；服务未运行时返回false
        /// </summary>
        public bool ConnectServer()
        {
            try
            {
                // Each call creates a new TcpClient, so connecting again replaces the earlier
                // connection objects.
                _tcpClient = new TcpClient();
                _tcpClient.Connect(IPAddress.Loopback, _port);
                // UTF8Encoding(false) writes no byte-order mark, so the first line starts with the
                // JSON itself. AutoFlush sends each line at once.
                _writer = new StreamWriter(_tcpClient.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
                return true;
            }
            catch (SocketException)
            {
                // Only a refused or failed connection returns false, and _writer stays null.
                return false;
            }
        }

        /// <summary>
        /// 在后台线程上读取服务的消息
        /// </summary>
        public void Start()
        {
            // _writer is set only by a successful ConnectServer, so it shows whether there is a
            // connection to read from.
            if (_writer == null)
            {
                return;
            }
            var reader = new StreamReader(_tcpClient.GetStream(), Encoding.UTF8);
            // IsBackground keeps this thread from holding the process open at exit.
            new Thread(() =>
            {
                try
                {
                    string line;
                    // ReadLine returns null when the service closes its side, which ends the loop
                    // normally.
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Handlers run on this reader thread, not the UI thread.
                        MessageReceived?.Invoke(line);
                    }
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
                finally
                {
                    // The reader thread owns the socket's final close, whether the stream ended or
                    // failed.
                    _tcpClient.Close();
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// 发送一条消息；未连接时什么也不做
        /// </summary>
        public void SendMessage(string message)
        {
            // Each message is sent as one line, so a message containing a line break would arrive
            // as more than one message.
            _writer?.WriteLine(message);
        }

        /// <summary>
        /// 结束发送；已发消息的回答仍会收到，服务断开后读线程关闭连接
        /// </summary>
        public void Dispose()
        {
            try
            {
                // A half-close tells the service no more requests are coming while replies can
                // still be read. Any failure, including a client that never connected, falls
                // through to closing the connection outright.
                _tcpClient.Client.Shutdown(SocketShutdown.Send);
            }
            catch (Exception)
            {
                _tcpClient?.Close();
            }
        }
    }
}
