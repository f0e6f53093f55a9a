namespace BelneLia.RensaVex.Modules.StartPage
{
    #region StartPageLoadingStatus Class

    /// <summary>
    /// Enum LoadingStatus.
    /// </summary>
    public enum LoadingStatus : int
    {
        /// <summary>
        /// The none status.
        /// </summary>
        None = 0,

        /// <summary>
        /// The navigating status.
        /// </summary>
        Navigating = 1,

        /// <summary>
        /// The navigated status.
        /// </summary>
        Navigated = 2,

        /// <summary>
        /// The load completed status.
        /// </summary>
        LoadCompleted = 3,
    }

    #endregion //StartPageLoadingStatus Class
}
