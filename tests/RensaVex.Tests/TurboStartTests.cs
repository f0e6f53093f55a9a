using System;
using System.IO;
using BelneLia.RensaVex;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// J2: when the hidden turbo-start copy is woken, it opens the first case named in the
    /// turbo-open file (GetCaseFileNames, read by OpenCaseForTurboApp) and, while it waits again,
    /// deletes that file (DeleteTurboOpenTempFile in SetAsTurboAppFunc).
    /// </summary>
    public class TurboStartTests
    {
        [Fact]
        public void WokenCopyReadsTheCaseNamesAndTheFileIsDeletedAfterwards()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BelneLia");
            bool folderWasThere = Directory.Exists(folder);
            string file = TurboStartHelper.GetTurboOpenTempFilePath();
            string saved = File.Exists(file) ? File.ReadAllText(file) : null;
            try
            {
                File.WriteAllLines(file, new[] { @"C:\cases\plant.hsc", @"C:\cases\other.hsc" });

                string[] names = TurboStartHelper.GetCaseFileNames();
                Assert.Equal(@"C:\cases\plant.hsc", names[0]);

                TurboStartHelper.DeleteTurboOpenTempFile();
                Assert.False(File.Exists(file));
            }
            finally
            {
                if (saved != null)
                {
                    File.WriteAllText(file, saved);
                }
                else if (File.Exists(file))
                {
                    File.Delete(file);
                }
                if (!folderWasThere)
                {
                    Directory.Delete(folder, true);
                }
            }
        }
    }
}
