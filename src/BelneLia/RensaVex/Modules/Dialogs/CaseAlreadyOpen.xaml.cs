namespace BelneLia.RensaVex.Modules.Dialogs
{
    /// <summary>
    /// Interaction logic for CaseAlreadyOpen.xaml
    /// </summary>
    public partial class CaseAlreadyOpen : System.Windows.Window
    {
        /// <summary>
        /// Pinvoker to GetWindowLongPtr
        /// </summary>
        /// <param name="hWnd">Handle of the window.</param>
        /// <param name="index">Flag of the value.</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("User32", SetLastError = true)]
        private static extern System.IntPtr GetWindowLongPtr(System.IntPtr hWnd, int index);

        /// <summary>
        /// Pinvoker to SetWindowLongPtr
        /// </summary>
        /// <param name="hWnd">Handle of the window.</param>
        /// <param name="index">Flag of the value.</param>
        /// <param name="newStyle">new style to apply to window</param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("User32", SetLastError = true)]
        private static extern System.IntPtr SetWindowLongPtr(System.IntPtr hWnd, int index, System.IntPtr newStyle);

        /// <summary>
        /// Override the SourceInitialized event of the window to remove the min and max boxes from the title bar
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(System.EventArgs e) {
            // The native handle only exists once the source is initialized, so the style change
            // has to come after the base call.
            base.OnSourceInitialized(e);

            System.IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            // Reads the window style, clears the minimize and maximize box bits, and writes the
            // style back, leaving every other bit unchanged.
            long value = GetWindowLongPtr(hwnd, (int)BelneLia.RensaVex.Infrastructure.NativeMethods.Win32Constants.GWL_STYLE).ToInt64();
            // The constants are cast to int before negation, so ~ gives an int that sign-extends
            // to a long mask and keeps the upper bits set.
            value = value & ~(int)BelneLia.RensaVex.Infrastructure.NativeMethods.Win32Constants.WS_MINIMIZEBOX & ~(int)BelneLia.RensaVex.Infrastructure.NativeMethods.Win32Constants.WS_MAXIMIZEBOX;
            SetWindowLongPtr(hwnd, (int)BelneLia.RensaVex.Infrastructure.NativeMethods.Win32Constants.GWL_STYLE, new System.IntPtr(value));
        }

        /// <summary>
        /// Starts as Cancel, so closing the window with the Cancel button or the title bar reports
        /// Cancel.
        /// </summary>
        public CaseAlreadyOpen.CaseAlreadyOpenResult OpenResult { get; private set; }

        public CaseAlreadyOpen(string caseName) {
            this.CaseName = caseName;
            // Set before InitializeComponent so the result is defined even if no command ever
            // runs.
            this.OpenResult = CaseAlreadyOpenResult.Cancel;
            this.InitializeComponent();
        }

        #region Properties

        public string CaseName { get; set; }

        /// <summary>
        /// Each read of this property returns a new command object. The button binds to it once,
        /// when the XAML loads.
        /// </summary>
        public System.Windows.Input.ICommand OnActivate {
            get { return new Microsoft.Practices.Composite.Presentation.Commands.DelegateCommand<object>(Exectued_OnActivate); }
        }
        private void Exectued_OnActivate(object arg) {
            // Setting DialogResult on a modal dialog already closes it. OpenResult is assigned
            // right after, before ShowDialog returns to the caller.
            this.DialogResult = true;
            this.OpenResult = CaseAlreadyOpenResult.Activate;
            this.Close();
        }

        public System.Windows.Input.ICommand OnReload {
            get { return new Microsoft.Practices.Composite.Presentation.Commands.DelegateCommand<object>(Exectued_OnReload); }
        }
        private void Exectued_OnReload(object arg) {
            this.DialogResult = true;
            this.OpenResult = CaseAlreadyOpenResult.Reload;
            this.Close();
        }

        public System.Windows.Input.ICommand OnLoadAsNew {
            get { return new Microsoft.Practices.Composite.Presentation.Commands.DelegateCommand<object>(Exectued_OnLoadAsNew); }
        }

        private void Exectued_OnLoadAsNew(object arg) {
            this.DialogResult = true;
            this.OpenResult = CaseAlreadyOpenResult.LoadAsNew;
            this.Close();
        }
        #endregion // Properties

        /// <summary>
        /// Enumeration holding the possible result of the Case Already Dialog
        /// </summary>
        public enum CaseAlreadyOpenResult {
            /// <summary>
            /// Cancel is pinned to 0 so a default value of this enum reads as Cancel.
            /// </summary>
            Cancel = 0,
            Activate,
            Reload,
            LoadAsNew
        };
    }
}
