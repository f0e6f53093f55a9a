using System.IO;
using System.Linq;
using System.Reflection;
using BelneLia.CompositeDoc;
using BelneLia.RensaVex.Modules.HysysApplication;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// J10: saving a compound (.hscz) file first drops the parts that are neither required nor
    /// added by the user, and keeps the root (HysysCompoundFile.RemoveFile, called by
    /// SaveCompoundFile and EditCompoundFile). Those two launch the package with a Windows Forms
    /// message box, which cannot load here, so the test gives the class the package that launch makes.
    /// </summary>
    public class CompoundFileTests
    {
        [Fact]
        public void SaveDropsOnlyOptionalPartsTheUserDidNotAdd()
        {
            string file = Path.GetTempFileName();
            FieldInfo packageField = typeof(HysysCompoundFile).GetField("aspenPackage", BindingFlags.NonPublic | BindingFlags.Static);
            var package = new AspenPackage();
            try
            {
                package.Open(file + ".hscz", FileMode.Create);
                package.CreateRootPartWithSpecifiedUri("plant.hsc", file, "");
                package.CreatePartWithSpecifiedUri("plant.xml", file, "", true);
                package.CreatePartWithSpecifiedUri("old.hch", file, "", false);
                package.CreateEmbeddedPart(file, "", false, "notes.pdf").AddedByUser = true;
                packageField.SetValue(null, package);

                HysysCompoundFile.RemoveFile();

                Assert.Equal(new[] { "/notes.pdf", "/plant.hsc", "/plant.xml" }, package.GetParts().Select(p => p.Uri).OrderBy(u => u));
            }
            finally
            {
                packageField.SetValue(null, null);
                File.Delete(file);
            }
        }
    }
}
