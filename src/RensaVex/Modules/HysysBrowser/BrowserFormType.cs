namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Controls the editor form type browser nodes will use.
    /// </summary>
    public enum BrowserFormType
    {
        /// <summary>
        /// Only the input editor will be initialized for a given object.
        /// </summary>
        Input,

        /// <summary>
        /// Results exclusive subflowsheet. Only Results form will be initialized for given object.
        /// </summary>
        Results,

        /// <summary>
        /// Both input and results editor forms will be initialized.
        /// </summary>
        Mixed
    }
}
