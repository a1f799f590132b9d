/*
 * Holds the release-check settings and reads or writes them as XML with XmlSerializer, each
 * property mapping to an element of the same name. LoadSettings deserializes a second instance and
 * copies its five values onto this one, and it leaves the defaults in place when the file is
 * absent.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace UpdaterApplication
{
    // Xmlデータを構造化して保存
    [Serializable]
    public class UpdateSetting
    {
        public const string DefaultSettingFileName = "update.xml";
        public string Owner { get; set; } = "example-owner";
        public string Repo { get; set; } = "";
        public string AssetFileName { get; set; } = "";
        public string KickAppFileNameForStart { get; set; } = "";
        public string ServerUrl { get; set; } = ""; // リリースを問い合わせるサーバーのアドレス(空ならGitHub)

        /// <summary>
        /// Builds the default path but reads nothing, so a new instance keeps the property
        /// initializers until LoadSettings is called.
        /// </summary>
        public UpdateSetting()
        {
            // XMLファイルのデフォルトパス
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DefaultSettingFileName);

            // XMLファイルが存在しない場合はデフォルト値を使用
            if (!File.Exists(filePath)) { return; }
        }

        /// <summary>
        /// The default name is a relative path and is resolved against the current directory;
        /// MainForm instead passes a full path under the base directory.
        /// </summary>
        public void LoadSettings(string filePath = DefaultSettingFileName)
        {
            if (!File.Exists(filePath)) { return; }

            XmlSerializer serializer = new XmlSerializer(typeof(UpdateSetting));
            using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                // The serializer runs the parameterless constructor first, so elements missing
                // from the file keep their default values in data.
                UpdateSetting data = (UpdateSetting)serializer.Deserialize(stream);
                Owner = data.Owner;
                Repo = data.Repo;
                AssetFileName = data.AssetFileName;
                KickAppFileNameForStart = data.KickAppFileNameForStart;
                ServerUrl = data.ServerUrl;
            }
        }

        public void SaveSettings(string filePath = DefaultSettingFileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(UpdateSetting));
            // Creates the file or overwrites an existing one.
            using (StreamWriter writer = new StreamWriter(filePath))
            {
                serializer.Serialize(writer, this);
            }
        }
    }
}
