// Stand-in for the training library's training and documentation launcher (BelneLia.AESTraining.AESTrainingDoc) and the feature-toggle service (BelneLia.FeatureToggle) that the main window calls.
namespace BelneLia.AESTraining.AESTrainingDoc
{
    /// <summary>Opens training and online documentation pages: the browser is host work, so nothing opens here.</summary>
    public partial class AESTrainingDoc
    {
        public void OpenTraining(string product, string externalVersion) { }

        public void OpenDocumentation(string product, string page, string topic, string internalVersion, string externalVersion) { }
    }
}

namespace BelneLia.FeatureToggle
{
    /// <summary>The switches that turn product features on or off; a feature not set has the default the caller gives.</summary>
    public partial class FeatureToggle
    {
        private static readonly FeatureToggle _instance = new FeatureToggle();

        public static FeatureToggle Instance
        {
            get { return _instance; }
        }

        public bool IsEnabled(string feature, bool defaultValue)
        {
            return defaultValue;
        }
    }
}
