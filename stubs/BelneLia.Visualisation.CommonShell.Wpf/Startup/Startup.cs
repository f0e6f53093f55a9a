// Stand-in for the common shell's startup dialog options (BelneLia.CommonShell.Controls.Startup): keeps what it is given; its buttons' events are raised by the startup dialog, which is not part of this build.
using System;
using System.Collections.Generic;

namespace BelneLia.CommonShell.Controls.Startup
{
    /// <summary>What the startup dialog shows and the events its buttons raise.</summary>
    public partial class StartupDialogOptions
    {
        public string ApplicationName { get; set; }
        public IEnumerable<object> RecentFiles { get; set; }
        public object Tag { get; set; }

        public event EventHandler ButtonNewClicked;
        public event EventHandler ButtonOpenClicked;
        public event EventHandler<RecentFileClickedEventArgs> RecentFileClicked;
    }

    /// <summary>The recent file the user clicked, as the caller put it in RecentFiles.</summary>
    public partial class RecentFileClickedEventArgs : EventArgs
    {
        public RecentFileClickedEventArgs(object recentFile)
        {
            RecentFile = recentFile;
        }

        public dynamic RecentFile { get; private set; }
    }
}
