// Stand-in for the economic analysis product's module (BelneLia.EconomicsAnalysis): keeps the active case's data share holding the case's flowsheet and its blocks, as the engine holds them, for the economic evaluation to read and cost.
using System.Xml.Linq;
using BelneLia.Adb.Acs;
using BelneLia.Adb.Interfaces;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Unity;

namespace BelneLia.EconomicsAnalysis
{
    /// <summary>
    /// The economic analysis module. When a case becomes the active one, its data share gets the case's main flowsheet
    /// ("Main", as the shell names it) with one block per unit operation the engine holds on it; an operation that holds
    /// a sub-flowsheet (a template) gets it as its "Simulation" sub-flowsheet, with that sub-flowsheet's blocks. The costs
    /// are the evaluation's, which is not part of this build, so no block carries any.
    /// </summary>
    [Module(ModuleName = "BelneLia.EconomicsAnalysis")]
    public partial class EconomicsAnalysisModule : IModule
    {
        /// <summary>The name the shell gives the case's main flowsheet.</summary>
        private const string MainFlowsheetName = "Main";

        private readonly IUnityContainer _container;

        public EconomicsAnalysisModule(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            _container.Resolve<IEventAggregator>().GetEvent<ActiveDocumentChangedEvent>().Subscribe(OnActiveDocumentChanged, true);
        }

        private void OnActiveDocumentChanged(ActiveDocumentChangedEventArgs args)
        {
            IAdbTop dataShare = _container.Resolve<IHysysAppSession>().GetActiveDocAdbTop();
            if (dataShare == null)
            {
                return;
            }
            IHysysViewableCreator viewables = _container.Resolve<IHysysViewableCreator>();
            IHysysViewable document = viewables.GetViewableFromMoniker(HysysAppSession.ActiveDocumentPath);
            AcsFlowsheet flowsheet = new AcsFlowsheet(new object()) { FlowsheetName = MainFlowsheetName };
            AddBlocks(viewables, document, flowsheet);
            new AcsTopRecord(dataShare).Flowsheet = flowsheet;
        }

        private static void AddBlocks(IHysysViewableCreator viewables, IHysysViewable owner, AcsFlowsheet flowsheet)
        {
            foreach (XElement item in XElement.Parse(owner.GetOwnedObjects("UnitOpObject")).Elements("item"))
            {
                string name = (string)item.Attribute("name");
                IHysysViewable operation = viewables.GetViewableFromHandle((long)item.Attribute("value"));
                AcsBlock block = new AcsBlock(new object()) { ID = name, Parent = flowsheet };
                string type = operation.GetTextValue("InternalTypeName");
                if (type == "TemplateBaseOpObject" || type == "TemplateOpObject")
                {
                    AcsFlowsheet subFlowsheet = new AcsFlowsheet(new object()) { FlowsheetName = name, ParentBlock = block };
                    AddBlocks(viewables, operation.GetAttachedObject("FlowSht.1"), subFlowsheet);
                    block.SubFlowsheets.Append("Simulation", subFlowsheet);
                }
                flowsheet.Blocks.Append(name, block);
            }
        }
    }
}
