/*
 * Wraps a socket Client so that every message sent carries one fixed program name. The constructor
 * wires up the answer event, connects and starts the client; Send serializes a ComMessage to JSON;
 * Dispose releases the client.
 */
using System;
using Velsatec.Application.Service.Common.Communication_.Socket_;

namespace Velsatec.Application.Service.Common
{
    /// <summary>
    /// 以一个程序的名义与升级服务通信
    /// </summary>
    public class SendMessageToService : IDisposable
    {
        private readonly string _appName;
        private readonly Client _client;

        /// <summary>
        /// 服务的回答（JSON，在读线程上）
        /// </summary>
        public event Action<string> MessageReceived;

        public SendMessageToService(string appName) : this(appName, Client.DefaultPort)
        {
        }

        public SendMessageToService(string appName, int port)
        {
            _appName = appName;
            _client = new Client(port);
            // The lambda reads MessageReceived each time it fires, so handlers attached after the
            // constructor returns still get answers.
            _client.MessageReceived += msg => MessageReceived?.Invoke(msg);
            _client.ConnectServer();
            _client.Start();
        }

        public void Send(MessageType messageType)
        {
            _client.SendMessage(new ComMessage { AppName = _appName, MessageType = messageType }.ToJsonString());
        }

        public void Dispose()
        {
            _client.Dispose();
        }
    }
}
