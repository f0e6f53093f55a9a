// Stand-in for the summary grid screens of BelneLia.RensaVex.SummaryGrid.Screens: the equipment summary screen, the model summary screen and the module.
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Composite.Modularity;
using Unity;

namespace BelneLia.RensaVex.SummaryGrid.Screens
{
    /// <summary>The equipment data summary grid shown in the ICSG pane. No grid configuration is ever loaded here.</summary>
    public partial class EquipmentDataSummaryGridScreen : ScreenContentControl
    {
        public bool HasConfiguration()
        {
            return false;
        }
    }

    /// <summary>The summary grid screens module: registers the model summary screen under the key the shell opens it by.</summary>
    public partial class SummaryGridScreensModule : IModule
    {
        /// <summary>The key the shell's Model Summary command shows its screen by.</summary>
        private const string UOSGFactory = "UOSGFactory";

        private readonly IUnityContainer _container;

        public SummaryGridScreensModule(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            _container.Resolve<IScreenFactoryCatalog>().RegisterScreenFactory(UOSGFactory, CreateModelSummaryScreen);
        }

        private static ScreenContentControl CreateModelSummaryScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState)
        {
            ModelSummaryScreen screen = new ModelSummaryScreen();
            screen.InitializeScreen(container, screenSubject, screenState);
            return screen;
        }

        /// <summary>The active case's unit operations as the engine holds them (those inside an operation after it): name and type.</summary>
        internal static List<KeyValuePair<string, string>> UnitOperations(IHysysViewableCreator viewables)
        {
            List<KeyValuePair<string, string>> operations = new List<KeyValuePair<string, string>>();
            IHysysViewable document = viewables.GetViewableFromMoniker(HysysAppSession.ActiveDocumentPath);
            AddUnitOperations(viewables, XElement.Parse(document.GetOwnedObjects("UnitOpObject")), operations);
            return operations;
        }

        private static void AddUnitOperations(IHysysViewableCreator viewables, XElement owner, List<KeyValuePair<string, string>> operations)
        {
            foreach (XElement item in owner.Elements("item"))
            {
                IHysysViewable operation = viewables.GetViewableFromHandle((long)item.Attribute("value"));
                operations.Add(new KeyValuePair<string, string>((string)item.Attribute("name"), operation.GetTextValue("InternalTypeName")));
                AddUnitOperations(viewables, XElement.Parse(operation.GetAttachedObject("FlowSht.1").GetOwnedObjects("UnitOpObject")), operations);
            }
        }
    }

    /// <summary>The model summary: a grid of the active case's unit operations (name and type), read again each time it is activated.</summary>
    internal partial class ModelSummaryScreen : ScreenContentControl
    {
        private readonly DataGrid _grid = new DataGrid { IsReadOnly = true, AutoGenerateColumns = false };

        public ModelSummaryScreen()
        {
            Title = "Model Summary";
            _grid.Columns.Add(new DataGridTextColumn { Header = "Name", Binding = new Binding("Key") });
            _grid.Columns.Add(new DataGridTextColumn { Header = "Type", Binding = new Binding("Value") });
            Content = _grid;
        }

        public override void OnScreenActivated(bool activated)
        {
            if (activated)
            {
                _grid.ItemsSource = SummaryGridScreensModule.UnitOperations(UnityContainer.Resolve<IHysysViewableCreator>());
            }
        }
    }
}
