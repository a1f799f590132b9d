/*
 * Tests the ListReminder classes, each in a fresh empty current folder supplied by TestFolder, so
 * setting.xml and address.xml start absent. Tests build the address book from a Shift_JIS CSV,
 * then read it back through a new AddressBook to prove it was saved. They also check lookups,
 * edits, settings persistence, the serial check and the CC dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using ListReminder;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class ListReminderTests : TestFolder
    {
        /// <summary>
        /// The header is followed by rows with 6, 5 and 3 fields. This exercises a given address,
        /// an address built from the English names, and a row with no English names at all.
        /// </summary>
        private const string Csv =
            "氏名,姓カナ,名カナ,姓英字,名英字,メールアドレス\n" +
            "山田 太郎,ヤマダ,タロウ,Yamada,Taro,taro.yamada@example.com\n" +
            "鈴木 花子,スズキ,ハナコ,Suzuki,Hanako\n" +
            "佐藤 一郎,サトウ,イチロウ\n";

        private AddressBook ImportCsv()
        {
            File.WriteAllText("names.csv", Csv, Encoding.GetEncoding("Shift_JIS"));
            var book = new AddressBook();
            book.UpdateListFromCsv("names.csv");
            return book;
        }

        [Fact]
        public void MainWindowRecordsFirstRunAndShowsSettings()
        {
            // Constructing the form, without showing it, is enough to create setting.xml and to
            // write FirstRunDate under the user's registry key.
            using (var form = new ListReminder.MainForm())
            {
                Assert.Equal("Reminder for Excel task list", form.Text);
            }
            Assert.True(File.Exists("setting.xml"));
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\ListReminder"))
            {
                Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), key.GetValue("FirstRunDate"));
            }
        }

        [Fact]
        public void SerialCheckRefusesWrongShapeAndWrongSum()
        {
            ActivationManager manager = new AppValidator().ActivationManager;

            // This input has too few groups. The next has a non-digit. The third has the right
            // shape, three groups of four digits, and fails only on the checksum.
            Assert.False(manager.IsValidSerialNumber("1234-5678"));
            Assert.False(manager.IsValidSerialNumber("12a4-5678-9012"));
            Assert.False(manager.IsValidSerialNumber("0000-0000-0001"));
            // Nothing has been activated in a fresh registry.
            Assert.False(manager.IsActivated());
        }

        [Fact]
        public void ImportedCsvIsSavedAndReadBackWithGeneratedAddresses()
        {
            ImportCsv();

            List<List<string>> list = new AddressBook().GetAddressList();
            Assert.Equal(3, list.Count);
            Assert.Equal("山田 太郎", list[0][0]);
            Assert.Equal("taro.yamada@example.com", list[0][5]);
            Assert.Equal("hanako.suzuki@unknown.mail", list[1][5]);
            // Missing fields are padded to six empty strings, and no address is built when both
            // English names are empty.
            Assert.Equal(new[] { "佐藤 一郎", "サトウ", "イチロウ", "", "", "" }, list[2]);
        }

        [Fact]
        public void LookupsFindByEachStageAndFallBackToTheSearchText()
        {
            // With an empty book, the whitespace search text contributes nothing, leaving only the
            // domain.
            Assert.Equal("@unknown.mail", new AddressBook().GetEmailAddress(" "));

            AddressBook book = ImportCsv();

            Assert.Equal("taro.yamada@example.com", book.GetEmailAddress("山田"));
            // One word of the search text, yamada, matches the English last name even though the
            // other word matches nothing.
            Assert.Equal("taro.yamada@example.com", book.GetEmailAddress("yamada nobody"));
            Assert.Equal("hanako.suzuki@unknown.mail", book.GetEmailAddress("ハナコ"));
            // A matched entry with no English names yields the search text plus the domain.
            Assert.Equal("イチロウ@unknown.mail", book.GetEmailAddress("イチロウ"));
            Assert.Equal("nobodyelse@unknown.mail", book.GetEmailAddress("nobody else"));
            Assert.Equal("someone@other.jp", book.GetEmailAddress("someone@other.jp"));

            // The space is ignored in this match, and the second case shows lookup by English
            // first name in another letter case.
            Assert.Equal("Suzuki", book.GetLastNameAlpha("鈴木花子"));
            Assert.Equal("Suzuki", book.GetLastNameAlpha("hanako"));
            Assert.Equal("nobody", book.GetLastNameAlpha("nobody"));
        }

        [Fact]
        public void UpdateAndDeleteAreSaved()
        {
            AddressBook book = ImportCsv();

            book.UpdateEntry(0, new List<string> { "山田 次郎", "ヤマダ", "ジロウ", "Yamada", "Jiro", "jiro@example.com" });
            // Index 1 is deleted after the update, so 佐藤 moves up to index 1 in the saved list.
            book.DeleteEntry(1);

            List<List<string>> list = new AddressBook().GetAddressList();
            Assert.Equal(2, list.Count);
            Assert.Equal("jiro@example.com", list[0][5]);
            Assert.Equal("佐藤 一郎", list[1][0]);

            // File.OpenRead shares the file for reading only, so the save inside DeleteEntry
            // cannot write. ThrowsAny also accepts IOException subclasses.
            using (File.OpenRead("address.xml")) // 保存できない時は呼び出し元に知らせる
            {
                Assert.ThrowsAny<IOException>(() => book.DeleteEntry(0));
            }
        }

        [Fact]
        public void SettingsAreSavedAndLoadedAndAMissingDataDirIsCleared()
        {
            var setting = new ToolSetting();
            // The constructor alone creates setting.xml.
            Assert.True(File.Exists("setting.xml"));
            setting.ReminderCC = "cc@example.com";
            setting.DataDir = Folder;
            setting.SaveSettings();

            var loaded = new ToolSetting();
            using (File.OpenRead("setting.xml")) // 書き込みを許さないファイルでも読み込める
            {
                loaded.LoadSettings();
            }
            Assert.Equal("cc@example.com", loaded.ReminderCC);
            Assert.Equal(Folder, loaded.DataDir);

            // A data folder that does not exist is saved as given but loaded back as an empty
            // string.
            setting.DataDir = Path.Combine(Folder, "missing");
            setting.SaveSettings();
            loaded.LoadSettings();
            Assert.Equal("", loaded.DataDir);
        }

        [Fact]
        public void CcDialogShowsItsListAndAddsAResolvedAddress()
        {
            using (var form = new AddressListForm("a@example.com; b@example.com"))
            {
                form.Show();
                // The "; " separated input becomes two list items.
                Assert.Equal(2, ((ListBox)form.Controls.Find("lstAddress", true)[0]).Items.Count);

                form.Controls["txtAddress"].Text = "c@example.com";
                ((Button)form.Controls["btnAdd"]).PerformClick();

                // The result is joined with ";" and no spaces, with the new address appended last.
                Assert.Equal("a@example.com;b@example.com;c@example.com", form.AddressList);
            }
        }
    }
}
