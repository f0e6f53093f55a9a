using System.Collections;
using System.Linq;
using System.Resources;
using BelneLia.RensaVex;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// J9: the icons the File menu gives its recent files (HysysFileMenu.GetFileIcon) are built into
    /// the program where ImageResources looks (component/Images/...); RecentFileItem refuses a null icon.
    /// </summary>
    public class OwnCodeSlipsTests
    {
        [Fact]
        public void RecentFileIconsAreBuiltIntoTheProgram()
        {
            var assembly = typeof(HysysShellModuleCatalog).Assembly;
            using var reader = new ResourceReader(assembly.GetManifestResourceStream(assembly.GetName().Name + ".g.resources"));
            var names = reader.Cast<DictionaryEntry>().Select(entry => (string)entry.Key).ToList();

            Assert.Contains("images/rensavexcase-32.ico", names);
            Assert.Contains("images/xmlformat.jpg", names);
            Assert.Contains("images/rensavexcompound-32.ico", names);
        }
    }
}
