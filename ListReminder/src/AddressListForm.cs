/*
 * Dialog for editing a semicolon-separated list of e-mail addresses: the constructor loads the
 * given string into a list box, and adds and deletes rewrite the AddressList property from the
 * list box contents, so a caller can read it after the form closes. Before an address is added,
 * Outlook is asked through COM interop to resolve it as a recipient, and it is rejected if it does
 * not resolve or is already listed. The delete button is enabled only while something is selected.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Application = Microsoft.Office.Interop.Outlook.Application;

namespace ListReminder
{
    public partial class AddressListForm : Form
    {
        [DllImport("dwmapi.dll")]
        public static extern int DwmSetWindowAttribute(IntPtr hwnd, int attribute, int[] attrValue, int attrSize);

        public string AddressList { get; set; }

        public AddressListForm(string strAddressList)
        {
            InitializeComponent();

            AddressList = "";

            // Reading Handle forces the window handle to be created; the call passes attribute 20
            // with a single 4-byte int value of 1 to DWM for this window.
            DwmSetWindowAttribute(this.Handle, 20, new int[] { 1 }, 4);

            btnDelete.Enabled = false;

            // The designer code attaches this same handler, so it runs twice per selection change;
            // it only recomputes Enabled from the current selection, so the result is unchanged.
            lstAddress.SelectedIndexChanged += lstAddress_SelectedIndexChanged;

            AddressList = strAddressList;

            UpdateAddressList();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            string emailAddress = txtAddress.Text.Trim();

            if (string.IsNullOrEmpty(emailAddress))
            {
                MessageBox.Show(this, "メールアドレスを入力してください。",
                               "入力エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // メールアドレスの検証結果を確認
            Application outlookApp = null;
            try
            {
                outlookApp = new Application();
                // Resolve checks the text against Outlook's address books; a name that cannot be
                // matched leaves Resolved false.
                Recipient recipient = outlookApp.Session.CreateRecipient(emailAddress);

                // Resolve メソッドで宛先を解決する
                recipient.Resolve();

                if (!recipient.Resolved)
                {
                    MessageBox.Show(this, "有効なメールアドレスではありません。",
                                   "入力エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // 重複チェック
                if (lstAddress.Items.Contains(emailAddress))
                {
                    MessageBox.Show(this, "そのメールアドレスは既にリストに存在します。",
                                   "重複エラー", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // The duplicate test above compares strings exactly, so an address that differs
                // only in letter case is added as a new item.
                lstAddress.Items.Add(emailAddress);
                txtAddress.Clear();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(this, "メールアドレスの検証中にエラーが発生しました: " + ex.Message,
                               "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Releases the Outlook COM reference on every path, including the early returns
                // inside try.
                if (outlookApp != null && Marshal.IsComObject(outlookApp))
                {
                    Marshal.ReleaseComObject(outlookApp);
                }
            }

            // Reached only after a successful add or a caught exception; the early returns leave
            // AddressList as it was.
            AddressList = GetListBoxItemsAsSemicolonSeparatedString();
        }

        private void UpdateAddressList()
        {
            if (string.IsNullOrEmpty(AddressList))
            {
                return;
            }

            var addresses = AddressList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var address in addresses)
            {
                var trimmedAddress = address.Trim();
                if (!string.IsNullOrEmpty(trimmedAddress) && !lstAddress.Items.Contains(trimmedAddress))
                {
                    lstAddress.Items.Add(trimmedAddress);
                }
            }
         }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (lstAddress.SelectedItems.Count == 0)
            {
                MessageBox.Show(this, "削除する項目を選択してください。",
                               "選択エラー", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // 削除の確認
            DialogResult result = MessageBox.Show(this,
                $"{lstAddress.SelectedItems.Count} 件の項目を削除しますか？",
                "削除の確認", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (result == DialogResult.Yes)
            {
                // 選択された項目を控えてから削除する
                var itemsToDelete = new List<string>();
                // Removing items changes SelectedItems, so the selection is copied into a separate
                // list before any removal.
                foreach (var item in lstAddress.SelectedItems)
                {
                    itemsToDelete.Add(item.ToString());
                }

                foreach (var item in itemsToDelete)
                {
                    lstAddress.Items.Remove(item);
                }
            }
            // Recomputed even when the user answers No, which yields the same string.
            AddressList = GetListBoxItemsAsSemicolonSeparatedString();
        }

        private void lstAddress_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 選択項目がある場合のみ削除ボタンを有効化
            btnDelete.Enabled = (lstAddress.SelectedItems.Count > 0);
        }

        /// <summary>
        /// The cast to string relies on only strings being added to the list; an empty list gives
        /// an empty string.
        /// </summary>
        private string GetListBoxItemsAsSemicolonSeparatedString()
        {
            // LINQ を使用して ListBox の内容を配列に変換
            string[] arr = lstAddress.Items.Cast<string>().ToArray();

            // 各要素を ";" で区切って1つの文字列に結合
            return string.Join(";", arr);
        }
        
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
