// Stand-in for the equipment analysis navigator (BelneLia.EquipmentAnalysis.Modules.PSVBrowser): shows the host's unit operation and unattached stream trees of the active document with the PSVs its PSV case keeps on their streams, and adds, renames and deletes PSVs, telling the host's messenger.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BelneLia.EquipmentAnalysis.Infrastructure;
using BelneLia.EquipmentAnalysis.UserInterface;
using BelneLia.Visualisation.CommonShell;
using Unity;

namespace BelneLia.EquipmentAnalysis.Modules.PSVBrowser
{
    /// <summary>The PSV navigator group, under the key the shell selects it by; a node's context menu offers the PSV actions the model has for it.</summary>
    public partial class PSVNavigatorView : TreeNavigatorView
    {
        public PSVNavigatorView(PSVPlusNavigatorViewModel viewModel)
        {
            Key = BelneLia.RensaVex.Infrastructure.NavigationGroupKeys.PSVPlusGroup;
            Header = "Safety Analysis";
            ViewModel = viewModel;
            TreeView tree = (TreeView)Content;
            tree.ContextMenuOpening += (sender, e) =>
            {
                viewModel.FillContextMenu((NavigatorTreeNode)((FrameworkElement)e.OriginalSource).DataContext, tree.ContextMenu);
                e.Handled = tree.ContextMenu.Items.Count == 0;
            };
        }
    }

    /// <summary>
    /// The PSV navigator's model: the host's unit operation tree (unit operations with their outlet streams) and
    /// unattached stream tree, as the host's messenger gives them for the active document. A PSV is a node under a
    /// stream, keyed by its path (the stream's path and the name it was added under); the active document's PSV case
    /// keeps the PSVs added on each stream, so they stand under it again each time the trees are built.
    /// </summary>
    public partial class PSVPlusNavigatorViewModel : SimpleTreeNavigatorViewModel
    {
        private readonly IUnityContainer _container;
        private readonly NavigatorTreeNodeCollection _children = new NavigatorTreeNodeCollection();
        private NavigatorTreeNodeCollection _unitOperations;
        private NavigatorTreeNodeCollection _unattachedStreams;

        public PSVPlusNavigatorViewModel(IUnityContainer container)
        {
            _container = container;
        }

        public override NavigatorTreeNodeCollection Children
        {
            get { return _children; }
        }

        /// <summary>The host's messenger, asked for when used (the host makes it once its main window is up).</summary>
        private IPSVMessager Messager
        {
            get { return _container.Resolve<IPSVMessager>(); }
        }

        /// <summary>
        /// Shows the host's two trees for the active document (a tree the host does not give is left out), each stream
        /// with the PSVs kept on it; nothing without a document.
        /// </summary>
        public void ActiveDocumentChanged(bool hasDocument)
        {
            _children.Clear();
            _unitOperations = hasDocument ? Messager.UnitOperationsTreeView : null;
            _unattachedStreams = hasDocument ? Messager.UnattachedStreamsTreeView : null;
            if (_unitOperations != null) _children.Add(new TreeGroupNode("Unit Operations", _unitOperations));
            if (_unattachedStreams != null) _children.Add(new TreeGroupNode("Unattached Streams", _unattachedStreams));
            foreach (NavigatorTreeNode stream in Streams())
            {
                foreach (NavigatorTreeNode psv in KeptPSVs(stream))
                {
                    stream.Children.Add(psv);
                }
            }
        }

        /// <summary>Adds "Add PSV" for a stream node, "Rename PSV" and "Delete PSV" for a PSV node.</summary>
        internal void FillContextMenu(NavigatorTreeNode node, ContextMenu menu)
        {
            NavigatorTreeNode[] streams = Streams();
            if (streams.Contains(node))
            {
                AddMenuItem(menu, "Add PSV", () => AddPSV(node));
            }
            NavigatorTreeNode stream = streams.FirstOrDefault(s => s.Children.Contains(node));
            if (stream != null)
            {
                AddMenuItem(menu, "Rename PSV", () => RenamePSV(stream, node));
                AddMenuItem(menu, "Delete PSV", () => DeletePSV(stream, node));
            }
        }

        /// <summary>The streams of the trees shown: the unattached ones and the unit operations' outlets.</summary>
        private NavigatorTreeNode[] Streams()
        {
            return (_unattachedStreams ?? Enumerable.Empty<NavigatorTreeNode>())
                .Concat((_unitOperations ?? Enumerable.Empty<NavigatorTreeNode>()).SelectMany(unitOperation => unitOperation.Children)).ToArray();
        }

        /// <summary>The PSVs the active document's PSV case keeps on the stream; none kept without a case.</summary>
        private List<NavigatorTreeNode> KeptPSVs(NavigatorTreeNode stream)
        {
            PSVCase psvCase = _container.Resolve<PSVApplication>().ActiveCase;
            return psvCase == null ? new List<NavigatorTreeNode>() : psvCase.PSVsOf(stream.Key);
        }

        /// <summary>
        /// Adds a PSV of the name the user gives under the stream (not a name or path one of its PSVs has), keeps it in
        /// the PSV case and tells the host.
        /// </summary>
        private void AddPSV(NavigatorTreeNode stream)
        {
            string name = AskName("Add PSV", "PSV-" + (stream.Children.Count + 1));
            string key = stream.Key + "." + name;
            if (string.IsNullOrEmpty(name) || stream.Children.Any(psv => psv.Text == name || psv.Key == key))
            {
                return;
            }
            NavigatorTreeNode node = new SimpleNavigatorTreeNode { Key = key, Text = name };
            stream.Children.Add(node);
            KeptPSVs(stream).Add(node);
            stream.IsExpanded = true;
            Messager.AddPSVFromTreeView(stream.Key, name);
        }

        /// <summary>Renames the PSV's object in the host (SetViewableName on its path); once the host took the name, the node and the host's tree follow.</summary>
        private void RenamePSV(NavigatorTreeNode stream, NavigatorTreeNode psv)
        {
            string oldName = psv.Text;
            string name = AskName("Rename PSV", oldName);
            if (string.IsNullOrEmpty(name) || name == oldName || !Messager.SetViewableName(psv.Key, name))
            {
                return;
            }
            psv.Text = name;
            Messager.RenamePSVFromTreeView(stream.Key, oldName, name);
        }

        private void DeletePSV(NavigatorTreeNode stream, NavigatorTreeNode psv)
        {
            stream.Children.Remove(psv);
            KeptPSVs(stream).Remove(psv);
            Messager.DeletePSVFromTreeView(stream.Key, psv.Text);
        }

        private static void AddMenuItem(ContextMenu menu, string header, Action action)
        {
            MenuItem item = new MenuItem { Header = header };
            item.Click += (sender, e) => action();
            menu.Items.Add(item);
        }

        /// <summary>Asks the user for a name, starting from the one given; null when cancelled.</summary>
        private static string AskName(string title, string name)
        {
            TextBox box = new TextBox { Text = name, Margin = new Thickness(8) };
            Button ok = new Button { Content = "OK", IsDefault = true, Width = 75, Margin = new Thickness(8) };
            Button cancel = new Button { Content = "Cancel", IsCancel = true, Width = 75, Margin = new Thickness(8) };
            Window window = new Window
            {
                Title = title,
                Width = 300,
                SizeToContent = SizeToContent.Height,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Content = new StackPanel { Children = { box, new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Children = { ok, cancel } } } },
            };
            ok.Click += (sender, e) => window.DialogResult = true;
            window.Loaded += (sender, e) => { box.SelectAll(); box.Focus(); };
            return window.ShowDialog() == true ? box.Text.Trim() : null;
        }

        /// <summary>A top node that shows one of the host's trees as its children.</summary>
        private sealed class TreeGroupNode : NavigatorTreeNode
        {
            private readonly NavigatorTreeNodeCollection _nodes;

            public TreeGroupNode(string text, NavigatorTreeNodeCollection nodes)
            {
                _nodes = nodes;
                Text = text;
                IsExpanded = true;
            }

            public override NavigatorTreeNodeCollection Children
            {
                get { return _nodes; }
            }
        }
    }
}
