/*
 * Hosts a Windows Forms web browser inside a WPF control and manages its navigation, context menu
 * and lifetime. The browser is taken from the host on its first Loaded event. At that point the
 * stored Source is applied and every browser event handler is attached. Navigation events keep
 * Status current, and requests for a new window are opened through the nearest ancestor shell
 * window. Back and forward commands depend on the browser's history. Disposal releases the browser
 * and its host.
 */
namespace BelneLia.RensaVex.Modules.StartPage
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms.Integration;
    using System.Windows.Input;

    public partial class WrappedWebBrowser : UserControl, IDisposable
    {
        /// <summary>
        /// Holds the address before the browser exists; the Loaded handler copies it into the
        /// browser.
        /// </summary>
        private Uri _Source;
        /// <summary>
        /// Set after the first Loaded event, so later Loaded events return early instead of
        /// attaching a second copy of every handler.
        /// </summary>
        private bool hasLoadedInTab;
        private bool _disposed;

        public LoadingStatus Status { get; private set; }
        public string Title { get; private set; }
        public System.Windows.Forms.WebBrowser WB { get; private set; }

        public Uri Source
        {
            get { return _Source; }
            set
            {
                if (value != _Source || (value != null && value.ToString() != _Source.ToString()))
                {
                    _Source = value;
                    // Before Loaded has run, WB is null, so the value is only stored.
                    if (WB != null)
                    { WB.Url = _Source; }
                }
            }
        }

        public WrappedWebBrowser()
        {
            InitializeComponent();
            Status = LoadingStatus.None;
        }

        private void WindowsFormsHost_Loaded(object sender, RoutedEventArgs e)
        {
            if (hasLoadedInTab)
            {
                return;
            }

            WindowsFormsHost host = sender as WindowsFormsHost;
            WB = host.Child as System.Windows.Forms.WebBrowser;
            WB.Url = Source;
            WB.ScriptErrorsSuppressed = false;
            if (WB != null)
            {
                // Navigating gets two handlers: WB_Navigating may cancel the navigation, and the
                // lambda below sets Status.
                WB.FileDownload += WB_FileDownload;
                WB.Navigating += WB_Navigating;
                WB.DocumentCompleted += (o1, e1) =>
                {
                    Status = LoadingStatus.LoadCompleted;
                    if (WB.Document != null)
                    {
                        WB.Document.ContextMenuShowing += Document_ContextMenuShowing;
                        // Need to register against all frames also so we can block when clicking on frames
                        if (WB.Document.Window != null && WB.Document.Window.Frames != null)
                        {
                            // Frames are enumerated after each completed document, so frames of
                            // every loaded page also open the WPF menu.
                            for (int i = 0; i < WB.Document.Window.Frames.Count; i++)
                            {
                                try
                                {
                                    // Frames from another domain throw here; catching the
                                    // exception lets the loop go on to the remaining frames.
                                    WB.Document.Window.Frames[i].Document.ContextMenuShowing += Document_ContextMenuShowing; ;
                                }
                                catch (UnauthorizedAccessException)
                                {
                                }
                            }
                        }
                    }
                };
                WB.DocumentTitleChanged += (o1, e1) => { Title = WB.Document.Title; };
                WB.Navigating += (o1, e1) => { Status = LoadingStatus.Navigating; };
                WB.Navigated += (o1, e1) => { Status = LoadingStatus.Navigated; };
            }
            hasLoadedInTab = true;
        }

        private void WB_Navigating(object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
        {
            string NavigatingUrl = e.Url.ToString();
            // Two patterns are matched after lowercasing, but "securecc" is matched as written. So
            // ".../RegistrationForm.asp" is intercepted, while ".../SecureCC" is not.
            if (NavigatingUrl.ToLowerInvariant().Contains("registrationform.asp") ||
                NavigatingUrl.Contains("securecc") ||
                NavigatingUrl.ToLowerInvariant().Contains("secureregistration.asp"))
            {
                e.Cancel = true;
                // Only http and https addresses go to the shell's default handler; a matching
                // address with any other scheme is simply blocked.
                if (e.Url.Scheme == Uri.UriSchemeHttp || e.Url.Scheme == Uri.UriSchemeHttps)
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(NavigatingUrl) { UseShellExecute = true });
                }
            }
        }

        private void WB_FileDownload(object sender, EventArgs e)
        {
            if (WB.Document != null)
            {
                // After a download starts, script errors in the current window are marked handled.
                WB.Document.Window.Error += Window_Error;
            }
        }

        private void Window_Error(object sender, System.Windows.Forms.HtmlElementErrorEventArgs e)
        {
            // Mark event as handled
            e.Handled = true;
        }

        private void Document_ContextMenuShowing(object sender, System.Windows.Forms.HtmlElementEventArgs e)
        {
            // Runs for the main document and for its frames, opening the ContextMenu of bg.
            this.bg.ContextMenu.IsOpen = true;
        }

        private void WebBrowser_NewWindow(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Stays null if both sources below fail, in which case nothing is opened.
            Uri uri = null;

            // get targeted url
            string url = WB.Document.ActiveElement.GetAttribute("href");

            try
            {
                // parse to absolute uri
                uri = new Uri(url);
            }
            catch (Exception)
            {
                // When the href is missing or relative, falls back to the browser's status text,
                // which is accepted only if it parses as an absolute address.
                Uri.TryCreate(WB.StatusText, UriKind.Absolute, out uri);
            }

            // Looks up the nearest ancestor window of the shell type; if there is none, the link
            // is dropped.
            HysysShell.HysysShellWindow window = Infragistics.Windows.Utilities.GetAncestorFromType(this, typeof(HysysShell.HysysShellWindow), false) as HysysShell.HysysShellWindow;
            if (window != null && uri != null)
            {
                try
                {
                    // Errors raised while opening the address are swallowed, so a bad link cannot
                    // escape this event handler.
                    window.OpenUri(uri.AbsoluteUri);
                }
                catch (Exception)
                {
                }
            }

            // Cancelled in every case, so the browser never opens a separate window of its own.
            e.Cancel = true;
        }

        private void BrowseBack_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Stays false until Loaded has captured the browser.
            e.CanExecute = (WB != null && WB.CanGoBack);
        }

        private void BrowseBack_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            WB.GoBack();
        }

        private void BrowseForward_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (WB != null && WB.CanGoForward);
        }

        private void BrowseForward_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            WB.GoForward();
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// The _disposed flag turns repeated calls into no-ops. On the finalizer path, disposing is
        /// false and no managed object is touched.
        /// </summary>
        protected virtual void Dispose(bool diposing)
        {
            if (!_disposed)
            {
                _disposed = true;
                if (diposing && WB != null)
                { 
                    WB.Dispose();
                }
                if (diposing && wf != null)
                {
                    // The child is detached before the host is disposed.
                    wf.Child = null;
                    wf.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs only if Dispose was never called, since Dispose suppresses finalization.
        /// </summary>
        ~WrappedWebBrowser()
        {
            Dispose(false);
        }
        #endregion
    }
}
