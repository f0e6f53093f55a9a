using System;
using BelneLia.Visualisation.CommonShell;

namespace BelneLia.RensaVex.Modules.ScreenAddIn
{
    /// <summary>
    /// Class of AddInScreenSubject, which inherits the ScreenSubject class. 
    /// This ScreenWui subject is used to created a screen for a add-in.
    /// </summary>
    public class AddInScreenSubject : ScreenSubject
    {
        #region AddInName
        
        /// <summary>
        /// Getter and Setter methods for the property AddInType
        /// Add-in will pass the type information to let the container know which type to resolve and register.
        /// </summary>
        public Type AddInType { get; set; }

        #endregion
    }
}
