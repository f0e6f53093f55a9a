namespace HysysShell.Modules.HysysApplication
{
    /// <summary>
    /// Codes the shell passes to MessagesView.TraceCallBackFunc besides the native ones.
    /// </summary>
    public static class MessagesActions
    {
        /// <summary>
        /// Another case became active: the status list is re-read for it (the callback's status-changed code).
        /// </summary>
        public const int ActiveFileChanged = 3;
    }
}
