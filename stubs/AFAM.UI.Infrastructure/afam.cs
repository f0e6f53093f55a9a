// Stand-in for the assay manager's plug-in module (AFAM.UI.Infrastructure.dll): its module registers the assay services the shell resolves (they keep what they are given: the assay cases with their assays, written to and read from case files) and the library and assay screens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;
using BelneLia.AspenFeedstockAssayManager.HysysHostWrapper;
using BelneLia.AspenFeedstockAssayManager.Infrastructure;
using BelneLia.AspenFeedstockAssayManager.UI.Infrastructure;
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Unity;

namespace AFAM.UI.Infrastructure
{
    /// <summary>
    /// The assay manager's module: registers one assay document, case manager, property list, host agent and host
    /// command set, the property and component library view models (by name) and the screens of the two libraries and of
    /// an assay.
    /// Only instances and screen factories are registered, so nothing of WPF is touched until a node or screen is made.
    /// </summary>
    public partial class AfamModule : IModule
    {
        private readonly IUnityContainer _container;

        public AfamModule(IUnityContainer container)
        {
            if (container == null) throw new ArgumentNullException("container");
            _container = container;
        }

        public void Initialize()
        {
            AfamDocument document = new AfamDocument(_container);
            _container.RegisterInstance<IAfamDocument>(document);
            _container.RegisterInstance<IAfamCaseManager>(new AfamCaseManager());
            _container.RegisterInstance<IAfamPropertyList>(new AfamPropertyList());
            _container.RegisterInstance<IHysysHostAgent>(new HysysHostAgent());
            _container.RegisterInstance<IHysysHostCommand>(new HysysHostCommand());
            _container.RegisterInstance<IAfamViewModel>("AFAMPropertyManagerViewModel", new AfamViewModel("AFAMPropertyManagerViewModel", "Property Library", Guid.NewGuid(), null, null));
            _container.RegisterInstance<IAfamViewModel>("AFAMComponentManagerViewModel", new AfamViewModel("AFAMComponentManagerViewModel", "Component Library", Guid.NewGuid(), null, null));
            IScreenFactoryCatalog screenFactoryCatalog = _container.Resolve<IScreenFactoryCatalog>();
            screenFactoryCatalog.RegisterScreenFactory(AFAMScreenFactoryKeys.AFAMPropertyManagerScreenFactory, CreateLibraryScreen);
            screenFactoryCatalog.RegisterScreenFactory(AFAMScreenFactoryKeys.ComponentManagerScreenFactory, CreateLibraryScreen);
            screenFactoryCatalog.RegisterScreenFactory(AFAMScreenFactoryKeys.AssayScreenFactory, CreateAssayScreen);
        }

        private static ScreenContentControl CreateLibraryScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState)
        {
            AfamLibraryScreen screen = new AfamLibraryScreen();
            screen.InitializeScreen(container, screenSubject, screenState);
            return screen;
        }

        private static ScreenContentControl CreateAssayScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState)
        {
            AfamAssayScreen screen = new AfamAssayScreen();
            screen.InitializeScreen(container, screenSubject, screenState);
            return screen;
        }
    }

    /// <summary>
    /// The screen of the property or component library: titled with the library's name, it lists the library's items (the
    /// library editors are not part of this build). Not public, so that listing the plug-in's modules loads no WPF type.
    /// </summary>
    internal partial class AfamLibraryScreen : AFAMBasicScreen
    {
        public override void InitializeScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState)
        {
            base.InitializeScreen(container, screenSubject, screenState);
            IAfamViewModel viewModel = ScreenSubject is AFAMPropertyManagerScreenSubject
                ? ((AFAMPropertyManagerScreenSubject)ScreenSubject).ViewModel
                : ScreenSubject is ComponentManagerScreenSubject ? ((ComponentManagerScreenSubject)ScreenSubject).ViewModel : null;
            if (viewModel != null)
            {
                Title = viewModel.Name;
                Content = new System.Windows.Controls.ItemsControl { ItemsSource = viewModel.Children.Select(c => c.Name).ToList() };
            }
        }
    }

    /// <summary>
    /// The screen of an assay: titled with the assay's name, it lists what the assay holds (fluid package, source,
    /// status, and the properties of its input and characterization tables with their units, parameters and methods).
    /// </summary>
    internal partial class AfamAssayScreen : AFAMBasicScreen
    {
        public override void InitializeScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState)
        {
            base.InitializeScreen(container, screenSubject, screenState);
            IAfamAssay assay = ((AFAMScreenSubject)ScreenSubject).ViewModel.GetDataObject() as IAfamAssay;
            if (assay == null) return;
            Title = assay.Name;
            List<string> lines = new List<string> { "Name: " + assay.Name, "Fluid package: " + assay.FluidPackageName };
            lines.Add("Source: " + assay.Description.SourceReference + ", status: " + assay.Description.Status);
            foreach (IAfamPropertiesForCutsTable table in new[] { assay.MergedRawData, assay.Characterization })
            {
                if (table == null || table.Properties == null) continue;
                lines.AddRange(table.Properties.PropertyInstances.Select(p => p.Property.Name
                    + (p.UnitValue != null ? " [" + p.UnitValue.Name + "]" : string.Empty)
                    + (p.Parameter != null && p.Parameter.VType != AfamValueType.AfamValNoData ? " at " + p.Parameter.ValueInCurrentUnits + (p.ParameterUnitValue != null ? " " + p.ParameterUnitValue.Name : string.Empty) : string.Empty)
                    + (string.IsNullOrEmpty(p.Method) ? string.Empty : " (" + p.Method + ")")));
            }
            Content = new System.Windows.Controls.ItemsControl { ItemsSource = lines };
        }
    }

    /// <summary>The distillation options of a case, as set.</summary>
    public partial class AfamDistOptions : IAfamDistOptions
    {
        public double IBP { get; set; }
        public double FBP { get; set; }
        public int D2887Option { get; set; }
        public int CurveFitOption { get; set; }
        public int D86Method { get; set; }
    }

    /// <summary>A case: its id, name and assays (none until some are added).</summary>
    public partial class AfamCase : IAfamCase
    {
        private readonly List<IAfamAssay> _assays = new List<IAfamAssay>();
        private readonly AfamDistOptions _distOptions = new AfamDistOptions();

        public AfamCase(Guid id, string name)
        {
            uuid = id;
            Name = name;
            DefaultRefsysFP = string.Empty;
        }

        public Guid uuid { get; private set; }
        public string Name { get; set; }
        public string DefaultRefsysFP { get; set; }
        public IAfamDistOptions DistOptions { get { return _distOptions; } }
        public IEnumerable<IAfamAssay> Assays { get { return _assays; } }

        internal void Add(IAfamAssay assay)
        {
            _assays.Add(assay);
        }

        internal bool Remove(IAfamAssay assay)
        {
            return _assays.Remove(assay);
        }
    }

    /// <summary>A model of the assay tree: kind, name, data object, parent and children.</summary>
    public partial class AfamViewModel : IAfamViewModel
    {
        private readonly List<IAfamViewModel> _children = new List<IAfamViewModel>();
        private readonly object _data;
        private AFAMNodeConfig _nodeConfig;
        private string _name;

        public AfamViewModel(string type, string name, Guid dataId, object data, IAfamViewModel parent)
        {
            Type = type;
            _name = name;
            DataId = dataId;
            _data = data;
            Parent = parent;
            IsEnable = true;
        }

        public string Type { get; private set; }
        public IAfamViewModel Parent { get; private set; }
        public Guid DataId { get; private set; }
        public bool IsEnable { get; set; }
        public IList<IAfamViewModel> Children { get { return _children; } }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                if (_nodeConfig != null) _nodeConfig.NodeDisplayText = value;
            }
        }

        /// <summary>Shows the model's name; an assay's model opens the assay screen, other models no screen of their own (made when first asked).</summary>
        public AFAMNodeConfig NodeConfig
        {
            get
            {
                if (_nodeConfig == null)
                {
                    _nodeConfig = new AFAMNodeConfig
                    {
                        NodeDisplayText = _name,
                        MainFactoryKey = _data is IAfamAssay ? AFAMScreenFactoryKeys.AssayScreenFactory : null,
                        MainSubject = new AFAMScreenSubject { Title = _name, ViewModel = this },
                    };
                }
                return _nodeConfig;
            }
        }

        public object GetDataObject()
        {
            return _data;
        }

        /// <summary>An assay folder re-syncs its children with its case's assays (one model per assay); other models keep theirs.</summary>
        public void UpdateChildren()
        {
            AfamCase afamCase = _data as AfamCase;
            if (afamCase == null || Type != AfamDocument.AssaysFolderType) return;
            _children.RemoveAll(c => !afamCase.Assays.Any(a => a.uuid == c.DataId));
            foreach (IAfamAssay assay in afamCase.Assays.Where(a => !_children.Any(c => c.DataId == a.uuid)).ToList())
            {
                _children.Add(new AfamViewModel("AFAMAssayViewModel", assay.Name, assay.uuid, assay, this));
            }
        }
    }

    /// <summary>A navigator node made from an assay model.</summary>
    public partial class AfamNavigatorTreeNode : SimpleNavigatorTreeNode, IAfamNavigatorTreeNode
    {
    }

    /// <summary>
    /// The assay document: its cases (each with a case model whose first child is the assays folder), the current case,
    /// the library model and the navigator nodes made from its models.
    /// </summary>
    public partial class AfamDocument : IAfamDocument
    {
        public const string CaseType = "AFAMCaseViewModel";
        public const string AssaysFolderType = "AFAMAssaysViewModel";
        public const string LibraryType = "AFAMLibraryViewModel";

        private readonly IUnityContainer _container;
        private readonly Dictionary<IAfamCase, AfamViewModel> _caseModels = new Dictionary<IAfamCase, AfamViewModel>();
        private IAfamCase _currentCase;

        public AfamDocument(IUnityContainer container)
        {
            _container = container;
        }

        /// <summary>The library model, once added.</summary>
        public IAfamViewModel LibraryModel { get; private set; }

        public IAfamCase GetCurrentCase()
        {
            return _currentCase;
        }

        public void SetCurrentCase(IAfamCase afamCase)
        {
            _currentCase = afamCase;
        }

        public void ClearDocument()
        {
            _caseModels.Clear();
            _currentCase = null;
            LibraryModel = null;
        }

        public void AddLibraryModel()
        {
            if (LibraryModel == null) LibraryModel = new AfamViewModel(LibraryType, "Library", Guid.NewGuid(), null, null);
        }

        /// <summary>
        /// Opens a case file (one the case manager wrote keeps its id, name and assays; another is named after the file)
        /// and makes it current; a missing file opens nothing.
        /// </summary>
        public IAfamCase OpenCase(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName)) return null;
            Guid id = Guid.NewGuid();
            string name = Path.GetFileNameWithoutExtension(fileName);
            List<IAfamAssay> assays = new List<IAfamAssay>();
            try
            {
                XElement root = XDocument.Load(fileName).Root;
                Guid saved;
                if (root != null && root.Name == AfamCaseManager.RootName && Guid.TryParse((string)root.Attribute("uuid"), out saved))
                {
                    id = saved;
                    name = (string)root.Attribute("name") ?? name;
                    foreach (XElement assay in root.Elements(AfamCaseManager.AssayName))
                    {
                        assays.Add(new AfamAssay((Guid)assay.Attribute("uuid"), (string)assay.Attribute("name"), (string)assay.Attribute("fluidPackage")));
                    }
                }
            }
            catch (Exception)
            {
                // Not a file the case manager wrote: the case is named after the file.
            }
            AfamCase afamCase = new AfamCase(id, name);
            foreach (IAfamAssay assay in assays)
            {
                afamCase.Add(assay);
            }
            Add(afamCase);
            return afamCase;
        }

        /// <summary>Adds a new empty case of that name, makes it current and returns its case model.</summary>
        public IAfamViewModel AddNewCase(string caseName)
        {
            return Add(new AfamCase(Guid.NewGuid(), caseName));
        }

        /// <summary>Keeps the assay in the current case, adds its model under the case's assays folder and tells the navigator.</summary>
        public void AddAssay(IAfamAssay assay)
        {
            AfamCase afamCase = _currentCase as AfamCase;
            AfamViewModel caseModel;
            if (afamCase == null || !_caseModels.TryGetValue(afamCase, out caseModel)) return;
            afamCase.Add(assay);
            IAfamViewModel folder = caseModel.Children[0];
            folder.UpdateChildren();
            AFAMAddNodeEventArgs added = new AFAMAddNodeEventArgs { Updatenode = folder };
            added.SubModels.Add(folder.Children.First(c => c.DataId == assay.uuid));
            _container.Resolve<IEventAggregator>().GetEvent<AFAMAddNodeEvent>().Publish(added);
        }

        /// <summary>Takes the assay out of the current case, drops its model from the case's assays folder and tells the navigator.</summary>
        public void RemoveAssay(IAfamAssay assay)
        {
            AfamCase afamCase = _currentCase as AfamCase;
            AfamViewModel caseModel;
            if (afamCase == null || !_caseModels.TryGetValue(afamCase, out caseModel) || !afamCase.Remove(assay)) return;
            IAfamViewModel folder = caseModel.Children[0];
            AFAMDeleteNodeEventArgs removed = new AFAMDeleteNodeEventArgs { Updatenode = folder };
            removed.SubModels.AddRange(folder.Children.Where(c => c.DataId == assay.uuid));
            folder.UpdateChildren();
            _container.Resolve<IEventAggregator>().GetEvent<AFAMDeleteNodeEvent>().Publish(removed);
        }

        public void CloseCase(IAfamCase afamCase)
        {
            if (afamCase == null) return;
            _caseModels.Remove(afamCase);
            if (_currentCase == afamCase) _currentCase = null;
        }

        public IAfamViewModel GetCurrentCaseModel()
        {
            AfamViewModel model;
            return _currentCase != null && _caseModels.TryGetValue(_currentCase, out model) ? model : null;
        }

        public IAfamViewModel GetViewModelByUUID(Guid id)
        {
            IEnumerable<IAfamViewModel> roots = _caseModels.Values.Cast<IAfamViewModel>();
            if (LibraryModel != null) roots = roots.Concat(new[] { LibraryModel });
            return roots.Select(m => Find(m, id)).FirstOrDefault(m => m != null);
        }

        /// <summary>A node showing the model's text, image and screen, keyed by its DataId.</summary>
        public SimpleNavigatorTreeNode CreateNodeByViewModel(IAfamViewModel viewModel)
        {
            if (viewModel == null) return null;
            AFAMNodeConfig config = viewModel.NodeConfig;
            AfamNavigatorTreeNode node = new AfamNavigatorTreeNode
            {
                UnityContainer = _container,
                Key = viewModel.DataId.ToString(),
                Text = config != null ? config.NodeDisplayText : viewModel.Name,
                Image = config != null ? config.Image : null,
                ScreenFactoryKey = config != null ? config.MainFactoryKey : null,
                ScreenSubject = config != null ? config.MainSubject as ScreenSubject : null,
            };
            return node;
        }

        /// <summary>Re-syncs the text, image and screen of every node under the root that is keyed by a model's DataId.</summary>
        public void UpdateNodes(NavigatorTreeNode root)
        {
            if (root == null) return;
            foreach (NavigatorTreeNode child in root.Children)
            {
                SimpleNavigatorTreeNode node = child as SimpleNavigatorTreeNode;
                Guid id;
                IAfamViewModel model = node != null && Guid.TryParse(node.KeyReadOnly, out id) ? GetViewModelByUUID(id) : null;
                if (model != null)
                {
                    node.Text = model.NodeConfig.NodeDisplayText;
                    node.Image = model.NodeConfig.Image;
                    node.ScreenFactoryKey = model.NodeConfig.MainFactoryKey;
                    node.ScreenSubject = model.NodeConfig.MainSubject as ScreenSubject;
                }
                UpdateNodes(child);
            }
        }

        /// <summary>The document keeps no nodes of its own (the navigator holds them), so there is nothing to remove.</summary>
        public void RemoveTreeNode(NavigatorTreeNode node)
        {
        }

        private AfamViewModel Add(AfamCase afamCase)
        {
            AfamViewModel caseModel = new AfamViewModel(CaseType, afamCase.Name, afamCase.uuid, afamCase, null);
            AfamViewModel assays = new AfamViewModel(AssaysFolderType, "Assays", Guid.NewGuid(), afamCase, caseModel);
            assays.UpdateChildren();
            caseModel.Children.Add(assays);
            _caseModels[afamCase] = caseModel;
            _currentCase = afamCase;
            return caseModel;
        }

        private static IAfamViewModel Find(IAfamViewModel model, Guid id)
        {
            if (model.DataId == id) return model;
            return model.Children.Select(c => Find(c, id)).FirstOrDefault(m => m != null);
        }
    }

    /// <summary>Writes cases to files (their id and name, and each assay's id, name and fluid package), which the document's OpenCase reads back.</summary>
    public partial class AfamCaseManager : IAfamCaseManager
    {
        public const string RootName = "AfamCase";
        public const string AssayName = "Assay";

        public void SaveAsWithoutOpen(IAfamCase afamCase, string fileName)
        {
            if (afamCase == null) throw new ArgumentNullException("afamCase");
            AfamCase known = afamCase as AfamCase;
            XElement root = new XElement(RootName,
                new XAttribute("uuid", afamCase.uuid),
                new XAttribute("name", known != null && known.Name != null ? known.Name : string.Empty));
            foreach (IAfamAssay assay in afamCase.Assays)
            {
                root.Add(new XElement(AssayName,
                    new XAttribute("uuid", assay.uuid),
                    new XAttribute("name", assay.Name ?? string.Empty),
                    new XAttribute("fluidPackage", assay.FluidPackageName ?? string.Empty)));
            }
            new XDocument(root).Save(fileName);
        }
    }

    /// <summary>The property library: the properties added to it, found by name.</summary>
    public partial class AfamPropertyList : IAfamPropertyList
    {
        private readonly List<IAfamProperty> _properties = new List<IAfamProperty>();

        public IList<IAfamProperty> Properties { get { return _properties; } }

        public IAfamProperty Find(string name)
        {
            return _properties.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.Ordinal));
        }
    }

    /// <summary>The agent inside the host. The property tables and host data it fills are the assay manager's, not part of this build.</summary>
    public partial class HysysHostAgent : IHysysHostAgent
    {
        public void Initialize(object context)
        {
        }

        public void ResetAllPropertyTable()
        {
        }

        public void CustomizeHysysDataForNewAddViewModel(IEnumerable<Guid> assayIds)
        {
        }
    }

    /// <summary>The named commands offered to the host: one command per name.</summary>
    public partial class HysysHostCommand : IHysysHostCommand
    {
        private readonly Dictionary<string, HostCommand> _commands = new Dictionary<string, HostCommand>(StringComparer.Ordinal);

        public ICommand GetCommand(string name)
        {
            HostCommand command;
            if (!_commands.TryGetValue(name ?? string.Empty, out command))
            {
                _commands[name ?? string.Empty] = command = new HostCommand();
            }
            return command;
        }
    }

    /// <summary>A named host command: always runnable; what it runs is the assay manager's, not part of this build.</summary>
    public partial class HostCommand : ICommand
    {
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
        }
    }
}
