// Stand-in for the online documentation launcher of the training library (BelneLia.AESTraining.AESTrainingDoc): it records what it was asked to open.
namespace BelneLia.AESTraining.AESTrainingDoc
{
    public partial class AESTrainingDoc
    {
        /// <summary>The product, page, topic and versions of the last documentation request.</summary>
        public string[] LastRequest { get; private set; }

        public void OpenDocumentation(string product, string page, string topic, string internalVersion, string externalVersion)
        {
            LastRequest = new[] { product, page, topic, internalVersion, externalVersion };
        }
    }
}
