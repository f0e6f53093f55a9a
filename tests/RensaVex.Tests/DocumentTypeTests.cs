using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.HysysApplication;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// The file type a case is opened as comes from its extension.
    /// </summary>
    public class DocumentTypeTests
    {
        [Fact]
        public void CompoundFileOpensAsAnArchivedCase()
        {
            Assert.Equal(HysDocFileType.ArchivedSimCase, HysHelperDocumentType.DocTypeFromFileName(@"C:\cases\plant.HSCZ"));
        }

        [Theory]
        [InlineData("plant.hsc.bak")]
        [InlineData("plant")]
        [InlineData("")]
        public void UnknownNamesGiveMinusOne(string name)
        {
            Assert.Equal(-1, (int)HysHelperDocumentType.DocTypeFromFileName(name));
        }
    }
}
