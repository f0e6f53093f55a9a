namespace BelneLia.RensaVex.Modules.HysysApplication
{
    /// <summary>
    /// Holds an inactive HysysDocument, which is in a state that is
    /// ready for serialization
    /// </summary>
    class InactiveDocument
    {
        /// <summary>
        /// Gets or sets the document
        /// </summary>
        public HysysDocument Document { get; set; }
        /// <summary>
        /// Gets or sets the DocumentHandlle used for persistence
        /// </summary>
        public long Handle { get; set; }
        /// <summary>
        /// Gets or sets a value that indicates whether the Document has been modified
        /// since it was last deactivated or created
        /// </summary>
        /// <remarks>
        /// This does not indicate whether Document is Dirty.  To query Dirty, use
        /// <see cref="HysysDocument.CanSave"/>
        /// </remarks>
        public bool IsDirty { get; set; }
    }
}
