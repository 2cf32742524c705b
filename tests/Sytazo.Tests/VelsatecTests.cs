/*
 * Tests the update and usage-data library end to end on the loopback address: zipping and
 * unzipping, resumable download, version folder paths, the MAC address, cached usage posts, a full
 * update, and the message service that reports whether an update is ready. Servers listen on ports
 * picked by FreePort, Installed lays out the installed version and the Param file, and each test
 * stops what it started in a finally block.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using Velsatec.Application.Service.Common;
using Velsatec.Application.Service.Common.Update_;
using Velsatec.Application.Service.Common.Update_.DownloadTools;
using Velsatec.Application.Service.Common.UpdateInfo_;
using Velsatec.Application.Service.Common.UserAnalyze;
using Velsatec.Application.Service.Common.Zip;
using VelsatecService;
using Xunit;

namespace Sytazo.Tests
{
    public class VelsatecTests
    {
        private static int FreePort()
        {
            // Port 0 lets the system pick a free port. Stopping the listener frees it again, for a
            // server to take or, left unbound, to serve as a dead address.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static UpdateServer.UpdateServer StartServer(string folder, int port)
        {
            // The server serves the "pkg" folder and logs each analytics post it receives to
            // analytics.log, one line per post as the usage test reads it.
            var server = new UpdateServer.UpdateServer("http://127.0.0.1:" + port + "/", Path.Combine(folder, "pkg"), Path.Combine(folder, "analytics.log"));
            server.Start();
            return server;
        }

        /// <summary>
        /// Version 1 installed (a.txt, b.txt), a version 2 package (b.txt) on the server's folder,
        /// and the Param file of the application "EasiNote" pointing at a server on the given port.
        /// </summary>
        private static Param Installed(string folder, int port)
        {
            Directory.CreateDirectory(Path.Combine(folder, "inst", "1"));
            Directory.CreateDirectory(Path.Combine(folder, "pkg"));
            File.WriteAllText(Path.Combine(folder, "inst", "1", "a.txt"), "a1");
            File.WriteAllText(Path.Combine(folder, "inst", "1", "b.txt"), "b1");
            File.WriteAllText(Path.Combine(folder, "b.txt"), "b2");
            // The package is named application name, underscore, target version and ".zip", and it
            // holds only b.txt, so the update has to take a.txt from version 1.
            ZipCorporation.ZipFile(Path.Combine(folder, "b.txt"), Path.Combine(folder, "pkg", "EasiNote_2.zip"));
            var param = new Param(Path.Combine(folder, "EasiNote.json"));
            param.AppParam = new AppParam { InstallPath = Path.Combine(folder, "inst"), AppName = "EasiNote", AppVersion = "1" };
            param.WebParam.ServerUpdate = "http://127.0.0.1:" + port + "/update";
            param.WebParam.ServerUri = "http://127.0.0.1:" + port + "/analyze";
            // Save writes the Param to the json path, which the update test reads back through a
            // new Param.
            param.Save();
            return param;
        }

        [Fact]
        public void ZipThenUnzipGivesTheFileBack()
        {
            var folder = TempFolder.New();
            File.WriteAllText(Path.Combine(folder, "a.txt"), "hello");
            ZipCorporation.ZipFile(Path.Combine(folder, "a.txt"), Path.Combine(folder, "a.zip"));
            // The "out" folder does not exist beforehand.
            ZipCorporation.DeCompressionZip(Path.Combine(folder, "a.zip"), Path.Combine(folder, "out"));
            Assert.Equal("hello", File.ReadAllText(Path.Combine(folder, "out", "a.txt")));
        }

        [Fact]
        public void UnzipRefusesAnEntryOutsideTheFolder()
        {
            var folder = TempFolder.New();
            var zip = Path.Combine(folder, "evil.zip");
            using (var stream = new ZipOutputStream(File.Create(zip)))
            {
                // The entry name uses ".." to climb out of the target folder.
                stream.PutNextEntry(new ZipEntry("../out2/evil.txt"));
                stream.Write(new byte[] { 1 }, 0, 1);
            }
            Assert.Throws<InvalidDataException>(() => ZipCorporation.DeCompressionZip(zip, Path.Combine(folder, "out")));
            // Nothing is expected to be written before the refusal, so the sibling folder out2
            // stays absent.
            Assert.False(Directory.Exists(Path.Combine(folder, "out2")));
        }

        [Fact]
        public void DownloadResumesAPartialFile()
        {
            var folder = TempFolder.New();
            Directory.CreateDirectory(Path.Combine(folder, "pkg"));
            var content = new byte[5000];
            // Seed 1 makes the content the same on every run.
            new Random(1).NextBytes(content);
            File.WriteAllBytes(Path.Combine(folder, "pkg", "p.bin"), content);
            var part = Path.Combine(folder, "p.bin");
            // The local file holds the first 2000 of the 5000 bytes; Download is expected to
            // complete it to the whole file.
            File.WriteAllBytes(part, content.Take(2000).ToArray());
            var port = FreePort();
            var server = StartServer(folder, port);
            try
            {
                // The server maps /packages/ onto its pkg folder.
                Assert.True(HttpWebRequestTool.Download("http://127.0.0.1:" + port + "/packages/p.bin", part));
                Assert.Equal(content, File.ReadAllBytes(part));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void DownloadFromADeadAddressReturnsFalse()
        {
            var folder = TempFolder.New();
            // Nothing listens on FreePort's port, so the connection fails and Download is expected
            // to return false instead of throwing.
            Assert.False(HttpWebRequestTool.Download("http://127.0.0.1:" + FreePort() + "/p.bin", Path.Combine(folder, "p.bin")));
        }

        [Fact]
        public void FilePathInfoPlacesTheVersionsInTheInstallFolderAndRefusesOneOutside()
        {
            var param = new Param(Path.Combine(TempFolder.New(), "none.json"));
            param.AppParam.InstallPath = TempFolder.New();
            var info = new UpdateInfo { OriginVersionCode = "1", TargetVersionCode = "2", DownloadUrl = "http://127.0.0.1/packages/App_2.zip" };
            var paths = new FilePathInfo(param, info);
            // The target version folder is InstallPath joined with TargetVersionCode. The package
            // folder is named from the download URL's file name without ".zip".
            Assert.Equal(Path.Combine(param.AppParam.InstallPath, "2"), paths.TargetPackagePath);
            Assert.Equal(Path.Combine(param.AppParam.InstallPath, "App_2"), paths.UpdatePackageFolderPath);
            // A version code with ".." would put the folder outside InstallPath, and the
            // constructor is expected to refuse it.
            info.TargetVersionCode = "../../etc";
            Assert.Throws<ArgumentException>(() => new FilePathInfo(param, info));
        }

        [Fact]
        public void GetMacGivesThisMachinesAddress()
        {
            // A machine with no network card but loopback has no address to give.
            var connected = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                n.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback &&
                n.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up && n.GetIPProperties().UnicastAddresses.Any());
            // Expected: six uppercase hex pairs joined by colons, or null when no card is up.
            var mac = Mac.GetMac();
            if (connected) Assert.Matches(new Regex("^([0-9A-F]{2}:){5}[0-9A-F]{2}$"), mac);
            else Assert.Null(mac);
        }

        [Fact]
        public void UsageDataWaitsInTheCacheUntilTheServerTakesIt()
        {
            var folder = TempFolder.New();
            var port = FreePort();
            var param = Installed(folder, port);
            // The static service now posts for this Param. The server is not started yet, so the
            // first post can only go to the cache.
            UserAnalyzeService.LycheeShareUserAnalyze = new LycheeShareUserAnalyze(param);
            var cache = Path.Combine(param.AppParam.InstallPath, "UserAnalyze.cache");
            var analytics = Path.Combine(folder, "analytics.log");
            UserAnalyzeService.PostFixedData();
            UserAnalyzeService.Save();
            // One cached line, kept in UserAnalyze.cache in the install folder.
            Assert.Single(File.ReadAllLines(cache));
            var server = StartServer(folder, port);
            try
            {
                UserAnalyzeService.PostCacheData();
                // PostCacheData is expected to send the cached line and leave the cache file
                // empty.
                Assert.Equal("", File.ReadAllText(cache));
                UserAnalyzeService.PostFixedData();
                // The log holds the cached post and then the direct one; the second carries this
                // machine's MAC as DeviceMac.
                var posts = File.ReadAllLines(analytics);
                Assert.Equal(2, posts.Length);
                Assert.Contains("\"DeviceMac\":\"" + Mac.GetMac() + "\"", posts[1]);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void UpdateOverlaysThePackageOnTheOriginVersionOnce()
        {
            var folder = TempFolder.New();
            var port = FreePort();
            var param = Installed(folder, port);
            var server = StartServer(folder, port);
            try
            {
                // Update is expected to build inst/2 from version 1 with the package laid over it,
                // and to record version 2 in the Param file.
                Assert.True(VelsatecServiceUpdateProcedure.Update(param));
                var target = Path.Combine(folder, "inst", "2");
                Assert.Equal("a1", File.ReadAllText(Path.Combine(target, "a.txt")));
                Assert.Equal("b2", File.ReadAllText(Path.Combine(target, "b.txt")));
                Assert.Equal("2", new Param(Path.Combine(folder, "EasiNote.json")).AppParam.AppVersion);
                // With version 2 recorded, a second Update is expected to return false.
                Assert.False(VelsatecServiceUpdateProcedure.Update(param));
                // Only the version folders stay in the install folder: no package file or unpacked
                // folder is left beside them.
                Assert.Equal(new[] { "1", "2" }, Directory.GetFileSystemEntries(Path.Combine(folder, "inst")).Select(Path.GetFileName).OrderBy(n => n));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TheServiceAnswersPrepareUpdateAndTellsWhenTheServerIsDown()
        {
            var folder = TempFolder.New();
            var port = FreePort();
            Installed(folder, port);
            var servicePort = FreePort();
            // The service listens on its own port and is given the test folder, where the Param
            // file lies.
            var service = new VelsatecServiceHost(servicePort, folder);
            service.Start();
            var server = StartServer(folder, port);
            // Answers arrive on another thread; BlockingCollection lets the test wait for each one
            // with a timeout.
            var answers = new BlockingCollection<string>();
            var sender = new SendMessageToService("EasiNote", servicePort);
            sender.MessageReceived += answers.Add;
            try
            {
                string json;
                // A second preparation (the update window opened again) is answered as the first.
                for (var i = 0; i < 2; i++)
                {
                    sender.Send(MessageType.PrepareUpdate);
                    // Waits up to 20 seconds for each answer.
                    Assert.True(answers.TryTake(out json, 20000));
                    var answer = json.ToObject<ComMessage>();
                    Assert.Equal("EasiNote", answer.AppName);
                    Assert.Equal(UpdateResult.Updatable, answer.EventArgs.Result);
                    // The PrepareUpdateInfo travels as JSON in the answer's Exception field.
                    Assert.True(JsonResolver.ToObject<PrepareUpdateInfo>(answer.EventArgs.Exception).IsPreparationCompleted);
                }
                // With the update server down, the next preparation is expected to answer
                // NetworkUnavailable.
                server.Stop();
                // The answer still comes when the sender disposes right after sending (as 002 does).
                sender.Send(MessageType.PrepareUpdate);
                sender.Dispose();
                Assert.True(answers.TryTake(out json, 20000));
                Assert.Equal(UpdateResult.NetworkUnavailable, json.ToObject<ComMessage>().EventArgs.Result);
            }
            finally
            {
                sender.Dispose();
                service.Stop();
            }
        }

        [Fact]
        public void AnUnparsableMessageThrows()
        {
            // Plain text that is not JSON; any JsonException subtype passes.
            Assert.ThrowsAny<JsonException>(() => "Progress 0.5".ToObject<ComMessage>());
        }
    }
}
