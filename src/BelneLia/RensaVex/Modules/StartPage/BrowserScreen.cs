/*
 * A shell screen that hosts a WrappedWebBrowser and shows loading progress in its tab header. A
 * 200 ms DispatcherTimer on the screen's own dispatcher polls the browser status and animates dots
 * after a status word while the page loads. When loading completes the timer stops and the header
 * goes back to the title from the screen subject. CreateScreen is the factory entry point that
 * sets the title and source, and closing releases the browser and stops the timer.
 */
using System;
using System.ComponentModel;
using System.Windows.Threading;
using BelneLia.Visualisation.CommonShell;

namespace BelneLia.RensaVex.Modules.StartPage
{
    // Browser Screen Content Control
    public class BrowserScreen : ScreenContentControl
    {
        /// <summary>
        /// Title from the screen subject, kept so the header can be restored after the progress
        /// text has overwritten it.
        /// </summary>
        private string sSavedTitle = string.Empty;
        private readonly DispatcherTimer _timer;

        public BrowserScreen()
        {
            Content = new WrappedWebBrowser();
            _timer = new DispatcherTimer(new TimeSpan(0,0,0,0,200), DispatcherPriority.Normal, _timer_tick, Dispatcher);
            _timer.Start();
        }

        /// <summary>
        /// Create screen of this type. Is called by <see cref="IScreenFactory"/>.
        /// </summary>
        /// <param name="container">The containter used to resolve the view as dependency.</param>
        /// <param name="screenSubject">Subject for which to create screen.</param>
        /// <param name="screenState">Initial screen state.</param>
        /// <returns></returns>
        public static ScreenContentControl CreateScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState)
        {
            var screen = container.Resolve<BrowserScreen>();
            // The subject must be a BrowserScreenSubject; its title becomes both the initial
            // header and the value restored when loading completes.
            screen.sSavedTitle = screen.Header = (screenSubject as BrowserScreenSubject).Title;
            screen.SetSource((screenSubject as BrowserScreenSubject).Uri);
            return screen;
        }

        protected override void OnClosing(CancelEventArgs args)
        {
            base.OnClosing(args);            
            var screenContentControl = this.Content as WrappedWebBrowser;
            // The wrapped browser's wf member is disposed during closing, after the base handler
            // runs; OnClosed later disposes the browser itself.
            if (screenContentControl != null && screenContentControl.wf != null)
            {
                screenContentControl.wf.Dispose();
            }
        }

        void _timer_tick(object sender, EventArgs e)
        {
            // Nothing to report until the content is a WrappedWebBrowser.
            if(WebBrowser == null)
            {
                return;
            }
            switch (WebBrowser.Status)
            {
                case LoadingStatus.LoadCompleted:
                    // Stopping here ends all header updates for this screen, and SetSource does
                    // not restart the timer.
                    _timer.Stop();
                    if(!string.IsNullOrEmpty(sSavedTitle))
                    {
                        Header = sSavedTitle;
                    }
                    break;

                case LoadingStatus.Navigating:
                    Header = GetProcessingHeader("Navigating");
                    break;
                
                case LoadingStatus.Navigated:
                    // Only a non-empty page title replaces the status word; otherwise the previous
                    // header stays for this tick.
                    if(!string.IsNullOrEmpty(WebBrowser.Title))
                    {
                        Header = GetProcessingHeader(WebBrowser.Title);
                    }
                    break;

                default:
                    Header = GetProcessingHeader("Browser");
                    break;
            }
        }

        /// <summary>
        /// Chooses the next dot suffix from the current header, each padded to three characters so
        /// the header width stays steady. ".  " becomes ".. ", then "...", then "   ", then ".  "
        /// again, because trimming drops the spaces and no dot remains. A null header starts at ".
        /// ".
        /// </summary>
        private string GetProcessingHeader(string basement)
        {
            string strHeader = Header;
            if (strHeader != null)
            {
                strHeader = strHeader.Trim();

                if (strHeader.EndsWith("..."))
                {
                    return basement + "   ";
                }
                if (strHeader.EndsWith(".."))
                {
                    return basement + "...";
                }
                if (strHeader.EndsWith("."))
                {
                    return basement + ".. ";
                }
            }
            return basement + ".  ";
        }

        public WrappedWebBrowser WebBrowser
        {
            get { return this.Content as WrappedWebBrowser; }
        }

        public void SetSource(Uri source)
        {
            WebBrowser.Source = source;
        }

        protected override void OnClosed(EventArgs eventArgs)
        {
            // The timer is stopped before disposal so no later tick reads a disposed browser.
            _timer.Stop();
            if(WebBrowser != null)
            { 
                WebBrowser.Dispose();
            }
            base.OnClosed(eventArgs);
        }
    }
}
