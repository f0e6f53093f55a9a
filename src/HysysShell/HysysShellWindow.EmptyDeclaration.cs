using System.Windows;
using System.Windows.Controls;
using BelneLia.RensaVex.Infrastructure;
using System.ComponentModel;

namespace HysysShell
{
    /// <summary>
    ///     Interaction Logic for the Hysys shell
    /// </summary>
    public partial class HysysShellWindow : BelneLia.Visualisation.CommonShell.CommonShellWindow, IDialogManager, INotifyPropertyChanged
    {
    }
}
