namespace BelneLia.RensaVex.Modules.ActivationDashboard
{
    /// <summary>
    /// The type of data requested from exchanger design services
    /// </summary>
    public enum RequestDataCategory
    {
        /// <summary>
        /// Request cost data. 
        /// </summary>
        _costdata = 0,

        /// <summary>
        /// Request utility cost data. 
        /// </summary>
        _utilitydata = 1,
    }
}
