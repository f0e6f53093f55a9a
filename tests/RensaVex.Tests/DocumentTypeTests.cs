using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.HysysApplication;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// J5: the file type a case is opened as comes from its extension.
    /// </summary>
    public class DocumentTypeTests
    {
        [Fact]
        public void CompoundFileHasOneTypeUnderItsThreeNames()
        {
            HysDocFileType type = HysHelperDocumentType.DocTypeFromFileName(@"C:\cases\plant.HSCZ");

            Assert.Equal(HysDocFileType.ArchivedSimCase, type);
            Assert.Equal(HysDocFileType.CompoundDoc, type);
            Assert.Equal(HysDocFileType.HysDocFileTypeComponent, type);
        }

        [Theory]
        [InlineData("plant.hsc.bak")]
        [InlineData("plant")]
        [InlineData("")]
        public void UnknownNamesGiveMinusOne(string name)
        {
            Assert.Equal(-1, (int)HysHelperDocumentType.DocTypeFromFileName(name));
        }

        [Fact]
        public void ExtensionWithoutDotIsNotRecognised()
        {
            Assert.Equal(HysDocFileType.SimulationCase, HysHelperDocumentType.DocTypeFromFileExt(".Xml"));
            Assert.Equal(-1, (int)HysHelperDocumentType.DocTypeFromFileExt("hsc"));
        }
    }
}
