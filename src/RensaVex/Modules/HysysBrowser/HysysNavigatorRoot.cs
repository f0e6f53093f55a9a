/*
 * Forms the top node of a HYSYS navigator tree, bound at the fixed data path "Top.appModel" and
 * tied to the application's active document. On each active-document change it swaps in the new
 * document's case and data provider, subscribes to or drops update-display events, and rebuilds
 * its children. When another sender raises an update-display event, it purges and refills the
 * provider's data cache. Under the Status or Object filter it also clears the view model's cached
 * node paths so they are recomputed.
 */
namespace RensaVex.Modules.HysysBrowser
{
    using System;
    using BelneLia.AspenCxs;
    using BelneLia.AspenCxs.CxsViewModel;
    using BelneLia.RensaVex.Infrastructure;
    using BelneLia.LanroVex.MMControls.CompositeEvents;
    using BelneLia.Visualisation.CommonShell;
    using Microsoft.Practices.Composite.Events;

    public abstract class HysysNavigatorRoot : HysysBrowserNode
    {
        /// <summary>
        /// Derived classes read this through DataRoot to build full data paths.
        /// </summary>
        private const string _dataRoot = "Top.appModel";

        protected HysysNavigatorRoot(IUnityContainer container, IHysysApplication application, HysysNavigatorViewModel parentViewModel)
            : base(container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            if (parentViewModel == null)
            {
                throw new ArgumentNullException("parentViewModel");
            }

            this.Application = application;
            this.DataPath = _dataRoot;
            this.ParentViewModel = parentViewModel;
            // The provider is resolved only when a document is already open; otherwise it stays
            // unset until a document becomes active.
            this.Document = this.Application.ActiveDocument;
            if (this.Document != null)
            {
                this.Provider = this.UnityContainer.Resolve<CxsDataProvider>();
            }

            // The update-display subscription is not made here; it is added only once an active
            // document is set in OnActiveDocumentChanged.
            this.Application.ActiveDocumentChanged += (a, e) =>
            {
                this.OnActiveDocumentChanged();
            };
        }

        public IHysysApplication Application { get; private set; }

        public HysysNavigatorViewModel ParentViewModel { get; private set; }

        /// <summary>
        /// A null document clears the provider and unsubscribes from display updates, so no cache
        /// work runs without a case. A non-null one subscribes instead, and the children are
        /// rebuilt in both cases.
        /// </summary>
        private void OnActiveDocumentChanged()
        {
            this.Document = this.Application.ActiveDocument;
            if (this.Document == null)
            {
                this.Provider = null;
                this.UnityContainer.Resolve<IEventAggregator>()
                    .GetEvent<UpdateDisplayEvent>()
                    .Unsubscribe(this.OnUpdateDisplayEvent);
            }
            else
            {
                // The document's case is registered in the container when it differs from the
                // resolved one, so the provider resolved next and later CxsCase resolutions see
                // the active document's case.
                if (this.UnityContainer.Resolve<CxsCase>() != this.Document.Case)
                {
                    this.UnityContainer.RegisterInstance(this.Document.Case);
                }

                this.Provider = this.UnityContainer.Resolve<CxsDataProvider>();
                this.UnityContainer.Resolve<IEventAggregator>()
                    .GetEvent<UpdateDisplayEvent>()
                    .Subscribe(this.OnUpdateDisplayEvent);
            }

            this.ResetChildren();
        }

        protected override NavigatorTreeNodeCollection CreateTreeNodeCollection()
        {
            return new NavigatorTreeNodeCollection(this.ParentViewModel);
        }

        protected override void RefreshChildren(NavigatorTreeNodeCollection children)
        {
            // With no active document the existing children are left as they are rather than
            // rebuilt.
            if (this.Application.ActiveDocument == null)
            {
                return;
            }

            base.RefreshChildren(children);
        }

        /// <summary>
        /// True when no child path has the first segment of the dotted path as its leaf id.
        /// </summary>
        public bool PathFilteredOut(string path)
        {
            var childPaths = this.GetChildPaths();
            foreach (var p in childPaths)
            {
                // For path "Feed.Temperature", each child path's leaf id is compared with "Feed".
                if (CxsPath.LeafId(p) == path.Split('.')[0])
                {
                    return false;
                }
            }

            return true;
        }

        public bool ShowFormOnDoubleClick { get; set; }

        // For derived classes to build full CXS path
        protected string DataRoot
        {
            get { return _dataRoot; }
        }

        private void OnUpdateDisplayEvent(UpdateDisplayEventArgs args)
        {
            // Events this node published itself are ignored.
            if (!ReferenceEquals(args.Sender, this))
            {
                if (this.Provider != null)
                {
                    if (this.ParentViewModel.SelectedFilter.Equals(BelneLia.RensaVex.Localization.Properties.Resources.Status) ||
                        this.ParentViewModel.SelectedFilter.Equals(BelneLia.RensaVex.Localization.Properties.Resources.Object))
                    {
                        // Clearing this makes HysysObjectNode.GetChildPaths rebuild the
                        // unit-operation path list on its next call.
                        this.ParentViewModel.CurrentNodePaths = null;
                    }

                    // The purge runs before the update, so the cache is refilled from current
                    // data.
                    this.Provider.PurgeDataCache();
                    this.Provider.UpdateDataCache();
                }
            }
        }
    }
}
