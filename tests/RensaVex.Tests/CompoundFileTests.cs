using System.IO;
using System.Linq;
using System.Reflection;
using BelneLia.CompositeDoc;
using BelneLia.RensaVex.Modules.HysysApplication;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// Saving a compound (.hscz) file opens it with FileMode.Open, first drops the parts that are
    /// neither required nor added by the user and keeps the root (HysysCompoundFile.RemoveFile, called by
    /// SaveCompoundFile and EditCompoundFile), and closes the package; the file then
    /// holds the user's files with their flags, which the next open reads. Those two launch the package
    /// with a Windows Forms message box, which cannot load here, so the test gives the class the package
    /// that launch makes, opened as they open it.
    /// </summary>
    public class CompoundFileTests
    {
        [Fact]
        public void SaveKeepsTheUsersFilesInThePackageFile()
        {
            string file = Path.GetTempFileName();
            string packageFile = file + ".hscz";
            FieldInfo packageField = typeof(HysysCompoundFile).GetField("aspenPackage", BindingFlags.NonPublic | BindingFlags.Static);
            var package = new AspenPackage();
            var saved = new AspenPackage();
            try
            {
                // The compound file as an earlier save left it, with a file the user embedded and one the user linked.
                package.Open(packageFile, FileMode.Create);
                package.CreateRootPartWithSpecifiedUri("plant.hsc", file, "");
                package.CreatePartWithSpecifiedUri("plant.xml", file, "", true);
                package.CreatePartWithSpecifiedUri("old.hch", file, "", false);
                package.CreateEmbeddedPart(file, "", false, "notes.pdf").AddedByUser = true;
                package.CreatePart(file, "", false, true).AddedByUser = true;
                package.Close();
                package.Open(packageFile, FileMode.Open);
                packageField.SetValue(null, package);

                HysysCompoundFile.RemoveFile();

                saved.Open(packageFile, FileMode.Open);
                Assert.Equal(new[] { "/notes.pdf", "/plant.hsc", "/plant.xml", "/" + Path.GetFileName(file) }, saved.GetParts().Select(p => p.Uri).OrderBy(u => u));
                Assert.True(saved.GetParts().Single(p => p.Uri == "/notes.pdf").AddedByUser);
            }
            finally
            {
                packageField.SetValue(null, null);
                package.Close();
                saved.Close();
                File.Delete(file);
                File.Delete(packageFile);
            }
        }
    }
}
