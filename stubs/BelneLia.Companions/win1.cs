// Stand-in for the training library's launcher (BelneLia.AESTraining.AESTrainingDoc) and the feature-toggle service (BelneLia.FeatureToggle) that the main window calls.
using System.Collections.Generic;

namespace BelneLia.AESTraining.AESTrainingDoc
{
    public partial class AESTrainingDoc
    {
        /// <summary>The product and version of the last training request.</summary>
        public string[] LastTrainingRequest { get; private set; }

        public void OpenTraining(string product, string externalVersion)
        {
            LastTrainingRequest = new[] { product, externalVersion };
        }
    }
}

namespace BelneLia.FeatureToggle
{
    /// <summary>The switches that turn product features on or off; a feature not set has the default the caller gives.</summary>
    public partial class FeatureToggle
    {
        private static readonly FeatureToggle _instance = new FeatureToggle();
        private readonly Dictionary<string, bool> _features = new Dictionary<string, bool>();

        public static FeatureToggle Instance
        {
            get { return _instance; }
        }

        public void SetEnabled(string feature, bool enabled)
        {
            _features[feature] = enabled;
        }

        public bool IsEnabled(string feature, bool defaultValue)
        {
            bool enabled;
            return feature != null && _features.TryGetValue(feature, out enabled) ? enabled : defaultValue;
        }
    }
}
