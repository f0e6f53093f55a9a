using System.Runtime.InteropServices;

namespace HysysShell
{
    /// <summary>
    /// How the engine asks ViewForm to show a form: the "mode" attribute of its request
    /// (0 is the modal dialog, which the task queue holds back while an error box is open).
    /// </summary>
    public enum FormMode
    {
        Modal = 0,
        Document = 1,
        Floating = 2,
        Document_or_Dock = 3,
        Docked_on_Client_Area = 4,
        Native = 5
    }

    /// <summary>
    /// The directions a modal form may be resized in; the other direction stays at its minimum size.
    /// </summary>
    public enum ModalResizeMode
    {
        NORMAL,
        HEIGHT,
        WIDTH
    }

    /// <summary>
    /// The Win32 MINMAXINFO structure that comes with WM_GETMINMAXINFO.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MINMAXINFO
    {
        public HysysShellWindow.POINT ptReserved;
        public HysysShellWindow.POINT ptMaxSize;
        public HysysShellWindow.POINT ptMaxPosition;
        public HysysShellWindow.POINT ptMinTrackSize;
        public HysysShellWindow.POINT ptMaxTrackSize;
    }
}
