using System;
using System.IO;
using App;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Points the program's settings folder at a new temp folder for each test and removes it
    /// afterwards. The folder is shared by the whole program, so the tests that use it are put in
    /// one collection and run one at a time.
    /// </summary>
    public abstract class SettingsFolderTest : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        protected SettingsFolderTest()
        {
            KeyValueStore.Folder = folder;
        }

        public void Dispose()
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
