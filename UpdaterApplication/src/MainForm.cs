/*
 * Checks a release host for a newer version of a calling application and, if the user agrees,
 * replaces that application's files with the contents of a downloaded zip asset. The constructor
 * loads settings from the executable's folder and builds the GitHub client. The form's Load event
 * then runs the check with three command-line arguments: app name, current version and the process
 * ID to stop. On a newer release tag it fetches the matching asset URL, kills the running app,
 * downloads and extracts the zip and copies it over the install folder. Finally it hands off to a
 * batch file that restarts the app and swaps in any new copy of this updater.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Serialization;
using Octokit;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Application = System.Windows.Forms.Application;

namespace UpdaterApplication
{
    public class MainForm : Form
    {
        private readonly GitHubClient _client;
        /// <summary>
        /// Starts with the property defaults, which LoadSettings in the constructor replaces field
        /// by field when the settings file exists.
        /// </summary>
        UpdateSetting _updateSetting = new UpdateSetting(); // デフォルトの設定ファイルを取得
        private string _mainAppName;
        private Version _currentVersion;
        /// <summary>
        /// Set from the third argument in MainForm_LoadAsync and read by StartUpdateProcessAsync,
        /// which stops that process before its files are overwritten.
        /// </summary>
        private int _mainAppProcessId; // メインアプリのプロセスID

        [DllImport("dwmapi.dll")]
        public static extern int DwmSetWindowAttribute(IntPtr hwnd, int attribute, int[] attrValue, int attrSize);

        public MainForm(string[] args)
        {
            InitializeComponent();

            int useImmersiveDarkMode = 1;
            DwmSetWindowAttribute(this.Handle, 20, new int[] { useImmersiveDarkMode }, 4);

            _updateSetting.LoadSettings(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, UpdateSetting.DefaultSettingFileName)); // 実行ファイルと同じフォルダの設定ファイルを取得
            var productHeader = new ProductHeaderValue("app_update_checker");
            // An empty ServerUrl uses the client's default endpoint; otherwise the given address
            // becomes the API base, and an address the Uri constructor cannot parse throws here.
            _client = string.IsNullOrEmpty(_updateSetting.ServerUrl)
                ? new GitHubClient(productHeader)
                : new GitHubClient(productHeader, new Uri(_updateSetting.ServerUrl)); // 問い合わせ先のサーバー(空ならGitHub)

            // Deferred to the Load event; because the handler awaits, the form keeps responding
            // and the status label updates while the network calls run.
            this.Load += async (sender, e) => await MainForm_LoadAsync(args); // 起動完了したタイミングで実行
        }

        private async Task MainForm_LoadAsync(string[] args)
        {
            statusLabel.Text = "アップデートの確認を開始します...";

            // With fewer than three arguments there is nothing to compare against, so the updater
            // exits without contacting the server.
            if (args.Length < 3)
            {
                statusLabel.Text = "アプリケーションは最新版です。";
                Application.Exit();
                return;
            }

            _mainAppName = args[0];
            // Version and int.Parse throw on malformed input; for example "1.2.0" and "4312"
            // become version 1.2.0 and process 4312.
            _currentVersion = new Version(args[1]);
            _mainAppProcessId = int.Parse(args[2]);

            var latestVersion = await GetLatestReleaseVersionAsync();
            if (latestVersion == null)
            {
                statusLabel.Text = "最新バージョン情報を取得できませんでした。";
                Application.Exit();
                return;
            }

            Version latestVersionParsed;
            // A leading 'v' is stripped, so tag "v1.3.0" parses to 1.3.0 and beats a current
            // 1.2.0. Version treats missing parts as lower, so tag "1.3" is older than current
            // "1.3.0". A tag that fails to parse or is not greater goes to the up-to-date branch.
            if (Version.TryParse(latestVersion.TrimStart('v'), out latestVersionParsed) && latestVersionParsed > _currentVersion)
            {
                var dialogResult = MessageBox.Show($"新しいバージョン ({latestVersion}) が利用可能です。\n\n今すぐアップデートしますか？",
                                                    "アップデート",
                                                    MessageBoxButtons.YesNo,
                                                    MessageBoxIcon.Question);

                if (dialogResult == DialogResult.No)
                {
                    statusLabel.Text = "アップデートをキャンセルしました。";
                    MessageBox.Show("アップデートをキャンセルしました。", "通知", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Application.Exit();
                    return;
                }

                // Queries the latest release a second time, so the asset comes from whatever
                // release is latest at this moment.
                string downloadUrl = await GetDownloadUrlAsync(_updateSetting.AssetFileName);
                if (string.IsNullOrEmpty(downloadUrl))
                {
                    statusLabel.Text = "ダウンロードファイルが見つかりません。";
                    Application.Exit();
                    return;
                }

                await StartUpdateProcessAsync(downloadUrl);
            }
            else
            {
                statusLabel.Text = "アプリケーションは最新版です。";
                Application.Exit();
            }
        }

        /// <summary>
        /// Returns the latest release's tag for the configured owner and repo; any exception from
        /// the request is turned into null.
        /// </summary>
        private async Task<string> GetLatestReleaseVersionAsync()
        {
            try
            {
                var latestRelease = await _client.Repository.Release.GetLatest(_updateSetting.Owner, _updateSetting.Repo);
                return latestRelease?.TagName;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 最新の GitHub リリースから、指定したファイル名を持つアセットのダウンロードURLを取得する
        /// </summary>
        /// <param name="fileName">アセットのファイル名</param>
        /// <returns>ダウンロードURL または null</returns>
        private async Task<string> GetDownloadUrlAsync(string fileName)
        {
            try
            {
                var latestRelease = await _client.Repository.Release.GetLatest(_updateSetting.Owner, _updateSetting.Repo);
                // Names are compared exactly and case-sensitively, and the first matching asset
                // wins.
                var asset = latestRelease.Assets.FirstOrDefault(a => a.Name == fileName);
                return asset?.BrowserDownloadUrl;
            }
            catch
            {
                return null;
            }
        }

        private async Task StartUpdateProcessAsync(string downloadUrl)
        {
            // A random subfolder of the temp path holds both the download and the extracted files,
            // and the finally block removes it.
            string tempDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(tempDirectory);
            string zipFilePath = Path.Combine(tempDirectory, "update.zip");

            statusLabel.Text = "メインアプリケーションを終了しています...";
            try
            {
                // 指定されたプロセスIDのプロセスを終了させ、終了を待機
                var mainApp = Process.GetProcessById(_mainAppProcessId);
                // GetProcessById throws ArgumentException when no process has that ID, and the
                // first catch treats that as the app already being closed.
                if (mainApp != null && !mainApp.HasExited)
                {
                    mainApp.Kill();
                    // The app's files must be released before the copy loop below overwrites them.
                    mainApp.WaitForExit(); // プロセスが完全に終了するまで待機
                    statusLabel.Text = "メインアプリケーションが正常に終了しました。";
                }
            }
            catch (ArgumentException)
            {
                // メインアプリが既に終了している場合はそのままアップデートを続ける
            }
            catch (Exception ex)
            {
                // Any other failure, such as being denied permission to kill the process, stops
                // the update before anything is downloaded.
                MessageBox.Show($"メインアプリケーションの終了中にエラーが発生しました: {ex.Message}", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
                return;
            }

            try
            {
                using (var client = new WebClient())
                {
                    statusLabel.Text = "ダウンロードを開始します...";
                    progressBar.Style = ProgressBarStyle.Blocks;
                    progressBar.Maximum = 100;
                    progressBar.Value = 0;
                    // WebClient raises this event through the UI thread's synchronization context,
                    // so the handler can set the controls directly.
                    client.DownloadProgressChanged += (sender, e) =>
                    {
                        progressBar.Value = e.ProgressPercentage;
                        statusLabel.Text = $"ダウンロード中... {e.ProgressPercentage}%";
                    };
                    await client.DownloadFileTaskAsync(new Uri(downloadUrl), zipFilePath);
                }

                statusLabel.Text = "ファイルの展開と上書きをしています...";
                // Extracts into the same folder as update.zip, which is why the copy loop skips
                // the zip itself.
                ZipFile.ExtractToDirectory(zipFilePath, tempDirectory);

                string mainDirectory = Path.GetDirectoryName(Application.ExecutablePath);
                string oldUpdaterPath = Application.ExecutablePath;
                string oldUpdaterName = Path.GetFileName(oldUpdaterPath);

                // 新しいUpdater.exeは一時的に別の名前で展開するため、初期値を空にする
                string newUpdaterTempPath = string.Empty;

                var files = Directory.GetFiles(tempDirectory, "*", SearchOption.AllDirectories);
                foreach (var sourceFile in files)
                {
                    if (sourceFile == zipFilePath) continue; // ダウンロードしたzip自体はコピーしない
                    // Makes the path relative to the temp folder, e.g. tempDir\lib\a.dll becomes
                    // lib\a.dll, so the zip's folder layout is reproduced under the install
                    // folder.
                    string relativePath = sourceFile.Substring(tempDirectory.Length + 1);
                    string destinationFile = Path.Combine(mainDirectory, relativePath);

                    // Updater.exeの場合は、一時的に別名で保存する
                    if (string.Equals(Path.GetFileName(destinationFile), oldUpdaterName, StringComparison.OrdinalIgnoreCase))
                    {
                        // A running executable cannot be overwritten, so the new updater is parked
                        // beside the old one, e.g. as Updater_new.exe, and renamed later by the
                        // batch file.
                        newUpdaterTempPath = Path.Combine(mainDirectory, Path.GetFileNameWithoutExtension(oldUpdaterName) + "_new" + Path.GetExtension(oldUpdaterName));
                        if (File.Exists(newUpdaterTempPath))
                        {
                            File.Delete(newUpdaterTempPath);
                        }
                        File.Move(sourceFile, newUpdaterTempPath);
                    }
                    else
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(destinationFile));
                        // Existing files are overwritten; files in the install folder that the zip
                        // lacks are left in place.
                        File.Copy(sourceFile, destinationFile, true);
                    }
                }

                statusLabel.Text = "アップデートを完了し、メインアプリケーションを起動します...";

                // メインアプリを起動し、その後、自身を削除する
                CreateAndRunUpdaterBat(oldUpdaterPath, newUpdaterTempPath, _updateSetting.KickAppFileNameForStart);

                // Exiting right after the batch file starts lets it delete and rename this
                // executable once this process has ended.
                Application.Exit();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"アップデート中にエラーが発生しました: {ex.Message}", "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Restarts the app that was killed earlier, using KickAppFileNameForStart in the
                // install folder; files copied before the failure stay in place.
                Process.Start(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), _updateSetting.KickAppFileNameForStart)); // 終了させたメインアプリを起動し直す
                Application.Exit();
            }
            finally
            {
                // Runs on success and on failure, after the batch file has already been started.
                if (Directory.Exists(tempDirectory)) Directory.Delete(tempDirectory, true);
            }
        }

        /// <summary>
        /// Writes a batch file to the temp folder and starts it with elevation requested. The file
        /// launches the main app and waits about two seconds using three pings. When
        /// newUpdaterTempPath is non-empty it replaces the old updater with the new one. Finally it
        /// deletes itself through %~f0.
        /// </summary>
        private void CreateAndRunUpdaterBat(string oldUpdaterPath, string newUpdaterTempPath, string mainAppFileName)
        {
            string batFileName = "update_self.bat";
            string batFilePath = Path.Combine(Path.GetTempPath(), batFileName);
            string oldUpdaterName = Path.GetFileName(oldUpdaterPath);
            string mainAppPath = Path.Combine(Path.GetDirectoryName(oldUpdaterPath), mainAppFileName);

            string batContents = $@"
                                @echo off
                                start """" ""{mainAppPath}""
                                ping -n 3 127.0.0.1 > nul
                                if not ""{newUpdaterTempPath}""==""{string.Empty}"" (
                                    del ""{oldUpdaterPath}""
                                    ren ""{newUpdaterTempPath}"" ""{oldUpdaterName}""
                                )
                                del ""%~f0""
                                ";
            // Trim drops the leading and trailing blank lines so that @echo off is the first line
            // of the file.
            File.WriteAllText(batFilePath, batContents.Trim());

            var psi = new ProcessStartInfo
            {
                FileName = batFilePath,
                UseShellExecute = true,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                Verb = "runas"
            };
            // Not waited on: the batch file outlives this process and renames the updater after
            // Application.Exit.
            Process.Start(psi);
        }

        #region Windows フォーム デザイナーで生成されたコード

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.ProgressBar progressBar;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.statusLabel = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();

            this.statusLabel.Anchor = AnchorStyles.None;
            this.statusLabel.Location = new System.Drawing.Point(12, 9);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(260, 23);
            this.statusLabel.TabIndex = 0;
            this.statusLabel.Text = "初期化中...";
            this.statusLabel.TextAlign = ContentAlignment.MiddleCenter;

            this.progressBar.Anchor = AnchorStyles.None;
            this.progressBar.Location = new System.Drawing.Point(12, 35);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(260, 23);
            this.progressBar.TabIndex = 1;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(280, 65);
            this.ControlBox = false;
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.statusLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Updater";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
