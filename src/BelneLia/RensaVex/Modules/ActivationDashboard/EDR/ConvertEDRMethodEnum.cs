namespace BelneLia.RensaVex.Modules.ActivationDashboard.EDR
{

    /// <summary>
    /// Enumeration to hold the convert EDR methods.
    /// </summary>
    public enum ConvertMethodCatalogEnum : short
    {
        /// <summary>
        /// Heat exchanger will be resized without changing its diameter, number of tube passes, or tube length.
        /// </summary>
        SizeExchchanger = 1,
        /// <summary>
        /// Resize exchanger with the same geometry as Aspen Exchanger Design and Rating exchanger, and specified tube data and shell data.
        /// Use hot and cold side temperatures at feed points
        /// </summary>
        SpecifyExcahngerGeometry = 2,
    }

    /// <summary>
    /// Enumeration for the dialog type in convert rigorous interface.
    /// </summary>
    public enum EdrConvertRigorousDialogType
    {
        /// <summary>
        /// All shows both conversion dialogs; the other values equal ConvertMethodCatalogEnum, so a
        /// cast maps between them.
        /// </summary>
        All = 0,
        /// <summary>
        /// Same value as ConvertMethodCatalogEnum.SizeExchchanger.
        /// </summary>
        SizeExchanger = 1,
        SpecifyExcahngerGeometry = 2
    }

    /// <summary>
    /// Enumeration for end point in convert rigorous interface.
    /// </summary>
    public enum EndPointOption
    {
        /// <summary>
        /// Zero is the default when no option is chosen.
        /// </summary>
        EndPoint = 0,
        EndPointWithUA = 1
    }

}
