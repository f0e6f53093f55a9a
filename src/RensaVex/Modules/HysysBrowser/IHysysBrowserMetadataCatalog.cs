using System.Collections.Generic;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Interface defining the HYSYS browser metadata catalog. 
    /// </summary>
    public interface IHysysBrowserMetadataCatalog
    {
        /// <summary>
        /// Registers a node's metadata.
        /// This function is called by all of the extensions.
        /// </summary>
        /// <param name="metadata">
        /// The node's owner instance and its type.
        /// </param>
        void RegisterMetadata(BrowserNodeMetadata metadata);

        /// <summary>
        /// Looks up the node's metadata.
        /// </summary>
        /// <param name="nodeId">The node id to search on.</param>
        /// <returns>
        /// A <seealso cref="BrowserNodeMetadata"/> instance. If the node wasn't found... null.
        /// </returns>
        BrowserNodeMetadata GetNodeMetadata(string nodeId);

        /// <summary>
        /// Returns an enumerator of all the metadata objects.
        /// </summary>
        /// <returns>
        /// An enumerator for <seealso cref="BrowserNodeMetadata"/> objects.
        /// </returns>
        IEnumerable<BrowserNodeMetadata> EnumerateNodeMetadata();

        /// <summary>
        /// Returns the underlying unity container.
        /// </summary>
        IUnityContainer Container { get; }

        /// <summary>
        /// Sets up the metadata for a particular process extension.
        /// </summary>
        void RefreshExtensionMetadata();
    }
}
