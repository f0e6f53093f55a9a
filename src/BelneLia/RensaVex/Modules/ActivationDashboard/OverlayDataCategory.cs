namespace BelneLia.RensaVex.Modules.ActivationDashboard
{
    /// <summary>
    /// The type of data being sent to overlay objects
    /// </summary>    
    public enum OverlayDataCategory
    {
        /// <summary>
        /// Operating cost data.
        /// </summary>
        _opcost = 0,

        /// <summary>
        /// Capital cost data. 
        /// </summary>
        _capcost = 1,

        /// <summary>
        /// Install cost data. 
        /// </summary>
        _installcost = 2,

        /// <summary>
        /// Weight data. 
        /// </summary>
        _weight = 3,
        /// <summary>
        /// Marks that no overlay data is sent; it follows the data categories so the values 0 to 3
        /// stay unchanged.
        /// </summary>
        _none = 4,
    }
}
