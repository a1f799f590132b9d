/*
 * Tests the updater's settings round trip, and runs its MainForm until it closes itself. One run
 * talks to a local release server started from a Python script, the other to a port where nothing
 * listens. Each run checks the final status text. The update.xml sits beside the test binaries,
 * not in the temporary folder, and each test overwrites it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using UpdaterApplication;
using Xunit;

namespace Tests
{
    public class UpdaterTests : TestFolder
    {
        private static int FreePort()
        {
            // Port 0 lets the operating system pick a free port. It is released at once, so it
            // stays unused only until something else claims it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // Updater はカレントフォルダ(テスト用の一時フォルダ)ではなく、実行ファイルのフォルダの update.xml を読む
        private static readonly string UpdateXml = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, UpdateSetting.DefaultSettingFileName);

        private void WriteUpdateXml(int port)
        {
            new UpdateSetting
            {
                Repo = "ListReminder",
                AssetFileName = "ListReminder.zip",
                KickAppFileNameForStart = "ListReminder.exe",
                ServerUrl = $"http://127.0.0.1:{port}/"
            }.SaveSettings(UpdateXml);
        }

        // Program.Main と同じく MainForm を起動し、自分で閉じた時の状態表示を返す
        private static string RunUpdater()
        {
            // The arguments follow ListReminder's order: product name, version, process id.
            using (var form = new UpdaterApplication.MainForm(new[] { "ListReminder", "1.0.0.0", "1" }))
            {
                // Looked up before Run, then read after the form has closed but before the using
                // block disposes it.
                Control status = form.Controls["statusLabel"];
                Application.Run(form);
                return status.Text;
            }
        }

        [Fact]
        public void UpdateXmlIsLoadedWithTheServerUrl()
        {
            // Nothing listens on 8080; this test only saves and reloads the settings.
            WriteUpdateXml(8080);

            var setting = new UpdateSetting();
            using (File.OpenRead(UpdateXml)) // 書き込みを許さないファイルでも読み込める
            {
                setting.LoadSettings(UpdateXml);
            }

            Assert.Equal("ListReminder", setting.Repo);
            Assert.Equal("ListReminder.zip", setting.AssetFileName);
            Assert.Equal("ListReminder.exe", setting.KickAppFileNameForStart);
            Assert.Equal("http://127.0.0.1:8080/", setting.ServerUrl);
        }

        [Fact]
        public void ReleaseNoNewerThanTheGivenVersionEndsUpToDate()
        {
            int port = FreePort();
            WriteUpdateXml(port);
            Directory.CreateDirectory(Path.Combine(Folder, "releases", "v1.0.0"));
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "github_releases.py");
            using (Process server = Process.Start(new ProcessStartInfo("python3", $"\"{script}\" releases {port}") { UseShellExecute = false }))
            {
                try
                {
                    // Polls up to 100 times at 100 ms intervals, about ten seconds, and continues
                    // even if the server never answers.
                    for (int i = 0; i < 100 && !CanConnect(port); i++) Thread.Sleep(100);
                    Assert.Equal("アプリケーションは最新版です。", RunUpdater());
                }
                finally
                {
                    // Stops the server even when the assertion fails.
                    server.Kill();
                }
            }
        }

        [Fact]
        public void ServerThatDoesNotAnswerEndsInNoVersionInformation()
        {
            // Nothing listens on this port, so the request fails and the updater reports that no
            // version information was obtained.
            WriteUpdateXml(FreePort());

            Assert.Equal("最新バージョン情報を取得できませんでした。", RunUpdater());
        }

        private static bool CanConnect(int port)
        {
            try
            {
                // The constructor connects immediately, and the client is closed straight away.
                using (new TcpClient("127.0.0.1", port)) return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
