// Stand-in for the column analysis product's module (BelneLia.ColumnAnalysis.UserInterfaces): registers the analyzer model, its help manager and the host's ribbon invoker, and the analyzer that keeps each section's internals and publishes a section's results when it runs.
using System.Collections.Generic;
using System.Windows;
using BelneLia.ColumnAnalysis.UserInterfaces.CADataType;
using BelneLia.ColumnAnalysis.UserInterfaces.Contracts;
using BelneLia.ColumnAnalysis.UserInterfaces.Message;
using BelneLia.RensaVex.ColumnAnalysisIntegration.Contracts;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Unity;
using Unity.Lifetime;

namespace BelneLia.ColumnAnalysis.UserInterfaces
{
    /// <summary>The column analysis module: one analyzer model, help manager and ribbon invoker for the application.</summary>
    [Module(ModuleName = "BelneLia.ColumnAnalysis")]
    public partial class ColumnAnalysisModule : IModule
    {
        private readonly IUnityContainer _container;

        public ColumnAnalysisModule(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            _container.RegisterType<IColumnAnalyzerModel, ColumnAnalyzerModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ICAHelp, CAHelp>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IHostColumnRibbonInvoker, HostColumnRibbonInvoker>(new ContainerControlledLifetimeManager());
        }
    }

    /// <summary>
    /// The analyzer of the active case's column sections. A section gets its internals (tray or packing) when the engine
    /// first asks for its defaults, and is complete from then on. Running a section publishes its results (of the kind
    /// of its internals) and its messages; a section with no internals yet gets only a message that says so. The
    /// hydraulic calculation itself is the product's and is not rebuilt: the results carry no values.
    /// </summary>
    public partial class ColumnAnalyzerModel : IColumnAnalyzerModel
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly Dictionary<string, object> _internals = new Dictionary<string, object>();
        private readonly Dictionary<string, CABalancedDCInputData> _balancedDowncomers = new Dictionary<string, CABalancedDCInputData>();

        public ColumnAnalyzerModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public CASectionDefaultValue GetDefault(string optionKey, string section, bool reset)
        {
            string key = Key(optionKey, section);
            CASectionDefaultValue defaults = _internals.TryGetValue(key, out object kept) ? kept as CASectionDefaultValue : null;
            if (defaults == null || reset)
            {
                _internals[key] = defaults = new CASectionDefaultValue();
            }
            return defaults;
        }

        public CAPackingDefault GetPackingDefaut(string optionKey, string section)
        {
            string key = Key(optionKey, section);
            CAPackingDefault defaults = _internals.TryGetValue(key, out object kept) ? kept as CAPackingDefault : null;
            if (defaults == null)
            {
                _internals[key] = defaults = new CAPackingDefault();
            }
            return defaults;
        }

        public void Run(string optionKey, string sectionKey, bool wait)
        {
            List<string> messages = new List<string>();
            if (_internals.TryGetValue(Key(optionKey, sectionKey), out object internals))
            {
                object results = internals is CAPackingDefault ? new CAPackingSectionResults() : (object)new TraySectionResultData();
                _eventAggregator.GetEvent<CAResultUpdateEvent>().Publish(new CAResultUpdateEventArgs { CAResultData = results, ConfigOptionKey = optionKey, SectionKey = sectionKey });
            }
            else
            {
                messages.Add(string.Format("Section {0} has no internals.", sectionKey));
            }
            _eventAggregator.GetEvent<CAMessageEvent>().Publish(new CAMessageEventArgs { AllSectionMessages = messages, OptionKey = optionKey, SectionKey = sectionKey });
        }

        public CABalancedDCInputData GetBalancedDCInputData(string optionKey, string sectionKey)
        {
            string key = Key(optionKey, sectionKey);
            if (!_balancedDowncomers.TryGetValue(key, out CABalancedDCInputData data))
            {
                _balancedDowncomers[key] = data = new CABalancedDCInputData();
            }
            return data;
        }

        public bool IsColumnInternalComplete(string optionKey, string sectionKey)
        {
            return _internals.ContainsKey(Key(optionKey, sectionKey));
        }

        /// <summary>The sections kept are the active case's: when it stops being active they go.</summary>
        public void UpdateCAModelWhenDocumentClosed(string caseFilePath)
        {
            _internals.Clear();
            _balancedDowncomers.Clear();
        }

        private static string Key(string optionKey, string sectionKey)
        {
            return optionKey + "/" + sectionKey;
        }
    }

    /// <summary>The help topics of the column analysis windows: the product's help viewer that opens them on F1 is not part of this build.</summary>
    public partial class CAHelp : ICAHelp
    {
        public void SetHelpId(DependencyObject element, int helpId)
        {
        }
    }
}
