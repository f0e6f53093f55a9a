namespace BelneLia.RensaVex.Modules.ActivationDashboard.EDR
{
    /// <summary>
    /// Enumeration to hold the geometry based sizing methods.
    /// </summary>
    public enum SizeGeometryMethodEnum : short
    {
        /// <summary>
        /// The values are shared with SizeMethodEnum, so a cast between the two keeps the method; 5
        /// and 2 are not sequential.
        /// </summary>
        InputKeyGeometry = 5,
        ImportEDR = 2,
    }

    /// <summary>
    /// Enumeration to hold the automatic and interactive sizing methods.
    /// </summary>
    public enum SizeInteractiveMethodEnum : short
    {
        /// <summary>
        /// Values 0, 1, 3 and 4 match SizeMethodEnum; TemplateTable (2) only parts the sizes from the templates.
        /// </summary>
        AutoSize = 0,
        InteractiveSize = 1,
        TemplateTable = 2,
        AutoTemplate = 3,
        InteractivelyTemplate = 4,
    }

    /// <summary>
    /// Enumeration to hold all of the sizing methods.
    /// </summary>
    public enum SizeMethodEnum : short
    {
        /// <summary>
        /// Union of the interactive and geometry sizing enums, and each value must equal its
        /// counterpart.
        /// </summary>
        AutoSize = 0,
        InteractiveSize = 1,
        ImportEDR = 2,
        AutoTemplate = 3,
        InteractivelyTemplate = 4,
        InputKeyGeometry = 5,
    }
}
