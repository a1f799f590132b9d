/*
 * Gives each test its own newly created temporary folder as the process's current directory, then
 * restores the old directory and deletes the folder in Dispose. The current directory is shared by
 * the whole process, which is why tests run one at a time.
 */
using System;
using System.IO;
using Xunit;

// テストはカレントフォルダを切り替えるため、順に実行する
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// 各テストを空の一時フォルダをカレントにして実行する。
    /// (Mono のレジストリは $HOME/.mono/registry にあるため、テストは空の HOME で実行する: README を参照)
    /// </summary>
    public abstract class TestFolder : IDisposable
    {
        /// <summary>
        /// Captured during field initialisation, before the constructor switches directories.
        /// </summary>
        private readonly string _previousDirectory = Environment.CurrentDirectory;
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        protected TestFolder()
        {
            Directory.CreateDirectory(Folder);
            Environment.CurrentDirectory = Folder;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _previousDirectory;
            // The recursive delete removes every file the test wrote.
            Directory.Delete(Folder, true);
        }
    }
}
