/*
 * Enforces a trial period: on first run the current date is stored under
 * HKCU\Software\ListReminder, and later runs compare it with today and prompt for a serial number
 * once more than 15 days have passed. The ActivationManager it creates reads its registry path and
 * target sum from this object's properties, so the activation flag and the trial date share one
 * key. Declining, cancelling or entering a rejected serial ends the process, and the checks run
 * only when constructed with true.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;
using mcdb;
using Microsoft.VisualBasic;

namespace ListReminder
{
    public class AppValidator : mcdb.IAppValidator
    {
        // 設定（アプリ側で定義）
        private const int EXPIRATION_DAYS = 15;
        private const string REGISTRY_KEY = @"Software\ListReminder";
        private const string REGISTRY_VALUE_NAME = "FirstRunDate";
        private const int ACTIVATION_VERIFICATION_SUM = 42;
        private readonly ActivationManager _activationManager ;

        public int ActivationVerificationSum => ACTIVATION_VERIFICATION_SUM;
        public string RegistryKey => REGISTRY_KEY;

        public ActivationManager ActivationManager => _activationManager;

        public AppValidator(bool bEnableValidator)
        {
            // The properties return constants, so the manager can read them even though this
            // constructor has not finished.
            _activationManager = new ActivationManager(this);
            if (bEnableValidator)
            {
                CheckAndValidate();
            }
        }

        public AppValidator()
        {
            _activationManager = new ActivationManager(this);
        }

        private void CheckAndValidate()
        {
            // アクティベーション済みならスキップ
            if (_activationManager.IsActivated()) return;

            // Opened writable because the parse-failure branch below writes to it.
            using (RegistryKey appKey = Registry.CurrentUser.OpenSubKey(RegistryKey, true))
            {
                // 初回起動時の処理
                if (appKey == null)
                {
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryKey))
                    {
                        // The first run only records the date and returns; no expiry check happens
                        // until the next start.
                        key.SetValue(REGISTRY_VALUE_NAME, DateTime.Today.ToString("yyyy-MM-dd"));
                    }
                    return;
                }

                // 2回目以降の処理
                object value = appKey.GetValue(REGISTRY_VALUE_NAME);
                // A missing or non-string value, or one that does not parse, is overwritten with
                // today, which restarts the trial period.
                if (value is string dateStr &&
                    DateTime.TryParse(dateStr, out DateTime firstRunDate))
                {
                    // Compares whole days: a first run on the 1st gives 15 on the 16th, which is
                    // still allowed, and 16 on the 17th, which triggers the dialog.
                    if ((DateTime.Today - firstRunDate).TotalDays > EXPIRATION_DAYS)
                    {
                        ShowExpirationDialog();
                    }
                }
                else
                {
                    // 日付のパースに失敗した場合は、日付を更新する。
                    appKey.SetValue(REGISTRY_VALUE_NAME, DateTime.Today.ToString("yyyy-MM-dd"));
                }
            }
        }

        private void ShowExpirationDialog()
        {
            DialogResult result = MessageBox.Show(
                "このアプリケーションは有効期限が切れました。\n" +
                "ライセンス認証を行いますか？", "期限切れのお知らせ",
                MessageBoxButtons.YesNo,    // YesNoボタンを表示
                MessageBoxIcon.Warning);
            if (result == DialogResult.Yes)
            {
                // InputBox returns an empty string when cancelled, which takes the not-entered
                // branch.
                string serialNumber = Interaction.InputBox("シリアル番号を入力してください", "ライセンス認証");
                if (!string.IsNullOrEmpty(serialNumber))
                {
                    // Activate already shows its own error for an invalid serial before the
                    // failure message below; on success the method returns and the app continues.
                    if (_activationManager.Activate(serialNumber))
                    {
                        MessageBox.Show("ライセンス認証が完了しました！", "成功");
                    }
                    else
                    {
                        MessageBox.Show("ライセンス認証に失敗しました。", "失敗");
                        System.Environment.Exit(0);
                    }
                }
                else
                {
                    MessageBox.Show("シリアル番号が入力されませんでした。", "失敗");
                    System.Environment.Exit(0);
                }
            }
            else
            {
                // Choosing No exits the process immediately with code 0.
                System.Environment.Exit(0);
            }

        }
    }

}
