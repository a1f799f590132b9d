/*
 * Builds the main window, whose constructor runs the AppValidator check before any control exists.
 * It then loads ToolSetting, shows its titles and data folder, and creates the AddressBook. Load
 * starts the external updater. The menu imports a CSV name dictionary into the address book. The
 * button edits the CC list through AddressListForm. Settings are written only when the form
 * closes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace ListReminder
{
    public partial class MainForm : Form
    {
        private readonly ToolSetting _toolSetting;
        private readonly AddressBook _addressBook;

        public MainForm()
        {
            // 試用期間とライセンス認証の確認
            new AppValidator(true);

            // Must run before the control texts below are set, because it creates those controls.
            InitializeComponent();

            _toolSetting = new ToolSetting();
            _toolSetting.LoadSettings();
            _addressBook = new AddressBook();

            this.Text = _toolSetting.ToolMainTitle + " " + _toolSetting.ToolSubTitle;
            lblDescription.Text = _toolSetting.Disctiption;
            lblDataDir.Text = _toolSetting.LableExportDataDir;
            txtDataDir.Text = _toolSetting.DataDir;
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // アップデートの確認: 製品名、バージョン、プロセスIDの順に渡す
            string updaterPath = Path.Combine(Application.StartupPath, "Updater.exe");
            string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // The product name is quoted because it may contain spaces; the version and process id
            // follow without quotes.
            Process.Start(updaterPath, $"\"{Application.ProductName}\" {version} {Process.GetCurrentProcess().Id}");
        }

        private void menuImportNameDictionary_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = "CSVファイル (*.csv)|*.csv";
                dialog.RestoreDirectory = true; // 設定ファイルはカレントフォルダに保存するため
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Any import failure is shown in a message box, and the window stays open.
                    try
                    {
                        _addressBook.UpdateListFromCsv(dialog.FileName);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, "人名辞書の読み込み中にエラーが発生しました: " + ex.Message,
                                       "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        private void btnReminderCC_Click(object sender, EventArgs e)
        {
            using (var addressListForm = new AddressListForm(_toolSetting.ReminderCC))
            {
                addressListForm.ShowDialog(this);
                // The list is read back whatever ShowDialog returned. It reaches setting.xml only
                // when SaveSettings runs on closing.
                _toolSetting.ReminderCC = addressListForm.AddressList;
            }
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // This is the only place where changes such as ReminderCC are written to disk.
            _toolSetting.SaveSettings();
        }
    }
}
