/*
 * Keeps a per-user activation flag in the registry and checks serial numbers of the form
 * NNNN-NNNN-NNNN, whose twelve digits must add up to a target sum. The registry key path and the
 * target sum come from an IAppValidator, passed either to the constructor or to setAppValidator.
 * Activate and ForceActivate both end in PerformActivation, which writes the DWORD 1 that
 * IsActivated later reads back. GenerateValidSerialNumber builds random serials against the same
 * target sum and checks each one with IsValidSerialNumber.
 */
using mcdb;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Windows.Forms;

namespace ListReminder
{

    public class ActivationManager : mcdb.IActivationManager
    {    
        private string _registryKey;
        private int _verificationSum;
        private const string ACTIVATED_VALUE_NAME = "IsActivated";
        private mcdb.IAppValidator _appValidator;

        public ActivationManager(mcdb.IAppValidator validator)
        {
            _registryKey = validator.RegistryKey;  // ← app依存要素メソッドから取得
            _verificationSum = validator.ActivationVerificationSum;
        }

        public ActivationManager(int SumNumber)
        {
            _verificationSum = SumNumber;
        }

        public ActivationManager()
        {
        }

        /// <summary>
        /// 検証に使用する合計数を設定する
        /// </summary>
        /// <param name="validator"></param>
        public void setAppValidator(IAppValidator validator)
        {
            _appValidator = validator;
            _verificationSum = validator.ActivationVerificationSum;
        }

        // アクティベーション状態を確認するメソッド
        public bool IsActivated()
        {
            using (RegistryKey appKey = Registry.CurrentUser.OpenSubKey(_registryKey))
            {
                if (appKey != null)
                {
                    object activatedValue = appKey.GetValue(ACTIVATED_VALUE_NAME);
                    // Only a stored value equal to 1 counts as activated; a missing value or a
                    // missing key gives false.
                    return (activatedValue != null && (int)activatedValue == 1);
                }
            }
            return false;
        }

        // シリアルキーを検証するメソッド
        public bool IsValidSerialNumber(string serialNumber)
        {
            // シリアル番号を分割
            var parts = serialNumber.Split('-');

            // 分割されたパーツの数をチェック
            if (parts.Length != 3 || !parts.All(p => p.Length == 4 && p.All(char.IsDigit)))
            {
                // Rejected unless there are exactly three parts of exactly four digits each, so
                // "123-4567-8901" and "1234-5678-901a" both fail here.
                return false;
            }

            // 各パーツの合計を計算
            var sum1 = parts[0].Sum(c => c - '0');
            // Each part's digit sum is taken by subtracting '0' from each char; for example,
            // 9999-6000-0000 gives 36 + 6 + 0 = 42, which passes when the target is 42.
            var sum2 = parts[1].Sum(c => c - '0');
            var sum3 = parts[2].Sum(c => c - '0');

            // 全ての合計値が目標の合計値になるかどうかを検証
            return (sum1 + sum2 + sum3 == _verificationSum);
        }

        // アクティベーションを行うメソッド
        public bool Activate(string serialNumber)
        {
            // A valid serial goes on to write the flag; an invalid one shows an error box here and
            // returns false without touching the registry.
            if (IsValidSerialNumber(serialNumber))
            {
                return PerformActivation();
            }
            else
            {
                MessageBox.Show("無効なシリアル番号です。", "エラー");
                return false;
            }
        }

        // 強制アクティベーションを行うメソッド
        public bool ForceActivate()
        {
            // Skips the serial check and writes the flag directly.
            return PerformActivation();
        }

        // アクティベーションの共通処理
        private bool PerformActivation()
        {
            try
            {
                // CreateSubKey opens the key if it exists and creates it otherwise, so this also
                // works on first activation; any exception is shown to the user and reported as
                // false.
                using (RegistryKey appKey = Registry.CurrentUser.CreateSubKey(_registryKey))
                {
                    appKey.SetValue(ACTIVATED_VALUE_NAME, 1, RegistryValueKind.DWord);
                    return true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"アクティベーションに失敗しました。\n{ex.Message}", "エラー");
                return false;
            }
        }



        /// <summary>
        /// 有効なシリアル番号を生成するメソッド
        /// </summary>
        public string GenerateValidSerialNumber()
        {
            var rand = new Random();
            var sb = new System.Text.StringBuilder();

            // Eleven digits are drawn at random, each capped at both 9 and what is left of the
            // target, and the twelfth digit is whatever remains.
            int remainingSum = _verificationSum; // 現在残っている目標の合計値

            // 各パーツを生成するループ
            for (int i = 0; i < 4; i++) // part1
            {
                // 残っている合計値から最大値を計算。ただし、Random.Nextは上限値を含まないため注意
                int max = Math.Min(9, remainingSum - 0); // 1桁の最大値は9
                int currentDigit = rand.Next(max + 1); // 0以上max以下の乱数

                sb.Append(currentDigit);
                remainingSum -= currentDigit;
            }

            sb.Append("-"); // ハイフンを追加

            for (int i = 0; i < 4; i++) // part2
            {
                int max = Math.Min(9, remainingSum - 0);
                int currentDigit = rand.Next(max + 1);

                sb.Append(currentDigit);
                remainingSum -= currentDigit;
            }

            sb.Append("-"); // ハイフンを追加

            for (int i = 0; i < 3; i++) // part3
            {
                int max = Math.Min(9, remainingSum - 0);
                int currentDigit = rand.Next(max + 1);

                sb.Append(currentDigit);
                remainingSum -= currentDigit;
            }

            // 最後の桁は残った合計値（remainingSum）を使う
            sb.Append(remainingSum);

            string serialNumber = sb.ToString();
            // The last appended value can exceed 9: with a target of 42, if the first eleven
            // digits add to 30, the remainder 12 makes the last part five characters long, so
            // validation fails and generation starts over; a remainder from 0 to 9 passes.
            if (!IsValidSerialNumber(serialNumber))
            {
                // 検証に失敗した場合、再度生成を試みる（再帰的に呼び出す）
                return GenerateValidSerialNumber();
            }

            return serialNumber;
        }
    }
}
