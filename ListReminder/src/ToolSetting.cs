/*
 * Holds the reminder tool's settings (titles, the data folder, the owner column label, the mail
 * subject, CC and opening line, the chosen names and lists, and on/off flags) and stores them as
 * XML. The constructor fills in defaults. If setting.xml is missing from the working directory, it
 * writes those defaults out at once. LoadSettings reads a file back with XmlSerializer, copies its
 * values onto the current instance and clears a data folder that no longer exists. SaveSettings
 * writes the current instance to a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace ListReminder
{
    /// <summary>
    /// The XML round trip needs a public parameterless constructor and public read-write
    /// properties, because XmlSerializer uses those to build and fill the object.
    /// </summary>
    [Serializable]
    public class ToolSetting
    {
        public const string DefaultSettingFileName = "setting.xml";
        public const string DefaultClmOwnerLabel = "Opportunity Owner";

        public string ToolSubTitle { get; set; }
        public string ToolMainTitle { get; set; }
        public string LableExportDataDir { get; set; }
        public string Disctiption { get; set; }
        public string SettingFileName { get; set; }
        public string DataDir { get; set; }
        public string ClmOwnerLabel { get; set; }  // Column label for opportunity owner

        public string ReminderSubject { get; set; }   // 例: "リマインダー: タスクリスト"
        public string ReminderCC { get; set; }        // 例: "cc@example.com; cc2@example.com"
        public string FirstMessage { get; set; }      // 本文最初に入れる一文
        public List<string> SelectedNames { get; set; }  // "人名"ファイルから選択された担当者人名
        public List < string> SelectedLists { get; set; }  // "タスクリスト一覧"から選択されたリスト名一覧
        public bool AddNametoSubject { get; set; } // メールタイトルに担当者名を付加するかどうか
        public bool AddListTimeStamp { get; set; } // リストの最終更新日。タイムスタンプを付加するかどうか
        public bool EnableSendReminder { get; set; } // Send Reminder機能を有効にするかどうか
        public bool UseInternalNameDictionary { get; set; } = true; // 内部名辞書ファイルを使用するかどうか

        /// <summary>
        /// XmlSerializer calls this constructor while deserializing, so every load runs it too, and
        /// any element missing from the file keeps the default set here.
        /// </summary>
        public ToolSetting()
        {

            ToolSubTitle = "for Excel task list";
            ToolMainTitle = "Reminder";
            LableExportDataDir = "Excelで作成したタスクリストファイルがあるフォルダ:";
            Disctiption = "本アプリの人名辞書で、人物名を登録するとより便利に利用できます(Menuから設定できます)。" +
                          "本アプリは、選択した担当者へ割り当てられているタスクを抽出し、案件情報をまとめてリマインダーとして担当者にメール送付します。" +
                          "メール送付にはOutlookを使用します。";
            SettingFileName = DefaultSettingFileName;
            DataDir = "";
            ClmOwnerLabel = DefaultClmOwnerLabel;

            ReminderSubject = "[Reminder] タスクリスト.";
            ReminderCC = "";
            FirstMessage = "あなたが担当している下記の案件状況を確認してください:"; // 例デフォルト

            SelectedNames = new List<string>();
            SelectedLists = new List<string>();
            AddNametoSubject = true; // デフォルトではタイトルに名前を付加する

            AddListTimeStamp = true;
            EnableSendReminder = false;
            UseInternalNameDictionary = true;

            // 設定ファイルが無ければデフォルト設定を保存
            if (!File.Exists(DefaultSettingFileName))
            {
                SaveSettings(DefaultSettingFileName);
            }
        }

        public void LoadSettings(string filePath = DefaultSettingFileName)
        {
            // A missing file leaves every property at its current value instead of throwing.
            if (!File.Exists(filePath)) return;

            var serializer = new XmlSerializer(typeof(ToolSetting));
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                ToolSetting loaded = (ToolSetting)serializer.Deserialize(fs);
                // SettingFileName is not copied, so this instance keeps its own value.
                this.ToolSubTitle = loaded.ToolSubTitle;
                this.ToolMainTitle = loaded.ToolMainTitle; 
                this.LableExportDataDir = loaded.LableExportDataDir;
                this.Disctiption = loaded.Disctiption;
                this.DataDir = loaded.DataDir;
                this.ClmOwnerLabel = loaded.ClmOwnerLabel;
                this.ReminderSubject = loaded.ReminderSubject;
                this.ReminderCC = loaded.ReminderCC;
                this.FirstMessage = loaded.FirstMessage;
                this.SelectedNames = loaded.SelectedNames;
                this.SelectedLists = loaded.SelectedLists;
                this.AddNametoSubject = loaded.AddNametoSubject;
                this.AddListTimeStamp = loaded.AddListTimeStamp;
                this.EnableSendReminder = loaded.EnableSendReminder;
                this.UseInternalNameDictionary = loaded.UseInternalNameDictionary;
            }
            // 読み込んだDataDirが実在するかチェック
            if (!Directory.Exists(DataDir))
            {
                DataDir = "";
            }
        }

        public void SaveSettings(string filePath = DefaultSettingFileName)
        {
            var serializer = new XmlSerializer(typeof(ToolSetting));
            // StreamWriter replaces any existing content of the file rather than appending to it.
            using (var writer = new StreamWriter(filePath))
            {
                serializer.Serialize(writer, this);
            }
        }

    }
}
