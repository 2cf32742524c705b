// Stand-in for the local update service (VelsatecService) that the programs talk to through the
// Client's protocol (TCP on 127.0.0.1, one JSON ComMessage a line). Its configuration is a folder
// holding one Param file per application name (<AppName>.json): the install folder, version and
// update server it updates. The port is Client.DefaultPort (VELSATEC_SERVICE_PORT).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Velsatec.Application.Service.Common;
using Velsatec.Application.Service.Common.Communication_.Socket_;
using Velsatec.Application.Service.Common.Update_;
using Velsatec.Application.Service.Common.UpdateInfo_;

namespace VelsatecService
{
    public class VelsatecServiceHost
    {
        private readonly TcpListener _listener;
        private readonly string _configFolder;
        private readonly Dictionary<string, Tuple<UpdateInfo, FilePathInfo>> _prepared = new Dictionary<string, Tuple<UpdateInfo, FilePathInfo>>();

        public VelsatecServiceHost(int port, string configFolder)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _configFolder = configFolder;
        }

        private static void Main(string[] args)
        {
            var folder = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Apps");
            new VelsatecServiceHost(Client.DefaultPort, folder).Start();
            Console.WriteLine("VelsatecService on 127.0.0.1:" + Client.DefaultPort + ", applications in " + Path.GetFullPath(folder));
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    try
                    {
                        var tcpClient = _listener.AcceptTcpClient();
                        new Thread(() => Serve(tcpClient)) { IsBackground = true }.Start();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
        }

        private void Serve(TcpClient tcpClient)
        {
            using (tcpClient)
            {
                var reader = new StreamReader(tcpClient.GetStream(), Encoding.UTF8);
                var writer = new StreamWriter(tcpClient.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        Console.WriteLine("<- " + line);
                        ComMessage message;
                        try
                        {
                            message = line.ToObject<ComMessage>();
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("unparsable message: " + e.Message);
                            continue;
                        }
                        Handle(message, (appName, result, progress, text) =>
                        {
                            var answer = new ComMessage
                            {
                                AppName = appName,
                                MessageType = message.MessageType,
                                EventArgs = new ComMessageEventArgs { Result = result, Progress = progress, Exception = text }
                            }.ToJsonString();
                            Console.WriteLine("-> " + answer);
                            try
                            {
                                writer.WriteLine(answer);
                            }
                            catch (IOException)
                            {
                                // The program has gone; the job goes on.
                            }
                        });
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private void Handle(ComMessage message, Action<string, UpdateResult, double, string> answer)
        {
            var app = message.AppName;
            if (message.MessageType == MessageType.ExitProcessCount)
            {
                return;
            }
            var paramFile = Path.Combine(_configFolder, Path.GetFileName(app ?? string.Empty) + ".json");
            if (!File.Exists(paramFile))
            {
                Console.WriteLine("unknown application: " + app);
                return;
            }
            var param = new Param(paramFile);
            try
            {
                switch (message.MessageType)
                {
                    case MessageType.SoftwareCheckUpdate:
                        if (app == SupportSoftware.VelsatecService)
                        {
                            VelsatecServiceUpdateProcedure.Update(param, p => answer("Lychee", UpdateResult.Progress, p, null));
                        }
                        else if (VelsatecServiceUpdateProcedure.GetUpdateInfo(param) != null)
                        {
                            answer(app, UpdateResult.Updatable, 0, new PrepareUpdateInfo().ToJsonString());
                        }
                        break;
                    case MessageType.PrepareUpdate:
                        var updateInfo = VelsatecServiceUpdateProcedure.GetUpdateInfo(param);
                        if (updateInfo == null)
                        {
                            break;
                        }
                        var filePathInfo = VelsatecServiceUpdateProcedure.Prepare(param, updateInfo);
                        if (filePathInfo == null)
                        {
                            answer(app, UpdateResult.NetworkError, 0, null);
                            break;
                        }
                        lock (_prepared)
                        {
                            _prepared[app] = Tuple.Create(updateInfo, filePathInfo);
                        }
                        answer(app, UpdateResult.Updatable, 1, new PrepareUpdateInfo { IsPreparationCompleted = true }.ToJsonString());
                        break;
                    case MessageType.BeginUpdate:
                        Tuple<UpdateInfo, FilePathInfo> prepared;
                        lock (_prepared)
                        {
                            if (!_prepared.TryGetValue(app, out prepared))
                            {
                                break;
                            }
                            _prepared.Remove(app);
                        }
                        VelsatecServiceUpdateProcedure.Install(param, prepared.Item1, prepared.Item2);
                        answer(app, UpdateResult.DownloaderComplete, 1, null);
                        break;
                }
            }
            catch (WebException e)
            {
                answer(app, UpdateResult.NetworkUnavailable, 0, e.Message);
            }
            catch (Exception e)
            {
                answer(app, UpdateResult.NetworkError, 0, e.Message);
            }
        }
    }
}
