/*
 * Keeps an in-memory address book of string rows, each row a list of columns in a fixed order
 * (display name, kana last and first, alphabet last and first, email), and persists it as XML
 * beside the working directory. The constructor loads that XML. A CSV import replaces everything
 * and fills in missing emails, and each successful update or delete writes the whole book back.
 * Lookups turn free-text search words into an email address or an alphabet last name, trying
 * stricter matches before looser ones and falling back to an address built from the search text.
 * AddressBookData is only the serializable pair of headers and rows used for saving and loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;


namespace ListReminder
{
    public class AddressBookData
    {
        public List<string> Headers { get; set; }
        public List<List<string>> AddressList { get; set; }
    }

    public class AddressBook
    {
        /// <summary>
        /// Each inner list is one row whose positions follow the index constants below; lookups
        /// index those positions directly.
        /// </summary>
        private List<List<string>> _addressList;
        private List<string> _headers;

        // CSVの列のインデックスを定数として定義
        private const int FullNameIndex = 0;
        private const int LastNameKanaIndex = 1;
        private const int FirstNameKanaIndex = 2;
        private const int LastNameAlphaIndex = 3;
        private const int FirstNameAlphaIndex = 4;
        private const int EmailIndex = 5;
        public int EmailAddressIndex => EmailIndex;  //EmailIndexを外部利用可能な読み取り専用プロパティにします。

        /// <summary>
        /// Relative name, so the file is read and written in the process's current working
        /// directory.
        /// </summary>
        private const string XmlFileName = "address.xml";

        public AddressBook()
        {
            _addressList = new List<List<string>>();
            _headers = new List<string>();
            // Runs after both lists exist, so a missing or unreadable file still leaves an empty,
            // usable book.
            LoadFromXml();
        }

        public void UpdateListFromCsv(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("指定されたファイルが見つかりません。", filePath);
            }

            // The lists are emptied before the file is read, so if reading fails the in-memory
            // book stays empty while the XML file keeps its old rows. An empty file also leaves
            // the book empty without saving.
            _addressList.Clear();
            _headers.Clear();

            string[] lines = File.ReadAllLines(filePath, Encoding.GetEncoding("Shift_JIS"));

            if (lines.Length > 0)// 1行以上の場合のみ
            {
                // 1行目をヘッダーとして処理
                _headers = lines[0].Split(',').Select(h => h.Trim()).ToList();

                // すでに追加された氏名の状況を管理
                HashSet<string> existingNames = new HashSet<string>();

                // 2行目以降を読み込む
                foreach (var line in lines.Skip(1))
                {
                    // Plain comma split with trimming, so each comma starts a new column.
                    List<string> record = line.Split(',').Select(v => v.Trim()).ToList();
                    string fullName = record.Count > 0 ? record[FullNameIndex] : string.Empty;

                    // 漢字の氏名が重複していないかを確認
                    if (!string.IsNullOrEmpty(fullName) && existingNames.Contains(fullName))
                    {

                        // 重複を報知ダイアログで知らせる
                        MessageBox.Show($"重複する氏名（{fullName}）があるため、この項目は登録されません。", "重複項目", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // Only the later copy is dropped, with one dialog per skipped row. Rows
                        // with an empty display name are never recorded, so any number of them are
                        // kept.
                        continue; // 重複がある場合は次の行に進む
                    }
                    else
                    {
                        // 重複しない場合に新しい名前を記録
                        if (!string.IsNullOrEmpty(fullName))
                        {
                            existingNames.Add(fullName);
                        }
                    }

                    // 列が足りない場合、空の値で補う
                    while (record.Count <= EmailIndex)
                    {
                        // Pads so every stored row has at least six columns, e.g. "a,b,c" becomes
                        // a,b,c plus three empty strings, which keeps the EmailIndex lookups in
                        // range.
                        record.Add(""); // 不足している列を空文字で補完
                    }

                    // メールアドレスが空なら推測して生成
                    if (string.IsNullOrEmpty(record[EmailIndex]))
                    {
                        GenerateEmailAddress( record);
                    }

                    _addressList.Add(record);
                }
                // The saved XML replaces whatever the file held before the import.
                SaveToXml();
            }
        }

        public void UpdateEntry(int index, List<string> updatedEntry)
        {
            if (index >= 0 && index < _addressList.Count)
            {
                // Stores the caller's list itself; an out-of-range index is ignored silently and
                // nothing is saved.
                _addressList[index] = updatedEntry;
                SaveToXml();
            }
        }

        public void DeleteEntry(int index)
        {
            if (index >= 0 && index < _addressList.Count)
            {
                _addressList.RemoveAt(index);
                SaveToXml();
            }
        }



        public string GetEmailAddress(string searchWord)
        {
            // Splits on both ASCII and full-width spaces.
            string[] searchTerms = searchWord.Split(new[] { ' ', '　' }, StringSplitOptions.RemoveEmptyEntries);
            var lowerSearchWords = searchTerms.Select(w => w.ToLower()).ToList();

            // どの検索語が含まれていても表示の部分一致検索
            List<string> matchingRecord = _addressList.FirstOrDefault(r =>
                lowerSearchWords.All(term =>
                    r[FullNameIndex]?.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0 ||
                    r[LastNameAlphaIndex]?.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0 ||
                    r[FirstNameAlphaIndex]?.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0 ||
                    r[EmailIndex]?.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0
                )
            );
            
            if (matchingRecord != null)
            {
                return matchingRecord[EmailIndex];
            }

            // ./@区切りの部分一致検索
            List<string> exactMatchingRecord = _addressList.FirstOrDefault(r =>
                lowerSearchWords.Any(term =>
                    IsWordMatch(r[LastNameAlphaIndex], term) ||
                    IsWordMatch(r[EmailIndex], term)
                )
            );

            if (exactMatchingRecord != null)
            {
                return exactMatchingRecord[EmailIndex];
            }

            // 各検索語について、氏名・カナ・英字・メールアドレスの順に部分一致する項目を探す
            List<string> bestMatch = null;
            // Stage three: for each term in order, fields are tried by priority and the first term
            // that hits anything stops the loop. Display name and kana use case-sensitive Contains
            // against the lowercased term.
            foreach (var term in lowerSearchWords)
            {
                bestMatch = _addressList.FirstOrDefault(r => r[FullNameIndex].Contains(term)) ??
                            _addressList.FirstOrDefault(r => r[LastNameKanaIndex].Contains(term)) ??
                            _addressList.FirstOrDefault(r => r[FirstNameKanaIndex].Contains(term)) ??
                            _addressList.FirstOrDefault(r => r[LastNameAlphaIndex].IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0) ??
                            _addressList.FirstOrDefault(r => r[FirstNameAlphaIndex].IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0) ??
                            _addressList.FirstOrDefault(r => r[EmailIndex].IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0);

                if (bestMatch != null) break;
            }

            // 仮想メールアドレスの生成
            string email = "unknown@unknown.mail"; // デフォルト値
            if (bestMatch != null)
            {
                // 一致した項目のメールアドレスがあればそれを返す
                email = bestMatch[EmailIndex];
                // A matched row without an address falls through to the same fallback as no match.
                if (email == string.Empty)
                {
                    email = searchWord.Replace(" ", "").Replace("　", "");
                    if (!email.Contains("@"))
                    {
                        // アドレスっぽくない文字列である場合は、仮想のメールアドレスに付与して返す
                        email += "@unknown.mail";
                    }
                }
            }
            else
            {
                // 一致する項目が無いので検索語をメールアドレスとして扱う
                email = searchWord.Replace(" ", "").Replace("　", "");
                if (!email.Contains("@"))
                {
                    // アドレスっぽくない文字列である場合は、仮想のメールアドレスに付与して返す
                    email += "@unknown.mail";
                }
            }

            return email;
        }

        // メールアドレスや英字部分が「./@ 区切り」で一致するかを確認するヘルパーメソッド
        private bool IsWordMatch(string source, string term)
        {
            // Empty input on either side never matches.
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(term))
                return false;

            // 英字部分またはメールアドレスを「./@, -, _」で分割し、それぞれの単語が一致するかを確認
            return source
                .ToLower()
                .Split(new[] { '.', '_', '@', '-' }, StringSplitOptions.RemoveEmptyEntries)
                .Any(w => w.Equals(term.ToLower()));
        }

        public string GetLastNameAlpha(string searchWord)
        {
            // 検索語のスペースを除去したバージョンを作成
            string searchWordWithoutSpaces = searchWord.Replace(" ", "").Replace("　", "");

            // 表示用の氏名の一致検索（スペースの有無を無視して検索）
            List<string> matchingRecord = _addressList
                .Where(r =>
                       r[FullNameIndex].Contains(searchWord) || // 通常の検索
                       r[FullNameIndex].Replace(" ", "").Replace("　", "").Contains(searchWordWithoutSpaces) // スペースを除去して検索
                )
                .OrderBy(r => Math.Min((uint)r[FullNameIndex].IndexOf(searchWord), (uint)r[FullNameIndex].Replace(" ", "").Replace("　", "").IndexOf(searchWordWithoutSpaces))) // 一致度で並び替え (不一致の-1はuintで最大値になる)
                .FirstOrDefault();

            if (matchingRecord != null)
                return matchingRecord[LastNameAlphaIndex];  //表示用氏名が一致する場合はその名字を返す。

            // アルファベット氏名またはメールアドレスに含まれるかで一致検索
            List<string> exactMatchingRecord = _addressList
                .Where(r => r[LastNameAlphaIndex].Contains(searchWord) ||   // アルファベット氏名に含まれるか
                            r[EmailIndex].Contains(searchWord)              // メールアドレスに含まれるか
                )
                .OrderBy(r => Math.Min((uint)r[LastNameAlphaIndex].IndexOf(searchWord),
                                       (uint)r[EmailIndex].IndexOf(searchWord)))  // 一致の位置を基に並び替え (不一致の-1はuintで最大値になる)
                .FirstOrDefault();

            if (exactMatchingRecord != null)
                return exactMatchingRecord[LastNameAlphaIndex];  // アルファベット氏名が一致する場合はその名字を返す

            // The search word is returned unchanged, so callers get text back even for
            // unregistered names.
            return searchWord; // 一致しなければ検索語を返す（未登録アドレス用）
        }

        public List<List<string>> GetAddressList()
        {
            // Returns the live list, so callers' changes affect the book directly and reach the
            // file only on the next SaveToXml.
            return _addressList;
        }

        public List<string> GetHeaders()
        {
            return _headers;
        }


        public void SaveToXml()
        {
            try
            {
                AddressBookData data = new AddressBookData
                {
                    Headers = _headers,
                    AddressList = _addressList
                };

                // Writes both lists through the serializable wrapper, replacing the file's
                // previous content.
                XmlSerializer serializer = new XmlSerializer(typeof(AddressBookData));
                using (StreamWriter writer = new StreamWriter(XmlFileName))
                {
                    serializer.Serialize(writer, data);
                }
            }
            catch (Exception ex)
            {
                // Errors are written to the console and rethrown, so callers see a failed save.
                Console.WriteLine("XMLファイルの保存中にエラーが発生しました: " + ex.Message);
                // Rethrown after logging, so UpdateEntry, DeleteEntry and the CSV import fail when
                // the save fails even though memory has already changed.
                throw;
            }
        }

        private void LoadFromXml()
        {
            if (File.Exists(XmlFileName))
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(AddressBookData));
                    using (StreamReader reader = new StreamReader(XmlFileName))
                    {
                        AddressBookData data = (AddressBookData)serializer.Deserialize(reader);
                        _headers = data.Headers;
                        _addressList = data.AddressList;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("XMLファイルの読み込み中にエラーが発生しました: " + ex.Message);
                    // On any read or parse error both lists are reset together, so headers and
                    // rows never come from different sources.
                    _addressList = new List<List<string>>();
                    _headers = new List<string>();
                }
            }
        }

        //メールアドレスが空だったときに呼ばれる
        private void GenerateEmailAddress(List<string> record)
        {
            // 英字の名.姓を小文字にして仮想ドメインを付ける (英字氏名が無ければ空のまま)
            var names = new[] { record[FirstNameAlphaIndex], record[LastNameAlphaIndex] }.Where(n => !string.IsNullOrEmpty(n));
            if (names.Any())
            {
                record[EmailIndex] = string.Join(".", names).ToLower() + "@unknown.mail";
            }
        }
    }

}
