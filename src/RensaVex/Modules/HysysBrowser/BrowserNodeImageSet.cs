namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Enumeration for the image sets a node can use.
    /// </summary>
    public enum BrowserNodeImageSet
    {
        /// <summary>No set given (the metadata default): a folder for a node with children, a form for a leaf.</summary>
        Unknown,

        /// <summary>The node uses the images from the default image list.</summary>
        Default,

        /// <summary>The node uses the images from the folder image list.</summary>
        Folder,

        /// <summary>The node uses the images from the form image list.</summary>
        Form
    }
}
