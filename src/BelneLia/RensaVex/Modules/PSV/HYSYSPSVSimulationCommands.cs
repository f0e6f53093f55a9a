using BelneLia.EquipmentAnalysis.Infrastructure;

namespace BelneLia.RensaVex.Modules.PSV

{
    /// <summary>
    /// This will hold instances of all strings
    /// </summary>
    public class HYSYSPSVSimulationCommands : ISimMsgDictionary
    {
        private HYSYSPSVNavigationStrings _navStrings;
        private HYSYSPSVPropertyStrings _propStrings;
        private HYSYSUnitStrings _unitStrings;
        private HYSYSPSVCommands _commandStrings;

        /// <summary>
        /// Initializes a new instance of the HYSYSPSVSimulationCommands class
        /// </summary>
        public HYSYSPSVSimulationCommands()
        {
            _navStrings = new HYSYSPSVNavigationStrings();
            _propStrings = new HYSYSPSVPropertyStrings();
            _unitStrings = new HYSYSUnitStrings();
            _commandStrings = new HYSYSPSVCommands();
        }

        #region ISimMsgDictionary Members

        /// <summary>
        /// Gives access to the HYSYSPSVNavigationStrings
        /// </summary>
        public ISimPSVNavigationStrings PSVNavigationStrings
        {
            get { return _navStrings; }
        }

        /// <summary>
        /// Gives access to the HYSYSPSVPropertyStrings
        /// </summary>
        public ISimPSVPropertyStrings PSVPropertyStrings
        {
            get { return _propStrings; }
        }

        /// <summary>
        /// Gives access to the HYSYSUnitStrings
        /// </summary>
        public ISimUnitStrings UnitStrings
        {
            get { return _unitStrings; }
        }

        /// <summary>
        /// Gives access to the HYSYSPSVCommands
        /// </summary>
        public ISimPSVCommands PSVCommands
        {
            get { return _commandStrings; }
        }

        /// <summary>
        /// Gets a special value that means theres not value in the host simulaiton for this property.
        /// </summary>
        public double EmptyValue
        {
            // Sentinel meaning the host holds no value for a property; a real value equal to this
            // number cannot be told apart from it.
            get { return -32767; }
        }

        #endregion // IPSVSimMsgDictionary Members
    }
}
