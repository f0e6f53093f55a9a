using System.Collections.Generic;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// A class to catalog built-in and dynamically created metadata.
    /// The catalog rules are:
    /// 1. Built-in metadata cannot be changed.
    /// 2. New extension metadata, once registered, stands until removed.
    /// 3. New extension metadata with the same key as an existing piece of metadata replaces the
    /// information in the full and child object maps.
    /// 4. Removal of extension metadata causes the full and child object maps to revert to whatever
    /// builtin metadata may exist under that key, or to nothing.
    /// </summary>
    public class HysysBrowserMetadataCatalog : IHysysBrowserMetadataCatalog
    {
        /// <summary>
        /// This is set once in the constructor, and the private setter keeps it fixed afterwards.
        /// </summary>
        public IUnityContainer Container { get; private set; }
        // this contains all the nodes built from the CXS, save for the root node.
        private Dictionary<string, CollectedNodeMetadata> _table =
            new Dictionary<string, CollectedNodeMetadata>();

        /// <summary>
        /// Construction registers all built-in metadata.
        /// </summary>
        public HysysBrowserMetadataCatalog(IUnityContainer unityContainer)
        {
            // The container is assigned before the built-ins are registered, so registration code
            // can read Container.
            Container = unityContainer;
            // Built-in metadata is registered during construction, so the catalog is filled before
            // any lookup.
            BuiltinBrowserMetadata.RegisterBuiltInMetadata(this);
        }

        /// <summary>
        /// Enumerates all registered node metadata.
        /// </summary>
        public IEnumerable<BrowserNodeMetadata> EnumerateNodeMetadata()
        {
            // Because this is an iterator method, this call only runs on the first MoveNext, not
            // when the method is called.
            HACK_AddNodesFromFormsCatalog();
            // Registering metadata while this loop is running changes _table, and the dictionary
            // then throws InvalidOperationException.
            foreach (CollectedNodeMetadata entry in _table.Values)
            {
                // Entries with null metadata are skipped rather than yielded.
                if (entry._metadata != null)
                {
                    yield return entry._metadata;
                }
            }
        }

        /// <summary>
        /// There should never be any pre-existing name in the full or child element table.
        /// I seriously doubt we will have a use for this, but it is in place for when we wish to
        /// override metadata that we sure ship.
        /// </summary>
        /// <param name="metadata"></param>
        public void RegisterMetadata(BrowserNodeMetadata metadata)
        {
            // For each NodeId, a later call replaces the stored metadata and does not add a second
            // entry.
            CollectedNodeMetadata t = null;
            // A null NodeId makes TryGetValue throw ArgumentNullException.
            if (!_table.TryGetValue(metadata.NodeId, out t))
            {
                t = new CollectedNodeMetadata();
                // The wrapper is created only on the first registration of an id and is reused
                // after that.
                _table[metadata.NodeId] = t;
            }
            // The reference is stored as it is, so later changes to the metadata object show
            // through the catalog.
            t._metadata = metadata;
            
        }
        /// <summary>
        /// The main function will use this to find out what metadata would apply in the browser based on the CXS
        /// information for a given node.
        /// </summary>
        public BrowserNodeMetadata GetNodeMetadata(string nodeId)
        {
            // A null nodeId makes TryGetValue throw ArgumentNullException.
            CollectedNodeMetadata t = null;
            if (!_table.TryGetValue(nodeId, out t))
            {
                // An unknown id returns null and does not throw, so callers must check the result.
                return null;
            }
            return t._metadata;
        }

        /// <summary>
        /// Refreshes information about extension metadata
        /// </summary>
        public void RefreshExtensionMetadata()
        {
            // This delegates to the built-in registrar, so replacements follow the same
            // last-one-wins rule.
            BuiltinBrowserMetadata.RegisterNewExtensionMetadata(this);
        }



        /// <summary>
        /// this was once a permanent hack to convert a string array from CXS to tree nodes
        /// But, we are partially supporting forms nodes, so have to have this for a while
        /// Metadata table is created for forms in BrowserModuleBuilder.AddNodes.
        /// </summary>
        private static bool _addedFormsFromCatalog;
        /// <summary>
        /// The flag is static, so after the first call on any instance, this returns at once on
        /// every instance.
        /// </summary>
        public void HACK_AddNodesFromFormsCatalog()
        {
            // Every call after the first does nothing.
            if (_addedFormsFromCatalog)
                return;
            // Nothing else is done here, so the only effect of the first call is setting the flag.
            _addedFormsFromCatalog = true;
        }

        /// <summary>
        /// This wrapper lets an entry exist with null metadata, and enumeration skips such entries.
        /// </summary>
        private class CollectedNodeMetadata
        {
            public BrowserNodeMetadata _metadata;
        }
    }
}
