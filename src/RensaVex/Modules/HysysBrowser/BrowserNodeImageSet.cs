namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Enumeration for the image sets a node can use.
    /// </summary>
    public enum BrowserNodeImageSet
    {
        /// <summary>The node uses the images from the default image list.</summary>
        Default,

        /// <summary>The node uses the images from the folder image list.</summary>
        Folder,

        /// <summary>The node uses the images from the form image list.</summary>
        Form
    }
}
